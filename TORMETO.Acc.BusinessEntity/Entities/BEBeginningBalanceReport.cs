using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBeginningBalanceReport です。</summary>
    [Serializable]
    public class BEBeginningBalanceReport : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEBeginningBalanceReport()
        {
        }

        #endregion

        #region プロパティ

        public MasterLockType BuLockType { get; set; }
        public decimal CrFCMoney { get; set; }
        public decimal CrMoney { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public decimal DrFCMoney { get; set; }
        public decimal DrMoney { get; set; }
        public List<long> GroupTypeList { get; set; } = new List<long>();
        public int HojoId { get; set; }
        public string ItemName { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public DataType Type { get; set; }

        #endregion

        #region メソッド

        public static void CalcTotalLine(List<BEBeginningBalanceReport> listBEBeginningBalanceReport, BeginningBalanceType beginningBalanceType)
        {
            throw new NotImplementedException();
        }

        /// <summary>科目または部門が参照ロックされているかどうかを判定します。</summary>
        public bool IsReferenceLock()
        {
            return KmkLockType == MasterLockType.RefLock || BuLockType == MasterLockType.RefLock;
        }

        #endregion
    }
}
