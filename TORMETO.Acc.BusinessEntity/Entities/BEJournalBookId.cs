using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalBookId です。</summary>
    [Serializable]
    public class BEJournalBookId : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalBookId()
        {
        }

        #endregion

        #region プロパティ

        public int DrCrIdList { get; set; }

        #endregion
    }
}
