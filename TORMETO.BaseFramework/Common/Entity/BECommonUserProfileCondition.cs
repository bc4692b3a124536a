using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 利用者ごとの設定値の検索条件を表します。
    /// </summary>
    [Serializable]
    public class BECommonUserProfileCondition : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>ユーザー ID (null ならすべての利用者)を取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>データ領域を取得または設定します。</summary>
        public string DataArea { get; set; }

        /// <summary>設定のキーを取得または設定します。</summary>
        public string ProfileKey { get; set; }

        #endregion
    }
}
