/*
 * Tests the business components from BCFactory for budgets, past actuals, beginning balances and
 * allocation patterns, against a data area that the constructor logs on to before every test.
 * Tests that write budgets, budget classes, past actuals or beginning balances first take an
 * all-keys exclusive lock through LockAll. Dispose releases those four lock names and clears the
 * call context, so neither locks nor the context carry into the next test. Each test creates the
 * sub-accounts and departments it needs, with codes no other test uses. The last test calls the
 * static distribution helper directly and does not touch the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.Budgets
{
    /// <summary>
    /// 予算・過年度実績・配賦が頼る規則（摘要行の表示順序、予算区分の複写、配賦パターンの拒否、過年度実績の 0 円、月別配分）を確かめます。
    /// </summary>
    public class BudgetRuleTests : IDisposable
    {
        /// <summary>
        /// Name of the data area passed to JobDataArea.LogOn together with UserId.
        /// </summary>
        private const string DataArea = "j5_rules";

        private const string UserId = "j5rules";

        /// <summary>売上高（貸方科目）</summary>
        private const int SalesKmkId = 6;

        /// <summary>仮受消費税（初期データの科目）</summary>
        private const int TaxKmkId = 11;

        /// <summary>
        /// xUnit builds a new instance of this class for every test, so this log-on runs once per
        /// test.
        /// </summary>
        public BudgetRuleTests()
        {
            JobDataArea.LogOn(DataArea, UserId);
        }

        /// <summary>
        /// Releases the all-keys lock of every name that LockAll takes in this class, including
        /// names a given test never locked. It then clears the call context so the next test starts
        /// from its own log-on.
        /// </summary>
        public void Dispose()
        {
            BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord>
            {
                new BEExclusiveRecord("Budget", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey },
                new BEExclusiveRecord("BudgetClass", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey },
                new BEExclusiveRecord("PastZan", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey },
                new BEExclusiveRecord("BeginningBalance", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey },
            });
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void Budget_ModifiedAgain_RewritesItsMonthRows()
        {
            IBCBudget bc = BCFactory.Instance.CreateBCBudget();
            LockAll("Budget");
            BEBudget budget = new BEBudget { BudgetType = BudgetType.BudgetType2, KmkId = SalesKmkId };
            // April and March are entered in that order; the read-back below expects twelve month
            // rows with April first and March last.
            budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = 4, Money = 12000m });
            budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = 3, Money = 500m });
            JobDataArea.Ok(bc.Modify(budget));

            // Only the April amount changes. Modifying the same budget again must overwrite the
            // stored month rows, not add a second set.
            budget.MonthlyItem[0].Money = 6000m;
            JobDataArea.Ok(bc.Modify(budget));

            // 月の行は書き換えられ（増えない）、3 月は期の最後の月
            List<decimal> months = JobDataArea.Ok(bc.Find(new BEBudgetCondition { BudgetType = BudgetType.BudgetType2, KmkId = SalesKmkId })).Target.Single().MonthlyItem.Select(item => item.Money).ToList();
            // Index 0 is April and index 11 is March, so the rows run over one fiscal year
            // starting in April.
            Assert.Equal(new[] { 6000m, 500m }, new[] { months[0], months[11] });
            // GetCount counts month rows: one budget gives 12, and any duplicated set would raise
            // the count.
            Assert.Equal(12, JobDataArea.Ok(bc.GetCount(new BEBudgetCondition { BudgetType = BudgetType.BudgetType2, KmkId = SalesKmkId })).BusinessValue);
        }

        [Fact]
        public void Budget_OfSubAccounts_IsReflectedOnTheirAccount()
        {
            IBCBudget bc = BCFactory.Instance.CreateBCBudget();
            LockAll("Budget");
            // The same common department id is used to store the sub-account budgets and to
            // reflect them, so both sides refer to one department.
            int commonBu = JobDataArea.Ok(BCFactory.Instance.CreateBCBu().GetCommonBu()).Target.Id;
            int[] hojoIds = new[] { "901", "902" }.Select(code => JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo
            {
                KmkId = SalesKmkId, Code = code, ExtendedCode = code, Name = "得意先" + code, DrTaxClassId = 2, CrTaxClassId = 2,
            }, false)).Target.Id).ToArray();
            for (int i = 0; i < hojoIds.Length; i++)
            {
                BEBudget budget = new BEBudget { BudgetType = BudgetType.BudgetType8, BuId = commonBu, KmkId = SalesKmkId, HojoId = hojoIds[i] };
                // The first sub-account gets 100 and the second 200, both in April only.
                budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = 4, Money = 100m * (i + 1) });
                JobDataArea.Ok(bc.Modify(budget));
            }

            // ReflectKmkMoney adds the sub-account budgets onto the account: 100 + 200 = 300 in
            // April, with HojoId 0 on the result. No other month carries an amount, so the yearly
            // sum is also 300.
            BEBudget reflected = JobDataArea.Ok(bc.ReflectKmkMoney(BudgetType.BudgetType8, commonBu, SalesKmkId)).Target;

            Assert.Equal(0, reflected.HojoId);
            Assert.Equal(300m, reflected.MonthlyItem.Single(item => item.Month == 4).Money);
            Assert.Equal(300m, reflected.MonthlyItem.Sum(item => item.Money));
        }

        [Fact]
        public void BudgetSummaries_KeepTheirOrder_WhenAddedExchangedAndErased()
        {
            IBCBudget bc = BCFactory.Instance.CreateBCBudget();
            LockAll("Budget");
            int commonBu = JobDataArea.Ok(BCFactory.Instance.CreateBCBu().GetCommonBu()).Target.Id;
            foreach (string summary in new[] { "広告", "展示会", "販促" })
            {
                // Each summary row is passed in with SummaryOrder 99, yet the orders read back
                // below are 1 and 2, so the stored order is not the value given here.
                JobDataArea.Ok(bc.AddRem(new BEBudgetRemItem { BudgetType = BudgetType.BudgetType5, BuId = commonBu, KmkId = SalesKmkId, Summary = summary, SummaryOrder = 99 }));
            }
            // Rem builds keys without a SummaryOrder. Swapping the first row (広告) and the third
            // (販促) gives 販促, 展示会, 広告 when sorted by order.
            List<BEBudgetRemItem> items = JobDataArea.Ok(bc.ExchangeOrder(Rem(commonBu, "広告"), Rem(commonBu, "販促"))).Target;
            Assert.Equal(new[] { "販促", "展示会", "広告" }, items.OrderBy(item => item.SummaryOrder).Select(item => item.Summary));

            // Erasing the middle row leaves the other two in their relative order, renumbered 1
            // and 2 with no gap.
            items = JobDataArea.Ok(bc.EraseRem(Rem(commonBu, "展示会"))).Target;
            Assert.Equal(new[] { 1, 2 }, items.Select(item => item.SummaryOrder));
            Assert.Equal(new[] { "販促", "広告" }, items.Select(item => item.Summary));
        }

        [Fact]
        public void ReceivedBudgets_WithNewSummaries_EachReturnTheirOwnSummary()
        {
            IBCBudget bc = BCFactory.Instance.CreateBCBudget();
            LockAll("Budget");
            int commonBu = JobDataArea.Ok(BCFactory.Instance.CreateBCBu().GetCommonBu()).Target.Id;
            // Each received budget carries a summary that has no stored row yet, with a matching
            // summary-row item.
            List<BEBudgetForRecieve> received = new[] { "受信広告", "受信販促" }.Select(summary =>
            {
                BEBudget budget = new BEBudget { BudgetType = BudgetType.BudgetType4, BuId = commonBu, KmkId = SalesKmkId, Summary = summary };
                budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = 4, Money = 100m });
                return new BEBudgetForRecieve
                {
                    Budget = budget,
                    RemItem = new BEBudgetRemItem { BudgetType = BudgetType.BudgetType4, BuId = commonBu, KmkId = SalesKmkId, Summary = summary },
                };
            }).ToList();

            // BatchModifyForReceive gives one result per received item, in input order, and each
            // result is checked with JobDataArea.Ok below.
            BEBudgetForReceiveResultList results = JobDataArea.Ok(bc.BatchModifyForReceive(received, false));

            // 2 件目の摘要行は 1 件目の後ろに追加され、結果はその摘要行を返す
            Assert.Equal(new[] { "受信広告", "受信販促" }, results.Target.Select(result => JobDataArea.Ok(result).Target.RemItem.Summary));
            // The second summary gets order 2 because the first, added earlier in the same batch,
            // already holds 1.
            Assert.Equal(new[] { 1, 2 }, results.Target.Select(result => result.Target.RemItem.SummaryOrder));
        }

        [Fact]
        public void BudgetClassCopy_CopiesTheSourceBudgets_AndRefusesTheSameType()
        {
            IBCBudgetClass bc = BCFactory.Instance.CreateBCBudgetClass();
            LockAll("Budget");
            LockAll("BudgetClass");
            // Seeds type 6 with 700 in June so the copy has an amount to carry over.
            BEBudget budget = new BEBudget { BudgetType = BudgetType.BudgetType6, KmkId = SalesKmkId };
            budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = 6, Money = 700m });
            JobDataArea.Ok(BCFactory.Instance.CreateBCBudget().Modify(budget));
            // Find by budget type must return exactly one class each for the source (type 6) and
            // the destination (type 7).
            BEBudgetClass source = JobDataArea.Ok(bc.Find(new BEBudgetClassCondition { BudgetType = BudgetType.BudgetType6 })).Target.Single();
            BEBudgetClass destination = JobDataArea.Ok(bc.Find(new BEBudgetClassCondition { BudgetType = BudgetType.BudgetType7 })).Target.Single();

            // 同じ予算区分への複写は拒否される（例外の種類が警告でないのでメッセージはシステムエラー）
            Assert.Equal(BusinessStatus.Error, bc.Copy(new BEBudgetClassCopyCondition { CopySource = source, CopyDestination = source }).Status);
            // Copying type 6 into type 7 succeeds; the copied budget is then read back through the
            // budget component.
            JobDataArea.Ok(bc.Copy(new BEBudgetClassCopyCondition { CopySource = source, CopyDestination = destination }));

            BEBudget copied = JobDataArea.Ok(BCFactory.Instance.CreateBCBudget().Find(new BEBudgetCondition { BudgetType = BudgetType.BudgetType7, KmkId = SalesKmkId })).Target.Single();
            // Only June held money, so the sum over all destination months equals the source's
            // 700.
            Assert.Equal(700m, copied.MonthlyItem.Sum(item => item.Money));
        }

        [Fact]
        public void AllocationPattern_FreeAllocationByDepartmentBasis_OrRepeatedSource_IsRefused()
        {
            IBCAllocationPattern bc = BCFactory.Instance.CreateBCAllocationPattern();
            // Create refuses manual allocation mode combined with a department allocation basis,
            // and the error message names the rule.
            BEAllocationPattern byBasis = new BEAllocationPattern { Code = "101", Name = "部門基準", AllocationMode = AllocationMode.Manual, AllocationBasis = AllocationBasis.BuAllocationBasis, AllocationBasisId = 1 };
            byBasis.AllocationSourceList.Add(new BEAllocationSource { KmkId = 8 });
            Assert.Contains("部門配賦基準以外", bc.Create(byBasis).ErrorMessage);

            BEAllocationPattern repeated = new BEAllocationPattern { Code = "102", Name = "重複", AllocationMode = AllocationMode.Manual, AllocationBasis = AllocationBasis.Manual };
            // Both sources have the same account and the same single destination, so they form the
            // same combination twice.
            for (int i = 0; i < 2; i++)
            {
                BEAllocationSource source = new BEAllocationSource { KmkId = 8 };
                source.AllocationDestinationList.Add(new BEAllocationDestination { KmkId = 8, Ratio = 1m });
                repeated.AllocationSourceList.Add(source);
            }
            Assert.Contains("組み合わせが同じ配賦元", bc.Create(repeated).ErrorMessage);
            // Neither refused pattern was stored, so the count of allocation patterns stays 0.
            Assert.Equal(0, JobDataArea.Ok(bc.GetCount(new BEAllocationPatternCondition())).BusinessValue);
        }

        [Fact]
        public void AllocationPattern_LosesTheDestination_OfAnErasedDepartment()
        {
            IBCBu bcBu = BCFactory.Instance.CreateBCBu();
            // Both departments are created deletable so that the second can be erased later in the
            // test.
            BEBu[] bus = new[] { "310", "320" }.Select(code => JobDataArea.Ok(bcBu.Create(new BEBu { Code = code, ExtendedCode = code, Name = "部門" + code, Kana = "ﾌﾞﾓﾝ", Deletable = true })).Target).ToArray();
            BEAllocationSource source = new BEAllocationSource { KmkId = 8 };
            // The one source splits 60 / 40 between the two new departments.
            source.AllocationDestinationList.Add(new BEAllocationDestination { KmkId = 8, BuId = bus[0].Id, Ratio = 60m });
            source.AllocationDestinationList.Add(new BEAllocationDestination { KmkId = 8, BuId = bus[1].Id, Ratio = 40m });
            BEAllocationPattern pattern = new BEAllocationPattern { Code = "201", Name = "部門削除", AllocationMode = AllocationMode.Manual, AllocationBasis = AllocationBasis.Manual };
            pattern.AllocationSourceList.Add(source);
            IBCAllocationPattern bc = BCFactory.Instance.CreateBCAllocationPattern();
            int id = JobDataArea.Ok(bc.Create(pattern)).Target.Id;

            // Erase is given the entity read back with Get, not the one returned by Create.
            JobDataArea.Ok(bcBu.Erase(JobDataArea.Ok(bcBu.Get(bus[1].Id, true)).Target));

            // After the department is erased, the pattern's single source keeps one destination,
            // the surviving department; the ratio is not checked.
            BEAllocationDestination remaining = JobDataArea.Ok(bc.Find(new BEAllocationPatternCondition { Id = id })).Target.Single().AllocationSourceList.Single().AllocationDestinationList.Single();
            Assert.Equal(bus[0].Id, remaining.BuId);
        }

        [Fact]
        public void PastZan_ZeroAmount_ErasesTheMonthAndItsTax()
        {
            IBCPastZan bc = BCFactory.Instance.CreateBCPastZan();
            // Past comparison terms are initialized before any past actual is written.
            JobDataArea.Ok(BCFactory.Instance.CreateBCPastCompTerm().Initialize());
            LockAll("PastZan");
            // A sales credit of 500 with 50 output tax in month 5 of the year before.
            BEPastZan pastZan = new BEPastZan { YearBefore = YearBefore.Before1Year, KmkId = SalesKmkId, Month = 5, Money = 500m, TaxMoney = 50m, DrCrMode = DrCrMode.Cr, TaxCalcMode = TaxCalcMode.OutTax };
            JobDataArea.Ok(bc.Modify(pastZan));
            // The write creates rows on both the sales account and the tax account, giving a count
            // of 2.
            Assert.Equal(2, JobDataArea.Ok(bc.GetCount(new BEPastZanCondition { KmkIdCollection = new List<int> { SalesKmkId, TaxKmkId } })).BusinessValue);

            // Amount and tax are set to zero and the record is modified again; both rows must
            // disappear rather than stay as zeros.
            pastZan.Money = 0m;
            pastZan.TaxMoney = 0m;
            JobDataArea.Ok(bc.Modify(pastZan));

            Assert.Equal(0, JobDataArea.Ok(bc.GetCount(new BEPastZanCondition { KmkIdCollection = new List<int> { SalesKmkId, TaxKmkId } })).BusinessValue);
        }

        [Fact]
        public void BeginningBalance_TransferredToAnotherSubAccount_MovesTheBalance()
        {
            const int depositKmkId = 2;
            int[] hojoIds = new[] { "801", "802" }.Select(code => JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo
            {
                KmkId = depositKmkId, Code = code, ExtendedCode = code, Name = "銀行" + code, DrTaxClassId = 1, CrTaxClassId = 1,
            }, false)).Target.Id).ToArray();
            IBCBeginningBalance bc = BCFactory.Instance.CreateBCBeginningBalance();
            LockAll("BeginningBalance");
            // Reads the first sub-account's beginning balance and stores it again with 30000.
            BEBeginningBalance balance = JobDataArea.Ok(bc.Get(Hojo(depositKmkId, hojoIds[0]), true)).Target;
            balance.Money = 30000m;
            JobDataArea.Ok(bc.Modify(balance));

            BEBeginningBalanceTransferCondition transfer = new BEBeginningBalanceTransferCondition { TransferType = BeginningBalanceTransferType.Hojo, SourceId = hojoIds[0], DestinationId = hojoIds[1] };
            IBCMaintenance maintenance = BCFactory.Instance.CreateBCMaintenance();
            // The transfer simulation runs before the transfer itself. Afterwards the whole 30000
            // has left the first sub-account, which reads 0, and sits on the second.
            JobDataArea.Ok(maintenance.CalcTransferSimulation(transfer, true));
            JobDataArea.Ok(maintenance.ExecuteTransferBeginningBalance(transfer));

            Assert.Equal(0m, JobDataArea.Ok(bc.Get(Hojo(depositKmkId, hojoIds[0]), false)).Target.Money);
            Assert.Equal(30000m, JobDataArea.Ok(bc.Get(Hojo(depositKmkId, hojoIds[1]), false)).Target.Money);
        }

        [Fact]
        public void PastZan_OfSubAccounts_IsReflectedOnTheirAccount()
        {
            const int depositKmkId = 2;
            int[] hojoIds = new[] { "701", "702" }.Select(code => JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo
            {
                KmkId = depositKmkId, Code = code, ExtendedCode = code, Name = "口座" + code, DrTaxClassId = 1, CrTaxClassId = 1,
            }, false)).Target.Id).ToArray();
            IBCPastZan bc = BCFactory.Instance.CreateBCPastZan();
            JobDataArea.Ok(BCFactory.Instance.CreateBCPastCompTerm().Initialize());
            LockAll("PastZan");
            for (int i = 0; i < hojoIds.Length; i++)
            {
                // The first sub-account gets 1000 in June and the second 2000, both on the debit
                // side.
                JobDataArea.Ok(bc.Modify(new BEPastZan { YearBefore = YearBefore.Before1Year, KmkId = depositKmkId, HojoId = hojoIds[i], Month = 6, Money = 1000m * (i + 1), DrCrMode = DrCrMode.Dr }));
            }

            // Reflecting onto the account adds them: 1000 + 2000 = 3000 on the deposit account's
            // June row, read back through GetBalanceList.
            JobDataArea.Ok(bc.ReflectKmkMoneyFromHojo(new BEPastZanReportCondition { YearBefore = YearBefore.Before1Year }, depositKmkId));

            BEPastZanReport deposit = JobDataArea.Ok(bc.GetBalanceList(new BEPastZanReportCondition { YearBefore = YearBefore.Before1Year }, false)).Target.Single(row => row.KmkId == depositKmkId);
            Assert.Equal(3000m, deposit.MonthlyItem.Single(item => item.Month == 6).Money);
        }

        [Fact]
        public void Distribution_ByPreviousYearRatio_OrEqually_KeepsTheYearTotal()
        {
            // A total of 1000 is to be spread over April, May and June in proportion to last
            // year's results.
            BEBudgetReport report = new BEBudgetReport { DistributionMode = DistributionMode.PreviousRatio, Total = new BEBudgetMonthlyItem { Money = 1000m } };
            foreach (int month in new[] { 4, 5, 6 })
            {
                report.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = month });
            }
            report.PreviousYearResult.Add(new BEBudgetMonthlyItem { Month = 4, Money = 100m });
            report.PreviousYearResult.Add(new BEBudgetMonthlyItem { Month = 6, Money = 300m });

            // The previous results 100 and 300 sum to 400. April gets 1000 × 100 / 400 = 250; May
            // has no result and gets 0; June gets 1000 × 300 / 400 = 750.
            BEBudgetReport.DistributionMoney(report);
            Assert.Equal(new[] { 250m, 0m, 750m }, report.MonthlyItem.Select(item => item.Money));

            // 前年実績がなければ均等に配分し、円未満の残りは最後の月に寄せる
            report.PreviousYearResult.Clear();
            // 1000 / 3 = 333.33, so April and May each get 333, and June takes 1000 − 666 = 334,
            // keeping the total at 1000.
            BEBudgetReport.DistributionMoney(report);
            Assert.Equal(new[] { 333m, 333m, 334m }, report.MonthlyItem.Select(item => item.Money));
        }

        /// <summary>
        /// Condition for one sub-account's beginning balance under the given account.
        /// </summary>
        private static BEBeginningBalanceCondition Hojo(int kmkId, int hojoId)
        {
            return new BEBeginningBalanceCondition { BeginningBalanceType = BeginningBalanceType.Hojo, KmkId = kmkId, HojoId = hojoId };
        }

        /// <summary>
        /// Key of a type-5 summary row on the sales account in the given department; it carries no
        /// SummaryOrder.
        /// </summary>
        private static BEBudgetRemItem Rem(int buId, string summary)
        {
            return new BEBudgetRemItem { BudgetType = BudgetType.BudgetType5, BuId = buId, KmkId = SalesKmkId, Summary = summary };
        }

        /// <summary>
        /// Locks every key of the given name: record id 0 with AllKey, the same form that Dispose
        /// unlocks.
        /// </summary>
        private static void LockAll(string name)
        {
            JobDataArea.Ok(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(new BEExclusiveRecord(name, 0) { TargetMultipleKey = BCExclusiveRecord.AllKey }));
        }
    }
}
