/*
 * Tests accounting business entities in memory, with no database. The areas covered are
 * slip-to-journal conversion and back, tax recalculation with rounding taken from account and
 * sub-account masters, approval ranks, and budget spreads and budget-against-result ratios. Also
 * covered are trial balance ratios, date classes, condition and term checks, date display and
 * scheduled reserve dates. Shared builders make a two-line slip, masters for the accounts it uses,
 * three-month budget reports and trial balance items numbered from column 1. Each expected value
 * is a worked number that follows from these inputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;
using Xunit;

namespace TORMETO.Tests.BusinessEntity
{
    /// <summary>
    /// 伝票と仕訳の変換、税額の再計算、承認、予算の配分と予実対比の組立てを確かめます。
    /// </summary>
    public class EntityLogicTests
    {
        private static BEInputSlip CreateSlip()
        {
            var slip = new BEInputSlip
            {
                InputSlipHeader = new BEInputSlipHeader { Id = 7, Date = new IntDate(2024, 4, 10), Number = 3, JournalClass = JournalClass.Normal },
            };
            slip.InputSlipDataList.Add(new BEInputSlipData { LineNumber = 1, DrKmkId = 10, DrMoney = 1000m, CrKmkId = 20, CrHojoId = 5, CrMoney = 1000m, Summary = "売上" });
            slip.InputSlipDataList.Add(new BEInputSlipData { LineNumber = 2, DrKmkId = 30, DrMoney = 500m });
            return slip;
        }

        /// <summary>
        /// Accounts 10 and 20 take the given rounding mode, while sub-account 5 always rounds up,
        /// so one slip can show both rules. Tax class 1 is 10% and class 2 is 8%.
        /// </summary>
        private static ReceivedJournalMasterContainer CreateMasters(TaxRoundType kmkRound)
        {
            var masters = new ReceivedJournalMasterContainer();
            masters.AddKmk(new[] { new BEKmk { Id = 10, TaxRoundMode = kmkRound }, new BEKmk { Id = 20, TaxRoundMode = kmkRound } });
            masters.AddHojo(new[] { new BEHojoSimple { Id = 5, TaxRoundMode = TaxRoundType.RoundUp } });
            masters.AddTaxClass(new[] { new BETaxClass { Id = 1, Rate = 10m }, new BETaxClass { Id = 2, Rate = 8m } });
            return masters;
        }

        [Fact]
        public void ConvertSlipToJournal_SplitsLinesIntoDrAndCrRowsAndBack()
        {
            BEJournal journal = CreateSlip().ConvertSlipToJournal(CreateMasters(TaxRoundType.Nothing));

            Assert.Equal(3, journal.JournalDataList.Count);
            var cr = journal.JournalDataList.Single(data => data.DrCrMode == DrCrMode.Cr);
            Assert.Equal(20, cr.KmkId);
            Assert.Equal(5, cr.HojoId);
            // The credit row records the opposite account of its line (10) and the line number it
            // came from (1). These are what the reverse conversion uses to pair rows again.
            Assert.Equal(10, cr.MatchKmkId);
            Assert.Equal(1, cr.DrCrMatchNumber);
            Assert.Equal(BEJournalTool.GetDateClass(new IntDate(2024, 4, 10), JournalClass.Normal), journal.JournalHeader.DateClass);
            Assert.Equal("売上", journal.JournalRemList.Single().Summary);

            var back = new BEInputSlip(journal);
            Assert.Equal(2, back.InputSlipDataList.Count);
            Assert.Equal(20, back.InputSlipDataList[0].CrKmkId);
            Assert.Equal(500m, back.InputSlipDataList[1].DrMoney);
            Assert.Equal(0, back.InputSlipDataList[1].CrKmkId);
            Assert.Equal("売上", back.InputSlipDataList[0].Summary);
        }

        [Fact]
        public void AdjustLineNumbers_DropsEmptyLinesAndRenumbers()
        {
            var slip = CreateSlip();
            // Inserts a line with no content, numbered 9, between the two real lines.
            slip.InputSlipDataList.Insert(1, new BEInputSlipData { LineNumber = 9 });

            slip.AdjustLineNumbers();

            // The empty line is gone and the remaining lines are renumbered 1 and 2, with the
            // debit-only line now second.
            Assert.Equal(new[] { 1, 2 }, slip.InputSlipDataList.Select(data => data.LineNumber));
            Assert.Equal(30, slip.InputSlipDataList[1].DrKmkId);
        }

        [Fact]
        public void RecalcTaxOrgMoneyAll_UsesRateModeAndRounding()
        {
            var slip = CreateSlip();
            var line = slip.InputSlipDataList[0];
            // Class 2 is the 8% class, and both sides compute tax on top of 1001.
            line.DrMoney = 1001m; line.DrTaxClassId = 2; line.DrTaxCalcMode = TaxCalcMode.OutTax;
            line.CrMoney = 1001m; line.CrTaxClassId = 2; line.CrTaxCalcMode = TaxCalcMode.OutTax;

            slip.RecalcTaxOrgMoneyAll(CreateMasters(TaxRoundType.Nothing));

            // 8% of 1001 = 80.08: the account has no setting (cut down), the sub-account rounds up.
            Assert.Equal(80m, line.DrTaxMoney);
            Assert.Equal(80m, line.DrTaxOrgMoney);
            Assert.Equal(81m, line.CrTaxMoney);
            Assert.Equal(0m, slip.InputSlipDataList[1].DrTaxMoney);
        }

        [Fact]
        public void RecalcTaxOrgMoneyAll_SystemLinkSplitsGrossAmount()
        {
            var slip = CreateSlip();
            // With this flag the outside-tax amount is treated as gross and split: a debit of 1100
            // at 10% becomes 1000 plus 100 tax.
            slip.TaxOrgMoneyCalcedByAs = true;
            var line = slip.InputSlipDataList[0];
            line.DrMoney = 1100m; line.DrTaxClassId = 1; line.DrTaxCalcMode = TaxCalcMode.OutTax;
            line.CrMoney = 1100m; line.CrTaxClassId = 1; line.CrTaxCalcMode = TaxCalcMode.InTax;

            slip.RecalcTaxOrgMoneyAll(CreateMasters(TaxRoundType.RoundDown));

            Assert.Equal(1000m, line.DrMoney);
            Assert.Equal(100m, line.DrTaxMoney);
            // The inside-tax credit keeps 1100 as entered and shows 100 as its included tax, which
            // is 1100 × 10 / 110.
            Assert.Equal(1100m, line.CrMoney);
            Assert.Equal(100m, line.CrTaxMoney);
        }

        [Fact]
        public void ApproveAndUnApprove_KeepLowestApprovedRank()
        {
            var journal = new BEJournal();
            var comp = new BEComp();

            // Manager approves first, then Section. The header rank becomes Section, and the
            // manager's user 21 sits in the second slot.
            journal.Approve(comp, ApprovalRank.Manager, 21);
            journal.Approve(comp, ApprovalRank.Section, 11);
            Assert.Equal(ApprovalRank.Section, journal.JournalHeader.ApprovalRank);
            Assert.Equal(21, journal.JournalHeader.ApprovalAreaUserId2);

            // Undoing Section clears the first slot and the rank falls back to Manager. Undoing
            // Manager then leaves None.
            journal.UnApprove(comp, ApprovalRank.Section);
            Assert.Equal(ApprovalRank.Manager, journal.JournalHeader.ApprovalRank);
            Assert.Equal(0, journal.JournalHeader.ApprovalAreaUserId1);

            journal.UnApprove(comp, ApprovalRank.Manager);
            Assert.Equal(ApprovalRank.None, journal.JournalHeader.ApprovalRank);
            Assert.Throws<InvalidOperationException>(() => journal.Approve(comp, ApprovalRank.None, 1));
        }

        [Fact]
        public void ConvertToInputSlipTyobo_KeepsOnlyLinesOfTheAccount()
        {
            BEJournal journal = CreateSlip().ConvertSlipToJournal(CreateMasters(TaxRoundType.Nothing));

            var slip = journal.ConvertToInputSlipTyobo(30, 0, 0).Single();
            Assert.Equal(500m, slip.InputSlipDataList.Single().DrMoney);
            Assert.Empty(journal.ConvertToInputSlipTyobo(20, 6, 0));
        }

        private static BEBudgetReport CreateBudget(decimal total, DistributionMode mode, params decimal[] previous)
        {
            // Builds months 1 to 3. Previous-year results are added only when amounts are passed,
            // one amount per month.
            var report = new BEBudgetReport { Total = new BEBudgetMonthlyItem { Money = total }, DistributionMode = mode };
            for (int month = 1; month <= 3; month++)
            {
                report.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = month });
                if (previous.Length > 0) report.PreviousYearResult.Add(new BEBudgetMonthlyItem { Month = month, Money = previous[month - 1] });
            }
            return report;
        }

        [Fact]
        public void DistributionMoney_SpreadsEquallyOrByPreviousYear()
        {
            var equal = CreateBudget(1000m, DistributionMode.Equal);
            BEBudgetReport.DistributionMoney(equal);
            // 1000 / 3 gives 333 for each month, and the remainder of 1 goes to the last month:
            // 333, 333, 334.
            Assert.Equal(new[] { 333m, 333m, 334m }, equal.MonthlyItem.Select(item => item.Money));

            var byPrevious = CreateBudget(1000m, DistributionMode.PreviousRatio, 100m, 0m, 300m);
            BEBudgetReport.DistributionMoney(byPrevious);
            // Previous results of 100, 0 and 300 sum to 400, so 1000 splits as 1000 × 100 / 400 =
            // 250, then 0, then 750.
            Assert.Equal(new[] { 250m, 0m, 750m }, byPrevious.MonthlyItem.Select(item => item.Money));

            // Without previous results the previous-ratio mode falls back to an equal spread.
            var noPrevious = CreateBudget(900m, DistributionMode.PreviousRatio, 0m, 0m, 0m);
            BEBudgetReport.DistributionMoney(noPrevious);
            Assert.Equal(new[] { 300m, 300m, 300m }, noPrevious.MonthlyItem.Select(item => item.Money));
        }

        [Fact]
        public void AddMonthlyItemValuesAndCalculateReportList_NetOppositeSides()
        {
            var parent = CreateBudget(0m, DistributionMode.Equal);
            // All parent months hold 100 on the debit side.
            parent.MonthlyItem.ForEach(item => item.Money = 100m);
            var child = new List<BEBudgetMonthlyItem> { new BEBudgetMonthlyItem { Month = 2, Money = 30m } };

            // The child is on the opposite side, so its 30 in month 2 is subtracted: 100 - 30 =
            // 70.
            BEBudgetReport.AddMonthlyItemValues(parent.MonthlyItem, child, DrCrMode.Dr, DrCrMode.Cr);
            // CalculateReportList recomputes the total from the months: 100 + 70 + 100 = 270.
            BEBudgetReport.CalculateReportList(new List<BEBudgetReport> { parent });

            Assert.Equal(70m, parent.MonthlyItem[1].Money);
            Assert.Equal(270m, parent.Total.Money);
        }

        [Fact]
        public void BudgetComparison_AssemblesColumnsAndCalculatesDiffAndRatio()
        {
            var items = new List<BEBudgetReportItem>
            {
                new BEBudgetReportItem { ColumnNumber = 1, BudgetMoney = 1000m, ResultsMoney = 500m },
                new BEBudgetReportItem { ColumnNumber = 2, BudgetMoney = 2000m, ResultsMoney = 500m },
                new BEBudgetReportItem { ColumnNumber = 3, BudgetMoney = 0m, ResultsMoney = 900m },
            };
            // AssembleCore sums columns 1 and 2, leaving column 3 out: budget 1000 + 2000 = 3000,
            // and results 500 + 500 = 1000.
            var report = new BEBudgetComparisonReport { ItemList = items, Total = BEBudgetComparisonReport.AssembleCore(items, 1, 2) };

            // Diff is results minus budget, 1000 - 3000 = -2000. Ratio is results over budget as a
            // percentage to one decimal, 1000 / 3000 = 33.3.
            BEBudgetComparisonReport.CalcDiffAndRatio(new List<BEBudgetComparisonReport> { report });

            Assert.Equal(3000m, report.Total.BudgetMoney);
            Assert.Equal(-2000m, report.Total.DiffMoney);
            Assert.Equal(33.3m, report.Total.Ratio);
            // 500 of 1000 gives 50. Column 3 has a zero budget, so its ratio is 0 rather than the
            // result of dividing by zero.
            Assert.Equal(50m, items[0].Ratio);
            Assert.Equal(0m, items[2].Ratio);
        }

        [Fact]
        public void DateClassAndRestriction_OrderAndStates()
        {
            var date = new IntDate(2024, 3, 31);
            // On the same date, opening entries sort before normal ones. Year-end closing on the
            // last day sorts before the next day's opening entries.
            Assert.True(BEJournalTool.GetDateClass(date, JournalClass.Kisyu) < BEJournalTool.GetDateClass(date, JournalClass.Normal));
            Assert.True(BEJournalTool.GetDateClass(date, JournalClass.ClosingOfSettlement) < BEJournalTool.GetDateClass(new IntDate(2024, 4, 1), JournalClass.Kisyu));

            var user = new BEAreaUser();
            // No restriction dates gives None, an end date alone gives Forbid, and adding a start
            // date gives Allow.
            Assert.Equal(JournalRestrictionState.None, user.GetJournalRestrictionState());
            user.JournalRestrictionEndDate = date;
            Assert.Equal(JournalRestrictionState.Forbid, user.GetJournalRestrictionState());
            user.JournalRestrictionStartDate = new IntDate(2024, 1, 1);
            Assert.Equal(JournalRestrictionState.Allow, user.GetJournalRestrictionState());
        }
        private static List<BETrialBalanceMonthlyItem> Items(params decimal[] money)
        {
            // ColumnNumber is 1-based, so it is index + 1.
            return money.Select((value, index) => new BETrialBalanceMonthlyItem { ColumnNumber = index + 1, Money = value }).ToList();
        }

        [Fact]
        public void MonthlyRatios_DivideByTheDivisorRowOrTotalRow()
        {
            var sales = new BETrialBalanceMonthly { LayoutId = 1, ItemList = Items(200m, 0m), Total = new BETrialBalanceMonthlyItem { Money = 200m } };
            // The cost row names row 1 (sales) as its divisor, so its ratios are taken against
            // sales column by column.
            var cost = new BETrialBalanceMonthly { LayoutId = 2, ComponentRatioDivId = 1, ItemList = Items(50m, 10m), Total = new BETrialBalanceMonthlyItem { Money = 60m } };
            var result = new BITrialBalanceMonthlyResult { PLList = new List<BETrialBalanceMonthly> { sales, cost } };

            BETrialBalanceMonthlyExtension.CalculateRatio(result, CalcType.Occur);

            // 50 / 200 = 25%. A divisor column holding 0 gives 0, and the totals give 60 / 200 =
            // 30%.
            Assert.Equal(25m, cost.ItemList[0].Ratio);
            Assert.Equal(0m, cost.ItemList[1].Ratio);
            Assert.Equal(30m, cost.Total.Ratio);

            var hojos = new List<BEHojoZanMonthly>
            {
                new BEHojoZanMonthly { Type = DataType.Normal, ItemList = { new BEHojoZanMonthlyItem { ColumnNumber = 1, Money = 1m }, new BEHojoZanMonthlyItem { ColumnNumber = 2, Money = 5m } } },
                new BEHojoZanMonthly { Type = DataType.Total, ItemList = { new BEHojoZanMonthlyItem { ColumnNumber = 1, Money = 3m }, new BEHojoZanMonthlyItem { ColumnNumber = 2, Money = 5m } } },
            };
            // The Normal row is divided by the Total row: 1 / 3 = 33.3 after rounding to one
            // decimal.
            hojos.CalculateRatio(1, CalcType.Balance);
            Assert.Equal(33.3m, hojos[0].ItemList[0].Ratio);
            Assert.Equal(0m, hojos[0].ItemList[1].Ratio);
        }
        [Fact]
        public void AdjastFromToAndTaxRevision_SwapReversedRangesAndMapRates()
        {
            var condition = new BEAccCondition { CalcDateFrom = new IntDate(2024, 5, 1), CalcDateTo = new IntDate(2024, 4, 1), JournalNumFrom = 3, JournalNumTo = 0 };
            // The reversed date range is swapped. A JournalNumTo of 0 is left alone, so
            // JournalNumFrom keeps 3 rather than swapping with the unset end.
            condition.AdjastFromTo();
            Assert.Equal(new IntDate(2024, 4, 1), condition.CalcDateFrom);
            Assert.Equal(new IntDate(2024, 5, 1), condition.CalcDateTo);
            Assert.Equal(3, condition.JournalNumFrom);

            // Class 1 (8%) names class 2 (10%) as its revision.
            var taxClasses = new[] { new BETaxClass { Id = 1, Rate = 8m, RevisedId = 2 }, new BETaxClass { Id = 2, Rate = 10m } }.ToDictionary(t => t.Id);
            // The 10% id for class 1 follows RevisedId to 2, and class 2 maps to itself. The 8%
            // lookup for class 2 finds class 1 by following that link backwards.
            Assert.Equal(2, TaxClassTool.Get10PercentTaxClassId(taxClasses, 1));
            Assert.Equal(2, TaxClassTool.Get10PercentTaxClassId(taxClasses, 2));
            Assert.Equal(1, TaxClassTool.Get8PercentTaxClassId(taxClasses, 2));
        }
    

        [Fact]
        public void SlipRowIsSatisfiedCondition_MatchesEitherSideOnSpecifiedItems()
        {
            // The debit side is account 10 with sub-account 5; the credit side is account 20 with
            // tax class 2.
            var row = new BESlipRow { DrKmkId = 10, DrHojoId = 5, CrKmkId = 20, CrTaxClassId = 2 };

            Assert.True(row.IsSatisfiedCondition(new BEMasterCombination { KmkId = 10, HojoId = 5 }));
            Assert.True(row.IsSatisfiedCondition(new BEMasterCombination { KmkId = 20, TaxClassId = 2 }));
            // Account 20 with sub-account 5 fails, since 5 belongs to the debit side: the
            // specified items must all match on the same side.
            Assert.False(row.IsSatisfiedCondition(new BEMasterCombination { KmkId = 20, HojoId = 5 }));
        }

        [Fact]
        public void ToDisplayString_FollowsKoyomiModeAndStyle()
        {
            var date = new IntDate(2024, 4, 10);

            // Seireki prints the year, a zero-padded month and a zero-padded day separated by
            // slashes. The style flags choose which of these parts appear.
            Assert.Equal("2024/04/10", date.ToDisplayString(KoyomiMode.Seireki, IntDateDisplayStyle.Full));
            Assert.Equal("2024/04", date.ToDisplayString(KoyomiMode.Seireki, IntDateDisplayStyle.Year | IntDateDisplayStyle.Month));
            // The 和暦 mode switches to era year numbering with year and month markers instead of
            // slashes.
            Assert.Equal("令和6年4月", date.ToDisplayString(KoyomiMode.和暦, IntDateDisplayStyle.Year | IntDateDisplayStyle.Month));
            // IntDate.Empty prints as an empty string.
            Assert.Equal(string.Empty, IntDate.Empty.ToDisplayString(KoyomiMode.和暦, IntDateDisplayStyle.Full));
        }

        [Fact]
        public void BeforeMergeAxisMoney_BalanceSheetShowsBalanceOtherwiseByCalcType()
        {
            var occur = new BETrialBalanceMonthlyItem();
            // Stores 30 as the period amount and 130 as the balance. With TotalOnlyBalanceSheet, a
            // balance-sheet paper reads 130 and a P/L paper reads 30.
            occur.SetBeforeMergeAxisMoneyInfo(CalcType.TotalOnlyBalanceSheet, 30m, 130m);
            Assert.Equal(130m, occur.GetBeforeMergeAxisMoney(PaperType.BSType01));
            Assert.Equal(30m, occur.GetBeforeMergeAxisMoney(PaperType.PLType01));

            var total = new BETrialBalancePastComparisonItem();
            total.SetBeforeMergeAxisMoneyInfo(CalcType.Balance, 30m, 130m);
            // With CalcType.Balance, the balance of 130 is read even on a P/L paper.
            Assert.Equal(130m, total.GetBeforeMergeAxisMoney(PaperType.PLType01));

            var zeroOccur = new BETrialBalanceMonthlyItem();
            zeroOccur.SetBeforeMergeAxisMoneyInfo(CalcType.TotalOnlyBalanceSheet, 0m, 50m);
            var monthly = new BETrialBalanceMonthly { PaperType = PaperType.PLType01 };
            monthly.ItemList.Add(zeroOccur);
            // ExistsMoney reads the same way: the P/L paper sees 0 and finds no money, while the
            // balance-sheet paper sees the balance of 50.
            Assert.False(monthly.ExistsMoney());
            monthly.PaperType = PaperType.BSType01;
            Assert.True(monthly.ExistsMoney());
        }

        [Fact]
        public void PastCompTermCheckChain_RequiresEachTermToEndTheDayBeforeTheNextStarts()
        {
            var xComp = new BEXComp { Comp = new BEComp { StartDate = new IntDate(2024, 4, 1) } };
            var terms = new List<BEPastCompTerm>
            {
                new BEPastCompTerm { StartDate = new IntDate(2022, 4, 1), EndDate = new IntDate(2023, 3, 31) },
                new BEPastCompTerm { StartDate = new IntDate(2023, 4, 1), EndDate = new IntDate(2024, 3, 31) },
            };
            // Each term ends the day before the next one starts, and the last term ends the day
            // before the company's start date.
            Assert.True(BEPastCompTerm.CheckChain(xComp, terms));

            // Ending the first term one day early leaves a one-day gap and breaks the chain.
            terms[0].EndDate = new IntDate(2023, 3, 30);
            Assert.False(BEPastCompTerm.CheckChain(xComp, terms));
        }

        [Fact]
        public void ReserveNextScheduledDate_FollowsTypeFromTheDayAfterLastRegist()
        {
            // 毎月 31 日（2 月は月末）: 前回登録日 1/31 の次は 2/29（2024 年はうるう年）
            var monthly = new BEReserve { Type = ReserveJournalType.Monthly, Month = MonthFlags.January | MonthFlags.February, Day = (Days)31, ReserveDate = new IntDate(2024, 1, 1), LastRegistDate = new IntDate(2024, 1, 31) };
            // The search starts the day after the last registration, and January's listed day has
            // passed, so February is the next listed month.
            Assert.Equal(new IntDate(2024, 2, 29), ReserveTool.GetNextScheduledDate(monthly));

            // 毎月 最終週の金曜日、未登録なら予約日から
            monthly.Day = Days.None; monthly.WeekIndex = WeekIndexFlags.Last; monthly.DayOfWeek = DayOfWeekFlags.Friday; monthly.LastRegistDate = IntDate.Empty;
            // With Day set to None, the week index and weekday take over: the last Friday in
            // January falls on the 26th.
            Assert.Equal(new IntDate(2024, 1, 26), ReserveTool.GetNextScheduledDate(monthly));

            // 毎週 月曜日、1 回は予約日のまま
            var weekly = new BEReserve { Type = ReserveJournalType.Weekly, DayOfWeek = DayOfWeekFlags.Monday, LastRegistDate = new IntDate(2024, 4, 1) };
            // The next Monday after a Monday registration is exactly one week later.
            Assert.Equal(new IntDate(2024, 4, 8), ReserveTool.GetNextScheduledDate(weekly));
            // MovingDate returns ReserveDate itself, whatever the last registration was.
            Assert.Equal(new IntDate(2024, 5, 3), ReserveTool.GetNextScheduledDate(new BEReserve { Type = ReserveJournalType.MovingDate, ReserveDate = new IntDate(2024, 5, 3), LastRegistDate = new IntDate(2024, 4, 1) }));
        }
    }
}
