/*
 * Rejects a Combine edit item whose destination or source accounts include one for which
 * AxisTool.GetKmkAttributeType returns a value; the message calls these evaluation accounts. It
 * loads the header and its pattern's accounts, then collects the destination account followed by
 * each source account. Each such account records error 513. No operation type is held, so the
 * check applies to every operation.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    internal sealed class ConstraintWrongAdd : IBusinessConstraint
    {
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var targetItem = context.Target as BETrialBalanceEditItem;

            if (targetItem.DisplayItemType != DisplayItemType.Combine)
            {
                return;
            }

            // Retrieve fills Source with the header, so that its Pattern can choose which accounts
            // RetrieveKmk puts into KmkList.
            context.Retrieve(context.TargetId, false);
            context.RetrieveKmk(((BETrialBalanceHeader)context.Source).Pattern);
            var combineKmkList = new List<BEKmk>();

            combineKmkList.Add(context.KmkList.Find(kmk => kmk.Id == targetItem.CombineForKmkId));

            targetItem.CombineFromKmkIdList.ForEach(combineFromKmkId =>
                {
                    combineKmkList.Add(context.KmkList.Find(kmk => kmk.Id == combineFromKmkId));
                });

            // SetConstraintError is called once for each account that has an attribute type. The
            // return inside the lambda skips only the current account, not the rest of the list.
            combineKmkList.ForEach(kmk =>
            {
                if (!AxisTool.GetKmkAttributeType(kmk).HasValue)
                {
                    return;
                }

                context.SetConstraintError("513", "合算元科目または合算先科目に評価勘定が指定されているため、[合算] 情報を作成できません。");
            });
        }
    }
}
