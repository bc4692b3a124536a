using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace TORMETO.Hub;

/// <summary>セッション管理された <see cref="HttpClient"/> を作成するクラスです。</summary>
public static class HttpClientService
{
	#region サービスの静的初期化・メソッド

	// セッション管理した HttpClient を保存しておく
	private static readonly Dictionary<string, HttpClient> s_HttpClients = new(StringComparer.OrdinalIgnoreCase);
	/// <summary>
	/// This holds the newest proxy-setting time seen; it starts at MinValue, so the first newer
	/// setting clears the empty cache.
	/// </summary>
	private static DateTime webProxyCacheUpdateTime = DateTime.MinValue;

	/// <summary>指定された URI の既定の <see cref="HttpClient"/> を作成して返します。</summary>
	/// <remarks>返されるインスタンスは URI で一意であり、返されるインスタンスを Dispose() してはいけません。</remarks>
	/// <exception cref="MissingMethodException">.NET 6 としては未知のランタイムがロードされた場合。</exception>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public static HttpClient Create(Uri uri, bool useDefaultCredentials = false, bool enableHubApiInternalErrorRetry = true)
	{
		// Synchronized locks on the type, so proxy checks and cache updates run one at a time.
		if (uri is null)
			throw new ArgumentNullException(nameof(uri));

		// Windows のプロキシ設定に変更があった場合はキャッシュをクリアします。
		var (proxySetting, lastUpdated) = WebProxySettings.Get();
		// Clients removed from the cache are not disposed and may still be in use by callers.
		if (lastUpdated > webProxyCacheUpdateTime)
		{
			// This clears every cached client, not only those for one host.
			s_HttpClients.Clear();
			webProxyCacheUpdateTime = lastUpdated;
		}

		// キーは ${Scheme}://${Authority}/${UseDefaultCredentials}/${EnableHubApiInternalErrorRetry}
		//		Authority はホストとポート番号
		//		 *「: The address contains a nonserviceable combination of a domain name and a path, 
		//			queries or fragments.」という例外を出さないためにはパス以下は無視する
		var key = $"{uri.Scheme}://{uri.Authority}/{useDefaultCredentials}/{enableHubApiInternalErrorRetry}";

		// キャッシュ済みの HttpClient があるか調べる
		if (s_HttpClients.TryGetValue(key, out var httpClient))
			return httpClient;     // キーと一致した HttpClient を返す

		// 同時接続数を引き上げます。
		if (ServicePointManager.DefaultConnectionLimit < 10)
			ServicePointManager.DefaultConnectionLimit = 10;

		// HttpClientHandler を作成する
		HttpClientHandler handler = new()
		{
			UseCookies = false,
			UseDefaultCredentials = useDefaultCredentials,
			AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
		};

		// プロキシ設定を適用する
		proxySetting.Apply(handler);

		// HttpClientHandler をラップして返すラッパーハンドラを作る
		HttpMessageHandler outerMostMessageHandler = enableHubApiInternalErrorRetry
			? new HubApiRetryHandler(new HttpRetryHandler(handler))
			: new HttpRetryHandler(handler);

		// HttpClient を作る
		httpClient = new(outerMostMessageHandler)
		{
			Timeout = System.Threading.Timeout.InfiniteTimeSpan,
		};

		// 同じキーで再利用できるように保存する
		s_HttpClients[key] = httpClient;

		// HttpClient を返す
		return httpClient;
	}

	/// <summary>指定された URI の既定の <see cref="HttpClient"/> を作成して返します。</summary>
	/// <remarks>返されるインスタンスは URI で一意であり、返されるインスタンスを Dispose() してはいけません。</remarks>
	public static HttpClient Create(string url)
		=> Create(new Uri(url));

	#endregion

	#region HttpClient 拡張メソッド

	/// <summary>指定された URI の既定の <see cref="HttpClient"/> をもって、指定された要求を送信します。</summary>
	public static Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
		=> Create(request.RequestUri).SendAsync(request);

	/// <summary>指定された URI の既定の <see cref="HttpClient"/> をもって、指定された要求を送信します。</summary>
	public static Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption completionOption, CancellationToken cancellationToken)
		=> Create(request.RequestUri).SendAsync(request, completionOption, cancellationToken);

	/// <summary>指定された URI の既定の <see cref="HttpClient"/> をもって、HTTP 要求メッセージに対する応答を非同期的に送信します。</summary>
	public static Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		=> Create(request.RequestUri).SendAsync(request, cancellationToken);

	#endregion

	#region HttpClientService 拡張メソッド

	/// <summary>指定された URI に GET HTTP 要求を非同期的に送信し、<see cref="HttpResponseMessage"/> を返します。</summary>
	public static Task<HttpResponseMessage> GetAsync(string requestUri, CancellationToken cancellationToken)
		=> Create(requestUri).GetAsync(requestUri, cancellationToken);

	/// <summary>指定された URI に Post HTTP 要求を非同期的に送信し、<see cref="HttpResponseMessage"/> を返します。</summary>
	public static Task<HttpResponseMessage> PostAsync(string requestUri, HttpContent content, CancellationToken cancellationToken)
		=> Create(requestUri).PostAsync(requestUri, content, cancellationToken);

	/// <summary>指定された URI に PUT HTTP 要求を非同期的に送信し、<see cref="HttpResponseMessage"/> を返します。</summary>
	public static Task<HttpResponseMessage> PutAsync(string requestUri, HttpContent content, CancellationToken cancellationToken)
		=> Create(requestUri).PutAsync(requestUri, content, cancellationToken);

	#endregion
}
