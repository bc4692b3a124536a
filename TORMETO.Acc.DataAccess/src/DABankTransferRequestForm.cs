/*
 * Reads the journal data behind bank transfer request forms. SelectIdList finds the ids of every
 * debit and credit row on lines that use an eligible sub-account, grouped per journal header, and
 * the two SelectJournalBookIdList methods pass its result on unchanged. GetDetailList turns those
 * id groups back into one slip row per line, and GetHeaderList gives one empty header per group.
 * SelectBankTransferIdList picks transfer destinations whose sub-account union has matching
 * journal rows. Both selection queries share the posted-state, period and transfer-state filters
 * built by JournalWhere, which adds its values to the same parameter list as the caller.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BankTransferRequestForm のデータアクセスです。
    /// </summary>
    public class DABankTransferRequestForm : DAAccBase
    {
        /// <summary>GetDetailList</summary>
        public List<BEBankTransferRequestFormDetail> GetDetailList(List<BEJournalBookId> journalBookIdList)
        {
            // 対象の仕訳データを含む行ごとに、借方・貸方の仕訳データを 1 件の伝票明細にまとめる
            List<int> idList = new List<int>();
            // Only the flattened ids are used and the grouping by journal is dropped, so lines
            // reached twice collapse in the DISTINCT subquery below.
            journalBookIdList.ForEach(journalBookId => idList.AddRange(journalBookId.DrCrIdList));
            // The subquery reduces the ids to distinct header and line pairs, and the two LEFT
            // JOINs fetch the debit and the credit row of each pair. A line with only one side
            // still gives a row, with the other side's columns empty. Rows come in header date,
            // number, id and line order.
            List<BEInputSlipData> slipDataList = this.Query<BEInputSlipData>("SELECT x.\"JournalHeaderId\", x.\"LineNumber\", "
                + "dr.\"Id\" AS \"DrId\", dr.\"KmkId\" AS \"DrKmkId\", dr.\"HojoId\" AS \"DrHojoId\", dr.\"BuId\" AS \"DrBuId\", dr.\"Money\" AS \"DrMoney\", dr.\"TaxMoney\" AS \"DrTaxMoney\", dr.\"BankTransferState\" AS \"DrBankTransferState\", "
                + "cr.\"Id\" AS \"CrId\", cr.\"KmkId\" AS \"CrKmkId\", cr.\"HojoId\" AS \"CrHojoId\", cr.\"BuId\" AS \"CrBuId\", cr.\"Money\" AS \"CrMoney\", cr.\"TaxMoney\" AS \"CrTaxMoney\", cr.\"BankTransferState\" AS \"CrBankTransferState\" "
                + "FROM (SELECT DISTINCT \"JournalHeaderId\", \"LineNumber\" FROM \"JournalData\" WHERE \"Id\" = ANY(@p0)) x JOIN \"JournalHeader\" h ON h.\"Id\" = x.\"JournalHeaderId\" "
                + "LEFT JOIN \"JournalData\" dr ON dr.\"JournalHeaderId\" = x.\"JournalHeaderId\" AND dr.\"LineNumber\" = x.\"LineNumber\" AND dr.\"DrCrMode\" = @p1 "
                + "LEFT JOIN \"JournalData\" cr ON cr.\"JournalHeaderId\" = x.\"JournalHeaderId\" AND cr.\"LineNumber\" = x.\"LineNumber\" AND cr.\"DrCrMode\" = @p2 "
                + "ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", x.\"LineNumber\"", idList.ToArray(), DrCrMode.Dr, DrCrMode.Cr);
            // Each slip row is wrapped in its own detail, so detail order follows the query order,
            // not the input order.
            return slipDataList.ConvertAll(slipData => new BEBankTransferRequestFormDetail { SlipData = slipData });
        }

        /// <summary>GetHeaderList</summary>
        public List<BEBankTransferRequestFormHeader> GetHeaderList(List<BEJournalBookId> journalBookIdList)
        {
            // 依頼書のヘッダーは仕訳ごとに 1 件（明細に結び付ける項目は持たない）
            return journalBookIdList.ConvertAll(journalBookId => new BEBankTransferRequestFormHeader());
        }

        /// <summary>SelectBankTransferIdList</summary>
        public List<int> SelectBankTransferIdList(BEBankTransferRequestFormCondition bankTransferRequestFormCondition)
        {
            // 期間に振込先の補助科目の仕訳がある振込先（口座・振込先の指定があればその中から）
            List<object> values = new List<object>();
            string where = string.Empty;
            // A BankAccount of 0 means no account filter.
            if (bankTransferRequestFormCondition.BankAccount != 0)
            {
                where += " AND t.\"BankAccountId\" = " + Param(values, bankTransferRequestFormCondition.BankAccount);
            }
            // With no output condition, or an empty id list, destinations are not narrowed by id.
            List<int> transferIdList = bankTransferRequestFormCondition.TransferOutputCondition == null ? null : bankTransferRequestFormCondition.TransferOutputCondition.TransferIdList;
            if (transferIdList != null && transferIdList.Count > 0)
            {
                where += " AND t.\"Id\" = ANY(" + Param(values, transferIdList.ToArray()) + ")";
            }
            // A destination qualifies when at least one journal row passes JournalWhere and uses a
            // sub-account whose HojoUnionId equals the destination's. Results are ordered by
            // HojoCode then Id, and only the ids are returned.
            return this.Query<BEBankTransfer>("SELECT t.\"Id\" FROM \"BankTransfer\" t WHERE EXISTS (SELECT 1 FROM \"JournalData\" l "
                + "JOIN \"JournalHeader\" h ON h.\"Id\" = l.\"JournalHeaderId\" JOIN \"Hojo\" o ON o.\"Id\" = l.\"HojoId\" WHERE o.\"HojoUnionId\" = t.\"HojoUnionId\""
                + JournalWhere(bankTransferRequestFormCondition, values) + ")" + where + " ORDER BY t.\"HojoCode\", t.\"Id\"", values.ToArray())
                .ConvertAll(bankTransfer => bankTransfer.Id);
        }

        /// <summary>SelectIdList</summary>
        public List<BEJournalBookId> SelectIdList(BEBankTransferRequestFormCondition bankTransferRequestFormCondition)
        {
            // 期間の仕訳のうち振込先の補助科目を使う行（借方・貸方の両方の仕訳データ）を仕訳ごとに返す
            List<object> values = new List<object>();
            string hojo = string.Empty;
            // In the previous-year area sub-accounts are matched by Code, otherwise by
            // HojoUnionId. An empty list in the chosen branch adds no sub-account filter at all.
            if (bankTransferRequestFormCondition.PreviousArea)
            {
                // 前年度の領域では補助科目をコードで指定する
                if (bankTransferRequestFormCondition.HojoCodeList.Count > 0)
                {
                    hojo = " AND o.\"Code\" = ANY(" + Param(values, bankTransferRequestFormCondition.HojoCodeList.ToArray()) + ")";
                }
            }
            else if (bankTransferRequestFormCondition.HojoUnionIdList.Count > 0)
            {
                hojo = " AND o.\"HojoUnionId\" = ANY(" + Param(values, bankTransferRequestFormCondition.HojoUnionIdList.ToArray()) + ")";
            }
            List<BEJournalBookId> list = new List<BEJournalBookId>();
            BEJournalBookId current = null;
            // l is the matching row and a is every row on the same header and line, so both sides
            // of a matching line are returned. The DrId alias carries the id of either side.
            foreach (BEInputSlipData row in this.Query<BEInputSlipData>("SELECT DISTINCT a.\"JournalHeaderId\", a.\"Id\" AS \"DrId\" FROM \"JournalData\" l "
                + "JOIN \"JournalHeader\" h ON h.\"Id\" = l.\"JournalHeaderId\" JOIN \"Hojo\" o ON o.\"Id\" = l.\"HojoId\" "
                + "JOIN \"JournalData\" a ON a.\"JournalHeaderId\" = l.\"JournalHeaderId\" AND a.\"LineNumber\" = l.\"LineNumber\" WHERE TRUE"
                + hojo + JournalWhere(bankTransferRequestFormCondition, values) + " ORDER BY a.\"JournalHeaderId\", a.\"Id\"", values.ToArray()))
            {
                // Rows are sorted by JournalHeaderId, so a change of header starts a new group.
                // Example: rows (5,11), (5,12), (7,20) give two groups, 5 with [11, 12] and 7 with
                // [20].
                if (current == null || current.JournalHeaderId != row.JournalHeaderId)
                {
                    current = new BEJournalBookId { JournalHeaderId = row.JournalHeaderId };
                    list.Add(current);
                }
                current.DrCrIdList.Add(row.DrId);
            }
            // Headers with no matching line are absent, and no match at all gives an empty list.
            return list;
        }

        /// <summary>SelectJournalBookIdListForPreviousArea</summary>
        public List<BEJournalBookId> SelectJournalBookIdListForPreviousArea(BEBankTransferRequestFormCondition bankTransferRequestFormCondition)
        {
            // Both areas run the same query; which sub-account filter applies is decided by
            // PreviousArea in the condition.
            return this.SelectIdList(bankTransferRequestFormCondition);
        }

        /// <summary>SelectJournalBookIdListForThisArea</summary>
        public List<BEJournalBookId> SelectJournalBookIdListForThisArea(BEBankTransferRequestFormCondition bankTransferRequestFormCondition)
        {
            return this.SelectIdList(bankTransferRequestFormCondition);
        }

        #region private methods

        /// <summary>
        /// 仕訳の行（l）・ヘッダー（h）・補助科目（o）の条件：計上済みの仕訳、集計期間、振込先にする補助科目、指定があれば振込の状態。
        /// </summary>
        private static string JournalWhere(BEBankTransferRequestFormCondition condition, List<object> values)
        {
            // Only posted journals (JournalState.Rgt) count. A sub-account whose BankTransferMode
            // is NULL is compared as 0 against NotCreate.
            string where = " AND h.\"State\" = " + Param(values, JournalState.Rgt) + " AND COALESCE(o.\"BankTransferMode\", 0) <> " + Param(values, BankTransferMode.NotCreate);
            // A date of 0 leaves that end of the period open.
            if (condition.CalcDateFrom != 0)
            {
                where += " AND h.\"Date\" >= " + Param(values, condition.CalcDateFrom);
            }
            if (condition.CalcDateTo != 0)
            {
                where += " AND h.\"Date\" <= " + Param(values, condition.CalcDateTo);
            }
            // The transfer-state filter applies only when UseBankTransferState is set, and a NULL
            // state is compared as 0.
            if (condition.UseBankTransferState)
            {
                where += " AND COALESCE(l.\"BankTransferState\", 0) = " + Param(values, condition.BankTransferState);
            }
            return where;
        }

        #endregion
    }
}
