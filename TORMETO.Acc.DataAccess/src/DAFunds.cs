using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Funds のデータアクセスです。
    /// </summary>
    public class DAFunds : DAAccBase
    {
        /// <summary>SelectCashFlowMonthly</summary>
        public List<BEFundsCalcJournal> SelectCashFlowMonthly(BEAccCondition accCondition, IntDate startDate) => throw NotFilled(nameof(SelectCashFlowMonthly));

        /// <summary>SelectCashFlowStatement</summary>
        public List<BEFundsCalcJournal> SelectCashFlowStatement(BEAccCondition accCondition) => throw NotFilled(nameof(SelectCashFlowStatement));

        /// <summary>SelectFinancingMonthly</summary>
        public List<BEFundsCalcJournal> SelectFinancingMonthly(BEAccCondition accCondition, IntDate startDate) => throw NotFilled(nameof(SelectFinancingMonthly));
    }
}
