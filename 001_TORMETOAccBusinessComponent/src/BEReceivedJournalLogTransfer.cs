/*
 * Holds one received-journal log entry in flat form for transfer to a CSV file: key and detail
 * identifiers, an account ID, main and match journal elements, fee elements and two summary
 * objects. It has no behavior beyond the constructor. The constructor makes every nested element
 * and summary a fresh non-null object, so callers can set their members straight away without null
 * checks.
 */
using System.Diagnostics.CodeAnalysis;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 回収実績登録における転送用(CSVファイル用)のデータ形状クラスです。
    /// </summary>
    internal class BEReceivedJournalLogTransfer
    {
        #region プロパティ

        /// <summary>
        /// ID情報を取得または設定します。
        /// </summary>
        public int TransactionDetailKeyId { get; set; }

        /// <summary>
        /// 明細区分を取得または設定します。
        /// </summary>
        public MLIndustryType DetailType { get; set; }

        /// <summary>
        /// 明細IDを取得または設定します。
        /// </summary>
        public int DetailId { get; set; }

        /// <summary>
        /// 科目ID情報を取得または設定します。
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// 主仕訳明細情報を取得または設定します。
        /// </summary>
        public BEJournalElements MainElements { get; set; }

        /// <summary>
        /// 照合仕訳明細情報を取得または設定します。
        /// </summary>
        public BEJournalElements MatchElements { get; set; }

        /// <summary>
        /// 回収手数料情報を取得または設定します。
        /// </summary>
        public BEJournalFeeElements FeeElements { get; set; }

        /// <summary>
        /// 摘要情報を取得または設定します。
        /// </summary>
        public BEJournalSummary Summary { get; set; }

        /// <summary>
        /// 手数料摘要情報を取得または設定します。
        /// </summary>
        public BEJournalSummary FeeSummary { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// BEReceivedJournalLogTransferクラスの新しいインスタンスを初期化します。
        /// </summary>
        public BEReceivedJournalLogTransfer()
        {
            // Main and match elements are the same class, told apart only by the
            // JournalElementType value passed in here.
            this.MainElements = new BEJournalElements(BEJournalElements.JournalElementType.Main);
            this.MatchElements = new BEJournalElements(BEJournalElements.JournalElementType.Match);
            this.FeeElements = new BEJournalFeeElements();
            // Summary and FeeSummary get separate instances, so writing one never changes the
            // other.
            this.Summary = new BEJournalSummary();
            this.FeeSummary = new BEJournalSummary();
        }
        #endregion
    }
}
