/*
 * Adds a list of BEBudget targets to the inherited budget method context, so that one context can
 * carry many budgets through the ICollectionMethodContext<BEBudget> contract.
 */
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent 
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BaseFramework.BusinessResource;
    using TORMETO.Services.Framework.Controls;

    internal class BCBudgetCollectionMethodContext : BCBudgetMethodContext, ICollectionMethodContext<BEBudget>
    {
        #region Constructors

        public BCBudgetCollectionMethodContext()
        {
        }

        public BCBudgetCollectionMethodContext(BusinessResult result) : base(result)
        {
        }

        #endregion

        #region ICollectionMethodContext<BEBudget> Members

        /// <summary>
        /// Auto-property with no initializer: it stays null until a caller assigns a list, so
        /// readers must handle null.
        /// </summary>
        public List<BEBudget> Targets { get; set; }

        #endregion
    }
}
