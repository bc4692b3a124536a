/*
 * Signs in to the Hub with an OpenID Connect authorization code flow using PKCE, keeps the
 * resulting tokens fresh, and sends authenticated API requests. The constructor fixes the
 * endpoint, client ID and authorization URLs from Settings.Default. AuthorizationCodeAsync opens
 * the browser, catches the redirect on a loopback listener, exchanges the code, validates the ID
 * token and saves a TokenInfo. The Token property rereads that cache file on each access, so
 * instances with the same client ID and endpoint share sign-in state through it. SendAsync first
 * calls RefreshTokenIfNeedAsync and then attaches the cached access token. Refreshes across all
 * instances in the process are serialized by one static semaphore.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using TORMETO.Hub.Models;

namespace TORMETO.Hub;

/// <summary>TORMETO Hub へのサインイン (OpenID Connect 認可コード + PKCE) とトークン管理、認証付きの API 要求を行うクラスです。</summary>
[DebuggerDisplay("Endpoint = {Endpoint}, ClientId = {ClientId}")]
public class TORMETOHubClient
{
	#region 静的メンバー

	/// <summary>呼び出し元アプリケーション ID を送る HTTP ヘッダーの名前です。</summary>
	public const string CallerAppIdHeaderName = "x-tormeto-caller-app-id";

	/// <summary>アクセストークンの有効期限のどれだけ前にリフレッシュするかを表します。</summary>
	private static readonly TimeSpan s_RefreshMargin = TimeSpan.FromMinutes(5);

	/// <summary>トークンのリフレッシュを直列化します (リフレッシュトークンは一度しか使用できないため)。</summary>
	private static readonly SemaphoreSlim s_TokenLock = new(1, 1);

	/// <summary>ライブラリ内のロガーを設定・取得します。</summary>
	public static Serilog.ILogger Logger { get; set; } = Serilog.Core.Logger.None;

	/// <summary>既定の呼び出し元アプリケーション ID を設定・取得します。</summary>
	public static string DefaultCallerAppId { get; set; }

	/// <summary>既定の User-Agent を設定・取得します。</summary>
	public static string DefaultUserAgent { get; set; }

	/// <summary>指定されたクライアント ID のテナント画像のローカル パスを返します。</summary>
	public static string GetTenantImagePath(string clientId)
		=> Path.Combine(TokenInfo.CacheDir ?? string.Empty, "Images", clientId + "_tenant.png");

	/// <summary>指定されたクライアント ID のアカウント画像のローカル パスを返します。</summary>
	public static string GetAccountImagePath(string clientId)
		=> Path.Combine(TokenInfo.CacheDir ?? string.Empty, "Images", clientId + "_account.png");

	#endregion

	/// <summary>指定されたエンドポイントの <see cref="TORMETOHubClient"/> を初期化します。</summary>
	/// <param name="endpoint">Hub のエンドポイント URL (またはサブドメイン)。</param>
	/// <param name="callerAppId">呼び出し元アプリケーション ID。null ならば <see cref="DefaultCallerAppId"/>。</param>
	/// <param name="userAgent">User-Agent。null ならば <see cref="DefaultUserAgent"/>。</param>
	/// <exception cref="TormetoHubUriFormatException"><paramref name="endpoint"/> の形式が不正です。</exception>
	public TORMETOHubClient(string endpoint, string callerAppId = null, string userAgent = null)
	{
		// The endpoint is normalized the same way as in TokenInfo, so the cache key matches.
		// Invalid input throws with the original string.
		if (!TokenInfo.TryCreateEndpointUrl(endpoint ?? string.Empty, out var url))
			throw new TormetoHubUriFormatException("無効な形式の URL です。", endpoint);

		var settings = Settings.Default;
		this.Endpoint = url;
		this.ClientId = settings.ClientId;
		this.CallerAppId = callerAppId ?? DefaultCallerAppId;
		this.UserAgent = userAgent ?? DefaultUserAgent;
		this.RootAuth = string.IsNullOrEmpty(settings.AuthRootUrl) ? url : settings.AuthRootUrl.TrimEnd('/');
		this.Issuer = string.IsNullOrEmpty(settings.Issuer) ? this.RootAuth : settings.Issuer;
	}

	#region プロパティ

	/// <summary>Hub のエンドポイント URL を取得します。</summary>
	public string Endpoint { get; }
	/// <summary>OpenID のクライアント ID を取得します。</summary>
	public string ClientId { get; }
	/// <summary>呼び出し元アプリケーション ID を取得します。</summary>
	public string CallerAppId { get; }
	/// <summary>User-Agent を取得します。</summary>
	public string UserAgent { get; }
	/// <summary>認可サーバーのルート URL を取得します。</summary>
	public string RootAuth { get; }
	/// <summary>ID トークンの発行者を取得します。</summary>
	public string Issuer { get; }
	/// <summary>キャッシュされたトークン情報を取得します。なければ null。</summary>
	public TokenInfo Token => TokenInfo.Get(this.ClientId, this.Endpoint);

	#endregion

	#region 認可・トークン

	/// <summary>ブラウザーで認可コード フロー (PKCE) によるサインインを行い、トークンをキャッシュします。</summary>
	/// <param name="cancellationToken">キャンセル トークン。</param>
	/// <exception cref="TormetoHubAuthorizationException">認可に失敗しました。</exception>
	public async Task AuthorizationCodeAsync(CancellationToken cancellationToken)
	{
		try
		{
			var settings = Settings.Default;
			// The verifier stays in memory and only its S256 challenge goes to the browser. The
			// verifier is then sent in the token exchange so the server can match the two. State
			// ties the redirect to this attempt, and nonce is stored in the token for ID token
			// validation.
			var codeVerifier = OpenIdUtility.CreateRandomUrlSafeBase64String(32);
			var state = OpenIdUtility.CreateRandomUrlSafeBase64String(16);
			var nonce = OpenIdUtility.CreateRandomUrlSafeBase64String(16);

			// The port chosen by the listener must be the one in redirect_uri, which is sent again
			// unchanged in the token exchange. The listener is disposed when the method leaves.
			using var listener = OpenIdUtility.StartHttpListener(settings.RedirectStartPort, settings.RedirectPortCount, out var port);
			var redirectUri = $"http://localhost:{port}/";
			// Each value is URI-escaped, so the redirect URI and the space-separated scope arrive
			// as single query values.
			var query = string.Join("&", new Dictionary<string, string>
			{
				["response_type"] = "code",
				["client_id"] = this.ClientId,
				["redirect_uri"] = redirectUri,
				["scope"] = "openid profile offline_access",
				["state"] = state,
				["nonce"] = nonce,
				["code_challenge"] = OpenIdUtility.CreateCodeChallenge(codeVerifier),
				["code_challenge_method"] = "S256",
			}.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));

			// 既定のブラウザーで認可エンドポイントを開く
			Process.Start(new ProcessStartInfo(Url.Combine(this.RootAuth, "/connect/authorize") + "?" + query) { UseShellExecute = true })?.Dispose();

			// リダイレクトされた認可コードを受け取る (state のない要求は無視する)
			string code;
			// Requests carrying neither state nor error get a 404, and the loop waits for the next
			// one.
			for (; ; )
			{
				var context = await listener.GetContextAsync(cancellationToken).ConfigureAwait(false);
				var q = context.Request.QueryString;
				if (q["state"] is null && q["error"] is null)
				{
					context.Response.StatusCode = (int)HttpStatusCode.NotFound;
					context.Response.Close();
					continue;
				}
				// Success needs the state sent earlier and a non-empty code. A wrong state or an
				// error parameter still gets a failure page before the exception, so the browser
				// shows the result.
				var success = q["state"] == state && !string.IsNullOrEmpty(q["code"]);
				var html = System.Text.Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>{(success ? "サインインしました。このページを閉じてください。" : "サインインに失敗しました。")}</body></html>");
				context.Response.ContentType = "text/html; charset=utf-8";
				context.Response.Close(html, false);
				if (!success)
					throw new TormetoHubAuthorizationException($"認可に失敗しました。{q["error"]}");
				code = q["code"];
				break;
			}

			// 認可コードをトークンに交換する
			var res = await HttpClientService.PostAsync(Url.Combine(this.RootAuth, "/connect/Token"), new FormUrlEncodedContent(new Dictionary<string, string>
			{
				["grant_type"] = "authorization_code",
				["code"] = code,
				["redirect_uri"] = redirectUri,
				["client_id"] = this.ClientId,
				["code_verifier"] = codeVerifier,
			}), cancellationToken).ConfigureAwait(false);
			// A non-success status throws here and is wrapped by the last catch as an
			// authorization error.
			res.EnsureSuccessStatusCode();

			// Expiry is local time read after the response arrives plus expires_in: 3600 seconds
			// at 10:00 gives 11:00.
			var now = DateTime.Now;
			var token = JsonConvert.DeserializeObject<TokenInfo>(await res.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false))
				?? throw new TormetoHubAuthorizationException("不正なトークン情報です。");
			token.client_id = this.ClientId;
			token.endpoint = this.Endpoint;
			token.nonce = nonce;
			token.expires = now.AddSeconds(token.expires_in);
			// Validated is set and the cache is written only after validation returns without
			// throwing, so a failed sign-in leaves the previous cache untouched.
			await OpenIdUtility.ValidateIdTokenAsync(this.RootAuth, this.Issuer, token, cancellationToken).ConfigureAwait(false);
			token.validated = true;
			token.Save();
		}
		catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
		{
			// Only cancellation the caller asked for passes through unwrapped; any other
			// OperationCanceledException reaches the last handler and is wrapped.
			throw;
		}
		catch (TormetoHubException)
		{
			// The library's own Hub exceptions pass through unchanged, so they are not wrapped a
			// second time.
			throw;
		}
		catch (Exception ex)
		{
			Logger.Error(ex, "認可中にエラーが発生しました。");
			throw new TormetoHubAuthorizationException("認可中にエラーが発生しました。", ex);
		}
	}

	/// <summary>アクセストークンの有効期限が近い (または <paramref name="force"/>) ならば、リフレッシュトークンで更新してキャッシュします。</summary>
	/// <param name="force">有効期限に関係なく更新するならば true。</param>
	/// <param name="throwIfFailed">サインインされていない・更新できないときに例外を送出するならば true。</param>
	/// <param name="cancellationToken">キャンセル トークン。</param>
	/// <returns>有効なトークンがあれば true。</returns>
	/// <exception cref="TormetoHubNotAuthorizationException">サインインされていません。</exception>
	/// <exception cref="TormetoHubAuthorizationException">トークンを更新できませんでした。</exception>
	public async Task<bool> RefreshTokenIfNeedAsync(bool force, bool throwIfFailed, CancellationToken cancellationToken)
	{
		// The wait sits outside try, so a wait cancelled before the slot is taken never reaches
		// the Release in finally. While one caller refreshes, others wait, then reread the cache
		// and usually find the new token still valid.
		await s_TokenLock.WaitAsync(cancellationToken).ConfigureAwait(false);
		try
		{
			var token = this.Token;
			// No cache file or no refresh token counts as not signed in.
			if (string.IsNullOrEmpty(token?.refresh_token))
			{
				return throwIfFailed ? throw new TormetoHubNotAuthorizationException() : false;
			}
			// With expires at 11:00 and the 5-minute margin, no refresh happens before 10:55. A
			// token that was never validated is always refreshed.
			if (!force && token.validated && token.expires - s_RefreshMargin > DateTime.Now)
			{
				return true;
			}
			var newToken = await OpenIdUtility.RefreshTokenAsync(this.RootAuth, this.Issuer, this.Endpoint, token, cancellationToken).ConfigureAwait(false);
			// The user info from the old token is kept when the refresh response lacks it.
			newToken.personal ??= token.personal;
			newToken.Save();
			return true;
		}
		catch (TormetoHubAuthorizationException ex) when (!throwIfFailed)
		{
			// Reached only when throwIfFailed is false; other exception types still propagate.
			Logger.Error(ex, "トークンの更新に失敗しました。");
			return false;
		}
		finally
		{
			s_TokenLock.Release();
		}
	}

	/// <summary>サインアウトします (キャッシュされたトークンを削除します)。</summary>
	public void Unautorize()
	{
		// Signing out also removes the tenant and account images cached under CacheDir.
		this.Token?.Delete();
		foreach (var path in new[] { GetTenantImagePath(this.ClientId), GetAccountImagePath(this.ClientId) })
		{
			if (File.Exists(path))
				File.Delete(path);
		}
	}

	#endregion

	#region API 要求

	/// <summary>アクセストークンを付けて Hub API に要求を送信します。エラー応答は例外として送出します。</summary>
	/// <param name="request">要求。</param>
	/// <param name="cancellationToken">キャンセル トークン。</param>
	/// <returns>成功した応答。</returns>
	/// <exception cref="TormetoHubException">API がエラーを返しました (401: <see cref="TormetoHubAuthorizationException"/>、403: <see cref="TormetoHubAccessDeniedException"/>、409: <see cref="TormetoHubConflictException"/>)。</exception>
	public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
	{
		if (request is null)
			throw new ArgumentNullException(nameof(request));

		// Passing true makes a caller who is not signed in, or whose refresh fails, get an
		// exception before anything is sent.
		await this.RefreshTokenIfNeedAsync(false, true, cancellationToken).ConfigureAwait(false);
		// The access token is read from the cache again after the refresh, so a token renewed just
		// before is used.
		request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", this.Token?.access_token);
		request.WithHeader("User-Agent", this.UserAgent, true).WithHeader(CallerAppIdHeaderName, this.CallerAppId, true);

		// ResponseContentRead buffers the body, so the error body can still be read below.
		var res = await HttpClientService.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
		if (res.IsSuccessStatusCode)
			return res;

		// Error responses are disposed here once the exception is built. A successful response is
		// returned undisposed for the caller to dispose.
		using (res)
		{
			TormetoErrorResponse error = null;
			// The body is parsed only when the media type is exactly application/json. Unparsable
			// JSON is ignored and the status-based message is used instead.
			if (res.Content.Headers.ContentType?.MediaType == "application/json")
			{
				try
				{
					error = (await res.Content.ReadAsJsonAsync().ConfigureAwait(false)).DeserializeObject<TormetoErrorResponse>();
				}
				catch (JsonException) { }
			}
			var message = error?.message ?? $"Hub API がエラーを返しました。({(int)res.StatusCode} {res.ReasonPhrase})";
			// 401, 403 and 409 map to dedicated exception types, and any other status to the
			// general TormetoHubException, each carrying the code, domain and trace from the body
			// when there was one.
			throw res.StatusCode switch
			{
				HttpStatusCode.Unauthorized => new TormetoHubAuthorizationException(message, res.StatusCode, error?.code, error?.domain, error?.trace),
				HttpStatusCode.Forbidden => new TormetoHubAccessDeniedException(message, res.StatusCode, error?.code, error?.domain, error?.trace),
				HttpStatusCode.Conflict => new TormetoHubConflictException(message, res.StatusCode, error?.code, error?.domain, error?.trace),
				_ => new TormetoHubException(message, res.StatusCode, error?.code, error?.domain, error?.trace),
			};
		}
	}

	#endregion
}
