using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データ領域の検索条件を表します。
    /// </summary>
    [Serializable]
    public class BECommonDataAreaCondition : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>名前 (null ならすべて)を取得または設定します。</summary>
        public string Name { get; set; }

        /// <summary>状態 (null ならすべて)を取得または設定します。</summary>
        public DataAreaStatus? Status { get; set; }

        #endregion
    }
}
