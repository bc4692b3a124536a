/*
 * Gives ConstantVariableCostMode values a display text through an extension method that passes the
 * value to Tool.GetEnumFieldText and returns it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ConstantVariableCostModeEx の補助機能です。</summary>
    public static class ConstantVariableCostModeEx
    {
        #region メソッド

        public static string ToStringEx(this ConstantVariableCostMode value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
