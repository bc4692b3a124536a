/*
 * For Calc edit items on any operation except Delete, requires both the calc-start and the
 * calc-end account codes. If either is null or empty, a warning-level TormetoBCException is
 * thrown. Other display types pass.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [集計] 情報に集約開始科目コードまたは集約終了科目コードを指定してください。
    /// </summary>
    internal sealed class ExceptionConstraintUndesignatedCalcKmk : IBusinessConstraint
    {
        /// <summary>
        /// Set at construction; only Delete makes Check return without examining the item.
        /// </summary>
        private OperationType m_OperationType;

        internal ExceptionConstraintUndesignatedCalcKmk(OperationType operationType)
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

            // 集約開始科目コード、集約終了科目コードがすべて指定されている場合はOK
            if (!string.IsNullOrEmpty(targetItem.CalcStartKmkCode) && !string.IsNullOrEmpty(targetItem.CalcEndKmkCode))
            {
                return;
            }

            // For example, a start code with an empty end code throws, while two codes present
            // pass; their lengths and order are not checked here.
            throw new TormetoBCException("[集計] 情報に集約開始科目コードまたは集約終了科目コードを指定してください。", EventLogEntryType.Warning);
        }
    }
}
