/*
 * Rejects a calculation item whose entries lead back to the item itself when followed through the
 * stored calculation items. Check loads every item and starts one depth-first walk per direct
 * entry of the edited item. CheckCore follows each entry's item id, skips entries with id 0, and
 * sets constraint error 518 whenever it meets the edited item's id.
 */
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算項目：循環参照チェック前制約
    /// </summary>
    internal sealed class ConstraintCircularReference
        : IBusinessConstraint
    {
        /// <summary>
        /// 循環参照エラーメッセージ 
        /// </summary>
        private const string ErrorMessage = "計算項目 '{0} {1}' は修正対象の計算項目 '{2} {3}' を計算項目要素に含んでいるため、指定できません。";

        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCBusinessAnalysisExpressionMethodContext context = methodContext as BCBusinessAnalysisExpressionMethodContext;

            BEBusinessAnalysisItem target = context.Target as BEBusinessAnalysisItem;

            // Loads every calculation item so that CheckCore can follow entries beyond the
            // target's own; a context that already holds ItemList reuses it.
            context.RetrieveItemAll(false);

            // Each walk keeps parentItemId fixed to the target and errorItemId fixed to the
            // starting entry, so a cycle found at any depth is reported under the entry where the
            // walk began.
            target.BusinessAnalysisItemEntryList.ForEach(itemEntry => CheckCore(target.Id, itemEntry.ItemId, itemEntry.ItemId, context));
        }

        /// <summary>
        /// 参照関係をチェックする
        /// </summary>
        /// <param name="parentItemId">親要素ID</param>
        /// <param name="errorItemId">エラー設定用要素ID</param>
        /// <param name="itemId">チェックする要素ID</param>
        /// <param name="context">ビジネスコンポーネントのメソッドコンテキスト</param>
        private void CheckCore(int parentItemId, int errorItemId, int itemId, BCBusinessAnalysisExpressionMethodContext context)
        {
            // Below the top level, entries come from the stored items in ItemList rather than from
            // the edited Target.
            BEBusinessAnalysisItem target = context.ItemList.Find(item => item.Id == itemId);

            // 経営分析計算項目の指定がなかった場合
            if (target == null) return;
            
            // 計算項目要素が設定されていない場合
            if (target.BusinessAnalysisItemEntryList == null) return;

            bool isError = false;

            // チェック対象と修正対象が設定内容が同じならNG
            if (itemId == parentItemId)
            {
                isError = true;
            }
            else
            {
                // 指定されている計算項目（経営分析計算項目）の計算項目要素から、修正対象の要素が指定されているかチェック
                foreach (BEBusinessAnalysisItemEntry entry in target.BusinessAnalysisItemEntryList)
                {
                    if (entry.ItemId == 0)
                    {
                        // 項目要素
                        continue;
                    }

                    // Example: edited item A (id 1) has entry B (id 2), B has entry C (id 3) and C
                    // has entry A; the walk from B reaches C, finds ItemId 1 and reports B against
                    // A.
                    if (entry.ItemId == parentItemId)
                    {
                        // 循環参照エラー
                        isError = true;
                        break;
                    }
                    else
                    {
                        // 計算項目要素から新しい勘定科目へ＝再帰チェック
                        CheckCore(parentItemId, errorItemId, entry.ItemId, context);
                    }
                }
            }

            if (isError)
            {
                BEBusinessAnalysisItem errorTarget = context.ItemList.Find(item => item.Id == errorItemId);
                // '{0} {1}' is the code and name of the top-level entry item; '{2} {3}' is the
                // item being edited.
                string errMessage = string.Format(ErrorMessage, errorTarget.Code, errorTarget.Name, ((BEBusinessAnalysisItem)context.Target).Code, ((BEBusinessAnalysisItem)context.Target).Name);
                context.SetConstraintError("518", errMessage);
            }
        }

    }

}
