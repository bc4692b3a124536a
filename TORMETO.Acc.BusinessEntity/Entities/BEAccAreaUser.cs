/*
 * Holds the accounting part of an area user: alter and approval rights, business unit, journal
 * lock right, journal restriction dates, master locks and ReserveAnnounce.
 * BEAreaUser.CreateBEAccAreaUser builds it, and BEAreaUser.CreateBEAreaUser reads it back.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccAreaUser です。</summary>
    [Serializable]
    public class BEAccAreaUser : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEAccAreaUser()
        {
        }

        #endregion

        #region プロパティ

        public AlterRight AlterRight { get; set; }
        public ApprovalLevel ApprovalRight { get; set; }
        public int BuId { get; set; }
        public int Id { get; set; }
        public bool JournalLockRight { get; set; }
        public IntDate JournalRestrictionEndDate { get; set; }
        public IntDate JournalRestrictionStartDate { get; set; }
        public List<BEMasterLock> MasterLocks { get; set; } = new List<BEMasterLock>();
        /// <summary>
        /// Kept as int here but as short on BEAreaUser, so the value narrows when copied back
        /// there.
        /// </summary>
        public int ReserveAnnounce { get; set; }

        #endregion
    }
}
