/*
 * Reads and writes JournalNumber rows, each holding a Numbers value for a BuId reference that is
 * stored as NULL when it is 0. Select builds its filter from the condition and can lock the rows
 * with FOR UPDATE. A caller can therefore read the current numbers, change them and write them
 * back with Update in one transaction while other sessions wait on the lock.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// JournalNumber のデータアクセスです。
    /// </summary>
    public class DAJournalNumber : DAAccBase
    {
        /// <summary>
        /// 伝票番号 のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "?BuId", "Numbers" };

        /// <summary>Delete</summary>
        public void Delete(BEJournalNumber journalNumber)
        {
            // Only the entity's Id is used to pick the row.
            this.ExecuteNonQuery("DELETE FROM \"JournalNumber\" WHERE \"Id\" = @p0", journalNumber.Id);
        }

        /// <summary>Insert</summary>
        public BEJournalNumber Insert(BEJournalNumber journalNumber)
        {
            return this.InsertEntity("JournalNumber", journalNumber, Columns);
        }

        /// <summary>Select</summary>
        public List<BEJournalNumber> Select(BEJournalNumberCondition journalNumberCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (journalNumberCondition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, journalNumberCondition.Id, null);
                // BuId 0 with Equal needs its own case because ?BuId stores 0 as NULL, and an
                // equality test against 0 would match nothing. For example, Equal with BuId 0
                // becomes "BuId" IS NULL, while Equal with BuId 3 goes through Compare with 3 as a
                // parameter.
                if (journalNumberCondition.BuIdOperator == WhereQueryOperator.Equal && journalNumberCondition.BuId == 0)
                {
                    where.Add("\"BuId\" IS NULL");
                }
                else if (journalNumberCondition.BuIdOperator != WhereQueryOperator.None)
                {
                    where.Add(Compare("BuId", journalNumberCondition.BuIdOperator, values, journalNumberCondition.BuId));
                }
            }
            // Rows come back in Id order, and forUpdate true adds FOR UPDATE to lock them.
            return this.Query<BEJournalNumber>("SELECT * FROM \"JournalNumber\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>Update</summary>
        public BEJournalNumber Update(BEJournalNumber journalNumber, out int affectedCount)
        {
            // The entity is returned as passed, and affectedCount carries UpdateEntity's result
            // back to the caller.
            affectedCount = this.UpdateEntity("JournalNumber", journalNumber, Columns);
            return journalNumber;
        }
    }
}
