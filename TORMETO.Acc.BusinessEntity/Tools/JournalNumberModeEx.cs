/*
 * Adds a ToStringEx extension that turns a JournalNumberMode value into its display text by
 * handing it to Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalNumberModeEx の補助機能です。</summary>
    public static class JournalNumberModeEx
    {
        #region メソッド

        public static string ToStringEx(this JournalNumberMode value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
