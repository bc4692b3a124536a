using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalCheckListHeader です。</summary>
    [Serializable]
    public class BEJournalCheckListHeader : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalCheckListHeader()
        {
        }

        #endregion

        #region プロパティ

        public int AllocationBuId { get; set; }
        public int AllocationKmkId { get; set; }
        public bool AllocationLock { get; set; }

        #endregion
    }
}
