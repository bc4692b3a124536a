/*
 * Retries Hub API requests that return certain error responses or time out; every other response
 * from the inner handler is passed through unchanged. Each attempt uses a per-attempt
 * CancellationTokenSource linked to the caller's token. A 403, 500, 502 or 504 is retried when its
 * body is HTML, or when it is a JSON error whose code is OutOfLicenseTerm or InternalServerError.
 * A 409 and all other failures are returned at once. Waits between attempts come from a fixed
 * table, and MaxHubApiInternalErrorRetryCount bounds response retries and timeout retries through
 * one shared counter.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using TORMETO.Hub.Models;

namespace TORMETO.Hub
{
	/// <summary>
	/// Hub API に 500 系エラーが返却された際に、リクエストをリトライします。
	/// </summary>
	internal class HubApiRetryHandler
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
		/// 既定のコンストラクターです。
		/// </summary>
		/// <param name="innerHandler">内部で使用される HttpMessageHandler。</param>
		public HubApiRetryHandler(HttpMessageHandler innerHandler)
			: base(innerHandler)
		{
		}

		/// <summary>
		/// ロガーを取得します。
		/// </summary>
		private static Serilog.ILogger Logger
			=> TORMETOHubClient.Logger;

		/// <summary>
		/// この <see cref="HubApiRetryHandler"/> 直後のハンドラーに対して HTTP 要求を送信します。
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

			int maxRetryCount = Settings.Default.MaxHubApiInternalErrorRetryCount;
			int retryCount = 0;
			HttpResponseMessage? res = null;
			CancellationTokenSource? cts = null;
			// Seconds to wait, indexed by retryCount and capped at the last entry. After the first
			// four retried failures the waits are 1, 2, 4 and 8 seconds, then 8 seconds for each
			// further one. With a negative maximum the counter stays at 0, so every wait is 0
			// seconds.
			int[] retryIntervals = new[] { 0, 1, 2, 4, 8 };
			for (int i = 0; ; i++)
			{
				try
				{
					cancellationToken.ThrowIfCancellationRequested();
					if (i > 0)
					{
						await Task.Delay(TimeSpan.FromSeconds(retryIntervals[Math.Min(retryCount, retryIntervals.Length - 1)]), cancellationToken).ConfigureAwait(false);
					}
					cts = new CancellationTokenSource(this.Timeout);
					using (cancellationToken.Register(tokenSource =>
					{
						try
						{
							((CancellationTokenSource?)tokenSource)?.Cancel();
						}
						catch (ObjectDisposedException) { }
					}, cts))
					{
						// 要求送信
						res = await base.SendAsync(request, cts.Token).ConfigureAwait(false);

#pragma warning disable CS8602 // null 参照の可能性があるものの逆参照です。
						// Success statuses skip every check and go straight to the return below.
						if (!res.IsSuccessStatusCode)
						{
							// Content-Type
							string? mediaType = res.Content.Headers.ContentType?.MediaType;
							// レスポンスボディ取得
							string? content = mediaType?.StartsWith("text/") == true || mediaType == "application/json"
								? await res.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false)
								: null;
							// ステータスコード別判定
							switch (res.StatusCode)
							{
							case HttpStatusCode.Conflict:
								// (リトライ対象外) 競合エラー
								break;
							// These four statuses are retried only when the body test below
							// matches. Otherwise the break returns the response without logging
							// it.
							case HttpStatusCode.Forbidden:
							case HttpStatusCode.InternalServerError:      // 500 Internal Server Error
							case HttpStatusCode.BadGateway:              // 502 Bad Gateway
							case HttpStatusCode.GatewayTimeout:          // 504 Gateway Timeout
								// リトライ対象エラー判定
								if (mediaType == "text/html"             // ※ Hub GW からのエラーには JSON エラーレスポンスが返却されないため
									|| mediaType == "application/json"
									&& Extentions.DeserializeObject<TormetoErrorResponse>(await res.Content.ReadAsJsonAsync().ConfigureAwait(false)) is TormetoErrorResponse error
									&& error.code is "OutOfLicenseTerm" or "InternalServerError")
								{
									// Hub API リトライ対象エラー
									Logger.Error($"HubApiRetryHandler.SendAsync リトライ対象エラー ({i + 1} 回目)\nUrl = {request.Method} {request.RequestUri}\nStatusCode = {(int)res.StatusCode}\nContent-Type = {res.Content.Headers.ContentType}\n\n{content}\n");
									// The counter is compared before it is incremented. With a
									// maximum of 2, the first two matching responses raise it to 1
									// and 2 and are retried. The third finds 2 >= 2 and breaks out
									// of the switch, so the failed response is returned after
									// three attempts in total.
									if (maxRetryCount >= 0 && retryCount++ >= maxRetryCount)
									{
										// 回数超過
										break;
									}
									// The discarded response is disposed before the next attempt.
									// The continue also leaves the using, and the finally disposes
									// this attempt's token source.
									res.Dispose();
									continue;
								}
								break;
							case HttpStatusCode.NotImplemented:          // 501 Not Implemented
							case HttpStatusCode.ServiceUnavailable:      // 503 Service Unavailable
							default:
								Logger.Error($"HubApiRetryHandler.SendAsync リトライ対象外エラー\nUrl = {request.Method} {request.RequestUri}\nStatusCode = {(int)res.StatusCode}\nContent-Type = {res.Content.Headers.ContentType}\n\n{content}\n");
								break;
							}
						}
#pragma warning restore CS8602 // null 参照の可能性があるものの逆参照です。
						return res;
					}
				}
				catch (OperationCanceledException ex)
				when (maxRetryCount < 0 || retryCount < maxRetryCount && ++retryCount switch { var _ => true })
				{
					res?.Dispose();
					// Separates a caller cancellation, which propagates, from a per-attempt
					// Timeout, which is logged and retried while the shared counter allows.
					cancellationToken.ThrowIfCancellationRequested();
					Logger.Error(ex, $"HubApiRetryHandler.SendAsync リトライ対象エラー (Timeout) ({i + 1} 回目)\nUrl = {request.Method} {request.RequestUri}");
					continue;
				}
				catch (OperationCanceledException ex)
				{
					res?.Dispose();
					cancellationToken.ThrowIfCancellationRequested();
					// Raised once timeouts and retried responses together have used up the shared
					// retry budget.
					throw new TormetoHubException("要求のタイムアウト時間中に応答が受信されませんでした。", ex);
				}
				catch (Exception ex)
				{
					res?.Dispose();
					Logger.Error(ex, "通信中にエラーが発生しました。");
					throw;
				}
				finally
				{
					cts?.Dispose();
					cts = null;
				}
			}
		}
	}
}
