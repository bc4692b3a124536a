using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceAxisBaseReportMoneyInfo です。</summary>
    [Serializable]
    public class BETrialBalanceAxisBaseReportMoneyInfo : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceAxisBaseReportMoneyInfo()
        {
        }

        public BETrialBalanceAxisBaseReportMoneyInfo(object value, decimal value1, decimal value2)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region メソッド

        public void AddMoney(decimal value, decimal value1)
        {
            throw new NotImplementedException();
        }

        public decimal GetMoney(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
