/*
 * One rate value for a ForeignCurrencyId under an exchange rate. It is tied to a Month or to a
 * StartDate-to-EndDate span, and PreviousPeriodRate makes sorting look it up against the past
 * month ranges.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExchangeRateEntry です。</summary>
    [Serializable]
    public class BEExchangeRateEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEExchangeRateEntry()
        {
        }

        #endregion

        #region プロパティ

        public IntDate EndDate { get; set; }
        public int ExchangeRateId { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int Month { get; set; }
        public bool PreviousPeriodRate { get; set; }
        /// <summary>
        /// An entry with a Rate of 0 is removed by BEExchangeRate.RemoveRateZeroEntry.
        /// </summary>
        public decimal Rate { get; set; }
        public IntDate StartDate { get; set; }

        #endregion
    }
}
