using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TransactionDetail のデータアクセスです。
    /// </summary>
    public class DATransactionDetail : DAAccBase
    {
        /// <summary>InsertReceivedJournalStatus</summary>
        public List<BEReceivedJournalStatus> InsertReceivedJournalStatus(IEnumerable<BEReceivedJournalStatus> receivedJournalStatusList) => throw NotFilled(nameof(InsertReceivedJournalStatus));

        /// <summary>SelectMLTransactionDetail</summary>
        public List<BETransactionDetail> SelectMLTransactionDetail(IExternalApiAccessor iExternalApiAccessor, BETransactionDetailCondition transactionDetailCondition) => throw NotFilled(nameof(SelectMLTransactionDetail));

        /// <summary>SelectReceivedJournalState</summary>
        public IEnumerable<BEReceivedJournalStatus> SelectReceivedJournalState(IEnumerable<MLTransactionDetailId> mLTransactionDetailIdList, bool forUpdate) => throw NotFilled(nameof(SelectReceivedJournalState));

        /// <summary>UpdateReceivedJournalStatus</summary>
        public List<BEReceivedJournalStatus> UpdateReceivedJournalStatus(IEnumerable<BEReceivedJournalStatus> receivedJournalStatusList) => throw NotFilled(nameof(UpdateReceivedJournalStatus));
    }
}
