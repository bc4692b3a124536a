using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalNumberModifyCondition です。</summary>
    [Serializable]
    public class BEJournalNumberModifyCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalNumberModifyCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public bool ModifyingNextNumber { get; set; }
        public int Month { get; set; }
        public int Number { get; set; }

        #endregion
    }
}
