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

        public BEReceivedJournalLog(object value, object value1)
        {
            throw new NotImplementedException();
        }

        public BEReceivedJournalLog(MLTransactionDetailId mLTransactionDetailId, int value)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public BEJournalFeeElements FeeElements { get; set; }
        public BEJournalSummary FeeJournalSummary { get; set; }
        public MLTransactionDetailId Id { get; set; }
        public BEJournalSummary JournalSummary { get; set; }
        public BETransactionDetailKey Key { get; set; }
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
