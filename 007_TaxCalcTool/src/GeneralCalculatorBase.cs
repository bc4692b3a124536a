/*
 * Holds shared logic for general-taxation consumption tax calculators. Calculation options come
 * from GetInputValue through getters that reject unexpected enum codes. Amounts come from the Get_
 * lookups by tax class code and are combined with the null-aware Operator helpers. The result
 * object is created lazily on CalcResult. Subclasses also call the 95% rule helpers, which pick
 * and cache whether the full-deduction threshold is 100% or 95% from the user's pulldown choice,
 * the period start date and annualized sales.
 */
using System.Collections.Generic;
using System.Text;

namespace TaxCalcTool
{
    /// <summary>
    /// Derived calculators supply reverse-charge codes by overriding ReverseChargeTaxClassCodeList
    /// and write their figures into InnerResult.
    /// </summary>
    internal abstract class GeneralCalculatorBase : CalculatorBase
    {
        /// <summary>
        ///     課税期間開始日の判定基準日.
        /// </summary>
        private const int TaxStartDate = 20120401;

        /// <summary> リテラル「12」 </summary>
        private const int TotalPeriodStandard = 12;

        /// <summary> リテラル「95%」 </summary>
        protected const decimal RateDeductedTotal_Rate95 = 0.9500m;
        /// <summary> リテラル「100%」 </summary>
        private const decimal RateDeductedTotal_Rate100 = 1.0000m;

        /// <summary> リテラル「500000000」 </summary>
        private const decimal Million500Yen = 500000000m;
        /// <summary> リテラル「0.9500」 </summary>
        private const decimal Rate95 = 0.9500m;


        /// <summary>
        ///     [仕入控除税額の計算(95%ルールの適用)] で入力された値. 95%ルールを適用するか.
        /// </summary>
        protected 全額控除となる割合 RateDeductedTotalType { get; set; }

