/*
 * Holds one report line for a HojoId and DataType: DrMoney and CrMoney amounts and the balances
 * Zan and ZenZan, each stored as set and not derived.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoZanReport です。</summary>
    [Serializable]
    public class BEHojoZanReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHojoZanReport()
        {
        }

        #endregion

        #region プロパティ

        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        public int HojoId { get; set; }
        public DataType Type { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion
    }
}
