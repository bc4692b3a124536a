/*
 * Returns general ledger ids together with two decimal amounts carried alongside them.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIGeneralLedgerIdListResult です。</summary>
    [Serializable]
    public class BIGeneralLedgerIdListResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIGeneralLedgerIdListResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// FCZenZan and ZenZan are separate decimals, both 0m until set. Neither is computed from
        /// IdList.
        /// </summary>
        public decimal FCZenZan { get; set; }
        public List<BEGeneralLedgerId> IdList { get; set; } = new List<BEGeneralLedgerId>();
        public decimal ZenZan { get; set; }

        #endregion
    }
}
