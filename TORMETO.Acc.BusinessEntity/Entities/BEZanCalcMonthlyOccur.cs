using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEZanCalcMonthlyOccur です。</summary>
    [Serializable]
    public class BEZanCalcMonthlyOccur : BusinessEntityBase
    {
        #region コンストラクタ

        public BEZanCalcMonthlyOccur()
        {
        }

        #endregion

        #region プロパティ

        public int BeginningBalanceMoney { get; set; }
        public int BeginningBalanceTaxMoney { get; set; }
        public int BuId { get; set; }
        public BEZanCalcMoney EndingBalanceMoney { get; set; }
        public int KmkId { get; set; }
        public decimal OccurMoney { get; set; }

        #endregion
    }
}
