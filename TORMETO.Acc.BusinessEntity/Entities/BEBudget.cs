/*
 * Holds one budget entry keyed by HsId, KmkId, HojoId and BuId, with budget type, distribution
 * mode, Dr/Cr side, summary and monthly items, plus lock types and an update time. The static
 * validators return nothing when input passes and throw TormetoBEException when it fails, so a
 * failure surfaces only as an exception.
 */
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
        /// <summary>
        /// Starts empty; nothing here checks how many monthly items it holds.
        /// </summary>
        public List<BEBudgetMonthlyItem> MonthlyItem { get; set; } = new List<BEBudgetMonthlyItem>();
        public string Summary { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        /// <summary>部門 ID（0 は全部門）を検証し、負の値なら例外を投げます。</summary>
        public static void ValidateBuId(int value, bool value1, int value2)
        {
            // 0 passes, as do all positive IDs; -1 throws.
            if (value < 0)
            {
                throw new TormetoBEException(string.Format("部門IDに負の値({0})は指定できません。", value2));
            }
        }

        /// <summary>予算区分を検証し、定義されていない値なら例外を投げます。</summary>
        public static void ValidateBudgetType(BudgetType budgetType, bool value, BudgetType budgetType2)
        {
            // Throws whenever EntityValidator.IsSafeEnum rejects budgetType for the BudgetType
            // enum; the message formats budgetType2 as an int.
            if (!EntityValidator.IsSafeEnum(budgetType, typeof(BudgetType)))
            {
                throw new TormetoBEException(string.Format("予算区分に定義されていない値({0})は指定できません。", (int)budgetType2));
            }
        }

        /// <summary>科目 ID を検証し、0 以下なら例外を投げます。</summary>
        public static void ValidateKmkId(int value, bool value1, int value2)
        {
            // Unlike ValidateBuId, 0 is rejected here: 1 passes, while 0 and -5 throw.
            if (value <= 0)
            {
                throw new TormetoBEException(string.Format("科目IDに0以下の値({0})は指定できません。", value2));
            }
        }

        #endregion
    }
}
