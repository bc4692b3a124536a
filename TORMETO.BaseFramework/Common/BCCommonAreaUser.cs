/*
 * Manages area user rows in "Common_App_AreaUser", each linked to a system user by UserId and
 * holding cached copies of that user's name, short name, certify type and level. Every query goes
 * through Select, whose optional filters are switched off by null or zero arguments, and Read maps
 * rows back in the order of Columns. Create and Modify refresh the caches from the system user,
 * stamp UpdateTime, write the row and then notify each IBCAppAreaUserPlugin; Disable notifies
 * after its status change. The *_Internal variants run the same logic with the context switched to
 * another data area and then switch back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 領域ユーザー (現在のデータ領域の "Common_App_AreaUser") のビジネスコンポーネントです。
    /// 作成・修正・利用停止は IBCAppAreaUserPlugin のプラグインに知らせます。
    /// </summary>
    public class BCCommonAreaUser : IBCCommonAreaUser
    {
        #region 定数

        private const string ErrCode = "BCAUS";
        /// <summary>
        /// The order of these columns, the parameter order in Values and the reader indexes in Read
        /// must all agree.
        /// </summary>
        private const string Columns = "\"Id\", \"UserId\", \"NameCache\", \"ShortNameCache\", \"AppCertifyCache\", \"AppUserLevelCache\", \"ProgramLevel\", \"Status\", \"UpdateTime\"";

        #endregion

        #region 検索

        /// <summary>
        /// 現在のデータ領域の領域ユーザーを検索します。
        /// </summary>
        /// <param name="condition">条件 (null ならすべて)</param>
        /// <returns>領域ユーザー</returns>
        public BusinessEntityResult<List<BECommonAreaUser>> Find(BECommonAreaUserCondition condition)
        {
            return new BusinessEntityResult<List<BECommonAreaUser>> { Target = Select(condition ?? new BECommonAreaUserCondition()) };
        }

        /// <summary>
        /// 現在のデータ領域の領域ユーザーの数を取得します。
        /// </summary>
        /// <param name="condition">条件 (null ならすべて)</param>
        /// <returns>数</returns>
        public BusinessIntResult GetCount(BECommonAreaUserCondition condition)
        {
            return new BusinessIntResult { BusinessValue = Select(condition ?? new BECommonAreaUserCondition()).Count };
        }

        /// <summary>
        /// ログオンしているユーザーの、利用できる領域ユーザーを取得します。無ければ null です。
        /// </summary>
        /// <returns>領域ユーザー</returns>
        public BECommonAreaUser GetLogOnUser_Internal()
        {
            string userId = CallContextAccessor.GetBPContext().LogOnUserId;
            // A null logon id becomes an empty string so the UserId filter stays on; a null would
            // turn that filter off and return any available area user.
            return Select(new BECommonAreaUserCondition { UserId = userId ?? string.Empty, AccountUseRequired = true }).FirstOrDefault();
        }

        #endregion

        #region 更新

        /// <summary>
        /// 現在のデータ領域に領域ユーザーを作成します。Id が 0 なら採番します。写しはシステムユーザーから取ります。
        /// </summary>
        /// <param name="areaUser">領域ユーザー</param>
        /// <returns>作成した領域ユーザー</returns>
        public BusinessEntityResult<BECommonAreaUser> Create(BECommonAreaUser areaUser)
        {
            BusinessEntityResult<BECommonAreaUser> result = new BusinessEntityResult<BECommonAreaUser>();
            // Duplicate UserIds are rejected regardless of status, so a disabled or deleted area
            // user still blocks a new one with the same UserId.
            if (Select(new BECommonAreaUserCondition { UserId = areaUser.UserId }).Count > 0)
            {
                result.SetErrorInfo(ErrCode + "010" + "001", ErrorMessageConstraint.GetUniqueIdMessage1("領域ユーザー", areaUser.UserId));
                return result;
            }
            if (areaUser.Id == 0)
            {
                // New ids are the current maximum plus one: 8 when the largest is 7, and 1 for an
                // empty table through COALESCE.
                areaUser.Id = Convert.ToInt32(CommonDb.Scalar(false, "SELECT COALESCE(MAX(\"Id\"), 0) + 1 FROM \"Common_App_AreaUser\""));
            }
            // If no system user is found, the cache fields keep whatever the caller supplied.
            CopySystemUser(areaUser);
            areaUser.UpdateTime = DateTime.Now;
            CommonDb.Execute(false, "INSERT INTO \"Common_App_AreaUser\" (" + Columns + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", Values(areaUser));
            // Plugins are told only after the row is inserted, and each call builds new plugin
            // instances.
            foreach (IBCAppAreaUserPlugin plugin in AppPlugins.Create<IBCAppAreaUserPlugin>())
            {
                plugin.OnBECommonAreaUserCreated(areaUser);
            }
            result.Target = areaUser;
            return result;
        }

        /// <summary>
        /// データ領域を指定して領域ユーザーを作成します。
        /// </summary>
        /// <param name="databaseName">データ領域</param>
        /// <param name="areaUser">領域ユーザー</param>
        /// <returns>作成した領域ユーザー</returns>
        public BusinessEntityResult<BECommonAreaUser> Create_Internal(string databaseName, BECommonAreaUser areaUser)
        {
            return InDatabase(databaseName, () => Create(areaUser));
        }

        /// <summary>
        /// 領域ユーザーを修正します。取得した後にほかの利用者が更新していればエラーです。
        /// </summary>
        /// <param name="areaUser">領域ユーザー</param>
        /// <returns>修正した領域ユーザー</returns>
        public BusinessEntityResult<BECommonAreaUser> Modify(BECommonAreaUser areaUser)
        {
            BusinessEntityResult<BECommonAreaUser> result = new BusinessEntityResult<BECommonAreaUser>();
            BECommonAreaUser source = Select(new BECommonAreaUserCondition { Id = areaUser.Id }).FirstOrDefault();
            if (source == null)
            {
                result.SetErrorInfo(ErrCode + "020" + ConstraintExist.DefaultCode, ErrorMessageConstraint.GetNotExistMessage1("領域ユーザー"));
                return result;
            }
            // Optimistic concurrency: the caller must send back the UpdateTime it read. A gap
            // larger than ConstraintUpdate.UpdateDiffTime milliseconds from the stored value means
            // the row was saved in between.
            if (Math.Abs((source.UpdateTime - areaUser.UpdateTime).TotalMilliseconds) > ConstraintUpdate.UpdateDiffTime)
            {
                result.SetErrorInfo(ErrCode + "020" + ConstraintUpdate.DefaultCode, ErrorMessageConstraint.GetUpdateMessage1("領域ユーザー"));
                return result;
            }
            CopySystemUser(areaUser);
            // The new UpdateTime is returned in the entity, and the next Modify needs it for its
            // check.
            areaUser.UpdateTime = DateTime.Now;
            // @p0 is the Id from Values and is used only in the WHERE clause; every other column
            // is overwritten.
            CommonDb.Execute(false, "UPDATE \"Common_App_AreaUser\" SET \"UserId\" = @p1, \"NameCache\" = @p2, \"ShortNameCache\" = @p3, \"AppCertifyCache\" = @p4, " +
                "\"AppUserLevelCache\" = @p5, \"ProgramLevel\" = @p6, \"Status\" = @p7, \"UpdateTime\" = @p8 WHERE \"Id\" = @p0", Values(areaUser));
            foreach (IBCAppAreaUserPlugin plugin in AppPlugins.Create<IBCAppAreaUserPlugin>())
            {
                plugin.OnBECommonAreaUserModified(areaUser);
            }
            result.Target = areaUser;
            return result;
        }

        /// <summary>
        /// データ領域を指定して領域ユーザーを修正します。
        /// </summary>
        /// <param name="databaseName">データ領域</param>
        /// <param name="areaUser">領域ユーザー</param>
        /// <returns>修正した領域ユーザー</returns>
        public BusinessEntityResult<BECommonAreaUser> Modify_Internal(string databaseName, BECommonAreaUser areaUser)
        {
            return InDatabase(databaseName, () => Modify(areaUser));
        }

        /// <summary>
        /// 領域ユーザーを利用停止にします。
        /// </summary>
        /// <param name="areaUser">領域ユーザー</param>
        /// <returns>処理結果</returns>
        public BusinessResult Disable(BECommonAreaUser areaUser)
        {
            // Unlike Modify, no UpdateTime comparison is made before the status is written.
            SetStatus(areaUser, AreaUserStatus.Disabled);
            foreach (IBCAppAreaUserPlugin plugin in AppPlugins.Create<IBCAppAreaUserPlugin>())
            {
                plugin.OnBECommonAreaUserDisabled(areaUser);
            }
            return new BusinessResult();
        }

        /// <summary>
        /// 現在のデータ領域の領域ユーザーの写しをシステムユーザーに合わせます。
        /// </summary>
        /// <returns>処理結果</returns>
        public BusinessResult SyncCache()
        {
            // Passing false only refreshes the caches; area users whose system user is gone are
            // left as they are.
            return new BCCommonDataArea().CorrectAreaUsers_Internal(CallContextAccessor.GetBPContext().DatabaseName, false);
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// システムユーザーが無くなった (または削除された) 領域ユーザーを取得します。
        /// </summary>
        /// <returns>領域ユーザー</returns>
        internal List<BECommonAreaUser> FindMissing()
        {
            // An area user counts as missing when it is not already Deleted and no non-deleted
            // system user has its UserId.
            return CommonDb.Query(false, "SELECT " + Columns + " FROM \"Common_App_AreaUser\" a WHERE a.\"Status\" <> @p0 AND NOT EXISTS " +
                "(SELECT 1 FROM public.\"Common_App_SystemUser\" s WHERE s.\"UserId\" = a.\"UserId\" AND NOT s.\"Deleted\") ORDER BY \"Id\"", Read, (int)AreaUserStatus.Deleted);
        }

        /// <summary>
        /// 領域ユーザーの状態を変えます。
        /// </summary>
        /// <param name="areaUser">領域ユーザー</param>
        /// <param name="status">状態</param>
        internal void SetStatus(BECommonAreaUser areaUser, AreaUserStatus status)
        {
            areaUser.Status = status;
            areaUser.UpdateTime = DateTime.Now;
            // UpdateTime is also set on the entity, so the caller's object matches the stored row.
            CommonDb.Execute(false, "UPDATE \"Common_App_AreaUser\" SET \"Status\" = @p1, \"UpdateTime\" = @p2 WHERE \"Id\" = @p0", areaUser.Id, (int)status, areaUser.UpdateTime);
        }

        private static T InDatabase<T>(string databaseName, Func<T> action)
        {
            BPContext context = CallContextAccessor.GetBPContext();
            // The finally block restores the previous database even when the action throws, so the
            // caller's context is not left on another area.
            context.ChangeDatabase(databaseName);
            try
            {
                return action();
            }
            finally
            {
                context.ChangeBackDatabase();
            }
        }

        private static void CopySystemUser(BECommonAreaUser areaUser)
        {
            BECommonSystemUser user = new BCCommonSystemUser().Get(areaUser.UserId).Target;
            if (user != null)
            {
                areaUser.NameCache = user.Name;
                areaUser.ShortNameCache = user.ShortName;
                areaUser.AppCertifyCache = user.AppCertify;
                areaUser.AppUserLevelCache = user.AppUserLevel;
            }
        }

        private static object[] Values(BECommonAreaUser u)
        {
            return new object[] { u.Id, u.UserId, u.NameCache, u.ShortNameCache, (int)u.AppCertifyCache, (int)u.AppUserLevelCache, u.ProgramLevel, (int)u.Status, u.UpdateTime };
        }

        /// <summary>
        /// Each filter is switched off by its neutral value: Id 0, or a null IdList, UserId,
        /// AppCertify or Status. With AccountUseRequired true, only Status 0 (Available) rows are
        /// returned. The casts give PostgreSQL a type for parameters that arrive as null, and
        /// results are ordered by Id.
        /// </summary>
        private static List<BECommonAreaUser> Select(BECommonAreaUserCondition c)
        {
            return CommonDb.Query(false, "SELECT " + Columns + " FROM \"Common_App_AreaUser\" WHERE (@p0 = 0 OR \"Id\" = @p0) AND (@p1::integer[] IS NULL OR \"Id\" = ANY(@p1)) " +
                "AND (@p2::text IS NULL OR \"UserId\" = @p2) AND (@p3::integer IS NULL OR \"AppCertifyCache\" = @p3) AND (@p4::integer IS NULL OR \"Status\" = @p4) " +
                "AND (NOT @p5 OR \"Status\" = 0) ORDER BY \"Id\"", Read,
                c.Id, c.IdList == null ? null : c.IdList.ToArray(), c.UserId, c.AppCertify == null ? null : (int)c.AppCertify.Value,
                c.Status == null ? null : (int)c.Status.Value, c.AccountUseRequired);
        }

        /// <summary>
        /// ProgramLevel is read as a 16-bit integer, while the status and cache enums are stored as
        /// integers and cast back.
        /// </summary>
        private static BECommonAreaUser Read(NpgsqlDataReader r)
        {
            return new BECommonAreaUser
            {
                Id = r.GetInt32(0), UserId = r.GetString(1), NameCache = CommonDb.GetString(r, 2), ShortNameCache = CommonDb.GetString(r, 3),
                AppCertifyCache = (ApplicationCertifyType)r.GetInt32(4), AppUserLevelCache = (SystemUserLevel)r.GetInt32(5), ProgramLevel = r.GetInt16(6),
                Status = (AreaUserStatus)r.GetInt32(7), UpdateTime = r.GetDateTime(8)
            };
        }

        #endregion
    }
}
