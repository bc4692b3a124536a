/*
 * Base container for monthly report master data: the company month ranges (XComp), the list of
 * past fiscal terms, the previous term, and a BusinessResult. Callers fill it through the Set
 * methods before calculations read it. Derived containers add account and month-range data on top
 * of this state.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 月次報告用の関連マスタを管理するコンテナクラス
    /// </summary>
    internal class MonthlyReportRelationMasterContainerBase
    {
        /// <summary>
        /// Created empty in the constructor, so PastCompTermCollection is never null.
        /// </summary>
        private List<BEPastCompTerm> m_PastCompTermList;

        /// <summary>
        /// 過年度会計期間のコレクションを取得します。
        /// 参照渡しのためコレクションは読み取り専用で保持されます。
        /// </summary>
        public IReadOnlyCollection<BEPastCompTerm> PastCompTermCollection { get { return m_PastCompTermList; } }

        /// <summary>
        /// 会社基本情報（月度範囲）を取得します。
        /// </summary>
        public BEXComp XComp { get; private set; }

        /// <summary>
        /// 前年度会計情報を取得します。
        /// </summary>
        public BEPastCompTerm PrevPastCompTerm { get; private set; }

        /// <summary>
        /// ビジネス結果を取得または設定します。
        /// </summary>
        public BusinessResult BusinessResult { get; set; }

        /// <summary>
        /// 月次報告用の関連マスタを管理するコンテナクラスを初期化する
        /// </summary>
        public MonthlyReportRelationMasterContainerBase()
        {
            // BusinessResult starts as a new instance and can be replaced through its public
            // setter.
            BusinessResult = new BusinessResult();
            m_PastCompTermList = new List<BEPastCompTerm>();
        }

        /// <summary>
        /// 会社基本情報（月度範囲）のエンティティを設定します。
        /// </summary>
        /// <param name="xComp">会社基本情報（月度範囲）</param>
        public void SetXComp(BEXComp xComp)
        {
            // XComp has no default; it stays null until this is called, and
            // MonthlyReportMoneyCalculator reads its MonthRanges.
            if (xComp == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException(Organization.ReplaceCompanyText("会社基本情報(月度範囲)"));
            }
            this.XComp = xComp;
        }

        /// <summary>
        /// 過年度会計情報を設定します。
        /// </summary>
        /// <param name="pastCompTermCollection">過年度会計期間のコレクション</param>
        public void SetPastCompTermList(IEnumerable<BEPastCompTerm> pastCompTermCollection)
        {
            // A null collection or a null element is rejected before anything changes, so a failed
            // call leaves the previous list intact.
            if (pastCompTermCollection == null || pastCompTermCollection.Contains(null))
            {
                throw AccExceptionFactory.CreateArgumentNullException("過年度会計期間のコレクション");
            }
            // 前のデータは削除
            m_PastCompTermList.Clear();
            // 引数のデータを設定
            m_PastCompTermList.AddRange(pastCompTermCollection);
        }

        /// <summary>
        /// 直近の過年度会計情報を設定します。
        /// </summary>
        /// <param name="pastCompTerm">直近の過年度会計情報</param>
        public void SetPastCompTerm(BEPastCompTerm pastCompTerm)
        {
            // Null is accepted and clears the previous term, which makes the derived
            // PastMonthRangeCollection fall back to its stored list.
            this.PrevPastCompTerm = pastCompTerm;
        }
    }
}
