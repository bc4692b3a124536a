/*
 * One row of the Bu trial balance: Kmk or layout row details, placement fields and the cells for
 * each column in ItemList, which starts empty. A separate Total cell is null until it is set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceBuList です。</summary>
    [Serializable]
    public class BETrialBalanceBuList : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceBuList()
        {
        }

        #endregion

        #region プロパティ

        public DisplayItemType DisplayItemType { get; set; }
        public string InsertPositionKmkCode { get; set; }
        public List<BETrialBalanceBuItem> ItemList { get; set; } = new List<BETrialBalanceBuItem>();
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public int LayoutId { get; set; }
        public bool Lock { get; set; }
        public int OrderNumber { get; set; }
        public int ParentId { get; set; }
        public BETrialBalanceBuItem Total { get; set; }

        #endregion
    }
}
