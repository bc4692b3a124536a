using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// メソッドのトランザクション属性を表します。
    /// </summary>
    public enum TransactionMode
    {
        #region 値

        /// <summary>トランザクションに参加し、無ければ開始します。</summary>
        Required = 0,

        /// <summary>常に新しい独立したトランザクションを開始します。</summary>
        RequiresNew = 1,

        /// <summary>トランザクションがあれば参加し、無ければトランザクション外で実行します。</summary>
        Supported = 2,

        /// <summary>トランザクション外で実行します。</summary>
        NotSupported = 3,

        #endregion
    }
}
