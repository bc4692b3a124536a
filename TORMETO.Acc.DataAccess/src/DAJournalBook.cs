/*
 * Builds the journal book from the journal tables in two stages. SelectIdList finds the vouchers
 * (JournalHeader rows) that pass the voucher and line filters. It returns every data row ID of
 * each such voucher, grouped per voucher in voucher order. GetDetailList turns those groups back
 * into one detail per line, pairing the debit row, the credit row and the remark, and attaches the
 * voucher header from GetHeaderList. HeaderWhere and DataWhere add filter fragments and pass a
 * shared values list to each Param call; that same list is later given to the query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalBook のデータアクセスです。
    /// </summary>
    public class DAJournalBook : DAAccBase
    {
        /// <summary>GetDetailList</summary>
        public List<BEJournalBookDetail> GetDetailList(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderTypeFlags, JournalNumberMode journalNumberMode, bool forUpdate)
        {
            // 対象の仕訳データを含む行ごとに、借方・貸方の仕訳データと摘要を 1 件の明細にまとめる（ヘッダーは伝票ごとに同じもの）
            List<int> idList = new List<int>();
            // The IDs of all vouchers are flattened into one array for the ANY(@p0) match. Which
            // voucher each ID came from is recovered from the rows themselves.
            journalBookIdList.ForEach(journalBookId => idList.AddRange(journalBookId.DrCrIdList));
            // Subquery x reduces the matched IDs to distinct (voucher, line) pairs, so a line
            // whose debit and credit IDs were both passed yields one row. Each side is joined back
            // by line and DrCrMode. Because these are LEFT JOINs, a line with only a debit row
            // comes back with null credit columns, and the same holds for the remark. Rows are
            // sorted the same way as in GetHeaderList, then by line.
            List<BEJournalBookData> dataList = this.Query<BEJournalBookData>("SELECT x.\"JournalHeaderId\", x.\"LineNumber\", r.\"Id\" AS \"RemId\", r.\"Summary\", r.\"Number1\", r.\"Number2\", r.\"LabelId\", "
                + "dr.\"Id\" AS \"DrId\", dr.\"KmkId\" AS \"DrKmkId\", dr.\"HojoId\" AS \"DrHojoId\", dr.\"BuId\" AS \"DrBuId\", dr.\"TaxClassId\" AS \"DrTaxClassId\", dr.\"TaxKmkId\" AS \"DrTaxKmkId\", dr.\"TaxCalcMode\" AS \"DrTaxCalcMode\", dr.\"Money\" AS \"DrMoney\", dr.\"TaxMoney\" AS \"DrTaxMoney\", "
                + "cr.\"Id\" AS \"CrId\", cr.\"KmkId\" AS \"CrKmkId\", cr.\"HojoId\" AS \"CrHojoId\", cr.\"BuId\" AS \"CrBuId\", cr.\"TaxClassId\" AS \"CrTaxClassId\", cr.\"TaxKmkId\" AS \"CrTaxKmkId\", cr.\"TaxCalcMode\" AS \"CrTaxCalcMode\", cr.\"Money\" AS \"CrMoney\", cr.\"TaxMoney\" AS \"CrTaxMoney\" "
                + "FROM (SELECT DISTINCT \"JournalHeaderId\", \"LineNumber\" FROM \"JournalData\" WHERE \"Id\" = ANY(@p0)) x JOIN \"JournalHeader\" h ON h.\"Id\" = x.\"JournalHeaderId\" "
                + "LEFT JOIN \"JournalData\" dr ON dr.\"JournalHeaderId\" = x.\"JournalHeaderId\" AND dr.\"LineNumber\" = x.\"LineNumber\" AND dr.\"DrCrMode\" = @p1 "
                + "LEFT JOIN \"JournalData\" cr ON cr.\"JournalHeaderId\" = x.\"JournalHeaderId\" AND cr.\"LineNumber\" = x.\"LineNumber\" AND cr.\"DrCrMode\" = @p2 "
                + "LEFT JOIN \"JournalRem\" r ON r.\"JournalHeaderId\" = x.\"JournalHeaderId\" AND r.\"LineNumber\" = x.\"LineNumber\" "
                + "ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", x.\"LineNumber\"", idList.ToArray(), DrCrMode.Dr, DrCrMode.Cr);
            Dictionary<int, BEJournalBookHeader> headers = new Dictionary<int, BEJournalBookHeader>();
            this.GetHeaderList(journalBookIdList, sortOrderTypeFlags, journalNumberMode).ForEach(header => headers[header.JournalHeaderId] = header);
            // Every row's JournalHeaderId must be among the JournalHeaderId values in
            // journalBookIdList, or the lookup throws KeyNotFoundException. Groups from
            // SelectIdList meet this, because each group carries the voucher its rows belong to.
            return dataList.ConvertAll(data => new BEJournalBookDetail { Data = data, Header = headers[data.JournalHeaderId] });
        }

        /// <summary>GetHeaderList</summary>
        public List<BEJournalBookHeader> GetHeaderList(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderTypeFlags, JournalNumberMode journalNumberMode)
        {
            // The voucher ID is repeated under JournalHeaderId, the key that GetDetailList uses
            // for its dictionary.
            return this.Query<BEJournalBookHeader>("SELECT h.*, h.\"Id\" AS \"JournalHeaderId\" FROM \"JournalHeader\" h WHERE h.\"Id\" = ANY(@p0) ORDER BY h.\"Date\", h.\"Number\", h.\"Id\"",
                journalBookIdList.ConvertAll(journalBookId => journalBookId.JournalHeaderId).ToArray());
        }

        /// <summary>SelectUsedKmkId</summary>
        public List<int> SelectUsedKmkId(BEJournalBookIdCondition journalBookIdCondition)
        {
            // One subject can appear with several tax classes, so duplicates are removed again
            // after keeping only KmkId.
            return this.SelectUsedKmkIdAndTaxClassId(journalBookIdCondition).ConvertAll(set => set.KmkId).Distinct().ToList();
        }

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BEJournalBookIdCondition journalBookIdCondition, JournalNumberMode journalNumberMode)
        {
            // 条件に合う行のある伝票ごとに、その伝票のすべての仕訳データ（借方・貸方）を返す
            List<object> values = new List<object>();
            List<BEJournalBookId> list = new List<BEJournalBookId>();
            BEJournalBookId current = null;
            // The EXISTS test filters vouchers, not rows: every JournalData row of a voucher with
            // at least one row passing DataWhere is returned, whatever its DrCrMode, and its ID
            // travels in DrId. DataWhere is evaluated before HeaderWhere here, so its values enter
            // the list first, in the same order as their fragments in the SQL.
            foreach (BEJournalBookData row in this.Query<BEJournalBookData>("SELECT a.\"JournalHeaderId\", a.\"Id\" AS \"DrId\" FROM \"JournalData\" a JOIN \"JournalHeader\" h ON h.\"Id\" = a.\"JournalHeaderId\" "
                + "WHERE EXISTS (SELECT 1 FROM \"JournalData\" d WHERE d.\"JournalHeaderId\" = h.\"Id\"" + DataWhere(journalBookIdCondition, values) + ")" + HeaderWhere(journalBookIdCondition, values)
                + " ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", a.\"LineNumber\", a.\"DrCrMode\"", values.ToArray()))
            {
                // The sort puts each voucher's rows in one run, so a new group starts whenever the
                // voucher ID changes. For example, rows (5, 11), (5, 12), (9, 30) give voucher 5
                // with 11 and 12, and voucher 9 with 30.
                if (current == null || current.JournalHeaderId != row.JournalHeaderId)
                {
                    current = new BEJournalBookId { JournalHeaderId = row.JournalHeaderId };
                    list.Add(current);
                }
                current.DrCrIdList.Add(row.DrId);
            }
            return list;
        }

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BEAccFindCondition accFindCondition, List<BEAccFindCondition> accFindConditionList, BuManageMode buManageMode, JournalNumberMode arg) => throw NotFilled(nameof(SelectIdList));

        /// <summary>SelectUsedKmkIdAndTaxClassId</summary>
        public List<TaxClassKmkSet> SelectUsedKmkIdAndTaxClassId(BEJournalBookIdCondition journalBookIdCondition)
        {
            List<object> values = new List<object>();
            // NULL tax classes are reported as 0, and DISTINCT leaves one row per subject and tax
            // class pair. WHERE TRUE lets every fragment begin with AND, even when no filter
            // applies.
            return this.Query<TaxClassKmkSet>("SELECT DISTINCT d.\"KmkId\", COALESCE(d.\"TaxClassId\", 0) AS \"TaxClassId\" FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE TRUE"
                + DataWhere(journalBookIdCondition, values) + HeaderWhere(journalBookIdCondition, values) + " ORDER BY 1, 2", values.ToArray());
        }

        #region private methods

        /// <summary>
        /// 伝票の条件（期間、入力日、伝票番号、入力者、仕訳区分、状態。状態の指定がなければ削除・取消された伝票を除く）
        /// </summary>
        private static string HeaderWhere(BEJournalBookIdCondition condition, List<object> values)
        {
            // The date range always applies. An empty JournalStateList excludes the Erase, Cancel
            // and Deleted states; otherwise only the listed states match.
            string where = " AND h.\"Date\" BETWEEN " + Param(values, condition.CalcDateFrom) + " AND " + Param(values, condition.CalcDateTo);
            where += condition.JournalStateList.Count > 0 ? " AND h.\"State\" = ANY(" + Param(values, condition.JournalStateList.ConvertAll(state => (int)state).ToArray()) + ")"
                : " AND NOT (h.\"State\" = ANY(" + Param(values, new[] { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted }) + "))";
            // Zero in both bounds skips this filter. A zero upper bound is open-ended: from 100 to
            // 0 gives BETWEEN 100 AND int.MaxValue.
            if (condition.JournalNumberFrom != 0 || condition.JournalNumberTo != 0)
            {
                where += " AND h.\"Number\" BETWEEN " + Param(values, condition.JournalNumberFrom) + " AND " + Param(values, condition.JournalNumberTo == 0 ? int.MaxValue : condition.JournalNumberTo);
            }
            // The input timestamp becomes a YYYYMMDD integer so it can be compared with IntDate
            // bounds. An empty upper bound becomes 99991231.
            if (condition.InputDateFrom != IntDate.Empty || condition.InputDateTo != IntDate.Empty)
            {
                where += " AND to_char(h.\"InputDateTime\", 'YYYYMMDD')::integer BETWEEN " + Param(values, condition.InputDateFrom) + " AND " + Param(values, condition.InputDateTo == IntDate.Empty ? new IntDate(99991231) : condition.InputDateTo);
            }
            if (condition.InputUser != 0)
            {
                where += " AND h.\"InputAreaUserId\" = " + Param(values, condition.InputUser);
            }
            return where;
        }

        /// <summary>
        /// 行の条件（科目、部門、消費税区分）
        /// </summary>
        private static string DataWhere(BEJournalBookIdCondition condition, List<object> values)
        {
            string where = string.Empty;
            // Each line filter is skipped when its value is zero or its list is empty. A row must
            // match every filter that is given.
            if (condition.KmkId != 0)
            {
                where += " AND d.\"KmkId\" = " + Param(values, condition.KmkId);
            }
            if (condition.BuIdList.Count > 0)
            {
                where += " AND d.\"BuId\" = ANY(" + Param(values, condition.BuIdList.ToArray()) + ")";
            }
            if (condition.TaxClassId != 0)
            {
                where += " AND d.\"TaxClassId\" = " + Param(values, condition.TaxClassId);
            }
            return where;
        }

        #endregion
    }
}
