using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 値を持つビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessResult<T> : BusinessResult
    {
        #region プロパティ

        /// <summary>
        /// 処理結果の値を取得または設定します。
        /// </summary>
        public T BusinessValue { get; set; }

        #endregion
    }
}
