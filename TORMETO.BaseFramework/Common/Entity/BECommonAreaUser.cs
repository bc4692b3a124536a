using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// データ領域の利用者 (領域ユーザー) を表します。
    /// </summary>
    [Serializable]
    public class BECommonAreaUser : BusinessEntityBase
    {
        #region プロパティ

        /// <summary>IDを取得または設定します。</summary>
        public int Id { get; set; }

        /// <summary>ユーザー IDを取得または設定します。</summary>
        public string UserId { get; set; }

        /// <summary>状態を取得または設定します。</summary>
        public AreaUserStatus Status { get; set; }

        /// <summary>承認の権限 (0 は承認なし)を取得または設定します。</summary>
        public short ProgramLevel { get; set; }

        /// <summary>システムユーザーの名前の写しを取得または設定します。</summary>
        public string NameCache { get; set; }

        /// <summary>システムユーザーの略称の写しを取得または設定します。</summary>
        public string ShortNameCache { get; set; }

        /// <summary>システムユーザーの認証の方法の写しを取得または設定します。</summary>
        public ApplicationCertifyType AppCertifyCache { get; set; }

        /// <summary>システムユーザーの権限レベルの写しを取得または設定します。</summary>
        public SystemUserLevel AppUserLevelCache { get; set; }

        /// <summary>更新日時を取得または設定します。</summary>
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
