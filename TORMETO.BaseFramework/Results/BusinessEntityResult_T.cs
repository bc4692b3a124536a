using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ビジネスエンティティを持つビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessEntityResult<T> : BusinessResult
    {
        #region プロパティ

        /// <summary>
        /// 対象のビジネスエンティティを取得または設定します。
        /// </summary>
        public T Target { get; set; }

        /// <summary>
        /// エラーの重要度を取得または設定します。
        /// </summary>
        public int ErrorLevel { get; set; }

        #endregion
    }
}
