/*
 * Reads and writes connection items and their child entry rows, each entry being a pair of item ID
 * and KmkId kept in a separate table. Inserting writes the parent row with Name, TsPaperType and
 * OrderNumber first and then the entries, which take the Id the item holds after that insert. An
 * update replaces an item's entries only when the parent update touched a row. A select builds a
 * WHERE clause from the condition, loads the items, and then runs one more query per item to
 * attach its entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// TsConnectionItem のデータアクセスです。
    /// </summary>
    public class DATsConnectionItem : DAAccBase
    {
        /// <summary>BatchDeleteEntry</summary>
        public void BatchDeleteEntry(List<int> intList)
        {
            // The whole list is bound as one array to @p0 and matched with ANY, so one statement
            // deletes the entries of every listed item; an empty list deletes nothing.
            this.ExecuteNonQuery("DELETE FROM \"TsConnectionItemEntry\" WHERE \"TsConnectionItemId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>BatchInsertEntry</summary>
        public void BatchInsertEntry(List<BETsConnectionItemEntry> tsConnectionItemEntryList)
        {
            foreach (BETsConnectionItemEntry entry in tsConnectionItemEntryList)
            {
                // Unlike InsertEntries, this keeps each entry's own TsConnectionItemId, so the
                // caller must already have set it; only the two key columns are written.
                this.InsertEntity("TsConnectionItemEntry", entry, "TsConnectionItemId", "KmkId");
            }
        }

        /// <summary>BatchInsertWrapper</summary>
        public List<BETsConnectionItem> BatchInsertWrapper(List<BETsConnectionItem> tsConnectionItemList)
        {
            foreach (BETsConnectionItem tsConnectionItem in tsConnectionItemList)
            {
                // The parent row goes in before its entries because InsertEntries copies the
                // item's Id onto each entry.
                this.InsertEntity("TsConnectionItem", tsConnectionItem, Columns);
                this.InsertEntries(tsConnectionItem);
            }
            // Returns the same list instance, whose items may have been changed by the inserts.
            return tsConnectionItemList;
        }

        /// <summary>BatchUpdateWrapper</summary>
        public List<BETsConnectionItem> BatchUpdateWrapper(List<BETsConnectionItem> tsConnectionItemList, out int affectedCount)
        {
            affectedCount = 0;
            foreach (BETsConnectionItem tsConnectionItem in tsConnectionItemList)
            {
                // A count of 0 means no row matched the item's Id, so its entries below are left
                // unchanged.
                int count = this.UpdateEntity("TsConnectionItem", tsConnectionItem, Columns);
                if (count > 0)
                {
                    // Delete-then-insert replaces the item's whole entry set, so entries missing
                    // from the new list are removed.
                    this.ExecuteNonQuery("DELETE FROM \"TsConnectionItemEntry\" WHERE \"TsConnectionItemId\" = @p0", tsConnectionItem.Id);
                    this.InsertEntries(tsConnectionItem);
                }
                // Sums the parent rows updated, not the entries; for example, three items where
                // one Id no longer exists give 2 if each match updates one row.
                affectedCount += count;
            }
            return tsConnectionItemList;
        }

        /// <summary>DeleteRefKmkTsConnectionItem</summary>
        public void DeleteRefKmkTsConnectionItem(List<int> intList)
        {
            // Removes entries that refer to the given KmkIds under every item, while the parent
            // item rows stay.
            this.ExecuteNonQuery("DELETE FROM \"TsConnectionItemEntry\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>SelectWrapper</summary>
        public List<BETsConnectionItem> SelectWrapper(BETsConnectionItemCondition tsConnectionItemCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Starting with "1 = 1" lets every filter begin with AND; a null condition leaves no
            // filter and selects all rows.
            StringBuilder where = new StringBuilder(" WHERE 1 = 1");
            // An Id of 0 counts as no filter.
            if (tsConnectionItemCondition != null && tsConnectionItemCondition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, tsConnectionItemCondition.Id));
            }
            // Both an operator and a collection are needed; Param and Compare add to the same
            // values list, so its order matches the placeholders.
            if (tsConnectionItemCondition != null && tsConnectionItemCondition.IdOperator != WhereQueryOperator.None && tsConnectionItemCondition.IdCollection != null)
            {
                where.Append(" AND ").Append(Compare("Id", tsConnectionItemCondition.IdOperator, values, tsConnectionItemCondition.IdCollection));
            }
            // With forUpdate, FOR UPDATE locks the selected parent rows only, because the entry
            // queries below are plain selects.
            List<BETsConnectionItem> list = this.Query<BETsConnectionItem>("SELECT * FROM \"TsConnectionItem\"" + where + " ORDER BY \"TsPaperType\", \"OrderNumber\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            foreach (BETsConnectionItem tsConnectionItem in list)
            {
                // Replaces any entry list the item already had with the stored entries, ordered by
                // KmkId.
                tsConnectionItem.TsConnectionItemEntry = this.Query<BETsConnectionItemEntry>(
                    "SELECT * FROM \"TsConnectionItemEntry\" WHERE \"TsConnectionItemId\" = @p0 ORDER BY \"KmkId\"", tsConnectionItem.Id);
            }
            return list;
        }

        /// <summary>UpdateAll</summary>
        public List<BETsConnectionItem> UpdateAll(List<BETsConnectionItem> tsConnectionItemList)
        {
            int affectedCount;
            // The affected-row count is discarded, so callers cannot tell whether any item was
            // missing.
            return this.BatchUpdateWrapper(tsConnectionItemList, out affectedCount);
        }

        #region private methods

        /// <summary>
        /// 書き込む列（Id 以外）
        /// </summary>
        private static readonly string[] Columns = new string[] { "Name", "TsPaperType", "OrderNumber" };

        /// <summary>
        /// 明細を項目の ID で追加する。
        /// </summary>
        private void InsertEntries(BETsConnectionItem tsConnectionItem)
        {
            // A null entry list is treated as empty, so the item is stored with no entries.
            foreach (BETsConnectionItemEntry entry in tsConnectionItem.TsConnectionItemEntry ?? new List<BETsConnectionItemEntry>())
            {
                // Overwrites the entry's foreign key so that it always points at the item it
                // belongs to.
                entry.TsConnectionItemId = tsConnectionItem.Id;
                this.InsertEntity("TsConnectionItemEntry", entry, "TsConnectionItemId", "KmkId");
            }
        }

        #endregion
    }
}
