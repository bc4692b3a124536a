using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// バックアップと復元の結果を表します。
    /// </summary>
    [Serializable]
    public class BIBackupResult : BusinessResult
    {
        /// <summary>バックアップ (復元) の作業を表すキーを取得または設定します。</summary>
        public string Key { get; set; }

        /// <summary>テーブルのデータのハッシュ (SHA-256 の 16 進) を取得または設定します。</summary>
        public string DataHash { get; set; }

        /// <summary>データの大きさ (バイト) を取得または設定します。</summary>
        public long DataSize { get; set; }

        /// <summary>データベースのテーブルの名前を取得または設定します。</summary>
        public List<string> Tables { get; set; }

        /// <summary>取得したデータを取得または設定します。</summary>
        public byte[] DataBlock { get; set; }
    }
}
