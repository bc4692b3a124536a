namespace TORMETO.UploadClient.Models
{
    /// <summary>
    /// 実行待ちのアップロード タスク (予約) を表します。
    /// </summary>
    internal class TaskReserved
    {
        /// <summary>
        /// 主キー (自動採番)
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 対象のフルパス
        /// </summary>
        public string FullPath { get; set; } = string.Empty;

        /// <summary>
        /// 移動・リネーム前のフルパス
        /// </summary>
        public string? OldFullPath { get; set; }

        /// <summary>
        /// 操作
        /// </summary>
        public UploadTaskOperations Operation { get; set; }

        /// <summary>
        /// 状態
        /// </summary>
        public UploadTaskStatus Status { get; set; }

        /// <summary>
        /// ディレクトリかどうか
        /// </summary>
        public bool IsDirectory { get; set; }

        /// <summary>
        /// 最終変更日時 (UTC の FILETIME)
        /// </summary>
        public long Modified { get; set; }

        /// <summary>
        /// 同じ値を持つコピーを作成します。
        /// </summary>
        public TaskReserved Clone() => (TaskReserved)this.MemberwiseClone();
    }
}
