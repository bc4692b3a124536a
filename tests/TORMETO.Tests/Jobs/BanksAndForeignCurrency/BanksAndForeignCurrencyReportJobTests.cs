/*
 * Builds a fresh "j3j6_reports" schema for each test instance and seeds it by SQL. It then drives
 * the bank-transfer and foreign-currency business components through BCFactory and checks the
 * figures they return. Each test writes its balances or journals directly through the data-access
 * factory inside a short session and closes that session before calling a component. Those
 * component calls work under the data area and user set at the end of the constructor. The
 * foreign-currency tests follow one balance of 333.33 dollars booked at 48,000 yen through the
 * report, the balance totals and the year-end valuation. The transfer test checks that only the
 * period's journals on the payee's sub-account are netted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.Tests.Jobs.DataAreaAndAccounts;
using Xunit;

namespace TORMETO.Tests.Jobs.BanksAndForeignCurrency
{
    /// <summary>
    /// 仕訳・残高から求める金融機関・外貨の帳票データを BCFactory から求めます：振込依頼書（振込先ごとの差引未調整）、
    /// 外貨集計表（科目・外貨・差額の行）、登録した期末レートによる外貨残高の為替換算（換算差額と為替換算伝票）。
    /// </summary>
    [Collection("BanksAndForeignCurrency")]
    public class BanksAndForeignCurrencyReportJobTests : IDisposable
    {
        private const string DataArea = "j3j6_reports";

        /// <summary>
        /// Gives each instance its own 13-character user id: "j3j6v" plus the first 8 hex digits of
        /// a new GUID. The same value is used for the area-user row and as the logged-on user.
        /// </summary>
        private readonly string m_UserId = "j3j6v" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public BanksAndForeignCurrencyReportJobTests()
        {
            CallContextAccessor.ClearBPContext();
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenMasterSession();
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema");
            // Dropping the schema with CASCADE first removes anything an earlier instance left in
            // it, so the set-up can be repeated. The search_path set here lets the later
            // unquoted-schema table names resolve inside the new schema while public stays
            // reachable, unlike in the rule tests.
            Execute(context, "DROP SCHEMA IF EXISTS \"" + DataArea + "\" CASCADE; CREATE SCHEMA \"" + DataArea + "\"; SET search_path TO \"" + DataArea + "\", public");
            Execute(context, File.ReadAllText(Path.Combine(schema, "00_common.sql")));
            Execute(context, File.ReadAllText(Path.Combine(schema, "01_acc.sql")));
            Execute(context, File.ReadAllText(Path.Combine(schema, "10_initial_data.sql")));
            // 換算差額は四捨五入。為替差損（借方）・為替差益（貸方）の科目を足す。
            Execute(context, "UPDATE \"Comp\" SET \"ExchangeRoundMode\" = " + (int)FractionRoundType.RoundOff + ", \"ForeignCurrencyCodeLength\" = 3, \"ExchangeRateCodeLength\" = 3");
            // Ids 20 and 21 are the loss and gain accounts that the valuation test's exchange
            // pattern names as its debit and credit side.
            Execute(context, "INSERT INTO \"Kmk\" (\"Id\", \"Code\", \"ExtendedCode\", \"Name\", \"Kana\", \"DrCrMode\", \"KmkAttributeLinkNumber\", \"Pattern\", \"DrTaxClassId\", \"CrTaxClassId\", \"UseMode\", \"Deletable\", \"DisplayMode\", \"HojoCount\") VALUES " +
                "(20, '851', '851', '為替差損', 'ｶﾜｾｻｿﾝ', 1, 800, 1, 1, 1, true, true, true, 0), (21, '651', '651', '為替差益', 'ｶﾜｾｻｴｷ', 2, 600, 1, 1, 1, true, true, true, 0)");
            // Area-user row 1 ties the random user to the area. AccAreaUser 1 gives it BuId 1, the
            // department every balance and journal below uses. Id 1 is also the InputAreaUserId
            // that NewJournal stamps.
            Execute(context, "INSERT INTO \"Common_App_AreaUser\" (\"Id\", \"UserId\", \"Status\", \"ProgramLevel\") VALUES (1, '" + m_UserId + "', 0, 0); INSERT INTO \"AccAreaUser\" (\"Id\", \"BuId\") VALUES (1, 1)");
            // Generates twelve month ranges from the series 1..12. n = 1 gives April 2026 with
            // FromDate 20260401 and ToDate 20260430; n = 12 gives March 2027 ending 20270331. Each
            // end date is the next month's first day minus one day, so short months come out
            // right.
            Execute(context, "INSERT INTO \"MonthRange\" (\"Id\", \"Month\", \"Year\", \"FromDate\", \"ToDate\", \"OrderNumber\") " +
                "SELECT n, EXTRACT(MONTH FROM d)::int, EXTRACT(YEAR FROM d)::int, to_char(d, 'YYYYMMDD')::int, " +
                "to_char(d + interval '1 month' - interval '1 day', 'YYYYMMDD')::int, n FROM (SELECT n, date '2026-04-01' + (n - 1) * interval '1 month' AS d FROM generate_series(1, 12) n) m");
            // The master session is closed before the area and user are set; the tests' own
            // sessions and component calls all come after this point.
            context.CloseSession();
            context.LogOnDataArea = DataArea;
            context.LogOnUserId = m_UserId;
        }

        /// <summary>
        /// Clears only the call context; the schema stays until the next instance drops it.
        /// </summary>
        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        [Fact]
        public void ForeignCurrencyBalance_ValuedAtTheStoredYearEndRate_GivesDifferenceAndExchangeSlip()
        {
            BEForeignCurrency usd = BCFactory.Instance.CreateBCForeignCurrency().Create(new BEForeignCurrency { Code = "USD", Name = "米ドル", ISOCurrencyCode = "USD", DecimalPlaces = 2 }).Target;
            IBCExchangeRate bcRate = BCFactory.Instance.CreateBCExchangeRate();
            // Stores a yearly rate table whose only entry is USD for month 3, the last fiscal
            // month, at 150.25. The test later reads this value back instead of reusing the
            // literal, so the valuation runs on what was stored.
            Assert.Equal(BusinessStatus.Completed, bcRate.Create(new BEExchangeRate
            {
                Code = "001",
                Name = "期末レート",
                Unit = ExchangeRateUnit.YearlyExchangeRate,
                ExchangeRateEntryList = new List<BEExchangeRateEntry> { new BEExchangeRateEntry { ForeignCurrencyId = usd.Id, Month = 3, Rate = 150.25m } },
            }).Status);
            // The pattern values account 2, with losses going to account 20 and gains to account
            // 21. Its status is asserted together with the error message, so a failed creation
            // shows why.
            BusinessEntityResult<BEExchangePattern> pattern = BCFactory.Instance.CreateBCExchangePattern().Create(new BEExchangePattern
            {
                Code = "1",
                Name = "外貨預金",
                DrKmkId = 20,
                CrKmkId = 21,
                ExchangePatternEntryList = new List<BEExchangePatternEntry> { new BEExchangePatternEntry { KmkId = 2 } },
            });
            Assert.True(BusinessStatus.Completed == pattern.Status, pattern.ErrorMessage);
            // 普通預金に 333.33 ドル（計上時 48,000 円）の残高
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            int count;
            // The balance goes straight into the per-day foreign-currency balance table. No
            // journal and no plain DateZan row is written in this test.
            DAFactory.Instance.CreateDADateZanFCInfo().BatchInsert(new List<BEDateZanFCInfo>
            {
                new BEDateZanFCInfo { Date = new IntDate(20260415), KmkId = 2, BuId = 1, ForeignCurrencyId = usd.Id, DrMoney = 48000m, DrFCMoney = 333.33m },
            }, out count);
            context.CloseSession();

            // Picks the single stored rate table and its USD month-3 entry. Single throws if there
            // are several tables, or if the entry is missing or duplicated.
            decimal rate = bcRate.Find(new BEExchangeRateCondition()).Target.Single().ExchangeRateEntryList.Single(entry => entry.ForeignCurrencyId == usd.Id && entry.Month == 3).Rate;
            // Values the balance over the whole fiscal year, 20260401 to 20270331, with the
            // pattern and currency just created and the stored rate for USD.
            BIExchangeDataResult result = BCFactory.Instance.CreateBCExchangeData().CalculateOutput(new BEAccCondition
            {
                CalcDateFrom = new IntDate(20260401),
                CalcDateTo = new IntDate(20270331),
                ExchangePattern = pattern.Target.Id,
                ForeignCurrency = usd.Id,
                ForeignCurrencyRateCondition = new BEForeignCurrencyRateCondition { Id = usd.Id, Rate = rate },
            });

            Assert.True(BusinessStatus.Completed == result.Status, result.ErrorMessage);
            // Only the row of type Normal is checked; any other report rows are not examined.
            BEExchangeDataReport row = result.ReportList.Single(report => report.Type == DataType.Normal);
            Assert.Equal(48000m, row.BeforeExchangeMoney);
            Assert.Equal(50083m, row.AfterExchangeMoney); // 333.33 × 150.25 = 50,082.8325 を四捨五入
            // 2,083 is 50,083 after valuation minus the 48,000 yen booked.
            Assert.Equal(2083m, row.ExchangeDifferenceDr);
            // Expects exactly one slip with one line. The rise in value debits deposit account 2
            // by 2,083 and credits gain account 21, not loss account 20.
            BEInputSlipData line = result.InputSlipWithOpLogList.Single().InputSlip.InputSlipDataList.Single();
            Assert.Equal(2, line.DrKmkId);
            Assert.Equal(21, line.CrKmkId);
            Assert.Equal(2083m, line.CrMoney);
            Assert.Equal(JournalClass.Exchange, result.InputSlipWithOpLogList[0].InputSlip.InputSlipHeader.JournalClass);
        }

        [Fact]
        public void ForeignCurrencyReport_AccountRowCurrencyRowAndYenOnlyDifference()
        {
            BEForeignCurrency usd = BCFactory.Instance.CreateBCForeignCurrency().Create(new BEForeignCurrency { Code = "USD", Name = "米ドル", ISOCurrencyCode = "USD", DecimalPlaces = 2 }).Target;
            // 普通預金 58,000 円のうち 48,000 円が 333.33 ドルの外貨預金
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            int count;
            // The yen balance of 58,000 on account 2 is written to DateZan. The next insert writes
            // only the 48,000 yen held as 333.33 dollars.
            DAFactory.Instance.CreateDADateZan().BatchInsert(new List<BEDateZan> { new BEDateZan { Date = new IntDate(20260415), KmkId = 2, BuId = 1, DrMoney = 58000m } }, out count);
            DAFactory.Instance.CreateDADateZanFCInfo().BatchInsert(new List<BEDateZanFCInfo>
            {
                new BEDateZanFCInfo { Date = new IntDate(20260415), KmkId = 2, BuId = 1, ForeignCurrencyId = usd.Id, DrMoney = 48000m, DrFCMoney = 333.33m },
            }, out count);
            context.CloseSession();

            BusinessEntityResult<List<BEForeignCurrencyReport>> result = BCFactory.Instance.CreateBCForeignCurrencyReport().CalculateOutput(new BEAccCondition
            {
                CalcDateFrom = new IntDate(20260401),
                CalcDateTo = new IntDate(20260430),
                KmkList = new List<int> { 2 },
            });

            Assert.True(BusinessStatus.Completed == result.Status, result.ErrorMessage);
            // The whole sequence of row types is compared, so an extra row or a different order
            // fails.
            Assert.Equal(new[] { DataType.kmkRow, DataType.fcRow, DataType.diffRow }, result.Target.Select(row => row.Type).ToArray());
            Assert.Equal(58000m, result.Target[0].Zan);
            Assert.Equal(usd.Id, result.Target[1].ForeignCurrencyId);
            Assert.Equal(333.33m, result.Target[1].FcZan);
            Assert.Equal(48000m, result.Target[1].Zan);
            // The difference row holds the yen-only part: the 58,000 account total minus the
            // 48,000 held in dollars gives 10,000.
            Assert.Equal(10000m, result.Target[2].Zan);
        }

        [Fact]
        public void ForeignCurrencyJournal_GivesForeignBalances_TheListRow_AndTheValuation()
        {
            // Works in the "j3j6_fc" area through JobDataArea instead of the schema built by the
            // constructor. Account ids are looked up by code there rather than assumed.
            JobDataArea.LogOn("j3j6_fc", "j3j6fcuser");
            Dictionary<string, int> kmkIds = JobDataArea.Ok(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.ToDictionary(kmk => kmk.Code, kmk => kmk.Id);
            IBCComp bcComp = BCFactory.Instance.CreateBCComp();
            BEComp comp = JobDataArea.Ok(bcComp.Get()).Target;
            // The code lengths and rounding that the constructor set by SQL are set here through
            // Modify_ForeignData. RoundOff again decides the 50,083 below.
            comp.ForeignCurrencyCodeLength = 3;
            comp.ExchangeRateCodeLength = 3;
            comp.ExchangeRoundMode = FractionRoundType.RoundOff;
            JobDataArea.Ok(bcComp.Modify_ForeignData(comp));
            BEForeignCurrency usd = JobDataArea.Ok(BCFactory.Instance.CreateBCForeignCurrency().Create(new BEForeignCurrency { Code = "USD", Name = "米ドル", ISOCurrencyCode = "USD", DecimalPlaces = 2 })).Target;
            // 普通預金を為替換算する（差損は旅費交通費、差益は売上高に計上するだけの試し）
            BEExchangePattern pattern = JobDataArea.Ok(BCFactory.Instance.CreateBCExchangePattern().Create(new BEExchangePattern
            {
                Code = "1", Name = "外貨預金", DrKmkId = kmkIds["841"], CrKmkId = kmkIds["611"],
                ExchangePatternEntryList = new List<BEExchangePatternEntry> { new BEExchangePatternEntry { KmkId = kmkIds["131"] } },
            })).Target;
            // 普通預金 48,000 円（333.33 ドル、144 円）/ 現金
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = new IntDate(2026, 4, 15);
            slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
            // The single line states the yen money as 48,000 on both sides. It carries
            // foreign-currency info only on the debit side: 333.33 dollars at rate 144.
            slip.InputSlipDataList.Add(new BEInputSlipData
            {
                DrKmkId = kmkIds["131"], DrBuId = 1, DrTaxClassId = 1, DrMoney = 48000m, CrKmkId = kmkIds["111"], CrBuId = 1, CrTaxClassId = 1, CrMoney = 48000m,
                DrFCInfo = new BEInputSlipDataFCInfo { ForeignCurrencyId = usd.Id, Money = 333.33m, Rate = 144m },
            });
            // Unlike the other tests, the foreign balance here comes from posting through
            // BCJournal, and ZanCalc and the currency list read that result next.
            JobDataArea.Ok(BCFactory.Instance.CreateBCJournal().Create(slip));

            // Asks for April balances limited to USD and takes the row of account 131; Single
            // fails if that account yields no row or several.
            BEZanCalc zan = JobDataArea.Ok(BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition
            {
                CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), ForeignCurrencyIdList = new List<int> { usd.Id },
            })).Target.Single(row => row.KmkId == kmkIds["131"]);
            Assert.Equal(333.33m, zan.DrFCMoney);
            BEForeignCurrencyItem listed = JobDataArea.Ok(BCFactory.Instance.CreateBCForeignCurrencyReportList().CalculateOutput(new BEAccCondition
            {
                CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2026, 4, 30), KmkList = new List<int> { kmkIds["131"] },
            })).Target.Single().ItemList.Single(item => item.ForeignCurrencyId == usd.Id);
            Assert.Equal(333.33m, listed.FcMoney);
            Assert.Equal(48000m, listed.Money);
            // The rate 150.25 is passed in directly; no rate table is created in this area.
            BIExchangeDataResult valued = BCFactory.Instance.CreateBCExchangeData().CalculateOutput(new BEAccCondition
            {
                CalcDateFrom = new IntDate(2026, 4, 1), CalcDateTo = new IntDate(2027, 3, 31), ExchangePattern = pattern.Id, ForeignCurrency = usd.Id,
                ForeignCurrencyRateCondition = new BEForeignCurrencyRateCondition { Id = usd.Id, Rate = 150.25m },
            });
            BEExchangeDataReport row = valued.ReportList.Single(report => report.Type == DataType.Normal);
            Assert.Equal(50083m, row.AfterExchangeMoney);
            Assert.Equal(2083m, row.ExchangeDifferenceDr);
        }

        [Fact]
        public void TransferRequest_PayeeUnadjustedMoney_FromThePeriodsJournalsOnItsSubAccount()
        {
            BPContext context = CallContextAccessor.GetBPContext();
            // The session stays open only for the SQL and the journal inserts, and is closed
            // before the components are called.
            context.OpenSession();
            // 買掛金（科目 4）の補助科目 001 東西商事を振込先にする
            Execute(context, "INSERT INTO \"HojoUnion\" (\"Id\", \"Code\", \"Name\") VALUES (30, '001', '東西商事'); " +
                "INSERT INTO \"Hojo\" (\"Id\", \"KmkId\", \"Code\", \"ExtendedCode\", \"Name\", \"HojoUnionId\", \"BankTransferMode\") VALUES (30, 4, '001', '001', '東西商事', 30, " + (int)BankTransferMode.Create + ")");
            DAJournal daJournal = DAFactory.Instance.CreateDAJournal();
            // The purchase credits the payee 110,000 and the return debits it 10,000, so the April
            // net is 110,000 − 10,000 = 100,000.
            int purchase = daJournal.InsertWrapper(NewJournal(20260410, 1, 7, 0, 4, 30, 110000m), false).JournalHeader.Id;   // 仕入高 / 買掛金 東西商事
            int returned = daJournal.InsertWrapper(NewJournal(20260420, 2, 4, 30, 7, 0, 10000m), false).JournalHeader.Id;    // 返品：買掛金 東西商事 / 仕入高
            // Dated 20260505, after CalcDateTo 20260430, so it must neither add to the 100,000 nor
            // appear among the journal ids.
            daJournal.InsertWrapper(NewJournal(20260505, 3, 7, 0, 4, 30, 50000m), false);                                     // 期間外
            context.CloseSession();
            BusinessEntityResult<BEBankTransfer> created = BCFactory.Instance.CreateBCBankTransfer().Create(new BEBankTransfer { HojoUnionId = 30, HojoCode = "001", Name = "東西商事", Kana = "ﾄｳｻﾞｲｼﾖｳｼﾞ" });
            Assert.True(BusinessStatus.Completed == created.Status, created.ErrorMessage);
            BEBankTransfer transfer = created.Target;
            IBCBankTransferRequestForm bc = BCFactory.Instance.CreateBCBankTransferRequestForm();
            BEAccCondition condition = new BEAccCondition { CalcDateFrom = new IntDate(20260401), CalcDateTo = new IntDate(20260430) };
            BEAccOutputCondition outputCondition = new BEAccOutputCondition();

            // The period's transfer id list must hold exactly the one transfer just created.
            BusinessResult<List<int>> ids = bc.FindBankTransferIdList(condition, outputCondition);
            Assert.True(BusinessStatus.Completed == ids.Status, ids.ErrorMessage);
            Assert.Equal(new List<int> { transfer.Id }, ids.BusinessValue);
            // The sub-account and bank-transfer masters are read through their components and
            // passed in; the last list argument is empty.
            BIBankTransferRequestFormResult result = bc.ReadOutputBankTransfer(ids.BusinessValue, condition, outputCondition, AreaType.ThisArea,
                BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition()).Target, BCFactory.Instance.CreateBCBankTransfer().Find(new BEBankTransferCondition()).Target, new List<BEHojo>());

            Assert.True(BusinessStatus.Completed == result.Status, result.ErrorMessage);
            BEBankTransferRequestForm form = result.BankTransferRequestFormList.Single();
            Assert.Equal("東西商事", form.BankTransfer.Name);
            Assert.Equal(100000m, form.UnadjustedMoney);
            // The ids are sorted before comparing, so the order in the result does not matter; the
            // May journal's id must be absent.
            Assert.Equal(new[] { purchase, returned }, result.UpdateJournalHeaderIdList.OrderBy(id => id).ToArray());
        }

        /// <summary>
        /// Builds a registered two-line journal whose debit and credit share LineNumber 1,
        /// DrCrMatchNumber 1, department 1, tax class 1 and the same amount. Callers pass 0 as the
        /// sub-account id for a side without one.
        /// </summary>
        private static BEJournal NewJournal(int date, int number, int drKmkId, int drHojoId, int crKmkId, int crHojoId, decimal money)
        {
            BEJournal journal = new BEJournal();
            // InputAreaUserId 1 is the area-user row inserted by the constructor.
            journal.JournalHeader = new BEJournalHeader { Date = new IntDate(date), Number = number, State = JournalState.Rgt, InputAreaUserId = 1 };
            journal.JournalDataList.Add(new BEJournalData { DrCrMode = DrCrMode.Dr, LineNumber = 1, DrCrMatchNumber = 1, KmkId = drKmkId, HojoId = drHojoId, BuId = 1, TaxClassId = 1, Money = money });
            journal.JournalDataList.Add(new BEJournalData { DrCrMode = DrCrMode.Cr, LineNumber = 1, DrCrMatchNumber = 1, KmkId = crKmkId, HojoId = crHojoId, BuId = 1, TaxClassId = 1, Money = money });
            return journal;
        }

        /// <summary>
        /// Runs one SQL text without parameters in the context's current session and disposes the
        /// command afterwards.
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
