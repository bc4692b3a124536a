/*
 * Extension that returns the display text of a BeginningBalanceType value through
 * Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BeginningBalanceTypeEx の補助機能です。</summary>
    public static class BeginningBalanceTypeEx
    {
        #region メソッド

        public static string ToStringEx(this BeginningBalanceType value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
