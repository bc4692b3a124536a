using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 領域ユーザーの検索条件を表します。
    /// </summary>
    [Serializable]
    public class BECommonAreaUserCondition : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>ID (0 なら条件にしません)を取得または設定します。</summary>
        public int Id { get; set; }

        /// <summary>ID のリストを取得または設定します。</summary>
        public List<int> IdList { get; set; }

        /// <summary>ユーザー IDを取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>認証の方法を取得または設定します。</summary>
        public ApplicationCertifyType? AppCertify { get; set; }

        /// <summary>状態を取得または設定します。</summary>
        public AreaUserStatus? Status { get; set; }

        /// <summary>利用可能な利用者だけを探す場合 trueを取得または設定します。</summary>
        public bool AccountUseRequired { get; set; }

        /// <summary>キャッシュから探す場合 true (常にデータベースから探します)を取得または設定します。</summary>
        public bool ByCache { get; set; }

        #endregion
    }
}
