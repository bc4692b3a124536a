/*
 * Requires the caller to hold the exclusive lock on the "TrialBalance" record for
 * context.TargetId; otherwise a not-locked warning exception is thrown. Only a Completed result
 * with a true value passes, so an error status or a false value both throw. The record name
 * matches the context's LockName.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Diagnostics;

    internal sealed class ExceptionConstraintTrialBalancePatternLocked : IBusinessConstraint
    {
        public void Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            BEExclusiveRecord record = new BEExclusiveRecord {
                Name = "TrialBalance",
                TargetId = context.TargetId
            };
            BusinessBoolResult result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(record, false);
            if ((result.Status == BusinessStatus.Completed) && result.BusinessValue)
            {
                return;
            }
            throw new TormetoBCException(ErrorMessageException.GetNotLocked, EventLogEntryType.Warning);
        }
    }
}
