/*
 * Holds one header row of a journal check list: the slip's ID and the ID it replaced, its date,
 * number, class and state, who entered it and when, plus three allocation values. It has no
 * behaviour of its own, so every value is set by whoever fills it, and unset IDs stay at 0.
 */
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

        /// <summary>
        /// The three allocation values are plain stored values, and nothing in this class ties them
        /// to the header fields below.
        /// </summary>
        public int AllocationBuId { get; set; }
        public int AllocationKmkId { get; set; }
        public bool AllocationLock { get; set; }

        /// <summary>伝票ヘッダー ID</summary>
        public int Id { get; set; }

        /// <summary>修正前の伝票ヘッダー ID（修正の履歴）</summary>
        public int OldId { get; set; }

        /// <summary>伝票日付</summary>
        public IntDate Date { get; set; }

        /// <summary>伝票番号</summary>
        public int Number { get; set; }

        /// <summary>仕訳区分</summary>
        public JournalClass JournalClass { get; set; }

        /// <summary>伝票の状態</summary>
        public JournalState State { get; set; }

        /// <summary>入力者（データ領域の利用者 ID）</summary>
        public int InputAreaUserId { get; set; }

        /// <summary>入力日時</summary>
        public DateTime InputDateTime { get; set; }

        #endregion
    }
}
