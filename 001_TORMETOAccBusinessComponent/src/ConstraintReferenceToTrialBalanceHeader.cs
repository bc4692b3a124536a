/*
 * Records error "007" when the copy-source header named by id cannot be loaded. The message quotes
 * the Name of the context's Target, not of the header looked up. A context that already holds a
 * Source passes without a query, because Retrieve is cached.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;

    internal sealed class ConstraintReferenceToTrialBalanceHeader : IBusinessConstraint
    {
        private int m_HeaderId;

        internal ConstraintReferenceToTrialBalanceHeader(int headerId)
        {
            this.m_HeaderId = headerId;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext context = methodContext as BCTrialBalancePatternMethodContext;
            // Read before the lookup so the message can use the Target's name.
            BETrialBalanceHeader source = context.Target as BETrialBalanceHeader;
            if (!context.Retrieve(this.m_HeaderId, false))
            {
                context.SetConstraintError("007", string.Format("コピー元に指定された試算表パターン '{0}' が存在しませんでした。" + Environment.NewLine + "他のユーザーによって削除された可能性があります。", source.Name));
            }
        }
    }
}
