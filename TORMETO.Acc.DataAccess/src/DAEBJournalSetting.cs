/*
 * Manages EBJournalSetting rows, each linking a sender name, EDI information and summary text to a
 * Kmk, Hojo and department. Lookups go either by Id through the private Where, or by exact match
 * on the three text fields. The UpdateRef methods blank out references to master records given as
 * a list of Ids, and Insert and Update both write the same Columns list.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// EBJournalSetting のデータアクセスです。
    /// </summary>
    public class DAEBJournalSetting : DAAccBase
    {
        /// <summary>Delete</summary>
        public void Delete(BEEBJournalSetting eBJournalSetting = null)
        {
            // Calling with no argument, or with null, clears the whole table; otherwise only the
            // row with the entity's Id is removed.
            if (eBJournalSetting == null)
            {
                this.ExecuteNonQuery("DELETE FROM \"EBJournalSetting\"");
                return;
            }
            this.ExecuteNonQuery("DELETE FROM \"EBJournalSetting\" WHERE \"Id\" = @p0", eBJournalSetting.Id);
        }

        /// <summary>Insert</summary>
        public BEEBJournalSetting Insert(BEEBJournalSetting eBJournalSetting)
        {
            return this.InsertEntity("EBJournalSetting", eBJournalSetting, Columns);
        }

        /// <summary>Select</summary>
        public List<BEEBJournalSetting> Select(string senderName, string ediInformation, string summary)
        {
            // IS NOT DISTINCT FROM treats NULL as equal to NULL, so a null argument matches rows
            // whose column is NULL, which a plain = comparison would never do. All three fields
            // must match.
            return this.Query<BEEBJournalSetting>("SELECT * FROM \"EBJournalSetting\" WHERE \"SenderName\" IS NOT DISTINCT FROM @p0 AND \"EDIInformation\" IS NOT DISTINCT FROM @p1 AND \"Summary\" IS NOT DISTINCT FROM @p2 ORDER BY \"Id\"", senderName, ediInformation, summary);
        }

        /// <summary>Select</summary>
        public List<BEEBJournalSetting> Select(BEEBJournalSettingCondition eBJournalSettingCondition, bool forUpdate = false, string arg = null)
        {
            List<object> values = new List<object>();
            // Results sort by SenderName, then by Id.
            return this.Query<BEEBJournalSetting>("SELECT * FROM \"EBJournalSetting\"" + Where(eBJournalSettingCondition, values) + " ORDER BY \"SenderName\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEEBJournalSettingCondition eBJournalSettingCondition)
        {
            List<object> values = new List<object>();
            // Counts with the same Id-only filter as Select, so a null condition or Id 0 counts
            // every row.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"EBJournalSetting\"" + Where(eBJournalSettingCondition, values), values.ToArray()));
        }

        /// <summary>Update</summary>
        public BEEBJournalSetting Update(BEEBJournalSetting eBJournalSetting, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("EBJournalSetting", eBJournalSetting, Columns);
            return eBJournalSetting;
        }

        /// <summary>UpdateRefBu</summary>
        public void UpdateRefBu(List<int> intList, bool forUpdate)
        {
            // The Id list is sent as one array for ANY, so a single statement handles every Id; an
            // empty list matches no rows.
            this.ExecuteNonQuery("UPDATE \"EBJournalSetting\" SET \"BuId\" = NULL WHERE \"BuId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefFeeClass</summary>
        public void UpdateRefFeeClass(List<int> intList)
        {
            // Only the FeeClassId column is blanked; the rest of each matching setting stays as it
            // was.
            this.ExecuteNonQuery("UPDATE \"EBJournalSetting\" SET \"FeeClassId\" = NULL WHERE \"FeeClassId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefHojo</summary>
        public void UpdateRefHojo(List<int> intList)
        {
            this.ExecuteNonQuery("UPDATE \"EBJournalSetting\" SET \"HojoId\" = NULL WHERE \"HojoId\" = ANY(@p0)", intList.ToArray());
        }

        /// <summary>UpdateRefKmk</summary>
        public void UpdateRefKmk(List<int> intList)
        {
            // Clearing a Kmk also clears the Hojo on the same row, so an affected row keeps no
            // Hojo once its Kmk is removed.
            this.ExecuteNonQuery("UPDATE \"EBJournalSetting\" SET \"KmkId\" = NULL, \"HojoId\" = NULL WHERE \"KmkId\" = ANY(@p0)", intList.ToArray());
        }

        #region private methods

        /// <summary>
        /// 書き込む列（? は 0 を NULL とする参照 ID）
        /// </summary>
        private static readonly string[] Columns = new string[] { "?KmkId", "?HojoId", "?BuId", "SenderName", "EDIInformation", "Summary" };

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEEBJournalSettingCondition condition, List<object> values)
        {
            // Only the Id can filter; a null condition or Id 0 selects every row.
            return condition != null && condition.Id != 0 ? " WHERE \"Id\" = " + Param(values, condition.Id) : string.Empty;
        }

        #endregion
    }
}
