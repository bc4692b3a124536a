/*
 * Two base classes for constraints on a method context. The first throws a TormetoBCException with
 * Warning severity when SafeConstraint returns false. The second instead records ConstraintCode
 * and ErrorMessage on the method context and lets execution continue. Both first cast the context
 * to T and throw TormetoArgumentException when it is null or of another type.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal
{
    internal abstract class ExceptionBusinessConstraintBase<T> : IBusinessConstraint
        where T : BCMethodContext
    {
        protected abstract string ErrorMessage { get; }

        protected abstract bool SafeConstraint(T methodContext);

        public virtual void Check(BCMethodContext methodContext)
        {
            var typedMethodContext = methodContext as T;
            if(typedMethodContext == null) throw new TormetoArgumentException();

            if(this.SafeConstraint(typedMethodContext)) return;

            throw new TormetoBCException(this.ErrorMessage, EventLogEntryType.Warning);
        }
    }

    internal abstract class BusinessConstraintBase<T> : ExceptionBusinessConstraintBase<T>
        where T : BCMethodContext
    {
        protected abstract string ConstraintCode { get; }

        public override void Check(BCMethodContext methodContext)
        {
            var typedMethodContext = methodContext as T;
            if(typedMethodContext == null) throw new TormetoArgumentException();

            if(this.SafeConstraint(typedMethodContext)) return;

            // ErrorMessage is read only when the check fails, so any message-building cost is paid
            // only then.
            methodContext.SetConstraintError(this.ConstraintCode, this.ErrorMessage);
        }
    }
}
