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

        public BEJournalPatternSelector()
        {
        }

        public BEJournalPatternSelector(List<BEReceivedJournalPattern> listBEReceivedJournalPattern, List<BEReceivedJournalLog> listBEReceivedJournalLog)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