        /// <summary>
        ///     [共通売上基準比率用] で入力された値. 売上積み上げ方式.
        /// </summary>
        /// <exception cref="TaxCalcException"></exception>
        protected 売上積み上げ方式 SalePileCalc
        {
            get
            {
                // Reading Value on the nullable input throws InvalidOperationException if the item
                // is missing. The decimal-to-int cast drops any fraction before the enum check.
                int Key = (int) GetInputValue("売上積み上げ方式").Value;
                // Only the two defined codes are accepted. Any other number fails here instead of
                // flowing on as an undefined enum value.
                if (Key != (int) 売上積み上げ方式.原則 && Key != (int) 売上積み上げ方式.売上積上)
                {
                    throw new TaxCalcException("想定外の [売上積み上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }

                return (売上積み上げ方式) Key;
            }
        }

        /// <summary>
        ///     [仕入積上計算用] で入力された値. 仕入積み上げ方式.
        /// </summary>
        protected 仕入積み上げ方式 StockPileCalc
        {
            get
            {
                // Uses the same missing-input and truncation rules as SalePileCalc.
                int Key = (int) GetInputValue("仕入積み上げ方式").Value;
                if (Key != (int) 仕入積み上げ方式.原則 && Key != (int) 仕入積み上げ方式.仕入積上)
                {
                    throw new TaxCalcException("想定外の [仕入積み上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }

                return (仕入積み上げ方式) Key;
            }
        }

        /// <summary>
        ///     [課税仕入れに係る消費税額] で入力された値. 課税貨物に係る消費税額.
        /// </summary>
        protected 課税貨物に係る消費税額 TaxationCargo
        {
            get
            {
                // The input item name differs from the property name. The value chooses between
                // the aggregated amount and the user-entered amount.
                int Key = (int) GetInputValue("課税貨物に係る消費税額に入力額を使用").Value;
                if (Key != (int) 課税貨物に係る消費税額.集計額 && Key != (int) 課税貨物に係る消費税額.入力額)
                {
                    throw new TaxCalcException("想定外の [課税貨物に係る消費税額上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }

                return (課税貨物に係る消費税額) Key;
            }
        }

        /// <summary>
        ///     [仕入控除税額] で入力された値. 消費税管理方法.
        /// </summary>
        protected 仕入控除税額の計算方法 InputTaxCreditType
        {
            get
            {
                // An unexpected code throws TaxCalcException, so every caller of this getter can
                // fail on bad input.
                int Key = (int) GetInputValue("仕入控除税額の計算方法").Value;
                if (Key != (int) 仕入控除税額の計算方法.個別対応方式 && Key != (int) 仕入控除税額の計算方法.一括比例配分方式)
                {
                    throw new TaxCalcException("想定外の [消費税管理方法] です。仕様もしくは実装ミスが考えられます。");
                }

                return (仕入控除税額の計算方法) Key;
            }
        }

        /// <summary>
        ///     各インスタンスが計算した結果の返却用.
        /// </summary>
        protected GeneralResult InnerResult
        {
            get
            {
                // Created on first access, so subclasses can write results without setting them up
                // first. Later calls return the same instance.
                if (this.CalcResult.InnerResult == null)
                {
                    this.CalcResult.InnerResult = new GeneralResult();

                }
                // Throws InvalidCastException if CalcResult.InnerResult was already set to a type
                // that is not GeneralResult.
                return (GeneralResult) this.CalcResult.InnerResult;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralCalculatorBase"/> class.
        /// </summary>
        /// <param name="condition">入力条件を設定する</param>
        public GeneralCalculatorBase(TaxCalcCondition condition) : base(condition)
        {
        }

        /// <returns>試算結果(フラグの値)を返す</returns>
        protected override string GetFlagValueCore()
        {
            // Reading each property here runs its validation, so a bad option code makes this
            // method throw instead of returning partial text.
            var Buffer = new StringBuilder();

            Buffer.AppendLine($"売上積み上げ方式：{this.SalePileCalc}");
            Buffer.AppendLine($"仕入積み上げ方式：{this.StockPileCalc}");
            Buffer.AppendLine($"課税貨物に係る消費税額：{this.TaxationCargo}");
            Buffer.AppendLine($"仕入控除税額の計算方法：{this.InputTaxCreditType}");
            Buffer.AppendLine($"全額控除となる割合のタイプ：{this.RateDeductedTotalType}");
            Buffer.AppendLine($"別表の有無：{this.CalcResult.RequiredCalcAttachedList}");

            return Buffer.ToString();
        }

        /// <summary>
        /// Looks up the tax-included amount for the code and optional business category, then hands
        /// it to CalcHelper with 5 and 100.
        /// </summary>
        protected decimal? Calc_税込金額_5_100(string code, 業種区分 category = 業種区分.指定なし)
        {
            return CalcHelper(this.Get_税込金額(code, category), 5, 100);
        }

        /// <summary>
        /// Sums three tax-included amounts by code. Missing amounts are combined by
        /// Operator.SafeAdd, not by plain decimal addition.
        /// </summary>
        protected decimal? CalcAdd_税込金額(string code1, string code2, string code3)
        {
            return Operator.SafeAdd
                ( this.Get_税込金額(code1)
                , this.Get_税込金額(code2)
                , this.Get_税込金額(code3)
                );
        }
        protected decimal? CalcAdd_積上消費税額(string code1, string code2, string code3)
        {
            return Operator.SafeAdd
                ( this.Get_積上消費税額(code1)
                , this.Get_積上消費税額(code2)
                , this.Get_積上消費税額(code3)
                );
        }

        /// <summary>
        /// Subtracts the second code's tax-included amount from the first's.
        /// </summary>
        protected decimal? CalcSub_税込金額(string code1, string code2)
        {
            return Operator.SafeSub
                ( this.Get_税込金額(code1)
                , this.Get_税込金額(code2)
                );
        }
        protected decimal? CalcSub_積上消費税額(string code1, string code2)
        {
            return Operator.SafeSub
                ( this.Get_積上消費税額(code1)
                , this.Get_積上消費税額(code2)
                );
        }

        /// <summary>
        /// Returns (code1+code2+code3) minus (code4+code5+code6) on piled-up tax amounts. For
        /// example, totals of 300 and 120 give 180.
        /// </summary>
        protected decimal? CalcAdd_Sub_積上消費税額
            ( string code1
            , string code2
            , string code3
            , string code4
            , string code5
            , string code6
            )
        {
            decimal? Add = this.CalcAdd_積上消費税額(code1, code2, code3);
            decimal? Sub = this.CalcAdd_積上消費税額(code4, code5, code6);

            return Operator.SafeSub(Add, Sub);
        }


        /// <summary>
        ///     1:特定課税仕入れがあり、課税売上割合が95%未満の場合
        ///     2:前課税期間以前の特定課税仕入れの返還額がある場合
        ///     0:それ以外
        /// </summary>
        protected decimal Get_特定課税仕入に係る計算の要否(decimal? 課税売上割合)
        {
            // True when any reverse-charge code has money. With the base list, which is empty,
            // this is always false, so the result can only be 2 or 0 unless a subclass overrides
            // the list.
            bool Exists_特定課税仕入れ = this.ReverseChargeTaxClassCodeList
                .Exists(code => this.HasMoney(code));

            // Rate95 is the left operand, so this tests ratio < 0.95. A ratio of 0.90 with
            // reverse-charge amounts returns 1. A ratio of exactly 0.95 falls through to the
            // refund check.
            if (Exists_特定課税仕入れ && Operator.GreaterThan(Rate95, 課税売上割合))
            {
                return 1;
            }
            else if (this.Exists_前課税期間以前の特定課税仕入の返還額())
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }


        /// <summary>
        /// A new empty list is built on each access. Overrides list the tax class codes treated as
        /// reverse-charge purchases.
        /// </summary>
        protected virtual List<string> ReverseChargeTaxClassCodeList => new List<string>();

        protected virtual bool Exists_前課税期間以前の特定課税仕入の返還額()
        {
            // Only slot 0 is filled under the proportional method. The other slots stay null for
            // HasValuesNotZero to evaluate.
            decimal?[] Buf = new decimal?[3];

            // The individual-attribution method has three refund inputs, one each for common,
            // taxable-only and non-taxable-only purchases.
            if (this.InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                Buf[0] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%");
                Buf[1] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ8%");
                Buf[2] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額非課税のみ8%");
            }
            else
            {
                Buf[0] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%");
            }

            return Operator.HasValuesNotZero(Buf);
        }

        /// <summary>
        ///  全額控除となる割合を取得する.
        /// </summary>
        /// <returns>
        ///  100% または 95%
        /// </returns>
        /// <exception cref="System.ArgumentException"></exception>
        protected decimal GetRateDeductedTotalValue(decimal? 課税売上額, decimal? 免税売上額)
        {
            // The selection is made once and stored in the property. Later calls reuse it and
            // ignore the amounts passed in, so the first call's sales figures decide the rate.
            if (this.RateDeductedTotalType == 全額控除となる割合.初期状態)
            {
                this.RateDeductedTotalType = this.SelectedRateDeductedTotalType(課税売上額, 免税売上額);
            }

            // Returns 1.0000 or 0.9500 as the ratio threshold callers compare against.
            if (this.RateDeductedTotalType == 全額控除となる割合.Rate100)
            {
                return RateDeductedTotal_Rate100;
            }
            else if (this.RateDeductedTotalType == 全額控除となる割合.Rate95)
            {
                return RateDeductedTotal_Rate95;
            }
            else
            {
                // Reached only if the property holds a value other than Rate100, Rate95 or 初期状態,
                // since 初期状態 is replaced just above.
                throw new System.ArgumentException($"不正なRateDeductedTotal {this.RateDeductedTotalType} が指定されました。");
            }
        }

        /// <summary>
        /// ユーザインタフェースの95%ルール適用選択プルダウンにおける選択肢ごとの動作を実装します。
        /// 優先順位は、１）指定値による分岐、２）指定値無しとした基本的な分岐、
        /// ３）基本的な分岐に漏れた場合の分岐の降順です。
        /// </summary>
        private 全額控除となる割合 SelectedRateDeductedTotalType
            ( decimal? 課税売上額
            , decimal? 免税売上額
            )
        {
            // The stored threshold date is compared as an integer against CalcTaxableStartDate, so
            // both must use the same numeric date format.
            int Date1989 = TaxStartDate;

            // The pulldown value is read directly. A missing input throws
            // InvalidOperationException, and undefined codes fall to the Rate95 default below.
            var Rate95Value = (仕入控除税額の計算方法_95) (int) this.GetInputValue("仕入控除税額の計算方法(95%ルールを適用するか)").Value; // こちら優先

            // ① 95%ルールをおこなわない選択⇒　全額控除

            if (Rate95Value == 仕入控除税額の計算方法_95.適用しない)
            {
                // Choosing not to apply the rule always yields 100%, regardless of dates or sales.
                return 全額控除となる割合.Rate100;
            }

            // ② プルダウン指定が「選択してください」⇒基本的な分岐

            if (Rate95Value == 仕入控除税額の計算方法_95.自動で判定する &&
                Operator.GreaterThanOrEqual(this.CalcTaxableStartDate(), Date1989) &&
                Operator.GreaterThan(this.CalcAmountTaxableSales(課税売上額, 免税売上額), Million500Yen)
               )
            {
                // Reached only for automatic judging when the start date is on or after the
                // threshold and annualized sales strictly exceed 500,000,000. Exactly 500,000,000
                // gives Rate95.
                return 全額控除となる割合.Rate100;
            }

            // ③　95%ルール選択時⇒　該当ルール(前途省略)

            return 全額控除となる割合.Rate95;
        }

        /// <summary>
        /// 課税期間開始日を算出します。
        /// </summary>
        /// <remarks>
        /// 中間申告の場合、中間申告時の課税期間開始日を、
        /// 通常申告及びその他の場合は課税期間From日付を採用します。
        /// </remarks>
        private int CalcTaxableStartDate()
        {
            // The result is returned as-is for the integer date comparison in
            // SelectedRateDeductedTotalType.
            int Number1 = 0;

            // 申告区分による課税期間開始日の判定
            if (this.ReportDivision == 申告区分.修正中間申告
                || this.ReportDivision == 申告区分.中間申告
                )
            {
                // 中間申告時には課税期間開始日は指定により算出
                Number1 = (int) this.GetInputValue("(中間申告時の)課税期間開始日").Value;
            }
            else
            {
                // 申告区分が中間以外は課税期間Fromを課税期間開始日として取得
                Number1 = this.CalcDateFrom;
            }
            return Number1;
        }

        /// <summary>
        /// 計算式[課税売上額＋免税売上額＞5億円]で利用する
        /// 課税売上額＋免税売上額を算出します。
        /// </summary>
        private decimal? CalcAmountTaxableSales
            ( decimal? 課税売上額
            , decimal? 免税売上額
            )
        {
            int TaxTerms = TotalPeriodStandard; // 12
            // TotalPeriod is the period length from CCalcBase.Kiri over CalcDateFrom..CalcDateTo.
            // It is compared with 12 to decide whether to annualize.
            int TotalPeriod = CCalcBase.Kiri(this.CalcDateFrom, this.CalcDateTo);

            decimal? OutputSum = Operator.SafeAdd(課税売上額, 免税売上額);

            // Full-length periods use the raw sum. Shorter periods are scaled up to twelve.
            if (Operator.GreaterThanOrEqual(TotalPeriod, TaxTerms))
            {
                // 課税期間が12ヶ月以上の場合
                // (課税売上額＋免税売上額)を戻り値で返却
                return OutputSum;
            }

            // 課税期間が12ヶ月未満の場合
            // (課税売上額＋免税売上額)÷課税期間月数×１２を戻り値で返却
            OutputSum = Operator.SafeDiv(OutputSum, TotalPeriod);
            // Division runs before multiplication. For example, 300,000,000 over 6 gives
            // 50,000,000, and times 12 gives 600,000,000, which exceeds the 500,000,000 threshold.
            OutputSum = Operator.SafeMul(OutputSum, TaxTerms);

            return OutputSum;
        }

        public void SetTable(TaxCalcTable table)
        {
            // Replaces the table the calculator reads from. It must run before any lookup that
            // should use the new table.
            this.Table = table;
        }

    }
}
