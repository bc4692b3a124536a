/*
 * Holds one KmkId row of a report with amounts ZenZan, DrMoney, CrMoney, Zan and Ratio, a Lock
 * flag and a DataType. HojoList breaks the row down per HojoId using the same amount fields, and
 * it starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashDepositReport です。</summary>
    [Serializable]
    public class BECashDepositReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BECashDepositReport()
        {
        }

        #endregion

        #region プロパティ

        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        public List<BECashDepositReportHojo> HojoList { get; set; } = new List<BECashDepositReportHojo>();
        public int KmkId { get; set; }
        public bool Lock { get; set; }
        public decimal Ratio { get; set; }
        public DataType Type { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion
    }
}
