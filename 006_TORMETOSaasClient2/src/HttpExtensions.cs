/*
 * Helpers on HttpClient headers and responses. They replace or read a header as a single string,
 * pull one cookie value out of Set-Cookie, and turn a non-success response into a Saas2Exception
 * carrying its body and headers.
 */
namespace TORMETO.SaasClient2
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;

    /// <summary>
    /// HTTP ヘッダーと応答の拡張メソッドです。
    /// </summary>
    public static class HttpExtensions
    {
        /// <summary>
        /// ヘッダーを置き換えます。値が null の場合は削除だけを行います。
        /// </summary>
        public static void Set(this HttpHeaders headers, string name, string value)
        {
            // Removal comes first so that Set replaces every existing value instead of appending.
            headers.Remove(name);
            if (value != null) {
                headers.TryAddWithoutValidation(name, value);
            }
        }

        /// <summary>
        /// ヘッダーの値を返します。ヘッダーが無い場合は null です。
        /// </summary>
        public static string Get(this HttpHeaders headers, string name)
        {
            // Multiple values are joined with commas, so a header sent twice as a and b reads back
            // as a,b.
            return headers.TryGetValues(name, out var values) ? string.Join(",", values) : null;
        }

        /// <summary>
        /// Set-Cookie ヘッダーから指定した名前のクッキーを返します。無い場合は null です。
        /// </summary>
        public static Cookie GetCookie(this HttpResponseHeaders headers, string name)
        {
            if (!headers.TryGetValues("Set-Cookie", out var values)) {
                return null;
            }
            foreach (var value in values) {
                // "NAME=value; Path=/; HttpOnly" の先頭の組だけが値です。
                var pair = value.Split(';')[0];
                var i = pair.IndexOf('=');
                // The check i > 0 skips pairs with no "=" or an empty name; for "SID=abc; Path=/"
                // the pair SID=abc gives the value abc. The first matching Set-Cookie wins, and
                // the cookie takes the caller's spelling of the name.
                if (0 < i && string.Equals(pair.Substring(0, i).Trim(), name, StringComparison.OrdinalIgnoreCase)) {
                    return new Cookie(name, pair.Substring(i + 1).Trim());
                }
            }
            return null;
        }

        /// <summary>
        /// 応答がエラーの場合に、応答本文のデータベースエラーメッセージと応答ヘッダーを持つ <see cref="Saas2Exception"/> をスローします。
        /// </summary>
        public static async Task ThrowIfServletErrorAsync(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode) {
                return;
            }
            var message = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // Response and content headers are merged into one sequence, each flattened to a
            // comma-joined string.
            var headers = response.Headers.Concat(response.Content?.Headers ?? Enumerable.Empty<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.IEnumerable<string>>>())
                .Select(h => new System.Collections.Generic.KeyValuePair<string, string>(h.Key, string.Join(",", h.Value)));
            // The message records the status code, the reason phrase and the X-TORMETO-ErrorCode
            // header, which appears empty when absent.
            throw new Saas2Exception(response: response, dbExceptionMsg: message, comment: $"サーブレットがエラーを返しました。({(int)response.StatusCode} {response.ReasonPhrase}, X-TORMETO-ErrorCode: {response.Headers.Get("X-TORMETO-ErrorCode")})", responseHeaders: headers, innerException: null, isConnectFailure: false);
        }
    }
}
