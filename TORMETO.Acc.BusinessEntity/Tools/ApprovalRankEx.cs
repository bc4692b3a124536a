/*
 * Extension that turns an ApprovalRank value into its display text through Tool.GetEnumFieldText,
 * so callers can write value.ToStringEx().
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ApprovalRankEx の補助機能です。</summary>
    public static class ApprovalRankEx
    {
        #region メソッド

        public static string ToStringEx(this ApprovalRank value)
        {
            return Tool.GetEnumFieldText(value);
        }

        #endregion
    }
}
