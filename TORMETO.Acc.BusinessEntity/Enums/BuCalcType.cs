/*
 * Declares BuCalcType with five members numbered 0 to 4, with Bu as the zero default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuCalcType の区分です。</summary>
    public enum BuCalcType
    {
        Bu = 0,
        BuGroup = 1,
        Group = 2,
        Normal = 3,
        NormalBu = 4,
    }
}
