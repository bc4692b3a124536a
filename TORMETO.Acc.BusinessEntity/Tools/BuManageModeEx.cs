/*
 * Extension that returns the display text of a BuManageMode value through Tool.GetEnumFieldText.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BuManageModeEx の補助機能です。</summary>
    public static class BuManageModeEx
    {
        #region メソッド

        public static string ToStringEx(this BuManageMode value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
