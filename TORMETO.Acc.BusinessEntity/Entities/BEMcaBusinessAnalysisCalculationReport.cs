/*
 * Pairs one calculation item with the report items computed for it. The two-argument constructor
 * starts ItemList with a single report item, and further columns can be appended afterwards.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisCalculationReport です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisCalculationReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisCalculationReport()
        {
        }

        public BEMcaBusinessAnalysisCalculationReport(BEMcaBusinessAnalysisCalculationItem mcaBusinessAnalysisCalculationItem, BEMcaBusinessAnalysisReportItem mcaBusinessAnalysisReportItem)
        {
            this.Item = mcaBusinessAnalysisCalculationItem;
            // The property initializer runs before the constructor body, so ItemList already
            // exists and this Add cannot meet a null list.
            this.ItemList.Add(mcaBusinessAnalysisReportItem);
        }

        #endregion

        #region プロパティ

        public BEMcaBusinessAnalysisCalculationItem Item { get; set; }
        public List<BEMcaBusinessAnalysisReportItem> ItemList { get; set; } = new List<BEMcaBusinessAnalysisReportItem>();

        #endregion
    }
}
