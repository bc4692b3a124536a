/*
 * Gives CFCalcType values a display text through an extension method that passes the value to
 * Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CFCalcTypeEx の補助機能です。</summary>
    public static class CFCalcTypeEx
    {
        #region メソッド

        public static string ToStringEx(this CFCalcType value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
