/*
 * Returns a trial balance as three row lists plus stored totals, counts, flags and invalid ids.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BITrialBalanceResult です。</summary>
    [Serializable]
    public class BITrialBalanceResult : AccBusinessResult
    {
        #region コンストラクタ

        public BITrialBalanceResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BETrialBalance> BSList { get; set; } = new List<BETrialBalance>();
        public List<BETrialBalance> CRList { get; set; } = new List<BETrialBalance>();
        /// <summary>
        /// CrTotal, DrTotal, IsBalance and JournalCount are stored values. This class does not
        /// recompute them from the row lists, so keeping them consistent is up to the producer.
        /// </summary>
        public decimal CrTotal { get; set; }
        public decimal DrTotal { get; set; }
        /// <summary>
        /// Holds int ids only, and starts empty.
        /// </summary>
        public List<int> InvalidKmkIdList { get; set; } = new List<int>();
        public bool IsBalance { get; set; }
        public int JournalCount { get; set; }
        /// <summary>
        /// LockTotal is an independent bool, false until set.
        /// </summary>
        public bool LockTotal { get; set; }
        public List<BETrialBalance> PLList { get; set; } = new List<BETrialBalance>();

        #endregion
    }
}
