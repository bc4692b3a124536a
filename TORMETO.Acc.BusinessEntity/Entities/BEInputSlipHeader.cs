/*
 * Serializable slip header with date, number, journal and management class, input details, lock
 * type, state, reserve fields and update time. Its second constructor copies the matching fields
 * from a journal header, and ConvertSlipToJournal copies most of them back into a new journal
 * header.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipHeader です。</summary>
    [Serializable]
    public class BEInputSlipHeader : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEInputSlipHeader()
        {
        }

        /// <summary>仕訳ヘッダーから伝票ヘッダーを作ります。</summary>
        public BEInputSlipHeader(BEJournalHeader journalHeader)
        {
            // Copies thirteen fields; LockType, VanishState and the reserve fields are not set and
            // keep their defaults.
            Id = journalHeader.Id;
            Date = journalHeader.Date;
            Number = journalHeader.Number;
            JournalClass = journalHeader.JournalClass;
            ManageClass = journalHeader.ManageClass;
            InputProgramClass = journalHeader.InputProgramClass;
            InputMode = journalHeader.InputMode;
            InputModuleName = journalHeader.InputModuleName;
            AuxiliaryInputMode = journalHeader.AuxiliaryInputMode;
            InputAreaUserId = journalHeader.InputAreaUserId;
            InputDateTime = journalHeader.InputDateTime;
            State = journalHeader.State;
            UpdateTime = journalHeader.UpdateTime;
        }

        #endregion

        #region プロパティ

        public AuxiliaryInputMode AuxiliaryInputMode { get; set; }
        /// <summary>
        /// ConvertSlipToJournal derives the journal's date class from this value together with
        /// JournalClass through BEJournalTool.GetDateClass.
        /// </summary>
        public IntDate Date { get; set; }
        /// <summary>
        /// The same id is reused as the journal id, the journal header id and each remark's header
        /// id when the slip is converted back.
        /// </summary>
        public int Id { get; set; }
        public int InputAreaUserId { get; set; }
        public DateTime InputDateTime { get; set; }
        public JournalInputMode InputMode { get; set; }
        public string InputModuleName { get; set; }
        public InputProgramClass InputProgramClass { get; set; }
        public JournalClass JournalClass { get; set; }
        public MasterLockType LockType { get; set; }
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
        /// <summary>
        /// Copied in both directions and required by IEntityUpdateTime.
        /// </summary>
        public DateTime UpdateTime { get; set; }
        public bool VanishState { get; set; }

        #endregion
    }
}
