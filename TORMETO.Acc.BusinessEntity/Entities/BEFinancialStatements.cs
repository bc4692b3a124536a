/*
 * A display row for financial statements. It holds the item name, indent, order and layout
 * position, amounts, ratio and summary text, plus the grid node and the display kinds used to show
 * it. It carries only data; no totals or ratios are computed here.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatements です。</summary>
    [Serializable]
    public class BEFinancialStatements : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatements()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The amounts are nullable so a row can have no figure. Ratio is stored as given rather
        /// than computed from Money and Money2.
        /// </summary>
        public decimal? DiffMoney { get; set; }
        public FsDisplayItemType DisplayItemType { get; set; }
        public DisplayMode DisplayMode { get; set; }
        public string Division { get; set; }
        public int EditId { get; set; }
        public GridNode GridNode { get; set; }
        public GroupCategory GroupCategory { get; set; }
        /// <summary>
        /// GroupType is a long, wider than the int ids, so it holds larger values.
        /// </summary>
        public long GroupType { get; set; }
        public IndentCount Indent { get; set; }
        public string ItemName { get; set; }
        public FsItemNameType ItemNameType { get; set; }
        public int KmkId { get; set; }
        public int LayoutId { get; set; }
        public decimal? Money { get; set; }
        public decimal? Money2 { get; set; }
        public MoneyDisplayMode MoneyDisplayMode { get; set; }
        public int OrderNumber { get; set; }
        public decimal? Ratio { get; set; }
        public SERowType SERowType { get; set; }
        public string Summary { get; set; }

        #endregion
    }
}
