/*
 * Gives JournalClass values display text. The short and long-text extension methods both pass the
 * value to Tool.GetEnumFieldText, so they return the same text for every value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalClassEx の補助機能です。</summary>
    public static class JournalClassEx
    {
        #region メソッド

        public static string ToStringEx(this JournalClass value)
        {
            return Tool.GetEnumFieldText(value);
        }

        public static string ToStringExLongText(this JournalClass value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
