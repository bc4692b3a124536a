/*
 * Money and tax money for one Kmk, Hojo and Bu in a given month and YearBefore, with DrCrMode,
 * journal class, manage class and tax calculation mode. It also carries Kmk and Bu lock types,
 * exposed through the two lock interfaces.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZan です。</summary>
    [Serializable]
    public class BEPastZan : BusinessEntityBase, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEPastZan()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public DrCrMode DrCrMode { get; set; }
        public int HojoId { get; set; }
        public JournalClass JournalClass { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public ManageClass ManageClass { get; set; }
        public decimal Money { get; set; }
        public int Month { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public decimal TaxMoney { get; set; }
        public YearBefore YearBefore { get; set; }

        #endregion
    }
}
