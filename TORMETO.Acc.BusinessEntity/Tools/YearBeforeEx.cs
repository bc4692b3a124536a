using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>YearBeforeEx の補助機能です。</summary>
    public static class YearBeforeEx
    {
        #region メソッド

        /// <summary>
        /// The display text of the value comes from its enum field through Tool.GetEnumFieldText.
        /// </summary>
        public static string ToStringEx(this YearBefore value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
