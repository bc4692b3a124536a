/*
 * Adds a ToStringEx extension that turns a JournalNumberCheckMode value into its display text by
 * handing it to Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalNumberCheckModeEx の補助機能です。</summary>
    public static class JournalNumberCheckModeEx
    {
        #region メソッド

        public static string ToStringEx(this JournalNumberCheckMode value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
