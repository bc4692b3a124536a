/*
 * Holds one row of a financial statements pattern's base list. It links to a layout row by
 * FinancialStatementsLayoutId and to an edit by EditId, and carries the display, group, indent,
 * name, order and money settings needed to show it. Unlike the layout and edit classes, it has no
 * Id of its own and implements no id interface.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsItem です。</summary>
    [Serializable]
    public class BEFinancialStatementsItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatementsItem()
        {
        }

        #endregion

        #region プロパティ

        public DisplayMode DisplayMode { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public int EditId { get; set; }
        public int FinancialStatementsLayoutId { get; set; }
        public FsDisplayItemType FsDisplayItemType { get; set; }
        public GroupCategory GroupCategory { get; set; }
        /// <summary>
        /// GroupType is a long, as GroupType and GroupType2 are on BEFinancialStatementsLayout, so
        /// a value copied from a layout row fits without narrowing.
        /// </summary>
        public long GroupType { get; set; }
        public IndentCount Indent { get; set; }
        public string ItemName { get; set; }
        public string ItemName2 { get; set; }
        public int KmkId { get; set; }
        public MoneyDisplayMode MoneyDisplayMode { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public int ReflectId { get; set; }

        #endregion
    }
}
