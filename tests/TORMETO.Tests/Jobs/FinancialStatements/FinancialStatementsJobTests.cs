/*
 * Checks the statement, cash-flow and financing calculations from BCFactory components. They run
 * against a data area that the constructor seeds with four April journals, and the tests assert on
 * row names and amounts. xUnit builds a new instance for each Fact, so each test gets its own
 * FinancialStatementsDataArea and Dispose releases it afterwards. Extra journals or pattern edits
 * made by one test therefore stay in that test's area. Every component call goes through
 * FinancialStatementsDataArea.Check before its Target or row lists are read. The Collection
 * attribute keeps these tests from running in parallel with other classes in the same xUnit
 * collection.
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

namespace TORMETO.Tests.Jobs.FinancialStatements
{
    /// <summary>
    /// 001 の決算書、キャッシュ・フロー、資金繰実績とそのパターンを BCFactory から PostgreSQL に対して通します。
    /// 会社は第 2 期（前期の過年度会計期間がある）。仕訳: 資本金 1,000 を現金で受け入れ、売上 500（売掛金）、仕入 300（買掛金）、給料 100（現金）。
    /// </summary>
    [Collection("FinancialStatements")]
    public class FinancialStatementsJobTests : IDisposable
    {
        /// <summary>
        /// Initialised per test instance, so the journals posted in the constructor and any edits a
        /// test makes live only in that test's area.
        /// </summary>
        private readonly FinancialStatementsDataArea m_Area = new FinancialStatementsDataArea("j9_jobs", 2);

        public FinancialStatementsJobTests()
        {
            try
            {
                // The cash code 111 is raised by 1,000 here and lowered by 100 in the salary
                // journal. That nets to the 900 change in cash which the cash-flow tests expect.
                m_Area.Post(new IntDate(20260401), "111", "511", 1000m);
                m_Area.Post(new IntDate(20260410), "152", "611", 500m);
                m_Area.Post(new IntDate(20260415), "711", "312", 300m);
                m_Area.Post(new IntDate(20260425), "821", "111", 100m);
            }
            catch
            {
                // xUnit never calls Dispose on an instance whose constructor threw, so the area is
                // released here before the exception is rethrown.
                m_Area.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Called by xUnit after each test, including those that posted extra journals or changed
        /// patterns.
        /// </summary>
        public void Dispose()
        {
            m_Area.Dispose();
        }

        [Fact]
        public void FinancialStatements_BalanceSheetHoldsTheProfitRowAndBalances()
        {
            // KSHeaderId 1 selects statement header 1, the same header the pattern tests read,
            // rename and edit.
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), KSHeaderId = 1 };
            BEFinancialStatementsCondition fsCondition = new BEFinancialStatementsCondition { BookType = BookType.FinancialStatement, SheetTypeFlags = OutputSheetTypeFlags.BS };

            BIFinancialStatementsResult result = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatements().CalculateOutput(condition, fsCondition));

            // 売上 500 - 仕入 300 - 給料 100 = 100。資産 900 + 500 = 負債・純資産 300 + 1,000 + 100
            Dictionary<string, decimal?> bs = result.BSList.ToDictionary(row => row.ItemName, row => row.Money);
            Assert.Equal(100m, bs["当期純損益"]);
            // The equation balances only because the profit row is counted with liabilities and
            // capital: 900 + 500 = 300 + 1,000 + 100 = 1,400.
            Assert.Equal(bs["現金及び預金"] + bs["売上債権"], bs["仕入債務"] + bs["資本金"] + bs["当期純損益"]);
        }

        [Fact]
        public void FinancialStatementsPeriodPrevious_PreviousYearColumnShowsThePastBalances()
        {
            // 前期（過年度 1 年前）の実績: 期首 現金 700、4 月 売上高 400・仕入高 250
            JobDataArea.PastZan(new BEPastZan { YearBefore = YearBefore.Before1Year, JournalClass = JournalClass.Kisyu, KmkId = m_Area.Kmk("111").Id, Money = 700m, DrCrMode = DrCrMode.Dr },
                new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 4, KmkId = m_Area.Kmk("611").Id, Money = 400m, DrCrMode = DrCrMode.Cr },
                new BEPastZan { YearBefore = YearBefore.Before1Year, Month = 4, KmkId = m_Area.Kmk("711").Id, Money = 250m, DrCrMode = DrCrMode.Dr });

            // BookType.Normal with both BS and PL flags gives a comparative output. The three
            // assertions below show that DiffMoney is Money2 minus Money.
            BIFinancialStatementsResult result = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatements().CalculateOutput(
                new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), KSHeaderId = 1 },
                new BEFinancialStatementsCondition { BookType = BookType.Normal, SheetTypeFlags = OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL }));

            // 前期の 4 月（Money）、当期の 4 月（Money2）、差額：売上高 400 / 500 / 100、当期純損益 400 - 250 = 150 / 500 - 300 - 100 = 100 / -50、
            // 前期の現金は期首の 700（当期 1,000 - 100 = 900）
            Func<List<BEFinancialStatements>, string, decimal?[]> money = (rows, name) => rows.Where(row => row.ItemName == name).Select(row => new[] { row.Money, row.Money2, row.DiffMoney }).Single();
            // 500 in the current April minus 400 in the previous April gives a difference of 100.
            Assert.Equal(new decimal?[] { 400m, 500m, 100m }, money(result.PLList, "売上高"));
            // The difference is negative here because the current profit of 100 is below the
            // previous 150.
            Assert.Equal(new decimal?[] { 150m, 100m, -50m }, money(result.BSList, "当期純損益"));
            // No previous-year April cash movement was supplied, so the previous column stays at
            // the opening 700, and 900 - 700 = 200.
            Assert.Equal(new decimal?[] { 700m, 900m, 200m }, money(result.BSList, "現金及び預金"));
        }

        [Fact]
        public void CashFlowMonthlyAndFinancingMonthly_FollowTheMonthsJournals()
        {
            // No KSHeaderId is set, so the monthly cash-flow and financing calculations only need
            // the date range and the intervals.
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) };
            // A single interval covering all of April gives each result one period column.
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260401), DateTo = new IntDate(20260430) });

            BICashFlowMonthlyResult cashFlow = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowMonthly().CalculateOutput(condition));
            BIFinancingMonthlyResult financing = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancingMonthly().CalculateOutput(condition));

            // Cash rose by 1,000 from the capital journal and fell by 100 from the salary journal.
            Assert.Equal(900m, cashFlow.RowList.Single(row => row.ItemName == "現金及び現金同等物の増減額").Money);
            // The financing rows are compared in order. The last row, 900, is the sum of the four
            // before it: 0 + 0 - 100 + 1,000.
            Assert.Equal(new decimal?[] { 0m, 0m, -100m, 1000m, 900m }, financing.RowList.Select(row => row.Money));
            // The closing financing row is a Total row, which the interval test below relies on
            // when it reads Last().
            Assert.Equal(FundsDisplayItemType.Total, financing.RowList.Last().DisplayItemType);
        }

        [Fact]
        public void FinancialStatements_TaxAccountsHaveTheirRows_AndTheCashFlowClosesAtTheCash()
        {
            // 仮払消費税 30 を現金で払い、仮受消費税 50 を現金で受け取る：現金 1,000 - 100 - 30 + 50 = 920
            m_Area.Post(new IntDate(20260426), "191", "111", 30m);
            // Cash now moves by +1,000, -100, -30 and +50, which gives the 920 asserted below both
            // in the balance sheet and at the end of the cash flow.
            m_Area.Post(new IntDate(20260427), "111", "335", 50m);
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), KSHeaderId = 1 };

            BIFinancialStatementsResult statements = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatements().CalculateOutput(
                condition, new BEFinancialStatementsCondition { BookType = BookType.FinancialStatement, SheetTypeFlags = OutputSheetTypeFlags.BS }));
            // The indirect cash-flow statement reuses the same condition, so it covers the same
            // April range as the balance sheet.
            BICashFlowStatementResult cashFlow = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowStatement().CalculateOutput(condition));

            // The eight balance-sheet rows follow the pattern order without the PL items. The last
            // row, 0, sits at the position of 繰越利益剰余金, and no journal in this area has posted to
            // it.
            Assert.Equal(new decimal?[] { 920m, 500m, 30m, 300m, 50m, 1000m, 100m, 0m }, statements.BSList.Select(row => row.Money));
            // The two tax journals net to 50 - 30 = 20.
            Assert.Equal(20m, cashFlow.RowList.Single(row => row.ItemName == "消費税等の増減額").Money);
            // The last cash-flow row is the closing cash, and it must equal the 920 in the balance
            // sheet.
            Assert.Equal(920m, cashFlow.RowList.Last().Money);
        }

        [Fact]
        public void CashFlowMonthlyAndFinancingMonthly_KeepTheFigureOfEachInterval()
        {
            // A May receipt of 200 into cash code 111 against receivable code 152 adds a second
            // interval with its own movement.
            m_Area.Post(new IntDate(20260510), "111", "152", 200m);
            // The overall range spans both months, while the two intervals split it into April and
            // May columns.
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260531) };
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260401), DateTo = new IntDate(20260430) });
            condition.IntervalList.Add(new PeriodDate { DateFrom = new IntDate(20260501), DateTo = new IntDate(20260531) });

            BICashFlowMonthlyResult cashFlow = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowMonthly().CalculateOutput(condition));
            BIFinancingMonthlyResult financing = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancingMonthly().CalculateOutput(condition));

            BEFundsRow change = cashFlow.RowList.Single(row => row.ItemName == "現金及び現金同等物の増減額");
            // Money holds the whole range, 900 + 200 = 1,100, while MoneyList keeps each
            // interval's own figure.
            Assert.Equal(1100m, change.Money);
            Assert.Equal(new decimal?[] { 900m, 200m }, change.MoneyList);
            // The last row accumulates across intervals, 900 then 900 + 200 = 1,100, unlike the
            // change row above.
            Assert.Equal(new decimal?[] { 900m, 1100m }, cashFlow.RowList.Last().MoneyList);
            // The financing total row stays per interval, 900 for April and 200 for May, rather
            // than carrying April forward.
            Assert.Equal(new decimal?[] { 900m, 200m }, financing.RowList.Last().MoneyList);
        }

        [Fact]
        public void FinancialStatementsPattern_GetListsTheRowsOfThePattern()
        {
            // The pattern for header 1 is read with both BS and PL flags, so Base lists the items
            // of both sheets in one sequence.
            BEFinancialStatementsPattern pattern = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatementsPattern().Get(1, false, OutputSheetTypeFlags.BS | OutputSheetTypeFlags.PL, BookType.FinancialStatement)).Target;

            // The balance-sheet items come first, then the PL items, and then the profit and
            // retained-earnings rows.
            Assert.Equal(new[] { "現金及び預金", "売上債権", "仮払消費税", "仕入債務", "仮受消費税", "資本金", "売上高", "仕入高", "販売費及び一般管理費", "当期純損益", "繰越利益剰余金" }, pattern.Base.Select(item => item.ItemName));
        }

        [Fact]
        public void FinancialStatementsPattern_CreatedFromTheDataPatternAndFromAStatement()
        {
            IBCFinancialStatementsPattern bc = BCFactory.Instance.CreateBCFinancialStatementsPattern();

            // Two headers are created, one through DuplicationType.Pattern and one through
            // DuplicationType.Annual. Each must compute the same statement as header 1.
            BEFinancialStatementsHeader fromPattern = FinancialStatementsDataArea.Check(bc.Create(DuplicationType.Pattern, 0, 1, new BEFinancialStatementsHeader { Name = "初期" })).Target;
            BEFinancialStatementsHeader fromStatement = FinancialStatementsDataArea.Check(bc.Create(DuplicationType.Annual, 1, 0, new BEFinancialStatementsHeader { Name = "複写" })).Target;

            foreach (BEFinancialStatementsHeader header in new[] { fromPattern, fromStatement })
            {
                // KSHeaderId is set to each new header's Id, so the calculation uses the copied
                // layout and not header 1.
                BIFinancialStatementsResult result = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatements().CalculateOutput(
                    new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), KSHeaderId = header.Id },
                    new BEFinancialStatementsCondition { BookType = BookType.FinancialStatement, SheetTypeFlags = OutputSheetTypeFlags.PL }));
                // The PL rows come out as sales 500, purchases 300 and salaries 100, in pattern
                // order, for both copies.
                Assert.Equal(new decimal?[] { 500m, 300m, 100m }, result.PLList.Select(row => row.Money));
            }
        }

        [Fact]
        public void FinancialStatementsPattern_HeaderRenamedAndLayoutFoundByPaper()
        {
            IBCFinancialStatementsPattern bc = BCFactory.Instance.CreateBCFinancialStatementsPattern();

            // The header is read with true before ModifyHeader writes the new name back.
            BEFinancialStatementsHeader header = FinancialStatementsDataArea.Check(bc.GetHeader(1, true)).Target;
            header.Name = "決算報告書";
            FinancialStatementsDataArea.Check(bc.ModifyHeader(header));

            // Single expects exactly one header in this test's area, and that header must now
            // carry the new name.
            Assert.Equal("決算報告書", FinancialStatementsDataArea.Check(bc.Find(new BEFinancialStatementsHeaderCondition())).Target.Single().Name);
            // Filtering the layouts with PaperType.PLType01 and the In operator returns only the
            // three PL item rows, in order.
            List<BEFinancialStatementsLayout> layouts = FinancialStatementsDataArea.Check(bc.FindLayout(new BEFinancialStatementsLayoutAndEditCondition
            {
                FinancialStatementsHeaderId = 1, PaperTypeCollection = new List<PaperType> { PaperType.PLType01 }, PaperTypeOperator = WhereQueryOperator.In, ReportType = BookType.FinancialStatement,
            })).Target;
            Assert.Equal(new[] { "売上高", "仕入高", "販売費及び一般管理費" }, layouts.Select(layout => layout.ItemName));
        }

        [Fact]
        public void FinancialStatementsPattern_RenameEditShowsInTheStatement()
        {
            BEFinancialStatementsHeader header = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatementsPattern().GetHeader(1, true)).Target;

            // An ItemName edit on layout 2 of BSType01 renames the second balance-sheet row.
            // InsertPositionKmkCode is left empty.
            FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatementsPattern().Modify(OperationType.Add, header, new BEFinancialStatementsEditItem
            {
                FinancialStatementsLayoutId = 2, EditItemType = FsEditItemType.ItemName, ItemName = "売掛金", PaperType = PaperType.BSType01, InsertPositionKmkCode = string.Empty,
            }, BookType.FinancialStatement));

            BIFinancialStatementsResult result = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancialStatements().CalculateOutput(
                new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), KSHeaderId = 1 },
                new BEFinancialStatementsCondition { BookType = BookType.FinancialStatement, SheetTypeFlags = OutputSheetTypeFlags.BS }));
            // Only the second row's name changes. The count and order of the eight balance-sheet
            // rows stay the same.
            Assert.Equal(new[] { "現金及び預金", "売掛金", "仮払消費税", "仕入債務", "仮受消費税", "資本金", "当期純損益", "繰越利益剰余金" }, result.BSList.Select(row => row.ItemName));
            // The renamed row still carries the receivable balance of 500 from the sales journal.
            Assert.Equal(500m, result.BSList[1].Money);
        }

        [Fact]
        public void FinancialStatementsRetroaction_CorrectionListedWithItsTotal()
        {
            // The account is looked up by code 531 so that its Id can be used in the correction
            // and in the report.
            BEKmk retained = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.Single(kmk => kmk.Code == "531");
            IBCFinancialStatementsRetroaction bc = BCFactory.Instance.CreateBCFinancialStatementsRetroaction();
            FinancialStatementsDataArea.Check(bc.GetRetroactionList(true));

            // A single correction row with debit 50 and credit 250 is saved for that account.
            FinancialStatementsDataArea.Check(bc.Modify(new List<BEFinancialStatementsRetroaction> { new BEFinancialStatementsRetroaction { KmkId = retained.Id, DrMoney = 50m, CrMoney = 250m } }));

            List<BEFinancialStatementsRetroactionReport> report = FinancialStatementsDataArea.Check(bc.GetRetroactionList(false)).Target;
            // The report nets the two sides: 250 - 50 = 200 on the credit side.
            Assert.Equal(200m, report.Single(row => row.KmkId == retained.Id).CrMoney);
            // The report ends with a Total row, and its credit figure matches the single
            // correction.
            Assert.Equal(DataType.Total, report.Last().Type);
            Assert.Equal(200m, report.Last().CrMoney);
        }

        [Fact]
        public void CashFlowAndFinancingPatterns_ListTheirItemsAndTakeANewName()
        {
            // The cash-flow pattern lists five items, matching the rows of the indirect statement
            // asserted below.
            BECashFlowPattern cashFlow = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().Get(1, false)).Target;
            Assert.Equal(new[] { "税引前当期純利益", "売上債権の増減額", "仕入債務の増減額", "消費税等の増減額", "株式の発行による収入" }, cashFlow.Base.Select(item => item.Name));

            BECashFlowHeader header = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().GetHeader(1, true)).Target;
            header.Name = "間接法";
            // The renamed header is written back and then read again with false to confirm that
            // the change persisted.
            FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().ModifyHeader(header));
            Assert.Equal("間接法", FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().GetHeader(1, false)).Target.Name);

            BEFinancingPattern financing = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCFinancingPattern().Get(1, false)).Target;
            // The financing pattern for header 1 is checked only by its header name.
            Assert.Equal("標準", financing.Header.Name);
        }

        [Fact]
        public void CashFlowStatement_ExplainsTheChangeInCashByTheIndirectMethod()
        {
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) };

            BICashFlowStatementResult result = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowStatement().CalculateOutput(condition));

            Dictionary<string, decimal?> rows = result.RowList.ToDictionary(row => row.ItemName, row => row.Money);
            // The area has no cash before 1 April, so the opening balance is zero.
            Assert.Equal(0m, rows["現金及び現金同等物の期首残高"]);
            Assert.Equal(100m, rows["税引前当期純利益"]);
            Assert.Equal(-500m, rows["売上債権の増減額"]);
            Assert.Equal(300m, rows["仕入債務の増減額"]);
            Assert.Equal(1000m, rows["株式の発行による収入"]);
            // By the indirect method, 100 - 500 + 300 + 1,000 = 900, which matches the cash
            // movement from the journals.
            Assert.Equal(900m, rows["現金及び現金同等物の増減額"]);
            // Closing cash equals the zero opening balance plus the 900 change.
            Assert.Equal(900m, rows["現金及び現金同等物の期末残高"]);
        }

        [Fact]
        public void CashFlowJournalCheckList_DirectMethodListsTheCashJournals()
        {
            IBCCashFlowJournalCheckList bc = BCFactory.Instance.CreateBCCashFlowJournalCheckList();

            // With CFCalcType.DirectMethod the search returns the journals that touch cash: the
            // capital receipt and the salary payment.
            List<BEJournalBookId> ids = FinancialStatementsDataArea.Check(bc.FindIdList(new BEAccCondition
            {
                CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430), CFCalcType = CFCalcType.DirectMethod,
            })).Target;
            BICashFlowJournalCheckListJournalResult result = FinancialStatementsDataArea.Check(bc.ReadOutput(ids));

            Assert.Equal(2, result.HeaderList.Count);
            // Each of the two slips has exactly one detail row, and their debit amounts come out
            // in the order 1,000 then 100.
            Assert.Equal(new[] { 1000m, 100m }, result.DetailList.Select(slip => slip.Single().SlipData.DrMoney));
        }

        [Fact]
        public void CashFlowPattern_ItemEditRenamesTheStatementTitle()
        {
            BECashFlowHeader header = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().GetHeader(1, true)).Target;

            // Inserting an Item edit on layout 2 of cash-flow header 1 replaces the statement
            // title with the new text.
            FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().Modify(OperationType.Insert, header,
                new BECashFlowEdit { CashFlowHeaderId = 1, CashFlowLayoutId = 2, EditItemType = CfEditItemType.Item, ItemName = "間接法によるキャッシュ・フロー", InsertPositionCode = string.Empty }));

            BICashFlowStatementResult result = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowStatement().CalculateOutput(
                new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) }));
            // The edited text appears in the second row of the statement, and that row is shown as
            // a Title.
            Assert.Equal("間接法によるキャッシュ・フロー", result.RowList[1].ItemName);
            Assert.Equal(FundsDisplayItemType.Title, result.RowList[1].DisplayItemType);
        }

        [Fact]
        public void YearEndUpdate_HeadersOnATitleSetOfAnotherBookType_AreCarriedWithTheirTitleSet()
        {
            BPContext context = CallContextAccessor.GetBPContext();
            string next = "j9_jobs_y2";
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            context.OpenMasterSession();
            try
            {
                // Any existing area with the target name is erased under a master session, so the
                // year-end transfer can create it afresh.
                if (areas.GetByName_Internal(next, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(next);
                }
            }
            finally
            {
                // The master session is closed even if the lookup or erasure throws.
                context.CloseSession();
            }
            // キャッシュ・フローのヘッダーは決算書のタイトルセット 1、決算書のヘッダーはキャッシュ・フローのタイトルセット 2 を使う
            BECashFlowHeader cashFlow = FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().GetHeader(1, true)).Target;
            // The title sets are crossed on purpose: the cash-flow header uses set 1 and the
            // statement header uses set 2.
            cashFlow.TitleSetId = 1;
            FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().ModifyHeader(cashFlow));
            IBCFinancialStatementsPattern statements = BCFactory.Instance.CreateBCFinancialStatementsPattern();
            BEFinancialStatementsHeader statement = FinancialStatementsDataArea.Check(statements.Find(new BEFinancialStatementsHeaderCondition())).Target.Single(header => header.Id == 1);
            statement.TitleSetId = 2;
            FinancialStatementsDataArea.Check(statements.ModifyHeader(statement));

            // The year-end transfer copies this area into the next-year area, with
            // TaxAccountMode.Exclude.
            FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCAnnualUpdate().Transfer(new BEAnnualUpdateCondition { DataAreaName = next, TaxAccountMode = TaxAccountMode.Exclude }));

            // Switching LogOnDataArea makes the following component calls read from the new area.
            context.LogOnDataArea = next;
            // Each header must keep its crossed title-set Id after the transfer.
            Assert.Equal(1, FinancialStatementsDataArea.Check(BCFactory.Instance.CreateBCCashFlowPattern().GetHeader(1, false)).Target.TitleSetId);
            Assert.Equal(2, FinancialStatementsDataArea.Check(statements.Find(new BEFinancialStatementsHeaderCondition())).Target.Single(header => header.Id == 1).TitleSetId);
        }
    }
}
