/*
 * For Calc, Title, Text and Line edit items with OrderNumber 0, on add or modify, checks the
 * requested ParentId against the item's trial balance layout. When that layout has no parent, a
 * Calc layout accepts ParentId 0 or its own Id, and a layout of any other type accepts only 0. A
 * layout that has a parent, a non-zero OrderNumber, or any other display type passes. Otherwise a
 * warning-level TormetoBCException is thrown.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Diagnostics;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 指定した親IDに誤りがあります。
    /// </summary>
    internal sealed class ExceptionConstraintWrongParentId : IBusinessConstraint
    {
        private OperationType m_OperationType;

        internal ExceptionConstraintWrongParentId(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            Acc.BusinessComponent.BCTrialBalancePatternMethodContext context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var targetItem = context.Target as BETrialBalanceEditItem;
            
            // 削除処理時は親IDをチェックしない
            if (this.m_OperationType == OperationType.Delete)
            {
                return;
            }

            switch (targetItem.DisplayItemType)
            {
                case DisplayItemType.Calc:
                case DisplayItemType.Title:
                case DisplayItemType.Text:
                case DisplayItemType.Line:
                    {
                        // 指定連番が 0 以外なら、親IDはチェックしない
                        if (targetItem.OrderNumber != 0)
                        {
                            return;
                        }

                        // 項目に関する情報を取得する
                        context.RetrieveLayoutList();
                        var itemData = context.TrialBalanceLayoutList.Find(layout => layout.Id == targetItem.TrialBalanceLayoutId);

                        // 指定項目の親IDが 0
                        if (itemData.ParentId == 0)
                        {
                            // 指定項目が集計の場合、親IDは 0 または指定項目自身のIDのみ指定できる
                            if (itemData.DisplayItemType == DisplayItemType.Calc)
                            {
                                // For example, for a Calc layout with Id 7 and no parent, ParentId
                                // 0 or 7 passes, while 5 falls through to the throw.
                                if (targetItem.ParentId == 0 || targetItem.ParentId == itemData.Id)
                                {
                                    return;
                                }
                            }
                            else if (targetItem.ParentId == 0)
                            {
                                return;
                            }
                        }
                        else
                        {
                            // 指定項目の親IDが 0 以外ならチェックしない
                            return;
                        }
                    }

                    // Reached only when the requested ParentId was rejected above.
                    break;

                case DisplayItemType.Blank:
                default:
                    return;
            }

            // 指定した親IDに誤りがあります。
            throw new TormetoBCException("指定した親IDに誤りがあります。", EventLogEntryType.Warning);
        }
    }
}
