/*
 * Runs the shared ConstraintUpdate check in a separate context that holds the caller's Source and
 * the given header as Target. Any error is copied back onto the calling context with the inner
 * error code, but with this master's update message in place of the inner one.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;

    internal sealed class ConstraintUpdateForTrialBalance : IBusinessConstraint
    {
        private BETrialBalanceHeader m_BETbHeader;

        public void Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            BusinessResult result = new BusinessResult();
            // A separate context keeps the inner check's constraint list and error state apart
            // from the caller's context.
            BCTrialBalancePatternMethodContext context2 = new BCTrialBalancePatternMethodContext {
                Source = context.Source,
                Target = this.m_BETbHeader
            };
            context2.Constraints.Add(new ConstraintUpdate());
            result = context2.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(result.ErrorCode, ErrorMessageConstraint.GetUpdateMessage1(context2.MasterName));
            }
        }

        internal ConstraintUpdateForTrialBalance(BETrialBalanceHeader beTbHeader)
        {
            this.m_BETbHeader = beTbHeader;
        }
    }
}
