/*
 * Creates a full accounting data area for the budget-comparison and analysis tests and offers
 * helpers that post journals, create accounts and sub-accounts, store budgets and insert analysis
 * expressions in it. The constructor must finish first. It registers a system user, recreates the
 * area by name, writes the company with twelve monthly ranges, completes creation and logs on as
 * an area user. Every helper except InsertExpression, which writes by SQL, goes through a
 * component whose result passes Check. Any status other than Completed therefore throws with the
 * whole chain of error messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Tests.Jobs.BudgetComparisonAndAnalysis
{
    /// <summary>
    /// 予算実績対比と分析のテストが使うデータ領域です。データ領域と会社（2026/4/1～2027/3/31、月度 12、期は number）、利用者、
    /// 損益の科目を BCFactory で作り、仕訳を BCJournal で計上します。
    /// </summary>
    internal sealed class AnalysisDataArea : IDisposable
    {
        /// <summary>
        /// First day of the fiscal year; the company dates, the month ranges and the budget months
        /// are all derived from it.
        /// </summary>
        internal static readonly IntDate StartDate = new IntDate(2026, 4, 1);

        private readonly string m_UserId;

        internal AnalysisDataArea(string dataArea, short number = 1)
        {
            // The data area's name doubles as the user id, so each area has its own system and
            // area user.
            m_UserId = dataArea;
            // ApplicationInfo.Type is static. Acc20 set here also decides the area type and the
            // default catalog files below.
            ApplicationInfo.Type = ApplicationType.Acc20;
            CallContextAccessor.ClearBPContext();
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenMasterSession();
            try
            {
                Execute(context, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "00_common.sql")));
                // The user is added as administrator. ON CONFLICT DO NOTHING lets a second
                // instance with the same name reuse the existing row.
                Execute(context, "INSERT INTO public.\"Common_App_SystemUser\" (\"UserId\", \"Name\", \"ShortName\", \"AppUserLevel\") VALUES (@p0, @p0, @p0, @p1) " +
                    "ON CONFLICT (\"UserId\") DO NOTHING", m_UserId, (int)SystemUserLevel.Administrator);
            }
            finally
            {
                context.CloseSession();
            }
            context.LogOnUserId = m_UserId;
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            context.OpenMasterSession();
            try
            {
                // An existing area of the same name, in any status, is fully erased first, so
                // creation starts from nothing.
                if (areas.GetByName_Internal(dataArea, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(dataArea);
                }
                BECommonDataAreaSetup setup = new BECommonDataAreaSetup { DataArea = new BECommonDataArea { Name = dataArea, AreaType = ApplicationInfo.Type.ToString() } };
                setup.SetDefaultCatalogFileNames(ApplicationInfo.Type);
                BECommonDataArea area = Check(areas.Create(setup)).Target;
                // The area is set to Onlining after it is created and before the company data is
                // written.
                area.Status = DataAreaStatus.Onlining;
                Check(areas.Modify(area));
            }
            finally
            {
                context.CloseSession();
            }
            BEXComp xComp = new BEXComp
            {
                Comp = new BEComp
                {
                    Code = "001", Name = "分析", Kana = "ﾌﾞﾝｾｷ", Number = number, StartDate = StartDate, EndDate = StartDate.AddYears(1).AddDays(-1),
                    KmkCodeLength = 3, KmkCodeFillZero = true, DefaultKmkAttributePattern = 1, DataVersion = "5.50"
                },
                MonthRanges = new List<BEMonthRange>()
            };
            // i counts months from April. i = 0 gives April 2026, quarter 1, half 1; i = 3 gives
            // July, quarter 2; i = 6 gives October, quarter 3, half 2; i = 11 gives March 2027,
            // quarter 4. Each ToDate is the next start minus one day.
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
                // Creation is completed in a master session only after the company and months have
                // been written.
                Check(areas.CompleteCreation(dataArea));
            }
            finally
            {
                context.CloseSession();
            }
            // Only then does the context log on to the area, where the user gets approval level 9
            // and journal-lock rights.
            context.LogOnDataArea = dataArea;
            Check(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser { UserId = m_UserId, NameCache = m_UserId, ShortNameCache = m_UserId, AlterRight = AlterRight.Original, ApprovalRight = ApprovalLevel.Level9, JournalLockRight = true }));
        }

        /// <summary>
        /// 初期データの科目をコードで探します。
        /// </summary>
        internal BEKmk Kmk(string code)
        {
            // Reads every account and returns the first one whose code matches, or null when none
            // does.
            return Check(BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition())).Target.Find(kmk => kmk.Code == code);
        }

        /// <summary>
        /// 初期データの科目 like と同じ属性・貸借の科目を作ります。
        /// </summary>
        internal BEKmk CreateKmk(string code, string name, string like, KmkAttributeGroupType groupType, ConstantVariableCostMode costMode, decimal fixedCostRatio)
        {
            // like must be an existing code; otherwise model is null and reading its fields throws
            // NullReferenceException.
            BEKmk model = Kmk(like);
            // The attribute link number and debit/credit side are copied from the model account.
            // Group type, cost mode and fixed-cost ratio come from the caller.
            return Check(BCFactory.Instance.CreateBCKmk().Create(new BEKmk
            {
                Code = code, ExtendedCode = code, Name = name, FormalName = name, Kana = name, KmkAttributeLinkNumber = model.KmkAttributeLinkNumber, DrCrMode = model.DrCrMode, Pattern = 1,
                DrTaxClassId = 1, CrTaxClassId = 1, Deletable = true, UseMode = true, DisplayMode = true,
                GroupType = (long)groupType, ConstantVariableCostMode = costMode, FixedCostRatio = fixedCostRatio
            })).Target;
        }

        /// <summary>
        /// 振替仕訳を 1 行計上します（税なし、共通部門）。
        /// </summary>
        internal void Post(IntDate date, BEKmk dr, BEKmk cr, decimal money, int drHojoId = 0)
        {
            BEInputSlip slip = new BEInputSlip();
            slip.InputSlipHeader.Date = date;
            slip.InputSlipHeader.JournalClass = JournalClass.SlipIncomeExpenses;
            slip.InputSlipHeader.InputMode = JournalInputMode.Input;
            // Debit and credit carry the same money on department 1 and tax class 1, so the slip
            // balances. drHojoId defaults to 0.
            slip.InputSlipDataList.Add(new BEInputSlipData { LineNumber = 1, DrKmkId = dr.Id, DrHojoId = drHojoId, DrBuId = 1, DrMoney = money, DrTaxClassId = 1, CrKmkId = cr.Id, CrBuId = 1, CrMoney = money, CrTaxClassId = 1 });
            Check(BCFactory.Instance.CreateBCJournal().Create(slip));
        }

        /// <summary>
        /// 補助科目を作ります。
        /// </summary>
        internal int CreateHojo(BEKmk kmk, string code, string name)
        {
            Check(BCFactory.Instance.CreateBCHojo().Create(new BEHojo { KmkId = kmk.Id, Code = code, ExtendedCode = code, Name = name, Kana = name, DrTaxClassId = 1, CrTaxClassId = 1 }, false));
            // The id is obtained by re-reading the account's sub-accounts and matching the code.
            return Check(BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { KmkId = kmk.Id })).Target.Find(hojo => hojo.Code == code).Id;
        }

        /// <summary>
        /// 科目の予算（予算区分 1、月ごとの額）を BCBudget で登録します（予算の全体ロックを取って、解除します）。
        /// </summary>
        internal void Budget(BEKmk kmk, params decimal[] months)
        {
            BEBudget budget = new BEBudget { BudgetType = BudgetType.BudgetType1, KmkId = kmk.Id, BuId = 1, DistributionMode = DistributionMode.Equal };
            for (int i = 0; i < months.Length; i++)
            {
                // Value i goes to the month i months after April, so months[0] is April (4) and
                // months[11] is March (3).
                budget.MonthlyItem.Add(new BEBudgetMonthlyItem { Month = StartDate.AddMonths(i).Month, Money = months[i] });
            }
            // Takes the lock on all budget records. If Lock fails, Check throws before the try and
            // nothing is unlocked. Once the lock is held, the finally block releases it even when
            // Modify fails.
            BEExclusiveRecord all = new BEExclusiveRecord("Budget", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey };
            Check(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(all));
            try
            {
                Check(BCFactory.Instance.CreateBCBudget().Modify(budget));
            }
            finally
            {
                BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord> { all });
            }
        }

        /// <summary>
        /// 経営分析の指標式を 1 行登録します（BC は既存の行の修正だけなので SQL で入れます。初期データの同じ ID の行は置き換えます）。
        /// </summary>
        internal void InsertExpression(int id, string name, string expression, decimal standardValue)
        {
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenSession();
            try
            {
                // An upsert: a new id is inserted. An existing id keeps its UseMode and digit
                // settings but takes the new standard value, expression, index type and name. The
                // index type is always Profitability.
                Execute(context, "INSERT INTO \"BusinessAnalysisExpression\" (\"Id\", \"UseMode\", \"StandardValue\", \"Expression\", \"DecimalDigit\", \"IndexType\", \"IntegerDigit\", \"Name\") " +
                    "VALUES (@p0, true, @p1, @p2, 1, @p3, 3, @p4) ON CONFLICT (\"Id\") DO UPDATE SET \"StandardValue\" = @p1, \"Expression\" = @p2, \"IndexType\" = @p3, \"Name\" = @p4",
                    id, standardValue, expression, (int)IndexType.Profitability, name);
            }
            finally
            {
                context.CloseSession();
            }
        }

        /// <summary>
        /// Clears only the call context; the area stays until a constructor with the same name
        /// erases it.
        /// </summary>
        public void Dispose()
        {
            CallContextAccessor.ClearBPContext();
        }

        /// <summary>
        /// 処理結果がエラーなら、そのメッセージ（内側の結果を含む）で失敗させます。
        /// </summary>
        internal static T Check<T>(T result) where T : BusinessResult
        {
            if (result.Status != BusinessStatus.Completed)
            {
                string message = result.Status + " " + result.ErrorCode + " " + result.ErrorMessage;
                // Walks the inner results until InnerResult is null, adding one line of code and
                // message for each.
                for (BusinessResult inner = result.InnerResult; inner != null; inner = inner.InnerResult)
                {
                    message += Environment.NewLine + inner.ErrorCode + " " + inner.ErrorMessage;
                }
                throw new InvalidOperationException(message);
            }
            // Returns the same result so that callers can read Target inline.
            return result;
        }

        private static void Execute(BPContext context, string sql, params object[] values)
        {
            using (var command = context.CreateCommand(sql))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Values bind by position as p0, p1 and so on. One value may be referenced
                    // several times, as p0 is three times in the system-user insert.
                    command.Parameters.AddWithValue("p" + i, values[i]);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
