/*
 * Manages data areas, each being a row in public."Common_App_DataArea" plus a PostgreSQL schema of
 * the same name. Creation takes two steps: Create registers the row in MaintenanceMode, creates
 * the schema and runs the table and initial-data scripts inside it. CompleteCreation then lets
 * plugins fill in the company information and sets the status to Normal. Lock, Unlock and Erase
 * change the status through ChangeStatus, which can require a current status, and CompleteErasure
 * drops the schema and the row. All reads go through Select and Read and all writes through Save,
 * and both take their column lists from Columns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// データ領域 (public."Common_App_DataArea" の行と、同じ名前の PostgreSQL スキーマ) のビジネスコンポーネントです。
    /// 状態が Normal でないデータ領域 (使用不可、試用期間満了、メンテナンス中など) は、Normal を指定した取得では返しません。
    /// </summary>
    public class BCCommonDataArea : IBCCommonDataArea
    {
        #region 定数

        private const string ErrCode = "CMDAR";
        /// <summary>
        /// Save relies on Name coming first and UpdateTime last: it binds the first 26 names to its
        /// values and writes UpdateTime with now().
        /// </summary>
        private const string Columns = "\"Name\", \"Status\", \"DataVersion\", \"AreaType\", \"CompanyCode\", \"CompanyName\", \"CompanyKana\", \"CompanyDescription\", " +
            "\"CompanyType\", \"CompanyTerm\", \"CompanyTermStart\", \"CompanyTermEnd\", \"CompanyKoyomi\", \"IntegrationId\", \"CompanyChainId\", \"IdentityName\", " +
            "\"CompanyInt1\", \"CompanyInt2\", \"CompanyInt3\", \"CompanyInt4\", \"CompanyInt5\", " +
            "\"CompanyString1\", \"CompanyString2\", \"CompanyString3\", \"CompanyString4\", \"CompanyString5\", \"UpdateTime\"";

        #endregion

        #region 取得

        /// <summary>
        /// 使用できる (Normal の) データ領域か、作成の途中 (Onlining) のデータ領域を名前で取得します
        /// (BCAccDataArea.Modify は作成中の領域を読みます)。
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>データ領域 (無いか使用できなければ null)</returns>
        public BECommonDataArea GetByName_Internal(string name)
        {
            BECommonDataArea area = GetByName_Internal(name, null, false);
            // Onlining is accepted besides Normal; any other status, such as Invalid or
            // MaintenanceMode, yields null as if the area did not exist.
            return area != null && (area.Status == DataAreaStatus.Normal || area.Status == DataAreaStatus.Onlining) ? area : null;
        }

        /// <summary>
        /// 状態を指定してデータ領域を名前で取得します。
        /// </summary>
        /// <param name="name">名前</param>
        /// <param name="status">状態 (null か All ならどの状態でも)</param>
        /// <param name="forUpdate">行をロックする場合 true</param>
        /// <returns>データ領域 (無いか状態が違えば null)</returns>
        public BECommonDataArea GetByName_Internal(string name, DataAreaStatus? status, bool forUpdate)
        {
            // With forUpdate, FOR UPDATE locks the selected row for the rest of the current
            // transaction.
            return Select("\"Name\" = @p0 AND (@p1::integer IS NULL OR \"Status\" = @p1)" + (forUpdate ? " FOR UPDATE" : string.Empty),
                name, StatusFilter(status)).FirstOrDefault();
        }

        /// <summary>
        /// データ領域を検索します。
        /// </summary>
        /// <param name="condition">条件 (null ならすべて)</param>
        /// <returns>データ領域</returns>
        public BusinessEntityResult<List<BECommonDataArea>> Find(BECommonDataAreaCondition condition)
        {
            // A null condition turns both filters off and returns every registered area in any
            // status.
            condition = condition ?? new BECommonDataAreaCondition();
            return new BusinessEntityResult<List<BECommonDataArea>>
            {
                Target = Select("(@p0::text IS NULL OR \"Name\" = @p0) AND (@p1::integer IS NULL OR \"Status\" = @p1)", condition.Name, StatusFilter(condition.Status))
            };
        }

        /// <summary>
        /// 種類と状態を指定してデータ領域を検索します。
        /// </summary>
        /// <param name="areaType">種類</param>
        /// <param name="status">状態 (null か All ならどの状態でも)</param>
        /// <returns>データ領域</returns>
        public BusinessEntityResult<List<BECommonDataArea>> FindLegacies_Internal(string areaType, DataAreaStatus? status)
        {
            return new BusinessEntityResult<List<BECommonDataArea>>
            {
                Target = Select("\"AreaType\" = @p0 AND (@p1::integer IS NULL OR \"Status\" = @p1)", areaType, StatusFilter(status))
            };
        }

        /// <summary>
        /// データ領域に登録されたアドインのうち、名前が指定した文字列で始まるものを検索します。
        /// </summary>
        /// <param name="addin">アドインの名前の先頭</param>
        /// <param name="dataArea">データ領域</param>
        /// <returns>アドイン (ID とデータのバージョン)</returns>
        public BusinessEntityResult<List<BECommonDataAreaAddin>> FindLegacyAddins(string addin, string dataArea)
        {
            // The SQL uses @p1 before @p0: the addin prefix is the first argument and binds to @p0
            // in starts_with, and the data area name binds to @p1. Matching is by prefix, so "Ab"
            // matches both "Ab" and "Abc".
            return new BusinessEntityResult<List<BECommonDataAreaAddin>>
            {
                Target = CommonDb.Query(false, "SELECT \"Addin\", \"DataVersion\" FROM public.\"Common_App_DataAreaAddin\" WHERE \"DataArea\" = @p1 AND starts_with(\"Addin\", @p0) ORDER BY \"Addin\"",
                    reader => new BECommonDataAreaAddin { AddinId = reader.GetString(0), DataVersion = CommonDb.GetString(reader, 1) }, addin, dataArea)
            };
        }

        #endregion

        #region 作成・変更

        /// <summary>
        /// データ領域を作成します。スキーマを作り、テーブル作成スクリプトと初期データを実行して、メンテナンス中 (MaintenanceMode) の状態で登録します。
        /// 使用できるようにするには CompleteCreation を呼びます。
        /// </summary>
        /// <param name="setup">設定</param>
        /// <returns>作成したデータ領域</returns>
        public BusinessEntityResult<BECommonDataArea> Create(BECommonDataAreaSetup setup)
        {
            BusinessEntityResult<BECommonDataArea> result = new BusinessEntityResult<BECommonDataArea>();
            BECommonDataArea area = setup.DataArea;
            // Name checks come before plugins run or anything is written, so a rejected name
            // leaves no row or schema behind.
            if (!BECommonDataArea.ValidateName(area.Name))
            {
                result.SetErrorInfo(ErrCode + "010" + "002", "データ領域名[" + area.Name + "]は使用できません。");
                return result;
            }
            if (Select("\"Name\" = @p0", area.Name).Count > 0)
            {
                result.SetErrorInfo(ErrCode + "010" + "001", ErrorMessageConstraint.GetExistsDataAreaMessage1(area.Name));
                return result;
            }
            foreach (IBCAppDataAreaPlugin plugin in AppPlugins.Create<IBCAppDataAreaPlugin>())
            {
                // Plugins may fill in or change the area's information before it is saved; the
                // status set just after overrides any status they set.
                plugin.OnMakeDataAreaInfo(area);
            }
            area.Status = DataAreaStatus.MaintenanceMode;
            // The row is inserted before the schema exists and is marked MaintenanceMode, so the
            // Normal/Onlining lookup returns null for it during setup.
            Save(area, true);
            // The name goes into the DDL through BCDatabaseManager.Quote because a schema name
            // cannot be bound as a parameter.
            CommonDb.Execute(false, "CREATE SCHEMA " + BCDatabaseManager.Quote(area.Name));
            // Without an existing table script file, the schema is left empty, yet the area is
            // still registered and returned.
            if (!string.IsNullOrEmpty(setup.TableCatalogFile) && File.Exists(setup.TableCatalogFile))
            {
                BPContext context = CallContextAccessor.GetBPContext();
                // Switching the context makes the scripts run in the new area's schema. The
                // finally block switches back even when a script fails, and the row and schema
                // created above stay in place.
                context.ChangeDatabase(area.Name);
                try
                {
                    CommonDb.Execute(false, File.ReadAllText(setup.TableCatalogFile));
                    // 初期データ (期末更新の新しい領域のように指定が空なら入れません)
                    if (!string.IsNullOrEmpty(setup.InitialDataCatalogFile) && File.Exists(setup.InitialDataCatalogFile))
                    {
                        CommonDb.Execute(false, File.ReadAllText(setup.InitialDataCatalogFile));
                    }
                }
                finally
                {
                    context.ChangeBackDatabase();
                }
            }
            result.Target = area;
            return result;
        }

        /// <summary>
        /// 作成したデータ領域を使用できる状態 (Normal) にします。
        /// データ領域の情報 (会社名、期間など) は、領域に登録された会社情報からプラグインで作ります。
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>データ領域</returns>
        public BusinessEntityResult<BECommonDataArea> CompleteCreation(string name)
        {
            // Status is ignored here because the area is still in MaintenanceMode.
            BECommonDataArea area = GetByName_Internal(name, null, false);
            if (area != null)
            {
                BPContext context = CallContextAccessor.GetBPContext();
                // Plugins run in a master session switched to the new area, so they can read the
                // company information stored there. CloseSession in the finally block ends that
                // session even if a plugin throws.
                context.OpenMasterSession();
                try
                {
                    context.ChangeDatabase(name);
                    foreach (IBCAppDataAreaPlugin plugin in AppPlugins.Create<IBCAppDataAreaPlugin>())
                    {
                        plugin.OnMakeDataAreaInfo(area);
                    }
                }
                finally
                {
                    context.CloseSession();
                }
                // Save keeps the status read above; the move to Normal is done by ChangeStatus.
                // ChangeStatus also runs when the name is not registered, and then reports an
                // error.
                Save(area, false);
            }
            return ChangeStatus(name, DataAreaStatus.Normal, null);
        }

        /// <summary>
        /// データ領域をこのアプリケーションのデータバージョンにコンバートします。
        /// </summary>
        /// <param name="setup">設定 (KeepDataAreaStatus なら状態を変えません)</param>
        /// <returns>データ領域</returns>
        public BusinessEntityResult<BECommonDataArea> Convert(BECommonDataAreaSetup setup)
        {
            BusinessEntityResult<BECommonDataArea> result = new BusinessEntityResult<BECommonDataArea>();
            // The row is read with FOR UPDATE and in any status, so areas under maintenance can
            // also be converted.
            BECommonDataArea area = GetByName_Internal(setup.DataArea.Name, null, true);
            if (area == null)
            {
                result.SetErrorInfo(ErrCode + "040" + "003", ErrorMessageConstraint.GetNotExistMessage2("データ領域", setup.DataArea.Name));
                return result;
            }
            VersionSettings version = VersionSettings.FromFile();
            foreach (IBCAppConvertPlugin plugin in AppPlugins.Create<IBCAppConvertPlugin>())
            {
                // Each conversion plugin runs before DataVersion is replaced, so it still sees the
                // area's old version.
                plugin.OnConvertDataArea(area, version);
            }
            area.DataVersion = version.AreaDataVersion;
            if (!setup.KeepDataAreaStatus)
            {
                area.Status = DataAreaStatus.Normal;
            }
            Save(area, false);
            result.Target = area;
            return result;
        }

        /// <summary>
        /// データ領域の情報を修正します。
        /// </summary>
        /// <param name="dataArea">データ領域</param>
        /// <returns>データ領域</returns>
        public BusinessEntityResult<BECommonDataArea> Modify(BECommonDataArea dataArea)
        {
            BusinessEntityResult<BECommonDataArea> result = new BusinessEntityResult<BECommonDataArea>();
            // Save updates by Name, so 0 affected rows means no area with that name is registered.
            if (Save(dataArea, false) == 0)
            {
                result.SetErrorInfo(ErrCode + "020" + "003", ErrorMessageConstraint.GetNotExistMessage2("データ領域", dataArea.Name));
                return result;
            }
            result.Target = dataArea;
            return result;
        }

        /// <summary>
        /// 使用できる (Normal の) データ領域を使用不可 (Invalid) にしてロックします。ほかの状態ならエラーです。
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>処理結果</returns>
        public BusinessResult Lock(string name)
        {
            // Requiring Normal as the current status makes the update match nothing, and so fail,
            // unless the area is Normal right now.
            return ChangeStatus(name, DataAreaStatus.Invalid, DataAreaStatus.Normal);
        }

        /// <summary>
        /// ロックしたデータ領域 (Invalid) を使用できる状態に戻します。
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>処理結果</returns>
        public BusinessResult Unlock(string name)
        {
            return ChangeStatus(name, DataAreaStatus.Normal, DataAreaStatus.Invalid);
        }

        /// <summary>
        /// データ領域を削除中 (Invalid) にします。
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>処理結果</returns>
        public BusinessResult Erase(string name)
        {
            // No current status is required, so any area, locked or not, is set to Invalid.
            return ChangeStatus(name, DataAreaStatus.Invalid, null);
        }

        /// <summary>
        /// データ領域のスキーマと登録を削除します。
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>処理結果</returns>
        public BusinessResult CompleteErasure(string name)
        {
            // IF EXISTS and CASCADE let the drop succeed when the schema is already gone or still
            // holds tables; the registration row is deleted afterwards.
            CommonDb.Execute(false, "DROP SCHEMA IF EXISTS " + BCDatabaseManager.Quote(name) + " CASCADE");
            CommonDb.Execute(false, "DELETE FROM public.\"Common_App_DataArea\" WHERE \"Name\" = @p0", name);
            return new BusinessResult();
        }

        /// <summary>
        /// データ領域の領域ユーザーの写し (名前、略称、認証の方法、権限レベル) をシステムユーザーに合わせます。
        /// adjustUnUser なら、システムユーザーが無くなった領域ユーザーをプラグインに知らせてから削除 (Deleted) にします。
        /// </summary>
        /// <param name="name">データ領域</param>
        /// <param name="adjustUnUser">システムユーザーが無い領域ユーザーも扱う場合 true</param>
        /// <returns>処理結果</returns>
        public BusinessResult CorrectAreaUsers_Internal(string name, bool adjustUnUser)
        {
            BPContext context = CallContextAccessor.GetBPContext();
            context.ChangeDatabase(name);
            try
            {
                // One UPDATE joins every area user to the non-deleted system user with the same
                // UserId; area users without such a match keep their old caches.
                CommonDb.Execute(false, "UPDATE \"Common_App_AreaUser\" a SET \"NameCache\" = s.\"Name\", \"ShortNameCache\" = s.\"ShortName\", " +
                    "\"AppCertifyCache\" = s.\"AppCertify\", \"AppUserLevelCache\" = s.\"AppUserLevel\" FROM public.\"Common_App_SystemUser\" s WHERE s.\"UserId\" = a.\"UserId\" AND NOT s.\"Deleted\"");
                if (adjustUnUser)
                {
                    BCCommonAreaUser areaUsers = new BCCommonAreaUser();
                    foreach (BECommonAreaUser missing in areaUsers.FindMissing())
                    {
                        // An area user is deleted only if no plugin answers Error. With no plugins
                        // at all, All returns true and the user is deleted. New plugin instances
                        // are created for each missing user.
                        bool erase = AppPlugins.Create<IBCAppAreaUserMissingPlugin>().All(p => p.OnMissingAreaUserErasing(missing).Status != BusinessStatus.Error);
                        if (erase)
                        {
                            areaUsers.SetStatus(missing, AreaUserStatus.Deleted);
                        }
                    }
                }
            }
            finally
            {
                context.ChangeBackDatabase();
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 復元するデータがこのアプリケーションで扱えるかどうかを検証します。
        /// データバージョンがこのアプリケーションより新しければ Error (エラー) です。
        /// </summary>
        /// <param name="dataVersion">復元するデータのバージョン</param>
        /// <param name="companyChainId">復元する会社の連結 ID</param>
        /// <returns>処理結果</returns>
        public BusinessResult ValidateRecoveryTarget(string dataVersion, Guid companyChainId)
        {
            BusinessResult result = new BusinessResult();
            // A positive comparison means the data's version is newer than this application's
            // AreaDataVersion; equal or older versions pass.
            if (VersionSettings.Compare(dataVersion, VersionSettings.FromFile().AreaDataVersion) > 0)
            {
                result.SetErrorInfo(ErrCode + "050" + "022", "復元するデータのバージョン[" + dataVersion + "]はこのアプリケーションより新しいため復元できません。");
            }
            return result;
        }

        #endregion

        #region 内部処理

        private static object StatusFilter(DataAreaStatus? status)
        {
            // Null and All both become a null parameter, which the "::integer IS NULL" tests in
            // the queries treat as no status filter.
            return status == null || status == DataAreaStatus.All ? null : (int)status.Value;
        }

        private BusinessEntityResult<BECommonDataArea> ChangeStatus(string name, DataAreaStatus status, DataAreaStatus? from)
        {
            BusinessEntityResult<BECommonDataArea> result = new BusinessEntityResult<BECommonDataArea>();
            // With from null, any current status is overwritten; otherwise the row must currently
            // have that status. UpdateTime comes from the database clock.
            int count = CommonDb.Execute(false, "UPDATE public.\"Common_App_DataArea\" SET \"Status\" = @p1, \"UpdateTime\" = now() WHERE \"Name\" = @p0 AND (@p2::integer IS NULL OR \"Status\" = @p2)",
                name, (int)status, from == null ? null : (int)from.Value);
            // Zero rows means either the name is unknown or its status was not the required one;
            // both cases give the same error.
            if (count == 0)
            {
                result.SetErrorInfo(ErrCode + "030" + "017", ErrorMessageConstraint.GetDataAreaInfoStatus("データ領域", name));
                return result;
            }
            // The row is read again so the result carries the stored status and UpdateTime.
            result.Target = GetByName_Internal(name, null, false);
            return result;
        }

        private static int Save(BECommonDataArea a, bool insert)
        {
            // The values follow the order of Columns up to CompanyString5; CompanyChainId is
            // stored as text and parsed back by Read.
            object[] values =
            {
                a.Name, (int)a.Status, a.DataVersion, a.AreaType, a.CompanyCode, a.CompanyName, a.CompanyKana, a.CompanyDescription,
                a.CompanyType, a.CompanyTerm, a.CompanyTermStart, a.CompanyTermEnd, a.CompanyKoyomi, a.IntegrationId, a.CompanyChainId.ToString(), a.IdentityName,
                a.CompanyInt1, a.CompanyInt2, a.CompanyInt3, a.CompanyInt4, a.CompanyInt5,
                a.CompanyString1, a.CompanyString2, a.CompanyString3, a.CompanyString4, a.CompanyString5
            };
            // Columns holds 27 names and values 26, so Take leaves out UpdateTime, which both
            // statements set with now().
            string[] names = Columns.Split(',').Select(c => c.Trim()).Take(values.Length).ToArray();
            // The entity's UpdateTime comes from the local clock, while the stored value comes
            // from the database's now().
            a.UpdateTime = DateTime.Now;
            if (insert)
            {
                return CommonDb.Execute(false, "INSERT INTO public.\"Common_App_DataArea\" (" + string.Join(", ", names) + ", \"UpdateTime\") VALUES (" +
                    string.Join(", ", names.Select((n, i) => "@p" + i)) + ", now())", values);
            }
            // Skip(1) leaves Name out of the SET list, and i + 1 pairs each remaining column with
            // its value, e.g. "Status" = @p1. Name binds to @p0 in the WHERE clause.
            return CommonDb.Execute(false, "UPDATE public.\"Common_App_DataArea\" SET " + string.Join(", ", names.Skip(1).Select((n, i) => n + " = @p" + (i + 1))) +
                ", \"UpdateTime\" = now() WHERE \"Name\" = @p0", values);
        }

        private static List<BECommonDataArea> Select(string where, params object[] values)
        {
            // where is concatenated into the SQL, and its @pN placeholders bind to values in
            // order.
            return CommonDb.Query(false, "SELECT " + Columns + " FROM public.\"Common_App_DataArea\" WHERE " + where, Read, values);
        }

        private static BECommonDataArea Read(NpgsqlDataReader r)
        {
            // Indexes follow Columns; a null CompanyChainId reads back as Guid.Empty, and the text
            // columns go through CommonDb.GetString.
            return new BECommonDataArea
            {
                Name = r.GetString(0), Status = (DataAreaStatus)r.GetInt32(1), DataVersion = CommonDb.GetString(r, 2), AreaType = CommonDb.GetString(r, 3),
                CompanyCode = CommonDb.GetString(r, 4), CompanyName = CommonDb.GetString(r, 5), CompanyKana = CommonDb.GetString(r, 6), CompanyDescription = CommonDb.GetString(r, 7),
                CompanyType = r.GetInt16(8), CompanyTerm = r.GetInt32(9), CompanyTermStart = r.GetInt32(10), CompanyTermEnd = r.GetInt32(11), CompanyKoyomi = r.GetInt32(12),
                IntegrationId = CommonDb.GetString(r, 13), CompanyChainId = r.IsDBNull(14) ? Guid.Empty : Guid.Parse(r.GetString(14)), IdentityName = CommonDb.GetString(r, 15),
                CompanyInt1 = r.GetInt32(16), CompanyInt2 = r.GetInt32(17), CompanyInt3 = r.GetInt32(18), CompanyInt4 = r.GetInt32(19), CompanyInt5 = r.GetInt32(20),
                CompanyString1 = CommonDb.GetString(r, 21), CompanyString2 = CommonDb.GetString(r, 22), CompanyString3 = CommonDb.GetString(r, 23),
                CompanyString4 = CommonDb.GetString(r, 24), CompanyString5 = CommonDb.GetString(r, 25), UpdateTime = r.GetDateTime(26)
            };
        }

        #endregion
    }
}
