using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEJournalSummary です。</summary>
    [Serializable]
    public class BEJournalSummary : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalSummary()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// All three may be null, and CreateJournal copies them into the slip as they are.
        /// </summary>
        public string Number1 { get; set; }
        public string Number2 { get; set; }
        public string SummaryText { get; set; }

        #endregion
    }
}
