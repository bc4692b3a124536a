using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 例外メッセージの作り方を表します。
    /// </summary>
    public enum ExceptionVerb
    {
        #region 値

        /// <summary>元の例外メッセージを使います。</summary>
        Original = 0,

        /// <summary>システムエラーの定型メッセージを使います。</summary>
        Strict = 1,

        /// <summary>更新</summary>
        Update = 2,

        /// <summary>取得</summary>
        Get = 3,

        #endregion
    }
}
