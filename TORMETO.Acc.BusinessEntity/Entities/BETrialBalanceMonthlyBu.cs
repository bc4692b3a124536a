/*
 * Serializable per-Bu block of a monthly trial-balance row: an id, its own item list and a
 * PaperType. ExistsMoney reports whether any item holds money.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceMonthlyBu です。</summary>
    [Serializable]
    public class BETrialBalanceMonthlyBu : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BETrialBalanceMonthlyBu()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public List<BETrialBalanceMonthlyItem> ItemList { get; set; } = new List<BETrialBalanceMonthlyItem>();
        public PaperType PaperType { get; set; }

        #endregion

        #region メソッド

        /// <summary>いずれかの項目に金額があるかどうかを判定します。</summary>
        public bool ExistsMoney(PaperType paperType)
        {
            // Uses the paperType argument rather than this instance's PaperType property; a null
            // or empty ItemList gives false.
            return ItemList != null && ItemList.Exists(item => item.ExistsMoney(paperType));
        }

        #endregion
    }
}
