/*
 * Checks framework behaviour against PostgreSQL by logging on through JobDataArea and then calling
 * business components one after another, as a caller would. Every test starts with
 * JobDataArea.LogOn, which builds the shared area the first time the run sees its name and then
 * points the call context at that area and user. Dispose clears the context, so the next test
 * starts from a fresh one. Tests that open their own session or transaction close it in finally,
 * so a failed assertion does not leave the context holding an open session. Component results go
 * through JobDataArea.Ok, which fails the test on an Error status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using Xunit;

namespace TORMETO.Tests.Jobs.DataAreaAndAccounts
{
    /// <summary>
    /// フレームワークの処理 (呼び出しのキャッシュ、失敗した文のあとのトランザクション、期末更新のバックアップと
    /// データ領域の情報、排他処理) を、呼び出し元と同じように業務コンポーネントを続けて呼んで PostgreSQL で確かめます。
    /// </summary>
    public class FrameworkCallTests : IDisposable
    {
        /// <summary>
        /// Shared by every test in the class and built only once per run, so rows committed by one
        /// test stay visible to the tests that run after it.
        /// </summary>
        private const string DataArea = "h19_fw_test";

        /// <summary>
        /// Every test runs as this user; the exclusive-process test switches to another id for a
        /// moment and then switches back.
        /// </summary>
        private const string UserId = "h19fwuser";

        public void Dispose()
        {
            // Clears the per-call context, so the area and user set by this test do not carry over
            // into the next one.
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void AfterAJournal_AutoFind_ReadsItsOwnMasterLocks()
        {
            JobDataArea.LogOn(DataArea, UserId);
            // Maps account code to Id for the area's initial accounts; the indexers below throw
            // KeyNotFoundException if code 111 or 611 is missing.
            Dictionary<string, int> kmkIds = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.ToDictionary(kmk => kmk.Code, kmk => kmk.Id);
            BEAuto auto = new BEAuto { Code = "19", Name = "現金売上", Kana = "ｹﾞﾝｷﾝ" };
            auto.AutoEntryList.Add(new BEAutoEntry { LineNumber = 1, DrKmkId = kmkIds["111"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 500m, CrKmkId = kmkIds["611"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 500m });
            // Saves an auto-entry template that uses the same two accounts and the same 500 as the
            // journal below.
            JobDataArea.Ok(BCFactory.Instance.CreateBCAuto().Create(auto));
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = new IntDate(2026, 6, 1);
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            slip.InputSlipDataList.Add(new BEInputSlipData { DrKmkId = kmkIds["111"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 500m, CrKmkId = kmkIds["611"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 500m });
            // The journal is posted in a call of its own, and the auto Find that follows is a
            // separate component call on the same context.
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(slip));

            // 仕訳の呼び出しが置いたマスターロックのキャッシュは、次の呼び出しには残らない
            Assert.Single(JobDataArea.Ok(BCFactory.Instance.CreateBCAuto().Find(new BEAutoCondition())).Target);
        }

        [Fact]
        public void DuplicateAccountNumber_InCallersTransaction_LeavesTheTransactionUsable()
        {
            // The component calls below run while this caller-owned transaction is open, and
            // finally rolls it back, so the bank and accounts never reach the shared area.
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            context.OpenSession();
            context.BeginTransaction();
            try
            {
                IBCBank bc = BCFactory.Instance.CreateBCBank();
                JobDataArea.Ok(bc.CreateBankInformation(new BEBankInformation { Bank = new BEBank { Code = "0019", Name = "東西銀行", Kana = "ﾄｳｻﾞｲ" }, BankBranch = new BEBankBranch { Code = "190", Name = "本店", Kana = "ﾎﾝﾃﾝ" } }));
                // The first account with number 1900001 must succeed, so the next call differs
                // from it only by its code.
                JobDataArea.Ok(bc.CreateAccount(new BEBankAccount { Code = "1", Name = "普通預金", AccountKind = (AccountKind)1, AccountNumber = 1900001 }, "0019", "本店", "190"));

                // A second account with another code but the same number must come back as an
                // Error status instead of throwing.
                Assert.Equal(BusinessStatus.Error, bc.CreateAccount(new BEBankAccount { Code = "2", Name = "普通預金", AccountKind = (AccountKind)1, AccountNumber = 1900001 }, "0019", "本店", "190").Status);
                // In PostgreSQL a transaction rejects further commands after a statement fails, so
                // a query that still succeeds and sees exactly one account shows that the failed
                // insert did not leave the transaction unusable.
                Assert.Single(JobDataArea.Ok(bc.FindAccount(new BEBankAccountCondition())).Target);
            }
            finally
            {
                // Rolls back before closing, so nothing written inside the try is kept.
                context.RollbackTransaction();
                context.CloseSession();
            }
        }

        [Fact]
        public void YearEndBackup_OfProgramLevels_CarriesThisAreasRowsToTheNextArea()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            // Program-level rows carry a DataArea column, so a row written for this area should
            // appear under the next area's name after a backup and recovery.
            const string Table = "Common_App_ProgramLevel";
            string next = DataArea + "_next";
            context.OpenMasterSession();
            try
            {
                BCCommonProgramLevel levels = new BCCommonProgramLevel();
                // Writes level 2 for program H19Program in this area, which the assertions below
                // look for in both areas.
                levels.Modify(new BECommonProgramLevel { DataArea = DataArea, ProgramId = "H19Program", Level = 2 });
                BCBackup backup = new BCBackup();
                // BeginBackup returns the key that links ExportTable, GetTableBlock and EndBackup;
                // the recovery calls below use their own key in the same way.
                string key = backup.BeginBackup(new BEBackupCondition { DatabaseName = DataArea }).Key;
                BIBackupResult exported = JobDataArea.Ok(backup.ExportTable(key, Table));
                // Reads the whole exported table as one block, from offset 0 with the length the
                // export reported.
                byte[] data = backup.GetTableBlock(key, Table, 0, exported.DataSize).DataBlock;
                backup.EndBackup(key);

                BCRecovery recovery = new BCRecovery();
                string recoveryKey = recovery.BeginRecovery(new BEBackupCondition { DatabaseName = next }).Key;
                recovery.AppendTableBlock(recoveryKey, Table, data);
                // Passes the hash the export reported together with the block appended just
                // before.
                JobDataArea.Ok(recovery.ImportTable(recoveryKey, Table, exported.DataHash));
                recovery.EndRecovery(recoveryKey);

                // The next area must hold the row with level 2, and the source area must still
                // hold exactly one, so the data is copied and not moved.
                Assert.Equal(2, levels.Find(new BECommonProgramLevelCondition { DataArea = next }).Target.Single(level => level.ProgramId == "H19Program").Level);
                Assert.Single(levels.Find(new BECommonProgramLevelCondition { DataArea = DataArea, ProgramId = "H19Program" }).Target);
            }
            finally
            {
                context.CloseSession();
            }
        }

        [Fact]
        public void YearEndUpdate_IntoANewArea_CarriesTheClosingBalancesForward()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            // Target area of the year-end transfer; an earlier run may have left it, so it is
            // erased completely first inside a master session.
            string next = DataArea + "_y2";
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            context.OpenMasterSession();
            try
            {
                if (areas.GetByName_Internal(next, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(next);
                }
            }
            finally
            {
                context.CloseSession();
            }
            Dictionary<string, int> kmkIds = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.ToDictionary(kmk => kmk.Code, kmk => kmk.Id);
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = new IntDate(2026, 7, 1);
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            // A balanced 700/700 journal on 1 July, inside the 2026/04/01–2027/03/31 term.
            slip.InputSlipDataList.Add(new BEInputSlipData { DrKmkId = kmkIds["111"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 700m, CrKmkId = kmkIds["611"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 700m });
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(slip));
            // Find(null) lists the area users, and Single picks this test's user so that its Id
            // can own the reserve list.
            int areaUserId = JobDataArea.Ok(BCFactory.Instance.CreateBCAreaUser().Find(null)).Target.Single(user => user.UserId == UserId).Id;
            JobDataArea.Ok(BCFactory.Instance.CreateBCReserveKmkHojo().BatchModify(ReserveKmkHojoType.General, new List<BEReserveKmkHojo> { new BEReserveKmkHojo { AreaUserId = areaUserId, Name = "予約", OrderNumber = 1, ReserveIdList = new List<int> { kmkIds["111"] } } }));
            // 補助科目の振込先 (補助の結合を指す) も翌期へ移る
            int payeeUnionId = JobDataArea.Ok(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = kmkIds["312"], Code = "001", ExtendedCode = "001", Name = "東西商事", Kana = "ﾄｳｻﾞｲ", DrTaxClassId = 1, CrTaxClassId = 1, BankTransferMode = BankTransferMode.Create }, false)).Target.HojoUnionId;
            // The payee points at the HojoUnionId returned by the create, and the same Id is
            // compared after the transfer.
            JobDataArea.Ok(BCFactory.Instance.CreateBCBankTransfer().Create(new BEBankTransfer { HojoUnionId = payeeUnionId, HojoCode = "001", Name = "東西商事", Kana = "ﾄｳｻﾞｲ" }));
            // Closing figures over the whole current term; the opening balances below are compared
            // with these and not with fixed amounts, because other tests in the class may post to
            // the same accounts.
            List<BEZanCalc> closing = JobDataArea.Ok(BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition { CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2027, 3, 31) })).Target;

            IBCAnnualUpdate annualUpdate = BCFactory.Instance.CreateBCAnnualUpdate();
            // Creates the next area, carrying balances forward tax-exclusive.
            JobDataArea.Ok(annualUpdate.Transfer(new BEAnnualUpdateCondition { DataAreaName = next, TaxAccountMode = TaxAccountMode.Exclude }));

            // 翌期の領域は税抜で繰り越し、再更新でき、期首残高は今期の期末残高 (現金は借方残、売上高は繰越利益剰余金の貸方残へ)
            Assert.True(JobDataArea.Ok(annualUpdate.IsSameCarryingOverMode(next, TaxAccountMode.Exclude)).BusinessValue);
            // ReTransfer into the area that now exists must also succeed.
            JobDataArea.Ok(annualUpdate.ReTransfer(new BEAnnualUpdateCondition { DataAreaName = next, TaxAccountMode = TaxAccountMode.Exclude }));
            // Later component calls read the new area, because they use this context's
            // LogOnDataArea.
            context.LogOnDataArea = next;
            // April 2027 is the first month of the new term, so ZenZanMoney here is its opening
            // balance.
            List<BEZanCalc> opening = JobDataArea.Ok(BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition { CalcDateFrom = new IntDate(2027, 4, 1), CalcDateTo = new IntDate(2027, 4, 30) })).Target;
            // Cash must open at its closing debit minus credit; if the only cash entry were the
            // 700 debit, both sides would be 700.
            Assert.Equal(closing.Where(zan => zan.KmkId == kmkIds["111"]).Sum(zan => zan.DrMoney - zan.CrMoney), opening.Where(zan => zan.KmkId == kmkIds["111"]).Sum(zan => zan.ZenZanMoney));
            // The left side is sales credit minus debit and the right side is the opening balance
            // of account 531; with only a 700 sale, 531 would open at 700.
            Assert.Equal(closing.Where(zan => zan.KmkId == kmkIds["611"]).Sum(zan => zan.CrMoney - zan.DrMoney), opening.Where(zan => zan.KmkId == kmkIds["531"]).Sum(zan => zan.ZenZanMoney));
            // Single also requires that exactly one bank-transfer payee exists in the new area.
            Assert.Equal(payeeUnionId, JobDataArea.Ok(BCFactory.Instance.CreateBCBankTransfer().Find(new BEBankTransferCondition())).Target.Single().HojoUnionId);
            // 翌期の過年度実績 (前年比の今期分) は今期の期首残高 (月度 0) と月ごとの発生: 現金は期首 0、7 月に 700
            List<BEPastZanMonthlyItem> cash = JobDataArea.Ok(BCFactory.Instance.CreateBCPastZan().GetBalanceList(new BEPastZanReportCondition { YearBefore = YearBefore.Before1Year }, false)).Target.Single(row => row.KmkId == kmkIds["111"]).MonthlyItem;
            // Compares both values in one assertion: month 0 must be 0 and month 7 must be 700.
            Assert.Equal(new[] { 0m, 700m }, new[] { cash.Single(item => item.Month == 0).Money, cash.Single(item => item.Month == 7).Money });
        }

        [Fact]
        public void CompanySetUp_FillsTheCommonDataAreaRow()
        {
            JobDataArea.LogOn(DataArea, UserId);

            // Reads the common row directly, with status All so the row is found whatever its
            // status.
            BECommonDataArea row = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(DataArea, DataAreaStatus.All, false);

            // JobDataArea.Create sets the company name to the area name and the term to
            // 2026/04/01–2027/03/31, held here as yyyymmdd integers.
            Assert.Equal(DataArea, row.CompanyName);
            Assert.Equal(20260401, row.CompanyTermStart);
            Assert.Equal(20270331, row.CompanyTermEnd);
        }

        [Fact]
        public void ExclusiveProcess_StartedByAnotherUser_IsRefused()
        {
            BPContext context = JobDataArea.LogOn(DataArea, UserId);
            // A GUID suffix gives every run its own program id, so a lock left by an earlier run
            // cannot refuse this one.
            string programId = "H19Process" + Guid.NewGuid().ToString("N");
            IBCAccExclusiveProcess process = BCFactory.Instance.CreateBCAccExclusiveProcess();
            BIExclusiveProcessResult first = JobDataArea.Ok(process.StartWithoutOpLog(programId));
            try
            {
                // Only the user id on the same context changes, so the second start comes from a
                // different user for the same program.
                context.LogOnUserId = "h19fwother";
                Assert.Equal(BusinessStatus.Error, process.StartWithoutOpLog(programId).Status);
            }
            finally
            {
                // Switches back to the starting user before ending, so EndWithoutOpLog runs as the
                // user who took the first start.
                context.LogOnUserId = UserId;
                process.EndWithoutOpLog(first.Id);
            }
        }
    }
}
