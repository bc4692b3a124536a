/*
 * Keeps past-year comparison terms and their month ranges, which are linked by YearBefore rather
 * than by the term's Id. Inserts and updates write the term row first and then rewrite its month
 * ranges through InsertMonthRanges. SelectWrapper reads the terms and attaches the ranges that
 * share their YearBefore. BatchDelete clears both tables, month ranges first.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// PastCompTerm のデータアクセスです。
    /// </summary>
    public class DAPastCompTerm : DAAccBase
    {
        /// <summary>
        /// PastCompTerm のテーブルの列（Id と UpdateTime はデータアクセスの基底クラスが扱う。? は 0 を NULL にする参照 ID）
        /// </summary>
        private static readonly string[] Columns = { "YearBefore", "StartDate", "EndDate" };

        /// <summary>BatchDelete</summary>
        public void BatchDelete()
        {
            this.ExecuteNonQuery("DELETE FROM \"PastMonthRange\"");
            this.ExecuteNonQuery("DELETE FROM \"PastCompTerm\"");
        }

        /// <summary>InsertWrapper</summary>
        public BEPastCompTerm InsertWrapper(BEPastCompTerm pastCompTerm)
        {
            // 過年度会計期間は月度範囲と同じく登録のたびに ID を払い出す（期末更新は前期の期間を 1 年ずらして登録し直す）
            pastCompTerm.Id = 0;
            this.InsertEntity("PastCompTerm", pastCompTerm, Columns);
            // Month ranges are written after the term and carry the term's YearBefore, not its Id.
            this.InsertMonthRanges(pastCompTerm);
            return pastCompTerm;
        }

        /// <summary>SelectWrapper</summary>
        public List<BEPastCompTerm> SelectWrapper(BEPastCompTermCondition pastCompTermCondition, bool forUpdate = false)
        {
            List<string> where = new List<string>();
            List<object> values = new List<object>();
            if (pastCompTermCondition != null)
            {
                AddIdFilter(where, values, "Id", WhereQueryOperator.None, pastCompTermCondition.Id, null);
                // A YearBefore list takes precedence; the operator comparison applies only when
                // the list is empty.
                if (pastCompTermCondition.YearBeforeCollection.Count > 0)
                {
                    where.Add("\"YearBefore\" = ANY(" + Param(values, pastCompTermCondition.YearBeforeCollection.ConvertAll(item => (int)item).ToArray()) + ")");
                }
                else if (pastCompTermCondition.YearBeforeOperator != WhereQueryOperator.None)
                {
                    where.Add(Compare("YearBefore", pastCompTermCondition.YearBeforeOperator, values, pastCompTermCondition.YearBefore));
                }
            }
            List<BEPastCompTerm> terms = this.Query<BEPastCompTerm>("SELECT * FROM \"PastCompTerm\"" + Where(where) + " ORDER BY \"Id\"" + (forUpdate ? " FOR UPDATE" : string.Empty), values.ToArray());
            // 過年度の月度範囲を年度（何年前）で結び付ける
            List<BEPastMonthRange> ranges = this.Query<BEPastMonthRange>("SELECT * FROM \"PastMonthRange\" ORDER BY \"YearBefore\", \"OrderNumber\"");
            // Every range is read once and matched in memory, so two terms with the same
            // YearBefore receive the same ranges.
            terms.ForEach(term => term.PastMonthRangeList = ranges.FindAll(range => range.YearBefore == term.YearBefore));
            return terms;
        }

        /// <summary>UpdateWrapper</summary>
        public BEPastCompTerm UpdateWrapper(BEPastCompTerm pastCompTerm, out int affectedCount)
        {
            affectedCount = this.UpdateEntity("PastCompTerm", pastCompTerm, Columns);
            // The month ranges of this YearBefore are replaced even when the term update matched
            // no row.
            this.ExecuteNonQuery("DELETE FROM \"PastMonthRange\" WHERE \"YearBefore\" = @p0", pastCompTerm.YearBefore);
            this.InsertMonthRanges(pastCompTerm);
            return pastCompTerm;
        }

        /// <summary>過年度会計期間の月度範囲を期間の年度（何年前）で登録します。</summary>
        private void InsertMonthRanges(BEPastCompTerm pastCompTerm)
        {
            foreach (BEPastMonthRange range in pastCompTerm.PastMonthRangeList)
            {
                // Each range is inserted as a new row, so any earlier Id is dropped.
                range.Id = 0;
                range.YearBefore = pastCompTerm.YearBefore;
                // 過年度会計期間の作成は年を設定しないので、月度の開始日の年にする
                if (range.Year == 0)
                {
                    range.Year = range.FromDate.Year;
                }
                // Id is not in this column list, and YearBefore has just been set from the term.
                this.InsertEntity("PastMonthRange", range, "YearBefore", "Year", "Month", "State", "FromDate", "ToDate", "QuarterMode", "HalfMode", "OrderNumber");
            }
        }
    }
}
