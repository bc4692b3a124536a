using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEInputSlipDataFCInfo です。</summary>
    [Serializable]
    public class BEInputSlipDataFCInfo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEInputSlipDataFCInfo()
        {
        }

        #endregion

        #region プロパティ

        public int ExchangeRateId { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int Money { get; set; }
        public int Rate { get; set; }
        public int TaxMoney { get; set; }

        #endregion
    }
}
