/*
 * Declares the simplified-tax calculator's input layout and guards for one calculation.
 * InitializeCalcCondition and InitializeTaxCategoryMoneys register rows with the base class under
 * a running short key that starts at 1 and follows call order. PileCalc reads and validates the
 * pile method once and caches it. InnerResult creates the R1SimpleResult on CalcResult the first
 * time it is used. ConvertResult_ProgramingMissCheck passes each result sheet's label, entry count
 * and maximum to SheetDataCountCheck. It checks the (２) sheets only when the result is flagged as
 * holding old-rate data.
 */
using System;
using System.Linq;
using System.Text;

namespace TaxCalcTool
{
    /// <summary>
    /// 簡易課税の各計算を行うクラスです。
    /// </summary>
    internal partial class SimpleCalculator_R1 : CalculatorBase
    {
        /// <summary>
        /// 計算結果を出力用構造に格納する際のプログラミングミスチェックを行います。
        /// 以下の点をチェックします
        /// ・出力の上限数
        /// </summary>
        protected override void ConvertResult_ProgramingMissCheck()
        {
            // Each maximum is the number of entries that sheet's result list may hold. Changing a
            // sheet's layout means changing its limit here. The bracketed label identifies the
            // sheet to SheetDataCountCheck.
            int Max_申告書 = 48;
            SheetDataCountCheck(
                "[申告書(簡易課税)]",
                this.InnerResult.Results_申告書.Count,
                Max_申告書);

            // The breakdown sheet has the smallest limit here, at 19 entries.
            int Max_課税標準額等の内訳書 = 19;
            SheetDataCountCheck(
                "[課税標準額等の内訳書]",
                this.InnerResult.Results_課税標準額等の内訳書.Count,
                Max_課税標準額等の内訳書);

            // 付表４-(１) allows 57 entries, while 付表４-(２) below allows 55, so the two limits are set
            // separately.
            int Max_付表４_１ = 57;
            SheetDataCountCheck(
                "[付表４-(１)]",
                this.InnerResult.Results_付表４ー１.Count,
                Max_付表４_１);

            // 付表５-(１) and 付表５-(２) share the same limit of 154 but are checked separately.
            int Max_付表５_１ = 154;
            SheetDataCountCheck(
                "[付表５-(１)]",
                this.InnerResult.Results_付表５ー１.Count,
                Max_付表５_１);

            // The (２) lists are counted only when the result is flagged as containing old-rate
            // data. Without that flag they are not examined, however many entries they hold.
            if (this.CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                int Max_付表４_２ = 55;
                SheetDataCountCheck(
                    "[付表４-(２)]",
                    this.InnerResult.Results_付表４ー２.Count,
                    Max_付表４_２);

                int Max_付表５_２ = 154;
                SheetDataCountCheck(
                    "[付表５-(２)]",
                    this.InnerResult.Results_付表５ー２.Count,
                    Max_付表５_２);
            }
        }

