using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournalStatus です。</summary>
    [Serializable]
    public class BEReceivedJournalStatus : BusinessEntityBase
    {
        #region 型

        /// <summary>ReceivedJournalStatusType</summary>
        public enum ReceivedJournalStatusType
        {
            /// <summary>
            /// Data is 0, so a status whose Status was never set reads as Data.
            /// </summary>
            Data = 0,
            NotEntryData = 1,
        }

        #endregion

        #region コンストラクタ

        public BEReceivedJournalStatus()
        {
        }

        #endregion

        #region プロパティ

        public ReceivedJournalStatusType Status { get; set; }
        public MLTransactionDetailId TransactionDetailId { get; set; }

        #endregion

        #region メソッド

        public BEReceivedJournalStatus Clone()
        {
            // The cast expects CloneBySerializer to return a BEReceivedJournalStatus.
            return (BEReceivedJournalStatus)CloneBySerializer();
        }

        #endregion
    }
}
