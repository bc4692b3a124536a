/*
 * Chooses whether to overwrite; None (0) is the default, and 自動反映する (1) is the other choice.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OverWriteMode の区分です。</summary>
    public enum OverWriteMode
    {
        None = 0,
        自動反映する = 1,
    }
}