        #region コンストラクタ
        /// <summary>
        /// オブジェクトを初期化します。
        /// </summary>
        public SimpleCalculator_R1(TaxCalcCondition condition)
            : base(condition)
        {
            // コンストラクタ内ではオーバーライド派生子クラスメソッド、
            // プロパティは使用出来ないので使用禁止です
            // （初期化があるため）

        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 積み上げ方式
        /// </summary>
        private 積み上げ方式 PileCalc
        {
            // Lazy read: the input is fetched and validated on the first access only. Every later
            // access returns the cached value, so a change to the input after that is not seen.
            get
            {
                // 遅延初期化
                if (!this.m_PileCalc.HasValue)
                {
                    // The value goes through int and then into the enum. An enum cast accepts any
                    // integer, which is why the explicit check below is needed.
                    積み上げ方式 backCalc = (積み上げ方式)(int)this.GetInputValue("積み上げ方式").Value;

                    // Only 原則 and 積上 are accepted. Any other number, including one a new enum
                    // member would take, stops the calculation here instead of computing under an
                    // unknown method.
                    if (backCalc != 積み上げ方式.原則
                        && backCalc != 積み上げ方式.積上)
                    {
                        throw new TaxCalcException("想定外の [積み上げ方式] です。仕様もしくは実装ミスが考えられます。");
                    }
                    // The value is cached only after it passes the check. An invalid input is
                    // never stored, so every later access reads it again and throws again.
                    this.m_PileCalc = backCalc;
                }
                return this.m_PileCalc.Value;
            }
        }

        /// <summary>
        /// 申告書
        /// </summary>
        private R1SimpleResult InnerResult
        {
            // Creates the R1SimpleResult on first use and stores it on CalcResult, so every access
            // in this class shares one result object.
            get
            {
                // 遅延初期化
                if (this.CalcResult.InnerResult == null)
                {
                    this.CalcResult.InnerResult = new R1SimpleResult();
                }

                // If CalcResult.InnerResult already holds an object of another type, this cast
                // throws InvalidCastException.
                return (R1SimpleResult)this.CalcResult.InnerResult;
            }
        }
        #endregion

        #region オーバーライドメソッド
        /// <summary>
        /// コンバートされるフラグの内容を稼働ログ出力用に編集します
        /// </summary>
        /// <returns></returns>
        protected override string GetFlagValueCore()
        {
            // Builds the text written to the operation log for the converted flags, one line per
            // flag.
            StringBuilder sb = new StringBuilder();

            // Reading PileCalc here triggers its lazy read and validation. Logging the flags can
            // therefore throw TaxCalcException when the pile method is unexpected.
            sb.AppendLine(string.Format("積み上げ方式：{0}", this.PileCalc));

            return sb.ToString();
        }

        /// <summary>
        /// Registers 11 tax-information inputs with keys 1 to 11 in call order. For example, 積み上げ方式
        /// is the ninth call and gets key 9, not the 16 shown in its trailing comment.
        /// </summary>
        public override void InitializeCalcCondition()
        {
            // Post-increment passes the current key and then advances it. Inserting or removing a
            // call shifts the key of every entry after it.
            short tableKeyROW = 1;

            AddTaxInfoDictionary(tableKeyROW++, "集計期間開始日"); // #28
            AddTaxInfoDictionary(tableKeyROW++, "集計期間終了日"); // #29
            AddTaxInfoDictionary(tableKeyROW++, "申告区分");       // #35
            AddTaxInfoDictionary(tableKeyROW++, "(中間申告時の)課税期間開始日"); // #34
            AddTaxInfoDictionary(tableKeyROW++, "(中間申告時の)課税期間終了日"); // #34
            AddTaxInfoDictionary(tableKeyROW++, "基準期間の課税売上高");         // #62
            AddTaxInfoDictionary(tableKeyROW++, "(修正申告時の)既確定税額");     // #79
            AddTaxInfoDictionary(tableKeyROW++, "(修正申告時の)既確定譲渡割額"); // #79
            AddTaxInfoDictionary(tableKeyROW++, "積み上げ方式");                 // #16
            AddTaxInfoDictionary(tableKeyROW++, "中間納付税額");                 // #48
            AddTaxInfoDictionary(tableKeyROW++, "中間納付譲渡割額");             // #61
        }

        /// <summary>
        /// Registers 132 amount rows with keys 1 to 132 in call order. For each industry there are
        /// B1, B3 and B4 rows for the tax-included, piled tax and tax-excluded amounts, then C1, C3
        /// and C4 rows for the tax-included amount only. D, E, F0 and H0 rows carry no industry.
        /// </summary>
        public override void InitializeTaxCategoryMoneys()
        {
            short tableKeyROW = 1;

            // Keys follow call order, not the trailing # comments. Those comments match only up to
            // #9.
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税込金額, 業種区分.第１業種); // #1
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.積上消費税額, 業種区分.第１業種); // #2
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税抜金額, 業種区分.第１業種);  // #3

            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税込金額, 業種区分.第１業種);   // #4
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.積上消費税額, 業種区分.第１業種); // #5
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税抜金額, 業種区分.第１業種);   // #6

            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税込金額, 業種区分.第１業種);   // #7
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.積上消費税額, 業種区分.第１業種); // #8
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税抜金額, 業種区分.第１業種);   // #9

            // #10 移管済み（積み上げ方式）

            AddTaxCategoryMoneys(tableKeyROW++, "C1", 金額種類.税込金額, 業種区分.第１業種); // #11
            // Because no call fills the #10 slot, keys here run one below the trailing comment. C1
            // for industry 1 gets key 10, C3 gets 11, and this holds through #133, which gets key
            // 132.
            AddTaxCategoryMoneys(tableKeyROW++, "C3", 金額種類.税込金額, 業種区分.第１業種); // #12
            AddTaxCategoryMoneys(tableKeyROW++, "C4", 金額種類.税込金額, 業種区分.第１業種); // #13

            // The second-industry block repeats the same nine B rows and three C rows, taking keys
            // 13 to 24.
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税込金額, 業種区分.第２業種); // #14
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.積上消費税額, 業種区分.第２業種); // #15
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税抜金額, 業種区分.第２業種); // #16

            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税込金額, 業種区分.第２業種);   // #17
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.積上消費税額, 業種区分.第２業種); // #18
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税抜金額, 業種区分.第２業種);   // #19

            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税込金額, 業種区分.第２業種);   // #20
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.積上消費税額, 業種区分.第２業種); // #21
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税抜金額, 業種区分.第２業種);   // #22

            AddTaxCategoryMoneys(tableKeyROW++, "C1", 金額種類.税込金額, 業種区分.第２業種); // #23
            AddTaxCategoryMoneys(tableKeyROW++, "C3", 金額種類.税込金額, 業種区分.第２業種); // #24
            AddTaxCategoryMoneys(tableKeyROW++, "C4", 金額種類.税込金額, 業種区分.第２業種); // #25

            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税込金額, 業種区分.第３業種); // #26
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.積上消費税額, 業種区分.第３業種); // #27
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税抜金額, 業種区分.第３業種); // #28

            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税込金額, 業種区分.第３業種);   // #29
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.積上消費税額, 業種区分.第３業種); // #30
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税抜金額, 業種区分.第３業種);   // #31

            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税込金額, 業種区分.第３業種);   // #32
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.積上消費税額, 業種区分.第３業種); // #33
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税抜金額, 業種区分.第３業種);   // #34

            AddTaxCategoryMoneys(tableKeyROW++, "C1", 金額種類.税込金額, 業種区分.第３業種); // #35
            AddTaxCategoryMoneys(tableKeyROW++, "C3", 金額種類.税込金額, 業種区分.第３業種); // #36
            AddTaxCategoryMoneys(tableKeyROW++, "C4", 金額種類.税込金額, 業種区分.第３業種); // #37

            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税込金額, 業種区分.第４業種); // #38
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.積上消費税額, 業種区分.第４業種); // #39
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税抜金額, 業種区分.第４業種); // #40

            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税込金額, 業種区分.第４業種);   // #41
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.積上消費税額, 業種区分.第４業種); // #42
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税抜金額, 業種区分.第４業種);   // #43

            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税込金額, 業種区分.第４業種);   // #44
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.積上消費税額, 業種区分.第４業種); // #45
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税抜金額, 業種区分.第４業種);   // #46

            AddTaxCategoryMoneys(tableKeyROW++, "C1", 金額種類.税込金額, 業種区分.第４業種); // #47
            AddTaxCategoryMoneys(tableKeyROW++, "C3", 金額種類.税込金額, 業種区分.第４業種); // #48
            AddTaxCategoryMoneys(tableKeyROW++, "C4", 金額種類.税込金額, 業種区分.第４業種); // #49

            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税込金額, 業種区分.第５業種); // #50
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.積上消費税額, 業種区分.第５業種); // #51
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税抜金額, 業種区分.第５業種); // #52

            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税込金額, 業種区分.第５業種);   // #53
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.積上消費税額, 業種区分.第５業種); // #54
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税抜金額, 業種区分.第５業種);   // #55

            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税込金額, 業種区分.第５業種);   // #56
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.積上消費税額, 業種区分.第５業種); // #57
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税抜金額, 業種区分.第５業種);   // #58

            AddTaxCategoryMoneys(tableKeyROW++, "C1", 金額種類.税込金額, 業種区分.第５業種); // #59
            AddTaxCategoryMoneys(tableKeyROW++, "C3", 金額種類.税込金額, 業種区分.第５業種); // #60
            AddTaxCategoryMoneys(tableKeyROW++, "C4", 金額種類.税込金額, 業種区分.第５業種); // #61

            // D, E, F0 and H0 rows use 業種区分.指定なし and only the tax-included amount. They take keys
            // 61 to 68, between the fifth and sixth industry blocks.
            AddTaxCategoryMoneys(tableKeyROW++, "D1", 金額種類.税込金額, 業種区分.指定なし); // #62
            AddTaxCategoryMoneys(tableKeyROW++, "D3", 金額種類.税込金額, 業種区分.指定なし); // #63
            AddTaxCategoryMoneys(tableKeyROW++, "D4", 金額種類.税込金額, 業種区分.指定なし); // #64

            AddTaxCategoryMoneys(tableKeyROW++, "E1", 金額種類.税込金額, 業種区分.指定なし); // #65
            AddTaxCategoryMoneys(tableKeyROW++, "E3", 金額種類.税込金額, 業種区分.指定なし); // #66
            AddTaxCategoryMoneys(tableKeyROW++, "E4", 金額種類.税込金額, 業種区分.指定なし); // #67

            // F0 and H0 have a single code each, unlike the D and E groups, which each take codes
            // 1, 3 and 4.
            AddTaxCategoryMoneys(tableKeyROW++, "F0", 金額種類.税込金額, 業種区分.指定なし); // #68

            AddTaxCategoryMoneys(tableKeyROW++, "H0", 金額種類.税込金額, 業種区分.指定なし); // #69

            // The sixth-industry block follows the industry-free rows, so its keys are 69 to 80
            // rather than following on from the fifth block.
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税込金額, 業種区分.第６業種); // #70
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.積上消費税額, 業種区分.第６業種); // #71
            AddTaxCategoryMoneys(tableKeyROW++, "B1", 金額種類.税抜金額, 業種区分.第６業種); // #72

            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税込金額, 業種区分.第６業種);   // #73
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.積上消費税額, 業種区分.第６業種); // #74
            AddTaxCategoryMoneys(tableKeyROW++, "B3", 金額種類.税抜金額, 業種区分.第６業種);   // #75

            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税込金額, 業種区分.第６業種);   // #76
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.積上消費税額, 業種区分.第６業種); // #77
            AddTaxCategoryMoneys(tableKeyROW++, "B4", 金額種類.税抜金額, 業種区分.第６業種);   // #78

            AddTaxCategoryMoneys(tableKeyROW++, "C1", 金額種類.税込金額, 業種区分.第６業種); // #79
            AddTaxCategoryMoneys(tableKeyROW++, "C3", 金額種類.税込金額, 業種区分.第６業種); // #80
            AddTaxCategoryMoneys(tableKeyROW++, "C4", 金額種類.税込金額, 業種区分.第６業種); // #81

            #region 付表４ー２用

            // The 付表４ー２ rows use codes 5 and 6 instead of 1, 3 and 4 and take keys 81 to 132. They
            // are registered unconditionally, even though the (２) sheet counts are checked only
            // when old-rate data exists.
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税込金額, 業種区分.第１業種); // #82
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.積上消費税額, 業種区分.第１業種); // #83
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税抜金額, 業種区分.第１業種);   // #84

            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税込金額, 業種区分.第１業種);   // #85
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.積上消費税額, 業種区分.第１業種); // #86
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税抜金額, 業種区分.第１業種);   // #87

            AddTaxCategoryMoneys(tableKeyROW++, "C5", 金額種類.税込金額, 業種区分.第１業種); // #88
            AddTaxCategoryMoneys(tableKeyROW++, "C6", 金額種類.税込金額, 業種区分.第１業種); // #89

            // Each industry here has six B rows (B5 and B6, three amount kinds each) and two C
            // rows. For example, industry 2 takes keys 89 to 96.
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税込金額, 業種区分.第２業種); // #90
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.積上消費税額, 業種区分.第２業種); // #91
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税抜金額, 業種区分.第２業種);   // #92

            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税込金額, 業種区分.第２業種);   // #93
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.積上消費税額, 業種区分.第２業種); // #94
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税抜金額, 業種区分.第２業種);   // #95

            AddTaxCategoryMoneys(tableKeyROW++, "C5", 金額種類.税込金額, 業種区分.第２業種); // #96
            AddTaxCategoryMoneys(tableKeyROW++, "C6", 金額種類.税込金額, 業種区分.第２業種); // #97

            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税込金額, 業種区分.第３業種); // #98
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.積上消費税額, 業種区分.第３業種); // #99
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税抜金額, 業種区分.第３業種);   // #100

            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税込金額, 業種区分.第３業種);   // #101
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.積上消費税額, 業種区分.第３業種); // #102
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税抜金額, 業種区分.第３業種);   // #103

            AddTaxCategoryMoneys(tableKeyROW++, "C5", 金額種類.税込金額, 業種区分.第３業種); // #104
            AddTaxCategoryMoneys(tableKeyROW++, "C6", 金額種類.税込金額, 業種区分.第３業種); // #105

            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税込金額, 業種区分.第４業種); // #106
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.積上消費税額, 業種区分.第４業種); // #107
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税抜金額, 業種区分.第４業種);   // #108

            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税込金額, 業種区分.第４業種);   // #109
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.積上消費税額, 業種区分.第４業種); // #110
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税抜金額, 業種区分.第４業種);   // #111

            AddTaxCategoryMoneys(tableKeyROW++, "C5", 金額種類.税込金額, 業種区分.第４業種); // #112
            AddTaxCategoryMoneys(tableKeyROW++, "C6", 金額種類.税込金額, 業種区分.第４業種); // #113

            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税込金額, 業種区分.第５業種); // #114
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.積上消費税額, 業種区分.第５業種); // #115
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税抜金額, 業種区分.第５業種);   // #116

            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税込金額, 業種区分.第５業種);   // #117
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.積上消費税額, 業種区分.第５業種); // #118
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税抜金額, 業種区分.第５業種);   // #119

            AddTaxCategoryMoneys(tableKeyROW++, "C5", 金額種類.税込金額, 業種区分.第５業種); // #120
            AddTaxCategoryMoneys(tableKeyROW++, "C6", 金額種類.税込金額, 業種区分.第５業種); // #121

            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税込金額, 業種区分.第６業種); // #122
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.積上消費税額, 業種区分.第６業種); // #123
            AddTaxCategoryMoneys(tableKeyROW++, "B5", 金額種類.税抜金額, 業種区分.第６業種);   // #124

            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税込金額, 業種区分.第６業種);   // #125
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.積上消費税額, 業種区分.第６業種); // #126
            AddTaxCategoryMoneys(tableKeyROW++, "B6", 金額種類.税抜金額, 業種区分.第６業種);   // #127

            AddTaxCategoryMoneys(tableKeyROW++, "C5", 金額種類.税込金額, 業種区分.第６業種); // #128
            AddTaxCategoryMoneys(tableKeyROW++, "C6", 金額種類.税込金額, 業種区分.第６業種); // #129

            // The industry-free rows for codes 5 and 6 close the sequence. D5 and D6 get keys 129
            // and 130, E5 and E6 get 131 and 132.
            AddTaxCategoryMoneys(tableKeyROW++, "D5", 金額種類.税込金額, 業種区分.指定なし); // #130
            AddTaxCategoryMoneys(tableKeyROW++, "D6", 金額種類.税込金額, 業種区分.指定なし); // #131

            AddTaxCategoryMoneys(tableKeyROW++, "E5", 金額種類.税込金額, 業種区分.指定なし); // #132
            AddTaxCategoryMoneys(tableKeyROW++, "E6", 金額種類.税込金額, 業種区分.指定なし); // #133

            #endregion
        }
        #endregion

        #region 計算メソッド群
        /// <summary>
        /// データセットを設定します。
        /// </summary>
        /// <param name="table">TaxCalcTable</param>
        public void SetTable(TaxCalcTable table)
        {
            // Replaces the table used by later calculations with the one given, as is.
            this.Table = table;
        }

        /// <summary>
        /// 計算項目を保持する内部クラスです。
        /// </summary>
        protected class CalcItem
        {
            /// <summary>
            /// An immutable holder: all three values are fixed at construction and exposed through
            /// get-only properties. The first two may be null.
            /// </summary>
            public CalcItem(decimal? valueX, decimal? valueY, int valueZ)
            {
                this.ValueX = valueX;
                this.ValueY = valueY;
                this.ValueZ = valueZ;
            }

            public decimal? ValueX { get; }

            public decimal? ValueY { get; }

            public int ValueZ { get; }
        }

        /// <summary>
        /// データ値とテーブルキーを保持する内部クラスです。
        /// </summary>
        protected class ValueAndTableKey
        {
            /// <summary>
            /// Pairs an int value with a short key, the same key type that the Initialize methods
            /// assign to registered rows.
            /// </summary>
            public int Value { get; }

            public short TableKey { get; }

            /// <summary>
            /// Both values are fixed here. The get-only properties cannot be changed afterwards.
            /// </summary>
            public ValueAndTableKey(int value, short tableKey)
            {
                this.Value = value;
                this.TableKey = tableKey;
            }
        }
        #endregion
    }
}
