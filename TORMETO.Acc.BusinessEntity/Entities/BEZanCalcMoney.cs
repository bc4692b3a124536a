using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEZanCalcMoney です。</summary>
    [Serializable]
    public class BEZanCalcMoney : BusinessEntityBase
    {
        #region コンストラクタ

        public BEZanCalcMoney()
        {
        }

        public BEZanCalcMoney(object value, object value1)
        {
            throw new NotImplementedException();
        }

        public BEZanCalcMoney(object value, object value1, object value2, object value3, object value4, object value5)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region プロパティ

        public int CrMoney { get; set; }
        public int CrTaxMoney { get; set; }
        public int DrMoney { get; set; }
        public int DrTaxMoney { get; set; }

        #endregion
    }
}
