/*
 * Defines an int enum of 21 distinct values between 0 and 26, plus Normal, an alias that shares
 * Rgt's value 14.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalState の区分です。</summary>
    public enum JournalState
    {
        AmendNormalDelete = 0,
        AmendTempDelete = 1,
        /// <summary>
        /// The numbering has gaps: 2 and 3 have no name, and neither do 11, 15, 18 and 20, so
        /// casting those ints gives unnamed values.
        /// </summary>
        AutomaticReversalSource = 4,
        Cancel = 5,
        Deleted = 6,
        Erase = 7,
        MarkAsDeleted = 8,
        MarkAsModified = 9,
        Modifyed = 10,
        Regular = 12,
        ReversalSource = 13,
        /// <summary>計上済み（承認済み）</summary>
        Rgt = 14,
        Temporary = 16,
        Touroku = 17,
        /// <summary>承認待ち（未承認）</summary>
        Unrgt = 19,
        作成ｴﾗｰ = 21,
        削除 = 22,
        完了ｴﾗｰ = 23,
        暫定仕訳 = 24,
        確定 = 25,
        自動削除 = 26,

        #region 別名

        /// <summary>Rgt の別名（このリポジトリの外の呼び出し元が使う名前）。</summary>
        Normal = Rgt,

        #endregion
    }
}
