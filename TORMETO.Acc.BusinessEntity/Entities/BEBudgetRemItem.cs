/*
 * Identifies a summary-level budget line by KmkId, BuId, BudgetType, Summary text and
 * SummaryOrder.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetRemItem です。</summary>
    [Serializable]
    public class BEBudgetRemItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetRemItem()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public BudgetType BudgetType { get; set; }
        public int KmkId { get; set; }
        public string Summary { get; set; }
        public int SummaryOrder { get; set; }

        #endregion

        #region メソッド

        public BEBudgetRemItem Clone()
        {
            // The object returned by the base class's CloneBySerializer is cast back to
            // BEBudgetRemItem for the caller.
            return (BEBudgetRemItem)CloneBySerializer();
        }

        #endregion
    }
}
