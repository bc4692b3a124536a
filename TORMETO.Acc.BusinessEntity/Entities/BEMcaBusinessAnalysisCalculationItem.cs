/*
 * Business analysis calculation item with a code, a name, an id and a list of analysis item
 * entries, which starts empty rather than null. Two checks classify the item by its code: one
 * tests for a leading N, and the other matches a requested item type to a fixed code.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaBusinessAnalysisCalculationItem です。</summary>
    [Serializable]
    public class BEMcaBusinessAnalysisCalculationItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName
    {
        #region コンストラクタ

        public BEMcaBusinessAnalysisCalculationItem()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBusinessAnalysisItemEntry> BusinessAnalysisItemEntryList { get; set; } = new List<BEBusinessAnalysisItemEntry>();
        public string Code { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// コードが N で始まる（要素を持たず、集計期間から値を決める）計算項目かを返します。
        /// </summary>
        public bool CodeIsStartWithN()
        {
            // The ordinal comparison ignores culture, so only an uppercase N matches. A null code
            // returns false instead of throwing.
            return this.Code != null && this.Code.StartsWith("N", StringComparison.Ordinal);
        }

        /// <summary>
        /// 指定した種類（McaBusinessAnalysisCalculationItemType）の計算項目かを返します。N01 が月数、N02 が日数です。
        /// </summary>
        public bool IsTargetItem(object value)
        {
            // The argument is unboxed straight to the enum, so a value whose boxed type does not
            // match throws InvalidCastException. Any enum value without a case falls through to
            // false.
            switch ((McaBusinessAnalysisCalculationItemType)value)
            {
                case McaBusinessAnalysisCalculationItemType.MonthsCount:
                    // The comparison is exact string equality, so "n01" or "N01 " does not match.
                    return this.Code == "N01";
                case McaBusinessAnalysisCalculationItemType.DaysCount:
                    return this.Code == "N02";
                default:
                    return false;
            }
        }

        #endregion
    }
}
