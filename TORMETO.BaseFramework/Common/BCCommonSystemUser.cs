/*
 * Reads system users from public."Common_App_SystemUser" through one query helper, Select. Select
 * filters by user ID or, given null, returns every user ordered by ID. Get and Find wrap its rows
 * in result objects, while GetUserName_Internal turns a user ID into a display name. Read maps
 * each row's columns onto the entity and casts the two integer columns to enums.
 */
using System.Collections.Generic;
using Npgsql;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// システムユーザー (public.common_system_user) のビジネスコンポーネントです。
    /// </summary>
    public class BCCommonSystemUser : IBCCommonSystemUser
    {
        #region メソッド

        /// <summary>
        /// ユーザー ID でシステムユーザーを取得します。無ければ Target が null です。
        /// </summary>
        /// <param name="userId">ユーザー ID</param>
        /// <returns>システムユーザー</returns>
        public BusinessEntityResult<BECommonSystemUser> Get(string userId)
        {
            // A null userId matches every user, so Get then returns the one with the lowest
            // UserId.
            List<BECommonSystemUser> users = Select(userId);
            return new BusinessEntityResult<BECommonSystemUser> { Target = users.Count > 0 ? users[0] : null };
        }

        /// <summary>
        /// システムユーザーを検索します。
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <returns>システムユーザー</returns>
        public BusinessEntityResult<List<BECommonSystemUser>> Find(BECommonSystemUserCondition condition)
        {
            return new BusinessEntityResult<List<BECommonSystemUser>> { Target = Select(condition == null ? null : condition.UserId) };
        }

        /// <summary>
        /// ユーザー ID から名前を取得します。登録されていなければユーザー ID を返します。
        /// </summary>
        /// <param name="userId">ユーザー ID</param>
        /// <returns>名前</returns>
        public string GetUserName_Internal(string userId)
        {
            // Passing an empty string keeps a null ID from matching every user. A missing user
            // yields the ID itself, so a null ID gives null back.
            List<BECommonSystemUser> users = Select(userId ?? string.Empty);
            return users.Count > 0 ? users[0].Name : userId;
        }

        private static List<BECommonSystemUser> Select(string userId)
        {
            return CommonDb.Query(false,
                "SELECT \"UserId\", \"Name\", \"ShortName\", \"AppCertify\", \"AppUserLevel\", \"Deleted\" FROM public.\"Common_App_SystemUser\" WHERE @p0::text IS NULL OR \"UserId\" = @p0 ORDER BY \"UserId\"",
                Read, userId);
        }

        private static BECommonSystemUser Read(NpgsqlDataReader reader)
        {
            // Columns are read by position, so this order must match the SELECT list in Select.
            return new BECommonSystemUser
            {
                UserId = reader.GetString(0),
                Name = CommonDb.GetString(reader, 1),
                ShortName = CommonDb.GetString(reader, 2),
                AppCertify = (ApplicationCertifyType)reader.GetInt32(3),
                AppUserLevel = (SystemUserLevel)reader.GetInt32(4),
                Deleted = reader.GetBoolean(5)
            };
        }

        #endregion
    }
}
