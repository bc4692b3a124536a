using System;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>科目のロック種別です。MasterLockType の別名です。</summary>
    public static class KamokuLockType
    {
        /// <summary>ロックなし</summary>
        public const MasterLockType None = MasterLockType.None;
    }
}
