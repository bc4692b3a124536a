using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournalLog です。</summary>
    [Serializable]
    public class BEReceivedJournalLog : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEReceivedJournalLog()
        {
        }

        /// <summary>明細 ID と明細キー ID を指定して作成します。</summary>
        public BEReceivedJournalLog(MLTransactionDetailId id, int keyId)
        {
            // Other properties stay null or 0, and both lock types start at the 0 value of
            // MasterLockType.
            Id = id;
            KeyId = keyId;
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public BEJournalFeeElements FeeElements { get; set; }
        public BEJournalSummary FeeJournalSummary { get; set; }
        public MLTransactionDetailId Id { get; set; }
        public BEJournalSummary JournalSummary { get; set; }
        public BETransactionDetailKey Key { get; set; }
        /// <summary>
        /// KeyId and Key are set separately, and nothing here keeps them in step.
        /// </summary>
        public int KeyId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public BEJournalElements MainElements { get; set; }
        public BEJournalElements MatchElements { get; set; }

        #endregion

        #region メソッド

        public BEReceivedJournalLog Clone()
        {
            return (BEReceivedJournalLog)CloneBySerializer();
        }

        #endregion
    }
}
