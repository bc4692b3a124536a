/*
 * Combines the common area user fields inherited from BECommonAreaUser with accounting rights,
 * journal restriction dates, master locks and ReserveAnnounce. CreateBEAreaUser merges a
 * BECommonAreaUser and an optional BEAccAreaUser into one object, and CreateBEAccAreaUser copies
 * the accounting fields back out into a BEAccAreaUser. GetJournalRestrictionState reads the two
 * restriction dates to choose between None, Forbid and Allow.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAreaUser です。</summary>
    [Serializable]
    public class BEAreaUser : BECommonAreaUser, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEAreaUser()
        {
        }

        #endregion

        #region プロパティ

        public AlterRight AlterRight { get; set; }
        public ApprovalLevel ApprovalRight { get; set; }
        public int BuId { get; set; }
        public bool JournalLockRight { get; set; }
        public IntDate JournalRestrictionEndDate { get; set; }
        public IntDate JournalRestrictionStartDate { get; set; }
        public List<BEMasterLock> MasterLocks { get; set; } = new List<BEMasterLock>();
        /// <summary>
        /// A short here, while BEAccAreaUser keeps an int, so values narrow on the way in.
        /// </summary>
        public short ReserveAnnounce { get; set; }

        #endregion

        #region メソッド

        /// <summary>共通部分と会計部分から領域ユーザーを作ります。</summary>
        public static BEAreaUser CreateBEAreaUser(BECommonAreaUser commonAreaUser, BEAccAreaUser accAreaUser)
        {
            // The common fields are copied first and unconditionally, so commonAreaUser must not
            // be null.
            var areaUser = new BEAreaUser
            {
                Id = commonAreaUser.Id,
                UserId = commonAreaUser.UserId,
                Status = commonAreaUser.Status,
                ProgramLevel = commonAreaUser.ProgramLevel,
                NameCache = commonAreaUser.NameCache,
                ShortNameCache = commonAreaUser.ShortNameCache,
                AppCertifyCache = commonAreaUser.AppCertifyCache,
                AppUserLevelCache = commonAreaUser.AppUserLevelCache,
                UpdateTime = commonAreaUser.UpdateTime,
            };
            // A null accAreaUser is accepted and leaves the accounting fields at their defaults,
            // for example BuId 0, empty restriction dates and an empty MasterLocks list.
            if (accAreaUser != null)
            {
                areaUser.AlterRight = accAreaUser.AlterRight;
                areaUser.ApprovalRight = accAreaUser.ApprovalRight;
                areaUser.BuId = accAreaUser.BuId;
                areaUser.JournalLockRight = accAreaUser.JournalLockRight;
                areaUser.JournalRestrictionStartDate = accAreaUser.JournalRestrictionStartDate;
                areaUser.JournalRestrictionEndDate = accAreaUser.JournalRestrictionEndDate;
                // Assigns the same list instance, so later changes through either object's
                // MasterLocks show on both.
                areaUser.MasterLocks = accAreaUser.MasterLocks;
                // Narrows int to short: 5 stays 5, but values outside the short range cannot come
                // through unchanged.
                areaUser.ReserveAnnounce = (short)accAreaUser.ReserveAnnounce;
            }
            return areaUser;
        }

        public BEAreaUser Clone()
        {
            // The cast throws InvalidCastException if CloneBySerializer returns an object of
            // another type.
            return (BEAreaUser)CloneBySerializer();
        }

        /// <summary>会計部分だけの領域ユーザーを作ります。</summary>
        public BEAccAreaUser CreateBEAccAreaUser()
        {
            // Only Id is taken from the common part; ReserveAnnounce widens from short to int
            // without loss, and MasterLocks again passes the same list reference.
            return new BEAccAreaUser
            {
                Id = Id,
                AlterRight = AlterRight,
                ApprovalRight = ApprovalRight,
                BuId = BuId,
                JournalLockRight = JournalLockRight,
                JournalRestrictionStartDate = JournalRestrictionStartDate,
                JournalRestrictionEndDate = JournalRestrictionEndDate,
                MasterLocks = MasterLocks,
                ReserveAnnounce = ReserveAnnounce,
            };
        }

        /// <summary>
        /// 仕訳入力の日付制限の状態を返します。終了日がなければ制限なし、開始日がなければ期首日から終了日までの禁止、
        /// 両方あれば開始日から終了日までの許可です。
        /// </summary>
        public JournalRestrictionState GetJournalRestrictionState()
        {
            // The end date is tested first, so a start date with no end date still yields None.
            if (JournalRestrictionEndDate == IntDate.Empty) return JournalRestrictionState.None;
            return JournalRestrictionStartDate == IntDate.Empty ? JournalRestrictionState.Forbid : JournalRestrictionState.Allow;
        }

        #endregion
    }
}
