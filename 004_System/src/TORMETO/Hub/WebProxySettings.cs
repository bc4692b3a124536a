/*
 * Stores the Hub proxy choice as JSON in SettingsDir. Get returns the saved settings together with
 * the file's last write time, or defaults with DateTime.MinValue when nothing is saved. A caller
 * can compare that time to notice a change. Apply turns the mode into settings on an
 * HttpClientHandler. Get tolerates an unset SettingsDir, but Save throws InvalidOperationException
 * in that case.
 */
using System.Diagnostics;
using System.Net;
using Newtonsoft.Json;

namespace TORMETO.Hub;

/// <summary>Hub への通信に使用するプロキシの設定です。<see cref="SettingsDir"/> の WebProxySettings.json に保存されます。</summary>
[DebuggerDisplay("Mode = {Mode}, CustomProxyAddress = {CustomProxyAddress}, CustomProxyPort = {CustomProxyPort}")]
public class WebProxySettings
{
	#region 静的メンバー

	/// <summary>設定ファイルを保存するディレクトリを設定・取得します。</summary>
	public static string SettingsDir { get; set; }

	/// <summary>設定ファイルのパスを取得します。</summary>
	private static string FilePath
		=> Path.Combine(SettingsDir ?? throw new InvalidOperationException("WebProxySettings.SettingsDir が設定されていません。"), "WebProxySettings.json");

	/// <summary>保存されたプロキシ設定と、その最終更新日時を取得します。</summary>
	/// <returns>プロキシ設定と最終更新日時。保存されていなければ既定の設定と <see cref="DateTime.MinValue"/>。</returns>
	public static (WebProxySettings settings, DateTime lastUpdated) Get()
	{
		// SettingsDir is checked first because FilePath throws when it is null. Any non-DateTime
		// result from GetFileLastWriteTime is treated as no saved file.
		if (SettingsDir is null || AtomicFile.GetFileLastWriteTime(FilePath) is not DateTime lastUpdated)
			return (new WebProxySettings(), DateTime.MinValue);
		// A file whose JSON deserializes to null falls back to default settings.
		return (JsonConvert.DeserializeObject<WebProxySettings>(AtomicFile.ReadText(FilePath, TimeSpan.FromSeconds(10))) ?? new WebProxySettings(), lastUpdated);
	}

	#endregion

	/// <summary>プロキシの使用方法。</summary>
	public WebProxyMode Mode { get; set; } = WebProxyMode.Autodetect;
	/// <summary>プロキシ サーバーのアドレス (<see cref="WebProxyMode.Custom"/> のとき)。</summary>
	public string CustomProxyAddress { get; set; }
	/// <summary>プロキシ サーバーのポート番号 (<see cref="WebProxyMode.Custom"/> のとき)。</summary>
	public uint CustomProxyPort { get; set; }
	/// <summary>プロキシに Basic 認証の資格情報を使用するならば true。</summary>
	public bool UseCredential { get; set; }
	/// <summary>Basic 認証のユーザー名。</summary>
	public string BasicCredentialUserName { get; set; }
	/// <summary>Basic 認証のパスワード。</summary>
	public string BasicCredentialPassword { get; set; }

	/// <summary>この設定を保存します。以降に作成される <see cref="System.Net.Http.HttpClient"/> に適用されます。</summary>
	public void Save()
		=> AtomicFile.WriteText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented), TimeSpan.FromSeconds(10));

	/// <summary>この設定を指定された <see cref="HttpClientHandler"/> に適用します。</summary>
	/// <param name="handler">適用先のハンドラー。</param>
	public void Apply(HttpClientHandler handler)
	{
		if (handler is null)
			throw new ArgumentNullException(nameof(handler));

		switch (this.Mode)
		{
			// Direct bypasses any proxy, including the system setting.
			case WebProxyMode.Direct:
				handler.UseProxy = false;
				break;
			case WebProxyMode.Custom:
				handler.UseProxy = true;
				// The address and port come straight from the settings. Credentials are attached
				// only when UseCredential is set, and are null otherwise.
				handler.Proxy = new WebProxy(this.CustomProxyAddress, (int)this.CustomProxyPort)
				{
					Credentials = this.UseCredential ? new NetworkCredential(this.BasicCredentialUserName, this.BasicCredentialPassword) : null,
				};
				break;
			default:
				// システムの既定のプロキシ (Windows ではインターネット オプションの設定) を使用する
				handler.UseProxy = true;
				// Autodetect and any enum value not listed above leave the proxy to the system,
				// with credentials going to DefaultProxyCredentials instead of a proxy object.
				handler.DefaultProxyCredentials = this.UseCredential ? new NetworkCredential(this.BasicCredentialUserName, this.BasicCredentialPassword) : null;
				break;
		}
	}
}
