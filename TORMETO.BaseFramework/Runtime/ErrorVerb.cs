using System;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスコンポーネントのメソッドの種類 (例外メッセージ用) を表します。
    /// </summary>
    public enum ErrorVerb
    {
        #region 値

        /// <summary>作成</summary>
        BCCreate = 1,

        /// <summary>修正</summary>
        BCModify = 2,

        /// <summary>削除</summary>
        BCErase = 4,

        /// <summary>検索</summary>
        BCFind = 8,

        /// <summary>取得</summary>
        BCGet = 16,

        /// <summary>実行</summary>
        BCExecute = 32,

        /// <summary>転送</summary>
        BCTransfer = 32,

        /// <summary>作成 (内部)</summary>
        BCInternalCreate = 1,

        /// <summary>修正 (内部)</summary>
        BCInternalModify = 2,

        /// <summary>削除 (内部)</summary>
        BCInternalErase = 4,

        /// <summary>検索 (内部)</summary>
        BCInternalFind = 8,

        /// <summary>取得 (内部)</summary>
        BCInternalGet = 16,

        #endregion
    }
}
