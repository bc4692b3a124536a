/*
 * Defines one row of a financial statements layout under a header named by
 * FinancialStatementsHeaderId. A row holds its display item type, display and DrCr modes, indent,
 * layer, names, order, paper and report types, and a custom calculation setting. It also holds two
 * separate group category and group type pairs, plus a ReflectId.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsLayout です。</summary>
    [Serializable]
    public class BEFinancialStatementsLayout : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEFinancialStatementsLayout()
        {
        }

        #endregion

        #region プロパティ

        public FsCustomCalc CustomCalc { get; set; }
        public FsDisplayItemType DisplayItemType { get; set; }
        public DisplayMode DisplayMode { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public int FinancialStatementsHeaderId { get; set; }
        /// <summary>
        /// GridNode is an object reference held with the row. Under runtime serialization its type
        /// must itself be serializable whenever the value is non-null, or serializing the row
        /// fails.
        /// </summary>
        public GridNode GridNode { get; set; }
        public GroupCategory GroupCategory { get; set; }
        /// <summary>
        /// The second category and type pair is independent of the first; nothing in this class
        /// copies or checks one against the other.
        /// </summary>
        public GroupCategory GroupCategory2 { get; set; }
        public long GroupType { get; set; }
        public long GroupType2 { get; set; }
        public int Id { get; set; }
        public IndentCount Indent { get; set; }
        public string ItemName { get; set; }
        public string ItemName2 { get; set; }
        public int Layer { get; set; }
        public MoneyDisplayMode MoneyDisplayMode { get; set; }
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        /// <summary>
        /// Pattern and Version repeat fields of the same names on BEFinancialStatementsHeader.
        /// Nothing here keeps them in step with the header they belong to.
        /// </summary>
        public int Pattern { get; set; }
        public int ReflectId { get; set; }
        public BookType ReportType { get; set; }
        public int Version { get; set; }

        #endregion
    }
}
