/*
 * Adds a ToStringEx extension on ApprovalLevel that returns the text Tool.GetEnumFieldText gives
 * for the value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ApprovalLevelEx の補助機能です。</summary>
    public static class ApprovalLevelEx
    {
        #region メソッド

        public static string ToStringEx(this ApprovalLevel value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
