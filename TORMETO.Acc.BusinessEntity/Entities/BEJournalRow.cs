using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalRow です。</summary>
    [Serializable]
    public class BEJournalRow : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalRow()
        {
        }

        #endregion

        #region プロパティ

        public List<BEJournalRefMaster> JournalRefMasterList { get; set; } = new List<BEJournalRefMaster>();

        #endregion
    }
}
