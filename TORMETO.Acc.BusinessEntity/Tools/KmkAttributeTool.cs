/*
 * Protects the fixed account attributes, held as a set of link numbers, from being changed. Both
 * methods return false exactly when the given link number is in that set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeTool の補助機能です。</summary>
    public static class KmkAttributeTool
    {
        #region フィールド

        /// <summary>
        /// システムが連絡番号で探す固定の勘定科目属性（仮払消費税 11150100、仮受消費税 12120420）。1 つの勘定科目にだけ付けられる。
        /// </summary>
        private static readonly HashSet<int> m_FixedLinkNumbers = new HashSet<int> { 11150100, 12120420 };

        #endregion

        #region メソッド

        /// <summary>
        /// 勘定科目属性の連絡番号の勘定科目で貸借区分を変更できるかどうかを返します（固定の属性はできない）。
        /// </summary>
        public static bool CanChangeDrCrMode(object value)
        {
            // value goes through Convert.ToInt32, so a boxed integer or a numeric string both
            // work. A number outside the int range throws an OverflowException.
            return !m_FixedLinkNumbers.Contains(Convert.ToInt32(value));
        }

        /// <summary>
        /// 勘定科目属性の連絡番号を勘定科目に付けたり外したりできるかどうかを返します（固定の属性はできない）。
        /// </summary>
        public static bool CanDelete(int value)
        {
            return !m_FixedLinkNumbers.Contains(value);
        }

        #endregion
    }
}
