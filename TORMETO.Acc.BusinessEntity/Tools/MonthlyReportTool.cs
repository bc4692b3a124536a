/*
 * Identifies both sides of an inventory replacement. One side is the beginning inventory accounts
 * whose connected account is in the given list; the other is the remaining accounts that share
 * that connected account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MonthlyReportTool の補助機能です。</summary>
    public static class MonthlyReportTool
    {
        #region メソッド

        /// <summary>
        /// 期首棚卸高の科目で、連動先（期末の在庫の科目）が科目の一覧にあるかどうかを返します。月次棚卸のとき金額を連動先の残高に置き換えます。
        /// </summary>
        public static bool RequiresReplaceBeginningInventoryKmk(IEnumerable<BEKmk> iEnumerableBEKmk, BEKmk kmk)
        {
            // A ConnectionKmkId of 0 means there is no connection, and the result is false without
            // scanning the list.
            return kmk.IsGroupType(KmkAttributeGroupType.期首商品棚卸高) && kmk.ConnectionKmkId != 0 && iEnumerableBEKmk.Any(item => item.Id == kmk.ConnectionKmkId);
        }

        /// <summary>
        /// 期末棚卸高の科目（置き換える期首棚卸高の科目と同じ連動先を持つ、期首棚卸高でない科目）かどうかを返します。
        /// </summary>
        public static bool RequiresReplaceEndInventoryKmk(IEnumerable<BEKmk> iEnumerableBEKmk, BEKmk kmk)
        {
            // Each candidate with the same connection id is checked again against the
            // beginning-inventory rule, which scans the list once more. The cost therefore grows
            // with the square of the list size.
            return kmk.ConnectionKmkId != 0 && !kmk.IsGroupType(KmkAttributeGroupType.期首商品棚卸高)
                && iEnumerableBEKmk.Any(item => item.ConnectionKmkId == kmk.ConnectionKmkId && RequiresReplaceBeginningInventoryKmk(iEnumerableBEKmk, item));
        }

        #endregion
    }
}
