/*
 * On Add only, requires a Combine edit item to list at least one source account. It throws a
 * warning-level TormetoBCException when that list is null or empty. Other operations and display
 * types pass.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [合算] 情報の合算元科目が指定されていません。
    /// </summary>
    internal sealed class ExceptionConstraintUndesignatedAdd : IBusinessConstraint
    {
        /// <summary>
        /// Only Add triggers the check.
        /// </summary>
        private OperationType m_OperationType;

        internal ExceptionConstraintUndesignatedAdd(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var targetItem = context.Target as BETrialBalanceEditItem;

            if (this.m_OperationType != OperationType.Add)
            {
                return;
            }
            
            // [合算]のみチェック
            if (targetItem.DisplayItemType != DisplayItemType.Combine)
            {
                return;
            }
            
            // 合算元科目が指定されている場合はOK
            if (targetItem.CombineFromKmkIdList != null && targetItem.CombineFromKmkIdList.Count != 0)
            {
                return;
            }
            
            // Reached when CombineFromKmkIdList is null or has zero entries; the destination
            // account is not examined here.
            throw new TormetoBCException("[合算] 情報の合算元科目を指定してください。", EventLogEntryType.Warning);
        }
    }
}
