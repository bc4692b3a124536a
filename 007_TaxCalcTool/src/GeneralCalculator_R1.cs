/*
 * Fills a numbered result table for a tax calculation, with one protected virtual Calc_Case_N
 * method per table entry, each returning a nullable decimal. Leaf cases get amounts for named
 * cells such as "B1" or "C4" through base-class helpers, or read raw inputs by key. Later cases
 * only combine earlier entries of Table with Operator arithmetic, so an entry must hold its value
 * before any case that reads it is evaluated. Declaration order does not follow that dependency
 * order; Case_107, for instance, reads Table[111]. Table[391], derived from Table[311], switches
 * several 400-series cases between two input sources, while SalePileCalc and StockPileCalc each
 * turn a pair of competing results into one value.
 */
namespace TaxCalcTool
{
    internal partial class GeneralCalculator_R1 : GeneralCalculatorBase
    {
        /// <summary>
        /// Cases 1 to 15 repeat one three-step pattern per cell, starting here with "B1": an amount
        /// from a Calc_税込金額 helper whose numeric suffix differs per cell, the matching Get_税抜金額,
        /// and then a case handing both results to SalePileCalc.GetValue.
        /// </summary>
        protected virtual decimal? Calc_Case_1() => this.Calc_税込金額_100_103("B1", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_2() => this.Get_税抜金額("B1", 業種区分.指定なし);

        /// <summary>
        /// Relies on Table[1] and Table[2] already holding their results; each later GetValue case
        /// reads the two entries just before it, so Case_15, for example, reads Table[13] and
        /// Table[14].
        /// </summary>
        protected virtual decimal? Calc_Case_3() => this.SalePileCalc.GetValue(this.Table[1], this.Table[2]);

        protected virtual decimal? Calc_Case_4() => this.Calc_税込金額_100_105("B3", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_5() => this.Get_税抜金額("B3", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_6() => this.SalePileCalc.GetValue(this.Table[4], this.Table[5]);

        protected virtual decimal? Calc_Case_7() => this.Calc_税込金額_100_108("B4", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_8() => this.Get_税抜金額("B4", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_9() => this.SalePileCalc.GetValue(this.Table[7], this.Table[8]);

        protected virtual decimal? Calc_Case_10() => this.Calc_税込金額_100_108("B6", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_11() => this.Get_税抜金額("B6", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_12() => this.SalePileCalc.GetValue(this.Table[10], this.Table[11]);

        protected virtual decimal? Calc_Case_13() => this.Calc_税込金額_100_110("B5", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_14() => this.Get_税抜金額("B5", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_15() => this.SalePileCalc.GetValue(this.Table[13], this.Table[14]);

        /// <summary>
        /// Cases 101 to 111 take each "C" cell through two helper forms. The first-form results
        /// land in 101, 103, 105, 108 and 110, which Cases 301 to 313 subtract. The second-form
        /// results land in 102, 104, 106, 109 and 111, which the totals below add up.
        /// </summary>
        protected virtual decimal? Calc_Case_101() => this.Calc_税込金額_100_103("C1", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_102() => this.Calc_税込金額_3_103("C1", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_103() => this.Calc_税込金額_100_105("C3", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_104() => this.Calc_税込金額_4_105("C3", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_105() => this.Calc_税込金額_100_108("C4", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_106() => this.Calc_税込金額_63_1080("C4", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_108() => this.Calc_税込金額_100_108("C6", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_109() => this.Calc_税込金額_624_10800("C6", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_110() => this.Calc_税込金額_100_110("C5", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_111() => this.Calc_税込金額_78_1100("C5", 業種区分.指定なし);

        /// <summary>
        /// Total over all five second-form "C" results, while Case_112 adds only the first three.
        /// The same five-versus-three split recurs in 204/211, 208/214, 304/314, 517/531, 518/532,
        /// 725/743 and 726/744.
        /// </summary>
        protected virtual decimal? Calc_Case_107() => Operator.SafeAdd(this.Table[102], this.Table[104], this.Table[106], this.Table[109], this.Table[111]);

        protected virtual decimal? Calc_Case_112() => Operator.SafeAdd(this.Table[102], this.Table[104], this.Table[106]);

        /// <summary>
        /// The "D" and "E" cells go only through the second helper form, so no subtraction case
        /// reads them; 204/211 and 208/214 total them.
        /// </summary>
        protected virtual decimal? Calc_Case_201() => this.Calc_税込金額_3_103("D1", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_202() => this.Calc_税込金額_4_105("D3", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_203() => this.Calc_税込金額_63_1080("D4", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_209() => this.Calc_税込金額_624_10800("D6", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_210() => this.Calc_税込金額_78_1100("D5", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_204() => Operator.SafeAdd(this.Table[201], this.Table[202], this.Table[203], this.Table[209], this.Table[210]);

        protected virtual decimal? Calc_Case_211() => Operator.SafeAdd(this.Table[201], this.Table[202], this.Table[203]);

        protected virtual decimal? Calc_Case_205() => this.Calc_税込金額_3_103("E1", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_206() => this.Calc_税込金額_4_105("E3", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_207() => this.Calc_税込金額_63_1080("E4", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_212() => this.Calc_税込金額_624_10800("E6", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_213() => this.Calc_税込金額_78_1100("E5", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_208() => Operator.SafeAdd(this.Table[205], this.Table[206], this.Table[207], this.Table[212], this.Table[213]);

        protected virtual decimal? Calc_Case_214() => Operator.SafeAdd(this.Table[205], this.Table[206], this.Table[207]);

        /// <summary>
        /// Subtracts the first-form "C1" amount from the B1 result chosen in Case_3; Cases 302,
        /// 303, 312 and 313 do the same for the "3", "4", "6" and "5" cells.
        /// </summary>
        protected virtual decimal? Calc_Case_301() => Operator.SafeSub(this.Table[3], this.Table[101]);

        protected virtual decimal? Calc_Case_302() => Operator.SafeSub(this.Table[6], this.Table[103]);

        protected virtual decimal? Calc_Case_303() => Operator.SafeSub(this.Table[9], this.Table[105]);

        protected virtual decimal? Calc_Case_312() => Operator.SafeSub(this.Table[12], this.Table[108]);

        protected virtual decimal? Calc_Case_313() => Operator.SafeSub(this.Table[15], this.Table[110]);

        protected virtual decimal? Calc_Case_304() => Operator.SafeAdd(this.Table[301], this.Table[302], this.Table[303], this.Table[312], this.Table[313]);

        protected virtual decimal? Calc_Case_314() => Operator.SafeAdd(this.Table[301], this.Table[302], this.Table[303]);

        /// <summary>
        /// CalcSub_税込金額 gets a different pair of cell names in each of Cases 305, 306 and 308,
        /// while Case_307 uses the single cell "X0" with its own helper.
        /// </summary>
        protected virtual decimal? Calc_Case_305() => this.CalcSub_税込金額("F0", "H0");

        protected virtual decimal? Calc_Case_306() => this.CalcSub_税込金額("ｱ0", "ｲ0");

        protected virtual decimal? Calc_Case_307() => this.Calc_税込金額_5_100("X0", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_308() => this.CalcSub_税込金額("A0", "G0");

        /// <summary>
        /// Case_309 adds 304 to 306 and Case_310 adds 304 to 308, each sum passed through
        /// Operator.MinusIsZero; Case_311 then divides the first result by the second.
        /// </summary>
        protected virtual decimal? Calc_Case_309() => Operator.MinusIsZero(Operator.SafeAdd(this.Table[304], this.Table[305], this.Table[306]));

        protected virtual decimal? Calc_Case_310() => Operator.MinusIsZero(Operator.SafeAdd(this.Table[304], this.Table[305], this.Table[306], this.Table[307], this.Table[308]));

        /// <summary>
        /// Builds a ratio of Table[309] over Table[310] with two shortcuts. A missing or zero
        /// numerator gives 0; after that, a missing or zero denominator gives 1, so SafeDiv is
        /// never reached with a zero divisor. Otherwise the quotient goes through RoundDown4Digits
        /// and is capped at 1. Example: 2 over 3 gives 0.666…, which that helper rounds and
        /// returns; 5 over 4 gives 1.25, which is greater than 1.0, so 1 is returned.
        /// </summary>
        protected virtual decimal? Calc_Case_311()
        {
            var Case_1 = 1;
            if (!Operator.HasValueNotZero(this.Table[309]))
            {
                return 0M;
            }

            // Because this test comes second, a zero numerator and a zero denominator together
            // give 0, not 1.
            if (!Operator.HasValueNotZero(this.Table[310]))
            {
                return Case_1;
            }

            var rate = Operator.SafeDiv(this.Table[309], this.Table[310]);
            rate = Operator.RoundDown4Digits(rate);

            return Operator.GreaterThan(rate, 1.0M) ? Case_1 : rate;
        }

        /// <summary>
        /// Stores the result of Get_特定課税仕入に係る計算の要否 for Table[311]. Cases 401, 403, 407 and 409
        /// compare this entry with 1 and 2 to pick their source.
        /// </summary>
        protected virtual decimal? Calc_Case_391()
        {
            return this.Get_特定課税仕入に係る計算の要否(this.Table[311]);
        }

        /// <summary>
        /// Reports whether any 前課税期間以前の特定課税仕入の返還額 input is present and nonzero, by running
        /// HasValuesNotZero over a fixed six-slot array.
        /// </summary>
        protected override bool Exists_前課税期間以前の特定課税仕入の返還額()
        {
            var inputValues = new decimal?[6];
            // With 個別対応方式 all six keys are read, three categories at 8% and at 10%. Otherwise only
            // the two 共通のみ keys fill slots 0 and 1, and slots 2 to 5 keep the array default of
            // null.
            if (this.InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式)
            {
                inputValues[0] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%");
                inputValues[1] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ8%");
                inputValues[2] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額非課税のみ8%");
                inputValues[3] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ10%");
                inputValues[4] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ10%");
                inputValues[5] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額非課税のみ10%");
            }
            else
            {
                inputValues[0] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%");
                inputValues[1] = this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ10%");
            }

            return Operator.HasValuesNotZero(inputValues);
        }

        /// <summary>
        /// Gives the sum of three Get_税抜金額 cells only when Table[391] equals 1. Any other value,
        /// including null, gives null, because the lifted comparison of a null decimal? with 1 is
        /// false.
        /// </summary>
        protected virtual decimal? Calc_Case_401()
        {
            var Case_1 = 1;
            return Table[391] == Case_1 ? Operator.SafeAdd(
                this.Get_税抜金額("ｺ4", 業種区分.指定なし),
                this.Get_税抜金額("ｽ4", 業種区分.指定なし),
                this.Get_税抜金額("ﾀ4", 業種区分.指定なし)) : null;
        }

        /// <summary>
        /// Applies CalcHelper_63_1000 to Table[401]; Case_404 applies the same helper to
        /// Table[403], so 405 and 406 are the differences between the two bases and between the two
        /// helper results.
        /// </summary>
        protected virtual decimal? Calc_Case_402() => CalculatorBase.CalcHelper_63_1000(Table[401]);

        /// <summary>
        /// Chooses its source by Table[391]. A value of 1 sums three Get_税抜金額 cells; 2 reads the 8%
        /// 前課税期間以前の特定課税仕入の返還額 inputs, summing three keys under 個別対応方式 and taking only the 共通のみ key
        /// otherwise; any other value returns null. These keys match the 8% slots that
        /// Exists_前課税期間以前の特定課税仕入の返還額 checks.
        /// </summary>
        protected virtual decimal? Calc_Case_403()
        {
            var Case_1 = 1; var Case_2 = 2;
            if (this.Table[391] == Case_1)
            {
                return Operator.SafeAdd(
                    this.Get_税抜金額("ｻ4", 業種区分.指定なし),
                    this.Get_税抜金額("ｾ4", 業種区分.指定なし),
                    this.Get_税抜金額("ﾁ4", 業種区分.指定なし));
            }

            if (this.Table[391] == Case_2)
            {
                return this.InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式 ? Operator.SafeAdd(
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%"),
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ8%"),
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額非課税のみ8%")) :
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%");
            }

            return null;
        }

        protected virtual decimal? Calc_Case_404() => CalculatorBase.CalcHelper_63_1000(Table[403]);

        protected virtual decimal? Calc_Case_405() => Operator.SafeSub(Table[401], Table[403]);

        protected virtual decimal? Calc_Case_406() => Operator.SafeSub(Table[402], Table[404]);

        /// <summary>
        /// Same gate on Table[391] as Case_401, but over the "5" cells; Cases 408 to 412 mirror 402
        /// to 406 using the 78_1000 helper and the 10% keys.
        /// </summary>
        protected virtual decimal? Calc_Case_407()
        {
            var Case_1 = 1;
            return Table[391] == Case_1 ? Operator.SafeAdd(
                this.Get_税抜金額("ｺ5", 業種区分.指定なし),
                this.Get_税抜金額("ｽ5", 業種区分.指定なし),
                this.Get_税抜金額("ﾀ5", 業種区分.指定なし))
                : null;
        }

        protected virtual decimal? Calc_Case_408() => CalculatorBase.CalcHelper_78_1000(Table[407]);

        protected virtual decimal? Calc_Case_409()
        {
            var Case_1 = 1; var Case_2 = 2;
            if (this.Table[391] == Case_1)
            {
                return Operator.SafeAdd(
                    this.Get_税抜金額("ｻ5", 業種区分.指定なし),
                    this.Get_税抜金額("ｾ5", 業種区分.指定なし),
                    this.Get_税抜金額("ﾁ5", 業種区分.指定なし));
            }

            if (this.Table[391] == Case_2)
            {
                return this.InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式 ? Operator.SafeAdd(
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ10%"),
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ10%"),
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額非課税のみ10%")) :
                    this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ10%");
            }

            return null;
        }

        protected virtual decimal? Calc_Case_410() => CalculatorBase.CalcHelper_78_1000(Table[409]);

        protected virtual decimal? Calc_Case_411() => Operator.SafeSub(Table[407], Table[409]);

        protected virtual decimal? Calc_Case_412() => Operator.SafeSub(Table[408], Table[410]);

        /// <summary>
        /// Case 413 adds the two base differences, 414 copies Table[401] alone, 415 adds the helper
        /// results of the two 返還額-side amounts (404 and 410), and 416 adds the two helper-result
        /// differences.
        /// </summary>
        protected virtual decimal? Calc_Case_413() => Operator.SafeAdd(Table[405], Table[411]);

        protected virtual decimal? Calc_Case_414() => Table[401];

        protected virtual decimal? Calc_Case_415() => Operator.SafeAdd(Table[404], Table[410]);

        protected virtual decimal? Calc_Case_416() => Operator.SafeAdd(Table[406], Table[412]);

        /// <summary>
        /// Cases 501 to 530 repeat one pattern per cell group. The B-side result from Case_3, 6, 9,
        /// 12 or 15 is cut with RoundDown1k and fed to a CalcHelper, a 積上 amount comes from the
        /// cell, and SalePileCalc.GetValue turns the two into one value.
        /// </summary>
        protected virtual decimal? Calc_Case_501() => Operator.RoundDown1k(Table[3]);

        protected virtual decimal? Calc_Case_502() => CalculatorBase.CalcHelper_3_100(Table[501]);

        protected virtual decimal? Calc_Case_503() => this.Get_積上消費税額("B1", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_504() => this.SalePileCalc.GetValue(Table[502], Table[503]);

        protected virtual decimal? Calc_Case_505() => Operator.RoundDown1k(Table[6]);

        protected virtual decimal? Calc_Case_506() => CalculatorBase.CalcHelper_4_100(Table[505]);

        protected virtual decimal? Calc_Case_507() => this.Calc_積上消費税額_4_5("B3", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_508() => this.SalePileCalc.GetValue(Table[506], Table[507]);

        protected virtual decimal? Calc_Case_509() => Operator.RoundDown1k(Table[9]);

        /// <summary>
        /// For the "4" group the Table[401] amount is folded in. Case 511 rounds the sum of
        /// Table[9] and Table[401] once, which can differ from adding 509 and 510: if RoundDown1k
        /// drops the part below 1,000, then 1,500 and 700 give 1,000 plus 0 separately but 2,000
        /// together. Only 511 feeds 512 and the total 517.
        /// </summary>
        protected virtual decimal? Calc_Case_510() => Operator.RoundDown1k(Table[401]);

        protected virtual decimal? Calc_Case_511() => Operator.RoundDown1k(Operator.SafeAdd(Table[9], Table[401]));

        protected virtual decimal? Calc_Case_512() => CalculatorBase.CalcHelper_63_1000(Table[511]);

        /// <summary>
        /// The 積上 side of the "4" group adds Case_513's cell amount to the helper result on the
        /// separately rounded Table[510], and 516 compares that with 512.
        /// </summary>
        protected virtual decimal? Calc_Case_513() => this.Calc_積上消費税額_63_80("B4", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_514() => CalculatorBase.CalcHelper_63_1000(Table[510]);

        protected virtual decimal? Calc_Case_515() => Operator.SafeAdd(Table[513], Table[514]);

        protected virtual decimal? Calc_Case_516() => this.SalePileCalc.GetValue(Table[512], Table[515]);

        protected virtual decimal? Calc_Case_519() => Operator.RoundDown1k(Table[12]);

        protected virtual decimal? Calc_Case_520() => CalculatorBase.CalcHelper_624_10000(Table[519]);

        protected virtual decimal? Calc_Case_521() => this.Calc_積上消費税額_624_800("B6", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_522() => this.SalePileCalc.GetValue(Table[520], Table[521]);

        protected virtual decimal? Calc_Case_523() => Operator.RoundDown1k(Table[15]);

        /// <summary>
        /// Cases 523 to 530 repeat the 509 to 516 pattern for the "5" group, using Table[15],
        /// Table[407] and the 78 helpers.
        /// </summary>
        protected virtual decimal? Calc_Case_524() => Operator.RoundDown1k(Table[407]);

        protected virtual decimal? Calc_Case_525() => Operator.RoundDown1k(Operator.SafeAdd(Table[15], Table[407]));

        protected virtual decimal? Calc_Case_526() => CalculatorBase.CalcHelper_78_1000(Table[525]);

        protected virtual decimal? Calc_Case_527() => this.Calc_積上消費税額_78_100("B5", 業種区分.指定なし);

        protected virtual decimal? Calc_Case_528() => CalculatorBase.CalcHelper_78_1000(Table[524]);

        protected virtual decimal? Calc_Case_529() => Operator.SafeAdd(Table[527], Table[528]);

        protected virtual decimal? Calc_Case_530() => this.SalePileCalc.GetValue(Table[526], Table[529]);

        /// <summary>
        /// Case 517 totals the rounded bases and 518 the values returned by GetValue across all
        /// five groups; 531 and 532 cover only the first three.
        /// </summary>
        protected virtual decimal? Calc_Case_517() => Operator.SafeAdd(Table[501], Table[505], Table[511], Table[519], Table[525]);

        protected virtual decimal? Calc_Case_518() => Operator.SafeAdd(Table[504], Table[508], Table[516], Table[522], Table[530]);

        protected virtual decimal? Calc_Case_531() => Operator.SafeAdd(Table[501], Table[505], Table[511]);

        protected virtual decimal? Calc_Case_532() => Operator.SafeAdd(Table[504], Table[508], Table[516]);

        /// <summary>
        /// Cases 601 to 607 copy the second-form "C" results; for the "4" and "5" cells they add
        /// the helper results 404 and 410. Cases 604 and 607 add them onto the totals 107 and 112,
        /// where 415 already sums 404 and 410.
        /// </summary>
        protected virtual decimal? Calc_Case_601() => Table[102];

        protected virtual decimal? Calc_Case_602() => Table[104];

        protected virtual decimal? Calc_Case_603() => Operator.SafeAdd(Table[106], Table[404]);

        protected virtual decimal? Calc_Case_605() => Table[109];

        protected virtual decimal? Calc_Case_606() => Operator.SafeAdd(Table[111], Table[410]);

        protected virtual decimal? Calc_Case_604() => Operator.SafeAdd(Table[107], Table[415]);

        protected virtual decimal? Calc_Case_607() => Operator.SafeAdd(Table[112], Table[404]);

        /// <summary>
        /// Cases 701 to 742 run the purchase-side pattern per group. CalcAdd_税込金額 sums the Q/S/U
        /// cells and a CalcHelper is applied to that sum, the 積上 sum of the same cells is taken,
        /// and StockPileCalc.GetValue turns the two into one value. The R/T/V cells are summed and
        /// run through the same helper, and both results are subtracted from the Q/S/U figures.
        /// </summary>
        protected virtual decimal? Calc_Case_701() => this.CalcAdd_税込金額("Q1", "S1", "U1");

        protected virtual decimal? Calc_Case_702() => CalculatorBase.CalcHelper_3_103(Table[701]);

        /// <summary>
        /// For the "1" group the 積上 sum is used as it is, while Cases 711, 719, 729 and 737 first
        /// pass their 積上 sum through a CalcHelper.
        /// </summary>
        protected virtual decimal? Calc_Case_703() => this.CalcAdd_積上消費税額("Q1", "S1", "U1");

        protected virtual decimal? Calc_Case_704() => this.StockPileCalc.GetValue(Table[702], Table[703]);

        protected virtual decimal? Calc_Case_705() => this.CalcAdd_税込金額("R1", "T1", "V1");

        protected virtual decimal? Calc_Case_706() => CalculatorBase.CalcHelper_3_103(Table[705]);

        protected virtual decimal? Calc_Case_707() => Operator.SafeSub(Table[701], Table[705]);

        protected virtual decimal? Calc_Case_708() => Operator.SafeSub(Table[704], Table[706]);

        protected virtual decimal? Calc_Case_709() => this.CalcAdd_税込金額("Q3", "S3", "U3");

        protected virtual decimal? Calc_Case_710() => CalculatorBase.CalcHelper_4_105(Table[709]);

        protected virtual decimal? Calc_Case_711() => CalculatorBase.CalcHelper_4_5(this.CalcAdd_積上消費税額("Q3", "S3", "U3"));

        protected virtual decimal? Calc_Case_712() => this.StockPileCalc.GetValue(Table[710], Table[711]);

        protected virtual decimal? Calc_Case_713() => this.CalcAdd_税込金額("R3", "T3", "V3");

        protected virtual decimal? Calc_Case_714() => CalculatorBase.CalcHelper_4_105(Table[713]);

        protected virtual decimal? Calc_Case_715() => Operator.SafeSub(Table[709], Table[713]);

        protected virtual decimal? Calc_Case_716() => Operator.SafeSub(Table[712], Table[714]);

        protected virtual decimal? Calc_Case_717() => this.CalcAdd_税込金額("Q4", "S4", "U4");

        protected virtual decimal? Calc_Case_718() => CalculatorBase.CalcHelper_63_1080(Table[717]);

        protected virtual decimal? Calc_Case_719() => CalculatorBase.CalcHelper_63_80(this.CalcAdd_積上消費税額("Q4", "S4", "U4"));

        protected virtual decimal? Calc_Case_720() => this.StockPileCalc.GetValue(Table[718], Table[719]);

        protected virtual decimal? Calc_Case_721() => this.CalcAdd_税込金額("R4", "T4", "V4");

        protected virtual decimal? Calc_Case_722() => CalculatorBase.CalcHelper_63_1080(Table[721]);

        protected virtual decimal? Calc_Case_723() => Operator.SafeSub(Table[717], Table[721]);

        protected virtual decimal? Calc_Case_724() => Operator.SafeSub(Table[720], Table[722]);

        protected virtual decimal? Calc_Case_727() => this.CalcAdd_税込金額("Q6", "S6", "U6");

        protected virtual decimal? Calc_Case_728() => CalculatorBase.CalcHelper_624_10800(Table[727]);

        protected virtual decimal? Calc_Case_729() => CalculatorBase.CalcHelper_624_800(this.CalcAdd_積上消費税額("Q6", "S6", "U6"));

        protected virtual decimal? Calc_Case_730() => this.StockPileCalc.GetValue(Table[728], Table[729]);

        protected virtual decimal? Calc_Case_731() => this.CalcAdd_税込金額("R6", "T6", "V6");

        protected virtual decimal? Calc_Case_732() => CalculatorBase.CalcHelper_624_10800(Table[731]);

        protected virtual decimal? Calc_Case_733() => Operator.SafeSub(Table[727], Table[731]);

        protected virtual decimal? Calc_Case_734() => Operator.SafeSub(Table[730], Table[732]);

        protected virtual decimal? Calc_Case_735() => this.CalcAdd_税込金額("Q5", "S5", "U5");

        protected virtual decimal? Calc_Case_736() => CalculatorBase.CalcHelper_78_1100(Table[735]);

        protected virtual decimal? Calc_Case_737() => CalculatorBase.CalcHelper_78_100(this.CalcAdd_積上消費税額("Q5", "S5", "U5"));

        protected virtual decimal? Calc_Case_738() => this.StockPileCalc.GetValue(Table[736], Table[737]);

        protected virtual decimal? Calc_Case_739() => this.CalcAdd_税込金額("R5", "T5", "V5");

        protected virtual decimal? Calc_Case_740() => CalculatorBase.CalcHelper_78_1100(Table[739]);

        protected virtual decimal? Calc_Case_741() => Operator.SafeSub(Table[735], Table[739]);

        protected virtual decimal? Calc_Case_742() => Operator.SafeSub(Table[738], Table[740]);

        /// <summary>
        /// Cases 725 and 726 total the base and tax differences over all five groups; 743 and 744
        /// cover only the first three.
        /// </summary>
        protected virtual decimal? Calc_Case_725() => Operator.SafeAdd(Table[707], Table[715], Table[723], Table[733], Table[741]);

        protected virtual decimal? Calc_Case_726() => Operator.SafeAdd(Table[708], Table[716], Table[724], Table[734], Table[742]);

        protected virtual decimal? Calc_Case_743() => Operator.SafeAdd(Table[707], Table[715], Table[723]);

        protected virtual decimal? Calc_Case_744() => Operator.SafeAdd(Table[708], Table[716], Table[724]);

        /// <summary>
        /// Case 801 is read under either method, but 802 and 803 return null unless
        /// InputTaxCreditType is 個別対応方式, so in that case 804 receives nulls for them.
        /// </summary>
        protected virtual decimal? Calc_Case_801() => this.GetInputValue("課税貨物に係る消費税額_共通のみ3%");

        protected virtual decimal? Calc_Case_802()
        {
            return this.InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式 ? this.GetInputValue("課税貨物に係る消費税額_課税のみ3%") : (decimal?)null;
        }

        protected virtual decimal? Calc_Case_803()
        {
            return this.InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式 ? this.GetInputValue("課税貨物に係る消費税額_非課税のみ3%") : (decimal?)null;
        }

        protected virtual decimal? Calc_Case_804() => Operator.SafeAdd(Table[801], Table[802], Table[803]);
    }
}
