/*
 * Collects the rows for the 付表１－（１） and 付表１－（２） sheets in a fixed order, and checks that each
 * sheet's result list holds the expected number of entries. Each AddResult method passes three
 * things to AddResultItem on every call: a running short counter, one 書類種別 value and one RowItem.
 * The counter value each row receives therefore follows the order of the calls.
 * ConvertResult_ProgramingMissCheck compares the Count of each InnerResult list against a
 * hard-coded total through CalculatorBase.SheetDataCountCheck. For 付表１ those totals, 67 and 63,
 * equal the number of AddResultItem calls in the matching method, so adding or removing a row in
 * one place means adjusting the figure in the other.
 */
namespace TaxCalcTool
{
    /// <summary>
    /// 令和元年課税以後分_計算（サブクラス）
    /// </summary>
    internal partial class GeneralCalculator_R1 : GeneralCalculatorBase
    {
        /// <summary>
        /// 申告書に出力するデータを整理する。（付表１－（１））
        /// </summary>
        private void AddResult_付表１_１()
        {
            // 連番
            short intNo = 1;
            書類種別 書類 = 書類種別.付表１ー１;

            // intNo++ passes the current value and then increments it, so the first row gets 1 and
            // each later call gets one more. Rows are grouped amount by amount, with the columns
            // in a fixed order inside each group, so inserting a row shifts the number of every
            // row after it.
            AddResultItem(intNo++, RowItem.付表１_課税標準額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税標準額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税標準額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税標準額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_F, 書類);

            // This group has no D column, like the later 特定課税仕入れの返還等対価 group and the 地方消費税 groups.
            // It therefore uses three sequence numbers, 9 to 11, instead of four.
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れに係る支払対価の額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れに係る支払対価の額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れに係る支払対価の額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_消費税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_消費税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_消費税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_消費税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_F, 書類);

            // Again only X, E and F are listed, so this group takes numbers 32 to 34, and the 貸倒れ
            // group after it starts at 35.
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れの返還等対価に係る税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れの返還等対価に係る税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れの返還等対価に係る税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除税額小計_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除税額小計_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除税額小計_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除税額小計_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_差引税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_差引税額_D, 書類);
            AddResultItem(intNo++, RowItem.付表１_差引税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_差引税額_F, 書類);

            // A single F-column row sits between the 差引税額 group and the 地方消費税 groups, so its
            // sequence number is 51.
            AddResultItem(intNo++, RowItem.付表１_合計差引税額_F, 書類);

            // From here to the end, every group lists only X, E and F. Five three-row groups take
            // numbers 52 to 66.
            AddResultItem(intNo++, RowItem.付表１_地方消費税_控除不足還付税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_控除不足還付税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_控除不足還付税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_地方消費税_差引税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_差引税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_差引税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_合計差引地方消費税の課税標準となる消費税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_合計差引地方消費税の課税標準となる消費税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_合計差引地方消費税の課税標準となる消費税額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_譲渡割額_還付額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_還付額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_還付額_F, 書類);

            AddResultItem(intNo++, RowItem.付表１_譲渡割額_納税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_納税額_E, 書類);
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_納税額_F, 書類);

            // This is the last row, numbered 67. The [付表１-(１)] check below expects 70 - 3, which
            // is the same 67.
            AddResultItem(intNo++, RowItem.付表１_合計差引譲渡割額_F, 書類);
        }

        /// <summary>
        /// 申告書に出力するデータを整理する。（付表１－（２））
        /// </summary>
        private void AddResult_付表１_２()
        {
            // 連番
            short intNo = 1;
            書類種別 書類 = 書類種別.付表１ー２;

            // The numbering restarts at 1 because intNo is local to each method. The columns on
            // this sheet are A, B, C and X, with X last in each group, whereas 付表１－（１） puts X
            // first.
            AddResultItem(intNo++, RowItem.付表１_課税標準額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税標準額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税標準額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税標準額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_課税資産の譲渡等の対価の額_X, 書類);

            // Only the C and X columns are listed for this amount, so the group takes numbers 9
            // and 10.
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れに係る支払対価の額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れに係る支払対価の額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_消費税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_消費税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_消費税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_消費税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除過大調整税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除対象仕入税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_返還等対価に係る税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_売上げの返還等対価に係る税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れの返還等対価に係る税額_X, 書類);
            AddResultItem(intNo++, RowItem.付表１_特定課税仕入れの返還等対価に係る税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_貸倒れに係る税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除税額小計_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除税額小計_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除税額小計_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除税額小計_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_控除不足還付税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_差引税額_A, 書類);
            AddResultItem(intNo++, RowItem.付表１_差引税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_差引税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_差引税額_X, 書類);

            // From here on, the 地方消費税 and 譲渡割額 groups list only B, C and X, with no A column.
            // Unlike 付表１－（１）, this sheet has no single-row 合計 entries.
            AddResultItem(intNo++, RowItem.付表１_地方消費税_控除不足還付税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_控除不足還付税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_控除不足還付税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_地方消費税_差引税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_差引税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_地方消費税_差引税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_合計差引地方消費税の課税標準となる消費税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_合計差引地方消費税の課税標準となる消費税額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_合計差引地方消費税の課税標準となる消費税額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_譲渡割額_還付額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_還付額_C, 書類);
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_還付額_X, 書類);

            AddResultItem(intNo++, RowItem.付表１_譲渡割額_納税額_B, 書類);
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_納税額_C, 書類);
            // This is the last row, numbered 63, which matches the 66 - 3 expected by the
            // [付表１-(２)] check.
            AddResultItem(intNo++, RowItem.付表１_譲渡割額_納税額_X, 書類);
        }

        /// <summary>
        /// 結果データの件数を確認する。
        /// </summary>
        /// <remarks>
        /// プログラミングミス対策。
        /// </remarks>
        protected override void ConvertResult_ProgramingMissCheck()
        {
            // Each check passes a label naming the sheet, the list's current Count and the
            // expected total. The totals are written as a figure minus 3; for example, the return
            // itself expects 42 - 3 = 39 entries.
            CalculatorBase.SheetDataCountCheck("[申告書(一般課税)]",
                InnerResult.Results_申告書.Count, 42 - 3);

            CalculatorBase.SheetDataCountCheck("[課税標準額等の内訳書]",
                InnerResult.Results_課税標準額等の内訳書.Count, 26 - 3);

            // The 付表２ rows are not added in this method set, so this figure of 77 must be kept in
            // step with wherever those rows are built.
            CalculatorBase.SheetDataCountCheck("[付表２-(１)]",
                InnerResult.Results_付表２ー１.Count, 80 - 3);

            // The value 67 equals the number of AddResultItem calls in AddResult_付表１_１. Adding or
            // removing a row there requires changing this figure to match.
            CalculatorBase.SheetDataCountCheck("[付表１-(１)]",
                InnerResult.Results_付表１ー１.Count, 70 - 3);

            // The two （２） sheets are counted only when CalcResult.ContainsOldTax equals 旧税率データあり.
            // With any other value, their lists are not checked at all, whatever they hold.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                CalculatorBase.SheetDataCountCheck("[付表２-(２)]",
                    InnerResult.Results_付表２ー２.Count, 78 - 3);

                // The value 63 equals the number of AddResultItem calls in AddResult_付表１_２, so
                // that method and this figure change together.
                CalculatorBase.SheetDataCountCheck("[付表１-(２)]",
                    InnerResult.Results_付表１ー２.Count, 66 - 3);
            }
        }
    }
}
