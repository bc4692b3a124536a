using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// ログオンしている利用者の情報を表します。
    /// </summary>
    [Serializable]
    public class BECommonLogOnInfo : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>ユーザー IDを取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>データ領域を取得または設定します。</summary>
        public string DataArea { get; set; }

        /// <summary>ログオンした日時を取得または設定します。</summary>
        public DateTime LogOnTime { get; set; }

        #endregion
    }
}
