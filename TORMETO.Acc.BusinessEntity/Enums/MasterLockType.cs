using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>マスターのロック種別です。</summary>
    public enum MasterLockType
    {
        #region 値

        /// <summary>ロックしない（マスターロックの設定がない）</summary>
        None = 0,
        /// <summary>ロック</summary>
        Locked = 1,
        /// <summary>参照ロック</summary>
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

        /// <summary>None の別名。名前を引く二分探索が値 0 に UnLock を返すのはこの名前もあるときなので、残しています。</summary>
        ロックしない = None,
        /// <summary>None の別名。値 0 の名前 (ToString、Enum.GetName) は UnLock で、勘定科目の操作ログの明細 (BEOperationLog.SetDetailsByEntity) に出ます。</summary>
        UnLock = None,
        /// <summary>Locked の別名。値 1 の名前は KmkLock で、勘定科目の操作ログの明細に出ます。</summary>
        KmkLock = Locked,
        /// <summary>Locked の別名。名前を引く二分探索が値 1 に KmkLock を返すのはこの名前もあるときなので、残しています。</summary>
        AllLock = Locked,
        /// <summary>RefLock の別名。値 2 の名前は Referenceable で、勘定科目の操作ログの明細に出ます。</summary>
        Referenceable = RefLock,

        #endregion
    }
}
