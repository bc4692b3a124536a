/*
 * Reads and writes the four financial-statement tables (header, layout, edit and notes) with
 * PostgreSQL SQL. Inserts go through InsertEntity with a fixed column list per table. Updates go
 * through UpdateEntity, naming only the columns a method may change. Queries build their WHERE
 * clause in HeaderWhere or LayoutWhere, which append parameter values to a list that the caller
 * turns into the argument array. Layout, edit and notes rows carry a FinancialStatementsHeaderId,
 * and edit rows also carry a FinancialStatementsLayoutId, so deletes run from child rows to the
 * header.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FinancialStatementsPattern のデータアクセスです。
    /// </summary>
    public class DAFinancialStatementsPattern : DAAccBase
    {
        #region constants

        /// <summary>決算書ヘッダーの列</summary>
        private static readonly string[] s_HeaderColumns = { "Name", "Pattern", "?TitleSetId", "Version" };

        /// <summary>決算書レイアウトの列</summary>
        private static readonly string[] s_LayoutColumns =
        {
            "FinancialStatementsHeaderId", "ReportType", "PaperType", "DisplayItemType", "ItemName", "ItemName2", "GroupCategory", "GroupCategory2",
            "GroupType", "GroupType2", "ReflectId", "GridNode", "DrCrMode", "DisplayMode", "Indent", "MoneyDisplayMode", "OrderNumber", "Layer",
            "CustomCalc", "Pattern", "Version",
        };

        /// <summary>決算書編集の列</summary>
        private static readonly string[] s_EditColumns =
        {
            "FinancialStatementsHeaderId", "FinancialStatementsLayoutId", "LayoutId", "EditItemType", "CalcStartKmkCode", "CalcEndKmkCode", "OrderNumber",
            "PaperType", "ReportType", "InsertPositionKmkCode", "MoneyDisplayMode", "ItemName", "ItemName2", "Text",
        };

        /// <summary>決算書注記の列</summary>
        private static readonly string[] s_NotesColumns = { "FinancialStatementsHeaderId", "PaperType", "DisplayMode", "OrderNumber", "ItemName", "Text" };

        #endregion

        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int codeLength)
        {
            // 科目コードを指す編集の列を新しい桁数まで先頭ゼロ詰めする（数字だけのコード）
            foreach (string column in new[] { "CalcStartKmkCode", "CalcEndKmkCode", "InsertPositionKmkCode" })
            {
                // The column name comes from the fixed three-name array and is joined into the SQL
                // text, while the target length is bound as @p0. The regex limits padding to
                // digit-only codes, and the length test skips codes that are already long enough,
                // which matters because lpad truncates longer strings. With codeLength 5, "123"
                // becomes "00123", while "A12" and "1234567" are left unchanged.
                this.ExecuteNonQuery("UPDATE \"FinancialStatementsEdit\" SET \"" + column + "\" = lpad(\"" + column + "\", @p0, '0') " +
                    "WHERE \"" + column + "\" ~ '^[0-9]+$' AND length(\"" + column + "\") < @p0", codeLength);
            }
        }

        /// <summary>BatchInsert_Edit</summary>
        public List<BEFinancialStatementsEdit> BatchInsert_Edit(List<BEFinancialStatementsEdit> financialStatementsEditList, out int affectedCount, bool forUpdate = false)
        {
            // 複製元の Id を残さず、新しい Id で登録する
            financialStatementsEditList.ForEach(edit =>
            {
                // The Id is cleared on the caller's own objects, and the same list instance is
                // returned, so the caller sees whatever InsertEdit leaves on each item.
                edit.Id = 0;
                this.InsertEdit(edit);
            });
            // The count is the list length, not a row count from the database, and an empty list
            // gives 0.
            affectedCount = financialStatementsEditList.Count;
            return financialStatementsEditList;
        }

        /// <summary>BatchInsert_Header</summary>
        public void BatchInsert_Header(List<BEFinancialStatementsHeader> financialStatementsHeaderList, ref int affectedCount)
        {
            // The ref count is never reset, so each header adds one to the caller's value; passing
            // in 3 with two headers leaves 5.
            foreach (BEFinancialStatementsHeader header in financialStatementsHeaderList)
            {
                // Unlike the other batch inserts, the header's Id is passed through as it stands.
                this.InsertHeader(header);
                affectedCount++;
            }
        }

        /// <summary>BatchInsert_Layout</summary>
        public List<BEFinancialStatementsLayout> BatchInsert_Layout(List<BEFinancialStatementsLayout> financialStatementsLayoutList, out int affectedCount, bool forUpdate = false)
        {
            // 複製元の Id を残さず、新しい Id で登録する（編集は戻り値の Id を指す）
            foreach (BEFinancialStatementsLayout layout in financialStatementsLayoutList)
            {
                // The loop runs in list order, and the caller's list is returned, so a caller
                // mapping old layouts to new ones can pair items by position.
                layout.Id = 0;
                this.InsertEntity("FinancialStatementsLayout", layout, s_LayoutColumns);
            }
            // Like BatchInsert_Edit, this is the number of items handed in, not the number of rows
            // the database reports.
            affectedCount = financialStatementsLayoutList.Count;
            return financialStatementsLayoutList;
        }

        /// <summary>BatchInsert_Notes</summary>
        public void BatchInsert_Notes(List<BEFinancialStatementsNotes> financialStatementsNotesList, ref int affectedCount, bool forUpdate = false)
        {
            foreach (BEFinancialStatementsNotes notes in financialStatementsNotesList)
            {
                notes.Id = 0;
                // InsertNotes always returns 1, so this adds the note count to whatever value the
                // caller passed in.
                affectedCount += this.InsertNotes(notes);
            }
        }

        /// <summary>BatchUpdateOrderNumber</summary>
        public void BatchUpdateOrderNumber(List<BEFinancialStatementsLayout> financialStatementsLayoutList, out int affectedCount)
        {
            // Unlike the ref counters above, this count starts from zero, so it reflects only this
            // call's updates.
            affectedCount = 0;
            foreach (BEFinancialStatementsLayout layout in financialStatementsLayoutList)
            {
                // Only OrderNumber is written, so a reordering leaves every other layout column as
                // stored.
                affectedCount += this.UpdateEntity("FinancialStatementsLayout", layout, "OrderNumber");
            }
        }

        /// <summary>BatchUpdateOrderNumberAndVersion</summary>
        public void BatchUpdateOrderNumberAndVersion(List<BEFinancialStatementsLayout> financialStatementsLayoutList, out int affectedCount)
        {
            affectedCount = 0;
            foreach (BEFinancialStatementsLayout layout in financialStatementsLayoutList)
            {
                // Version is written together with OrderNumber in a single update per layout.
                affectedCount += this.UpdateEntity("FinancialStatementsLayout", layout, "OrderNumber", "Version");
            }
        }

        /// <summary>ChangePattern</summary>
        public BEFinancialStatementsHeader ChangePattern(BEFinancialStatementsHeader financialStatementsHeader, ref int affectedCount)
        {
            // Only Pattern and Version are written, and the ref count is overwritten rather than
            // added to.
            affectedCount = this.UpdateEntity("FinancialStatementsHeader", financialStatementsHeader, "Pattern", "Version");
            return financialStatementsHeader;
        }

        /// <summary>DeleteAllTableData</summary>
        public void DeleteAllTableData()
        {
            // The statements run edits, notes, layouts, then headers, so rows holding a layout or
            // header Id go before the rows those Ids name.
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsEdit\"; DELETE FROM \"FinancialStatementsNotes\"; DELETE FROM \"FinancialStatementsLayout\"; DELETE FROM \"FinancialStatementsHeader\"");
        }

        /// <summary>DeleteEdit</summary>
        public int DeleteEdit(BEFinancialStatementsEdit financialStatementsEdit)
        {
            // Returns the number of rows removed, which is 0 when no edit has that Id.
            return this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsEdit\" WHERE \"Id\" = @p0", financialStatementsEdit.Id);
        }

        /// <summary>DeleteEdit</summary>
        public void DeleteEdit(List<int> editIdList)
        {
            // The list is bound as one array for ANY, so an empty list matches no rows and deletes
            // nothing.
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsEdit\" WHERE \"Id\" = ANY(@p0)", editIdList.ToArray());
        }

        /// <summary>DeleteEditByHeaderId</summary>
        public void DeleteEditByHeaderId(int beFinancialStatementsHeaderId)
        {
            // Removes every edit under the header, whatever layout each edit points to.
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsEdit\" WHERE \"FinancialStatementsHeaderId\" = @p0", beFinancialStatementsHeaderId);
        }

        /// <summary>DeleteLayoutByHeaderId</summary>
        public void DeleteLayoutByHeaderId(int beFinancialStatementsHeaderId)
        {
            // Delegates to DeleteLayout, so both names run the same statement.
            this.DeleteLayout(beFinancialStatementsHeaderId);
        }

        /// <summary>DeleteNotes</summary>
        public void DeleteNotes(int beFinancialStatementsHeaderId)
        {
            // Notes are removed for the header across all paper types.
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsNotes\" WHERE \"FinancialStatementsHeaderId\" = @p0", beFinancialStatementsHeaderId);
        }

        /// <summary>FindLayoutHeadItems</summary>
        public List<BEFinancialStatementsLayout> FindLayoutHeadItems(int pattern, int version)
        {
            // パターンと版の決算書の帳票ごとの先頭のレイアウト（帳票の見出し）
            return this.Query<BEFinancialStatementsLayout>(
                "SELECT DISTINCT ON (l.\"PaperType\") l.* FROM \"FinancialStatementsLayout\" l JOIN \"FinancialStatementsHeader\" h ON h.\"Id\" = l.\"FinancialStatementsHeaderId\" " +
                "WHERE h.\"Pattern\" = @p0 AND h.\"Version\" = @p1 ORDER BY l.\"PaperType\", l.\"OrderNumber\", l.\"Id\"", pattern, version);
        }

        /// <summary>FindNotesExist</summary>
        public bool FindNotesExist(int headerId, PaperType paperType)
        {
            // COUNT(*) comes back as a 64-bit value, which is why it goes through Convert.ToInt64
            // before the test against zero.
            return Convert.ToInt64(this.ExecuteScalar("SELECT COUNT(*) FROM \"FinancialStatementsNotes\" WHERE \"FinancialStatementsHeaderId\" = @p0 AND \"PaperType\" = @p1", headerId, paperType)) > 0;
        }

        /// <summary>InsertEdit</summary>
        public BEFinancialStatementsEdit InsertEdit(BEFinancialStatementsEdit financialStatementsEdit)
        {
            return this.InsertEntity("FinancialStatementsEdit", financialStatementsEdit, s_EditColumns);
        }

        /// <summary>InsertHeader</summary>
        public BEFinancialStatementsHeader InsertHeader(BEFinancialStatementsHeader financialStatementsHeader)
        {
            return this.InsertEntity("FinancialStatementsHeader", financialStatementsHeader, s_HeaderColumns);
        }

        /// <summary>InsertNotes</summary>
        public int InsertNotes(BEFinancialStatementsNotes financialStatementsNotes)
        {
            this.InsertEntity("FinancialStatementsNotes", financialStatementsNotes, s_NotesColumns);
            // The insert result is dropped, and the fixed 1 feeds the running count in
            // BatchInsert_Notes.
            return 1;
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEFinancialStatementsHeaderCondition financialStatementsHeaderCondition)
        {
            // HeaderWhere fills this list while the SQL string is built, and C# evaluates that
            // argument before values.ToArray(), so the array already holds the parameters.
            List<object> values = new List<object>();
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"FinancialStatementsHeader\"" + HeaderWhere(financialStatementsHeaderCondition, values), values.ToArray()));
        }

        /// <summary>SelectEdit</summary>
        public List<BEFinancialStatementsEdit> SelectEdit(BEFinancialStatementsLayoutAndEditCondition financialStatementsLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            // Passing "FinancialStatementsLayoutId" as the Id column makes the condition's Id
            // collection select edits by the layout they belong to.
            return this.Query<BEFinancialStatementsEdit>("SELECT * FROM \"FinancialStatementsEdit\"" + LayoutWhere(financialStatementsLayoutAndEditCondition, values, "FinancialStatementsLayoutId") +
                " ORDER BY \"FinancialStatementsLayoutId\", \"OrderNumber\", \"Id\"", values.ToArray());
        }

        /// <summary>SelectHeader</summary>
        public List<BEFinancialStatementsHeader> SelectHeader(BEFinancialStatementsHeaderCondition financialStatementsHeaderCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // With forUpdate, FOR UPDATE locks the matched header rows until the surrounding
            // transaction ends.
            return this.Query<BEFinancialStatementsHeader>("SELECT * FROM \"FinancialStatementsHeader\"" + HeaderWhere(financialStatementsHeaderCondition, values) +
                " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectLayout</summary>
        public List<BEFinancialStatementsLayout> SelectLayout(BEFinancialStatementsLayoutAndEditCondition financialStatementsLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            // A null condition is replaced by a default one, so OrderBy can be read and
            // LayoutWhere never sees null from here.
            BEFinancialStatementsLayoutAndEditCondition condition = financialStatementsLayoutAndEditCondition ?? new BEFinancialStatementsLayoutAndEditCondition();
            // Both Id and OldLayoutIdAsc give plain Id order, and every other value sorts by
            // report, paper, order number, then Id.
            string orderBy = condition.OrderBy == BEFinancialStatementsLayoutAndEditCondition.OrderByType.Id || condition.OrderBy == BEFinancialStatementsLayoutAndEditCondition.OrderByType.OldLayoutIdAsc
                ? " ORDER BY \"Id\"" : " ORDER BY \"ReportType\", \"PaperType\", \"OrderNumber\", \"Id\"";
            return this.Query<BEFinancialStatementsLayout>("SELECT * FROM \"FinancialStatementsLayout\"" + LayoutWhere(condition, values, "Id") + orderBy, values.ToArray());
        }

        /// <summary>SelectNotes</summary>
        public List<BEFinancialStatementsNotes> SelectNotes(BEFinancialStatementsLayoutAndEditCondition financialStatementsLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            List<string> where = new List<string>();
            // A header Id of 0 means no filter, so notes from every header are returned.
            if (financialStatementsLayoutAndEditCondition != null && financialStatementsLayoutAndEditCondition.FinancialStatementsHeaderId != 0)
            {
                where.Add(Compare("FinancialStatementsHeaderId", WhereQueryOperator.Equal, values, financialStatementsLayoutAndEditCondition.FinancialStatementsHeaderId));
            }
            return this.Query<BEFinancialStatementsNotes>("SELECT * FROM \"FinancialStatementsNotes\"" + Where(where) + " ORDER BY \"OrderNumber\", \"Id\"", values.ToArray());
        }

        /// <summary>UpdateEdit</summary>
        public BEFinancialStatementsEdit UpdateEdit(BEFinancialStatementsEdit financialStatementsEdit, out int affectedCount)
        {
            // Every column in s_EditColumns is written, so fields left unset on the entity
            // overwrite the stored values.
            affectedCount = this.UpdateEntity("FinancialStatementsEdit", financialStatementsEdit, s_EditColumns);
            return financialStatementsEdit;
        }

        /// <summary>UpdateHeader</summary>
        public BEFinancialStatementsHeader UpdateHeader(BEFinancialStatementsHeader financialStatementsHeader, out int affectedCount)
        {
            // The header's Pattern, TitleSetId and Version are rewritten together with Name.
            affectedCount = this.UpdateEntity("FinancialStatementsHeader", financialStatementsHeader, s_HeaderColumns);
            return financialStatementsHeader;
        }

        /// <summary>DeleteLayout</summary>
        public void DeleteLayout(int financialStatementsHeaderId)
        {
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsLayout\" WHERE \"FinancialStatementsHeaderId\" = @p0", financialStatementsHeaderId);
        }

        /// <summary>DeleteHeader</summary>
        public void DeleteHeader(BEFinancialStatementsHeader financialStatementsHeader)
        {
            this.ExecuteNonQuery("DELETE FROM \"FinancialStatementsHeader\" WHERE \"Id\" = @p0", financialStatementsHeader.Id);
        }

        #region private methods

        /// <summary>
        /// 決算書ヘッダーの検索条件（Id、データパターン。0 は指定なし）
        /// </summary>
        private static string HeaderWhere(BEFinancialStatementsHeaderCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // Each field set to a non-zero value adds one comparison, and a null condition adds
            // none.
            if (condition != null && condition.Id != 0)
            {
                where.Add(Compare("Id", WhereQueryOperator.Equal, values, condition.Id));
            }
            if (condition != null && condition.DataPattern != 0)
            {
                where.Add(Compare("Pattern", WhereQueryOperator.Equal, values, condition.DataPattern));
            }
            return Where(where);
        }

        /// <summary>
        /// レイアウト・編集の検索条件（決算書ヘッダー、Id（編集はレイアウトの Id）、用紙区分、帳票区分）
        /// </summary>
        private static string LayoutWhere(BEFinancialStatementsLayoutAndEditCondition condition, List<object> values, string idColumn)
        {
            List<string> where = new List<string>();
            if (condition == null)
            {
                // With no condition, the query has no WHERE clause at all.
                return string.Empty;
            }
            // The header filter is always handed to AddIdFilter with its operator, even at None,
            // whereas the Id and paper-type filters below are skipped at None.
            AddIdFilter(where, values, "FinancialStatementsHeaderId", condition.FinancialStatementsHeaderIdOperator, condition.FinancialStatementsHeaderId, null);
            if (condition.IdOperator != WhereQueryOperator.None)
            {
                // A single value of 0 is passed, so only IdCollection supplies the Ids compared
                // against idColumn.
                AddIdFilter(where, values, idColumn, condition.IdOperator, 0, condition.IdCollection);
            }
            if (condition.PaperTypeOperator != WhereQueryOperator.None)
            {
                where.Add(Compare("PaperType", condition.PaperTypeOperator, values, condition.PaperTypeCollection.ConvertAll(paperType => (int)paperType)));
            }
            // A non-default ReportType filters even without an operator, falling back to Equal;
            // for example, operator None with a set report type gives "ReportType" = value.
            if (condition.ReportTypeOperator != WhereQueryOperator.None || condition.ReportType != default(BookType))
            {
                where.Add(Compare("ReportType", condition.ReportTypeOperator == WhereQueryOperator.None ? WhereQueryOperator.Equal : condition.ReportTypeOperator, values, condition.ReportType));
            }
            return Where(where);
        }

        #endregion
    }
}
