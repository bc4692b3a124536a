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
        /// <summary>Unrgt の別名（承認待ち：取消で Cancel になる）。</summary>
        Approval = Unrgt,
        /// <summary>Rgt の別名（承認済み：キャッシュ・フロー・資金繰仕訳の更新が対象にする計上済みの伝票）。</summary>
        Approve = Rgt,
        AutomaticReversalSource = 4,
        Cancel = 5,
        Deleted = 6,
        Erase = 7,
        MarkAsDeleted = 8,
        MarkAsModified = 9,
        Modifyed = 10,
        /// <summary>Rgt の別名（計上済み：仕訳帳が出力する伝票）。</summary>
        Normal = Rgt,
        Regular = 12,
        ReversalSource = 13,
        Rgt = 14,
        /// <summary>Rgt の別名（計上済み：削除で Erase になる）。</summary>
        Standard = Rgt,
        Temporary = 16,
        Touroku = 17,
        /// <summary>Unrgt の別名（未承認：キャッシュ・フロー・資金繰仕訳の更新が対象にする承認待ちの伝票）。</summary>
        UnApprove = Unrgt,
        Unrgt = 19,
        /// <summary>Rgt の別名（計上済み：日付残高を発生させる）。</summary>
        Zan = Rgt,
        作成ｴﾗｰ = 21,
        削除 = 22,
        完了ｴﾗｰ = 23,
        暫定仕訳 = 24,
        確定 = 25,
        自動削除 = 26,
    }
}
