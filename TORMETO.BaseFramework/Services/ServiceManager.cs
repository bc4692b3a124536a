using System;
using System.Configuration;
using System.Text;

namespace TORMETO.Services
{
    /// <summary>
    /// サービスの設定値を扱います。設定値はアプリケーション構成ファイルの appSettings "TORMETO.Profile.[セクション.]キー" に置きます。
    /// </summary>
    public class ServiceManager
    {
        /// <summary>
        /// 設定値を取得します。無ければ null です。
        /// </summary>
        /// <param name="section">セクション (null なら無し)</param>
        /// <param name="key">キー</param>
        /// <returns>設定値</returns>
        public string GetProfileValue(string section, string key)
        {
            return ConfigurationManager.AppSettings["TORMETO.Profile." + (string.IsNullOrEmpty(section) ? string.Empty : section + ".") + key];
        }

        /// <summary>
        /// 保護した設定値 (UTF-8 の Base64) を元の文字列に戻します。戻せなければ null です。
        /// </summary>
        /// <param name="value">保護した設定値</param>
        /// <returns>元の文字列</returns>
        public string Decrypt(string value)
        {
            try
            {
                return value == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(value));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
