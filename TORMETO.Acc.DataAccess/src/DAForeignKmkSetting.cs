/*
 * Keeps the foreign account code settings as one whole list. Select reads the list, optionally
 * with row locks. UpdateAll replaces it by deleting every row and then inserting the given list
 * through BatchInsert.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ForeignKmkSetting のデータアクセスです。
    /// </summary>
    public class DAForeignKmkSetting : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEForeignKmkSetting> BatchInsert(List<BEForeignKmkSetting> foreignKmkSettingList, out int affectedCount)
        {
            foreach (BEForeignKmkSetting foreignKmkSetting in foreignKmkSettingList)
            {
                // Writes one row per entity with the listed columns. The ? prefix marks the
                // reference-ID columns, as in the other column lists here.
                this.InsertEntity("ForeignKmkSetting", foreignKmkSetting, "ForeignKmkCode", "ForeignKmkName", "?KmkId", "?HojoId", "Remarks", "KmkLockType");
            }
            // The count is the length of the list, not a figure returned by the database, so an
            // empty list gives 0.
            affectedCount = foreignKmkSettingList.Count;
            return foreignKmkSettingList;
        }

        /// <summary>Select</summary>
        public List<BEForeignKmkSetting> Select(BEForeignKmkSettingCondition foreignKmkSettingCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // A null condition or an Id of 0 adds no filter, so every row is returned.
            string where = foreignKmkSettingCondition != null && foreignKmkSettingCondition.Id != 0 ? " WHERE \"Id\" = " + Param(values, foreignKmkSettingCondition.Id) : string.Empty;
            // Ordering by code and then Id keeps a fixed order when codes repeat. With forUpdate,
            // FOR UPDATE locks the returned rows.
            return this.Query<BEForeignKmkSetting>("SELECT * FROM \"ForeignKmkSetting\"" + where + " ORDER BY \"ForeignKmkCode\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>UpdateAll</summary>
        public List<BEForeignKmkSetting> UpdateAll(List<BEForeignKmkSetting> foreignKmkSettingList, ref int affectedCount)
        {
            // 設定は一覧でまとめて置き換える
            this.ExecuteNonQuery("DELETE FROM \"ForeignKmkSetting\"");
            int insertCount;
            // The delete runs first, so the given list becomes the whole table and rows missing
            // from the list are gone afterwards.
            List<BEForeignKmkSetting> list = this.BatchInsert(foreignKmkSettingList, out insertCount);
            affectedCount = insertCount;
            return list;
        }
    }
}
