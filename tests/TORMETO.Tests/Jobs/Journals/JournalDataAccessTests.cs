/*
 * Tests journal, date-balance and balance-summary data access directly against a hand-built
 * PostgreSQL schema, below the business components. The constructor drops and recreates the
 * "j4_journal_test" schema, runs the common and accounting scripts in it, seeds three accounts,
 * one tax class and one user, then opens a session on that area that stays open until Dispose.
 * xUnit constructs the class once per test, so each test starts from a freshly seeded schema.
 * CreateJournal builds the one taxed entry that both tests insert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using Xunit;

namespace TORMETO.Tests.Jobs.Journals
{
    /// <summary>
    /// 仕訳・日付残高・残高集計のデータアクセスを PostgreSQL のデータ領域で確かめます。
    /// </summary>
    public class JournalDataAccessTests : IDisposable
    {
        private const string DataArea = "j4_journal_test";

        /// <summary>
        /// The first day of the period that both tests post to and sum over.
        /// </summary>
        private static readonly IntDate s_April1 = new IntDate(20260401);

        /// <summary>
        /// Holds the session opened on the data area, which every data-access call in a test uses.
        /// </summary>
        private readonly BPContext m_Context;

        public JournalDataAccessTests()
        {
            CallContextAccessor.ClearBPContext();
            m_Context = CallContextAccessor.GetBPContext();
            m_Context.OpenMasterSession();
            // Setting search_path makes the scripts create their tables in the new schema instead
            // of public.
            Execute("DROP SCHEMA IF EXISTS \"" + DataArea + "\" CASCADE; CREATE SCHEMA \"" + DataArea + "\"; SET search_path TO \"" + DataArea + "\"");
            string schemaFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema");
            Execute(File.ReadAllText(Path.Combine(schemaFolder, "00_common.sql")));
            Execute(File.ReadAllText(Path.Combine(schemaFolder, "01_acc.sql")));
            // 借方科目 1（現金）、貸方科目 2（売上）、税金科目 3（仮払消費税）、税区分 1（10%）、入力者 1
            Execute("INSERT INTO \"Kmk\" (\"Id\", \"Code\", \"DrCrMode\") VALUES (1, '100', " + (int)DrCrMode.Dr + "), (2, '500', " + (int)DrCrMode.Cr + "), (3, '190', " + (int)DrCrMode.Dr + ")");
            Execute("INSERT INTO \"TaxClass\" (\"Id\", \"Code\", \"Rate\") VALUES (1, '10', 10)");
            Execute("INSERT INTO \"Common_App_AreaUser\" (\"Id\", \"UserId\") VALUES (1, 'u1')");
            Execute("INSERT INTO \"AccAreaUser\" (\"Id\") VALUES (1)");
            // The master session is closed, and a session is reopened on the data area, so the
            // data-access objects work in the seeded schema.
            m_Context.CloseSession();
            m_Context.LogOnDataArea = DataArea;
            m_Context.OpenSession();
        }

        public void Dispose()
        {
            // The session is closed before the context is cleared, because the context owns it.
            m_Context.CloseSession();
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void Journal_InsertedWithTaxedLine_ComesBackWholeAndFeedsDateBalancesAndZanCalc()
        {
            DAJournal daJournal = DAFactory.Instance.CreateDAJournal();
            // Inserts a 1000 debit with 100 tax against a 1100 credit.
            BEJournal journal = daJournal.InsertWrapper(CreateJournal(s_April1, 1000m, 100m), false);

            BEJournal found = daJournal.SelectJournal(new BEJournalHeaderCondition { Id = journal.Id }, false).Single();
            Assert.Equal(JournalState.Rgt, found.JournalHeader.State);
            Assert.Equal(2, found.JournalDataList.Count);
            BEJournalData dr = found.JournalDataList.Single(data => data.DrCrMode == DrCrMode.Dr);
            Assert.Equal(1000m, dr.Money);
            Assert.Equal(3, dr.TaxKmkId);
            // A line given no hojo reads back as 0.
            Assert.Equal(0, dr.HojoId);
            Assert.Equal("売上", found.JournalRemList.Single().Summary);
            // Selecting by account 2 returns the Ids of the journals that use it.
            Assert.Equal(new List<int> { journal.Id }, daJournal.Select(new BEInputSlipCondition { KmkId = 2 }));

            // 前月の残高と、同じキーの日付残高の足し込み（二度目は行を増やさず金額を足す）
            DADateZan daDateZan = DAFactory.Instance.CreateDADateZan();
            int count;
            // The 03/31 row lies before the period, so it becomes the opening balance of 500.
            daDateZan.BatchInsert(new List<BEDateZan> { new BEDateZan { Date = new IntDate(20260331), KmkId = 1, DrMoney = 500m } }, out count);
            daDateZan.BatchInsert(new List<BEDateZan> { new BEDateZan { Date = s_April1, KmkId = 1, DrMoney = 1000m } }, out count);
            // Same date and account as the previous insert, so the amounts are added to the
            // existing row: April 1 becomes debit 2000 and credit 300, and the account keeps two
            // rows.
            daDateZan.BatchInsert(new List<BEDateZan> { new BEDateZan { Date = s_April1, KmkId = 1, DrMoney = 1000m, CrMoney = 300m } }, out count);
            Assert.Equal(2, daDateZan.SelectCount(new BEDateZanCondition { KmkId = 1, KmkIdOperator = WhereQueryOperator.Equal }));

            BEZanCalc zan = DAFactory.Instance.CreateDAZanCalc().ZanCalc(new BEZanCalcCondition
            {
                CalcDateFrom = s_April1,
                CalcDateTo = new IntDate(20260430),
                KmkIdList = new List<int> { 1 },
            }).Single();
            // Opening 500 from March, debit 1000+1000=2000 and credit 300 from April 1.
            Assert.Equal(500m, zan.ZenZanMoney);
            Assert.Equal(2000m, zan.DrMoney);
            Assert.Equal(300m, zan.CrMoney);

            // 仕訳からの再計算：期間の日付残高は計上済みの仕訳だけから作り直される（税金科目の行を含む）
            daDateZan.DropCalculateDateZanView();
            // April's rows are erased and rebuilt from the view, which replaces the 2000/300
            // figures with amounts taken from the journal alone.
            daDateZan.EraseDateZan(s_April1, new IntDate(20260430));
            daDateZan.CreateCalculateDateZanView(s_April1, new IntDate(20260430));
            daDateZan.InsertDateZanForCalclateDateZanView();
            daDateZan.DropCalculateDateZanView();
            List<BEDateZan> rebuilt = daDateZan.Select(new BEDateZanCondition { Date = s_April1, DateOperator = WhereQueryOperator.Equal });
            // Cash debit 1000, sales credit 1100 and tax account debit 100, with DrTaxMoney -100
            // on the tax account.
            Assert.Equal(1000m, rebuilt.Single(row => row.KmkId == 1).DrMoney);
            Assert.Equal(1100m, rebuilt.Single(row => row.KmkId == 2).CrMoney);
            Assert.Equal(100m, rebuilt.Single(row => row.KmkId == 3).DrMoney);
            Assert.Equal(-100m, rebuilt.Single(row => row.KmkId == 3).DrTaxMoney);
        }

        [Fact]
        public void JournalState_UpdatedOnlyFromTheReadVersion_AndErasedNumbersAreFree()
        {
            DAJournal daJournal = DAFactory.Instance.CreateDAJournal();
            BEJournal journal = daJournal.InsertWrapper(CreateJournal(s_April1, 1000m, 100m), false);
            // Id 0 with the journal's number 7 stands for another journal asking for that number.
            BEJournalHeader other = new BEJournalHeader { Id = 0, Number = journal.JournalHeader.Number };
            Assert.True(daJournal.ExistsNumber(other));

            BEJournal stale = daJournal.SelectJournal(new BEJournalHeaderCondition { Id = journal.Id }, false).Single();
            // Moving UpdateTime one second back makes the stored row no longer match, so the
            // update writes nothing and count is 0.
            stale.JournalHeader.UpdateTime = stale.JournalHeader.UpdateTime.AddSeconds(-1);
            stale.JournalHeader.State = JournalState.Erase;
            int count;
            daJournal.UpdateJournalState(stale, out count);
            Assert.Equal(0, count);

            journal.JournalHeader.State = JournalState.Erase;
            // The entity returned by the insert carries the stored update time, so exactly one row
            // changes.
            daJournal.UpdateJournalState(journal, out count);
            Assert.Equal(1, count);
            // Once erased, number 7 is free again, and no journal is left in the registered state.
            Assert.False(daJournal.ExistsNumber(other));
            Assert.Empty(daJournal.Select(new BEInputSlipCondition { StateCollection = new List<JournalState> { JournalState.Rgt } }));
        }

        private static BEJournal CreateJournal(IntDate date, decimal money, decimal taxMoney)
        {
            BEJournal journal = new BEJournal();
            // Number 7, registered state and input user 1, which the constructor seeded.
            journal.JournalHeader = new BEJournalHeader { Date = date, Number = 7, State = JournalState.Rgt, InputAreaUserId = 1 };
            journal.JournalDataList.Add(new BEJournalData { DrCrMode = DrCrMode.Dr, LineNumber = 1, DrCrMatchNumber = 1, KmkId = 1, TaxClassId = 1, TaxKmkId = 3, Money = money, TaxMoney = taxMoney });
            journal.JournalDataList.Add(new BEJournalData { DrCrMode = DrCrMode.Cr, LineNumber = 1, DrCrMatchNumber = 1, KmkId = 2, Money = money + taxMoney });
            journal.JournalRemList.Add(new BEJournalRem { LineNumber = 1, Summary = "売上" });
            return journal;
        }

        private void Execute(string sql)
        {
            // Runs the SQL as is, with no parameters, on the session the context currently holds.
            using (var command = m_Context.CreateCommand(sql))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
