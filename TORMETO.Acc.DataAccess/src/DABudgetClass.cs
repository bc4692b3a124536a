/*
 * Reads and updates budget classes in the BudgetClass table through the SQL helpers of DAAccBase.
 * Select builds its WHERE from an optional condition object, Update writes four columns of an
 * entity back, and BatchClearHsID detaches budget classes from one HsId.
 */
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
        /// <summary>本社支社 ID を持つ予算区分の本社支社 ID を消します。</summary>
        public void BatchClearHsID(int hsID)
        {
            // Every row holding hsID is cleared in one statement, so no budget class refers to it
            // afterwards.
            this.ExecuteNonQuery("UPDATE \"BudgetClass\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>
        /// 予算区分を予算区分の順に取得します。ID の指定があれば ID で、演算子か予算区分の指定があれば予算区分で絞ります
        /// （ID だけの条件では予算区分の既定値 0 で絞らない）。
        /// </summary>
        public List<BEBudgetClass> Select(BEBudgetClassCondition budgetClassCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (budgetClassCondition != null)
            {
                if (budgetClassCondition.Id != 0)
                {
                    where.Add(Compare("Id", WhereQueryOperator.Equal, values, budgetClassCondition.Id));
                }
                // An Id of 0 means no Id filter, so BudgetType is then applied even when its
                // operator is None; e.g. Id 0 with BudgetType 0 keeps BudgetType 0 rows, while Id
                // 5 with operator None filters by Id alone.
                if (budgetClassCondition.BudgetTypeOperator != WhereQueryOperator.None || budgetClassCondition.Id == 0)
                {
                    where.Add(Compare("BudgetType", WhereQueryOperator.Equal, values, budgetClassCondition.BudgetType));
                }
            }
            // A null condition adds no filter; rows come back ordered by BudgetType, and with
            // forUpdate they are also locked for the transaction.
            return this.Query<BEBudgetClass>("SELECT * FROM \"BudgetClass\"" + Where(where) + " ORDER BY \"BudgetType\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>予算区分の名称・予算管理方法・予算経理方法・本社支社 ID を更新します。</summary>
        public BEBudgetClass Update(BEBudgetClass budgetClass, ref int affectedCount)
        {
            // affectedCount carries the row count from UpdateEntity; the entity itself is returned
            // as passed.
            affectedCount = this.UpdateEntity("BudgetClass", budgetClass, "Name", "BudgetManagement", "BudgetTaxAccountMode", "?HsId");
            return budgetClass;
        }
    }
}
