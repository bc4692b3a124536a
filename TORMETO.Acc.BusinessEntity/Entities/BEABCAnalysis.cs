/*
 * Holds one row of an ABC analysis per Hojo: debit and credit money, Zan, its ratio and the
 * cumulative money and ratio, an order number, the assigned ABCClass and a UseMode flag. Every
 * amount is a plain decimal set from outside.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEABCAnalysis です。</summary>
    [Serializable]
    public class BEABCAnalysis : BusinessEntityBase
    {
        #region コンストラクタ

        public BEABCAnalysis()
        {
        }

        #endregion

        #region プロパティ

        public ABCClass ABCClass { get; set; }
        public decimal CrMoney { get; set; }
        public decimal CumulativeMoney { get; set; }
        public decimal CumulativeRatio { get; set; }
        public decimal DrMoney { get; set; }
        public int HojoId { get; set; }
        public int OrderNumber { get; set; }
        public decimal Ratio { get; set; }
        public bool UseMode { get; set; }
        public decimal Zan { get; set; }

        #endregion
    }
}
