/*
 * Wraps a budget analysis report row together with settings from the matching budget list row:
 * Kmk, calc way, child Kmk IDs, group types and the deletable flag. ExistsMoney and
 * HideItemCaseOfLock both pass straight through to the wrapped row.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>予算分析表の軸の 1 行（予算の一覧の行の科目・集計対象と、予算分析表の行）です。</summary>
    [Serializable]
    public class BETrialBalanceAxisBaseBudgetAnalysisReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceAxisBaseBudgetAnalysisReport()
        {
        }

        /// <summary>
        /// 予算の一覧の行（科目、計算行の集計方法と集計対象。対応する行がなければ null）と、予算分析表の行から作ります。
        /// </summary>
        public BETrialBalanceAxisBaseBudgetAnalysisReport(BEBudgetReport budgetReport, BEBudgetAnalysisReport budgetAnalysisReport)
        {
            Entity = budgetAnalysisReport;
            DisplayItemType = budgetAnalysisReport.Type;
            // With no matching budget row, Kmk stays null, CalcWay and Deletable keep their
            // default values, and the two ID lists stay empty.
            if (budgetReport != null)
            {
                Kmk = budgetReport.Kmk;
                CalcWay = budgetReport.CalcWay;
                ChildKmkIdList = budgetReport.ChildKmkIdList;
                GroupTypeList = budgetReport.GroupTypeList;
                Deletable = budgetReport.Deletable;
            }
        }

        #endregion

        #region プロパティ

        public CalcWay CalcWay { get; set; }
        public List<int> ChildKmkIdList { get; set; } = new List<int>();
        public bool Deletable { get; set; }
        public DisplayItemType DisplayItemType { get; set; }
        /// <summary>予算分析表の行</summary>
        public BEBudgetAnalysisReport Entity { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public BEKmk Kmk { get; set; }

        #endregion

        #region メソッド

        /// <summary>予算分析表の行に金額があるかどうかを返します。</summary>
        public bool ExistsMoney()
        {
            // After the parameterless constructor, Entity is null until it is set, and this call
            // then throws NullReferenceException; the same holds for HideItemCaseOfLock.
            return Entity.ExistsMoney();
        }

        /// <summary>ロックされた科目の行なら、予算分析表の行の金額を消します。</summary>
        public void HideItemCaseOfLock()
        {
            Entity.HideItemCaseOfLock();
        }

        #endregion
    }
}
