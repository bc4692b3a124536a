/*
 * Holds a journal slip's header: date, number, class, state, input and deletion details, four
 * approval user and time pairs, and an UpdateTime exposed for IEntityUpdateTime. Clone returns the
 * result of the base class's serializer-based clone. ValidateForAs passes validation to the base
 * Validate.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalHeader です。</summary>
    [Serializable]
    public class BEJournalHeader : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEJournalHeader()
        {
        }

        #endregion

        #region プロパティ

        public IntDate AccProcessDate { get; set; }
        /// <summary>
        /// The four approval user IDs pair by suffix with ApprovalDateTime1 to ApprovalDateTime4
        /// below. Nothing here enforces that a user who is set also has a matching time.
        /// </summary>
        public int ApprovalAreaUserId1 { get; set; }
        public int ApprovalAreaUserId2 { get; set; }
        public int ApprovalAreaUserId3 { get; set; }
        public int ApprovalAreaUserId4 { get; set; }
        public DateTime ApprovalDateTime1 { get; set; }
        public DateTime ApprovalDateTime2 { get; set; }
        public DateTime ApprovalDateTime3 { get; set; }
        public DateTime ApprovalDateTime4 { get; set; }
        public ApprovalRank ApprovalRank { get; set; }
        public AuxiliaryInputMode AuxiliaryInputMode { get; set; }
        public IntDate Date { get; set; }
        public int DateClass { get; set; }
        public int DeleteAreaUserId { get; set; }
        public DateTime DeleteDateTime { get; set; }
        public int DeleteUserBuId { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public int InputAreaUserId { get; set; }
        public DateTime InputDateTime { get; set; }
        public JournalInputMode InputMode { get; set; }
        /// <summary>入力モジュール名</summary>
        public string InputModuleName { get; set; }
        public InputProgramClass InputProgramClass { get; set; }
        public int InputUserBuId { get; set; }
        public JournalClass JournalClass { get; set; }
        public ManageClass ManageClass { get; set; }
        public int Number { get; set; }
        public int OldId { get; set; }
        public int OrgId { get; set; }
        public JournalState State { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Casts the result of the base class's CloneBySerializer. The cast succeeds only when that
        /// method returns a BEJournalHeader; otherwise it throws InvalidCastException.
        /// </summary>
        public BEJournalHeader Clone()
        {
            return (BEJournalHeader)CloneBySerializer();
        }

        /// <summary>仕訳ヘッダーの内容を検証します。</summary>
        public bool ValidateForAs()
        {
            // Returns the base Validate result unchanged, and adds no header-specific rules in
            // this class.
            return Validate();
        }

        #endregion
    }
}
