/*
 * Serializable monthly trial-balance row for one Kmk, holding per-column items, per-Bu item lists
 * and an optional Total. ExistsMoney looks only at ItemList. ExistsMoneyWithBuList also checks
 * BuList. Both pass this row's PaperType down to BETrialBalanceMonthlyItem.ExistsMoney, which
 * counts pre-merge axis money as well as Money.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceMonthly です。</summary>
    [Serializable]
    public class BETrialBalanceMonthly : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceMonthly()
        {
        }

        #endregion

        #region プロパティ

        public List<BETrialBalanceMonthlyBu> BuList { get; set; } = new List<BETrialBalanceMonthlyBu>();
        public int ComponentRatioDivId { get; set; }
        /// <summary>表示項目種です。集計で作る科目の行は種別を設定しないので、科目行（Kmk）で始まります。</summary>
        public DisplayItemType DisplayItemType { get; set; } = DisplayItemType.Kmk;
        public string InsertPositionKmkCode { get; set; }
        public List<BETrialBalanceMonthlyItem> ItemList { get; set; } = new List<BETrialBalanceMonthlyItem>();
        public string ItemName { get; set; }
        public int KmkId { get; set; }
        public int LayoutId { get; set; }
        public bool Lock { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        /// <summary>
        /// Total is not created by default, and neither ExistsMoney method reads it.
        /// </summary>
        public BETrialBalanceMonthlyItem Total { get; set; }

        #endregion

        #region メソッド

        /// <summary>科目の項目に金額があるかどうかを判定します。</summary>
        public bool ExistsMoney()
        {
            // A null ItemList, an empty list or null entries all count as no money. Each item is
            // checked with this row's PaperType.
            return ItemList != null && ItemList.Exists(item => item != null && item.ExistsMoney(PaperType));
        }

        /// <summary>科目または部門のいずれかに金額があるかどうかを判定します。</summary>
        public bool ExistsMoneyWithBuList()
        {
            // Checks ItemList first and stops there when it finds money. Each Bu is then checked
            // with this row's PaperType, not with the PaperType stored on the Bu.
            return ExistsMoney() || (BuList != null && BuList.Exists(bu => bu.ExistsMoney(PaperType)));
        }

        #endregion
    }
}
