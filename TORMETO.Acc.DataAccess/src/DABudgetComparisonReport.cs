/*
 * Builds budget figures for comparison reports. SelectBudget reads summed Budget rows signed by
 * each Kmk's DrCrMode, and GetBudgetList or GetBudgetListBu fold them into one BEBudgetReport per
 * KmkId. Every report keeps lists of monthly items made by NewMonthlyItems, one per IntervalList
 * entry in the same order. AddToInterval adds each row's amount to the items whose interval covers
 * the row's month, found through the month ranges of BEXComp. GetRemTotalZanItemList separately
 * sums posted journal lines by KmkId and Summary for the actual side of the comparison.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BudgetComparisonReport のデータアクセスです。
    /// </summary>
    public class DABudgetComparisonReport : DAAccBase
    {
        /// <summary>
        /// 予算区分・部門の予算を科目ごとに、期間（IntervalList）ごとの予算額（科目の貸借の側を正）にして返します。
        /// 科目の行（補助・摘要なし）を MonthlyItem に、補助の行を Hojo に（kmkOnly のときは除く）、摘要の行を Rem にします。
        /// </summary>
        public List<BEBudgetReport> GetBudgetList(BEBudgetReportCondition budgetReportCondition, BEXComp xComp, int notManageBuId, bool kmkOnly)
        {
            // Keyed by KmkId, so all rows of one Kmk, whatever their Hojo or Summary, end up in
            // one report.
            Dictionary<int, BEBudgetReport> reports = new Dictionary<int, BEBudgetReport>();
            foreach (BEBudgetCore core in this.SelectBudget(budgetReportCondition, false))
            {
                BEBudgetReport report;
                if (!reports.TryGetValue(core.KmkId, out report))
                {
                    report = new BEBudgetReport { BudgetType = budgetReportCondition.BudgetType, KmkId = core.KmkId, MonthlyItem = NewMonthlyItems(budgetReportCondition, xComp) };
                    reports.Add(core.KmkId, report);
                }
                List<BEBudgetMonthlyItem> monthlyItems;
                // Summary is tested before HojoId, so a row with both a Summary and a HojoId
                // counts only under Rem.
                if (!string.IsNullOrEmpty(core.Summary))
                {
                    BEBudgetRemMonthlyItem rem = report.Rem.Find(item => item.Summary == core.Summary);
                    if (rem == null)
                    {
                        report.Rem.Add(rem = new BEBudgetRemMonthlyItem { Summary = core.Summary, SummaryOrder = core.SummaryOrder, MonthlyItem = NewMonthlyItems(budgetReportCondition, xComp) });
                    }
                    monthlyItems = rem.MonthlyItem;
                }
                else if (core.HojoId != 0)
                {
                    // The report for this Kmk was already added above, so with kmkOnly a Kmk that
                    // has only Hojo rows still appears, with every amount 0.
                    if (kmkOnly)
                    {
                        continue;
                    }
                    BEBudgetHojoMonthlyItem hojo = report.Hojo.Find(item => item.HojoId == core.HojoId);
                    if (hojo == null)
                    {
                        report.Hojo.Add(hojo = new BEBudgetHojoMonthlyItem { HojoId = core.HojoId, DistributionMode = core.DistributionMode, MonthlyItem = NewMonthlyItems(budgetReportCondition, xComp) });
                    }
                    monthlyItems = hojo.MonthlyItem;
                }
                else
                {
                    // Only plain Kmk rows set the report's DistributionMode, and the last such row
                    // read decides it.
                    report.DistributionMode = core.DistributionMode;
                    monthlyItems = report.MonthlyItem;
                }
                AddToInterval(budgetReportCondition, xComp, monthlyItems, core);
            }
            List<BEBudgetReport> list = new List<BEBudgetReport>(reports.Values);
            // Rem entries are created in read order; this sorts them by SummaryOrder ascending,
            // e.g. orders 3, 1, 2 become 1, 2, 3.
            list.ForEach(report => report.Rem.Sort((rem1, rem2) => rem1.SummaryOrder - rem2.SummaryOrder));
            return list;
        }

        /// <summary>
        /// 予算区分の科目の予算（補助・摘要なしの行）を科目ごとに、部門ごとの期間（IntervalList）の予算額（科目の貸借の側を正）にして返します。
        /// </summary>
        public List<BEBudgetReport> GetBudgetListBu(BEBudgetReportCondition budgetReportCondition, BEXComp xComp)
        {
            Dictionary<int, BEBudgetReport> reports = new Dictionary<int, BEBudgetReport>();
            foreach (BEBudgetCore core in this.SelectBudget(budgetReportCondition, true))
            {
                // Only plain Kmk rows count here, so Hojo and Summary budgets are left out of both
                // the Bu items and the Kmk total.
                if (core.HojoId != 0 || !string.IsNullOrEmpty(core.Summary))
                {
                    continue;
                }
                BEBudgetReport report;
                if (!reports.TryGetValue(core.KmkId, out report))
                {
                    reports.Add(core.KmkId, report = new BEBudgetReport { BudgetType = budgetReportCondition.BudgetType, KmkId = core.KmkId, MonthlyItem = NewMonthlyItems(budgetReportCondition, xComp) });
                }
                BEBudgetBuMonthlyItem bu = report.Bu.Find(item => item.BuId == core.BuId);
                if (bu == null)
                {
                    report.Bu.Add(bu = new BEBudgetBuMonthlyItem { BuId = core.BuId, MonthlyItem = NewMonthlyItems(budgetReportCondition, xComp) });
                }
                // Each row is added twice, to its Bu item and to the Kmk total, so
                // report.MonthlyItem equals the sum of all Bu items of that Kmk.
                AddToInterval(budgetReportCondition, xComp, bu.MonthlyItem, core);
                AddToInterval(budgetReportCondition, xComp, report.MonthlyItem, core);
            }
            return new List<BEBudgetReport>(reports.Values);
        }

        /// <summary>
        /// 予算の摘要ごとの実績の累計（期首から期間の最後の日まで、計上済みの仕訳のうち摘要が予算の摘要と同じ明細、科目の貸借の側を正）を返します。
        /// </summary>
        public List<BESummaryTotalResultItem> GetRemTotalZanItemList(BEBudgetReportCondition budgetReportCondition, BEComp comp, int notManageBuId, bool forUpdate)
        {
            List<object> values = new List<object>();
            // The total always starts at comp.StartDate; it ends at the last interval's DateTo, or
            // at comp.EndDate when IntervalList is empty.
            IntDate dateTo = budgetReportCondition.IntervalList.Count == 0 ? comp.EndDate : budgetReportCondition.IntervalList[budgetReportCondition.IntervalList.Count - 1].DateTo;
            // Lines on the Kmk's own side add and the other side subtracts; e.g. for a Dr Kmk, a
            // Dr line of 1000 with TaxMoney 100 under IsInTax gives 1100, and a Cr line of 300
            // brings it to 800. A null TaxMoney counts as 0. Only headers in state Rgt count, and
            // the EXISTS keeps only Kmk and Summary pairs that have a Budget row of the
            // BudgetType.
            string sql = "SELECT d.\"KmkId\", r.\"Summary\", SUM(CASE WHEN d.\"DrCrMode\" = k.\"DrCrMode\" THEN 1 ELSE -1 END * "
                + (budgetReportCondition.IsInTax ? "(d.\"Money\" + COALESCE(d.\"TaxMoney\", 0))" : "d.\"Money\"") + ") AS \"Money\" "
                + "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" JOIN \"Kmk\" k ON k.\"Id\" = d.\"KmkId\" "
                + "JOIN \"JournalRem\" r ON r.\"JournalHeaderId\" = h.\"Id\" AND r.\"LineNumber\" = d.\"LineNumber\" "
                + "WHERE h.\"State\" = " + Param(values, JournalState.Rgt) + " AND h.\"Date\" BETWEEN " + Param(values, comp.StartDate) + " AND " + Param(values, dateTo)
                + " AND EXISTS (SELECT 1 FROM \"Budget\" b WHERE b.\"BudgetType\" = " + Param(values, budgetReportCondition.BudgetType) + " AND b.\"KmkId\" = d.\"KmkId\" AND b.\"Summary\" = r.\"Summary\")";
            // Only a BuId above 0 narrows the lines here; no BuGroup condition is read.
            if (budgetReportCondition.BuCondition != null && budgetReportCondition.BuCondition.BuId > 0)
            {
                sql += " AND d.\"BuId\" = " + Param(values, budgetReportCondition.BuCondition.BuId);
            }
            // One total per KmkId and Summary, sorted on both.
            return this.Query<BESummaryTotalResultItem>(sql + " GROUP BY d.\"KmkId\", r.\"Summary\" ORDER BY 1, 2", values.ToArray());
        }

        #region private methods

        /// <summary>
        /// 予算の行を月・科目・部門・補助・摘要ごとに、科目の貸借の側を正とした額（DrMoney）で読む（byBu のときは部門も分ける）。
        /// 部門は、部門グループの展開した部門、指定の部門の順に絞り込む（指定がなければすべての部門）。
        /// </summary>
        private List<BEBudgetCore> SelectBudget(BEBudgetReportCondition condition, bool byBu)
        {
            List<object> values = new List<object>();
            // Without byBu the BuId column is the constant 0, so amounts of all Bu for the same
            // Kmk, Hojo, Summary and Month merge into one row. NULL HojoId and Summary become 0
            // and the empty string, which the callers test to tell plain Kmk rows apart. For a Cr
            // Kmk the amount is CrMoney minus DrMoney, otherwise the reverse; e.g. CrMoney 500 and
            // DrMoney 200 on a Cr Kmk give 300.
            string sql = "SELECT b.\"KmkId\", " + (byBu ? "COALESCE(b.\"BuId\", 0)" : "0") + " AS \"BuId\", COALESCE(b.\"HojoId\", 0) AS \"HojoId\", COALESCE(b.\"Summary\", '') AS \"Summary\", "
                + "MAX(COALESCE(b.\"SummaryOrder\", 0)) AS \"SummaryOrder\", MAX(COALESCE(b.\"DistributionMode\", 0)) AS \"DistributionMode\", b.\"Month\", "
                + "SUM(CASE WHEN k.\"DrCrMode\" = " + Param(values, DrCrMode.Cr) + " THEN b.\"CrMoney\" - b.\"DrMoney\" ELSE b.\"DrMoney\" - b.\"CrMoney\" END) AS \"DrMoney\" "
                + "FROM \"Budget\" b JOIN \"Kmk\" k ON k.\"Id\" = b.\"KmkId\" WHERE b.\"BudgetType\" = " + Param(values, condition.BudgetType);
            BuCondition buCondition = condition.BuCondition;
            // The expanded group list wins over BuId; as COALESCE turns a NULL BuId into 0, rows
            // without a Bu match only when 0 is in the list. A group with an empty list falls
            // through to the BuId test, and with neither every Bu is read.
            if (buCondition != null && buCondition.IsGroup && buCondition.BuGroup != null && buCondition.BuGroup.ExpandIdList.Count > 0)
            {
                sql += " AND COALESCE(b.\"BuId\", 0) = ANY(" + Param(values, buCondition.BuGroup.ExpandIdList.ToArray()) + ")";
            }
            else if (buCondition != null && buCondition.BuId > 0)
            {
                sql += " AND b.\"BuId\" = " + Param(values, buCondition.BuId);
            }
            // SummaryOrder and DistributionMode take the MAX within each group; rows come sorted
            // by KmkId, BuId, HojoId, SummaryOrder and Month, which sets the order in which Hojo
            // and Rem items are first created.
            return this.Query<BEBudgetCore>(sql + " GROUP BY 1, 2, 3, 4, b.\"Month\" ORDER BY 1, 2, 3, 5, b.\"Month\"", values.ToArray());
        }

        /// <summary>
        /// 期間（IntervalList）ごとの金額 0 の月別項目を作る（月は期間の初日を含む月度の月）。
        /// </summary>
        private static List<BEBudgetMonthlyItem> NewMonthlyItems(BEBudgetReportCondition condition, BEXComp xComp)
        {
            // Item i stands for IntervalList[i]; AddToInterval writes by that same index, so both
            // must read the same IntervalList.
            return condition.IntervalList.ConvertAll(period => new BEBudgetMonthlyItem { Month = MonthOf(xComp, period.DateFrom) });
        }

        /// <summary>
        /// 予算の月（年月 * 100）を含む期間の月別項目にその額を足す。
        /// </summary>
        private static void AddToInterval(BEBudgetReportCondition condition, BEXComp xComp, List<BEBudgetMonthlyItem> monthlyItems, BEBudgetCore core)
        {
            for (int i = 0; i < condition.IntervalList.Count; i++)
            {
                PeriodDate period = condition.IntervalList[i];
                // The row's month code is matched against Year * 10000 + Month * 100 of each month
                // range, e.g. Year 2 and Month 3 give 20300. The amount goes to every interval
                // whose span holds that range's FromDate, and is dropped when none does.
                if (xComp.MonthRanges.Exists(range => range.Year * 10000 + range.Month * 100 == (int)core.Month && period.DateFrom <= range.FromDate && range.FromDate <= period.DateTo))
                {
                    monthlyItems[i].Money += core.DrMoney;
                }
            }
        }

        /// <summary>
        /// 日付を含む月度の月を返す。
        /// </summary>
        private static int MonthOf(BEXComp xComp, IntDate date)
        {
            BEMonthRange range = xComp.MonthRanges.Find(target => target.FromDate <= date && date <= target.ToDate);
            // The first month range containing the date wins; when there is none, the calendar
            // month of the date is used.
            return range == null ? date.Month : range.Month;
        }

        #endregion
    }
}
