using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudget です。</summary>
    [Serializable]
    public class BEBudget : BusinessEntityBase, IEntityUpdateTime, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEBudget()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public BudgetType BudgetType { get; set; }
        public DistributionMode DistributionMode { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public List<BEBudgetMonthlyItem> MonthlyItem { get; set; } = new List<BEBudgetMonthlyItem>();
        public string Summary { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        public static void ValidateBuId(int value, bool value1, int value2)
        {
            throw new NotImplementedException();
        }

        public static void ValidateBudgetType(BudgetType budgetType, bool value, BudgetType budgetType2)
        {
            throw new NotImplementedException();
        }

        public static void ValidateKmkId(int value, bool value1, int value2)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
