using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournal です。</summary>
    [Serializable]
    public class BEReceivedJournal : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReceivedJournal()
        {
        }

        #endregion

        #region プロパティ

        public int Deposits { get; set; }
        public BETransactionDetail Detail { get; set; }
        public BEJournalFeeElements FeeElements { get; set; }
        public BEJournalSummary FeeJournalSummary { get; set; }
        public MLTransactionDetailId Id { get; set; }
        public bool IsJournalCreate { get; set; }
        public BEJournalSummary JournalSummary { get; set; }
        public BETransactionDetailKey Key { get; set; }
        public BEJournalElements MainElements { get; set; }
        public BEJournalElements MatchElements { get; set; }
        public BEReceivedJournalStatus Status { get; set; }
        public IntDate TradingDate { get; set; }
        public TransactionDetailKey TransactionDetailKey { get; set; }
        public int Withdrawals { get; set; }

        #endregion

        #region メソッド

        public List<BEInputSlipData> CreateJournal(IInputSlipRefMasterContainerReceivedJournal iInputSlipRefMasterContainerReceivedJournal)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
