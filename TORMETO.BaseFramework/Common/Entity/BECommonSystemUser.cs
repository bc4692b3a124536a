using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// システムユーザーを表します。
    /// </summary>
    [Serializable]
    public class BECommonSystemUser : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>ユーザー IDを取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>名前を取得または設定します。</summary>
        public string Name { get; set; }

        /// <summary>略称を取得または設定します。</summary>
        public string ShortName { get; set; }

        /// <summary>認証の方法を取得または設定します。</summary>
        public ApplicationCertifyType AppCertify { get; set; }

        /// <summary>権限レベルを取得または設定します。</summary>
        public SystemUserLevel AppUserLevel { get; set; }

        /// <summary>削除されている場合 trueを取得または設定します。</summary>
        public bool Deleted { get; set; }

        #endregion
    }
}
