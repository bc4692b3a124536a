/*
 * Returns journal ids together with three decimal amounts.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIJournalIdListResult です。</summary>
    [Serializable]
    public class BIJournalIdListResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIJournalIdListResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// CrOccur, DrOccur and ZenZan are stored values, each 0m until set. None is summed from
        /// IdList here.
        /// </summary>
        public decimal CrOccur { get; set; }
        public decimal DrOccur { get; set; }
        public List<BEJournalId> IdList { get; set; } = new List<BEJournalId>();
        public decimal ZenZan { get; set; }

        #endregion
    }
}
