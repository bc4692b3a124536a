/*
 * Holds a monthly financing result as one list of BEFundsRow rows. This is the row type shared
 * with the cash flow results, and the list starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIFinancingMonthlyResult です。</summary>
    [Serializable]
    public class BIFinancingMonthlyResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIFinancingMonthlyResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>資金繰実績表の行（レイアウト順）</summary>
        public List<BEFundsRow> RowList { get; set; } = new List<BEFundsRow>();

        #endregion
    }
}
