/*
 * Serializable per-Bu part of a past-comparison row: an id and one item per YearColumnType.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalancePastComparisonBu です。</summary>
    [Serializable]
    public class BETrialBalancePastComparisonBu : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BETrialBalancePastComparisonBu()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        /// <summary>
        /// Starts empty; each YearColumnType key can appear only once.
        /// </summary>
        public Dictionary<YearColumnType, BETrialBalancePastComparisonItem> ItemDictionary { get; set; } = new Dictionary<YearColumnType, BETrialBalancePastComparisonItem>();

        #endregion
    }
}
