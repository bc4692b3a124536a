using System;
using System.Configuration;

namespace TORMETO.Services
{
    /// <summary>
    /// 実行環境の情報です。
    /// </summary>
    public static class ServiceHelper
    {
        /// <summary>
        /// SaaS (サービス) として動いているかどうかを取得します。アプリケーション構成ファイルの appSettings "TORMETO.IsSaaS" が true のときです。
        /// </summary>
        public static bool IsSaaS
        {
            get { return string.Equals(ConfigurationManager.AppSettings["TORMETO.IsSaaS"], "true", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
