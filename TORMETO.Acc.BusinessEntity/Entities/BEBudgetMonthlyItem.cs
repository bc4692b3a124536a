/*
 * Holds one amount for one month and is used for monthly budget, result, half-year and total
 * values. BEBudgetReport matches items across lists by Month, and Find uses the first match.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetMonthlyItem です。</summary>
    [Serializable]
    public class BEBudgetMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public decimal Money { get; set; }
        public int Month { get; set; }
        public decimal Ratio { get; set; }

        #endregion
    }
}
