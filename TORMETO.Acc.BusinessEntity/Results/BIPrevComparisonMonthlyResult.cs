/*
 * Returns a monthly comparison report result. It implements IMonthlyReportResult, so code working
 * through that interface can handle it and the per-item comparison result alike.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIPrevComparisonMonthlyResult です。</summary>
    [Serializable]
    public class BIPrevComparisonMonthlyResult : AccBusinessResult, IMonthlyReportResult
    {
        #region コンストラクタ

        /// <summary>
        /// Leaves the column number at 0 and the row list empty.
        /// </summary>
        public BIPrevComparisonMonthlyResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>金額を設定する最終列番号</summary>
        public int LastMoneySetColumnNumber { get; set; }

        /// <summary>前年比月次推移表の行</summary>
        public List<BEPrevComparisonMonthly> PrevComparisonMonthlyList { get; set; } = new List<BEPrevComparisonMonthly>();

        #endregion
    }
}
