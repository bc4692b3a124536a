/*
 * Stores calculated items as a header in AllocationCalculatedItem plus ordered Kmk rows in
 * AllocationCalculatedItemEntry. Writes go header first, then InsertEntries stamps each entry with
 * the header Id and a 1-based line number. Deletes remove entries before the header. Reads load
 * headers in code order and attach all their entries from a single second query. The rest count,
 * check or remove the entries' uses of Kmk rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// AllocationCalculatedItem のデータアクセスです。
    /// </summary>
    public class DAAllocationCalculatedItem : DAAccBase
    {
        #region public methods

        /// <summary>実績計算項目を内容と一緒に一括登録します。</summary>
        public List<BEAllocationCalculatedItem> BatchInsert(List<BEAllocationCalculatedItem> allocationCalculatedItemList)
        {
            // Each item goes through InsertWrapper, so the returned list holds the same objects
            // with their entries renumbered from 1.
            allocationCalculatedItemList.ForEach(item => this.InsertWrapper(item));
            return allocationCalculatedItemList;
        }

        /// <summary>実績計算項目の元付け ID を更新します。</summary>
        public List<BEAllocationCalculatedItem> BatchUpdateOrgId(List<BEAllocationCalculatedItem> allocationCalculatedItemList)
        {
            // Only OrgId is written for each item; the entries stay as they are.
            allocationCalculatedItemList.ForEach(item => this.UpdateEntity("AllocationCalculatedItem", item, "OrgId"));
            return allocationCalculatedItemList;
        }

        /// <summary>実績計算項目のコードを変更します。</summary>
        public BEAllocationCalculatedItem ChangeCode(BEAllocationCalculatedItem allocationCalculatedItem, out int affectedCount)
        {
            // Only Code is written, and affectedCount is what UpdateEntity returns for the header.
            affectedCount = this.UpdateEntity("AllocationCalculatedItem", allocationCalculatedItem, "Code");
            return allocationCalculatedItem;
        }

        /// <summary>科目を使う実績計算項目内容を削除します。</summary>
        public void DeleteRefKmkAllocationCalculatedItem(List<int> intList)
        {
            // Only entry rows using the listed Kmk Ids are deleted. Headers stay in place even if
            // they lose every entry.
            this.ExecuteNonQuery("DELETE FROM \"AllocationCalculatedItemEntry\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>実績計算項目を内容と一緒に削除します。</summary>
        public void DeleteWrapper(BEAllocationCalculatedItem allocationCalculatedItem)
        {
            // Entries are deleted before the header, so none is left pointing at a removed Id.
            this.ExecuteNonQuery("DELETE FROM \"AllocationCalculatedItemEntry\" WHERE \"AllocationCalculatedItemId\" = @p0", allocationCalculatedItem.Id);
            this.ExecuteNonQuery("DELETE FROM \"AllocationCalculatedItem\" WHERE \"Id\" = @p0", allocationCalculatedItem.Id);
        }

        /// <summary>実績計算項目を登録し、内容を一覧の順の行番号で登録します。</summary>
        public BEAllocationCalculatedItem InsertWrapper(BEAllocationCalculatedItem allocationCalculatedItem)
        {
            // The column list here is inline, with Id not listed. InsertEntries reads
            // allocationCalculatedItem.Id afterwards, so this insert must come first.
            this.InsertEntity("AllocationCalculatedItem", allocationCalculatedItem, "Code", "Name", "Kana", "OrgId");
            this.InsertEntries(allocationCalculatedItem);
            return allocationCalculatedItem;
        }

        /// <summary>実績計算項目を内容と一緒に取得します。</summary>
        public List<BEAllocationCalculatedItem> Select(BEAllocationCalculatedItemCondition arg)
        {
            return this.SelectWrapper(arg);
        }

        /// <summary>科目を内容に使う実績計算項目の数を返します。</summary>
        public int SelectContainMasterCount(int kmkId)
        {
            // COUNT(DISTINCT) counts items, not entries. Example: entries (item 1, Kmk 9), (item
            // 1, Kmk 9) and (item 2, Kmk 9) give 2 for kmkId 9.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(DISTINCT \"AllocationCalculatedItemId\") FROM \"AllocationCalculatedItemEntry\" WHERE \"KmkId\" = @p0", kmkId));
        }

        /// <summary>実績計算項目が貸借区分「貸借」の科目を使っているかどうかを返します。</summary>
        public bool SelectContainsCRKmk()
        {
            // The check runs on entries rather than headers. It is true at the first entry whose
            // Kmk has DrCrMode Both, and a null scalar means no such entry.
            return this.ExecuteScalar("SELECT 1 FROM \"AllocationCalculatedItemEntry\" e JOIN \"Kmk\" k ON k.\"Id\" = e.\"KmkId\" WHERE k.\"DrCrMode\" = @p0 LIMIT 1", DrCrMode.Both) != null;
        }

        /// <summary>条件に合う実績計算項目の件数を返します。</summary>
        public int SelectCount(BEAllocationCalculatedItemCondition allocationCalculatedItemCondition)
        {
            List<object> values = new List<object>();
            // C# evaluates arguments left to right, so Filter fills values before values.ToArray()
            // runs.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"AllocationCalculatedItem\"" + Where(Filter(allocationCalculatedItemCondition, values)), values.ToArray()));
        }

        /// <summary>条件（ID）に合う実績計算項目をコードの順に、内容を行番号の順に付けて取得します。</summary>
        public List<BEAllocationCalculatedItem> SelectWrapper(BEAllocationCalculatedItemCondition allocationCalculatedItemCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // When forUpdate is true, FOR UPDATE locks only the header rows read here, not the
            // entries loaded below.
            List<BEAllocationCalculatedItem> list = this.Query<BEAllocationCalculatedItem>("SELECT * FROM \"AllocationCalculatedItem\"" + Where(Filter(allocationCalculatedItemCondition, values)) + " ORDER BY \"Code\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            // With no headers, the entry query is skipped.
            if (list.Count > 0)
            {
                // One query fetches entries for every header. ORDER BY LineNumber survives the
                // FindAll split below, so each list comes out in line order.
                List<BEAllocationCalculatedItemEntry> entries = this.Query<BEAllocationCalculatedItemEntry>("SELECT * FROM \"AllocationCalculatedItemEntry\" WHERE \"AllocationCalculatedItemId\" = ANY(@p0) ORDER BY \"LineNumber\"", list.ConvertAll(item => item.Id).ToArray());
                // Each header is given a list, which is empty when no entry carries its Id.
                list.ForEach(item => item.AllocationCalculatedItemEntryList = entries.FindAll(entry => entry.AllocationCalculatedItemId == item.Id));
            }
            return list;
        }

        /// <summary>科目の内容を除くと内容のなくなる実績計算項目を削除します。</summary>
        public void UpdateRefKmkAllocationCalculatedItemHeader(List<int> intList)
        {
            // empty matches items with no entry outside the listed Kmk Ids, which includes items
            // with no entries at all. Example: with list [10], an item with Kmk 10 and 20 keeps
            // its 20 line and survives, while an item with only Kmk 10 matches.
            string empty = "SELECT i.\"Id\" FROM \"AllocationCalculatedItem\" i WHERE NOT EXISTS (SELECT 1 FROM \"AllocationCalculatedItemEntry\" e WHERE e.\"AllocationCalculatedItemId\" = i.\"Id\" AND NOT (e.\"KmkId\" = ANY(@p0)))";
            // The same Id array is bound for both statements. After the entries go, the emptied
            // items still match empty, so the header delete removes exactly those items.
            this.ExecuteNonQuery("DELETE FROM \"AllocationCalculatedItemEntry\" WHERE \"AllocationCalculatedItemId\" IN (" + empty + ")", intList.ToArray());
            this.ExecuteNonQuery("DELETE FROM \"AllocationCalculatedItem\" WHERE \"Id\" IN (" + empty + ")", intList.ToArray());
        }

        /// <summary>実績計算項目を更新し、内容を入れ替えます。</summary>
        public BEAllocationCalculatedItem UpdateWrapper(BEAllocationCalculatedItem allocationCalculatedItem, out int affectedCount)
        {
            // The header update and the entry rebuild both run whatever affectedCount is.
            affectedCount = this.UpdateEntity("AllocationCalculatedItem", allocationCalculatedItem, "Code", "Name", "Kana", "OrgId");
            // Old entries are all removed, so line numbers restart at 1 in list order.
            this.ExecuteNonQuery("DELETE FROM \"AllocationCalculatedItemEntry\" WHERE \"AllocationCalculatedItemId\" = @p0", allocationCalculatedItem.Id);
            this.InsertEntries(allocationCalculatedItem);
            return allocationCalculatedItem;
        }

        #endregion

        #region private methods

        /// <summary>ID の条件を返します（ID の一覧は In / NotIn / Contains のとき）。</summary>
        private static List<string> Filter(BEAllocationCalculatedItemCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // A null condition yields no clauses.
            if (condition != null)
            {
                // Contains（Like）は ID の一覧に含まれる行
                WhereQueryOperator queryOperator = condition.IdOperator == WhereQueryOperator.Like ? WhereQueryOperator.In : condition.IdOperator;
                // Like has already been turned into In, so AddIdFilter never receives Like for Id.
                AddIdFilter(where, values, "Id", queryOperator, condition.Id, condition.IdCollection);
            }
            return where;
        }

        /// <summary>実績計算項目内容を一覧の順の行番号で登録します。</summary>
        private void InsertEntries(BEAllocationCalculatedItem allocationCalculatedItem)
        {
            for (int i = 0; i < allocationCalculatedItem.AllocationCalculatedItemEntryList.Count; i++)
            {
                BEAllocationCalculatedItemEntry entry = allocationCalculatedItem.AllocationCalculatedItemEntryList[i];
                entry.AllocationCalculatedItemId = allocationCalculatedItem.Id;
                entry.LineNumber = i + 1;
                // KmkId is written without the '?' prefix that BuId has in allocation-basis
                // entries, and MarkType is stored as given.
                this.InsertEntity("AllocationCalculatedItemEntry", entry, "AllocationCalculatedItemId", "KmkId", "LineNumber", "MarkType");
            }
        }

        #endregion
    }
}
