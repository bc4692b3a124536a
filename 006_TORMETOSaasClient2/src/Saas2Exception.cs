namespace TORMETO.SaasClient2
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;
    using System.Net;
    using System.Net.Http;

    /// <summary>
    /// サーブレットとの通信またはサーブレット側のデータベース処理で発生したエラーを表します。
    /// </summary>
    [Serializable]
    public class Saas2Exception : DbException
    {
        /// <summary>
        /// メッセージを指定して初期化します。
        /// </summary>
        public Saas2Exception(string message)
            : base(message)
        {
        }

        /// <summary>
        /// サーブレットの応答 (通信エラーの場合は null) を指定して初期化します。
        /// </summary>
        /// <param name="response">HTTP 応答</param>
        /// <param name="dbExceptionMsg">サーブレットが返したデータベースのエラーメッセージ</param>
        /// <param name="comment">エラーの説明</param>
        /// <param name="responseHeaders">HTTP 応答ヘッダー</param>
        /// <param name="innerException">元の例外</param>
        /// <param name="isConnectFailure">通信異常の場合は true</param>
        public Saas2Exception(HttpResponseMessage response, string dbExceptionMsg, string comment, IEnumerable<KeyValuePair<string, string>> responseHeaders, Exception innerException, bool isConnectFailure)
            : base(string.Join(Environment.NewLine, new[] { comment, dbExceptionMsg }.Where(s => !string.IsNullOrEmpty(s))), innerException)
        {
            this.StatusCode = response?.StatusCode;
            this.DbExceptionMessage = dbExceptionMsg;
            this.ResponseHeaders = responseHeaders?.ToList();
            this.IsConnectFailure = isConnectFailure;
        }

        /// <summary>
        /// HTTP ステータスコードを取得します。応答が無い場合は null です。
        /// </summary>
        public HttpStatusCode? StatusCode { get; private set; }

        /// <summary>
        /// サーブレットが返したデータベースのエラーメッセージを取得します。
        /// </summary>
        public string DbExceptionMessage { get; private set; }

        /// <summary>
        /// HTTP 応答ヘッダーを取得します。
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> ResponseHeaders { get; private set; }

        /// <summary>
        /// 通信異常の場合は true を取得します。
        /// </summary>
        public bool IsConnectFailure { get; private set; }
    }
}
