/*
 * Runs the shared ConstraintUpdate check on a fresh child context for each edited entity and
 * copies any failure onto the calling context. When built for a calculation item, the context's
 * own Source and Target pair is checked once. Otherwise each expression in Targets is paired by id
 * with its stored copy, read through Retrieve(idList). The child's error code is kept, but its
 * message is replaced with an update message naming the entity. The first failure ends the check.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算項目：更新内容チェック前制約（更新単位マスタ「経営分析計算式」）
    /// </summary>
    internal sealed class ConstraintUpdateForBusinessAnalysisExpression : IBusinessConstraint
    {

        /// <summary>
        /// True when the check is run for a calculation item, whose Source and Target are single
        /// items; false for a list of expressions in Targets.
        /// </summary>
        private bool m_IsItem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="isItem">経営分析計算項目より呼ばれたらtrue</param>
        internal ConstraintUpdateForBusinessAnalysisExpression(bool isItem)
        {
            m_IsItem = isItem;
        }

        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            BCBusinessAnalysisExpressionMethodContext context = methodContext as BCBusinessAnalysisExpressionMethodContext;

            // 経営分析計算項目の親（経営分析計算項目）に指定する配列用チェック
            if (m_IsItem)
            {
                BusinessResult bRes = new BusinessResult();
                BCBusinessAnalysisExpressionMethodContext newUpdateBCKMC
                    = new BCBusinessAnalysisExpressionMethodContext();

                // The child shares the same Source and Target objects, so ConstraintUpdate sees
                // exactly what the caller holds.
                newUpdateBCKMC.Source = context.Source;
                newUpdateBCKMC.Target = context.Target;

                // ConstraintUpdate is the only constraint added to the child, so CheckConstraints
                // reports just its result.
                newUpdateBCKMC.Constraints.Add(new ConstraintUpdate());

                // 配列チェックを行い、失敗していたら自身にエラーを設定
                bRes = newUpdateBCKMC.CheckConstraints();

                if (bRes.Status == BusinessStatus.Error)
                {
                    // The error code comes from the child result; the message names the
                    // calculation item being updated.
                    context.SetConstraintError(bRes.ErrorCode, ErrorMessageConstraint.GetUpdateMessage3("経営分析計算項目", (BEBusinessAnalysisItem)newUpdateBCKMC.Target));
                    return;
                }
            }
            else  //　通常
            {
                List<int> idList = new List<int>();
                context.Targets.ForEach(
                    delegate(BEBusinessAnalysisExpression target)
                    {
                        idList.Add(target.Id);
                    });
                // With no target ids there is nothing to pair, so no data is read.
                if (idList.Count == 0)
                    return;

                // 編集単位リストを配列チェック用に作る。
                context.Retrieve(idList, false);

                // SourceList holds the stored expressions for the target ids; a context that
                // already holds SourceList reuses it.
                foreach (BEBusinessAnalysisExpression source in context.SourceList)
                {
                    BusinessResult bRes = new BusinessResult();

                    // 配列用の新KMC
                    BCBusinessAnalysisExpressionMethodContext newUpdateBCKMC
                        = new BCBusinessAnalysisExpressionMethodContext();

                    // 元側のみ設定
                    newUpdateBCKMC.Source = source;

                    // 配列チェックに必要なオブジェクトを設定
                    foreach (BEBusinessAnalysisExpression target in context.Targets)
                    {
                        // Pairing by id: each stored expression is checked against the edited
                        // expression with the same Id.
                        if (target.Id == source.Id)
                        {
                            newUpdateBCKMC.Target = target;

                            newUpdateBCKMC.Constraints.Add(new ConstraintUpdate());

                            // 配列チェックを行い、失敗していたら自身にエラーを設定
                            bRes = newUpdateBCKMC.CheckConstraints();

                            if (bRes.Status == BusinessStatus.Error)
                            {
                                // Returns on the first failing pair, so later pairs are not
                                // checked and only one error is set.
                                context.SetConstraintError(bRes.ErrorCode, ErrorMessageConstraint.GetUpdateMessage3("経営分析計算式", target));
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
