using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournalPatternCondition です。</summary>
    [Serializable]
    public class BEReceivedJournalPatternCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReceivedJournalPatternCondition()
        {
        }

        public BEReceivedJournalPatternCondition(object value)
        {
            throw new NotImplementedException();
        }

        public BEReceivedJournalPatternCondition(List<int> listint)
        {
            throw new NotImplementedException();
        }

        public BEReceivedJournalPatternCondition(int[] value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
