/*
 * For Combine edit items on add or modify, checks that the destination account and each source
 * account has an attribute matching the GroupType of the item's trial balance layout. It loads
 * layouts through RetrieveLayoutList and finds accounts in KmkList. It does not call RetrieveKmk
 * itself, so it reads whatever KmkList already holds. The first mismatch records error 507 and
 * stops the loop.
 */
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 登録時の更新系チェック
    /// </summary>
    internal sealed class ConstraintUpdateForAdd : IBusinessConstraint
    {
        /// <summary>
        /// Set at construction; only Delete changes what Check does.
        /// </summary>
        private OperationType m_OperationType;

        /// <summary>
        /// 登録時の更新系チェック制約クラスのコンストラクタ
        /// </summary>
        /// <param name="operationType">処理タイプ</param>
        internal ConstraintUpdateForAdd(OperationType operationType)
        {
            this.m_OperationType = operationType;
        }

        /// <summary>
        /// 合算元科目、合算先科目の勘定科目属性をチェックします。
        /// </summary>
        /// <param name="methodContext">メソッドコンテキスト</param>
        void IBusinessConstraint.Check(BCMethodContext methodContext)
        {
            var context = methodContext as Acc.BusinessComponent.BCTrialBalancePatternMethodContext;
            var targetItem = context.Target as BETrialBalanceEditItem;

            if (this.m_OperationType == OperationType.Delete)
            {
                return;
            }

            // [合算]のみチェック
            if (targetItem.DisplayItemType != DisplayItemType.Combine)
            {
                return;
            }

            // Layouts are reloaded to find the axis whose GroupType every account must match.
            context.RetrieveLayoutList();
            var layout = context.TrialBalanceLayoutList.Find(l => l.Id == targetItem.TrialBalanceLayoutId);
            // The destination account comes first, then the sources in list order; the first
            // account that fails decides the result.
            List<int> kmkIdList = new List<int>();
            kmkIdList.Add(targetItem.CombineForKmkId);
            targetItem.CombineFromKmkIdList.ForEach(id => kmkIdList.Add(id));

            // 合算元科目、合算先科目の勘定科目属性が集計軸の属性と一致するかチェック
            foreach (var targetKmkId in kmkIdList)
            {
                // For example, with destination 10 and sources [11, 12], if account 11 fails
                // IsGroupType, error 507 is set and account 12 is never examined.
                if (!context.KmkList.Find(kmk => kmk.Id == targetKmkId).IsGroupType(layout.GroupType))
                {
                    context.SetConstraintError("507", "合算元科目または合算先科目の勘定科目属性が他のユーザーによって修正されているため、[合算] 情報を作成できません。");
                    return;
                }
            }
        }
    }
}
