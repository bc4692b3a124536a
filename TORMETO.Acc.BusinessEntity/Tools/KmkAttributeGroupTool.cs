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

        public static bool EqualsGroupType(int value, object value1, object value2)
        {
            throw new NotImplementedException();
        }

        public static KmkAttributeCalculateType GetCalculateType(int value, long value1)
        {
            throw new NotImplementedException();
        }

        public static KmkAttributeGroupType GetGroupType(int value, KmkAttributeGroupType kmkAttributeGroupType)
        {
            throw new NotImplementedException();
        }

        public static bool ValidGroupType(object value, object value1)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
