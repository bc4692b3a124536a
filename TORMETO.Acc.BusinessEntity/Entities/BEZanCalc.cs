/*
 * Serializable balance-calculation row keyed by Bu, Kmk, Hojo, foreign currency and tax class ids.
 * It holds Dr and Cr amounts, tax amounts, foreign-currency amounts and ZenZan amounts, along with
 * journal and manage classes and a summary. Clone copies it through the base serializer.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEZanCalc です。</summary>
    [Serializable]
    public class BEZanCalc : BusinessEntityBase, IDateZan
    {
        #region コンストラクタ

        public BEZanCalc()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Bu and BuId are separate members, and nothing here keeps them in step; the same holds
        /// for Kmk and KmkId and for ForeignCurrency and ForeignCurrencyId. Code that sets one
        /// member of a pair should set the other.
        /// </summary>
        public BEBu Bu { get; set; }
        public int BuId { get; set; }
        public CombinationMode CombinationMode { get; set; }
        public decimal CrFCMoney { get; set; }
        public decimal CrFCTaxMoney { get; set; }
        public decimal CrMoney { get; set; }
        public decimal CrTaxMoney { get; set; }
        public IntDate Date { get; set; }
        public decimal DrFCMoney { get; set; }
        public decimal DrFCTaxMoney { get; set; }
        public decimal DrMoney { get; set; }
        public decimal DrTaxMoney { get; set; }
        public BEForeignCurrency ForeignCurrency { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int HojoId { get; set; }
        public BEHojoSimple HojoSimple { get; set; }
        public int HsId { get; set; }
        public JournalClass JournalClass { get; set; }
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public ManageClass ManageClass { get; set; }
        public int MatchKmkId { get; set; }
        public string Summary { get; set; }
        public string SummaryCode { get; set; }
        public int TaxClassId { get; set; }
        /// <summary>
        /// The four ZenZan values come in matching plain, tax and FC forms, like the Dr and Cr
        /// groups above.
        /// </summary>
        public decimal ZenZanFCMoney { get; set; }
        public decimal ZenZanFCTaxMoney { get; set; }
        public decimal ZenZanMoney { get; set; }
        public decimal ZenZanTaxMoney { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Returns CloneBySerializer's result cast to BEZanCalc; the cast throws
        /// InvalidCastException if a different type comes back.
        /// </summary>
        public BEZanCalc Clone()
        {
            return (BEZanCalc)CloneBySerializer();
        }

        #endregion
    }
}
