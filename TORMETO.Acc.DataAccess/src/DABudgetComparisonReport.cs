using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BudgetComparisonReport のデータアクセスです。
    /// </summary>
    public class DABudgetComparisonReport : DAAccBase
    {
        /// <summary>GetBudgetList</summary>
        public List<BEBudgetReport> GetBudgetList(BEBudgetReportCondition budgetReportCondition, BEXComp xComp, int notManageBuId, bool forUpdate) => throw NotFilled(nameof(GetBudgetList));

        /// <summary>GetBudgetListBu</summary>
        public List<BEBudgetReport> GetBudgetListBu(BEBudgetReportCondition budgetReportCondition, BEXComp xComp) => throw NotFilled(nameof(GetBudgetListBu));

        /// <summary>GetRemTotalZanItemList</summary>
        public List<BESummaryTotalResultItem> GetRemTotalZanItemList(BEBudgetReportCondition budgetReportCondition, BEComp comp, int notManageBuId, bool forUpdate) => throw NotFilled(nameof(GetRemTotalZanItemList));
    }
}
