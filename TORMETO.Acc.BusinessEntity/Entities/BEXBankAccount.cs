/*
 * Serializable pair of a BEBankAccount and its BEBankAccountConnectionKmk, with a MasterName
 * constant.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEXBankAccount です。</summary>
    [Serializable]
    public class BEXBankAccount : BusinessEntityBase
    {
        #region コンストラクタ

        public BEXBankAccount()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// A const is static, so it is read as BEXBankAccount.MasterName even though it sits in the
        /// property region.
        /// </summary>
        public const string MasterName = "XBankAccount";
        public BEBankAccount BankAccount { get; set; }
        public BEBankAccountConnectionKmk BankAccountConnectionKmk { get; set; }

        #endregion
    }
}
