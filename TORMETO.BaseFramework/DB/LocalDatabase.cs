using System;
using System.Configuration;

namespace TORMETO.BaseFramework.DB
{
    /// <summary>
    /// クライアントのローカルデータベース (マスターのキャッシュ) の設定です。
    /// </summary>
    public class LocalDatabase
    {
        /// <summary>
        /// キャッシュの扱いを取得します。アプリケーション構成ファイルの appSettings "TORMETO.LocalCacheBehavior" (無ければ Disable) です。
        /// </summary>
        public LocalCacheBehavior CacheBehavior
        {
            get
            {
                LocalCacheBehavior behavior;
                return Enum.TryParse(ConfigurationManager.AppSettings["TORMETO.LocalCacheBehavior"], true, out behavior) ? behavior : LocalCacheBehavior.Disable;
            }
        }
    }
}
