/*
 * Maps one bank account ID to the Kmk and Hojo ID pairs for the account itself, commission paid
 * and miscellaneous income, and records the Kmk lock type; it has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankAccountConnectionKmk です。</summary>
    [Serializable]
    public class BEBankAccountConnectionKmk : BusinessEntityBase, IKmkMasterLock
    {
        #region コンストラクタ

        public BEBankAccountConnectionKmk()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// A constant, so its text is copied into calling code when that code is built.
        /// </summary>
        public const string MasterName = "BankAccountConnectionKmk";
        public int BankAccountHojoId { get; set; }
        public int BankAccountId { get; set; }
        public int BankAccountKmkId { get; set; }
        public int CommissionPaidHojoId { get; set; }
        public int CommissionPaidKmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public int MiscellaneousIncomeHojoId { get; set; }
        public int MiscellaneousIncomeKmkId { get; set; }

        #endregion
    }
}
