/*
 * Stores received-journal log rows. Each row ties a transaction detail (detail type, detail id and
 * system id) to a key id, lock types, two summaries and three journal-element sets, which are kept
 * as prefixed Main, Match and Fee columns. LogColumns and LogValues give column names and values
 * in the same order, and Insert and Update pair them by position, so the two must change together.
 * Reads go through SelectLogs. It runs the plain row query and one aliased query per element set
 * over the same filter and order, then joins the results by index into BEReceivedJournalLog
 * objects.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ReceivedJournalLog のデータアクセスです。
    /// </summary>
    public class DAReceivedJournalLog : DAAccBase
    {
        /// <summary>Insert</summary>
        public List<BEReceivedJournalLog> Insert(IEnumerable<BEReceivedJournalLog> receivedJournalLogList)
        {
            // The input is copied into a new list of the same log objects, and that list is what
            // the method returns.
            List<BEReceivedJournalLog> list = new List<BEReceivedJournalLog>(receivedJournalLogList);
            foreach (BEReceivedJournalLog log in list)
            {
                List<object> values = new List<object>();
                // Each log gets a fresh Id from NewId, which LogValues places first to match the
                // leading Id column. values is new for each row, so each statement carries only
                // its own parameters.
                string parameters = string.Join(", ", Array.ConvertAll(LogValues(log, this.NewId("ReceivedJournalLog")), value => Param(values, value)));
                this.ExecuteNonQuery("INSERT INTO \"ReceivedJournalLog\" (\"Id\", " + LogColumns() + ", \"UpdateTime\") VALUES (" + parameters + ", now())", values.ToArray());
            }
            return list;
        }

        /// <summary>Select</summary>
        public List<BEReceivedJournalLog> Select(BEReceivedJournalLogCondition receivedJournalLogCondition, bool forUpdate)
        {
            List<object> values = new List<object>();
            // A null condition passes a null id list, which selects every log.
            return this.SelectLogs(WhereDetailIds(receivedJournalLogCondition == null ? null : receivedJournalLogCondition.IdCollection, values), forUpdate, values.ToArray());
        }

        /// <summary>
        /// 取引明細 ID（業種・明細 ID）の一覧に合う行の条件を返す（null なら全件、空なら 0 件）。
        /// </summary>
        internal static string WhereDetailIds(List<MLTransactionDetailId> ids, List<object> values)
        {
            // Null means no filter. An empty list still builds the condition "(false)", which
            // matches nothing.
            if (ids == null)
            {
                return "true";
            }
            // Starting from "false" keeps the OR chain valid for any count. Two ids give (false OR
            // (DetailType = … AND DetailId = …) OR (…)), with four values added in the order type,
            // id, type, id. An id without AccountId compares DetailType with 0.
            List<string> where = new List<string> { "false" };
            foreach (MLTransactionDetailId id in ids)
            {
                where.Add("(\"DetailType\" = " + Param(values, id.AccountId == null ? 0 : (int)id.AccountId.IndustryType) + " AND \"DetailId\" = " + Param(values, id.DetailId) + ")");
            }
            return "(" + string.Join(" OR ", where) + ")";
        }

        /// <summary>SelectLatestDetailId</summary>
        public IEnumerable<MLAccountInfo> SelectLatestDetailId(BEReceivedJournalLogCondition receivedJournalLogCondition) => throw NotFilled(nameof(SelectLatestDetailId));

        /// <summary>
        /// キーごとに、最後に登録された受入仕訳ログを取得します。
        /// </summary>
        public List<BEReceivedJournalLog> SelectLatestEachKey(IEnumerable<int> intList, bool forUpdate)
        {
            // null はすべてのキー（期末更新の転送）
            if (intList == null)
            {
                // The highest Id of each TransactionDetailKeyId is taken as that key's last
                // registered log.
                return this.SelectLogs("\"Id\" IN (SELECT MAX(\"Id\") FROM \"ReceivedJournalLog\" GROUP BY \"TransactionDetailKeyId\")", forUpdate);
            }
            // The keys bind as one array parameter, so an empty list matches no key and returns no
            // logs.
            return this.SelectLogs("\"Id\" IN (SELECT MAX(\"Id\") FROM \"ReceivedJournalLog\" WHERE \"TransactionDetailKeyId\" = ANY(@p0) GROUP BY \"TransactionDetailKeyId\")", forUpdate, new List<int>(intList).ToArray());
        }

        /// <summary>Update</summary>
        public List<BEReceivedJournalLog> Update(IEnumerable<BEReceivedJournalLog> receivedJournalLogList)
        {
            List<BEReceivedJournalLog> list = new List<BEReceivedJournalLog>(receivedJournalLogList);
            foreach (BEReceivedJournalLog log in list)
            {
                // 同じ取引明細（DetailType, DetailId）のログを新しい内容にする
                object[] logValues = LogValues(log, 0);
                // Splitting LogColumns gives the 36 names that follow Id, so columns[i] lines up
                // with logValues[i + 1]. The 0 passed as id sits at index 0 and is not used.
                string[] columns = LogColumns().Split(new[] { ", " }, StringSplitOptions.None);
                List<object> values = new List<object>();
                List<string> sets = new List<string>();
                for (int i = 0; i < columns.Length; i++)
                {
                    sets.Add(columns[i] + " = " + Param(values, logValues[i + 1]));
                }
                // The row is found by detail type (logValues[2]) and detail id (logValues[3]).
                // Those two columns also appear in the SET list, set to the same values. Every row
                // with that pair is rewritten.
                this.ExecuteNonQuery("UPDATE \"ReceivedJournalLog\" SET " + string.Join(", ", sets) + ", \"UpdateTime\" = now() WHERE \"DetailType\" = " + Param(values, logValues[2])
                    + " AND \"DetailId\" = " + Param(values, logValues[3]), values.ToArray());
            }
            return list;
        }

        /// <summary>
        /// 条件に合う受入仕訳ログを、仕訳要素と摘要を含めて読む。
        /// </summary>
        private List<BEReceivedJournalLog> SelectLogs(string where, bool forUpdate, params object[] values)
        {
            // All four queries share this FROM, the filter and ORDER BY "Id". That shared ordering
            // is what lets the lists be paired by position below.
            string from = " FROM \"ReceivedJournalLog\" WHERE " + where + " ORDER BY \"Id\"";
            // Only this first query carries FOR UPDATE, so it alone takes row locks.
            List<LogRow> rows = this.Query<LogRow>("SELECT *" + from + (forUpdate ? " FOR UPDATE" : string.Empty), values);
            // ElementSelect aliases the prefixed columns back to the plain element names so Query
            // can fill BEJournalElements. The Fee set is read as BEJournalFeeElements.
            List<BEJournalElements> mains = this.Query<BEJournalElements>("SELECT " + DAReceivedJournalPattern.ElementSelect("Main") + from, values);
            List<BEJournalElements> matches = this.Query<BEJournalElements>("SELECT " + DAReceivedJournalPattern.ElementSelect("Match") + from, values);
            List<BEJournalFeeElements> fees = this.Query<BEJournalFeeElements>("SELECT " + DAReceivedJournalPattern.ElementSelect("Fee") + from, values);
            List<BEReceivedJournalLog> logs = new List<BEReceivedJournalLog>();
            for (int i = 0; i < rows.Count; i++)
            {
                LogRow row = rows[i];
                // Rebuilds the detail id from DetailId, DetailType and SystemId, reversing how
                // LogValues splits them apart.
                logs.Add(new BEReceivedJournalLog(new MLTransactionDetailId(row.DetailId, new MLAccountId(row.DetailType, row.SystemId)), row.TransactionDetailKeyId)
                {
                    KmkLockType = row.KmkLockType, BuLockType = row.BuLockType, MainElements = mains[i], MatchElements = matches[i], FeeElements = fees[i],
                    JournalSummary = new BEJournalSummary { SummaryText = row.SummaryText, Number1 = row.Number1, Number2 = row.Number2 },
                    FeeJournalSummary = new BEJournalSummary { SummaryText = row.FeeSummaryText, Number1 = row.FeeNumber1, Number2 = row.FeeNumber2 },
                });
            }
            return logs;
        }

        /// <summary>
        /// Id のあとに登録する列（キー、取引明細、ロック、摘要、主・相手・手数料の仕訳要素）を返す。
        /// </summary>
        private static string LogColumns()
        {
            // Twelve fixed columns plus eight element columns for each of the three prefixes make
            // 36 in all, not counting Id.
            List<string> columns = new List<string> { "\"TransactionDetailKeyId\"", "\"DetailType\"", "\"DetailId\"", "\"SystemId\"", "\"KmkLockType\"", "\"BuLockType\"",
                "\"SummaryText\"", "\"Number1\"", "\"Number2\"", "\"FeeSummaryText\"", "\"FeeNumber1\"", "\"FeeNumber2\"" };
            foreach (string prefix in new[] { "Main", "Match", "Fee" })
            {
                columns.AddRange(Array.ConvertAll(DAReceivedJournalPattern.ElementColumns, column => "\"" + prefix + column + "\""));
            }
            return string.Join(", ", columns);
        }

        /// <summary>
        /// Id と LogColumns の並びの値を返す。
        /// </summary>
        private static object[] LogValues(BEReceivedJournalLog log, int id)
        {
            // A log without an account id writes the values of a new MLAccountId. A null summary
            // writes those of a new BEJournalSummary.
            MLAccountId account = log.Id.AccountId ?? new MLAccountId();
            BEJournalSummary summary = log.JournalSummary ?? new BEJournalSummary();
            BEJournalSummary feeSummary = log.FeeJournalSummary ?? new BEJournalSummary();
            // Order is the id, then the twelve fixed values in LogColumns order, then eight per
            // element set, 37 in all. A KeyId of 0 is stored as NULL through Ref.
            List<object> values = new List<object> { id, DAReceivedJournalPattern.Ref(log.KeyId), account.IndustryType, log.Id.DetailId, account.SystemId, log.KmkLockType, log.BuLockType,
                summary.SummaryText, summary.Number1, summary.Number2, feeSummary.SummaryText, feeSummary.Number1, feeSummary.Number2 };
            // ElementValues also accepts a null element set and writes defaults, storing zero
            // reference ids as NULL.
            values.AddRange(DAReceivedJournalPattern.ElementValues(log.MainElements));
            values.AddRange(DAReceivedJournalPattern.ElementValues(log.MatchElements));
            values.AddRange(DAReceivedJournalPattern.ElementValues(log.FeeElements));
            return values.ToArray();
        }

        /// <summary>
        /// 受入仕訳ログの行（仕訳要素と摘要を除く列）。
        /// </summary>
        private class LogRow
        {
            /// <summary>
            /// These properties carry the names of the fixed columns in LogColumns. The element
            /// columns are not here; they come from the aliased element queries in SelectLogs.
            /// </summary>
            public int TransactionDetailKeyId { get; set; }
            public MLIndustryType DetailType { get; set; }
            public int DetailId { get; set; }
            public int SystemId { get; set; }
            public MasterLockType KmkLockType { get; set; }
            public MasterLockType BuLockType { get; set; }
            public string SummaryText { get; set; }
            public string Number1 { get; set; }
            public string Number2 { get; set; }
            public string FeeSummaryText { get; set; }
            public string FeeNumber1 { get; set; }
            public string FeeNumber2 { get; set; }
        }
    }
}
