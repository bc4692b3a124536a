/*
 * Finds which journal lines feed a cash flow or financing item and loads the journal book data for
 * them. SelectCashFlowRows and SelectFinancingRows map each line of the registered journals that
 * pass the shared FundsWhere filter to up to three item IDs. ItemIdList collects the distinct
 * items from those rows, and IdList keeps only the lines of one item. Those line IDs then feed
 * GetHeaderList for the slips and GetDetailList for the paired debit and credit data. The
 * ExistsJournal methods only report whether any filtered line uses the given accounts or
 * sub-accounts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FundsJournalBook のデータアクセスです。
    /// </summary>
    public class DAFundsJournalBook : DAAccBase
    {
        /// <summary>ExistsJournal_CashFlow</summary>
        public bool ExistsJournal_CashFlow(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition, List<int> intList, List<int> intList2)
        {
            // 条件の仕訳のうち、項目を設定した科目（科目優先）または補助の行があるか
            List<object> values = new List<object>();
            // intList holds account IDs and intList2 holds sub-account IDs. A line matches if
            // either its account or its sub-account is in its list. FundsWhere appends the same
            // state, period, class, number, input date and department filters that the row queries
            // use.
            string sql = "SELECT EXISTS (SELECT 1 FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE (d.\"KmkId\" = ANY(" + Param(values, intList.ToArray())
                + ") OR d.\"HojoId\" = ANY(" + Param(values, intList2.ToArray()) + "))" + FundsWhere(fundsJournalBookIdListCondition, values) + ")";
            // EXISTS yields one boolean, so the scalar converts directly.
            return Convert.ToBoolean(this.ExecuteScalar(sql, values.ToArray()));
        }

        /// <summary>ExistsJournal_Financing</summary>
        public bool ExistsJournal_Financing(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition, List<int> intList)
        {
            // 条件の仕訳のうち、資金繰計算項目を設定した科目の行があるか
            List<object> values = new List<object>();
            // Only the account is checked here, matching SelectFinancingRows, which takes
            // financing items from the account alone.
            string sql = "SELECT EXISTS (SELECT 1 FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE d.\"KmkId\" = ANY(" + Param(values, intList.ToArray()) + ")"
                + FundsWhere(fundsJournalBookIdListCondition, values) + ")";
            return Convert.ToBoolean(this.ExecuteScalar(sql, values.ToArray()));
        }

        /// <summary>GetDetailList_CashFlow</summary>
        public List<BEFundsJournalBookDetail> GetDetailList_CashFlow(List<BEFundsJournalDataId> fundsJournalDataIdList)
        {
            // The column name picks which per-line trade flag is read into FundTradeMode for the
            // details.
            return this.GetDetailList(fundsJournalDataIdList, "CfFundTradeMode");
        }

        /// <summary>GetDetailList_Financing</summary>
        public List<BEFundsJournalBookDetail> GetDetailList_Financing(List<BEFundsJournalDataId> fundsJournalDataIdList)
        {
            return this.GetDetailList(fundsJournalDataIdList, "FinancingTradeMode");
        }

        /// <summary>GetHeaderList</summary>
        public List<BEJournalBookHeader> GetHeaderList(List<BEFundsJournalDataId> fundsJournalDataIdList)
        {
            // Each header is read once, even when several of its lines are listed, because the
            // header IDs are made distinct. Headers come back ordered by date, number and Id.
            return this.Query<BEJournalBookHeader>("SELECT h.*, h.\"Id\" AS \"JournalHeaderId\" FROM \"JournalHeader\" h WHERE h.\"Id\" = ANY(@p0) ORDER BY h.\"Date\", h.\"Number\", h.\"Id\"",
                fundsJournalDataIdList.ConvertAll(id => id.JournalHeaderId).Distinct().ToArray());
        }

        /// <summary>SelectFundsItemIdList_CashFlow</summary>
        public List<int> SelectFundsItemIdList_CashFlow(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition)
        {
            // The result lists every item that at least one filtered line is counted under.
            return ItemIdList(this.SelectCashFlowRows(fundsJournalBookIdListCondition));
        }

        /// <summary>SelectFundsItemIdList_Financing</summary>
        public List<int> SelectFundsItemIdList_Financing(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition)
        {
            return ItemIdList(this.SelectFinancingRows(fundsJournalBookIdListCondition));
        }

        /// <summary>SelectIdList_CashFlow</summary>
        public List<BEFundsJournalDataId> SelectIdList_CashFlow(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition)
        {
            // Keeps the lines whose fund, profit and loss or tax item equals CashFlowItemId, in
            // the order of the row query.
            return IdList(this.SelectCashFlowRows(fundsJournalBookIdListCondition), fundsJournalBookIdListCondition.CashFlowItemId);
        }

        /// <summary>SelectIdList_Financing</summary>
        public List<BEFundsJournalDataId> SelectIdList_Financing(BEFundsJournalBookIdListCondition fundsJournalBookIdListCondition)
        {
            return IdList(this.SelectFinancingRows(fundsJournalBookIdListCondition), fundsJournalBookIdListCondition.FinancingItemId);
        }

        #region private methods

        /// <summary>
        /// 仕訳データ 1 行（借方または貸方）と、その行が集計される項目（科目・補助の項目、間接法の損益項目、外税なら税科目の項目）
        /// </summary>
        private class FundsRow
        {
            public int JournalHeaderId { get; set; }
            public int Id { get; set; }
            /// <summary>
            /// Item of the line's own debit or credit side, taken from the account or sub-account.
            /// </summary>
            public int FundItemId { get; set; }
            /// <summary>
            /// Filled only by the indirect cash flow query. The financing query does not select it.
            /// </summary>
            public int PLItemId { get; set; }
            /// <summary>
            /// Item of the line's tax account, read only when tax is kept separate (IsInTax is
            /// false).
            /// </summary>
            public int TaxItemId { get; set; }
            /// <summary>
            /// DrCrMode and the two trade flags are read only by GetDetailList.
            /// </summary>
            public DrCrMode DrCrMode { get; set; }
            public bool FundTradeMode { get; set; }
            public bool PLTradeMode { get; set; }
        }

        /// <summary>
        /// 条件の仕訳データの行ごとにキャッシュ・フロー項目を返す（科目優先なら科目、補助優先なら補助の、行の貸借の直接法・間接法の項目）
        /// </summary>
        private List<FundsRow> SelectCashFlowRows(BEFundsJournalBookIdListCondition condition)
        {
            List<object> values = new List<object>();
            // The method name is spliced into column names. Direct gives DrCfDirectId and
            // CrCfDirectId, and Indirect gives DrCfIndirectId and CrCfIndirectId.
            string method = condition.CalcType == CFCalcType.DirectMethod ? "Direct" : "Indirect";
            string dr = Param(values, DrCrMode.Dr);
            string kmkMode = Param(values, CfPriorityMode.Kmk);
            // When the account's CfPriorityMode is Kmk, the account's columns are used, otherwise
            // the sub-account's. A NULL mode counts as 0, and a line without a sub-account reads
            // NULL through the left join. Debit lines take the Dr column and credit lines the Cr
            // column.
            string fund = "CASE WHEN COALESCE(k.\"CfPriorityMode\", 0) = " + kmkMode + " THEN (CASE WHEN d.\"DrCrMode\" = " + dr + " THEN k.\"DrCf" + method + "Id\" ELSE k.\"CrCf" + method + "Id\" END) "
                + "ELSE (CASE WHEN d.\"DrCrMode\" = " + dr + " THEN o.\"DrCf" + method + "Id\" ELSE o.\"CrCf" + method + "Id\" END) END";
            // Only the indirect method has a profit and loss item. The direct method selects NULL.
            string pl = condition.CalcType == CFCalcType.IndirectMethod ? "CASE WHEN COALESCE(k.\"CfPriorityMode\", 0) = " + kmkMode + " THEN k.\"PlCfIndirectId\" ELSE o.\"PlCfIndirectId\" END" : "NULL";
            // With tax included (IsInTax) no separate tax item is read. Otherwise the item comes
            // from the line's tax account on the same side as the line.
            string tax = condition.IsInTax ? "NULL" : "CASE WHEN d.\"DrCrMode\" = " + dr + " THEN t.\"DrCf" + method + "Id\" ELSE t.\"CrCf" + method + "Id\" END";
            // WHERE TRUE lets FundsWhere append conditions that each begin with AND.
            return this.Query<FundsRow>("SELECT d.\"JournalHeaderId\", d.\"Id\", " + fund + " AS \"FundItemId\", " + pl + " AS \"PLItemId\", " + tax + " AS \"TaxItemId\" "
                + "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" JOIN \"Kmk\" k ON k.\"Id\" = d.\"KmkId\" "
                + "LEFT JOIN \"Hojo\" o ON o.\"Id\" = d.\"HojoId\" LEFT JOIN \"Kmk\" t ON t.\"Id\" = d.\"TaxKmkId\" WHERE TRUE" + FundsWhere(condition, values)
                + " ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", d.\"LineNumber\", d.\"DrCrMode\"", values.ToArray());
        }

        /// <summary>
        /// 条件の仕訳データの行ごとに資金繰計算項目を返す（行の貸借の科目の項目、外税なら税科目の項目）
        /// </summary>
        private List<FundsRow> SelectFinancingRows(BEFundsJournalBookIdListCondition condition)
        {
            List<object> values = new List<object>();
            string dr = Param(values, DrCrMode.Dr);
            // Same tax rule as the cash flow query, using the tax account's financing columns.
            string tax = condition.IsInTax ? "NULL" : "CASE WHEN d.\"DrCrMode\" = " + dr + " THEN t.\"DrFinancingId\" ELSE t.\"CrFinancingId\" END";
            // Financing items come from the account alone, chosen by the line's side, and no
            // PLItemId column is selected.
            return this.Query<FundsRow>("SELECT d.\"JournalHeaderId\", d.\"Id\", CASE WHEN d.\"DrCrMode\" = " + dr + " THEN k.\"DrFinancingId\" ELSE k.\"CrFinancingId\" END AS \"FundItemId\", "
                + tax + " AS \"TaxItemId\" FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" JOIN \"Kmk\" k ON k.\"Id\" = d.\"KmkId\" "
                + "LEFT JOIN \"Kmk\" t ON t.\"Id\" = d.\"TaxKmkId\" WHERE TRUE" + FundsWhere(condition, values)
                + " ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", d.\"LineNumber\", d.\"DrCrMode\"", values.ToArray());
        }

        /// <summary>
        /// 項目に集計される行の ID
        /// </summary>
        private static List<BEFundsJournalDataId> IdList(List<FundsRow> rows, int itemId)
        {
            // A line counts for the item if any of its three IDs matches, so one line can appear
            // under several items.
            return rows.Where(row => row.FundItemId == itemId || row.PLItemId == itemId || row.TaxItemId == itemId)
                .Select(row => new BEFundsJournalDataId { JournalHeaderId = row.JournalHeaderId, JournalDataId = row.Id }).ToList();
        }

        /// <summary>
        /// 行が集計される項目の ID（重複なし）
        /// </summary>
        private static List<int> ItemIdList(List<FundsRow> rows)
        {
            // Zero is dropped as "no item", and Distinct keeps the first-seen order. For example,
            // rows with items (3, 0, 0) and (3, 5, 0) give [3, 5].
            return rows.SelectMany(row => new[] { row.FundItemId, row.PLItemId, row.TaxItemId }).Where(id => id != 0).Distinct().ToList();
        }

        /// <summary>
        /// 対象の行（借方なら LendingTransaction、貸方なら BorrowingTransaction）ごとに、同じ伝票・行の借方・貸方を 1 件の明細にする
        /// </summary>
        private List<BEFundsJournalBookDetail> GetDetailList(List<BEFundsJournalDataId> idList, string tradeModeColumn)
        {
            // Both queries below share this FROM, WHERE and ORDER BY, so they return the same rows
            // in the same order. dr and cr join the debit and credit halves at the same line
            // number of the slip, so each listed line carries both sides. A missing side gives
            // NULLs.
            string sql = " FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" "
                + "LEFT JOIN \"JournalData\" dr ON dr.\"JournalHeaderId\" = d.\"JournalHeaderId\" AND dr.\"LineNumber\" = d.\"LineNumber\" AND dr.\"DrCrMode\" = @p1 "
                + "LEFT JOIN \"JournalData\" cr ON cr.\"JournalHeaderId\" = d.\"JournalHeaderId\" AND cr.\"LineNumber\" = d.\"LineNumber\" AND cr.\"DrCrMode\" = @p2 "
                + "WHERE d.\"Id\" = ANY(@p0) ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", d.\"LineNumber\", d.\"DrCrMode\"";
            // @p0 is the array of line IDs, and @p1 and @p2 are the debit and credit modes used by
            // the joins.
            object[] values = { idList.ConvertAll(id => id.JournalDataId).ToArray(), DrCrMode.Dr, DrCrMode.Cr };
            // A NULL trade flag becomes false.
            List<FundsRow> rows = this.Query<FundsRow>("SELECT d.\"DrCrMode\", COALESCE(d.\"" + tradeModeColumn + "\", false) AS \"FundTradeMode\", COALESCE(d.\"CfPLTradeMode\", false) AS \"PLTradeMode\"" + sql, values);
            List<BEFundsJournalBookData> dataList = this.Query<BEFundsJournalBookData>("SELECT "
                + "dr.\"KmkId\" AS \"DrKmkId\", dr.\"HojoId\" AS \"DrHojoId\", dr.\"BuId\" AS \"DrBuId\", dr.\"TaxKmkId\" AS \"DrTaxKmkId\", dr.\"Money\" AS \"DrMoney\", dr.\"TaxMoney\" AS \"DrTaxMoney\", "
                + "cr.\"KmkId\" AS \"CrKmkId\", cr.\"HojoId\" AS \"CrHojoId\", cr.\"BuId\" AS \"CrBuId\", cr.\"TaxKmkId\" AS \"CrTaxKmkId\", cr.\"Money\" AS \"CrMoney\", cr.\"TaxMoney\" AS \"CrTaxMoney\"" + sql, values);
            // rows and dataList are paired by position i, which rests on the two queries sharing
            // the same sql and values. Debit lines become LendingTransaction and credit lines
            // BorrowingTransaction.
            return rows.Select((row, i) => new BEFundsJournalBookDetail
            {
                DrCrMode = row.DrCrMode == DrCrMode.Dr ? DrCrMode.LendingTransaction : DrCrMode.BorrowingTransaction,
                FundTradeMode = row.FundTradeMode,
                PLTradeMode = row.PLTradeMode,
                SlipData = dataList[i],
            }).ToList();
        }

        /// <summary>
        /// 登録済みの伝票の条件（期間、仕訳区分、伝票番号、入力日）と行の部門
        /// </summary>
        private static string FundsWhere(BEFundsJournalBookIdListCondition condition, List<object> values)
        {
            // Only registered journals whose date lies within the period, both ends included, are
            // counted.
            string where = " AND h.\"State\" = " + Param(values, JournalState.Rgt) + " AND h.\"Date\" BETWEEN " + Param(values, condition.CalcDateFrom) + " AND " + Param(values, condition.CalcDateTo);
            // A default JournalClassTo turns the class filter off.
            if (condition.JournalClassTo != default(JournalClass))
            {
                where += " AND h.\"JournalClass\" BETWEEN " + Param(values, condition.JournalClassFrom) + " AND " + Param(values, condition.JournalClassTo);
            }
            // An upper number of 0 means no upper limit. For example, from 100 and to 0 gives 100
            // up to int.MaxValue, and both 0 adds no filter.
            if (condition.JournalNumberFrom != 0 || condition.JournalNumberTo != 0)
            {
                where += " AND h.\"Number\" BETWEEN " + Param(values, condition.JournalNumberFrom) + " AND " + Param(values, condition.JournalNumberTo == 0 ? int.MaxValue : condition.JournalNumberTo);
            }
            // The input timestamp is turned into an eight-digit YYYYMMDD integer so it compares
            // with the IntDate values. An empty upper bound is replaced by the fixed high IntDate,
            // so only the lower bound limits.
            if (condition.InputDateFrom != IntDate.Empty || condition.InputDateTo != IntDate.Empty)
            {
                where += " AND to_char(h.\"InputDateTime\", 'YYYYMMDD')::integer BETWEEN " + Param(values, condition.InputDateFrom) + " AND " + Param(values, condition.InputDateTo == IntDate.Empty ? new IntDate(99991231) : condition.InputDateTo);
            }
            // An empty department list means all departments.
            if (condition.BuIdList.Count > 0)
            {
                where += " AND d.\"BuId\" = ANY(" + Param(values, condition.BuIdList.ToArray()) + ")";
            }
            return where;
        }

        #endregion
    }
}
