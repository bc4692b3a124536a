/*
 * One row of a business analysis report: a layout row plus the column values shown for it. Rows
 * without values keep the empty list from the property initializer. The two-argument constructor
 * replaces that list with the caller's list.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisReport です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisReport()
        {
        }

        /// <summary>値を持たない行（見出しなど）を作成します。</summary>
        public BEMcaBusinessAnalysisReport(BEMcaBusinessAnalysisLayout mcaBusinessAnalysisLayout)
        {
            this.Layout = mcaBusinessAnalysisLayout;
        }

        /// <summary>レイアウトの行と、その列（今期値・目標値・達成率）の値で作成します。</summary>
        public BEMcaBusinessAnalysisReport(BEMcaBusinessAnalysisLayout mcaBusinessAnalysisLayout, List<BEMcaBusinessAnalysisReportItem> listBEMcaBusinessAnalysisReportItem)
        {
            this.Layout = mcaBusinessAnalysisLayout;
            // The caller's list is stored by reference, so later changes to it alter this row.
            // Passing null leaves ItemList null.
            this.ItemList = listBEMcaBusinessAnalysisReportItem;
        }

        #endregion

        #region プロパティ

        /// <summary>経営分析表レイアウトの行</summary>
        public BEMcaBusinessAnalysisLayout Layout { get; set; }

        /// <summary>列の値（1: 今期値、2: 目標値、3: 達成率）</summary>
        public List<BEMcaBusinessAnalysisReportItem> ItemList { get; set; } = new List<BEMcaBusinessAnalysisReportItem>();

        #endregion
    }
}
