/*
 * Reads and writes the cash-flow pattern tables: headers, their layout rows, and edit rows tied to
 * a header and a layout. Inserts and updates go through InsertEntity and UpdateEntity with the
 * fixed column arrays declared here. Searches build their WHERE text through HeaderWhere or
 * LayoutWhere, filling a values list that is passed along with the SQL. The batch methods insert
 * one entity at a time and report the input list's length as the affected count.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// CashFlowPattern のデータアクセスです。
    /// </summary>
    public class DACashFlowPattern : DAAccBase
    {
        #region constants

        /// <summary>キャッシュ・フローヘッダーの列</summary>
        private static readonly string[] s_HeaderColumns = { "Name", "Pattern", "?TitleSetId", "Version" };

        /// <summary>キャッシュ・フローレイアウトの列</summary>
        private static readonly string[] s_LayoutColumns = { "CashFlowHeaderId", "DisplayItemType", "AttributeType", "OrderNumber", "ItemName", "Indent", "Pattern", "Version" };

        /// <summary>キャッシュ・フロー編集の列</summary>
        private static readonly string[] s_EditColumns = { "CashFlowHeaderId", "CashFlowLayoutId", "EditItemType", "InsertPositionCode", "OrderNumber", "ItemName" };

        #endregion

        /// <summary>BatchErase</summary>
        public void BatchErase()
        {
            // Deletes edits, then layouts, then headers, so the rows that point at a header
            // through CashFlowHeaderId go before the header itself. Every row of all three tables
            // is removed.
            this.ExecuteNonQuery("DELETE FROM \"CashFlowEdit\"; DELETE FROM \"CashFlowLayout\"; DELETE FROM \"CashFlowHeader\"");
        }

        /// <summary>BatchInsertEdit</summary>
        public void BatchInsertEdit(List<BECashFlowEdit> cashFlowEditList, out int affectedCount)
        {
            // affectedCount is the list length, not a sum of per-row results. An empty list gives
            // 0.
            cashFlowEditList.ForEach(edit => this.InsertEntity("CashFlowEdit", edit, s_EditColumns));
            affectedCount = cashFlowEditList.Count;
        }

        /// <summary>BatchInsertHeader</summary>
        public void BatchInsertHeader(List<BECashFlowHeader> cashFlowHeaderList, out int affectedCount)
        {
            // As with edits, the count is taken from the list, and each header is written with
            // Name, Pattern, TitleSetId and Version.
            cashFlowHeaderList.ForEach(header => this.InsertEntity("CashFlowHeader", header, s_HeaderColumns));
            affectedCount = cashFlowHeaderList.Count;
        }

        /// <summary>BatchInsertLayout</summary>
        public void BatchInsertLayout(List<BECashFlowLayout> cashFlowLayoutList, out int affectedCount)
        {
            // The layout columns include CashFlowHeaderId, so each layout must already carry its
            // header's id before this runs.
            cashFlowLayoutList.ForEach(layout => this.InsertEntity("CashFlowLayout", layout, s_LayoutColumns));
            affectedCount = cashFlowLayoutList.Count;
        }

        /// <summary>ChangePattern</summary>
        public BECashFlowHeader ChangePattern(BECashFlowHeader cashFlowHeader, out int affectedCount)
        {
            // Writes only Pattern and Version; any other changed header fields in the entity are
            // not saved. The same instance is returned.
            affectedCount = this.UpdateEntity("CashFlowHeader", cashFlowHeader, "Pattern", "Version");
            return cashFlowHeader;
        }

        /// <summary>DeleteEdit</summary>
        public int DeleteEdit(BECashFlowEdit cashFlowEdit)
        {
            // Matches on Id alone and returns the number of rows removed, which is 0 if the edit
            // is already gone.
            return this.ExecuteNonQuery("DELETE FROM \"CashFlowEdit\" WHERE \"Id\" = @p0", cashFlowEdit.Id);
        }

        /// <summary>DeleteHeadersEdit</summary>
        public void DeleteHeadersEdit(int beCashFlowHeaderId)
        {
            // Removes every edit of one header, leaving the header and its layout rows.
            this.ExecuteNonQuery("DELETE FROM \"CashFlowEdit\" WHERE \"CashFlowHeaderId\" = @p0", beCashFlowHeaderId);
        }

        /// <summary>DeleteHeadersLayout</summary>
        public void DeleteHeadersLayout(int beCashFlowHeaderId)
        {
            // Removes every layout row of one header. The header's edits carry a CashFlowLayoutId
            // and are handled separately by DeleteHeadersEdit.
            this.ExecuteNonQuery("DELETE FROM \"CashFlowLayout\" WHERE \"CashFlowHeaderId\" = @p0", beCashFlowHeaderId);
        }

        /// <summary>InsertEdit</summary>
        public BECashFlowEdit InsertEdit(BECashFlowEdit cashFlowEdit)
        {
            // Returns whatever InsertEntity returns for the entity.
            return this.InsertEntity("CashFlowEdit", cashFlowEdit, s_EditColumns);
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BECashFlowPatternCondition cashFlowPatternCondition)
        {
            List<object> values = new List<object>();
            // Uses the same HeaderWhere as SelectHeader, so the count matches the rows that
            // SelectHeader would return. A null condition or an Id of 0 counts every header.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"CashFlowHeader\"" + HeaderWhere(cashFlowPatternCondition, values), values.ToArray()));
        }

        /// <summary>SelectEdit</summary>
        public List<BECashFlowEdit> SelectEdit(BECashFlowLayoutAndEditCondition cashFlowLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            // Edits are grouped by layout, then ordered by OrderNumber, with Id breaking ties so
            // the order is stable.
            return this.Query<BECashFlowEdit>("SELECT * FROM \"CashFlowEdit\"" + LayoutWhere(cashFlowLayoutAndEditCondition, values) +
                " ORDER BY \"CashFlowLayoutId\", \"OrderNumber\", \"Id\"", values.ToArray());
        }

        /// <summary>SelectHeader</summary>
        public List<BECashFlowHeader> SelectHeader(BECashFlowPatternCondition cashFlowPatternCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // With forUpdate, PostgreSQL's FOR UPDATE locks the returned header rows until the
            // current transaction ends.
            return this.Query<BECashFlowHeader>("SELECT * FROM \"CashFlowHeader\"" + HeaderWhere(cashFlowPatternCondition, values) + " ORDER BY \"Id\"" +
                (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectLayout</summary>
        public List<BECashFlowLayout> SelectLayout(BECashFlowLayoutAndEditCondition cashFlowLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            // Layout rows follow OrderNumber, with Id as the tie-breaker.
            return this.Query<BECashFlowLayout>("SELECT * FROM \"CashFlowLayout\"" + LayoutWhere(cashFlowLayoutAndEditCondition, values) +
                " ORDER BY \"OrderNumber\", \"Id\"", values.ToArray());
        }

        /// <summary>UpdateEdit</summary>
        public BECashFlowEdit UpdateEdit(BECashFlowEdit cashFlowEdit, out int affectedCount)
        {
            // All edit columns are written, including CashFlowHeaderId and CashFlowLayoutId, so
            // the update can also move an edit to another layout.
            affectedCount = this.UpdateEntity("CashFlowEdit", cashFlowEdit, s_EditColumns);
            return cashFlowEdit;
        }

        /// <summary>UpdateHeader</summary>
        public BECashFlowHeader UpdateHeader(BECashFlowHeader cashFlowHeader, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("CashFlowHeader", cashFlowHeader, s_HeaderColumns);
            return cashFlowHeader;
        }

        #region private methods

        /// <summary>
        /// ヘッダーの検索条件（Id。0 は指定なし）
        /// </summary>
        private static string HeaderWhere(BECashFlowPatternCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // A null condition or an Id of 0 adds no filter, so every header matches.
            if (condition != null && condition.Id != 0)
            {
                where.Add(Compare("Id", WhereQueryOperator.Equal, values, condition.Id));
            }
            return Where(where);
        }

        /// <summary>
        /// レイアウト・編集の検索条件（ヘッダー。演算子の指定がなければ 0 以外のヘッダー Id と等しい行）
        /// </summary>
        private static string LayoutWhere(BECashFlowLayoutAndEditCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // A null condition adds no header filter, so every layout or edit row is returned.
            if (condition != null)
            {
                AddIdFilter(where, values, "CashFlowHeaderId", condition.CashFlowHeaderIdOperator, condition.CashFlowHeaderId, null);
            }
            return Where(where);
        }

        #endregion
    }
}
