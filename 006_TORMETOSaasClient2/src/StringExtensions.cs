/*
 * Helpers for SQL text and servlet URLs. PreprocessParseSql runs one regex over the SQL and blanks
 * comments and quoted contents with spaces, keeping the length. CombineUri joins a base URL and a
 * path with one slash.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// 文字列の拡張メソッドです。
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// 文字列リテラル ('…')、引用符付き識別子 ("…")、ドル引用符 ($tag$…$tag$) とコメント (--…、/*…*/) です。
        /// </summary>
        private static readonly Regex s_rxQuoted = new Regex(@"'(?:[^']|'')*'|""(?:[^""]|"""")*""|\$(?<tag>(?:[A-Za-z_]\w*)?)\$.*?\$\k<tag>\$|--[^\n]*|/\*.*?\*/", RegexOptions.Singleline | RegexOptions.Compiled);

        /// <summary>
        /// SQL を解析しやすいように、コメントを空白に、引用符の中身を空白に置き換えます。
        /// 文字の位置は変わらないので、結果で見つけた位置をそのまま元の SQL に使えます。
        /// </summary>
        public static string PreprocessParseSql(this string sql)
        {
            // Null SQL is treated as empty, so the result is an empty string, not an exception.
            return s_rxQuoted.Replace(sql ?? string.Empty, m => {
                if (m.Value[0] == '-' || m.Value[0] == '/') {
                    return new string(' ', m.Length);
                }
                // 引用符は残し、中身だけを空白にします。
                var head = m.Value[0] == '$' ? m.Groups["tag"].Length + 2 : 1;
                return m.Value.Substring(0, head) + new string(' ', m.Length - head * 2) + m.Value.Substring(m.Length - head);
            });
        }

        /// <summary>
        /// URL の末尾に相対パスを '/' 1 つでつないだ URI を返します。
        /// </summary>
        public static Uri CombineUri(this string url, string relative)
        {
            return new Uri(url.TrimEnd('/') + "/" + (relative ?? string.Empty).TrimStart('/'));
        }
    }
}
