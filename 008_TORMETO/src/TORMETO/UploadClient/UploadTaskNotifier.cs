/*
 * Tracks one reserved upload as bindable state (status, message, progress from 0 to 1, remote URL)
 * and holds the running task together with the token source that cancels it. SetTask must run
 * before CancelAndWaitAsync can stop anything; until then cancellation does nothing and the wait
 * returns at once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using TORMETO.UploadClient.Models;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// 実行中のアップロード タスクの進行状況を通知します。
    /// </summary>
    internal partial class UploadTaskNotifier : ObservableObject
    {
        private Task? m_Task;
        private CancellationTokenSource? m_CancellationTokenSource;

        [ObservableProperty]
        private UploadTaskStatus status = UploadTaskStatus.WaitingToRun;

        [ObservableProperty]
        private string? statusMessage;

        /// <summary>
        /// 進捗 (0～1)
        /// </summary>
        [ObservableProperty]
        private double progressValue;

        [ObservableProperty]
        private string? remoteUrl;

        public UploadTaskNotifier(TaskReserved taskReserved)
        {
            this.TaskReserved = taskReserved ?? throw new ArgumentNullException(nameof(taskReserved));
        }

        /// <summary>
        /// 対象の予約
        /// </summary>
        public TaskReserved TaskReserved { get; }

        /// <summary>
        /// 実行中のタスクとそのキャンセル トークン ソースを設定します。
        /// </summary>
        public void SetTask(Task task, CancellationTokenSource cancellationTokenSource)
        {
            this.m_Task = task ?? throw new ArgumentNullException(nameof(task));
            this.m_CancellationTokenSource = cancellationTokenSource ?? throw new ArgumentNullException(nameof(cancellationTokenSource));
        }

        /// <summary>
        /// タスクをキャンセルし、終了するまで最大 <paramref name="timeout"/> 待機します。
        /// </summary>
        public async Task CancelAndWaitAsync(TimeSpan timeout)
        {
            // Cancel comes first so the task can see the token before the wait starts; the
            // null-conditional leaves a notifier without a task untouched.
            this.m_CancellationTokenSource?.Cancel();
            if (this.m_Task is null) return;
            try
            {
                // WaitAsync bounds only this wait: on timeout the task may keep running, and the
                // timeout exception lands in the catch below, as does any exception thrown by the
                // task itself.
                await this.m_Task.WaitAsync(timeout).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // タイムアウトやタスク自身の例外は待機の終了として扱う
            }
        }
    }
}
