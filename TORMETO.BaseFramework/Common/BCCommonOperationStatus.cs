/*
 * Returns everyone recorded as logged on, reading user ID, data area and logon time from
 * public."Common_LogOnInfo" into a list of result entities.
 */
using System.Collections.Generic;

namespace TORMETO.BaseFramework.BusinessComponent
{
    /// <summary>
    /// 運用状況 (public."Common_LogOnInfo" に記録した、ログオンしている利用者) のビジネスコンポーネントです。
    /// </summary>
    public class BCCommonOperationStatus : IBCCommonOperationStatus
    {
        /// <summary>
        /// ログオンしている利用者を取得します。
        /// </summary>
        /// <returns>ログオン情報</returns>
        public BusinessEntityResult<List<BECommonLogOnInfo>> FindLogOnInfos()
        {
            // There is no WHERE clause, so sessions of every data area are listed, earliest logon
            // first.
            return new BusinessEntityResult<List<BECommonLogOnInfo>>
            {
                Target = CommonDb.Query(false, "SELECT \"UserId\", \"DataArea\", \"LogOnTime\" FROM public.\"Common_LogOnInfo\" ORDER BY \"LogOnTime\"",
                    r => new BECommonLogOnInfo { UserId = r.GetString(0), DataArea = r.GetString(1), LogOnTime = r.GetDateTime(2) })
            };
        }
    }
}
