/*
 * Gives DrCrMode values a display text, with fixed Japanese labels for debit and credit.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DrCrModeEx の補助機能です。</summary>
    public static class DrCrModeEx
    {
        #region メソッド

        /// <summary>貸借区分の表示名（借方・貸方）を返します。</summary>
        public static string ToStringEx(this DrCrMode value)
        {
            switch (value)
            {
                case DrCrMode.Dr:
                    return "借方";
                case DrCrMode.Cr:
                    return "貸方";
                default:
                    // Any other value falls back to the enum field text from
                    // Tool.GetEnumFieldText.
                    return Tool.GetEnumFieldText(value);
            }
        }

        #endregion
    }
}
