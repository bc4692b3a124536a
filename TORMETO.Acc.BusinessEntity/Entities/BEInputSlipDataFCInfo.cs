/*
 * Serializable foreign-currency detail for one side of a slip line: currency, exchange-rate id,
 * rate, and amounts in that currency. ConvertSlipToJournal carries only the currency id, money and
 * tax money into the journal.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipDataFCInfo です。</summary>
    [Serializable]
    public class BEInputSlipDataFCInfo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEInputSlipDataFCInfo()
        {
        }

        #endregion

        #region プロパティ

        public int ExchangeRateId { get; set; }
        public int ForeignCurrencyId { get; set; }
        public decimal Money { get; set; }
        public decimal Rate { get; set; }
        public decimal TaxMoney { get; set; }

        #endregion
    }
}
