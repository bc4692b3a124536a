using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeGroupTool の補助機能です。</summary>
    public static class KmkAttributeGroupTool
    {
        #region メソッド

        public static bool EqualsCalculateType(int value, object value1, object value2)
        {
            throw new NotImplementedException();
        }

        /// <summary>データパターンでの科目属性グループ種別が、指定の値と一致するかどうかを返します。</summary>
        public static bool EqualsGroupType(int dataPattern, KmkAttributeGroupType groupType, long value)
        {
            return (long)GetGroupType(dataPattern, groupType) == value;
        }

        public static KmkAttributeCalculateType GetCalculateType(int value, long value1)
        {
            throw new NotImplementedException();
        }

        /// <summary>データパターンでの科目属性グループ種別の値を返します。種別の値はどのデータパターンでも共通です。</summary>
        public static KmkAttributeGroupType GetGroupType(int dataPattern, KmkAttributeGroupType groupType)
        {
            return groupType;
        }

        /// <summary>データパターンに科目属性グループ種別があるかどうか（未設定でないか）を返します。</summary>
        public static bool ValidGroupType(int dataPattern, KmkAttributeGroupType groupType)
        {
            return (long)GetGroupType(dataPattern, groupType) != (long)KmkAttributeGroupType.No;
        }

        #endregion
    }
}
