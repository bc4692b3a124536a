using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FundsZanCalcConditionFactory の補助機能です。</summary>
    public static class FundsZanCalcConditionFactory
    {
        #region メソッド

        public static BEZanCalcCondition CashFlowMonthly(BEAccCondition accCondition, BEComp comp)
        {
            throw new NotImplementedException();
        }

        public static BEZanCalcCondition CashFlowStatement(BEAccCondition accCondition)
        {
            throw new NotImplementedException();
        }

        public static BEZanCalcCondition FinancingMonthly(BEAccCondition accCondition, BEComp comp)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
