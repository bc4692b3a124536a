/*
 * Shows the accounting components from start to end against a database. Main uses raw SQL in a
 * master session to prepare common tables and a system user. It then deletes and rebuilds the data
 * area, sets up the company and its twelve month ranges, and marks the data area as created. From
 * that point it works only through factory-created components to add masters, post and change
 * journal slips, and print balances and a trial balance. Every component result passes through
 * Check, so the first error stops the run with an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Examples.Acc
{
    /// <summary>
    /// 会計の業務コンポーネント (001) の例です。BCFactory を通して、データ領域と会社、利用者、勘定科目・補助科目・部門を作り、
    /// 消費税区分を修正して、作ったマスターを読み直して表示します。続いて入力伝票を登録・修正し、検索し直した伝票とその日付残高・残高集計を表示します。
    /// </summary>
    internal static class Program
    {
        #region 定数

        /// <summary>利用者 ID</summary>
        private const string UserId = "example";

        #endregion

        #region メイン

        private static int Main(string[] args)
        {
            // The data area name can be passed as the first argument; otherwise a fixed default is
            // used.
            string dataArea = args.Length > 0 ? args[0] : "accexample";
            ApplicationInfo.Type = ApplicationType.Acc20;
            // The same context object is used throughout. It switches between master sessions and
            // the data area through its LogOn properties.
            BPContext context = CallContextAccessor.GetBPContext();

            // 共通のテーブル (public) と、データ領域の作成を許された利用者を用意する。
            context.OpenMasterSession();
            try
            {
                Execute(context, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "00_common.sql")));
                // ON CONFLICT DO NOTHING means a repeat run does not fail when the user row
                // already exists. @p0 to @p3 match the names that Execute gives its parameters.
                Execute(context, "INSERT INTO public.\"Common_App_SystemUser\" (\"UserId\", \"Name\", \"ShortName\", \"AppUserLevel\") VALUES (@p0, @p1, @p2, @p3) " +
                    "ON CONFLICT (\"UserId\") DO NOTHING", UserId, "例の利用者", "例", (int)SystemUserLevel.Administrator);
            }
            finally
            {
                // The session is closed in finally, so a failing script does not leave it open.
                context.CloseSession();
            }
            // Set only after the user row exists, so later calls run as that user.
            context.LogOnUserId = UserId;

            // データ領域を作り (テーブル作成スクリプト Schema\Acc20.sql と初期データ Schema\Acc20.InitialData.sql)、会社を設定して使用できる状態にする。
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            context.OpenMasterSession();
            try
            {
                // A data area left by an earlier run is erased completely, so each run starts from
                // a fresh data area.
                if (areas.GetByName_Internal(dataArea, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(dataArea);
                }
                BECommonDataAreaSetup setup = new BECommonDataAreaSetup { DataArea = new BECommonDataArea { Name = dataArea, AreaType = ApplicationInfo.Type.ToString() } };
                setup.SetDefaultCatalogFileNames(ApplicationInfo.Type);
                // The new area is switched to the Onlining status and saved before the company is
                // set up.
                BECommonDataArea area = Check(areas.Create(setup)).Target;
                area.Status = DataAreaStatus.Onlining;
                Check(areas.Modify(area));
            }
            finally
            {
                context.CloseSession();
            }
            // The company's period comes from StartDate and EndDate. The month ranges built below
            // start from StartDate.
            BEXComp xComp = new BEXComp
            {
                Comp = new BEComp
                {
                    Code = "001", Name = "株式会社トルメト例", Kana = "ﾄﾙﾒﾄﾚｲ", Number = 1, StartDate = new IntDate(2026, 4, 1), EndDate = new IntDate(2027, 3, 31),
                    KmkCodeLength = 3, KmkCodeFillZero = true, DefaultKmkAttributePattern = 1, DataVersion = "5.50",
                    // 伝票を部門（営業部）付きで入力するので、全科目を部門管理する。
                    BuManageMode = BuManageMode.All
                },
                MonthRanges = new List<BEMonthRange>()
            };
            // 期首からの 12 か月を月度にする。
            for (int i = 0; i < 12; i++)
            {
                // Month i starts i months after StartDate and ends one day before the next month
                // starts. QuarterMode is i/3+1 and HalfMode is i/6+1, so i=4 gives quarter 2 and
                // half 1, and i=11 gives quarter 4 and half 2.
                IntDate from = xComp.Comp.StartDate.AddMonths(i);
                xComp.MonthRanges.Add(new BEMonthRange
                {
                    OrderNumber = i + 1, Month = from.Month, Year = from.Year, State = true, FromDate = from, ToDate = from.AddMonths(1).AddDays(-1),
                    QuarterMode = (QuarterMode)(i / 3 + 1), HalfMode = (HalfMode)(i / 6 + 1)
                });
            }
            Check(BCFactory.Instance.CreateBCAccDataArea().Modify(dataArea, xComp, 3));
            context.OpenMasterSession();
            try
            {
                // Creation is completed in a master session. The data area becomes the log-on area
                // only after that.
                Check(areas.CompleteCreation(dataArea));
            }
            finally
            {
                context.CloseSession();
            }
            context.LogOnDataArea = dataArea;

            // 利用者をデータ領域の責任者 (ProgramLevel 0) にする。名前はシステムユーザーと同じもの。責任者は仕訳変更・削除権、承認権レベル 9、仕訳締切権を持つ。
            Check(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser { UserId = UserId, NameCache = "例の利用者", ShortNameCache = "例", AlterRight = AlterRight.Original, ApprovalRight = ApprovalLevel.Level9, JournalLockRight = true }));

            // 勘定科目・補助科目・部門を作る。
            BEKmk kmk = Check(BCFactory.Instance.CreateBCKmk().Create(new BEKmk
            {
                Code = "135", ExtendedCode = "135", Name = "当座預金", FormalName = "当座預金", Kana = "ﾄｳｻﾞﾖｷﾝ", KmkAttributeLinkNumber = 11110010, DrCrMode = DrCrMode.Dr, Pattern = 1, DrTaxClassId = 1, CrTaxClassId = 1, Deletable = true
            })).Target;
            // Two sub-accounts are created under the account just made; each pair holds a code and
            // a name.
            foreach (string[] hojo in new[] { new[] { "001", "東西銀行" }, new[] { "002", "南北銀行" } })
            {
                Check(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = kmk.Id, Code = hojo[0], ExtendedCode = hojo[0], Name = hojo[1], DrTaxClassId = 1, CrTaxClassId = 1 }, false));
            }
            foreach (string[] bu in new[] { new[] { "100", "営業部" }, new[] { "200", "管理部" } })
            {
                Check(BCFactory.Instance.CreateBCBu().Create(new BEBu { Code = bu[0], ExtendedCode = bu[0], Name = bu[1], Kana = bu[1], Deletable = true }));
            }

            // 初期データの消費税区分の名前を修正する (コード・略称・税率などはシステム管理の項目で、修正では保存した値のまま)。
            IBCTaxClass taxClasses = BCFactory.Instance.CreateBCTaxClass();
            // Indexing [0] expects the initial data to hold a tax class with this code; an empty
            // result throws.
            BETaxClass taxClass = Check(taxClasses.Find(new BETaxClassCondition { Code = "B5" })).Target[0];
            taxClass.Name = "課税売上10%(標準)";
            Check(taxClasses.Modify(taxClass));

            // 作ったマスターを読み直して表示する。
            BEComp comp = Check(BCFactory.Instance.CreateBCComp().Get()).Target;
            Console.WriteLine("データ領域 {0}: 会社 {1} {2} ({3}～{4})", dataArea, comp.Code, comp.Name, comp.StartDate, comp.EndDate);
            foreach (BEAreaUser user in Check(BCFactory.Instance.CreateBCAreaUser().Find(new BEAreaUserCondition())).Target)
            {
                Console.WriteLine("利用者 {0} {1}", user.UserId, user.NameCache);
            }
            foreach (BEKmk item in Check(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target)
            {
                Console.WriteLine("勘定科目 {0} {1} (補助科目 {2})", item.Code, item.Name, item.HojoCount);
            }
            foreach (BEHojo item in Check(BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { KmkId = kmk.Id })).Target)
            {
                Console.WriteLine("補助科目 {0}-{1} {2}", kmk.Code, item.Code, item.Name);
            }
            foreach (BEBu item in Check(BCFactory.Instance.CreateBCBu().Find(new BEBuCondition())).Target)
            {
                Console.WriteLine("部門 {0} {1}", item.Code, item.Name);
            }
            foreach (BETaxClass item in Check(taxClasses.Find(new BETaxClassCondition())).Target)
            {
                Console.WriteLine("消費税区分 {0} {1} {2} {3}%", item.Code, item.Name, item.Caption, item.Rate);
            }

            // 仕訳を入力する: 課税売上 10% (外税) の行を持つ入力伝票を 2 枚登録し、1 枚目の金額を修正する。消費税は初期データの仮受消費税の科目に計上される。
            List<BEKmk> kmks = Check(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target;
            // List.Find returns null when no account has the code, and the slip setup below then
            // fails on sales.Id or taxKmk.Id.
            BEKmk sales = kmks.Find(item => item.Code == "611");
            BEKmk taxKmk = kmks.Find(item => item.Code == "335");
            // The first sub-account in the result is used as the bank for the debit side.
            BEHojo bank = Check(BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { KmkId = kmk.Id })).Target[0];
            BEBu salesBu = Check(BCFactory.Instance.CreateBCBu().Find(new BEBuCondition())).Target.Find(item => item.Code == "100");
            IBCJournal journal = BCFactory.Instance.CreateBCJournal();
            List<int> slipIds = new List<int>();
            // Each entry holds the day of the month, the amount before tax and the summary text.
            foreach (object[] line in new[] { new object[] { 10, 100000m, "商品売上 東西商事" }, new object[] { 20, 50000m, "商品売上 南北商店" } })
            {
                BEInputSlip slip = new BEInputSlip();
                // The date falls in the company's first month range.
                slip.InputSlipHeader.Date = new IntDate(2026, 4, (int)line[0]);
                slip.InputSlipHeader.InputProgramClass = InputProgramClass.GeneralInputModeDay;
                slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
                slip.InputSlipHeader.InputMode = JournalInputMode.Normal;
                slip.InputSlipDataList.Add(new BEInputSlipData
                {
                    DrKmkId = kmk.Id, DrHojoId = bank.Id, DrBuId = salesBu.Id, DrTaxClassId = 1, DrMoney = (decimal)line[1] * 1.1m,
                    CrKmkId = sales.Id, CrBuId = salesBu.Id, CrTaxClassId = taxClass.Id, CrTaxCalcMode = TaxCalcMode.OutTax, CrTaxKmkId = taxKmk.Id, CrMoney = (decimal)line[1],
                    Summary = (string)line[2],
                });
                // The header Id of each new slip is kept so both slips can be searched for again.
                slipIds.Add(Check(journal.Create(slip)).Target.InputSlipHeader.Id);
            }
            BEInputSlipCondition slipCondition = new BEInputSlipCondition { JournalHeaderIdCollection = slipIds, JournalHeaderIdOperator = WhereQueryOperator.In };
            BEInputSlip first = Check(journal.Find(slipCondition)).Target[0];
            // Both sides change together so the slip still balances with the 10% tax: 120000 net
            // gives 132000 on the debit side, as 100000 gave 110000.
            first.InputSlipDataList[0].CrMoney = 120000m;
            first.InputSlipDataList[0].DrMoney = 132000m;
            // The Id that Modify returns is stored in place of the first slip's Id.
            slipIds[0] = Check(journal.Modify(first, false)).Target.InputSlipHeader.Id;

            // 入力した伝票を検索し直して、その日付残高と 4 月の残高集計を表示する。
            Dictionary<int, string> kmkNames = new Dictionary<int, string>();
            // Maps account Id to "code name" for printing. An Id not in this list makes the
            // lookups below throw KeyNotFoundException.
            kmks.ForEach(item => kmkNames[item.Id] = item.Code + " " + item.Name);
            foreach (BEInputSlip slip in Check(journal.Find(slipCondition)).Target)
            {
                foreach (BEInputSlipData data in slip.InputSlipDataList)
                {
                    Console.WriteLine("伝票 {0} No.{1}-{2}: 借方 {3} {4:N0} / 貸方 {5} {6:N0} (消費税 {7:N0}) {8}", slip.InputSlipHeader.Date.ToAccSeirekiString(), slip.InputSlipHeader.Number, data.LineNumber,
                        kmkNames[data.DrKmkId], data.DrMoney, kmkNames[data.CrKmkId], data.CrMoney, data.CrTaxMoney, data.Summary);
                }
            }
            foreach (BEDateZan zan in Check(BCFactory.Instance.CreateBCDateZan().Find(new BEDateZanCondition())).Target)
            {
                Console.WriteLine("日付残高 {0} {1}: 借方 {2:N0} 貸方 {3:N0}", zan.Date.ToAccSeirekiString(), kmkNames[zan.KmkId], zan.DrMoney, zan.CrMoney);
            }
            // The range is StartDate up to one month later minus one day, which is the first month
            // range.
            foreach (BEZanCalc zan in Check(BCFactory.Instance.CreateBCZanCalc().Calculate(new BEZanCalcCondition { CalcDateFrom = comp.StartDate, CalcDateTo = comp.StartDate.AddMonths(1).AddDays(-1) })).Target)
            {
                Console.WriteLine("4 月の残高 {0}: 前月残高 {1:N0} 借方 {2:N0} 貸方 {3:N0}", kmkNames[zan.KmkId], zan.ZenZanMoney, zan.DrMoney, zan.CrMoney);
            }

            // 入力した仕訳の 4 月の合計残高試算表（初期データの試算表パターン「標準」）を表示する。
            BITrialBalanceResult trialBalance = Check(BCFactory.Instance.CreateBCTrialBalance().CalculateOutput(TrialBalanceType.Normal,
                new BEAccCondition { TrialBalanceHeaderId = 1, CalcDateFrom = comp.StartDate, CalcDateTo = comp.StartDate.AddMonths(1).AddDays(-1), OtherCondition = { IsJournalCountEnable = true } },
                OutputSheetTypeFlags.BSType01 | OutputSheetTypeFlags.PLType01));
            // Balance sheet rows are printed first, then profit and loss rows.
            foreach (List<BETrialBalance> sheet in new[] { trialBalance.BSList, trialBalance.PLList })
            {
                foreach (BETrialBalance row in sheet)
                {
                    // Rows with account Id 0 have no account, so their ItemName is printed
                    // instead.
                    Console.WriteLine("試算表 {0}: 前月残高 {1:N0} 借方 {2:N0} 貸方 {3:N0} 残高 {4:N0}", row.KmkId != 0 ? row.Axis.Kmk.Name : row.ItemName, row.ZenZan, row.DrMoney, row.CrMoney, row.Zan);
                }
            }
            Console.WriteLine("試算表 借方合計 {0:N0} 貸方合計 {1:N0} 伝票 {2} 枚 貸借一致 {3}", trialBalance.DrTotal, trialBalance.CrTotal, trialBalance.JournalCount, trialBalance.IsBalance);
            // Errors never reach this return, because Check throws, and Main does not catch the
            // exception.
            return 0;
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// 処理結果がエラーなら、そのメッセージで終わる。
        /// </summary>
        private static T Check<T>(T result) where T : BusinessResult
        {
            // The message joins the error code and text of this result and of each nested
            // InnerResult, one per line, so the root cause is kept.
            if (result.Status == BusinessStatus.Error)
            {
                string message = result.ErrorCode + " " + result.ErrorMessage;
                for (BusinessResult inner = result.InnerResult; inner != null; inner = inner.InnerResult)
                {
                    message += Environment.NewLine + inner.ErrorCode + " " + inner.ErrorMessage;
                }
                throw new InvalidOperationException(message);
            }
            return result;
        }

        /// <summary>
        /// SQL を実行する。
        /// </summary>
        private static void Execute(BPContext context, string sql, params object[] values)
        {
            using (var command = context.CreateCommand(sql))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Parameters are named p0, p1, … in the order of values, to match @p0, @p1 in
                    // the SQL text.
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
