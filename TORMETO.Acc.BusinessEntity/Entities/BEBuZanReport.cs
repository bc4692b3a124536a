/*
 * Holds one row of a per-Bu balance report: Dr and Cr amounts, a balance and a previous balance,
 * with Type marking the row kind. Nothing here derives Zan from the others.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBuZanReport です。</summary>
    [Serializable]
    public class BEBuZanReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBuZanReport()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        public DataType Type { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion
    }
}
