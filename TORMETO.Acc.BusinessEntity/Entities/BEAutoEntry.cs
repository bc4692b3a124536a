/*
 * Carries one line of an automatic entry as paired Dr and Cr sides, each with its own Kmk, Hojo
 * and Bu IDs, amount, tax class and tax calculation mode, plus a summary and two number strings;
 * it has no logic of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAutoEntry です。</summary>
    [Serializable]
    public class BEAutoEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAutoEntry()
        {
        }

        #endregion

        #region プロパティ

        public int AutoId { get; set; }
        public int CrBuId { get; set; }
        public int CrHojoId { get; set; }
        public int CrKmkId { get; set; }
        public decimal CrMoney { get; set; }
        public TaxCalcMode CrTaxCalcMode { get; set; }
        public int CrTaxClassId { get; set; }
        public int DrBuId { get; set; }
        public int DrHojoId { get; set; }
        public int DrKmkId { get; set; }
        public decimal DrMoney { get; set; }
        public TaxCalcMode DrTaxCalcMode { get; set; }
        public int DrTaxClassId { get; set; }
        /// <summary>
        /// BEAuto.SetEntryLineNumber overwrites this with the 1-based list position, so a hand-set
        /// value lasts only until that call.
        /// </summary>
        public int LineNumber { get; set; }
        public string Number1 { get; set; }
        public string Number2 { get; set; }
        public int Reserve1 { get; set; }
        public int Reserve2 { get; set; }
        public int Reserve3 { get; set; }
        public string Summary { get; set; }

        #endregion
    }
}
