/*
 * Maintains Rem headers and their RemEntry lines, each line naming a debit and a credit kmk id.
 * Header rows are written through the base class's InsertEntity and UpdateEntity with the Columns
 * list. InsertWrapper and UpdateWrapper then replace the entry lines as a whole through
 * ReplaceEntries, and SelectEntries reads them back per header. The delete methods remove RemEntry
 * rows before Rem rows.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Rem のデータアクセスです。
    /// </summary>
    public class DARem : DAAccBase
    {
        /// <summary>
        /// Rem のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Code", "Name", "Kana", "DisplayMode" };

        /// <summary>BatchInsertWrapper</summary>
        public List<BERem> BatchInsertWrapper(List<BERem> remList)
        {
            remList.ForEach(rem => this.InsertWrapper(rem));
            return remList;
        }

        /// <summary>ChangeCode</summary>
        public BERem ChangeCode(BERem rem, out int affectedCount)
        {
            // Changes only Code. affectedCount is 0 when no Rem has this Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Rem\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", rem.Code, rem.Id);
            return rem;
        }

        /// <summary>DeleteAllWrapper</summary>
        public void DeleteAllWrapper()
        {
            // Entries are deleted first so no RemEntry row is left pointing at a removed Rem.
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\"");
            this.ExecuteNonQuery("DELETE FROM \"Rem\"");
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BERem rem)
        {
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\" WHERE \"RemId\" = @p0", rem.Id);
            this.ExecuteNonQuery("DELETE FROM \"Rem\" WHERE \"Id\" = @p0", rem.Id);
        }

        /// <summary>InsertWrapper</summary>
        public BERem InsertWrapper(BERem rem)
        {
            this.InsertEntity("Rem", rem, Columns);
            // ReplaceEntries uses rem.Id as it stands after InsertEntity, so the entries are
            // stored under that id.
            this.ReplaceEntries(rem);
            return rem;
        }

        /// <summary>SelectContainMasterCount</summary>
        public int SelectContainMasterCount(int kmkId)
        {
            // DISTINCT counts a Rem once even when several of its lines, or both sides of one
            // line, use the kmk id.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(DISTINCT \"RemId\") FROM \"RemEntry\" WHERE \"EntryDrKmkId\" = @p0 OR \"EntryCrKmkId\" = @p0", kmkId));
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BERemCondition remCondition)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (remCondition != null)
            {
                AddIdFilter(where, values, "Id", remCondition.IdOperator, remCondition.Id, remCondition.IdCollection);
            }
            // A null condition counts every Rem.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Rem\"" + Where(where), values.ToArray()));
        }

        /// <summary>SelectWrapper</summary>
        public List<BERem> SelectWrapper(BERemCondition remCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (remCondition != null)
            {
                AddIdFilter(where, values, "Id", remCondition.IdOperator, remCondition.Id, remCondition.IdCollection);
            }
            // FOR UPDATE locks only the Rem rows; the entry reads that follow take no locks.
            List<BERem> list = this.Query<BERem>("SELECT * FROM \"Rem\"" + Where(where) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            // One entry query runs for each Rem returned.
            list.ForEach(this.SelectEntries);
            return list;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the number of Rem rows.
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"Rem\""));
        }

        /// <summary>UpdateRefKmkRem</summary>
        public void UpdateRefKmkRem(int kmkId)
        {
            // Lines that use the kmk id on either side are deleted outright, not cleared.
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\" WHERE \"EntryDrKmkId\" = @p0 OR \"EntryCrKmkId\" = @p0", kmkId);
        }

        /// <summary>UpdateWrapper</summary>
        public BERem UpdateWrapper(BERem rem, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("Rem", rem, Columns);
            // Entries are replaced even when affectedCount is 0.
            this.ReplaceEntries(rem);
            return rem;
        }

        /// <summary>WriteSyncLog</summary>
        public void WriteSyncLog()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>
        /// RemEntry の列
        /// </summary>
        private static readonly string[] EntryColumns = { "RemId", "LineNumber", "?EntryDrKmkId", "?EntryCrKmkId" };

        /// <summary>
        /// 明細を親の ID で登録し直す。
        /// </summary>
        private void ReplaceEntries(BERem item)
        {
            // All existing lines for this Rem are removed before the current list is inserted, so
            // lines dropped from the list disappear. A null list leaves the Rem with no lines.
            this.ExecuteNonQuery("DELETE FROM \"RemEntry\" WHERE \"RemId\" = @p0", item.Id);
            foreach (BERemEntry entry in item.RemEntryList ?? new List<BERemEntry>())
            {
                // Each line is bound to the parent id before insert, whatever RemId it carried.
                entry.RemId = item.Id;
                this.InsertEntity("RemEntry", entry, EntryColumns);
            }
        }

        /// <summary>
        /// 明細を読む。
        /// </summary>
        private void SelectEntries(BERem item)
        {
            // Lines come back ordered by LineNumber.
            item.RemEntryList = this.Query<BERemEntry>("SELECT * FROM \"RemEntry\" WHERE \"RemId\" = @p0 ORDER BY \"LineNumber\"", item.Id);
        }
    }
}
