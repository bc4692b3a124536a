/*
 * Declares CFCalcType with DirectMethod as 0 and IndirectMethod as 1.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CFCalcType の区分です。</summary>
    public enum CFCalcType
    {
        DirectMethod = 0,
        IndirectMethod = 1,
    }
}
