/*
 * Represents one budget report row for a Kmk or display item, with monthly budget amounts, this
 * year's and the previous year's results, half-year and total amounts, and breakdowns by Hojo, Bu
 * and summary text in Rem. The static helpers do the arithmetic. DistributionMoney and
 * DistributionMoneyHojo spread an annual Total over MonthlyItem. AddMonthlyItemValues rolls a
 * child's months into a parent, with a sign taken from DrCrMode. CalculateReportList resets every
 * Total to the sum of its months. JoinChildKmkList fills ChildKmkList from ChildKmkIdList, so
 * ChildKmkIdList must be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetReport です。</summary>
    [Serializable]
    public class BEBudgetReport : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEBudgetReport()
        {
        }

        #endregion

        #region プロパティ

        public AxisType AxisType { get; set; }
        public List<BEBudgetBuMonthlyItem> Bu { get; set; } = new List<BEBudgetBuMonthlyItem>();
        public MasterLockType BuLockType { get; set; }
        public BudgetType BudgetType { get; set; }
        public CalcWay CalcWay { get; set; }
        /// <summary>
        /// ChildKmkIdList is the input that JoinChildKmkList turns into ChildKmkList.
        /// </summary>
        public List<int> ChildKmkIdList { get; set; } = new List<int>();
        public List<BEKmk> ChildKmkList { get; set; } = new List<BEKmk>();
        public bool Deletable { get; set; }
        public DisplayItemType DisplayItemType { get; set; }
        public DistributionMode DistributionMode { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public BEBudgetMonthlyItem FirstHalf { get; set; }
        public int GroupIndex { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public List<BEBudgetHojoMonthlyItem> Hojo { get; set; } = new List<BEBudgetHojoMonthlyItem>();
        public bool IsOutput { get; set; }
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public int LayoutId { get; set; }
        public List<BEBudgetMonthlyItem> MonthlyItem { get; set; } = new List<BEBudgetMonthlyItem>();
        public int OrderNumber { get; set; }
        public PaperType PaperType { get; set; }
        public List<BEBudgetMonthlyItem> PreviousYearResult { get; set; } = new List<BEBudgetMonthlyItem>();
        public List<BEBudgetRemMonthlyItem> Rem { get; set; } = new List<BEBudgetRemMonthlyItem>();
        public BEBudgetMonthlyItem SecondHalf { get; set; }
        public List<BEBudgetMonthlyItem> ThisYearResult { get; set; } = new List<BEBudgetMonthlyItem>();
        public BEBudgetMonthlyItem Total { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 子の月別金額を親の月別金額に同じ月どうしで加えます。貸借区分が異なるときは差し引きます。
        /// </summary>
        public static void AddMonthlyItemValues(List<BEBudgetMonthlyItem> target, List<BEBudgetMonthlyItem> source, DrCrMode targetDrCrMode, DrCrMode sourceDrCrMode)
        {
            // When the modes differ, the source is subtracted. For example, a target on one side
            // with 500 in month 4 and a source on the other side with 200 in month 4 leaves 300.
            decimal sign = targetDrCrMode == sourceDrCrMode ? 1m : -1m;
            foreach (var sourceItem in source)
            {
                // Months are matched by value, so the target and source lists need not be in the
                // same order.
                var targetItem = target.Find(item => item.Month == sourceItem.Month);
                if (targetItem == null)
                {
                    // A source month missing from the target is appended at the end of the list,
                    // so target may no longer be ordered by Month. Its new value is then just the
                    // signed source amount.
                    target.Add(targetItem = new BEBudgetMonthlyItem { Month = sourceItem.Month });
                }
                // When a source holds the same Month twice, both amounts are added to the one
                // target item.
                targetItem.Money += sign * sourceItem.Money;
            }
        }

        /// <summary>各行（補助、部門、摘要の内訳を含む）の合計を月別金額の和にします。</summary>
        public static void CalculateReportList(List<BEBudgetReport> reportList)
        {
            foreach (var report in reportList)
            {
                // Any Total entered earlier is overwritten. If this runs before DistributionMoney,
                // an annual figure just typed into Total is replaced by the old monthly sum.
                report.Total = SumMonthly(report.MonthlyItem, report.Total);
                // Each breakdown's Total is its own MonthlyItem sum. It is not added into or
                // checked against the row's Total.
                report.Hojo.ForEach(item => item.Total = SumMonthly(item.MonthlyItem, item.Total));
                report.Bu.ForEach(item => item.Total = SumMonthly(item.MonthlyItem, item.Total));
                report.Rem.ForEach(item => item.Total = SumMonthly(item.MonthlyItem, item.Total));
            }
        }

        /// <summary>科目の年間予算（Total）を配分方法に従って各月に配分します。</summary>
        public static void DistributionMoney(BEBudgetReport report)
        {
            // Distribution uses the row's own DistributionMode and PreviousYearResult. It does not
            // touch the Hojo, Bu or Rem breakdowns.
            Distribute(report.Total, report.MonthlyItem, report.PreviousYearResult, report.DistributionMode);
        }

        /// <summary>補助の年間予算（Total）を配分方法に従って各月に配分します。</summary>
        public static void DistributionMoneyHojo(BEBudgetHojoMonthlyItem hojoMonthlyItem)
        {
            Distribute(hojoMonthlyItem.Total, hojoMonthlyItem.MonthlyItem, hojoMonthlyItem.PreviousYearResult, hojoMonthlyItem.DistributionMode);
        }

        /// <summary>集計先の子科目IDの一覧に対応する科目を子科目一覧に結び付けます。</summary>
        public void JoinChildKmkList(List<BEKmk> kmkList)
        {
            // The result follows the order of kmkList. IDs with no matching Kmk are dropped, and a
            // Kmk listed twice in kmkList appears twice.
            ChildKmkList = kmkList.Where(kmk => ChildKmkIdList.Contains(kmk.Id)).ToList();
        }

        private static BEBudgetMonthlyItem SumMonthly(List<BEBudgetMonthlyItem> monthlyItems, BEBudgetMonthlyItem total)
        {
            // A missing Total is created here, so a null Total becomes an item with Money set and
            // Month and Ratio left at zero.
            total = total ?? new BEBudgetMonthlyItem();
            // An empty list gives 0.
            total.Money = monthlyItems.Sum(item => item.Money);
            return total;
        }

        /// <summary>
        /// 前年実績比では前年実績の月別構成比で、それ以外（前年実績がないときも）は均等に配分します。
        /// 円未満は切り捨て、配分の残りは最後の月に加えます。
        /// </summary>
        private static void Distribute(BEBudgetMonthlyItem total, List<BEBudgetMonthlyItem> monthlyItems, List<BEBudgetMonthlyItem> previousYearResult, DistributionMode mode)
        {
            // A null Total or an empty month list leaves every month unchanged, so the months keep
            // their previous amounts.
            if (total == null || monthlyItems.Count == 0) return;
            // A null previous-year list counts as a zero total, which forces equal distribution
            // below.
            decimal previousTotal = previousYearResult == null ? 0m : previousYearResult.Sum(item => item.Money);
            // The previous-year ratio is used only when that mode is chosen and the previous-year
            // total is non-zero. A zero total would otherwise divide by zero.
            bool byPrevious = mode == DistributionMode.PreviousRatio && previousTotal != 0m;
            decimal distributed = 0m;
            foreach (var item in monthlyItems)
            {
                decimal money;
                if (byPrevious)
                {
                    var previous = previousYearResult.Find(prev => prev.Month == item.Month);
                    // A month with no previous-year entry gets 0 before rounding. For example,
                    // Total 1000 with previous amounts 100 and 300 gives previousTotal 400, so the
                    // months receive 250 and 750.
                    money = previous == null ? 0m : total.Money * previous.Money / previousTotal;
                }
                else
                {
                    // For example, Total 1000 over 3 months gives 333.33 for each month before
                    // rounding.
                    money = total.Money / monthlyItems.Count;
                }
                // Tool.RoundDown is called with 0 digits, and distributed keeps the running sum of
                // the rounded amounts.
                item.Money = Tool.RoundDown(money, 0);
                distributed += item.Money;
            }
            // The last month absorbs the remainder, so the month amounts always sum exactly to
            // Total.Money. In the equal-split example, 333 + 333 + 333 = 999, so the last month
            // becomes 334.
            monthlyItems[monthlyItems.Count - 1].Money += total.Money - distributed;
        }

        #endregion
    }
}
