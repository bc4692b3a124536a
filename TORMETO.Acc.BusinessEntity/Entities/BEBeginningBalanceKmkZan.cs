/*
 * Holds, for one KmkId, the Kmk-level amount in yen and foreign currency beside the totals of its
 * Hojo amounts, with Kmk and Bu lock types; it has no logic of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceKmkZan です。</summary>
    [Serializable]
    public class BEBeginningBalanceKmkZan : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEBeginningBalanceKmkZan()
        {
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public decimal HojoTotalFCMoney { get; set; }
        public decimal HojoTotalMoney { get; set; }
        public decimal KmkFCMoney { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public decimal KmkMoney { get; set; }

        #endregion
    }
}
