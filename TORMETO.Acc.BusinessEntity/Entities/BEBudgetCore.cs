/*
 * Stores one budget entry: debit and credit amounts for a Month, located by KmkId, HojoId, BuId
 * and summary text with its order, together with the BudgetType and the CombinationMode and
 * DistributionMode that apply. Id and UpdateTime come through the entity interfaces it implements.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBudgetCore です。</summary>
    [Serializable]
    public class BEBudgetCore : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId, IDateZan
    {
        #region コンストラクタ

        public BEBudgetCore()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public BudgetType BudgetType { get; set; }
        public CombinationMode CombinationMode { get; set; }
        /// <summary>
        /// The credit and debit amounts are kept in two fields rather than as one signed amount, so
        /// both sides of an entry can be non-zero.
        /// </summary>
        public decimal CrMoney { get; set; }
        public DistributionMode DistributionMode { get; set; }
        public decimal DrMoney { get; set; }
        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }
        public IntDate Month { get; set; }
        public string Summary { get; set; }
        /// <summary>
        /// SummaryOrder orders entries that share the same location, alongside the Summary text.
        /// </summary>
        public int SummaryOrder { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion
    }
}
