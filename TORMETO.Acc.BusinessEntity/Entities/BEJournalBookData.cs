/*
 * Serializable book-view line with the same debit, credit and line-level remark fields as
 * BEInputSlipData plus a Lock flag. Each side carries its row id, account, sub-account,
 * department, tax class and tax account, calculation mode, money, tax and tax-origin amounts,
 * stamp, foreign-currency info, bank-transfer state and three reserve strings.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalBookData です。</summary>
    [Serializable]
    public class BEJournalBookData : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalBookData()
        {
        }

        #endregion

        #region プロパティ

        public int CrBankTransferState { get; set; }
        public int CrBuId { get; set; }
        /// <summary>
        /// Typed as BEInputSlipDataFCInfo, the same foreign-currency detail type that slip lines
        /// use.
        /// </summary>
        public BEInputSlipDataFCInfo CrFCInfo { get; set; }
        public int CrHojoId { get; set; }
        public int CrId { get; set; }
        public int CrKmkId { get; set; }
        public decimal CrMoney { get; set; }
        public string CrReserve1 { get; set; }
        public string CrReserve2 { get; set; }
        public string CrReserve3 { get; set; }
        public int CrStamp { get; set; }
        public TaxCalcMode CrTaxCalcMode { get; set; }
        public int CrTaxClassId { get; set; }
        public int CrTaxKmkId { get; set; }
        public decimal CrTaxMoney { get; set; }
        public decimal CrTaxOrgMoney { get; set; }
        public int DrBankTransferState { get; set; }
        public int DrBuId { get; set; }
        public BEInputSlipDataFCInfo DrFCInfo { get; set; }
        public int DrHojoId { get; set; }
        public int DrId { get; set; }
        public int DrKmkId { get; set; }
        public decimal DrMoney { get; set; }
        public string DrReserve1 { get; set; }
        public string DrReserve2 { get; set; }
        public string DrReserve3 { get; set; }
        public int DrStamp { get; set; }
        public TaxCalcMode DrTaxCalcMode { get; set; }
        public int DrTaxClassId { get; set; }
        public int DrTaxKmkId { get; set; }
        public decimal DrTaxMoney { get; set; }
        public decimal DrTaxOrgMoney { get; set; }
        public int JournalHeaderId { get; set; }
        public int LabelId { get; set; }
        public string LabelString { get; set; }
        public int LineNumber { get; set; }
        /// <summary>
        /// Lock is the only field BEInputSlipData lacks; nothing in this class sets or reads it.
        /// </summary>
        public bool Lock { get; set; }
        public string Number1 { get; set; }
        public string Number2 { get; set; }
        public int RemId { get; set; }
        public string Summary { get; set; }

        #endregion
    }
}
