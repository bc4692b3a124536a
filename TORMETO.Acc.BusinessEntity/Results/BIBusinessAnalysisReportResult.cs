/*
 * Carries the outcome of a business analysis report as one serializable object. Four lists hold
 * report rows grouped by category, and two lists hold calculation items for the current set and
 * the previous set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBusinessAnalysisReportResult です。</summary>
    [Serializable]
    public class BIBusinessAnalysisReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBusinessAnalysisReportResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBusinessAnalysisReport> GrowthPotencialList { get; set; } = new List<BEBusinessAnalysisReport>();
        /// <summary>
        /// ItemList and PreviousItemList share one element type, but nothing here keeps their
        /// counts or order aligned. Like the other lists, each is created empty, so it is empty
        /// rather than null unless a caller assigns null.
        /// </summary>
        public List<BEBusinessAnalysisCalculation> ItemList { get; set; } = new List<BEBusinessAnalysisCalculation>();
        public List<BEBusinessAnalysisCalculation> PreviousItemList { get; set; } = new List<BEBusinessAnalysisCalculation>();
        public List<BEBusinessAnalysisReport> ProductivityList { get; set; } = new List<BEBusinessAnalysisReport>();
        public List<BEBusinessAnalysisReport> ProfitabilityList { get; set; } = new List<BEBusinessAnalysisReport>();
        public List<BEBusinessAnalysisReport> SafetyList { get; set; } = new List<BEBusinessAnalysisReport>();

        #endregion
    }
}
