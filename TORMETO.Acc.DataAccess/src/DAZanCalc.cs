/*
 * Sums balances for accounts (KmkId), sub-accounts (HojoId) and departments (BuId) from daily
 * balance tables, past-year results or posted journal lines. Everything goes through Calculate,
 * which builds one grouped SQL query from the condition. Public methods only choose date ranges:
 * ZanCalc splits by IntervalList or spots month-only dates, ZanCalcMonthly runs once per interval,
 * and the Exists methods reduce rows to distinct non-zero IDs. Where adds the account, sub-account
 * and department filters. Each query's SQL fragments share one values list, so placeholders and
 * arguments stay in step.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ZanCalc のデータアクセスです。
    /// </summary>
    public class DAZanCalc : DAAccBase
    {
        /// <summary>ExistsHojoZan</summary>
        public List<int> ExistsHojoZan(BEZanCalcCondition zanCalcCondition, BEComp comp)
        {
            // Lists each distinct HojoId that has a balance or movement between the condition's
            // CalcDateFrom and CalcDateTo.
            return this.SelectIdList("HojoId", zanCalcCondition, zanCalcCondition.CalcDateFrom, zanCalcCondition.CalcDateTo);
        }

        /// <summary>ExistsKmkZan</summary>
        public List<int> ExistsKmkZan(BEZanCalcCondition zanCalcCondition, BEComp comp)
        {
            // Same as ExistsHojoZan but collects KmkId.
            return this.SelectIdList("KmkId", zanCalcCondition, zanCalcCondition.CalcDateFrom, zanCalcCondition.CalcDateTo);
        }

        /// <summary>ExistsKmkZanMonthly</summary>
        public List<int> ExistsKmkZanMonthly(BEZanCalcCondition zanCalcCondition, BEXComp xComp, List<BEPastCompTerm> pastCompTermList)
        {
            // The range is the whole term: from the first month's start to the last month's end,
            // or the Comp dates when xComp has no month ranges.
            return this.SelectIdList("KmkId", zanCalcCondition, FirstDate(xComp), LastDate(xComp));
        }

        /// <summary>IsExist</summary>
        public bool IsExist(BEZanCalcCondition zanCalcCondition, BEComp comp)
        {
            // True as soon as any account has a non-zero balance or movement in the condition's
            // range.
            return this.ExistsKmkZan(zanCalcCondition, comp).Count > 0;
        }

        /// <summary>IsExistMonthly</summary>
        public bool IsExistMonthly(BEZanCalcCondition zanCalcCondition, BEXComp xComp, List<BEPastCompTerm> pastCompTermList)
        {
            return this.ExistsKmkZanMonthly(zanCalcCondition, xComp, pastCompTermList).Count > 0;
        }

        /// <summary>ZanCalc</summary>
        public List<BEZanCalc> ZanCalc(BEZanCalcCondition zanCalcCondition)
        {
            // 資金の月次の帳票（仕訳（繰越前）の集計で期間（IntervalList）の指定があるもの）と過年度実績の取込（SyohensaiInput）は、期間ごとに集計して行の日付を期間の初日にする。
            // 過年度実績の取込は、最初の期間より前の借方・貸方を期首の行（仕訳区分 期首、日付なし）にし、期間の行を通常の仕訳にする
            bool pastZanInput = zanCalcCondition.DataType == DataTypeForZanCalc.SyohensaiInput;
            // Only journal data before carry-forward and past-result input with at least one
            // interval are split by interval; everything else falls through to a single-range
            // calculation.
            if ((zanCalcCondition.DataType == DataTypeForZanCalc.JournalBeforeCarriedForward || pastZanInput) && zanCalcCondition.IntervalList != null && zanCalcCondition.IntervalList.Count > 0)
            {
                // For past-result input, the first calculation covers everything before the first
                // interval; for example, if the first interval starts on 20250401, it runs from
                // empty up to one day earlier.
                List<BEZanCalc> result = !pastZanInput ? new List<BEZanCalc>() : this.Calculate(zanCalcCondition, IntDate.Empty, zanCalcCondition.IntervalList[0].DateFrom.AddDays(-1));
                // Those pre-period rows become opening rows; in the journal case the list is empty
                // and this does nothing.
                result.ForEach(zan => zan.JournalClass = JournalClass.Kisyu);
                foreach (PeriodDate interval in zanCalcCondition.IntervalList)
                {
                    List<BEZanCalc> intervalResult = this.Calculate(zanCalcCondition, interval.DateFrom, interval.DateTo);
                    // Each interval row is dated at the interval start; only past-result input
                    // forces Normal, and the other case keeps the class from the query.
                    intervalResult.ForEach(zan => { zan.Date = interval.DateFrom; zan.JournalClass = pastZanInput ? JournalClass.Normal : zan.JournalClass; });
                    result.AddRange(intervalResult);
                }
                return result;
            }
            // 過年度の期間（前年比較の試算表などの過年度の列）は年月（日は 0: 20250400）で表されるので、その年度（YearBefore）の過年度実績から集計する
            bool pastTerm = zanCalcCondition.CalcDateTo != IntDate.Empty && (int)zanCalcCondition.CalcDateFrom % 100 == 0 && (int)zanCalcCondition.CalcDateTo % 100 == 0;
            // pastTerm is true when CalcDateTo is set and both dates have day 00; for example,
            // 20250400 to 20250900 reads PastZan for YearBefore, while 20250401 has remainder 1
            // and reads the daily tables.
            return this.Calculate(zanCalcCondition, zanCalcCondition.CalcDateFrom, zanCalcCondition.CalcDateTo, pastTerm ? new BEPastCompTerm { YearBefore = zanCalcCondition.YearBefore } : null);
        }

        /// <summary>ZanCalcMonthly</summary>
        public Dictionary<IntDate, List<BEZanCalc>> ZanCalcMonthly(BEZanCalcCondition zanCalcCondition, BEXComp xComp, List<BEPastCompTerm> pastCompTermList)
        {
            // 条件の期間（なければ期の月ごと）に、期間の初日の前残高と期間内の発生を集計する（キーは期間の初日）。
            // 過年度の期間（前年比などの過年度の列）は、その年度の過年度実績（PastZan）から集計する。
            Dictionary<IntDate, List<BEZanCalc>> result = new Dictionary<IntDate, List<BEZanCalc>>();
            // Without intervals, each month range of the term becomes one interval.
            List<PeriodDate> intervals = zanCalcCondition.IntervalList != null && zanCalcCondition.IntervalList.Count > 0 ? zanCalcCondition.IntervalList
                : xComp.MonthRanges.ConvertAll(monthRange => new PeriodDate { DateFrom = monthRange.FromDate, DateTo = monthRange.ToDate });
            foreach (PeriodDate interval in intervals)
            {
                // 過年度の期間は年月（日は 0: 20250400）で表されるので、月単位で比べる
                int month = (int)interval.DateFrom / 100;
                // Compares by year and month; for example, 20250415 gives 202504, which falls in a
                // term from 20250400 to 20260300 (202504 to 202603). Find takes the first term
                // that matches.
                BEPastCompTerm pastTerm = pastCompTermList == null ? null : pastCompTermList.Find(term => (int)term.StartDate / 100 <= month && month <= (int)term.EndDate / 100);
                // Keys are interval start dates, so a repeated start overwrites the earlier
                // result. Past terms are read in month form; for example, DateTo 20250430 becomes
                // 20250400.
                result[interval.DateFrom] = pastTerm == null ? this.Calculate(zanCalcCondition, interval.DateFrom, interval.DateTo)
                    : this.Calculate(zanCalcCondition, new IntDate(month * 100), new IntDate((int)interval.DateTo / 100 * 100), pastTerm);
            }
            return result;
        }

        /// <summary>ZanCalcSE</summary>
        public List<BEZanCalc> ZanCalcSE(BEZanCalcCondition zanCalcCondition)
        {
            // Gives exactly the same result as ZanCalc.
            return this.ZanCalc(zanCalcCondition);
        }
    

        #region private methods

        /// <summary>
        /// 日付残高から、開始日より前の残高（科目の貸借側で見た額）と期間内の借方・貸方の発生を科目・補助・部門ごとに集計する。
        /// 税込みのときは税額を金額に含める。
        /// </summary>
        private List<BEZanCalc> Calculate(BEZanCalcCondition condition, IntDate dateFrom, IntDate dateTo, BEPastCompTerm pastTerm = null)
        {
            // Carry-forward as-is reads posted journal lines per counter account, unless a past
            // term forces the PastZan source.
            if (condition.CalcWay == CalcWayForZanCalc.BroughtForwardAsIs && pastTerm == null)
            {
                return this.CalculateByMatchKmk(condition, dateFrom, dateTo);
            }
            // Each Param call adds a value here and returns its placeholder, so every fragment
            // below must share this list.
            List<object> values = new List<object>();
            // 過年度は過年度実績の月（期首は 0）を、その年月（日は 0）の日付残高として読む
            string source = pastTerm == null ? null : "(SELECT \"KmkId\", \"HojoId\", \"BuId\", 0 AS \"TaxClassId\", (\"Month\" / 100) * 100 AS \"Date\", \"DrMoney\", \"CrMoney\", \"DrTaxMoney\", \"CrTaxMoney\" "
                + "FROM \"PastZan\" WHERE \"YearBefore\" = " + Param(values, pastTerm.YearBefore) + ")";
            // These placeholders are used many times in the SQL, but each value is added only
            // once.
            string from = Param(values, dateFrom);
            string to = Param(values, dateTo);
            string credit = Param(values, DrCrMode.Cr);
            // 発生順（IsOccurInOrder）の残高は期間の発生まで含めた期末の残高（元帳の期末残、補助・部門残高の差異の科目残、科目内訳書）
            string zen = condition.IsOccurInOrder ? "z.\"Date\" <= " + to : "z.\"Date\" < " + from;
            // When IsInTax is set, tax is added into the amount columns; the tax columns stay
            // separate either way.
            string dr = condition.IsInTax ? "(z.\"DrMoney\" + z.\"DrTaxMoney\")" : "z.\"DrMoney\"";
            string cr = condition.IsInTax ? "(z.\"CrMoney\" + z.\"CrTaxMoney\")" : "z.\"CrMoney\"";
            // 外貨を指定した集計（外貨別）は外貨の日付残高から、外貨ごとに円と外貨の額を集計する。
            // 外貨一覧表（BCForeignCurrencyReportList）の外貨科目残高（期首日を除く・科目の使用を問わない）は科目・外貨ごと
            bool foreignCurrencyList = condition.CalcWay == (CalcWayForZanCalc.ExcludeStartDate | CalcWayForZanCalc.IgnoreKmkUsage);
            // The foreign-currency path is used with an explicit currency list, KmkFC, or exactly
            // the two combined flags of the currency list report. Extra flags would fail the
            // equality test.
            bool byForeignCurrency = (condition.ForeignCurrencyIdList != null && condition.ForeignCurrencyIdList.Count > 0) || condition.CalcWay == CalcWayForZanCalc.KmkFC || foreignCurrencyList;
            // Prior balances are debit minus credit, flipped for credit-side accounts; for
            // example, Dr 100 and Cr 30 give 70, or -70 on a credit-side account. Movements count
            // only rows dated on or after from.
            string fcColumns = !byForeignCurrency ? string.Empty : "z.\"ForeignCurrencyId\", "
                + "SUM(CASE WHEN " + zen + " THEN (z.\"DrFCMoney\" - z.\"CrFCMoney\") * (CASE WHEN k.\"DrCrMode\" = " + credit + " THEN -1 ELSE 1 END) ELSE 0 END) AS \"ZenZanFCMoney\", "
                + "SUM(CASE WHEN " + zen + " THEN (z.\"DrFCTaxMoney\" - z.\"CrFCTaxMoney\") * (CASE WHEN k.\"DrCrMode\" = " + credit + " THEN -1 ELSE 1 END) ELSE 0 END) AS \"ZenZanFCTaxMoney\", "
                + "SUM(CASE WHEN z.\"Date\" >= " + from + " THEN z.\"DrFCMoney\" ELSE 0 END) AS \"DrFCMoney\", SUM(CASE WHEN z.\"Date\" >= " + from + " THEN z.\"CrFCMoney\" ELSE 0 END) AS \"CrFCMoney\", "
                + "SUM(CASE WHEN z.\"Date\" >= " + from + " THEN z.\"DrFCTaxMoney\" ELSE 0 END) AS \"DrFCTaxMoney\", SUM(CASE WHEN z.\"Date\" >= " + from + " THEN z.\"CrFCTaxMoney\" ELSE 0 END) AS \"CrFCTaxMoney\", ";
            // The currency filter applies only with an explicit list; the other currency modes
            // group by every currency.
            string fcWhere = byForeignCurrency && condition.ForeignCurrencyIdList != null && condition.ForeignCurrencyIdList.Count > 0
                ? " AND z.\"ForeignCurrencyId\" = ANY(" + Param(values, condition.ForeignCurrencyIdList.ToArray()) + ")" : string.Empty;
            // 合計（Sum・科目別・科目ごと）と月次推移表の科目残高（Normal）は科目ごと、科目・補助ごと（補助ごとは補助科目のある行だけ）は補助科目まで、消費税集計（Prov）は税区分ごとにも分ける
            // 全体（All）は試算表（科目）とスタンプ集計表（明細データ）では科目ごと、科目内訳書（前期・当期・予定・決算時点）では補助科目ごと；
            // 合計元帳の発生（借方・貸方発生）は科目・日付ごと、その残高（全残高）は科目ごと、月次推移表の部門別（Bu）は科目・部門ごと
            bool all = condition.CalcWay == CalcWayForZanCalc.All;
            // The chosen keys set the grouping: account only; account and date; account and
            // department; account and sub-account; otherwise account, sub-account and department,
            // plus the tax class when the Prov flag is set.
            string keys = condition.CalcWay == CalcWayForZanCalc.Sum || condition.CalcWay == CalcWayForZanCalc.Normal || condition.CalcWay == CalcWayForZanCalc.科目別 || condition.CalcWay == CalcWayForZanCalc.Kmk || condition.CalcWay == CalcWayForZanCalc.ByKmk
                || condition.CalcWay == CalcWayForZanCalc.ForceDirect || condition.CalcWay == CalcWayForZanCalc.ByDate || condition.CalcWay == CalcWayForZanCalc.AllZanKari_AllZanKashi || (all && (condition.DataType == DataTypeForZanCalc.DetailData || condition.DataType == DataTypeForZanCalc.Account)) || foreignCurrencyList ? "z.\"KmkId\""
                : condition.CalcWay == CalcWayForZanCalc.OccurKari_OccurKashi ? "z.\"KmkId\", z.\"Date\""
                : condition.CalcWay == CalcWayForZanCalc.Bu ? "z.\"KmkId\", z.\"BuId\""
                : (all && condition.DataType == DataTypeForZanCalc.ZenKiToukiYoteiKessanJiten) || condition.CalcWay == CalcWayForZanCalc.CalcOrDirect
                    || condition.CalcWay == CalcWayForZanCalc.KmkHojo || condition.CalcWay == CalcWayForZanCalc.ByKmkHojo || condition.CalcWay == CalcWayForZanCalc.Hojo ? "z.\"KmkId\", z.\"HojoId\""
                : "z.\"KmkId\", z.\"HojoId\", z.\"BuId\"" + (condition.CalcTypes.HasFlag(CalcTypeForZanCalcFlags.Prov) ? ", z.\"TaxClassId\"" : string.Empty);
            // Rows up to to are read; rows matching zen feed the prior balance and rows from from
            // feed movements, so with IsOccurInOrder in-period rows count in both. For example,
            // with 20250401–20250430 on a debit-side account, Dr 100 on 20250315 adds 100 to
            // ZenZanMoney and Cr 40 on 20250410 adds 40 to CrMoney. NULLS FIRST puts rows without
            // a sub-account or department first.
            string sql = "SELECT " + keys + ", " + fcColumns
                + "SUM(CASE WHEN " + zen + " THEN (" + dr + " - " + cr + ") * (CASE WHEN k.\"DrCrMode\" = " + credit + " THEN -1 ELSE 1 END) ELSE 0 END) AS \"ZenZanMoney\", "
                + "SUM(CASE WHEN " + zen + " THEN (z.\"DrTaxMoney\" - z.\"CrTaxMoney\") * (CASE WHEN k.\"DrCrMode\" = " + credit + " THEN -1 ELSE 1 END) ELSE 0 END) AS \"ZenZanTaxMoney\", "
                + "SUM(CASE WHEN z.\"Date\" >= " + from + " THEN " + dr + " ELSE 0 END) AS \"DrMoney\", SUM(CASE WHEN z.\"Date\" >= " + from + " THEN " + cr + " ELSE 0 END) AS \"CrMoney\", "
                + "SUM(CASE WHEN z.\"Date\" >= " + from + " THEN z.\"DrTaxMoney\" ELSE 0 END) AS \"DrTaxMoney\", SUM(CASE WHEN z.\"Date\" >= " + from + " THEN z.\"CrTaxMoney\" ELSE 0 END) AS \"CrTaxMoney\" "
                + "FROM " + (source ?? "\"" + (byForeignCurrency ? "DateZanFCInfo" : "DateZan") + "\"") + " z JOIN \"Kmk\" k ON k.\"Id\" = z.\"KmkId\" WHERE z.\"Date\" <= " + to + fcWhere + Where(condition, values)
                + (condition.CalcWay == CalcWayForZanCalc.Hojo ? " AND z.\"HojoId\" IS NOT NULL" : string.Empty)
                + " GROUP BY " + keys + (byForeignCurrency ? ", z.\"ForeignCurrencyId\"" : string.Empty) + " ORDER BY " + keys.Replace("\"HojoId\"", "\"HojoId\" NULLS FIRST").Replace("\"BuId\"", "\"BuId\" NULLS FIRST");
            // Columns are mapped onto BEZanCalc by their aliases.
            return this.Query<BEZanCalc>(sql, values.ToArray());
        }

        /// <summary>
        /// 相手科目別（勘定分析表）：計上済みの仕訳の明細から、科目・相手科目ごとに期間内の借方・貸方の発生を集計する（税込みのときは税額を含める）。
        /// </summary>
        private List<BEZanCalc> CalculateByMatchKmk(BEZanCalcCondition condition, IntDate dateFrom, IntDate dateTo)
        {
            List<object> values = new List<object>();
            // A null tax amount counts as 0, so the line's money is still summed.
            string money = condition.IsInTax ? "(d.\"Money\" + COALESCE(d.\"TaxMoney\", 0))" : "d.\"Money\"";
            // Lines without a counter account get MatchKmkId 0 and are summed together.
            string sql = "SELECT d.\"KmkId\", COALESCE(d.\"MatchKmkId\", 0) AS \"MatchKmkId\", "
                + "SUM(CASE WHEN d.\"DrCrMode\" = " + Param(values, DrCrMode.Dr) + " THEN " + money + " ELSE 0 END) AS \"DrMoney\", "
                + "SUM(CASE WHEN d.\"DrCrMode\" = " + Param(values, DrCrMode.Cr) + " THEN " + money + " ELSE 0 END) AS \"CrMoney\" "
                + "FROM \"JournalData\" d JOIN \"JournalHeader\" h ON h.\"Id\" = d.\"JournalHeaderId\" WHERE h.\"State\" = " + Param(values, JournalState.Rgt)
                + " AND h.\"Date\" BETWEEN " + Param(values, dateFrom) + " AND " + Param(values, dateTo);
            if (condition.KmkIdList != null && condition.KmkIdList.Count > 0)
            {
                sql += " AND d.\"KmkId\" = ANY(" + Param(values, condition.KmkIdList.ToArray()) + ")";
            }
            // A department group takes precedence over a single department; COALESCE lets a 0 in
            // the expanded list match lines with no department.
            if (condition.BuCondition != null && condition.BuCondition.IsGroup && condition.BuCondition.BuGroup != null && condition.BuCondition.BuGroup.ExpandIdList.Count > 0)
            {
                sql += " AND COALESCE(d.\"BuId\", 0) = ANY(" + Param(values, condition.BuCondition.BuGroup.ExpandIdList.ToArray()) + ")";
            }
            else if (condition.BuCondition != null && condition.BuCondition.BuId != 0)
            {
                sql += " AND d.\"BuId\" = " + Param(values, condition.BuCondition.BuId);
            }
            // GROUP BY 1, 2 groups by position, meaning KmkId and MatchKmkId.
            return this.Query<BEZanCalc>(sql + " GROUP BY 1, 2 ORDER BY 1, 2", values.ToArray());
        }

        /// <summary>
        /// 期間に残高か発生のある科目（または補助）の ID を返す。
        /// </summary>
        private List<int> SelectIdList(string column, BEZanCalcCondition condition, IntDate dateFrom, IntDate dateTo)
        {
            List<int> list = new List<int>();
            // Always uses the full Calculate path, so the ID list follows its grouping and order.
            foreach (BEZanCalc zanCalc in this.Calculate(condition, dateFrom, dateTo))
            {
                int id = column == "HojoId" ? zanCalc.HojoId : zanCalc.KmkId;
                // Skips 0 and IDs already listed, and keeps a row only when its prior balance or a
                // movement is non-zero; tax-only amounts do not count.
                if (id != 0 && !list.Contains(id) && (zanCalc.ZenZanMoney != 0 || zanCalc.DrMoney != 0 || zanCalc.CrMoney != 0))
                {
                    list.Add(id);
                }
            }
            // IDs come back in first-seen order, which follows the query's ORDER BY.
            return list;
        }

        /// <summary>
        /// 科目・補助・部門の条件を WHERE 句に足す。
        /// </summary>
        private static string Where(BEZanCalcCondition condition, List<object> values)
        {
            string where = string.Empty;
            // Empty or null lists add no filter.
            if (condition.KmkIdList != null && condition.KmkIdList.Count > 0)
            {
                where += " AND z.\"KmkId\" = ANY(" + Param(values, condition.KmkIdList.ToArray()) + ")";
            }
            if (condition.HojoIdList != null && condition.HojoIdList.Count > 0)
            {
                where += " AND z.\"HojoId\" = ANY(" + Param(values, condition.HojoIdList.ToArray()) + ")";
            }
            // Only the first department rule that applies is used, in this order: ID collection,
            // single Id, expanded group, BuId.
            if (condition.BuCondition != null && condition.BuCondition.IdCollection.Count > 0)
            {
                // NotIn turns the match into an exclusion; COALESCE treats a null department as 0,
                // so 0 in the list also covers rows without a department.
                string not = condition.BuCondition.IdOperator == WhereQueryOperator.NotIn ? "NOT " : string.Empty;
                where += " AND " + not + "COALESCE(z.\"BuId\", 0) = ANY(" + Param(values, condition.BuCondition.IdCollection.ToArray()) + ")";
            }
            else if (condition.BuCondition != null && condition.BuCondition.Id != 0)
            {
                where += " AND z.\"BuId\" = " + Param(values, condition.BuCondition.Id);
            }
            // 部門・部門グループの指定（帳票の部門欄など）：グループは展開した部門、部門はその部門
            else if (condition.BuCondition != null && condition.BuCondition.IsGroup && condition.BuCondition.BuGroup != null && condition.BuCondition.BuGroup.ExpandIdList.Count > 0)
            {
                where += " AND COALESCE(z.\"BuId\", 0) = ANY(" + Param(values, condition.BuCondition.BuGroup.ExpandIdList.ToArray()) + ")";
            }
            else if (condition.BuCondition != null && condition.BuCondition.BuId != 0)
            {
                where += " AND z.\"BuId\" = " + Param(values, condition.BuCondition.BuId);
            }
            // Each fragment starts with AND, so the result is appended straight after the date
            // filter.
            return where;
        }

        /// <summary>
        /// 期の最初の日を返す。
        /// </summary>
        private static IntDate FirstDate(BEXComp xComp)
        {
            // Falls back to the Comp start date when the term has no month ranges.
            return xComp.MonthRanges.Count == 0 ? xComp.Comp.StartDate : xComp.MonthRanges[0].FromDate;
        }

        /// <summary>
        /// 期の最後の日を返す。
        /// </summary>
        private static IntDate LastDate(BEXComp xComp)
        {
            // Falls back to the Comp end date when the term has no month ranges; otherwise uses
            // the last month's end.
            return xComp.MonthRanges.Count == 0 ? xComp.Comp.EndDate : xComp.MonthRanges[xComp.MonthRanges.Count - 1].ToDate;
        }

        #endregion
    }
}
