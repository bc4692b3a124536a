/*
 * Stored balance row for a past period, keyed by Id and by Bu, Kmk, Hojo, HsId, month, month class
 * and YearBefore. It keeps Dr and Cr money and tax money in four separate fields rather than one
 * signed amount. Its Month is an IntDate, whereas BEPastZan uses an int.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZanCore です。</summary>
    [Serializable]
    public class BEPastZanCore : BusinessEntityBase, IEntityId, IMasterIntId, IDateZan
    {
        #region コンストラクタ

        public BEPastZanCore()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public CombinationMode CombinationMode { get; set; }
        public decimal CrMoney { get; set; }
        public decimal CrTaxMoney { get; set; }
        public decimal DrMoney { get; set; }
        public decimal DrTaxMoney { get; set; }
        public int HojoId { get; set; }
        public int HsId { get; set; }
        public int Id { get; set; }
        public JournalClass JournalClass { get; set; }
        public int KmkId { get; set; }
        public ManageClass ManageClass { get; set; }
        public IntDate Month { get; set; }
        public int MonthClass { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public YearBefore YearBefore { get; set; }

        #endregion
    }
}
