/*
 * Checks the business analysis report against journals posted over one quarter and one input item,
 * and checks the rules that saving a calculation item enforces. The report test posts sales,
 * purchases and salary. It then sets the employee-count input item through Get and Modify and
 * reads each calculated item's first value by its code. The second test saves items read back from
 * Find. It expects the entry order to survive, an N-coded item to be refused, and a
 * self-referencing chain to be refused without changing what is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.TaxAndMca
{
    /// <summary>
    /// 経営分析表 (McaBusinessAnalysis*) を、テストが BCJournal で計上した仕訳と初期パターン (12_mca_patterns.sql) で確かめます。
    /// </summary>
    public class McaBusinessAnalysisTests : IDisposable
    {
        private const string DataArea = "j11j12_mca";

        private const string UserId = "j11j12mca";

        public McaBusinessAnalysisTests()
        {
            JobDataArea.LogOn(DataArea, UserId);
        }

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void BusinessAnalysisReport_FollowsPostedJournalsAndInputItems()
        {
            // 4～6 月: 売上 300,000、仕入 120,000、給料 60,000。従業員数 (入力項目 I01) は 3 人。
            TaxAndMcaJournals.Post(new IntDate(2026, 4, 10), "131", "611", 300000m);
            TaxAndMcaJournals.Post(new IntDate(2026, 5, 10), "711", "131", 120000m);
            TaxAndMcaJournals.Post(new IntDate(2026, 6, 10), "821", "131", 60000m);
            IBCMcaBusinessAnalysisInputItem inputItems = BCFactory.Instance.CreateBCMcaBusinessAnalysisInputItem();
            // Get(true) returns the input items; only I01 is changed, and the whole list is saved
            // back with Modify.
            List<BEMcaBusinessAnalysisInputItem> items = JobDataArea.Ok(inputItems.Get(true)).Target;
            items.Single(item => item.Code == "I01").Value = 3m;
            JobDataArea.Ok(inputItems.Modify(items));

            BIMcaBusinessAnalysisReportResult result = BCFactory.Instance.CreateBCMcaBusinessAnalysisReport().CalculateOutput(TaxAndMcaJournals.Condition(new IntDate(2026, 4, 1), new IntDate(2026, 6, 30)));

            JobDataArea.Ok(result);
            // Looks up a calculation result by item code and returns the value of its first row;
            // Single throws if the code is missing or repeated.
            Func<string, decimal?> item = code => result.CalculationResultList.Single(r => r.Item.Code == code).ItemList[0].Value;
            Assert.Equal(3m, item("N01"));
            // 91 is the day count of the three months: 30 + 31 + 30.
            Assert.Equal(91m, item("N02"));
            Assert.Equal(300000m, item("C01"));
            // 180,000 is purchases 120,000 plus salary 60,000, and C03 is C01 minus C02: 300,000 −
            // 180,000 = 120,000.
            Assert.Equal(180000m, item("C02"));
            Assert.Equal(120000m, item("C03"));
            Assert.Empty(result.ResultList[0].ItemList);
            // 利益率 = 120,000 / 300,000 * 100 = 40.0%、目標 10.0% に対する達成率 400.0%
            Assert.Equal(new decimal?[] { 40m, 10m, 400m }, result.ResultList[1].ItemList.Select(r => r.Value).ToArray());
            Assert.Equal(100000m, result.ResultList[2].ItemList[0].Value);
            Assert.Equal(100000m, result.ResultList[3].ItemList[0].Value);
        }

        [Fact]
        public void CalculationItem_Modify_ResavesEntriesInOrder_AndRefusesNCodesAndCycles()
        {
            IBCMcaBusinessAnalysisCalculationItem bc = BCFactory.Instance.CreateBCMcaBusinessAnalysisCalculationItem();
            List<BEMcaBusinessAnalysisCalculationItem> items = JobDataArea.Ok(bc.Find()).Target;
            BEMcaBusinessAnalysisCalculationItem profit = items.Single(item => item.Code == "C03");

            // Saving C03 unchanged must keep its two entries in their stored order, plus first and
            // then minus.
            JobDataArea.Ok(bc.Modify(profit));
            Assert.Equal(new[] { MarkType.Plus, MarkType.Minus }, bc.Find().Target.Single(item => item.Code == "C03").BusinessAnalysisItemEntryList.Select(entry => entry.MarkType).ToArray());

            // N で始まる計算項目 (月数・日数) は要素を持てない
            BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem> months = bc.Modify(items.Single(item => item.Code == "N01"));
            Assert.Equal(BusinessStatus.Error, months.Status);
            // C01 に C03 (C01 を含む) を足すと循環する
            BEMcaBusinessAnalysisCalculationItem sales = items.Single(item => item.Code == "C01");
            // The new entry points at C03 by its Id; C03 already uses C01, so saving this would
            // make C01 depend on itself.
            sales.BusinessAnalysisItemEntryList.Add(new BEBusinessAnalysisItemEntry { DataType = BusinessAnalysisItemEntryDataType.AnalysisItemCode, ItemId = profit.Id, MarkType = MarkType.Plus });
            BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem> cycle = bc.Modify(sales);
            Assert.Equal(BusinessStatus.Error, cycle.Status);
            Assert.Contains("C03", cycle.ErrorMessage);
            // The in-memory C01 now holds two entries, but Find still returns one, so the refused
            // Modify left the stored list as it was.
            Assert.Single(bc.Find().Target.Single(item => item.Code == "C01").BusinessAnalysisItemEntryList);
        }
    }
}
