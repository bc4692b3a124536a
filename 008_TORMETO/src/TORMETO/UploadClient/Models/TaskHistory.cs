namespace TORMETO.UploadClient.Models
{
    /// <summary>
    /// パスごとの最後のアップロード タスクの結果を表します。
    /// </summary>
    internal class TaskHistory
    {
        /// <summary>
        /// 対象のフルパス (主キー)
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
        /// 状態メッセージ
        /// </summary>
        public string? StatusMessage { get; set; }

        /// <summary>
        /// サーバー上のノードの URL
        /// </summary>
        public string? RemoteUrl { get; set; }

        /// <summary>
        /// サーバー上のノード ID
        /// </summary>
        public string? NodeId { get; set; }

        /// <summary>
        /// ディレクトリかどうか
        /// </summary>
        public bool IsDirectory { get; set; }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// 作成日時 (UTC の FILETIME)
        /// </summary>
        public long CreationFileTimeUtc { get; set; }

        /// <summary>
        /// 最終書き込み日時 (UTC の FILETIME)
        /// </summary>
        public long LastWriteFileTimeUtc { get; set; }

        /// <summary>
        /// タスクの最終変更日時 (UTC の FILETIME)
        /// </summary>
        public long Modified { get; set; }

        /// <summary>
        /// ローカルで削除されたかどうか
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// 値を <paramref name="to"/> にコピーします。
        /// </summary>
        /// <param name="to">コピー先</param>
        /// <param name="withoutKey">主キー (FullPath) をコピーしないとき true</param>
        public void CopyTo(TaskHistory to, bool withoutKey)
        {
            if (!withoutKey && to.FullPath != this.FullPath) to.FullPath = this.FullPath;
            to.OldFullPath = this.OldFullPath;
            to.Operation = this.Operation;
            to.Status = this.Status;
            to.StatusMessage = this.StatusMessage;
            to.RemoteUrl = this.RemoteUrl;
            to.NodeId = this.NodeId;
            to.IsDirectory = this.IsDirectory;
            to.Length = this.Length;
            to.CreationFileTimeUtc = this.CreationFileTimeUtc;
            to.LastWriteFileTimeUtc = this.LastWriteFileTimeUtc;
            to.Modified = this.Modified;
            to.Deleted = this.Deleted;
        }
    }
}
