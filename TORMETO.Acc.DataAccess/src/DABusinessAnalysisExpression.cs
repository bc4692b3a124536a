/*
 * Reads and writes business analysis expressions, items and their entries. Items are returned with
 * their entries attached by SelectEntries, one extra query per item, and UpdateItemWrapper writes
 * an item's columns and then swaps its whole entry list through ReplaceEntries. Other methods
 * delete entries or items in bulk, count or list the entries that use a Kmk, and list Kmk rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BusinessAnalysisExpression のデータアクセスです。
    /// </summary>
    public class DABusinessAnalysisExpression : DAAccBase
    {
        /// <summary>
        /// 計算項目のテーブルの列（Id はデータアクセスの基底クラスが扱う）
        /// </summary>
        private static readonly string[] ItemColumns = { "Code", "Name", "YearBefore" };

        /// <summary>
        /// 計算項目明細のテーブルの列（? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] EntryColumns = { "BusinessAnalysisItemId", "?ItemId", "?KmkId", "DataType", "MarkType", "CalculationCode", "Numeric" };

        /// <summary>DeleteAllItemEntry</summary>
        public void DeleteAllItemEntry()
        {
            // No WHERE clause: every entry of every item is removed.
            this.ExecuteNonQuery("DELETE FROM \"BusinessAnalysisItemEntry\"");
        }

        /// <summary>DeleteItem</summary>
        public void DeleteItem()
        {
            // Removes every item row; entries are cleared only by their own delete methods.
            this.ExecuteNonQuery("DELETE FROM \"BusinessAnalysisItem\"");
        }

        /// <summary>DeleteItemEntryTargetKmkId</summary>
        public void DeleteItemEntryTargetKmkId(int id)
        {
            // Entries of any item that use this Kmk are removed; the items themselves stay.
            this.ExecuteNonQuery("DELETE FROM \"BusinessAnalysisItemEntry\" WHERE \"KmkId\" = @p0", id);
        }

        /// <summary>SelectExpression</summary>
        public List<BEBusinessAnalysisExpression> SelectExpression(List<int> intList = null, bool forUpdate = false)
        {
            // A null list reads all rows; an empty list matches none, as ANY over an empty array
            // is never true.
            string where = intList == null ? string.Empty : " WHERE \"Id\" = ANY(@p0)";
            string sql = "SELECT * FROM \"BusinessAnalysisExpression\"" + where + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty);
            // The int array is bound as the single parameter @p0.
            return intList == null ? this.Query<BEBusinessAnalysisExpression>(sql) : this.Query<BEBusinessAnalysisExpression>(sql, intList.ToArray());
        }

        /// <summary>SelectItem</summary>
        public List<BEBusinessAnalysisItem> SelectItem(List<int> intList, bool forUpdate)
        {
            // intList must not be null. FOR UPDATE locks only the item rows; the entries loaded
            // next are read without a lock.
            List<BEBusinessAnalysisItem> list = this.Query<BEBusinessAnalysisItem>("SELECT * FROM \"BusinessAnalysisItem\" WHERE \"Id\" = ANY(@p0) ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), intList.ToArray());
            list.ForEach(this.SelectEntries);
            return list;
        }

        /// <summary>SelectItemCount</summary>
        public int SelectItemCount(int id)
        {
            // 勘定科目（id）を明細に使っている計算項目の数
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(DISTINCT \"BusinessAnalysisItemId\") FROM \"BusinessAnalysisItemEntry\" WHERE \"KmkId\" = @p0", id));
        }

        /// <summary>SelectItemEntry</summary>
        public List<BEBusinessAnalysisItemEntry> SelectItemEntry(int id, bool forUpdate)
        {
            // id は計算項目の明細が使う勘定科目の ID（勘定科目の削除から呼ばれる）
            return this.Query<BEBusinessAnalysisItemEntry>("SELECT * FROM \"BusinessAnalysisItemEntry\" WHERE \"KmkId\" = @p0 ORDER BY \"BusinessAnalysisItemId\"" + (forUpdate ? " FOR UPDATE" : string.Empty), id);
        }

        /// <summary>SelectItemWrapper</summary>
        public List<BEBusinessAnalysisItem> SelectItemWrapper(bool flag = false)
        {
            // flag plays the part of forUpdate in the other overloads; every item is read, ordered
            // by Code then Id.
            List<BEBusinessAnalysisItem> list = this.Query<BEBusinessAnalysisItem>("SELECT * FROM \"BusinessAnalysisItem\" ORDER BY \"Code\", \"Id\"" + (flag ? " FOR UPDATE" : string.Empty));
            list.ForEach(this.SelectEntries);
            return list;
        }

        /// <summary>SelectItemWrapper</summary>
        public List<BEBusinessAnalysisItem> SelectItemWrapper(int value, bool forUpdate)
        {
            // Wraps one ID in a list, so the item comes back with its entries, or the list is
            // empty when no row has that ID.
            return this.SelectItem(new List<int> { value }, forUpdate);
        }

        /// <summary>SelectKmk</summary>
        public List<BEKmk> SelectKmk()
        {
            return this.Query<BEKmk>("SELECT * FROM \"Kmk\" ORDER BY \"Code\", \"Id\"");
        }

        /// <summary>UpdateExpression</summary>
        public BEBusinessAnalysisExpression UpdateExpression(BEBusinessAnalysisExpression businessAnalysisExpression, out int affectedCount)
        {
            // Only UseMode and StandardValue are written; the entity's other fields do not reach
            // the table.
            affectedCount = this.UpdateEntity("BusinessAnalysisExpression", businessAnalysisExpression, "UseMode", "StandardValue");
            return businessAnalysisExpression;
        }

        /// <summary>UpdateItem</summary>
        public void UpdateItem(BEBusinessAnalysisItem businessAnalysisItem, out int affectedCount)
        {
            // Entries are left as they are; UpdateItemWrapper is the call that also replaces them.
            affectedCount = this.UpdateEntity("BusinessAnalysisItem", businessAnalysisItem, ItemColumns);
        }

        /// <summary>UpdateItemWrapper</summary>
        public BEBusinessAnalysisItem UpdateItemWrapper(BEBusinessAnalysisItem businessAnalysisItem, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("BusinessAnalysisItem", businessAnalysisItem, ItemColumns);
            // Entries are replaced only when the item row was updated, so a call that hits no row
            // leaves them unchanged.
            if (affectedCount > 0)
            {
                this.ReplaceEntries(businessAnalysisItem);
            }
            return businessAnalysisItem;
        }

        /// <summary>
        /// 明細を親の ID で登録し直す。
        /// </summary>
        private void ReplaceEntries(BEBusinessAnalysisItem item)
        {
            // Deleting first and then inserting each given entry leaves the table holding exactly
            // the passed list; a null list leaves the item with no entries.
            this.ExecuteNonQuery("DELETE FROM \"BusinessAnalysisItemEntry\" WHERE \"BusinessAnalysisItemId\" = @p0", item.Id);
            foreach (BEBusinessAnalysisItemEntry entry in item.BusinessAnalysisItemEntryList ?? new List<BEBusinessAnalysisItemEntry>())
            {
                // The parent ID is written into the caller's entry objects too, so new entries
                // need not carry it beforehand.
                entry.BusinessAnalysisItemId = item.Id;
                this.InsertEntity("BusinessAnalysisItemEntry", entry, EntryColumns);
            }
        }

        /// <summary>
        /// 明細を読む。
        /// </summary>
        private void SelectEntries(BEBusinessAnalysisItem item)
        {
            // No ORDER BY, so entries come in whatever order the database returns.
            item.BusinessAnalysisItemEntryList = this.Query<BEBusinessAnalysisItemEntry>("SELECT * FROM \"BusinessAnalysisItemEntry\" WHERE \"BusinessAnalysisItemId\" = @p0", item.Id);
        }
    }
}
