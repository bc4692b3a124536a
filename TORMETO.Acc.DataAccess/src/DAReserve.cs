/*
 * Maintains Reserve headers and two child tables: ReserveEntry lines and ReserveUser rows naming
 * the users linked to a reserve. Header writes go through the base class's InsertEntity and
 * UpdateEntity with Columns. InsertParts writes the children and DeleteParts removes them, and in
 * both delete paths the children go before the header. Several methods clear or revise master
 * references held in the entry lines. SelectReserveAnnounceList picks the reserves due for notice
 * for one user.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Reserve のデータアクセスです。
    /// </summary>
    public class DAReserve : DAAccBase
    {
        /// <summary>BatchDelete</summary>
        public void BatchDelete()
        {
            // Both child tables are emptied before Reserve itself.
            this.ExecuteNonQuery("DELETE FROM \"ReserveUser\"");
            this.ExecuteNonQuery("DELETE FROM \"ReserveEntry\"");
            this.ExecuteNonQuery("DELETE FROM \"Reserve\"");
        }

        /// <summary>BatchInsertWrapper</summary>
        public List<BEReserve> BatchInsertWrapper(List<BEReserve> reserveList)
        {
            foreach (BEReserve reserve in reserveList)
            {
                // InsertParts reads reserve.Id as it stands after InsertEntity, and both child
                // lists must be non-null.
                this.InsertEntity("Reserve", reserve, Columns);
                this.InsertParts(reserve);
            }
            return reserveList;
        }

        /// <summary>ChangeCode</summary>
        public BEReserve ChangeCode(BEReserve reserve, out int affectedCount)
        {
            // Only the Code column is written.
            affectedCount = this.UpdateEntity("Reserve", reserve, "Code");
            return reserve;
        }

        /// <summary>DeleteNotRefKmkReserve</summary>
        public void DeleteNotRefKmkReserve()
        {
            // Removes lines left with no kmk on either side, for example after UpdateRefKmkReserve
            // has cleared both sides.
            this.ExecuteNonQuery("DELETE FROM \"ReserveEntry\" WHERE \"DrKmkId\" IS NULL AND \"CrKmkId\" IS NULL");
        }

        /// <summary>DeleteUserByAreaUserId</summary>
        public void DeleteUserByAreaUserId(int areaUserUniqueId)
        {
            this.ExecuteNonQuery("DELETE FROM \"ReserveUser\" WHERE \"AreaUserId\" = @p0", areaUserUniqueId);
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEReserve reserve)
        {
            // Children are removed first, then the header.
            this.DeleteParts(reserve.Id);
            this.ExecuteNonQuery("DELETE FROM \"Reserve\" WHERE \"Id\" = @p0", reserve.Id);
        }

        /// <summary>SelectContainMasterCount</summary>
        public int SelectContainMasterCount(EntryItemType entryItemType, int id)
        {
            // The Dr and Cr column names are built by prefixing the name that DAAuto.EntryColumn
            // returns for the item type. DISTINCT counts each reserve once.
            string column = DAAuto.EntryColumn(entryItemType);
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(DISTINCT \"ReserveId\") FROM \"ReserveEntry\" WHERE \"Dr" + column + "\" = @p0 OR \"Cr" + column + "\" = @p0", id));
        }

        /// <summary>SelectContainUsers</summary>
        public List<int> SelectContainUsers(int areaUserUniqueId, bool forUpdate)
        {
            List<int> list = new List<int>();
            // Returns the reserve ids the user is linked to, in ascending order.
            foreach (BEReserveUser user in this.Query<BEReserveUser>("SELECT * FROM \"ReserveUser\" WHERE \"AreaUserId\" = @p0 ORDER BY \"ReserveId\"" + (forUpdate ? " FOR UPDATE" : string.Empty), areaUserUniqueId))
            {
                list.Add(user.ReserveId);
            }
            return list;
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEReserveCondition reserveCondition)
        {
            List<object> values = new List<object>();
            // Where turns the condition into the filter.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Reserve\"" + Where(reserveCondition, values), values.ToArray()));
        }

        /// <summary>SelectDataCount</summary>
        public EntityDataCount SelectDataCount()
        {
            EntityDataCount count = new EntityDataCount();
            // HeaderCount is the number of Reserve rows and Count the number of ReserveEntry rows.
            count.HeaderCount = Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Reserve\""));
            count.Count = Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"ReserveEntry\""));
            return count;
        }

        /// <summary>SelectReserveAnnounceList</summary>
        public List<int> SelectReserveAnnounceList(IntDate targetTerm, IntDate endDate, int beAreaUserId)
        {
            // 予定日が通知期間の終わり（期末を超えない）までで、残り回数があり、そのユーザーが使える予約伝票
            List<int> list = new List<int>();
            // LEAST takes the earlier of endDate (@p0) and targetTerm (@p1). A NULL RemainCount
            // counts as 0 and is excluded. A reserve with no ReserveUser rows is open to every
            // user; otherwise the user must be listed.
            string sql = "SELECT * FROM \"Reserve\" r WHERE r.\"ScheduledDate\" <= LEAST(@p0, @p1) AND COALESCE(r.\"RemainCount\", 0) > 0"
                + " AND (NOT EXISTS (SELECT 1 FROM \"ReserveUser\" u WHERE u.\"ReserveId\" = r.\"Id\") OR EXISTS (SELECT 1 FROM \"ReserveUser\" u WHERE u.\"ReserveId\" = r.\"Id\" AND u.\"AreaUserId\" = @p2))"
                + " ORDER BY r.\"ScheduledDate\", r.\"Code\"";
            // Argument order matters: endDate, targetTerm and beAreaUserId bind to @p0, @p1 and
            // @p2.
            foreach (BEReserve reserve in this.Query<BEReserve>(sql, endDate, targetTerm, beAreaUserId))
            {
                list.Add(reserve.Id);
            }
            return list;
        }

        /// <summary>SelectWrapper</summary>
        public List<BEReserve> SelectWrapper(BEReserveCondition reserveCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // FOR UPDATE locks only the header rows.
            List<BEReserve> reserveList = this.Query<BEReserve>("SELECT * FROM \"Reserve\"" + Where(reserveCondition, values) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            foreach (BEReserve reserve in reserveList)
            {
                // Two child queries run per reserve: entries ordered by LineNumber, users ordered
                // by AreaUserId.
                reserve.ReserveEntryList = this.Query<BEReserveEntry>("SELECT * FROM \"ReserveEntry\" WHERE \"ReserveId\" = @p0 ORDER BY \"LineNumber\"", reserve.Id);
                reserve.ReserveUserList = this.Query<BEReserveUser>("SELECT * FROM \"ReserveUser\" WHERE \"ReserveId\" = @p0 ORDER BY \"AreaUserId\"", reserve.Id);
            }
            return reserveList;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns the number of Reserve rows.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Reserve\""));
        }

        /// <summary>Update5PercentTaxClass</summary>
        public void Update5PercentTaxClass()
        {
            // DAAuto.ReviseTaxClass does the revision on ReserveEntry, with rate 5 here and rate 8
            // in Update8PercentTaxClass.
            new DAAuto().ReviseTaxClass("ReserveEntry", 5m);
        }

        /// <summary>UpdateRefBuReserve</summary>
        public void UpdateRefBuReserve(int value, bool forUpdate)
        {
            // 第二引数は呼び出し元の denial（部門を使わなくなったときはすべての部門の参照を外す）
            this.ExecuteNonQuery("UPDATE \"ReserveEntry\" SET \"DrBuId\" = CASE WHEN @p1 OR \"DrBuId\" = @p0 THEN NULL ELSE \"DrBuId\" END, \"CrBuId\" = CASE WHEN @p1 OR \"CrBuId\" = @p0 THEN NULL ELSE \"CrBuId\" END", value, forUpdate);
        }

        /// <summary>UpdateRefHojoReserve</summary>
        public void UpdateRefHojoReserve(List<int> intList)
        {
            // Debit and credit are checked separately, so a line keeps its hojo id on one side
            // when only the other side's id is in the list. There is no WHERE, so every row is
            // rewritten.
            this.ExecuteNonQuery("UPDATE \"ReserveEntry\" SET \"DrHojoId\" = CASE WHEN \"DrHojoId\" = ANY(@p0) THEN NULL ELSE \"DrHojoId\" END, \"CrHojoId\" = CASE WHEN \"CrHojoId\" = ANY(@p0) THEN NULL ELSE \"CrHojoId\" END", ToArray(intList));
        }

        /// <summary>UpdateRefKmkReserve</summary>
        public void UpdateRefKmkReserve(List<int> intList)
        {
            // 科目の参照を外すときは、その側の補助・税区分も外す
            this.ExecuteNonQuery("UPDATE \"ReserveEntry\" SET \"DrKmkId\" = NULL, \"DrHojoId\" = NULL, \"DrTaxClassId\" = NULL WHERE \"DrKmkId\" = ANY(@p0)", ToArray(intList));
            // Debit and credit run as separate statements. A line whose two kmk ids are both in
            // the list loses both sides, and DeleteNotRefKmkReserve can then remove it.
            this.ExecuteNonQuery("UPDATE \"ReserveEntry\" SET \"CrKmkId\" = NULL, \"CrHojoId\" = NULL, \"CrTaxClassId\" = NULL WHERE \"CrKmkId\" = ANY(@p0)", ToArray(intList));
        }

        /// <summary>UpdateUpdateTime</summary>
        public void UpdateUpdateTime(List<int> intList)
        {
            // The time comes from the application's DateTime.Now, not the database's now().
            this.ExecuteNonQuery("UPDATE \"Reserve\" SET \"UpdateTime\" = @p0 WHERE \"Id\" = ANY(@p1)", DateTime.Now, ToArray(intList));
        }

        /// <summary>UpdateWrapper</summary>
        public BEReserve UpdateWrapper(BEReserve reserve, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("Reserve", reserve, Columns);
            // Children are replaced only when a header row was updated; when no row matched, they
            // are left untouched.
            if (affectedCount > 0)
            {
                this.DeleteParts(reserve.Id);
                this.InsertParts(reserve);
            }
            return reserve;
        }

        /// <summary>WriteSyncLog_AllRecordUpdate</summary>
        public void WriteSyncLog_AllRecordUpdate()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass()
        {
            new DAAuto().ReviseTaxClass("ReserveEntry", 8m);
        }
    

        #region private fields

        /// <summary>
        /// 予約伝票の列
        /// </summary>
        private static readonly string[] Columns = new string[]
        {
            "Code", "Name", "ScheduledDate", "ReserveDate", "LastRegistDate", "RemainCount", "Type", "TotalCount", "KmkLockType", "BuLockType",
            "Month", "WeekIndex", "Day", "DayOfWeek", "Kana", "HolidaySetting", "JournalClass", "Reserve1", "Reserve2", "Reserve3",
        };

        /// <summary>
        /// 予約伝票明細の列（先頭の ? は 0 を NULL にする参照 ID の列）
        /// </summary>
        private static readonly string[] EntryColumns = new string[]
        {
            "ReserveId", "LineNumber", "?DrKmkId", "?DrHojoId", "?DrBuId", "?DrTaxClassId", "DrTaxCalcMode", "DrMoney",
            "?CrKmkId", "?CrHojoId", "?CrBuId", "?CrTaxClassId", "CrTaxCalcMode", "CrMoney", "Summary", "Number1", "Number2", "Reserve1", "Reserve2", "Reserve3",
        };

        #endregion

        #region private methods

        /// <summary>
        /// 予約伝票の明細と利用ユーザーを登録する。
        /// </summary>
        private void InsertParts(BEReserve reserve)
        {
            // Each line and user row is bound to the reserve's id before insert. A user row stores
            // only ReserveId and AreaUserId.
            foreach (BEReserveEntry entry in reserve.ReserveEntryList)
            {
                entry.ReserveId = reserve.Id;
                this.InsertEntity("ReserveEntry", entry, EntryColumns);
            }
            foreach (BEReserveUser user in reserve.ReserveUserList)
            {
                user.ReserveId = reserve.Id;
                this.InsertEntity("ReserveUser", user, "ReserveId", "AreaUserId");
            }
        }

        /// <summary>
        /// 予約伝票の明細と利用ユーザーを消す。
        /// </summary>
        private void DeleteParts(int reserveId)
        {
            // Users go first, then entries; deleting the header is left to the caller.
            this.ExecuteNonQuery("DELETE FROM \"ReserveUser\" WHERE \"ReserveId\" = @p0", reserveId);
            this.ExecuteNonQuery("DELETE FROM \"ReserveEntry\" WHERE \"ReserveId\" = @p0", reserveId);
        }

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEReserveCondition condition, List<object> values)
        {
            // "1 = 1" lets every filter start with " AND ".
            System.Text.StringBuilder where = new System.Text.StringBuilder(" WHERE 1 = 1");
            // A non-empty IdCollection takes priority over Id. NotIn is kept and any other
            // operator becomes In. When condition is set, IdCollection must not be null. Example:
            // Id 5 with an empty collection adds " AND "Id" = " plus its parameter, and Id 0 adds
            // nothing.
            if (condition != null && condition.IdCollection.Count > 0)
            {
                where.Append(" AND ").Append(Compare("Id", condition.IdOperator == WhereQueryOperator.NotIn ? WhereQueryOperator.NotIn : WhereQueryOperator.In, values, condition.IdCollection));
            }
            else if (condition != null && condition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, condition.Id));
            }
            return where.ToString();
        }

        #endregion
    }
}
