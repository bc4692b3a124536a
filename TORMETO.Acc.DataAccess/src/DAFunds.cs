/*
 * Reads, for a date range, the debit lines of registered journals together with their counterpart
 * account and sub-account, for the cash flow statement and for the monthly cash flow and financing
 * reports. The two monthly variants start from whichever is later, startDate or the condition's
 * CalcDateFrom. All three end at CalcDateTo.
 */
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
        public List<BEFundsCalcJournal> SelectCashFlowMonthly(BEAccCondition accCondition, IntDate startDate)
        {
            // The later start date wins, so a startDate before the calculation period never widens
            // the range.
            return this.SelectFundsJournal(startDate > accCondition.CalcDateFrom ? startDate : accCondition.CalcDateFrom, accCondition.CalcDateTo);
        }

        /// <summary>SelectCashFlowStatement</summary>
        public List<BEFundsCalcJournal> SelectCashFlowStatement(BEAccCondition accCondition)
        {
            // The statement always covers the whole calculation period of the condition.
            return this.SelectFundsJournal(accCondition.CalcDateFrom, accCondition.CalcDateTo);
        }

        /// <summary>SelectFinancingMonthly</summary>
        public List<BEFundsCalcJournal> SelectFinancingMonthly(BEAccCondition accCondition, IntDate startDate)
        {
            return this.SelectFundsJournal(startDate > accCondition.CalcDateFrom ? startDate : accCondition.CalcDateFrom, accCondition.CalcDateTo);
        }

        #region private methods

        /// <summary>
        /// 期間の登録済みの仕訳の借方・貸方の科目と補助の組（借方の行とその相手科目）を返す。
        /// </summary>
        private List<BEFundsCalcJournal> SelectFundsJournal(IntDate dateFrom, IntDate dateTo)
        {
            // Only debit lines are read, and the credit side comes from MatchKmkId and
            // MatchHojoId. A missing sub-account or counterpart is returned as 0 rather than NULL.
            // BETWEEN includes both end dates.
            return this.Query<BEFundsCalcJournal>(
                "SELECT d.\"KmkId\" AS \"DrKmkId\", COALESCE(d.\"HojoId\", 0) AS \"DrHojoId\", COALESCE(d.\"MatchKmkId\", 0) AS \"CrKmkId\", COALESCE(d.\"MatchHojoId\", 0) AS \"CrHojoId\" " +
                "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE h.\"State\" = @p0 AND h.\"Date\" BETWEEN @p1 AND @p2 AND d.\"DrCrMode\" = @p3 " +
                "ORDER BY h.\"Date\", h.\"Id\", d.\"LineNumber\"", JournalState.Rgt, dateFrom, dateTo, DrCrMode.Dr);
        }

        #endregion
    }
}
