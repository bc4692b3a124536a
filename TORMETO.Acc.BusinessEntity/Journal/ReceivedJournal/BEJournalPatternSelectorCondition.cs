using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>BEJournalPatternSelectorCondition です。</summary>
    [Serializable]
    public class BEJournalPatternSelectorCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalPatternSelectorCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Defaults to Canceled, the 0 value, unless the caller sets it.
        /// </summary>
        public SourceDetailType SourceDetailType { get; set; }

        #endregion
    }
}
