/*
 * Builds a fresh data area for financial-statement tests every time an instance is constructed,
 * and gives the tests account lookup and one-line posting through the component layer. Unlike
 * JobDataArea, it rebuilds on every construction and uses the area name as the user id too. Create
 * erases both the registered area and any schema of the same name, creates the area and company,
 * makes the user, then adds three accounts when the initial data lacks them. Kmk and Post work in
 * the current call context, and Dispose clears it, so instances belong in a using block. Check
 * throws InvalidOperationException with the whole chain of inner results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Tests.Jobs.FinancialStatements
{
    /// <summary>
    /// 決算書のテストが使うデータ領域です。データ領域（初期の勘定科目と帳票パターン）と会社（2026/4/1～2027/3/31、期は number）、利用者を
    /// BCFactory で作り、仕訳を BCJournal で計上します。
    /// </summary>
    internal sealed class FinancialStatementsDataArea : IDisposable
    {
        /// <summary>
        /// Start of the term; the company's end date and the twelve month ranges are derived from
        /// it.
        /// </summary>
        internal static readonly IntDate StartDate = new IntDate(2026, 4, 1);

        /// <summary>
        /// number goes into the company's Number; when the caller gives none it is 1.
        /// </summary>
        internal FinancialStatementsDataArea(string dataArea, short number = 1)
        {
            try
            {
                Create(dataArea, number);
            }
            catch
            {
                // 例外の出たコンストラクターは Dispose されないので、ここで呼び出しの文脈を消す
                CallContextAccessor.ClearBPContext();
                // A bare throw rethrows the original exception with its stack trace, after the
                // context has been cleared.
                throw;
            }
        }

        /// <summary>
        /// データ領域と会社、利用者を作ります。
        /// </summary>
        private static void Create(string dataArea, short number)
        {
            ApplicationInfo.Type = ApplicationType.Acc20;
            // The application type is set before the context is cleared and fetched again, so
            // everything that follows sees Acc20.
            CallContextAccessor.ClearBPContext();
            BPContext context = CallContextAccessor.GetBPContext();
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            context.OpenMasterSession();
            try
            {
                Execute(context, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "00_common.sql")));
                // The area name doubles as the system user id, and it is registered only once
                // across runs.
                Execute(context, "INSERT INTO public.\"Common_App_SystemUser\" (\"UserId\", \"Name\", \"ShortName\", \"AppUserLevel\") VALUES (@p0, @p0, @p0, @p1) " +
                    "ON CONFLICT (\"UserId\") DO NOTHING", dataArea, (int)SystemUserLevel.Administrator);
                // The erase, create and later component calls run as that user.
                context.LogOnUserId = dataArea;
                if (areas.GetByName_Internal(dataArea, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(dataArea);
                }
                // 中断した実行が残したスキーマも消す
                Execute(context, "DROP SCHEMA IF EXISTS \"" + dataArea + "\" CASCADE");
                // The area is created only after both the registered area and the schema have been
                // removed.
                BECommonDataAreaSetup setup = new BECommonDataAreaSetup { DataArea = new BECommonDataArea { Name = dataArea, AreaType = ApplicationInfo.Type.ToString() } };
                setup.SetDefaultCatalogFileNames(ApplicationInfo.Type);
                BECommonDataArea area = Check(areas.Create(setup)).Target;
                area.Status = DataAreaStatus.Onlining;
                Check(areas.Modify(area));
            }
            finally
            {
                context.CloseSession();
            }
            // EndDate is StartDate plus one year minus one day, so 2026/04/01 gives 2027/03/31.
            BEXComp xComp = new BEXComp
            {
                Comp = new BEComp
                {
                    Code = "001", Name = "決算書", Kana = "ｹｯｻﾝｼｮ", Number = number, StartDate = StartDate, EndDate = StartDate.AddYears(1).AddDays(-1),
                    KmkCodeLength = 3, KmkCodeFillZero = true, DefaultKmkAttributePattern = 1, DataVersion = "5.50"
                },
                MonthRanges = new List<BEMonthRange>()
            };
            // The same monthly layout as JobDataArea: i=6 gives 2026/10/01–10/31 in quarter 3,
            // half 2.
            for (int i = 0; i < 12; i++)
            {
                IntDate from = StartDate.AddMonths(i);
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
                Check(areas.CompleteCreation(dataArea));
            }
            finally
            {
                context.CloseSession();
            }
            // The area user has to be created inside the new area, and the account calls that
            // follow read it too.
            context.LogOnDataArea = dataArea;
            Check(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser { UserId = dataArea, NameCache = dataArea, ShortNameCache = dataArea, AlterRight = AlterRight.Original, ApprovalRight = ApprovalLevel.Level9, JournalLockRight = true }));
            // 仕訳の計上に要る仮払消費税・仮受消費税・諸口（初期データに無いときだけ作る）
            List<BEKmk> kmks = Check(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target;
            // Each entry holds code, name, debit/credit side and attribute link number, cast back
            // to their types below.
            foreach (object[] kmk in new[] { new object[] { "191", "仮払消費税", DrCrMode.Dr, 11150100 }, new object[] { "391", "仮受消費税", DrCrMode.Cr, 12120420 }, new object[] { "999", "諸口", DrCrMode.Dr, 19900010 } })
            {
                // Existing accounts are matched by link number, not by code, so an account that
                // already has that link under another code is kept and none is created.
                if (kmks.Exists(item => item.KmkAttributeLinkNumber == (int)kmk[3]))
                {
                    continue;
                }
                // The name also fills FormalName and Kana.
                Check(BCFactory.Instance.CreateBCKmk().Create(new BEKmk
                {
                    Code = (string)kmk[0], ExtendedCode = (string)kmk[0], Name = (string)kmk[1], FormalName = (string)kmk[1], Kana = (string)kmk[1], KmkAttributeLinkNumber = (int)kmk[3],
                    DrCrMode = (DrCrMode)kmk[2], Pattern = 1, DrTaxClassId = 1, CrTaxClassId = 1, Deletable = true, UseMode = true, DisplayMode = true
                }));
            }
        }

        /// <summary>
        /// 初期データの科目をコードで探します。
        /// </summary>
        internal BEKmk Kmk(string code)
        {
            // Fetches the whole account list on every call; List.Find returns null when no code
            // matches, and then .Id in Post throws.
            return Check(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.Find(kmk => kmk.Code == code);
        }

        /// <summary>
        /// 振替仕訳を 1 行計上します（税なし）。
        /// </summary>
        internal void Post(IntDate date, string drCode, string crCode, decimal money)
        {
            // Posts one line with the same amount on both sides, department 1 and tax class 1, and
            // looks up each account code with a full Find.
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = date;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Manual;
            slip.InputSlipDataList.Add(new BEInputSlipData { LineNumber = 1, DrKmkId = Kmk(drCode).Id, DrBuId = 1, CrBuId = 1, DrMoney = money, DrTaxClassId = 1, CrKmkId = Kmk(crCode).Id, CrMoney = money, CrTaxClassId = 1 });
            Check(BCFactory.Instance.CreateBCJournal().Create(slip));
        }

        public void Dispose()
        {
            // Clears the call context the constructor set up, so the next test starts without this
            // area or user.
            CallContextAccessor.ClearBPContext();
        }

        /// <summary>
        /// 処理結果がエラーなら、そのメッセージ（内側の結果を含む）で失敗させます。
        /// </summary>
        internal static T Check<T>(T result) where T : BusinessResult
        {
            // Walks the InnerResult chain: an outer error E1 with an inner error E2 gives "E1
            // text", a new line, then "E2 text".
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

        private static void Execute(BPContext context, string sql, params object[] values)
        {
            using (var command = context.CreateCommand(sql))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
