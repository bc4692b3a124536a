using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetClass です。</summary>
    [Serializable]
    public class BEBudgetClass : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBudgetClass()
        {
        }

        #endregion

        #region プロパティ

        public BudgetManagement BudgetManagement { get; set; }
        public TaxAccountMode BudgetTaxAccountMode { get; set; }
        public BudgetType BudgetType { get; set; }
        public int HsId { get; set; }
        public string Name { get; set; }

        #endregion
    }
}
