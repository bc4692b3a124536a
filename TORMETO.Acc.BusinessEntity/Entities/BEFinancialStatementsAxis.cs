/*
 * Extends BETrialBalanceItem with the fields a financial statements row needs. These include a
 * calculation way, a child Kmk list, a second group category and type, group type lists, a layer,
 * amounts and a report type. Clone returns a serializer-based copy typed as this class.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsAxis です。</summary>
    [Serializable]
    public class BEFinancialStatementsAxis : BETrialBalanceItem
    {
        #region コンストラクタ

        public BEFinancialStatementsAxis()
        {
        }

        #endregion

        #region プロパティ

        public CalcWay CalcWay { get; set; }
        /// <summary>
        /// ChildKmkList, GroupTypeList and GroupTypeList2 start as empty lists, while Kmk starts
        /// null.
        /// </summary>
        public List<BEKmk> ChildKmkList { get; set; } = new List<BEKmk>();
        public FsCustomCalc CustomCalc { get; set; }
        public bool Deletable { get; set; }
        public decimal? DiffMoney { get; set; }
        /// <summary>
        /// The new modifier hides the inherited DisplayItemType, so code that holds this object as
        /// a BETrialBalanceItem reads and writes the base property, which is separate from this
        /// one.
        /// </summary>
        public new FsDisplayItemType DisplayItemType { get; set; }
        public DisplayMode DisplayMode { get; set; }
        public int EditId { get; set; }
        public GridNode GridNode { get; set; }
        public GroupCategory GroupCategory2 { get; set; }
        public long GroupType2 { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public List<long> GroupTypeList2 { get; set; } = new List<long>();
        public IndentCount Indent { get; set; }
        public bool IsDelete { get; set; }
        public bool IsKmk { get; set; }
        public string ItemCode { get; set; }
        public string ItemName2 { get; set; }
        public BEKmk Kmk { get; set; }
        public int Layer { get; set; }
        public decimal? Money1 { get; set; }
        public decimal? Money2 { get; set; }
        public MoneyDisplayMode MoneyDisplayMode { get; set; }
        public decimal? Ratio { get; set; }
        public int ReflectId { get; set; }
        public BookType ReportType { get; set; }
        public SERowType SeRowType { get; set; }
        public string Summary { get; set; }
        public string SummaryCode { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Casts the base class's serializer copy back to this type, so callers get a
        /// BEFinancialStatementsAxis rather than the base type.
        /// </summary>
        public BEFinancialStatementsAxis Clone()
        {
            return (BEFinancialStatementsAxis)CloneBySerializer();
        }

        #endregion
    }
}
