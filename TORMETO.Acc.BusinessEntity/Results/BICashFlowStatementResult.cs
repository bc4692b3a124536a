/*
 * Holds a cash flow statement result as one list of BEFundsRow rows. This is the same row type as
 * the monthly cash flow and financing results, and the list starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BICashFlowStatementResult です。</summary>
    [Serializable]
    public class BICashFlowStatementResult : AccBusinessResult
    {
        #region コンストラクタ

        public BICashFlowStatementResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>キャッシュ・フロー計算書の行（レイアウト順）</summary>
        public List<BEFundsRow> RowList { get; set; } = new List<BEFundsRow>();

        #endregion
    }
}
