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
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public BEMcaBusinessAnalysisCalculationItem Item { get; set; }
        public int ItemList { get; set; }

        #endregion
    }
}
