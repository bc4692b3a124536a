/*
 * Returns the outcome of a data exchange: input slips paired with their operation logs, report
 * rows, and an enum telling which kind of result this is.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIExchangeDataResult です。</summary>
    [Serializable]
    public class BIExchangeDataResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIExchangeDataResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Each element is a BIInputSlipWithOpLog, which pairs one slip with its own log detail
        /// list.
        /// </summary>
        public List<BIInputSlipWithOpLog> InputSlipWithOpLogList { get; set; } = new List<BIInputSlipWithOpLog>();
        public List<BEExchangeDataReport> ReportList { get; set; } = new List<BEExchangeDataReport>();
        /// <summary>
        /// Until assigned, ResultType holds the ExchangeDataResultType member whose value is 0.
        /// </summary>
        public ExchangeDataResultType ResultType { get; set; }

        #endregion
    }
}
