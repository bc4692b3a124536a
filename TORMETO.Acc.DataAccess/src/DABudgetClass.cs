using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BudgetClass のデータアクセスです。
    /// </summary>
    public class DABudgetClass : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID) => throw NotFilled(nameof(BatchClearHsID));

        /// <summary>Select</summary>
        public List<BEBudgetClass> Select(BEBudgetClassCondition budgetClassCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));

        /// <summary>Update</summary>
        public BEBudgetClass Update(BEBudgetClass budgetClass, ref int affectedCount) => throw NotFilled(nameof(Update));
    }
}
