/*
 * Wraps one upload task's notifier for the tray popup. The local path is read once from the
 * reserved task at construction. Its commands open that file in Explorer, open the remote URL, or
 * ask the list owner through a messenger to remove the item.
 */
using System;
using System.IO;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Win32;

namespace TORMETO.UploadClient.ViewModels
{
    /// <summary>
    /// タスクトレイのポップアップに表示するアップロード タスク 1 件です。
    /// </summary>
    internal partial class TaskItemViewModel : ObservableObject
    {
        public TaskItemViewModel(UploadTaskNotifier notifier)
        {
            this.Notifier = notifier ?? throw new ArgumentNullException(nameof(notifier));
            this.LocalPath = notifier.TaskReserved.FullPath;
        }

        /// <summary>
        /// タスクの通知オブジェクト (状態・メッセージ・進捗をバインドします)
        /// </summary>
        public UploadTaskNotifier Notifier { get; }

        /// <summary>
        /// ローカルのフルパス
        /// </summary>
        public string LocalPath { get; }

        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName => Path.GetFileName(this.LocalPath);

        [RelayCommand]
        private void OnOpenLocal()
        {
            ShellHelper.OpenInExplorer(this.LocalPath, isFile: true);
        }

        [RelayCommand]
        private void OnOpenRemote()
        {
            ShellHelper.ShellExecute(this.Notifier.RemoteUrl);
        }

        /// <summary>
        /// The receiver must register for TaskItemViewModel messages with the same "Remove" token
        /// to get this request.
        /// </summary>
        [RelayCommand]
        private void OnRemove()
        {
            // 一覧からの削除をポップアップの ViewModel に依頼する
            WeakReferenceMessenger.Default.Send(this, "Remove");
        }
    }
}
