/*
 * Picks an application ID from appSettings through two static factories, and the private
 * constructor only stores the result. FromClient reads AppId. FromServer tries DataSetAppId (only
 * when isDataSet is true), then ServerAppId, then AppId, and the first non-empty value wins.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace TORMETO.BaseFramework
{
	/// <summary>
	/// アプリケーション構成ファイル（appSettings）からアプリケーション ID を読みます。
	/// </summary>
	public sealed class ApplicationConfigReader : IDisposable
	{
		#region 定数

		/// <summary>
		/// 既定のアプリケーション ID。
		/// </summary>
		public const string DefaultAppId = "TORMETO";

		#endregion

		#region コンストラクタ

		private ApplicationConfigReader(string appId)
		{
			this.AppId = appId;
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// アプリケーション ID。
		/// </summary>
		public string AppId { get; private set; }

		#endregion

		#region メソッド

		/// <summary>
		/// クライアント側の設定（appSettings の AppId）を読みます。
		/// </summary>
		public static ApplicationConfigReader FromClient()
		{
			return new ApplicationConfigReader(Read("AppId"));
		}

		/// <summary>
		/// サーバー側の設定を読みます。isDataSet が true のときはデータ領域側の ID（DataSetAppId）を優先します。
		/// </summary>
		public static ApplicationConfigReader FromServer(bool isDataSet)
		{
			string appId = isDataSet ? Read("DataSetAppId", null) : null;
			// Example: isDataSet is false, ServerAppId is missing and AppId is empty, so the
			// result is DefaultAppId.
			return new ApplicationConfigReader(appId ?? Read("ServerAppId", null) ?? Read("AppId"));
		}

		/// <summary>
		/// 何も保持していないので何もしません。
		/// </summary>
		public void Dispose()
		{
		}

		private static string Read(string key)
		{
			return Read(key, null) ?? DefaultAppId;
		}

		private static string Read(string key, string defaultValue)
		{
			string value = ConfigurationManager.AppSettings[key];
			// An empty setting counts as missing, so the lookup falls through to the next key
			// instead of making an empty ID.
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		#endregion
	}
}
