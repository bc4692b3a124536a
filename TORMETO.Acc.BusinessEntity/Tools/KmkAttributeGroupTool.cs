/*
 * Answers questions about account attribute groups from three fixed, read-only tables. The first
 * maps a calculated group to its calculation type, the second lists the groups that make up a
 * calculated group, and the third lists the member groups of a summary group such as the balance
 * sheet, profit and loss or break-even group. Every lookup keys only on the group type, and
 * GetGroupType hands its input back unchanged. EqualsGroupType and ValidGroupType build on
 * GetGroupType, and EqualsCalculateType builds on GetCalculateType. Keys missing from a table fall
 * back to None, an empty array or false.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeGroupTool の補助機能です。</summary>
    public static class KmkAttributeGroupTool
    {
        #region フィールド

        /// <summary>計算グループの計算区分（負債・純資産合計、当期純損益）。データパターン共通（Schema/13_trial_balance_patterns.sql のレイアウトが使う）。</summary>
        private static readonly Dictionary<long, KmkAttributeCalculateType> s_CalculateTypes = new Dictionary<long, KmkAttributeCalculateType>
        {
            { KmkAttributeGroupType.AssetsLiabilities, KmkAttributeCalculateType.LiabilitiesAndProprietaryInterests },
            { KmkAttributeGroupType.CurrentProfitLoss, KmkAttributeCalculateType.SalesAndOtherAccounts },
        };

        /// <summary>計算グループを構成する科目属性グループ（負債・純資産合計は負債・純資産と当期純損益の各グループ）</summary>
        private static readonly Dictionary<long, long[]> s_CalculationGroupTypes = new Dictionary<long, long[]>
        {
            { KmkAttributeGroupType.AssetsLiabilities, new long[] { KmkAttributeGroupType.Liabilities, KmkAttributeGroupType.NetAssets, KmkAttributeGroupType.SalesAccount, KmkAttributeGroupType.CostOfSales, KmkAttributeGroupType.SalesExpense } },
            { KmkAttributeGroupType.CurrentProfitLoss, new long[] { KmkAttributeGroupType.SalesAccount, KmkAttributeGroupType.CostOfSales, KmkAttributeGroupType.SalesExpense } },
        };


        /// <summary>ほかのグループをまとめたグループ（貸借対照表・損益計算書の科目、損益分岐点計算書の科目）と、それに含まれる科目属性グループ</summary>
        private static readonly Dictionary<long, long[]> s_MemberGroupTypes = new Dictionary<long, long[]>
        {
            { KmkAttributeGroupType.BSGroup, new long[] { KmkAttributeGroupType.TotalAssets, KmkAttributeGroupType.Liabilities, KmkAttributeGroupType.NetAssets } },
            { KmkAttributeGroupType.PLGroup, new long[] { KmkAttributeGroupType.SalesAccount, KmkAttributeGroupType.CostOfSales, KmkAttributeGroupType.SalesExpense, KmkAttributeGroupType.NonOperatingIncome, KmkAttributeGroupType.NonOperatingExpanse } },
            { KmkAttributeGroupType.IsBreakEvenPointKmk, new long[] { KmkAttributeGroupType.SalesAccount, KmkAttributeGroupType.CostOfSales, KmkAttributeGroupType.SalesExpense, KmkAttributeGroupType.NonOperatingIncome, KmkAttributeGroupType.NonOperatingExpanse } },
        };

        #endregion

        #region メソッド

        /// <summary>科目属性グループ memberGroupType（いくつかのグループのビットの和のこともある）が、まとめたグループ groupType に含まれるかどうかを返します。</summary>
        public static bool ContainsGroupType(long groupType, long memberGroupType)
        {
            long[] memberGroupTypes;
            // A member counts as contained when all of its bits are set in memberGroupType, so a
            // combined value matches if it fully includes any listed group. For example, with
            // member bits 0b0100 and memberGroupType 0b0110, 0b0110 & 0b0100 equals 0b0100 and the
            // result is true. A groupType that is not a summary group gives false.
            return s_MemberGroupTypes.TryGetValue(groupType, out memberGroupTypes) && Array.Exists(memberGroupTypes, member => (memberGroupType & member) == member);
        }

        /// <summary>データパターンでの計算グループの計算区分が、指定の計算区分と一致するかどうかを返します。</summary>
        public static bool EqualsCalculateType(int value, object value1, object value2)
        {
            // value1 is converted to long for the table lookup. value2 is unboxed straight to
            // KmkAttributeCalculateType, so it must be a boxed value of that enum or of its
            // underlying type, or the cast throws.
            return GetCalculateType(value, Convert.ToInt64(value1)) == (KmkAttributeCalculateType)value2;
        }

        /// <summary>データパターンでの科目属性グループ種別が、指定の値と一致するかどうかを返します。</summary>
        public static bool EqualsGroupType(int dataPattern, KmkAttributeGroupType groupType, long value)
        {
            // GetGroupType returns its input, so this compares the enum's numeric value directly
            // with value.
            return (long)GetGroupType(dataPattern, groupType) == value;
        }

        /// <summary>計算グループ（グループ区分が計算のレイアウト行のグループ種別）の計算区分を返します。計算グループでなければ None。</summary>
        public static KmkAttributeCalculateType GetCalculateType(int value, long value1)
        {
            KmkAttributeCalculateType calculateType;
            // Only AssetsLiabilities and CurrentProfitLoss have entries. Any other key, including
            // a bit combination that is not itself a key, gets None.
            return s_CalculateTypes.TryGetValue(value1, out calculateType) ? calculateType : KmkAttributeCalculateType.None;
        }

        /// <summary>計算グループを構成する科目属性グループ種別を返します。計算グループでなければ空。</summary>
        public static long[] GetCalculationGroupTypes(int dataPattern, long groupType)
        {
            long[] groupTypes;
            // An unknown group type gets a new empty array, never null, so callers can enumerate
            // the result directly. A known type returns the shared table array itself, so callers
            // must not modify it.
            return s_CalculationGroupTypes.TryGetValue(groupType, out groupTypes) ? groupTypes : new long[0];
        }

        /// <summary>データパターンでの科目属性グループ種別の値を返します。種別の値はどのデータパターンでも共通です。</summary>
        public static KmkAttributeGroupType GetGroupType(int dataPattern, KmkAttributeGroupType groupType)
        {
            return groupType;
        }

        /// <summary>データパターンに科目属性グループ種別があるかどうか（未設定でないか）を返します。</summary>
        public static bool ValidGroupType(int dataPattern, KmkAttributeGroupType groupType)
        {
            // A group type counts as present unless its numeric value equals
            // KmkAttributeGroupType.No.
            return (long)GetGroupType(dataPattern, groupType) != (long)KmkAttributeGroupType.No;
        }

        #endregion
    }
}
