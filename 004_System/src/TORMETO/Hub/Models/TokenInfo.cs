/*
 * Combines the JSON shape of a token endpoint response, plus fields the client adds, with a file
 * cache keyed by client ID and endpoint. Get reads an entry, Save writes one and Delete removes
 * one. All three build the path from CacheDir, which must be set first or an
 * InvalidOperationException is thrown. TryCreateEndpointUrl turns a subdomain or URL into a
 * scheme-plus-authority endpoint. Get runs it first, so different spellings of one endpoint map to
 * one cache file. File access goes through AtomicFile with a 10-second timeout.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace TORMETO.Hub.Models;

/// <summary>トークン エンドポイントから返却されたトークン情報です。クライアント ID・エンドポイント毎にキャッシュされます。</summary>
[DebuggerDisplay("client_id = {client_id}, endpoint = {endpoint}, expires = {expires}")]
public class TokenInfo
{
	#region 静的メンバー

	/// <summary>サブドメインとして使用できる文字列のパターン。</summary>
	private static readonly Regex rxSubdomain = new(@"^[a-z0-9]([a-z0-9\-]{0,61}[a-z0-9])?$", RegexOptions.IgnoreCase);

	/// <summary>トークンのキャッシュを保存するディレクトリを設定・取得します。</summary>
	public static string CacheDir { get; set; }

	/// <summary>指定されたクライアント ID・エンドポイントのキャッシュ ファイルのパスを返します。</summary>
	private static string GetCacheFilePath(string clientId, string endpoint)
		=> Path.Combine(CacheDir ?? throw new InvalidOperationException("TokenInfo.CacheDir が設定されていません。"),
			"Tokens", $"{clientId}@{new Uri(endpoint).Authority.Replace(':', '_')}.json");

	/// <summary>キャッシュされたトークン情報を取得します。</summary>
	/// <param name="clientId">クライアント ID。</param>
	/// <param name="endpoint">Hub のエンドポイント URL。</param>
	/// <returns>トークン情報。キャッシュがなければ null。</returns>
	public static TokenInfo Get(string clientId, string endpoint)
	{
		// An empty client ID or an endpoint that cannot be normalized yields null instead of an
		// exception; the endpoint is replaced by its normalized form before the path is built.
		if (string.IsNullOrEmpty(clientId) || !TryCreateEndpointUrl(endpoint ?? string.Empty, out endpoint))
			return null;
		var path = GetCacheFilePath(clientId, endpoint);
		return File.Exists(path)
			? JsonConvert.DeserializeObject<TokenInfo>(AtomicFile.ReadText(path, TimeSpan.FromSeconds(10)))
			: null;
	}

	/// <summary>サブドメイン、または URL から Hub のエンドポイント URL を作成します。</summary>
	/// <param name="subdomain">サブドメイン、または http(s) の URL (例: http://127.0.0.1:5080)。</param>
	/// <param name="endpoint">エンドポイント URL (末尾の / なし)。</param>
	/// <returns>作成できたならば true。</returns>
	public static bool TryCreateEndpointUrl(string subdomain, [NotNullWhen(true)] out string endpoint)
	{
		endpoint = null;
		// Surrounding whitespace is dropped; a null, empty or blank input fails.
		subdomain = subdomain?.Trim();
		if (string.IsNullOrEmpty(subdomain))
			return false;
		// URL ならばスキームとホスト・ポートのみを使用する (何度適用しても同じ結果になる)
		if (Uri.TryCreate(subdomain, UriKind.Absolute, out var uri))
		{
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
				return false;
			endpoint = uri.GetLeftPart(UriPartial.Authority);
			return true;
		}
		// Non-URL input must be one DNS label of 1 to 63 letters, digits or hyphens, without a
		// leading or trailing hyphen; "my-tenant" passes, "a.b" and "-x" fail.
		if (!rxSubdomain.IsMatch(subdomain))
			return false;
		return Uri.TryCreate(string.Format(Settings.Default.EndpointFormat, subdomain.ToLowerInvariant()), UriKind.Absolute, out uri)
			&& (endpoint = uri.GetLeftPart(UriPartial.Authority)) is not null;
	}

	#endregion

	#region トークン エンドポイントの応答

	/// <summary>ID トークン。</summary>
	public string id_token { get; set; }
	/// <summary>アクセストークン。</summary>
	public string access_token { get; set; }
	/// <summary>リフレッシュトークン。</summary>
	public string refresh_token { get; set; }
	/// <summary>アクセストークンの有効期間 (秒)。</summary>
	public long expires_in { get; set; }
	/// <summary>トークンの種類 (Bearer)。</summary>
	public string token_type { get; set; }
	/// <summary>ログインしたユーザーの情報。</summary>
	public PersonalInfo personal { get; set; }

	#endregion

	#region クライアントが付加する情報

	/// <summary>クライアント ID。</summary>
	public string client_id { get; set; }
	/// <summary>Hub のエンドポイント URL。</summary>
	public string endpoint { get; set; }
	/// <summary>認可要求時の nonce。</summary>
	public string nonce { get; set; }
	/// <summary>アクセストークンの有効期限 (ローカル時刻)。</summary>
	public DateTime expires { get; set; }
	/// <summary>ID トークンが検証済みならば true。</summary>
	public bool validated { get; set; }

	#endregion

	/// <summary>このトークン情報をキャッシュに保存します。</summary>
	public void Save()
		=> AtomicFile.WriteText(GetCacheFilePath(this.client_id, this.endpoint), JsonConvert.SerializeObject(this, Formatting.Indented), TimeSpan.FromSeconds(10));

	/// <summary>このトークン情報のキャッシュを削除します。</summary>
	public void Delete()
	{
		// Nothing happens when no cache file exists.
		var path = GetCacheFilePath(this.client_id, this.endpoint);
		if (File.Exists(path))
			AtomicFile.DeleteFile(path, TimeSpan.FromSeconds(10));
	}

	/// <summary>ログインしたユーザーの情報です。</summary>
	[DebuggerDisplay("company_name = {company_name}, login_name = {login_name}")]
	public class PersonalInfo
	{
		/// <summary>テナント (会社) 名。</summary>
		public string company_name { get; set; }
		/// <summary>表示名。</summary>
		public string preferred_username { get; set; }
		/// <summary>ログイン名。</summary>
		public string login_name { get; set; }
	}
}
