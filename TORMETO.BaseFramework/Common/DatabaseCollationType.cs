using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データベースの照合順序を表します。
    /// </summary>
    public enum DatabaseCollationType
    {
        #region 値

        /// <summary>不明</summary>
        Unknown = 0,

        /// <summary>標準 (大文字小文字を区別しない)</summary>
        Standard = 1,

        /// <summary>大文字小文字を区別しない</summary>
        CaseInsensitive = 2,

        /// <summary>大文字小文字を区別する</summary>
        CaseSensitive = 3,

        /// <summary>バイナリ</summary>
        Binary = 4,

        /// <summary>日本語</summary>
        Japanese = 5,

        /// <summary>日本語辞書順</summary>
        JapaneseDictionary = 6,

        /// <summary>日本語 (新)</summary>
        JP_New = 7,

        /// <summary>札幌</summary>
        Sapporo = 8,

        #endregion
    }
}
