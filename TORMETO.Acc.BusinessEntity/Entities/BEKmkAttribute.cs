/*
 * Holds an account attribute: names, debit and credit tax class IDs, a pattern, a link number and
 * group type bits. Its IsGroupType accepts only an exact match, unlike BEKmk.IsGroupType, which
 * also accepts a bit subset. An attribute with GroupType 6 therefore does not match 2 here.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEKmkAttribute です。</summary>
    [Serializable]
    public class BEKmkAttribute : BusinessEntityBase
    {
        #region コンストラクタ

        public BEKmkAttribute()
        {
        }

        #endregion

        #region プロパティ

        public int CrTaxClassId { get; set; }
        public int DrTaxClassId { get; set; }
        public string FormalName { get; set; }
        public long GroupType { get; set; }
        public int Id { get; set; }
        public int LinkNumber { get; set; }
        public string Name { get; set; }
        public int Pattern { get; set; }

        #endregion

        #region メソッド

        /// <summary>科目属性が指定の科目属性グループに属するかどうかを返します。</summary>
        public bool IsGroupType(long groupType)
        {
            return GroupType == groupType;
        }

        #endregion
    }
}
