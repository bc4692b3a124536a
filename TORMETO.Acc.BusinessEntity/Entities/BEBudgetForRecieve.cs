/*
 * Pairs a BEBudget with a BEBudgetRemItem, whose KmkId, BuId, BudgetType, Summary and SummaryOrder
 * locate a summary line, so both travel as one object.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetForRecieve です。</summary>
    [Serializable]
    public class BEBudgetForRecieve : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetForRecieve()
        {
        }

        #endregion

        #region プロパティ

        public BEBudget Budget { get; set; }
        public BEBudgetRemItem RemItem { get; set; }

        #endregion
    }
}
