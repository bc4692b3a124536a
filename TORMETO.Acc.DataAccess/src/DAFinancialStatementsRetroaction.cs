using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FinancialStatementsRetroaction のデータアクセスです。
    /// </summary>
    public class DAFinancialStatementsRetroaction : DAAccBase
    {
        /// <summary>BatchUpdate</summary>
        public List<BEFinancialStatementsRetroaction> BatchUpdate(List<BEFinancialStatementsRetroaction> financialStatementsRetroactionList) => throw NotFilled(nameof(BatchUpdate));

        /// <summary>Delete</summary>
        public void Delete(int kmkId) => throw NotFilled(nameof(Delete));

        /// <summary>Select</summary>
        public List<BEFinancialStatementsRetroaction> Select(BEFinancialStatementsRetroactionCondition financialStatementsRetroactionCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));
    }
}
