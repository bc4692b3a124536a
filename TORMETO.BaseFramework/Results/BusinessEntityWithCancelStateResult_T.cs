using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 取り消し状態を持つビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessEntityWithCancelStateResult<T> : BusinessEntityResult<T>
    {
        #region プロパティ

        /// <summary>
        /// 処理が取り消されたかどうかを取得または設定します。
        /// </summary>
        public bool Cancellation { get; set; }

        #endregion
    }
}
