/*
 * Single cell of a business analysis report, carrying its column number, its digit kind and a
 * nullable value. The digit kind is the value the layout helpers map to digit counts, and a null
 * value marks a cell with nothing to show.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisReportItem です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisReportItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisReportItem()
        {
        }

        public BEMcaBusinessAnalysisReportItem(int columnNumber, McaBusinessAnalysisDigit digit, decimal? value)
        {
            this.ColumnNumber = columnNumber;
            this.Digit = digit;
            this.Value = value;
        }

        #endregion

        #region プロパティ

        /// <summary>列番号</summary>
        public int ColumnNumber { get; set; }
        /// <summary>桁区分</summary>
        public McaBusinessAnalysisDigit Digit { get; set; }
        /// <summary>値</summary>
        public decimal? Value { get; set; }

        #endregion
    }
}
