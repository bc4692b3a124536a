using System.Configuration;

namespace TORMETO.BaseFramework.Menu
{
    /// <summary>
    /// 組織の呼び方 (会社、法人、事業所など) です。
    /// </summary>
    public static class Organization
    {
        /// <summary>
        /// 文字列の「会社」を、アプリケーション構成ファイルの appSettings "TORMETO.OrganizationName" の呼び方に置き換えます。
        /// 設定が無ければそのまま返します。
        /// </summary>
        /// <param name="text">文字列</param>
        /// <returns>置き換えた文字列</returns>
        public static string ReplaceCompanyText(string text)
        {
            string name = ConfigurationManager.AppSettings["TORMETO.OrganizationName"];
            return string.IsNullOrEmpty(name) || text == null ? text : text.Replace("会社", name);
        }
    }
}
