/*
 * Carries the options for creating a journal: an ApprovalRank, lock and new-record flags, an
 * IsOutputLog switch and the JournalLogInfo that goes with it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalCreateCondition です。</summary>
    [Serializable]
    public class JournalCreateCondition : BusinessEntityBase
    {
        #region プロパティ

        public ApprovalRank ApprovalRank { get; set; }
        public bool BeforeLocked { get; set; }
        public bool IsNewRecord { get; set; }
        public bool IsOutputLog { get; set; }
        public JournalLogInfo JournalLogInfo { get; set; }

        #endregion
    }
}
