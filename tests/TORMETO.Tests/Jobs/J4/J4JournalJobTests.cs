using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.J1J2;
using Xunit;

namespace TORMETO.Tests.Jobs.J4
{
    /// <summary>
    /// 伝票入力（BCJournal）・日付残高（BCDateZan）・残高集計（BCZanCalc）を、業務コンポーネントを通して PostgreSQL のデータ領域で確かめます。
    /// </summary>
    public class J4JournalJobTests : IDisposable
    {
        private const string DataArea = "j4_job_test";

        private const string UserId = "j4user";

        private readonly Dictionary<string, int> m_KmkIds;

        public J4JournalJobTests()
        {
            JobDataArea.LogOn(DataArea, UserId);
            m_KmkIds = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.ToDictionary(kmk => kmk.Code, kmk => kmk.Id);
        }

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void InputSlip_WithTaxedLine_CreatedFoundModifiedErased_DateBalancesFollow()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            // 現金 1,100 / 売上高 1,000（課税売上 10%、外税）: 税額 100 は仮受消費税の日付残高になる
            BEInputSlip created = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 5, 10), "111", "611", 1000m, true))).Target;

            BEInputSlip found = JobDataArea.Ok(journal.Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { created.InputSlipHeader.Id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single();
            Assert.Equal(100m, found.InputSlipDataList.Single().CrTaxMoney);
            Assert.Equal("売上", found.InputSlipDataList.Single().Summary);
            Assert.Equal(1000m, MayBalance("611").CrMoney);
            Assert.Equal(100m, MayBalance("335").CrMoney);
            Assert.Equal(1100m, MayBalance("111").DrMoney);

            // 修正は取消と新しい伝票: 税額は計算し直され、日付残高は新しい金額だけになる
            found.InputSlipDataList.Single().CrMoney = 2000m;
            found.InputSlipDataList.Single().DrMoney = 2200m;
            BEInputSlip modified = JobDataArea.Ok(journal.Modify(found, false)).Target;
            Assert.NotEqual(created.InputSlipHeader.Id, modified.InputSlipHeader.Id);
            Assert.Equal(2000m, MayBalance("611").CrMoney);
            Assert.Equal(200m, MayBalance("335").CrMoney);

            JobDataArea.Ok(journal.Erase(modified));
            Assert.Equal(0m, MayBalance("611").CrMoney);
            Assert.Equal(0m, MayBalance("111").DrMoney);
            Assert.Equal(JournalState.Erase, JobDataArea.Ok(journal.Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { modified.InputSlipHeader.Id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single().InputSlipHeader.State);
        }

        [Fact]
        public void Approve_RefusedWithoutApprovalRightAndForOwnSlip_GrantedToManagerForOthersSlip()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            const string clerk = "j4clerk";
            JobDataArea.AddSystemUser(clerk);
            if (!JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition())).Target.Exists(user => user.UserId == clerk))
            {
                JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser { UserId = clerk, NameCache = clerk, ShortNameCache = clerk, ProgramLevel = 1, AlterRight = AlterRight.Kitei, ApprovalRight = ApprovalLevel.NoApproval }));
            }
            BEInputSlip managersSlip = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 6, 10), "841", "111", 500m, false))).Target;

            // 承認権のない入力者は承認できない
            JobDataArea.LogOn(DataArea, clerk);
            journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip clerksSlip = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 6, 11), "841", "111", 300m, false))).Target;
            Assert.Contains("承認権がない", journal.Approve(Approval(clerksSlip), true).ErrorMessage);

            // 責任者は他人の伝票を承認できるが、自分の入力した伝票は（会社が自己承認を認めないので）承認できない
            JobDataArea.LogOn(DataArea, UserId);
            journal = BCFactory.Instance.CreateBCJournal();
            BEJournalApprove approved = JobDataArea.Ok(journal.Approve(Approval(clerksSlip), true)).Target;
            Assert.NotEqual(default(DateTime), approved.ApprovalDateTime);
            Assert.Contains("自分入力仕訳", journal.Approve(Approval(managersSlip), true).ErrorMessage);
        }

        [Fact]
        public void ZanCalc_ForJuly_TakesEarlierJournalsAsPreviousBalance()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 6, 30), "131", "511", 3000m, false)));
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 7, 1), "131", "511", 500m, false)));
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 8, 1), "131", "511", 70m, false)));

            BEZanCalc zan = JobDataArea.Ok(BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition
            {
                CalcDateFrom = new IntDate(2026, 7, 1), CalcDateTo = new IntDate(2026, 7, 31), KmkIdList = new List<int> { m_KmkIds["131"] },
            })).Target.Single();
            Assert.Equal(3000m, zan.ZenZanMoney);
            Assert.Equal(500m, zan.DrMoney);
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
            Assert.Equal(1600m, got.JournalDataList.Sum(row => row.Money));
        }

        [Fact]
        public void LabelAndStamp_PutOnTheSlip_AndBatchErased()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip created = JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 10, 1), "131", "511", 400m, false))).Target;
            int headerId = created.InputSlipHeader.Id;

            // フセンは摘要（RemId）に、スタンプは伝票の仕訳データに付く
            JobDataArea.Ok(journal.ModifyLabel(new BEJournalLabel { Id = FindLine(headerId).RemId, JournalHeaderId = headerId, LabelId = 2 }, null));
            JobDataArea.Ok(journal.ModifyStamp(new BEJournalStamp { Id = headerId, JournalHeaderId = headerId, Stamp = 1 }, null));
            BEInputSlipData line = FindLine(headerId);
            Assert.Equal(2, line.LabelId);
            Assert.Equal(1, line.DrStamp);
            Assert.Equal(1, line.CrStamp);

            // 保守の一括削除は日付の範囲の伝票から外す
            IBCMaintenance maintenance = BCFactory.Instance.CreateBCMaintenance();
            BEMaintenanceJournalCondition october = new BEMaintenanceJournalCondition { DateFrom = new IntDate(2026, 10, 1), DateTo = new IntDate(2026, 10, 31) };
            JobDataArea.Ok(maintenance.BatchEraseLabel(october));
            JobDataArea.Ok(maintenance.BatchEraseStamp(october));
            line = FindLine(headerId);
            Assert.Equal(0, line.LabelId);
            Assert.Equal(0, line.DrStamp);
        }

        [Fact]
        public void GetInputModuleName_ListsTheModuleOfASlip()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            BEInputSlip slip = CreateSlip(new IntDate(2026, 10, 2), "131", "511", 300m, false);
            slip.InputSlipHeader.InputMode = JournalInputMode.Manual;
            slip.InputSlipHeader.InputModuleName = "j4module";
            JobDataArea.Ok(journal.Create(slip));

            Assert.Contains("j4module", JobDataArea.Ok(journal.GetInputModuleName()).Target);
        }

        [Fact]
        public void FindSlipRowConsiderUnspecifiedHojo_ReturnsTheLinesOfTheAccountWithoutHojo()
        {
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            JobDataArea.Ok(journal.Create(CreateSlip(new IntDate(2026, 10, 3), "841", "111", 1234m, false)));

            BESlipRowCondition condition = new BESlipRowCondition();
            condition.BEMasterCombinationList.Add(new BEMasterCombination { KmkId = m_KmkIds["841"] });
            List<BESlipRow> rows = JobDataArea.Ok(journal.FindSlipRowConsiderUnspecifiedHojo(condition)).Target;

            // 旅費交通費（補助なし）の行だけが、借方・貸方の科目とともに返る
            Assert.NotEmpty(rows);
            Assert.All(rows, row => Assert.True(row.DrKmkId == m_KmkIds["841"] || row.CrKmkId == m_KmkIds["841"]));
            Assert.Contains(rows, row => row.DrKmkId == m_KmkIds["841"] && row.CrKmkId == m_KmkIds["111"] && row.DrTaxClassId == 1);
        }

        private static BEInputSlipData FindLine(int headerId)
        {
            return JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { headerId }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single().InputSlipDataList.Single();
        }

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
            BEInputSlip found = JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Find(new BEInputSlipCondition { JournalHeaderIdCollection = new List<int> { slip.InputSlipHeader.Id }, JournalHeaderIdOperator = WhereQueryOperator.In })).Target.Single();
            return new BEJournalApprove { JournalHeaderId = found.InputSlipHeader.Id, ApprovalRank = ApprovalRank.Section, UpdateTime = found.InputSlipHeader.UpdateTime };
        }

        private BEDateZan MayBalance(string kmkCode)
        {
            List<BEDateZan> rows = JobDataArea.Ok(BCFactory.Instance.CreateBCDateZan().Find(new BEDateZanCondition { KmkId = m_KmkIds[kmkCode], KmkIdOperator = WhereQueryOperator.Equal })).Target.FindAll(row => row.Date.Month == 5);
            return new BEDateZan { DrMoney = rows.Sum(row => row.DrMoney), CrMoney = rows.Sum(row => row.CrMoney) };
        }
    }
}
