/*
 * Throws a warning exception unless the loaded layouts contain one whose header id equals
 * context.TargetId and whose Id equals the edit item's layout id. So the layout must both exist
 * and belong to the header being edited.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Diagnostics;

    internal sealed class ExceptionConstraintTrialBalanceLayoutExist : IBusinessConstraint
    {
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            BETrialBalanceEditItem editItem = context.Target as BETrialBalanceEditItem;
            context.RetrieveLayoutList();
            if (!context.TrialBalanceLayoutList.Exists(layout => (layout.TrialBalanceHeaderId == context.TargetId) && (layout.Id == editItem.TrialBalanceLayoutId)))
            {
                throw new TormetoBCException("指定した試算表レイアウトIDに誤りがあります。", EventLogEntryType.Warning);
            }
        }
    }
}
