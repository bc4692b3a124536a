using System.Diagnostics;

namespace TORMETO.Hub.EDoc.Models
{
    /// <summary>
    /// 同じ組織のユーザの情報を簡易的に表すクラス。
    /// </summary>
    [DebuggerDisplay("user_id = {user_id}, login_name = {login_name}, preferred_username = {preferred_username}")]
    public class ResponseSimpleUser
    {
        /// <summary>
        /// ユーザーのID
        /// </summary>
        public string user_id { get; set; }
        /// <summary>
        /// ログイン名
        /// </summary>
        public string login_name { get; set; }
        /// <summary>
        /// 表示名
        /// </summary>
        public string preferred_username { get; set; }
    }
}
