/*
 * Serializable pair of a BEBankAccountInformation and its BEBankAccountConnectionKmk, with no
 * logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEXBankAccountInformation です。</summary>
    [Serializable]
    public class BEXBankAccountInformation : BusinessEntityBase
    {
        #region コンストラクタ

        public BEXBankAccountInformation()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Both references start as null.
        /// </summary>
        public BEBankAccountConnectionKmk BankAccountConnectionKmk { get; set; }
        public BEBankAccountInformation BankAccountInformation { get; set; }

        #endregion
    }
}
