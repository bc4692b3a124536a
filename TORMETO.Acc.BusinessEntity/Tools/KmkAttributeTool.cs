using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeTool の補助機能です。</summary>
    public static class KmkAttributeTool
    {
        #region メソッド

        public static bool CanChangeDrCrMode(object value)
        {
            throw new NotImplementedException();
        }

        public static bool CanDelete(int value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
