using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>RefFavoriteProfile の補助機能です。</summary>
    public static class RefFavoriteProfile
    {
        #region プロパティ

        public static int AdjustedMasterTypeNameCollection { get; set; }
        public static int PriorityCollection { get; set; }

        #endregion

        #region メソッド

        public static string ConnectIdCollection(List<int> listint)
        {
            throw new NotImplementedException();
        }

        public static string CreateSectionKey(string value)
        {
            throw new NotImplementedException();
        }

        public static void SplitIdString(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
