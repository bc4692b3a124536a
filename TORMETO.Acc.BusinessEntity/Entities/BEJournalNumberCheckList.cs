/*
 * One row of a slip-number check, listing a slip's header ID, number, date and journal class, with
 * Count giving how many slips share that number. It holds values only.
 */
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

        #region プロパティ

        /// <summary>伝票ヘッダー ID</summary>
        public int JournalHeaderId { get; set; }

        /// <summary>伝票番号</summary>
        public int Number { get; set; }

        /// <summary>伝票日付</summary>
        public IntDate Date { get; set; }

        /// <summary>仕訳区分</summary>
        public JournalClass JournalClass { get; set; }

        /// <summary>同じ番号の伝票の数（2 以上は重複）</summary>
        public int Count { get; set; }

        #endregion
    }
}
