/*
 * Checks data-access and entity rules behind bank accounts and foreign currency against a bare
 * "j3j6_rules" schema. That schema holds only the table scripts plus two accounts and one
 * sub-account inserted by hand. The constructor leaves one session open for the test's life and
 * Dispose closes it, so every data-access call in a test shares that session. The tests cover
 * clearing references when an account master is erased, pruning and ordering rate entries, and
 * summing balances per currency.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using Xunit;

namespace TORMETO.Tests.Jobs.BanksAndForeignCurrency
{
    /// <summary>
    /// 金融機関・会社口座と外貨・為替が頼る規則：マスタ削除時の参照の片付け、為替レート明細の並び、外貨ごとの残高集計。
    /// </summary>
    [Collection("BanksAndForeignCurrency")]
    public class BanksAndForeignCurrencyRuleTests : IDisposable
    {
        private const string DataArea = "j3j6_rules";

        private readonly BPContext m_Context;

        public BanksAndForeignCurrencyRuleTests()
        {
            CallContextAccessor.ClearBPContext();
            m_Context = CallContextAccessor.GetBPContext();
            m_Context.OpenMasterSession();
            // search_path names only the new schema, without public, and no initial-data script
            // runs. The tests therefore see just accounts 10 and 11 and sub-account 20.
            Execute("DROP SCHEMA IF EXISTS \"" + DataArea + "\" CASCADE; CREATE SCHEMA \"" + DataArea + "\"; SET search_path TO \"" + DataArea + "\"");
            string schemaFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema");
            Execute(File.ReadAllText(Path.Combine(schemaFolder, "00_common.sql")));
            Execute(File.ReadAllText(Path.Combine(schemaFolder, "01_acc.sql")));
            Execute("INSERT INTO \"Kmk\" (\"Id\", \"Code\") VALUES (10, '100'), (11, '110'); INSERT INTO \"Hojo\" (\"Id\", \"Code\") VALUES (20, '200')");
            m_Context.CloseSession();
            m_Context.LogOnDataArea = DataArea;
            // Opened after LogOnDataArea is set and kept open until Dispose.
            m_Context.OpenSession();
        }

        public void Dispose()
        {
            m_Context.CloseSession();
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void ErasedAccountMaster_ReferencesAreCleared()
        {
            DAExchangePattern daPattern = DAFactory.Instance.CreateDAExchangePattern();
            daPattern.InsertWrapper(new BEExchangePattern
            {
                Code = "1",
                DrKmkId = 10,
                DrHojoId = 20,
                CrKmkId = 11,
                ExchangePatternEntryList = new List<BEExchangePatternEntry> { new BEExchangePatternEntry { KmkId = 10 }, new BEExchangePatternEntry { KmkId = 11 } },
            });
            BEBankAccount account = DAFactory.Instance.CreateDABankAccount().Insert(new BEBankAccount { Code = "1" });
            DABankAccountConnectionKmk daConnection = DAFactory.Instance.CreateDABankAccountConnectionKmk();
            daConnection.Insert(new BEBankAccountConnectionKmk { BankAccountId = account.Id, BankAccountKmkId = 10, BankAccountHojoId = 20 });
            // Before clearing, account 10 is referenced by the pattern's debit side and by its
            // first entry.
            Assert.True(daPattern.SelectContainMaster(EntryItemType.Kmk, 10));

            // Clears account 10 from patterns and from bank-account links. Deleting links without
            // an account comes after the update, so the link just emptied is among those removed.
            daPattern.UpdateRefMasterExchangePattern(EntryItemType.Kmk, new List<int> { 10 }, false);
            daConnection.UpdateRefMasterBankAccountConnectionKmk(new List<int> { 10 }, true);
            daConnection.DeleteNotRefKmkBankAccountConnectionKmk();

            BEExchangePattern pattern = daPattern.SelectWrapper(null).Single();
            // The debit sub-account 20 goes to 0 along with the debit account. The credit side 11
            // and the entry for 11 are kept.
            Assert.Equal(0, pattern.DrKmkId);
            Assert.Equal(0, pattern.DrHojoId);
            Assert.Equal(11, pattern.CrKmkId);
            Assert.Equal(11, pattern.ExchangePatternEntryList.Single().KmkId);
            Assert.False(daPattern.SelectContainMaster(EntryItemType.Kmk, 10));
            Assert.Empty(daConnection.Select(null));
        }

        [Fact]
        public void ExchangeRateEntries_ZeroRatesDropped_SortedByCurrencyPreviousPeriodAndFiscalMonth()
        {
            BEExchangeRate rate = new BEExchangeRate
            {
                ExchangeRateEntryList = new List<BEExchangeRateEntry>
                {
                    new BEExchangeRateEntry { ForeignCurrencyId = 2, Month = 4, Rate = 1m },
                    new BEExchangeRateEntry { ForeignCurrencyId = 1, Month = 1, Rate = 2m },
                    new BEExchangeRateEntry { ForeignCurrencyId = 1, Month = 5, Rate = 0m },
                    new BEExchangeRateEntry { ForeignCurrencyId = 1, Month = 4, Rate = 3m },
                    new BEExchangeRateEntry { ForeignCurrencyId = 1, Month = 3, Rate = 4m, PreviousPeriodRate = true },
                },
            };
            // This list gives the fiscal order of months to sort by: 4, 5, 12, 1, 2, 3.
            List<BEMonthRange> months = new[] { 4, 5, 12, 1, 2, 3 }.Select(m => new BEMonthRange { Month = m }).ToList();

            rate.RemoveRateZeroEntry();
            Dictionary<int, List<BEExchangeRateEntry>> byCurrency = rate.GetEntryDictBasedForeignCurrencyId(months, new List<BEPastMonthRange> { new BEPastMonthRange { Month = 3 } });

            // Read after both calls. Currency 1 comes first: the previous-period month 3 (rate 4)
            // ahead of fiscal months 4 (rate 3) and 1 (rate 2). Currency 2 follows (rate 1). The
            // month-5 entry with rate 0 is gone.
            Assert.Equal(new[] { 4m, 3m, 2m, 1m }, rate.ExchangeRateEntryList.Select(e => e.Rate).ToArray());
            Assert.Equal(new[] { 4m, 3m, 2m }, byCurrency[1].Select(e => e.Rate).ToArray());
            Assert.Single(byCurrency[2]);
        }

        [Fact]
        public void ForeignCurrencyBalance_SummedPerCurrency_OnlyForTheAskedCurrencies()
        {
            // Inserts the currency rows so that ids 1 and 2 used below exist.
            Execute("INSERT INTO \"ForeignCurrency\" (\"Id\", \"Code\") VALUES (1, 'USD'), (2, 'EUR')");
            int count;
            // The 3/31 row lies before the period. The EUR row lies inside the period but is left
            // out by the currency filter.
            DAFactory.Instance.CreateDADateZanFCInfo().BatchInsert(new List<BEDateZanFCInfo>
            {
                new BEDateZanFCInfo { Date = new IntDate(20260331), KmkId = 10, ForeignCurrencyId = 1, DrMoney = 500m, DrFCMoney = 5m },
                new BEDateZanFCInfo { Date = new IntDate(20260410), KmkId = 10, ForeignCurrencyId = 1, DrMoney = 1000m, DrFCMoney = 10m },
                new BEDateZanFCInfo { Date = new IntDate(20260410), KmkId = 10, ForeignCurrencyId = 2, DrMoney = 2000m, DrFCMoney = 20m },
            }, out count);

            // Single proves one row comes back, for account 10 and currency 1. The 500 yen / 5
            // dollars before April 1 become the opening balance, and April's 1,000 / 10 become the
            // debit.
            BEZanCalc zan = DAFactory.Instance.CreateDAZanCalc().ZanCalc(new BEZanCalcCondition
            {
                CalcDateFrom = new IntDate(20260401),
                CalcDateTo = new IntDate(20260430),
                KmkIdList = new List<int> { 10 },
                ForeignCurrencyIdList = new List<int> { 1 },
            }).Single();

            Assert.Equal(1, zan.ForeignCurrencyId);
            Assert.Equal(500m, zan.ZenZanMoney);
            Assert.Equal(5m, zan.ZenZanFCMoney);
            Assert.Equal(1000m, zan.DrMoney);
            Assert.Equal(10m, zan.DrFCMoney);
        }

        /// <summary>
        /// Runs SQL without parameters in the session the constructor left open.
        /// </summary>
        private void Execute(string sql)
        {
            using (var command = m_Context.CreateCommand(sql))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
