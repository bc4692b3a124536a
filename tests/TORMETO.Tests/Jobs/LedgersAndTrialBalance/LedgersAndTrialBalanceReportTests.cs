/*
 * Runs the ledger, balance and trial-balance reports through BCFactory against one shared data
 * area and checks their rows against hand-computed totals. The constructor logs on for every test,
 * but the static department and sub-account ids act as a once-only flag, so the company setting
 * and the four April–May slips are written only by the first instance. Later instances reuse those
 * ids. Condition builds the common April–May, trial-balance-1 filter that most tests start from.
 * Post and KmkId turn account codes into ids and book one balanced slip line each. Two tests add
 * their own June slips, which the April–May reports never see.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.LedgersAndTrialBalance
{
    /// <summary>
    /// 001 の帳票と部門別一覧表を、BCFactory から PostgreSQL のデータ領域に対して通します。
    /// 会社は全科目を部門管理し、仕訳は BCJournal で入力します（部門 営業部・管理部、共通補助「東西商事」は売掛金と売上高に）:
    /// 4/1 普通預金(東西銀行) 1,000,000 / 資本金（管理部）、4/10 現金 300,000 / 売上高、4/20 売掛金 200,000 / 売上高（営業部）、5/15 旅費交通費 20,000 / 現金（管理部）。
    /// </summary>
    public class LedgersAndTrialBalanceReportTests : IDisposable
    {
        /// <summary>
        /// Passed with UserId to JobDataArea.LogOn at the start of every test instance.
        /// </summary>
        private const string DataArea = "j7c_jobs";

        private const string UserId = "j7cuser";

        /// <summary>
        /// Static so the ids survive across test instances. s_Sales also doubles as the "data
        /// already seeded" flag checked in SetUp.
        /// </summary>
        private static int s_Sales, s_Admin, s_BankHojo, s_CustomerHojo, s_CustomerUnion;

        public LedgersAndTrialBalanceReportTests()
        {
            // If SetUp throws, the object is never constructed and Dispose is not called, so the
            // context has to be cleared here instead.
            try
            {
                SetUp();
            }
            catch
            {
                // 準備に失敗したときも呼び出しの文脈を残さない（後のテストに持ち越さない）
                CallContextAccessor.ClearBPContext();
                // A bare throw rethrows the original exception with its stack trace, so the test
                // reports the real setup failure.
                throw;
            }
        }

        /// <summary>
        /// Logs on first on every call, so each test gets a context. Everything after the s_Sales
        /// check runs only while s_Sales is still 0, that is, until the first successful department
        /// Create.
        /// </summary>
        private static void SetUp()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            if (s_Sales != 0)
            {
                return;
            }
            // 部門管理を「全科目」にする（JobDataArea は「管理しない」で作り、作成後に変える業務コンポーネントはない）
            context.OpenSession();
            // The raw UPDATE needs an open session, and the finally closes it whether or not the
            // command fails.
            try
            {
                using (var command = context.CreateCommand("UPDATE \"Comp\" SET \"BuManageMode\" = @p0"))
                {
                    // Passes the enum's integer value as the parameter.
                    command.Parameters.AddWithValue("p0", (int)BuManageMode.All);
                    command.ExecuteNonQuery();
                }
            }
            finally
            {
                context.CloseSession();
            }
            // With department management on all accounts, Post gives every line a department.
            // These two ids are the departments used by all later slips and reports.
            s_Sales = JobDataArea.Ok(BCFactory.Instance.CreateBCBu().Create(new BEBu { Code = "100", ExtendedCode = "100", Name = "営業部", Kana = "ｴｲｷﾞｮｳﾌﾞ", Deletable = true })).Target.Id;
            s_Admin = JobDataArea.Ok(BCFactory.Instance.CreateBCBu().Create(new BEBu { Code = "200", ExtendedCode = "200", Name = "管理部", Kana = "ｶﾝﾘﾌﾞ", Deletable = true })).Target.Id;
            // Sub-account on account 131, the account the capital slip debits.
            s_BankHojo = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("131"), Code = "001", ExtendedCode = "001", Name = "東西銀行", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target.Id;
            // The whole entity is kept because the customer report filters by its HojoUnionId, not
            // by the sub-account id.
            BEHojo customer = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("152"), Code = "001", ExtendedCode = "001", Name = "東西商事", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target;
            s_CustomerHojo = customer.Id;
            s_CustomerUnion = customer.HojoUnionId;
            // Same name on account 611. The customer report test expects the 611 rows under the
            // 152 sub-account's union, so both are treated as one common sub-account.
            int salesHojo = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("611"), Code = "001", ExtendedCode = "001", Name = "東西商事", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target.Id;
            // The capital and bank deposit go to the second department. Debits here sum to
            // 1,000,000 + 300,000 + 200,000 + 20,000 = 1,520,000, the stamp report total.
            Post(new IntDate(2026, 4, 1), "131", s_BankHojo, "511", 0, s_Admin, 1000000m, "資本金の払込み");
            Post(new IntDate(2026, 4, 10), "111", 0, "611", salesHojo, s_Sales, 300000m, "現金売上");
            Post(new IntDate(2026, 4, 20), "152", s_CustomerHojo, "611", salesHojo, s_Sales, 200000m, "掛売上");
            // The only credit to cash. It leaves cash at 300,000 − 20,000 = 280,000 across the two
            // departments.
            Post(new IntDate(2026, 5, 15), "841", 0, "111", 0, s_Admin, 20000m, "出張旅費");
        }

        /// <summary>
        /// Runs after each test so no context carries over to the next one.
        /// </summary>
        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void CustomerIncomeAndExpenditure_SumsTheCommonSubAccountOverItsAccounts()
        {
            // 共通補助「東西商事」: 売掛金 4/20 の 200,000、売上高 4/10・4/20 の 500,000
            List<BECustomerIncomeAndExpenditureAccounts> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCCustomerIncomeAndExpenditureAccounts().CalculateOutput(Condition(0, s_CustomerUnion))).Target;
            // Account 152 has only the debit of 200,000, so debit, credit and balance are 200,000,
            // 0 and 200,000.
            BECustomerIncomeAndExpenditureAccounts receivable = rows.Single(row => row.KmkId == KmkId("152"));
            Assert.Equal(new[] { 200000m, 0m, 200000m }, Money(receivable.DrMoney, receivable.CrMoney, receivable.Zan));
            BECustomerIncomeAndExpenditureAccounts sales = rows.Single(row => row.KmkId == KmkId("611"));
            // Sales carries credits of 300,000 + 200,000 = 500,000, and its balance is reported as
            // a positive 500,000.
            Assert.Equal(new[] { 500000m, 500000m }, Money(sales.CrMoney, sales.Zan));
            BECustomerIncomeAndExpenditureAccounts total = rows.Single(row => row.Type == DataType.Total);
            Assert.Equal(new[] { 200000m, 500000m }, Money(total.DrMoney, total.CrMoney));
            // 共通補助科目を指定しない算出は条件の誤り
            BusinessResult missing = BCFactory.Instance.CreateBCCustomerIncomeAndExpenditureAccounts().CalculateOutput(Condition(0));
            Assert.Equal(BusinessStatus.Error, missing.Status);
            Assert.Contains("条件指示の内容に誤り", missing.ErrorMessage);
        }

        [Fact]
        public void HojoZanReport_SubAccountRows_TheirTotal_AndNoDifferenceToTheAccount()
        {
            // Condition with account 131 and no sub-account restricts the report to that account's
            // sub-accounts.
            List<BEHojoZanReport> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCHojoZanReport().CalculateOutput(Condition(KmkId("131")))).Target;
            BEHojoZanReport bank = rows.Single(row => row.Type == DataType.Head);
            // Money also accepts the sub-account id cast to decimal, so id and amounts are
            // compared in one sequence.
            Assert.Equal(new[] { (decimal)s_BankHojo, 1000000m, 1000000m }, Money(bank.HojoId, bank.DrMoney, bank.Zan));
            Assert.Equal(1000000m, rows.Single(row => row.Type == DataType.Total).Zan);
            // The only bank slip carries the sub-account, so the sub-account total equals the
            // account balance and the Diff row is 0.
            Assert.Equal(0m, rows.Single(row => row.Type == DataType.Diff).Zan);
        }

        [Fact]
        public void BuZanReport_DepartmentRows_TheirTotal_AndNoDifferenceToTheAccount()
        {
            // 現金: 営業部 4/10 の入金 300,000、管理部 5/15 の出金 20,000
            List<BEBuZanReport> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCBuZanReport().CalculateOutput(Condition(KmkId("111")))).Target;
            // Each department has its own Header row, so BuId picks the row out of the list.
            Assert.Equal(300000m, rows.Single(row => row.Type == DataType.Header && row.BuId == s_Sales).Zan);
            Assert.Equal(-20000m, rows.Single(row => row.Type == DataType.Header && row.BuId == s_Admin).Zan);
            BEBuZanReport total = rows.Single(row => row.Type == DataType.Total);
            // The total row sums both departments: debit 300,000, credit 20,000, balance 280,000.
            Assert.Equal(new[] { 300000m, 20000m, 280000m }, Money(total.DrMoney, total.CrMoney, total.Zan));
            Assert.Equal(0m, rows.Single(row => row.Type == DataType.Difference).Zan);
        }

        [Fact]
        public void KmkDetailedStatement_ListsTheClosingBalanceOfEachSubAccount()
        {
            // rows[0] is taken as the single sub-account row ahead of the Total row.
            List<BEKmkDetailedStatement> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCKmkDetailedStatement().CalculateOutput(Condition(KmkId("131")))).Target;
            Assert.Equal(new[] { (decimal)s_BankHojo, 1000000m }, Money(rows[0].HojoId, rows[0].Zan));
            Assert.Equal(1000000m, rows.Single(row => row.DataType == DataType.Total).Zan);
        }

        [Fact]
        public void StampReport_OneRowPerAccount_WithDebitAndCreditTotals()
        {
            // Account 0 in the condition yields one row per account plus a Total row.
            List<BEStampReport> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCStampReport().CalculateOutput(Condition(0))).Target;
            BEStampReport cash = rows.Single(row => row.KmkId == KmkId("111"));
            Assert.Equal(new[] { 300000m, 20000m, 280000m }, Money(cash.DrMoney, cash.CrMoney, cash.Zan));
            Assert.Equal(500000m, rows.Single(row => row.KmkId == KmkId("611")).Zan);
            BEStampReport total = rows.Single(row => row.Type == DataType.Total);
            // Debit and credit totals match at 1,520,000 because every Post line books equal debit
            // and credit amounts.
            Assert.Equal(new[] { 1520000m, 1520000m }, Money(total.DrMoney, total.CrMoney));
        }

        [Fact]
        public void CashDepositReport_CashAndBankBalances_WithSubAccountsAndShares()
        {
            // The boolean argument is passed as false.
            List<BECashDepositReport> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCCashDepositReport().CalculateOutput(Condition(0), false)).Target;
            BECashDepositReport cash = rows.Single(row => row.KmkId == KmkId("111"));
            // The ratio is cash's share of the total: 280,000 / 1,280,000 = 0.21875, shown as
            // 21.88.
            Assert.Equal(new[] { 300000m, 20000m, 280000m, 21.88m }, Money(cash.DrMoney, cash.CrMoney, cash.Zan, cash.Ratio));
            BECashDepositReport bank = rows.Single(row => row.KmkId == KmkId("131"));
            Assert.Equal(new[] { (decimal)s_BankHojo, 1000000m }, Money(bank.HojoList.Single().HojoId, bank.HojoList.Single().Zan));
            // Total = cash 280,000 + bank 1,000,000 = 1,280,000.
            Assert.Equal(1280000m, rows.Single(row => row.Type == DataType.Total).Zan);
        }

        [Fact]
        public void DailyAccount_ListsTheAccountsOfTheDaysJournals()
        {
            BEAccCondition condition = Condition(0);
            // Narrows the period to its first day, so only the capital slip falls inside it and
            // JournalCount is 1.
            condition.CalcDateTo = condition.CalcDateFrom;
            BIDailyAccountResult result = JobDataArea.Ok(BCFactory.Instance.CreateBCDailyAccount().CalculateOutput(condition));
            Assert.Equal(1, result.JournalCount);
            Assert.Equal(1000000m, result.Target.Single(row => row.KmkId == KmkId("131")).DrMoney);
            Assert.Equal(1000000m, result.Target.Single(row => row.KmkId == KmkId("511")).CrMoney);
        }

        [Fact]
        public void TrialBalanceBuList_OneColumnPerDepartment_WithTheTotalColumnAndShares()
        {
            // Reads the UpdateTime of trial-balance pattern 1 and passes it to CalculateOutput
            // below.
            DateTime updateTime = JobDataArea.Ok(BCFactory.Instance.CreateBCTrialBalancePattern().Find(new BETrialBalancePatternCondition())).Target.Single(header => header.Id == 1).UpdateTime;
            BITrialBalanceBuListResult result = JobDataArea.Ok(BCFactory.Instance.CreateBCTrialBalanceBuList().CalculateOutput(Condition(0), OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL, updateTime,
                new BEValuationOut(), new List<BuPageEntry> { new BuPageEntry { ColumnNumber = 1, EntryBuId = s_Sales }, new BuPageEntry { ColumnNumber = 2, EntryBuId = s_Admin } }));

            // 営業部: 現金 300,000・売掛金 200,000（構成比 60/40）、管理部: 普通預金 1,000,000・現金 -20,000、合計欄は両部門の和
            BETrialBalanceBuList cash = result.BSList.Single(row => row.KmkId == KmkId("111"));
            // Column numbers 1 and 2 map to ItemList[0] and ItemList[1]. The ratio is 300,000 of
            // the first department's 500,000 assets, which is 60.
            Assert.Equal(new[] { 300000m, -20000m, 280000m, 60m }, Money(cash.ItemList[0].Money, cash.ItemList[1].Money, cash.Total.Money, cash.ItemList[0].Ratio));
            BETrialBalanceBuList assets = result.BSList.Single(row => row.ItemName == "資産合計");
            // The second department holds bank 1,000,000 less cash 20,000, which is 980,000. The
            // total column is 500,000 + 980,000 = 1,480,000.
            Assert.Equal(new[] { 500000m, 980000m, 1480000m }, Money(assets.ItemList[0].Money, assets.ItemList[1].Money, assets.Total.Money));
            BETrialBalanceBuList profit = result.PLList.Single(row => row.ItemName == "当期純損益");
            // Sales of 500,000 against travel expense of 20,000 gives a net 480,000 across both
            // departments.
            Assert.Equal(new[] { 500000m, -20000m, 480000m }, Money(profit.ItemList[0].Money, profit.ItemList[1].Money, profit.Total.Money));
        }

        [Fact]
        public void TrialBalance_AccountRowSumsItsDepartmentsAndSubAccounts()
        {
            // 6 月（ほかのテストは 4～5 月だけを見る）: 給料手当 補助「正社員」100,000（営業部）・補助「パート」50,000（管理部）/ 買掛金
            int fullTime = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("821"), Code = "001", ExtendedCode = "001", Name = "正社員", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target.Id;
            int partTime = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("821"), Code = "002", ExtendedCode = "002", Name = "パート", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target.Id;
            // Each salary slip lands in a different department and sub-account. The account row is
            // expected to add them to 150,000.
            Post(new IntDate(2026, 6, 10), "821", fullTime, "312", 0, s_Sales, 100000m, "6 月給与");
            Post(new IntDate(2026, 6, 20), "821", partTime, "312", 0, s_Admin, 50000m, "6 月給与");

            BITrialBalanceResult result = JobDataArea.Ok(BCFactory.Instance.CreateBCTrialBalance().CalculateOutput(TrialBalanceType.Normal, new BEAccCondition
            {
                TrialBalanceHeaderId = 1, CalcDateFrom = new IntDate(2026, 6, 1), CalcDateTo = new IntDate(2026, 6, 30),
            }, OutputSheetTypeFlags.BSType01 | OutputSheetTypeFlags.PLType01));

            // 全社の科目の行は部門・補助の全部の和: 現金の前残は営業部 300,000 と管理部 -20,000
            BETrialBalance salaries = result.PLList.Single(row => row.KmkId == KmkId("821"));
            Assert.Equal(new[] { 150000m, 150000m }, Money(salaries.DrMoney, salaries.Zan));
            Assert.Equal(150000m, result.BSList.Single(row => row.KmkId == KmkId("312")).Zan);
            // The opening balance covers all slips before the period start, so the June cash slip
            // from the monthly test does not change it.
            Assert.Equal(280000m, result.BSList.Single(row => row.KmkId == KmkId("111")).ZenZan);
        }

        [Fact]
        public void JournalNumberCheckList_NumbersRunPerMonth_SoMaysFirstSlipIsNoDuplicate()
        {
            // 伝票番号は入力部門・月ごとの連番（4 月 1～3、5 月 1）：重複チェックなしの会社では月をまたぐ同じ番号は重複ではない
            List<BEJournalNumberCheckList> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCJournalNumberCheckList().CalculateOutput(Condition(0))).Target;
            // The ordering check compares date and slip number pairs, which also shows that
            // numbering restarts at 1 in May.
            Assert.Equal(new[] { "20260401:1", "20260410:2", "20260420:3", "20260515:1" }, rows.Select(row => row.Date + ":" + row.Number));
            Assert.All(rows, row => Assert.Equal(1, row.Count));
        }

        [Fact]
        public void TotalLedger_DailyAndMonthlyTotals_AfterTheOpeningBalance()
        {
            // 現金: 4/10 入金 300,000、5/15 出金 20,000
            BEAccCondition condition = Condition(KmkId("111"));
            // Condition is reused: first in monthly units over April–May, then mutated in place
            // for the daily run.
            condition.CalcUnitType = CalcUnitType.Month;
            List<BETotalLedger> months = JobDataArea.Ok(BCFactory.Instance.CreateBCTotalLedger().CalculateOutput(condition)).TotalLedgerList;
            Assert.Equal(new[] { "20260401:300000:0", "20260501:0:20000" }, months.Select(row => row.Date + ":" + (int)row.DrMoney + ":" + (int)row.CrMoney));
            condition.CalcUnitType = CalcUnitType.Day;
            // CalcDateTo stays May 31, so the daily run covers May only and April becomes the
            // opening balance of 300,000.
            condition.CalcDateFrom = new IntDate(2026, 5, 1);
            BITotalLedgerResult days = JobDataArea.Ok(BCFactory.Instance.CreateBCTotalLedger().CalculateOutput(condition));
            Assert.Equal(300000m, days.ZenZan);
            Assert.Equal(new[] { "20260515:0:20000" }, days.TotalLedgerList.Select(row => row.Date + ":" + (int)row.DrMoney + ":" + (int)row.CrMoney));
        }

        [Fact]
        public void TrialBalanceMonthly_ByDepartment_EachMonthPerDepartment()
        {
            // 6 月: 現金 1,000 / 売上高 補助「南北商事」（営業部）。売上高は営業部に補助 2 つ
            int otherHojo = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("611"), Code = "002", ExtendedCode = "002", Name = "南北商事", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target.Id;
            Post(new IntDate(2026, 6, 5), "111", 0, "611", otherHojo, s_Sales, 1000m, "6 月の現金売上");
            BEAccCondition condition = new BEAccCondition { TrialBalanceHeaderId = 1, CalcType = CalcType.Occur, CalcPeriodMonthlyType = CalcPeriodMonthlyType.Period, BuCalcType = BuCalcType.Bu };
            // i = 0 gives May 1 to May 31, since the June 1 start minus one day is May 31. i = 1
            // gives June 1 to June 30.
            condition.IntervalList.AddRange(Enumerable.Range(0, 2).Select(i => new PeriodDate { DateFrom = new IntDate(2026, 5, 1).AddMonths(i), DateTo = new IntDate(2026, 5, 1).AddMonths(i + 1).AddDays(-1) }));
            BCTrialBalanceMonthly monthly = new BCTrialBalanceMonthly();

            // The monthly calculation is called through a directly constructed
            // BCTrialBalanceMonthly rather than through BCFactory.
            BITrialBalanceMonthlyResult result = JobDataArea.Ok(monthly.CalculateOutput_Bu(condition, OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL));

            // 5・6 月の発生: 現金は管理部 5 月 -20,000、営業部 6 月 1,000（全社の合計 -19,000）。売上高は営業部 6 月 1,000（金額のない部門は出さない）
            Func<BETrialBalanceMonthly, string[]> departments = row => row.BuList.Select(bu => bu.Id + ":" + string.Join(",", bu.ItemList.Select(item => (int)item.Money))).ToArray();
            BETrialBalanceMonthly cash = result.BSList.Single(row => row.KmkId == KmkId("111"));
            Assert.Equal(new[] { -20000m, 1000m, -19000m }, cash.ItemList.Select(item => item.Money).Concat(new[] { cash.Total.Money }));
            // Only the May and June slips count under CalcType.Occur, so the second department
            // shows −20,000 in May and the first shows 1,000 in June.
            Assert.Equal(new[] { s_Sales + ":0,1000", s_Admin + ":-20000,0" }, departments(cash));
            Assert.Equal(new[] { s_Sales + ":0,1000" }, departments(result.PLList.Single(row => row.KmkId == KmkId("611"))));
        }

        /// <summary>
        /// TrialBalanceHeaderId 1 over April 1 to May 31 in balance mode with monthly intervals.
        /// Passing 0 for kmkId is how the all-account reports are called.
        /// </summary>
        private static BEAccCondition Condition(int kmkId, int hojo = 0)
        {
            return new BEAccCondition { TrialBalanceHeaderId = 1, Kmk = kmkId, Hojo = hojo, CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 5, 31), CalcType = CalcType.Balance, IntervalType = IntervalType.Month };
        }

        /// <summary>
        /// Returns its arguments as an array so Assert.Equal can compare several fields, including
        /// ids cast to decimal, in one sequence.
        /// </summary>
        private static decimal[] Money(params decimal[] values)
        {
            return values;
        }

        /// <summary>
        /// Books a one-line slip whose debit and credit share the same amount and department. A
        /// sub-account id of 0 is passed when the account has none.
        /// </summary>
        private static void Post(IntDate date, string drCode, int drHojoId, string crCode, int crHojoId, int buId, decimal money, string summary)
        {
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = date;
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            // Both sides use tax class 1 and the same department, so department balances change on
            // debit and credit alike.
            slip.InputSlipDataList.Add(new BEInputSlipData
            {
                DrKmkId = KmkId(drCode), DrHojoId = drHojoId, DrBuId = buId, DrTaxClassId = 1, DrMoney = money, CrKmkId = KmkId(crCode), CrHojoId = crHojoId, CrBuId = buId, CrTaxClassId = 1, CrMoney = money, Summary = summary,
            });
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(slip));
        }

        private static int KmkId(string code)
        {
            // Fetches all accounts with an empty condition on every call and picks the one with
            // this code. Single throws when no account or more than one account matches.
            return JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.Single(kmk => kmk.Code == code).Id;
        }
    }
}
