/*
 * Runs the accounting business components through BCFactory against a freshly built j3j6_jobs
 * schema. They cover banks and company accounts, foreign currencies and exchange rates, ML bank
 * and card settings, and ValuationOut. For each test the constructor rebuilds the schema from the
 * common and accounting scripts. It seeds a company with a twelve-month term, one Kmk with Id 2,
 * and an area user for a random user id, then leaves the context logged on to that data area and
 * user. Dispose deletes that user's exclusive-lock records, because erases that fail keep their
 * locks. The Collection attribute puts the class in the named xUnit collection, whose members do
 * not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using Xunit;

namespace TORMETO.Tests.Jobs.BanksAndForeignCurrency
{
    /// <summary>
    /// 001 の金融機関・会社口座と外貨・為替レートを BCFactory から PostgreSQL に対して通します。
    /// </summary>
    [Collection("BanksAndForeignCurrency")]
    public class BanksAndForeignCurrencyJobTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this schema is dropped and rebuilt before
        /// every test.
        /// </summary>
        private const string DataArea = "j3j6_jobs";

        /// <summary>
        /// Each instance gets its own random user id, so Dispose removes only the locks this test's
        /// user left.
        /// </summary>
        private readonly string m_UserId = "j3j6" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public BanksAndForeignCurrencyJobTests()
        {
            CallContextAccessor.ClearBPContext();
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenMasterSession();
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema");
            // public is second in search_path so that unqualified names not found in the test
            // schema still resolve to public.
            Execute(context, "DROP SCHEMA IF EXISTS \"" + DataArea + "\" CASCADE; CREATE SCHEMA \"" + DataArea + "\"; SET search_path TO \"" + DataArea + "\", public");
            Execute(context, File.ReadAllText(Path.Combine(schema, "00_common.sql")));
            Execute(context, File.ReadAllText(Path.Combine(schema, "01_acc.sql")));
            // The two code lengths are 3, the same as the currency code USD and the rate codes 001
            // and 002 used below.
            Execute(context, "INSERT INTO \"Comp\" (\"Id\", \"Code\", \"Name\", \"StartDate\", \"EndDate\", \"ForeignCurrencyCodeLength\", \"ExchangeRateCodeLength\") " +
                "VALUES (1, '1', 'テスト会社', 20250401, 20260331, 3, 3)");
            // generate_series makes n = 1 to 12, each adding n - 1 months to the term start. Each
            // row's FromDate is that month's first day, its ToDate is one month later minus one
            // day, and OrderNumber is n; for example, n = 2 gives the term's second month with
            // order 2.
            Execute(context, "INSERT INTO \"MonthRange\" (\"Id\", \"Month\", \"Year\", \"FromDate\", \"ToDate\", \"OrderNumber\") " +
                "SELECT n, EXTRACT(MONTH FROM d)::int, EXTRACT(YEAR FROM d)::int, to_char(d, 'YYYYMMDD')::int, " +
                "to_char(d + interval '1 month' - interval '1 day', 'YYYYMMDD')::int, n FROM (SELECT n, date '2025-04-01' + (n - 1) * interval '1 month' AS d FROM generate_series(1, 12) n) m");
            Execute(context, "INSERT INTO \"Kmk\" (\"Id\", \"Code\", \"Name\", \"DrCrMode\", \"Pattern\", \"UseMode\", \"HojoCount\") VALUES (2, '131', '普通預金', 1, 1, true, 0)");
            // AccAreaUser 1 is paired with area user 1, which carries this test's user id.
            Execute(context, "INSERT INTO \"Common_App_AreaUser\" (\"Id\", \"UserId\") VALUES (1, '" + m_UserId + "'); INSERT INTO \"AccAreaUser\" (\"Id\") VALUES (1)");
            // The seeding session is closed; the business component calls that follow run under
            // LogOnDataArea and LogOnUserId.
            context.CloseSession();
            context.LogOnDataArea = DataArea;
            context.LogOnUserId = m_UserId;
        }

        public void Dispose()
        {
            // 失敗した削除はロックを残す（成功したときだけ解除する）ので、このテストの利用者のロックを消す。
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenMasterSession();
            // The table is qualified with public because the lock records are kept there rather
            // than in the test schema.
            using (var command = context.CreateCommand("DELETE FROM public.\"Common_ExclusiveRecord\" WHERE \"UserId\" = @p0"))
            {
                command.Parameters.AddWithValue("p0", m_UserId);
                command.ExecuteNonQuery();
            }
            context.CloseSession();
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void Bank_BranchAndCompanyAccount_CreatedFoundAndErased()
        {
            IBCBank bc = BCFactory.Instance.CreateBCBank();
            BusinessEntityResult<BEBankInformation> info = bc.CreateBankInformation(NewBankInformation());
            Assert.Equal(BusinessStatus.Completed, info.Status);

            // The bank code 0001 and branch code 100 match the bank information just created, so
            // the account is tied to that existing branch, as the next assert checks.
            BusinessEntityResult<BEBankAccountInformation> account = bc.CreateAccount(NewAccount("1", 1234567), "0001", "本店", "100");
            Assert.Equal(BusinessStatus.Completed, account.Status);
            Assert.Equal(info.Target.BankBranch.Id, account.Target.BankAccount.BankBranchId);

            List<BEBankAccount> found = bc.FindAccount(new BEBankAccountCondition { Id = account.Target.BankAccount.Id }).Target;
            Assert.Equal("普通預金", found.Single().Name);

            // The account is erased before the bank information, because a branch still used by an
            // account cannot be erased, as the next test shows.
            Assert.Equal(BusinessStatus.Completed, bc.EraseAccount(found[0]).Status);
            Assert.Empty(bc.FindAccount(new BEBankAccountCondition()).Target);
            Assert.Equal(BusinessStatus.Completed, bc.EraseBankInformation(info.Target).Status);
            Assert.Empty(bc.FindBank(new BEBankCondition()).Target);
        }

        [Fact]
        public void Bank_ModifyBankInformation_OfOneOfTwoBanks_StoresTheNewBranchName()
        {
            IBCBank bc = BCFactory.Instance.CreateBCBank();
            BEBankInformation info = bc.CreateBankInformation(NewBankInformation()).Target;
            // A second bank is stored so the test can check that ModifyBankInformation changes
            // only the branch it is given.
            bc.CreateBankInformation(new BEBankInformation { Bank = new BEBank { Code = "0009", Name = "三井銀行", Kana = "ﾐﾂｲ" }, BankBranch = new BEBankBranch { Code = "200", Name = "東京支店", Kana = "ﾄｳｷｮｳ" } });
            // The bank and branch are read back from storage so Modify works on the stored rows
            // rather than the objects used to create them.
            BEBankInformation modified = new BEBankInformation { Bank = bc.GetBank(info.Bank.Id, false).Target, BankBranch = bc.GetBankBranch(info.BankBranch.Id).Target };
            modified.BankBranch.Name = "本店営業部";

            BusinessEntityResult<BEBankInformation> result = bc.ModifyBankInformation(modified);

            Assert.True(BusinessStatus.Completed == result.Status, result.ErrorMessage);
            Assert.Equal("本店営業部", bc.GetBankBranch(info.BankBranch.Id).Target.Name);
        }

        [Fact]
        public void CompanyAccount_SameBranchKindAndNumber_IsRefused_AndKeepsItsBranchFromErase()
        {
            IBCBank bc = BCFactory.Instance.CreateBCBank();
            BEBankInformation info = bc.CreateBankInformation(NewBankInformation()).Target;
            Assert.Equal(BusinessStatus.Completed, bc.CreateAccount(NewAccount("1", 1234567), "0001", "本店", "100").Status);

            // Only the account code differs from the first account; the same branch, kind and
            // number make it a duplicate.
            BusinessEntityResult<BEBankAccountInformation> duplicate = bc.CreateAccount(NewAccount("2", 1234567), "0001", "本店", "100");

            Assert.Equal(BusinessStatus.Error, duplicate.Status);
            Assert.Contains("既に登録されています", duplicate.ErrorMessage);
            Assert.Single(bc.FindAccount(new BEBankAccountCondition()).Target);
            // 口座が使っている支店と金融機関は削除できない
            Assert.Equal(BusinessStatus.Error, bc.EraseBankInformation(info).Status);
            Assert.Single(bc.FindBankBranch(new BEBankBranchCondition()).Target);
        }

        [Fact]
        public void CompanyAccount_InvalidBankCode_IsRefusedBeforeWriting()
        {
            IBCBank bc = BCFactory.Instance.CreateBCBank();

            // The two-digit bank code is refused, and the empty FindBank shows that no bank row
            // was written before the refusal.
            BusinessEntityResult<BEBankAccountInformation> result = bc.CreateAccount(NewAccount("1", 1), "12", "本店", "100");

            Assert.Equal(BusinessStatus.Error, result.Status);
            Assert.Contains("金融機関コード", result.ErrorMessage);
            Assert.Empty(bc.FindBank(new BEBankCondition()).Target);
        }

        [Fact]
        public void ExchangeRate_StoredWithoutZeroRates_AndKeepsItsCurrencyFromErase()
        {
            IBCForeignCurrency bcCurrency = BCFactory.Instance.CreateBCForeignCurrency();
            BEForeignCurrency usd = bcCurrency.Create(new BEForeignCurrency { Code = "USD", Name = "米ドル", ISOCurrencyCode = "USD", DecimalPlaces = 2 }).Target;
            IBCExchangeRate bcRate = BCFactory.Instance.CreateBCExchangeRate();
            BEExchangeRate rate = new BEExchangeRate
            {
                Code = "001",
                Name = "期末レート",
                Unit = ExchangeRateUnit.YearlyExchangeRate,
                ExchangeRateEntryList = new List<BEExchangeRateEntry>
                {
                    new BEExchangeRateEntry { ForeignCurrencyId = usd.Id, Month = 5, Rate = 0m },
                    new BEExchangeRateEntry { ForeignCurrencyId = usd.Id, Month = 4, Rate = 150.25m },
                },
            };

            // The month 5 entry has a zero rate and is not stored, so only the month 4 entry comes
            // back.
            BusinessEntityResult<BEExchangeRate> created = bcRate.Create(rate);
            Assert.True(BusinessStatus.Completed == created.Status, created.ErrorMessage);

            BEExchangeRateEntry stored = bcRate.Find(new BEExchangeRateCondition()).Target.Single().ExchangeRateEntryList.Single();
            Assert.Equal(150.25m, stored.Rate);
            Assert.Equal(4, stored.Month);
            // The currency is used by the stored rate, so Erase fails and the currency stays.
            Assert.Equal(BusinessStatus.Error, bcCurrency.Erase(usd).Status);
            Assert.Single(bcCurrency.Find(new BEForeignCurrencyCondition()).Target);
        }

        [Fact]
        public void YearlyExchangeRate_ModifiedWithoutItsPreviousYearRate_IsStored()
        {
            // 前期（1 年前）の会計期間と月度範囲
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            // Adds a past term one year back, stored with YearBefore.Before1Year, and its twelve
            // month ranges built the same way as the current term's, so an entry with
            // PreviousPeriodRate has a previous period to belong to.
            Execute(context, "INSERT INTO \"PastCompTerm\" (\"Id\", \"YearBefore\", \"StartDate\", \"EndDate\") VALUES (1, " + (int)YearBefore.Before1Year + ", 20240401, 20250331); " +
                "INSERT INTO \"PastMonthRange\" (\"Id\", \"Year\", \"Month\", \"State\", \"FromDate\", \"ToDate\", \"OrderNumber\", \"YearBefore\") " +
                "SELECT n, EXTRACT(YEAR FROM d)::int, EXTRACT(MONTH FROM d)::int, true, to_char(d, 'YYYYMMDD')::int, " +
                "to_char(d + interval '1 month' - interval '1 day', 'YYYYMMDD')::int, n, " + (int)YearBefore.Before1Year + " FROM (SELECT n, date '2024-04-01' + (n - 1) * interval '1 month' AS d FROM generate_series(1, 12) n) m");
            context.CloseSession();
            BEForeignCurrency usd = BCFactory.Instance.CreateBCForeignCurrency().Create(new BEForeignCurrency { Code = "USD", Name = "米ドル", ISOCurrencyCode = "USD", DecimalPlaces = 2 }).Target;
            IBCExchangeRate bcRate = BCFactory.Instance.CreateBCExchangeRate();
            BusinessEntityResult<BEExchangeRate> created = bcRate.Create(new BEExchangeRate
            {
                Code = "002",
                Name = "月末レート",
                Unit = ExchangeRateUnit.YearlyExchangeRate,
                ExchangeRateEntryList = new List<BEExchangeRateEntry>
                {
                    new BEExchangeRateEntry { ForeignCurrencyId = usd.Id, Month = 3, Rate = 140m, PreviousPeriodRate = true },
                    new BEExchangeRateEntry { ForeignCurrencyId = usd.Id, Month = 4, Rate = 150.25m },
                },
            });
            Assert.True(BusinessStatus.Completed == created.Status, created.ErrorMessage);

            // 前期のレートを消して修正する
            BEExchangeRate rate = bcRate.Find(new BEExchangeRateCondition()).Target.Single();
            // The previous-period entry is removed before Modify, so the update has to succeed
            // with only the current-year entry.
            rate.ExchangeRateEntryList.RemoveAll(entry => entry.PreviousPeriodRate);
            BusinessEntityResult<BEExchangeRate> modified = bcRate.Modify(rate);

            Assert.True(BusinessStatus.Completed == modified.Status, modified.ErrorMessage);
            Assert.Equal(150.25m, bcRate.Find(new BEExchangeRateCondition()).Target.Single().ExchangeRateEntryList.Single().Rate);
        }

        [Fact]
        public void MoneyLookBank_Modify_StoresItsBankSetting_AndReturnsIt()
        {
            // The system id 502 in MLAccountId is the value the later Find filters on with
            // SystemId.
            BEMLBankSetting setting = new BEMLBankSetting { MLAccountId = new MLAccountId((MLIndustryType)1, 502), KmkId = 2, BankName = "りそな銀行", BranchName = "本店", DepositType = (AccountKind)1, Number = "2345678" };

            // Modify on the ML bank stores RegistTargetBankSetting and returns it with the stored
            // Id.
            BEMLBank bank = BCFactory.Instance.CreateBPMLBank().Modify(new BEMLBank { RegistTargetBankSetting = setting }).Target;

            BEMLBankSetting found = BCFactory.Instance.CreateBCMLBankSetting().Find(new BEMLBankSettingCondition { SystemId = 502 }).Target.Single();
            Assert.Equal(found.Id, bank.RegistTargetBankSetting.Id);
            Assert.Equal("2345678", bank.RegistTargetBankSetting.Number);
        }

        [Fact]
        public void MoneyLookBankSetting_StoredAndFound_SameExternalAccountRefused()
        {
            IBCMLBankSetting bc = BCFactory.Instance.CreateBCMLBankSetting();
            BEMLBankSetting setting = new BEMLBankSetting
            {
                MLAccountId = new MLAccountId((MLIndustryType)1, 501),
                KmkId = 2,
                BankName = "みずほ銀行",
                BranchName = "本店",
                DepositType = (AccountKind)1,
                Number = "1234567",
                UsingJournalReceive = true,
            };

            // Modify on a setting with no stored row creates it.
            BusinessEntityResult<BEMLBankSetting> created = bc.Modify(setting);
            Assert.True(BusinessStatus.Completed == created.Status, created.ErrorMessage);

            BEMLBankSetting found = bc.Find(new BEMLBankSettingCondition { SystemId = 501 }).Target.Single();
            Assert.Equal(created.Target.Id, found.Id);
            Assert.Equal(new MLAccountId((MLIndustryType)1, 501), found.MLAccountId);
            Assert.Equal(2, found.KmkId);
            Assert.Equal("本店", found.BranchName);
            Assert.Equal("1234567", found.Number);
            Assert.True(found.UsingJournalReceive);
            // Storing a bank setting writes no card setting.
            Assert.Empty(BCFactory.Instance.CreateBCMLCardSetting().Find(null).Target);
            // The same external account is sent again with a different number, so Modify is
            // refused and the stored number is unchanged.
            setting.Number = "7654321";
            Assert.Equal(BusinessStatus.Error, bc.Modify(setting).Status);
            Assert.Equal("1234567", bc.Find(null).Target.Single().Number);
        }

        [Fact]
        public void MoneyLookCardSetting_StoredByModify_IsGotAndErasedById()
        {
            IBCMLCardSetting bc = BCFactory.Instance.CreateBCMLCardSetting();
            // Modify stores a new card setting, and its returned Id is used to get it back.
            BEMLCardSetting created = bc.Modify(new BEMLCardSetting { MLAccountId = new MLAccountId((MLIndustryType)2, 801), KmkId = 2, Name = "テストカード", Type = "VISA", UsingJournalReceive = true }).Target;

            BusinessEntityWithLockResult<BEMLCardSetting> got = bc.Get(created.Id, 801, false);

            Assert.True(BusinessStatus.Completed == got.Status, got.ErrorMessage);
            Assert.Equal("テストカード", got.Target.Name);
            Assert.Equal(BusinessStatus.Completed, bc.Erase(got.Target).Status);
            Assert.Empty(bc.Find(null).Target);
        }

        [Fact]
        public void ValuationOut_StoredRowModified_ContradictoryDepreciationAndImpairmentDisplayRefused()
        {
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            // The ValuationOut row is inserted directly because the test reads and modifies an
            // existing row rather than creating one.
            Execute(context, "INSERT INTO \"ValuationOut\" (\"Id\", \"BookType\", \"Kasidaore\", \"Genka\", \"Genson\", \"MGenka\", \"MGenson\") VALUES (1, " + (int)BookType.BalanceSheet + ", 4, 4, 4, 4, 4)");
            context.CloseSession();
            IBCValuationOut bc = BCFactory.Instance.CreateBCValuationOut();
            BEValuationOut stored = bc.Get(1, false).Target;
            stored.Genka = ValuationDisplayType.KIJUN_GAKU;
            stored.Genson = ValuationDisplayType.YORI_HIKIBI_GENKA_SIKIJIKAN_TO_GENSON;

            // This Genka and Genson pair contradict each other, so Modify is refused with an error
            // whose message the test checks.
            BusinessEntityResult<BEValuationOut> refused = bc.Modify(stored);
            // The same object is sent again with Genson set to Minus, which is accepted and stored
            // with the new Genka.
            stored.Genson = ValuationDisplayType.Minus;
            BusinessEntityResult<BEValuationOut> modified = bc.Modify(stored);

            Assert.Equal(BusinessStatus.Error, refused.Status);
            Assert.Contains("減損損失累計額", refused.ErrorMessage);
            Assert.True(BusinessStatus.Completed == modified.Status, modified.ErrorMessage);
            BEValuationOut found = bc.Find(new BEValuationOutCondition()).Target.Single();
            Assert.Equal(ValuationDisplayType.KIJUN_GAKU, found.Genka);
            Assert.Equal(ValuationDisplayType.Minus, found.Genson);
        }

        private static BEBankInformation NewBankInformation()
        {
            return new BEBankInformation
            {
                Bank = new BEBank { Code = "0001", Name = "みずほ銀行", Kana = "ﾐｽﾞﾎ" },
                BankBranch = new BEBankBranch { Code = "100", Name = "本店", Kana = "ﾎﾝﾃﾝ" },
            };
        }

        private static BEBankAccount NewAccount(string code, int number)
        {
            return new BEBankAccount { Code = code, Name = "普通預金", AccountKind = (AccountKind)1, AccountNumber = number };
        }

        /// <summary>
        /// Runs on whatever session the context has open, so callers open it first and close it
        /// afterwards.
        /// </summary>
        private static void Execute(BPContext context, string sql)
        {
            using (var command = context.CreateCommand(sql))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
