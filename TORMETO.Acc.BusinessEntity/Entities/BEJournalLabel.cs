/*
 * Pairs a journal header ID with a label ID, and carries its own Id and an UpdateTime exposed for
 * IEntityUpdateTime. It holds values only.
 */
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
        /// <summary>摘要に付けるフセンの ID（0 はフセンを外す）</summary>
        public int LabelId { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
