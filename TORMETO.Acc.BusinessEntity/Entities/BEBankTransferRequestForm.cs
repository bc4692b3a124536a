/*
 * Carries one bank transfer request: the payee record and its ID, an unadjusted amount, and a list
 * of Kmk codes.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankTransferRequestForm です。</summary>
    [Serializable]
    public class BEBankTransferRequestForm : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankTransferRequestForm()
        {
        }

        #endregion

        #region プロパティ

        public BEBankTransfer BankTransfer { get; set; }
        public int BankTransferId { get; set; }
        /// <summary>
        /// Starts empty, so callers can add codes without creating the list first.
        /// </summary>
        public List<string> KmkCodeList { get; set; } = new List<string>();
        public decimal UnadjustedMoney { get; set; }

        #endregion
    }
}
