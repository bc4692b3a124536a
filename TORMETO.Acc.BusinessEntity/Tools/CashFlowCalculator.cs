using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CashFlowCalculator の補助機能です。</summary>
    public static class CashFlowCalculator
    {
        #region メソッド

        public static void ExecuteCfMonthly(BICashFlowMonthlyResult bICashFlowMonthlyResult, BECashFlowCalcCondition cashFlowCalcCondition)
        {
            throw new NotImplementedException();
        }

        public static void ExecuteCfPattern(BusinessEntityWithLockResult<BECashFlowPattern> businessEntityWithLockResultBECashFlowPattern, BECashFlowCalcCondition cashFlowCalcCondition)
        {
            throw new NotImplementedException();
        }

        public static void ExecuteCfStatement(BICashFlowStatementResult bICashFlowStatementResult, BECashFlowCalcCondition cashFlowCalcCondition)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
