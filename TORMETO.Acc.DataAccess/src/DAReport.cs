/*
 * Counts journal headers whose Date falls in the condition's calculation period and whose state is
 * not Erase, Cancel or Deleted. The count can be narrowed to journals that have a line for one
 * department. Both public methods go through CountJournals.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Report のデータアクセスです。
    /// </summary>
    public class DAReport : DAAccBase
    {
        /// <summary>GetJournalCount</summary>
        public int GetJournalCount(BEAccCondition accCondition, BEComp comp)
        {
            // Passing 0 means no department filter.
            return this.CountJournals(accCondition, 0);
        }

        /// <summary>GetJournalCountForTrialBalance</summary>
        public int GetJournalCountForTrialBalance(BEAccCondition accCondition, BEComp comp)
        {
            // With no BuCondition, the count covers every department.
            return this.CountJournals(accCondition, accCondition.BuCondition == null ? 0 : accCondition.BuCondition.BuId);
        }

        #region private methods

        /// <summary>
        /// 計算期間の、削除・取消されていない伝票の枚数を数える（部門を指定したときはその部門の行のある伝票）。
        /// </summary>
        private int CountJournals(BEAccCondition condition, int buId)
        {
            List<object> values = new List<object>();
            // BETWEEN includes both ends of the period.
            string sql = "SELECT count(*) FROM \"JournalHeader\" h WHERE h.\"Date\" BETWEEN " + Param(values, condition.CalcDateFrom) + " AND " + Param(values, condition.CalcDateTo)
                + " AND NOT (h.\"State\" = ANY(" + Param(values, new[] { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted }) + "))";
            if (buId != 0)
            {
                // EXISTS counts a journal once, however many of its lines carry this department.
                sql += " AND EXISTS (SELECT 1 FROM \"JournalData\" d WHERE d.\"JournalHeaderId\" = h.\"Id\" AND d.\"BuId\" = " + Param(values, buId) + ")";
            }
            return Convert.ToInt32(this.ExecuteScalar(sql, values.ToArray()));
        }

        #endregion
    }
}
