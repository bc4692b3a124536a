/*
 * Post-processes trial balance rows. CalcRatio sets each row's component ratio as a percentage of
 * a divisor row chosen by layout id. When a department list is given, it also sets the ratio of
 * the matching cell, which FindBuItem picks as either the total or a numbered column. GetCalcType
 * makes balance sheet accounts always use cumulative balances, and RemoveAxis drops the rows that
 * match a predicate.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TrialBalanceTool の補助機能です。</summary>
    public static class TrialBalanceTool
    {
        #region メソッド

        /// <summary>
        /// 各行の構成比（%、小数点以下 1 桁で四捨五入）を、構成比の分母の行（レイアウト ID が ComponentRatioDivId の行）の残高に対して求めます。
        /// 分母の行がないか残高が 0 の行は 0 です。部門別一覧（listBETrialBalanceBuList）があれば、その列（value3、0 は合計）の金額にも同じ計算をします。
        /// </summary>
        public static void CalcRatio<TAxis>(List<TAxis> axisList, int value, bool value2, int value3, List<BETrialBalanceBuList> listBETrialBalanceBuList, DatabaseCollationType databaseCollationType) where TAxis : BETrialBalanceItem
        {
            // Elements are converted with as and their properties are then read, so every element
            // must be a BETrialBalanceAxis.
            List<BETrialBalanceAxis> rows = axisList.ConvertAll(axis => axis as BETrialBalanceAxis);
            foreach (BETrialBalanceAxis axis in rows)
            {
                // The divisor is the first non-account row whose LayoutId equals
                // ComponentRatioDivId. A ComponentRatioDivId of 0 means the row has no divisor.
                BETrialBalanceAxis divisor = axis.ComponentRatioDivId == 0 ? null : rows.Find(item => item.LayoutId == axis.ComponentRatioDivId && item.DisplayItemType != DisplayItemType.Kmk);
                decimal divisorZan = divisor == null ? 0m : divisor.Zan;
                // For example, Zan 250 over a divisor of 800 gives 31.25, which rounds half away
                // from zero to 31.3.
                axis.Ratio = divisorZan == 0m ? 0m : Math.Round(axis.Zan * 100m / divisorZan, 1, MidpointRounding.AwayFromZero);
                // Department cells are updated only when a list was given and a divisor row
                // exists. Otherwise they keep the ratio they already had.
                if (listBETrialBalanceBuList == null || divisor == null)
                {
                    continue;
                }
                // The row's cell is matched by layout, display type and, for account rows, account
                // id. The divisor's cell is matched by layout and display type only.
                BETrialBalanceBuItem item = FindBuItem(listBETrialBalanceBuList.Find(row => row.LayoutId == axis.LayoutId && row.DisplayItemType == axis.DisplayItemType && (axis.Kmk == null || row.KmkId == axis.Kmk.Id)), value3);
                BETrialBalanceBuItem divisorItem = FindBuItem(listBETrialBalanceBuList.Find(row => row.LayoutId == divisor.LayoutId && row.DisplayItemType == divisor.DisplayItemType), value3);
                if (item != null)
                {
                    // Uses the same rounding as the row ratio. A missing divisor cell, or one
                    // whose money is zero, gives 0.
                    item.Ratio = divisorItem == null || divisorItem.Money == 0m ? 0m : Math.Round(item.Money * 100m / divisorItem.Money, 1, MidpointRounding.AwayFromZero);
                }
            }
        }

        /// <summary>
        /// 部門別一覧の行の列（0 は合計）の金額を返します。
        /// </summary>
        private static BETrialBalanceBuItem FindBuItem(BETrialBalanceBuList row, int columnNumber)
        {
            if (row == null)
            {
                return null;
            }
            // Column 0 picks the row's Total cell. Any other number searches ItemList and returns
            // null when no cell has that column number.
            return columnNumber == 0 ? row.Total : row.ItemList.Find(item => item.ColumnNumber == columnNumber);
        }

        /// <summary>
        /// 科目の集計方法を返します。貸借対照表の科目はいつも累計（Balance）で、それ以外の科目は指定の集計方法です。
        /// </summary>
        public static CalcType GetCalcType(CalcType calcType, BEKmk kmk)
        {
            return kmk.IsGroupType(KmkAttributeGroupType.BSGroup) ? CalcType.Balance : calcType;
        }

        /// <summary>条件に合う行を一覧から取り除きます。</summary>
        public static void RemoveAxis<T>(this List<T> collection, Predicate<T> isRemoved)
        {
            // Forwards to List.RemoveAll and does not return the number of rows removed.
            collection.RemoveAll(isRemoved);
        }

        #endregion
    }
}
