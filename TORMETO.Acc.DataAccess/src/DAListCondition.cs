/*
 * Stores list conditions together with their entry rows in ListConditionEntry, linked by
 * ListConditionId. Inserts and updates first write the parent row, then ReplaceEntries deletes all
 * of that parent's entries and inserts the entity's current list. After each write, the stored
 * entries match that list exactly. Reads load the parents first and then call SelectEntries once
 * per parent. The usage methods map an entry item type to EntryBuId, EntryBuGroupId or
 * EntryHojoUnionId, then count, list or bulk delete entries on that column.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ListCondition のデータアクセスです。
    /// </summary>
    public class DAListCondition : DAAccBase
    {
        /// <summary>
        /// ListCondition のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?AreaUserId", "Type", "Name", "Count" };

        /// <summary>BatchCreate</summary>
        public List<BEListCondition> BatchCreate(List<BEListCondition> listConditionList)
        {
            // Each item goes through InsertWrapper, so its entries are written along with it.
            listConditionList.ForEach(listCondition => this.InsertWrapper(listCondition));
            return listConditionList;
        }

        /// <summary>BatchEraseEntry</summary>
        public void BatchEraseEntry(ListConditionEntryItemType listConditionEntryItemType)
        {
            // Bu maps to EntryBuId, BuGroup and 部門グループ both map to EntryBuGroupId, and any other
            // type maps to EntryHojoUnionId. The column name is joined into the SQL text, but it
            // can only be one of these three literals. Every entry with that column set is
            // deleted, and the parent conditions stay.
            string column = listConditionEntryItemType == ListConditionEntryItemType.Bu ? "EntryBuId" :
                listConditionEntryItemType == ListConditionEntryItemType.BuGroup || listConditionEntryItemType == ListConditionEntryItemType.部門グループ ? "EntryBuGroupId" : "EntryHojoUnionId";
            this.ExecuteNonQuery("DELETE FROM \"ListConditionEntry\" WHERE \"" + column + "\" IS NOT NULL");
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEListCondition listCondition)
        {
            // Entries are deleted before their parent, so no entry is left whose ListConditionId
            // points to a removed row.
            this.ExecuteNonQuery("DELETE FROM \"ListConditionEntry\" WHERE \"ListConditionId\" = @p0", listCondition.Id);
            this.ExecuteNonQuery("DELETE FROM \"ListCondition\" WHERE \"Id\" = @p0", listCondition.Id);
        }

        /// <summary>InsertWrapper</summary>
        public BEListCondition InsertWrapper(BEListCondition listCondition)
        {
            // ReplaceEntries runs after the insert and stamps each entry with listCondition.Id.
            this.InsertEntity("ListCondition", listCondition, Columns);
            this.ReplaceEntries(listCondition);
            return listCondition;
        }

        /// <summary>SelectContainMasterCount</summary>
        public int SelectContainMasterCount(ListConditionEntryItemType listConditionEntryItemType, int id)
        {
            string column = listConditionEntryItemType == ListConditionEntryItemType.Bu ? "EntryBuId" :
                listConditionEntryItemType == ListConditionEntryItemType.BuGroup || listConditionEntryItemType == ListConditionEntryItemType.部門グループ ? "EntryBuGroupId" : "EntryHojoUnionId";
            // count(DISTINCT "ListConditionId") counts conditions, not entries. For example, two
            // entries of one condition that both point at id count as 1.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(DISTINCT \"ListConditionId\") FROM \"ListConditionEntry\" WHERE \"" + column + "\" = @p0", id));
        }

        /// <summary>SelectContainMasterEntities</summary>
        public List<BEListCondition> SelectContainMasterEntities(ListConditionEntryItemType listConditionEntryItemType, int id, bool forUpdate)
        {
            string column = listConditionEntryItemType == ListConditionEntryItemType.Bu ? "EntryBuId" :
                listConditionEntryItemType == ListConditionEntryItemType.BuGroup || listConditionEntryItemType == ListConditionEntryItemType.部門グループ ? "EntryBuGroupId" : "EntryHojoUnionId";
            // EXISTS returns each condition once, however many of its entries match. forUpdate
            // locks the ListCondition rows only, not the entries read afterwards.
            List<BEListCondition> list = this.Query<BEListCondition>("SELECT * FROM \"ListCondition\" c WHERE EXISTS (SELECT 1 FROM \"ListConditionEntry\" e WHERE e.\"ListConditionId\" = c.\"Id\" AND e.\"" + column + "\" = @p0) ORDER BY c.\"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), id);
            // This runs one more query per condition to load its entries.
            list.ForEach(this.SelectEntries);
            return list;
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEListConditionCondition listConditionCondition)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (listConditionCondition != null)
            {
                // Only Id is taken from the condition, with no operator given.
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, listConditionCondition.Id, null);
            }
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"ListCondition\"" + Where(where), values.ToArray()));
        }

        /// <summary>SelectWrapper</summary>
        public List<BEListCondition> SelectWrapper(BEListConditionCondition listConditionCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (listConditionCondition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, listConditionCondition.Id, null);
            }
            // Conditions come back in Id order, and each one then gets its entries loaded.
            List<BEListCondition> list = this.Query<BEListCondition>("SELECT * FROM \"ListCondition\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            list.ForEach(this.SelectEntries);
            return list;
        }

        /// <summary>UpdateWrapper</summary>
        public BEListCondition UpdateWrapper(BEListCondition listCondition, out int affectedCount)
        {
            // Entries are replaced whatever affectedCount turns out to be, so they are rewritten
            // even when the parent update touched no row.
            affectedCount = this.UpdateEntity("ListCondition", listCondition, Columns);
            this.ReplaceEntries(listCondition);
            return listCondition;
        }

        /// <summary>
        /// ListConditionEntry の列
        /// </summary>
        private static readonly string[] EntryColumns = { "ListConditionId", "PageNumber", "ColumnNumber", "?EntryBuGroupId", "?EntryBuId", "?EntryHojoUnionId", "EntryRemString" };

        /// <summary>
        /// 明細を親の ID で登録し直す。
        /// </summary>
        private void ReplaceEntries(BEListCondition item)
        {
            // Deleting first turns the write into a full replacement: entries dropped from the
            // list disappear, and every listed entry is inserted again as a new row. A null
            // ListConditionEntryList is treated as empty, which leaves the parent with no entries.
            this.ExecuteNonQuery("DELETE FROM \"ListConditionEntry\" WHERE \"ListConditionId\" = @p0", item.Id);
            foreach (BEListConditionEntry entry in item.ListConditionEntryList ?? new List<BEListConditionEntry>())
            {
                // Each entry is stamped with the parent Id before it is inserted, replacing
                // whatever ListConditionId it carried.
                entry.ListConditionId = item.Id;
                this.InsertEntity("ListConditionEntry", entry, EntryColumns);
            }
        }

        /// <summary>
        /// 明細を読む。
        /// </summary>
        private void SelectEntries(BEListCondition item)
        {
            // Entries are sorted by PageNumber, then ColumnNumber, and the query result replaces
            // the entity's list rather than adding to it.
            item.ListConditionEntryList = this.Query<BEListConditionEntry>("SELECT * FROM \"ListConditionEntry\" WHERE \"ListConditionId\" = @p0 ORDER BY \"PageNumber\", \"ColumnNumber\"", item.Id);
        }
    }
}
