using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FinancingCalculator の補助機能です。</summary>
    public static class FinancingCalculator
    {
        #region メソッド

        public static void ExecuteFnMonthly(BIFinancingMonthlyResult bIFinancingMonthlyResult, BEFinancingCalcCondition financingCalcCondition)
        {
            throw new NotImplementedException();
        }

        public static void ExecuteFnPattern(BusinessEntityWithLockResult<BEFinancingPattern> businessEntityWithLockResultBEFinancingPattern, BEFinancingCalcCondition financingCalcCondition)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
