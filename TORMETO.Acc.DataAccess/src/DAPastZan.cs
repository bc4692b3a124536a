/*
 * Reads and writes past-year actual balances (PastZan), whose rows carry the year-before, month,
 * journal class, manage class, department, account, sub-account and debit and credit amounts.
 * Besides plain insert, update and delete, GetPastZanReportList builds monthly report rows per
 * account with sub-account breakdowns. SelectReflectKmkFromMoneyData and
 * BatchDeleteReflectMoneyTarget roll sub-account rows up to account level. Filter and
 * ReflectFilter build WHERE text and add their parameters to the shared values list, so they must
 * run before the query text that follows their placeholders. A department or sub-account Id of 0
 * is matched against NULL through COALESCE.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// PastZan のデータアクセスです。
    /// </summary>
    public class DAPastZan : DAAccBase
    {
        #region constants

        /// <summary>過年度実績の行の列（ID と更新日時を除く。参照 ID の 0 は NULL）</summary>
        private static readonly string[] s_Columns = new string[]
        {
            "YearBefore", "Month", "MonthClass", "JournalClass", "ManageClass", "TaxCalcMode", "?BuId", "KmkId", "?HojoId", "?HsId", "CombinationMode", "DrMoney", "CrMoney", "DrTaxMoney", "CrTaxMoney",
        };

        /// <summary>ID で更新する SQL</summary>
        private const string UpdateSql = "UPDATE \"PastZan\" SET \"YearBefore\" = @p0, \"Month\" = @p1, \"MonthClass\" = @p2, \"JournalClass\" = @p3, \"ManageClass\" = @p4, \"TaxCalcMode\" = @p5, " +
            "\"BuId\" = NULLIF(@p6, 0), \"KmkId\" = @p7, \"HojoId\" = NULLIF(@p8, 0), \"DrMoney\" = @p9, \"CrMoney\" = @p10, \"DrTaxMoney\" = @p11, \"CrTaxMoney\" = @p12, \"UpdateTime\" = now() WHERE \"Id\" = @p13";

        #endregion

        #region public methods

        /// <summary>年度・管理区分の科目・補助（0 は補助なし）の過年度実績を削除します。</summary>
        public void BatchDelete(BEPastZanReportCondition pastZanReportCondition, int value, int value2)
        {
            // Because the sub-account match uses COALESCE, value2 = 0 deletes only the account's
            // rows without a sub-account; department and journal class are not filtered, so rows
            // of every department are removed.
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"YearBefore\" = @p0 AND \"ManageClass\" = @p1 AND \"KmkId\" = @p2 AND COALESCE(\"HojoId\", 0) = @p3",
                pastZanReportCondition.YearBefore, pastZanReportCondition.ManageClass, value, value2);
        }

        /// <summary>過年度実績を削除します。部門・科目・補助の 0、年度の null、管理区分の一覧の null は「全て」です。</summary>
        public void BatchDelete(int buId, int kmkId, int hojoId, BEPastCompTerm pastCompTerm, List<ManageClass> manageClassList)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            AddIdFilter(where, values, "BuId", WhereQueryOperator.None, buId, null);
            AddIdFilter(where, values, "KmkId", WhereQueryOperator.None, kmkId, null);
            AddIdFilter(where, values, "HojoId", WhereQueryOperator.None, hojoId, null);
            if (pastCompTerm != null)
            {
                where.Add(Compare("YearBefore", WhereQueryOperator.Equal, values, pastCompTerm.YearBefore));
            }
            // An empty but non-null list still adds ANY over an empty array, which matches no
            // rows, so nothing is deleted.
            if (manageClassList != null)
            {
                where.Add("\"ManageClass\" = ANY(" + Param(values, manageClassList.ConvertAll(item => (int)item).ToArray()) + ")");
            }
            this.ExecuteNonQuery("DELETE FROM \"PastZan\"" + Where(where), values.ToArray());
        }

        /// <summary>補助の金額から科目へ反映する前の、科目の行（補助なし）を削除します。</summary>
        public void BatchDeleteReflectMoneyTarget(BEPastZanReportCondition pastZanReportCondition, int kmkId, bool forUpdate, int targetBuId, BuManageMode buManageMode)
        {
            List<object> values = new List<object>();
            // Removes only the account rows without a sub-account, using the same ReflectFilter as
            // SelectReflectKmkFromMoneyData, so both calls cover the same year, manage class,
            // account and department.
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" z WHERE " + ReflectFilter(pastZanReportCondition, kmkId, forUpdate, targetBuId, values) + " AND \"HojoId\" IS NULL", values.ToArray());
        }

        /// <summary>過年度実績を登録します。</summary>
        public void BatchInsert(List<BEPastZanCore> pastZanCoreList, out int affectedCount)
        {
            pastZanCoreList.ForEach(core => this.InsertEntity("PastZan", core, s_Columns));
            // affectedCount is the list length, not a count reported by the database: three rows
            // give 3.
            affectedCount = pastZanCoreList.Count;
        }

        /// <summary>過年度実績を ID で更新します。</summary>
        public void BatchUpdate(List<BEPastZanCore> pastZanCoreList)
        {
            int count;
            // Each row is updated on its own and the per-row counts are discarded.
            pastZanCoreList.ForEach(core => this.Update(core, out count));
        }

        /// <summary>過年度実績を ID で削除します。</summary>
        public void Delete(int valueId)
        {
            this.ExecuteNonQuery("DELETE FROM \"PastZan\" WHERE \"Id\" = @p0", valueId);
        }

        /// <summary>貸借区分が「貸借」の科目の過年度実績があるかどうかを返します。</summary>
        public bool ExistsCRKmkPastZan()
        {
            // LIMIT 1 stops at the first match, and a non-null scalar means at least one such row
            // exists.
            return this.ExecuteScalar("SELECT 1 FROM \"PastZan\" z JOIN \"Kmk\" k ON k.\"Id\" = z.\"KmkId\" WHERE k.\"DrCrMode\" = @p0 LIMIT 1", DrCrMode.Both) != null;
        }

        /// <summary>
        /// 年度・管理区分の過年度実績を科目ごとの残高表の行にします。月度の値は期首（月度 0）と月度範囲の月の順で、金額は科目の貸借の側を正にした
        /// 仕訳区分の合計です。部門は targetBuId があればその部門、全部門集計でなければ条件の部門、そのほかは全部門です。補助を省かなければ補助の内訳も作ります。
        /// </summary>
        public List<BEPastZanReport> GetPastZanReportList(BEPastZanReportCondition pastZanReportCondition, List<BEPastMonthRange> pastMonthRangeList, bool forUpdate, int targetBuId, TaxCalcMode taxCalcMode)
        {
            List<object> values = new List<object>();
            // ReflectFilter runs first, so its parameters come before the two DrCrMode.Cr
            // parameters in values; kmkId 0 leaves out the account filter.
            string where = ReflectFilter(pastZanReportCondition, 0, forUpdate, targetBuId, values);
            // Sums are signed toward the account's side: a row with Dr 100 and Cr 300 adds 200 for
            // a credit account and -200 for any other. Both results are stored in DrMoney and
            // DrTaxMoney. Rows are grouped by account, sub-account (0 when none) and month,
            // keeping the largest TaxCalcMode.
            List<BEPastZanCore> rows = this.Query<BEPastZanCore>("SELECT z.\"KmkId\", COALESCE(z.\"HojoId\", 0) AS \"HojoId\", z.\"Month\", MAX(z.\"TaxCalcMode\") AS \"TaxCalcMode\", " +
                "SUM(CASE WHEN k.\"DrCrMode\" = " + Param(values, DrCrMode.Cr) + " THEN z.\"CrMoney\" - z.\"DrMoney\" ELSE z.\"DrMoney\" - z.\"CrMoney\" END) AS \"DrMoney\", " +
                "SUM(CASE WHEN k.\"DrCrMode\" = " + Param(values, DrCrMode.Cr) + " THEN z.\"CrTaxMoney\" - z.\"DrTaxMoney\" ELSE z.\"DrTaxMoney\" - z.\"CrTaxMoney\" END) AS \"DrTaxMoney\" " +
                "FROM \"PastZan\" z JOIN \"Kmk\" k ON k.\"Id\" = z.\"KmkId\" WHERE " + where + " GROUP BY z.\"KmkId\", COALESCE(z.\"HojoId\", 0), z.\"Month\" ORDER BY z.\"KmkId\"", values.ToArray());
            List<BEPastZanReport> reports = new List<BEPastZanReport>();
            foreach (BEPastZanCore row in rows)
            {
                // Lookup is by search, so each account gets exactly one report whatever order its
                // rows arrive in.
                BEPastZanReport report = reports.Find(item => item.KmkId == row.KmkId);
                if (report == null)
                {
                    // A new report starts with a zero item for month 0 plus one item per month
                    // range.
                    report = new BEPastZanReport { KmkId = row.KmkId, DataType = DataType.Data, MonthlyItem = CreateMonthlyItems(pastMonthRangeList, taxCalcMode) };
                    reports.Add(report);
                }
                List<BEPastZanMonthlyItem> items = report.MonthlyItem;
                if (row.HojoId != 0)
                {
                    // With IsOmitHojo, sub-account rows are skipped, but the account's report
                    // already exists, so an account with only sub-account rows still appears with
                    // zero amounts.
                    if (pastZanReportCondition.IsOmitHojo)
                    {
                        continue;
                    }
                    BEPastZanReportHojo hojo = report.HojoList.Find(item => item.HojoId == row.HojoId);
                    if (hojo == null)
                    {
                        hojo = new BEPastZanReportHojo { HojoId = row.HojoId, MonthlyItem = CreateMonthlyItems(pastMonthRangeList, taxCalcMode) };
                        report.HojoList.Add(hojo);
                    }
                    items = hojo.MonthlyItem;
                }
                BEPastZanMonthlyItem monthlyItem = items.Find(item => item.Month == row.Month.Month);
                // Months that are not in pastMonthRangeList find no item and are dropped.
                if (monthlyItem != null)
                {
                    monthlyItem.Money += row.DrMoney;
                    monthlyItem.TaxMoney += row.DrTaxMoney;
                    // Month 0 keeps TaxCalcMode NoCalc; other months take the row's mode, with the
                    // last row for that month winning.
                    if (row.Month.Month != 0)
                    {
                        monthlyItem.TaxCalcMode = row.TaxCalcMode;
                    }
                }
            }
            return reports;
        }

        /// <summary>過年度実績を 1 行登録します。</summary>
        public BEPastZanCore Insert(BEPastZanCore pastZanCore)
        {
            return this.InsertEntity("PastZan", pastZanCore, s_Columns);
        }

        /// <summary>科目・部門・補助の一覧（指定があるもの）に合う過年度実績を返します。</summary>
        public List<BEPastZanCore> Select(BEPastZanCondition pastZanCondition)
        {
            List<object> values = new List<object>();
            // Within each account, the row without a sub-account comes before the sub-account
            // rows, then months ascend.
            return this.Query<BEPastZanCore>("SELECT * FROM \"PastZan\"" + Where(Filter(pastZanCondition, values)) + " ORDER BY \"KmkId\", \"HojoId\" NULLS FIRST, \"Month\"", values.ToArray());
        }

        /// <summary>
        /// 部門・年度・仕訳区分・管理区分の、科目の過年度実績を月の順に返します。補助は指定があればその補助、補助を省く条件なら補助なしの行、そのほかは全てです。
        /// </summary>
        public List<BEPastZanCore> Select(BEPastZanReportCondition pastZanReportCondition, int kmkId, int hojoId, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // 条件なし（期末更新の転送）はすべての過年度実績
            if (pastZanReportCondition == null)
            {
                // Without a condition, kmkId and hojoId are ignored and every row is returned.
                return this.Query<BEPastZanCore>("SELECT * FROM \"PastZan\" ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty));
            }
            // A department of 0 matches rows whose BuId is NULL.
            string sql = "SELECT * FROM \"PastZan\" WHERE COALESCE(\"BuId\", 0) = " + Param(values, pastZanReportCondition.BuId) + " AND \"YearBefore\" = " + Param(values, pastZanReportCondition.YearBefore)
                + " AND \"JournalClass\" = " + Param(values, pastZanReportCondition.JournalClass) + " AND \"ManageClass\" = " + Param(values, pastZanReportCondition.ManageClass)
                + " AND \"KmkId\" = " + Param(values, kmkId);
            // A hojoId of 0 with IsOmitHojo returns only rows without a sub-account; a hojoId of 0
            // without IsOmitHojo applies no sub-account filter.
            if (hojoId != 0 || pastZanReportCondition.IsOmitHojo)
            {
                sql += " AND COALESCE(\"HojoId\", 0) = " + Param(values, hojoId);
            }
            return this.Query<BEPastZanCore>(sql + " ORDER BY \"HojoId\" NULLS FIRST, \"Month\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
        }

        /// <summary>科目・部門・補助の一覧（指定があるもの）に合う過年度実績の件数を返します。</summary>
        public int SelectCount(BEPastZanCondition pastZanCondition)
        {
            List<object> values = new List<object>();
            // Uses the same Filter as Select, so the count matches the rows Select would return.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"PastZan\"" + Where(Filter(pastZanCondition, values)), values.ToArray()));
        }

        /// <summary>過年度実績の件数を返します。</summary>
        public int SelectDataCount()
        {
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"PastZan\""));
        }

        /// <summary>科目の補助の過年度実績を月・仕訳区分・部門・税計算区分ごとに合計し、科目の行（補助なし）にして返します。</summary>
        public List<BEPastZanCore> SelectReflectKmkFromMoneyData(BEPastZanReportCondition pastZanReportCondition, int kmkId, bool forUpdate, int targetBuId, TaxCalcMode taxCalcMode, BuManageMode buManageMode)
        {
            List<object> values = new List<object>();
            // Only sub-account rows are summed. HojoId is left out of the grouping, so each group
            // of year, month, journal class, manage class, tax mode, department and account
            // becomes one account-level row with the largest MonthClass. Unlike
            // GetPastZanReportList, debit and credit stay apart.
            return this.Query<BEPastZanCore>("SELECT \"YearBefore\", \"Month\", MAX(\"MonthClass\") AS \"MonthClass\", \"JournalClass\", \"ManageClass\", \"TaxCalcMode\", \"BuId\", \"KmkId\", " +
                "SUM(\"DrMoney\") AS \"DrMoney\", SUM(\"CrMoney\") AS \"CrMoney\", SUM(\"DrTaxMoney\") AS \"DrTaxMoney\", SUM(\"CrTaxMoney\") AS \"CrTaxMoney\" FROM \"PastZan\" z WHERE "
                + ReflectFilter(pastZanReportCondition, kmkId, forUpdate, targetBuId, values) + " AND \"HojoId\" IS NOT NULL " +
                "GROUP BY \"YearBefore\", \"Month\", \"JournalClass\", \"ManageClass\", \"TaxCalcMode\", \"BuId\", \"KmkId\" ORDER BY \"BuId\", \"Month\"", values.ToArray());
        }

        /// <summary>過年度実績を ID で更新します。</summary>
        public BEPastZanCore Update(BEPastZanCore pastZanCore, out int affectedCount)
        {
            // Arguments follow the @p0 to @p13 order of UpdateSql, with Id last for the WHERE;
            // only the columns named in UpdateSql are written, and BuId and HojoId of 0 become
            // NULL.
            affectedCount = this.ExecuteNonQuery(UpdateSql, pastZanCore.YearBefore, pastZanCore.Month, pastZanCore.MonthClass, pastZanCore.JournalClass, pastZanCore.ManageClass, pastZanCore.TaxCalcMode,
                pastZanCore.BuId, pastZanCore.KmkId, pastZanCore.HojoId, pastZanCore.DrMoney, pastZanCore.CrMoney, pastZanCore.DrTaxMoney, pastZanCore.CrTaxMoney, pastZanCore.Id);
            return pastZanCore;
        }

        #endregion

        #region private methods

        /// <summary>科目・部門・補助の一覧の条件を返します（科目は演算子が NotIn なら含まない行）。</summary>
        private static List<string> Filter(BEPastZanCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            // A null condition yields no clauses, so every row matches.
            if (condition == null)
            {
                return where;
            }
            // The account filter applies when the list has items or the operator is In or NotIn;
            // NotIn is kept, and any other operator becomes In.
            if (condition.KmkIdCollection.Count > 0 || condition.KmkIdOperator == WhereQueryOperator.In || condition.KmkIdOperator == WhereQueryOperator.NotIn)
            {
                where.Add(Compare("KmkId", condition.KmkIdOperator == WhereQueryOperator.NotIn ? WhereQueryOperator.NotIn : WhereQueryOperator.In, values, condition.KmkIdCollection));
            }
            // Department and sub-account lists compare through COALESCE, so a 0 in the list
            // matches NULL.
            if (condition.BuIdCollection.Count > 0)
            {
                where.Add("COALESCE(\"BuId\", 0) = ANY(" + Param(values, condition.BuIdCollection.ToArray()) + ")");
            }
            if (condition.HojoIdCollection.Count > 0)
            {
                where.Add("COALESCE(\"HojoId\", 0) = ANY(" + Param(values, condition.HojoIdCollection.ToArray()) + ")");
            }
            return where;
        }

        /// <summary>年度・管理区分・科目（0 は全て）・部門（targetBuId、全部門集計でなければ条件の部門）の条件を返します。</summary>
        private static string ReflectFilter(BEPastZanReportCondition condition, int kmkId, bool allBuSum, int targetBuId, List<object> values)
        {
            // Year and manage class always filter.
            string where = "z.\"YearBefore\" = " + Param(values, condition.YearBefore) + " AND z.\"ManageClass\" = " + Param(values, condition.ManageClass);
            if (kmkId != 0)
            {
                where += " AND z.\"KmkId\" = " + Param(values, kmkId);
            }
            // A positive targetBuId takes precedence and matches BuId exactly. Otherwise, unless
            // allBuSum is true, the condition's BuId is matched with NULL read as 0. With allBuSum
            // true and no target, every department is included.
            if (targetBuId > 0)
            {
                where += " AND z.\"BuId\" = " + Param(values, targetBuId);
            }
            else if (!allBuSum)
            {
                where += " AND COALESCE(z.\"BuId\", 0) = " + Param(values, condition.BuId);
            }
            return where;
        }

        /// <summary>期首（月度 0）と月度範囲の月の、金額 0 の月度の値を作ります。</summary>
        private static List<BEPastZanMonthlyItem> CreateMonthlyItems(List<BEPastMonthRange> pastMonthRangeList, TaxCalcMode taxCalcMode)
        {
            // Month 0 is the opening balance and always uses NoCalc, while later months take the
            // given taxCalcMode; with two ranges the list holds three items.
            List<BEPastZanMonthlyItem> items = new List<BEPastZanMonthlyItem> { new BEPastZanMonthlyItem { Month = 0, TaxCalcMode = TaxCalcMode.NoCalc } };
            pastMonthRangeList.ForEach(range => items.Add(new BEPastZanMonthlyItem { Month = range.Month, TaxCalcMode = taxCalcMode }));
            return items;
        }

        #endregion
    }
}
