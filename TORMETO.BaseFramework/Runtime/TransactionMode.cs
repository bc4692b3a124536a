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

        #region 別名

        /// <summary>Required の別名。</summary>
        Requires = Required,

        /// <summary>Required の別名 (呼び出し元のトランザクションに参加します)。</summary>
        New = Required,

        /// <summary>Required の別名。</summary>
        REQUIRED = Required,

        /// <summary>NotSupported の別名。</summary>
        None = NotSupported,

        /// <summary>Supported の別名。</summary>
        TransactionSupported = Supported,

        /// <summary>Supported の別名。</summary>
        SUPPORTED = Supported,

        /// <summary>Required の別名。</summary>
        Requierd = Required,

        /// <summary>NotSupported の別名。</summary>
        NotSupport = NotSupported,

        /// <summary>Supported の別名。</summary>
        ReadUncommittedScope = Supported,

        /// <summary>NotSupported の別名。</summary>
        NoTransaction = NotSupported,

        /// <summary>Required の別名。</summary>
        Auto = Required,

        /// <summary>Required の別名 (いつもトランザクションの中で実行します。呼び出し元のトランザクションがあれば参加します)。</summary>
        Always = Required,

        /// <summary>NotSupported の別名。</summary>
        Suppress = NotSupported,

        /// <summary>Required の別名。</summary>
        TransactionInRequired = Required,

        /// <summary>Supported の別名。</summary>
        ReadOnlyStatement = Supported,

        /// <summary>Required の別名。</summary>
        ReadCommitted = Required,

        /// <summary>Supported の別名。</summary>
        Supports = Supported,

        /// <summary>Required の別名。</summary>
        Default = Required,

        /// <summary>NotSupported の別名。</summary>
        Unsupport = NotSupported,

        /// <summary>RequiresNew の別名。</summary>
        Requiresnew = RequiresNew,

        /// <summary>Supported の別名。</summary>
        ReadOnly = Supported,

        /// <summary>NotSupported の別名。</summary>
        NOT_SUPPORTED = NotSupported,

        /// <summary>RequiresNew の別名。</summary>
        TransactionRequiredAlways = RequiresNew,

        /// <summary>NotSupported の別名。</summary>
        TransactionNotSupported = NotSupported,

        /// <summary>RequiresNew の別名。</summary>
        RequiredNew = RequiresNew,

        /// <summary>Required の別名。</summary>
        Requested = Required,

        /// <summary>Required の別名。</summary>
        Transaction = Required,

        /// <summary>Supported の別名。</summary>
        Support = Supported,

        /// <summary>Required の別名。</summary>
        Create = Required,

        /// <summary>Required の別名。</summary>
        RepeatableRead = Required,

        /// <summary>Required の別名。</summary>
        On = Required,

        /// <summary>Supported の別名。</summary>
        NotSpecified = Supported,

        /// <summary>NotSupported の別名。</summary>
        NonSupported = NotSupported,

        /// <summary>NotSupported の別名。</summary>
        NoTransactionMaster = NotSupported,

        /// <summary>NotSupported の別名。</summary>
        Ignore = NotSupported,

        /// <summary>NotSupported の別名。</summary>
        Unused = NotSupported,

        /// <summary>Supported の別名。</summary>
        SupportsTransaction = Supported,

        /// <summary>Required の別名。</summary>
        Requird = Required,

        /// <summary>Required の別名。</summary>
        PoolingRequired = Required,

        /// <summary>NotSupported の別名。</summary>
        Nothing = NotSupported,

        /// <summary>NotSupported の別名。</summary>
        NotCreate = NotSupported,

        /// <summary>NotSupported の別名。</summary>
        NoTx = NotSupported,

        /// <summary>NotSupported の別名。</summary>
        Disable = NotSupported,

        /// <summary>Required の別名。</summary>
        Custom = Required,

        #endregion
    }
}
