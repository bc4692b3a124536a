using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>マスターのロック種別です。</summary>
    public enum MasterLockType
    {
        #region 値

        None = 0,
        Locked = 1,
        RefLock = 2,
        AccessLock = 3,
        Aggregation = 4,
        All = 5,
        BookClosingLockWithAdmCheck = 6,
        Calc = 7,
        CannotUse = 8,
        Child = 9,
        CmnLock = 10,
        Complete = 11,
        Correct = 12,
        DisableLock = 13,
        Error = 14,
        Find = 15,
        Hide = 16,
        Hojo = 17,
        Item = 18,
        Journal = 19,
        Kmk = 20,
        LocalMaster = 21,
        LockDelete = 22,
        NotChange = 24,
        NotExecptDelete = 25,
        On = 26,
        OnlyEdit = 27,
        Other = 28,
        Period = 29,
        Self = 30,
        StampReport = 32,
        Stop = 33,
        UnUse = 34,
        Use = 35,
        Valid = 36,
        Warning = 37,

        #endregion

        #region 別名

        ロックしない = None,
        /// <summary>マスターロックの設定がない（表示する）。None の別名。</summary>
        Show = None,
        /// <summary>マスターロックの設定がない（予約伝票の通知の対象）。None の別名。</summary>
        Normal = None,
        ロック = Locked,
        ロック権限無し = Locked,
        NoLock = None,
        Unlock = None,
        Unlocked = None,
        UnLock = None,
        MasterLockTypeNone = None,
        NotLocked = None,
        LockNone = None,
        NonLock = None,
        Lock = Locked,
        LockedMaster = Locked,
        ロック中 = Locked,
        KmkLock = Locked,
        AllLock = Locked,
        Full = Locked,
        SystemLock = Locked,
        Reference = RefLock,
        Refer = RefLock,
        ReferenceLock = RefLock,
        Referenceable = RefLock,

        #endregion
    }
}
