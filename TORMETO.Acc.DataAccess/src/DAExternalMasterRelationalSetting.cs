/*
 * Reads and writes external-master relational settings. Each setting is a header row in
 * ExternalMasterRelationalSetting with child rows in ExternalMasterRelationalSettingElement,
 * linked by the header's Id. Insert and Update write the header first, and then InsertElements
 * copies the header Id into each element before writing it. Update and Delete remove the old
 * elements by that Id, so elements are replaced as a whole set rather than edited row by row.
 * Select loads headers through the private Where builder and then runs one more query per header
 * to fill Elements. The batch methods loop over the single-row methods.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ExternalMasterRelationalSetting のデータアクセスです。
    /// </summary>
    public class DAExternalMasterRelationalSetting : DAAccBase
    {
        /// <summary>BatchDelete</summary>
        public void BatchDelete(List<BEExternalMasterRelationalSetting> externalMasterRelationalSettingList)
        {
            // Each setting goes through Delete, so its elements are removed with it; an empty list
            // issues no SQL.
            foreach (BEExternalMasterRelationalSetting externalMasterRelationalSetting in externalMasterRelationalSettingList)
            {
                this.Delete(externalMasterRelationalSetting);
            }
        }

        /// <summary>BatchInsert</summary>
        public List<BEExternalMasterRelationalSetting> BatchInsert(List<BEExternalMasterRelationalSetting> externalMasterRelationalSettingList)
        {
            // Insert fills each entity in place, setting its Id and its elements' parent Id, so
            // the returned list is the same list object now carrying those values.
            externalMasterRelationalSettingList.ForEach(externalMasterRelationalSetting => this.Insert(externalMasterRelationalSetting));
            return externalMasterRelationalSettingList;
        }

        /// <summary>BatchUpdate</summary>
        public List<BEExternalMasterRelationalSetting> BatchUpdate(List<BEExternalMasterRelationalSetting> externalMasterRelationalSettingList)
        {
            // One affectedCount is shared by every call and then discarded, so a setting whose row
            // no longer exists is passed over: Update leaves its elements alone and the caller is
            // not told.
            int affectedCount;
            externalMasterRelationalSettingList.ForEach(externalMasterRelationalSetting => this.Update(externalMasterRelationalSetting, out affectedCount));
            return externalMasterRelationalSettingList;
        }

        /// <summary>Delete</summary>
        public void Delete(BEExternalMasterRelationalSetting externalMasterRelationalSetting)
        {
            // Elements are deleted before their setting so that no element row is left pointing at
            // an Id that no longer exists.
            this.ExecuteNonQuery("DELETE FROM \"ExternalMasterRelationalSettingElement\" WHERE \"ExternalMasterRelationalSettingId\" = @p0", externalMasterRelationalSetting.Id);
            this.ExecuteNonQuery("DELETE FROM \"ExternalMasterRelationalSetting\" WHERE \"Id\" = @p0", externalMasterRelationalSetting.Id);
        }

        /// <summary>Insert</summary>
        public BEExternalMasterRelationalSetting Insert(BEExternalMasterRelationalSetting externalMasterRelationalSetting)
        {
            // Only ExternalMasterType is written as a column here; the statements below and
            // InsertElements use the Id the setting holds after this call, so they must stay after
            // it.
            this.InsertEntity("ExternalMasterRelationalSetting", externalMasterRelationalSetting, "ExternalMasterType");
            // UpdateTime is stamped by a separate statement using the application's clock
            // (DateTime.Now), not the database's; the arguments fill @p0 with Id and @p1 with the
            // time, in order.
            this.ExecuteNonQuery("UPDATE \"ExternalMasterRelationalSetting\" SET \"UpdateTime\" = @p1 WHERE \"Id\" = @p0", externalMasterRelationalSetting.Id, DateTime.Now);
            this.InsertElements(externalMasterRelationalSetting);
            return externalMasterRelationalSetting;
        }

        /// <summary>Select</summary>
        public List<BEExternalMasterRelationalSetting> Select(BEExternalMasterRelationalSettingCondition externalMasterRelationalSettingCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // The table alias s is needed because the system-ID filter from Where refers to s."Id"
            // in a correlated subquery; FOR UPDATE locks only the matched header rows, not their
            // elements.
            List<BEExternalMasterRelationalSetting> list = this.Query<BEExternalMasterRelationalSetting>("SELECT \"Id\", \"ExternalMasterType\" FROM \"ExternalMasterRelationalSetting\" s"
                + Where(externalMasterRelationalSettingCondition, values) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            foreach (BEExternalMasterRelationalSetting externalMasterRelationalSetting in list)
            {
                // One more query per setting, so N settings cost N+1 round trips; elements are
                // sorted by InformationType then DetailType and replace whatever Elements held
                // before.
                externalMasterRelationalSetting.Elements = this.Query<BEExternalMasterRelationalSettingElement>("SELECT * FROM \"ExternalMasterRelationalSettingElement\" "
                    + "WHERE \"ExternalMasterRelationalSettingId\" = @p0 ORDER BY \"InformationType\", \"DetailType\"", externalMasterRelationalSetting.Id);
            }
            return list;
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEExternalMasterRelationalSettingCondition externalMasterRelationalSettingCondition)
        {
            List<object> values = new List<object>();
            // Uses the same alias s and the same Where as Select, so the count matches what Select
            // returns for the same condition.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"ExternalMasterRelationalSetting\" s" + Where(externalMasterRelationalSettingCondition, values), values.ToArray()));
        }

        /// <summary>Update</summary>
        public BEExternalMasterRelationalSetting Update(BEExternalMasterRelationalSetting externalMasterRelationalSetting, out int affectedCount)
        {
            // Only ExternalMasterType and UpdateTime are rewritten on the header; affectedCount is
            // 0 when no row has this Id.
            affectedCount = this.ExecuteNonQuery("UPDATE \"ExternalMasterRelationalSetting\" SET \"ExternalMasterType\" = @p1, \"UpdateTime\" = @p2 WHERE \"Id\" = @p0",
                externalMasterRelationalSetting.Id, externalMasterRelationalSetting.ExternalMasterType, DateTime.Now);
            // Elements are touched only when the header row existed, so updating a removed setting
            // writes no elements without a parent.
            if (affectedCount > 0)
            {
                // All stored elements for this Id are removed and the current Elements list is
                // written back, so an element dropped from the list also disappears from the
                // table.
                this.ExecuteNonQuery("DELETE FROM \"ExternalMasterRelationalSettingElement\" WHERE \"ExternalMasterRelationalSettingId\" = @p0", externalMasterRelationalSetting.Id);
                this.InsertElements(externalMasterRelationalSetting);
            }
            return externalMasterRelationalSetting;
        }

        #region private methods

        /// <summary>
        /// 要素を設定の ID で追加する。
        /// </summary>
        private void InsertElements(BEExternalMasterRelationalSetting externalMasterRelationalSetting)
        {
            foreach (BEExternalMasterRelationalSettingElement element in externalMasterRelationalSetting.Elements)
            {
                // The parent Id is written into each element before its insert, overwriting any
                // value it carried, so an element taken from another setting is re-parented here.
                element.ExternalMasterRelationalSettingId = externalMasterRelationalSetting.Id;
                this.InsertEntity("ExternalMasterRelationalSettingElement", element, "ExternalMasterRelationalSettingId", "InformationType", "DetailType", "Value");
            }
        }

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる（外部マスターの種類、ID、外部の口座のシステム ID）。
        /// </summary>
        private static string Where(BEExternalMasterRelationalSettingCondition condition, List<object> values)
        {
            // A null condition means no filter, so Select and SelectCount then cover every row.
            if (condition == null)
            {
                return string.Empty;
            }
            List<string> where = new List<string>();
            if (condition.ExternalMasterType.HasValue)
            {
                where.Add(Compare("ExternalMasterType", WhereQueryOperator.Equal, values, condition.ExternalMasterType.Value));
            }
            // A non-empty IdCollection takes precedence over the single Id. Id 0 counts as no
            // filter unless the operator is NotEqual, so NotEqual with Id 0 still adds a filter on
            // Id.
            if (condition.IdCollection != null && condition.IdCollection.Count > 0)
            {
                where.Add(Compare("Id", condition.IdOperator, values, condition.IdCollection));
            }
            else if (condition.Id != 0 || condition.IdOperator == WhereQueryOperator.NotEqual)
            {
                where.Add(Compare("Id", condition.IdOperator, values, condition.Id));
            }
            // 外部の口座のシステム ID は口座の要素（詳細区分 2）の値
            string systemId = "(SELECT e.\"Value\"::integer FROM \"ExternalMasterRelationalSettingElement\" e WHERE e.\"ExternalMasterRelationalSettingId\" = s.\"Id\" AND e.\"InformationType\" = "
                + BEExternalMasterRelationalSettingElement.InformationTypeAccount + " AND e.\"DetailType\" = 2)";
            // Compare is built against the column Id, and its quoted "Id" is then replaced by the
            // subquery, so the operator and parameters apply to the element's integer Value
            // instead of the header Id. Unlike the Id filter, SystemId 0 adds nothing whatever
            // SystemIdOperator is.
            if (condition.SystemIdCollection != null && condition.SystemIdCollection.Count > 0)
            {
                where.Add(Compare("Id", condition.SystemIdOperator, values, condition.SystemIdCollection).Replace("\"Id\"", systemId));
            }
            else if (condition.SystemId != 0)
            {
                where.Add(Compare("Id", condition.SystemIdOperator, values, condition.SystemId).Replace("\"Id\"", systemId));
            }
            // Filters are combined with AND; when there are none an empty string is returned, so
            // no bare WHERE is produced.
            return where.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", where);
        }

        #endregion
    }
}
