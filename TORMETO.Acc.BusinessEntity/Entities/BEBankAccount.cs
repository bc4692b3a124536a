/*
 * Holds a bank account master record that refers to a bank and branch by ID, with account kind,
 * number, code, name and six fee range values. Clone casts the result of the base
 * CloneBySerializer back to BEBankAccount.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankAccount です。</summary>
    [Serializable]
    public class BEBankAccount : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEBankAccount()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// All three constants hold the same text, and as constants they are copied into calling
        /// code when it is built.
        /// </summary>
        public const string CodeCaption = "BankAccount";
        public const string MasterName = "BankAccount";
        public const string NameCaption = "BankAccount";
        public AccountKind AccountKind { get; set; }
        /// <summary>
        /// Stored as an int, so leading zeros of an account number as written are not kept.
        /// </summary>
        public int AccountNumber { get; set; }
        public int BankBranchId { get; set; }
        public int BankId { get; set; }
        public string Code { get; set; }
        public int FeeRange1 { get; set; }
        public int FeeRange2 { get; set; }
        public int FeeRange3 { get; set; }
        public int FeeRange4 { get; set; }
        public int FeeRange5 { get; set; }
        public int FeeRange6 { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        #endregion

        #region メソッド

        public BEBankAccount Clone()
        {
            // The cast throws InvalidCastException if CloneBySerializer returns an object of
            // another type.
            return (BEBankAccount)CloneBySerializer();
        }

        #endregion
    }
}
