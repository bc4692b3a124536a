/*
 * Adds a ToStringEx extension that turns a TaxCalcMode value into its display text through
 * Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxCalcModeEx の補助機能です。</summary>
    public static class TaxCalcModeEx
    {
        #region メソッド

        public static string ToStringEx(this TaxCalcMode value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
