/*
 * Throws a warning exception when the header given to the constructor is null. The method context
 * is not used.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Diagnostics;

    internal sealed class ExceptionConstraintTrialBalanceHeaderNotNull : IBusinessConstraint
    {
        private BETrialBalanceHeader m_BETrialBalanceHeader;

        public ExceptionConstraintTrialBalanceHeaderNotNull(BETrialBalanceHeader beTrialBalanceHeader)
        {
            this.m_BETrialBalanceHeader = beTrialBalanceHeader;
        }

        public void Check(BCMethodContext methodContext)
        {
            if (this.m_BETrialBalanceHeader == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("試算表ヘッダー"), EventLogEntryType.Warning);
            }
        }
    }
}
