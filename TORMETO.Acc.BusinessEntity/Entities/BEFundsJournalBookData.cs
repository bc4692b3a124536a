/*
 * Holds one side-by-side journal line for a funds journal book. For both debit and credit it keeps
 * the Bu, Hojo, Kmk and tax Kmk ids, the amount and the tax amount. It also holds the matching
 * BEKmk and BEHojo objects, and a Lock flag.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundsJournalBookData です。</summary>
    [Serializable]
    public class BEFundsJournalBookData : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundsJournalBookData()
        {
        }

        #endregion

        #region プロパティ

        public int CrBuId { get; set; }
        public int CrHojoId { get; set; }
        public int CrKmkId { get; set; }
        public int CrTaxKmkId { get; set; }
        /// <summary>
        /// The Hojo objects here are full BEHojo instances, not BEHojoSimple as in
        /// BEFundsCalcJournal. Because BEHojo derives from BEHojoSimple, these objects can be
        /// passed anywhere a BEHojoSimple is expected.
        /// </summary>
        public BEHojo CrHojoEx { get; set; }
        public BEKmk CrKmk { get; set; }
        public decimal CrMoney { get; set; }
        public BEKmk CrTaxKmk { get; set; }
        public decimal CrTaxMoney { get; set; }
        public int DrBuId { get; set; }
        public int DrHojoId { get; set; }
        public int DrKmkId { get; set; }
        public int DrTaxKmkId { get; set; }
        public BEHojo DrHojoEx { get; set; }
        public BEKmk DrKmk { get; set; }
        public decimal DrMoney { get; set; }
        public BEKmk DrTaxKmk { get; set; }
        public decimal DrTaxMoney { get; set; }
        public bool Lock { get; set; }

        #endregion
    }
}
