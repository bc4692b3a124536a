/*
 * Stores monthly budget rows in the Budget table, keyed by budget type, month, department,
 * account, sub-account and summary. A row with neither sub-account nor summary is the account row.
 * Rows with a sub-account or a non-empty summary are its children, and the summary rows with their
 * SummaryOrder form ordered summary lines. A 0 department, sub-account or head/branch id stands
 * for NULL and a missing summary is stored as an empty string, so deletes and lookups compare with
 * COALESCE(..., 0) and Summary = ''. SelectCalculated with ChildFilter totals child rows into
 * account rows, and Filter turns a search condition into WHERE clauses shared by Select and
 * SelectCount.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// Budget のデータアクセスです。
    /// </summary>
    public class DABudget : DAAccBase
    {
        #region constants

        /// <summary>予算の行の列（ID と更新日時を除く。参照 ID の 0 は NULL）</summary>
        private static readonly string[] s_Columns = new string[]
        {
            "BudgetType", "Month", "?BuId", "KmkId", "?HojoId", "?HsId", "Summary", "SummaryOrder", "DistributionMode", "DrMoney", "CrMoney", "CombinationMode",
        };

        /// <summary>摘要行（摘要のある行）の項目</summary>
        private const string RemItemColumns = "\"BudgetType\", COALESCE(\"BuId\", 0) AS \"BuId\", \"KmkId\", \"Summary\", \"SummaryOrder\"";

        #endregion

        #region public methods

        /// <summary>本社支社 ID を持つ予算の本社支社 ID を消します。</summary>
        public void BatchClearHsID(int hsID)
        {
            // Every budget row pointing at the given head/branch id loses that reference.
            this.ExecuteNonQuery("UPDATE \"Budget\" SET \"HsId\" = NULL WHERE \"HsId\" = @p0", hsID);
        }

        /// <summary>科目へ反映する予算（科目の行）を、反映する予算と同じ予算区分・月・部門・科目の行について削除します。</summary>
        public void BatchDeleteReflectingKmkBudget(BudgetType budgetType, List<BEBudgetCore> budgetCoreList, BudgetManagement budgetManagement)
        {
            // budgetType and budgetManagement take no part in the match; each row of
            // budgetCoreList is matched on its own fields.
            this.DeleteReflectingKmkBudget(budgetCoreList);
        }

        /// <summary>摘要行（予算区分・部門・科目・摘要の同じ全ての月の行）を削除します。</summary>
        public void BatchDeleteRemItem(List<BEBudgetRemItem> budgetRemItemList)
        {
            foreach (BEBudgetRemItem item in budgetRemItemList)
            {
                // Month is not in the condition, so one item removes the line for every month. A
                // BuId of 0 matches the all-department rows, and a null Summary matches rows
                // without a summary.
                this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"BudgetType\" = @p0 AND COALESCE(\"BuId\", 0) = @p1 AND \"KmkId\" = @p2 AND \"Summary\" = @p3",
                    item.BudgetType, item.BuId, item.KmkId, item.Summary ?? string.Empty);
            }
        }

        /// <summary>予算の月の行を登録します（摘要のない行の摘要は空文字列）。</summary>
        public void BatchInsert(List<BEBudgetCore> budgetCoreList, out int affectedCount)
        {
            foreach (BEBudgetCore core in budgetCoreList)
            {
                // The null summary is replaced on the caller's object too, so later comparisons
                // with '' hold for it.
                core.Summary = core.Summary ?? string.Empty;
                this.InsertEntity("Budget", core, s_Columns);
            }
            // affectedCount is the list size, not a count reported by the database.
            affectedCount = budgetCoreList.Count;
        }

        /// <summary>
        /// 部門（指定がなければ全部門）の科目ごとに、子の予算（予算管理方法が補助別なら補助の行、摘要別なら摘要の行、そのほかは両方）の
        /// 月別の合計を科目の行として返します。
        /// </summary>
        public List<BEBudgetCore> BatchSelectCalculatedKmkBudget(BudgetType budgetType, List<int> intList, BudgetManagement budgetManagement)
        {
            List<object> values = new List<object>();
            // Rows with no department are excluded, so all-department budgets are never totalled
            // here.
            string where = "\"BudgetType\" = " + Param(values, budgetType) + " AND \"BuId\" IS NOT NULL";
            // A null or empty list keeps every department.
            if (intList != null && intList.Count > 0)
            {
                where += " AND \"BuId\" = ANY(" + Param(values, intList.ToArray()) + ")";
            }
            return this.SelectCalculated(where + " AND " + ChildFilter(budgetManagement), values);
        }

        /// <summary>予算の行を ID で更新します。</summary>
        public void BatchUpdate(List<BEBudgetCore> budgetCoreList, out int affectedCount)
        {
            affectedCount = 0;
            foreach (BEBudgetCore core in budgetCoreList)
            {
                core.Summary = core.Summary ?? string.Empty;
                // NULLIF stores a 0 reference id as NULL, and UpdateTime is set by the database
                // clock.
                affectedCount += this.ExecuteNonQuery("UPDATE \"Budget\" SET \"BudgetType\" = @p0, \"Month\" = @p1, \"BuId\" = NULLIF(@p2, 0), \"KmkId\" = @p3, \"HojoId\" = NULLIF(@p4, 0), " +
                    "\"HsId\" = NULLIF(@p5, 0), \"Summary\" = @p6, \"SummaryOrder\" = @p7, \"DistributionMode\" = @p8, \"DrMoney\" = @p9, \"CrMoney\" = @p10, \"UpdateTime\" = now() WHERE \"Id\" = @p11",
                    core.BudgetType, core.Month, core.BuId, core.KmkId, core.HojoId, core.HsId, core.Summary, core.SummaryOrder, core.DistributionMode, core.DrMoney, core.CrMoney, core.Id);
            }
        }

        /// <summary>摘要行の表示順序を書き換えます（一意制約に触れないように、いったん負の値にしてから入れ替えます）。</summary>
        public void BatchUpdateSummaryOrder(List<BEBudgetRemItem> budgetRemItemList, bool forUpdate, out int affectedCount)
        {
            affectedCount = 0;
            foreach (BEBudgetRemItem item in budgetRemItemList)
            {
                // Each line is found by its type, department, account and summary, and all its
                // months get the negated new order; a new order of 0 stays 0. affectedCount counts
                // only these rows.
                affectedCount += this.ExecuteNonQuery("UPDATE \"Budget\" SET \"SummaryOrder\" = -@p0 WHERE \"BudgetType\" = @p1 AND COALESCE(\"BuId\", 0) = @p2 AND \"KmkId\" = @p3 AND \"Summary\" = @p4",
                    item.SummaryOrder, item.BudgetType, item.BuId, item.KmkId, item.Summary ?? string.Empty);
            }
            // Flips back every negative order in the table, not only those just written.
            this.ExecuteNonQuery("UPDATE \"Budget\" SET \"SummaryOrder\" = -\"SummaryOrder\" WHERE \"SummaryOrder\" < 0");
        }

        /// <summary>
        /// 予算を削除します。部門・科目・補助の 0 は、allIds が true なら全て、false なら「指定なし」の行です。
        /// 摘要は、文字列なら同じ摘要の行、null で remDelete が true なら摘要を問わず、そのほかは摘要のない行です。予算区分の一覧が null なら全ての予算区分です。
        /// </summary>
        public void Delete(int buId, int kmkId, int hojoId, string text, List<BudgetType> budgetTypeList, bool forUpdate, bool forUpdate2)
        {
            // The two flags get names here. The first says whether a null text means any summary;
            // the second says whether a 0 id means any id.
            bool remDelete = forUpdate;
            bool allIds = forUpdate2;
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            AddKey(where, values, "BuId", buId, allIds);
            AddKey(where, values, "KmkId", kmkId, allIds);
            AddKey(where, values, "HojoId", hojoId, allIds);
            // Example: text null with remDelete true adds no summary filter, while text null with
            // remDelete false keeps only rows whose Summary is ''.
            if (text != null || !remDelete)
            {
                where.Add("\"Summary\" = " + Param(values, text ?? string.Empty));
            }
            // A null type list deletes across all budget types; an empty list matches no row.
            if (budgetTypeList != null)
            {
                where.Add("\"BudgetType\" = ANY(" + Param(values, budgetTypeList.ConvertAll(type => (int)type).ToArray()) + ")");
            }
            this.ExecuteNonQuery("DELETE FROM \"Budget\"" + Where(where), values.ToArray());
        }

        /// <summary>全部門（部門 ID なし）の摘要行を削除します。</summary>
        public void DeleteBuNullRem(int kmkId, int value2, string summary, List<BudgetType> budgetTypeList)
        {
            // @p0 is value2, compared with the department, and @p1 is kmkId, so value2 selects the
            // department (0 for the all-department rows).
            this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE COALESCE(\"BuId\", 0) = @p0 AND \"KmkId\" = @p1 AND \"Summary\" = @p2 AND \"BudgetType\" = ANY(@p3)",
                value2, kmkId, summary ?? string.Empty, budgetTypeList.ConvertAll(type => (int)type).ToArray());
        }

        /// <summary>反映する予算と同じ予算区分・月・部門・科目・補助・摘要の行を削除します。</summary>
        public void DeleteReflectingKmkBudget(List<BEBudgetCore> budgetCoreList)
        {
            foreach (BEBudgetCore core in budgetCoreList)
            {
                // Matches one month of one line exactly; department and sub-account ids of 0 match
                // NULL.
                this.ExecuteNonQuery("DELETE FROM \"Budget\" WHERE \"BudgetType\" = @p0 AND \"Month\" = @p1 AND COALESCE(\"BuId\", 0) = @p2 AND \"KmkId\" = @p3 AND COALESCE(\"HojoId\", 0) = @p4 AND \"Summary\" = @p5",
                    core.BudgetType, core.Month, core.BuId, core.KmkId, core.HojoId, core.Summary ?? string.Empty);
            }
        }

        /// <summary>貸借区分が「貸借」の科目の予算があるかどうかを返します。</summary>
        public bool ExistsCRKmkBudget()
        {
            // The result is true only when the query returned a value, and LIMIT 1 stops at the
            // first hit.
            return this.ExecuteScalar("SELECT 1 FROM \"Budget\" b JOIN \"Kmk\" k ON k.\"Id\" = b.\"KmkId\" WHERE k.\"DrCrMode\" = @p0 LIMIT 1", DrCrMode.Both) != null;
        }

        /// <summary>予算区分の予算を全て別の予算区分へ複写します。</summary>
        public void InsertSelect(BudgetType budgetType, BudgetType budgetType2)
        {
            // All rows of the source type are read into a list before the loop inserts anything,
            // so the copies are not read back in the same pass.
            foreach (BEBudgetCore core in this.Query<BEBudgetCore>("SELECT * FROM \"Budget\" WHERE \"BudgetType\" = @p0 ORDER BY \"Id\"", budgetType))
            {
                // Id is cleared and the type replaced on the row just read, so each copy differs
                // from its source only in these two fields.
                core.Id = 0;
                core.BudgetType = budgetType2;
                this.InsertEntity("Budget", core, s_Columns);
            }
        }

        /// <summary>摘要行の金額を 0 にします（部門 0 は全部門）。</summary>
        public void ResetRemMoney(int buId, List<BudgetType> budgetTypeList)
        {
            // Only summary rows are cleared. When @p0 is 0 the department test passes for every
            // row, including all-department rows.
            this.ExecuteNonQuery("UPDATE \"Budget\" SET \"DrMoney\" = 0, \"CrMoney\" = 0, \"UpdateTime\" = now() WHERE \"Summary\" <> '' AND (@p0 = 0 OR \"BuId\" = @p0) AND \"BudgetType\" = ANY(@p1)",
                buId, budgetTypeList.ConvertAll(type => (int)type).ToArray());
        }

        /// <summary>
        /// 予算の月の行を取得します。予算区分は常に、部門（In なら一覧）・科目・補助は指定（0 以外）があれば、摘要は null でなければ絞ります。
        /// </summary>
        public List<BEBudgetCore> Select(BEBudgetCondition budgetCondition, bool forUpdate = false)
        {
            List<object> values = new List<object>();
            // The LEFT JOIN to Bu is only for sorting by department code. NULL HojoId sorts first,
            // so the account row comes before its sub-account rows, and FOR UPDATE OF b locks only
            // budget rows.
            string sql = "SELECT b.* FROM \"Budget\" b LEFT JOIN \"Bu\" u ON u.\"Id\" = b.\"BuId\"" + Where(Filter(budgetCondition, values))
                + " ORDER BY u.\"Code\", b.\"KmkId\", b.\"HojoId\" NULLS FIRST, b.\"SummaryOrder\", b.\"Month\"" + (forUpdate ? " FOR UPDATE OF b" : string.Empty);
            return this.Query<BEBudgetCore>(sql, values.ToArray());
        }

        /// <summary>部門・科目の子の予算（補助と摘要の行）の月別の合計を科目の行として返します。</summary>
        public List<BEBudgetCore> SelectCalculatedKmkBudgetFromChildBudget(BudgetType budgetType, int buId, int kmkId, bool forUpdate)
        {
            List<object> values = new List<object>();
            string where = "\"BudgetType\" = " + Param(values, budgetType) + " AND \"BuId\" = " + Param(values, buId) + " AND \"KmkId\" = " + Param(values, kmkId);
            // BudgetManagement.Month is neither Precision nor Overview, so ChildFilter totals both
            // sub-account and summary rows.
            return this.SelectCalculated(where + " AND " + ChildFilter(BudgetManagement.Month), values);
        }

        /// <summary>条件に合う予算の月の行の件数を返します。</summary>
        public int SelectCount(BEBudgetCondition budgetCondition)
        {
            List<object> values = new List<object>();
            // Uses the same Filter as Select, so the count matches Select for the same condition.
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Budget\" b" + Where(Filter(budgetCondition, values)), values.ToArray()));
        }

        /// <summary>予算の行の件数を返します。</summary>
        public int SelectDataCount()
        {
            return Convert.ToInt32(this.ExecuteScalar("SELECT COUNT(*) FROM \"Budget\""));
        }

        /// <summary>金額の入力された予算の月（年月 00 の日付）を古い順に返します。</summary>
        public List<IntDate> SelectInputBudgetMonth()
        {
            // Month values end in 00. Duplicates collapse, and months with only zero amounts are
            // left out.
            return this.Query<BEBudgetCore>("SELECT DISTINCT \"Month\" FROM \"Budget\" WHERE \"DrMoney\" <> 0 OR \"CrMoney\" <> 0 ORDER BY \"Month\"").ConvertAll(core => core.Month);
        }

        /// <summary>期間の月の科目の予算（補助・摘要の内訳を除く科目の行）を、科目の貸借の側を正として科目ごとに合計します。</summary>
        public Dictionary<int, decimal> SelectKmkTotal(BudgetType budgetType, IntDate startDate, IntDate endDate, BuCondition buCondition)
        {
            List<object> values = new List<object>();
            // For credit-side accounts the total is credit minus debit, otherwise debit minus
            // credit, and it is returned in the DrMoney column. Example: a credit account row with
            // DrMoney 100 and CrMoney 300 adds 200. Both dates have their last two digits set to
            // 00 to match the month rows, e.g. 12345678 becomes 12345600.
            string sql = "SELECT b.\"KmkId\", SUM(CASE WHEN k.\"DrCrMode\" = " + Param(values, DrCrMode.Cr) + " THEN b.\"CrMoney\" - b.\"DrMoney\" ELSE b.\"DrMoney\" - b.\"CrMoney\" END) AS \"DrMoney\""
                + " FROM \"Budget\" b JOIN \"Kmk\" k ON k.\"Id\" = b.\"KmkId\" WHERE b.\"BudgetType\" = " + Param(values, budgetType)
                + " AND b.\"Month\" BETWEEN " + Param(values, (int)startDate / 100 * 100) + " AND " + Param(values, (int)endDate / 100 * 100)
                + " AND b.\"HojoId\" IS NULL AND b.\"Summary\" = ''";
            // A non-empty id list takes precedence over the single id. With NotIn the listed
            // departments are excluded, and COALESCE lets a 0 in the list match the all-department
            // rows.
            if (buCondition != null && buCondition.IdCollection.Count > 0)
            {
                string not = buCondition.IdOperator == WhereQueryOperator.NotIn ? "NOT " : string.Empty;
                sql += " AND " + not + "COALESCE(b.\"BuId\", 0) = ANY(" + Param(values, buCondition.IdCollection.ToArray()) + ")";
            }
            else if (buCondition != null && (buCondition.Id != 0 || buCondition.BuId != 0))
            {
                // Id is used when set, otherwise BuId. A buCondition with neither adds no
                // department filter.
                sql += " AND b.\"BuId\" = " + Param(values, buCondition.Id != 0 ? buCondition.Id : buCondition.BuId);
            }
            Dictionary<int, decimal> totals = new Dictionary<int, decimal>();
            // GROUP BY gives one row per account, so Add never meets a repeated key.
            this.Query<BEBudgetCore>(sql + " GROUP BY b.\"KmkId\"", values.ToArray()).ForEach(core => totals.Add(core.KmkId, core.DrMoney));
            return totals;
        }

        /// <summary>部門の摘要行が一つもない全部門の摘要行を返します。</summary>
        public List<BEBudgetRemItem> SelectNotExistSameSummaryRemItem()
        {
            // An all-department summary line qualifies when no department row of the same type and
            // account has that summary text.
            return this.Query<BEBudgetRemItem>("SELECT DISTINCT " + RemItemColumns + " FROM \"Budget\" a WHERE a.\"BuId\" IS NULL AND a.\"Summary\" <> '' AND NOT EXISTS " +
                "(SELECT 1 FROM \"Budget\" b WHERE b.\"BuId\" IS NOT NULL AND b.\"BudgetType\" = a.\"BudgetType\" AND b.\"KmkId\" = a.\"KmkId\" AND b.\"Summary\" = a.\"Summary\") ORDER BY \"BudgetType\", \"KmkId\", \"SummaryOrder\"");
        }

        /// <summary>予算区分・月・部門・科目・補助・摘要の同じ行を一つにまとめて全ての予算を返します。</summary>
        public List<BEBudgetCore> SelectOmitDuplicateData()
        {
            // DISTINCT ON keeps the first row of each key in the ORDER BY, which ends with Id, so
            // the lowest Id of each duplicate set is returned.
            return this.Query<BEBudgetCore>("SELECT DISTINCT ON (\"BudgetType\", \"Month\", COALESCE(\"BuId\", 0), \"KmkId\", COALESCE(\"HojoId\", 0), \"Summary\") * FROM \"Budget\" " +
                "ORDER BY \"BudgetType\", \"Month\", COALESCE(\"BuId\", 0), \"KmkId\", COALESCE(\"HojoId\", 0), \"Summary\", \"Id\"");
        }

        /// <summary>
        /// 摘要行を表示順序の順に返します。予算区分は null なら全て、isAllBu が true なら部門 ID の等しい行（0 は全部門の行）、false で部門 0 なら
        /// 部門の行の全て。科目・摘要は指定があれば絞り、6 番目の引数は 0 でなければ表示順序で絞ります（部門の摘要行の取得で表示順序を渡す呼び出し元に合わせる）。
        /// </summary>
        public List<BEBudgetRemItem> SelectRemItem(BudgetType? budgetType, int buId, int kmkId, int hojoId, string summary, int hsId, bool isAllBu, bool isAllHs)
        {
            List<object> values = new List<object>();
            // Summary <> '' restricts the result to summary rows.
            List<string> where = new List<string> { "\"Summary\" <> ''" };
            if (budgetType.HasValue)
            {
                where.Add("\"BudgetType\" = " + Param(values, budgetType.Value));
            }
            // With isAllBu false and buId 0, only rows that belong to a department are returned.
            // Otherwise COALESCE makes 0 pick the all-department rows.
            if (isAllBu || buId != 0)
            {
                where.Add("COALESCE(\"BuId\", 0) = " + Param(values, buId));
            }
            else
            {
                where.Add("\"BuId\" IS NOT NULL");
            }
            if (kmkId != 0)
            {
                where.Add("\"KmkId\" = " + Param(values, kmkId));
            }
            if (!string.IsNullOrEmpty(summary))
            {
                where.Add("\"Summary\" = " + Param(values, summary));
            }
            // hsId is compared with SummaryOrder.
            if (hsId != 0)
            {
                where.Add("\"SummaryOrder\" = " + Param(values, hsId));
            }
            // RemItemColumns reads a NULL department back as 0, and DISTINCT folds the months of
            // each line into one item.
            return this.Query<BEBudgetRemItem>("SELECT DISTINCT " + RemItemColumns + " FROM \"Budget\"" + Where(where) + " ORDER BY \"BudgetType\", \"KmkId\", \"BuId\", \"SummaryOrder\"", values.ToArray());
        }

        /// <summary>二つの摘要行の表示順序を同時に書き換えます。</summary>
        public void UpdateRemOrderTwoSameTime(BEBudgetRemItem budgetRemItem, BEBudgetRemItem budgetRemItem2)
        {
            int count;
            // Both orders go through the negate-then-restore pass. When A moves from 1 to 2 and B
            // from 2 to 1, the two never hold the same positive value midway.
            this.BatchUpdateSummaryOrder(new List<BEBudgetRemItem> { budgetRemItem, budgetRemItem2 }, true, out count);
        }

        /// <summary>摘要行（予算区分・部門・科目・表示順序）の摘要を書き換えます。</summary>
        public BEBudgetRemItem UpdateSummary(BEBudgetRemItem budgetRemItem, out int affectedCount)
        {
            // The line is found by its order rather than its old summary, and Summary <> '' keeps
            // rows without a summary out of the update.
            affectedCount = this.ExecuteNonQuery("UPDATE \"Budget\" SET \"Summary\" = @p0, \"UpdateTime\" = now() WHERE \"BudgetType\" = @p1 AND COALESCE(\"BuId\", 0) = @p2 AND \"KmkId\" = @p3 AND \"SummaryOrder\" = @p4 AND \"Summary\" <> ''",
                budgetRemItem.Summary ?? string.Empty, budgetRemItem.BudgetType, budgetRemItem.BuId, budgetRemItem.KmkId, budgetRemItem.SummaryOrder);
            return budgetRemItem;
        }

        #endregion

        #region private methods

        /// <summary>予算の検索条件を WHERE の条件にします。</summary>
        private static List<string> Filter(BEBudgetCondition condition, List<object> values)
        {
            List<string> where = new List<string>();
            if (condition == null)
            {
                // A null condition gives no filter at all, not even on budget type.
                return where;
            }
            where.Add("b.\"BudgetType\" = " + Param(values, condition.BudgetType));
            // For In and NotIn the department list is used, and a 0 in it matches all-department
            // rows. Otherwise a nonzero BuId matches that department only.
            if (condition.BuIdOperator == WhereQueryOperator.In || condition.BuIdOperator == WhereQueryOperator.NotIn)
            {
                string not = condition.BuIdOperator == WhereQueryOperator.NotIn ? "NOT " : string.Empty;
                where.Add(not + "COALESCE(b.\"BuId\", 0) = ANY(" + Param(values, condition.BuIdCollection.ToArray()) + ")");
            }
            else if (condition.BuId != 0)
            {
                where.Add("b.\"BuId\" = " + Param(values, condition.BuId));
            }
            if (condition.KmkId != 0)
            {
                where.Add("b.\"KmkId\" = " + Param(values, condition.KmkId));
            }
            if (condition.HojoId != 0)
            {
                where.Add("b.\"HojoId\" = " + Param(values, condition.HojoId));
            }
            // An empty string, unlike null, keeps only rows without a summary.
            if (condition.Summary != null)
            {
                where.Add("b.\"Summary\" = " + Param(values, condition.Summary));
            }
            return where;
        }

        /// <summary>ID の列の条件を足します（0 は all なら条件なし、そうでなければ NULL の行）。</summary>
        private static void AddKey(List<string> where, List<object> values, string column, int id, bool all)
        {
            // Example: id 0 with all false yields COALESCE(col, 0) = 0, the rows with no value,
            // while id 0 with all true adds nothing.
            if (id != 0 || !all)
            {
                where.Add("COALESCE(\"" + column + "\", 0) = " + Param(values, id));
            }
        }

        /// <summary>予算管理方法で科目の金額になる子の行の条件を返します（補助別は補助の行、摘要別は摘要の行、そのほかは両方）。</summary>
        private static string ChildFilter(BudgetManagement budgetManagement)
        {
            // Any management other than Precision or Overview counts both kinds of child row.
            switch (budgetManagement)
            {
                case BudgetManagement.Precision:
                    return "\"HojoId\" IS NOT NULL";
                case BudgetManagement.Overview:
                    return "\"Summary\" <> ''";
                default:
                    return "(\"HojoId\" IS NOT NULL OR \"Summary\" <> '')";
            }
        }

        /// <summary>条件に合う子の行を予算区分・月・部門・科目ごとに合計し、科目の行（補助・摘要なし）にします。</summary>
        private List<BEBudgetCore> SelectCalculated(string where, List<object> values)
        {
            // Rows are grouped without HojoId and given a fixed '' summary, so each group becomes
            // one account row. DistributionMode takes the smallest value in the group.
            return this.Query<BEBudgetCore>("SELECT \"BudgetType\", \"Month\", \"BuId\", \"KmkId\", MIN(\"DistributionMode\") AS \"DistributionMode\", SUM(\"DrMoney\") AS \"DrMoney\", SUM(\"CrMoney\") AS \"CrMoney\", '' AS \"Summary\" " +
                "FROM \"Budget\" WHERE " + where + " GROUP BY \"BudgetType\", \"Month\", \"BuId\", \"KmkId\" ORDER BY \"BuId\", \"KmkId\", \"Month\"", values.ToArray());
        }

        #endregion
    }
}
