/*
 * Wraps one watched-folder setting for editing: the constructor copies the fields in and
 * ToFolderItem copies them back out. The remote URL is not stored; it is rebuilt from the node ID.
 * RefreshRemoteAsync fetches the remote node to update the path and icon. The icon shows Loading
 * while the fetch runs and falls back to Normal when there is nothing to fetch or the fetch fails.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using TORMETO.Hub.EDoc.Models;
using TORMETO.UploadClient.Models;

namespace TORMETO.UploadClient.ViewModels
{
    /// <summary>
    /// フォルダページに表示・編集する監視フォルダ 1 件です。
    /// </summary>
    internal partial class FolderItemViewModel : ObservableObject
    {
        [ObservableProperty]
        private string? localFolderPath;

        [ObservableProperty]
        private string? remoteFolderNodeId;

        [ObservableProperty]
        private string? remoteFolderPath;

        /// <summary>
        /// アップロード先フォルダの URL (ブラウザーで開いたフォルダの URL を入力します)
        /// </summary>
        [ObservableProperty]
        private string? remoteFolderUrl;

        [ObservableProperty]
        private ConflictBehavior conflictBehavior;

        [ObservableProperty]
        private CompletionBehavior completionBehavior;

        [ObservableProperty]
        private FolderIconType iconType = FolderIconType.Loading;

        public FolderItemViewModel(FolderItem item)
        {
            // Backing fields are assigned directly, so construction raises no property-changed
            // notifications.
            this.localFolderPath = item.LocalFolderPath;
            this.remoteFolderNodeId = item.RemoteFolderNodeId;
            this.remoteFolderPath = item.RemoteFolderPath;
            this.conflictBehavior = item.ConflictBehavior;
            this.completionBehavior = item.CompletionBehavior;
            // Without a node ID the URL stays null; with one but no client, the null-conditional
            // also leaves it null.
            if (!string.IsNullOrEmpty(item.RemoteFolderNodeId))
            {
                this.remoteFolderUrl = ClientContext.Default.EDocClient?.CreateNodeUrl(item.RemoteFolderNodeId);
            }
        }

        /// <summary>
        /// 設定に保存する <see cref="FolderItem"/> を作成します。
        /// </summary>
        public FolderItem ToFolderItem() => new()
        {
            LocalFolderPath = this.LocalFolderPath,
            RemoteFolderNodeId = this.RemoteFolderNodeId,
            RemoteFolderPath = this.RemoteFolderPath,
            ConflictBehavior = this.ConflictBehavior,
            CompletionBehavior = this.CompletionBehavior,
        };

        /// <summary>
        /// ノードの名前空間からアイコンの種類を決めます。
        /// </summary>
        public static FolderIconType ToIconType(ResponseNode node) => node.@namespace switch
        {
            "my" => FolderIconType.Personal,
            "shared" => FolderIconType.Shared,
            _ => FolderIconType.Normal,
        };

        /// <summary>
        /// アップロード先フォルダをサーバーから取得し、パスとアイコンを更新します。
        /// </summary>
        public async Task RefreshRemoteAsync(CancellationToken cancellationToken = default)
        {
            var client = ClientContext.Default.EDocClient;
            // With no client or no node ID there is nothing to fetch, so the icon settles on
            // Normal instead of staying at Loading.
            if (client is null || string.IsNullOrEmpty(this.RemoteFolderNodeId))
            {
                this.IconType = FolderIconType.Normal;
                return;
            }

            this.IconType = FolderIconType.Loading;
            try
            {
                var node = await client.GetNodeAsync(this.RemoteFolderNodeId, cancellationToken);
                // Setting the property notifies bindings of the server's full path; the node ID
                // itself is not changed.
                this.RemoteFolderPath = node.fullpath;
                this.IconType = ToIconType(node);
            }
            catch (Exception ex)
            {
                // Every fetch error, including cancellation, is only logged and resets the icon,
                // so callers that discard the task lose no exception from the fetch.
                Serilog.Log.Warning(ex, $"アップロード先フォルダ {this.RemoteFolderNodeId} の取得中にエラーが発生しました。");
                this.IconType = FolderIconType.Normal;
            }
        }
    }
}
