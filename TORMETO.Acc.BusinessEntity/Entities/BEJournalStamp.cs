/*
 * Pairs a journal header ID with a stamp value to apply. It also carries its own Id and an
 * UpdateTime exposed for IEntityUpdateTime, and has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalStamp です。</summary>
    [Serializable]
    public class BEJournalStamp : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournalStamp()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public int JournalHeaderId { get; set; }
        /// <summary>仕訳データに押すスタンプ（0 はスタンプを外す）</summary>
        public int Stamp { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
