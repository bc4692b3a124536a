using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MonthlyReportTool の補助機能です。</summary>
    public static class MonthlyReportTool
    {
        #region メソッド

        public static bool RequiresReplaceBeginningInventoryKmk(IEnumerable<BEKmk> iEnumerableBEKmk, BEKmk kmk)
        {
            throw new NotImplementedException();
        }

        public static bool RequiresReplaceEndInventoryKmk(IEnumerable<BEKmk> iEnumerableBEKmk, BEKmk kmk)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
