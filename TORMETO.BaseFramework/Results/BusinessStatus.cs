using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスロジックの処理結果の状態を表します。成功を表す値はひとつ、失敗を表す値はひとつです。
    /// </summary>
    public enum BusinessStatus
    {
        #region 値

        /// <summary>正常終了</summary>
        Completed = 0,

        /// <summary>エラー終了</summary>
        Error = 1,

        #endregion

        #region 別名

        /// <summary>Completed の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        Normal = Completed,

        /// <summary>Error の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        Abend = Error,

        #endregion
    }
}
