/*
 * Runs the journal business components against a live data area: slips are created, found,
 * modified, erased, approved, labelled and stamped, and the tests read back date balances, balance
 * calculations and template records to confirm each change. The constructor logs on as the manager
 * user and maps every Kmk code to its id, and CreateSlip, MayBalance and the assertions use that
 * map. xUnit builds a new instance per test, so this log-on runs before each test and Dispose
 * clears the call context after it. CreateSlip builds the slips, and FindLine and Approval re-read
 * slips by header id before a test inspects or approves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.Journals
{
    /// <summary>
    /// 伝票入力（BCJournal）・日付残高（BCDateZan）・残高集計（BCZanCalc）を、業務コンポーネントを通して PostgreSQL のデータ領域で確かめます。
    /// </summary>
    public class JournalJobTests : IDisposable
    {
        private const string DataArea = "j4_job_test";

        private const string UserId = "j4user";

        /// <summary>
        /// Maps each Kmk code in the area to its id. An unknown code makes the indexer throw
        /// KeyNotFoundException, and ToDictionary throws if two Kmk share a code.
        /// </summary>
        private readonly Dictionary<string, int> m_KmkIds;

        public JournalJobTests()
        {
            JobDataArea.LogOn(DataArea, UserId);
            // The log-on above comes first, so this Kmk list is read from this data area as this
            // user.
            m_KmkIds = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.ToDictionary(kmk => kmk.Code, kmk => kmk.Id);
        }

        public void Dispose()
        {
            // Clears the context that LogOn set, so this test's log-on does not carry into the
            // next test.
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void InputSlip_WithTaxedLine_CreatedFoundModifiedErased_DateBalancesFollow()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            // 現金 1,100 / 売上高 1,000（課税売上 10%、外税）: 税額 100 は仮受消費税の日付残高になる
            BEInputSlip created = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 5, 10), "111", "611", 1000m, true))).Target;

            // Re-reads the slip by header id. The In operator with a one-element id list selects
            // that header, and Single expects exactly one match.
            BEInputSlip found = JobDataArea.Ok(journal.Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { created.InputSlipHeader.Id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single();
            // CrTaxMoney 100 is the out-of-tax amount on the 1,000 credit under tax class 2.
            // CreateSlip set the debit to 1,000 × 1.1 = 1,100.
            Assert.Equal(100m, found.InputSlipDataList.Single().CrTaxMoney);
            Assert.Equal("売上", found.InputSlipDataList.Single().Summary);
            // MayBalance sums only month-5 rows, and no other test in this class posts in month 5,
            // so these figures come from this slip alone: 1,000 on 611, 100 on 335 and 1,100 on
            // 111.
            Assert.Equal(1000m, MayBalance("611").CrMoney);
            Assert.Equal(100m, MayBalance("335").CrMoney);
            Assert.Equal(1100m, MayBalance("111").DrMoney);

            // 修正は取消と新しい伝票: 税額は計算し直され、日付残高は新しい金額だけになる
            found.InputSlipDataList.Single().CrMoney = 2000m;
            // Both sides change together so the line still balances: a 2,200 debit against the
            // 2,000 credit plus 200 of recalculated tax.
            found.InputSlipDataList.Single().DrMoney = 2200m;
            BEInputSlip modified = JobDataArea.Ok(journal.Modify(found, false)).Target;
            // Modify returns a different header id, so the later steps must use modified, not
            // found or created.
            Assert.NotEqual(created.InputSlipHeader.Id, modified.InputSlipHeader.Id);
            Assert.Equal(2000m, MayBalance("611").CrMoney);
            // 200 is recomputed from the new 2,000 credit. The old 100 no longer counts, so the
            // month-5 balance is 200 and not 300.
            Assert.Equal(200m, MayBalance("335").CrMoney);

            // Erase takes the slip that Modify returned. After the erase, both sides of the
            // month-5 balance fall back to zero.
            JobDataArea.Ok(journal.Erase(modified));
            Assert.Equal(0m, MayBalance("611").CrMoney);
            Assert.Equal(0m, MayBalance("111").DrMoney);
            // A header-id Find still returns the erased slip, with the Erase state, so erasing
            // marks the header rather than removing it.
            Assert.Equal(JournalState.Erase, JobDataArea.Ok(journal.Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { modified.InputSlipHeader.Id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single().InputSlipHeader.State);
        }

        [Fact]
        public void ZanCalc_ForADepartmentThatDoesNotExist_IsRefused()
        {
            // The raw result is kept so its Status and ErrorMessage can be checked. BuId 999999 is
            // used as a Bu id that the area does not have.
            BusinessEntityResult<List<BEZanCalc>> result = BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition
            {
                CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), KmkIdList = new List<int> { m_KmkIds["111"] }, BuCondition = new BuCondition { BuId = 999999 },
            });

            Assert.Equal(BusinessStatus.Error, result.Status);
            Assert.Contains("指定した [部門] は存在しません。", result.ErrorMessage);
        }

        [Fact]
        public void Approve_RefusedWithoutApprovalRightAndForOwnSlip_GrantedToManagerForOthersSlip()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            const string clerk = "j4clerk";
            // The clerk is added as a system user and, only if the clerk is not already an area
            // user, as an area user with NoApproval. The Exists check stops a second run from
            // creating the area user twice.
            JobDataArea.AddSystemUser(clerk);
            if (!JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition())).Target.Exists(user => user.UserId == clerk))
            {
                JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser { UserId = clerk, NameCache = clerk, ShortNameCache = clerk, ProgramLevel = 1, AlterRight = AlterRight.Kitei, ApprovalRight = ApprovalLevel.NoApproval }));
            }
            // This slip is created while logged on as UserId, so at the end it is the manager's
            // own slip for the self-approval check.
            BEInputSlip managersSlip = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 6, 10), "841", "111", 500m, false))).Target;

            // 承認権のない入力者は承認できない
            JobDataArea.LogOn(DataArea, clerk);
            // A new component is created after the clerk logs on, so the slip on the next line is
            // entered by the clerk.
            journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip clerksSlip = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 6, 11), "841", "111", 300m, false))).Target;
            // Approve is not unwrapped here, because only its error message is checked.
            Assert.Contains("承認権がない", journal.Approve(Approval(clerksSlip), true).ErrorMessage);

            // 責任者は他人の伝票を承認できるが、自分の入力した伝票は（会社が自己承認を認めないので）承認できない
            JobDataArea.LogOn(DataArea, UserId);
            journal = BCFactory.Instance.CreateBCJournal();
            // The manager approves the clerk's slip. A non-default ApprovalDateTime shows that the
            // approval was stamped.
            BEJournalApprove approved = JobDataArea.Ok(journal.Approve(Approval(clerksSlip), true)).Target;
            Assert.NotEqual(default(DateTime), approved.ApprovalDateTime);
            // The manager's approval of managersSlip fails, because the manager entered that slip
            // while logged on as UserId.
            Assert.Contains("自分入力仕訳", journal.Approve(Approval(managersSlip), true).ErrorMessage);
        }

        [Fact]
        public void ZanCalc_ForJuly_TakesEarlierJournalsAsPreviousBalance()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            // Three slips on 131 straddle the July range: the one before the range should feed
            // ZenZanMoney, the one inside it DrMoney, and the one after it nothing.
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 6, 30), "131", "511", 3000m, false)));
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 7, 1), "131", "511", 500m, false)));
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 8, 1), "131", "511", 70m, false)));

            BEZanCalc zan = JobDataArea.Ok(BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition
            {
                CalcDateFrom = new IntDate(2026, 7, 1), CalcDateTo = new IntDate(2026, 7, 31), KmkIdList = new List<int> { m_KmkIds["131"] },
            })).Target.Single();
            // The 3,000 is from the June slip alone. The August 70 lies outside the range and must
            // appear in none of the three figures.
            Assert.Equal(3000m, zan.ZenZanMoney);
            Assert.Equal(500m, zan.DrMoney);
            // CrMoney is 0 because every slip here has 131 on the debit side.
            Assert.Equal(0m, zan.CrMoney);
        }

        [Fact]
        public void Get_InDefaultArea_ReturnsJournalWithItsLines()
        {
            // 初期データの会社（部門管理方法 0：管理しない）では科目のマスタロックだけを読む
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip created = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 9, 1), "131", "511", 800m, false))).Target;

            BEJournal got = JobDataArea.Ok(journal.Get(created.InputSlipHeader.Id, false, null)).Target;
            Assert.Equal(created.InputSlipHeader.Id, got.JournalHeader.Id);
            // The single 800 input line is expected to total 1,600 across JournalDataList, which
            // is 800 for each side.
            Assert.Equal(1600m, got.JournalDataList.Sum(row => row.Money));
        }

        [Fact]
        public void Find_ByAccountLeavesOutErasedSlips_AndDatesSelectThoseDatesOnly()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            // Three 152/611 slips fall on consecutive days. The middle one is erased so the Kmk
            // search can be checked for leaving it out.
            int first = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 10, 5), "152", "611", 100m, false))).Target.InputSlipHeader.Id;
            BEInputSlip erased = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 10, 6), "152", "611", 200m, false))).Target;
            int third = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 10, 7), "152", "611", 300m, false))).Target.InputSlipHeader.Id;
            JobDataArea.Ok(journal.Erase(erased));

            // The KmkId search is not limited to this test's slips, so the test checks membership
            // only and not the whole list.
            List<int> byAccount = JobDataArea.Ok(journal.Find(new BEInputSlipCondition { KmkId = m_KmkIds["152"] })).Target.ConvertAll(slip => slip.InputSlipHeader.Id);
            Assert.Contains(first, byAccount);
            Assert.DoesNotContain(erased.InputSlipHeader.Id, byAccount);
            // 日付の一覧は範囲ではなく、その日付の伝票
            BEInputSlipCondition byDates = new BEInputSlipCondition { DateCollection = new List<IntDate> { new IntDate(2026, 10, 5), new IntDate(2026, 10, 7) } };
            // Assert.Equal compares the sequence in order, so the result must hold exactly the
            // day-5 and day-7 slips in that order. The day-6 slip lies between them but is not in
            // the date list.
            Assert.Equal(new[] { first, third }, JobDataArea.Ok(journal.Find(byDates)).Target.Select(slip => slip.InputSlipHeader.Id));
        }

        [Fact]
        public void AutoAndPayTemplates_AfterAJournalWasPosted_AreFoundErasedAndModified()
        {
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(CreateSlip(new IntDate(2026, 11, 2), "131", "511", 100m, false)));
            IBCAuto auto = BCFactory.Instance.CreateBCAuto();
            BEAuto template = new BEAuto { Code = "01", Name = "交通費", Kana = "ｺｳﾂｳﾋ" };
            // The template has one balanced line: a 1,000 debit on 841 against a 1,000 credit on
            // 111, both with Bu 1 and tax class 1.
            template.AutoEntryList.Add(new BEAutoEntry { LineNumber = 1, DrKmkId = m_KmkIds["841"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 1000m, CrKmkId = m_KmkIds["111"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 1000m, Summary = "交通費" });
            // The id returned by Create is used to pick the record out of the Find, Get and Erase
            // results that follow.
            int id = JobDataArea.Ok(auto.Create(template)).Target.Id;

            Assert.Equal("交通費", JobDataArea.Ok(auto.Find(new BEAutoCondition())).Target.Single(found => found.Id == id).Name);
            // Erase receives the entity that Get read back, not the local template object.
            JobDataArea.Ok(auto.Erase(JobDataArea.Ok(auto.Get(id, true)).Target));
            Assert.DoesNotContain(JobDataArea.Ok(auto.Find(new BEAutoCondition())).Target, found => found.Id == id);
            // 給与仕訳の設定も修正できる
            IBCJournalPay pay = BCFactory.Instance.CreateBCJournalPay();
            // The result of this Get is thrown away; the call only has to succeed before Modify.
            JobDataArea.Ok(pay.Get(true));
            // Modify takes the whole list of pay lines. Here the list holds one line that debits
            // 821 and credits 111.
            JobDataArea.Ok(pay.Modify(new List<BEJournalPay> { new BEJournalPay { LineNumber = 1, DrKmkId = m_KmkIds["821"], DrTaxClassId = 1, CrKmkId = m_KmkIds["111"], CrTaxClassId = 1 } }));
            // Get(false) must return a single line whose debit Kmk is the 821 just written.
            Assert.Equal(m_KmkIds["821"], JobDataArea.Ok(pay.Get(false)).Target.Single().DrKmkId);
        }

        [Fact]
        public void Reserve_MonthlyOnThe25th_IsAnnouncedWhenDue_AfterAJournalWasPosted()
        {
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(CreateSlip(new IntDate(2026, 11, 3), "131", "511", 100m, false)));
            IBCReserve reserve = BCFactory.Instance.CreateBCReserve();
            // The reserve is monthly, with 12 runs out of 12 left, a day of 25 and a first
            // ReserveDate in April.
            BEReserve monthly = new BEReserve
            {
                Code = "01", Name = "家賃", Kana = "ﾔﾁﾝ", Type = ReserveJournalType.Monthly, Month = (MonthFlags)0xFFF, JournalClass = JournalClass.SlipIncomeExpenses,
                Day = (Days)25, ReserveDate = new IntDate(2026, 4, 25), TotalCount = 12, RemainCount = 12,
            };
            // The single entry debits 841 and credits 131 for 50,000.
            monthly.ReserveEntryList.Add(new BEReserveEntry { LineNumber = 1, DrKmkId = m_KmkIds["841"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 50000m, CrKmkId = m_KmkIds["131"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 50000m, Summary = "家賃" });
            int id = JobDataArea.Ok(reserve.Create(monthly)).Target.Id;

            // 最初の予定日（4/25）は過ぎているので、通知の一覧に出る
            Assert.Contains(JobDataArea.Ok(reserve.GetReserveAnnounceList()).Target, due => due.Id == id);
            // Erase receives the entity read back by Get, and the Find that follows must no longer
            // list that id.
            JobDataArea.Ok(reserve.Erase(JobDataArea.Ok(reserve.Get(id, false)).Target));
            Assert.DoesNotContain(JobDataArea.Ok(reserve.Find(new BEReserveCondition())).Target, found => found.Id == id);
        }

        [Fact]
        public void AutoAndReserve_Modified_AreFoundWithTheNewValues()
        {
            IBCAuto auto = BCFactory.Instance.CreateBCAuto();
            BEAuto template = new BEAuto { Code = "02", Name = "通信費", Kana = "ﾂｳｼﾝﾋ" };
            template.AutoEntryList.Add(new BEAutoEntry { LineNumber = 1, DrKmkId = m_KmkIds["841"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 1000m, CrKmkId = m_KmkIds["111"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 1000m, Summary = "通信費" });
            int autoId = JobDataArea.Ok(auto.Create(template)).Target.Id;
            // The template is read back with Get before it is changed, so Modify works on the
            // stored entity and not on the object given to Create.
            BEAuto autoRead = JobDataArea.Ok(auto.Get(autoId, true)).Target;
            autoRead.Name = "通信費（改）";
            // The entry change is checked through Find, so Find has to return the entry list along
            // with the header.
            autoRead.AutoEntryList.Single().DrMoney = 2000m;
            JobDataArea.Ok(auto.Modify(autoRead));
            BEAuto autoFound = JobDataArea.Ok(auto.Find(new BEAutoCondition())).Target.Single(found => found.Id == autoId);
            Assert.Equal("通信費（改）", autoFound.Name);
            Assert.Equal(2000m, autoFound.AutoEntryList.Single().DrMoney);

            IBCReserve reserve = BCFactory.Instance.CreateBCReserve();
            BEReserve monthly = new BEReserve
            {
                Code = "02", Name = "保険料", Kana = "ﾎｹﾝﾘｮｳ", Type = ReserveJournalType.Monthly, Month = (MonthFlags)0xFFF, JournalClass = JournalClass.SlipIncomeExpenses,
                Day = (Days)25, ReserveDate = new IntDate(2026, 4, 25), TotalCount = 12, RemainCount = 12,
            };
            monthly.ReserveEntryList.Add(new BEReserveEntry { LineNumber = 1, DrKmkId = m_KmkIds["841"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 3000m, CrKmkId = m_KmkIds["131"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 3000m, Summary = "保険料" });
            int reserveId = JobDataArea.Ok(reserve.Create(monthly)).Target.Id;
            // The reserve follows the same pattern as the template: read it with Get, change the
            // name and the entry amount, then confirm both through Find.
            BEReserve reserveRead = JobDataArea.Ok(reserve.Get(reserveId, true)).Target;
            reserveRead.Name = "保険料（改）";
            reserveRead.ReserveEntryList.Single().DrMoney = 4000m;
            JobDataArea.Ok(reserve.Modify(reserveRead));
            BEReserve reserveFound = JobDataArea.Ok(reserve.Find(new BEReserveCondition())).Target.Single(found => found.Id == reserveId);
            Assert.Equal("保険料（改）", reserveFound.Name);
            Assert.Equal(4000m, reserveFound.ReserveEntryList.Single().DrMoney);
        }

        [Fact]
        public void LabelAndStamp_PutOnTheSlip_AndBatchErased()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip created = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 10, 1), "131", "511", 400m, false))).Target;
            // The header id is kept because the label, the stamp and every later FindLine address
            // the slip by it.
            int headerId = created.InputSlipHeader.Id;

            // フセンは摘要（RemId）に、スタンプは伝票の仕訳データに付く
            JobDataArea.Ok(journal.ModifyLabel(new BEJournalLabel { Id = FindLine(headerId).RemId, JournalHeaderId = headerId, LabelId = 2 }, null));
            // The stamp request uses the header id both as its Id and as its JournalHeaderId.
            JobDataArea.Ok(journal.ModifyStamp(new BEJournalStamp { Id = headerId, JournalHeaderId = headerId, Stamp = 1 }, null));
            BEInputSlipData line = FindLine(headerId);
            // A single stamp call is expected to set both DrStamp and CrStamp to 1.
            Assert.Equal(2, line.LabelId);
            Assert.Equal(1, line.DrStamp);
            Assert.Equal(1, line.CrStamp);

            // 保守の一括削除は日付の範囲の伝票から外す
            IBCMaintenance maintenance = BCFactory.Instance.CreateBCMaintenance();
            // The October range covers the slip's date, so both batch erases reach it.
            BEMaintenanceJournalCondition october = new BEMaintenanceJournalCondition { DateFrom = new IntDate(2026, 10, 1), DateTo = new IntDate(2026, 10, 31) };
            JobDataArea.Ok(maintenance.BatchEraseLabel(october));
            JobDataArea.Ok(maintenance.BatchEraseStamp(october));
            // FindLine re-reads the line from the store, because the earlier line object still
            // holds the old values.
            line = FindLine(headerId);
            Assert.Equal(0, line.LabelId);
            Assert.Equal(0, line.DrStamp);
        }

        [Fact]
        public void GetInputModuleName_ListsTheModuleOfASlip()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip slip = CreateSlip(new IntDate(2026, 10, 2), "131", "511", 300m, false);
            // InputMode is changed from the Normal that CreateSlip sets to Manual, and the module
            // name is set, before the slip is created.
            slip.InputSlipHeader.InputMode = JournalInputMode.Manual;
            slip.InputSlipHeader.InputModuleName = "j4module";
            JobDataArea.Ok(journal.Create(slip));

            // Contains is used instead of Equal, because the list can also hold module names from
            // other slips in the area.
            Assert.Contains("j4module", JobDataArea.Ok(journal.GetInputModuleName()).Target);
        }

        [Fact]
        public void FindSlipRowConsiderUnspecifiedHojo_ReturnsTheLinesOfTheAccountWithoutHojo()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 10, 3), "841", "111", 1234m, false)));

            // The combination names only KmkId 841 and sets no Hojo.
            BESlipRowCondition condition = new BESlipRowCondition { IsConsiderUnspecifiedHojo = true };
            condition.BEMasterCombinationList.Add(new BEMasterCombination { KmkId = m_KmkIds["841"] });
            List<BESlipRow> rows = JobDataArea.Ok(journal.FindSlipRowConsiderUnspecifiedHojo(condition)).Target;

            // 旅費交通費（補助なし）の行だけが、借方・貸方の科目とともに返る
            Assert.NotEmpty(rows);
            // Every returned row must have 841 on one side, so a row with 841 only on the credit
            // side also passes.
            Assert.All(rows, row => Assert.True(row.DrKmkId == m_KmkIds["841"] || row.CrKmkId == m_KmkIds["841"]));
            // The 841 debit / 111 credit row with tax class 1 is the slip created above.
            Assert.Contains(rows, row => row.DrKmkId == m_KmkIds["841"] && row.CrKmkId == m_KmkIds["111"] && row.DrTaxClassId == 1);
        }

        [Fact]
        public void BatchCreateTransactionWhole_RefusedForALackingApprovalRight_LeavesTheJournalNumberToOthers()
        {
            const string clerk = "j4clerk";
            JobDataArea.AddSystemUser(clerk);
            // This uses the same guarded clerk setup as the approval test, so whichever test runs
            // first creates the area user.
            if (!JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition())).Target.Exists(user => user.UserId == clerk))
            {
                JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser { UserId = clerk, NameCache = clerk, ShortNameCache = clerk, ProgramLevel = 1, AlterRight = AlterRight.Kitei, ApprovalRight = ApprovalLevel.NoApproval }));
            }

            // 承認権のない入力者が承認済みで一括登録しようとすると断られる
            JobDataArea.LogOn(DataArea, clerk);
            // The clerk has NoApproval but asks for ApprovalRank.Section, so the whole batch is
            // refused with Error.
            Assert.Equal(BusinessStatus.Error, BCFactory.Instance.CreateBPJournalProcess().BatchCreateTransactionWhole(new List<BEInputSlip> { CreateSlip(new IntDate(2026, 12, 1), "841", "111", 100m, false) }, ApprovalRank.Section).Status);

            // 断られた後に仕訳番号のロックは残らず、ほかの利用者が一括登録できる
            JobDataArea.LogOn(DataArea, UserId);
            // Back as the manager and with ApprovalRank.None, one slip is submitted, and Single
            // expects exactly one result.
            Assert.Single(JobDataArea.Ok(BCFactory.Instance.CreateBPJournalProcess().BatchCreateTransactionWhole(new List<BEInputSlip> { CreateSlip(new IntDate(2026, 12, 2), "841", "111", 200m, false) }, ApprovalRank.None)).Target);
        }

        private static BEInputSlipData FindLine(int headerId)
        {
            // Single is applied twice: the header id must match one slip and that slip must hold
            // one line, otherwise InvalidOperationException is thrown.
            return JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { headerId }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single().InputSlipDataList.Single();
        }

        /// <summary>
        /// Builds a one-line slip with the same amount on both sides, Bu 1 and tax class 1, the
        /// fixed summary 売上, and the day-mode general input class. With taxedSales the credit moves
        /// to tax class 2 with out-of-tax calculation on 335, and the debit becomes money × 1.1.
        /// For example, 1,000 becomes a 1,100 debit, and the 100 difference is the tax.
        /// </summary>
        private BEInputSlip CreateSlip(IntDate date, string drKmkCode, string crKmkCode, decimal money, bool taxedSales)
        {
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = date;
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            BEInputSlipData data = new BEInputSlipData { DrKmkId = m_KmkIds[drKmkCode], DrBuId = 1, DrTaxClassId = 1, DrMoney = money, CrKmkId = m_KmkIds[crKmkCode], CrBuId = 1, CrTaxClassId = 1, CrMoney = money, Summary = "売上" };
            if (taxedSales)
            {
                data.DrMoney = money * 1.1m;
                data.CrTaxClassId = 2;
                data.CrTaxCalcMode = TaxCalcMode.OutTax;
                data.CrTaxKmkId = m_KmkIds["335"];
            }
            slip.InputSlipDataList.Add(data);
            return slip;
        }

        private static BEJournalApprove Approval(BEInputSlip slip)
        {
            // Re-reads the slip so the approval carries the stored UpdateTime. Only the header id
            // is taken from the slip that is passed in.
            BEInputSlip found = JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { slip.InputSlipHeader.Id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single();
            return new BEJournalApprove { JournalHeaderId = found.InputSlipHeader.Id, ApprovalRank = ApprovalRank.Section, UpdateTime = found.InputSlipHeader.UpdateTime };
        }

        private BEDateZan MayBalance(string kmkCode)
        {
            // Date.Month == 5 ignores the year and the day, so every month-5 row of the Kmk is
            // summed. With no rows, both sums are 0.
            List<BEDateZan> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCDateZan().Find(new BEDateZanCondition { KmkId = m_KmkIds[kmkCode], KmkIdOperator = WhereQueryOperator.Equal })).Target.FindAll(row => row.Date.Month == 5);
            return new BEDateZan { DrMoney = rows.Sum(row => row.DrMoney), CrMoney = rows.Sum(row => row.CrMoney) };
        }
    }
}
