/*
 * Wraps the inner HTTP handler in a retry loop for transport-level failures. Each attempt gets its
 * own CancellationTokenSource, which fires after Timeout and is also cancelled by the caller's
 * token. A failure is retried while the budget from Settings.Default.MaxHttpRetryCount allows when
 * it is one of these: an HttpRequestException whose inner exception is a listed WebException
 * status, an IOException thrown from System.Net code, or an OperationCanceledException from the
 * per-attempt timeout. Attempts after the first wait RetryInterval milliseconds. Once the budget
 * is spent, a timeout becomes a TormetoHubException and other errors are logged and rethrown.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace TORMETO.Hub
{
	/// <summary>
	/// 一部の実行時エラーによる例外が発生した際に、リクエストをリトライします。
	/// </summary>
	internal class HttpRetryHandler
		: DelegatingHandler
	{
		/// <summary>
		/// 要求のタイムアウト時間を設定・取得します。既定値は 100秒です。
		/// </summary>
		public TimeSpan Timeout
		{
			get;
			set;
		}
			= TimeSpan.FromSeconds(100);

		/// <summary>
		/// リトライ間隔 (ミリ秒) を設定・取得します。既定値は 200 です。
		/// </summary>
		public int RetryInterval
		{
			get;
			set;
		}
			= 200;

		/// <summary>
		/// 既定のコンストラクターです。
		/// </summary>
		/// <param name="innerHandler">内部で使用される HttpMessageHandler。</param>
		public HttpRetryHandler(HttpMessageHandler innerHandler)
			: base(innerHandler)
		{
		}

		/// <summary>
		/// ロガーを取得します。
		/// </summary>
		private static Serilog.ILogger Logger
			=> TORMETOHubClient.Logger;

		/// <summary>
		/// この <see cref="HttpRetryHandler"/> 直後のハンドラーに対して HTTP 要求を送信します。
		/// </summary>
		/// <param name="request">送信したい要求。</param>
		/// <param name="cancellationToken">要求をキャンセルするための通知を受け取るキャンセル トークン。</param>
		/// <returns>非同期操作を表すタスク。</returns>
		/// <exception cref="HttpRequestException">要求の送信中またはコンテンツの読み取り中に、基になるエラーが発生しました。</exception>
		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			if (request == null)
			{
				throw new ArgumentNullException(nameof(request));
			}

			// A negative maximum means unlimited retries, because the `maxRetryCount < 0 ||`
			// filters then short-circuit and retryCount is never incremented. With a maximum of 3,
			// failures raise retryCount to 1, 2 and 3, and the fourth failure no longer matches
			// any retry filter.
			int maxRetryCount = Settings.Default.MaxHttpRetryCount;
			int retryInterval = this.RetryInterval;
			int retryCount = 0;
			HttpResponseMessage? res = null;
			CancellationTokenSource? cts = null;
			for (int i = 0; ; i++)
			{
				try
				{
					cancellationToken.ThrowIfCancellationRequested();
					if (i > 0)
					{
						// A negative RetryInterval is clamped to no delay. The delay observes the
						// caller's token, so cancelling during the wait ends in the
						// OperationCanceledException catch, where ThrowIfCancellationRequested
						// rethrows it.
						await Task.Delay(Math.Max(retryInterval, 0), cancellationToken).ConfigureAwait(false);
					}
					cts = new CancellationTokenSource(this.Timeout);
					// Either a timeout or a caller cancellation cancels the send, because the
					// caller's token is linked to the per-attempt source. The callback ignores
					// ObjectDisposedException since the source is disposed in finally and may
					// already be gone when the callback runs. The using drops the registration
					// after each attempt.
					using (cancellationToken.Register(tokenSource =>
					{
						try
						{
							((CancellationTokenSource?)tokenSource)?.Cancel();
						}
						catch (ObjectDisposedException) { }
					}, cts))
					{
						return res = await base.SendAsync(request, cts.Token).ConfigureAwait(false);
					}
				}
				catch (HttpRequestException ex)
#pragma warning disable CA1508 // 使用されていないように見える条件分岐を避ける
					when (
						(ex.InnerException is WebException webEx && webEx.Status switch
						{
							// リトライ対象エラー
							WebExceptionStatus.RequestCanceled
								or WebExceptionStatus.KeepAliveFailure
								or WebExceptionStatus.Timeout
								=> maxRetryCount < 0 || retryCount < maxRetryCount && ++retryCount switch { var _ => true },
							WebExceptionStatus.NameResolutionFailure
								or WebExceptionStatus.ConnectFailure
								or WebExceptionStatus.SendFailure
								or WebExceptionStatus.PipelineFailure
								or WebExceptionStatus.ConnectionClosed
								or WebExceptionStatus.SecureChannelFailure
								or WebExceptionStatus.Pending
								or WebExceptionStatus.ProxyNameResolutionFailure
								or WebExceptionStatus.MessageLengthLimitExceeded
								=> maxRetryCount < 0 || retryCount < maxRetryCount && ++retryCount switch { var _ => true },
							// 上記以外
							_ => false
						})
						||
						(ex.InnerException is IOException ioEx
						&& ioEx.StackTrace?.Contains("System.Net.") == true
						&& (maxRetryCount < 0 || retryCount < maxRetryCount && ++retryCount switch { var _ => true }))
					)
#pragma warning restore CA1508
				{
					res?.Dispose();
					if (ex.InnerException is WebException { Status: WebExceptionStatus.RequestCanceled or WebExceptionStatus.KeepAliveFailure or WebExceptionStatus.Timeout })
					{
						Logger.Error(ex, $"HttpRetryHandler.SendAsync リトライ対象エラー (Timeout) ({i + 1} 回目)\nUrl = {request.Method} {request.RequestUri}");
					}
					else
					{
						Logger.Error(ex, $"HttpRetryHandler.SendAsync リトライ対象エラー (Timeout 以外) ({i + 1} 回目)\nUrl = {request.Method} {request.RequestUri}");
					}
					continue;
				}
				catch (OperationCanceledException ex)
				when (maxRetryCount < 0 || retryCount < maxRetryCount && ++retryCount switch { var _ => true })
				{
					res?.Dispose();
					// A caller cancellation also trips the per-attempt source, so this check tells
					// it apart from a timeout. The caller's cancellation propagates, and only a
					// genuine timeout is logged and retried.
					cancellationToken.ThrowIfCancellationRequested();
					Logger.Error(ex, $"HttpRetryHandler.SendAsync リトライ対象エラー (Timeout) ({i + 1} 回目)\nUrl = {request.Method} {request.RequestUri}");
					continue;
				}
				catch (OperationCanceledException ex)
				{
					res?.Dispose();
					cancellationToken.ThrowIfCancellationRequested();
					// Reached once the retry filter rejects a timeout because the budget is spent.
					// A caller cancellation is still reported as cancellation here rather than
					// wrapped.
					throw new TormetoHubException("要求のタイムアウト時間中に応答が受信されませんでした。", ex);
				}
				catch (Exception ex)
				{
					res?.Dispose();
					Logger.Error(ex, "通信中にエラーが発生しました。");
					// Also receives HttpRequestExceptions whose retry filter failed, such as an
					// unlisted WebException status or an exhausted budget.
					throw;
				}
				finally
				{
					// Runs after every attempt, including the successful return. Resetting to null
					// means each attempt starts without a source from the previous one.
					cts?.Dispose();
					cts = null;
				}
			}
		}
	}
}
