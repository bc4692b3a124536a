/*
 * Persists the signed-in subdomain and user ID as indented JSON in UserProfile.json under
 * SettingsDir, which callers may repoint before calling Get or Save. Reads and writes go through
 * AtomicFile with a five-second timeout. Get logs failures and falls back to an empty profile
 * rather than throwing, while Save lets its errors reach the caller.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// ログイン中のユーザーのプロファイル (サブドメインとユーザー ID) です。両方が空ならば次回起動時にログインが必要です。
    /// </summary>
    internal class UserProfile
    {
        private static readonly TimeSpan s_FileTimeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// 保存先ディレクトリ
        /// </summary>
        public static string SettingsDir { get; set; } = AppContext.BaseDirectory;

        /// <summary>
        /// 保存先ファイルのパス
        /// </summary>
        public static string FilePath => Path.Combine(SettingsDir, "UserProfile.json");

        /// <summary>
        /// サブドメイン (ログイン画面で正規化したエンドポイント URL)
        /// </summary>
        public string? Subdomain { get; set; }

        /// <summary>
        /// ユーザー ID
        /// </summary>
        public string? UserId { get; set; }

        /// <summary>
        /// 保存されたプロファイルを読み込みます。ないときや読めないときは空のプロファイルを返します。
        /// </summary>
        public static UserProfile Get()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    // A file whose JSON content is the literal null deserializes to null, so it
                    // also yields an empty profile.
                    return JsonConvert.DeserializeObject<UserProfile>(AtomicFile.ReadText(FilePath, s_FileTimeout)) ?? new UserProfile();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, $"ユーザープロファイル {FilePath} の読み込み中にエラーが発生しました。");
            }
            return new UserProfile();
        }

        /// <summary>
        /// プロファイルを保存します。
        /// </summary>
        public void Save()
        {
            // Creating the directory first lets Save work when SettingsDir points at a folder that
            // does not exist yet.
            Directory.CreateDirectory(SettingsDir);
            AtomicFile.WriteText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented), s_FileTimeout);
        }
    }
}
