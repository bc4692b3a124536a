/*
 * Stores key-value settings per user and data area in public."Common_App_UserProfile", where an
 * empty DataArea marks a system-wide value. Find and Save both turn a null DataArea into the empty
 * string, so without a data area they read and write the system-wide rows.
 * ConvertFromSystem_Internal seeds a data area by copying those system-wide rows into it.
 */
using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 利用者ごとの設定値 (public."Common_App_UserProfile") のビジネスコンポーネントです。
    /// データ領域が空の設定値はシステム全体のものです。
    /// </summary>
    public class BCCommonUserProfile
    {
        /// <summary>
        /// 設定値を検索します。
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>設定値</returns>
        public BusinessEntityResult<List<BECommonUserProfile>> Find(BECommonUserProfileCondition condition)
        {
            // A null UserId or ProfileKey leaves that filter off. For example, setting only
            // ProfileKey lists that key for every user of the data area.
            return new BusinessEntityResult<List<BECommonUserProfile>>
            {
                Target = CommonDb.Query(false, "SELECT \"UserId\", \"DataArea\", \"ProfileKey\", \"ProfileValue\" FROM public.\"Common_App_UserProfile\" " +
                    "WHERE \"DataArea\" = @p0 AND (@p1::text IS NULL OR \"UserId\" = @p1) AND (@p2::text IS NULL OR \"ProfileKey\" = @p2) ORDER BY \"UserId\", \"ProfileKey\"",
                    r => new BECommonUserProfile { UserId = r.GetString(0), DataArea = r.GetString(1), ProfileKey = r.GetString(2), ProfileValue = CommonDb.GetString(r, 3) },
                    condition.DataArea ?? string.Empty, condition.UserId, condition.ProfileKey)
            };
        }

        /// <summary>
        /// 設定値を保存します。
        /// </summary>
        /// <param name="profile">設定値</param>
        /// <returns>処理結果</returns>
        public BusinessResult Save(BECommonUserProfile profile)
        {
            // Upsert on (UserId, DataArea, ProfileKey): saving an existing key overwrites its
            // value rather than adding a row.
            CommonDb.Execute(false, "INSERT INTO public.\"Common_App_UserProfile\" (\"UserId\", \"DataArea\", \"ProfileKey\", \"ProfileValue\") VALUES (@p0, @p1, @p2, @p3) " +
                "ON CONFLICT (\"UserId\", \"DataArea\", \"ProfileKey\") DO UPDATE SET \"ProfileValue\" = EXCLUDED.\"ProfileValue\"",
                profile.UserId, profile.DataArea ?? string.Empty, profile.ProfileKey, profile.ProfileValue);
            return new BusinessResult();
        }

        /// <summary>
        /// システム全体の設定値を、まだ設定値の無い利用者についてデータ領域へ写します。
        /// </summary>
        /// <param name="dataArea">データ領域</param>
        /// <returns>処理結果</returns>
        public BusinessResult ConvertFromSystem_Internal(string dataArea)
        {
            // Conflicting rows are skipped without error, so a user who already has a value for a
            // key in dataArea keeps it, and only missing keys are copied.
            CommonDb.Execute(false, "INSERT INTO public.\"Common_App_UserProfile\" (\"UserId\", \"DataArea\", \"ProfileKey\", \"ProfileValue\") " +
                "SELECT \"UserId\", @p0, \"ProfileKey\", \"ProfileValue\" FROM public.\"Common_App_UserProfile\" WHERE \"DataArea\" = '' ON CONFLICT DO NOTHING", dataArea);
            return new BusinessResult();
        }
    }
}
