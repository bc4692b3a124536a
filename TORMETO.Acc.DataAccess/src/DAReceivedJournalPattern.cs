/*
 * Stores journal patterns keyed by TransactionDetailKeyId. Each pattern holds a main department
 * id, a summary, a fee summary, and Match and Fee journal-element sets kept as prefixed columns.
 * ElementColumns, ElementValues, ElementSelect and Ref are also used by DAReceivedJournalLog,
 * which lays out its element sets the same way. PatternColumns and PatternValues give names and
 * values in one order, which Insert and Update pair by position. Select reads the header columns,
 * then each element set in its own aliased query, and joins them by index.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// ReceivedJournalPattern のデータアクセスです。
    /// </summary>
    public class DAReceivedJournalPattern : DAAccBase
    {
        /// <summary>
        /// 仕訳要素の列（相手 Match と手数料 Fee の列は、この名前に接頭辞を付けたもの）
        /// </summary>
        internal static readonly string[] ElementColumns = { "KmkId", "HojoId", "BuId", "TaxClassId", "TaxCalcMode", "FeeId", "FixedFeeValue", "SelectedFeeType" };

        /// <summary>Delete</summary>
        public void Delete(BEReceivedJournalPattern receivedJournalPattern)
        {
            this.ExecuteNonQuery("DELETE FROM \"ReceivedJournalPattern\" WHERE \"TransactionDetailKeyId\" = @p0", receivedJournalPattern.KeyId);
        }

        /// <summary>Insert</summary>
        public BEReceivedJournalPattern Insert(BEReceivedJournalPattern receivedJournalPattern)
        {
            List<object> values = new List<object>();
            // PatternValues returns 20 values for the 20 columns of PatternColumns.
            string parameters = string.Join(", ", this.PatternValues(receivedJournalPattern).ConvertAll(value => Param(values, value)));
            this.ExecuteNonQuery("INSERT INTO \"ReceivedJournalPattern\" (" + PatternColumns() + ") VALUES (" + parameters + ")", values.ToArray());
            return receivedJournalPattern;
        }

        /// <summary>Insert</summary>
        public List<BEReceivedJournalPattern> Insert(List<BEReceivedJournalPattern> receivedJournalPatternList)
        {
            // Each pattern is written with its own INSERT, in list order.
            receivedJournalPatternList.ForEach(pattern => this.Insert(pattern));
            return receivedJournalPatternList;
        }

        /// <summary>Select</summary>
        public List<BEReceivedJournalPattern> Select(BEReceivedJournalPatternCondition receivedJournalPatternCondition, bool forUpdate)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            // An operator of None leaves the query unfiltered, the same as a null condition.
            if (receivedJournalPatternCondition != null && receivedJournalPatternCondition.KeyIdOperator != WhereQueryOperator.None)
            {
                where.Add(Compare("TransactionDetailKeyId", receivedJournalPatternCondition.KeyIdOperator, values, receivedJournalPatternCondition.KeyIdCollection));
            }
            // Every query below reuses this text and the same parameter values. The ORDER BY keeps
            // the result lists in one order so they can be paired by index.
            string from = " FROM \"ReceivedJournalPattern\"" + Where(where) + " ORDER BY \"TransactionDetailKeyId\"";
            // Only this header query takes FOR UPDATE locks. MainBuId is the only part of the main
            // element set that is stored, so the element queries cover Match and Fee only.
            List<BEReceivedJournalPattern> patterns = this.Query<BEReceivedJournalPattern>("SELECT \"TransactionDetailKeyId\" AS \"KeyId\", \"MainBuId\", \"SummaryText\", \"FeeSummaryText\"" + from + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            // 相手・手数料の仕訳要素は同じ並びで読み、パターンに順に渡す
            List<BEJournalElements> matches = this.Query<BEJournalElements>("SELECT " + ElementSelect("Match") + from, values.ToArray());
            List<BEJournalFeeElements> fees = this.Query<BEJournalFeeElements>("SELECT " + ElementSelect("Fee") + from, values.ToArray());
            for (int i = 0; i < patterns.Count; i++)
            {
                // The main elements are rebuilt as a new Main set that holds only BuId.
                patterns[i].MainElements = new BEJournalElements(BEJournalElements.JournalElementType.Main) { BuId = patterns[i].MainBuId };
                patterns[i].MatchElements = matches[i];
                patterns[i].FeeElements = fees[i];
            }
            return patterns;
        }

        /// <summary>Update</summary>
        public BEReceivedJournalPattern Update(BEReceivedJournalPattern receivedJournalPattern)
        {
            List<object> values = new List<object>();
            // Index 0 is TransactionDetailKeyId. The loop starts at 1 so the key is matched in
            // WHERE rather than rewritten.
            List<string> columns = new List<string>(PatternColumns().Split(new[] { ", " }, StringSplitOptions.None));
            List<object> patternValues = this.PatternValues(receivedJournalPattern);
            List<string> sets = new List<string>();
            for (int i = 1; i < columns.Count; i++)
            {
                sets.Add(columns[i] + " = " + Param(values, patternValues[i]));
            }
            // The key's parameter is added after all SET values, so it comes last in values.
            // Unlike the other reference columns, the key is passed without turning 0 into NULL.
            this.ExecuteNonQuery("UPDATE \"ReceivedJournalPattern\" SET " + string.Join(", ", sets) + " WHERE \"TransactionDetailKeyId\" = " + Param(values, receivedJournalPattern.KeyId), values.ToArray());
            return receivedJournalPattern;
        }

        /// <summary>
        /// 登録する列（キー、主の部門、摘要、相手と手数料の仕訳要素）を返す。
        /// </summary>
        private static string PatternColumns()
        {
            // Four header columns plus eight for each of Match and Fee make 20 in all.
            List<string> columns = new List<string> { "\"TransactionDetailKeyId\"", "\"MainBuId\"", "\"SummaryText\"", "\"FeeSummaryText\"" };
            foreach (string prefix in new[] { "Match", "Fee" })
            {
                columns.AddRange(Array.ConvertAll(ElementColumns, column => "\"" + prefix + column + "\""));
            }
            return string.Join(", ", columns);
        }

        /// <summary>
        /// PatternColumns の並びの値を返す（参照 ID の 0 は NULL）。
        /// </summary>
        private List<object> PatternValues(BEReceivedJournalPattern pattern)
        {
            // Only MainBuId turns 0 into NULL here; KeyId is stored as it is.
            List<object> values = new List<object> { pattern.KeyId, pattern.MainBuId == 0 ? null : pattern.MainBuId, pattern.SummaryText, pattern.FeeSummaryText };
            // A null fee set is written as a new BEJournalFeeElements. A null match set falls
            // through to ElementValues, which substitutes a new BEJournalElements.
            foreach (BEJournalElements elements in new[] { pattern.MatchElements, pattern.FeeElements ?? new BEJournalFeeElements() })
            {
                values.AddRange(ElementValues(elements));
            }
            return values;
        }

        /// <summary>
        /// ElementColumns の並びで仕訳要素の値を返す（参照 ID の 0 は NULL）。
        /// </summary>
        internal static object[] ElementValues(BEJournalElements elements)
        {
            BEJournalElements e = elements ?? new BEJournalElements();
            // The five reference ids go through Ref, so 0 is stored as NULL. TaxCalcMode,
            // FixedFeeValue and SelectedFeeType are stored as they are.
            return new object[] { Ref(e.KmkId), Ref(e.HojoId), Ref(e.BuId), Ref(e.TaxClassId), e.TaxCalcMode, Ref(e.FeeId), e.FixedFeeValue, e.SelectedFeeType };
        }

        /// <summary>
        /// 接頭辞の付いた仕訳要素の列を、仕訳要素の名前で読む SELECT の項目を返す。
        /// </summary>
        internal static string ElementSelect(string prefix)
        {
            // For the prefix "Fee", the first item is "FeeKmkId" AS "KmkId", and the same pattern
            // follows for all eight names.
            return string.Join(", ", Array.ConvertAll(ElementColumns, column => "\"" + prefix + column + "\" AS \"" + column + "\""));
        }

        /// <summary>
        /// 参照 ID の 0 を NULL にする。
        /// </summary>
        internal static object Ref(int id)
        {
            // Example: 0 gives null, and 12 gives a boxed 12.
            return id == 0 ? null : id;
        }

        /// <summary>Update8PercentTaxClass</summary>
        public void Update8PercentTaxClass()
        {
            // 相手・手数料の 8% の消費税区分を、改定後の消費税区分 (RevisedId) に置き換える（科目・補助科目と同じ）
            foreach (string column in new[] { "MatchTaxClassId", "FeeTaxClassId" })
            {
                // A pattern's tax class is replaced by the RevisedId of the TaxClass row it points
                // to, when that row has Rate 8 and a ReducedTaxRateMode of NULL or 0. If there is
                // no such row, or its RevisedId is NULL, COALESCE keeps the current value. There
                // is no WHERE, so every pattern row is touched.
                this.ExecuteNonQuery("UPDATE \"ReceivedJournalPattern\" p SET \"" + column + "\" = COALESCE((SELECT t.\"RevisedId\" FROM \"TaxClass\" t WHERE t.\"Id\" = p.\"" + column
                    + "\" AND t.\"Rate\" = @p0 AND COALESCE(t.\"ReducedTaxRateMode\", 0) = 0), p.\"" + column + "\")", 8m);
            }
        }
    }
}
