using System.Diagnostics;
using System.Reflection;
using System.Xml.Linq;

namespace TORMETO.Hub;

/// <summary>TORMETO.HubCore の設定です。値は TORMETO.HubCore.dll.config の appSettings から読み込みます。</summary>
/// <remarks>
/// 構成ファイルの例:
/// <code>
/// &lt;configuration&gt;&lt;appSettings&gt;
///   &lt;add key="EndpointFormat" value="https://{0}.hub.example" /&gt;
///   &lt;add key="AesKey" value="(Base64)" /&gt;
/// &lt;/appSettings&gt;&lt;/configuration&gt;
/// </code>
/// </remarks>
[DebuggerDisplay("EndpointFormat = {EndpointFormat}, ClientId = {ClientId}")]
public sealed class Settings
{
	#region 静的メンバー

	/// <summary>既定の設定を取得します。</summary>
	public static Settings Default { get; } = Load(typeof(Settings).Assembly.Location + ".config");

	/// <summary>指定された構成ファイルの appSettings から設定を読み込みます。ファイルがなければ既定値です。</summary>
	/// <param name="configFile">構成ファイルのパス。</param>
	private static Settings Load(string configFile)
	{
		var settings = new Settings();
		if (!File.Exists(configFile))
			return settings;

		foreach (var add in XDocument.Load(configFile).Root?.Element("appSettings")?.Elements("add") ?? Enumerable.Empty<XElement>())
		{
			var property = typeof(Settings).GetProperty((string)add.Attribute("key") ?? string.Empty, BindingFlags.Public | BindingFlags.Instance);
			if (property?.CanWrite == true)
				property.SetValue(settings, Convert.ChangeType((string)add.Attribute("value"), property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
		}
		return settings;
	}

	#endregion

	#region 設定値

	/// <summary>HTTP 通信エラー時の最大リトライ回数を設定・取得します。負数は無制限です。</summary>
	public int MaxHttpRetryCount { get; set; } = 3;

	/// <summary>Hub API の内部エラー時の最大リトライ回数を設定・取得します。負数は無制限です。</summary>
	public int MaxHubApiInternalErrorRetryCount { get; set; } = 3;

	/// <summary>AES の鍵 (Base64) を設定・取得します。</summary>
	public string AesKey { get; set; }

	/// <summary>AES の初期化ベクトル (Base64) を設定・取得します。</summary>
	public string AesIV { get; set; }

	/// <summary>サブドメインから Hub のエンドポイント URL を作る書式 ({0} がサブドメイン) を設定・取得します。</summary>
	public string EndpointFormat { get; set; } = "https://{0}.hub.example";

	/// <summary>認可サーバー (IDaaS) のルート URL を設定・取得します。空ならば Hub のエンドポイントと同じです。</summary>
	public string AuthRootUrl { get; set; }

	/// <summary>ID トークンの発行者を設定・取得します。空ならば認可サーバーのルート URL です。</summary>
	public string Issuer { get; set; }

	/// <summary>OpenID のクライアント ID を設定・取得します。</summary>
	public string ClientId { get; set; } = "edoc-upload-tool";

	/// <summary>認可コード受信用ループバック リスナーの開始ポート番号を設定・取得します。</summary>
	public int RedirectStartPort { get; set; } = 51250;

	/// <summary>認可コード受信用ループバック リスナーのポート番号の数を設定・取得します。</summary>
	public int RedirectPortCount { get; set; } = 10;

	#endregion
}
