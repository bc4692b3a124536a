/*
 * Returns monthly comparison rows of BEPrevComparisonMonthlyHojo and implements
 * IMonthlyReportResult.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIPrevComparisonMonthlyHojoResult です。</summary>
    [Serializable]
    public class BIPrevComparisonMonthlyHojoResult : AccBusinessResult, IMonthlyReportResult
    {
        #region コンストラクタ

        public BIPrevComparisonMonthlyHojoResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// A plain int left at 0 until set. The row list beside it starts empty.
        /// </summary>
        public int LastMoneySetColumnNumber { get; set; }
        public List<BEPrevComparisonMonthlyHojo> PrevComparisonMonthlyHojoList { get; set; } = new List<BEPrevComparisonMonthlyHojo>();

        #endregion
    }
}
