/*
 * Runs the budget comparison, budget analysis, break-even, ABC, account analysis and business
 * analysis reports end to end through BCFactory and checks the figures they derive. Each test
 * posts a few entries with m_Area.Post, taking the first Kmk as the debit side and the second as
 * the credit side, as the account analysis assertions read them. Some tests also add budgets, or
 * previous-year rows through JobDataArea.PastZan. Each test then builds a BEAccCondition over
 * April or May 2026, calls the report and asserts worked amounts. xUnit makes a new class instance
 * for every test, so every test writes into its own m_Area, and Dispose hands it back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.BudgetComparisonAndAnalysis
{
    /// <summary>
    /// 001 の予算実績対比、経営分析、損益分岐点、ABC 分析、科目分析を BCFactory から PostgreSQL に対して通します。
    /// 会社は第 2 期（前期の過年度会計期間があり、前年の列は IBCPastZan.Modify で入力した過年度実績を読む）。
    /// </summary>
    public class AnalysisJobTests : IDisposable
    {
        /// <summary>
        /// Created again for every test instance, and every Kmk, CreateKmk, Budget and Post call of
        /// that test goes into this one area.
        /// </summary>
        private readonly AnalysisDataArea m_Area = new AnalysisDataArea("j10_jobs", 2);

        public void Dispose()
        {
            // Runs after each test, so the area built in the field initializer does not outlive
            // the test that created it.
            m_Area.Dispose();
        }

        [Fact]
        public void BreakEvenPoint_SplitsCostsIntoVariableAndFixed()
        {
            BEKmk cash = m_Area.Kmk("111");
            // CreateKmk's last argument is the fixed-cost rate, as the next test's comment reads
            // it. Salary under FixedCost counts in full, and sales under SalesAmount feeds only
            // the sales line.
            BEKmk sales = m_Area.CreateKmk("612", "製品売上", "611", KmkAttributeGroupType.No, ConstantVariableCostMode.SalesAmount, 0m);
            BEKmk purchase = m_Area.CreateKmk("712", "材料仕入", "711", KmkAttributeGroupType.CostOfSales, ConstantVariableCostMode.VariableCost, 30m);
            BEKmk salary = m_Area.CreateKmk("822", "役員報酬", "821", KmkAttributeGroupType.SalesExpense, ConstantVariableCostMode.FixedCost, 0m);
            m_Area.Post(new IntDate(20260410), cash, sales, 10000m);
            m_Area.Post(new IntDate(20260415), purchase, cash, 4001m);
            m_Area.Post(new IntDate(20260420), salary, cash, 2000m);

            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), CalculationType1 = CalculationType.Month, CalculationType2 = CalculationType.None };
            List<BEBreakEvenPoint> rows = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBreakEvenPoint().CalculateOutput(condition, false)).Target;

            Assert.Equal(10000m, rows.Single(row => row.Type == ChangePLItemType.Sales).Item.Money1);
            // At a 30% fixed rate, purchase's 4,001 splits into 2,801 variable and 1,200 fixed, so
            // the odd yen stays variable. Contribution margin is then 10,000 − 2,801 = 7,199, and
            // fixed cost is 1,200 + 2,000 salary = 3,200.
            Assert.Equal(2801m, rows.Single(row => row.Type == ChangePLItemType.VariableCost).Item.Money1);
            Assert.Equal(7199m, rows.Single(row => row.Type == ChangePLItemType.ContributionMargin).Item.Money1);
            Assert.Equal(3200m, rows.Single(row => row.Type == ChangePLItemType.FixedCost).Item.Money1);
        }

        [Fact]
        public void BreakEvenPoint_PreviousYearSideReadsThePastBalances()
        {
            BEKmk cash = m_Area.Kmk("111");
            BEKmk sales = m_Area.CreateKmk("612", "製品売上", "611", KmkAttributeGroupType.No, ConstantVariableCostMode.SalesAmount, 0m);
            BEKmk purchase = m_Area.CreateKmk("712", "材料仕入", "711", KmkAttributeGroupType.CostOfSales, ConstantVariableCostMode.VariableCost, 30m);
            m_Area.Post(new IntDate(20260410), cash, sales, 10000m);
            // 前年 4 月: 製品売上 8,000、材料仕入 3,000（固定費率 30%：変動費 2,100、固定費 900）
            JobDataArea.PastZan(new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 4, KmkId = sales.Id, Money = 8000m, DrCrMode = DrCrMode.Cr },
                new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 4, KmkId = purchase.Id, Money = 3000m, DrCrMode = DrCrMode.Dr });

            // CalculationType2 fills Money2 from the past balances. Only sales is posted this
            // year, so both cost lines are 0 in Money1, while Money2 applies the same 30% split to
            // last year's 3,000.
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), CalculationType1 = CalculationType.Month, CalculationType2 = CalculationType.CumulativeMonth };
            List<BEBreakEvenPoint> rows = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBreakEvenPoint().CalculateOutput(condition, false)).Target;

            // 計算区分 1（当月）は Money1、計算区分 2（前年同月）は Money2
            Func<ChangePLItemType, decimal[]> money = type => rows.Where(row => row.Type == type).Select(row => new[] { row.Item.Money1, row.Item.Money2 }).Single();
            Assert.Equal(new[] { 10000m, 8000m }, money(ChangePLItemType.Sales));
            Assert.Equal(new[] { 0m, 2100m }, money(ChangePLItemType.VariableCost));
            Assert.Equal(new[] { 0m, 900m }, money(ChangePLItemType.FixedCost));
        }

        [Fact]
        public void BudgetComparison_DiffAndRatioFollowFromBudgetAndActual()
        {
            BEKmk cash = m_Area.Kmk("111");
            BEKmk sales = m_Area.Kmk("611");
            m_Area.Budget(sales, 8000m);
            m_Area.Post(new IntDate(20260410), cash, sales, 10000m);

            // BudgetType1 selects which budget is compared, and the single interval gives the one
            // ItemList entry read below.
            BEAccCondition condition = new BEAccCondition { BudgetType = BudgetType.BudgetType1, CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) };
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260401), DateTo = new IntDate(20260430) });
            BIBudgetComparisonReportResult result = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBudgetComparisonReport().CalculateOutput(condition, OutputSheetTypeFlags.SOKUHO_AND_KANI, false, false));

            BEBudgetReportItem item = result.PLList.Single(row => row.KmkId == sales.Id).ItemList[0];
            Assert.Equal(8000m, item.BudgetMoney);
            Assert.Equal(10000m, item.ResultsMoney);
            // DiffMoney is actual minus budget (10,000 − 8,000), and Ratio is actual over budget
            // as a percentage: 10,000 / 8,000 × 100 = 125.0.
            Assert.Equal(2000m, item.DiffMoney);
            Assert.Equal(125.0m, item.Ratio);
        }
        [Fact]
        public void BudgetAnalysis_MonthAndCumulativeFollowFromTheComparison()
        {
            BEKmk cash = m_Area.Kmk("111");
            BEKmk sales = m_Area.Kmk("611");
            // Budgets of 8,000 and 4,000 go on the first two months. Their sum, 12,000, is also
            // what YearBudgetMoney reports below.
            m_Area.Budget(sales, 8000m, 4000m);
            m_Area.Post(new IntDate(20260410), cash, sales, 10000m);
            m_Area.Post(new IntDate(20260512), cash, sales, 3000m);

            // 分析対象は既定（予算と当年実績）のまま
            BEAccCondition condition = new BEAccCondition { BudgetType = BudgetType.BudgetType1, CalcDateFrom = new IntDate(20260501), CalcDateTo = new IntDate(20260531) };
            // Only May is requested, yet Total below still includes April's budget and actual, so
            // the analysis accumulates from April by itself.
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260501), DateTo = new IntDate(20260531) });
            IBCBudgetComparisonReport bc = BCFactory.Instance.CreateBCBudgetComparisonReport();
            BEBudgetAnalysisReport row = AnalysisDataArea.Check(bc.CalculateOutput_Analysis(condition, OutputSheetTypeFlags.SOKUHO_AND_KANI)).PLList.Single(report => report.KmkId == sales.Id);
            // Only checked for success; the candidate list it returns is not asserted.
            AnalysisDataArea.Check(bc.FindOutputCandidate_Analysis(condition, new BuOutputCondition { SelectType = SelectType.TOTAL }));

            // May alone: 3,000 − 4,000 = −1,000, and 3,000 / 4,000 × 100 = 75.0.
            Assert.Equal(new[] { 4000m, 3000m, -1000m, 75.0m }, new[] { row.Month.BudgetMoney, row.Month.ResultsMoney, row.Month.DiffMoney, row.Month.Ratio });
            // April and May together: 13,000 − 12,000 = 1,000, and 13,000 / 12,000 × 100 =
            // 108.33…, kept to one decimal as 108.3.
            Assert.Equal(new[] { 12000m, 13000m, 1000m, 108.3m }, new[] { row.Total.BudgetMoney, row.Total.ResultsMoney, row.Total.DiffMoney, row.Total.Ratio });
            Assert.Equal(12000m, row.YearBudgetMoney);
        }

        [Fact]
        public void ABCAnalysis_RanksSubAccountsByBalance()
        {
            BEKmk receivable = m_Area.Kmk("152");
            BEKmk sales = m_Area.Kmk("611");
            // CreateHojo returns the new Hojo id, which is passed to Post so each receivable
            // amount lands on its own Hojo.
            int east = m_Area.CreateHojo(receivable, "001", "東商店");
            int west = m_Area.CreateHojo(receivable, "002", "西商店");
            m_Area.Post(new IntDate(20260410), receivable, sales, 3000m, east);
            m_Area.Post(new IntDate(20260411), receivable, sales, 7000m, west);

            BEAccCondition condition = new BEAccCondition { Kmk = receivable.Id, CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) };
            List<BEABCAnalysis> rows = AnalysisDataArea.Check(BCFactory.Instance.CreateBCABCAnalysis().CalculateOutput(condition)).Target;

            // Rows come out largest balance first, so west's 7,000 precedes east's 3,000 even
            // though east was created and posted first.
            Assert.Equal(new[] { west, east }, rows.Select(row => row.HojoId).ToArray());
            Assert.Equal(new[] { 7000m, 3000m }, rows.Select(row => row.Zan).ToArray());
        }

        [Fact]
        public void AccountAnalysis_BreaksAnAccountDownByCounterAccount()
        {
            BEKmk deposit = m_Area.Kmk("131");
            BEKmk sales = m_Area.Kmk("611");
            BEKmk purchase = m_Area.Kmk("711");
            // Deposit is debited 10,000 against sales and credited 4,000 against purchase, and the
            // report gives each counter Kmk its own row.
            m_Area.Post(new IntDate(20260410), deposit, sales, 10000m);
            m_Area.Post(new IntDate(20260420), purchase, deposit, 4000m);

            BEAccCondition condition = new BEAccCondition { Kmk = deposit.Id, CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) };
            List<BEAccountAnalysisReport> rows = AnalysisDataArea.Check(BCFactory.Instance.CreateBCAccountAnalysisReport().CalculateOutput(condition)).Target;

            // Each counter row carries deposit's own side: the sales row holds the debit and the
            // purchase row holds the credit.
            Assert.Equal(10000m, rows.Single(row => row.KmkId == sales.Id).DrMoney);
            Assert.Equal(4000m, rows.Single(row => row.KmkId == purchase.Id).CrMoney);
            // The carried row puts the remaining 6,000 (10,000 − 4,000) on the credit side. That
            // makes the total row balance: debit 10,000 against credit 4,000 + 6,000.
            Assert.Equal(6000m, rows.Single(row => row.Type == DataType.Carried).CrBalance);
            BEAccountAnalysisReport total = rows.Single(row => row.Type == DataType.Total);
            Assert.Equal(total.DrBalance, total.CrBalance);
        }
        [Fact]
        public void BusinessAnalysis_ExpressionOverItemsOfAccounts()
        {
            BEKmk cash = m_Area.Kmk("111");
            BEKmk sales = m_Area.Kmk("611");
            BEKmk purchase = m_Area.Kmk("711");
            IBCBusinessAnalysisExpression bc = BCFactory.Instance.CreateBCBusinessAnalysisExpression();
            // Find returns the calculation items of the new area. C01 and C02 then get a single
            // Kmk entry each, replacing the entries they held.
            List<BEBusinessAnalysisItem> items = AnalysisDataArea.Check(bc.Find()).Target;
            foreach (var pair in new[] { Tuple.Create("C01", sales), Tuple.Create("C02", purchase) })
            {
                BEBusinessAnalysisItem item = items.Single(target => target.Code == pair.Item1);
                // With DataType Kmk and a Plus mark, the item's value is that Kmk's amount as it
                // stands.
                item.BusinessAnalysisItemEntryList = new List<BEBusinessAnalysisItemEntry> { new BEBusinessAnalysisItemEntry { DataType = BusinessAnalysisItemEntryDataType.Kmk, MarkType = MarkType.Plus, KmkId = pair.Item2.Id } };
                AnalysisDataArea.Check(bc.Modify(item));
            }
            // 新しいデータ領域の指標式（C02/C01*100、標準値 100）
            BEBusinessAnalysisExpression expression = AnalysisDataArea.Check(bc.Find_Expression()).Target.Single();
            m_Area.Post(new IntDate(20260410), cash, sales, 10000m);
            m_Area.Post(new IntDate(20260420), purchase, cash, 4000m);

            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) };
            BIBusinessAnalysisReportResult result = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBusinessAnalysisReport().CalculateOutput(condition));

            BEBusinessAnalysisReport ratio = result.ProfitabilityList.Single(row => row.Id == expression.Id);
            // Value is 4,000 / 10,000 × 100 = 40.0. With no ComparisonType set, ComparisonValue is
            // the expression's standard value, and Ratio is 40.0 / 100 × 100 = 40.
            Assert.Equal(40.0m, ratio.Value);
            Assert.Equal(100m, ratio.ComparisonValue);
            Assert.Equal(40m, ratio.Ratio);
        }

        [Fact]
        public void BusinessAnalysis_TotalItemsOfANewAreaFeedItsExpression()
        {
            BEKmk cash = m_Area.Kmk("111");
            // Read before anything is posted, only to check that the initial total items are T01
            // and T02, in that order.
            List<BEBusinessAnalysisTotalItem> totals = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find_Total()).Target;
            m_Area.Post(new IntDate(20260410), cash, m_Area.Kmk("611"), 10000m);
            m_Area.Post(new IntDate(20260420), m_Area.Kmk("711"), cash, 4000m);

            // 計算項目 C01・C02 は初期データで集計項目 T01 売上高・T02 売上原価を指す：C02/C01*100 = 4,000/10,000*100
            BIBusinessAnalysisReportResult result = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBusinessAnalysisReport().CalculateOutput(
                new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) }));

            Assert.Equal(new[] { "T01", "T02" }, totals.Select(total => total.Code));
            // No calculation item is modified in this test, and ProfitabilityList holds a single
            // row in the new area.
            Assert.Equal(40.0m, result.ProfitabilityList.Single().Value);
        }

        [Fact]
        public void BusinessAnalysis_ComparedWithThePreviousYear_ReadsThePastBalances()
        {
            BEKmk cash = m_Area.Kmk("111");
            m_Area.Post(new IntDate(20260410), cash, m_Area.Kmk("611"), 10000m);
            m_Area.Post(new IntDate(20260420), m_Area.Kmk("711"), cash, 4000m);
            // 前年 4 月: 売上高 8,000、仕入高 2,000
            JobDataArea.PastZan(new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 4, KmkId = m_Area.Kmk("611").Id, Money = 8000m, DrCrMode = DrCrMode.Cr },
                new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 4, KmkId = m_Area.Kmk("711").Id, Money = 2000m, DrCrMode = DrCrMode.Dr });

            // Past_1_2 replaces the standard value as the comparison with the same expression
            // evaluated on the previous-year balances written by PastZan above.
            BIBusinessAnalysisReportResult result = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBusinessAnalysisReport().CalculateOutput(
                new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), ComparisonType = ComparisonType.Past_1_2 }));

            // 当年 C02/C01*100 = 4,000/10,000*100 = 40、前年 2,000/8,000*100 = 25（比較値）、比率 40/25 = 160%
            BEBusinessAnalysisReport ratio = result.ProfitabilityList.Single();
            Assert.Equal(new decimal?[] { 40.0m, 25.0m, 160m }, new[] { ratio.Value, ratio.ComparisonValue, ratio.Ratio });
        }
    }
}
