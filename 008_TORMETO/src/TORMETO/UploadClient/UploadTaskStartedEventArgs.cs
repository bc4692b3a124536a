/*
 * Hands the notifier of a just-started upload to event handlers so they can follow its progress;
 * the constructor stores it without a null check.
 */
using System;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// アップロード タスクの開始イベントのデータです。
    /// </summary>
    internal class UploadTaskStartedEventArgs : EventArgs
    {
        public UploadTaskStartedEventArgs(UploadTaskNotifier notifier)
        {
            this.Notifier = notifier;
        }

        /// <summary>
        /// 開始したタスクの通知オブジェクト
        /// </summary>
        public UploadTaskNotifier Notifier { get; }
    }
}
