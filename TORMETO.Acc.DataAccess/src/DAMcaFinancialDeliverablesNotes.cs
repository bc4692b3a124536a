/*
 * Keeps the notes text of financial deliverables for each header pattern. BatchInsert and
 * DeleteAll load or clear the table. BatchModify updates existing notes and totals how many rows
 * changed. Select reads one pattern's notes, or all of them in HeaderId and OrderNumber order,
 * optionally locked for update.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// McaFinancialDeliverablesNotes のデータアクセスです。
    /// </summary>
    public class DAMcaFinancialDeliverablesNotes : DAAccBase
    {
        /// <summary>
        /// McaFinancialDeliverablesNotes のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う）
        /// </summary>
        private static readonly string[] Columns = { "HeaderId", "OrderNumber", "DisplayMode", "ItemName", "Text" };

        /// <summary>BatchInsert</summary>
        public void BatchInsert(List<BEMcaFinancialDeliverablesNotes> mcaFinancialDeliverablesNotesList)
        {
            // Inserts each note as given; its HeaderId links it to a pattern.
            mcaFinancialDeliverablesNotesList.ForEach(item => this.InsertEntity("McaFinancialDeliverablesNotes", item, Columns));
        }

        /// <summary>BatchModify</summary>
        public List<BEMcaFinancialDeliverablesNotes> BatchModify(List<BEMcaFinancialDeliverablesNotes> mcaFinancialDeliverablesNotesList, ref int affectedCount)
        {
            // Running total: with two notes that each update one row, a caller starting at 0 ends
            // at 2.
            foreach (var item in mcaFinancialDeliverablesNotesList)
            {
                affectedCount += this.UpdateEntity("McaFinancialDeliverablesNotes", item, Columns);
            }
            return mcaFinancialDeliverablesNotesList;
        }

        /// <summary>DeleteAll</summary>
        public void DeleteAll()
        {
            // Empties the notes table for all patterns.
            this.ExecuteNonQuery("DELETE FROM \"McaFinancialDeliverablesNotes\"");
        }

        /// <summary>Select</summary>
        public List<BEMcaFinancialDeliverablesNotes> Select(BEMcaFinancialDeliverablesNotesCondition mcaFinancialDeliverablesNotesCondition, bool forUpdate = false)
        {
            // 条件のパターン（HeaderId が 0 ならすべて）の注記を並び順に返す
            List<object> values = new List<object>();
            // A null condition or a HeaderId of 0 returns every pattern's notes; notes with the
            // same HeaderId and OrderNumber have no further sort key, so their relative order is
            // not fixed.
            string where = mcaFinancialDeliverablesNotesCondition == null || mcaFinancialDeliverablesNotesCondition.HeaderId == 0 ? string.Empty
                : " WHERE \"HeaderId\" = " + Param(values, mcaFinancialDeliverablesNotesCondition.HeaderId);
            return this.Query<BEMcaFinancialDeliverablesNotes>("SELECT * FROM \"McaFinancialDeliverablesNotes\"" + where + " ORDER BY \"HeaderId\", \"OrderNumber\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }
    }
}
