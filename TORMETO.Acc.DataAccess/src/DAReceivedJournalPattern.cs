using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ReceivedJournalPattern のデータアクセスです。
    /// </summary>
    public class DAReceivedJournalPattern : DAAccBase
    {
        /// <summary>Delete</summary>
        public void Delete(BEReceivedJournalPattern receivedJournalPattern) => throw NotFilled(nameof(Delete));

        /// <summary>Insert</summary>
        public BEReceivedJournalPattern Insert(BEReceivedJournalPattern receivedJournalPattern) => throw NotFilled(nameof(Insert));

        /// <summary>Insert</summary>
        public List<BEReceivedJournalPattern> Insert(List<BEReceivedJournalPattern> receivedJournalPatternList) => throw NotFilled(nameof(Insert));

        /// <summary>Select</summary>
        public List<BEReceivedJournalPattern> Select(BEReceivedJournalPatternCondition receivedJournalPatternCondition, bool forUpdate) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public BEReceivedJournalPattern Update(BEReceivedJournalPattern receivedJournalPattern) => throw NotFilled(nameof(Update));

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass() => throw NotFilled(nameof(Update8PercentTaxClass));
    }
}
