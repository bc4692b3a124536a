using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalLabel です。</summary>
    [Serializable]
    public class BEJournalLabel : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournalLabel()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public int JournalHeaderId { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
