using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AllocationBasis の区分です。</summary>
    public enum AllocationBasis
    {
        /// <summary>手入力（配賦先の比率をそのまま使う）</summary>
        Manual = 0,
        /// <summary>部門配賦基準</summary>
        BuAllocationBasis = 1,
        /// <summary>科目実績配賦</summary>
        Kmk = 2,
        /// <summary>集計科目実績配賦</summary>
        Calculation = 3,
        /// <summary>計算項目実績配賦</summary>
        CalculatedItem = 4,
    }
}
