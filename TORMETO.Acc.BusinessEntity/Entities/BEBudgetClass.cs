/*
 * Describes a budget class record: its Name, BudgetType, BudgetManagement setting and the
 * TaxAccountMode that its budget amounts follow. Id and UpdateTime come through the IEntityId and
 * IEntityUpdateTime interfaces.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetClass です。</summary>
    [Serializable]
    public class BEBudgetClass : BusinessEntityBase, IEntityId, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEBudgetClass()
        {
        }

        #endregion

        #region プロパティ

        public BudgetManagement BudgetManagement { get; set; }
        /// <summary>
        /// This is a TaxAccountMode value held per budget class, separate from BudgetType.
        /// </summary>
        public TaxAccountMode BudgetTaxAccountMode { get; set; }
        public BudgetType BudgetType { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
