/*
 * Gives JournalApprovalMode values a display text through an extension method that passes the
 * value to Tool.GetEnumFieldText and returns it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalApprovalModeEx の補助機能です。</summary>
    public static class JournalApprovalModeEx
    {
        #region メソッド

        public static string ToStringEx(this JournalApprovalMode value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
