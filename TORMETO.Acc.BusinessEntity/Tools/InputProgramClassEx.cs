/*
 * Gives InputProgramClass values a display text through an extension method that passes the value
 * to Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>InputProgramClassEx の補助機能です。</summary>
    public static class InputProgramClassEx
    {
        #region メソッド

        public static string ToStringEx(this InputProgramClass value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
