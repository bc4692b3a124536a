/*
 * Validates the output order number of an edit item for every operation except Delete. Items of
 * display types Function7, Function8, NoType1, Function6 and Function9 are skipped, and an order
 * number below 1 is accepted without any lookup. Otherwise some existing edit must already have
 * the same order number. When the item's layout has ParentId 0, that edit must also share the
 * item's ParentId; under a layout with a non-zero ParentId, any edit with that number is enough.
 * For example, a layout with ParentId 0, item ParentId 5 and order 3 needs an edit with
 * OrderNumber 3 and ParentId 5.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System.Diagnostics;

    internal sealed class ExceptionConstraintTrialBalanceOrderNumberEditExist : IBusinessConstraint
    {
        private OperationType m_OperationType;

        internal ExceptionConstraintTrialBalanceOrderNumberEditExist(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            BCTrialBalancePatternMethodContext beContext = methodContext as BCTrialBalancePatternMethodContext;
            BETrialBalanceEditItem item = beContext.Target as BETrialBalanceEditItem;
            if (this.m_OperationType != OperationType.Delete)
            {
                if (item.DisplayItemType == DisplayItemType.Function7)
                {
                    return;
                }
                if (item.DisplayItemType == DisplayItemType.Function8)
                {
                    return;
                }
                if (item.DisplayItemType == DisplayItemType.NoType1)
                {
                    return;
                }
                if (item.DisplayItemType == DisplayItemType.Function6)
                {
                    return;
                }
                if (item.DisplayItemType == DisplayItemType.Function9)
                {
                    return;
                }
                if (item.OrderNumber >= 1)
                {
                    beContext.RetrieveEditList();
                    beContext.RetrieveLayoutList();
                    BETrialBalanceLayout beLayout = beContext.TrialBalanceLayoutList.Find(layout => layout.Id == item.TrialBalanceLayoutId);
                    // The layout is searched by Id only, without checking which header it belongs
                    // to.
                    if (!beContext.TrialBalanceEditList.Exists(edit => (edit.OrderNumber == item.OrderNumber) && ((beLayout.ParentId != 0) || (edit.ParentId == item.ParentId))))
                    {
                        throw new TormetoBCException("指定した出力順位に誤りがあります。", EventLogEntryType.Warning);
                    }
                }
            }
        }
    }
}
