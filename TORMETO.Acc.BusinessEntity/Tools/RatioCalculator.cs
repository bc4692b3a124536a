using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>比率（百分率）を計算します。</summary>
    public static class RatioCalculator
    {
        #region メソッド

        /// <summary>
        /// value の target に対する百分率を decimals 桁に四捨五入して返します。target が 0 のときは 0 です。
        /// </summary>
        public static decimal Execute(decimal value, decimal target, int decimals)
        {
            if (target == decimal.Zero) return decimal.Zero;
            return Tool.RoundOff(value * 100m / target, decimals);
        }

        #endregion
    }
}
