using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MoneyTool の補助機能です。</summary>
    public static class MoneyTool
    {
        #region メソッド

        public static decimal RoundOffUnit(decimal value, MonetaryUnitType monetaryUnitType)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
