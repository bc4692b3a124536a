using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// セッションの扱いを表します。
    /// </summary>
    [Flags]
    public enum SessionMode
    {
        #region 値

        /// <summary>セッションを管理しません。</summary>
        None = 0,

        /// <summary>セッションが無ければ開きます。</summary>
        Required = 1,

        /// <summary>呼び出し元のセッションへ引き継ぎます。</summary>
        Redirect = 2,

        /// <summary>呼び出し元とセッションを共有します。</summary>
        CallerShared = 4,

        /// <summary>ログオンユーザーで開きます。</summary>
        UserId = 8,

        /// <summary>接続を開きます。</summary>
        Connection = 16,

        #endregion
    }
}
