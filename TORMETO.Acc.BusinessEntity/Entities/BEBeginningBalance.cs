/*
 * Holds one opening balance keyed by HsId, KmkId, HojoId and BuId, with a Dr/Cr side, a yen amount
 * and a foreign-currency amount, plus lock types and an update time. IsJapaneseYen treats a
 * ForeignCurrencyId of 0 as the yen case.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalance です。</summary>
    [Serializable]
    public class BEBeginningBalance : BusinessEntityBase, IEntityUpdateTime, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEBeginningBalance()
        {
        }

        #endregion

        #region プロパティ

        public BeginningBalanceType BeginningBalanceType { get; set; }
        public int BuId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public decimal FCMoney { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public decimal Money { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        /// <summary>円貨の期首残高（外貨 ID が未設定）かどうかを判定します。</summary>
        public bool IsJapaneseYen()
        {
            // Any nonzero ID, negative ones included, counts as a foreign currency.
            return ForeignCurrencyId == 0;
        }

        #endregion
    }
}
