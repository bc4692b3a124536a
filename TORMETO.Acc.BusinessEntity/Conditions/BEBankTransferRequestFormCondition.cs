/*
 * Serializable condition bundling a from/to date pair, close and payment day numbers, hojo code
 * and union id lists, and a transfer state with a flag beside it. It also holds a nested
 * TransferOutputCondition.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBankTransferRequestFormCondition です。</summary>
    [Serializable]
    public class BEBankTransferRequestFormCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBankTransferRequestFormCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BankAccount { get; set; }
        public int BankTransferId { get; set; }
        /// <summary>
        /// UseBankTransferState is a separate bool next to this value; both are plain properties
        /// and nothing here ties them together.
        /// </summary>
        public BankTransferState BankTransferState { get; set; }
        public IntDate CalcDateFrom { get; set; }
        public IntDate CalcDateTo { get; set; }
        public int CloseDay { get; set; }
        /// <summary>
        /// Both lists start empty, so callers can Add without a null check unless someone assigns
        /// null.
        /// </summary>
        public List<string> HojoCodeList { get; set; } = new List<string>();
        public List<int> HojoUnionIdList { get; set; } = new List<int>();
        public int PaymentDay { get; set; }
        public bool PreviousArea { get; set; }
        /// <summary>
        /// Created eagerly, so a fresh condition has a non-null nested instance.
        /// </summary>
        public TransferOutputCondition TransferOutputCondition { get; set; } = new TransferOutputCondition();
        public bool UseBankTransferState { get; set; }

        #endregion
    }
}
