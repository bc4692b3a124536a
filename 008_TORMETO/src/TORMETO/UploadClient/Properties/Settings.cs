using System.Configuration;

namespace TORMETO.UploadClient.Properties
{
    /// <summary>
    /// アプリケーション設定 (TORMETO.UploadClient.dll.config の applicationSettings で上書きできます)。
    /// 更新サービスのキーは AES で暗号化した文字列を設定します。既定値は空で、設定されるまで更新要求は送られません。
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        #region Fields

        private static readonly Settings m_Default = (Settings)Synchronized(new Settings());

        #endregion

        #region Properties

        /// <summary>
        /// 既定のインスタンス
        /// </summary>
        public static Settings Default => m_Default;

        /// <summary>
        /// ログの最小レベル (Serilog の LogEventLevel 名)
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("Information")]
        public string LogMinimumLevel => (string)this[nameof(LogMinimumLevel)];

        /// <summary>
        /// アップデートサービスの URL
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("https://update.vendor.example/service/api/v2/updater")]
        public string UpdateUrl => (string)this[nameof(UpdateUrl)];

        /// <summary>
        /// アップデートサービスの API キー (AES 暗号化)
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateApiKey => (string)this[nameof(UpdateApiKey)];

        /// <summary>
        /// ワンタイムトークンの鍵 (AES 暗号化した Base64)
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateTokenKey => (string)this[nameof(UpdateTokenKey)];

        /// <summary>
        /// ワンタイムトークンのチャレンジキー (AES 暗号化)
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateChallengeKey => (string)this[nameof(UpdateChallengeKey)];

        /// <summary>
        /// 検証用アップデートサービスの Basic 認証ユーザー名 (AES 暗号化)
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateTestServiceBasicUserName => (string)this[nameof(UpdateTestServiceBasicUserName)];

        /// <summary>
        /// 検証用アップデートサービスの Basic 認証パスワード (AES 暗号化)
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string UpdateTestServiceBasicPassword => (string)this[nameof(UpdateTestServiceBasicPassword)];

        /// <summary>
        /// タスクトレイのポップアップに表示する履歴の最大件数
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("100")]
        public int MaxHistoryDisplayCount => (int)this[nameof(MaxHistoryDisplayCount)];

        #endregion
    }
}
