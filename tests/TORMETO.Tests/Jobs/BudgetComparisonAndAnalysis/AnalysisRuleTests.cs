/*
 * Posts journal entries and budgets through an AnalysisDataArea, runs the budget-comparison,
 * break-even and business-analysis BCs from BCFactory, and checks the amounts they derive. xUnit
 * builds a new instance per test, so each test constructs its own AnalysisDataArea object and
 * disposes it afterwards. Each result passes through AnalysisDataArea.Check before its Target or
 * lists are read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using Xunit;

namespace TORMETO.Tests.Jobs.BudgetComparisonAndAnalysis
{
    /// <summary>
    /// 予算実績対比と分析の計算が拠り所にする規則（期首からの累計の合計列、0 円科目の省略、固定費の比率、指標式の修正、月別・年度比較の列）を BCFactory から確かめます。
    /// </summary>
    public class AnalysisRuleTests : IDisposable
    {
        /// <summary>
        /// The area is created with the test instance and released in Dispose. Every test uses the
        /// area name "j10_rules".
        /// </summary>
        private readonly AnalysisDataArea m_Area = new AnalysisDataArea("j10_rules");

        public void Dispose()
        {
            m_Area.Dispose();
        }

        [Fact]
        public void BudgetComparison_TotalFromBegin_IsTheResultSinceTheFirstMonth_AndAccountsWithoutMoneyAreLeftOut()
        {
            BEKmk cash = m_Area.Kmk("111");
            BEKmk sales = m_Area.Kmk("611");
            // 期首からの累計は予算管理方法（摘要別・補助別）ごとに集める：予算 1 を摘要別にする
            IBCBudgetClass budgetClasses = BCFactory.Instance.CreateBCBudgetClass();
            // Finds the single class of BudgetType1 and gets it with its lock. Modify runs while
            // the lock is held, and BatchUnlock then frees the record for the later calls.
            BusinessEntityWithLockResult<BEBudgetClass> budgetClass = AnalysisDataArea.Check(budgetClasses.Get(AnalysisDataArea.Check(budgetClasses.Find(new BEBudgetClassCondition { BudgetType = BudgetType.BudgetType1 })).Target.Single().Id, true));
            budgetClass.Target.BudgetManagement = BudgetManagement.Overview;
            AnalysisDataArea.Check(budgetClasses.Modify(budgetClass.Target));
            BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord> { budgetClass.ExclusiveRecord });
            // The assertions below see only 4000 as May's budget, so the second amount is the May
            // one. The April posting of 10000 falls outside the May interval.
            m_Area.Budget(sales, 8000m, 4000m);
            m_Area.Post(new IntDate(20260410), cash, sales, 10000m);
            m_Area.Post(new IntDate(20260512), cash, sales, 3000m);

            BEAccCondition condition = new BEAccCondition { BudgetType = BudgetType.BudgetType1, CalcDateFrom = new IntDate(20260501), CalcDateTo = new IntDate(20260531) };
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260501), DateTo = new IntDate(20260531) });
            IBCBudgetComparisonReport bc = BCFactory.Instance.CreateBCBudgetComparisonReport();
            // Without IncludesJournalClassFromBegin only May counts: results 3000 against a budget
            // of 4000 give a diff of 3000 - 4000 = -1000.
            BEBudgetComparisonReport plain = AnalysisDataArea.Check(bc.CalculateOutput(condition, OutputSheetTypeFlags.SOKUHO_PRINT, false, false)).PLList.Single();
            condition.OtherCondition.IncludesJournalClassFromBegin = true;
            // With the flag set, Total also takes April (10000 + 3000 = 13000), while the single
            // interval column keeps 3000.
            BEBudgetComparisonReport fromBegin = AnalysisDataArea.Check(bc.CalculateOutput(condition, OutputSheetTypeFlags.SOKUHO_PRINT, false, false)).PLList.Single();

            Assert.Equal(sales.Id, plain.KmkId);
            Assert.Equal(4000m, plain.Total.BudgetMoney);
            Assert.Equal(3000m, plain.Total.ResultsMoney);
            Assert.Equal(-1000m, plain.Total.DiffMoney);
            Assert.Equal(13000m, fromBegin.Total.ResultsMoney);
            Assert.Equal(3000m, fromBegin.ItemList.Single().ResultsMoney);
        }

        [Fact]
        public void BreakEvenPoint_FixedShareIsRoundedBeforeTheVariablePart_AndUnusedAccountsAreOmitted()
        {
            BEKmk cash = m_Area.Kmk("111");
            // The trailing decimal sets the fixed share. 612 counts as sales, 713 splits 33.3%
            // fixed, and 714 gets no postings at all.
            BEKmk sales = m_Area.CreateKmk("612", "製品売上", "611", KmkAttributeGroupType.No, ConstantVariableCostMode.SalesAmount, 0m);
            BEKmk outsourcing = m_Area.CreateKmk("713", "外注費", "711", KmkAttributeGroupType.No, ConstantVariableCostMode.VariableCost, 33.3m);
            m_Area.CreateKmk("714", "運賃", "711", KmkAttributeGroupType.No, ConstantVariableCostMode.VariableCost, 0m);
            m_Area.Post(new IntDate(20260410), cash, sales, 9000m);
            m_Area.Post(new IntDate(20260415), outsourcing, cash, 1001m);

            // The April month condition covers both postings: 9000 of sales and 1001 on 713.
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), CalculationType1 = CalculationType.Month, CalculationType2 = CalculationType.None };
            List<BEBreakEvenPoint> rows = AnalysisDataArea.Check(BCFactory.Instance.CreateBCBreakEvenPoint().CalculateOutput(condition, false)).Target;

            // 固定費分 333（1001 × 33.3% の四捨五入）、変動費分 668
            Assert.Equal(668m, rows.Single(row => row.Type == ChangePLItemType.VariableCost).Item.Money1);
            Assert.Equal(333m, rows.Single(row => row.Type == ChangePLItemType.FixedCost).Item.Money1);
            // The contribution margin is the 9000 of sales less the 668 variable part, which gives
            // 8332.
            Assert.Equal(8332m, rows.Single(row => row.Type == ChangePLItemType.ContributionMargin).Item.Money1);
            // 発生のない 714 は省かれる（0 円科目を含めない）
            List<int> kmkIds = KmkIds(rows).ToList();
            // KmkIds walks the whole row tree, so an id listed under a child row still counts
            // here.
            Assert.Contains(outsourcing.Id, kmkIds);
            Assert.DoesNotContain(m_Area.Kmk("714").Id, kmkIds);
        }

        [Fact]
        public void BusinessAnalysisExpression_ModifiedOnlyUnderItsLock_AndOnlyUseModeAndStandardValueChange()
        {
            // Expression 1 starts as "C01" with standard value 100. The modify below asks for 250,
            // UseMode false and "C02".
            m_Area.InsertExpression(1, "売上高", "C01", 100m);
            IBCBusinessAnalysisExpression bc = BCFactory.Instance.CreateBCBusinessAnalysisExpression();
            List<BEBusinessAnalysisExpression> changed = new List<BEBusinessAnalysisExpression> { new BEBusinessAnalysisExpression { Id = 1, UseMode = false, StandardValue = 250m, Expression = "C02" } };

            // Without the lock on record 0 of "BusinessAnalysisExpression", ModifyExpression ends
            // with an error status.
            Assert.Equal(BusinessStatus.Error, bc.ModifyExpression(changed).Status);

            BEExclusiveRecord record = new BEExclusiveRecord("BusinessAnalysisExpression", 0);
            AnalysisDataArea.Check(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record));
            try
            {
                AnalysisDataArea.Check(bc.ModifyExpression(changed));
            }
            finally
            {
                // The unlock sits in finally, so a failed call does not leave the lock held for
                // the following tests.
                BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord> { record });
            }
            // The stored row takes UseMode and StandardValue but keeps "C01", so Expression is not
            // written by ModifyExpression.
            BEBusinessAnalysisExpression stored = AnalysisDataArea.Check(bc.Find_Expression()).Target.Single();
            Assert.Equal(250m, stored.StandardValue);
            Assert.False(stored.UseMode);
            Assert.Equal("C01", stored.Expression);
        }

        [Fact]
        public void BusinessAnalysisExpression_ModifyExpression_OfAnExpressionWhoseIdNoCalculationItemHas_IsStored()
        {
            // 計算項目は 1～41。指標式 42 は計算項目の ID と重ならない
            m_Area.InsertExpression(42, "売上高（千円）", "C01/1000", 5m);
            IBCBusinessAnalysisExpression bc = BCFactory.Instance.CreateBCBusinessAnalysisExpression();
            // Takes and releases the same lock as the previous test around the call.
            BEExclusiveRecord record = new BEExclusiveRecord("BusinessAnalysisExpression", 0);
            AnalysisDataArea.Check(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record));
            try
            {
                // The entity carries only Id, UseMode and StandardValue, and the stored row for 42
                // must then show 8.
                AnalysisDataArea.Check(bc.ModifyExpression(new List<BEBusinessAnalysisExpression> { new BEBusinessAnalysisExpression { Id = 42, UseMode = true, StandardValue = 8m } }));
            }
            finally
            {
                BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord> { record });
            }

            Assert.Equal(8m, AnalysisDataArea.Check(bc.Find_Expression()).Target.Single(expression => expression.Id == 42).StandardValue);
        }

        [Fact]
        public void BusinessAnalysis_MonthlyColumnsFollowTheMonths_AndTheYearlyCurrentColumnCoversThePeriod()
        {
            BEKmk cash = m_Area.Kmk("111");
            BEKmk sales = m_Area.Kmk("611");
            IBCBusinessAnalysisExpression bc = BCFactory.Instance.CreateBCBusinessAnalysisExpression();
            // Points item C01 at the sales account with a plus sign, so C01 equals sales and
            // "C01/1000" gives thousands.
            BEBusinessAnalysisItem item = AnalysisDataArea.Check(bc.Find()).Target.Single(target => target.Code == "C01");
            item.BusinessAnalysisItemEntryList = new List<BEBusinessAnalysisItemEntry> { new BEBusinessAnalysisItemEntry { DataType = BusinessAnalysisItemEntryDataType.Kmk, MarkType = MarkType.Plus, KmkId = sales.Id } };
            AnalysisDataArea.Check(bc.Modify(item));
            m_Area.InsertExpression(1, "売上高（千円）", "C01/1000", 5m);
            m_Area.Post(new IntDate(20260410), cash, sales, 10000m);
            m_Area.Post(new IntDate(20260510), cash, sales, 3000m);

            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260531), CalcPeriodCompareType = CalcPeriodCompareType.CalcPeriod };
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260401), DateTo = new IntDate(20260430) });
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260501), DateTo = new IntDate(20260531) });
            IBCBusinessAnalysisReport report = BCFactory.Instance.CreateBCBusinessAnalysisReport();
            BIBusinessAnalysisMonthlyResult monthly = AnalysisDataArea.Check(report.CalculateOutput_Monthly(condition));
            BIBusinessAnalysisMonthlyResult yearly = AnalysisDataArea.Check(report.CalculateOutput_Yearly(condition));

            // There is one column per interval: April 10000 and May 3000, which expression 1 turns
            // into 10 and 3.
            Assert.Equal(new decimal?[] { 10000m, 3000m }, monthly.ItemList.Single(row => row.Id == item.Id).ItemList.Select(column => column.Value).ToArray());
            Assert.Equal(new decimal?[] { 10m, 3m }, monthly.ProfitabilityList.Single().ItemList.Select(column => column.Value).ToArray());
            // 年度比較の最後の列が当年（集計期間 4～5 月）、前年以前は過年度が無いので 0
            Assert.Equal(13m, yearly.ProfitabilityList.Single().ItemList.Last().Value);
            Assert.Equal(0m, yearly.ProfitabilityList.Single().ItemList.First().Value);
        }

        private static IEnumerable<int> KmkIds(IEnumerable<BEBreakEvenPoint> rows)
        {
            // Collects the Kmk ids of each row and, recursively, of its ChildItem rows. A null row
            // list or KmkList counts as empty instead of throwing.
            return (rows ?? Enumerable.Empty<BEBreakEvenPoint>()).SelectMany(row => (row.KmkList ?? new List<BEBreakEvenPointKmk>()).Select(kmk => kmk.KmkId).Concat(KmkIds(row.ChildItem)));
        }
    }
}
