using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEJournalFeeElements です。</summary>
    [Serializable]
    public class BEJournalFeeElements : BEJournalElements
    {
        #region コンストラクタ

        /// <summary>
        /// Adds no members, so fee elements differ from other elements only by this type.
        /// </summary>
        public BEJournalFeeElements()
        {
        }

        #endregion
    }
}
