/*
 * Adds a ToStringEx extension that turns a TaxAccountMode value into its display text through
 * Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxAccountModeEx の補助機能です。</summary>
    public static class TaxAccountModeEx
    {
        #region メソッド

        public static string ToStringEx(this TaxAccountMode value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
