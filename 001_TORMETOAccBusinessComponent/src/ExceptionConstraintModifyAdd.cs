/*
 * On Modify only, throws a warning-level TormetoBCException when the edit item is a Combine item,
 * so an update cannot change a Combine item. All other operations and display types pass.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    internal sealed class ExceptionConstraintModifyAdd : IBusinessConstraint
    {
        /// <summary>
        /// Check acts only when this is Modify.
        /// </summary>
        private OperationType m_OperationType;

        internal ExceptionConstraintModifyAdd(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var trialBalance = context.Target as BETrialBalanceEditItem;

            if (this.m_OperationType != OperationType.Modify)
            {
                return;
            }

            if (trialBalance.DisplayItemType == DisplayItemType.Combine)
            {
                throw new TormetoBCException("更新時は [合算] 情報を変更できません。", EventLogEntryType.Warning);
            }
        }
    }
}
