/*
 * Base classes for write method contexts: one carries a single target typed as T, and the other
 * carries a list of targets.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    internal abstract class WriteMethodContextBase<T> : MethodContextBase<BusinessEntityResult<T>> where T : class, IBusinessEntityBase
    {
        /// <summary>
        /// Hides the base Target behind a typed view. The cast throws if base.Target has been set
        /// to an object of another type.
        /// </summary>
        public new T Target
        {
            get { return (T)base.Target; }
        }

        protected WriteMethodContextBase(string methodCode, T target) : base(methodCode)
        {
            base.Target = target;
        }
    }

    internal abstract class WriteCollectionMethodContextBase<T> : MethodContextBase<BusinessEntityResult<List<T>>>, ICollectionMethodContext<T> where T : class, IBusinessEntityBase
    {
        public List<T> Targets { get; set; }

        protected WriteCollectionMethodContextBase(string methodCode, IEnumerable<T> targets) : base(methodCode)
        {
            // The input is copied into a new list, but a null input stays null rather than
            // becoming an empty list.
            Targets = (targets != null) ? targets.ToList() : null;
        }
    }
}
