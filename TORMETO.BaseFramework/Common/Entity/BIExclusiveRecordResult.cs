/*
 * Carries the outcome of a record-lock request: whether the lock was taken, whether the caller
 * already held it, the locks obtained (one record and a list), the records someone else already
 * held when locking failed, and the locks expanded for a repeated lock.
 */
using System;
using System.Collections.Generic;

namespace TORMETO.BaseFramework
{
    /// <summary>
    /// 排他レコードのロック結果を表します。
    /// </summary>
    [Serializable]
    public class BIExclusiveRecordResult : BusinessResult
    {
        #region プロパティ

        /// <summary>ロックできたかどうかを取得または設定します。</summary>
        public bool IsLocked { get; set; }

        /// <summary>呼び出し元がすでにロックしていたかどうかを取得または設定します。</summary>
        public bool IsRepeatedLock { get; set; }

        /// <summary>取得したロック (単一) を取得または設定します。</summary>
        public BEExclusiveRecord LockedRecord { get; set; }

        /// <summary>取得したロックを取得または設定します。</summary>
        public List<BEExclusiveRecord> LockedRecords { get; set; }

        /// <summary>ロックできなかったときに、先にロックしていたレコードを取得または設定します。</summary>
        public List<BEExclusiveRecord> ExclusiveRecords { get; set; }

        /// <summary>繰り返しロックのときに展開したロックを取得または設定します。</summary>
        public List<BEExclusiveRecord> ExpandLockedRecords { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 空の結果を作成します。
        /// </summary>
        public BIExclusiveRecordResult()
        {
            // Starts LockedRecords and ExclusiveRecords as empty lists so callers can add to them
            // or enumerate them without a null check; LockedRecord and ExpandLockedRecords stay
            // null until something sets them.
            LockedRecords = new List<BEExclusiveRecord>();
            ExclusiveRecords = new List<BEExclusiveRecord>();
        }

        #endregion
    }
}
