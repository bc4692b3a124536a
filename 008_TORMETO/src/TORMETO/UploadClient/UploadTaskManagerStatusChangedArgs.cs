/*
 * Carries a manager status to status-changed event handlers; the value is set once in the
 * constructor and exposed read-only.
 */
using System;

namespace TORMETO.UploadClient
{
    /// <summary>
    /// アップロード タスク マネージャーの状態変更イベントのデータです。
    /// </summary>
    internal class UploadTaskManagerStatusChangedArgs : EventArgs
    {
        public UploadTaskManagerStatusChangedArgs(UploadTaskManagerStatus status)
        {
            this.Status = status;
        }

        /// <summary>
        /// 変更後の状態
        /// </summary>
        public UploadTaskManagerStatus Status { get; }
    }
}
