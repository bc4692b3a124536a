/*
 * Backs the folder page. The constructor loads the watched folders from the user settings and
 * starts remote refreshes without awaiting them. Add and Edit put a separate item in EditingItem,
 * so the list stays unchanged until OnApplyEditAsync succeeds. That method validates the local
 * path, refuses overlap with other folders and resolves the remote folder on the server, then
 * replaces or appends the item; Cancel just drops it. CopyTo writes the list back into the
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Serilog;
using TORMETO.FileWatcherLib;
using TORMETO.Hub.EDoc;
using TORMETO.Hub.EDoc.Models;
using TORMETO.UploadClient.Models;

namespace TORMETO.UploadClient.ViewModels
{
    /// <summary>
    /// 設定ウィンドウのフォルダページ (監視フォルダとアップロード先の対応) の ViewModel です。
    /// </summary>
    internal partial class FolderPageViewModel : ObservableObject
    {
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(EditCommand))]
        [NotifyCanExecuteChangedFor(nameof(RemoveCommand))]
        private FolderItemViewModel? selectedItem;

        /// <summary>
        /// 編集中の項目 (null のときは編集していない)
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsEditing))]
        private FolderItemViewModel? editingItem;

        [ObservableProperty]
        private FolderItemEditMode editMode;

        public FolderPageViewModel()
        {
            foreach (var item in ClientContext.Default.GetUserSettings().FolderItems)
            {
                var vm = new FolderItemViewModel(item);
                this.Items.Add(vm);
                // Each refresh runs in the background and updates only its own row's path and icon
                // when it completes.
                _ = vm.RefreshRemoteAsync();
            }
        }

        /// <summary>
        /// 監視フォルダの一覧
        /// </summary>
        public ObservableCollection<FolderItemViewModel> Items { get; } = new();

        /// <summary>
        /// 編集中かどうか
        /// </summary>
        public bool IsEditing => this.EditingItem is not null;

        /// <summary>
        /// ファイル名の競合時の動作
        /// </summary>
        public IEnumerable<BindingItem<ConflictBehavior>> ConflictBehaviorItems => new[]
        {
            BindingItem.Create("上書きする", ConflictBehavior.Overwrite),
            BindingItem.Create("名前を変更してアップロードする", ConflictBehavior.Rename),
            BindingItem.Create("スキップする", ConflictBehavior.Skip),
        };

        /// <summary>
        /// アップロード完了後の動作
        /// </summary>
        public IEnumerable<BindingItem<CompletionBehavior>> CompletionBehaviorItems => new[]
        {
            BindingItem.Create("何もしない", CompletionBehavior.None),
            BindingItem.Create("「" + UploadTaskManager.CompletedFolderName + "」に移動する", CompletionBehavior.MoveToCompleted),
        };

        /// <summary>
        /// CanExecute for Edit and Remove reads both SelectedItem and IsEditing, so a change to
        /// either must refresh the commands, which the selectedItem attributes and
        /// OnEditingItemChanged do.
        /// </summary>
        private bool HasSelectedItem() => this.SelectedItem is not null && !this.IsEditing;

        [RelayCommand]
        private void OnAdd()
        {
            this.EditMode = FolderItemEditMode.New;
            // The blank item starts with the Normal icon rather than Loading, since there is no
            // remote folder to fetch.
            this.EditingItem = new FolderItemViewModel(new FolderItem()) { IconType = FolderIconType.Normal };
        }

        [RelayCommand(CanExecute = nameof(HasSelectedItem))]
        private void OnEdit()
        {
            this.EditMode = FolderItemEditMode.Edit;
            // Editing a copy made through ToFolderItem leaves the selected row unchanged if the
            // edit is cancelled; the icon is carried over because the new view model would
            // otherwise start at Loading.
            this.EditingItem = new FolderItemViewModel(this.SelectedItem!.ToFolderItem()) { IconType = this.SelectedItem.IconType };
        }

        [RelayCommand(CanExecute = nameof(HasSelectedItem))]
        private void OnRemove()
        {
            this.Items.Remove(this.SelectedItem!);
        }

        [RelayCommand]
        private void OnBrowseLocalFolder()
        {
            if (this.EditingItem is null) return;
            var dialog = new Microsoft.Win32.OpenFolderDialog
            {
                Title = "監視するフォルダを選択してください",
                InitialDirectory = Directory.Exists(this.EditingItem.LocalFolderPath) ? this.EditingItem.LocalFolderPath : string.Empty,
            };
            if (dialog.ShowDialog() == true)
            {
                this.EditingItem.LocalFolderPath = dialog.FolderName;
            }
        }

        /// <summary>
        /// 入力を検証し、アップロード先フォルダを確認してから一覧に反映します。
        /// </summary>
        [RelayCommand]
        private async Task OnApplyEditAsync()
        {
            var item = this.EditingItem;
            if (item is null) return;

            // The path must be fully qualified and must exist; a relative path would resolve
            // against the process working directory.
            if (string.IsNullOrWhiteSpace(item.LocalFolderPath) || !Path.IsPathFullyQualified(item.LocalFolderPath) || !Directory.Exists(item.LocalFolderPath))
            {
                RichMessageBox.ShowWarning("監視するフォルダが見つかりません。", "フォルダ設定");
                return;
            }
            // Normalizing before the overlap check makes spellings with "." or ".." segments
            // compare like the folder they resolve to.
            item.LocalFolderPath = Path.GetFullPath(item.LocalFolderPath);

            // 監視フォルダの重複・入れ子は認めない
            var others = this.Items.Where(i => this.EditMode == FolderItemEditMode.New || i != this.SelectedItem);
            // The test runs in both directions, matching the warning that the same folder, its
            // parents and its children are all refused.
            if (others.Any(i => !string.IsNullOrEmpty(i.LocalFolderPath) && (i.LocalFolderPath.IsPathRelative(item.LocalFolderPath) || item.LocalFolderPath.IsPathRelative(i.LocalFolderPath))))
            {
                RichMessageBox.ShowWarning("ほかの監視フォルダと同じか、その上位・配下のフォルダは指定できません。", "フォルダ設定");
                return;
            }

            var client = ClientContext.Default.EDocClient;
            var url = item.RemoteFolderUrl?.Trim();
            // An absolute URL is converted to a node ID; any other non-empty text is used as a
            // node ID as it is.
            var nodeId = string.IsNullOrEmpty(url) ? null : (Uri.IsWellFormedUriString(url, UriKind.Absolute) ? EDocClient.UrlToNodeId(url) : url);
            if (string.IsNullOrEmpty(nodeId))
            {
                RichMessageBox.ShowWarning("アップロード先フォルダの URL を入力してください。", "フォルダ設定");
                return;
            }

            ResponseNode node;
            try
            {
                item.IconType = FolderIconType.Loading;
                // The icon shows Loading during the lookup, and each failure path below resets it
                // to Normal.
                node = await client.GetNodeAsync(nodeId, default);
            }
            catch (Exception ex)
            {
                Log.Error(ex, $"アップロード先フォルダ {url} の取得中にエラーが発生しました。");
                item.IconType = FolderIconType.Normal;
                RichMessageBox.ShowWarning("アップロード先フォルダが見つかりません。" + Environment.NewLine + ex.Message, "フォルダ設定");
                return;
            }
            if (node.node_type != NodeType.folder)
            {
                item.IconType = FolderIconType.Normal;
                RichMessageBox.ShowWarning("アップロード先にはフォルダを指定してください。", "フォルダ設定");
                return;
            }

            // All values come from the server response, so the URL is rebuilt in the client's own
            // form from the returned node ID.
            item.RemoteFolderNodeId = node.node_id;
            item.RemoteFolderPath = node.fullpath;
            item.RemoteFolderUrl = client.CreateNodeUrl(node.node_id);
            item.IconType = FolderItemViewModel.ToIconType(node);

            // The edited copy replaces the selected row at its position; if that row is no longer
            // in the list, the copy is appended instead.
            if (this.EditMode == FolderItemEditMode.Edit && this.SelectedItem is not null && this.Items.IndexOf(this.SelectedItem) is var index and >= 0)
            {
                this.Items[index] = item;
            }
            else
            {
                this.Items.Add(item);
            }
            this.SelectedItem = item;
            // Clearing EditingItem ends edit mode, and through OnEditingItemChanged it re-enables
            // Edit and Remove.
            this.EditingItem = null;
        }

        [RelayCommand]
        private void OnCancelEdit()
        {
            this.EditingItem = null;
        }

        partial void OnEditingItemChanged(FolderItemViewModel? value)
        {
            this.EditCommand.NotifyCanExecuteChanged();
            this.RemoveCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// 一覧を設定に反映します。
        /// </summary>
        public void CopyTo(UserSettings settings)
        {
            // Each row becomes a new FolderItem and the whole list is replaced; nothing is written
            // to disk here.
            settings.FolderItems = this.Items.Select(i => i.ToFolderItem()).ToList();
        }
    }
}
