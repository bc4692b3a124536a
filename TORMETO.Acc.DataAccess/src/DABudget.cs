using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Budget のデータアクセスです。
    /// </summary>
    public class DABudget : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID) => throw NotFilled(nameof(BatchClearHsID));

        /// <summary>BatchDeleteReflectingKmkBudget</summary>
        public void BatchDeleteReflectingKmkBudget(BudgetType budgetType, List<BEBudgetCore> budgetCoreList, BudgetManagement budgetManagement) => throw NotFilled(nameof(BatchDeleteReflectingKmkBudget));

        /// <summary>BatchDeleteRemItem</summary>
        public void BatchDeleteRemItem(List<BEBudgetRemItem> budgetRemItemList) => throw NotFilled(nameof(BatchDeleteRemItem));

        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEBudgetCore> budgetCoreList, out int affectedCount) => throw NotFilled(nameof(BatchInsert));

        /// <summary>BatchSelectCalculatedKmkBudget</summary>
        public List<BEBudgetCore> BatchSelectCalculatedKmkBudget(BudgetType budgetType, List<int> intList, BudgetManagement budgetManagement) => throw NotFilled(nameof(BatchSelectCalculatedKmkBudget));

        /// <summary>BatchUpdate</summary>
        public void BatchUpdate(List<BEBudgetCore> budgetCoreList, out int affectedCount) => throw NotFilled(nameof(BatchUpdate));

        /// <summary>BatchUpdateSummaryOrder</summary>
        public void BatchUpdateSummaryOrder(List<BEBudgetRemItem> budgetRemItemList, bool forUpdate, out int affectedCount) => throw NotFilled(nameof(BatchUpdateSummaryOrder));

        /// <summary>Delete</summary>
        public void Delete(int buId, int kmkId, int hojoId, string text, List<BudgetType> budgetTypeList, bool forUpdate, bool forUpdate2) => throw NotFilled(nameof(Delete));

        /// <summary>DeleteBuNullRem</summary>
        public void DeleteBuNullRem(int kmkId, int value2, string summary, List<BudgetType> budgetTypeList) => throw NotFilled(nameof(DeleteBuNullRem));

        /// <summary>DeleteReflectingKmkBudget</summary>
        public void DeleteReflectingKmkBudget(List<BEBudgetCore> budgetCoreList) => throw NotFilled(nameof(DeleteReflectingKmkBudget));

        /// <summary>ExistsCRKmkBudget</summary>
        public bool ExistsCRKmkBudget() => throw NotFilled(nameof(ExistsCRKmkBudget));

        /// <summary>InsertSelect</summary>
        public void InsertSelect(BudgetType budgetType, BudgetType budgetType2) => throw NotFilled(nameof(InsertSelect));

        /// <summary>ResetRemMoney</summary>
        public void ResetRemMoney(int buId, List<BudgetType> budgetTypeList) => throw NotFilled(nameof(ResetRemMoney));

        /// <summary>Select</summary>
        public List<BEBudgetCore> Select(BEBudgetCondition budgetCondition, bool forUpdate = false) => throw NotFilled(nameof(Select));

        /// <summary>SelectCalculatedKmkBudgetFromChildBudget</summary>
        public List<BEBudgetCore> SelectCalculatedKmkBudgetFromChildBudget(BudgetType budgetType, int buId, int kmkId, bool forUpdate) => throw NotFilled(nameof(SelectCalculatedKmkBudgetFromChildBudget));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEBudgetCondition budgetCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectDataCount</summary>
        public int SelectDataCount() => throw NotFilled(nameof(SelectDataCount));

        /// <summary>SelectInputBudgetMonth</summary>
        public List<IntDate> SelectInputBudgetMonth() => throw NotFilled(nameof(SelectInputBudgetMonth));

        /// <summary>SelectKmkTotal</summary>
        public Dictionary<int, decimal> SelectKmkTotal(BudgetType budgetType, IntDate startDate, IntDate endDate, BuCondition buCondition) => throw NotFilled(nameof(SelectKmkTotal));

        /// <summary>SelectNotExistSameSummaryRemItem</summary>
        public List<BEBudgetRemItem> SelectNotExistSameSummaryRemItem() => throw NotFilled(nameof(SelectNotExistSameSummaryRemItem));

        /// <summary>SelectOmitDuplicateData</summary>
        public List<BEBudgetCore> SelectOmitDuplicateData() => throw NotFilled(nameof(SelectOmitDuplicateData));

        /// <summary>SelectRemItem</summary>
        public List<BEBudgetRemItem> SelectRemItem(BudgetType? budgetType, int buId, int kmkId, int hojoId, string summary, int hsId, bool isAllBu, bool isAllHs) => throw NotFilled(nameof(SelectRemItem));

        /// <summary>UpdateRemOrderTwoSameTime</summary>
        public void UpdateRemOrderTwoSameTime(BEBudgetRemItem budgetRemItem, BEBudgetRemItem budgetRemItem2) => throw NotFilled(nameof(UpdateRemOrderTwoSameTime));

        /// <summary>UpdateSummary</summary>
        public BEBudgetRemItem UpdateSummary(BEBudgetRemItem budgetRemItem, out int affectedCount) => throw NotFilled(nameof(UpdateSummary));
    }
}
