using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>AllocationPatternTool の補助機能です。</summary>
    public static class AllocationPatternTool
    {
        #region メソッド

        public static bool IsAllocationBasisCalculatedItem(object value)
        {
            throw new NotImplementedException();
        }

        public static bool IsAllocationBasisCalculation(object value)
        {
            throw new NotImplementedException();
        }

        public static bool IsAllocationBasisKmk(object value)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
