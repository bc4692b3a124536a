using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using Xunit;

namespace TORMETO.Tests.Jobs.J1J2
{
    /// <summary>
    /// issue 19 のフレームワークの不具合 (呼び出しのキャッシュ、失敗した文のあとのトランザクション、期末更新のバックアップと
    /// データ領域の情報、排他処理) を、呼び出し元と同じように業務コンポーネントを続けて呼んで PostgreSQL で確かめます。
    /// </summary>
    public class J1J2FrameworkTests : IDisposable
    {
        private const string DataArea = "h19_fw_test";

        private const string UserId = "h19fwuser";

        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void AfterAJournal_AutoFind_ReadsItsOwnMasterLocks()
        {
            JobDataArea.LogOn(DataArea, UserId);
            Dictionary<string, int> kmkIds = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.ToDictionary(kmk => kmk.Code, kmk => kmk.Id);
            BEAuto auto = new BEAuto { Code = "19", Name = "現金売上", Kana = "ｹﾞﾝｷﾝ" };
            auto.AutoEntryList.Add(new BEAutoEntry { LineNumber = 1, DrKmkId = kmkIds["111"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 500m, CrKmkId = kmkIds["611"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 500m });
            JobDataArea.Ok(BCFactory.Instance.CreateBCAuto().Create(auto));
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = new IntDate(2026, 6, 1);
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            slip.InputSlipDataList.Add(new BEInputSlipData { DrKmkId = kmkIds["111"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 500m, CrKmkId = kmkIds["611"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 500m });
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(slip));

            // 仕訳の呼び出しが置いたマスターロックのキャッシュは、次の呼び出しには残らない
            Assert.Single(JobDataArea.Ok(BCFactory.Instance.CreateBCAuto().Find(new BEAutoCondition())).Target);
        }

        [Fact]
        public void DuplicateAccountNumber_InCallersTransaction_LeavesTheTransactionUsable()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            context.OpenSession();
            context.BeginTransaction();
            try
            {
                IBCBank bc = BCFactory.Instance.CreateBCBank();
                JobDataArea.Ok(bc.CreateBankInformation(new BEBankInformation { Bank = new BEBank { Code = "0019", Name = "東西銀行", Kana = "ﾄｳｻﾞｲ" }, BankBranch = new BEBankBranch { Code = "190", Name = "本店", Kana = "ﾎﾝﾃﾝ" } }));
                JobDataArea.Ok(bc.CreateAccount(new BEBankAccount { Code = "1", Name = "普通預金", AccountKind = (AccountKind)1, AccountNumber = 1900001 }, "0019", "本店", "190"));

                Assert.Equal(BusinessStatus.Error, bc.CreateAccount(new BEBankAccount { Code = "2", Name = "普通預金", AccountKind = (AccountKind)1, AccountNumber = 1900001 }, "0019", "本店", "190").Status);
                Assert.Single(JobDataArea.Ok(bc.FindAccount(new BEBankAccountCondition())).Target);
            }
            finally
            {
                context.RollbackTransaction();
                context.CloseSession();
            }
        }

        [Fact]
        public void YearEndBackup_OfProgramLevels_CarriesThisAreasRowsToTheNextArea()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            const string Table = "Common_App_ProgramLevel";
            string next = DataArea + "_next";
            context.OpenMasterSession();
            try
            {
                BCCommonProgramLevel levels = new BCCommonProgramLevel();
                levels.Modify(new BECommonProgramLevel { DataArea = DataArea, ProgramId = "H19Program", Level = 2 });
                BCBackup backup = new BCBackup();
                string key = backup.BeginBackup(new BEBackupCondition { DatabaseName = DataArea }).Key;
                BIBackupResult exported = JobDataArea.Ok(backup.ExportTable(key, Table));
                byte[] data = backup.GetTableBlock(key, Table, 0, exported.DataSize).DataBlock;
                backup.EndBackup(key);

                BCRecovery recovery = new BCRecovery();
                string recoveryKey = recovery.BeginRecovery(new BEBackupCondition { DatabaseName = next }).Key;
                recovery.AppendTableBlock(recoveryKey, Table, data);
                JobDataArea.Ok(recovery.ImportTable(recoveryKey, Table, exported.DataHash));
                recovery.EndRecovery(recoveryKey);

                Assert.Equal(2, levels.Find(new BECommonProgramLevelCondition { DataArea = next }).Target.Single(level => level.ProgramId == "H19Program").Level);
                Assert.Single(levels.Find(new BECommonProgramLevelCondition { DataArea = DataArea, ProgramId = "H19Program" }).Target);
            }
            finally
            {
                context.CloseSession();
            }
        }

        [Fact]
        public void CompanySetUp_FillsTheCommonDataAreaRow()
        {
            JobDataArea.LogOn(DataArea, UserId);

            BECommonDataArea row = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(DataArea, DataAreaStatus.All, false);

            Assert.Equal(DataArea, row.CompanyName);
            Assert.Equal(20260401, row.CompanyTermStart);
            Assert.Equal(20270331, row.CompanyTermEnd);
        }

        [Fact]
        public void ExclusiveProcess_StartedByAnotherUser_IsRefused()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            string programId = "H19Process" + Guid.NewGuid().ToString("N");
            IBCAccExclusiveProcess process = BCFactory.Instance.CreateBCAccExclusiveProcess();
            BIExclusiveProcessResult first = JobDataArea.Ok(process.StartWithoutOpLog(programId));
            try
            {
                context.LogOnUserId = "h19fwother";
                Assert.Equal(BusinessStatus.Error, process.StartWithoutOpLog(programId).Status);
            }
            finally
            {
                context.LogOnUserId = UserId;
                process.EndWithoutOpLog(first.Id);
            }
        }
    }
}
