/*
 * Works out consumption tax from an amount and a percent rate in outside-tax or inside-tax mode,
 * then rounds it to whole yen according to TaxRoundType.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>消費税の計算を行います。</summary>
    public static class TaxTool
    {
        #region メソッド

        /// <summary>
        /// 金額と税率（百分率）から消費税額を計算します。外税は金額×税率/100、内税は金額×税率/(100+税率)、
        /// それ以外は 0 です。端数は roundType に従い円未満を処理します（Nothing は切り捨て）。
        /// </summary>
        public static decimal Calculate(decimal money, decimal rate, TaxCalcMode taxCalcMode, TaxRoundType roundType)
        {
            decimal tax;
            switch (taxCalcMode)
            {
                case TaxCalcMode.OutTax:
                    // For example, 1,234 at rate 10 gives 123.4, which rounds down to 123 by
                    // default.
                    tax = money * rate / 100m;
                    break;
                case TaxCalcMode.InTax:
                    // Inside tax pulls out the tax already contained in the amount. For example,
                    // 1100 at rate 10 gives 1100 × 10 / 110 = 100.
                    tax = money * rate / (100m + rate);
                    break;
                default:
                    return decimal.Zero;
            }
            switch (roundType)
            {
                case TaxRoundType.RoundOff:
                    return Tool.RoundOff(tax, 0);
                case TaxRoundType.RoundUp:
                    return Tool.RoundUp(tax, 0);
                default:
                    // Every round type other than RoundOff and RoundUp rounds down, not only
                    // Nothing.
                    return Tool.RoundDown(tax, 0);
            }
        }

        #endregion
    }
}
