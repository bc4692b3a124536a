/*
 * Returns trial balance comparison rows in three lists that all use BETrialBalancePastComparison.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BITrialBalancePastComparisonResult です。</summary>
    [Serializable]
    public class BITrialBalancePastComparisonResult : AccBusinessResult
    {
        #region コンストラクタ

        public BITrialBalancePastComparisonResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Each list starts empty and is filled separately. Nothing here keeps their lengths
        /// related.
        /// </summary>
        public List<BETrialBalancePastComparison> BSList { get; set; } = new List<BETrialBalancePastComparison>();
        public List<BETrialBalancePastComparison> CRList { get; set; } = new List<BETrialBalancePastComparison>();
        public List<BETrialBalancePastComparison> PLList { get; set; } = new List<BETrialBalancePastComparison>();

        #endregion
    }
}
