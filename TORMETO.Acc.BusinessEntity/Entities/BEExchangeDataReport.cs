/*
 * A per-Kmk report row comparing the money before and after exchange, with optional debit and
 * credit exchange differences and ForeignCurrencyZan amounts.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEExchangeDataReport です。</summary>
    [Serializable]
    public class BEExchangeDataReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEExchangeDataReport()
        {
        }

        #endregion

        #region プロパティ

        public decimal AfterExchangeMoney { get; set; }
        public decimal BeforeExchangeMoney { get; set; }
        /// <summary>
        /// These amounts are nullable so that a side can be blank rather than 0; HasValue tells the
        /// two cases apart.
        /// </summary>
        public decimal? ExchangeDifferenceCr { get; set; }
        public decimal? ExchangeDifferenceDr { get; set; }
        public decimal? ForeignCurrencyZanCr { get; set; }
        public decimal? ForeignCurrencyZanDr { get; set; }
        public int KmkId { get; set; }
        /// <summary>
        /// Type starts as DataType.Normal rather than the enum's zero value.
        /// </summary>
        public DataType Type { get; set; } = DataType.Normal;

        #endregion
    }
}
