using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 例外発生時のメッセージに使う処理の種類を表します。
    /// </summary>
    public enum ExceptionVerbType
    {
        #region 値

        /// <summary>処理</summary>
        Other = 0,

        /// <summary>作成</summary>
        Create = 1,

        /// <summary>修正</summary>
        Modify = 2,

        /// <summary>削除</summary>
        Erase = 4,

        /// <summary>検索</summary>
        Find = 8,

        /// <summary>取得</summary>
        Get = 16,

        /// <summary>実行</summary>
        Execute = 32,

        /// <summary>計算</summary>
        Calculate = 64,

        /// <summary>コード変更</summary>
        ChangeCode = 128,

        /// <summary>ロック</summary>
        Lock = 256,

        /// <summary>必須チェック</summary>
        NotNull = 512,

        #endregion
    }
}
