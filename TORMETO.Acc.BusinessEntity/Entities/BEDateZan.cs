/*
 * A dated Zan record keyed by Kmk, Hojo, Bu, Hs and tax class ids. It carries debit and credit
 * money and tax amounts plus an UpdateTime, and Clone gives a copy through the base class's
 * serializer.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEDateZan です。</summary>
    [Serializable]
    public class BEDateZan : BusinessEntityBase, IEntityUpdateTime, IEntityId, IMasterIntId, IDateZan
    {
        #region コンストラクタ

        public BEDateZan()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public CombinationMode CombinationMode { get; set; }
        public decimal CrMoney { get; set; }
        public decimal CrTaxMoney { get; set; }
        /// <summary>
        /// Date is an IntDate, not a DateTime, and DateClass is a separate int kept beside it.
        /// </summary>
        public IntDate Date { get; set; }
        public int DateClass { get; set; }
        public decimal DrMoney { get; set; }
        public decimal DrTaxMoney { get; set; }
        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public JournalClass JournalClass { get; set; }
        public int KmkId { get; set; }
        public ManageClass ManageClass { get; set; }
        public int TaxClassId { get; set; }
        public DateTime UpdateTime { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Returns a separate BEDateZan built by the base class's serializer copy, so setting a
        /// money field on the copy leaves this instance unchanged.
        /// </summary>
        public BEDateZan Clone()
        {
            return (BEDateZan)CloneBySerializer();
        }

        #endregion
    }
}
