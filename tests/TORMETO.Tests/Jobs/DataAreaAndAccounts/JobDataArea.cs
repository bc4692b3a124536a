/*
 * Builds the shared data areas that job tests use and logs on to them, and gives those tests
 * helpers for checking results, entering past-year balances and adding system users. LogOn is the
 * entry point: it resets the call context and sets the application type. The first time a name is
 * seen it runs Create, which rebuilds the area through the same component steps a setup uses;
 * later calls only point the context at the area. The static set and its lock make that first-time
 * check happen once per name across test classes. Execute is the raw SQL path, used here for
 * schema scripts and rows the components do not write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using Xunit;

namespace TORMETO.Tests.Jobs.DataAreaAndAccounts
{
    /// <summary>
    /// ジョブのテストのデータ領域です。業務コンポーネントの作成の手順 (BCCommonDataArea.Create → BCAccDataArea.Modify →
    /// CompleteCreation → BCAreaUser.Create) で、名前ごとにテストの実行で一度だけ作り直します (初期データ入り、会社 001、
    /// 期間 2026/04/01～2027/03/31、利用者は責任者)。テストのクラスごとに別の名前と利用者を使います。
    /// </summary>
    internal static class JobDataArea
    {
        /// <summary>
        /// Names already built in this process; being static, the set lasts the whole test run and
        /// also serves as the lock object.
        /// </summary>
        private static readonly HashSet<string> s_Created = new HashSet<string>();

        /// <summary>
        /// データ領域を用意し、呼び出しの文脈をその領域と利用者にします。
        /// </summary>
        /// <param name="dataArea">データ領域名 (スキーマ名)</param>
        /// <param name="userId">利用者 ID</param>
        /// <returns>呼び出しの文脈</returns>
        internal static BPContext LogOn(string dataArea, string userId)
        {
            // Holding the lock through Create means two classes cannot build areas at the same
            // time.
            lock (s_Created)
            {
                // Clearing first drops whatever a previous test left in the context, so
                // GetBPContext returns a fresh one.
                CallContextAccessor.ClearBPContext();
                // Must be set before Create, which takes the area type and the default catalog
                // from ApplicationInfo.Type.
                ApplicationInfo.Type = ApplicationType.Acc20;
                BPContext context = CallContextAccessor.GetBPContext();
                // Add returns false for a name already in the set, so Create runs at most once per
                // name; the name is added before Create runs, so if Create throws, later LogOn
                // calls for that name do not retry it.
                if (s_Created.Add(dataArea))
                {
                    Create(context, dataArea, userId);
                }
                // Set after Create because Create itself changes LogOnUserId and LogOnDataArea.
                context.LogOnUserId = userId;
                context.LogOnDataArea = dataArea;
                return context;
            }
        }

        /// <summary>
        /// 処理結果がエラーでないことを確かめます。
        /// </summary>
        internal static T Ok<T>(T result) where T : BusinessResult
        {
            // The message carries the error code and text so that a failed assertion shows which
            // call failed; returning the result lets callers chain .Target.
            Assert.True(result.Status != BusinessStatus.Error, result.ErrorCode + " " + result.ErrorMessage);
            return result;
        }

        /// <summary>
        /// 過年度実績を IBCPastZan.Modify で入力します（過年度会計期間を作り、過年度実績の全体ロックを取って、解除します）。
        /// </summary>
        internal static void PastZan(params BEPastZan[] rows)
        {
            // The past accounting term is created before the lock is taken and before any row is
            // modified.
            Ok(BCFactory.Instance.CreateBCPastCompTerm().Initialize());
            // One lock on all of PastZan covers every row; it is released in finally, because Ok
            // throws when a row fails.
            BEExclusiveRecord all = new BEExclusiveRecord("PastZan", 0) { TargetMultipleKey = BCExclusiveRecord.AllKey };
            Ok(BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(all));
            try
            {
                foreach (BEPastZan row in rows)
                {
                    Ok(BCFactory.Instance.CreateBCPastZan().Modify(row));
                }
            }
            finally
            {
                BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(new List<BEExclusiveRecord> { all });
            }
        }

        /// <summary>
        /// システムの利用者を登録します (データ領域の利用者にするには、そのあと BCAreaUser.Create)。
        /// </summary>
        internal static void AddSystemUser(string userId)
        {
            BPContext context = CallContextAccessor.GetBPContext();
            context.OpenMasterSession();
            try
            {
                // ON CONFLICT DO NOTHING makes a second registration of the same user a no-op, so
                // repeated runs do not fail here.
                Execute(context, "INSERT INTO public.\"Common_App_SystemUser\" (\"UserId\", \"Name\", \"ShortName\", \"AppUserLevel\") VALUES (@p0, @p0, @p0, @p1) " +
                    "ON CONFLICT (\"UserId\") DO NOTHING", userId, (int)SystemUserLevel.Administrator);
            }
            finally
            {
                context.CloseSession();
            }
        }

        private static void Create(BPContext context, string dataArea, string userId)
        {
            context.OpenMasterSession();
            try
            {
                // Runs the common schema script every time an area is built, before any component
                // touches the common tables.
                Execute(context, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "00_common.sql")));
                // 前の実行で残った、この領域のロックを消す。
                Execute(context, "DELETE FROM public.\"Common_ExclusiveRecord\" WHERE \"DataArea\" = @p0", dataArea);
            }
            finally
            {
                context.CloseSession();
            }
            // The system user must exist before the last step can make it an area user.
            AddSystemUser(userId);
            // The component calls that follow run as this user.
            context.LogOnUserId = userId;
            IBCCommonDataArea areas = BCCommonFactory.Instance.CreateBCCommonDataArea();
            context.OpenMasterSession();
            try
            {
                // Erases a leftover area of the same name, so Create starts from nothing.
                if (areas.GetByName_Internal(dataArea, DataAreaStatus.All, false) != null)
                {
                    areas.CompleteErasure(dataArea);
                }
                BECommonDataAreaSetup setup = new BECommonDataAreaSetup { DataArea = new BECommonDataArea { Name = dataArea, AreaType = ApplicationInfo.Type.ToString() } };
                setup.SetDefaultCatalogFileNames(ApplicationInfo.Type);
                BECommonDataArea area = Ok(areas.Create(setup)).Target;
                // The created row is switched to Onlining and saved before the accounting side is
                // written outside the master session.
                area.Status = DataAreaStatus.Onlining;
                Ok(areas.Modify(area));
            }
            finally
            {
                context.CloseSession();
            }
            // Company 001 for the term 2026/04/01–2027/03/31, with three-digit, zero-filled
            // account codes.
            BEXComp xComp = new BEXComp
            {
                Comp = new BEComp
                {
                    Code = "001", Name = dataArea, Kana = "ﾃｽﾄ", Number = 1, StartDate = new IntDate(2026, 4, 1), EndDate = new IntDate(2027, 3, 31),
                    KmkCodeLength = 3, KmkCodeFillZero = true, DefaultKmkAttributePattern = 1, DataVersion = "5.50"
                },
                MonthRanges = new List<BEMonthRange>()
            };
            // Twelve monthly ranges: i=0 gives 2026/04/01–04/30 in quarter 1, half 1, and i=11
            // gives 2027/03/01–03/31 in quarter 11/3+1=4, half 11/6+1=2.
            for (int i = 0; i < 12; i++)
            {
                IntDate from = xComp.Comp.StartDate.AddMonths(i);
                xComp.MonthRanges.Add(new BEMonthRange
                {
                    OrderNumber = i + 1, Month = from.Month, Year = from.Year, State = true, FromDate = from, ToDate = from.AddMonths(1).AddDays(-1),
                    QuarterMode = (QuarterMode)(i / 3 + 1), HalfMode = (HalfMode)(i / 6 + 1)
                });
            }
            Ok(BCFactory.Instance.CreateBCAccDataArea().Modify(dataArea, xComp, 3));
            context.OpenMasterSession();
            try
            {
                // Creation is completed in a master session, after the accounting data has been
                // written.
                Ok(areas.CompleteCreation(dataArea));
            }
            finally
            {
                context.CloseSession();
            }
            // The area user is created inside the new area, so the context must point at that area
            // first.
            context.LogOnDataArea = dataArea;
            Ok(BCFactory.Instance.CreateBCAreaUser().Create(new BEAreaUser
            {
                UserId = userId, NameCache = userId, ShortNameCache = userId, AlterRight = AlterRight.Original, ApprovalRight = ApprovalLevel.Level9, JournalLockRight = true
            }));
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
