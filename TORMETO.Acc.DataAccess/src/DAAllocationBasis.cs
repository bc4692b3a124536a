/*
 * Stores allocation bases as a header row in AllocationBasis plus ordered rows in
 * AllocationBasisEntry, and keeps the two tables in step. Writes go header first, then
 * InsertEntries rebuilds the entries, stamping each with the header Id and a 1-based line number.
 * Deletes go the other way, removing entries before the header. Reads load headers in code order,
 * then fetch every entry for them in one query and split the entries per header in memory. The
 * remaining methods check for, clear or remove references from bases to Kmk, Bu and
 * calculated-item rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// AllocationBasis のデータアクセスです。
    /// </summary>
    public class DAAllocationBasis : DAAccBase
    {
        #region constants

        /// <summary>配賦基準の見出しの列（ID を除く。参照 ID の 0 は NULL）</summary>
        private static readonly string[] s_Columns = new string[]
        {
            "Code", "Name", "Kana", "AllocationBasis", "?AllocationCalculatedItemId", "?KmkId", "GroupType", "OrgId", "PaperType",
        };

        #endregion

        #region public methods

        /// <summary>配賦基準を内容と一緒に一括登録します。</summary>
        public List<BEAllocationBasis> BatchInsert(List<BEAllocationBasis> allocationBasisList)
        {
            // Each item goes through InsertWrapper, so the returned list holds the same objects,
            // with their entries renumbered from 1.
            allocationBasisList.ForEach(item => this.InsertWrapper(item));
            return allocationBasisList;
        }

        /// <summary>配賦基準の元付け ID を更新します。</summary>
        public List<BEAllocationBasis> BatchUpdateOrgId(List<BEAllocationBasis> allocationBasisList)
        {
            // Only the OrgId column is written for each item; the entries are left untouched.
            allocationBasisList.ForEach(item => this.UpdateEntity("AllocationBasis", item, "OrgId"));
            return allocationBasisList;
        }

        /// <summary>配賦基準のコードを変更します。</summary>
        public BEAllocationBasis ChangeCode(BEAllocationBasis allocationBasis, out int affectedCount)
        {
            // Only Code is written, and affectedCount is whatever UpdateEntity returns for the
            // header row.
            affectedCount = this.UpdateEntity("AllocationBasis", allocationBasis, "Code");
            return allocationBasis;
        }

        /// <summary>部門の配賦基準内容を削除します（denial なら部門以外の内容を削除します）。</summary>
        public void DeleteRefBuAllocationCalculatedItem(int value, bool forUpdate)
        {
            // When forUpdate is true, entries whose BuId differs from value are deleted, and a
            // null BuId counts as 0. When it is false, only entries of that Bu are deleted.
            // Example: value 4, forUpdate true, entries with BuId 4, 7 and null: the 7 and null
            // entries are deleted.
            this.ExecuteNonQuery("DELETE FROM \"AllocationBasisEntry\" WHERE " + (forUpdate ? "COALESCE(\"BuId\", 0) <> @p0" : "\"BuId\" = @p0"), value);
        }

        /// <summary>配賦基準を内容と一緒に削除します。</summary>
        public void DeleteWrapper(BEAllocationBasis allocationBasis)
        {
            // Entries are deleted before the header, so no entry is left pointing at an Id that
            // has been removed.
            this.ExecuteNonQuery("DELETE FROM \"AllocationBasisEntry\" WHERE \"AllocationBasisId\" = @p0", allocationBasis.Id);
            this.ExecuteNonQuery("DELETE FROM \"AllocationBasis\" WHERE \"Id\" = @p0", allocationBasis.Id);
        }

        /// <summary>配賦基準を登録し、内容を一覧の順の行番号で登録します。</summary>
        public BEAllocationBasis InsertWrapper(BEAllocationBasis allocationBasis)
        {
            // InsertEntries reads allocationBasis.Id, so the header insert has to run first.
            this.InsertEntity("AllocationBasis", allocationBasis, s_Columns);
            this.InsertEntries(allocationBasis);
            return allocationBasis;
        }

        /// <summary>配賦基準を内容と一緒に取得します。</summary>
        public List<BEAllocationBasis> Select(BEAllocationBasisCondition arg)
        {
            return this.SelectWrapper(arg);
        }

        /// <summary>配賦基準が貸借区分「貸借」の科目を使っているかどうかを返します。</summary>
        public bool SelectContainsCRKmk()
        {
            // Returns true as soon as any base's KmkId points to a Kmk whose DrCrMode is Both.
            // LIMIT 1 stops at the first match, and a null scalar means no row came back.
            return this.ExecuteScalar("SELECT 1 FROM \"AllocationBasis\" a JOIN \"Kmk\" k ON k.\"Id\" = a.\"KmkId\" WHERE k.\"DrCrMode\" = @p0 LIMIT 1", DrCrMode.Both) != null;
        }

        /// <summary>配賦基準が科目・部門・実績計算項目を使っているかどうかを返します。</summary>
        public bool SelectContainsMaster(EntryItemType entryItemType, int masterId)
        {
            string sql;
            // Kmk and calculated-item references live on the header, while Bu references live only
            // on entries, so each case queries a different table. Any other type returns false
            // without running a query.
            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    sql = "SELECT 1 FROM \"AllocationBasis\" WHERE \"KmkId\" = @p0";
                    break;
                case EntryItemType.Bu:
                    sql = "SELECT 1 FROM \"AllocationBasisEntry\" WHERE \"BuId\" = @p0";
                    break;
                case EntryItemType.AllocationCalculatedItem:
                    sql = "SELECT 1 FROM \"AllocationBasis\" WHERE \"AllocationCalculatedItemId\" = @p0";
                    break;
                default:
                    return false;
            }
            // LIMIT 1 is appended to whichever query was chosen, and masterId binds to @p0.
            return this.ExecuteScalar(sql + " LIMIT 1", masterId) != null;
        }

        /// <summary>条件に合う配賦基準の件数を返します。</summary>
        public int SelectCount(BEAllocationBasisCondition allocationBasisCondition)
        {
            List<object> values = new List<object>();
            // Filter fills values while it builds the clauses. C# evaluates arguments left to
            // right, so values.ToArray() sees the filled list.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"AllocationBasis\"" + Where(Filter(allocationBasisCondition, values)), values.ToArray()));
        }

        /// <summary>条件（ID）に合う配賦基準をコードの順に、内容を行番号の順に付けて取得します。</summary>
        public List<BEAllocationBasis> SelectWrapper(BEAllocationBasisCondition allocationBasisCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // When forUpdate is true, FOR UPDATE locks the header rows read here until the
            // transaction ends. The entry rows fetched below are not locked.
            List<BEAllocationBasis> list = this.Query<BEAllocationBasis>("SELECT * FROM \"AllocationBasis\"" + Where(Filter(allocationBasisCondition, values)) + " ORDER BY \"Code\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            // With no headers, the entry query is skipped entirely.
            if (list.Count > 0)
            {
                // A single query loads the entries for all headers at once. Because FindAll keeps
                // the query's order, ORDER BY LineNumber leaves each header's list in line order.
                List<BEAllocationBasisEntry> entries = this.Query<BEAllocationBasisEntry>("SELECT * FROM \"AllocationBasisEntry\" WHERE \"AllocationBasisId\" = ANY(@p0) ORDER BY \"LineNumber\"", list.ConvertAll(item => item.Id).ToArray());
                list.ForEach(item => item.AllocationBasisEntryList = entries.FindAll(entry => entry.AllocationBasisId == item.Id));
            }
            return list;
        }

        /// <summary>配賦基準を手入力（科目・集計グループ・実績計算項目の参照なし）に変更します。</summary>
        public void UpdateRefAllocationBasisToManual(List<int> intList)
        {
            // Rows are matched by base Id. KmkId and AllocationCalculatedItemId are cleared,
            // GroupType is reset to 0, and UpdateTime takes the database clock. The entries stay
            // as they are.
            this.ExecuteNonQuery("UPDATE \"AllocationBasis\" SET \"AllocationBasis\" = @p0, \"KmkId\" = NULL, \"AllocationCalculatedItemId\" = NULL, \"GroupType\" = 0, \"UpdateTime\" = now() WHERE \"Id\" = ANY(@p1)",
                AllocationBasis.Manual, intList.ToArray());
        }

        /// <summary>実績計算項目を使う配賦基準を手入力に変更します。</summary>
        public void UpdateRefAllocationCalculatedItemToManual(List<int> intList)
        {
            // Unlike the method above, rows are matched by the calculated-item Id they use rather
            // than by base Id, and KmkId and GroupType are kept.
            this.ExecuteNonQuery("UPDATE \"AllocationBasis\" SET \"AllocationBasis\" = @p0, \"AllocationCalculatedItemId\" = NULL, \"UpdateTime\" = now() WHERE \"AllocationCalculatedItemId\" = ANY(@p1)",
                AllocationBasis.Manual, intList.ToArray());
        }

        /// <summary>部門の内容（denial なら部門以外の内容）を除くと内容のなくなる配賦基準を削除します。</summary>
        public void UpdateRefBuAllocationBasisHeader(int value, bool forUpdate)
        {
            // remains is correlated to the alias a defined in empty. When forUpdate is true, a
            // base is empty when none of its entries has BuId value. When it is false, a base is
            // empty when every entry has that Bu, with a null BuId counting as 0. Bases with no
            // entries at all match in both modes.
            string remains = "SELECT 1 FROM \"AllocationBasisEntry\" e WHERE e.\"AllocationBasisId\" = a.\"Id\" AND " + (forUpdate ? "e.\"BuId\" = @p0" : "COALESCE(e.\"BuId\", 0) <> @p0");
            string empty = "SELECT a.\"Id\" FROM \"AllocationBasis\" a WHERE NOT EXISTS (" + remains + ")";
            // Entries are deleted first. The second statement evaluates empty again, and the bases
            // just stripped of entries still match it, so it removes the same headers. Example:
            // forUpdate false, value 3, base A with entries {3} and base B with {3, 5}: A and its
            // entry go, and B is left untouched.
            this.ExecuteNonQuery("DELETE FROM \"AllocationBasisEntry\" WHERE \"AllocationBasisId\" IN (" + empty + ")", value);
            this.ExecuteNonQuery("DELETE FROM \"AllocationBasis\" WHERE \"Id\" IN (" + empty + ")", value);
        }

        /// <summary>配賦基準を更新し、内容を入れ替えます。</summary>
        public BEAllocationBasis UpdateWrapper(BEAllocationBasis allocationBasis, out int affectedCount)
        {
            // The header update and the entry rebuild both run whatever affectedCount turns out to
            // be.
            affectedCount = this.UpdateEntity("AllocationBasis", allocationBasis, s_Columns);
            // All old entries are removed and rebuilt, so line numbers are reassigned from 1 in
            // list order rather than kept.
            this.ExecuteNonQuery("DELETE FROM \"AllocationBasisEntry\" WHERE \"AllocationBasisId\" = @p0", allocationBasis.Id);
            this.InsertEntries(allocationBasis);
            return allocationBasis;
        }

        #endregion

        #region private methods

        /// <summary>ID の条件を返します（ID の一覧は In / NotIn / Contains のとき）。</summary>
        private static List<string> Filter(BEAllocationBasisCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // A null condition yields an empty clause list.
            if (condition != null)
            {
                // Contains（Like）は ID の一覧に含まれる行
                WhereQueryOperator queryOperator = condition.IdOperator == WhereQueryOperator.Like ? WhereQueryOperator.In : condition.IdOperator;
                AddIdFilter(where, values, "Id", queryOperator, condition.Id, condition.IdCollection);
            }
            return where;
        }

        /// <summary>配賦基準内容を一覧の順の行番号で登録します。</summary>
        private void InsertEntries(BEAllocationBasis allocationBasis)
        {
            for (int i = 0; i < allocationBasis.AllocationBasisEntryList.Count; i++)
            {
                BEAllocationBasisEntry entry = allocationBasis.AllocationBasisEntryList[i];
                entry.AllocationBasisId = allocationBasis.Id;
                entry.LineNumber = i + 1;
                // BuId carries the same '?' prefix as the reference columns in s_Columns. The
                // other three columns are written as given.
                this.InsertEntity("AllocationBasisEntry", entry, "AllocationBasisId", "?BuId", "LineNumber", "Ratio");
            }
        }

        #endregion
    }
}
