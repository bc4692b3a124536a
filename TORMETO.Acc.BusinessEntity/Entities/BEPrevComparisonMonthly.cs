/*
 * Carries one row of the prior-year comparison monthly report, laid out like a trial balance. Type
 * tells a Kmk row from a calculated row, and layout, display item type and paper type place it.
 * ItemList holds this year's and last year's amounts for each period column; it starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>前年比月次推移表（試算表の形式）の 1 行です。科目行と計算行が、期間ごとに当年・前年の金額を持ちます。</summary>
    [Serializable]
    public class BEPrevComparisonMonthly : BusinessEntityBase, IMonthlyReportEntity
    {
        #region コンストラクタ

        public BEPrevComparisonMonthly()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>行の種類</summary>
        public DataType Type { get; set; }

        /// <summary>科目 ID（科目行のとき）</summary>
        public int KmkId { get; set; }

        /// <summary>試算表レイアウトの ID</summary>
        public int LayoutId { get; set; }

        /// <summary>項目名</summary>
        public string ItemName { get; set; }

        /// <summary>表示項目種</summary>
        public DisplayItemType DisplayItemType { get; set; }

        /// <summary>用紙区分</summary>
        public PaperType PaperType { get; set; }

        /// <summary>期間ごとの当年・前年の金額</summary>
        public List<BEPrevComparisonMonthlyItem> ItemList { get; set; } = new List<BEPrevComparisonMonthlyItem>();

        #endregion
    }
}
