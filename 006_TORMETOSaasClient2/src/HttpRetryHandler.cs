/*
 * Resends a request until a response other than 502 arrives. Separate counters cover 502 responses
 * (at most five retries), timeout-like failures (limited by MaxTimeoutRetryCount) and other
 * connection failures (limited by MaxRegularRetryCount); a negative configured limit means no
 * limit. Every attempt after the first waits RetryInterval milliseconds, with negatives clamped to
 * zero. Each attempt runs under its own Timeout. A failure that is not retried is wrapped in
 * Saas2Exception with isConnectFailure set. HttpPrepareScaleInRetryHandler derives from this class
 * and calls its SendAsync for each of its own attempts.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TORMETO.SaasClient2
{
    public class HttpRetryHandler : DelegatingHandler
    {
        /// <summary>
        /// Applies to one attempt, not to the whole call; each retry gets a fresh window through a
        /// new CancellationTokenSource.
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

        public HttpRetryHandler(HttpMessageHandler innerHandler)
            : base(innerHandler)
        {
        }

        /// <summary>
        /// 基工具から渡された HTTP メッセージを送る。
        /// </summary>
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request == null) throw new ArgumentNullException("request");

            // The two limits are read once per call, while RetryInterval is read from the
            // configuration again before every delay.
            var config = Saas2Connection.Config;
            var maxTimeoutRetryCount = config.MaxTimeoutRetryCount;
            var maxRegularRetryCount = config.MaxRegularRetryCount;

            var timeoutRetryCount = 0;
            var regularRetryCount = 0;
            var badGatewayRetryCount = 0;

            HttpResponseMessage res = null;
            // The loop has no exit condition, so it ends only by returning a response or throwing;
            // each continue starts the next attempt.
            for (var i = 0; ; i++)
            {
                try
                {
                    // リトライのためのインターバルを置く
                    if (0 < i)
                        await Task.Delay(Math.Max(Saas2Connection.Config.RetryInterval, 0)).ConfigureAwait(false);

                    using (var cancelSource = new CancellationTokenSource(Timeout))
                    {
                        // リクエストを送る
                        res = await base.SendAsync(request, cancelSource.Token).ConfigureAwait(false);

                        // 502 Bad Gateway エラーなら自動リトライ
                        if (res.StatusCode == HttpStatusCode.BadGateway)
                        {
                            // The counter allows five retries, so the sixth 502 in a row throws;
                            // six requests are sent in total.
                            if (badGatewayRetryCount < 5) // 最大5回までリトライ
                            {
                                badGatewayRetryCount++;
                                Logger.Error($"HttpRetryHandler.SendAsync " +
                                    "リトライ対象エラー (502 Bad Gateway) " +
                                    $"({i+1} 回目)");

                                // continue for-loop
                                continue;
                            }
                            else
                            {
                                var msg = "HTTPステータスコード 502 Bad Gateway の応答が最大再試行回数を超えました。";
                                Logger.Error(msg);
                                throw new Saas2Exception(msg);
                            }
                        }
                        else
                        {
                            // 正常応答なので結果を返す
                            return res;
                        }
                    }
                }
                catch (HttpRequestException re)
                {
                    // When the send itself failed, res still refers to the previous attempt's
                    // response (a retried 502) or is null on the first attempt.
                    res?.Dispose();

                    {
                        // The status of an inner WebException picks the retry counter; a break
                        // leaves only the switch and falls through to the throw below.
                        var ex = re.InnerException as WebException;
                        if (ex != null)
                        {
                            switch (ex.Status)
                            {
                                case WebExceptionStatus.ReceiveFailure:
                                case WebExceptionStatus.ServerProtocolViolation:

                                    // For example, with MaxRegularRetryCount 3 the counter goes 0,
                                    // 1, 2 across three retries, and the fourth such failure
                                    // throws.
                                    if (maxRegularRetryCount < 0 || regularRetryCount < maxRegularRetryCount)
                                    {
                                        regularRetryCount++;
                                        // Marks the resent request as a retry, but only when the
                                        // content already carries an X-TORMETO-Order header.
                                        if (request.Content?.Headers.Contains("X-TORMETO-Order") ?? false)
                                            request.Content.Headers.Set("X-TORMETO-Retry", "1");
                                        Logger.Error(re, $"HttpRetryHandler.SendAsync " +
                                            "リトライ対象エラー (Timeout 以外) " +
                                            $"({i+1} 回目)");

                                        continue;
                                    }
                                    break;

                                // KeepAliveFailure, Timeout and RequestCanceled draw on the
                                // timeout counter, the same one used for TaskCanceledException
                                // below.
                                case WebExceptionStatus.KeepAliveFailure:
                                case WebExceptionStatus.Timeout:

                                case WebExceptionStatus.RequestCanceled:

                                    if (maxTimeoutRetryCount < 0 || timeoutRetryCount < maxTimeoutRetryCount)
                                    {
                                        timeoutRetryCount++;
                                        Logger.Error(re, $"HttpRetryHandler.SendAsync " +
                                            "リトライ対象エラー (Timeout) " +
                                            $"({i+1} 回目)");

                                        // continue for-loop
                                        continue;
                                    }
                                    break;

                                case WebExceptionStatus.Pending:

                                case WebExceptionStatus.PipelineFailure:

                                case WebExceptionStatus.ProxyNameResolutionFailure:

                                case WebExceptionStatus.NameResolutionFailure:

                                case WebExceptionStatus.ConnectFailure:
                                case WebExceptionStatus.SendFailure:
                                case WebExceptionStatus.ConnectionClosed:

                                case WebExceptionStatus.SecureChannelFailure:

                                case WebExceptionStatus.MessageLengthLimitExceeded:
                                    // This counter is shared with ReceiveFailure and
                                    // ServerProtocolViolation, but these statuses do not set the
                                    // retry header.
                                    if (maxRegularRetryCount < 0 || regularRetryCount < maxRegularRetryCount)
                                    {
                                        regularRetryCount++;
                                        Logger.Error(re, $"HttpRetryHandler.SendAsync " +
                                            "リトライ対象エラー (Timeout 以外) " +
                                            $"({i+1} 回目)");

                                        // continue for-loop
                                        continue;
                                    }
                                    break;
                                // Any other status is not retried and goes straight to the throw.
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // Without a WebException, only an IOException whose stack trace
                            // mentions System.Net. is retried, on the regular counter; anything
                            // else reaches the throw.
                            var sEx = re.InnerException as System.IO.IOException;
                            if (sEx != null &&
                                sEx.StackTrace.Contains("System.Net."))
                            {
                                if (maxRegularRetryCount < 0 || regularRetryCount < maxRegularRetryCount)
                                {
                                    regularRetryCount++;
                                    Logger.Error(re, $"HttpRetryHandler.SendAsync " +
                                        "リトライ対象エラー (Timeout 以外) " +
                                        $"({i+1} 回目)");

                                    continue;
                                }
                            }
                        }
                    }
                    // Every HttpRequestException that was not retried ends here, flagged as a
                    // connect failure, with the original exception kept as the inner one.
                    throw new Saas2Exception(response: null, dbExceptionMsg: string.Empty, comment: re.Message, responseHeaders: null, innerException: re, isConnectFailure: true);
                }
                catch (TaskCanceledException tce)
                    when (tce.CancellationToken != cancellationToken)
                {
                    // Reached for a cancellation whose token is not the caller's; it counts as a
                    // timeout.
                    if (maxTimeoutRetryCount < 0 || timeoutRetryCount < maxTimeoutRetryCount)
                    {
                        timeoutRetryCount++;
                        Logger.Error(tce, "HttpRetryHandler.SendAsync " +
                            "リトライ対象エラー (Timeout) " +
                            $"({i+1} 回目)");

                        // continue for-loop
                        continue;
                    }

                    // タイムアウトしたら、通信異常とみなして例外をスローする
                    throw new Saas2Exception(response: null, dbExceptionMsg: string.Empty, comment: "要求のタイムアウト時間中に応答が受信されませんでした。", responseHeaders: null, innerException: tce, isConnectFailure: true);
                }
                catch(Exception)
                {
                    // Exceptions not matched above, including the Saas2Exception for repeated 502
                    // responses, propagate unchanged without a retry.
                    throw;
                }
            }
        }

        /// <summary>
        /// One logger instance, from Logger.GetInstance, is shared by every handler.
        /// </summary>
        static readonly Logger Logger = Logger.GetInstance();
    }
}
