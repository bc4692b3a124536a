using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEReceivedJournalLogCondition です。</summary>
    [Serializable]
    public class BEReceivedJournalLogCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEReceivedJournalLogCondition()
        {
        }

        public BEReceivedJournalLogCondition(object value)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int AccountInfoCollection { get; set; }

        #endregion
    }
}
