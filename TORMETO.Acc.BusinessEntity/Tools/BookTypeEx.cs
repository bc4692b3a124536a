/*
 * Extension that returns the display text of a BookType value through Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BookTypeEx の補助機能です。</summary>
    public static class BookTypeEx
    {
        #region メソッド

        public static string ToStringEx(this BookType value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
