using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.EDoc.Models;
using TORMETO.Hub.Models;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// 実行中のアプリケーションが共有する接続先・ユーザー・設定を保持します。
    /// </summary>
    internal class ClientContext
    {
        /// <summary>
        /// Guards m_UserSettings and m_ProfileStamp together, so a reader never sees one updated
        /// without the other.
        /// </summary>
        private readonly object m_SyncRoot = new();

        private UserSettings? m_UserSettings;

        private DateTime m_ProfileStamp;

        /// <summary>
        /// 既定のインスタンス
        /// </summary>
        public static ClientContext Default { get; } = new();

        /// <summary>
        /// 現在のサブドメインの eDoc クライアント
        /// </summary>
        public EDocClient EDocClient { get; set; } = null!;

        /// <summary>
        /// アプリケーション データのディレクトリ (ログ・設定・トークン)
        /// </summary>
        public string AppDataDir { get; set; } = string.Empty;

        /// <summary>
        /// OpenID のクライアント ID
        /// </summary>
        public string? ClientId => this.EDocClient?.HubClient.ClientId;

        /// <summary>
        /// Hub のエンドポイント URL
        /// </summary>
        public string? Endpoint => this.EDocClient?.Endpoint;

        /// <summary>
        /// ログインしているユーザー (<see cref="RefreshMeAsync"/> で取得)
        /// </summary>
        public ResponseSimpleUser? Me { get; private set; }

        /// <summary>
        /// 現在のユーザーの設定を取得します。ログインユーザーが変わったときは読み込み直します。
        /// </summary>
        public UserSettings GetUserSettings()
        {
            // プロファイルが保存し直されたときだけ設定ファイル名を確認する
            var profileStamp = File.GetLastWriteTimeUtc(UserProfile.FilePath);
            lock (this.m_SyncRoot)
            {
                if (this.m_UserSettings is null || profileStamp != this.m_ProfileStamp)
                {
                    var fileName = UserSettings.GetFileName(UserProfile.Get());
                    // Settings are reloaded only when the file name derived from the profile
                    // changes (compared case-insensitively). A resaved profile for the same user
                    // keeps the loaded instance.
                    if (this.m_UserSettings is null || !string.Equals(this.m_UserSettings.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                    {
                        this.m_UserSettings = UserSettings.Load(fileName);
                    }
                    // The stamp is updated even when the file name is unchanged, so the profile is
                    // not read again until the file is written again.
                    this.m_ProfileStamp = profileStamp;
                }
                return this.m_UserSettings;
            }
        }

        /// <summary>
        /// ログインしているユーザーを取得し、ユーザー ID をプロファイルに、表示名をトークンのキャッシュに保存します。
        /// </summary>
        public async Task<ResponseSimpleUser> RefreshMeAsync(CancellationToken cancellationToken)
        {
            var me = await this.EDocClient.GetMeAsync(cancellationToken).ConfigureAwait(false);
            // A null response or an empty user_id counts as failure. After this check, me is not
            // null.
            if (string.IsNullOrEmpty(me?.user_id))
            {
                throw new UploadClientException("ユーザー情報を取得できませんでした。");
            }

            var profile = UserProfile.Get();
            // The profile is saved only when the ID differs. Every save changes the file's write
            // time, which makes GetUserSettings re-read the profile.
            if (profile.UserId != me.user_id)
            {
                profile.UserId = me.user_id;
                profile.Save();
            }
            // トレイ・設定画面に表示するアカウント情報をトークンのキャッシュに反映する
            var token = this.EDocClient.HubClient.Token;
            if (token is not null)
            {
                // The cached token may have no personal section yet.
                token.personal ??= new TokenInfo.PersonalInfo();
                token.personal.preferred_username = me.preferred_username;
                token.personal.login_name = me.login_name;
                token.Save();
            }

            // Me is set only after the profile and the token cache have been updated.
            this.Me = me;
            return me;
        }
    }
}
