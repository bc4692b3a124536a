/*
 * Maintains the DateZanFCInfo table of per-day foreign-currency balances. Each row is keyed by
 * department, currency, Hojo, HsId, Kmk, tax class, date and journal classifications, and holds
 * local and foreign Dr/Cr money and tax sums. Rows arrive either through BatchInsert, which hands
 * each entity to DADateZan.AddBalance, or through three calls run in order:
 * CreateCalculateDateZanFCInfoView fills a session temp table from posted journals,
 * InsertDateZanFCInfoForCalclateDateZanFCInfoView copies that table in with fresh Ids, and
 * DropCalculateDateZanFCInfoView removes it. The private Where builder is shared by Select,
 * SelectCount and the condition-based Delete, and it fills a parameter list in step with the SQL
 * text it returns.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// DateZanFCInfo のデータアクセスです。
    /// </summary>
    public class DADateZanFCInfo : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEDateZanFCInfo> BatchInsert(List<BEDateZanFCInfo> dateZanFCInfoList, out int affectedCount)
        {
            // Starts at zero and grows by the count AddBalance returns for each row, so an empty
            // list gives 0 and makes no database call.
            affectedCount = 0;
            DADateZan dateZan = new DADateZan();
            foreach (BEDateZanFCInfo dateZanFCInfo in dateZanFCInfoList)
            {
                // Every row goes through the same DADateZan instance with this table name and the
                // Columns list, so the key and money columns written are exactly those listed in
                // Columns.
                affectedCount += dateZan.AddBalance("DateZanFCInfo", dateZanFCInfo, Columns);
            }
            // Returns the same list object it was given, not rows reloaded from the table.
            return dateZanFCInfoList;
        }

        /// <summary>CalcBalanceBroughtForward</summary>
        public List<BEDateZanFCInfo> CalcBalanceBroughtForward(bool isByDepartment)
        {
            // When the grouping is not by department, BuId is selected as a NULL literal and left
            // out of GROUP BY, so departments merge. For example, rows for one Kmk, Hojo and
            // currency with BuId 1 and DrMoney 100, and BuId 2 and DrMoney 50, come back as one
            // row with DrMoney 150 and BuId NULL.
            string bu = isByDepartment ? "\"BuId\"" : "NULL";
            // Sums every date and journal class in the table into one row per key. ORDER BY 1, 2,
            // 3, 4 sorts by position (KmkId, HojoId, BuId, ForeignCurrencyId), so the first four
            // select-list columns must stay in that order.
            return this.Query<BEDateZanFCInfo>("SELECT \"KmkId\", \"HojoId\", " + bu + " AS \"BuId\", \"ForeignCurrencyId\", SUM(\"DrMoney\") AS \"DrMoney\", SUM(\"CrMoney\") AS \"CrMoney\", SUM(\"DrTaxMoney\") AS \"DrTaxMoney\", SUM(\"CrTaxMoney\") AS \"CrTaxMoney\", "
                + "SUM(\"DrFCMoney\") AS \"DrFCMoney\", SUM(\"CrFCMoney\") AS \"CrFCMoney\", SUM(\"DrFCTaxMoney\") AS \"DrFCTaxMoney\", SUM(\"CrFCTaxMoney\") AS \"CrFCTaxMoney\" FROM \"DateZanFCInfo\" GROUP BY \"KmkId\", \"HojoId\"" + (bu == "NULL" ? string.Empty : ", " + bu) + ", \"ForeignCurrencyId\" ORDER BY 1, 2, 3, 4");
        }

        /// <summary>CreateCalculateDateZanFCInfoView</summary>
        public void CreateCalculateDateZanFCInfoView(IntDate fromDate, IntDate toDate)
        {
            // WITH NO DATA copies the column layout of DateZanFCInfo but no rows. The temp table
            // lives for the database session, so a second create in the same session fails unless
            // DropCalculateDateZanFCInfoView ran first.
            this.ExecuteNonQuery("CREATE TEMP TABLE \"CalculateDateZanFCInfo\" AS SELECT * FROM \"DateZanFCInfo\" WITH NO DATA");
            // The four arguments fill @p0 to @p3 of JournalBalanceSql in that order. Every row
            // gets Id 0 here; real Ids are assigned later, when the rows are copied into
            // DateZanFCInfo.
            this.ExecuteNonQuery("INSERT INTO \"CalculateDateZanFCInfo\" (\"Id\", " + CalculateColumns + ") SELECT 0, " + CalculateColumns + " FROM (" + JournalBalanceSql + ") j",
                fromDate, toDate, JournalState.Rgt, DrCrMode.Dr);
        }

        /// <summary>Delete</summary>
        public void Delete(JournalClass journalClass)
        {
            // Removes every row of the given journal class, across all dates.
            this.ExecuteNonQuery("DELETE FROM \"DateZanFCInfo\" WHERE \"JournalClass\" = @p0", journalClass);
        }

        /// <summary>Delete</summary>
        public void Delete(BEDateZanFCInfoCondition dateZanFCInfoCondition, bool forUpdate)
        {
            // 第二引数は呼び出し元の onlyFor0Yen（金額がすべて 0 の行だけを消す）
            List<object> values = new List<object>();
            // The zero tests are appended after Where's output, which always starts with WHERE 1 =
            // 1, so they join with AND even when the condition is null. A row with any nonzero
            // money column survives.
            string where = Where(dateZanFCInfoCondition, values) + (forUpdate ? " AND \"DrMoney\" = 0 AND \"CrMoney\" = 0 AND \"DrTaxMoney\" = 0 AND \"CrTaxMoney\" = 0 AND \"DrFCMoney\" = 0 AND \"CrFCMoney\" = 0 AND \"DrFCTaxMoney\" = 0 AND \"CrFCTaxMoney\" = 0" : string.Empty);
            this.ExecuteNonQuery("DELETE FROM \"DateZanFCInfo\"" + where, values.ToArray());
        }

        /// <summary>DropCalculateDateZanFCInfoView</summary>
        public void DropCalculateDateZanFCInfoView()
        {
            // IF EXISTS makes this a no-op when the temp table was never created in this session.
            this.ExecuteNonQuery("DROP TABLE IF EXISTS \"CalculateDateZanFCInfo\"");
        }

        /// <summary>EraseDateZanFCInfo</summary>
        public void EraseDateZanFCInfo(IntDate fromDate, IntDate toDate)
        {
            // BETWEEN includes both end dates. Rows whose JournalClass is in
            // DADateZan.OpeningClasses, passed as one array parameter for ANY, are kept.
            this.ExecuteNonQuery("DELETE FROM \"DateZanFCInfo\" WHERE \"Date\" BETWEEN @p0 AND @p1 AND NOT (\"JournalClass\" = ANY(@p2))", fromDate, toDate, DADateZan.OpeningClasses);
        }

        /// <summary>ExistsCRKmkDateZanFCInfo</summary>
        public bool ExistsCRKmkDateZanFCInfo()
        {
            // True when at least one row's Kmk has DrCrMode Cr; EXISTS stops at the first match.
            return Convert.ToBoolean(this.ExecuteScalar("SELECT EXISTS (SELECT 1 FROM \"DateZanFCInfo\" z JOIN \"Kmk\" k ON k.\"Id\" = z.\"KmkId\" WHERE k.\"DrCrMode\" = @p0)", DrCrMode.Cr));
        }

        /// <summary>InsertDateZanFCInfoForCalclateDateZanFCInfoView</summary>
        public void InsertDateZanFCInfoForCalclateDateZanFCInfoView()
        {
            // Ids continue from the current maximum: with MAX(Id) 120 and three temp rows, the new
            // rows get 121, 122 and 123, and on an empty table COALESCE makes them 1 to 3. All
            // rows share one UpdateTime. The temp table must still exist, so this runs between the
            // create and drop methods.
            this.ExecuteNonQuery("INSERT INTO \"DateZanFCInfo\" (\"Id\", " + CalculateColumns + ", \"UpdateTime\") SELECT (SELECT COALESCE(MAX(\"Id\"), 0) FROM \"DateZanFCInfo\") + ROW_NUMBER() OVER (), " + CalculateColumns + ", @p0 FROM \"CalculateDateZanFCInfo\"", DateTime.Now);
        }

        /// <summary>Select</summary>
        public List<BEDateZanFCInfo> Select(BEDateZanFCInfoCondition dateZanFCInfoCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // FOR UPDATE locks the returned rows until the transaction ends. The sort keeps each
            // day's rows together by key, with Id as the final tie-breaker.
            string sql = "SELECT * FROM \"DateZanFCInfo\"" + Where(dateZanFCInfoCondition, values) + " ORDER BY \"Date\", \"KmkId\", \"HojoId\", \"BuId\", \"ForeignCurrencyId\", \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty);
            return this.Query<BEDateZanFCInfo>(sql, values.ToArray());
        }

        /// <summary>SelectCount</summary>
        public int SelectCount(BEDateZanFCInfoCondition dateZanFCInfoCondition)
        {
            List<object> values = new List<object>();
            // Uses the same filter as Select, so a null condition counts the whole table.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"DateZanFCInfo\"" + Where(dateZanFCInfoCondition, values), values.ToArray()));
        }

        /// <summary>SelectCountFCInfoData</summary>
        public BEFCInfoDataCount SelectCountFCInfoData() => throw NotFilled(nameof(SelectCountFCInfoData));

        /// <summary>Update</summary>
        public BEDateZanFCInfo Update(BEDateZanFCInfo dateZanFCInfo, ref int affectedCount)
        {
            // Writes the Columns list for the row carrying this entity's Id. The incoming
            // affectedCount is overwritten, not added to.
            affectedCount = this.UpdateEntity("DateZanFCInfo", dateZanFCInfo, Columns);
            return dateZanFCInfo;
        }
    

        #region private fields

        /// <summary>
        /// 外貨の日付残高の列（先頭の ? は 0 を NULL にする参照 ID の列）。金額以外が残高のキーになる。
        /// </summary>
        private static readonly string[] Columns = new string[]
        {
            "?BuId", "?ForeignCurrencyId", "?HojoId", "?HsId", "?KmkId", "?TaxClassId", "Date", "JournalClass", "DateClass", "ManageClass", "CombinationMode",
            "DrMoney", "CrMoney", "DrTaxMoney", "CrTaxMoney", "DrFCMoney", "CrFCMoney", "DrFCTaxMoney", "CrFCTaxMoney",
        };

        /// <summary>
        /// 再計算で仕訳から作る列
        /// </summary>
        private const string CalculateColumns = "\"BuId\", \"ForeignCurrencyId\", \"HojoId\", \"HsId\", \"KmkId\", \"TaxClassId\", \"Date\", \"JournalClass\", \"DateClass\", \"ManageClass\", \"CombinationMode\", "
            + "\"DrMoney\", \"CrMoney\", \"DrTaxMoney\", \"CrTaxMoney\", \"DrFCMoney\", \"CrFCMoney\", \"DrFCTaxMoney\", \"CrFCTaxMoney\"";

        /// <summary>
        /// 計上済みの仕訳の外貨明細を外貨の日付残高のキーで集計する SQL（@p0～@p1 日付、@p2 計上状態、@p3 借方）。
        /// </summary>
        private const string JournalBalanceSql =
            "SELECT d.\"BuId\", f.\"ForeignCurrencyId\", d.\"HojoId\", h.\"HsId\", d.\"KmkId\", d.\"TaxClassId\", h.\"Date\", h.\"JournalClass\", h.\"DateClass\", h.\"ManageClass\", 0 AS \"CombinationMode\", " +
            "SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN d.\"Money\" ELSE 0 END) AS \"DrMoney\", SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE d.\"Money\" END) AS \"CrMoney\", " +
            "SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN d.\"TaxMoney\" ELSE 0 END) AS \"DrTaxMoney\", SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE d.\"TaxMoney\" END) AS \"CrTaxMoney\", " +
            "SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN f.\"Money\" ELSE 0 END) AS \"DrFCMoney\", SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE f.\"Money\" END) AS \"CrFCMoney\", " +
            "SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN f.\"TaxMoney\" ELSE 0 END) AS \"DrFCTaxMoney\", SUM(CASE WHEN d.\"DrCrMode\" = @p3 THEN 0 ELSE f.\"TaxMoney\" END) AS \"CrFCTaxMoney\" " +
            "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" JOIN \"JournalDataFCInfo\" f ON f.\"JournalHeaderId\" = d.\"JournalHeaderId\" AND f.\"DrCrMode\" = d.\"DrCrMode\" AND f.\"LineNumber\" = d.\"LineNumber\" " +
            "WHERE h.\"State\" = @p2 AND h.\"Date\" BETWEEN @p0 AND @p1 AND d.\"KmkId\" IS NOT NULL " +
            "GROUP BY d.\"BuId\", f.\"ForeignCurrencyId\", d.\"HojoId\", h.\"HsId\", d.\"KmkId\", d.\"TaxClassId\", h.\"Date\", h.\"JournalClass\", h.\"DateClass\", h.\"ManageClass\"";

        #endregion

        #region private methods

        /// <summary>
        /// 検索条件の WHERE 句を組み立てる。
        /// </summary>
        private static string Where(BEDateZanFCInfoCondition condition, List<object> values)
        {
            // Starting with WHERE 1 = 1 lets each later filter begin with AND, whether or not an
            // earlier one was added.
            System.Text.StringBuilder where = new System.Text.StringBuilder(" WHERE 1 = 1");
            // A null condition yields no filtering at all.
            if (condition == null)
            {
                return where.ToString();
            }
            // An Id of 0 means no Id filter.
            if (condition.Id != 0)
            {
                where.Append(" AND \"Id\" = ").Append(Param(values, condition.Id));
            }
            // Param and every AppendCondition call receive the same values list that the caller
            // later passes as the query's parameters, so values line up with placeholders in the
            // order they are appended. BuId, HojoId and KmkId can also match a collection, while
            // currency, date and CombinationMode pass null for it.
            DADateZan.AppendCondition(where, "BuId", condition.BuIdOperator, condition.BuId, condition.BuIdCollection, values);
            DADateZan.AppendCondition(where, "HojoId", condition.HojoIdOperator, condition.HojoId, condition.HojoIdCollection, values);
            DADateZan.AppendCondition(where, "KmkId", condition.KmkIdOperator, condition.KmkId, condition.KmkIdCollection, values);
            DADateZan.AppendCondition(where, "ForeignCurrencyId", condition.ForeignCurrencyIdOperator, condition.ForeignCurrencyId, null, values);
            DADateZan.AppendCondition(where, "Date", condition.DateOperator, condition.Date, null, values);
            DADateZan.AppendCondition(where, "CombinationMode", condition.CombinationModeOperator, condition.CombinationMode, null, values);
            return where.ToString();
        }

        #endregion
    }
}
