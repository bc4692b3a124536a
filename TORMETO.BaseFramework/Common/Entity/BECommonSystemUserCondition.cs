using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// システムユーザーの検索条件を表します。
    /// </summary>
    [Serializable]
    public class BECommonSystemUserCondition : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>ユーザー ID (null ならすべて)を取得または設定します。</summary>
        public string UserId { get; set; }

        #endregion
    }
}
