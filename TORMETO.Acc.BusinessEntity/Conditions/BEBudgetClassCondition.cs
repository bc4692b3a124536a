/*
 * Serializable condition with a budget type, the WhereQueryOperator for that type, and an id.
 * Until set, both enum properties hold their zero values and Id is 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetClassCondition です。</summary>
    [Serializable]
    public class BEBudgetClassCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetClassCondition()
        {
        }

        #endregion

        #region プロパティ

        public BudgetType BudgetType { get; set; }
        public WhereQueryOperator BudgetTypeOperator { get; set; }
        public int Id { get; set; }

        #endregion
    }
}
