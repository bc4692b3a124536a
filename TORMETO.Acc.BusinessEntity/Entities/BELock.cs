/*
 * Describes a held lock: its name, target ID, user, program details and lock time. Besides the
 * empty constructor, it can be built from a BEExclusiveRecord by copying those five fields.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BELock です。</summary>
    [Serializable]
    public class BELock : BusinessEntityBase
    {
        #region コンストラクタ

        public BELock()
        {
        }

        /// <summary>排他レコードからロック情報を作ります。</summary>
        public BELock(BEExclusiveRecord exclusiveRecord)
        {
            // Copies the five fields one by one, and keeps no other data from the record. A null
            // exclusiveRecord throws NullReferenceException here.
            Name = exclusiveRecord.Name;
            TargetId = exclusiveRecord.TargetId;
            UserId = exclusiveRecord.UserId;
            ProgramDetails = exclusiveRecord.ProgramDetails;
            LockTime = exclusiveRecord.LockTime;
        }

        #endregion

        #region プロパティ

        public string Name { get; set; }
        public int TargetId { get; set; }
        public string UserId { get; set; }
        public string ProgramDetails { get; set; }
        public DateTime LockTime { get; set; }

        #endregion
    }
}
