/*
 * Stores automatic journal templates as one header row in Auto plus numbered detail lines in
 * AutoEntry, and keeps the two tables in step. Inserts write the header first and then the lines
 * through InsertEntries, which stamps each line with the header's Id. Updates rewrite the header
 * and replace its lines only when the header matched a row. Deletes remove lines before headers,
 * reads load headers and then query each one's lines, and further methods clear or revise master
 * references held in the line columns.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Auto のデータアクセスです。
    /// </summary>
    public class DAAuto : DAAccBase
    {
        /// <summary>BatchDelete</summary>
        public void BatchDelete()
        {
            // Lines are deleted before headers, so at no point are there AutoEntry rows whose Auto
            // header is already gone.
            this.ExecuteNonQuery("DELETE FROM \"AutoEntry\"");
            this.ExecuteNonQuery("DELETE FROM \"Auto\"");
        }

        /// <summary>BatchInsertWrapper</summary>
        public List<BEAuto> BatchInsertWrapper(List<BEAuto> autoList)
        {
            foreach (BEAuto auto in autoList)
            {
                // Each entity goes through InsertWrapper, so its lines are written as well; the
                // same list object is returned.
                this.InsertWrapper(auto);
            }
            return autoList;
        }

        /// <summary>ChangeCode</summary>
        public BEAuto ChangeCode(BEAuto auto, out int affectedCount)
        {
            // Only Code is passed to UpdateEntity, so the other header columns and all lines stay
            // as they are.
            affectedCount = this.UpdateEntity("Auto", auto, "Code");
            return auto;
        }

        /// <summary>DeleteNotRefKmkAuto</summary>
        public void DeleteNotRefKmkAuto()
        {
            // Only lines that have lost the subject on both sides are removed, for example after
            // UpdateRefKmkAuto cleared both DrKmkId and CrKmkId. A line with one side still set is
            // kept.
            this.ExecuteNonQuery("DELETE FROM \"AutoEntry\" WHERE \"DrKmkId\" IS NULL AND \"CrKmkId\" IS NULL");
        }

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEAuto auto)
        {
            // Same order as BatchDelete: lines of this template first, then its header.
            this.ExecuteNonQuery("DELETE FROM \"AutoEntry\" WHERE \"AutoId\" = @p0", auto.Id);
            this.ExecuteNonQuery("DELETE FROM \"Auto\" WHERE \"Id\" = @p0", auto.Id);
        }

        /// <summary>InsertWrapper</summary>
        public BEAuto InsertWrapper(BEAuto auto)
        {
            // Must run before InsertEntries, which copies auto.Id into every line's AutoId.
            this.InsertEntity("Auto", auto, Columns);
            this.InsertEntries(auto);
            return auto;
        }

        /// <summary>SelectContainMasterCount</summary>
        public int SelectContainMasterCount(EntryItemType entryItemType, int id)
        {
            string column = EntryColumn(entryItemType);
            // Counts templates, not lines: a template that refers to id on both sides or on
            // several lines counts once. For Hojo the test is DrHojoId = @p0 OR CrHojoId = @p0,
            // with both sides bound to the same parameter.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(DISTINCT \"AutoId\") FROM \"AutoEntry\" WHERE \"Dr" + column + "\" = @p0 OR \"Cr" + column + "\" = @p0", id));
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEAutoCondition autoCondition)
        {
            List<object> values = new List<object>();
            // Where fills values while building the clause. C# evaluates arguments left to right,
            // so the SQL text is built before values.ToArray() runs, and the array holds every
            // parameter the clause refers to.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Auto\"" + Where(autoCondition, values), values.ToArray()));
        }

        /// <summary>SelectDataCount</summary>
        public EntityDataCount SelectDataCount()
        {
            EntityDataCount count = new EntityDataCount();
            // HeaderCount counts templates and Count counts their lines.
            count.HeaderCount = Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Auto\""));
            count.Count = Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"AutoEntry\""));
            return count;
        }

        /// <summary>SelectWrapper</summary>
        public List<BEAuto> SelectWrapper(BEAutoCondition autoCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // Sorted by Code, then Id for rows with equal codes. FOR UPDATE locks only the Auto
            // rows, not the AutoEntry rows read below.
            List<BEAuto> autoList = this.Query<BEAuto>("SELECT * FROM \"Auto\"" + Where(autoCondition, values) + " ORDER BY \"Code\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            foreach (BEAuto auto in autoList)
            {
                // Runs one extra query per header and replaces AutoEntryList with that template's
                // lines in LineNumber order.
                auto.AutoEntryList = this.Query<BEAutoEntry>("SELECT * FROM \"AutoEntry\" WHERE \"AutoId\" = @p0 ORDER BY \"LineNumber\"", auto.Id);
            }
            return autoList;
        }

        /// <summary>SyncCache</summary>
        public int SyncCache()
        {
            // Returns only the header row count.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Auto\""));
        }

        /// <summary>Update5PercentTaxClass</summary>
        public void Update5PercentTaxClass()
        {
            // Revises the taxes on lines whose tax class has rate 5 and a RevisedId set.
            this.ReviseTaxClass("AutoEntry", 5m);
        }

        /// <summary>UpdateRefBuAuto</summary>
        public void UpdateRefBuAuto(int value, bool forUpdate)
        {
            // 第二引数は呼び出し元の denial（部門を使わなくなったときはすべての部門の参照を外す）
            this.ExecuteNonQuery("UPDATE \"AutoEntry\" SET \"DrBuId\" = CASE WHEN @p1 OR \"DrBuId\" = @p0 THEN NULL ELSE \"DrBuId\" END, \"CrBuId\" = CASE WHEN @p1 OR \"CrBuId\" = @p0 THEN NULL ELSE \"CrBuId\" END", value, forUpdate);
        }

        /// <summary>UpdateRefHojoAuto</summary>
        public void UpdateRefHojoAuto(List<int> intList)
        {
            // Each side is cleared on its own. A line with DrHojoId in the list and CrHojoId
            // outside it keeps its CrHojoId. The whole list is bound as one parameter that
            // ANY(@p0) tests against.
            this.ExecuteNonQuery("UPDATE \"AutoEntry\" SET \"DrHojoId\" = CASE WHEN \"DrHojoId\" = ANY(@p0) THEN NULL ELSE \"DrHojoId\" END, \"CrHojoId\" = CASE WHEN \"CrHojoId\" = ANY(@p0) THEN NULL ELSE \"CrHojoId\" END", ToArray(intList));
        }

        /// <summary>UpdateRefKmkAuto</summary>
        public void UpdateRefKmkAuto(List<int> intList)
        {
            // 科目の参照を外すときは、その側の補助・税区分も外す
            this.ExecuteNonQuery("UPDATE \"AutoEntry\" SET \"DrKmkId\" = NULL, \"DrHojoId\" = NULL, \"DrTaxClassId\" = NULL WHERE \"DrKmkId\" = ANY(@p0)", ToArray(intList));
            // The credit side runs as a separate statement. A line whose DrKmkId and CrKmkId are
            // both in the list ends with both subjects NULL and then qualifies for
            // DeleteNotRefKmkAuto.
            this.ExecuteNonQuery("UPDATE \"AutoEntry\" SET \"CrKmkId\" = NULL, \"CrHojoId\" = NULL, \"CrTaxClassId\" = NULL WHERE \"CrKmkId\" = ANY(@p0)", ToArray(intList));
        }

        /// <summary>UpdateWrapper</summary>
        public BEAuto UpdateWrapper(BEAuto auto, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("Auto", auto, Columns);
            // Lines are replaced only when the header update hit a row. With affectedCount 0 the
            // stored lines stay unchanged.
            if (affectedCount > 0)
            {
                // All old lines are deleted and the current AutoEntryList is inserted in full, so
                // the stored lines match the entity exactly, count included.
                this.ExecuteNonQuery("DELETE FROM \"AutoEntry\" WHERE \"AutoId\" = @p0", auto.Id);
                this.InsertEntries(auto);
            }
            return auto;
        }

        /// <summary>WriteSyncLog_AllRecordUpdate</summary>
        public void WriteSyncLog_AllRecordUpdate()
        {
            // このデータアクセスはキャッシュを持たず、同期ログに書き残すものはない。
        }

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass()
        {
            // Revises the taxes on lines whose tax class has rate 8 and a RevisedId set.
            this.ReviseTaxClass("AutoEntry", 8m);
        }
    

        #region private fields

        /// <summary>
        /// 自動仕訳の列
        /// </summary>
        private static readonly string[] Columns = new string[] { "Code", "Name", "KmkLockType", "BuLockType", "Kana", "Reserve1", "Reserve2", "Reserve3" };

        /// <summary>
        /// 自動仕訳明細の列（先頭の ? は 0 を NULL にする参照 ID の列）
        /// </summary>
        private static readonly string[] EntryColumns = new string[]
        {
            "AutoId", "LineNumber", "?DrKmkId", "?DrHojoId", "?DrBuId", "?DrTaxClassId", "DrTaxCalcMode", "DrMoney",
            "?CrKmkId", "?CrHojoId", "?CrBuId", "?CrTaxClassId", "CrTaxCalcMode", "CrMoney", "Summary", "Number1", "Number2", "Reserve1", "Reserve2", "Reserve3",
        };

        #endregion

        #region private methods

        /// <summary>
        /// 自動仕訳の明細を登録する。
        /// </summary>
        private void InsertEntries(BEAuto auto)
        {
            // AutoEntryList must not be null; a foreach over null throws. An empty list writes no
            // lines.
            foreach (BEAutoEntry entry in auto.AutoEntryList)
            {
                // Each line's AutoId is overwritten with the header Id, so callers need not set
                // it.
                entry.AutoId = auto.Id;
                this.InsertEntity("AutoEntry", entry, EntryColumns);
            }
        }

        /// <summary>
        /// マスタの種類に当たる明細の列名（Dr/Cr を除いた名前）を返す。
        /// </summary>
        internal static string EntryColumn(EntryItemType entryItemType)
        {
            switch (entryItemType)
            {
                case EntryItemType.Kmk:
                    return "KmkId";
                case EntryItemType.Hojo:
                    return "HojoId";
                case EntryItemType.Bu:
                    return "BuId";
                default:
                    // Values other than Kmk, Hojo and Bu throw, so no query is ever built with an
                    // empty column name.
                    throw new ArgumentOutOfRangeException("entryItemType");
            }
        }

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEAutoCondition condition, List<object> values)
        {
            // A null condition or Id 0 gives an empty string, so all templates match. Otherwise
            // only the row with that Id matches. The value goes into values, which the caller
            // passes as the query arguments.
            return condition == null || condition.Id == 0 ? string.Empty : " WHERE \"Id\" = " + Param(values, condition.Id);
        }

        #endregion
    

        #region internal methods

        /// <summary>
        /// 明細の借方・貸方の税区分のうち、指定の税率で改定先（RevisedId）のあるものを改定先の税区分にする。
        /// </summary>
        internal void ReviseTaxClass(string tableName, decimal rate)
        {
            // Debit and credit columns are revised by two separate statements. Example: a line
            // whose DrTaxClassId points at a class with Rate 8 and RevisedId 12 gets DrTaxClassId
            // 12. A line pointing at a class with no RevisedId keeps its value.
            foreach (string column in new string[] { "DrTaxClassId", "CrTaxClassId" })
            {
                // tableName is placed in the SQL text as given, so it must name a table with
                // DrTaxClassId and CrTaxClassId columns. Each row changes once per statement: a
                // revised class's own RevisedId is not followed in the same call.
                this.ExecuteNonQuery("UPDATE \"" + tableName + "\" e SET \"" + column + "\" = t.\"RevisedId\" FROM \"TaxClass\" t WHERE e.\"" + column + "\" = t.\"Id\" AND t.\"RevisedId\" IS NOT NULL AND t.\"Rate\" = @p0", rate);
            }
        }

        #endregion
    }
}
