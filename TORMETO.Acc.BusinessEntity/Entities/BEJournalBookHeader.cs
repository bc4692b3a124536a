/*
 * Serializable header for the book view, carrying the journal header's date, number, classes,
 * input details, state, reserve fields and update time, plus the allocation account, department
 * and a lock flag. It shares its input and reserve fields with BEInputSlipHeader, but it
 * identifies the journal through JournalHeaderId instead of Id and has no lock type or vanish
 * state.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalBookHeader です。</summary>
    [Serializable]
    public class BEJournalBookHeader : BusinessEntityBase, IEntityUpdateTime
    {
        #region コンストラクタ

        public BEJournalBookHeader()
        {
        }

        #endregion

        #region プロパティ

        public int AllocationBuId { get; set; }
        public int AllocationKmkId { get; set; }
        public bool AllocationLock { get; set; }
        public IntDate Date { get; set; }
        public int InputAreaUserId { get; set; }
        public DateTime InputDateTime { get; set; }
        public JournalInputMode InputMode { get; set; }
        public string InputModuleName { get; set; }
        public InputProgramClass InputProgramClass { get; set; }
        public JournalClass JournalClass { get; set; }
        /// <summary>
        /// Identifies the journal header; this class implements only IEntityUpdateTime, not the id
        /// interfaces.
        /// </summary>
        public int JournalHeaderId { get; set; }
        public ManageClass ManageClass { get; set; }
        public int Number { get; set; }
        public string Reserve1 { get; set; }
        public string Reserve2 { get; set; }
        public string Reserve3 { get; set; }
        public decimal ReserveMoney1 { get; set; }
        public decimal ReserveMoney2 { get; set; }
        public decimal ReserveMoney3 { get; set; }
        public int ReserveString1 { get; set; }
        public int ReserveString2 { get; set; }
        public int ReserveString3 { get; set; }
        public JournalState State { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
