/*
 * Maintains FCManageKmkHojo, the KmkId/HojoId pairs held under foreign-currency management, along
 * with HsId and KmkLockType. Rows are written through Insert with the Columns list, UpdateAll
 * replaces the whole table, and the DeleteRef methods drop rows tied to given KmkId or HojoId
 * values. SelectWithExcludable marks each stored pair as excludable unless the same pair appears
 * in DateZanFCInfo, which SelectNotExcludableKmkIdAndHojoId reads.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// FCManageKmkHojo のデータアクセスです。
    /// </summary>
    public class DAFCManageKmkHojo : DAAccBase
    {
        /// <summary>BatchClearHsID</summary>
        public void BatchClearHsID(int hsId)
        {
            // Only the HsId link is cleared; the rows themselves stay.
            this.ExecuteNonQuery("UPDATE \"FCManageKmkHojo\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsId);
        }

        /// <summary>BatchInsert</summary>
        public List<BEFCManageKmkHojo> BatchInsert(List<BEFCManageKmkHojo> fCManageKmkHojoList, out int affectedCount)
        {
            foreach (BEFCManageKmkHojo fCManageKmkHojo in fCManageKmkHojoList)
            {
                this.Insert(fCManageKmkHojo);
            }
            // The count is the length of the list, not a count reported by the database.
            affectedCount = fCManageKmkHojoList.Count;
            return fCManageKmkHojoList;
        }

        /// <summary>DeleteRefHojoFCManageHojo</summary>
        public void DeleteRefHojoFCManageHojo(List<int> intList)
        {
            // The whole list is bound as one array parameter for ANY, so an empty list matches no
            // rows.
            this.ExecuteNonQuery("DELETE FROM \"FCManageKmkHojo\" WHERE \"HojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>DeleteRefKmkFCManageKmk</summary>
        public void DeleteRefKmkFCManageKmk(List<int> intList)
        {
            this.ExecuteNonQuery("DELETE FROM \"FCManageKmkHojo\" WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>Insert</summary>
        public BEFCManageKmkHojo Insert(BEFCManageKmkHojo fCManageKmkHojo)
        {
            return this.InsertEntity("FCManageKmkHojo", fCManageKmkHojo, Columns);
        }

        /// <summary>Select</summary>
        public List<BEFCManageKmkHojo> Select(BEFCManageKmkHojoCondition fCManageKmkHojoCondition)
        {
            // The condition argument is not used, so every row is returned, with NULL HojoId rows
            // first within each KmkId.
            return this.Query<BEFCManageKmkHojo>("SELECT * FROM \"FCManageKmkHojo\" ORDER BY \"KmkId\", \"HojoId\" NULLS FIRST");
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(int kmkId, int hojoId)
        {
            // COALESCE lets hojoId 0 match rows stored with HojoId NULL, the form the ? columns
            // write for 0.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"FCManageKmkHojo\" WHERE \"KmkId\" = @p0 AND COALESCE(\"HojoId\", 0) = @p1", kmkId, hojoId));
        }

        /// <summary>SelectNotExcludableKmkIdAndHojoId</summary>
        public List<KeyValuePair<int, int>> SelectNotExcludableKmkIdAndHojoId()
        {
            // 外貨の残高がある科目・補助は外貨管理から外せない
            List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
            // DISTINCT reduces repeated balance rows to one pair each, and rows without a KmkId
            // are ignored.
            foreach (BEFCManageKmkHojo row in this.Query<BEFCManageKmkHojo>("SELECT DISTINCT \"KmkId\", \"HojoId\" FROM \"DateZanFCInfo\" WHERE \"KmkId\" IS NOT NULL"))
            {
                list.Add(new KeyValuePair<int, int>(row.KmkId, row.HojoId));
            }
            return list;
        }

        /// <summary>SelectWithExcludable</summary>
        public List<BEFCManageKmkHojoEx> SelectWithExcludable(bool forUpdate)
        {
            // 外貨の残高がある科目・補助は除外できない
            List<KeyValuePair<int, int>> notExcludable = this.SelectNotExcludableKmkIdAndHojoId();
            List<BEFCManageKmkHojoEx> list = new List<BEFCManageKmkHojoEx>();
            foreach (BEFCManageKmkHojo row in this.Query<BEFCManageKmkHojo>("SELECT * FROM \"FCManageKmkHojo\" ORDER BY \"KmkId\", \"HojoId\" NULLS FIRST" + (forUpdate ? " FOR UPDATE" : string.Empty)))
            {
                // KeyValuePair compares by key and value, so Contains finds an equal pair; the
                // lookup is a linear scan of the list for each row.
                list.Add(new BEFCManageKmkHojoEx(row) { Excludable = !notExcludable.Contains(new KeyValuePair<int, int>(row.KmkId, row.HojoId)) });
            }
            return list;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns only the row count of the table.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"FCManageKmkHojo\""));
        }

        /// <summary>UpdateAll</summary>
        public List<BEFCManageKmkHojo> UpdateAll(List<BEFCManageKmkHojo> fCManageKmkHojoList, ref int affectedCount)
        {
            // Every row is deleted before the new list is inserted, so rows missing from the list
            // are lost; the incoming affectedCount is overwritten with the list length.
            this.ExecuteNonQuery("DELETE FROM \"FCManageKmkHojo\"");
            return this.BatchInsert(fCManageKmkHojoList, out affectedCount);
        }

        #region private methods

        /// <summary>
        /// 書き込む列（? は 0 を NULL とする参照 ID）
        /// </summary>
        private static readonly string[] Columns = new string[] { "KmkId", "?HojoId", "?HsId", "KmkLockType" };

        #endregion
    }
}
