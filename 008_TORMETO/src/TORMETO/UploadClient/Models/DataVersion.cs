using System;

namespace TORMETO.UploadClient.Models
{
    /// <summary>
    /// ローカル データベースのデータ形式のバージョンを表します。
    /// </summary>
    internal class DataVersion
    {
        /// <summary>
        /// 移動・リネーム履歴の形式を改めたバージョン
        /// </summary>
        public static readonly Version Version1_0 = new(1, 0);

        /// <summary>
        /// 現在のバージョン
        /// </summary>
        public static readonly Version CurrentVersion = Version1_0;

        /// <summary>
        /// 主キー
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// バージョン文字列
        /// </summary>
        public string Version { get; set; } = string.Empty;
    }
}
