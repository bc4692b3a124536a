/*
 * Drives the budget-side master jobs through BCFactory on one shared data area. These cover
 * budgets and their distribution, budget classes, beginning balances, previous-year balances with
 * tax, allocation patterns, bases, calculated items, and a slip carrying an allocation. Each test
 * logs on in the constructor, takes table-wide locks through LockAll before some writes, and
 * writes through one BC call. It then reads the stored result back through another call and
 * asserts amounts, order or counts. Dispose unlocks every lock kind the tests may hold and then
 * clears the call context.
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
    /// 001 の期首残高、過年度実績、予算、予算区分、配賦基準・実績計算項目・配賦パターンを BCFactory から PostgreSQL のデータ領域で通します。
    /// </summary>
    public class BudgetJobTests : IDisposable
    {
        /// <summary>
        /// Shared by every test of this class; the constructor logs on to it with UserId before
        /// each test.
        /// </summary>
        private const string DataArea = "j5_jobs";

        private const string UserId = "j5user";

        /// <summary>売上高（貸方科目）</summary>
        private const int SalesKmkId = 6;

        /// <summary>普通預金（借方科目）</summary>
        private const int DepositKmkId = 2;

        /// <summary>仮受消費税（初期データの科目）</summary>
        private const int TaxKmkId = 11;

        /// <summary>
        /// xUnit makes a new instance for every test, so this log-on runs once per test.
        /// </summary>
        public BudgetJobTests()
        {
            JobDataArea.LogOn(DataArea, UserId);
        }

        public void Dispose()
        {
            // テストの取ったロックを解除する
            BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord>
            {
                new BEExclusiveRecord("Budget", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey },
                new BEExclusiveRecord("BudgetClass", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey },
                new BEExclusiveRecord("PastZan", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey },
                new BEExclusiveRecord("BeginningBalance", 0),
                new BEExclusiveRecord("Kmk", DepositKmkId),
            });
            // Cleared last, after the unlock calls above have run.
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void Budget_EnteredInOneMonth_IsDistributedEquallyOverTheYear()
        {
            IBCBudget bc = BCFactory.Instance.CreateBCBudget();
            // In this class only this test uses BudgetType4, so Months below finds exactly one
            // sales budget for it.
            BEAccCondition condition = new BEAccCondition { BudgetType = BudgetType.BudgetType4 };
            // Loaded before Modify; its result is only checked for success.
            JobDataArea.Ok(bc.GetBudgetList(condition, false, true));
            BEBudget budget = new BEBudget { BudgetType = BudgetType.BudgetType4, KmkId = SalesKmkId };
            budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = 4, Money = 12005m });
            JobDataArea.Ok(bc.Modify(budget));

            // Equal spreads the 12,005 entered in month 4 over twelve months: 12,005 / 12 =
            // 1,000.41…, so the first month gets 1,000 and the remainder collects in the last,
            // with 11 × 1,000 + 1,005 = 12,005.
            JobDataArea.Ok(bc.UpdateDistribution(condition, DistributionMode.Equal));

            List<decimal> months = Months(bc, BudgetType.BudgetType4);
            Assert.Equal(1000m, months[0]);
            // 円未満の端数は最後の月（3 月）に寄せる
            Assert.Equal(1005m, months[11]);
            Assert.Equal(12005m, months.Sum());
        }

        [Fact]
        public void BudgetClass_ModifiedManagement_ClearsItsBudgets()
        {
            IBCBudgetClass bc = BCFactory.Instance.CreateBCBudgetClass();
            // Single: BudgetType3 is expected to have exactly one budget class.
            BEBudgetClass budgetClass = JobDataArea.Ok(bc.Find(new BEBudgetClassCondition { BudgetType = BudgetType.BudgetType3 })).Target.Single();
            // Locks the whole Budget table before the budget Modify below.
            LockAll("Budget");
            BEBudget budget = new BEBudget { BudgetType = BudgetType.BudgetType3, KmkId = SalesKmkId };
            budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = 5, Money = 300m });
            JobDataArea.Ok(BCFactory.Instance.CreateBCBudget().Modify(budget));

            budgetClass = JobDataArea.Ok(bc.Get(budgetClass.Id, true)).Target;
            budgetClass.Name = "部門別予算";
            budgetClass.BudgetManagement = BudgetManagement.Precision;
            // Changing BudgetManagement to Precision clears the BudgetType3 budgets, which is why
            // the 300 entered above is gone in the final Find.
            JobDataArea.Ok(bc.Modify(budgetClass));

            BEBudgetClass stored = JobDataArea.Ok(bc.Find(new BEBudgetClassCondition { Id = budgetClass.Id })).Target.Single();
            Assert.Equal("部門別予算", stored.Name);
            Assert.Equal(BudgetManagement.Precision, stored.BudgetManagement);
            Assert.Empty(JobDataArea.Ok(BCFactory.Instance.CreateBCBudget().Find(new BEBudgetCondition { BudgetType = BudgetType.BudgetType3 })).Target);
        }

        [Fact]
        public void BeginningBalance_StoredOnAnAccount_IsReadBackAndOpensItsBalance()
        {
            IBCBeginningBalance bc = BCFactory.Instance.CreateBCBeginningBalance();
            BEBeginningBalanceCondition condition = new BEBeginningBalanceCondition { BeginningBalanceType = BeginningBalanceType.Kmk, KmkId = DepositKmkId };
            // Run once before Get; only success is checked.
            JobDataArea.Ok(bc.GetBalanceList(new BEBeginningBalanceCondition { BeginningBalanceType = BeginningBalanceType.Kmk }, true));
            BEBeginningBalance balance = JobDataArea.Ok(bc.Get(condition, true)).Target;
            // The deposit Kmk starts at 0 before the Modify below.
            Assert.Equal(0m, balance.Money);

            balance.Money = 50000m;
            JobDataArea.Ok(bc.Modify(balance));

            Assert.Equal(50000m, JobDataArea.Ok(bc.Get(condition, false)).Target.Money);
            List<BEBeginningBalanceReport> list = JobDataArea.Ok(bc.GetBalanceList(new BEBeginningBalanceCondition { BeginningBalanceType = BeginningBalanceType.Kmk }, false)).Target;
            // Deposit is a debit-side Kmk, so its 50,000 appears in DrMoney of its KmkHeader row.
            Assert.Equal(50000m, list.Single(row => row.Type == DataType.KmkHeader && row.KmkId == DepositKmkId).DrMoney);
            BEZanCalc zan = JobDataArea.Ok(BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition
            {
                CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), KmkIdList = new List<int> { DepositKmkId }, BuCondition = new BuCondition(),
            })).Target.Single(row => row.KmkId == DepositKmkId);
            // The stored beginning balance becomes ZenZanMoney for April, the first day of the
            // range asked for.
            Assert.Equal(50000m, zan.ZenZanMoney);
        }

        [Fact]
        public void PastZan_MonthWithTax_IsStoredAndBooksItsTaxOnTheTaxAccount()
        {
            IBCPastZan bc = BCFactory.Instance.CreateBCPastZan();
            // Initialize runs before any Modify of past balances.
            JobDataArea.Ok(BCFactory.Instance.CreateBCPastCompTerm().Initialize());
            LockAll("PastZan");
            BIPastZanResult first = bc.Modify(new BEPastZan { YearBefore = YearBefore.Before1Year, KmkId = SalesKmkId, Month = 4, Money = 1000m, TaxMoney = 100m, DrCrMode = DrCrMode.Cr, TaxCalcMode = TaxCalcMode.OutTax });
            JobDataArea.Ok(first);
            // With OutTax, the 100 of TaxMoney is booked as a separate row on the tax Kmk and
            // returned in TaxKmkPastZan.
            Assert.Equal(100m, first.TaxKmkPastZan.Money);

            // 二度目は登録済みの税額を戻してから足す
            BIPastZanResult second = JobDataArea.Ok(bc.Modify(new BEPastZan { YearBefore = YearBefore.Before1Year, KmkId = SalesKmkId, Month = 4, Money = 2000m, TaxMoney = 200m, DrCrMode = DrCrMode.Cr, TaxCalcMode = TaxCalcMode.OutTax }));
            // The key is the same (year, Kmk, month), so the tax row holds 200, not 100 + 200 =
            // 300.
            Assert.Equal(200m, second.TaxKmkPastZan.Money);
            // Two rows in all: the sales month, overwritten in place by the second call, and its
            // tax row.
            Assert.Equal(2, JobDataArea.Ok(bc.GetCount(new BEPastZanCondition())).BusinessValue);

            // 仮受消費税（貸借対照表の科目）の 4 月の残高に税額が載る
            BEPastZanReport tax = JobDataArea.Ok(bc.GetBalanceList(new BEPastZanReportCondition { YearBefore = YearBefore.Before1Year }, false)).Target.Single(row => row.KmkId == TaxKmkId);
            Assert.Equal(200m, tax.MonthlyItem.Single(item => item.Month == 4).Money);

            // 一括登録（取込）は科目の行だけを登録する
            BEComp comp = JobDataArea.Ok(BCFactory.Instance.CreateBCComp().Get(false)).Target;
            JobDataArea.Ok(bc.BatchCreate(comp, new List<BEPastZan> { new BEPastZan { YearBefore = YearBefore.Before1Year, KmkId = DepositKmkId, Month = 5, Money = 800m, DrCrMode = DrCrMode.Dr } }));
            // The condition narrows the count to deposit, which has exactly one row: the imported
            // month 5, with no tax.
            Assert.Equal(1, JobDataArea.Ok(bc.GetCount(new BEPastZanCondition { KmkIdCollection = new List<int> { DepositKmkId } })).BusinessValue);
        }

        [Fact]
        public void AllocationPattern_WithSourceAndDestinations_IsStoredAndFoundWhole()
        {
            IBCAllocationPattern bc = BCFactory.Instance.CreateBCAllocationPattern();
            int bu1 = CreateBu("110");
            int bu2 = CreateBu("120");
            // The source and both destinations use Kmk 8 and differ only in Bu, and the ratios add
            // up to 60 + 40 = 100.
            BEAllocationSource source = new BEAllocationSource { KmkId = 8, BuId = 1 };
            source.AllocationDestinationList.Add(new BEAllocationDestination { KmkId = 8, BuId = bu1, Ratio = 60m });
            source.AllocationDestinationList.Add(new BEAllocationDestination { KmkId = 8, BuId = bu2, Ratio = 40m });
            BEAllocationPattern pattern = new BEAllocationPattern { Code = "001", Name = "給料配賦", AllocationMode = AllocationMode.Manual, AllocationBasis = AllocationBasis.Manual };
            pattern.AllocationSourceList.Add(source);

            BEAllocationPattern created = JobDataArea.Ok(bc.Create(pattern)).Target;

            BEAllocationPattern found = JobDataArea.Ok(bc.Find(new BEAllocationPatternCondition { Id = created.Id })).Target.Single();
            List<BEAllocationDestination> destinations = found.AllocationSourceList.Single().AllocationDestinationList;
            // LineNumber is assigned on Create in the order the destinations were added, which the
            // bu2 check below also confirms.
            Assert.Equal(new[] { 1, 2 }, destinations.Select(item => item.LineNumber));
            Assert.Equal(100m, destinations.Sum(item => item.Ratio));
            Assert.Equal(bu2, destinations[1].BuId);
        }

        [Fact]
        public void AllocationBasis_AndCalculatedItem_AreStoredWithTheirEntries()
        {
            BEAllocationCalculatedItem item = new BEAllocationCalculatedItem { Code = "01", Name = "人件費", Kana = "ｼﾞﾝｹﾝﾋ" };
            item.AllocationCalculatedItemEntryList.Add(new BEAllocationCalculatedItemEntry { KmkId = 8 });
            item = JobDataArea.Ok(BCFactory.Instance.CreateBCAllocationCalculatedItem().Create(item)).Target;

            int bu1 = CreateBu("210");
            // AllocationBasis.CalculatedItem ties the basis to the item just created, through its
            // Id.
            BEAllocationBasis basis = new BEAllocationBasis { Code = "01", Name = "人件費比", AllocationBasis = AllocationBasis.CalculatedItem, AllocationCalculatedItemId = item.Id };
            basis.AllocationBasisEntryList.Add(new BEAllocationBasisEntry { BuId = bu1, Ratio = 1m });
            basis = JobDataArea.Ok(BCFactory.Instance.CreateBCAllocationBasis().Create(basis)).Target;

            BEAllocationBasis found = JobDataArea.Ok(BCFactory.Instance.CreateBCAllocationBasis().Get(basis.Id, false)).Target;
            Assert.Equal(item.Id, found.AllocationCalculatedItemId);
            Assert.Equal(bu1, found.AllocationBasisEntryList.Single().BuId);
            // The calculated item's entry refers to Kmk 8, so the count of masters containing 8 is
            // above zero.
            Assert.True(JobDataArea.Ok(BCFactory.Instance.CreateBCAllocationCalculatedItem().GetContainMasterCount(8)).BusinessValue > 0);
        }

        [Fact]
        public void InputSlip_WithAllocation_IsFoundByAllocationSearch_AndCarriesItBack()
        {
            BEAllocationSource source = new BEAllocationSource { KmkId = 8, BuId = 1 };
            source.AllocationDestinationList.Add(new BEAllocationDestination { KmkId = 8, BuId = CreateBu("310"), Ratio = 100m });
            BEAllocationPattern pattern = new BEAllocationPattern { Code = "301", Name = "仕訳配賦", AllocationMode = AllocationMode.Manual, AllocationBasis = AllocationBasis.Manual };
            pattern.AllocationSourceList.Add(source);
            pattern = JobDataArea.Ok(BCFactory.Instance.CreateBCAllocationPattern().Create(pattern)).Target;

            // 配賦の伝票（配賦元 科目 8・部門 1、集計期間 4 月）
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = new IntDate(2026, 5, 10);
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            slip.InputSlipDataList.Add(new BEInputSlipData { DrKmkId = DepositKmkId, DrBuId = 1, DrTaxClassId = 1, DrMoney = 500m, CrKmkId = SalesKmkId, CrBuId = 1, CrTaxClassId = 1, CrMoney = 500m });
            // The slip is dated in May but allocates over April, and HojoId is left unset.
            slip.InputSlipAllocation = new BEJournalAllocation { AllocationId = pattern.Id, KmkId = 8, BuId = 1, CalcPeriodFrom = new IntDate(2026, 4, 1), CalcPeriodTo = new IntDate(2026, 4, 30) };
            int id = JobDataArea.Ok(journal.Create(slip)).Target.InputSlipHeader.Id;

            // 内訳検索 together with the header id restricts Find_Allocation to this slip's rows, one
            // per Kmk: the debit deposit first, then the credit sales.
            BEInputSlipCondition condition = new BEInputSlipCondition { InputProgramClass = InputProgramClass.内訳検索, JournalHeaderIdCollection = new List<int> { id }, JournalHeaderIdOperator = WhereQueryOperator.In };
            Assert.Equal(new[] { DepositKmkId, SalesKmkId }, JobDataArea.Ok(journal.Find_Allocation(condition)).Target.Where(row => row.Id == id).Select(row => row.KmkId));
            BEJournalAllocation found = JobDataArea.Ok(journal.Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single().InputSlipAllocation;
            // HojoId reads back as 0, the default of the field left unset above.
            Assert.Equal(new object[] { pattern.Id, 8, 0, new IntDate(2026, 4, 30) }, new object[] { found.AllocationId, found.KmkId, found.HojoId, found.CalcPeriodTo });
        }

        private static int CreateBu(string code)
        {
            // Every caller passes a different code; the Bu is created as Deletable and its new Id
            // is returned.
            return JobDataArea.Ok(BCFactory.Instance.CreateBCBu().Create(new BEBu { Code = code, ExtendedCode = code, Name = "部門" + code, Kana = "ﾌﾞﾓﾝ", Deletable = true })).Target.Id;
        }

        private static void LockAll(string name)
        {
            // Id 0 with AllKey covers every record of the named kind, and Dispose unlocks the same
            // entries.
            JobDataArea.Ok(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(new BEExclusiveRecord(name, 0) { TargetMultipleKey = BCExclusiveRecord.AllKey }));
        }

        private static List<decimal> Months(IBCBudget bc, BudgetType budgetType)
        {
            // Single: exactly one budget of that type is expected for sales. Its MonthlyItem order
            // is kept, so index 0 is the first month and index 11 is the last.
            BEBudget found = JobDataArea.Ok(bc.Find(new BEBudgetCondition { BudgetType = budgetType, KmkId = SalesKmkId })).Target.Single();
            return found.MonthlyItem.Select(item => item.Money).ToList();
        }
    }
}
