using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 排他ロックの情報を持つビジネスロジックの処理結果を表します。
    /// </summary>
    [Serializable]
    public class BusinessEntityWithLockResult<T> : BusinessEntityResult<T>
    {
        #region プロパティ

        /// <summary>
        /// 取得した排他レコードを取得または設定します。
        /// </summary>
        public BEExclusiveRecord ExclusiveRecord { get; set; }

        /// <summary>
        /// 呼び出し元がすでにロックしていたかどうかを取得または設定します。
        /// </summary>
        public bool? IsRepeatedLock { get; set; }

        #endregion
    }
}
