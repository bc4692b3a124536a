/*
 * Adds a list of BEBudgetRemItem targets to the inherited budget method context, so that one
 * context can carry many such items through the ICollectionMethodContext<BEBudgetRemItem>
 * contract.
 */
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent 
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BaseFramework.BusinessResource;
    using TORMETO.Services.Framework.Controls;

    internal class BCBudgetRemItemCollectionMethodContext : BCBudgetMethodContext, ICollectionMethodContext<BEBudgetRemItem>
    {
        #region Constructors

        public BCBudgetRemItemCollectionMethodContext()
        {
        }

        /// <summary>
        /// Passes the supplied result to the base constructor, while the parameterless overload
        /// leaves that choice to the base default.
        /// </summary>
        public BCBudgetRemItemCollectionMethodContext(BusinessResult result) : base(result)
        {
        }

        #endregion

        #region ICollectionMethodContext<BEBudgetRemItem> Members

        /// <summary>
        /// Starts as null, because nothing here creates the list.
        /// </summary>
        public List<BEBudgetRemItem> Targets { get; set; }

        #endregion
    }
}
