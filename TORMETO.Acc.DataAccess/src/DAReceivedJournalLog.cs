using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ReceivedJournalLog のデータアクセスです。
    /// </summary>
    public class DAReceivedJournalLog : DAAccBase
    {
        /// <summary>Insert</summary>
        public List<BEReceivedJournalLog> Insert(IEnumerable<BEReceivedJournalLog> receivedJournalLogList) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BEReceivedJournalLog> Select(BEReceivedJournalLogCondition receivedJournalLogCondition, bool forUpdate) => throw NotFilled(nameof(Select));

        /// <summary>SelectLatestDetailId</summary>
        public IEnumerable<MLAccountInfo> SelectLatestDetailId(BEReceivedJournalLogCondition receivedJournalLogCondition) => throw NotFilled(nameof(SelectLatestDetailId));

        /// <summary>SelectLatestEachKey</summary>
        public List<BEReceivedJournalLog> SelectLatestEachKey(IEnumerable<int> intList, bool forUpdate) => throw NotFilled(nameof(SelectLatestEachKey));

        /// <summary>Update</summary>
        public List<BEReceivedJournalLog> Update(IEnumerable<BEReceivedJournalLog> receivedJournalLogList) => throw NotFilled(nameof(Update));
    }
}
