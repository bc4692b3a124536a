/*
 * Collapses date balance rows that share a key into one row per key, summing the debit, credit and
 * tax amounts, plus the foreign-currency amounts for BEDateZanFCInfo. Both methods return deferred
 * LINQ queries, so the grouping and cloning run again each time the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>日付残高（BEDateZan・BEDateZanFCInfo）の一覧をまとめます。</summary>
    public static class BEDateZanExtension
    {
        #region メソッド

        /// <summary>
        /// 同じキー（日付・区分・科目・補助・部門・税区分・本支店・結合）の日付残高を一行にまとめ、金額を合計します。
        /// </summary>
        public static IEnumerable<BEDateZan> SummarizeDateZan(this IEnumerable<BEDateZan> dateZanList)
        {
            // The anonymous-type key compares all its fields by value, and groups come out in the
            // order their keys first appear.
            return dateZanList
                .GroupBy(zan => new { zan.Date, zan.DateClass, zan.JournalClass, zan.ManageClass, zan.KmkId, zan.HojoId, zan.BuId, zan.TaxClassId, zan.HsId, zan.CombinationMode })
                .Select(group =>
                {
                    // Fields that are not summed come from the first row of the group; the sums
                    // are written to the object Clone returns rather than to that row.
                    BEDateZan first = group.First().Clone();
                    first.DrMoney = group.Sum(zan => zan.DrMoney);
                    first.CrMoney = group.Sum(zan => zan.CrMoney);
                    first.DrTaxMoney = group.Sum(zan => zan.DrTaxMoney);
                    first.CrTaxMoney = group.Sum(zan => zan.CrTaxMoney);
                    return first;
                });
        }

        /// <summary>
        /// 同じキー（日付・区分・科目・補助・部門・税区分・外貨・本支店・結合）の外貨の日付残高を一行にまとめ、金額を合計します。
        /// </summary>
        public static IEnumerable<BEDateZanFCInfo> SummarizeDateZanFcInfo(this IEnumerable<BEDateZanFCInfo> dateZanFCInfoList)
        {
            return dateZanFCInfoList
                .GroupBy(zan => new { zan.Date, zan.DateClass, zan.JournalClass, zan.ManageClass, zan.KmkId, zan.HojoId, zan.BuId, zan.TaxClassId, zan.ForeignCurrencyId, zan.HsId, zan.CombinationMode })
                .Select(group =>
                {
                    // The foreign-currency row is copied through CloneBySerializer and cast back.
                    // Example: two rows with DrMoney 100 and 50 give one row with DrMoney 150.
                    BEDateZanFCInfo first = (BEDateZanFCInfo)group.First().CloneBySerializer();
                    first.DrMoney = group.Sum(zan => zan.DrMoney);
                    first.CrMoney = group.Sum(zan => zan.CrMoney);
                    first.DrTaxMoney = group.Sum(zan => zan.DrTaxMoney);
                    first.CrTaxMoney = group.Sum(zan => zan.CrTaxMoney);
                    first.DrFCMoney = group.Sum(zan => zan.DrFCMoney);
                    first.CrFCMoney = group.Sum(zan => zan.CrFCMoney);
                    first.DrFCTaxMoney = group.Sum(zan => zan.DrFCTaxMoney);
                    first.CrFCTaxMoney = group.Sum(zan => zan.CrFCTaxMoney);
                    return first;
                });
        }

        #endregion
    }
}
