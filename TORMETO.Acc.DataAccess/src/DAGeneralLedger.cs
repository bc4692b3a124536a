/*
 * Reads general ledger lines, each being one side of a journal line with the remark and label of
 * the same line number. DataWhere builds the shared filter used by the ID, account, sub-account
 * and output candidate queries. SelectData and SelectBreakdownOfSundry load full lines and pass
 * them to SetHeaders, which attaches each line's journal header with one extra query. The account
 * and sub-account list queries return only IDs ordered by code.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// GeneralLedger のデータアクセスです。
    /// </summary>
    public class DAGeneralLedger : DAAccBase
    {
        #region 定数

        /// <summary>元帳の行（仕訳明細の片側）の列。摘要は同じ行番号の摘要から読む。</summary>
        private const string DataSelect = "SELECT d.\"Id\" AS \"JournalDataId\", d.\"JournalHeaderId\", d.\"DrCrMode\", d.\"KmkId\", d.\"HojoId\", d.\"BuId\", d.\"MatchKmkId\", d.\"MatchHojoId\", d.\"MatchBuId\", "
            + "d.\"MatchTaxClassId\", d.\"TaxClassId\", d.\"TaxKmkId\", d.\"TaxCalcMode\", d.\"Money\", d.\"TaxMoney\", r.\"Summary\", r.\"LabelId\"";

        /// <summary>元帳の行の表（削除・取消された伝票を除く）</summary>
        private const string DataFrom = "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" "
            + "LEFT JOIN \"JournalRem\" r ON r.\"JournalHeaderId\" = d.\"JournalHeaderId\" AND r.\"LineNumber\" = d.\"LineNumber\"";

        /// <summary>元帳の行の順（日付、伝票番号、行番号、借方・貸方）</summary>
        private const string DataOrder = " ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", d.\"LineNumber\", d.\"DrCrMode\"";

        #endregion

        /// <summary>SelectBreakdownOfSundry</summary>
        public List<BEGeneralLedgerData> SelectBreakdownOfSundry(List<BEGeneralLedgerData> generalLedgerDataList, int sundryKmkId, bool isFDReg)
        {
            // 諸口と対になった行の伝票で、諸口を相手にした反対側の行が内訳になる
            List<BEGeneralLedgerData> list = this.Query<BEGeneralLedgerData>(DataSelect + ", p.\"Id\" AS \"ParentSundryJounalId\", true AS \"IsBreakdownSundry\" " + DataFrom
                + " JOIN \"JournalData\" p ON p.\"JournalHeaderId\" = d.\"JournalHeaderId\" AND p.\"DrCrMode\" <> d.\"DrCrMode\" AND p.\"MatchKmkId\" = @p0"
                + " WHERE p.\"Id\" = ANY(@p1) AND d.\"MatchKmkId\" = @p0 ORDER BY p.\"Id\", d.\"LineNumber\"", sundryKmkId, generalLedgerDataList.ConvertAll(data => data.JournalDataId).ToArray());
            // p is each given line whose counterpart is the sundry account. The returned lines d
            // are those of the same slip on the other side whose counterpart is also the sundry
            // account. Each is tagged with p's Id as ParentSundryJounalId and ordered by parent
            // and then line number, before headers are attached.
            this.SetHeaders(list);
            return list;
        }

        /// <summary>SelectData</summary>
        public List<BEGeneralLedgerData> SelectData(List<BEGeneralLedgerId> generalLedgerIdList, bool forUpdate)
        {
            // Lines come back in ledger order (date, number, line, side), not in the order of the
            // given IDs.
            List<BEGeneralLedgerData> list = this.Query<BEGeneralLedgerData>(DataSelect + " " + DataFrom + " WHERE d.\"Id\" = ANY(@p0)" + DataOrder,
                generalLedgerIdList.ConvertAll(id => id.JournalDataId).ToArray());
            // Headers are attached after the query because DataSelect carries only the header ID.
            this.SetHeaders(list);
            return list;
        }

        /// <summary>SelectHojoIdList</summary>
        public List<int> SelectHojoIdList(BEGeneralLedgerIdListCondition generalLedgerIdListCondition)
        {
            List<object> values = new List<object>();
            string where = DataWhere(generalLedgerIdListCondition, values);
            // The sub-account ID travels through the JournalDataId column of BEGeneralLedgerId.
            // DISTINCT over ID and Code gives one entry per sub-account, ordered by code. Lines
            // without a sub-account drop out of the inner join.
            return this.Query<BEGeneralLedgerId>("SELECT DISTINCT d.\"HojoId\" AS \"JournalDataId\", o.\"Code\" " + DataFrom + " JOIN \"Hojo\" o ON o.\"Id\" = d.\"HojoId\"" + where + " ORDER BY o.\"Code\"", values.ToArray())
                .ConvertAll(id => id.JournalDataId);
        }

        /// <summary>SelectIdList</summary>
        public List<BEGeneralLedgerId> SelectIdList(BEGeneralLedgerIdListCondition generalLedgerIdListCondition)
        {
            List<object> values = new List<object>();
            // Gives the slip and line IDs of every line passing the filter, in ledger order.
            return this.Query<BEGeneralLedgerId>("SELECT d.\"JournalHeaderId\", d.\"Id\" AS \"JournalDataId\" " + DataFrom + DataWhere(generalLedgerIdListCondition, values) + DataOrder, values.ToArray());
        }

        /// <summary>SelectKmkIdList</summary>
        public List<int> SelectKmkIdList(BEGeneralLedgerIdListCondition generalLedgerIdListCondition)
        {
            List<object> values = new List<object>();
            string where = DataWhere(generalLedgerIdListCondition, values);
            // Same pattern as SelectHojoIdList, applied to accounts and ordered by account code.
            return this.Query<BEGeneralLedgerId>("SELECT DISTINCT d.\"KmkId\" AS \"JournalDataId\", k.\"Code\" " + DataFrom + " JOIN \"Kmk\" k ON k.\"Id\" = d.\"KmkId\"" + where + " ORDER BY k.\"Code\"", values.ToArray())
                .ConvertAll(id => id.JournalDataId);
        }

        /// <summary>SelectOutputCandidate</summary>
        public List<BEOutputCandidate> SelectOutputCandidate(GeneralLedgerFindIdType generalLedgerFindIdType, BEGeneralLedgerIdListCondition generalLedgerIdListCondition, BuCondition buCondition)
        {
            // 仕訳のある科目（補助科目別の元帳では科目と補助科目）の組を出力候補にする
            bool byHojo = generalLedgerFindIdType == GeneralLedgerFindIdType.KaikeiWithHojo || generalLedgerFindIdType == GeneralLedgerFindIdType.KaikeiWithAdditionalColumns;
            List<object> values = new List<object>();
            string where = DataWhere(generalLedgerIdListCondition, values);
            List<BEOutputCandidate> list = new List<BEOutputCandidate>();
            // Without the sub-account breakdown the second column is always 0, so each account
            // gives one candidate. With the breakdown, lines without a sub-account give 0. ORDER
            // BY 1, 2 sorts by account ID and then sub-account ID.
            foreach (BEGeneralLedgerData data in this.Query<BEGeneralLedgerData>("SELECT DISTINCT d.\"KmkId\", " + (byHojo ? "COALESCE(d.\"HojoId\", 0)" : "0") + " AS \"HojoId\" " + DataFrom + where + " ORDER BY 1, 2", values.ToArray()))
            {
                // Every candidate carries the same buCondition.
                list.Add(new BEOutputCandidate { Bu = buCondition, Kmk = data.KmkId, Hojo = data.HojoId });
            }
            return list;
        }

        #region private methods

        /// <summary>
        /// 期間・科目・補助科目・部門・摘要・ラベルの条件を WHERE 句にする（削除・取消された伝票は除く）。
        /// </summary>
        private static string DataWhere(BEGeneralLedgerIdListCondition condition, List<object> values)
        {
            // The collected conditions are joined with AND. The period and state conditions are
            // always present, so the WHERE clause is never empty.
            List<string> where = new List<string>();
            where.Add("h.\"Date\" BETWEEN " + Param(values, condition.CalcDateFrom) + " AND " + Param(values, condition.CalcDateTo));
            where.Add("NOT (h.\"State\" = ANY(" + Param(values, new[] { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted }) + "))");
            // An ID of 0 for account or sub-account means no filter.
            if (condition.KmkId != 0)
            {
                where.Add("d.\"KmkId\" = " + Param(values, condition.KmkId));
            }
            if (condition.HojoId != 0)
            {
                where.Add("d.\"HojoId\" = " + Param(values, condition.HojoId));
            }
            if (condition.BuIdList.Count > 0)
            {
                where.Add("d.\"BuId\" = ANY(" + Param(values, condition.BuIdList.ToArray()) + ")");
            }
            // Each non-empty remark must occur as a substring of the summary. RemType Either joins
            // the tests with OR, any other type with AND. For example, Rem1 set and Rem2 empty
            // gives a single test in parentheses.
            if (!string.IsNullOrEmpty(condition.Rem1) || !string.IsNullOrEmpty(condition.Rem2))
            {
                List<string> rems = new List<string>();
                foreach (string rem in new[] { condition.Rem1, condition.Rem2 })
                {
                    if (!string.IsNullOrEmpty(rem))
                    {
                        rems.Add("strpos(r.\"Summary\", " + Param(values, rem) + ") > 0");
                    }
                }
                where.Add("(" + string.Join(condition.RemType == RemType.Either ? " OR " : " AND ", rems) + ")");
            }
            // With IncludeNoLabel, a NULL LabelId also matches, which includes lines that have no
            // remark row at all because of the left join.
            if (condition.LabelSetting != null && condition.LabelSetting.IdList.Count > 0)
            {
                where.Add("(r.\"LabelId\" = ANY(" + Param(values, condition.LabelSetting.IdList.ToArray()) + ")" + (condition.LabelSetting.IncludeNoLabel ? " OR r.\"LabelId\" IS NULL)" : ")"));
            }
            return " WHERE " + string.Join(" AND ", where);
        }

        /// <summary>
        /// 行にその伝票のヘッダーを付ける。
        /// </summary>
        private void SetHeaders(List<BEGeneralLedgerData> list)
        {
            // Headers are keyed by Id, so lines sharing a slip use one header object.
            Dictionary<int, BEGeneralLedgerHeader> headers = new Dictionary<int, BEGeneralLedgerHeader>();
            foreach (BEGeneralLedgerHeader header in this.Query<BEGeneralLedgerHeader>("SELECT \"Id\", \"Date\", \"Number\", \"JournalClass\", \"DateClass\", \"State\" FROM \"JournalHeader\" WHERE \"Id\" = ANY(@p0)",
                list.ConvertAll(data => data.JournalHeaderId).ToArray()))
            {
                headers[header.Id] = header;
            }
            // Each line gets the header of its own slip. A JournalHeaderId with no header row
            // would make the dictionary lookup throw KeyNotFoundException.
            list.ForEach(data => data.Header = headers[data.JournalHeaderId]);
        }

        #endregion
    }
}
