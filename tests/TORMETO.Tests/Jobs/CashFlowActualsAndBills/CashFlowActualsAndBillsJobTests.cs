/*
 * Posts three journals once into its own data area, then reads them back through the funds journal
 * book and the bill maturity report. The constructor logs on and, under a static lock, runs
 * PostJournals until one run has succeeded, so later tests in the class reuse the same journals.
 * Dispose and the constructor's failure path clear the call context. PostJournals adds the
 * notes-receivable account with raw SQL, creates the capital and customer sub-accounts, and posts
 * through Post. It then runs the two maintenance updates that write the fund transaction classes
 * the reports read.
 */
using System;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.CashFlowActualsAndBills
{
    /// <summary>
    /// 001 の資金繰実績明細書（キャッシュ・フロー・資金繰）と手形期日管理帳票を、BCFactory から PostgreSQL のデータ領域に対して通します。
    /// 仕訳は BCJournal で入力します: 4/1 普通預金 1,000,000 / 資本金（補助 増資、補助優先で間接法の「株式の発行による収入」）、
    /// 4/20 受取手形 500,000 / 売上高（期日 260731）、4/25 受取手形 80,000 / 売上高（期日 260831）。
    /// </summary>
    public class CashFlowActualsAndBillsJobTests : IDisposable
    {
        private const string DataArea = "j7b_jobs";

        private const string UserId = "j7buser";

        /// <summary>
        /// Static, so it serialises the one-time posting across every instance of the class that
        /// xUnit creates.
        /// </summary>
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Set only after PostJournals returns. If posting throws, the flag stays false and the
        /// next test's constructor posts again.
        /// </summary>
        private static bool s_Posted;

        public CashFlowActualsAndBillsJobTests()
        {
            try
            {
                JobDataArea.LogOn(DataArea, UserId);
                lock (s_Lock)
                {
                    if (!s_Posted)
                    {
                        PostJournals();
                        s_Posted = true;
                    }
                }
            }
            catch
            {
                // 準備に失敗したときも呼び出しの文脈を残さない（後のテストに持ち越さない）
                CallContextAccessor.ClearBPContext();
                throw;
            }
        }

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void FundsJournalBook_ListsTheLinesOfTheCashFlowAndFinancingItem()
        {
            IBCFundsJournalBook book = BCFactory.Instance.CreateBCFundsJournalBook();
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), CFCalcType = CFCalcType.IndirectMethod, CashFlowItem = 5, FinancingItem = 4 };
            // Amounts are read tax-inclusive.
            condition.OtherCondition.IsInTax = true;

            // キャッシュ・フロー: 補助優先の資本金（補助 増資）の貸方の行だけが「株式の発行による収入」(5) に入る
            var ids = JobDataArea.Ok(book.FindIdList_CashFlow(condition)).Target;
            // The id list from FindIdList_CashFlow goes back in with item 5 and the indirect
            // method. The single detail line is entirely a fund transaction: 1,000,000 fund, 0
            // profit and loss, 1,000,000 total.
            BIFundsJournalBookJournalResult cashFlow = JobDataArea.Ok(book.ReadOutput_CashFlow(ids, 5, CFCalcType.IndirectMethod, true));
            BEFundsJournalBookDetail capital = Assert.Single(cashFlow.DetailList);
            Assert.Equal(new object[] { DrCrMode.BorrowingTransaction, KmkId("511"), 1000000m, 0m, 1000000m },
                new object[] { capital.DrCrMode, capital.SlipData.CrKmkId, capital.FundTransactionValue, capital.PLTransactionValue, capital.Total });
            // There is one header, dated with the 4/1 posting.
            Assert.Equal(new IntDate(2026, 4, 1), Assert.Single(cashFlow.HeaderList).Date);

            // 資金繰: 資本金の貸方の資金繰項目「増資による収入」(4)。増資の属性（在高増）なので貸方は入金（正）
            BIFundsJournalBookJournalResult financing = JobDataArea.Ok(book.ReadOutput_Financing(JobDataArea.Ok(book.FindIdList_Financing(condition)).Target, 4, true));
            Assert.Equal(1000000m, Assert.Single(financing.DetailList).Total);
        }

        [Fact]
        public void FundsJournalBook_NeighborAndCandidates_AreTheItemsThatHaveJournals()
        {
            IBCFundsJournalBook book = BCFactory.Instance.CreateBCFundsJournalBook();
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), CFCalcType = CFCalcType.IndirectMethod, CashFlowItem = 4 };

            // コード順で「仕入債務の増減額」(103) の次に仕訳のある項目は「株式の発行による収入」(301)、その前には仕訳のある項目がない
            Assert.Equal(5, JobDataArea.Ok(book.FindNeighbor_CashFlow(condition, true)).BusinessValue);
            // Searching backwards (false) from item 5 finds no item with journals, and the result
            // is reported as 0.
            condition.CashFlowItem = 5;
            Assert.Equal(0, JobDataArea.Ok(book.FindNeighbor_CashFlow(condition, false)).BusinessValue);

            // 一括出力の候補: 仕訳のある項目だけ（キャッシュ・フローは補助の項目、資金繰は科目の項目）
            var cashFlow = JobDataArea.Ok(book.FindOutputCandidate_CashFlow(condition, new CashFlowItemOutputCondition { CashFlowItemIdList = { 3, 5 } }, new BuOutputCondition { SelectType = SelectType.UnSelected })).Target;
            // Items 3 and 5 are requested with departments left unselected; only 5 has journals.
            Assert.Equal(5, Assert.Single(cashFlow).CashFlowItem);
            var financing = JobDataArea.Ok(book.FindOutputCandidate_Financing(condition, new FinancingItemOutputCondition { FinancingItemIdList = { 3, 4 } })).Target;
            // Of financing items 3 and 4, only 4 has journals.
            Assert.Equal(4, Assert.Single(financing).FinancingItem);
        }

        [Fact]
        public void BillMaturityReport_ListsTheNotesDueInThePeriod()
        {
            // July 2026 in Western calendar mode, so only the bill due 260731 falls in range and
            // the one due 260831 does not.
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(2026, 7, 1), CalcDateTo = new IntDate(2026, 7, 31), KoyomiModeSetting = KoyomiMode.Seireki };

            // Both the receivable and the payable sheets are requested. No payable note was
            // posted, so NotesPayable is empty.
            BIBillMaturityReportResult result = JobDataArea.Ok(BCFactory.Instance.CreateBCBillMaturityReport().CalculateOutput(condition, OutputSheetTypeFlags.受取手形 | OutputSheetTypeFlags.支払手形));

            // 期日（摘要の番号 1、西暦 YYMMDD）が 7 月の手形だけ。振出人は相手の補助、金額と手形番号は仕訳の行から
            BEBillMaturityReport note = Assert.Single(result.NotesReceivable);
            Assert.Equal(new object[] { new IntDate(2026, 7, 31), "A-001", new IntDate(2026, 4, 20), 500000m, "得意先", "手形の受取" },
                new object[] { note.BillMaturity, note.BillNumber, note.Date, note.Money, note.Payer, note.Summary });
            Assert.Empty(result.NotesPayable);
        }

        private static void PostJournals()
        {
            // 受取手形の科目（勘定科目属性 11120010）を初期データに足す
            BPContext context = CallContextAccessor.GetBPContext();
            // A session is opened for the raw inserts and closed in finally even if an insert
            // fails.
            context.OpenSession();
            try
            {
                // The new id of each row is MAX + 1 over its table, computed inside the insert.
                Execute(context, "INSERT INTO \"KmkAttribute\" (\"Id\", \"Pattern\", \"LinkNumber\", \"Name\", \"FormalName\", \"DrTaxClassId\", \"CrTaxClassId\", \"UpdateTime\") "
                    + "SELECT MAX(\"Id\") + 1, 1, 11120010, '受取手形', '受取手形', 1, 1, now() FROM \"KmkAttribute\"");
                // Account 141 links to the attribute just inserted through KmkAttributeLinkNumber;
                // later steps find it by code through KmkId.
                Execute(context, "INSERT INTO \"Kmk\" (\"Id\", \"Code\", \"ExtendedCode\", \"Name\", \"FormalName\", \"Kana\", \"IncomeType\", \"DrCrMode\", \"KmkAttributeLinkNumber\", \"Pattern\", "
                    + "\"DrTaxClassId\", \"CrTaxClassId\", \"UseMode\", \"Deletable\", \"DisplayMode\", \"UpdateTime\") SELECT MAX(\"Id\") + 1, '141', '141', '受取手形', '受取手形', 'ｳｹﾄﾘﾃｶﾞﾀ', 0, 1, 11120010, 1, 1, 1, true, true, true, now() FROM \"Kmk\"");
            }
            finally
            {
                context.CloseSession();
            }
            // CrCfIndirectId 5 on the capital sub-account is what the funds journal book reads to
            // place the capital credit under cash-flow item 5.
            int capitalHojoId = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("511"), Code = "001", ExtendedCode = "001", Name = "増資", DrTaxClassId = 1, CrTaxClassId = 1, CrCfIndirectId = 5 }, false)).Target.Id;
            int customerHojoId = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = KmkId("611"), Code = "001", ExtendedCode = "001", Name = "得意先", DrTaxClassId = 1, CrTaxClassId = 1 }, false)).Target.Id;
            // The debit has no sub-account and no maturity is given, so this slip carries neither
            // bill number.
            Post(new IntDate(2026, 4, 1), "131", 0, "511", capitalHojoId, 1000000m, "資本金の払込み", null);
            Post(new IntDate(2026, 4, 20), "141", 0, "611", customerHojoId, 500000m, "手形の受取", "260731");
            Post(new IntDate(2026, 4, 25), "141", 0, "611", customerHojoId, 80000m, "手形の受取（8 月期日）", "260831");
            // 資金取引の区分は保守の「キャッシュ・フロー仕訳の更新」「資金繰仕訳の更新」が仕訳に書く
            IBCMaintenance maintenance = BCFactory.Instance.CreateBCMaintenance();
            // Both updates run after all three postings, so they cover every journal in the area.
            JobDataArea.Ok(maintenance.UpdateCashFlowJournal());
            JobDataArea.Ok(maintenance.UpdateFinancingJournal());
        }

        /// <summary>
        /// Posts one balanced single-line slip: the same money on both sides, department 1 and tax
        /// class 1 on each, with accounts looked up by code.
        /// </summary>
        private static void Post(IntDate date, string drCode, int drHojoId, string crCode, int crHojoId, decimal money, string summary, string billMaturity)
        {
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = date;
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            // Number1 carries the maturity as YYMMDD. Number2 carries the bill number A-001 and is
            // set only when a maturity is given.
            slip.InputSlipDataList.Add(new BEInputSlipData
            {
                DrKmkId = KmkId(drCode), DrHojoId = drHojoId, DrBuId = 1, DrTaxClassId = 1, DrMoney = money, CrKmkId = KmkId(crCode), CrHojoId = crHojoId, CrBuId = 1, CrTaxClassId = 1, CrMoney = money,
                Summary = summary, Number1 = billMaturity, Number2 = billMaturity == null ? null : "A-001",
            });
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(slip));
        }

        /// <summary>
        /// Reads every account and picks the one with this code; Single throws if no account, or
        /// more than one, has it.
        /// </summary>
        private static int KmkId(string code)
        {
            return JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.Single(kmk => kmk.Code == code).Id;
        }

        private static void Execute(BPContext context, string sql)
        {
            using (var command = context.CreateCommand(sql))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
