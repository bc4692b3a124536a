/*
 * For Calc and Rename edit items on any operation except Delete, requires an item name. A null or
 * empty ItemName throws a warning-level TormetoBCException whose message names the edit type.
 * Every other display type passes without the name being read.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// [<x1>] 情報に項目名が指定されていません。
    /// </summary>
    internal sealed class ExceptionConstraintUndesignatedItemName : IBusinessConstraint
    {
        private OperationType m_OperationType;

        internal ExceptionConstraintUndesignatedItemName(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            // Stays empty unless a case below finds the name missing; it then fills {0} in the
            // message.
            string strDisplayItemTypeName = string.Empty;

            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var targetItem = context.Target as BETrialBalanceEditItem;

            if (this.m_OperationType == OperationType.Delete)
            {
                return;
            }

            // Each case returns when a name is present, so reaching the throw means one of the two
            // cases set the type name.
            switch (targetItem.DisplayItemType)
            {
                case DisplayItemType.Calc: // 集計の場合

                    if (string.IsNullOrEmpty(targetItem.ItemName))
                    {
                        strDisplayItemTypeName = "集計";
                    }
                    else
                    {
                        return;
                    }

                    break;

                case DisplayItemType.Rename: // 名称変更の場合

                    if (string.IsNullOrEmpty(targetItem.ItemName))
                    {
                        strDisplayItemTypeName = "名称変更";
                    }
                    else
                    {
                        return;
                    }

                    break;

                // Other display types, such as Borrow or Combine, have no item name requirement
                // here.
                default:
                    return;
            }

            // [<x1>] 情報に項目名を指定してください。
            throw new TormetoBCException(string.Format("[{0}] 情報に項目名を指定してください。", strDisplayItemTypeName), EventLogEntryType.Warning);
        }
    }
}
