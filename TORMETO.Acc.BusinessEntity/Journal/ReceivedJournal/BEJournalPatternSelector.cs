using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEJournalPatternSelector です。</summary>
    [Serializable]
    public class BEJournalPatternSelector : BusinessEntityBase
    {
        #region コンストラクタ

        /// <summary>
        /// Both lists start empty, not null, when this constructor is used.
        /// </summary>
        public BEJournalPatternSelector()
        {
        }

        /// <summary>選択の候補になる受入仕訳設定と、キーごとの最後の受入仕訳ログから作成します。</summary>
        public BEJournalPatternSelector(List<BEReceivedJournalPattern> listBEReceivedJournalPattern, List<BEReceivedJournalLog> listBEReceivedJournalLog)
        {
            // The lists are kept by reference, not copied, and a null argument replaces the empty
            // default with null.
            Patterns = listBEReceivedJournalPattern;
            Logs = listBEReceivedJournalLog;
        }

        #endregion

        #region プロパティ

        /// <summary>受入仕訳設定（キー付き）です。</summary>
        public List<BEReceivedJournalPattern> Patterns { get; private set; } = new List<BEReceivedJournalPattern>();

        /// <summary>キーごとの最後の受入仕訳ログ（キー付き）です。</summary>
        public List<BEReceivedJournalLog> Logs { get; private set; } = new List<BEReceivedJournalLog>();

        #endregion
    }
}
