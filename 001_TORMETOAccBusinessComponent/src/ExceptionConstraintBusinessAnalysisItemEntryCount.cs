/*
 * Throws when the edited calculation item has more than 200 entries.
 */
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析計算項目：経営分析計算項目要素件数チェック前制約
    /// </summary>
    /// <remarks>
    /// BC構築エンジンにより自動作成
    /// </remarks>
    internal sealed class ExceptionConstraintBusinessAnalysisItemEntryCount
        : IBusinessConstraint
    {
        /// <summary>
        /// 事前条件を検証するメソッド
        /// </summary>
        /// <param name="methodContext">業務メソッドのコンテキスト</param>
        public void Check(BCMethodContext methodContext)
        {
            // Exactly 200 entries passes and 201 throws; the message names the item's code and
            // name.
            if (((BEBusinessAnalysisItem)methodContext.Target).BusinessAnalysisItemEntryList.Count > 200)
            {
                throw new TormetoBCException(string.Format("経営分析計算項目 '{0} {1}' の経営分析計算項目要素が200件を超えています。",
                                         ((BEBusinessAnalysisItem)methodContext.Target).Code,
                                         ((BEBusinessAnalysisItem)methodContext.Target).Name));
            }
        }
    }
}
