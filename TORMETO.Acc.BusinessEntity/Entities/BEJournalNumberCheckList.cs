using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalNumberCheckList です。</summary>
    [Serializable]
    public class BEJournalNumberCheckList : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalNumberCheckList()
        {
        }

        #endregion
    }
}
