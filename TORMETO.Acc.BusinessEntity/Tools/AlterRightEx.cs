/*
 * Adds a ToStringEx extension on AlterRight that returns the text Tool.GetEnumFieldText gives for
 * the value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AlterRightEx の補助機能です。</summary>
    public static class AlterRightEx
    {
        #region メソッド

        public static string ToStringEx(this AlterRight value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
