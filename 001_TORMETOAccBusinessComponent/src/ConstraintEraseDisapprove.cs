/*
 * Blocks deleting a trial-balance pattern when it is the last header for its data pattern. It does
 * this by searching a refreshed header list for another header with the same Pattern and a
 * different Id.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.CodeDom.Compiler;

    internal sealed class ConstraintEraseDisapprove : IBusinessConstraint
    {
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // The check depends on this context's header list and company record, so it works only
            // with BCTrialBalancePatternMethodContext.
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            BETrialBalanceHeader target = context.Target as BETrialBalanceHeader;
            context.RetrieveHeaderList();
            if (!context.TrialBalanceHeaderList.Exists(header => (target.Id != header.Id) && (target.Pattern == header.Pattern)))
            {
                // In Kessan, a last header blocks deletion only when the company record loads and
                // its DefaultKmkAttributePattern equals the target's Pattern. Other application
                // types always block it. For example, a target with Id 5, Pattern P and no other P
                // header gets error 506.
                if (ApplicationInfo.Type == ApplicationType.Kessan)
                {
                    if (!context.RetrieveComp() || (target.Pattern != context.Comp.DefaultKmkAttributePattern))
                    {
                        return;
                    }
                }
                context.SetConstraintError("506", string.Format("データパターン '{0}' の試算表パターンが存在しなくなるため、試算表パターン '{1}' を削除できません。", target.Pattern, target.Name));
            }
        }
    }
}
