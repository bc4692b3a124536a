/*
 * Manages trial balance patterns across three tables: TrialBalanceHeader for each pattern,
 * TrialBalanceLayout for its ordered lines, and TrialBalanceEdit for account-based edits such as
 * combining, expanding or inserting at account codes. Rows are inserted through the base class's
 * InsertEntity with the column lists in the private region, and headers and edits are updated the
 * same way. Deletes are written by hand for each key. Selects share two WHERE builders:
 * HeaderWhere for headers, and LayoutWhere for both layouts and edits. DeleteHeader touches only
 * the header table; DeleteLayout and DeleteEditFromHeaderId remove a header's layouts and edits.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TrialBalancePattern のデータアクセスです。
    /// </summary>
    public class DATrialBalancePattern : DAAccBase
    {
        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int codeLength)
        {
            // All three account code columns of TrialBalanceEdit are padded, one UPDATE each.
            foreach (string column in new[] { "CalcStartKmkCode", "CalcEndKmkCode", "InsertPositionKmkCode" })
            {
                // Codes shorter than codeLength are left-padded with zeros. For example, with
                // codeLength 4, "12" becomes "0012", while "1234" and empty strings are left alone
                // by the length range 1 to 3. @p0 appears twice but binds the one value.
                this.ExecuteNonQuery("UPDATE \"TrialBalanceEdit\" SET \"" + column + "\" = lpad(\"" + column + "\", @p0, '0') WHERE length(\"" + column + "\") BETWEEN 1 AND @p0 - 1", codeLength);
            }
        }

        /// <summary>BatchInsertLayout</summary>
        public List<BETrialBalanceLayout> BatchInsertLayout(List<BETrialBalanceLayout> trialBalanceLayoutList, out int affectedCount)
        {
            // Layouts are inserted one by one through InsertLayout.
            trialBalanceLayoutList.ForEach(this.InsertLayout);
            // affectedCount is the list length, not a count reported by the inserts.
            affectedCount = trialBalanceLayoutList.Count;
            return trialBalanceLayoutList;
        }

        /// <summary>BatchUpdateOrderNumberAndVersion</summary>
        public List<BETrialBalanceLayout> BatchUpdateOrderNumberAndVersion(List<BETrialBalanceLayout> trialBalanceLayoutList, out int affectedCount)
        {
            // The count starts at 0 and sums the rows each UPDATE reports.
            affectedCount = 0;
            foreach (BETrialBalanceLayout layout in trialBalanceLayoutList)
            {
                // Only OrderNumber and Version change, matched by Id; the other layout columns are
                // left as they are.
                affectedCount += this.ExecuteNonQuery("UPDATE \"TrialBalanceLayout\" SET \"OrderNumber\" = @p0, \"Version\" = @p1, \"UpdateTime\" = now() WHERE \"Id\" = @p2", layout.OrderNumber, layout.Version, layout.Id);
            }
            return trialBalanceLayoutList;
        }

        /// <summary>DeleteEditForCombine</summary>
        public void DeleteEditForCombine(int combineForKmkId, int headerId)
        {
            // Removes only edits that combine into the given account within one header.
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceEdit\" WHERE \"CombineForKmkId\" = @p0 AND \"TrialBalanceHeaderId\" = @p1", combineForKmkId, headerId);
        }

        /// <summary>DeleteEditForCombineWrapper</summary>
        public void DeleteEditForCombineWrapper(int kmkId)
        {
            // Across every header, removes edits where the account is either the combine target or
            // the combine source; the one parameter serves both.
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceEdit\" WHERE \"CombineForKmkId\" = @p0 OR \"CombineFromKmkId\" = @p0", kmkId);
        }

        /// <summary>DeleteEditFromEditId</summary>
        public void DeleteEditFromEditId(int id)
        {
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceEdit\" WHERE \"Id\" = @p0", id);
        }

        /// <summary>DeleteEditFromExpandKmkIdWrapper</summary>
        public void DeleteEditFromExpandKmkIdWrapper(int kmkId)
        {
            // Removes the expand edits of this account across every header.
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceEdit\" WHERE \"ExpandKmkId\" = @p0", kmkId);
        }

        /// <summary>DeleteEditFromHeaderId</summary>
        public void DeleteEditFromHeaderId(int beHeaderId)
        {
            // Removes every edit belonging to one header.
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceEdit\" WHERE \"TrialBalanceHeaderId\" = @p0", beHeaderId);
        }

        /// <summary>DeleteHeader</summary>
        public void DeleteHeader(int beHeaderId)
        {
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceHeader\" WHERE \"Id\" = @p0", beHeaderId);
        }

        /// <summary>DeleteLayout</summary>
        public void DeleteLayout(int beHeaderId)
        {
            // Removes every layout line belonging to one header.
            this.ExecuteNonQuery("DELETE FROM \"TrialBalanceLayout\" WHERE \"TrialBalanceHeaderId\" = @p0", beHeaderId);
        }

        /// <summary>InsertEdit</summary>
        public BETrialBalanceEdit InsertEdit(BETrialBalanceEdit trialBalanceEdit)
        {
            return this.InsertEntity("TrialBalanceEdit", trialBalanceEdit, EditColumns);
        }

        /// <summary>InsertHeader</summary>
        public BETrialBalanceHeader InsertHeader(BETrialBalanceHeader trialBalanceHeader)
        {
            return this.InsertEntity("TrialBalanceHeader", trialBalanceHeader, HeaderColumns);
        }

        /// <summary>InsertLayout</summary>
        public void InsertLayout(BETrialBalanceLayout trialBalanceLayout)
        {
            // The result of InsertEntity is dropped, giving this method the void shape that
            // ForEach in BatchInsertLayout takes.
            this.InsertEntity("TrialBalanceLayout", trialBalanceLayout, LayoutColumns);
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BETrialBalancePatternCondition trialBalancePatternCondition)
        {
            List<object> values = new List<object>();
            // Uses the same filter as SelectHeader, so the count matches what SelectHeader would
            // return.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"TrialBalanceHeader\"" + HeaderWhere(trialBalancePatternCondition, values), values.ToArray()));
        }

        /// <summary>SelectEdit</summary>
        public List<BETrialBalanceEdit> SelectEdit(BETrialBalanceLayoutAndEditCondition trialBalanceLayoutAndEditCondition)
        {
            List<object> values = new List<object>();
            // Edits are ordered by OrderNumber and then Id, and unlike SelectLayout there is no
            // row lock option.
            return this.Query<BETrialBalanceEdit>("SELECT * FROM \"TrialBalanceEdit\"" + LayoutWhere(trialBalanceLayoutAndEditCondition, values) + " ORDER BY \"OrderNumber\", \"Id\"", values.ToArray());
        }

        /// <summary>SelectHeader</summary>
        public List<BETrialBalanceHeader> SelectHeader(BETrialBalancePatternCondition trialBalancePatternCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Headers are ordered by Id; forUpdate locks the rows read.
            return this.Query<BETrialBalanceHeader>("SELECT * FROM \"TrialBalanceHeader\"" + HeaderWhere(trialBalancePatternCondition, values) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectLayout</summary>
        public List<BETrialBalanceLayout> SelectLayout(BETrialBalanceLayoutAndEditCondition trialBalanceLayoutAndEditCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Layout lines come back in OrderNumber order, with Id breaking ties.
            return this.Query<BETrialBalanceLayout>("SELECT * FROM \"TrialBalanceLayout\"" + LayoutWhere(trialBalanceLayoutAndEditCondition, values) + " ORDER BY \"OrderNumber\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>UpdateEdit</summary>
        public BETrialBalanceEdit UpdateEdit(BETrialBalanceEdit trialBalanceEdit, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("TrialBalanceEdit", trialBalanceEdit, EditColumns);
            return trialBalanceEdit;
        }

        /// <summary>UpdateHeader</summary>
        public BETrialBalanceHeader UpdateHeader(BETrialBalanceHeader trialBalanceHeader, out int affectedCount)
        {
            // Layouts have no counterpart to this full update; only their order number and version
            // are updated, in BatchUpdateOrderNumberAndVersion.
            affectedCount = this.UpdateEntity("TrialBalanceHeader", trialBalanceHeader, HeaderColumns);
            return trialBalanceHeader;
        }

        /// <summary>レイアウトの物理テーブル名</summary>
        public string PhysicalTableNameLayout => "TrialBalanceLayout";

        #region private methods

        /// <summary>ヘッダーの書き込む列（Id・UpdateTime 以外）</summary>
        private static readonly string[] HeaderColumns = { "?TitleSetId", "Name", "Pattern", "Version" };

        /// <summary>レイアウトの書き込む列（Id 以外）</summary>
        private static readonly string[] LayoutColumns = { "TrialBalanceHeaderId", "Pattern", "PaperType", "OrderNumber", "ParentId", "DisplayItemType", "GroupCategory", "GroupType", "DrCrMode", "ItemCode", "ItemName", "AccountFormOutType", "AccountFormVerticalHeading", "ComponentRatioDivId", "Version" };

        /// <summary>編集の書き込む列（Id・UpdateTime 以外）</summary>
        private static readonly string[] EditColumns = { "TrialBalanceHeaderId", "TrialBalanceLayoutId", "PaperType", "OrderNumber", "ParentId", "DisplayItemType", "DrCrMode", "ItemName", "InsertPositionKmkCode", "CalcStartKmkCode", "CalcEndKmkCode", "CombineForKmkId", "CombineFromKmkId", "ExpandKmkId", "RatioClass" };

        /// <summary>
        /// ヘッダーの検索条件（ID、データパターン）
        /// </summary>
        private static string HeaderWhere(BETrialBalancePatternCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // A null condition gives no conditions at all, so every header is matched.
            if (condition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, condition.Id, null);
                // The data pattern goes through the same single-value filter helper as the id,
                // against the Pattern column.
                AddIdFilter(where, values, "Pattern", WhereQueryOperator.None, condition.DataPattern, null);
            }
            return Where(where);
        }

        /// <summary>
        /// レイアウト・編集の検索条件（ヘッダー ID、用紙区分）
        /// </summary>
        private static string LayoutWhere(BETrialBalanceLayoutAndEditCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            if (condition != null)
            {
                // The header id is passed as a single value with operator None and no collection.
                AddIdFilter(where, values, "TrialBalanceHeaderId", WhereQueryOperator.None, condition.TrialBalanceHeaderId, null);
                // For the collection operators PaperTypeCollection must not be null. Paper types
                // are bound as their int values, in the collection as well as in the single-value
                // case below.
                if (condition.PaperTypeOperator == WhereQueryOperator.In || condition.PaperTypeOperator == WhereQueryOperator.NotIn || condition.PaperTypeOperator == WhereQueryOperator.Or)
                {
                    // Or は用紙のどれか（In と同じ）
                    where.Add(Compare("PaperType", condition.PaperTypeOperator == WhereQueryOperator.Or ? WhereQueryOperator.In : condition.PaperTypeOperator, values, condition.PaperTypeCollection.ConvertAll(paperType => (int)paperType)));
                }
                else if (condition.PaperTypeOperator != WhereQueryOperator.None)
                {
                    where.Add(Compare("PaperType", condition.PaperTypeOperator, values, (int)condition.PaperType));
                }
            }
            // Both layouts and edits are filtered through this same clause.
            return Where(where);
        }

        #endregion
    }
}
