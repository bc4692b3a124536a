/*
 * Divides an amount by 1000 once for each step of the monetary unit and rounds half away from
 * zero. For example, 1,234,500 in thousands is 1234.5, which rounds to 1235, and -1234.5 rounds to
 * -1235.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MoneyTool の補助機能です。</summary>
    public static class MoneyTool
    {
        #region メソッド

        /// <summary>金額を金額単位（0 は円、1 は千円、2 は百万円…千倍ごと）の値に四捨五入します。</summary>
        public static decimal RoundOffUnit(decimal value, MonetaryUnitType monetaryUnitType)
        {
            decimal unit = 1m;
            for (int i = 0; i < (int)monetaryUnitType; i++)
            {
                unit *= 1000m;
            }
            return Math.Round(value / unit, MidpointRounding.AwayFromZero);
        }

        #endregion
    }
}
