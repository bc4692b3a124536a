/*
 * Helpers for the rows (axes) of trial balance and financial statement layouts. They find where an
 * edit row goes, move valuation-account rows next to related rows, and map account groups, paper
 * types and valuation display settings. GetInsertPosition, IsEditAxis and
 * MergeBaseResultWithValuationOutHelper read properties by name through GetPropertyValue, so they
 * accept any row or edit type that has those public property names, and a missing property reads
 * as null. GetValuationDisplayType supplies the per-account setting that
 * MergeBaseResultWithValuationOutHelper uses to decide which rows move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AxisTool の補助機能です。</summary>
    public static class AxisTool
    {
        #region メソッド

        /// <summary>
        /// 編集の行（区切り・見出し・改ページ・計算など）を挿入する位置を返します。編集のレイアウトの行のうち、
        /// 挿入位置の科目コード以後のコードの科目行（同じコードの科目行の前）か、同じ挿入位置で表示順が後の編集の行の前です。
        /// そのような行がなければレイアウトの最後の行のあと、レイアウトの行がなければ一覧の最後です。コードは照合順序で比べます。
        /// </summary>
        public static int GetInsertPosition<TAxis, TEdit>(List<TAxis> axisList, TEdit edit, DatabaseCollationType databaseCollationType) where TAxis : BETrialBalanceItem
        {
            // The edit carries either a trial balance layout ID or a financial statements layout
            // ID; when neither property exists, Convert.ToInt32(null) yields 0.
            int layoutId = Convert.ToInt32(GetPropertyValue(edit, "TrialBalanceLayoutId") ?? GetPropertyValue(edit, "FinancialStatementsLayoutId"));
            string insertCode = (string)GetPropertyValue(edit, "InsertPositionKmkCode") ?? string.Empty;
            int orderNumber = Convert.ToInt32(GetPropertyValue(edit, "OrderNumber"));
            int lastIndex = -1;
            for (int i = 0; i < axisList.Count; i++)
            {
                TAxis axis = axisList[i];
                if (axis.LayoutId != layoutId)
                {
                    continue;
                }
                lastIndex = i;
                BEKmk kmk = GetPropertyValue(axis, "Kmk") as BEKmk;
                if (!BEKmk.IsNullOrEmpty(kmk))
                {
                    // An account row whose code is equal to or after the insert code gets the new
                    // row in front of it. Example: layout account codes 100 and 200 with insert
                    // code 150 return the index of the 200 row.
                    if (StringTool.Compare(kmk.Code, insertCode, databaseCollationType) >= 0)
                    {
                        return i;
                    }
                }
                else if (IsEditAxis(axis))
                {
                    int compare = StringTool.Compare((string)GetPropertyValue(axis, "ItemCode") ?? string.Empty, insertCode, databaseCollationType);
                    // Among edit rows at the same code, only a larger OrderNumber stops the scan;
                    // an equal OrderNumber lets the new row go after it.
                    if (compare > 0 || (compare == 0 && axis.OrderNumber > orderNumber))
                    {
                        return i;
                    }
                }
            }
            // With no later row in the layout, the edit goes right after the layout's last row, or
            // at the end of the list when the layout has no rows.
            return lastIndex < 0 ? axisList.Count : lastIndex + 1;
        }

        /// <summary>編集から作った行（試算表は追加の行、財務諸表は編集 ID のある行）かどうかを返します。</summary>
        private static bool IsEditAxis(object axis)
        {
            // Rows that expose AxisType decide by it; other rows fall back to EditId, and a row
            // with neither reads EditId as 0 and is not an edit row.
            object axisType = GetPropertyValue(axis, "AxisType");
            if (axisType != null)
            {
                return (AxisType)axisType == AxisType.Add;
            }
            return Convert.ToInt32(GetPropertyValue(axis, "EditId")) != 0;
        }

        /// <summary>プロパティの値を返します。そのプロパティがなければ null。</summary>
        private static object GetPropertyValue(object entity, string name)
        {
            // The ?. returns null when no public property has this name, instead of throwing.
            return entity.GetType().GetProperty(name)?.GetValue(entity);
        }

        /// <summary>
        /// レイアウト行（グループ区分、グループ種別）が集計する科目属性グループ種別のうち、科目属性グループの一覧にあるものを返します。
        /// 計算の行はその計算グループを構成するグループ、それ以外の行は自身のグループ種別です。
        /// </summary>
        public static List<long> GetKmkAttributeGroupList(List<BEKmkAttributeGroup> listBEKmkAttributeGroup, object value, object value2)
        {
            long groupType = Convert.ToInt64(value2);
            // A calculation row expands into the groups that make up its calculation group; any
            // other row stands for its own group type.
            IEnumerable<long> groupTypes = (GroupCategory)value == GroupCategory.Calculation
                ? KmkAttributeGroupTool.GetCalculationGroupTypes(0, groupType) : new[] { groupType };
            // Only group types present in the attribute group list remain, in the order the
            // expansion produced them.
            return groupTypes.Where(item => listBEKmkAttributeGroup.Exists(group => group.GroupType == item)).ToList();
        }

        /// <summary>
        /// 評価勘定（貸倒引当金、減価償却累計額、減損損失累計額）の科目なら評価勘定の区分を返します。評価勘定でない科目と、科目がないときは null。
        /// </summary>
        public static KmkAttributeType? GetKmkAttributeType(BEKmk kmk)
        {
            if (BEKmk.IsNullOrEmpty(kmk))
            {
                return null;
            }
            // These are the same seven group types that GetValuationDisplayType maps to a setting.
            bool isValuation = kmk.IsGroupType(KmkAttributeGroupType.KasidaoreRyudou) || kmk.IsGroupType(KmkAttributeGroupType.KasidaoreKotei) || kmk.IsGroupType(KmkAttributeGroupType.KasidaoreToushi)
                || kmk.IsGroupType(KmkAttributeGroupType.Genka) || kmk.IsGroupType(KmkAttributeGroupType.Genson) || kmk.IsGroupType(KmkAttributeGroupType.MGenka) || kmk.IsGroupType(KmkAttributeGroupType.MGenson);
            return isValuation ? KmkAttributeType.ValuationCount : (KmkAttributeType?)null;
        }

        /// <summary>出力する帳票の種類の組から、同じ名前の用紙区分の一覧を作成します。</summary>
        public static List<PaperType> GetPaperTypeList(OutputSheetTypeFlags outputSheetTypeFlags)
        {
            var paperTypeList = new List<PaperType>();
            foreach (OutputSheetTypeFlags flag in Enum.GetValues(typeof(OutputSheetTypeFlags)))
            {
                // None is skipped, and a flag counts only when all its bits are set in the
                // argument.
                if (flag == OutputSheetTypeFlags.None || (outputSheetTypeFlags & flag) != flag) continue;
                PaperType paperType;
                // Flags are matched to PaperType by name; a flag with no PaperType of the same
                // name is dropped, and Contains keeps each paper type once.
                if (Enum.TryParse(flag.ToString(), out paperType) && !paperTypeList.Contains(paperType))
                {
                    paperTypeList.Add(paperType);
                }
            }
            return paperTypeList;
        }

        /// <summary>
        /// 評価勘定（貸倒引当金、減価償却累計額、減損損失累計額）の科目なら、評価勘定の表示の設定のうちその科目に当たるものを返します。評価勘定でなければ null。
        /// </summary>
        public static ValuationDisplayType? GetValuationDisplayType(BEKmk kmk, BEValuationOut valuationOut)
        {
            // The checks run in this order, so an account in more than one of these groups gets
            // the first matching setting.
            if (kmk.IsGroupType(KmkAttributeGroupType.KasidaoreRyudou) || kmk.IsGroupType(KmkAttributeGroupType.KasidaoreKotei) || kmk.IsGroupType(KmkAttributeGroupType.KasidaoreToushi))
            {
                return (ValuationDisplayType)valuationOut.Kasidaore;
            }
            if (kmk.IsGroupType(KmkAttributeGroupType.Genka))
            {
                return (ValuationDisplayType)valuationOut.Genka;
            }
            if (kmk.IsGroupType(KmkAttributeGroupType.Genson))
            {
                return (ValuationDisplayType)valuationOut.Genson;
            }
            if (kmk.IsGroupType(KmkAttributeGroupType.MGenka))
            {
                return (ValuationDisplayType)valuationOut.MGenka;
            }
            if (kmk.IsGroupType(KmkAttributeGroupType.MGenson))
            {
                return (ValuationDisplayType)valuationOut.MGenson;
            }
            return null;
        }

        /// <summary>科目が未設定（null または空）かどうかを返します。</summary>
        public static bool KmkIsNullOrEmpty(BEKmk kmk)
        {
            return BEKmk.IsNullOrEmpty(kmk);
        }

        /// <summary>
        /// 評価勘定の表示の設定（iAxisTool の ValuationOut）に従って行を並べ直します。加算（Add）以外の評価勘定の科目行は、
        /// 同じレイアウト行から出た評価勘定でない科目行のあと（評価する科目の下）に移します。
        /// </summary>
        public static List<TAxis> MergeBaseResultWithValuationOutHelper<TAxis>(IAxisTool iAxisTool, List<TAxis> axisList, DatabaseCollationType databaseCollationType) where TAxis : BETrialBalanceItem
        {
            BEValuationOut valuationOut = (BEValuationOut)iAxisTool.GetType().GetProperty("ValuationOut").GetValue(iAxisTool);
            // Rows are moved inside this copy while the loop walks the original list, so the
            // caller's list keeps its order.
            List<TAxis> result = new List<TAxis>(axisList);
            foreach (TAxis axis in axisList)
            {
                BEKmk kmk = axis.GetType().GetProperty("Kmk")?.GetValue(axis) as BEKmk;
                ValuationDisplayType? displayType = BEKmk.IsNullOrEmpty(kmk) ? null : GetValuationDisplayType(kmk, valuationOut);
                // Rows without an account, non-valuation accounts, and valuation accounts set to
                // Add stay where they are.
                if (displayType == null || displayType == ValuationDisplayType.Add)
                {
                    continue;
                }
                result.Remove(axis);
                // The target is the last remaining row with the same layout and display item type,
                // which may be a valuation row already moved, so moved rows keep their relative
                // order. If nothing matches, the result is -1 and the row moves to the front.
                int index = result.FindLastIndex(item => item.LayoutId == axis.LayoutId && item.DisplayItemType == axis.DisplayItemType);
                result.Insert(index + 1, axis);
            }
            return result;
        }

        #endregion
    }
}
