using System.Net;
using System.Reflection;
using Vanara.PInvoke;

namespace System.Net;

/// <summary>Windows プロキシを取得する機能を格納するクラスです。</summary>
public static class WindowsProxy
{
	/// <summary>Windows のプロキシ設定に従って <see cref="IWebProxy"/> インスタンスを取得します。</summary>
	/// <exception cref="MissingMethodException">.NET 6 としては未知のランタイムがロードされた場合。</exception>
	/// <remarks>
	/// <para><see cref="System.Net.Http.HttpClient"/> の既定のプロキシ構成で使用されているロジックを使用しているので、
	/// .NET 6 なのに変更された .NET ランタイムがロードされた場合は動作保証対象外となります。</para>
	/// <para><see cref="System.Net.Http.HttpClient"/> が現在の Windows プロキシを取得する機能である
	/// <c>System.Net.Http.HttpWindowsProxy</c> を不可視アクセスレベルで定義していたので、
	/// ちょっとダーティな方法ではありますが、リフレクションで <c>System.Net.Http.HttpWindowsProxy</c> を取得します。</para>
	/// </remarks>
	public static IWebProxy GetSystemProxy()
	{
		// This is a non-public runtime type, reached only by name through reflection.
		const string HttpWindowsProxy = "System.Net.Http.HttpWindowsProxy";

		// A null anywhere in the chain throws MissingMethodException, which
		// ValidateSupportedRuntime turns into NotSupportedException.
		var method = typeof(System.Net.Http.HttpClient)
			.Assembly                                                           // System.Net.Http.dll
			.GetType(HttpWindowsProxy)                                          // System.Net.Http.HttpWindowsProxy
			?.GetMethod("TryCreate")                                            // TryCreate
				?? throw new MissingMethodException(HttpWindowsProxy, "TryCreate");// ※ 見つからなければ、 .NET ランタイムがアップデートされて
		// This holds the single out parameter; Invoke writes the created proxy back into args[0].
		var args = new object[1];                                               //  非互換となったとみなします。
		// Both a true result and an IWebProxy in the out slot are needed to return the proxy.
		if (method.Invoke(null, args) is bool isCreated and true                // HttpWindowsProxy.TryCreate(out var proxy);
			&& args[0] is IWebProxy proxy)                                      // ※ args は TryCreate() に渡した引数の（out を
			return proxy;                                                       //  書き換えた後の）配列

		// A failed creation falls back to a direct connection instead of throwing.
		return GetEmptyProxy();                                                 // プロキシを作成できなかった
	}

	/// <summary>サポートされていない .NET ランタイムが使用されているならば、例外を発生させます。</summary>
	public static void ValidateSupportedRuntime()
	{
		try
		{
			// The proxy is built only to probe the runtime, and the result is thrown away.
			WindowsProxy.GetSystemProxy();
		}
		catch (MissingMethodException)
		{
			throw new NotSupportedException("現在の .NET ランタイムは WindowsProxy をサポートしません。");
		}
	}

	/// <summary>現在のユーザーの IE プロキシ設定を取得します。</summary>
	/// <returns>WinHttpGetIEProxyConfigForCurrentUser() から返される構造体から初期化された <see cref="IEProxyConfig"/> を返します。WinHttpGetIEProxyConfigForCurrentUser() 呼び出しが失敗した場合は、nullを返します。</returns>
	public static IEProxyConfig GetIEProxyConfig()
		=> (WinHTTP.WinHttpGetIEProxyConfigForCurrentUser(out var config))
			? new(config.fAutoDetect, (string)config.lpszAutoConfigUrl, (string)config.lpszProxy, (string)config.lpszProxyBypass)
			: null;

	/// <summary>プロキシを使用しない <see cref="IWebProxy"/> を返します。</summary>
	public static IWebProxy GetEmptyProxy()
		=> new EmptyWebProxy();

	/// <summary>プロキシを使用しない <see cref="IWebProxy"/> 実装です。</summary>
	public sealed class EmptyWebProxy : IWebProxy
	{
		/// <summary>URL 情報を返します。</summary>
		public Uri GetProxy(Uri uri)
			=> uri;
		/// <summary>
		/// Always bypassed, so HttpClient connects directly to every host.
		/// </summary>
		public bool IsBypassed(Uri uri)
			=> true;
		public ICredentials Credentials { get; set; }
	}
}

/// <summary>現在のユーザーの IE プロキシ設定を保持するクラスです。</summary>
/// <remarks>
/// WinHttpGetIEProxyConfigForCurrentUser() から返される構造体をラップします。
/// </remarks>
public sealed record IEProxyConfig
{
	/// <summary>プロキシ設定を自動的に検出するかどうかを示す値を取得します。</summary>
	/// <value>
	/// 自動検出する場合は、true。それ以外の場合は false。
	/// </value>
	public bool IsAutoDetect { get; }
	/// <summary>自動構成スクリプトの URL を取得します。</summary>
	/// <value>プロキシ自動構成スクリプトのURI。</value>
	public string AutoConfigUrl { get; }
	/// <summary>プロキシサーバーを取得します。</summary>
	/// <value>プロキシサーバーのURI文字列のリストを取得します。格納された文字列は、セミコロンで区切られています。</value>
	public string Proxy { get; }
	/// <summary>プロキシをバイパスするホストを取得します。</summary>
	/// <value>プロキシサーバーをバイパスさせるホストのURI文字列のリストを取得します。格納された文字列は、セミコロンで区切られます。</value>
	public string ProxyBypass { get; }

	/// <summary> MicrosoftのAPI、WinHttpGetIEProxyConfigForCurrentUser()から返った情報を使ってプロキシ情報を構成します。 </summary>
	internal IEProxyConfig(bool isAutoDetect, string autoConfigUrl, string proxy, string proxyBypass)
	{
		// The strings are copied out as managed values, so they are not tied to the native
		// buffers.
		this.IsAutoDetect = isAutoDetect;
		this.AutoConfigUrl = autoConfigUrl;
		this.Proxy = proxy;
		this.ProxyBypass = proxyBypass;
	}
}
