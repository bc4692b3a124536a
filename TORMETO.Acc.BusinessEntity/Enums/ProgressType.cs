/*
 * Gives the kind of long-running process as plain values. CreateCombinationArea (1) and 合算領域の作成
 * (5) are separate values.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ProgressType の区分です。</summary>
    public enum ProgressType
    {
        AnnualUpdate = 0,
        CreateCombinationArea = 1,
        Import = 2,
        TaxClassModify = 3,
        Transfer = 4,
        合算領域の作成 = 5,
    }
}
