/*
 * Reads and writes journals. Each journal is a JournalHeader row plus JournalData lines,
 * JournalDataFCInfo foreign-currency lines, JournalRem remarks and one optional JournalAllocation
 * row. Inserts write the header first, copy its Id into the journal, and then InsertParts stamps
 * that Id on every child row. The update methods rewrite the header and then, only when a header
 * row was affected, delete and reinsert the child tables they cover. Searches build WHERE clauses
 * in WhereHeader and WhereSlip, which append parameter values to a list shared with the caller in
 * placeholder order, and OrderBy sorts by date, number and id. DeletedStates (Erase, Cancel,
 * Deleted) is left out of the counts, the last date, the number check and the master-filtered
 * searches.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Journal のデータアクセスです。
    /// </summary>
    public class DAJournal : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsID)
        {
            // Only header rows are changed. Every header linked to the given Hs id loses the link
            // at once.
            this.ExecuteNonQuery("UPDATE \"JournalHeader\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEJournal> journalList, bool forUpdate)
        {
            // Each journal goes through the private Insert in list order. Unlike InsertWrapper,
            // its header Id is not reset first.
            foreach (BEJournal journal in journalList)
            {
                this.Insert(journal);
            }
        }

        /// <summary>BatchUpdateDrCrMatchNumber</summary>
        public void BatchUpdateDrCrMatchNumber(List<BEJournalData> journalDataList)
        {
            foreach (BEJournalData data in journalDataList)
            {
                // A line is found by header id, DrCrMode and LineNumber. A list entry with no
                // matching line changes nothing, and no count is checked.
                this.ExecuteNonQuery("UPDATE \"JournalData\" SET \"DrCrMatchNumber\" = @p0 WHERE \"JournalHeaderId\" = @p1 AND \"DrCrMode\" = @p2 AND \"LineNumber\" = @p3",
                    data.DrCrMatchNumber, data.JournalHeaderId, data.DrCrMode, data.LineNumber);
            }
        }

        /// <summary>BatchUpdateJournalApproval</summary>
        public void BatchUpdateJournalApproval(List<BEJournalHeader> dynamicList)
        {
            foreach (object header in dynamicList)
            {
                // Only the four approver ids, the four approval times, ApprovalRank and State are
                // written. Every other header column keeps its stored value.
                this.UpdateEntity("JournalHeader", header, "?ApprovalAreaUserId1", "?ApprovalAreaUserId2", "?ApprovalAreaUserId3", "?ApprovalAreaUserId4",
                    "ApprovalDateTime1", "ApprovalDateTime2", "ApprovalDateTime3", "ApprovalDateTime4", "ApprovalRank", "State");
            }
        }

        /// <summary>ContainsAreaUserId</summary>
        public bool ContainsAreaUserId(int areaUserId)
        {
            // True as soon as one header has the id in any of the input, delete or four approver
            // columns. For example, 5 stored only in ApprovalAreaUserId3 gives true.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM \"JournalHeader\" WHERE @p0 IN (\"InputAreaUserId\", \"DeleteAreaUserId\", \"ApprovalAreaUserId1\", \"ApprovalAreaUserId2\", \"ApprovalAreaUserId3\", \"ApprovalAreaUserId4\"))", areaUserId));
        }

        /// <summary>GetApprovalUserListList</summary>
        public List<int> GetApprovalUserListList()
        {
            // UNNEST turns the four approver columns of each header into separate rows of u.
            // DISTINCT then merges the same user across slots and headers, and NULL slots are
            // dropped.
            return this.SelectIntList("SELECT DISTINCT u FROM \"JournalHeader\", UNNEST(ARRAY[\"ApprovalAreaUserId1\", \"ApprovalAreaUserId2\", \"ApprovalAreaUserId3\", \"ApprovalAreaUserId4\"]) AS u WHERE u IS NOT NULL ORDER BY u");
        }

        /// <summary>GetHighestApprovalLevel</summary>
        public BEJournalApprovalLevel GetHighestApprovalLevel() => throw NotFilled(nameof(GetHighestApprovalLevel));

        /// <summary>仕訳の入力モジュール名を重複なく名前の順に返します。</summary>
        public List<string> GetInputModuleName()
        {
            List<string> names = new List<string>();
            // COALESCE treats NULL and the empty string alike, so both are left out. ORDER BY 1
            // sorts on the only selected column.
            using (System.Data.Common.DbCommand command = this.CreateCommand("SELECT DISTINCT \"InputModuleName\" FROM \"JournalHeader\" WHERE COALESCE(\"InputModuleName\", '') <> '' ORDER BY 1"))
            using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Because NULL names are excluded by the WHERE clause, GetString never meets
                    // DBNull here.
                    names.Add(reader.GetString(0));
                }
            }
            return names;
        }

        /// <summary>GetInputUserList</summary>
        public List<int> GetInputUserList()
        {
            // Includes headers in every state, deleted ones too, since no State filter is applied.
            return this.SelectIntList("SELECT DISTINCT \"InputAreaUserId\" FROM \"JournalHeader\" WHERE \"InputAreaUserId\" IS NOT NULL ORDER BY 1");
        }

        /// <summary>GetLastJournalDate</summary>
        public int GetLastJournalDate()
        {
            // Deleted-state headers are ignored, and with no other header the result is 0.
            // DeletedStates is sent as one array parameter for ANY.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COALESCE(MAX(\"Date\"), 0) FROM \"JournalHeader\" WHERE NOT (\"State\" = ANY(@p0))", DeletedStates));
        }

        /// <summary>GetUsedKmkList</summary>
        public List<int> GetUsedKmkList()
        {
            // Counts account ids on every data line, whatever state its header is in.
            return this.SelectIntList("SELECT DISTINCT \"KmkId\" FROM \"JournalData\" WHERE \"KmkId\" IS NOT NULL ORDER BY 1");
        }

        /// <summary>InsertWrapper</summary>
        public BEJournal InsertWrapper(BEJournal journal, bool forUpdate)
        {
            // 登録・修正の仕訳はいつも新しい行（修正前の伝票は OldId で指し、状態だけが変わる）。移行（BatchInsert）は ID のまま登録する。
            journal.JournalHeader.Id = 0;
            // The private Insert then writes the header and all parts under the header Id that
            // comes back.
            return this.Insert(journal);
        }

        /// <summary>
        /// 仕訳を登録する（ID が 0 なら払い出す）。
        /// </summary>
        private BEJournal Insert(BEJournal journal)
        {
            // The header must be written before the parts, because each child row is stamped with
            // journal.JournalHeader.Id.
            this.InsertEntity("JournalHeader", journal.JournalHeader, HeaderColumns);
            journal.Id = journal.JournalHeader.Id;
            this.InsertParts(journal);
            return journal;
        }

        /// <summary>Select</summary>
        public List<int> Select(BEInputSlipCondition inputSlipCondition)
        {
            List<object> values = new List<object>();
            // dateList true makes DateCollection an exact IN set of dates instead of the
            // first-to-last range the other searches use.
            string sql = "SELECT h.\"Id\" FROM \"JournalHeader\" h" + WhereSlip(inputSlipCondition, values, true) + OrderBy(inputSlipCondition.OrderByDirection);
            return this.SelectIntList(sql, values.ToArray());
        }

        /// <summary>SelectAllocation</summary>
        public List<BEJournalSearchResult> SelectAllocation(BEInputSlipCondition inputSlipCondition)
        {
            List<object> values = new List<object>();
            // The inner SELECT applies the slip filter to headers, and the join then gives one
            // result per data line. EXISTS keeps only headers that have an allocation row. Sorting
            // on DrCrMatchNumber and then DrCrMode keeps the debit and credit of one row next to
            // each other.
            return this.Query<BEJournalSearchResult>("SELECT d.\"JournalHeaderId\" AS \"Id\", d.\"KmkId\", d.\"HojoId\", d.\"BuId\", d.\"KmkLockType\", d.\"BuLockType\" FROM (SELECT * FROM \"JournalHeader\" h"
                + WhereSlip(inputSlipCondition, values) + ") h JOIN \"JournalData\" d ON d.\"JournalHeaderId\" = h.\"Id\"" + " AND EXISTS (SELECT 1 FROM \"JournalAllocation\" a WHERE a.\"JournalHeaderId\" = h.\"Id\")" + OrderBy(inputSlipCondition.OrderByDirection) + ", d.\"DrCrMatchNumber\", d.\"DrCrMode\"", values.ToArray());
        }

        /// <summary>SelectContainsCRKmk</summary>
        public bool SelectContainsCRKmk()
        {
            // True when any data line uses an account whose own DrCrMode is credit, whatever the
            // header's state.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM \"JournalData\" d JOIN \"Kmk\" k ON k.\"Id\" = d.\"KmkId\" WHERE k.\"DrCrMode\" = @p0)", DrCrMode.Cr));
        }

        /// <summary>SelectCountFCInfo</summary>
        public int SelectCountFCInfo(BEInputSlipFCInfoCondition inputSlipFCInfoCondition)
        {
            // Counts every row of JournalDataFCInfo with no condition applied.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"JournalDataFCInfo\""));
        }

        /// <summary>SelectDataCount</summary>
        public EntityDataCount SelectDataCount()
        {
            // SelectCount counts headers and data lines with the same filter. Here it keeps
            // everything not in DeletedStates.
            return this.SelectCount("NOT (h.\"State\" = ANY(@p0))");
        }

        /// <summary>SelectDataForUpdateDrCrMatchNumber</summary>
        public List<BEJournalData> SelectDataForUpdateDrCrMatchNumber()
        {
            // Picks lines whose match number is NULL or 0, with the header's State, DateClass and
            // ManageClass attached. Grouping by header and line keeps each journal's lines
            // together for BatchUpdateDrCrMatchNumber.
            return this.Query<BEJournalData>("SELECT d.*, h.\"State\", h.\"DateClass\", h.\"ManageClass\" FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE COALESCE(d.\"DrCrMatchNumber\", 0) = 0 ORDER BY d.\"JournalHeaderId\", d.\"LineNumber\", d.\"DrCrMode\"");
        }

        /// <summary>SelectDeletedDataCount</summary>
        public EntityDataCount SelectDeletedDataCount()
        {
            // This is the complement of SelectDataCount, so the two results add up to the full
            // table counts.
            return this.SelectCount("h.\"State\" = ANY(@p0)");
        }

        /// <summary>SelectHeader</summary>
        public List<BEJournalHeader> SelectHeader(BEJournalHeaderCondition journalHeaderCondition, bool forUpdate)
        {
            List<object> values = new List<object>();
            // A null condition gives WHERE 1 = 1 and ascending order. FOR UPDATE locks only the
            // header rows; the child reads in SelectParts are plain queries.
            string sql = "SELECT * FROM \"JournalHeader\" h" + WhereHeader(journalHeaderCondition, values)
                + OrderBy(journalHeaderCondition == null ? 0 : journalHeaderCondition.OrderByDirection) + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEJournalHeader>(sql, values.ToArray());
        }

        /// <summary>SelectHeaderOriginal</summary>
        public List<BEJournalHeader> SelectHeaderOriginal(BEJournalHeaderCondition journalHeaderCondition)
        {
            return this.SelectHeader(journalHeaderCondition, false);
        }

        /// <summary>SelectIdList</summary>
        public List<BEJournalId> SelectIdList(BEInputSlipCondition inputSlipCondition)
        {
            List<object> values = new List<object>();
            return this.Query<BEJournalId>("SELECT h.\"Id\" FROM \"JournalHeader\" h" + WhereSlip(inputSlipCondition, values) + OrderBy(inputSlipCondition.OrderByDirection), values.ToArray());
        }

        /// <summary>SelectJournal</summary>
        public List<BEJournal> SelectJournal(BEJournalHeaderCondition journalHeaderCondition, bool forUpdate)
        {
            List<BEJournal> journalList = new List<BEJournal>();
            // One header query is followed by four more queries per header in SelectParts, so the
            // number of round trips grows with the number of headers.
            foreach (BEJournalHeader header in this.SelectHeader(journalHeaderCondition, forUpdate))
            {
                journalList.Add(this.SelectParts(header));
            }
            return journalList;
        }

        /// <summary>SelectJournalDataAndHeader</summary>
        public BEJournal SelectJournalDataAndHeader(int bejournalStampId, bool forUpdate)
        {
            // Returns null when no header has the id, and the first journal otherwise.
            List<BEJournal> journalList = this.SelectJournal(new BEJournalHeaderCondition() { Id = bejournalStampId }, forUpdate);
            return journalList.Count == 0 ? null : journalList[0];
        }

        /// <summary>SelectJournalHeaderAndDataAndDataFCInfo</summary>
        public List<BEJournal> SelectJournalHeaderAndDataAndDataFCInfo(List<int> intList, bool forUpdate)
        {
            BEJournalHeaderCondition condition = new BEJournalHeaderCondition() { IdCollection = intList, IdOperator = WhereQueryOperator.In };
            // An empty id list returns an empty result without querying, so no IN clause with zero
            // items is built.
            return intList.Count == 0 ? new List<BEJournal>() : this.SelectJournal(condition, forUpdate);
        }

        /// <summary>SelectJournalRemAndHeader</summary>
        public BEJournal SelectJournalRemAndHeader(int labelId, bool forUpdate)
        {
            // フセンの ID は摘要の ID
            object id = this.ExecuteScalar("SELECT \"JournalHeaderId\" FROM \"JournalRem\" WHERE \"Id\" = @p0", labelId);
            // A label id with no remark row, or a remark row with no header id, gives null.
            return id == null || id is DBNull ? null : this.SelectJournalDataAndHeader(Convert.ToInt32(id), forUpdate);
        }

        /// <summary>
        /// 計上済み・承認待ちの伝票の仕訳データを、伝票の行（貸借一致番号が同じ借方と貸方）ごとに日付・番号順で返します。
        /// 科目の組み合わせがあれば、そのどれかに借方か貸方が一致する行だけです（科目・税区分の 0 はすべて、補助の 0 は
        /// 補助の指定なしを考慮する（IsConsiderUnspecifiedHojo）とき補助のない行、考慮しないときすべて）。
        /// </summary>
        public List<BEJournalRow> SelectJournalRow(BESlipRowCondition slipRowCondition)
        {
            // Only Rgt and Unrgt headers are read. The ORDER BY puts the lines of one header and
            // match number next to each other, which the grouping below depends on.
            List<BEJournalData> dataList = this.Query<BEJournalData>("SELECT d.* FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE h.\"State\" = ANY(@p0) ORDER BY h.\"Date\", h.\"Number\", h.\"Id\", d.\"DrCrMatchNumber\", d.\"DrCrMode\"",
                new int[] { (int)JournalState.Rgt, (int)JournalState.Unrgt });
            List<BEJournalRow> rows = new List<BEJournalRow>();
            List<BEJournalRow> lines = new List<BEJournalRow>();
            foreach (BEJournalData data in dataList)
            {
                // A new row starts whenever the header id or DrCrMatchNumber differs from the
                // previous line. For example, header 7 with lines match 1 Dr, match 1 Cr and match
                // 2 Dr gives two rows, [1 Dr, 1 Cr] and [2 Dr].
                BEJournalRow last = lines.Count == 0 ? null : lines[lines.Count - 1];
                if (last == null || last.JournalDataList[0].JournalHeaderId != data.JournalHeaderId || last.JournalDataList[0].DrCrMatchNumber != data.DrCrMatchNumber)
                {
                    last = new BEJournalRow();
                    lines.Add(last);
                }
                last.JournalDataList.Add(data);
            }
            foreach (BEJournalRow row in lines)
            {
                // The reference list is filled for every row before the filter, so rows that are
                // kept carry one entry per line.
                row.JournalRefMasterList = row.JournalDataList.ConvertAll(data => new BEJournalRefMaster { KmkId = data.KmkId, HojoId = data.HojoId, BuId = data.BuId, TaxClassId = data.TaxClassId });
                // An empty combination list keeps every row. A combination with KmkId, HojoId and
                // TaxClassId all 0 matches any line when IsConsiderUnspecifiedHojo is false. When
                // it is true, the same combination matches only lines whose HojoId is 0. BuId
                // takes no part in this filter.
                if (slipRowCondition.BEMasterCombinationList.Count > 0
                    && !slipRowCondition.BEMasterCombinationList.Exists(combination => row.JournalDataList.Exists(data =>
                        (combination.KmkId == 0 || combination.KmkId == data.KmkId)
                        && (combination.HojoId == data.HojoId || (combination.HojoId == 0 && !slipRowCondition.IsConsiderUnspecifiedHojo))
                        && (combination.TaxClassId == 0 || combination.TaxClassId == data.TaxClassId))))
                {
                    continue;
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>SelectJournalTyobo</summary>
        public List<BEJournal> SelectJournalTyobo(BEJournalHeaderCondition journalHeaderCondition, bool forUpdate)
        {
            return this.SelectJournal(journalHeaderCondition, forUpdate);
        }

        /// <summary>SelectNeighbor</summary>
        public int SelectNeighbor(BEInputSlipCondition inputSlipCondition)
        {
            // 基準の伝票の次（降順のときは前）の伝票を日付・番号順で探す
            List<object> values = new List<object>();
            // Any non-zero direction means descending, matching OrderBy, so the previous slip is
            // looked for instead of the next.
            bool descending = inputSlipCondition.OrderByDirection != 0;
            // A copy is filtered so that clearing the base id below leaves the caller's condition
            // unchanged.
            BEInputSlipCondition others = (BEInputSlipCondition)inputSlipCondition.CloneBySerializer();
            // The id filters are cleared so that WhereSlip does not limit the result to the base
            // slip itself.
            others.JournalHeaderId = 0;
            others.JournalHeaderIdCollection.Clear();
            string where = WhereSlip(others, values);
            // The base id's placeholder is added after every WhereSlip value, which keeps the
            // placeholders and the values list in the same order.
            string baseId = Param(values, inputSlipCondition.JournalHeaderId);
            where += " AND (h.\"Date\", h.\"Number\", h.\"Id\") " + (descending ? "<" : ">")
                + " (SELECT b.\"Date\", b.\"Number\", b.\"Id\" FROM \"JournalHeader\" b WHERE b.\"Id\" = " + baseId + ")";
            // The tuple compare is lexicographic. From a base of (date 20, number 5, id 100),
            // ascending finds (20, 5, 101) before (20, 6, 3), and LIMIT 1 keeps the nearest one.
            // With nothing left the result is 0.
            object id = this.ExecuteScalar("SELECT h.\"Id\" FROM \"JournalHeader\" h" + where + OrderBy(inputSlipCondition.OrderByDirection) + " LIMIT 1", values.ToArray());
            return id == null || id is DBNull ? 0 : Convert.ToInt32(id);
        }

        /// <summary>SelectTrade</summary>
        public List<BEJournalSearchResult> SelectTrade(BEInputSlipCondition inputSlipCondition)
        {
            List<object> values = new List<object>();
            // Same shape as SelectAllocation, but without the check for an allocation row.
            return this.Query<BEJournalSearchResult>("SELECT d.\"JournalHeaderId\" AS \"Id\", d.\"KmkId\", d.\"HojoId\", d.\"BuId\", d.\"KmkLockType\", d.\"BuLockType\" FROM (SELECT * FROM \"JournalHeader\" h"
                + WhereSlip(inputSlipCondition, values) + ") h JOIN \"JournalData\" d ON d.\"JournalHeaderId\" = h.\"Id\"" + OrderBy(inputSlipCondition.OrderByDirection) + ", d.\"DrCrMatchNumber\", d.\"DrCrMode\"", values.ToArray());
        }

        /// <summary>UpdateDataBankTransferState</summary>
        public void UpdateDataBankTransferState(IEnumerable<int> intList, BankTransferState bankTransferState)
        {
            // Every data line whose Id is in the list gets the new state in one statement. The ids
            // are sent as one array for ANY.
            this.ExecuteNonQuery("UPDATE \"JournalData\" SET \"BankTransferState\" = @p0 WHERE \"Id\" = ANY(@p1)", bankTransferState, ToArray(intList));
        }

        /// <summary>UpdateHeader</summary>
        public void UpdateHeader(BEJournalHeader journalHeader, out int affectedCount)
        {
            // Only the header is written; lines, remarks and allocation are untouched.
            affectedCount = this.UpdateEntity("JournalHeader", journalHeader, HeaderColumns);
        }

        /// <summary>UpdateJournal</summary>
        public BEJournal UpdateJournal(BEJournal journal, out int affectedCount)
        {
            // If no header row was updated, affectedCount is 0 and every child table stays as it
            // was.
            affectedCount = this.UpdateEntity("JournalHeader", journal.JournalHeader, HeaderColumns);
            if (affectedCount > 0)
            {
                // DeleteParts clears lines, foreign-currency lines and remarks but not the
                // allocation, so that row is deleted on the next line before InsertParts writes
                // all parts again.
                this.DeleteParts(journal.JournalHeader.Id, true, true);
                this.ExecuteNonQuery("DELETE FROM \"JournalAllocation\" WHERE \"JournalHeaderId\" = @p0", journal.JournalHeader.Id);
                this.InsertParts(journal);
            }
            return journal;
        }

        /// <summary>UpdateJournalData</summary>
        public BEJournalHeader UpdateJournalData(BEJournal journal, out int affectedCount)
        {
            // UpdateEntity is called without a column list. Only lines and foreign-currency lines
            // are replaced; remarks and allocation are kept.
            affectedCount = this.UpdateEntity("JournalHeader", journal.JournalHeader);
            if (affectedCount > 0)
            {
                this.DeleteParts(journal.JournalHeader.Id, true, false);
                this.InsertData(journal);
            }
            return journal.JournalHeader;
        }

        /// <summary>UpdateJournalRem</summary>
        public BEJournalHeader UpdateJournalRem(BEJournal journal, out int affectedCount)
        {
            // Only remarks are replaced; lines, foreign-currency lines and allocation are kept.
            affectedCount = this.UpdateEntity("JournalHeader", journal.JournalHeader);
            if (affectedCount > 0)
            {
                this.DeleteParts(journal.JournalHeader.Id, false, true);
                this.InsertRem(journal);
            }
            return journal.JournalHeader;
        }

        /// <summary>UpdateJournalState</summary>
        public BEJournal UpdateJournalState(BEJournal journal, out int affectedCount)
        {
            // The full header column list is written and no child row changes, so State is changed
            // along with every other header column.
            affectedCount = this.UpdateEntity("JournalHeader", journal.JournalHeader, HeaderColumns);
            return journal;
        }

        /// <summary>ExistsNumber</summary>
        public bool ExistsNumber(BEJournalHeader journalHeader)
        {
            // The header's own Id is excluded so that re-saving a journal does not collide with
            // itself, and deleted-state headers never count. A new header with Id 0 is compared
            // against all live ones.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM \"JournalHeader\" WHERE \"Number\" = @p0 AND \"Id\" <> @p1 AND NOT (\"State\" = ANY(@p2)))",
                journalHeader.Number, journalHeader.Id, DeletedStates));
        }
    

        #region private fields

        /// <summary>
        /// 仕訳ヘッダーの列（先頭の ? は 0 を NULL にする参照 ID の列）
        /// </summary>
        private static readonly string[] HeaderColumns = new string[]
        {
            "?ApprovalAreaUserId1", "?ApprovalAreaUserId2", "?ApprovalAreaUserId3", "?ApprovalAreaUserId4",
            "ApprovalDateTime1", "ApprovalDateTime2", "ApprovalDateTime3", "ApprovalDateTime4", "ApprovalRank", "AuxiliaryInputMode",
            "Date", "DateClass", "?DeleteAreaUserId", "DeleteDateTime", "?DeleteUserBuId", "?HsId", "?InputAreaUserId", "InputDateTime",
            "InputMode", "InputModuleName", "InputProgramClass", "?InputUserBuId", "JournalClass", "ManageClass", "Number", "?OldId", "OrgId", "State",
        };

        /// <summary>
        /// 仕訳データの列
        /// </summary>
        private static readonly string[] DataColumns = new string[]
        {
            "JournalHeaderId", "?BuId", "?HojoId", "?KmkId", "?MatchBuId", "?MatchHojoId", "?MatchKmkId", "?MatchTaxClassId", "?MatchTaxKmkId",
            "?TaxClassId", "?TaxKmkId", "DrCrMode", "LineNumber", "Number", "CfFundTradeMode", "CfPLTradeMode", "CfAutoCalcTaxMode",
            "FinancingTradeMode", "Money", "TaxMoney", "IsSetAutoShokuchi", "MatchTaxMoney", "TaxCalcMode", "NonVanishMoney",
            "KmkLockType", "BuLockType", "DrCrMatchNumber", "BankTransferState", "Stamp",
        };

        /// <summary>
        /// 削除・取消済みの伝票の状態
        /// </summary>
        private static readonly int[] DeletedStates = new int[] { (int)JournalState.Erase, (int)JournalState.Cancel, (int)JournalState.Deleted };

        #endregion

        #region private methods

        /// <summary>
        /// 仕訳データ・摘要・外貨情報・配賦を仕訳ヘッダー ID で登録する。
        /// </summary>
        private void InsertParts(BEJournal journal)
        {
            // Lines and foreign-currency lines are written first, then remarks, then the
            // allocation.
            this.InsertData(journal);
            this.InsertRem(journal);
            BEJournalAllocation allocation = journal.JournalAllocation;
            // A missing allocation, or one whose AllocationId and KmkId are both 0, writes no
            // allocation row.
            if (allocation != null && (allocation.AllocationId != 0 || allocation.KmkId != 0))
            {
                // 配賦のある仕訳だけが配賦の行を持つ（0 の参照 ID は NULL）
                allocation.Id = 0;
                allocation.JournalHeaderId = journal.JournalHeader.Id;
                this.InsertEntity("JournalAllocation", allocation, "JournalHeaderId", "?AllocationId", "?KmkId", "?HojoId", "?BuId", "CalcPeriodFrom", "CalcPeriodTo");
            }
        }

        /// <summary>
        /// 仕訳データと外貨情報を登録する。
        /// </summary>
        private void InsertData(BEJournal journal)
        {
            foreach (BEJournalData data in journal.JournalDataList)
            {
                // Every line is stamped with the header Id that the header insert left in
                // journal.JournalHeader.
                data.JournalHeaderId = journal.JournalHeader.Id;
                // For example, Money 1000 and TaxMoney 100 give NonVanishMoney 1100. A non-zero
                // value that is passed in is kept as it is.
                if (data.NonVanishMoney == 0)
                {
                    // 新しい行は全額が未消込（登録の制約は 0 か金額＋税額だけを許す）
                    data.NonVanishMoney = data.Money + data.TaxMoney;
                }
                this.InsertEntity("JournalData", data, DataColumns);
            }
            foreach (BEJournalDataFCInfo fcInfo in journal.FcInfos)
            {
                // Foreign-currency lines are written by direct SQL rather than InsertEntity. A
                // ForeignCurrencyId of 0 is stored as NULL, and UpdateTime takes the local
                // DateTime.Now.
                this.ExecuteNonQuery("INSERT INTO \"JournalDataFCInfo\" (\"JournalHeaderId\", \"ForeignCurrencyId\", \"DrCrMode\", \"LineNumber\", \"Money\", \"TaxMoney\", \"UpdateTime\") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                    journal.JournalHeader.Id, fcInfo.ForeignCurrencyId == 0 ? null : fcInfo.ForeignCurrencyId, fcInfo.DrCrMode, fcInfo.LineNumber, fcInfo.Money, fcInfo.TaxMoney, DateTime.Now);
            }
        }

        /// <summary>
        /// 仕訳摘要を登録する。
        /// </summary>
        private void InsertRem(BEJournal journal)
        {
            foreach (BEJournalRem rem in journal.JournalRemList)
            {
                rem.JournalHeaderId = journal.JournalHeader.Id;
                // The "?" on LabelId stores 0 as NULL, as with the header's reference columns.
                this.InsertEntity("JournalRem", rem, "JournalHeaderId", "?LabelId", "LineNumber", "Number1", "Number2", "Summary");
            }
        }

        /// <summary>
        /// 仕訳ヘッダーの仕訳データ（と外貨情報）・摘要を消す。
        /// </summary>
        private void DeleteParts(int journalHeaderId, bool data, bool rem)
        {
            // Lines and their foreign-currency lines are always removed together, because
            // InsertData writes both again.
            if (data)
            {
                this.ExecuteNonQuery("DELETE FROM \"JournalDataFCInfo\" WHERE \"JournalHeaderId\" = @p0", journalHeaderId);
                this.ExecuteNonQuery("DELETE FROM \"JournalData\" WHERE \"JournalHeaderId\" = @p0", journalHeaderId);
            }
            if (rem)
            {
                this.ExecuteNonQuery("DELETE FROM \"JournalRem\" WHERE \"JournalHeaderId\" = @p0", journalHeaderId);
            }
        }

        /// <summary>
        /// 仕訳ヘッダーの仕訳データ・摘要・外貨情報・配賦を読んで仕訳にする。
        /// </summary>
        private BEJournal SelectParts(BEJournalHeader header)
        {
            // Id is copied from the header so that journal.Id and journal.JournalHeader.Id agree.
            BEJournal journal = new BEJournal() { Id = header.Id, JournalHeader = header };
            // Lines are ordered by match number, then DrCrMode, then LineNumber. The header's
            // State, DateClass and ManageClass are joined onto each line.
            journal.JournalDataList = this.Query<BEJournalData>(
                "SELECT d.*, h.\"State\", h.\"DateClass\", h.\"ManageClass\" FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE d.\"JournalHeaderId\" = @p0 ORDER BY d.\"DrCrMatchNumber\", d.\"DrCrMode\", d.\"LineNumber\"", header.Id);
            journal.JournalRemList = this.Query<BEJournalRem>("SELECT * FROM \"JournalRem\" WHERE \"JournalHeaderId\" = @p0 ORDER BY \"LineNumber\"", header.Id);
            journal.FcInfos = this.Query<BEJournalDataFCInfo>("SELECT * FROM \"JournalDataFCInfo\" WHERE \"JournalHeaderId\" = @p0 ORDER BY \"DrCrMode\", \"LineNumber\"", header.Id);
            List<BEJournalAllocation> allocations = this.Query<BEJournalAllocation>("SELECT * FROM \"JournalAllocation\" WHERE \"JournalHeaderId\" = @p0", header.Id);
            // Without an allocation row the journal gets an empty allocation object rather than
            // null. With several rows, only the first is kept.
            journal.JournalAllocation = allocations.Count == 0 ? new BEJournalAllocation() : allocations[0];
            return journal;
        }

        /// <summary>
        /// 仕訳ヘッダーと仕訳データの件数を数える。
        /// </summary>
        private EntityDataCount SelectCount(string headerWhere)
        {
            EntityDataCount count = new EntityDataCount();
            // headerWhere may use only @p0, because DeletedStates is the one value passed to both
            // counts. Both queries alias the header as h.
            count.HeaderCount = Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"JournalHeader\" h WHERE " + headerWhere, DeletedStates));
            count.Count = Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE " + headerWhere, DeletedStates));
            return count;
        }

        /// <summary>
        /// 最初の列の整数のリストを返す。
        /// </summary>
        private List<int> SelectIntList(string sql, params object[] values)
        {
            List<int> list = new List<int>();
            using (System.Data.Common.DbCommand command = this.CreateCommand(sql, values))
            using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Convert.ToInt32 fails on DBNull, so callers' SQL keeps NULL out of the first
                    // column.
                    list.Add(Convert.ToInt32(reader.GetValue(0)));
                }
            }
            return list;
        }

        /// <summary>
        /// 日付・番号順の ORDER BY 句を返す（0 以外は降順）。
        /// </summary>
        private static string OrderBy(int orderByDirection)
        {
            // For example, 0 gives "ORDER BY h.Date, h.Number, h.Id" and 1 adds DESC to all three
            // columns.
            string direction = orderByDirection == 0 ? string.Empty : " DESC";
            return " ORDER BY h.\"Date\"" + direction + ", h.\"Number\"" + direction + ", h.\"Id\"" + direction;
        }

        /// <summary>
        /// ID の条件（リストがあればリストで比べる）を WHERE 句に足す。
        /// </summary>
        private static void AppendId(System.Text.StringBuilder where, string column, int id, List<int> idList, WhereQueryOperator queryOperator, List<object> values)
        {
            // A non-empty list wins over the single id. NotIn or NotEqual turn into NotIn, and
            // every other operator turns into In. With no list and an id of 0, no condition is
            // added.
            if (idList != null && idList.Count > 0)
            {
                bool not = queryOperator == WhereQueryOperator.NotIn || queryOperator == WhereQueryOperator.NotEqual;
                where.Append(" AND ").Append(Compare(column, not ? WhereQueryOperator.NotIn : WhereQueryOperator.In, values, idList));
            }
            else if (id != 0)
            {
                where.Append(" AND ").Append(Compare(column, queryOperator, values, id));
            }
        }

        /// <summary>
        /// 仕訳ヘッダーの検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string WhereHeader(BEJournalHeaderCondition condition, List<object> values)
        {
            // Starting from WHERE 1 = 1 lets every later condition be appended with " AND ". It is
            // also the whole clause for a null condition.
            System.Text.StringBuilder where = new System.Text.StringBuilder(" WHERE 1 = 1");
            if (condition == null)
            {
                return where.ToString();
            }
            AppendId(where, "Id", condition.Id, condition.IdCollection, condition.IdOperator, values);
            // The approver-4 filter depends only on its operator, so it is applied even when the
            // id is 0.
            if (condition.ApprovalAreaUserId4Operator != WhereQueryOperator.None)
            {
                where.Append(" AND ").Append(Compare("ApprovalAreaUserId4", condition.ApprovalAreaUserId4Operator, values, condition.ApprovalAreaUserId4));
            }
            return where.ToString();
        }

        /// <summary>
        /// 伝票の検索条件の WHERE 句を組み立てる（科目・補助・部門はその明細を持つ伝票。日付は dateList なら指定した日付、そのほかは範囲）。
        /// </summary>
        private static string WhereSlip(BEInputSlipCondition condition, List<object> values, bool dateList = false)
        {
            // The condition is used without a null check, unlike WhereHeader.
            System.Text.StringBuilder where = new System.Text.StringBuilder(" WHERE 1 = 1");
            AppendId(where, "Id", condition.JournalHeaderId, condition.JournalHeaderIdCollection, condition.JournalHeaderIdOperator, values);
            // A non-empty class list becomes IN or NOT IN, and only without a list is the single
            // value compared with its own operator.
            if (condition.InputProgramClassCollection.Count > 0)
            {
                where.Append(" AND ").Append(Compare("InputProgramClass", condition.InputProgramClassOperator == WhereQueryOperator.NotIn ? WhereQueryOperator.NotIn : WhereQueryOperator.In, values, condition.InputProgramClassCollection));
            }
            else if (condition.InputProgramClassOperator != WhereQueryOperator.None)
            {
                where.Append(" AND ").Append(Compare("InputProgramClass", condition.InputProgramClassOperator, values, condition.InputProgramClass));
            }
            // Outside the exact-set mode only the first and last dates are used. For example, [20,
            // 25, 30] gives BETWEEN 20 AND 30, and 25 is ignored.
            if (condition.DateCollection.Count > 0 && dateList)
            {
                where.Append(" AND ").Append(Compare("Date", WhereQueryOperator.In, values, condition.DateCollection));
            }
            else if (condition.DateCollection.Count > 0)
            {
                // ID リスト・前後の伝票は日付の範囲（[0] が開始、最後が終了。1 つなら その日）
                where.Append(" AND \"Date\" BETWEEN ").Append(Param(values, condition.DateCollection[0])).Append(" AND ").Append(Param(values, condition.DateCollection[condition.DateCollection.Count - 1]));
            }
            // ManageClass is always matched with IN; there is no operator to negate it.
            if (condition.ManageClassCollection.Count > 0)
            {
                where.Append(" AND ").Append(Compare("ManageClass", WhereQueryOperator.In, values, condition.ManageClassCollection));
            }
            // Only NotIn negates the state list; every other StateOperator gives IN.
            if (condition.StateCollection.Count > 0)
            {
                where.Append(" AND ").Append(Compare("State", condition.StateOperator == WhereQueryOperator.NotIn ? WhereQueryOperator.NotIn : WhereQueryOperator.In, values, condition.StateCollection));
            }
            // All the given account, sub-account and department ids must match on the same data
            // line, because they share one EXISTS subquery.
            if (condition.KmkId != 0 || condition.HojoId != 0 || condition.BuId != 0)
            {
                // 状態の指定がなければ、削除・取消した伝票（日付残高を戻した明細）は探さない
                if (condition.StateCollection.Count == 0)
                {
                    where.Append(" AND NOT (h.\"State\" = ANY(").Append(Param(values, DeletedStates)).Append("))");
                }
                where.Append(" AND EXISTS (SELECT 1 FROM \"JournalData\" d WHERE d.\"JournalHeaderId\" = h.\"Id\"");
                if (condition.KmkId != 0)
                {
                    where.Append(" AND d.\"KmkId\" = ").Append(Param(values, condition.KmkId));
                }
                if (condition.HojoId != 0)
                {
                    where.Append(" AND d.\"HojoId\" = ").Append(Param(values, condition.HojoId));
                }
                if (condition.BuId != 0)
                {
                    where.Append(" AND d.\"BuId\" = ").Append(Param(values, condition.BuId));
                }
                where.Append(")");
            }
            // The values list now holds every parameter in the order its placeholder appears, so
            // callers append their own values after this call.
            return where.ToString();
        }

        #endregion
    }
}
