/*
 * Computes a general-taxation consumption tax return as a subclass of CalculatorBase. It registers
 * the input conditions and money categories, fills a numbered Table of intermediate rows, then
 * copies selected rows into per-sheet result collections. CalculateCore runs from top to bottom in
 * blocks: rows 1–23 for sales, 100–300 for the ratio inputs, 400–900 for purchases and
 * adjustments, 1000–1400 for deductible tax and 1600–2200 for the amounts due, and each block
 * reads rows filled earlier in the method. The mode properties re-read their inputs on every
 * access and throw on unexpected values. The full-deduction rate is chosen once and cached in
 * m_RateDeductedTotalType. UseOldTax runs after the calculation to decide whether old-rate data
 * exists, and that choice sets which supplementary sheets ConvertResultCore fills and which item
 * counts ConvertResult_ProgramingMissCheck expects.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TaxCalcTool
{
    /// <summary>
    /// 一般課税の申告書計算用クラス
    /// </summary>
    internal sealed class GeneralCalculator : CalculatorBase
    {
        /// <summary>
        /// 特例ルールとの比較対象であるの適用開始日
        /// </summary>
        private const int TaxStartDate = 20120401;

        /// <summary>
        /// 集計期間が12カ月の場合
        /// </summary>
        private const int TotalPeriodStandard = 12;

        /// <summary>
        /// 全額控除となる割合が95%の場合の割合
        /// </summary>
        private static readonly decimal RateDeductedTotal_Rate95 = 9500 / 10000m;

        /// <summary>
        /// 全額控除となる割合が100%の場合の割合
        /// </summary>
        private static readonly decimal RateDeductedTotal_Rate100 = 10000 / 10000m;

        /// <summary>
        /// 課税売上高の判定基準となる5億円
        /// </summary>
        private static readonly decimal Million500Yen = 500 * 1000000m;

		/// <summary>
		/// 全額控除となる割合
		/// </summary>
		private 全額控除となる割合 m_RateDeductedTotalType;

        /// <summary>
        /// 課税売上高の累積に用いる方式
        /// </summary>
        private 売上積み上げ方式 SalePileCalc
        {
            // This getter runs on every access, so each branch in CalculateCore that tests
            // SalePileCalc re-reads the 売上積み上げ方式 input instead of using a cached value.
            get
            {
                // GetInputValue returns a decimal?, and .Value throws InvalidOperationException
                // when it has no value. The cast goes through int, so a fractional input is
                // truncated before it is treated as an enum member.
                売上積み上げ方式 value = (売上積み上げ方式)(int)GetInputValue("売上積み上げ方式").Value;
                // Any member other than 原則 or 売上積上 is rejected here. That is why the if / else-if
                // pairs on SalePileCalc in CalculateCore need no final else: one of the two
                // branches always runs.
                if (value != 売上積み上げ方式.原則 && value != 売上積み上げ方式.売上積上)
                {
                    throw new TaxCalcException("想定外の [売上積み上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }
                return value;
            }
        }

        /// <summary>
        /// 課税仕入れ等の税額の累積に用いる方式
        /// </summary>
        private 仕入積み上げ方式 StockPileCalc
        {
            // Works the same way as SalePileCalc on the purchase side. It is read on every access,
            // cast through int, and limited to 原則 or 仕入積上.
            get
            {
                仕入積み上げ方式 value = (仕入積み上げ方式)(int)GetInputValue("仕入積み上げ方式").Value;
                // Because this throws for any other value, every StockPileCalc branch in
                // CalculateCore assigns its Table row.
                if (value != 仕入積み上げ方式.原則 && value != 仕入積み上げ方式.仕入積上)
                {
                    throw new TaxCalcException("想定外の [仕入積み上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }
                return value;
            }
        }

        /// <summary>
        /// 課税貨物に係る消費税額に計上方法
        /// </summary>
        private 課税貨物に係る消費税額 TaxationCargo
        {
            get
            {
                // Maps the 課税貨物に係る消費税額に入力額を使用 input onto 入力額 or 集計額. The same value also decides
                // whether the katakana codes are added to OldTaxCode.
                課税貨物に係る消費税額 value = (課税貨物に係る消費税額)(int)GetInputValue("課税貨物に係る消費税額に入力額を使用").Value;
                // The two accepted members drive each choice between the entered amounts (Table
                // rows 501–515) and the totals built from the katakana codes. No other value
                // reaches those branches.
                if (value != 課税貨物に係る消費税額.入力額 && value != 課税貨物に係る消費税額.集計額)
                {
                    throw new TaxCalcException("想定外の [課税貨物に係る消費税額上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }
                return value;
            }
        }

        /// <summary>
        /// 仕入控除税額の計算方法
        /// </summary>
        private 仕入控除税額の計算方法 InputTaxCreditType
        {
            get
            {
                // This method setting controls which adjustment rows the 600 block reads, whether
                // Table 1002 gets 1 or 2, and which rows UseOldTax inspects.
                仕入控除税額の計算方法 value = (仕入控除税額の計算方法)(int)GetInputValue("仕入控除税額の計算方法").Value;
                // Only 個別対応方式 and 一括比例配分方式 pass. Anything else stops the calculation with
                // TaxCalcException.
                if (value != 仕入控除税額の計算方法.個別対応方式 && value != 仕入控除税額の計算方法.一括比例配分方式)
                {
                    throw new TaxCalcException("想定外の [消費税管理方法] です。仕様もしくは実装ミスが考えられます。");
                }
                return value;
            }
        }

		/// <summary>
		/// 結果格納領域
		/// </summary>
		private GeneralResult InnerResult
        {
            get
            {
                // The result object is created on first use, and later accesses reuse the same
                // instance, so all AddResultCore calls write into one GeneralResult.
                if (CalcResult.InnerResult == null)
                {
                    CalcResult.InnerResult = new GeneralResult();
                }
                // The cast needs CalcResult.InnerResult to hold a GeneralResult. An object of
                // another type placed there would raise InvalidCastException here.
                return (GeneralResult)CalcResult.InnerResult;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="condition">このソフトウェアの計算モードを指定する</param>
        public GeneralCalculator(TaxCalcCondition condition)
            : base(condition)
        { }

        /// <summary>
        /// 一般課税モードのフラグ項目を取得する
        /// </summary>
        /// <returns>フラグ項目</returns>
        protected override string GetFlagValueCore()
        {
            // Builds a report of the selected modes. m_RateDeductedTotalType reads 初期状態 until
            // GetRateDeductedTotalValue has run.
            StringBuilder report = new StringBuilder();
            // Each mode is read through its property getter. Building this report therefore throws
            // TaxCalcException for an out-of-range mode, and InvalidOperationException when a mode
            // input is missing.
            report.AppendLine(string.Format("売上積み上げ方式：{0}", SalePileCalc));
            report.AppendLine(string.Format("仕入積み上げ方式：{0}", StockPileCalc));
            report.AppendLine(string.Format("課税貨物に係る消費税額：{0}", TaxationCargo));
            report.AppendLine(string.Format("仕入控除税額の計算方法：{0}", InputTaxCreditType));
            report.AppendLine(string.Format("全額控除となる割合のタイプ：{0}", m_RateDeductedTotalType));

            // The report has one line per mode, in the order the AppendLine calls are made.
            return report.ToString();
        }

        /// <summary>
        /// 一般課税モード用の計算条件の箱を作る
        /// </summary>
        public override void InitializeCalcCondition()
        {
            // Conditions are numbered in registration order starting at 1, because the
            // post-increment passes 1 to the first call. Inserting a line shifts the number of
            // every condition after it.
            short i = 1;
            AddTaxInfoDictionary(i++, "仕入控除税額の計算方法");
            // SelectedRateDeductedTotalType reads this input with .Value, so it must have a value
            // by the time Table 1001 is computed.
            AddTaxInfoDictionary(i++, "仕入控除税額の計算方法(95%ルールを適用するか)");
            AddTaxInfoDictionary(i++, "集計期間開始日");
            AddTaxInfoDictionary(i++, "集計期間終了日");
            AddTaxInfoDictionary(i++, "申告区分");
            // CalcTaxableStartDate reads this input, and the next one is registered alongside it.
            // It is used only when the report division is 中間申告 or 修正中間申告.
            AddTaxInfoDictionary(i++, "(中間申告時の)課税期間開始日");
            AddTaxInfoDictionary(i++, "(中間申告時の)課税期間終了日");
            AddTaxInfoDictionary(i++, "基準期間の課税売上高");
            AddTaxInfoDictionary(i++, "(修正申告時の)既確定税額");
            AddTaxInfoDictionary(i++, "(修正申告時の)既確定譲渡割額");
            AddTaxInfoDictionary(i++, "売上積み上げ方式");
            AddTaxInfoDictionary(i++, "仕入積み上げ方式");
            // CalculateCore reads this input and rounds it with Operator.RoundDown100 into Table
            // 1803 before comparing it with the computed tax.
            AddTaxInfoDictionary(i++, "中間納付税額");
            AddTaxInfoDictionary(i++, "中間納付譲渡割額");
            // When this value is nonzero it replaces the computed ratio Table 311 in the 1100
            // block and in Table 2004. CalculateCore reads it four separate times.
            AddTaxInfoDictionary(i++, "課税割合に準ずる割合");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額に入力額を使用");
            // These nine cargo inputs are registered by kind (共通のみ, 課税のみ, 非課税のみ). Table rows
            // 501–515 group the same inputs by rate, so 501 is 共通のみ 3%, 502 is 課税のみ 3% and 507 is
            // 共通のみ 4%.
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_共通のみ3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_共通のみ4%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_共通のみ6.3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_課税のみ3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_課税のみ4%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_課税のみ6.3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_非課税のみ3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_非課税のみ4%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_非課税のみ6.3%");
            // These nine rows feed Table 601–611. Under 一括比例配分方式, CalculateCore reads only the
            // 共通のみ rows and sets the others to null.
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額共通のみ3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額共通のみ4%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額共通のみ6.3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額課税のみ3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額課税のみ4%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額課税のみ6.3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額非課税のみ3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額非課税のみ4%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額非課税のみ6.3%");
            // These values go into Table 1301–1303 and are added to the deductible tax of their
            // rate group in the 1400 block.
            AddTaxInfoDictionary(i++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%");
            AddTaxInfoDictionary(i++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%");
            AddTaxInfoDictionary(i++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%");
            // These values go into Table 1305–1307 and are added next to 1301–1303 in every branch
            // of the 1400 block.
            AddTaxInfoDictionary(i++, "調整対象固定資産を課税業務用に適用した場合の調整額3%");
            AddTaxInfoDictionary(i++, "調整対象固定資産を課税業務用に適用した場合の調整額4%");
            AddTaxInfoDictionary(i++, "調整対象固定資産を課税業務用に適用した場合の調整額6.3%");
        }

        /// <summary>
        /// 一般課税モード用の計算金額の箱を作る
        /// </summary>
        public override void InitializeTaxCategoryMoneys()
        {
            // Money boxes are numbered in registration order from 1. A code registered with
            // several 金額種類 gets one box per kind, so B1 takes three consecutive numbers.
            short i = 1;
            // A0 課税資産の譲渡等（軽減対象）の合計額
            AddTaxCategoryMoneys(i++, "A0", 金額種類.税込金額);
            // B1 課税資産の譲渡等（軽減対象外／その他）の合計額
            AddTaxCategoryMoneys(i++, "B1", 金額種類.税込金額);
            // Table 6 reads this 積上消費税額 box of B1 through Get_積上消費税額 and uses it as the output tax
            // under 売上積上.
            AddTaxCategoryMoneys(i++, "B1", 金額種類.積上消費税額);
            // Table 2 reads this tax-excluded B1 amount through Get_税抜金額 and uses it as the base
            // under 売上積上.
            AddTaxCategoryMoneys(i++, "B1", 金額種類.税抜金額);
            // B3 課税資産の譲渡等（軽減対象外／経過措置）の合計額
            AddTaxCategoryMoneys(i++, "B3", 金額種類.税込金額);
            // B3 follows the same layout as B1 for the second rate group, but Table 13 passes its
            // piled tax through Calc_積上消費税額_4_5 instead of using it directly.
            AddTaxCategoryMoneys(i++, "B3", 金額種類.積上消費税額);
            AddTaxCategoryMoneys(i++, "B3", 金額種類.税抜金額);
            // B4 課税資産の譲渡等（軽減対象外／前号以外）の合計額
            AddTaxCategoryMoneys(i++, "B4", 金額種類.税込金額);
            // B4 is the third rate group and feeds Table 15–21. Its piled tax goes through
            // Calc_積上消費税額_63_80.
            AddTaxCategoryMoneys(i++, "B4", 金額種類.積上消費税額);
            AddTaxCategoryMoneys(i++, "B4", 金額種類.税抜金額);
            // C1 課税資産の譲渡等の税率ごとの合計額（販売用）
            AddTaxCategoryMoneys(i++, "C1", 金額種類.税込金額);
            // C3 輸出取引等
            AddTaxCategoryMoneys(i++, "C3", 金額種類.税込金額);
            // C4 国際通信以外
            AddTaxCategoryMoneys(i++, "C4", 金額種類.税込金額);
            // D1 課税資産の譲渡等の税率ごとの合計額
            AddTaxCategoryMoneys(i++, "D1", 金額種類.税込金額);
            // D3 輸出取引等
            AddTaxCategoryMoneys(i++, "D3", 金額種類.税込金額);
            // D4 国際通信以外
            AddTaxCategoryMoneys(i++, "D4", 金額種類.税込金額);
            // E1 課税資産の譲渡等の税率ごとの合計額
            AddTaxCategoryMoneys(i++, "E1", 金額種類.税込金額);
            // E3
            AddTaxCategoryMoneys(i++, "E3", 金額種類.税込金額);
            // E4
            AddTaxCategoryMoneys(i++, "E4", 金額種類.税込金額);
            // F0 非課税資産の輸出等の金額
            AddTaxCategoryMoneys(i++, "F0", 金額種類.税込金額);
            // G0 非課税資産の輸出等以外の課税資産の譲渡等の合計額
            AddTaxCategoryMoneys(i++, "G0", 金額種類.税込金額);
            // H0 課税資産の譲渡等の対価の額の合計額
            AddTaxCategoryMoneys(i++, "H0", 金額種類.税込金額);
            // P0 課税仕入れ等の税額の合計額に係る基礎となる金額
            AddTaxCategoryMoneys(i++, "P0", 金額種類.税込金額);
            // Q1 他から課税貨物に係る課税標準額に対する消費税額を含む合計額 国税分
            AddTaxCategoryMoneys(i++, "Q1", 金額種類.税込金額);
            // Q1 他から課税貨物に係る課税標準額に対する消費税額を含む合計額 積上消費税額分
            AddTaxCategoryMoneys(i++, "Q1", 金額種類.積上消費税額);
            // Q3 他から課税貨物に係る課税標準額に対する消費税額を含む合計額 国税分
            AddTaxCategoryMoneys(i++, "Q3", 金額種類.税込金額);
            // Q3 他から課税貨物に係る課税標準額に対する消費税額を含む合計額 積上消費税額分
            AddTaxCategoryMoneys(i++, "Q3", 金額種類.積上消費税額);
            // Q4 他から課税貨物に係る課税標準額に対する消費税額を含む合計額
            AddTaxCategoryMoneys(i++, "Q4", 金額種類.税込金額);
            // Q4 他から課税貨物に係る課税標準額に対する消費税額を含む合計額 積上消費税額分
            AddTaxCategoryMoneys(i++, "Q4", 金額種類.積上消費税額);
            // R1 課税仕入れ等の税額の合計額 国税分
            AddTaxCategoryMoneys(i++, "R1", 金額種類.税込金額);
            // R3
            AddTaxCategoryMoneys(i++, "R3", 金額種類.税込金額);
            // R4
            AddTaxCategoryMoneys(i++, "R4", 金額種類.税込金額);
            // S1 課税標準額に対する消費税額 輸入取引分
            AddTaxCategoryMoneys(i++, "S1", 金額種類.税込金額);
            // S1 課税標準額に対する消費税額 輸入取引分
            AddTaxCategoryMoneys(i++, "S1", 金額種類.積上消費税額);
            // S3 課税標準額に対する消費税額 輸入取引分
            AddTaxCategoryMoneys(i++, "S3", 金額種類.税込金額);
            // S3 課税標準額に対する消費税額 輸入取引分
            AddTaxCategoryMoneys(i++, "S3", 金額種類.積上消費税額);
            // S4 課税標準額に対する消費税額 輸入取引分
            AddTaxCategoryMoneys(i++, "S4", 金額種類.税込金額);
            // S4 課税標準額に対する消費税額 輸入取引分
            AddTaxCategoryMoneys(i++, "S4", 金額種類.積上消費税額);
            // T1 課税標準額に対する消費税額 輸入取引分 課税貨物の合計
            AddTaxCategoryMoneys(i++, "T1", 金額種類.税込金額);
            // T3 課税標準額に対する消費税額 輸入取引分
            AddTaxCategoryMoneys(i++, "T3", 金額種類.税込金額);
            // T4 課税標準額に対する消費税額 輸入取引分 6.3%
            AddTaxCategoryMoneys(i++, "T4", 金額種類.税込金額);
            //U1 貸倒回収に係る消費税額
            AddTaxCategoryMoneys(i++, "U1", 金額種類.税込金額);
            //U1 貸倒回収に係る消費税額
            AddTaxCategoryMoneys(i++, "U1", 金額種類.積上消費税額);
            //U3 貸倒回収に係る消費税額
            AddTaxCategoryMoneys(i++, "U3", 金額種類.税込金額);
            //U3 貸倒回収に係る消費税額
            AddTaxCategoryMoneys(i++, "U3", 金額種類.積上消費税額);
            //U4 貸倒回収に係る消費税額 6.3%
            AddTaxCategoryMoneys(i++, "U4", 金額種類.税込金額);
            //U4 貸倒回収に係る消費税額 6.3%
            AddTaxCategoryMoneys(i++, "U4", 金額種類.積上消費税額);
            // V1 売上げに係る対価の返還等の金額の合計額
            AddTaxCategoryMoneys(i++, "V1", 金額種類.税込金額);
            // V3 売上げに係る対価の返還等の金額の合計額
            AddTaxCategoryMoneys(i++, "V3", 金額種類.税込金額);
            // V4 売上げに係る対価の返還等の金額の合計額 6.3%
            AddTaxCategoryMoneys(i++, "V4", 金額種類.税込金額);
            // W0 特定課税仕入れに係る支払対価の額※
            AddTaxCategoryMoneys(i++, "W0", 金額種類.税込金額);
            // X0 特定課税仕入れに係る人的役務の提供
            AddTaxCategoryMoneys(i++, "X0", 金額種類.税込金額);
            // ア0 支払対価の額
            AddTaxCategoryMoneys(i++, "ｱ0", 金額種類.税込金額);
            // イ0 支払対価の額
            AddTaxCategoryMoneys(i++, "ｲ0", 金額種類.税込金額);
            // ウ1 国税
            AddTaxCategoryMoneys(i++, "ｳ1", 金額種類.積上消費税額);
            // ウ3 国税
            AddTaxCategoryMoneys(i++, "ｳ3", 金額種類.積上消費税額);
            // ウ4 国税
            AddTaxCategoryMoneys(i++, "ｳ4", 金額種類.積上消費税額);
            // エ1 国税及び地方消費税の課税標準となる消費税額
            AddTaxCategoryMoneys(i++, "ｴ1", 金額種類.積上消費税額);
            // エ3 国税及び地方消費税の課税標準となる消費税額
            AddTaxCategoryMoneys(i++, "ｴ3", 金額種類.積上消費税額);
            // エ4 国税及び地方消費税の課税標準となる消費税額
            AddTaxCategoryMoneys(i++, "ｴ4", 金額種類.積上消費税額);
            // オ1 当該課税期間中において行った売上げに係る対価の返還等に係る消費税額
            AddTaxCategoryMoneys(i++, "ｵ1", 金額種類.積上消費税額);
            // オ3
            AddTaxCategoryMoneys(i++, "ｵ3", 金額種類.積上消費税額);
            // オ4
            AddTaxCategoryMoneys(i++, "ｵ4", 金額種類.積上消費税額);
            // カ1
            AddTaxCategoryMoneys(i++, "ｶ1", 金額種類.積上消費税額);
            // カ3
            AddTaxCategoryMoneys(i++, "ｶ3", 金額種類.積上消費税額);
            // カ4
            AddTaxCategoryMoneys(i++, "ｶ4", 金額種類.積上消費税額);
            // キ
            AddTaxCategoryMoneys(i++, "ｷ1", 金額種類.積上消費税額);
            // キ
            AddTaxCategoryMoneys(i++, "ｷ3", 金額種類.積上消費税額);
            // キ
            AddTaxCategoryMoneys(i++, "ｷ4", 金額種類.積上消費税額);
            // ク
            AddTaxCategoryMoneys(i++, "ｸ1", 金額種類.積上消費税額);
            // ク
            AddTaxCategoryMoneys(i++, "ｸ3", 金額種類.積上消費税額);
            // ク
            AddTaxCategoryMoneys(i++, "ｸ4", 金額種類.積上消費税額);
        }

        /// <summary>
        /// 申告書の内容から計算する
        /// </summary>
        protected override void CalculateCore()
        {
            // 汎用の値でも使いまわすことのある定数は
            // TaxcalcTableの第1インデックスに合わせている
            // ソースの可読性のため、別途定義している
            const int Value_TotalPeriodRateIs100 = 1; // 集計期間割合が100％
            // Table 1002 stores this value in the 一括比例配分方式 branch. The 1400 and 2000 blocks test
            // 1002 against it to pick the 1201–1203 results.
            const int Value_ConsumptionTaxMethodIsIndividual = 2; // 消費税管理方法が'個別'
            // Turns a ratio into a percentage for Table 2004. For example, a ratio of 0.9523 times
            // 100 gives 95.23.
            const int Value_ReductionBy100Yen = 100; // 割合を百分率にする場合に使用する値
            // Table 311 equals this value in two cases: Table 310 had no value, or the
            // rounded-down ratio came out as zero. In either case 1101–1103 take only their
            // 808/816/824 part, and 1201–1203 become 0.
            const decimal unset = 0m;

            // Rows 1–7 handle the first rate group. Table 1 converts the B1 tax-included amount
            // with Calc_税込金額_100_103, and Table 2 takes the recorded tax-excluded amount.
            Table[1] = Calc_税込金額_100_103("B1");
            Table[2] = Get_税抜金額("B1");
            // Under 原則 the converted tax-included amount becomes the base in Table 3; under 売上積上
            // the recorded tax-excluded amount does. Since SalePileCalc throws on any other value,
            // Table 3 is always assigned.
            if (SalePileCalc == 売上積み上げ方式.原則)
            {
                Table[3] = Table[1];
            }
            else if (SalePileCalc == 売上積み上げ方式.売上積上)
            {
                Table[3] = Table[2];
            }
            // Operator.RoundDown1k rounds the base before the rate helper runs, so Table 5 is
            // computed from the rounded base, not from Table 3 itself.
            Table[4] = Operator.RoundDown1k(Table[3]);
            Table[5] = CalcHelper_3_100(Table[4]);
            Table[6] = Get_積上消費税額("B1");
            // The same mode picks the output tax in Table 7: the rate-computed value under 原則, or
            // the piled B1 tax under 売上積上.
            if (SalePileCalc == 売上積み上げ方式.原則)
            {
                Table[7] = Table[5];
            }
            else if (SalePileCalc == 売上積み上げ方式.売上積上)
            {
                Table[7] = Table[6];
            }

            // Rows 8–14 repeat the pattern for B3 with the 100/105 conversion and
            // CalcHelper_4_100. The piled tax in Table 13 goes through Calc_積上消費税額_4_5 rather than
            // being read raw.
            Table[8] = Calc_税込金額_100_105("B3");
            Table[9] = Get_税抜金額("B3");
            if (SalePileCalc == 売上積み上げ方式.原則)
            {
                Table[10] = Table[8];
            }
            else if (SalePileCalc == 売上積み上げ方式.売上積上)
            {
                Table[10] = Table[9];
            }
            Table[11] = Operator.RoundDown1k(Table[10]);
            Table[12] = CalcHelper_4_100(Table[11]);
            Table[13] = Calc_積上消費税額_4_5("B3");
            if (SalePileCalc == 売上積み上げ方式.原則)
            {
                Table[14] = Table[12];
            }
            else if (SalePileCalc == 売上積み上げ方式.売上積上)
            {
                Table[14] = Table[13];
            }

            // Rows 15–21 repeat it for B4 with the 100/108 conversion, CalcHelper_63_1000 and
            // Calc_積上消費税額_63_80.
            Table[15] = Calc_税込金額_100_108("B4");
            Table[16] = Get_税抜金額("B4");
            if (SalePileCalc == 売上積み上げ方式.原則)
            {
                Table[17] = Table[15];
            }
            else if (SalePileCalc == 売上積み上げ方式.売上積上)
            {
                Table[17] = Table[16];
            }
            Table[18] = Operator.RoundDown1k(Table[17]);
            Table[19] = CalcHelper_63_1000(Table[18]);
            Table[20] = Calc_積上消費税額_63_80("B4");
            if (SalePileCalc == 売上積み上げ方式.原則)
            {
                Table[21] = Table[19];
            }
            else if (SalePileCalc == 売上積み上げ方式.売上積上)
            {
                Table[21] = Table[20];
            }
            // Table 22 totals the rounded bases of the three rate groups, and Table 23 totals
            // their chosen taxes. Both rows are reported on the return and on 付表１.
            Table[22] = Operator.SafeAdd(Table[4], Table[11], Table[18]);
            Table[23] = Operator.SafeAdd(Table[7], Table[14], Table[21]);

            // Each C code goes through two helpers: the odd rows (101, 103, 105) use the 100-over
            // form and the even rows (102, 104, 106) use the rate-over form. Rows 107 and 108
            // total each set.
            Table[101] = Calc_税込金額_100_103("C1");
            Table[102] = Calc_税込金額_3_103("C1");
            Table[103] = Calc_税込金額_100_105("C3");
            Table[104] = Calc_税込金額_4_105("C3");
            Table[105] = Calc_税込金額_100_108("C4");
            Table[106] = Calc_税込金額_63_1080("C4");
            Table[107] = Operator.SafeAdd(Table[101], Table[103], Table[105]);
            Table[108] = Operator.SafeAdd(Table[102], Table[104], Table[106]);

            // The D and E codes give one value per rate group, totalled in 204 and 208. Rows
            // 201–203 later feed 1501–1503, and rows 205–207 feed 1412–1414.
            Table[201] = Calc_税込金額_3_103("D1");
            Table[202] = Calc_税込金額_4_105("D3");
            Table[203] = Calc_税込金額_63_1080("D4");
            Table[204] = Operator.SafeAdd(Table[201], Table[202], Table[203]);

            Table[205] = Calc_税込金額_3_103("E1");
            Table[206] = Calc_税込金額_4_105("E3");
            Table[207] = Calc_税込金額_63_1080("E4");
            Table[208] = Operator.SafeAdd(Table[205], Table[206], Table[207]);

            // Rows 301–303 subtract the C amounts from the chosen sales bases (Table 3, 10, 17).
            // The C figures are therefore left out of the ratio numerator built from 304.
            Table[301] = Operator.SafeSub(Table[3], Table[101]);
            Table[302] = Operator.SafeSub(Table[10], Table[103]);
            Table[303] = Operator.SafeSub(Table[17], Table[105]);
            Table[304] = Operator.SafeAdd(Table[301], Table[302], Table[303]);
            // Rows 305, 306 and 308 are differences of code pairs (F0 minus H0, ｱ0 minus ｲ0, A0
            // minus G0). Row 307 passes X0 through the 5/100 helper.
            Table[305] = CalcSub_税込金額("F0", "H0");
            Table[306] = CalcSub_税込金額("ｱ0", "ｲ0");
            Table[307] = Calc_税込金額_5_100("X0");
            Table[308] = CalcSub_税込金額("A0", "G0");
            // Table 309, the numerator, uses 304–306. Table 310, the denominator, also adds 307
            // and 308. Operator.MinusIsZero is applied to each sum.
            var c310Src = Operator.SafeAdd(Table[304], Table[305], Table[306]);
            Table[309] = Operator.MinusIsZero(c310Src);
            var c311Src = Operator.SafeAdd(Table[304], Table[305], Table[306], Table[307], Table[308]);
            Table[310] = Operator.MinusIsZero(c311Src);
            // Table 311 is the ratio. It is 0 when the denominator has no value and 1 when the
            // denominator is zero. Otherwise it is 309 / 310 after Operator.RoundDown4Digits,
            // capped at 1; for example, 309 = 950,000 and 310 = 1,000,000 give 0.95.
            if (Table[310].HasValue == false)
            {
                Table[311] = 0m;
            }
            else if (Table[310, State.IsZero])
            {
                Table[311] = Value_TotalPeriodRateIs100;
            }
            else
            {
                var ret = Operator.SafeDiv(Table[309], Table[310]);
                ret = Operator.RoundDown4Digits(ret);
                // The cap means a numerator larger than the denominator is still stored as
                // Value_TotalPeriodRateIs100.
                if (Operator.GreaterThan(ret, 1.0m))
                {
                    Table[311] = Value_TotalPeriodRateIs100;
                }
                else
                {
                    Table[311] = ret;
                }
            }

            // The 400 block handles purchases for each rate group. Table 401 sums the Q, S and U
            // tax-included amounts, 402 applies the rate helper, 403 sums their piled tax, and
            // 仕入積み上げ方式 picks 404 from 402 or 403.
            Table[401] = CalcAdd_税込金額("Q1", "S1", "U1");
            Table[402] = CalcHelper_3_103(Table[401]);
            Table[403] = CalcAdd_積上消費税額("Q1", "S1", "U1");
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[404] = Table[402];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[404] = Table[403];
            }
            // Table 405 is the R, T and V side, and 406 applies the rate helper to it. Rows 407
            // and 408 are the differences between the two sides, for amounts and for tax.
            Table[405] = CalcAdd_税込金額("R1", "T1", "V1");
            Table[406] = CalcHelper_3_103(Table[405]);
            Table[407] = Operator.SafeSub(Table[401], Table[405]);
            Table[408] = Operator.SafeSub(Table[404], Table[406]);

            Table[409] = CalcAdd_税込金額("Q3", "S3", "U3");
            Table[410] = CalcHelper_4_105(Table[409]);
            // For the second rate group, the piled sum goes through CalcHelper_4_5 before it can
            // be chosen. The first group uses its piled sum directly.
            var zantei411 = CalcAdd_積上消費税額("Q3", "S3", "U3");
            Table[411] = CalcHelper_4_5(zantei411);
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[412] = Table[410];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[412] = Table[411];
            }
            Table[413] = CalcAdd_税込金額("R3", "T3", "V3");
            Table[414] = CalcHelper_4_105(Table[413]);
            Table[415] = Operator.SafeSub(Table[409], Table[413]);
            Table[416] = Operator.SafeSub(Table[412], Table[414]);

            Table[417] = CalcAdd_税込金額("Q4", "S4", "U4");
            Table[418] = CalcHelper_63_1080(Table[417]);
            // The third group converts its piled sum with CalcHelper_63_80 in the same way.
            var zantei419 = CalcAdd_積上消費税額("Q4", "S4", "U4");
            Table[419] = CalcHelper_63_80(zantei419);
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[420] = Table[418];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[420] = Table[419];
            }
            Table[421] = CalcAdd_税込金額("R4", "T4", "V4");
            Table[422] = CalcHelper_63_1080(Table[421]);
            Table[423] = Operator.SafeSub(Table[417], Table[421]);
            Table[424] = Operator.SafeSub(Table[420], Table[422]);

            // Rows 425 and 426 total the three groups and are reported on 付表２ and 付表２ー２.
            Table[425] = Operator.SafeAdd(Table[407], Table[415], Table[423]);
            Table[426] = Operator.SafeAdd(Table[408], Table[416], Table[424]);

            // The 500 block handles cargo tax. Rows 501–503 are the entered first-rate amounts
            // (共通のみ, 課税のみ, 非課税のみ), 504 is their sum, and 505 is the total built from the katakana
            // codes.
            Table[501] = GetInputValue("課税貨物に係る消費税額_共通のみ3%");
            Table[502] = GetInputValue("課税貨物に係る消費税額_課税のみ3%");
            Table[503] = GetInputValue("課税貨物に係る消費税額_非課税のみ3%");
            Table[504] = Operator.SafeAdd(Table[501], Table[502], Table[503]);
            // CalcAdd_Sub_積上消費税額 gives (ｳ1 + ｵ1 + ｷ1) minus (ｴ1 + ｶ1 + ｸ1).
            Table[505] = CalcAdd_Sub_積上消費税額("ｳ1", "ｵ1", "ｷ1", "ｴ1", "ｶ1", "ｸ1");
            // TaxationCargo picks the entered sum or the code total for 506. Rows 512 and 518 make
            // the same choice for the other two rate groups.
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[506] = Table[504];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[506] = Table[505];
            }
            Table[507] = GetInputValue("課税貨物に係る消費税額_共通のみ4%");
            Table[508] = GetInputValue("課税貨物に係る消費税額_課税のみ4%");
            Table[509] = GetInputValue("課税貨物に係る消費税額_非課税のみ4%");
            Table[510] = Operator.SafeAdd(Table[507], Table[508], Table[509]);
            Table[511] = CalcAdd_Sub_積上消費税額("ｳ3", "ｵ3", "ｷ3", "ｴ3", "ｶ3", "ｸ3");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[512] = Table[510];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[512] = Table[511];
            }
            Table[513] = GetInputValue("課税貨物に係る消費税額_共通のみ6.3%");
            Table[514] = GetInputValue("課税貨物に係る消費税額_課税のみ6.3%");
            Table[515] = GetInputValue("課税貨物に係る消費税額_非課税のみ6.3%");
            Table[516] = Operator.SafeAdd(Table[513], Table[514], Table[515]);
            Table[517] = CalcAdd_Sub_積上消費税額("ｳ4", "ｵ4", "ｷ4", "ｴ4", "ｶ4", "ｸ4");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[518] = Table[516];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[518] = Table[517];
            }
            // Row 519 totals the chosen cargo tax of all three rate groups.
            Table[519] = Operator.SafeAdd(Table[506], Table[512], Table[518]);

            // The 600 block reads the 納税義務の免除 adjustments. The 共通のみ row is always read. The 課税のみ
            // and 非課税のみ rows are read only under 個別対応方式 and are null under 一括比例配分方式.
            Table[601] = GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ3%");
            if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                Table[602] = GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ3%");
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.一括比例配分方式)
            {
                Table[602] = null;
            }
            if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                Table[603] = GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ3%");
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.一括比例配分方式)
            {
                Table[603] = null;
            }
            // Rows 604, 608 and 612 are the per-rate sums of the adjustments, and 613 is their
            // total.
            Table[604] = Operator.SafeAdd(Table[601], Table[602], Table[603]);

            Table[605] = GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ4%");
            if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                Table[606] = GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ4%");
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.一括比例配分方式)
            {
                Table[606] = null;
            }
            if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                Table[607] = GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ4%");
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.一括比例配分方式)
            {
                Table[607] = null;
            }
            Table[608] = Operator.SafeAdd(Table[605], Table[606], Table[607]);

            Table[609] = GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ6.3%");
            if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                Table[610] = GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ6.3%");
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.一括比例配分方式)
            {
                Table[610] = null;
            }
            if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                Table[611] = GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ6.3%");
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.一括比例配分方式)
            {
                Table[611] = null;
            }
            Table[612] = Operator.SafeAdd(Table[609], Table[610], Table[611]);

            Table[613] = Operator.SafeAdd(Table[604], Table[608], Table[612]);

            // For each rate group, 701–703 add the purchase tax difference (408, 416, 424), the
            // chosen cargo tax (506, 512, 518) and the adjustment sum (604, 608, 612). Row 704
            // totals them.
            Table[701] = Operator.SafeAdd(Table[408], Table[506], Table[604]);
            Table[702] = Operator.SafeAdd(Table[416], Table[512], Table[608]);
            Table[703] = Operator.SafeAdd(Table[424], Table[518], Table[612]);
            Table[704] = Operator.SafeAdd(Table[701], Table[702], Table[703]);

            // The 800 block builds each rate group's purchase tax from the S and T codes, the ｵ
            // minus ｶ total or the entered 課税のみ amount (502, 508, 514), and the 課税のみ adjustment
            // (602, 606, 610). 1101–1103 add these rows in full.
            Table[801] = Calc_税込金額_3_103("S1");
            Table[802] = Get_積上消費税額("S1");
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[803] = Table[801];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[803] = Table[802];
            }
            Table[804] = Calc_税込金額_3_103("T1");
            Table[805] = Operator.SafeSub(Table[803], Table[804]);
            Table[806] = CalcSub_積上消費税額("ｵ1", "ｶ1");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[807] = Table[502];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[807] = Table[806];
            }
            // Under 一括比例配分方式, Table 602 is null, so this sum gets no value from the 課税のみ
            // adjustment input. The same holds for 606 in 816 and 610 in 824.
            Table[808] = Operator.SafeAdd(Table[805], Table[807], Table[602]);

            Table[809] = Calc_税込金額_4_105("S3");
            Table[810] = Calc_積上消費税額_4_5("S3");
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[811] = Table[809];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[811] = Table[810];
            }
            Table[812] = Calc_税込金額_4_105("T3");
            Table[813] = Operator.SafeSub(Table[811], Table[812]);
            Table[814] = CalcSub_積上消費税額("ｵ3", "ｶ3");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[815] = Table[508];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[815] = Table[814];
            }
            Table[816] = Operator.SafeAdd(Table[813], Table[815], Table[606]);

            Table[817] = Calc_税込金額_63_1080("S4");
            Table[818] = Calc_積上消費税額_63_80("S4");
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[819] = Table[817];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[819] = Table[818];
            }
            Table[820] = Calc_税込金額_63_1080("T4");
            Table[821] = Operator.SafeSub(Table[819], Table[820]);
            Table[822] = CalcSub_積上消費税額("ｵ4", "ｶ4");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[823] = Table[514];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[823] = Table[822];
            }
            Table[824] = Operator.SafeAdd(Table[821], Table[823], Table[610]);

            Table[825] = Operator.SafeAdd(Table[808], Table[816], Table[824]);

            // The 900 block has the same shape, built from the Q and R codes, ｳ minus ｴ, the
            // entered 共通のみ amounts (501, 507, 513) and the 共通のみ adjustments (601, 605, 609). These
            // rows are the part the 1100 block scales by the ratio.
            Table[901] = Calc_税込金額_3_103("Q1");
            Table[902] = Get_積上消費税額("Q1");
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[903] = Table[901];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[903] = Table[902];
            }
            Table[904] = Calc_税込金額_3_103("R1");
            Table[905] = Operator.SafeSub(Table[903], Table[904]);
            Table[906] = CalcSub_積上消費税額("ｳ1", "ｴ1");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[907] = Table[501];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[907] = Table[906];
            }
            Table[908] = Operator.SafeAdd(Table[905], Table[907], Table[601]);

            Table[909] = Calc_税込金額_4_105("Q3");
            Table[910] = Calc_積上消費税額_4_5("Q3");
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[911] = Table[909];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[911] = Table[910];
            }
            Table[912] = Calc_税込金額_4_105("R3");
            Table[913] = Operator.SafeSub(Table[911], Table[912]);
            Table[914] = CalcSub_積上消費税額("ｳ3", "ｴ3");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[915] = Table[507];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[915] = Table[914];
            }
            Table[916] = Operator.SafeAdd(Table[913], Table[915], Table[605]);

            Table[917] = Calc_税込金額_63_1080("Q4");
            Table[918] = Calc_積上消費税額_63_80("Q4");
            if (StockPileCalc == 仕入積み上げ方式.原則)
            {
                Table[919] = Table[917];
            }
            else if (StockPileCalc == 仕入積み上げ方式.仕入積上)
            {
                Table[919] = Table[918];
            }
            Table[920] = Calc_税込金額_63_1080("R4");
            Table[921] = Operator.SafeSub(Table[919], Table[920]);
            Table[922] = CalcSub_積上消費税額("ｳ4", "ｴ4");
            if (TaxationCargo == 課税貨物に係る消費税額.入力額)
            {
                Table[923] = Table[513];
            }
            else if (TaxationCargo == 課税貨物に係る消費税額.集計額)
            {
                Table[923] = Table[922];
            }
            Table[924] = Operator.SafeAdd(Table[921], Table[923], Table[609]);

            Table[925] = Operator.SafeAdd(Table[908], Table[916], Table[924]);

            //1001 全額控除となる割合
            Table[1001] = GetRateDeductedTotalValue();

            //1002 [95%ルール適用]かつ[課税売上割合が95%以上]の場合は0、そうでない場合は個別対応方式で1、一括比例配分方式で2
            if (Operator.SafeEquals(Table[1001], RateDeductedTotal_Rate95) && Operator.GreaterThanOrEqual(Table[311], Table[1001]))
            {
                // Table 1002 becomes 0 only when the selected rate is Rate95 and the ratio in 311
                // is at least 0.95. With Rate100, Table 1001 is 1 and never equals
                // RateDeductedTotal_Rate95, so 1002 is never 0 and one of the method branches
                // applies.
                Table[1002] = 0m;
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                // 個別対応方式 stores 1. The else branch stores 2, and only 一括比例配分方式 can reach it
                // because InputTaxCreditType throws for any other value.
                Table[1002] = Value_TotalPeriodRateIs100;
            }
            else
            {
                Table[1002] = Value_ConsumptionTaxMethodIsIndividual;
            }

            ////////////////////////////////////////////////////////////////
            //Step3 //
            ////////////////////////////////////////////////////////////////
            // '(2)仕入控除税額の計算
            // '①原則計算
            var val_課税割合に準ずる割合 = GetInputValue("課税割合に準ずる割合");
            // Table 1101 combines 808 in full with a share of 908. When 課税割合に準ずる割合 is nonzero, it
            // multiplies 908 directly, and Operator.RoundDownHelper is applied to the product and
            // again to the sum.
            if (val_課税割合に準ずる割合 != null)
            {
                var val_課税割合に準ずる割合decimal = val_課税割合に準ずる割合.Value;
                if (val_課税割合に準ずる割合decimal != 0)
                {
                    var zantei1101 = Operator.RoundDownHelper(Operator.SafeMul(Table[908], val_課税割合に準ずる割合));
                    Table[1101] = Operator.RoundDownHelper(Operator.SafeAdd(Table[808], zantei1101));
                }
                else
                {
                    // When the ratio input is zero, the share comes from Table 311: all of 908
                    // when 311 is 1, none when it is 0. Otherwise Operator.CalcForDec is called
                    // with 908, 309 and 310, so it works from the numerator and denominator rather
                    // than the rounded 311.
                    if (Table[311] == Value_TotalPeriodRateIs100)
                    { Table[1101] = Operator.SafeAdd(Table[808], Table[908]); }
                    else if (Table[311] == unset)
                    { Table[1101] = Table[808]; }
                    else
                    {
                        var rateCalcValue = Operator.CalcForDec(Table[908], Table[309], Table[310]);
                        Table[1101] = Operator.RoundDownHelper(Operator.SafeAdd(Table[808], rateCalcValue));
                    }
                }
            }
            else
            {
                // This path is the same as the zero-input branch above, so a missing input and an
                // input of 0 produce the same 1101.
                if (Table[311] == Value_TotalPeriodRateIs100)
                { Table[1101] = Operator.SafeAdd(Table[808], Table[908]); }
                else if (Table[311] == unset)
                { Table[1101] = Table[808]; }
                else
                {
                    var rateCalcValue = Operator.CalcForDec(Table[908], Table[309], Table[310]);
                    Table[1101] = Operator.RoundDownHelper(Operator.SafeAdd(Table[808], rateCalcValue));
                }
            }

            // Table 1102 repeats the 1101 logic for the second rate group with 816 and 916, and
            // reads the input again for itself.
            var val_課税割合に準ずる割合2 = GetInputValue("課税割合に準ずる割合");
            if (val_課税割合に準ずる割合2 != null)
            {
                var val_課税割合に準ずる割合decimal = val_課税割合に準ずる割合2.Value;
                if (val_課税割合に準ずる割合decimal != 0)
                {
                    var zantei = Operator.RoundDownHelper(Operator.SafeMul(Table[916], val_課税割合に準ずる割合2));
                    Table[1102] = Operator.RoundDownHelper(Operator.SafeAdd(Table[816], zantei));
                }
                else
                {
                    if (Table[311] == Value_TotalPeriodRateIs100)
                    { Table[1102] = Operator.SafeAdd(Table[816], Table[916]); }
                    else if (Table[311] == unset)
                    { Table[1102] = Table[816]; }
                    else
                    {
                        var rateCalcValue = Operator.CalcForDec(Table[916], Table[309], Table[310]);
                        Table[1102] = Operator.RoundDownHelper(Operator.SafeAdd(Table[816], rateCalcValue));
                    }
                }
            }
            else
            {
                if (Table[311] == Value_TotalPeriodRateIs100)
                { Table[1102] = Operator.SafeAdd(Table[816], Table[916]); }
                else if (Table[311] == unset)
                { Table[1102] = Table[816]; }
                else
                {
                    var rateCalcValue = Operator.CalcForDec(Table[916], Table[309], Table[310]);
                    Table[1102] = Operator.RoundDownHelper(Operator.SafeAdd(Table[816], rateCalcValue));
                }
            }

            // Table 1103 does the same for the third group with 824 and 924. Row 1104 totals the
            // three.
            var val_課税割合に準ずる割合3 = GetInputValue("課税割合に準ずる割合");
            if (val_課税割合に準ずる割合3 != null)
            {
                var val_課税割合に準ずる割合decimal = val_課税割合に準ずる割合3.Value;
                if (val_課税割合に準ずる割合decimal != 0)
                {
                    var zantei = Operator.RoundDownHelper(Operator.SafeMul(Table[924], val_課税割合に準ずる割合3));
                    Table[1103] = Operator.RoundDownHelper(Operator.SafeAdd(Table[824], zantei));
                }
                else
                {
                    if (Table[311] == Value_TotalPeriodRateIs100)
                    { Table[1103] = Operator.SafeAdd(Table[824], Table[924]); }
                    else if (Table[311] == unset)
                    { Table[1103] = Table[824]; }
                    else
                    {
                        var rateCalcValue = Operator.CalcForDec(Table[924], Table[309], Table[310]);
                        Table[1103] = Operator.RoundDownHelper(Operator.SafeAdd(Table[824], rateCalcValue));
                    }
                }
            }
            else
            {
                if (Table[311] == Value_TotalPeriodRateIs100)
                { Table[1103] = Operator.SafeAdd(Table[824], Table[924]); }
                else if (Table[311] == unset)
                { Table[1103] = Table[824]; }
                else
                {
                    var rateCalcValue = Operator.CalcForDec(Table[924], Table[309], Table[310]);
                    Table[1103] = Operator.RoundDownHelper(Operator.SafeAdd(Table[824], rateCalcValue));
                }
            }
            Table[1104] = Operator.SafeAdd(Table[1101], Table[1102], Table[1103]);

            // '②仕入控除割合の計算
            if (Table[311] == Value_TotalPeriodRateIs100)
            { Table[1201] = Table[701]; }
            else if (Table[311] == unset)
            { Table[1201] = 0m; }
            else
            { Table[1201] = Operator.CalcForDec(Table[701], Table[309], Table[310]); }
            // Rows 1201–1203 scale all of 701–703 by the same three-way rule on Table 311, with no
            // part added unscaled. A ratio of 0 gives 0, and a ratio of 1 copies the row.
            if (Table[311] == Value_TotalPeriodRateIs100)
            { Table[1202] = Table[702]; }
            else if (Table[311] == unset)
            { Table[1202] = 0m; }
            else
            { Table[1202] = Operator.CalcForDec(Table[702], Table[309], Table[310]); }
            if (Table[311] == Value_TotalPeriodRateIs100)
            { Table[1203] = Table[703]; }
            else if (Table[311] == unset)
            { Table[1203] = 0m; }
            else
            { Table[1203] = Operator.CalcForDec(Table[703], Table[309], Table[310]); }
            Table[1204] = Operator.SafeAdd(Table[1201], Table[1202], Table[1203]);

            // '課税売上割合変動時の調整における加算の計算
            Table[1301] = GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%");
            Table[1302] = GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%");
            Table[1303] = GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%");
            // Rows 1304 and 1308 are the sums of the two adjustment groups and appear on 付表２ and
            // 付表２ー２. The per-rate rows are used in the 1400 block.
            Table[1304] = Operator.SafeAdd(Table[1301], Table[1302], Table[1303]);
            Table[1305] = GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額3%");
            Table[1306] = GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額4%");
            Table[1307] = GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額6.3%");
            Table[1308] = Operator.SafeAdd(Table[1305], Table[1306], Table[1307]);

            // '課税売上割合変動時の調整後の控除対象仕入税額の計算
            if (Table[1002] == 0m)
            {
                // When 1002 is 0 the full purchase tax 701 is used; when it is 1, the 個別対応方式
                // result 1101; when it is 2, the scaled 1201. Adjustments 1301 and 1305 are added
                // in every case.
                Table[1401] = Operator.SafeAdd(Table[701], Table[1301], Table[1305]);
            }
            else if (Table[1002] == Value_TotalPeriodRateIs100)
            {
                Table[1401] = Operator.SafeAdd(Table[1101], Table[1301], Table[1305]);
            }
            else if (Table[1002] == Value_ConsumptionTaxMethodIsIndividual)
            {
                Table[1401] = Operator.SafeAdd(Table[1201], Table[1301], Table[1305]);
            }
            // Rows 1402 and 1403 make the same three-way choice for the second and third rate
            // groups, using their own 702/1102/1202 and 703/1103/1203 rows.
            if (Table[1002] == 0m)
            {
                Table[1402] = Operator.SafeAdd(Table[702], Table[1302], Table[1306]);
            }
            else if (Table[1002] == Value_TotalPeriodRateIs100)
            {
                Table[1402] = Operator.SafeAdd(Table[1102], Table[1302], Table[1306]);
            }
            else if (Table[1002] == Value_ConsumptionTaxMethodIsIndividual)
            {
                Table[1402] = Operator.SafeAdd(Table[1202], Table[1302], Table[1306]);
            }
            if (Table[1002] == 0m)
            {
                Table[1403] = Operator.SafeAdd(Table[703], Table[1303], Table[1307]);
            }
            else if (Table[1002] == Value_TotalPeriodRateIs100)
            {
                Table[1403] = Operator.SafeAdd(Table[1103], Table[1303], Table[1307]);
            }
            else if (Table[1002] == Value_ConsumptionTaxMethodIsIndividual)
            {
                Table[1403] = Operator.SafeAdd(Table[1203], Table[1303], Table[1307]);
            }

            // '控除対象仕入税額の計算（加算）
            if (Table[1401, State.IsGreaterOrEqualZero])
            {
                // A non-negative result goes to 1404, and a negative one goes to 1408 with its
                // sign flipped, so each rate group fills at most one row of the pair. Rows 1407
                // and 1411 total each side.
                Table[1404] = Table[1401];
            }
            else
            {
                Table[1404] = null;
            }
            if (Table[1402, State.IsGreaterOrEqualZero])
            {
                Table[1405] = Table[1402];
            }
            else
            {
                Table[1405] = null;
            }
            if (Table[1403, State.IsGreaterOrEqualZero])
            {
                Table[1406] = Table[1403];
            }
            else
            {
                Table[1406] = null;
            }
            Table[1407] = Operator.SafeAdd(Table[1404], Table[1405], Table[1406]);

            // '控除対象仕入税額の計算（減算）
            if (Table[1401, State.IsMinus])
            {
                // Operator.ChangeSign stores the positive size of the negative value. For example,
                // 1401 = −12,000 gives 1408 = 12,000 and leaves 1404 null.
                Table[1408] = Operator.ChangeSign(Table[1401]);
            }
            else
            {
                Table[1408] = null;
            }
            if (Table[1402, State.IsMinus])
            {
                Table[1409] = Operator.ChangeSign(Table[1402]);
            }
            else
            {
                Table[1409] = null;
            }
            if (Table[1403, State.IsMinus])
            {
                Table[1410] = Operator.ChangeSign(Table[1403]);
            }
            else
            {
                Table[1410] = null;
            }
            Table[1411] = Operator.SafeAdd(Table[1408], Table[1409], Table[1410]);
            // Rows 1412–1414 add the E-code amounts (205–207) to the sizes of the negative
            // deductions. The 1600 block adds these rows to the output tax.
            Table[1412] = Operator.SafeAdd(Table[1408], Table[205]);
            Table[1413] = Operator.SafeAdd(Table[1409], Table[206]);
            Table[1414] = Operator.SafeAdd(Table[1410], Table[207]);
            Table[1415] = Operator.SafeAdd(Table[1411], Table[208]);

            // '当該課税期間の課税売上高が5億円以下かつ課税売上割合が95％以上の場合（課税売上高及び国内取引の場合）
            Table[1501] = Operator.SafeAdd(Table[1404], Table[102], Table[201]);
            // Together with 1501 above, rows 1502–1503 add the positive deduction (1404–1406) to
            // the C rows 102/104/106 and the D rows 201–203, and 1504 totals them. The 1600 block
            // subtracts these rows from the output tax.
            Table[1502] = Operator.SafeAdd(Table[1405], Table[104], Table[202]);
            Table[1503] = Operator.SafeAdd(Table[1406], Table[106], Table[203]);
            Table[1504] = Operator.SafeAdd(Table[1407], Table[108], Table[204]);

            // 結果計算
            Table[1601] = Operator.SafeSub(Operator.SafeAdd(Table[7], Table[1412]), Table[1501]);
            // Rows 1601–1603 give the net tax for each rate group: the chosen output tax plus
            // 1412–1414, minus 1501–1503. For example, 7 = 300,000, 1412 = 0 and 1501 = 180,000
            // give 1601 = 120,000.
            Table[1602] = Operator.SafeSub(Operator.SafeAdd(Table[14], Table[1413]), Table[1502]);
            Table[1603] = Operator.SafeSub(Operator.SafeAdd(Table[21], Table[1414]), Table[1503]);
            if (Table[1601, State.IsMinus])
            {
                // A negative net goes to 1604–1606 as a positive size, and a non-negative net goes
                // to 1608–1610.
                Table[1604] = Operator.ChangeSign(Table[1601]);
            }
            else
            {
                Table[1604] = null;
            }
            if (Table[1602, State.IsMinus])
            {
                Table[1605] = Operator.ChangeSign(Table[1602]);
            }
            else
            {
                Table[1605] = null;
            }
            if (Table[1603, State.IsMinus])
            {
                Table[1606] = Operator.ChangeSign(Table[1603]);
            }
            else
            {
                Table[1606] = null;
            }
            // Rows 1607 and 1611 total each side through Operator.AnyHasValueIsSumElseNull, and
            // 1612 is the payable side minus the refund side.
            Table[1607] = Operator.AnyHasValueIsSumElseNull(Table[1604], Table[1605], Table[1606]);
            if (Table[1601, State.IsGreaterOrEqualZero])
            {
                Table[1608] = Table[1601];
            }
            else
            {
                Table[1608] = null;
            }
            if (Table[1602, State.IsGreaterOrEqualZero])
            {
                Table[1609] = Table[1602];
            }
            else
            {
                Table[1609] = null;
            }
            if (Table[1603, State.IsGreaterOrEqualZero])
            {
                Table[1610] = Table[1603];
            }
            else
            {
                Table[1610] = null;
            }
            Table[1611] = Operator.AnyHasValueIsSumElseNull(Table[1608], Table[1609], Table[1610]);
            Table[1612] = Operator.SafeSub(Table[1611], Table[1607]);

            // UseOldTax reads Table rows 501–509, 601–607 and 1301–1306, so it must run after
            // those rows are filled. Its result also decides which sheets ConvertResultCore fills.
            CalcResult.ContainsOldTax = UseOldTax();

            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                // Table 1691 is 1 when old-rate data exists and 0 otherwise. It changes the
                // rounding in 1711–1712 and is reported as 2201.
                Table[1691] = Value_TotalPeriodRateIs100;
            }
            else
            {
                Table[1691] = 0m;
            }

            // The 1700 block uses only the second and third rate groups. Rows 1701/1702 are their
            // refund sizes, 1704/1705 their payable amounts, and 1707 is payable minus refund.
            Table[1701] = Table[1605];
            Table[1702] = Table[1606];
            Table[1703] = Operator.SafeAdd(Table[1605], Table[1606]);
            Table[1704] = Table[1609];
            Table[1705] = Table[1610];
            Table[1706] = Operator.SafeAdd(Table[1609], Table[1610]);
            Table[1707] = Operator.SafeSub(Table[1706], Table[1703]);
            // Rows 1708–1710 apply CalcHelper_25_100 to the second group's refund and
            // CalcHelper_17_63 to the third group's refund.
            Table[1708] = CalcHelper_25_100(Table[1701]);
            Table[1709] = CalcHelper_17_63(Table[1702]);
            Table[1710] = Operator.SafeAdd(Table[1708], Table[1709]);

            if (Operator.SafeEquals(Table[1691], Value_TotalPeriodRateIs100))
            {
                // With old-rate data, 1704 goes to the helper as it is. Otherwise
                // Operator.RoundDown100 is applied first; 1712 treats 1705 the same way.
                Table[1711] = CalcHelper_25_100(Table[1704]);
            }
            else
            {
                var zantei1711 = Operator.RoundDown100(Table[1704]);
                Table[1711] = CalcHelper_25_100(zantei1711);
            }
            if (Operator.SafeEquals(Table[1691], Value_TotalPeriodRateIs100))
            {
                Table[1712] = CalcHelper_17_63(Table[1705]);
            }
            else
            {
                var zantei1712 = Operator.RoundDown100(Table[1705]);
                Table[1712] = CalcHelper_17_63(zantei1712);
            }

            Table[1713] = Operator.SafeAdd(Table[1711], Table[1712]);
            // Row 1714 is the converted payable amount minus the converted refund, over the two
            // groups.
            Table[1714] = Operator.SafeSub(Table[1713], Table[1710]);

            // A negative net tax is reported in 1801 only when the return is not a 中間申告. In a 中間申告
            // a negative net leaves both 1801 and 1802 null.
            if (IsNot中間申告 && Table[1612, State.IsMinus])
            {
                Table[1801] = Operator.ChangeSign(Table[1612]);
            }
            else
            {
                Table[1801] = null;
            }
            if (Table[1612, State.IsGreaterOrEqualZero])
            {
                // Only a non-negative net tax is rounded with RoundDown100 into 1802.
                Table[1802] = Operator.RoundDown100(Table[1612]);
            }
            else
            {
                Table[1802] = null;
            }

            // Row 1803 is the entered 中間納付税額, rounded the same way. Row 1804 keeps 1802 − 1803
            // when it is zero or more, and 1805 keeps 1803 − 1802 only when it is positive, so a
            // zero difference lands in 1804 alone; for example, 1802 = 120,000 and 1803 = 150,000
            // give 1804 = null and 1805 = 30,000.
            Table[1803] = Operator.RoundDown100(GetInputValue("中間納付税額"));
            var zantei1804 = Operator.SafeSub(Table[1802], Table[1803]);
            if (Operator.IsGreaterOrEqualZero(zantei1804))
            {
                Table[1804] = zantei1804;
            }
            else
            {
                Table[1804] = null;
            }
            var zantei1805 = Operator.SafeSub(Table[1803], Table[1802]);
            if (Operator.IsGreaterThanZero(zantei1805))
            {
                Table[1805] = zantei1805;
            }
            else
            {
                Table[1805] = null;
            }

            // 申告区分が '修正申告' の場合
            if (Is修正申告)
            {
                // For a 修正申告, the already-confirmed tax is read into 1806. Other divisions leave
                // 1806 and 1807 null.
                Table[1806] = GetInputValue("(修正申告時の)既確定税額");
            }
            else
            {
                Table[1806] = null;
            }
            if (Is修正申告)
            {
                // SafeSub receives 1804 first, followed by 1801, 1805 and 1806, and the result is
                // rounded with RoundDown100 into 1807.
                var zantei = Operator.SafeSub(Table[1804], Table[1801], Table[1805], Table[1806]);
                Table[1807] = Operator.RoundDown100(zantei);
            }
            else
            {
                Table[1807] = null;
            }

            // The 1900 block does for the 譲渡割額 what rows 1801–1807 do for the tax. Rows 1901/1902
            // split 1707, and 1903/1904 split 1714.
            if (IsNot中間申告 && Table[1707, State.IsMinus])
            {
                Table[1901] = Operator.ChangeSign(Table[1707]);
            }
            else
            {
                Table[1901] = null;
            }

            // Row 1902 is reported on the return but is not used in the rows that follow; only
            // 1904 is compared with the interim payment.
            if (Table[1707, State.IsGreaterOrEqualZero])
            {
                Table[1902] = Operator.RoundDown100(Table[1707]);
            }
            else
            {
                Table[1902] = null;
            }

            // As with 1801, a negative 1714 is reported in 1903 only outside a 中間申告.
            if (IsNot中間申告 && Table[1714, State.IsMinus])
            {
                Table[1903] = Operator.ChangeSign(Table[1714]);
            }
            else
            {
                Table[1903] = null;
            }

            if (Table[1714, State.IsGreaterOrEqualZero])
            {
                Table[1904] = Operator.RoundDown100(Table[1714]);
            }
            else
            {
                Table[1904] = null;
            }
            // The entered 中間納付譲渡割額 is rounded with RoundDown100 before it is compared with 1904.
            Table[1905] = Operator.RoundDown100(GetInputValue("中間納付譲渡割額"));
            // This is the same split as 1804/1805: a zero difference goes to 1906, and a positive
            // excess of the interim payment goes to 1907.
            var c1906 = Operator.SafeSub(Table[1904], Table[1905]);
            if (Operator.IsGreaterOrEqualZero(c1906))
            {
                Table[1906] = c1906;
            }
            else
            {
                Table[1906] = null;
            }
            var c1907 = Operator.SafeSub(Table[1905], Table[1904]);
            if (Operator.IsGreaterThanZero(c1907))
            {
                Table[1907] = c1907;
            }
            else
            {
                Table[1907] = null;
            }

            if (Is修正申告)
            {
                // Under 修正申告 the already-confirmed 譲渡割額 is read here and then subtracted in 1909.
                Table[1908] = GetInputValue("(修正申告時の)既確定譲渡割額");
            }
            else
            {
                Table[1908] = null;
            }
            if (Is修正申告)
            {
                // Row 1909 is 1906 less 1903, 1907 and 1908, combined by SafeSub and rounded with
                // RoundDown100.
                var c1909 = Operator.SafeSub(Table[1906], Table[1903], Table[1907], Table[1908]);
                Table[1909] = Operator.RoundDown100(c1909);
            }
            else
            {
                Table[1909] = null;
            }

            if (Is修正申告)
            {
                // Row 1910 is the final total. For a 修正申告 it adds the two amendment differences.
                // Otherwise it is the payable rows 1804 and 1906 minus the refund and excess rows
                // 1801, 1805, 1903 and 1907.
                Table[1910] = Operator.SafeAdd(Table[1807], Table[1909]);
            }
            else
            {
                var src = Operator.SafeAdd(Table[1801], Table[1805], Table[1903], Table[1907]);
                Table[1910] = Operator.SafeSub(Operator.SafeAdd(Table[1804], Table[1906]), src);
            }

            // 基準期間の課税売上高
            Table[1911] = GetInputValue("基準期間の課税売上高");

            // 不足の消費税額
            if (Table[1704, State.IsGreaterThanZero])
            {
                // Row 1912 takes the second group's payable amount when it is positive, otherwise
                // the negated refund size of that group, and otherwise null.
                Table[1912] = Table[1704];
            }
            else if (Table[1701, State.IsGreaterThanZero])
            {
                Table[1912] = Operator.ChangeSign(Table[1701]);
            }
            else
            {
                Table[1912] = null;
            }

            // 不足の譲渡割額
            if (Table[1705, State.IsGreaterThanZero])
            {
                // Row 1913 applies the same rule to the third group, using 1705 and 1702.
                Table[1913] = Table[1705];
            }
            else if (Table[1702, State.IsGreaterThanZero])
            {
                Table[1913] = Operator.ChangeSign(Table[1702]);
            }
            else
            {
                Table[1913] = null;
            }

            {
                // Rows 2001–2003 repeat the 309/310 sums without the Operator.MinusIsZero step.
                // Row 2002 holds only the two extra denominator terms.
                Table[2001] = Operator.SafeAdd(Table[304], Table[305], Table[306]);
                Table[2002] = Operator.SafeAdd(Table[307], Table[308]);
                Table[2003] = Operator.SafeAdd(Table[304], Table[305], Table[306], Table[307], Table[308]);

                //[2004]	＝	課税売上割合（または課税割合に準ずる割合）	×	100
                var val_課税割合に準ずる割合2104 = GetInputValue("課税割合に準ずる割合");
                // A nonzero 課税割合に準ずる割合 replaces the ratio only when 1002 is 1. In every other case
                // 2004 is Table 311 × 100; for example, 0.9523 becomes 95.23.
                if (Table[1002] == Value_TotalPeriodRateIs100 && val_課税割合に準ずる割合2104 != null)
                {
                    var ratio2104Value = val_課税割合に準ずる割合2104.Value;
                    if (ratio2104Value != 0)
                    {
                        Table[2004] = Operator.SafeMul(val_課税割合に準ずる割合2104, Value_ReductionBy100Yen);
                    }
                    else
                    {
                        Table[2004] = Operator.SafeMul(Table[311], Value_ReductionBy100Yen);
                    }
                }
                else
                {
                    Table[2004] = Operator.SafeMul(Table[311], Value_ReductionBy100Yen);
                }

                // Exactly one of the groups 2005–2008, 2009–2020 and 2021–2024 receives values,
                // depending on whether 1002 is 0, 1 or 2. The other groups are set to null.
                if (Table[1002] == 0m)
                {
                    Table[2005] = Table[701];
                    Table[2006] = Table[702];
                    Table[2007] = Table[703];
                    Table[2008] = Table[704];
                }
                else
                {
                    Table[2005] = null;
                    Table[2006] = null;
                    Table[2007] = null;
                    Table[2008] = null;
                }

                // The 個別対応方式 group copies the 800, 900 and 1100 rows so that the sheets show both
                // parts and the combined result.
                if (Table[1002] == Value_TotalPeriodRateIs100)
                {
                    Table[2009] = Table[808];
                    Table[2010] = Table[816];
                    Table[2011] = Table[824];
                    Table[2012] = Table[825];
                    Table[2013] = Table[908];
                    Table[2014] = Table[916];
                    Table[2015] = Table[924];
                    Table[2016] = Table[925];
                    Table[2017] = Table[1101];
                    Table[2018] = Table[1102];
                    Table[2019] = Table[1103];
                    Table[2020] = Table[1104];
                }
                else
                {
                    Table[2009] = null;
                    Table[2010] = null;
                    Table[2011] = null;
                    Table[2012] = null;
                    Table[2013] = null;
                    Table[2014] = null;
                    Table[2015] = null;
                    Table[2016] = null;
                    Table[2017] = null;
                    Table[2018] = null;
                    Table[2019] = null;
                    Table[2020] = null;
                }

                // The 一括比例配分方式 group copies the scaled rows 1201–1204.
                if (Table[1002] == Value_ConsumptionTaxMethodIsIndividual)
                {
                    Table[2021] = Table[1201];
                    Table[2022] = Table[1202];
                    Table[2023] = Table[1203];
                    Table[2024] = Table[1204];
                }
                else
                {
                    Table[2021] = null;
                    Table[2022] = null;
                    Table[2023] = null;
                    Table[2024] = null;
                }

                // 【2101】	＝	IF（【1910】＜０かつ【1801】＞０，１，０）
                if (Table[1910, State.IsMinus] && Table[1801, State.IsGreaterThanZero])
                {
                    // Row 2101 is 1 when the final total is negative and 1801 holds a positive
                    // refund. Otherwise it is 0.
                    Table[2101] = Value_TotalPeriodRateIs100;
                }
                else
                {
                    Table[2101] = 0m;
                }
                // Row 2201 copies the old-rate flag from 1691.
                Table[2201] = Table[1691];
            }
        }

        /// <summary>
        /// 旧税率の有無を取得する
        /// </summary>
        private 旧税率の有無 UseOldTax()
        {
            // Money in any old-rate code from OldTaxCode settles the result at once, and the Table
            // rows are not checked.
            if (OldTaxCode.Exists(taxCode => HasMoney(taxCode)))
            {
                return 旧税率の有無.旧税率データあり;
            }

            // 分けて入力するかどうか
            List<short> UseTaxReductionProducts = new List<short> { };
            // Otherwise the entered rows for the first two rates are checked; no 6.3% row is on
            // the list. 個別対応方式 checks all three kinds, 一括比例配分方式 checks only the 共通のみ rows, and the
            // cargo rows are checked only when the entered amounts are in use.
            if (InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                UseTaxReductionProducts.AddRange(new List<short>
                {
                    601, 602, 603, 605, 606, 607,
                    1301, 1302, 1305, 1306,
                });
                if (TaxationCargo == 課税貨物に係る消費税額.入力額)
                {
                    UseTaxReductionProducts.AddRange(new List<short>
                    {
                        501, 502, 503, 507, 508, 509,
                    });
                }
            }
            else if (InputTaxCreditType == 仕入控除税額の計算方法.一括比例配分方式)
            {
                UseTaxReductionProducts.AddRange(new List<short>
                {
                    601, 605,
                    1301, 1302, 1305, 1306,
                });
                if (TaxationCargo == 課税貨物に係る消費税額.入力額)
                {
                    UseTaxReductionProducts.AddRange(new List<short>
                    {
                        501, 507,
                    });
                }
            }

            foreach (short tableIdx in UseTaxReductionProducts)
            {
                // Operator.HasValueNotZero is used, so a row holding 0 does not count as old-rate
                // data.
                if (Operator.HasValueNotZero(Table[tableIdx]))
                {
                    return 旧税率の有無.旧税率データあり;
                }
            }
            return 旧税率の有無.旧税率データなし;
        }

        /// <summary>
        /// 旧税率ありのコード
        /// </summary>
        private List<string> OldTaxCode
        {
            get
            {
                // Only codes ending in 1 or 3 are listed, not those ending in 4. A new list is
                // built on every access, so adding to it has no lasting effect.
                var oldTaxCode = new List<string> {
                    "B1", "B3",
                    "C1", "C3",
                    "D1", "D3",
                    "E1", "E3",
                    "Q1", "Q3",
                    "R1", "R3",
                    "S1", "S3",
                    "T1", "T3",
                    "U1", "U3",
                    "V1", "V3",
                };
                // The katakana codes are added only under 集計額. This matches CalculateCore, where
                // they feed 506, 512, 807, 907 and the similar rows only when 集計額 is selected.
                if (TaxationCargo == 課税貨物に係る消費税額.集計額)
                {
                    oldTaxCode.AddRange(new List<string> {
                        "ｳ1", "ｳ3",
                        "ｴ1", "ｴ3",
                        "ｵ1", "ｵ3",
                        "ｶ1", "ｶ3",
                        "ｷ1", "ｷ3",
                        "ｸ1", "ｸ3",
                    });
                }
                return oldTaxCode;
            }
        }

        /// <summary>
        /// 結果項目を取得する
        /// </summary>
        protected override void ConvertResultCore()
        {
            // The first argument is the position on the sheet, counting from 1, and the second is
            // a Table row. Thirty-eight rows go to the return, matching CountSinkokusho in
            // ConvertResult_ProgramingMissCheck, so adding or removing a line here means changing
            // that count too.
            short i = 1;
            AddResultItem(i++, 22, 書類種別.申告書_一般課税);
            AddResultItem(i++, 23, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1415, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1407, 書類種別.申告書_一般課税);
            AddResultItem(i++, 108, 書類種別.申告書_一般課税);
            AddResultItem(i++, 204, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1504, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1801, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1802, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1803, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1804, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1805, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1806, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1807, 書類種別.申告書_一般課税);
            AddResultItem(i++, 309, 書類種別.申告書_一般課税);
            AddResultItem(i++, 310, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1901, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1902, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1903, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1904, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1905, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1906, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1907, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1908, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1909, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1910, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1002, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1911, 書類種別.申告書_一般課税);
            AddResultItem(i++, 4, 書類種別.申告書_一般課税);
            AddResultItem(i++, 11, 書類種別.申告書_一般課税);
            AddResultItem(i++, 18,書類種別.申告書_一般課税);
            AddResultItem(i++, 7, 書類種別.申告書_一般課税);
            AddResultItem(i++, 14, 書類種別.申告書_一般課税);
            AddResultItem(i++, 21, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1912, 書類種別.申告書_一般課税);
            AddResultItem(i++, 1913, 書類種別.申告書_一般課税);
            AddResultItem(i++, 2101, 書類種別.申告書_一般課税);
            AddResultItem(i++, 2201, 書類種別.申告書_一般課税);

            // With old-rate data, 付表１ gets 51 rows and 付表２ー２ gets 71. Otherwise only 付表２ is
            // filled, with 23 rows. The position counter restarts at 1 for each sheet.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                i = 1;
                AddResultItem(i++, 4, 書類種別.付表１);
                AddResultItem(i++, 11, 書類種別.付表１);
                AddResultItem(i++, 18, 書類種別.付表１);
                AddResultItem(i++, 22, 書類種別.付表１);
                AddResultItem(i++, 7, 書類種別.付表１);
                AddResultItem(i++, 14, 書類種別.付表１);
                AddResultItem(i++, 21, 書類種別.付表１);
                AddResultItem(i++, 23, 書類種別.付表１);
                AddResultItem(i++, 1412, 書類種別.付表１);
                AddResultItem(i++, 1413, 書類種別.付表１);
                AddResultItem(i++, 1414, 書類種別.付表１);
                AddResultItem(i++, 1415, 書類種別.付表１);
                AddResultItem(i++, 1404, 書類種別.付表１);
                AddResultItem(i++, 1405, 書類種別.付表１);
                AddResultItem(i++, 1406, 書類種別.付表１);
                AddResultItem(i++, 1407, 書類種別.付表１);
                AddResultItem(i++, 102, 書類種別.付表１);
                AddResultItem(i++, 104, 書類種別.付表１);
                AddResultItem(i++, 106, 書類種別.付表１);
                AddResultItem(i++, 108, 書類種別.付表１);
                AddResultItem(i++, 201, 書類種別.付表１);
                AddResultItem(i++, 202, 書類種別.付表１);
                AddResultItem(i++, 203, 書類種別.付表１);
                AddResultItem(i++, 204, 書類種別.付表１);
                AddResultItem(i++, 1501, 書類種別.付表１);
                AddResultItem(i++, 1502, 書類種別.付表１);
                AddResultItem(i++, 1503, 書類種別.付表１);
                AddResultItem(i++, 1504, 書類種別.付表１);
                AddResultItem(i++, 1604, 書類種別.付表１);
                AddResultItem(i++, 1605, 書類種別.付表１);
                AddResultItem(i++, 1606, 書類種別.付表１);
                AddResultItem(i++, 1607, 書類種別.付表１);
                AddResultItem(i++, 1608, 書類種別.付表１);
                AddResultItem(i++, 1609, 書類種別.付表１);
                AddResultItem(i++, 1610, 書類種別.付表１);
                AddResultItem(i++, 1611, 書類種別.付表１);
                AddResultItem(i++, 1612, 書類種別.付表１);
                AddResultItem(i++, 1701, 書類種別.付表１);
                AddResultItem(i++, 1702, 書類種別.付表１);
                AddResultItem(i++, 1703, 書類種別.付表１);
                AddResultItem(i++, 1704, 書類種別.付表１);
                AddResultItem(i++, 1705, 書類種別.付表１);
                AddResultItem(i++, 1706, 書類種別.付表１);
                AddResultItem(i++, 1707, 書類種別.付表１);
                AddResultItem(i++, 1708, 書類種別.付表１);
                AddResultItem(i++, 1709, 書類種別.付表１);
                AddResultItem(i++, 1710, 書類種別.付表１);
                AddResultItem(i++, 1711, 書類種別.付表１);
                AddResultItem(i++, 1712, 書類種別.付表１);
                AddResultItem(i++, 1713, 書類種別.付表１);
                AddResultItem(i++, 1714, 書類種別.付表１);

                // Restarting the counter gives 付表２ー２ its own positions from 1; the next 71 calls
                // must match CountFuhyo2_2.
                i = 1;
                AddResultItem(i++, 301, 書類種別.付表２ー２);
                AddResultItem(i++, 302, 書類種別.付表２ー２);
                AddResultItem(i++, 303, 書類種別.付表２ー２);
                AddResultItem(i++, 304, 書類種別.付表２ー２);
                AddResultItem(i++, 305, 書類種別.付表２ー２);
                AddResultItem(i++, 306, 書類種別.付表２ー２);
                AddResultItem(i++, 2001, 書類種別.付表２ー２);
                AddResultItem(i++, 2002, 書類種別.付表２ー２);
                AddResultItem(i++, 310, 書類種別.付表２ー２);
                AddResultItem(i++, 2004, 書類種別.付表２ー２);
                AddResultItem(i++, 407, 書類種別.付表２ー２);
                AddResultItem(i++, 415, 書類種別.付表２ー２);
                AddResultItem(i++, 423, 書類種別.付表２ー２);
                AddResultItem(i++, 425, 書類種別.付表２ー２);
                AddResultItem(i++, 408, 書類種別.付表２ー２);
                AddResultItem(i++, 416, 書類種別.付表２ー２);
                AddResultItem(i++, 424, 書類種別.付表２ー２);
                AddResultItem(i++, 426, 書類種別.付表２ー２);
                AddResultItem(i++, 506, 書類種別.付表２ー２);
                AddResultItem(i++, 512, 書類種別.付表２ー２);
                AddResultItem(i++, 518, 書類種別.付表２ー２);
                AddResultItem(i++, 519, 書類種別.付表２ー２);
                AddResultItem(i++, 604, 書類種別.付表２ー２);
                AddResultItem(i++, 608, 書類種別.付表２ー２);
                AddResultItem(i++, 612, 書類種別.付表２ー２);
                AddResultItem(i++, 613, 書類種別.付表２ー２);
                AddResultItem(i++, 701, 書類種別.付表２ー２);
                AddResultItem(i++, 702, 書類種別.付表２ー２);
                AddResultItem(i++, 703, 書類種別.付表２ー２);
                AddResultItem(i++, 704, 書類種別.付表２ー２);
                AddResultItem(i++, 2005, 書類種別.付表２ー２);
                AddResultItem(i++, 2006, 書類種別.付表２ー２);
                AddResultItem(i++, 2007, 書類種別.付表２ー２);
                AddResultItem(i++, 2008, 書類種別.付表２ー２);
                AddResultItem(i++, 2009, 書類種別.付表２ー２);
                AddResultItem(i++, 2010, 書類種別.付表２ー２);
                AddResultItem(i++, 2011, 書類種別.付表２ー２);
                AddResultItem(i++, 2012, 書類種別.付表２ー２);
                AddResultItem(i++, 2013, 書類種別.付表２ー２);
                AddResultItem(i++, 2014, 書類種別.付表２ー２);
                AddResultItem(i++, 2015, 書類種別.付表２ー２);
                AddResultItem(i++, 2016, 書類種別.付表２ー２);
                AddResultItem(i++, 2017, 書類種別.付表２ー２);
                AddResultItem(i++, 2018, 書類種別.付表２ー２);
                AddResultItem(i++, 2019, 書類種別.付表２ー２);
                AddResultItem(i++, 2020, 書類種別.付表２ー２);
                AddResultItem(i++, 2021, 書類種別.付表２ー２);
                AddResultItem(i++, 2022, 書類種別.付表２ー２);
                AddResultItem(i++, 2023, 書類種別.付表２ー２);
                AddResultItem(i++, 2024, 書類種別.付表２ー２);
                AddResultItem(i++, 1301, 書類種別.付表２ー２);
                AddResultItem(i++, 1302, 書類種別.付表２ー２);
                AddResultItem(i++, 1303, 書類種別.付表２ー２);
                AddResultItem(i++, 1304, 書類種別.付表２ー２);
                AddResultItem(i++, 1305, 書類種別.付表２ー２);
                AddResultItem(i++, 1306, 書類種別.付表２ー２);
                AddResultItem(i++, 1307, 書類種別.付表２ー２);
                AddResultItem(i++, 1308, 書類種別.付表２ー２);
                AddResultItem(i++, 1404, 書類種別.付表２ー２);
                AddResultItem(i++, 1405, 書類種別.付表２ー２);
                AddResultItem(i++, 1406, 書類種別.付表２ー２);
                AddResultItem(i++, 1407, 書類種別.付表２ー２);
                AddResultItem(i++, 1408, 書類種別.付表２ー２);
                AddResultItem(i++, 1409, 書類種別.付表２ー２);
                AddResultItem(i++, 1410, 書類種別.付表２ー２);
                AddResultItem(i++, 1411, 書類種別.付表２ー２);
                AddResultItem(i++, 205, 書類種別.付表２ー２);
                AddResultItem(i++, 206, 書類種別.付表２ー２);
                AddResultItem(i++, 207, 書類種別.付表２ー２);
                AddResultItem(i++, 208, 書類種別.付表２ー２);
                AddResultItem(i++, 309, 書類種別.付表２ー２);

            }
            else
            {
                // Without old-rate data, 付表２ shows only the totals, for example 425 instead of
                // 407, 415 and 423.
                i = 1;
                AddResultItem(i++, 304, 書類種別.付表２);
                AddResultItem(i++, 305, 書類種別.付表２);
                AddResultItem(i++, 306, 書類種別.付表２);
                AddResultItem(i++, 2001, 書類種別.付表２);
                AddResultItem(i++, 2002, 書類種別.付表２);
                AddResultItem(i++, 310, 書類種別.付表２);
                AddResultItem(i++, 2004, 書類種別.付表２);
                AddResultItem(i++, 425, 書類種別.付表２);
                AddResultItem(i++, 426, 書類種別.付表２);
                AddResultItem(i++, 519, 書類種別.付表２);
                AddResultItem(i++, 613, 書類種別.付表２);
                AddResultItem(i++, 704, 書類種別.付表２);
                AddResultItem(i++, 2008, 書類種別.付表２);
                AddResultItem(i++, 2012, 書類種別.付表２);
                AddResultItem(i++, 2016, 書類種別.付表２);
                AddResultItem(i++, 2020, 書類種別.付表２);
                AddResultItem(i++, 2024, 書類種別.付表２);
                AddResultItem(i++, 1304, 書類種別.付表２);
                AddResultItem(i++, 1308, 書類種別.付表２);
                AddResultItem(i++, 1407, 書類種別.付表２);
                AddResultItem(i++, 1411, 書類種別.付表２);
                AddResultItem(i++, 208, 書類種別.付表２);
                AddResultItem(i++, 309, 書類種別.付表２);
            }
        }

        /// <summary>
        /// 各申告書に結果をセットされたことをチェックする
        /// </summary>
        protected override void ConvertResult_ProgramingMissCheck()
        {
            // Each expected count equals the number of AddResultItem calls for that sheet in
            // ConvertResultCore. The sheets checked are chosen by the same ContainsOldTax test.
            int CountSinkokusho = 38;
            // SheetDataCountCheck compares the number of collected items with the expected count
            // under the given label.
            CalculatorBase.SheetDataCountCheck("[申告書(一般課税)]", InnerResult.Results_申告書.Count, CountSinkokusho);

            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                // These counts belong to the old-rate branch of ConvertResultCore, which fills 付表１
                // and 付表２ー２ instead of 付表２.
                int CountFuhyo1 = 51;
                int CountFuhyo2_2 = 71;
                CalculatorBase.SheetDataCountCheck("[付表１]", InnerResult.Results_付表１.Count, CountFuhyo1);
                CalculatorBase.SheetDataCountCheck("[付表２-(２)]", InnerResult.Results_付表２ー２.Count, CountFuhyo2_2);
            }
            else
            {
                // This count belongs to the branch that fills only 付表２.
                int CountFuhyo2 = 23;
                CalculatorBase.SheetDataCountCheck("[付表２]", InnerResult.Results_付表２.Count, CountFuhyo2);
            }
        }

        /// <summary>
        /// 結果項目を追加する
        /// </summary>
        /// <param name="resultKey">結果番号</param>
        /// <param name="value">結果値</param>
        /// <param name="sheetType">対象書類種別</param>
        protected override void AddResultCore(short resultKey, decimal? value, 書類種別 sheetType)
        {
            // Sends each item to the collection for its sheet. The four sheet types that
            // ConvertResultCore uses are handled here.
            switch (sheetType)
            {
                case 書類種別.申告書_一般課税:
                    InnerResult.Results_申告書.Add(resultKey, value);
                    break;
                case 書類種別.付表２:
                    InnerResult.Results_付表２.Add(resultKey, value);
                    break;
                case 書類種別.付表１:
                    InnerResult.Results_付表１.Add(resultKey, value);
                    break;
                case 書類種別.付表２ー２:
                    InnerResult.Results_付表２ー２.Add(resultKey, value);
                    break;
                default:
                    // Any other sheet type stops the call with ArgumentException naming sheetType.
                    throw new ArgumentException("不正な申告書の書類種別が指定されました", "sheetType");
            }
        }

        // 内部処理

        /// <summary>
        /// 税込金額に 5/100 を掛けて計算する
        /// </summary>
        /// <param name="code">対象のコード</param>
        /// <param name="category">対象の業種区分</param>
        /// <returns>計算結果</returns>
        private decimal? Calc_税込金額_5_100(string code, 業種区分 category = 業種区分.指定なし)
        {
            // Takes the tax-included amount of code for category (指定なし by default) and passes it
            // to CalcHelper with 5 and 100. Table 307 uses this for X0.
            return CalcHelper(Get_税込金額(code, category), 5, 100);
        }

        /// <summary>
        /// 指定された3つの税込金額を足す
        /// </summary>
        /// <param name="code1">対象のコード1</param>
        /// <param name="code2">対象のコード2</param>
        /// <param name="code3">対象のコード3</param>
        /// <returns>計算結果</returns>
        private decimal? CalcAdd_税込金額(string code1, string code2, string code3)
        {
            // All three codes are read with 業種区分.指定なし and combined with Operator.SafeAdd. For
            // example, Table 401 passes Q1, S1 and U1.
            decimal? target1 = Get_税込金額(code1, 業種区分.指定なし);
            decimal? target2 = Get_税込金額(code2, 業種区分.指定なし);
            decimal? target3 = Get_税込金額(code3, 業種区分.指定なし);
            return Operator.SafeAdd(target1, target2, target3);
        }

        /// <summary>
        /// 指定された3つの積上消費税額を足す
        /// </summary>
        /// <param name="code1">対象のコード1</param>
        /// <param name="code2">対象のコード2</param>
        /// <param name="code3">対象のコード3</param>
        /// <returns>計算結果</returns>
        private decimal? CalcAdd_積上消費税額(string code1, string code2, string code3)
        {
            // Works like CalcAdd_税込金額 but reads the 積上消費税額 kind of each code.
            decimal? target1 = Get_積上消費税額(code1, 業種区分.指定なし);
            decimal? target2 = Get_積上消費税額(code2, 業種区分.指定なし);
            decimal? target3 = Get_積上消費税額(code3, 業種区分.指定なし);
            return Operator.SafeAdd(target1, target2, target3);
        }

        /// <summary>
        /// 指定された2つの税込金額を引く
        /// </summary>
        /// <param name="code1">対象のコード1</param>
        /// <param name="code2">対象のコード2</param>
        /// <returns>計算結果</returns>
        private decimal? CalcSub_税込金額(string code1, string code2)
        {
            // Returns code1 minus code2 through Operator.SafeSub, for example F0 minus H0 for
            // Table 305.
            decimal? target1 = Get_税込金額(code1, 業種区分.指定なし);
            decimal? target2 = Get_税込金額(code2, 業種区分.指定なし);
            return Operator.SafeSub(target1, target2);
        }

        /// <summary>
        /// 指定された2つの積上消費税額を引く
        /// </summary>
        /// <param name="code1">対象のコード1</param>
        /// <param name="code2">対象のコード2</param>
        /// <returns>計算結果</returns>
        private decimal? CalcSub_積上消費税額(string code1, string code2)
        {
            // The 積上消費税額 version of CalcSub_税込金額, used for ｵ minus ｶ in the 800 block and ｳ minus
            // ｴ in the 900 block.
            decimal? target1 = Get_積上消費税額(code1, 業種区分.指定なし);
            decimal? target2 = Get_積上消費税額(code2, 業種区分.指定なし);
            return Operator.SafeSub(target1, target2);
        }

        /// <summary>
        /// 指定された6つの積上消費税額について、前半3つの合計から後半3つの合計を引く
        /// </summary>
        /// <param name="code1">対象のコード1</param>
        /// <param name="code2">対象のコード2</param>
        /// <param name="code3">対象のコード3</param>
        /// <param name="code4">対象のコード4</param>
        /// <param name="code5">対象のコード5</param>
        /// <param name="code6">対象のコード6</param>
        /// <returns>計算結果</returns>
        private decimal? CalcAdd_Sub_積上消費税額(string code1, string code2, string code3,
                                               string code4, string code5, string code6)
        {
            // Sums the first three codes and the last three codes separately, then subtracts the
            // second sum from the first.
            decimal? addValue1 = CalcAdd_積上消費税額(code1, code2, code3);
            decimal? addValue2 = CalcAdd_積上消費税額(code4, code5, code6);
            return Operator.SafeSub(addValue1, addValue2);
        }

        /// <summary>
        /// Returns RateDeductedTotal_Rate100 (1) or RateDeductedTotal_Rate95 (9500 / 10000 = 0.95)
        /// for Table 1001. The choice is cached in m_RateDeductedTotalType, which is assigned only
        /// here, so a reused instance keeps its first selection.
        /// </summary>
        private decimal GetRateDeductedTotalValue()
        {
            // 初期状態 marks "not chosen yet". Selection runs only on the first call. It reads
            // Table[304] and Table[305], so the first call must come after those rows are filled,
            // which is why CalculateCore calls it after the 300 block.
            if(m_RateDeductedTotalType == 全額控除となる割合.初期状態)
            {
                m_RateDeductedTotalType = SelectedRateDeductedTotalType();
            }

            if (m_RateDeductedTotalType == 全額控除となる割合.Rate100)
            {
                return RateDeductedTotal_Rate100;
            }
            else if (m_RateDeductedTotalType == 全額控除となる割合.Rate95)
            {
                return RateDeductedTotal_Rate95;
            }
            else
            {
                // SelectedRateDeductedTotalType returns only Rate100 or Rate95, so a selection
                // made here never reaches this branch.
                throw new ArgumentException($"不正なRateDeductedTotal {m_RateDeductedTotalType} が指定されました。");
            }
        }

        /// <summary>
        /// Chooses Rate100 when the 95% rule is not applied. It also chooses Rate100 when the rule
        /// is applied, the period starts no earlier than TaxStartDate, and the annualized sales
        /// exceed Million500Yen (500 × 1,000,000 = 500,000,000). Every other case, including any
        /// other enum value, gets Rate95.
        /// </summary>
        private 全額控除となる割合 SelectedRateDeductedTotalType()
        {
            int taxStartDate = TaxStartDate;
            // This input must have a value, because .Value on an empty decimal? throws
            // InvalidOperationException.
            var calc = GetInputValue("仕入控除税額の計算方法(95%ルールを適用するか)");
            仕入控除税額の計算方法_95 type = (仕入控除税額の計算方法_95)(int)calc.Value;
            bool IsNon95 = type == 仕入控除税額の計算方法_95.適用しない;

            if (IsNon95)
            {
                return 全額控除となる割合.Rate100;
            }
            else if (type == 仕入控除税額の計算方法_95.適用する &&
                    Operator.GreaterThanOrEqual(CalcTaxableStartDate(), taxStartDate) &&
                    Operator.GreaterThan(CalcAmountTaxableSales(), Million500Yen))
            {
                // For example, with 適用する selected, a start date not before TaxStartDate, and 304 +
                // 305 annualized to 600,000,000, the result is Rate100. An annualized 400,000,000
                // would give Rate95.
                return 全額控除となる割合.Rate100;
            }
            else
            {
                return 全額控除となる割合.Rate95;
            }
        }

        /// <summary>
        /// Interim returns (中間申告 and 修正中間申告) use the entered interim start date, and all other
        /// divisions use CalcDateFrom. The value is compared with TaxStartDate as an int.
        /// </summary>
        private int CalcTaxableStartDate()
        {
            int Result = 0;
            if (ReportDivision == 申告区分.修正中間申告 || ReportDivision == 申告区分.中間申告)
            {
                // The interim start date input must have a value for these two divisions, or
                // .Value throws.
                Result = (int)GetInputValue("(中間申告時の)課税期間開始日").Value;
            }
            else
            {
                Result = CalcDateFrom;
            }
            return Result;
        }

        /// <summary>
        /// Sums Table 304 and 305 and scales the sum to a full period. When CCalcBase.Kiri gives 12
        /// or more for CalcDateFrom to CalcDateTo, the sum is returned unchanged; a smaller value
        /// divides by it and multiplies by TotalPeriodStandard (12). For example, 300,000,000 over
        /// 6 becomes 50,000,000 × 12 = 600,000,000.
        /// </summary>
        private decimal? CalcAmountTaxableSales()
        {
            int totalPeriodStandard = TotalPeriodStandard;
            var CalculationPeriod = CCalcBase.Kiri(CalcDateFrom, CalcDateTo);
            decimal? result = Operator.SafeAdd(Table[304], Table[305]);

            // Periods longer than 12 are not scaled down; the sum is used as it is.
            if (Operator.GreaterThanOrEqual(CalculationPeriod, totalPeriodStandard))
            {
                return result;
            }
            else
            {
                result = Operator.SafeDiv(result, CalculationPeriod);
                result = Operator.SafeMul(result, totalPeriodStandard);
                return result;
            }
        }

        /// <summary>
        /// Replaces the Table that every calculation in this class reads and writes. A prepared
        /// table must be set before the calculation runs if it is to be used.
        /// </summary>
        public void SetTable(TaxCalcTable table)
        {
            Table = table;
        }
    }
}
