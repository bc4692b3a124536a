/*
 * Holds one received-journal distribution pattern for migration. It carries a key, the main
 * business unit, summary and fee summary texts, and the matching conditions and fee settings as
 * nested entity objects. Both nested objects are created on construction, so a fresh instance
 * never exposes them as null.
 */
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    // 移行に利用する振分パターンエンティティの定義クラスです。
    internal class BEReceivedJournalPatternTransfer
    {
        /// <summary>主キーId</summary>
        public int KeyId
        {
            get;
            set;
        }

        /// <summary>本体部分の会計単位</summary>
        public int MainBuId
        {
            get;
            set;
        }

        /// <summary>摘要文</summary>
        public string SummaryText
        {
            get;
            set;
        }

        /// <summary>手数料摘要文</summary>
        public string FeeSummaryText
        {
            get;
            set;
        }

        // マッチング用振分条件
        public BEJournalElements MatchElements
        {
            // Initialised with the Match element type, so newly created patterns carry an empty
            // match-condition set rather than null.
            get;
            set;
        } = new BEJournalElements(BEJournalElements.JournalElementType.Match);

        /// <summary>手数料</summary>
        public BEJournalFeeElements FeeElements
        {
            // Starts as a new empty fee element set, so callers can fill it in without creating it
            // first.
            get;
            set;
        } = new BEJournalFeeElements();
    }
}
