/*
 * Keeps department groups in BuGroup and their members in BuGroupEntry, where each entry names
 * either a member group or a member department. The Wrapper methods treat a group and its entries
 * as one unit: SelectWrapper loads entries into each group, InsertWrapper and UpdateWrapper
 * rewrite them through ReplaceEntries, and DeleteWrapper removes entries before the group.
 * GetExpandEntryBuIdList resolves nested groups into a flat set of department ids.
 * GetContainMasterCount and UpdateRefBuBuGroup count or drop entries that refer to a given group
 * or department.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// BuGroup のデータアクセスです。
    /// </summary>
    public class DABuGroup : DAAccBase
    {
        /// <summary>
        /// BuGroup のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "Code", "ExtendedCode", "Name", "BuLockType", "Kana", "?OrgId", "Reserve1", "Reserve2", "Reserve3" };

        /// <summary>AdjustCodeLengthFillZero</summary>
        public void AdjustCodeLengthFillZero(int codeLength)
        {
            // This follows the same padding rule as for departments: only numeric codes shorter
            // than codeLength get leading zeros, and ExtendedCode on those rows is padded to the
            // same length.
            this.ExecuteNonQuery("UPDATE \"BuGroup\" SET \"Code\" = lpad(\"Code\", @p0, '0'), \"ExtendedCode\" = lpad(\"ExtendedCode\", @p0, '0') " +
                "WHERE @p1 AND length(\"Code\") < @p0 AND \"Code\" ~ '^[0-9]+$'", codeLength, true);
        }

        /// <summary>BatchInsert</summary>
        public List<BEBuGroup> BatchInsert(List<BEBuGroup> buGroupList)
        {
            // Only the group rows are written here; their entry lists are not.
            buGroupList.ForEach(item => this.InsertEntity("BuGroup", item, Columns));
            return buGroupList;
        }

        /// <summary>BatchInsertEntry</summary>
        public void BatchInsertEntry(List<BEBuGroupEntry> buGroupEntryList)
        {
            // Entries are written as given, so each must already carry its BuGroupId.
            buGroupEntryList.ForEach(entry => this.InsertEntity("BuGroupEntry", entry, EntryColumns));
        }

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEBuGroup> BatchUpdateOrgId(List<BEBuGroup> buGroupList)
        {
            foreach (var item in buGroupList)
            {
                this.ExecuteNonQuery("UPDATE \"BuGroup\" SET \"OrgId\" = @p0 WHERE \"Id\" = @p1", item.OrgId, item.Id);
            }
            return buGroupList;
        }

        /// <summary>ChangeCode</summary>
        public BEBuGroup ChangeCode(BEBuGroup buGroup, out int affectedCount)
        {
            affectedCount = this.ExecuteNonQuery("UPDATE \"BuGroup\" SET \"Code\" = @p0 WHERE \"Id\" = @p1", buGroup.Code, buGroup.Id);
            return buGroup;
        }

        /// <summary>ChangeExtendedCode</summary>
        public BEBuGroup ChangeExtendedCode(BEBuGroup arg, out int affectedCount)
        {
            affectedCount = this.ExecuteNonQuery("UPDATE \"BuGroup\" SET \"ExtendedCode\" = @p0 WHERE \"Id\" = @p1", arg.ExtendedCode, arg.Id);
            return arg;
        }

        /// <summary>DeleteAll</summary>
        public void DeleteAll()
        {
            this.ExecuteNonQuery("DELETE FROM \"BuGroup\"");
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEBuGroup buGroup)
        {
            // Entries are deleted first so that no entry is left pointing at the removed group.
            this.ExecuteNonQuery("DELETE FROM \"BuGroupEntry\" WHERE \"BuGroupId\" = @p0", buGroup.Id);
            this.ExecuteNonQuery("DELETE FROM \"BuGroup\" WHERE \"Id\" = @p0", buGroup.Id);
        }

        /// <summary>GetContainMasterCount</summary>
        public int GetContainMasterCount(BuGroupEntryItemType buGroupEntryItemType, int id)
        {
            // The entry type chooses the reference column from two fixed names. Any type other
            // than 部門グループ is treated as a department.
            string column = buGroupEntryItemType == BuGroupEntryItemType.部門グループ ? "EntryBuGroupId" : "EntryBuId";
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"BuGroupEntry\" WHERE \"" + column + "\" = @p0", id));
        }

        /// <summary>GetExpandEntryBuIdList</summary>
        public List<int> GetExpandEntryBuIdList(BEBuGroup buGroup, bool forUpdate)
        {
            // 部門グループの中の部門グループをたどり、含まれる部門の ID を集める
            List<int> ids = new List<int>();
            // The recursive part starts from the given group and follows EntryBuGroupId into
            // member groups. UNION drops repeated ids, so a group reached twice, or a cycle, stops
            // the walk. The outer query then collects every department entry of all groups
            // reached. Example: group 1 holds group 2 and department 10, and group 2 holds
            // department 11, giving [10, 11].
            this.Query<BEBuGroupEntry>("WITH RECURSIVE g(\"Id\") AS (SELECT @p0::integer UNION SELECT e.\"EntryBuGroupId\" FROM \"BuGroupEntry\" e JOIN g ON e.\"BuGroupId\" = g.\"Id\" WHERE e.\"EntryBuGroupId\" IS NOT NULL) " +
                "SELECT DISTINCT e.\"EntryBuId\" FROM \"BuGroupEntry\" e JOIN g ON e.\"BuGroupId\" = g.\"Id\" WHERE e.\"EntryBuId\" IS NOT NULL ORDER BY e.\"EntryBuId\"", buGroup.Id)
                .ForEach(entry => ids.Add(entry.EntryBuId));
            return ids;
        }

        /// <summary>Insert</summary>
        public BEBuGroup Insert(BEBuGroup buGroup)
        {
            return this.InsertEntity("BuGroup", buGroup, Columns);
        }

        /// <summary>InsertWrapper</summary>
        public BEBuGroup InsertWrapper(BEBuGroup buGroup)
        {
            this.InsertEntity("BuGroup", buGroup, Columns);
            // ReplaceEntries uses buGroup.Id, so it runs after the group row is inserted.
            this.ReplaceEntries(buGroup);
            return buGroup;
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEBuGroupCondition buGroupCondition)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (buGroupCondition != null)
            {
                // A null condition counts every group.
                AddIdFilter(where, values, "Id", buGroupCondition.IdOperator, buGroupCondition.Id, buGroupCondition.IdCollection);
            }
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"BuGroup\"" + Where(where), values.ToArray()));
        }

        /// <summary>SelectWrapper</summary>
        public List<BEBuGroup> SelectWrapper(BEBuGroupCondition buGroupCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (buGroupCondition != null)
            {
                AddIdFilter(where, values, "Id", buGroupCondition.IdOperator, buGroupCondition.Id, buGroupCondition.IdCollection);
            }
            // With forUpdate the group rows are locked until the transaction ends; their entries
            // are not locked.
            List<BEBuGroup> list = this.Query<BEBuGroup>("SELECT * FROM \"BuGroup\"" + Where(where) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            // Each group costs one more query to fill its BuGroupEntryList.
            list.ForEach(this.SelectEntries);
            return list;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            return Convert.ToInt32(this.ExecuteScalar("SELECT count(*) FROM \"BuGroup\""));
        }

        /// <summary>UpdateRefBuBuGroup</summary>
        public void UpdateRefBuBuGroup(BuGroupEntryItemType buGroupEntryItemType, int id, bool forUpdate)
        {
            string column = buGroupEntryItemType == BuGroupEntryItemType.部門グループ ? "EntryBuGroupId" : "EntryBuId";
            // Removes every entry, in all groups, that refers to the given id in the chosen
            // column.
            this.ExecuteNonQuery("DELETE FROM \"BuGroupEntry\" WHERE \"" + column + "\" = @p0", id);
        }

        /// <summary>UpdateWrapper</summary>
        public BEBuGroup UpdateWrapper(BEBuGroup buGroup, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("BuGroup", buGroup, Columns);
            // Entries are rewritten only when the group row was updated, so a missing row leaves
            // its entries untouched.
            if (affectedCount > 0)
            {
                this.ReplaceEntries(buGroup);
            }
            return buGroup;
        }

        /// <summary>WriteSyncLog_ModifyEntry</summary>
        public void WriteSyncLog_ModifyEntry()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>
        /// BuGroupEntry の列
        /// </summary>
        private static readonly string[] EntryColumns = { "BuGroupId", "?EntryBuGroupId", "?EntryBuId" };

        /// <summary>
        /// 明細を親の ID で登録し直す。
        /// </summary>
        private void ReplaceEntries(BEBuGroup item)
        {
            // All existing entries are removed first, so a null entry list leaves the group with
            // no entries.
            this.ExecuteNonQuery("DELETE FROM \"BuGroupEntry\" WHERE \"BuGroupId\" = @p0", item.Id);
            foreach (BEBuGroupEntry entry in item.BuGroupEntryList ?? new List<BEBuGroupEntry>())
            {
                // Each entry is tied to the parent before insert, overwriting any BuGroupId it
                // carried.
                entry.BuGroupId = item.Id;
                this.InsertEntity("BuGroupEntry", entry, EntryColumns);
            }
        }

        /// <summary>
        /// 明細を読む。
        /// </summary>
        private void SelectEntries(BEBuGroup item)
        {
            // Entries are ordered by department id, then by member group id.
            item.BuGroupEntryList = this.Query<BEBuGroupEntry>("SELECT * FROM \"BuGroupEntry\" WHERE \"BuGroupId\" = @p0 ORDER BY \"EntryBuId\", \"EntryBuGroupId\"", item.Id);
        }
    }
}
