/*
 * Returns total ledger rows together with one decimal amount carried alongside them.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BITotalLedgerResult です。</summary>
    [Serializable]
    public class BITotalLedgerResult : AccBusinessResult
    {
        #region コンストラクタ

        public BITotalLedgerResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BETotalLedger> TotalLedgerList { get; set; } = new List<BETotalLedger>();
        /// <summary>
        /// ZenZan is stored, not summed from TotalLedgerList, and stays 0m until set.
        /// </summary>
        public decimal ZenZan { get; set; }

        #endregion
    }
}
