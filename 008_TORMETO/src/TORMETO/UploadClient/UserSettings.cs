/*
 * Holds one user's client preferences, stored as indented JSON through AtomicFile with a
 * five-second timeout. GetFileName derives a per-account path from the profile. Load reads that
 * path or falls back to defaults, then attaches the file name and the machine-wide proxy settings,
 * and Save writes both back. FileName and ProxySettings are excluded from JSON and set only by
 * Load, so Save relies on an instance returned by Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TORMETO.Hub;
using TORMETO.UploadClient.Models;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// ユーザーごとのアプリケーション設定です。プロキシ設定だけは端末共通の <see cref="WebProxySettings"/> に保存します。
    /// </summary>
    internal class UserSettings
    {
        private static readonly TimeSpan s_FileTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// 保存先ディレクトリ
        /// </summary>
        public static string SettingsDir { get; set; } = AppContext.BaseDirectory;

        /// <summary>
        /// 設定ファイルのフルパス (ローカル データベースもこの名前で隣に作成します)
        /// </summary>
        [JsonIgnore]
        public string FileName { get; private set; } = string.Empty;

        /// <summary>
        /// 監視フォルダの一覧
        /// </summary>
        public List<FolderItem> FolderItems { get; set; } = new();

        /// <summary>
        /// Windows の起動時に開始するかどうか
        /// </summary>
        public bool StartupEnabled { get; set; } = true;

        /// <summary>
        /// 変更を検出してからアップロードするまでの秒数
        /// </summary>
        public int SyncCycle { get; set; } = 60;

        /// <summary>
        /// 同時にアップロードする最大数
        /// </summary>
        public int MaxUploadCount { get; set; } = 3;

        /// <summary>
        /// ユーザー定義プロパティ ファイルの拡張子 (先頭のドットなし)
        /// </summary>
        public string UserPropertyFileExtension { get; set; } = "edocprops";

        /// <summary>
        /// プロキシ設定 (端末共通)
        /// </summary>
        [JsonIgnore]
        public WebProxySettings ProxySettings { get; private set; } = null!;

        /// <summary>
        /// 指定したプロファイルの設定ファイル名を返します。ログイン前は共通の名前を使用します。
        /// </summary>
        public static string GetFileName(UserProfile profile)
        {
            var name = "UserSettings";
            // A parseable absolute Subdomain and a non-empty UserId are both required; otherwise
            // the shared name UserSettings.json is used.
            if (Uri.TryCreate(profile.Subdomain, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(profile.UserId))
            {
                name += "_" + uri.Authority + "_" + profile.UserId;
                foreach (var c in Path.GetInvalidFileNameChars()) name = name.Replace(c, '_');
            }
            return Path.Combine(SettingsDir, name + ".json");
        }

        /// <summary>
        /// 設定を読み込みます。ないときや読めないときは既定値の設定を返します。
        /// </summary>
        public static UserSettings Load(string fileName)
        {
            UserSettings? settings = null;
            try
            {
                if (File.Exists(fileName))
                {
                    settings = JsonConvert.DeserializeObject<UserSettings>(AtomicFile.ReadText(fileName, s_FileTimeout));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, $"設定ファイル {fileName} の読み込み中にエラーが発生しました。既定の設定を使用します。");
            }
            // Missing files, unreadable files and null JSON all end here with default values.
            settings ??= new UserSettings();
            settings.FileName = fileName;
            // Proxy settings are reloaded from the shared store on every Load, and only the first
            // tuple element is kept.
            settings.ProxySettings = WebProxySettings.Get().Item1;
            return settings;
        }

        /// <summary>
        /// 設定とプロキシ設定を保存します。
        /// </summary>
        public void Save()
        {
            // Save writes the user file before the proxy settings, so if the first write throws,
            // the proxy settings are not saved.
            Directory.CreateDirectory(Path.GetDirectoryName(this.FileName)!);
            AtomicFile.WriteText(this.FileName, JsonConvert.SerializeObject(this, Formatting.Indented), s_FileTimeout);
            this.ProxySettings.Save();
        }
    }
}
