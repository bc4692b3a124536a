/*
 * Builds a complete data area in the constructor, then checks trial balances, the general ledger
 * and the journal book, the journal check list, past-year comparisons, Hojo monthly balances and
 * trial balance patterns against three posted journals. SetUp first runs under a master session:
 * it loads the common schema, adds the system user, erases any area of the same name and creates
 * it again. It then writes the company with twelve month ranges, completes creation, logs on to
 * the area, adds the area user and a Hojo under 131, and posts the journals. xUnit builds a new
 * instance per test, so every test starts from this same data. Check asserts that each business
 * result is not an error and returns it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using Xunit;

namespace TORMETO.Tests.Jobs.LedgersAndTrialBalance
{
    /// <summary>
    /// 001 の元帳と合計残高試算表を、BCFactory から PostgreSQL のデータ領域に対して通します。
    /// データ領域は初期データ（試算表パターン「標準」を含む）で作り、仕訳は BCJournal で入力します。
    /// 4/1 普通預金 1,000,000 / 資本金、4/10 現金 300,000 / 売上高、5/15 旅費交通費 20,000 / 現金。
    /// </summary>
    public class LedgersAndTrialBalanceJobTests : IDisposable
    {
        private const string DataArea = "j7j8_jobs";

        private const string UserId = "j7j8user";

        /// <summary>
        /// Id of the Hojo that SetUp creates under 131. The opening posting debits 131 with this
        /// Hojo, and the Hojo comparisons look it up.
        /// </summary>
        private readonly int m_BankHojoId;

        public LedgersAndTrialBalanceJobTests()
        {
            try
            {
                m_BankHojoId = SetUp();
            }
            catch
            {
                // 準備に失敗したときも呼び出しの文脈を残さない（後のテストに持ち越さない）
                CallContextAccessor.ClearBPContext();
                // Rethrowing keeps SetUp's own exception and stack trace as the test failure.
                // Dispose cannot run when the constructor throws, so the catch above clears the
                // context.
                throw;
            }
        }

        private static int SetUp()
        {
            // The application type is set first, because the area type string and the default
            // catalog file names below are both taken from it.
            ApplicationInfo.Type = ApplicationType.Acc20;
            // Clearing before GetBPContext starts SetUp from a fresh context instead of one left
            // over from an earlier test.
            CallContextAccessor.ClearBPContext();
            BPContext context = CallContextAccessor.GetBPContext();
            // One master session covers the schema, the system user and the area creation; the
            // finally block closes it even when one of these steps throws.
            context.OpenMasterSession();
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            try
            {
                // The schema script is read from the Schema folder under the test output
                // directory.
                Execute(context, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "00_common.sql")));
                // ON CONFLICT DO NOTHING leaves an existing user in place, so each test's SetUp
                // can run this again. @p0 fills UserId, Name and ShortName, and @p1 fills the
                // level.
                Execute(context, "INSERT INTO public.\"Common_App_SystemUser\" (\"UserId\", \"Name\", \"ShortName\", \"AppUserLevel\") VALUES (@p0, @p0, @p0, @p1) ON CONFLICT (\"UserId\") DO NOTHING",
                    UserId, (int)SystemUserLevel.Administrator);
                // An area left over from an earlier run is passed to CompleteErasure before
                // Create, so every test gets a new area that holds only SetUp's data.
                if (areas.GetByName_Internal(DataArea, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(DataArea);
                }
                BECommonDataAreaSetup setup = new BECommonDataAreaSetup { DataArea = new BECommonDataArea { Name = DataArea, AreaType = ApplicationInfo.Type.ToString() } };
                setup.SetDefaultCatalogFileNames(ApplicationInfo.Type);
                BECommonDataArea area = Check(areas.Create(setup)).Target;
                area.Status = DataAreaStatus.Onlining;
                Check(areas.Modify(area));
            }
            finally
            {
                context.CloseSession();
            }
            // The log-on user is set only after the master session is closed. The data area is not
            // set until creation completes.
            context.LogOnUserId = UserId;
            // The twelve month ranges follow a year that starts in April. i = 0 gives month
            // (0+3)%12+1 = 4, i = 8 gives 12, and i = 9 gives 1 in the next year. FromDate is the
            // start date plus i months, and ToDate is the day before the next range begins. i/3+1
            // numbers the quarters 1 to 4, and i/6+1 numbers the halves 1 and 2.
            BEXComp xComp = new BEXComp
            {
                Comp = new BEComp { Code = "001", Name = "試算表の会社", Kana = "ｼｻﾝﾋｮｳ", Number = 3, StartDate = new IntDate(2026, 4, 1), EndDate = new IntDate(2027, 3, 31), KmkCodeLength = 3, KmkCodeFillZero = true, DefaultKmkAttributePattern = 1, DataVersion = "5.50" },
                MonthRanges = Enumerable.Range(0, 12).Select(i => new BEMonthRange
                {
                    OrderNumber = i + 1, Month = (i + 3) % 12 + 1, Year = i < 9 ? 2026 : 2027, State = true, FromDate = new IntDate(2026, 4, 1).AddMonths(i),
                    ToDate = new IntDate(2026, 4, 1).AddMonths(i + 1).AddDays(-1), QuarterMode = (QuarterMode)(i / 3 + 1), HalfMode = (HalfMode)(i / 6 + 1)
                }).ToList()
            };
            Check(BCFactory.Instance.CreateBCAccDataArea().Modify(DataArea, xComp, 3));
            // CompleteCreation reopens the master session after the company write and closes it in
            // the finally block.
            context.OpenMasterSession();
            try
            {
                Check(areas.CompleteCreation(DataArea));
            }
            finally
            {
                context.CloseSession();
            }
            // The data area is set only after CompleteCreation, so the area user, the Hojo and the
            // postings below go into the new area.
            context.LogOnDataArea = DataArea;
            // The area user gets Level9 approval and JournalLockRight.
            Check(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser { UserId = UserId, NameCache = UserId, ShortNameCache = UserId, AlterRight = AlterRight.Original, ApprovalRight = ApprovalLevel.Level9, JournalLockRight = true }));
            int bankHojoId = Check(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("131"), Code = "001", ExtendedCode = "001", Name = "東西銀行", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target.Id;
            // Only this first posting carries the Hojo, so all of 131's balance sits on that Hojo.
            // The Difference rows in the Hojo tests rely on this.
            Post(new IntDate(2026, 4, 1), "131", "511", 1000000m, "資本金の払込み", bankHojoId);
            Post(new IntDate(2026, 4, 10), "111", "611", 300000m, "現金売上");
            Post(new IntDate(2026, 5, 15), "841", "111", 20000m, "出張旅費");
            return bankHojoId;
        }

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void TrialBalance_TotalsAndClosingBalances_FollowOpeningBalancesAndJournals()
        {
            // IsJournalCountEnable switches on the journal count, and BSType01 and PLType01
            // request both sheets.
            BITrialBalanceResult result = Check(BCFactory.Instance.CreateBCTrialBalance().CalculateOutput(TrialBalanceType.Normal, new BEAccCondition
            {
                TrialBalanceHeaderId = 1, CalcDateFrom = new IntDate(2026, 5, 1), CalcDateTo = new IntDate(2026, 5, 31), OtherCondition = { IsJournalCountEnable = true },
            }, OutputSheetTypeFlags.BSType01 | OutputSheetTypeFlags.PLType01));

            // 5 月: 前残は 4 月の仕訳、借方・貸方は 5 月の仕訳、残高は前残＋借方－貸方（貸方科目は逆）
            BETrialBalance cash = result.BSList.Single(row => row.KmkId == KmkId("111"));
            // For cash, 300,000 is carried in from April, 20,000 is credited in May, and 300,000 −
            // 20,000 = 280,000.
            Assert.Equal(new[] { 300000m, 0m, 20000m, 280000m }, new[] { cash.ZenZan, cash.DrMoney, cash.CrMoney, cash.Zan });
            Assert.Equal(1000000m, result.BSList.Single(row => row.KmkId == KmkId("511")).Zan);
            BETrialBalance sales = result.PLList.Single(row => row.KmkId == KmkId("611"));
            Assert.Equal(new[] { 300000m, 0m, 0m, 300000m }, new[] { sales.ZenZan, sales.DrMoney, sales.CrMoney, sales.Zan });
            // The net result is 300,000 sales − 20,000 travel = 280,000. Assets are 1,000,000 on
            // 131 + 280,000 on 111 = 1,280,000, matched by 1,000,000 on 511 + the 280,000 result.
            Assert.Equal(280000m, result.PLList.Single(row => row.ItemName == "当期純損益").Zan);
            Assert.Equal(1280000m, result.BSList.Single(row => row.ItemName == "資産合計").Zan);
            Assert.Equal(1280000m, result.BSList.Single(row => row.ItemName == "負債・純資産合計").Zan);
            Assert.True(result.IsBalance);
            // The totals cover only May's one slip: 20,000 on each side, and so JournalCount 1.
            Assert.Equal(20000m, result.DrTotal);
            Assert.Equal(20000m, result.CrTotal);
            Assert.Equal(1, result.JournalCount);
            // 金額のない科目（売掛金）の行は出さない
            Assert.DoesNotContain(result.BSList, row => row.KmkId == KmkId("152"));
        }

        [Fact]
        public void GeneralLedger_RunningBalance_FollowsTheJournals()
        {
            IBCGeneralLedger ledger = BCFactory.Instance.CreateBCGeneralLedger();
            BEAccCondition condition = new BEAccCondition { Kmk = KmkId("111"), CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 5, 31) };
            // FindIdList supplies both the ids and the opening balance, and ReadOutput turns those
            // ids into data rows.
            BIGeneralLedgerIdListResult ids = Check(ledger.FindIdList(GeneralLedgerFindIdType.Kaikei, condition));
            BIGeneralLedgerResult output = Check(ledger.ReadOutput(ids.IdList, new BEGeneralLedgerCalculateCondition { KmkId = KmkId("111") }, false));

            // Rebuilds the running balance from ZenZan, adding Dr and subtracting Cr: 0 + 300,000
            // = 300,000, then 300,000 − 20,000 = 280,000.
            decimal balance = ids.ZenZan;
            List<decimal> balances = new List<decimal>();
            foreach (BEGeneralLedgerData data in output.DataList)
            {
                balance += data.DrCrMode == DrCrMode.Dr ? data.Money : -data.Money;
                balances.Add(balance);
            }
            // ZenZan is 0 because the range starts on the company's StartDate and no journal comes
            // before it.
            Assert.Equal(0m, ids.ZenZan);
            Assert.Equal(new[] { 300000m, 280000m }, balances);
            Assert.Equal(new[] { "現金売上", "出張旅費" }, output.DataList.Select(data => data.Summary));
            Assert.Equal(KmkId("611"), output.DataList[0].MatchKmkId);
            // The second data row is linked to its header in HeaderList through JournalHeaderId.
            Assert.Equal(new IntDate(2026, 5, 15), output.HeaderList.Single(header => header.Id == output.DataList[1].JournalHeaderId).Date);
        }

        [Fact]
        public void GeneralLedger_FindNeighbor_FDRegisterWithAdditionalColumns_StepsByAccountLikeTheFDRegister()
        {
            // 追加列のある FD 元帳も科目単位の元帳: 次科目は FD 元帳と同じ科目になる（補助科目は読まない）
            IBCGeneralLedger ledger = BCFactory.Instance.CreateBCGeneralLedger();
            BEAccCondition condition = new BEAccCondition { Kmk = KmkId("111"), CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 5, 31) };
            // The nonzero check stops the equality below from passing on two results that are both
            // 0.
            int fd = Check(ledger.FindNeighbor(GeneralLedgerFindIdType.FD, condition, true, null)).BusinessValue;

            Assert.NotEqual(0, fd);
            Assert.Equal(fd, Check(ledger.FindNeighbor(GeneralLedgerFindIdType.FDWithAdditionalColumns, condition, true, null)).BusinessValue);
        }

        [Fact]
        public void PrevComparisonMonthly_ByHojo_ComparesEachMonthWithThePreviousYear()
        {
            // 前年（過年度 1 年前）の実績を入力する: 期首残高 500,000、5 月の入金 200,000（補助 東西銀行）。月は年月（2025 年 5 月は 20250500）で記録される
            Check(BCFactory.Instance.CreateBCPastCompTerm().Initialize());
            // Both PastZan writes run under a lock on every PastZan key, and BatchUnlock releases
            // it after the second Modify.
            BEExclusiveRecord pastZanLock = new BEExclusiveRecord("PastZan", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey };
            Check(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(pastZanLock));
            IBCPastZan pastZan = BCFactory.Instance.CreateBCPastZan();
            Check(pastZan.Modify(new BEPastZan { YearBefore = YearBefore.Before1Year, JournalClass = JournalClass.Kisyu, KmkId = KmkId("131"), HojoId = m_BankHojoId, Money = 500000m, DrCrMode = DrCrMode.Dr }));
            Check(pastZan.Modify(new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 5, KmkId = KmkId("131"), HojoId = m_BankHojoId, Money = 200000m, DrCrMode = DrCrMode.Dr }));
            Check(BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord> { pastZanLock }));
            BEAccCondition condition = new BEAccCondition { Kmk = KmkId("131"), CalcType = CalcType.Balance, IntervalType = IntervalType.Month };
            // Three monthly intervals starting in April. Each runs from the first of a month to
            // the day before the next month begins.
            condition.IntervalList.AddRange(Enumerable.Range(0, 3).Select(i => new PeriodDate { DateFrom = new IntDate(2026, 4, 1).AddMonths(i), DateTo = new IntDate(2026, 4, 1).AddMonths(i + 1).AddDays(-1) }));

            BIPrevComparisonMonthlyHojoResult result = Check(BCFactory.Instance.CreateBCPrevComparisonMonthly().CalculateOutput_Hojo(condition));

            // 月末残高: 当年は 4/1 の入金から 1,000,000、前年は期首 500,000 に 5 月の 200,000 が加わる
            BEPrevComparisonMonthlyHojo bank = result.PrevComparisonMonthlyHojoList.Single(row => row.Type == DataType.Normal);
            Assert.Equal(m_BankHojoId, bank.HojoId);
            // Money stays at 1,000,000 because 131 has only the April posting. PrevMoney is
            // 500,000, then 500,000 + 200,000 = 700,000 from May on.
            Assert.Equal(new[] { 1000000m, 1000000m, 1000000m }, bank.ItemList.Select(item => item.Money));
            Assert.Equal(new[] { 500000m, 700000m, 700000m }, bank.ItemList.Select(item => item.PrevMoney));
            // Ratio is this year over last year in percent: 1,000,000 / 500,000 × 100 = 200.
            Assert.Equal(200m, bank.ItemList[0].Ratio);
            // 補助の合計と科目との差額（補助のない金額）
            Assert.Equal(bank.ItemList.Select(item => item.Money), result.PrevComparisonMonthlyHojoList.Single(row => row.Type == DataType.Total).ItemList.Select(item => item.Money));
            Assert.All(result.PrevComparisonMonthlyHojoList.Single(row => row.Type == DataType.Difference).ItemList, item => Assert.Equal(0m, item.Money));

            // 試算表の形式（試算表パターン「標準」の行）: 科目行と資産合計の行も前年と並ぶ
            condition.Kmk = 0;
            condition.TrialBalanceHeaderId = 1;
            List<BEPrevComparisonMonthly> rows = Check(BCFactory.Instance.CreateBCPrevComparisonMonthly().CalculateOutput(condition, OutputSheetTypeFlags.BSType01)).PrevComparisonMonthlyList;
            BEPrevComparisonMonthlyItem may = rows.Single(row => row.KmkId == KmkId("131")).ItemList[1];
            // For May, 1,000,000 / 700,000 × 100 = 142.857…, which appears rounded to 142.9.
            Assert.Equal(new[] { 1000000m, 700000m, 142.9m }, new[] { may.Money, may.PrevMoney, may.Ratio });
            // April's assets are 1,000,000 on 131 + 300,000 on 111 = 1,300,000, against last
            // year's 500,000 opening amount.
            Assert.Equal(new[] { 1300000m, 500000m }, rows.Single(row => row.ItemName == "資産合計").ItemList.Take(1).SelectMany(item => new[] { item.Money, item.PrevMoney }));
        }

        [Fact]
        public void TrialBalancePastComparison_ThisYearAndThePreviousYear_WithTheDifferenceAndItsRatio()
        {
            // 前年（過年度 1 年前）の実績を入力する: 売上高 4 月 400,000、5 月 100,000
            Check(BCFactory.Instance.CreateBCPastCompTerm().Initialize());
            BEExclusiveRecord pastZanLock = new BEExclusiveRecord("PastZan", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey };
            Check(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(pastZanLock));
            IBCPastZan pastZan = BCFactory.Instance.CreateBCPastZan();
            Check(pastZan.Modify(new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 4, KmkId = KmkId("611"), Money = 400000m, DrCrMode = DrCrMode.Cr }));
            Check(pastZan.Modify(new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 5, KmkId = KmkId("611"), Money = 100000m, DrCrMode = DrCrMode.Cr }));
            Check(BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord> { pastZanLock }));
            // BCTrialBalancePastComparison is constructed directly rather than through BCFactory.
            BCTrialBalancePastComparison comparison = new BCTrialBalancePastComparison();
            // The helper writes TrialBalanceHeaderId into whatever condition it receives and keeps
            // only the PL rows.
            Func<BEAccCondition, List<BETrialBalancePastComparison>> profitAndLoss = condition =>
            {
                condition.TrialBalanceHeaderId = 1;
                return Check(comparison.CalculateOutput(condition, OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL | OutputSheetTypeFlags.Normal)).PLList;
            };
            // money projects a row into its Current, Before1 and Difference amounts, in that
            // order.
            Func<BETrialBalancePastComparison, IEnumerable<decimal>> money = row => new[] { YearColumnType.Current, YearColumnType.Before1, YearColumnType.Difference }.Select(column => row.ItemDictionary[column].Money);

            // 決算期単位（既定）: 売上高は当期 300,000、前期 500,000、差額 -200,000（前期比 -40%、当期は前期の 60%）。当期純損益（計算行）は旅費 20,000 を引いた額
            List<BETrialBalancePastComparison> term = profitAndLoss(new BEAccCondition());
            BETrialBalancePastComparison sales = term.Single(row => row.KmkId == KmkId("611"));
            Assert.Equal(new[] { 300000m, 500000m, -200000m }, money(sales));
            // 300,000 / 500,000 × 100 = 60, and −200,000 / 500,000 × 100 = −40.
            Assert.Equal(new[] { 60m, -40m }, new[] { sales.ItemDictionary[YearColumnType.Current].YearToYearComparison, sales.ItemDictionary[YearColumnType.Difference].YearToYearComparison });
            // Last year has no expense entered, so its result stays at 500,000, and 280,000 −
            // 500,000 = −220,000.
            Assert.Equal(new[] { 280000m, 500000m, -220000m }, money(term.Single(row => row.ItemName == "当期純損益")));
            // 日付の指定（4 月）: 前期も同じ月（2025 年 4 月）
            List<BETrialBalancePastComparison> april = profitAndLoss(new BEAccCondition { CalcPeriodCompareType = CalcPeriodCompareType.Month, CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30) });
            // April alone compares this year's 300,000 with last year's month-4 400,000, a
            // difference of −100,000.
            Assert.Equal(new[] { 300000m, 400000m, -100000m }, money(april.Single(row => row.KmkId == KmkId("611"))));
        }

        [Fact]
        public void PrevComparisonMonthly_ByHojo_Occur_AddsTheTotalColumn()
        {
            BEAccCondition condition = new BEAccCondition { Kmk = KmkId("131"), CalcType = CalcType.Occur, IntervalType = IntervalType.Month };
            condition.IntervalList.AddRange(Enumerable.Range(0, 2).Select(i => new PeriodDate { DateFrom = new IntDate(2026, 4, 1).AddMonths(i), DateTo = new IntDate(2026, 4, 1).AddMonths(i + 1).AddDays(-1) }));

            // No past data is written in this test, so for PrevMoney only the total column's
            // relation to the month columns is checked.
            BIPrevComparisonMonthlyHojoResult result = Check(BCFactory.Instance.CreateBCPrevComparisonMonthly().CalculateOutput_Hojo(condition));

            // 発生: 4 月の入金 1,000,000、5 月は 0。月の列のあとの 3 列目が合計
            BEPrevComparisonMonthlyHojo bank = result.PrevComparisonMonthlyHojoList.Single(row => row.Type == DataType.Normal);
            // Occur gives each month's movement: 1,000,000 in April and 0 in May, followed by the
            // total 1,000,000 + 0.
            Assert.Equal(new[] { 1000000m, 0m, 1000000m }, bank.ItemList.Select(item => item.Money));
            // ColumnNumber counts from 1, so the third item is column 3.
            Assert.Equal(3, bank.ItemList[2].ColumnNumber);
            Assert.Equal(bank.ItemList[0].PrevMoney + bank.ItemList[1].PrevMoney, bank.ItemList[2].PrevMoney);
        }

        [Fact]
        public void HojoZanMonthly_SubAccountBalancesByMonth_WithTheirTotal()
        {
            // CalcDateFrom and CalcDateTo span the same two months as the intervals.
            BEAccCondition condition = new BEAccCondition { Kmk = KmkId("131"), CalcType = CalcType.Occur, IntervalType = IntervalType.Month, CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 5, 31) };
            condition.IntervalList.AddRange(Enumerable.Range(0, 2).Select(i => new PeriodDate { DateFrom = new IntDate(2026, 4, 1).AddMonths(i), DateTo = new IntDate(2026, 4, 1).AddMonths(i + 1).AddDays(-1) }));

            List<BEHojoZanMonthly> rows = Check(BCFactory.Instance.CreateBCHojoZanMonthly().CalculateOutput(condition)).HojoZanMonthlyList;

            // 発生: 4 月の入金 1,000,000、5 月は 0。合計欄は月の合計、構成比は補助の合計に対する割合
            BEHojoZanMonthly bank = rows.Single(row => row.Type == DataType.Normal);
            Assert.Equal(new[] { 1000000m, 0m }, bank.ItemList.Select(item => item.Money));
            // Total is 1,000,000 + 0. Ratio is 100 because this Hojo holds the entire Hojo total.
            Assert.Equal(1000000m, bank.Total.Money);
            Assert.Equal(100m, bank.ItemList[0].Ratio);
        }

        [Fact]
        public void JournalBook_ListsThePostedJournals_LineByLineWithTheirSummaries()
        {
            IBCJournalBook book = BCFactory.Instance.CreateBCJournalBook();
            // The April range leaves out the May slip already in FindIdList, before ReadOutput is
            // called.
            List<BEJournalBookId> ids = Check(book.FindIdList(JournalBookFindIdType.JournalBook, new BEAccCondition { CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30) })).Target;
            BIJournalBookResult output = Check(book.ReadOutput(ids, SortOrderTypeFlags.None, false));

            // 4 月の 2 枚（5 月の伝票は出ない）を日付順に、借方・貸方の 1 行ずつ
            Assert.Equal(2, output.HeaderList.Count);
            Assert.Equal(new[] { "資本金の払込み", "現金売上" }, output.DetailList.Select(detail => detail.Data.Summary));
            BEJournalBookData sales = output.DetailList[1].Data;
            // The m literals are decimal, so they equal the boxed decimal amounts; the ids are
            // compared in the same array.
            Assert.Equal(new object[] { KmkId("111"), 300000m, KmkId("611"), 300000m }, new object[] { sales.DrKmkId, sales.DrMoney, sales.CrKmkId, sales.CrMoney });
            Assert.Equal(new IntDate(2026, 4, 10), output.DetailList[1].Header.Date);
        }

        [Fact]
        public void JournalCheckList_ListsTheSlips_AndTheHistoryOfAModifiedSlip()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            IBCJournalCheckList checkList = BCFactory.Instance.CreateBCJournalCheckList();
            // A one-day range on April 10 selects only the sales slip.
            BEJournalCheckListHeader sales = Check(checkList.FindList(CheckListType.OnlyHeader, new BEAccCondition { CalcDateFrom = new IntDate(2026, 4, 10), CalcDateTo = new IntDate(2026, 4, 10) })).Target.Single();
            BEInputSlip slip = Check(journal.Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { sales.Id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single();
            // One chained assignment sets both sides to 310,000, so the line stays balanced.
            slip.InputSlipDataList[0].DrMoney = slip.InputSlipDataList[0].CrMoney = 310000m;
            int modifiedId = Check(journal.Modify(slip, false)).Target.InputSlipHeader.Id;

            // 修正後の一覧は修正した伝票だけを出し、その履歴は修正前（削除）から修正後へたどる
            List<BEJournalCheckListHeader> list = Check(checkList.FindList(CheckListType.OnlyHeader, new BEAccCondition { CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 5, 31) })).Target;
            // The three headers are the opening slip, the modified sales slip and the May slip;
            // the original sales header is not among them.
            Assert.Equal(3, list.Count);
            // OldId on the new header points to the header it replaced.
            Assert.Equal(sales.Id, list.Single(header => header.Id == modifiedId).OldId);
            // The history runs from the original header to the modified one, in that order.
            Assert.Equal(new[] { sales.Id, modifiedId }, Check(checkList.GetHistoryList(modifiedId)).Target.Select(header => header.Id));
        }

        [Fact]
        public void TrialBalance_ZeroYenOption_KeepsAccountsWithoutAmounts_AndRatiosAreSharesOfTheTotalRow()
        {
            // Is0Yen is set and IsJournalCountEnable is not, and only BSType01 is requested.
            BITrialBalanceResult result = Check(BCFactory.Instance.CreateBCTrialBalance().CalculateOutput(TrialBalanceType.Normal, new BEAccCondition
            {
                TrialBalanceHeaderId = 1, CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), OtherCondition = { Is0Yen = true },
            }, OutputSheetTypeFlags.BSType01));

            // 0 円の科目（売掛金）も出し、資産の各行の構成比は資産合計（1,300,000）に対する割合
            Assert.Equal(0m, result.BSList.Single(row => row.KmkId == KmkId("152")).Zan);
            // 300,000 / 1,300,000 × 100 = 23.08, which appears as 23.1.
            Assert.Equal(23.1m, result.BSList.Single(row => row.KmkId == KmkId("111")).Ratio);
            Assert.Equal(100m, result.BSList.Single(row => row.ItemName == "資産合計").Ratio);
            // 損益計算書を指定しなくても、貸借対照表の行は集計される（件数・合計は指定したときだけ）
            Assert.Empty(result.PLList);
            Assert.Equal(0, result.JournalCount);
        }

        [Fact]
        public void TrialBalance_RetainedEarnings_IsInNetAssets_AndTheBalanceSheetBalances()
        {
            // 4/20 現金 50,000 / 繰越利益剰余金: 資産 1,350,000 = 資本金 1,000,000 + 繰越利益剰余金 50,000 + 当期純損益 300,000
            Post(new IntDate(2026, 4, 20), "111", "531", 50000m, "繰越利益剰余金");
            List<BETrialBalance> rows = Check(BCFactory.Instance.CreateBCTrialBalance().CalculateOutput(TrialBalanceType.Normal, new BEAccCondition
            {
                TrialBalanceHeaderId = 1, CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30),
            }, OutputSheetTypeFlags.BSType01)).BSList;

            Assert.Equal(50000m, rows.Single(row => row.KmkId == KmkId("531")).Zan);
            Assert.Equal(new[] { 1350000m, 1350000m }, new[] { rows.Single(row => row.ItemName == "資産合計").Zan, rows.Single(row => row.ItemName == "負債・純資産合計").Zan });
        }

        [Fact]
        public void GeneralLedger_PeriodStartingLater_OpensWithTheBalanceOfEarlierJournals()
        {
            IBCGeneralLedger ledger = BCFactory.Instance.CreateBCGeneralLedger();
            BIGeneralLedgerIdListResult ids = Check(ledger.FindIdList(GeneralLedgerFindIdType.Kaikei, new BEAccCondition { Kmk = KmkId("111"), CalcDateFrom = new IntDate(2026, 5, 1), CalcDateTo = new IntDate(2026, 5, 31) }));

            // The 300,000 is April's cash sale, carried in as ZenZan. The single id in May is the
            // travel slip.
            Assert.Equal(300000m, ids.ZenZan);
            Assert.Single(ids.IdList);
        }

        [Fact]
        public void TrialBalancePattern_Copy_GivesTheSameTrialBalance_AndIsErased()
        {
            IBCTrialBalancePattern patterns = BCFactory.Instance.CreateBCTrialBalancePattern();
            // Create copies pattern 1 under a new name, and the Id of the returned header is the
            // copy's TrialBalanceHeaderId.
            BETrialBalanceHeader copy = Check(patterns.Create(DuplicationType.Copy, 1, 1, new BETrialBalanceHeader { Name = "標準の写し" })).Target;
            // balanceSheet runs the April balance sheet for a given pattern header id.
            Func<int, List<BETrialBalance>> balanceSheet = headerId => Check(BCFactory.Instance.CreateBCTrialBalance().CalculateOutput(TrialBalanceType.Normal, new BEAccCondition
            {
                TrialBalanceHeaderId = headerId, CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30),
            }, OutputSheetTypeFlags.BSType01)).BSList;

            // 写したレイアウトの構成比の参照先も写した行を指す
            Assert.Equal(balanceSheet(1).Select(row => row.ItemName + row.Zan + "/" + row.Ratio), balanceSheet(copy.Id).Select(row => row.ItemName + row.Zan + "/" + row.Ratio));
            Assert.Equal(BusinessStatus.Completed, patterns.Erase(copy).Status);
            // After the copy is erased, Find returns only the original pattern.
            Assert.Single(Check(patterns.Find(new BETrialBalancePatternCondition())).Target);
        }

        [Fact]
        public void TrialBalancePattern_CalcRowEdit_IsInsertedBeforeItsAccount()
        {
            IBCTrialBalancePattern patterns = BCFactory.Instance.CreateBCTrialBalancePattern();
            BETrialBalanceHeader copy = Check(patterns.Create(DuplicationType.Copy, 1, 1, new BETrialBalanceHeader { Name = "編集の写し" })).Target;
            // The finally block erases the copy even when an assertion fails.
            try
            {
                int assets = Check(patterns.FindLayout(new BETrialBalanceLayoutAndEditCondition { TrialBalanceHeaderId = copy.Id })).Target.Single(layout => layout.ItemName == "資産").Id;
                // 計算行（現金 111～普通預金 131 の計）は挿入位置の科目（売掛金 152）の行の前に入る
                Check(patterns.Modify(OperationType.Add, Check(patterns.GetHeader(copy.Id, true)).Target, new BETrialBalanceEditItem { TrialBalanceLayoutId = assets, PaperType = PaperType.BSType01, DisplayItemType = DisplayItemType.Calc, InsertPositionKmkCode = "152", CalcStartKmkCode = "111", CalcEndKmkCode = "131", DrCrMode = DrCrMode.Dr, ItemName = "現金預金計" }));
                // Is0Yen keeps 152's row in the output. Without it 152 has no amount, its row is
                // dropped, and FindIndex would return −1.
                List<BETrialBalance> rows = Check(BCFactory.Instance.CreateBCTrialBalance().CalculateOutput(TrialBalanceType.Normal, new BEAccCondition
                {
                    TrialBalanceHeaderId = copy.Id, CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), OtherCondition = { Is0Yen = true },
                }, OutputSheetTypeFlags.BSType01)).BSList;
                // The calc row's index must be exactly one less than 152's index.
                Assert.Equal(rows.FindIndex(row => row.KmkId == KmkId("152")) - 1, rows.FindIndex(row => row.ItemName == "現金預金計"));
                // 300,000 on 111 + 1,000,000 on 131 = 1,300,000 at the end of April.
                Assert.Equal(1300000m, rows.Single(row => row.ItemName == "現金預金計").Zan);
            }
            finally
            {
                Assert.Equal(BusinessStatus.Completed, patterns.Erase(Check(patterns.GetHeader(copy.Id, true)).Target).Status);
            }
        }

        [Fact]
        public void TrialBalanceMonthly_TwoMonths_EachMonthAndTheTotal_PerCalcType_OnAnEditedPattern()
        {
            // 写したパターンで現金を普通預金へ合算し、現金～普通預金の計算行（現金預金計）を売掛金の前に入れる
            IBCTrialBalancePattern patterns = BCFactory.Instance.CreateBCTrialBalancePattern();
            BETrialBalanceHeader copy = Check(patterns.Create(DuplicationType.Copy, 1, 1, new BETrialBalanceHeader { Name = "月次の写し" })).Target;
            int assets = Check(patterns.FindLayout(new BETrialBalanceLayoutAndEditCondition { TrialBalanceHeaderId = copy.Id })).Target.Single(layout => layout.ItemName == "資産").Id;
            // On the copy, Combine folds 111 into 131, and the calc row from 111 to 131 is added
            // on the next line.
            Check(patterns.Modify(OperationType.Add, Check(patterns.GetHeader(copy.Id, true)).Target, new BETrialBalanceEditItem { TrialBalanceLayoutId = assets, PaperType = PaperType.BSType01, DisplayItemType = DisplayItemType.Combine, CombineForKmkId = KmkId("131"), CombineFromKmkIdList = { KmkId("111") }, DrCrMode = DrCrMode.Dr }));
            Check(patterns.Modify(OperationType.Add, Check(patterns.GetHeader(copy.Id, true)).Target, new BETrialBalanceEditItem { TrialBalanceLayoutId = assets, PaperType = PaperType.BSType01, DisplayItemType = DisplayItemType.Calc, InsertPositionKmkCode = "152", CalcStartKmkCode = "111", CalcEndKmkCode = "131", DrCrMode = DrCrMode.Dr, ItemName = "現金預金計" }));
            BEAccCondition condition = new BEAccCondition { TrialBalanceHeaderId = copy.Id, CalcPeriodMonthlyType = CalcPeriodMonthlyType.Period };
            condition.IntervalList.AddRange(Enumerable.Range(0, 2).Select(i => new PeriodDate { DateFrom = new IntDate(2026, 4, 1).AddMonths(i), DateTo = new IntDate(2026, 4, 1).AddMonths(i + 1).AddDays(-1) }));
            // BCTrialBalanceMonthly is constructed directly rather than through BCFactory.
            BCTrialBalanceMonthly monthly = new BCTrialBalanceMonthly();
            // figures sets CalcType on the shared condition before each call. Each kept row
            // becomes its monthly amounts joined by commas, then a slash and the total; the (int)
            // casts are exact for these whole amounts.
            Func<CalcType, string[]> figures = calcType =>
            {
                condition.CalcType = calcType;
                BITrialBalanceMonthlyResult result = Check(monthly.CalculateOutput(condition, OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL));
                // Where keeps the list order, with BS rows before PL rows, so the strings come out
                // as 131, the calc row, then the net result.
                return result.BSList.Concat(result.PLList).Where(row => row.KmkId == KmkId("131") || row.ItemName == "現金預金計" || row.ItemName == "当期純損益")
                    .Select(row => string.Join(",", row.ItemList.Select(item => (int)item.Money)) + "/" + (int)row.Total.Money).ToArray();
            };

            // 普通預金（現金を合算）と現金預金計: 4 月 1,000,000＋300,000、5 月 -20,000。当期純損益: 4 月 300,000、5 月 -20,000
            // 発生は月の発生と合計、累計は月末の残高と最後の月、貸借対照表のみ累計は貸借対照表が累計で損益計算書が発生
            Assert.Equal(new[] { "1300000,-20000/1280000", "1300000,-20000/1280000", "300000,-20000/280000" }, figures(CalcType.Occur));
            Assert.Equal(new[] { "1300000,1280000/1280000", "1300000,1280000/1280000", "300000,280000/280000" }, figures(CalcType.Balance));
            // Balance ends May at 1,280,000 and uses that as the total. TotalOnlyBalanceSheet
            // keeps this for the BS rows but gives the PL row its monthly movement, totalling
            // 300,000 − 20,000.
            Assert.Equal(new[] { "1300000,1280000/1280000", "1300000,1280000/1280000", "300000,-20000/280000" }, figures(CalcType.TotalOnlyBalanceSheet));
        }

        /// <summary>
        /// Posts a one-line slip with the same amount on both sides, Bu 1 and tax class 1. drHojoId
        /// defaults to 0, and only the debit side takes a Hojo.
        /// </summary>
        private static void Post(IntDate date, string drCode, string crCode, decimal money, string summary, int drHojoId = 0)
        {
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = date;
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            slip.InputSlipDataList.Add(new BEInputSlipData
            {
                DrKmkId = KmkId(drCode), DrHojoId = drHojoId, DrBuId = 1, DrTaxClassId = 1, DrMoney = money, CrKmkId = KmkId(crCode), CrBuId = 1, CrTaxClassId = 1, CrMoney = money, Summary = summary,
            });
            Check(BCFactory.Instance.CreateBCJournal().Create(slip));
        }

        private static int KmkId(string code)
        {
            // Reads the whole Kmk list on every call and picks one code. Single throws when the
            // code is missing or appears twice.
            return Check(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.Single(kmk => kmk.Code == code).Id;
        }

        private static T Check<T>(T result) where T : BusinessResult
        {
            // Any status other than Error passes. The failure message carries the error code and
            // text.
            Assert.True(result.Status != BusinessStatus.Error, result.ErrorCode + " " + result.ErrorMessage);
            return result;
        }

        private static void Execute(BPContext context, string sql, params object[] values)
        {
            // using disposes the command even when ExecuteNonQuery throws.
            using (var command = context.CreateCommand(sql))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Values are bound as p0, p1 and so on in order, matching the @p0 and @p1
                    // placeholders in the SQL.
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
