using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 初期データのスクリプト (BCDatabaseManager.ExecuteScriptFile_Internal) の扱いを表します。
    /// </summary>
    [Flags]
    public enum DatabaseScriptBehavior
    {
        /// <summary>行を追加するだけです。</summary>
        InsertOnly = 0,

        /// <summary>先に対象テーブルの行をすべて削除します。</summary>
        DELETE_INSERT = 1,

        /// <summary>Id を採番し直します (AutoNewId と同じ)。</summary>
        AutoNewId = 2,

        /// <summary>同じ Id の行があれば更新します。</summary>
        Update = 4,

        /// <summary>行の追加に失敗しても続けます。</summary>
        IgnoreErrorContinue = 8,

        /// <summary>データのバージョンを更新する処理の一部として実行します (扱いは InsertOnly と同じです)。</summary>
        UpdateVersion = 16,

        /// <summary>DELETE_INSERT と Update を合わせたもの。</summary>
        MergeWithDelete = DELETE_INSERT | Update,
    }
}
