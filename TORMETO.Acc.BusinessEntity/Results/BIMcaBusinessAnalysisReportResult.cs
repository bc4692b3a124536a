/*
 * Returns two lists: calculation rows and result rows, each with its own element type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIMcaBusinessAnalysisReportResult です。</summary>
    [Serializable]
    public class BIMcaBusinessAnalysisReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIMcaBusinessAnalysisReportResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Both lists start empty and are filled independently.
        /// </summary>
        public List<BEMcaBusinessAnalysisCalculationReport> CalculationResultList { get; set; } = new List<BEMcaBusinessAnalysisCalculationReport>();
        public List<BEMcaBusinessAnalysisReport> ResultList { get; set; } = new List<BEMcaBusinessAnalysisReport>();

        #endregion
    }
}
