/*
 * Reads and writes the Progress table, which holds one row per progress Type with a status,
 * details text, a percentage and UpdateTime. Every write is keyed on Type. Each writing statement
 * stamps UpdateTime with the database's now(), not with a value from the caller.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Progress のデータアクセスです。
    /// </summary>
    public class DAProgress : DAAccBase
    {
        /// <summary>
        /// 進捗状況の列（進捗状況は種別ごとに 1 行）
        /// </summary>
        private const string SetSql = "\"Status\" = @p1, \"Details\" = @p2, \"Percentage\" = @p3, \"UpdateTime\" = now()";

        /// <summary>Delete</summary>
        public void Delete(BEProgress progress)
        {
            this.ExecuteNonQuery("DELETE FROM \"Progress\" WHERE \"Type\" = @p0", progress.Type);
        }

        /// <summary>Insert</summary>
        public BEProgress Insert(BEProgress progress)
        {
            // Type binds as @p0 and the three tracked fields as @p1 to @p3, the same numbering
            // SetSql uses. Insert and Update therefore pass their arguments in one order.
            this.ExecuteNonQuery("INSERT INTO \"Progress\" (\"Type\", \"Status\", \"Details\", \"Percentage\", \"UpdateTime\") VALUES (@p0, @p1, @p2, @p3, now())",
                progress.Type, progress.Status, progress.Details, progress.Percentage);
            return progress;
        }

        /// <summary>Select</summary>
        public List<BEProgress> Select(BEProgressCondition progressCondition, bool forUpdate)
        {
            // The cast lets @p0 be NULL. A null condition or a null Type returns every row;
            // otherwise only the row of that Type comes back. FOR UPDATE locks the rows read.
            return this.Query<BEProgress>("SELECT * FROM \"Progress\" WHERE @p0::integer IS NULL OR \"Type\" = @p0" + (forUpdate ? " FOR UPDATE" : string.Empty),
                progressCondition == null ? null : progressCondition.Type);
        }

        /// <summary>Update</summary>
        public BEProgress Update(BEProgress progress, out int affectedCount)
        {
            // affectedCount is 0 when no row has this Type.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Progress\" SET " + SetSql + " WHERE \"Type\" = @p0", progress.Type, progress.Status, progress.Details, progress.Percentage);
            return progress;
        }

        /// <summary>UpdateStatus</summary>
        public void UpdateStatus(ProgressType progressType)
        {
            // Sets Canceled whatever the current status is, and leaves details and percentage
            // unchanged.
            this.ExecuteNonQuery("UPDATE \"Progress\" SET \"Status\" = @p1, \"UpdateTime\" = now() WHERE \"Type\" = @p0", progressType, ProgressStatus.Canceled);
        }
    }
}
