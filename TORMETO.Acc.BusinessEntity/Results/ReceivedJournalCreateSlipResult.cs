/*
 * Returns received journal rows in Target and log entries in Logs. There is no explicit
 * constructor, so the implicit one leaves both lists empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ReceivedJournalCreateSlipResult です。</summary>
    [Serializable]
    public class ReceivedJournalCreateSlipResult : AccBusinessResult
    {
        #region プロパティ

        /// <summary>
        /// The two lists are independent. Nothing here links a log entry to a journal row.
        /// </summary>
        public List<BEReceivedJournalLog> Logs { get; set; } = new List<BEReceivedJournalLog>();
        public List<BEReceivedJournal> Target { get; set; } = new List<BEReceivedJournal>();

        #endregion
    }
}
