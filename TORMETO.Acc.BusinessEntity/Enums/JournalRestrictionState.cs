using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>仕訳入力の日付制限の状態です。</summary>
    public enum JournalRestrictionState
    {
        #region 値

        /// <summary>制限なし</summary>
        None = 0,
        /// <summary>期首日から終了日までを禁止</summary>
        Forbid = 1,
        /// <summary>開始日から終了日までだけを許可</summary>
        Allow = 2,

        #endregion
    }
}
