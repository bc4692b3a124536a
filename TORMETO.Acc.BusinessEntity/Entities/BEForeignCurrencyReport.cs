/*
 * Holds one foreign currency report line for a KmkId and ForeignCurrencyId. Each amount has a
 * foreign and a base version: debit and credit movements (DrFcMoney and DrMoney, CrFcMoney and
 * CrMoney) and balances (FcZan and Zan, FcZenZan and ZenZan). It also holds a Lock flag and a
 * DataType.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignCurrencyReport です。</summary>
    [Serializable]
    public class BEForeignCurrencyReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEForeignCurrencyReport()
        {
        }

        #endregion

        #region プロパティ

        public decimal CrFcMoney { get; set; }
        public decimal CrMoney { get; set; }
        public decimal DrFcMoney { get; set; }
        public decimal DrMoney { get; set; }
        /// <summary>
        /// Nothing in this class computes the balances from the movements; all four balance values
        /// are stored exactly as they are set.
        /// </summary>
        public decimal FcZan { get; set; }
        public decimal FcZenZan { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int KmkId { get; set; }
        public bool Lock { get; set; }
        public DataType Type { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion
    }
}
