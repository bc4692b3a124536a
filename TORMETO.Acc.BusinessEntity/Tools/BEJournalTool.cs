/*
 * Journal helpers that pack a date or a month together with a journal class into one sortable
 * integer through GetPhase. They also choose the consumption tax account from a tax class code.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>仕訳の補助機能です。</summary>
    public static class BEJournalTool
    {
        #region メソッド

        /// <summary>
        /// 日付と仕訳種別を、比較できる一つの値（日付区分）にまとめます。同じ日付では期首、通常、決算整理の順です。
        /// </summary>
        public static int GetDateClass(this IntDate date, JournalClass journalClass)
        {
            // Multiplying by 10 leaves the last digit for the phase. Example: an IntDate whose int
            // value is 100 gives 1000 for opening, 1001 for normal and 1009 for settlement
            // entries.
            return (int)date * 10 + GetPhase(journalClass);
        }

        /// <summary>
        /// 月と仕訳種別を、比較できる一つの値（月区分）にまとめます。同じ月では期首、通常、決算整理の順です。
        /// </summary>
        public static int GetMonthClass(IntDate month, JournalClass journalClass)
        {
            return (int)month * 10 + GetPhase(journalClass);
        }

        /// <summary>
        /// 税区分コードから消費税科目を選びます。売上系（コードの頭文字が A～G：輸出免税・課税１～６・国外課税）は仮受消費税、
        /// それ以外（対象外 H0、輸入免税 P0、国内課税 Q～ などの仕入系）は仮払消費税です。
        /// </summary>
        public static int GetTaxKmkId(BEKmk suspenseConsumptionTaxKmk, BEKmk outputTaxKmk, string taxClassCode)
        {
            // Only the first character is tested, as an ordinal char range, so lowercase, null and
            // empty codes use suspenseConsumptionTaxKmk; a null chosen account yields 0.
            BEKmk kmk = !string.IsNullOrEmpty(taxClassCode) && taxClassCode[0] >= 'A' && taxClassCode[0] <= 'G' ? outputTaxKmk : suspenseConsumptionTaxKmk;
            return kmk == null ? 0 : kmk.Id;
        }

        /// <summary>
        /// Opening classes map to 0, settlement classes to 9, and every other class to 1.
        /// </summary>
        private static int GetPhase(JournalClass journalClass)
        {
            switch (journalClass)
            {
                case JournalClass.Kisyu:
                case JournalClass.BeginningZan:
                case JournalClass.MoneyOpening:
                case JournalClass.AdjustmentOpening:
                    return 0;
                case JournalClass.AdjustOfSettlement:
                case JournalClass.ClosingOfSettlement:
                case JournalClass.UncorrectSettlement:
                    return 9;
                default:
                    return 1;
            }
        }

        #endregion
    }
}
