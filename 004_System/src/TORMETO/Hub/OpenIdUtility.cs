/*
 * Provides helpers for OpenID Connect sign-in. PKCE values are built from cryptographically random
 * bytes and SHA-256, and Base64URL conversion runs in both directions. A loopback HttpListener is
 * started on the first port in a range that is neither being listened on nor excluded by netsh.
 * ValidateIdTokenAsync checks an id_token's nonce, then its signature, issuer, audience and
 * lifetime, using keys from the authorization server's discovery document. RefreshTokenAsync posts
 * a refresh_token grant, copies the client settings onto the new TokenInfo and validates its
 * id_token before returning it, while IntrospectTokenAsync asks whether a token is still active.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORMETO.Hub.Models;

namespace TORMETO.Hub
{
	/// <summary>
	/// OpenID に関連する機能を提供します。
	/// </summary>
	internal static class OpenIdUtility
	{
		/// <summary>
		/// 暗号学的に安全な（と思われる）Base64URL エンコードされたランダムな文字列を作成する。
		/// </summary>
		/// <param name="bytes">文字列を作成するのに使用するバイト数。</param>
		/// <returns>作成されたランダムな文字列（Base64URL = <see cref="ToBase64UrlWithoutPadding(byte[])"/> エンコード）。</returns>
		public static string CreateRandomUrlSafeBase64String(int bytes)
		{
			// RandomNumberGenerator fills the buffer, so the result length follows from bytes: 32
			// bytes give 44 Base64 characters minus one '=', i.e. 43. A bytes value of 0 ends in
			// the empty-array ArgumentException of ToBase64UrlWithoutPadding.
			using (var Generator = RandomNumberGenerator.Create())
			{
				var Data = new byte[bytes];
				Generator.GetBytes(Data);
				return ToBase64UrlWithoutPadding(Data);
			}
		}

		/// <summary>
		/// コードチャレンジを作成します。
		/// </summary>
		/// <param name="codeVerifier">コード検証子。</param>
		/// <returns>コードチャレンジ（Base64URL = <see cref="ToBase64UrlWithoutPadding(byte[])"/>）。</returns>
		public static string CreateCodeChallenge(string codeVerifier)
		{
			using (var sha256 = SHA256.Create())
			{
				// The verifier's ASCII bytes are hashed with SHA-256, and the 32-byte digest is
				// Base64URL encoded to 43 characters. This is the S256 transformation of PKCE.
				return ToBase64UrlWithoutPadding(sha256.ComputeHash(Encoding.ASCII.GetBytes(codeVerifier)));
			}
		}

		/// <summary>
		/// バイト配列を Base64URL (Padding が除去されている Base64-URL-Safe) エンコーディングによる文字列に変換する。
		/// </summary>
		/// <param name="bytes">変換したいバイト配列。</param>
		/// <returns>文字配列に表される同等の文字列。</returns>
		public static string ToBase64UrlWithoutPadding(this byte[] bytes)
		{
			if (bytes == null)
			{
				throw new ArgumentNullException(nameof(bytes));
			}
			if (bytes.Length == 0)
			{
				throw new ArgumentException("bytes is empty.");
			}
			// Standard Base64 is made URL-safe. For example, bytes FB FF encode to "+/8=", which
			// becomes "+/8" after trimming and "-_8" after the replacements.
			return Convert.ToBase64String(bytes)
				.TrimEnd('=')
				.Replace('+', '-')
				.Replace('/', '_');
		}

		/// <summary>
		/// Base64URL (Padding が除去されている Base64-URL-Safe) エンコードされた文字列をバイト配列に変換する。
		/// </summary>
		/// <param name="value">変換したい Base64URL（Padding が除去）済みの文字列。</param>
		/// <returns>value の内容と等価な 8 ビット符号なし整数の配列。</returns>
		public static byte[] FromBase64UrlWithoutPadding(this string value)
		{
			// An empty string is rejected with ArgumentNullException, the same as null.
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentNullException(nameof(value));
			}
			// Padding is restored from the length: "-_8" has remainder 3, so one "=" is added. A
			// remainder of 1 cannot come from encoding whole bytes, so Convert.FromBase64String
			// rejects that input with a FormatException.
			value += (value.Length % 4) switch
			{
				1 => "===",
				2 => "==",
				3 => "=",
				_ => string.Empty,
			};
			// The URL-safe characters are mapped back to '+' and '/', so "-_8=" decodes as "+/8="
			// to FB FF.
			return Convert.FromBase64String(value.Replace('-', '+').Replace('_', '/'));
		}

		/// <summary>
		/// 指定した範囲のポート番号のうち、使用中でないものを試行してリスニングを開始します。
		/// </summary>
		/// <param name="startPort">ポート番号範囲の開始値。</param>
		/// <param name="portCount">ポート番号範囲の数。</param>
		/// <param name="listenPort">リスニングするポート番号。</param>
		/// <returns>HttpListener。</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="startPort"/> が 1024 以下、または <paramref name="portCount"/> が 0 以下です。</exception>
		/// <exception cref="HttpListenerException">HTTP リスナーが開始されませんでした。</exception>
		/// <exception cref="SecurityException">localhost がループバックのアドレスでない。</exception>
		public static HttpListener StartHttpListener(int startPort, int portCount, out int listenPort)
		{
			// 予約ポート 1-1024 は使用しない。
			if (startPort < 1025)
			{
				// Ports 1 through 1024 are refused, so 1025 is the lowest accepted start.
				throw new ArgumentOutOfRangeException(nameof(startPort));
			}
			if (portCount < 1)
			{
				throw new ArgumentOutOfRangeException(nameof(portCount));
			}

			// localhost がループバックのアドレスかを確認する。
#pragma warning disable CA1416
			if (!Dns.GetHostAddresses("localhost").All(addr => IPAddress.IsLoopback(addr)))
			{
				throw new SecurityException("localhost はループバックアドレスではありません。HTTP リスナーを開始しません。");
			}
#pragma warning restore CA1416

			// ポート番号指定範囲から、使用中でないポート番号を列挙する。
			listenPort = -1;
			// Enumeration is lazy, so the port scan and the netsh call run here on the first
			// iteration. Candidates are tried in ascending order, and the first one that starts is
			// used.
			foreach (var port in EnumerateListenableTcpPorts(startPort, portCount))
			{
				// 使用中でないポート番号でリスニングを開始する。
				try
				{
					var listener = new HttpListener
					{
						Prefixes =
						{
							$"http://localhost:{port}/",
						}
					};
					// Start throws HttpListenerException when the prefix cannot be registered, for
					// example because the port was taken after the scan. That exception moves on
					// to the next candidate, while any other exception propagates.
					listener.Start();
					// listenPort stays -1 until here and is set only for the listener that is
					// returned.
					listenPort = port;
					return listener;
				}
				catch (HttpListenerException) { }
				// その他の例外は外に送出する。
				catch (Exception) { throw; }
			}

			// リスニングを開始できなければ例外送出。
			throw new HttpListenerException(errorCode: 5, "HTTP リスナーを開始できませんでした。");
		}

		/// <summary>
		/// 指定した範囲のポート番号のうち、使用中でないポート番号を列挙します。
		/// </summary>
		/// <param name="startPort">ポート番号範囲の開始値。</param>
		/// <param name="portCount">ポート番号範囲の数。</param>
		/// <returns>使用中でないポート番号のみを格納した数値のシーケンス。</returns>
		private static IEnumerable<int> EnumerateListenableTcpPorts(int startPort, int portCount)
		{
			// Ports to skip: the current TCP listeners plus every port inside an excluded range
			// reported by netsh.
			var reservedPorts = new HashSet<int>();
			// Any failure while gathering ports is swallowed, such as netsh being unavailable. The
			// set keeps whatever was collected, and listener.Start still rejects ports that are in
			// use.
			try
			{
				// リスニング中の TCP ポート番号を取得する。
#pragma warning disable CA1416
				foreach (IPEndPoint ep in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
				{
					reservedPorts.Add(ep.Port);
				}
#pragma warning restore CA1416
				// netsh で除外（予約）されているポート番号の範囲を取得する。
				using (var prcNetsh = new Process())
				{
					// Runs netsh through the command interpreter named by ComSpec, with output
					// redirected so that each line arrives through OutputDataReceived.
					prcNetsh.StartInfo = new ProcessStartInfo
					{
						FileName = Environment.GetEnvironmentVariable("ComSpec")!,
						Arguments = "/c netsh int ipv4 show excludedportrange protocol=tcp",
						CreateNoWindow = true,
						UseShellExecute = false,
						RedirectStandardOutput = true,
					};
					// A one-slot semaphore is held by the output handler while it parses a line.
					// The Wait after WaitForExit therefore blocks until a handler that is already
					// running has released it.
					var semaphore = new SemaphoreSlim(1, 1);
					prcNetsh.OutputDataReceived += (sender, e) =>
					{
						try
						{
							semaphore.Wait();
							// A null line marks the end of the output stream.
							if (e.Data == null)
							{
								return;
							}
							// start："開始ポート番号", end："終了ポート番号"
							var m = Regex.Match(e.Data.TrimEnd(), @"^\s*(?<start>\d+)\s+(?<end>\d+)(\s+\*)?$", RegexOptions.Compiled);
							if (m.Success)
							{
								int start = int.Parse(m.Groups["start"].Value);
								int end = int.Parse(m.Groups["end"].Value);
								for (int port = start; port <= end; port++)
								{
									reservedPorts.Add(port);
								}
							}
						}
						finally
						{
							semaphore.Release();
						}
					};
					prcNetsh.Start();
					prcNetsh.BeginOutputReadLine();
					prcNetsh.WaitForExit();
					// OutputDataReceived の処理中に WaitForExit から制御が戻った場合に備えて処理完了を待つ
					semaphore.Wait();
#pragma warning disable CA1806, IDE0059
					semaphore.Release();
#pragma warning restore CA1806, IDE0059
				}
			}
			catch (Exception) { } // 予約ポート取得処理での例外送出は無視する。

			// ポート番号指定範囲内で使用中でないポート番号を返します。
			for (int i = 0; i < portCount; i++)
			{
				// Candidates run from startPort to startPort + portCount - 1. A start of 50000 and
				// a count of 3 yield 50000, 50001 and 50002, minus any port in the set.
				int port = startPort + i;
				if (!reservedPorts.Contains(port))
				{
					yield return port;
				}
			}
		}

		/// <summary>
		/// id_token の署名を検証し、nonce・issuer・client_id を検証します。
		/// </summary>
		/// <param name="root_auth">IDaaS のルート URL。</param>
		/// <param name="issuer">発行者。</param>
		/// <param name="token">トークン情報。</param>
		/// <param name="cancellationToken">要求をキャンセルするための通知を受け取るキャンセル トークン。</param>
		/// <returns>非同期操作を表すタスク。</returns>
		/// <exception cref="ArgumentNullException"><paramref name="token"/> が <see langword="null"/> です。</exception>
		/// <exception cref="ArgumentException"><paramref name="root_auth"/>, <paramref name="issuer"/> または <paramref name="token"/> の一部の値が空です。</exception>
		/// <exception cref="OperationCanceledException">トークンに「キャンセルが要求された」のシグナルが送られたため、タスクが取り消されました。</exception>
		/// <exception cref="TormetoHubAuthorizationException">id_token の署名検証に失敗。</exception>
		public static async Task ValidateIdTokenAsync(string root_auth, string issuer, TokenInfo token, CancellationToken cancellationToken)
		{
			// Arguments are checked before the try, so these exceptions reach the caller unwrapped
			// rather than as authorization failures.
			if (string.IsNullOrEmpty(root_auth))
			{
				throw new ArgumentException($"{nameof(root_auth)} is null or empty.");
			}
			if (string.IsNullOrEmpty(issuer))
			{
				throw new ArgumentException($"{nameof(issuer)} is null or empty.");
			}
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}
			if (string.IsNullOrEmpty(token.id_token))
			{
				throw new ArgumentException($"{nameof(token.id_token)} is null or empty.");
			}
			if (string.IsNullOrEmpty(token.client_id))
			{
				throw new ArgumentException($"{nameof(token.client_id)} is null or empty.");
			}

			try
			{
				// id_token のペイロードをデコードする
				var claims = JObject.Parse(Encoding.ASCII.GetString(token.id_token.Split('.')[1].FromBase64UrlWithoutPadding()));
#pragma warning disable CA1508 // 使用されていないように見える条件分岐を避ける
				// The payload is the second dot-separated part of the JWT, Base64URL decoded and
				// parsed as JSON. The nonce is compared only when token carries one; a mismatch or
				// a missing claim throws and is wrapped below as an invalid ID token.
				if (!string.IsNullOrEmpty(token.nonce) && claims.Value<string>("nonce") != token.nonce)
				{
					throw new Exception("ID トークンの nonce が不正です。");
				}
#pragma warning restore CA1508

				// 認可サーバーの構成情報を取得し、id_token の署名を検証する
				// メタデータ (jwks_uri) のロード用
				var http = HttpClientService.Create(root_auth);
				// The discovery document is fetched from .well-known/openid-configuration under
				// root_auth without requiring HTTPS, and the signing keys come from it. A new
				// ConfigurationManager is built on each call, so nothing is reused between calls.
				var config = await new ConfigurationManager<OpenIdConnectConfiguration>(Url.Combine(root_auth, ".well-known/openid-configuration"), new OpenIdConnectConfigurationRetriever(), new HttpDocumentRetriever(http) { RequireHttps = false })
					.GetConfigurationAsync(cancellationToken);
				// The id_token must come from issuer, be addressed to client_id, be signed by one
				// of the discovery keys and carry an exp claim. The lifetime check allows two
				// minutes of clock difference.
				var tvp = new TokenValidationParameters
				{
					ValidateIssuer = true,
					ValidIssuer = issuer,
					ValidateAudience = true,
					ValidAudience = token.client_id,
					RequireSignedTokens = true,
					IssuerSigningKeys = config!.SigningKeys,
					RequireExpirationTime = true,
					ValidateLifetime = true,
					ClockSkew = TimeSpan.FromMinutes(2),
				};
				// ValidateToken throws on any failed check, so returning normally means the token
				// passed; the resulting principal is discarded.
				new JwtSecurityTokenHandler().ValidateToken(token.id_token, tvp, out _);
			}
			catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
			{
				// キャンセル起因
				throw;
			}
			catch (Exception ex)
			{
				// ほか理由
				throw new TormetoHubAuthorizationException("不正な ID トークンです。", ex);
			}
		}

		/// <summary>
		/// アクセストークンを (リフレッシュトークンを使用して) 更新します。
		/// </summary>
		/// <param name="root_auth">IDaaS のルート URL。</param>
		/// <param name="issuer">発行者。</param>
		/// <param name="root_g_api">Hub API のルート URL。</param>
		/// <param name="token">更新前のトークン情報。</param>
		/// <param name="cancellationToken">要求をキャンセルするための通知を受け取るキャンセル トークン。</param>
		/// <returns>非同期操作を表すタスク。戻り値は、更新後のトークン情報です。</returns>
		/// <exception cref="ArgumentNullException"><paramref name="token"/> が <see langword="null"/> です。</exception>
		/// <exception cref="ArgumentException"><paramref name="root_auth"/>, <paramref name="issuer"/>, <paramref name="root_g_api"/> または <paramref name="token"/> の一部の値が空です。</exception>
		/// <exception cref="OperationCanceledException">トークンに「キャンセルが要求された」のシグナルが送られたため、タスクが取り消されました。</exception>
		/// <exception cref="TormetoHubAuthorizationException">リフレッシュ中にエラーが発生。</exception>
		public static async Task<TokenInfo> RefreshTokenAsync(string root_auth, string issuer, string root_g_api, TokenInfo token, CancellationToken cancellationToken = default)
		{
			// Like the other public methods here, these checks sit outside the try and are thrown
			// as they are.
			if (string.IsNullOrEmpty(root_auth))
			{
				throw new ArgumentException($"{nameof(root_auth)} is null or empty.");
			}
			if (string.IsNullOrEmpty(issuer))
			{
				throw new ArgumentException($"{nameof(issuer)} is null or empty.");
			}
			if (string.IsNullOrEmpty(root_g_api))
			{
				throw new ArgumentException($"{nameof(root_g_api)} is null or empty.");
			}
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}
			if (string.IsNullOrEmpty(token.client_id))
			{
				throw new ArgumentException($"{nameof(token.client_id)} is null or empty.");
			}
			if (string.IsNullOrEmpty(token.endpoint))
			{
				throw new ArgumentException($"{nameof(token.endpoint)} is null or empty.");
			}
			if (string.IsNullOrEmpty(token.refresh_token))
			{
				throw new ArgumentException($"{nameof(token.refresh_token)} is null or empty.");
			}

			// From here on, any failure becomes TormetoHubAuthorizationException unless the caller
			// cancelled. That includes a non-success status from EnsureSuccessStatusCode, an
			// unparsable body or a failed id_token check.
			try
			{
				// トークンエンドポイントへのリクエストパラメーターを設定する
				var param = new Dictionary<string, string>
				{
					["grant_type"] = "refresh_token",                // アクセストークンのリフレッシュ
					["refresh_token"] = token.refresh_token,
					["client_id"] = token.client_id,
				};

				// Token endpoint call for refreshing access token
				var res = await HttpClientService.PostAsync(Url.Combine(root_auth, "/connect/Token"), new FormUrlEncodedContent(param), cancellationToken).ConfigureAwait(false);

				// HTTP ステータスコードを確認する
				res.EnsureSuccessStatusCode();

				// アクセストークン関連情報を変数にセットする
				var access_token_res = JObject.Parse(await res.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));

				// 変数 now に有効期限の計算用の現在時刻を取得
				var now = DateTime.Now;

				//データ解析してトークン情報に変換
				var token_new = JsonConvert.DeserializeObject<TokenInfo>(await res.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false))
					?? throw new TormetoHubAuthorizationException("不正なトークン情報です。");
				// トークンに追加情報を設定する。
				token_new.client_id = token.client_id;
				// client_id, endpoint and nonce are taken from the old token. Keeping the nonce
				// makes the validation below compare the new id_token's nonce with the original
				// one.
				token_new.endpoint = token.endpoint;
				token_new.nonce = token.nonce;
				// expires is measured from the local time taken after the response arrived. For
				// example, an expires_in of 3600 read at 10:00:00 gives 11:00:00.
				token_new.expires = now.AddSeconds(token_new.expires_in);
				// Set before validation runs; if validation throws, token_new is never returned.
				token_new.validated = true;

				// id_token の署名を検証する。
				await ValidateIdTokenAsync(root_auth, issuer, token_new, cancellationToken).ConfigureAwait(false);
				// Reached only after ValidateIdTokenAsync has passed.
				return token_new;
			}
			catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
			{
				// キャンセル起因
				throw;
			}
			catch (Exception ex)
			{
				// ほか理由
				throw new TormetoHubAuthorizationException("アクセストークンのリフレッシュ中にエラーが発生しました。", ex);
			}
		}

		/// <summary>
		/// アクセストークンの有効性を確認します。
		/// </summary>
		/// <param name="root_auth">IDaaS のルート URL。</param>
		/// <param name="token">更新前のトークン情報。</param>
		/// <param name="tokenType">トークンの種類。</param>
		/// <param name="cancellationToken">要求をキャンセルするための通知を受け取るキャンセル トークン。</param>
		/// <returns>非同期操作を表すタスク。戻り値は、アクセストークンが有効であれば <see langword="true"/>、無効であれば <see langword="false"/>。</returns>
		/// <exception cref="ArgumentNullException"><paramref name="token"/> が <see langword="null"/> です。</exception>
		/// <exception cref="ArgumentException"><paramref name="root_auth"/>, または <paramref name="token"/> の一部の値が空です。</exception>
		/// <exception cref="OperationCanceledException">トークンに「キャンセルが要求された」のシグナルが送られたため、タスクが取り消されました。</exception>
		public static async Task<bool> IntrospectTokenAsync(string root_auth, TokenInfo token, TokenType tokenType, CancellationToken cancellationToken)
		{
			if (string.IsNullOrEmpty(root_auth))
			{
				throw new ArgumentException($"{nameof(root_auth)} is null or empty.");
			}
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}
			if (string.IsNullOrEmpty(token.client_id))
			{
				throw new ArgumentException($"{nameof(token.client_id)} is null or empty.");
			}
			// Only the token of the requested kind must be present; the other one may be empty.
			if (tokenType == TokenType.access_token && string.IsNullOrEmpty(token.access_token))
			{
				throw new ArgumentException($"{nameof(token.access_token)} is null or empty.");
			}
			if (tokenType == TokenType.refresh_token && string.IsNullOrEmpty(token.refresh_token))
			{
				throw new ArgumentException($"{nameof(token.refresh_token)} is null or empty.");
			}

			// Posts client_id and the chosen token to connect/introspect under root_auth. Any
			// failure is reported as false rather than thrown, including an unsupported TokenType,
			// a non-success status or an unreadable body. Only caller cancellation propagates.
			try
			{
				// Token endpoint call for checking access token status
				var res = await HttpClientService.PostAsync(
					Url.Combine(root_auth, "/connect/introspect"),
					new FormUrlEncodedContent(new Dictionary<string, string>
					{
						["client_id"] = token.client_id,
						["token"] = tokenType switch
						{
							TokenType.access_token => token.access_token!,
							TokenType.refresh_token => token.refresh_token!,
							_ => throw new NotSupportedException($"{tokenType}"),
						},
					}),
					cancellationToken)
					.ConfigureAwait(false);

				// Check if response is valid
				res.EnsureSuccessStatusCode();

				var access_token_res = JObject.Parse(await res.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false));
				// The result is the active flag of the introspection response.
				return access_token_res.Value<bool>("active");
			}
			catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
			{
				// キャンセル起因
				throw;
			}
			catch (Exception)
			{
				// ほか理由
				return false;
			}
		}
	}
}
