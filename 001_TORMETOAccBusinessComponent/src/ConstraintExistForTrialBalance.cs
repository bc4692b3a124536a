/*
 * Records error "003" with the not-exist message when the header whose Id was given cannot be
 * loaded into the context. Because Retrieve returns true whenever the context already holds a
 * Source, the check passes without a query in that case.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework.BusinessComponent;

    internal sealed class ConstraintExistForTrialBalance : IBusinessConstraint
    {
        private BETrialBalanceHeader m_BETbHeader;

        internal ConstraintExistForTrialBalance(BETrialBalanceHeader beTbHeader)
        {
            this.m_BETbHeader = beTbHeader;
        }

        public void Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            if (!context.Retrieve(this.m_BETbHeader.Id, false))
            {
                context.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage1(context.MasterName));
            }
        }
    }
}
