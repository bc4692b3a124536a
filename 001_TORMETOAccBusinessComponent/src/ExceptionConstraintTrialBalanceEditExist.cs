/*
 * For every operation except Add, the Id of the edit item in the context's Target must match an
 * entry in the loaded edit list, or a warning exception is thrown. Add is not checked at all.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Diagnostics;

    internal sealed class ExceptionConstraintTrialBalanceEditExist : IBusinessConstraint
    {
        private OperationType m_OperationType;

        internal ExceptionConstraintTrialBalanceEditExist(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            BETrialBalanceEditItem item = context.Target as BETrialBalanceEditItem;
            if (this.m_OperationType != OperationType.Add)
            {
                // The boolean result is not checked here; the list loaded or cached earlier is
                // searched as it is.
                context.RetrieveEditList();
                // The match is on Id alone, across all loaded edits.
                if (!context.TrialBalanceEditList.Exists(edit => edit.Id == item.Id))
                {
                    throw new TormetoBCException("指定した試算表編集情報は存在しません。", EventLogEntryType.Warning);
                }
            }
        }
    }
}
