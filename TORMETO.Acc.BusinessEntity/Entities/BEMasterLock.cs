/*
 * Serializable entity describing a master lock: the area user, the locked Bu id and Kmk id, and
 * the lock type. All of these are plain settable properties with no behavior.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMasterLock です。</summary>
    [Serializable]
    public class BEMasterLock : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMasterLock()
        {
        }

        #endregion

        #region プロパティ

        public int AreaUserId { get; set; }
        public int LockBuId { get; set; }
        public int LockKmkId { get; set; }
        public MasterLockType LockType { get; set; }

        #endregion
    }
}
