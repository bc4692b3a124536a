/*
 * Specializes the method context for reads that return a list of TTarget, with the search
 * condition set when the context is built.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

#nullable enable
namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    internal abstract class ReadMethodContextBase<TTarget, TCondition>
        : MethodContextBase<BusinessEntityResult<List<TTarget>>>
        where TTarget : class, IBusinessEntityBase
        where TCondition : IBusinessEntityBase
    {
        /// <summary>
        /// This cast succeeds while the base Condition still holds the TCondition stored by the
        /// constructor.
        /// </summary>
        public TCondition Condition => (TCondition)base.Condition;

        protected ReadMethodContextBase(
            string methodCode, TCondition condition)
            : base(methodCode)
        {
            base.Condition = condition;
        }
    }
}
