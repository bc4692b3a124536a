/*
 * Throws when an id named by the context has no stored record. The constructor's mode chooses the
 * ids: the Target item's id, the context's TargetId, or every id in Targets. The list mode reports
 * under the expression name rather than the item name. Each id is read with forUpdate set to true,
 * and the first missing id ends the check with an exception.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算式で扱うメソッドコンテキスト中のIDがマスタ存在チェックを行うための例外制約クラス
    /// </summary>
    /// <remarks>
    /// BC構築エンジンにより自動作成
    /// </remarks>
    internal sealed class ExceptionConstraintIdForBusinessAnalysisExpression : IBusinessConstraint
    {
        /// <summary>
        /// 検索対象のID種別を示す列挙段
        /// </summary>
        internal enum TargetType
        { 
            /// <summary>
            /// Target
            /// </summary>
            target,

            /// <summary>
            /// TargetId
            /// </summary>
            targetId,

            /// <summary>
            /// TargetListId
            /// </summary>
            targetList,
        }

        /// <summary>
        /// Fixed at construction; selects where the ids come from and which Retrieve overload
        /// confirms them.
        /// </summary>
        private TargetType m_TargetType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="targetType">検索対象のID種別</param>
        internal ExceptionConstraintIdForBusinessAnalysisExpression(TargetType targetType)
        {
            m_TargetType = targetType;
        }

        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            List<int> idList = new List<int>();

            BCBusinessAnalysisExpressionMethodContext context = methodContext as BCBusinessAnalysisExpressionMethodContext;

            string entityName = "経営分析計算項目";

            switch (m_TargetType)
            {
                case TargetType.target:

                    // A null Target, or one that is not a BEBusinessAnalysisItem, adds no id, so
                    // nothing is checked.
                    BEBusinessAnalysisItem target = context.Target as BEBusinessAnalysisItem;

                    // 経営分析計算式（経営分析計算式の親）のRetrieveはしない
                    if (target != null)
                    {
                        idList.Add(target.Id);
                    }

                    break;

                case TargetType.targetId:

                    // TargetId is checked as given, so a value below 1 is also read and, if
                    // absent, reported as 不明.
                    idList.Add(context.TargetId);

                    break;

                case TargetType.targetList:

                    context.Targets.ForEach(
                        delegate(BEBusinessAnalysisExpression contextTarget)
                        {
                            idList.Add(contextTarget.Id);
                        });

                    // Only the list mode names the expression master in the message; the other
                    // modes keep the item name.
                    entityName = "経営分析計算式";

                    break;
            
            }

            // 取得したIDでRetrieveを行い、レコードが無い場合は例外をスローする
            idList.ForEach(
                delegate(int id)
                {
                    // Retrieve(int) reads a calculation item and returns true once Source is set, so
                    // the list case looks each expression id up in the expressions read for the list.
                    if (m_TargetType == TargetType.targetList
                        ? !(context.Retrieve(idList, true) && context.SourceList.Exists(source => source.Id == id))
                        : !context.Retrieve(id, true))
                    {
                        // Ids below 1 are shown as 不明 instead of a number; for example 0 gives 不明
                        // and 15 gives "15".
                        string msgId = (id < 1) ? "不明" : id.ToString();
                        throw new TormetoBCException(ErrorMessageException.GetExistMasterIdMessage(entityName, msgId));
                    }

                });

        }

    }

}
