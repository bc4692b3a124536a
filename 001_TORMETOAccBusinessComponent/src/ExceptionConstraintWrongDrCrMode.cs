/*
 * For Calc edit items on any operation except Delete, rejects a debit/credit mode of None by
 * throwing a warning-level TormetoBCException. Every other mode and every other display type
 * passes.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [集計] 情報の集計項目貸借区分に [指定なし] を指定できません。
    /// </summary>
    internal sealed class ExceptionConstraintWrongDrCrMode : IBusinessConstraint
    {
        /// <summary>
        /// Set at construction; only Delete makes Check return without examining the item.
        /// </summary>
        private OperationType m_OperationType;

        internal ExceptionConstraintWrongDrCrMode(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var targetItem = context.Target as BETrialBalanceEditItem;

            if (this.m_OperationType == OperationType.Delete)
            {
                return;
            }

            // [集計]のみチェック
            if (targetItem.DisplayItemType != DisplayItemType.Calc)
            {
                return;
            }

            // 貸借区分が [指定なし]でなければOK
            if (targetItem.DrCrMode != DrCrMode.None)
            {
                return;
            }

            throw new TormetoBCException("[集計] 情報の集計項目貸借区分に [指定なし] を指定できません。", EventLogEntryType.Warning);
        }
    }
}
