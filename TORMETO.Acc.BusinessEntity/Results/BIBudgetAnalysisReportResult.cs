/*
 * Sorts budget analysis report rows into a profit and loss list and a cost report list, according
 * to the output flags. The lists are filled only by the flag-taking constructor.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>予算分析表の計算結果です。</summary>
    [Serializable]
    public class BIBudgetAnalysisReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBudgetAnalysisReportResult()
        {
        }

        /// <summary>
        /// 予算分析表の行を、出力する帳票（速報：損益計算書、簡易：製造原価報告書）の用紙ごとに分けて持ちます（予算実績比較表と同じ分け方）。
        /// </summary>
        public BIBudgetAnalysisReportResult(OutputSheetTypeFlags outputSheetTypeFlags, IEnumerable<BEBudgetAnalysisReport> reportCollection)
        {
            // Each flag is tested with a bitwise AND, so SOKUHO_PRINT and KANI_PRINT can both be
            // set and both lists filled in a single pass.
            bool outputPL = (outputSheetTypeFlags & OutputSheetTypeFlags.SOKUHO_PRINT) != 0;
            bool outputCR = (outputSheetTypeFlags & OutputSheetTypeFlags.KANI_PRINT) != 0;
            // The collection is enumerated once, and a null collection throws. The property
            // initializers have already created both lists before this body runs, so Add is safe
            // to call.
            foreach (BEBudgetAnalysisReport report in reportCollection)
            {
                // For example, with only SOKUHO_PRINT set, PLType01 rows go to PLList and CRType01
                // rows are dropped. Rows of any other paper type are dropped under every flag
                // combination.
                if (outputPL && report.PaperType == PaperType.PLType01)
                {
                    PLList.Add(report);
                }
                else if (outputCR && report.PaperType == PaperType.CRType01)
                {
                    CRList.Add(report);
                }
            }
        }

        #endregion

        #region プロパティ

        /// <summary>製造原価報告書の行</summary>
        public List<BEBudgetAnalysisReport> CRList { get; set; } = new List<BEBudgetAnalysisReport>();
        /// <summary>損益計算書の行</summary>
        public List<BEBudgetAnalysisReport> PLList { get; set; } = new List<BEBudgetAnalysisReport>();

        #endregion
    }
}
