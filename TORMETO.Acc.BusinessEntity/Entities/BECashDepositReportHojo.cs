/*
 * Holds one HojoId line inside a BECashDepositReport, repeating the parent's ZenZan, DrMoney,
 * CrMoney, Zan and Ratio fields for that HojoId. It has no Lock or DataType of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashDepositReportHojo です。</summary>
    [Serializable]
    public class BECashDepositReportHojo : BusinessEntityBase
    {
        #region コンストラクタ

        public BECashDepositReportHojo()
        {
        }

        #endregion

        #region プロパティ

        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        public int HojoId { get; set; }
        public decimal Ratio { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion
    }
}
