/*
 * Serializable past-comparison row for one Kmk, holding one item per YearColumnType for the row
 * itself and for each Bu in BuList. It also carries display and group settings, an insert
 * position, layout, ordering and Lock.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalancePastComparison です。</summary>
    [Serializable]
    public class BETrialBalancePastComparison : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalancePastComparison()
        {
        }

        #endregion

        #region プロパティ

        public List<BETrialBalancePastComparisonBu> BuList { get; set; } = new List<BETrialBalancePastComparisonBu>();
        public DisplayItemType DisplayItemType { get; set; }
        public GroupCategory GroupCategory { get; set; }
        public long GroupType { get; set; }
        public string InsertPositionKmkCode { get; set; }
        /// <summary>
        /// A Dictionary allows at most one item per YearColumnType; reading a missing key with the
        /// indexer throws KeyNotFoundException, so use TryGetValue when a column may be absent.
        /// </summary>
        public Dictionary<YearColumnType, BETrialBalancePastComparisonItem> ItemDictionary { get; set; } = new Dictionary<YearColumnType, BETrialBalancePastComparisonItem>();
        public string ItemName { get; set; }
        public int KmkId { get; set; }
        public int LayoutId { get; set; }
        public bool Lock { get; set; }
        public int OrderNumber { get; set; }

        #endregion
    }
}
