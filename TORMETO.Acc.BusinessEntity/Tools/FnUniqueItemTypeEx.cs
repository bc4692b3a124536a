/*
 * Gives FnUniqueItemType values a display text through an extension method that passes the value
 * to Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FnUniqueItemTypeEx の補助機能です。</summary>
    public static class FnUniqueItemTypeEx
    {
        #region メソッド

        public static string ToStringEx(this FnUniqueItemType value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
