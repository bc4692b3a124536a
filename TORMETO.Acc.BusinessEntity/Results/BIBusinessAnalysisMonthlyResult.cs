/*
 * Groups monthly business analysis results into four ratio lists (profitability, safety,
 * productivity and GrowthPotencial) plus ItemList, a list of calculation items. Every list starts
 * empty, so a section with no data yields Count zero rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBusinessAnalysisMonthlyResult です。</summary>
    [Serializable]
    public class BIBusinessAnalysisMonthlyResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBusinessAnalysisMonthlyResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBusinessAnalysisMonthly> GrowthPotencialList { get; set; } = new List<BEBusinessAnalysisMonthly>();
        public List<BEBusinessAnalysisCalculationMonthly> ItemList { get; set; } = new List<BEBusinessAnalysisCalculationMonthly>();
        public List<BEBusinessAnalysisMonthly> ProductivityList { get; set; } = new List<BEBusinessAnalysisMonthly>();
        public List<BEBusinessAnalysisMonthly> ProfitabilityList { get; set; } = new List<BEBusinessAnalysisMonthly>();
        public List<BEBusinessAnalysisMonthly> SafetyList { get; set; } = new List<BEBusinessAnalysisMonthly>();

        #endregion
    }
}
