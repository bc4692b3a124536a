/*
 * Resends the same request through HttpRetryHandler while the response carries the error code
 * header value "25", and disposes each of those responses before trying again. The first such
 * retry is logged as an error, and then every fiftieth. Once 100 retries are used up it throws
 * Saas2Exception. A later success is logged at Info with force, so it appears whatever the
 * configured level.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TORMETO.SaasClient2
{
    public class HttpPrepareScaleInRetryHandler : HttpRetryHandler
    {
        public HttpPrepareScaleInRetryHandler(HttpMessageHandler innerHandler)
            : base(innerHandler)
        {
        }

        /// <summary>
        /// 基工具から渡された HTTP メッセージを送る。
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var scaleInRetryCount = 0;
            var nextLogCount = 1;
            const int MaxScaleInRetryCount = 100;
            try
            {
                HttpResponseMessage response;

                do
                {
                    // nextLogCount starts at 1 and grows by 50, so the warning is logged at
                    // retries 1, 51 and so on.
                    if (scaleInRetryCount == nextLogCount)
                    {
                        Logger.Error($"接続したサーバーは停止準備中です。セッションのオープンを再試行します。({scaleInRetryCount} 回)");
                        nextLogCount += 50;
                    }

                    response = await base.SendAsync(request, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

                    var errorCode = response.Headers.Get("X-TORMETO-ErrorCode");
                    // Any code other than exactly "25" ends the loop, and that response goes back
                    // to the caller unchanged.
                    if (!string.Equals(errorCode, "25"))
                        break; // 続けていいエラーではないレスポンスはここで終了

                    // Only the last response is returned, so each discarded one is released here
                    // before the next send.
                    response.Dispose();
                    scaleInRetryCount++;
                }
                while (scaleInRetryCount < MaxScaleInRetryCount);

                // After 100 disposals the loop exits with the count at 100, so this throws instead
                // of returning an already disposed response.
                if(MaxScaleInRetryCount <= scaleInRetryCount)
                    throw new Saas2Exception($"サーバーの停止準備中によるセッションオープン再試行の最大回数を超えました。({scaleInRetryCount} 回)");

                if(0 < scaleInRetryCount)
                    Logger.Info($"停止準備中でないサーバーへのセッションオープンに成功しました。({scaleInRetryCount} 回目)", force: true);

                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        static readonly Logger Logger = Logger.GetInstance();
    }
}
