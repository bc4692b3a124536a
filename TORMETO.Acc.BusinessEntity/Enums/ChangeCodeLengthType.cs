/*
 * Defines an int enum of four members numbered 0 to 3 alphabetically, with Bu as the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ChangeCodeLengthType の区分です。</summary>
    public enum ChangeCodeLengthType
    {
        Bu = 0,
        BuGroup = 1,
        Hojo = 2,
        Kmk = 3,
    }
}
