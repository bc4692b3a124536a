/*
 * Fills a numbered table of nullable decimals (this.Table) from input amounts, then copies chosen
 * table entries into per-sheet result collections. The inputs are registered by name and by code,
 * amount kind and 業種区分. InitializeCalcCondition registers eleven named inputs and
 * InitializeTaxCategoryMoneys registers eighty amount slots. CalculateCore then runs the formula
 * groups in ascending order, and each group reads entries written by earlier groups, so a step
 * moved above the entries it reads would see them unset. CalculateCore also sets
 * CalcResult.ContainsOldTax, and ConvertResultCore and ConvertResult_ProgramingMissCheck branch on
 * it, so calculation must run before conversion. AddResultCore puts each converted value into the
 * SimpleResult that InnerResult holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TaxCalcTool
{
    /// <summary>
    /// Calculator built on CalculatorBase that overrides the initialization, calculation,
    /// conversion and check hooks. It keeps no fields of its own: all working state lives in the
    /// inherited Table and CalcResult, and the nested CalcItem and CompareValueAndKey types only
    /// carry keys used to pick one result among several candidate table entries.
    /// </summary>
    internal sealed class SimpleCalculator_H27 : CalculatorBase
    {
        /// <summary>
        /// Only hands the condition to the base class; no table or result work happens at
        /// construction, so Table and CalcResult.InnerResult are filled later by the overridden
        /// hooks.
        /// </summary>
        public SimpleCalculator_H27(TaxCalcCondition condition)
            : base(condition)
        {
        }

        /// <summary>
        /// Reads the "積み上げ方式" input on every access rather than caching it, so each `if`/`else if`
        /// pair in CalculateCore may read the input twice. Because the getter returns only 原則 or 積上
        /// and throws for anything else, every such pair in CalculateCore takes exactly one branch
        /// and no table entry selected this way is left unassigned.
        /// </summary>
        private 積み上げ方式 PileCalc
        {
            get
            {
                // The raw input is cast straight to the enum; the check below is what rejects
                // values that fall outside the two members this calculator handles.
                var value = (積み上げ方式)GetInputValue("積み上げ方式").Value;
                // Any enum value other than the two handled members, including a value that has no
                // named member, reaches the throw, so an unexpected setting stops the whole
                // calculation instead of silently leaving entries such as Table[3] or Table[7]
                // unset.
                if (value != 積み上げ方式.原則
                    && value != 積み上げ方式.積上)
                {
                    throw new TaxCalcException("想定外の [積み上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }

                return value;
            }
        }

        /// <summary>
        /// Lazily creates the SimpleResult on first use and stores it on CalcResult, so
        /// AddResultCore and ConvertResult_ProgramingMissCheck share one instance across calls. The
        /// cast on return assumes that anything already stored in CalcResult.InnerResult is a
        /// SimpleResult.
        /// </summary>
        private SimpleResult InnerResult
        {
            get
            {
                // A null InnerResult is replaced once; later reads reuse the same object, so
                // results added by earlier AddResultCore calls are kept.
                if (this.CalcResult.InnerResult == null)
                {
                    this.CalcResult.InnerResult = new SimpleResult();
                }
                return (SimpleResult)this.CalcResult.InnerResult;
            }
        }

        /// <summary>
        /// Produces the flag text from the current 積み上げ方式 value. Because it goes through PileCalc,
        /// an unsupported setting throws here as well, not only during calculation.
        /// </summary>
        protected override string GetFlagValueCore()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(String.Format("積み上げ方式：{0}", this.PileCalc));
            return sb.ToString();
        }

        /// <summary>
        /// Registers the named inputs with keys 1 to 11 in the order written; because `key++` is a
        /// post-increment, the first call gets 1 and the last gets 11. CalculateCore and PileCalc
        /// later look several of these up by the same name strings ("積み上げ方式", "中間納付税額", "中間納付譲渡割額",
        /// "(修正申告時の)既確定税額", "(修正申告時の)既確定譲渡割額", "基準期間の課税売上高"), so renaming one here breaks those
        /// reads. Inserting a line shifts the keys of every later entry.
        /// </summary>
        public override void InitializeCalcCondition()
        {
            // Starting at 1 and post-incrementing ties each input to a fixed key in call order, so
            // the order of the calls below is part of the data layout.
            short key = 1;

            AddTaxInfoDictionary(key++, "集計期間開始日");              //Table[1] {yyyyMMdd 形式で取得する}

            AddTaxInfoDictionary(key++, "集計期間終了日");              //Table[2] {yyyyMMdd 形式で取得する}

            AddTaxInfoDictionary(key++, "申告区分");                    //Table[3] // 1:Normal、2:Revise、3:Interim

            AddTaxInfoDictionary(key++, "(中間申告時の)課税期間開始日");     //Table[4] {yyyyMMdd 形式で取得する}

            AddTaxInfoDictionary(key++, "(中間申告時の)課税期間終了日");     //Table[5] {yyyyMMdd 形式で取得する}

            AddTaxInfoDictionary(key++, "基準期間の課税売上高");         //Table[6]

            AddTaxInfoDictionary(key++, "(修正申告時の)既確定税額");   //Table[7]

            AddTaxInfoDictionary(key++, "(修正申告時の)既確定譲渡割額");   //Table[8]

            // The 積み上げ方式 input registered here is the value that PileCalc reads and validates.
            AddTaxInfoDictionary(key++, "積み上げ方式");                        //Table[9]  1:下限方式、2:積上方式

            AddTaxInfoDictionary(key++, "中間納付税額");                        //Table[10]

            AddTaxInfoDictionary(key++, "中間納付譲渡割額");             //Table[11]
        }

        /// <summary>
        /// Registers 80 amount slots with keys 1 to 80. Each of the six 業種区分 gets twelve slots: B1,
        /// B3 and B4 in three amount kinds each (nine), plus C1, C3 and C4 as 税込金額. Eight more
        /// slots under 指定なし hold D1, D3, D4, E1, E3, E4, F0 and H0. Worked keys: 第１業種 takes 1–12,
        /// 第２業種 13–24, 第３業種 25–36, 第４業種 37–48, 第５業種 49–60, D 61–63, E 64–66, F0 67, H0 68, and 第６業種
        /// 69–80.
        /// </summary>
        public override void InitializeTaxCategoryMoneys()
        {
            // saveCount only seeds key; the sequence is driven entirely by the post-increments
            // below.
            short saveCount = 1;
            short key = saveCount;

            //計算式１
            AddTaxCategoryMoneys(key++, "B1", 金額種類.税込金額, 業種区分.第１業種);

            // Within each business group the order is 税込金額, 積上消費税額, 税抜金額 for each of B1, B3 and
            // B4, followed by the three C codes; CalculateCore reads all three kinds for the B
            // codes but only 税込金額 for the C codes.
            AddTaxCategoryMoneys(key++, "B1", 金額種類.積上消費税額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.税抜金額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税込金額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.積上消費税額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税抜金額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税込金額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.積上消費税額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税抜金額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "C1", 金額種類.税込金額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "C3", 金額種類.税込金額, 業種区分.第１業種);

            AddTaxCategoryMoneys(key++, "C4", 金額種類.税込金額, 業種区分.第１業種);


            //計算式２
            AddTaxCategoryMoneys(key++, "B1", 金額種類.税込金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.積上消費税額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.税抜金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税込金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.積上消費税額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税抜金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税込金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.積上消費税額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税抜金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "C1", 金額種類.税込金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "C3", 金額種類.税込金額, 業種区分.第２業種);

            AddTaxCategoryMoneys(key++, "C4", 金額種類.税込金額, 業種区分.第２業種);

            
            //計算式３
            AddTaxCategoryMoneys(key++, "B1", 金額種類.税込金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.積上消費税額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.税抜金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税込金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.積上消費税額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税抜金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税込金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.積上消費税額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税抜金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "C1", 金額種類.税込金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "C3", 金額種類.税込金額, 業種区分.第３業種);

            AddTaxCategoryMoneys(key++, "C4", 金額種類.税込金額, 業種区分.第３業種);
            
            
            //計算式４
            AddTaxCategoryMoneys(key++, "B1", 金額種類.税込金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.積上消費税額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.税抜金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税込金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.積上消費税額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税抜金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税込金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.積上消費税額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税抜金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "C1", 金額種類.税込金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "C3", 金額種類.税込金額, 業種区分.第４業種);

            AddTaxCategoryMoneys(key++, "C4", 金額種類.税込金額, 業種区分.第４業種);
            
            
            //計算式５
            AddTaxCategoryMoneys(key++, "B1", 金額種類.税込金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.積上消費税額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.税抜金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税込金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.積上消費税額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税抜金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税込金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.積上消費税額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税抜金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "C1", 金額種類.税込金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "C3", 金額種類.税込金額, 業種区分.第５業種);

            AddTaxCategoryMoneys(key++, "C4", 金額種類.税込金額, 業種区分.第５業種);

            
            //計算式６
            AddTaxCategoryMoneys(key++, "D1", 金額種類.税込金額, 業種区分.指定なし);

            // The D and E codes are registered under 指定なし, not per business group, and
            // CalculateCore and UseOldTax read them with 指定なし as well; a lookup under another
            // category would not find these slots.
            AddTaxCategoryMoneys(key++, "D3", 金額種類.税込金額, 業種区分.指定なし);

            AddTaxCategoryMoneys(key++, "D4", 金額種類.税込金額, 業種区分.指定なし);



            //計算式７
            AddTaxCategoryMoneys(key++, "E1", 金額種類.税込金額, 業種区分.指定なし);

            AddTaxCategoryMoneys(key++, "E3", 金額種類.税込金額, 業種区分.指定なし);

            AddTaxCategoryMoneys(key++, "E4", 金額種類.税込金額, 業種区分.指定なし);



            //計算式８
            AddTaxCategoryMoneys(key++, "F0", 金額種類.税込金額, 業種区分.指定なし);



            //計算式９
            AddTaxCategoryMoneys(key++, "H0", 金額種類.税込金額, 業種区分.指定なし);

            //計算式１０

            AddTaxCategoryMoneys(key++, "B1", 金額種類.税込金額, 業種区分.第６業種);

            // The 第６業種 group is registered after F0 and H0, so its slots take keys 69 to 80 and
            // are not contiguous with 第５業種 (49–60); code that relies on contiguous keys per group
            // would misread them.
            AddTaxCategoryMoneys(key++, "B1", 金額種類.積上消費税額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "B1", 金額種類.税抜金額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税込金額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.積上消費税額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "B3", 金額種類.税抜金額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税込金額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.積上消費税額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "B4", 金額種類.税抜金額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "C1", 金額種類.税込金額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "C3", 金額種類.税込金額, 業種区分.第６業種);

            AddTaxCategoryMoneys(key++, "C4", 金額種類.税込金額, 業種区分.第６業種);
        }

        /// <summary>
        /// Runs every formula group in a fixed order, writing results into this.Table under
        /// group-numbered keys (1–23, 101–107, 201–208, 301–1416 per business group, then 1501
        /// onward), where each later group reads only keys already written. Every key in a group is
        /// assigned on every run: when a condition fails the code stores 変数 (null) instead of
        /// skipping, so a later reader sees null rather than a value left over from before.
        /// </summary>
        protected override void CalculateCore()
        {
            // n is the minimum business-type count in Table[1895] for the multi-business entries
            // 2025–2028 and for the 3915 flag; with a count of 1 those entries stay null.
            var n = 2;
            // m is the stricter count the pairwise entries 2201–2260 require on top of the 0.75
            // share test in Match_複数事業の特例計算; with exactly two types present those sixty entries
            // all stay null.
            var m = 3;
            // r付表５ is the marker value written to Table[2691] and Table[3915] and compared against
            // with SafeEquals; the alternative written in both places is 0m.
            var r付表５ = 1;

            // 変数 is never reassigned, so it stays null and serves as the "no value" filler for
            // every branch that must leave an entry empty.
            decimal? 変数 = null;

            //計算式１

            //1
            this.Table[1] = this.Calc_税込金額_100_103("B1", 業種区分.合計);

            //2
            this.Table[2] = this.Get_税抜金額("B1", 業種区分.合計);

            //3
            if (this.PileCalc == 積み上げ方式.原則)
            {
                // Under 原則 the base amount comes from the 税込金額-derived Table[1]; under 積上 it comes
                // from the summed 税抜金額 in Table[2]. The chosen value is then truncated by
                // RoundDown1k into Table[4] and used by the rate helper to give Table[5].
                this.Table[3] = this.Table[1];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                // Table[2] comes from the overridden Get_税抜金額 with 合計, which adds the six
                // per-group base values rather than reading one slot.
                this.Table[3] = this.Table[2];
            }

            //4
            this.Table[4] = Operator.RoundDown1k(this.Table[3]);

            //5
            this.Table[5] = CalculatorBase.CalcHelper_3_100(this.Table[4]);

            //6
            this.Table[6] = this.Get_積上消費税額("B1", 業種区分.合計);

            //7
            if (this.PileCalc == 積み上げ方式.原則)
            {
                // 原則 takes the tax computed from the truncated base (Table[5]), while 積上 takes the
                // summed 積上消費税額 (Table[6]); Table[7] is what later formulas (1601, 2601) treat as
                // this code's tax amount.
                this.Table[7] = this.Table[5];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                // Table[6] was summed over the six business groups by the overridden Get_積上消費税額,
                // so this branch uses the inputs directly without any truncation step.
                this.Table[7] = this.Table[6];
            }

            //8
            this.Table[8] = this.Calc_税込金額_100_105("B3", 業種区分.合計);

            //9
            this.Table[9] = this.Get_税抜金額("B3", 業種区分.合計);

            //10
            if (this.PileCalc == 積み上げ方式.原則)
            {
                // The B3 sequence repeats the B1 pattern with the 100_105 helper and
                // CalcHelper_4_100; Table[10] is also reused later, in Table[1502].
                this.Table[10] = this.Table[8];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[10] = this.Table[9];
            }

            //11
            this.Table[11] = Operator.RoundDown1k(this.Table[10]);

            //12
            this.Table[12] = CalculatorBase.CalcHelper_4_100(this.Table[11]);

            //13
            this.Table[13] = this.Calc_積上消費税額_4_5("B3", 業種区分.合計);

            //14
            if (this.PileCalc == 積み上げ方式.原則)
            {
                // Under 積上 the B3 tax comes from Calc_積上消費税額_4_5 rather than from a plain read,
                // unlike the B1 path, which reads Get_積上消費税額 directly.
                this.Table[14] = this.Table[12];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[14] = this.Table[13];
            }

            //15
            this.Table[15] = this.Calc_税込金額_100_108("B4", 業種区分.合計);

            //16
            this.Table[16] = this.Get_税抜金額("B4", 業種区分.合計);

            //17
            if (this.PileCalc == 積み上げ方式.原則)
            {
                // Same selection for B4 with the 100_108 helper; Table[17] feeds both the
                // truncated base in Table[18] and Table[1503].
                this.Table[17] = this.Table[15];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[17] = this.Table[16];
            }

            //18
            this.Table[18] = Operator.RoundDown1k(this.Table[17]);

            //19
            this.Table[19] = CalculatorBase.CalcHelper_63_1000(this.Table[18]);

            //20
            this.Table[20] = this.Calc_積上消費税額_63_80("B4", 業種区分.合計);

            //21
            if (this.PileCalc == 積み上げ方式.原則)
            {
                // Table[21] joins Table[7] and Table[14] in the Table[23] total that Table[1604]
                // and Table[2604] start from.
                this.Table[21] = this.Table[19];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                // The 積上 B4 tax uses Calc_積上消費税額_63_80, the third variant of the accumulated-tax
                // reader.
                this.Table[21] = this.Table[20];
            }

            //22
            this.Table[22] = Operator.SafeAdd(
                this.Table[4],
                this.Table[11],
                this.Table[18]
                );

            //23
            this.Table[23] = Operator.SafeAdd(
                this.Table[7],
                this.Table[14],
                this.Table[21]
                );

            //計算式２（ほぼ計算式１と一緒だが、一部注意が必要な個所がある）

            //101
            this.Table[101] = this.Calc_税込金額_100_103("C1", 業種区分.合計);  //<-

            //102
            this.Table[102] = this.Calc_税込金額_3_103("C1", 業種区分.合計);  //<-

            //103
            this.Table[103] = this.Calc_税込金額_100_105("C3", 業種区分.合計);  //<-

            //104
            this.Table[104] = this.Calc_税込金額_4_105("C3", 業種区分.合計);  //<-

            //105
            this.Table[105] = this.Calc_税込金額_100_108("C4", 業種区分.合計);  //<-

            //106
            this.Table[106] = this.Calc_税込金額_63_1080("C4", 業種区分.合計);  //<-

            //107
            this.Table[107] = Operator.SafeAdd(
                this.Table[102],
                this.Table[104],
                this.Table[106]
                );

            //計算式６、計算式７、計算式８

            //201
            this.Table[201] = this.Calc_税込金額_3_103("D1", 業種区分.指定なし);  //<-

            //202
            this.Table[202] = this.Calc_税込金額_4_105("D3", 業種区分.指定なし);  //<-

            //203
            this.Table[203] = this.Calc_税込金額_63_1080("D4", 業種区分.指定なし);  //<-

            //204
            this.Table[204] = Operator.SafeAdd(
                this.Table[201],
                this.Table[202],
                this.Table[203]
                );

            //205
            this.Table[205] = this.Calc_税込金額_3_103("E1", 業種区分.指定なし);  //<-

            //206
            this.Table[206] = this.Calc_税込金額_4_105("E3", 業種区分.指定なし);  //<-

            //207
            this.Table[207] = this.Calc_税込金額_63_1080("E4", 業種区分.指定なし);  //<-

            //208
            this.Table[208] = Operator.SafeAdd(
                this.Table[205],
                this.Table[206],
                this.Table[207]
                );

            //301

            //第１業種
            //計算式１を使用（1～23 インデックスの注意）
            this.Table[301] = this.Calc_税込金額_100_103("B1", 業種区分.第１業種);

            // Group 1 repeats the 1–23 pattern for 第１業種 alone, but with no RoundDown1k step:
            // Table[303], [306] and [309] keep full values, and the C amounts in 310–312 are
            // subtracted from them. Table[316] then comes from Calc_合計金額, which subtracts the
            // three C values from the three chosen B values as totals and clips the result with
            // MinusIsZero.
            this.Table[302] = this.Get_税抜金額("B1", 業種区分.第１業種);

            // Same PileCalc choice as the totals section, now limited to one business group; 303,
            // 306 and 309 are the values that Calc_合計金額 sums for 316.
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[303] = this.Table[301];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[303] = this.Table[302];
            }

            // The B3 base uses the same helper as Table[8], but reads the 第１業種 slot only rather
            // than the sum over all groups.
            this.Table[304] = this.Calc_税込金額_100_105("B3", 業種区分.第１業種);

            this.Table[305] = this.Get_税抜金額("B3", 業種区分.第１業種);

            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[306] = this.Table[304];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[306] = this.Table[305];
            }

            this.Table[307] = this.Calc_税込金額_100_108("B4", 業種区分.第１業種);

            this.Table[308] = this.Get_税抜金額("B4", 業種区分.第１業種);

            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[309] = this.Table[307];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[309] = this.Table[308];
            }

            //C1、C3、C4は計算式２を使用
            this.Table[310] = this.Calc_税込金額_100_103("C1", 業種区分.第１業種);

            // The C amounts for this group pass through the same 100_xxx helpers as the matching B
            // 税込 amounts, so the subtraction in 313–315 compares like-for-like figures.
            this.Table[311] = this.Calc_税込金額_100_105("C3", 業種区分.第１業種);

            // After these reads, 313–315 use plain SafeSub and may go negative; only 316 and the
            // 4xx differences are clipped at zero, so a negative per-code figure can still pull
            // down the 1551–1553 sums.
            this.Table[312] = this.Calc_税込金額_100_108("C4", 業種区分.第１業種);

            //Table[313] = 第１種事業の資産の譲渡等に係る課税売上額　Table[ｘ] - 返品等または売却時価額　Table[ｘ]
            this.Table[313] = Operator.SafeSub(this.Table[303], this.Table[310]);

            //Table[314] - Table[ｘ] - Table[ｘ]
            this.Table[314] = Operator.SafeSub(this.Table[306], this.Table[311]);

            //Table[315] - Table[ｘ] - Table[ｘ]
            this.Table[315] = Operator.SafeSub(this.Table[309], this.Table[312]);

            //Table[316] = (Table[303] + Table[306] + Table[309]) - (Table[310] + Table[311] + Table[312])
            this.Table[316] = this.Calc_合計金額(303, 306, 309, 310, 311, 312);

            //401
            this.Table[401] = this.Calc_税込金額_3_103("B1", 業種区分.第１業種);
            // The 4xx block mirrors 3xx on the tax side: 原則 uses the 3_103 / 4_105 / 63_1080
            // helpers on the 税込 amounts, while 積上 uses the accumulated-tax readers. Its
            // differences 413–415 go through SafeSub_MinusIsZero, so unlike 313–315 they are
            // clipped at zero.
            this.Table[402] = this.Get_積上消費税額("B1", 業種区分.第１業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[403] = this.Table[401];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[403] = this.Table[402];
            }

            // 404 and 405 are the B3 counterparts of 401 and 402; the selected value in 406 is
            // later reduced by 411.
            this.Table[404] = this.Calc_税込金額_4_105("B3", 業種区分.第１業種);
            this.Table[405] = this.Calc_積上消費税額_4_5("B3", 業種区分.第１業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[406] = this.Table[404];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[406] = this.Table[405];
            }

            // B4 uses the 63_1080 helper for 原則 and Calc_積上消費税額_63_80 for 積上, matching the pairing
            // used in Table[19] and Table[20].
            this.Table[407] = this.Calc_税込金額_63_1080("B4", 業種区分.第１業種);
            this.Table[408] = this.Calc_積上消費税額_63_80("B4", 業種区分.第１業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[409] = this.Table[407];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[409] = this.Table[408];
            }

            // The C tax amounts for this group always use the 原則-style helpers, whichever PileCalc
            // mode is set.
            this.Table[410] = this.Calc_税込金額_3_103("C1", 業種区分.第１業種);
            this.Table[411] = this.Calc_税込金額_4_105("C3", 業種区分.第１業種);
            this.Table[412] = this.Calc_税込金額_63_1080("C4", 業種区分.第１業種);

            // SafeSub_MinusIsZero reads both operands by table key and passes their difference
            // through MinusIsZero, so 413–415 never carry the sign that plain SafeSub in 313–315
            // can leave.
            this.Table[413] = this.SafeSub_MinusIsZero(403, 410);
            this.Table[414] = this.SafeSub_MinusIsZero(406, 411);
            this.Table[415] = this.SafeSub_MinusIsZero(409, 412);
            // 416 subtracts the C total from the B total across the three codes at once, then
            // clips, so it is not the same as adding 413–415 when one code alone would have gone
            // negative.
            this.Table[416] = this.Calc_合計金額(403, 406, 409, 410, 411, 412);

            //第２業種、第３業種、第４業種、第５業種、第６業種については、第１業種と計算処理が同じであるため、
            //上記コードを張り付ける形で実装を行っている。
            //修正が必要な場合、業種区分ごとにTable番号にオフセットがかかっている点、
            //実装仕様書.xlsxを参照している点には留意されたい。

            //第２業種
            //=================================================================================================================
            //501
            this.Table[501] = this.Calc_税込金額_100_103("B1", 業種区分.第２業種);
            // 第２業種 repeats the 第１業種 steps with every key shifted by 200 (501 matches 301, 601
            // matches 401). Each later group shifts by another 200, so group k uses keys 100+200k
            // to 216+200k for its 税込 block: 第６業種 (k = 6) uses 1301–1316 and 1401–1416.
            this.Table[502] = this.Get_税抜金額("B1", 業種区分.第２業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[503] = this.Table[501];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[503] = this.Table[502];
            }

            this.Table[504] = this.Calc_税込金額_100_105("B3", 業種区分.第２業種);
            this.Table[505] = this.Get_税抜金額("B3", 業種区分.第２業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[506] = this.Table[504];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[506] = this.Table[505];
            }

            this.Table[507] = this.Calc_税込金額_100_108("B4", 業種区分.第２業種);
            this.Table[508] = this.Get_税抜金額("B4", 業種区分.第２業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[509] = this.Table[507];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[509] = this.Table[508];
            }

            this.Table[510] = this.Calc_税込金額_100_103("C1", 業種区分.第２業種);
            this.Table[511] = this.Calc_税込金額_100_105("C3", 業種区分.第２業種);
            this.Table[512] = this.Calc_税込金額_100_108("C4", 業種区分.第２業種);

            // As in the 第１業種 block, the 5xx differences are plain SafeSub results, while the 6xx
            // ones below are clipped.
            this.Table[513] = Operator.SafeSub(this.Table[503], this.Table[510]);
            this.Table[514] = Operator.SafeSub(this.Table[506], this.Table[511]);
            this.Table[515] = Operator.SafeSub(this.Table[509], this.Table[512]);
            this.Table[516] = this.Calc_合計金額(503, 506, 509, 510, 511, 512);

            //601
            this.Table[601] = this.Calc_税込金額_3_103("B1", 業種区分.第２業種);
            // The tax-side block for 第２業種 uses the same helper pairings as 401–412, only with the
            // 第２業種 slots.
            this.Table[602] = this.Get_積上消費税額("B1", 業種区分.第２業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[603] = this.Table[601];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[603] = this.Table[602];
            }

            this.Table[604] = this.Calc_税込金額_4_105("B3", 業種区分.第２業種);
            this.Table[605] = this.Calc_積上消費税額_4_5("B3", 業種区分.第２業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[606] = this.Table[604];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[606] = this.Table[605];
            }

            this.Table[607] = this.Calc_税込金額_63_1080("B4", 業種区分.第２業種);
            this.Table[608] = this.Calc_積上消費税額_63_80("B4", 業種区分.第２業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[609] = this.Table[607];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[609] = this.Table[608];
            }

            this.Table[610] = this.Calc_税込金額_3_103("C1", 業種区分.第２業種);
            this.Table[611] = this.Calc_税込金額_4_105("C3", 業種区分.第２業種);
            this.Table[612] = this.Calc_税込金額_63_1080("C4", 業種区分.第２業種);

            // Clipped differences for 第２業種; these feed 1801–1803 and the 80-percent entries
            // 2005–2007.
            this.Table[613] = this.SafeSub_MinusIsZero(603, 610);
            this.Table[614] = this.SafeSub_MinusIsZero(606, 611);
            this.Table[615] = this.SafeSub_MinusIsZero(609, 612);
            this.Table[616] = this.Calc_合計金額(603, 606, 609, 610, 611, 612);

            //第３業種
            //=================================================================================================================
            //701
            this.Table[701] = this.Calc_税込金額_100_103("B1", 業種区分.第３業種);
            // 第３業種 base block at offset 400 from 第１業種; 716 is one of the six category totals
            // divided by 1554 in Table[1703].
            this.Table[702] = this.Get_税抜金額("B1", 業種区分.第３業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[703] = this.Table[701];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[703] = this.Table[702];
            }

            this.Table[704] = this.Calc_税込金額_100_105("B3", 業種区分.第３業種);
            this.Table[705] = this.Get_税抜金額("B3", 業種区分.第３業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[706] = this.Table[704];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[706] = this.Table[705];
            }

            this.Table[707] = this.Calc_税込金額_100_108("B4", 業種区分.第３業種);
            this.Table[708] = this.Get_税抜金額("B4", 業種区分.第３業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[709] = this.Table[707];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[709] = this.Table[708];
            }

            this.Table[710] = this.Calc_税込金額_100_103("C1", 業種区分.第３業種);
            this.Table[711] = this.Calc_税込金額_100_105("C3", 業種区分.第３業種);
            this.Table[712] = this.Calc_税込金額_100_108("C4", 業種区分.第３業種);

            this.Table[713] = Operator.SafeSub(this.Table[703], this.Table[710]);
            this.Table[714] = Operator.SafeSub(this.Table[706], this.Table[711]);
            this.Table[715] = Operator.SafeSub(this.Table[709], this.Table[712]);
            this.Table[716] = this.Calc_合計金額(703, 706, 709, 710, 711, 712);

            //801
            this.Table[801] = this.Calc_税込金額_3_103("B1", 業種区分.第３業種);
            // 第３業種 tax block; 813–816 carry the 70-percent weighting in 2009–2012 and in the
            // pairwise formulas.
            this.Table[802] = this.Get_積上消費税額("B1", 業種区分.第３業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[803] = this.Table[801];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[803] = this.Table[802];
            }

            this.Table[804] = this.Calc_税込金額_4_105("B3", 業種区分.第３業種);
            this.Table[805] = this.Calc_積上消費税額_4_5("B3", 業種区分.第３業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[806] = this.Table[804];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[806] = this.Table[805];
            }

            this.Table[807] = this.Calc_税込金額_63_1080("B4", 業種区分.第３業種);
            this.Table[808] = this.Calc_積上消費税額_63_80("B4", 業種区分.第３業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[809] = this.Table[807];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[809] = this.Table[808];
            }

            this.Table[810] = this.Calc_税込金額_3_103("C1", 業種区分.第３業種);
            this.Table[811] = this.Calc_税込金額_4_105("C3", 業種区分.第３業種);
            this.Table[812] = this.Calc_税込金額_63_1080("C4", 業種区分.第３業種);

            this.Table[813] = this.SafeSub_MinusIsZero(803, 810);
            this.Table[814] = this.SafeSub_MinusIsZero(806, 811);
            this.Table[815] = this.SafeSub_MinusIsZero(809, 812);
            this.Table[816] = this.Calc_合計金額(803, 806, 809, 810, 811, 812);

            //第４業種
            //=================================================================================================================
            //901
            this.Table[901] = this.Calc_税込金額_100_103("B1", 業種区分.第４業種);
            // 第４業種 base block (offset 600); 916 feeds Table[1704] and the 60-percent pairings.
            this.Table[902] = this.Get_税抜金額("B1", 業種区分.第４業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[903] = this.Table[901];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[903] = this.Table[902];
            }

            this.Table[904] = this.Calc_税込金額_100_105("B3", 業種区分.第４業種);
            this.Table[905] = this.Get_税抜金額("B3", 業種区分.第４業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[906] = this.Table[904];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[906] = this.Table[905];
            }

            this.Table[907] = this.Calc_税込金額_100_108("B4", 業種区分.第４業種);
            this.Table[908] = this.Get_税抜金額("B4", 業種区分.第４業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[909] = this.Table[907];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[909] = this.Table[908];
            }

            this.Table[910] = this.Calc_税込金額_100_103("C1", 業種区分.第４業種);
            this.Table[911] = this.Calc_税込金額_100_105("C3", 業種区分.第４業種);
            this.Table[912] = this.Calc_税込金額_100_108("C4", 業種区分.第４業種);

            this.Table[913] = Operator.SafeSub(this.Table[903], this.Table[910]);
            this.Table[914] = Operator.SafeSub(this.Table[906], this.Table[911]);
            this.Table[915] = Operator.SafeSub(this.Table[909], this.Table[912]);
            this.Table[916] = this.Calc_合計金額(903, 906, 909, 910, 911, 912);

            //1001
            this.Table[1001] = this.Calc_税込金額_3_103("B1", 業種区分.第４業種);
            // 第４業種 tax block; its row uses 60 percent in 2013–2016.
            this.Table[1002] = this.Get_積上消費税額("B1", 業種区分.第４業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1003] = this.Table[1001];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1003] = this.Table[1002];
            }

            this.Table[1004] = this.Calc_税込金額_4_105("B3", 業種区分.第４業種);
            this.Table[1005] = this.Calc_積上消費税額_4_5("B3", 業種区分.第４業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1006] = this.Table[1004];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1006] = this.Table[1005];
            }

            this.Table[1007] = this.Calc_税込金額_63_1080("B4", 業種区分.第４業種);
            this.Table[1008] = this.Calc_積上消費税額_63_80("B4", 業種区分.第４業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1009] = this.Table[1007];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1009] = this.Table[1008];
            }

            this.Table[1010] = this.Calc_税込金額_3_103("C1", 業種区分.第４業種);
            this.Table[1011] = this.Calc_税込金額_4_105("C3", 業種区分.第４業種);
            this.Table[1012] = this.Calc_税込金額_63_1080("C4", 業種区分.第４業種);

            this.Table[1013] = this.SafeSub_MinusIsZero(1003, 1010);
            this.Table[1014] = this.SafeSub_MinusIsZero(1006, 1011);
            this.Table[1015] = this.SafeSub_MinusIsZero(1009, 1012);
            this.Table[1016] = this.Calc_合計金額(1003, 1006, 1009, 1010, 1011, 1012);

            //第５業種
            //=================================================================================================================
            //1101
            this.Table[1101] = this.Calc_税込金額_100_103("B1", 業種区分.第５業種);
            // 第５業種 base block (offset 800); 1116 feeds Table[1705].
            this.Table[1102] = this.Get_税抜金額("B1", 業種区分.第５業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1103] = this.Table[1101];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1103] = this.Table[1102];
            }

            this.Table[1104] = this.Calc_税込金額_100_105("B3", 業種区分.第５業種);
            this.Table[1105] = this.Get_税抜金額("B3", 業種区分.第５業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1106] = this.Table[1104];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1106] = this.Table[1105];
            }

            this.Table[1107] = this.Calc_税込金額_100_108("B4", 業種区分.第５業種);
            this.Table[1108] = this.Get_税抜金額("B4", 業種区分.第５業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1109] = this.Table[1107];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1109] = this.Table[1108];
            }

            this.Table[1110] = this.Calc_税込金額_100_103("C1", 業種区分.第５業種);
            this.Table[1111] = this.Calc_税込金額_100_105("C3", 業種区分.第５業種);
            this.Table[1112] = this.Calc_税込金額_100_108("C4", 業種区分.第５業種);

            this.Table[1113] = Operator.SafeSub(this.Table[1103], this.Table[1110]);
            this.Table[1114] = Operator.SafeSub(this.Table[1106], this.Table[1111]);
            this.Table[1115] = Operator.SafeSub(this.Table[1109], this.Table[1112]);
            this.Table[1116] = this.Calc_合計金額(1103, 1106, 1109, 1110, 1111, 1112);

            //1201
            this.Table[1201] = this.Calc_税込金額_3_103("B1", 業種区分.第５業種);
            // 第５業種 tax block; its row uses 50 percent in 2017–2020.
            this.Table[1202] = this.Get_積上消費税額("B1", 業種区分.第５業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1203] = this.Table[1201];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1203] = this.Table[1202];
            }

            this.Table[1204] = this.Calc_税込金額_4_105("B3", 業種区分.第５業種);
            this.Table[1205] = this.Calc_積上消費税額_4_5("B3", 業種区分.第５業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1206] = this.Table[1204];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1206] = this.Table[1205];
            }

            this.Table[1207] = this.Calc_税込金額_63_1080("B4", 業種区分.第５業種);
            this.Table[1208] = this.Calc_積上消費税額_63_80("B4", 業種区分.第５業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1209] = this.Table[1207];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1209] = this.Table[1208];
            }

            this.Table[1210] = this.Calc_税込金額_3_103("C1", 業種区分.第５業種);
            this.Table[1211] = this.Calc_税込金額_4_105("C3", 業種区分.第５業種);
            this.Table[1212] = this.Calc_税込金額_63_1080("C4", 業種区分.第５業種);

            this.Table[1213] = this.SafeSub_MinusIsZero(1203, 1210);
            this.Table[1214] = this.SafeSub_MinusIsZero(1206, 1211);
            this.Table[1215] = this.SafeSub_MinusIsZero(1209, 1212);
            this.Table[1216] = this.Calc_合計金額(1203, 1206, 1209, 1210, 1211, 1212);

            //第６業種
            //=================================================================================================================
            //1301
            this.Table[1301] = this.Calc_税込金額_100_103("B1", 業種区分.第６業種);
            // 第６業種 base block (offset 1000); its inputs come from slots 69–80, registered after F0
            // and H0.
            this.Table[1302] = this.Get_税抜金額("B1", 業種区分.第６業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1303] = this.Table[1301];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1303] = this.Table[1302];
            }

            this.Table[1304] = this.Calc_税込金額_100_105("B3", 業種区分.第６業種);
            this.Table[1305] = this.Get_税抜金額("B3", 業種区分.第６業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1306] = this.Table[1304];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1306] = this.Table[1305];
            }

            this.Table[1307] = this.Calc_税込金額_100_108("B4", 業種区分.第６業種);
            this.Table[1308] = this.Get_税抜金額("B4", 業種区分.第６業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1309] = this.Table[1307];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1309] = this.Table[1308];
            }

            this.Table[1310] = this.Calc_税込金額_100_103("C1", 業種区分.第６業種);
            this.Table[1311] = this.Calc_税込金額_100_105("C3", 業種区分.第６業種);
            this.Table[1312] = this.Calc_税込金額_100_108("C4", 業種区分.第６業種);

            this.Table[1313] = Operator.SafeSub(this.Table[1303], this.Table[1310]);
            this.Table[1314] = Operator.SafeSub(this.Table[1306], this.Table[1311]);
            this.Table[1315] = Operator.SafeSub(this.Table[1309], this.Table[1312]);
            this.Table[1316] = this.Calc_合計金額(1303, 1306, 1309, 1310, 1311, 1312);

            //1401
            this.Table[1401] = this.Calc_税込金額_3_103("B1", 業種区分.第６業種);
            // 第６業種 tax block, the last per-group section; its row uses 40 percent in 2021–2024.
            this.Table[1402] = this.Get_積上消費税額("B1", 業種区分.第６業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1403] = this.Table[1401];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1403] = this.Table[1402];
            }

            this.Table[1404] = this.Calc_税込金額_4_105("B3", 業種区分.第６業種);
            this.Table[1405] = this.Calc_積上消費税額_4_5("B3", 業種区分.第６業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1406] = this.Table[1404];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1406] = this.Table[1405];
            }

            this.Table[1407] = this.Calc_税込金額_63_1080("B4", 業種区分.第６業種);
            this.Table[1408] = this.Calc_積上消費税額_63_80("B4", 業種区分.第６業種);
            if (this.PileCalc == 積み上げ方式.原則)
            {
                this.Table[1409] = this.Table[1407];
            }
            else if (this.PileCalc == 積み上げ方式.積上)
            {
                this.Table[1409] = this.Table[1408];
            }

            this.Table[1410] = this.Calc_税込金額_3_103("C1", 業種区分.第６業種);
            this.Table[1411] = this.Calc_税込金額_4_105("C3", 業種区分.第６業種);
            this.Table[1412] = this.Calc_税込金額_63_1080("C4", 業種区分.第６業種);

            this.Table[1413] = this.SafeSub_MinusIsZero(1403, 1410);
            this.Table[1414] = this.SafeSub_MinusIsZero(1406, 1411);
            this.Table[1415] = this.SafeSub_MinusIsZero(1409, 1412);
            this.Table[1416] = this.Calc_合計金額(1403, 1406, 1409, 1410, 1411, 1412);

            //計算式１３
            this.Table[1501] = Operator.SafeSub(this.Table[3], this.Table[101]);
            // 1501–1503 subtract the C totals (101, 103, 105) from the chosen untruncated B bases
            // (3, 10, 17); the truncated values in 4, 11 and 18 are not used here.
            this.Table[1502] = Operator.SafeSub(this.Table[10], this.Table[103]);
            this.Table[1503] = Operator.SafeSub(this.Table[17], this.Table[105]);
            // F0 and H0 are read with 指定なし, so Get_税込金額 skips the six-group summing branch and
            // reads the single slot registered for that code.
            this.Table[1504] = Operator.SafeSub(this.Get_税込金額("F0", 業種区分.指定なし), this.Get_税込金額("H0", 業種区分.指定なし));
            // value is a scratch variable reused by every later group; each use assigns it fresh
            // before reading.
            var value = Operator.SafeAdd(this.Table[1501], this.Table[1502], this.Table[1503], this.Table[1504]);
            // The four differences are added first and only the sum is clipped, so a negative 1504
            // can offset positive base differences before the clip.
            this.Table[1505] = Operator.MinusIsZero(value);

            //計算式１４
            this.Table[1551] = Operator.SafeAdd(
                this.Table[313],
                this.Table[513],
                this.Table[713],
                this.Table[913],
                this.Table[1113],
                this.Table[1313]
                );

            // 1551–1553 add each group's signed per-code difference across all six business
            // groups, B3 here; 1554 below is the clipped sum of the three codes and is the
            // denominator for the share ratios 1701–1706.
            this.Table[1552] = Operator.SafeAdd(
                this.Table[314],
                this.Table[514],
                this.Table[714],
                this.Table[914],
                this.Table[1114],
                this.Table[1314]
                );

            this.Table[1553] = Operator.SafeAdd(
                this.Table[315],
                this.Table[515],
                this.Table[715],
                this.Table[915],
                this.Table[1115],
                this.Table[1315]
                );

            // 1554 adds the three per-code totals before MinusIsZero; it is not built from the six
            // clipped group totals 316…1316, so the ratios 1701–1706 need not add up to exactly 1.
            value = Operator.SafeAdd(this.Table[1551], this.Table[1552], this.Table[1553]);
            this.Table[1554] = Operator.MinusIsZero(value);

            //計算式１５
            value = Operator.SafeSub(this.Table[7], this.Table[102]);
            // 1601 = clip((Table[7] − Table[102]) + Table[205]): the chosen B1 tax less the C1 tax
            // plus the E1 amount. Example: 7 = 30,000, 102 = 2,000 and 205 = 500 give 28,500.
            value = Operator.SafeAdd(value, this.Table[205]);
            this.Table[1601] = Operator.MinusIsZero(value);

            // Same shape for B3 with Table[14], Table[104] and Table[206].
            value = Operator.SafeSub(this.Table[14], this.Table[104]);
            value = Operator.SafeAdd(value, this.Table[206]);
            this.Table[1602] = Operator.MinusIsZero(value);

            // Same shape for B4 with Table[21], Table[106] and Table[207].
            value = Operator.SafeSub(this.Table[21], this.Table[106]);
            value = Operator.SafeAdd(value, this.Table[207]);
            this.Table[1603] = Operator.MinusIsZero(value);

            // 1604 uses the totals 23, 107 and 208, so it is the combined figure, computed from
            // totals rather than as the sum of 1601–1603.
            value = Operator.SafeSub(this.Table[23], this.Table[107]);
            value = Operator.SafeAdd(value, this.Table[208]);
            this.Table[1604] = Operator.MinusIsZero(value);

            //計算式１６
            this.Table[1701] = Operator.SafeDiv_分母が0の場合計算しない(this.Table[316], this.Table[1554]);
            // Each group's clipped base total (316, 516, …, 1316) is divided by 1554; the
            // operator's name says it skips the division when the denominator is zero. These
            // ratios are compared with 0.75 in Calc_複数事業の特例計算_単一業種のみ.
            this.Table[1702] = Operator.SafeDiv_分母が0の場合計算しない(this.Table[516], this.Table[1554]);
            this.Table[1703] = Operator.SafeDiv_分母が0の場合計算しない(this.Table[716], this.Table[1554]);
            this.Table[1704] = Operator.SafeDiv_分母が0の場合計算しない(this.Table[916], this.Table[1554]);
            this.Table[1705] = Operator.SafeDiv_分母が0の場合計算しない(this.Table[1116], this.Table[1554]);
            this.Table[1706] = Operator.SafeDiv_分母が0の場合計算しない(this.Table[1316], this.Table[1554]);

            //計算式１７
            this.Table[1801] = Operator.SafeAdd(
                this.Table[413],
                this.Table[613],
                this.Table[813],
                this.Table[1013],
                this.Table[1213],
                this.Table[1413]
                );

            // 1801–1804 add the clipped tax-side differences of the six groups per code (1801 for
            // B1 … 1804 for the totals); CalcForDec later uses them as the divisor-side argument,
            // and the pairwise formulas subtract single groups from them.
            this.Table[1802] = Operator.SafeAdd(
                this.Table[414],
                this.Table[614],
                this.Table[814],
                this.Table[1014],
                this.Table[1214],
                this.Table[1414]
                );

            this.Table[1803] = Operator.SafeAdd(
                this.Table[415],
                this.Table[615],
                this.Table[815],
                this.Table[1015],
                this.Table[1215],
                this.Table[1415]
                );

            this.Table[1804] = Operator.SafeAdd(
                this.Table[416],
                this.Table[616],
                this.Table[816],
                this.Table[1016],
                this.Table[1216],
                this.Table[1416]
                );

            //計算式１８
            this.Table[1851] = 事業区分別取引の有無("B1", "C1", 業種区分.第１業種);
            // Each flag is 1m when the group has a nonzero 税込金額 for either the B code or its
            // matching C code, else 0m; 1851–1856 cover B1/C1 for groups 1–6.
            this.Table[1852] = 事業区分別取引の有無("B1", "C1", 業種区分.第２業種);
            this.Table[1853] = 事業区分別取引の有無("B1", "C1", 業種区分.第３業種);
            this.Table[1854] = 事業区分別取引の有無("B1", "C1", 業種区分.第４業種);
            this.Table[1855] = 事業区分別取引の有無("B1", "C1", 業種区分.第５業種);
            this.Table[1856] = 事業区分別取引の有無("B1", "C1", 業種区分.第６業種);

            //--
            this.Table[1857] = 事業区分別取引の有無("B3", "C3", 業種区分.第１業種);
            // Same flags for B3/C3, in the same group order.
            this.Table[1858] = 事業区分別取引の有無("B3", "C3", 業種区分.第２業種);
            this.Table[1859] = 事業区分別取引の有無("B3", "C3", 業種区分.第３業種);
            this.Table[1860] = 事業区分別取引の有無("B3", "C3", 業種区分.第４業種);
            this.Table[1861] = 事業区分別取引の有無("B3", "C3", 業種区分.第５業種);
            this.Table[1862] = 事業区分別取引の有無("B3", "C3", 業種区分.第６業種);

            //--
            this.Table[1863] = 事業区分別取引の有無("B4", "C4", 業種区分.第１業種);
            // Same flags for B4/C4.
            this.Table[1864] = 事業区分別取引の有無("B4", "C4", 業種区分.第２業種);
            this.Table[1865] = 事業区分別取引の有無("B4", "C4", 業種区分.第３業種);
            this.Table[1866] = 事業区分別取引の有無("B4", "C4", 業種区分.第４業種);
            this.Table[1867] = 事業区分別取引の有無("B4", "C4", 業種区分.第５業種);
            this.Table[1868] = 事業区分別取引の有無("B4", "C4", 業種区分.第６業種);

            //--
            this.Table[1869] = 事業区分別取引の有無(1851, 1857, 1863);
            // 1869–1874 mark a group as active if any of its three per-code flags is nonzero,
            // using the key-based overload of 事業区分別取引の有無.
            this.Table[1870] = 事業区分別取引の有無(1852, 1858, 1864);
            this.Table[1871] = 事業区分別取引の有無(1853, 1859, 1865);
            this.Table[1872] = 事業区分別取引の有無(1854, 1860, 1866);
            this.Table[1873] = 事業区分別取引の有無(1855, 1861, 1867);
            this.Table[1874] = 事業区分別取引の有無(1856, 1862, 1868);

            //--
            this.Table[1891] = this.GetCount_営む事業の種類の数(1851, 1852, 1853, 1854, 1855, 1856);
            // Each count tallies how many of the six groups have a nonzero flag for one code (1891
            // B1, 1892 B3, 1893 B4, 1894 any code).
            this.Table[1892] = this.GetCount_営む事業の種類の数(1857, 1858, 1859, 1860, 1861, 1862);
            this.Table[1893] = this.GetCount_営む事業の種類の数(1863, 1864, 1865, 1866, 1867, 1868);
            // 1895 then takes the largest of the four counts via MaxExistData. Example: counts 1,
            // 2, 0 and 2 give 2, which passes the n = 2 test but fails m = 3, so 2025–2028 and the
            // 2101 row may fill while all of 2201–2260 stay null.
            this.Table[1894] = this.GetCount_営む事業の種類の数(1869, 1870, 1871, 1872, 1873, 1874);

            //--
            this.Table[1895] = this.MaxExistData(1891, 1892, 1893, 1894);

            //計算式１９、計算式２０、計算式２１、計算式２２-----------
            this.Table[1901] = this.Calc_専業者の控除対象仕入税額(313, 1551, 1601, 90);
            // Each row is one business group with one fixed percentage (90 for 第１業種 down to 40 for
            // 第６業種). Its four entries test the group's 3x3–3x6 value against the overall 1551–1554
            // and apply the percentage to 1601–1604. They fill only when 1895 is exactly 1 and the
            // group's figure equals the overall figure; otherwise they are null.
            this.Table[1902] = this.Calc_専業者の控除対象仕入税額(314, 1552, 1602, 90);
            this.Table[1903] = this.Calc_専業者の控除対象仕入税額(315, 1553, 1603, 90);
            this.Table[1904] = this.Calc_専業者の控除対象仕入税額(316, 1554, 1604, 90);

            this.Table[1905] = this.Calc_専業者の控除対象仕入税額(513, 1551, 1601, 80);
            this.Table[1906] = this.Calc_専業者の控除対象仕入税額(514, 1552, 1602, 80);
            this.Table[1907] = this.Calc_専業者の控除対象仕入税額(515, 1553, 1603, 80);
            this.Table[1908] = this.Calc_専業者の控除対象仕入税額(516, 1554, 1604, 80);

            this.Table[1909] = this.Calc_専業者の控除対象仕入税額(713, 1551, 1601, 70);
            this.Table[1910] = this.Calc_専業者の控除対象仕入税額(714, 1552, 1602, 70);
            this.Table[1911] = this.Calc_専業者の控除対象仕入税額(715, 1553, 1603, 70);
            this.Table[1912] = this.Calc_専業者の控除対象仕入税額(716, 1554, 1604, 70);

            this.Table[1913] = this.Calc_専業者の控除対象仕入税額(913, 1551, 1601, 60);
            this.Table[1914] = this.Calc_専業者の控除対象仕入税額(914, 1552, 1602, 60);
            this.Table[1915] = this.Calc_専業者の控除対象仕入税額(915, 1553, 1603, 60);
            this.Table[1916] = this.Calc_専業者の控除対象仕入税額(916, 1554, 1604, 60);

            this.Table[1917] = this.Calc_専業者の控除対象仕入税額(1113, 1551, 1601, 50);
            this.Table[1918] = this.Calc_専業者の控除対象仕入税額(1114, 1552, 1602, 50);
            this.Table[1919] = this.Calc_専業者の控除対象仕入税額(1115, 1553, 1603, 50);
            this.Table[1920] = this.Calc_専業者の控除対象仕入税額(1116, 1554, 1604, 50);

            this.Table[1921] = this.Calc_専業者の控除対象仕入税額(1313, 1551, 1601, 40);
            this.Table[1922] = this.Calc_専業者の控除対象仕入税額(1314, 1552, 1602, 40);
            this.Table[1923] = this.Calc_専業者の控除対象仕入税額(1315, 1553, 1603, 40);
            this.Table[1924] = this.Calc_専業者の控除対象仕入税額(1316, 1554, 1604, 40);

            //計算式２５
            this.Table[2001] = Operator.CalcPercent(this.Table[413], 90);
            // 2001–2024 weight each group's clipped tax differences by that group's percentage;
            // the 2025–2028 formula then adds six of these, one per group, for each code.
            this.Table[2002] = Operator.CalcPercent(this.Table[414], 90);
            this.Table[2003] = Operator.CalcPercent(this.Table[415], 90);
            this.Table[2004] = Operator.CalcPercent(this.Table[416], 90);

            this.Table[2005] = Operator.CalcPercent(this.Table[613], 80);
            this.Table[2006] = Operator.CalcPercent(this.Table[614], 80);
            this.Table[2007] = Operator.CalcPercent(this.Table[615], 80);
            this.Table[2008] = Operator.CalcPercent(this.Table[616], 80);

            this.Table[2009] = Operator.CalcPercent(this.Table[813], 70);
            this.Table[2010] = Operator.CalcPercent(this.Table[814], 70);
            this.Table[2011] = Operator.CalcPercent(this.Table[815], 70);
            this.Table[2012] = Operator.CalcPercent(this.Table[816], 70);

            this.Table[2013] = Operator.CalcPercent(this.Table[1013], 60);
            this.Table[2014] = Operator.CalcPercent(this.Table[1014], 60);
            this.Table[2015] = Operator.CalcPercent(this.Table[1015], 60);
            this.Table[2016] = Operator.CalcPercent(this.Table[1016], 60);

            this.Table[2017] = Operator.CalcPercent(this.Table[1213], 50);
            this.Table[2018] = Operator.CalcPercent(this.Table[1214], 50);
            this.Table[2019] = Operator.CalcPercent(this.Table[1215], 50);
            this.Table[2020] = Operator.CalcPercent(this.Table[1216], 50);

            this.Table[2021] = Operator.CalcPercent(this.Table[1413], 40);
            this.Table[2022] = Operator.CalcPercent(this.Table[1414], 40);
            this.Table[2023] = Operator.CalcPercent(this.Table[1415], 40);
            this.Table[2024] = Operator.CalcPercent(this.Table[1416], 40);


            //計算式２６、計算式２７

            if (Operator.GreaterThanOrEqual(Table[1895], n))
            {
                // Filled only when at least n business types exist. The six weighted values for B1
                // are summed and passed with 1601 and 1801 into CalcForDec; otherwise the entry
                // stays null and later, in GetMaxKeyData2291, cannot compete as route 1.
                this.Table[2025] = this.Calc_複数事業の原則計算による控除対象仕入税額(1601, 2001, 2005, 2009, 2013, 2017, 2021, 1801);
            }
            else
            {
                // Null here keeps entry 2025 out of 2301 unless Table[2291] selects route 1, and
                // Calc2291 only picks route 1 if 2028 has a value.
                this.Table[2025] = 変数;
            }

            if (Operator.GreaterThanOrEqual(Table[1895], n))
            {
                this.Table[2026] = this.Calc_複数事業の原則計算による控除対象仕入税額(1602, 2002, 2006, 2010, 2014, 2018, 2022, 1802);
            }
            else
            {
                this.Table[2026] = 変数;
            }

            if (Operator.GreaterThanOrEqual(Table[1895], n))
            {
                this.Table[2027] = this.Calc_複数事業の原則計算による控除対象仕入税額(1603, 2003, 2007, 2011, 2015, 2019, 2023, 1803);
            }
            else
            {
                this.Table[2027] = 変数;
            }

            if (Operator.GreaterThanOrEqual(Table[1895], n))
            {
                this.Table[2028] = this.Calc_複数事業の原則計算による控除対象仕入税額(1604, 2004, 2008, 2012, 2016, 2020, 2024, 1804);
            }
            else
            {
                this.Table[2028] = 変数;
            }
            //計算式２８

            this.Table[2101] = this.Calc_複数事業の特例計算_単一業種のみ(1701, 1895, 1601, 90);
            // Rows of four, one per group: entry = CalcPercentRoundDown(1601…1604, percentage)
            // when that group's share in 1701…1706 is at least 0.75 and 1895 is at least 2;
            // otherwise null. Example: 1701 = 0.8 and 1895 = 2 make 2101–2104 use 90 percent.
            this.Table[2102] = this.Calc_複数事業の特例計算_単一業種のみ(1701, 1895, 1602, 90);
            this.Table[2103] = this.Calc_複数事業の特例計算_単一業種のみ(1701, 1895, 1603, 90);
            this.Table[2104] = this.Calc_複数事業の特例計算_単一業種のみ(1701, 1895, 1604, 90);

            this.Table[2105] = this.Calc_複数事業の特例計算_単一業種のみ(1702, 1895, 1601, 80);
            this.Table[2106] = this.Calc_複数事業の特例計算_単一業種のみ(1702, 1895, 1602, 80);
            this.Table[2107] = this.Calc_複数事業の特例計算_単一業種のみ(1702, 1895, 1603, 80);
            this.Table[2108] = this.Calc_複数事業の特例計算_単一業種のみ(1702, 1895, 1604, 80);

            this.Table[2109] = this.Calc_複数事業の特例計算_単一業種のみ(1703, 1895, 1601, 70);
            this.Table[2110] = this.Calc_複数事業の特例計算_単一業種のみ(1703, 1895, 1602, 70);
            this.Table[2111] = this.Calc_複数事業の特例計算_単一業種のみ(1703, 1895, 1603, 70);
            this.Table[2112] = this.Calc_複数事業の特例計算_単一業種のみ(1703, 1895, 1604, 70);

            this.Table[2113] = this.Calc_複数事業の特例計算_単一業種のみ(1704, 1895, 1601, 60);
            this.Table[2114] = this.Calc_複数事業の特例計算_単一業種のみ(1704, 1895, 1602, 60);
            this.Table[2115] = this.Calc_複数事業の特例計算_単一業種のみ(1704, 1895, 1603, 60);
            this.Table[2116] = this.Calc_複数事業の特例計算_単一業種のみ(1704, 1895, 1604, 60);

            this.Table[2117] = this.Calc_複数事業の特例計算_単一業種のみ(1705, 1895, 1601, 50);
            this.Table[2118] = this.Calc_複数事業の特例計算_単一業種のみ(1705, 1895, 1602, 50);
            this.Table[2119] = this.Calc_複数事業の特例計算_単一業種のみ(1705, 1895, 1603, 50);
            this.Table[2120] = this.Calc_複数事業の特例計算_単一業種のみ(1705, 1895, 1604, 50);

            this.Table[2121] = this.Calc_複数事業の特例計算_単一業種のみ(1706, 1895, 1601, 40);
            this.Table[2122] = this.Calc_複数事業の特例計算_単一業種のみ(1706, 1895, 1602, 40);
            this.Table[2123] = this.Calc_複数事業の特例計算_単一業種のみ(1706, 1895, 1603, 40);
            this.Table[2124] = this.Calc_複数事業の特例計算_単一業種のみ(1706, 1895, 1604, 40);

            //計算式２９、計算式３０、計算式３１、-、計算式３２

            if (this.Match_複数事業の特例計算(316, 516, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                // Pair (第１業種, 第２業種): Match_複数事業の特例計算 checks (316 + 516) / 1554 ≥ 0.75, for example
                // (600 + 200) / 1000 = 0.8. Each entry then weights group 1's difference at 90
                // percent and the remainder (1801 − 413) at 80 percent, and the sum goes to
                // CalcForDec with 1601 and 1801. The fifteen pairs fill 2201–2260, four keys per
                // pair.
                this.Table[2201] = this.Calc_複数事業の特例計算(1601, 413, 90, 1801, 413, 80, 1801);
                this.Table[2202] = this.Calc_複数事業の特例計算(1602, 414, 90, 1802, 414, 80, 1802);
                this.Table[2203] = this.Calc_複数事業の特例計算(1603, 415, 90, 1803, 415, 80, 1803);
                this.Table[2204] = this.Calc_複数事業の特例計算(1604, 416, 90, 1804, 416, 80, 1804);
            }
            else
            {
                // A failed pair test nulls all four entries together, so Calc2291 sees no value in
                // that pair's 2204-style column.
                this.Table[2201] = 変数;
                this.Table[2202] = 変数;
                this.Table[2203] = 変数;
                this.Table[2204] = 変数;
            }

            // Pair (第１業種, 第３業種): same shape, with 70 percent applied to the remainder outside
            // group 1.
            if (this.Match_複数事業の特例計算(316, 716, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2205] = this.Calc_複数事業の特例計算(1601, 413, 90, 1801, 413, 70, 1801);
                this.Table[2206] = this.Calc_複数事業の特例計算(1602, 414, 90, 1802, 414, 70, 1802);
                this.Table[2207] = this.Calc_複数事業の特例計算(1603, 415, 90, 1803, 415, 70, 1803);
                this.Table[2208] = this.Calc_複数事業の特例計算(1604, 416, 90, 1804, 416, 70, 1804);
            }
            else
            {
                this.Table[2205] = 変数;
                this.Table[2206] = 変数;
                this.Table[2207] = 変数;
                this.Table[2208] = 変数;
            }

            if (this.Match_複数事業の特例計算(316, 916, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2209] = this.Calc_複数事業の特例計算(1601, 413, 90, 1801, 413, 60, 1801);
                this.Table[2210] = this.Calc_複数事業の特例計算(1602, 414, 90, 1802, 414, 60, 1802);
                this.Table[2211] = this.Calc_複数事業の特例計算(1603, 415, 90, 1803, 415, 60, 1803);
                this.Table[2212] = this.Calc_複数事業の特例計算(1604, 416, 90, 1804, 416, 60, 1804);
            }
            else
            {
                this.Table[2209] = 変数;
                this.Table[2210] = 変数;
                this.Table[2211] = 変数;
                this.Table[2212] = 変数;
            }

            if (this.Match_複数事業の特例計算(316, 1116, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2213] = this.Calc_複数事業の特例計算(1601, 413, 90, 1801, 413, 50, 1801);
                this.Table[2214] = this.Calc_複数事業の特例計算(1602, 414, 90, 1802, 414, 50, 1802);
                this.Table[2215] = this.Calc_複数事業の特例計算(1603, 415, 90, 1803, 415, 50, 1803);
                this.Table[2216] = this.Calc_複数事業の特例計算(1604, 416, 90, 1804, 416, 50, 1804);
            }
            else
            {
                this.Table[2213] = 変数;
                this.Table[2214] = 変数;
                this.Table[2215] = 変数;
                this.Table[2216] = 変数;
            }

            if (this.Match_複数事業の特例計算(316, 1316, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2217] = this.Calc_複数事業の特例計算(1601, 413, 90, 1801, 413, 40, 1801);
                this.Table[2218] = this.Calc_複数事業の特例計算(1602, 414, 90, 1802, 414, 40, 1802);
                this.Table[2219] = this.Calc_複数事業の特例計算(1603, 415, 90, 1803, 415, 40, 1803);
                this.Table[2220] = this.Calc_複数事業の特例計算(1604, 416, 90, 1804, 416, 40, 1804);
            }
            else
            {
                this.Table[2217] = 変数;
                this.Table[2218] = 変数;
                this.Table[2219] = 変数;
                this.Table[2220] = 変数;
            }
            // From here the higher-percentage group of the pair is 第２業種, so its 613–616
            // differences take 80 percent and the remainder takes the other group's percentage.
            if (this.Match_複数事業の特例計算(516, 716, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2221] = this.Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 70, 1801);
                this.Table[2222] = this.Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 70, 1802);
                this.Table[2223] = this.Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 70, 1803);
                this.Table[2224] = this.Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 70, 1804);
            }
            else
            {
                this.Table[2221] = 変数;
                this.Table[2222] = 変数;
                this.Table[2223] = 変数;
                this.Table[2224] = 変数;
            }
            if (this.Match_複数事業の特例計算(516, 916, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2225] = this.Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 60, 1801);
                this.Table[2226] = this.Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 60, 1802);
                this.Table[2227] = this.Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 60, 1803);
                this.Table[2228] = this.Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 60, 1804);
            }
            else
            {
                this.Table[2225] = 変数;
                this.Table[2226] = 変数;
                this.Table[2227] = 変数;
                this.Table[2228] = 変数;
            }
            if (this.Match_複数事業の特例計算(516, 1116, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2229] = this.Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 50, 1801);
                this.Table[2230] = this.Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 50, 1802);
                this.Table[2231] = this.Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 50, 1803);
                this.Table[2232] = this.Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 50, 1804);
            }
            else
            {
                this.Table[2229] = 変数;
                this.Table[2230] = 変数;
                this.Table[2231] = 変数;
                this.Table[2232] = 変数;
            }

            if (this.Match_複数事業の特例計算(516, 1316, 1554) && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2233] = this.Calc_複数事業の特例計算(1601, 613, 80, 1801, 613, 40, 1801);
                this.Table[2234] = this.Calc_複数事業の特例計算(1602, 614, 80, 1802, 614, 40, 1802);
                this.Table[2235] = this.Calc_複数事業の特例計算(1603, 615, 80, 1803, 615, 40, 1803);
                this.Table[2236] = this.Calc_複数事業の特例計算(1604, 616, 80, 1804, 616, 40, 1804);
            }
            else
            {
                this.Table[2233] = 変数;
                this.Table[2234] = 変数;
                this.Table[2235] = 変数;
                this.Table[2236] = 変数;
            }
            // Pair (第３業種, 第４業種), written across several lines but with the same argument order:
            // total key, first group's difference, its percentage, overall key, the same
            // difference, the remainder percentage, divisor key.
            if (this.Match_複数事業の特例計算(716, 916, 1554)
                && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2237] = this.Calc_複数事業の特例計算(
                    1601,
                    813, 70,
                    1801,
                    813, 60, 1801);
                this.Table[2238] = this.Calc_複数事業の特例計算(
                    1602,
                    814, 70,
                    1802,
                    814, 60, 1802);
                this.Table[2239] = this.Calc_複数事業の特例計算(
                    1603,
                    815, 70,
                    1803,
                    815, 60, 1803);
                this.Table[2240] = this.Calc_複数事業の特例計算(
                    1604,
                    816, 70,
                    1804,
                    816, 60, 1804);
            }
            else
            {
                this.Table[2237] = 変数;
                this.Table[2238] = 変数;
                this.Table[2239] = 変数;
                this.Table[2240] = 変数;
            }
            if (this.Match_複数事業の特例計算(716, 1116, 1554)
                && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2241] = this.Calc_複数事業の特例計算(
                    1601,
                    813, 70,
                    1801,
                    813, 50, 1801);
                this.Table[2242] = this.Calc_複数事業の特例計算(
                    1602,
                    814, 70,
                    1802,
                    814, 50, 1802);
                this.Table[2243] = this.Calc_複数事業の特例計算(
                    1603,
                    815, 70,
                    1803,
                    815, 50, 1803);
                this.Table[2244] = this.Calc_複数事業の特例計算(
                    1604,
                    816, 70,
                    1804,
                    816, 50, 1804);
            }
            else
            {
                this.Table[2241] = 変数;
                this.Table[2242] = 変数;
                this.Table[2243] = 変数;
                this.Table[2244] = 変数;
            }
            if (this.Match_複数事業の特例計算(716, 1316, 1554)
                && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2245] = this.Calc_複数事業の特例計算(
                    1601,
                    813, 70,
                    1801,
                    813, 40, 1801);
                this.Table[2246] = this.Calc_複数事業の特例計算(
                    1602,
                    814, 70,
                    1802,
                    814, 40, 1802);
                this.Table[2247] = this.Calc_複数事業の特例計算(
                    1603,
                    815, 70,
                    1803,
                    815, 40, 1803);
                this.Table[2248] = this.Calc_複数事業の特例計算(
                    1604,
                    816, 70,
                    1804,
                    816, 40, 1804);
            }
            else
            {
                this.Table[2245] = 変数;
                this.Table[2246] = 変数;
                this.Table[2247] = 変数;
                this.Table[2248] = 変数;
            }
            if (this.Match_複数事業の特例計算(916, 1116, 1554)
                && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2249] = this.Calc_複数事業の特例計算(
                    1601,
                    1013, 60,
                    1801,
                    1013, 50, 1801);
                this.Table[2250] = this.Calc_複数事業の特例計算(
                    1602,
                    1014, 60,
                    1802,
                    1014, 50, 1802);
                this.Table[2251] = this.Calc_複数事業の特例計算(
                    1603,
                    1015, 60,
                    1803,
                    1015, 50, 1803);
                this.Table[2252] = this.Calc_複数事業の特例計算(
                    1604,
                    1016, 60,
                    1804,
                    1016, 50, 1804);
            }
            else
            {
                this.Table[2249] = 変数;
                this.Table[2250] = 変数;
                this.Table[2251] = 変数;
                this.Table[2252] = 変数;
            }
            if (this.Match_複数事業の特例計算(916, 1316, 1554)
                && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2253] = this.Calc_複数事業の特例計算(
                    1601,
                    1013, 60,
                    1801,
                    1013, 40, 1801);
                this.Table[2254] = this.Calc_複数事業の特例計算(
                    1602,
                    1014, 60,
                    1802,
                    1014, 40, 1802);
                this.Table[2255] = this.Calc_複数事業の特例計算(
                    1603,
                    1015, 60,
                    1803,
                    1015, 40, 1803);
                this.Table[2256] = this.Calc_複数事業の特例計算(
                    1604,
                    1016, 60,
                    1804,
                    1016, 40, 1804);
            }
            else
            {
                this.Table[2253] = 変数;
                this.Table[2254] = 変数;
                this.Table[2255] = 変数;
                this.Table[2256] = 変数;
            }
            // The last pair (第５業種, 第６業種) completes the fifteen combinations; its code 35 is the
            // highest Value_Z in Calc2291.
            if (this.Match_複数事業の特例計算(1116, 1316, 1554)
                && Operator.GreaterThanOrEqual(this.Table[1895], m))
            {
                this.Table[2257] = this.Calc_複数事業の特例計算(
                    1601,
                    1213, 50,
                    1801,
                    1213, 40, 1801);
                this.Table[2258] = this.Calc_複数事業の特例計算(
                    1602,
                    1214, 50,
                    1802,
                    1214, 40, 1802);
                this.Table[2259] = this.Calc_複数事業の特例計算(
                    1603,
                    1215, 50,
                    1803,
                    1215, 40, 1803);
                this.Table[2260] = this.Calc_複数事業の特例計算(
                    1604,
                    1216, 50,
                    1804,
                    1216, 40, 1804);
            }
            else
            {
                this.Table[2257] = 変数;
                this.Table[2258] = 変数;
                this.Table[2259] = 変数;
                this.Table[2260] = 変数;
            }

            //2291
            this.Table[2291] = this.Calc2291();

            // Maps each route code Calc2291 can return (1, 11–16, 21–35) to the B1 entry of that
            // route; Get2291Data returns the entry whose code equals Table[2291], or null when
            // 2291 is 0 or has no match. list3–list5 repeat this for the B3, B4 and total columns.
            var list2 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(1,2025),
                new CompareValueAndKey(11,2101),
                new CompareValueAndKey(12,2105),
                new CompareValueAndKey(13,2109),
                new CompareValueAndKey(14,2113),
                new CompareValueAndKey(15,2117),
                new CompareValueAndKey(16,2121),
                new CompareValueAndKey(21,2201),
                new CompareValueAndKey(22,2205),
                new CompareValueAndKey(23,2209),
                new CompareValueAndKey(24,2213),
                new CompareValueAndKey(25,2217),
                new CompareValueAndKey(26,2221),
                new CompareValueAndKey(27,2225),
                new CompareValueAndKey(28,2229),
                new CompareValueAndKey(29,2233),
                new CompareValueAndKey(30,2237),
                new CompareValueAndKey(31,2241),
                new CompareValueAndKey(32,2245),
                new CompareValueAndKey(33,2249),
                new CompareValueAndKey(34,2253),
                new CompareValueAndKey(35,2257)
            };
            // 2301 takes the selected route's B1 value; list2 has no entry for a code outside
            // these 22, so such a code would also give null.
            this.Table[2301] = this.Get2291Data(list2);

            var list3 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(1,2026),
                new CompareValueAndKey(11,2102),
                new CompareValueAndKey(12,2106),
                new CompareValueAndKey(13,2110),
                new CompareValueAndKey(14,2114),
                new CompareValueAndKey(15,2118),
                new CompareValueAndKey(16,2122),
                new CompareValueAndKey(21,2202),
                new CompareValueAndKey(22,2206),
                new CompareValueAndKey(23,2210),
                new CompareValueAndKey(24,2214),
                new CompareValueAndKey(25,2218),
                new CompareValueAndKey(26,2222),
                new CompareValueAndKey(27,2226),
                new CompareValueAndKey(28,2230),
                new CompareValueAndKey(29,2234),
                new CompareValueAndKey(30,2238),
                new CompareValueAndKey(31,2242),
                new CompareValueAndKey(32,2246),
                new CompareValueAndKey(33,2250),
                new CompareValueAndKey(34,2254),
                new CompareValueAndKey(35,2258)
            };
            this.Table[2302] = this.Get2291Data(list3);

            var list4 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(1,2027),
                new CompareValueAndKey(11,2103),
                new CompareValueAndKey(12,2107),
                new CompareValueAndKey(13,2111),
                new CompareValueAndKey(14,2115),
                new CompareValueAndKey(15,2119),
                new CompareValueAndKey(16,2123),
                new CompareValueAndKey(21,2203),
                new CompareValueAndKey(22,2207),
                new CompareValueAndKey(23,2211),
                new CompareValueAndKey(24,2215),
                new CompareValueAndKey(25,2219),
                new CompareValueAndKey(26,2223),
                new CompareValueAndKey(27,2227),
                new CompareValueAndKey(28,2231),
                new CompareValueAndKey(29,2235),
                new CompareValueAndKey(30,2239),
                new CompareValueAndKey(31,2243),
                new CompareValueAndKey(32,2247),
                new CompareValueAndKey(33,2251),
                new CompareValueAndKey(34,2255),
                new CompareValueAndKey(35,2259)
            };
            this.Table[2303] = this.Get2291Data(list4);

            var list5 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(1,2028),
                new CompareValueAndKey(11,2104),
                new CompareValueAndKey(12,2108),
                new CompareValueAndKey(13,2112),
                new CompareValueAndKey(14,2116),
                new CompareValueAndKey(15,2120),
                new CompareValueAndKey(16,2124),
                new CompareValueAndKey(21,2204),
                new CompareValueAndKey(22,2208),
                new CompareValueAndKey(23,2212),
                new CompareValueAndKey(24,2216),
                new CompareValueAndKey(25,2220),
                new CompareValueAndKey(26,2224),
                new CompareValueAndKey(27,2228),
                new CompareValueAndKey(28,2232),
                new CompareValueAndKey(29,2236),
                new CompareValueAndKey(30,2240),
                new CompareValueAndKey(31,2244),
                new CompareValueAndKey(32,2248),
                new CompareValueAndKey(33,2252),
                new CompareValueAndKey(34,2256),
                new CompareValueAndKey(35,2260)
            };
            this.Table[2304] = this.Get2291Data(list5);

            //2401
            this.Table[2401] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1901, 1905, 1909, 1913, 1917, 1921, 2301);
            // 2401–2404 take whichever one of the single-type entries or the selected multi-type
            // entry has a value, and throw when two or more do. Example: with 1895 = 1, 1901 is
            // set and 2291 is 0, so 2301 is null and 2401 = 1901.
            this.Table[2402] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1902, 1906, 1910, 1914, 1918, 1922, 2302);
            this.Table[2403] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1903, 1907, 1911, 1915, 1919, 1923, 2303);
            this.Table[2404] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1904, 1908, 1912, 1916, 1920, 1924, 2304);

            //計算式３５
            this.Table[2501] = Operator.SafeAdd(this.Table[2401], this.Table[102], this.Table[201]);
            // 2501–2503 add the deduction figure, the C tax (102/104/106) and the D amount
            // (201/202/203); 2504 adds the totals 2404, 107 and 204.
            this.Table[2502] = Operator.SafeAdd(this.Table[2402], this.Table[104], this.Table[202]);
            this.Table[2503] = Operator.SafeAdd(this.Table[2403], this.Table[106], this.Table[203]);
            this.Table[2504] = Operator.SafeAdd(this.Table[2404], this.Table[107], this.Table[204]);

            //計算式３６
            this.Table[2601] = Operator.SafeAdd(
                this.Table[7],
                Operator.SafeSub(this.Table[205], this.Table[2501])
                );

            // 2601–2604 = tax amount + (E amount − deduction side), for example 2601 = Table[7] +
            // (Table[205] − Table[2501]); 2604 uses totals and is copied unchanged into 2613.
            this.Table[2602] = Operator.SafeAdd(
                this.Table[14],
                Operator.SafeSub(this.Table[206], this.Table[2502])
                );

            this.Table[2603] = Operator.SafeAdd(
                this.Table[21],
                Operator.SafeSub(this.Table[207], this.Table[2503])
                );

            this.Table[2604] = Operator.SafeAdd(
                this.Table[23],
                Operator.SafeSub(this.Table[208], this.Table[2504])
                );

            // Negative results move, sign-flipped, into 2605–2608, and non-negative ones are
            // copied into 2609–2612, so for a given code at most one of the two is set; a zero
            // lands only in the 2609 column.
            if (this.Table[2601, State.IsMinus])
            {
                this.Table[2605] = Operator.ChangeSign(this.Table[2601]);
            }
            else
            {
                this.Table[2605] = 変数;
            }

            if (this.Table[2602, State.IsMinus])
            {
                this.Table[2606] = Operator.ChangeSign(this.Table[2602]);
            }
            else
            {
                this.Table[2606] = 変数;
            }

            if (this.Table[2603, State.IsMinus])
            {
                this.Table[2607] = Operator.ChangeSign(this.Table[2603]);
            }
            else
            {
                this.Table[2607] = 変数;
            }

            if (this.Table[2604, State.IsMinus])
            {
                this.Table[2608] = Operator.ChangeSign(this.Table[2604]);
            }
            else
            {
                this.Table[2608] = 変数;
            }

            if (this.Table[2601, State.IsGreaterOrEqualZero])
            {
                this.Table[2609] = this.Table[2601];
            }
            else
            {
                this.Table[2609] = 変数;
            }

            if (this.Table[2602, State.IsGreaterOrEqualZero])
            {
                this.Table[2610] = this.Table[2602];
            }
            else
            {
                this.Table[2610] = 変数;
            }

            if (this.Table[2603, State.IsGreaterOrEqualZero])
            {
                this.Table[2611] = this.Table[2603];
            }
            else
            {
                this.Table[2611] = 変数;
            }

            if (this.Table[2604, State.IsGreaterOrEqualZero])
            {
                this.Table[2612] = this.Table[2604];
            }
            else
            {
                this.Table[2612] = 変数;
            }

            //Table[2613] - 変数なし
            this.Table[2613] = this.Table[2604];

            //Table[2691]
            this.CalcResult.ContainsOldTax = this.UseOldTax();
            // UseOldTax checks for amounts under the B1/B3/C1/C3 and D1/D3/E1/E3 codes; the result
            // decides both Table[2691] here and which supplementary sheets ConvertResultCore
            // fills.
            if (this.CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                this.Table[2691] = r付表５;
            }
            else
            {
                this.Table[2691] = 0m;
            }


            //計算式３７
            this.Table[2701] = this.Table[2606];
            // 2701–2703 reuse the negated amounts of codes B3 and B4 (2606, 2607), and 2704–2706
            // the non-negative ones (2610, 2611); 2707 is the non-negative sum less the negated
            // sum.
            this.Table[2702] = this.Table[2607];
            this.Table[2703] = Operator.SafeAdd(this.Table[2606], this.Table[2607]);
            this.Table[2704] = this.Table[2610];
            this.Table[2705] = this.Table[2611];
            this.Table[2706] = Operator.SafeAdd(this.Table[2610], this.Table[2611]);
            this.Table[2707] = Operator.SafeSub(this.Table[2706], this.Table[2703]);
            // The two helpers (25_100 and 17_63) apply to the negated B3 and B4 amounts; 2710 adds
            // them and is later subtracted in 2714.
            this.Table[2708] = CalculatorBase.CalcHelper_25_100(this.Table[2701]);
            this.Table[2709] = CalculatorBase.CalcHelper_17_63(this.Table[2702]);
            this.Table[2710] = Operator.SafeAdd(this.Table[2708], this.Table[2709]);

            // When old-rate data exists (2691 equals the marker), 2711 applies the helper to 2704
            // as it stands; otherwise 2704 is first rounded down to hundreds. 2712 follows the
            // same rule for 2705.
            if (Operator.SafeEquals(this.Table[2691], r付表５))
            {
                this.Table[2711] = CalculatorBase.CalcHelper_25_100(this.Table[2704]);
            }
            else
            {
                // 100円未満切捨て
                value = Operator.RoundDown100(this.Table[2704]);
                this.Table[2711] = CalculatorBase.CalcHelper_25_100(value);
            }

            // Same rounding rule as 2711, applied to the B4 amount 2705 with the 17_63 helper.
            if (Operator.SafeEquals(this.Table[2691], r付表５))
            {
                this.Table[2712] = CalculatorBase.CalcHelper_17_63(this.Table[2705]);
            }
            else
            {
                // 100円未満切捨て
                value = Operator.RoundDown100(this.Table[2705]);
                this.Table[2712] = CalculatorBase.CalcHelper_17_63(value);
            }

            this.Table[2713] = Operator.SafeAdd(this.Table[2711], this.Table[2712]);
            this.Table[2714] = Operator.SafeSub(this.Table[2713], this.Table[2710]);

            //[申告書(簡易課税)]
            //計算式３８
            if (this.IsNot中間申告 && this.Table[2613, State.IsMinus])
            {
                // 2801 is set only for a filing that is not interim and whose total 2613 is
                // negative; an interim filing with a negative total leaves both 2801 and 2802
                // null.
                this.Table[2801] = Operator.ChangeSign(this.Table[2613]);
            }
            else
            {
                this.Table[2801] = 変数;
            }

            //計算式３９
            if (this.Table[2613, State.IsGreaterOrEqualZero])
            {
                // A non-negative total is rounded down to hundreds before the interim payment in
                // 2803 is compared with it.
                this.Table[2802] = Operator.RoundDown100(this.Table[2613]);
            }
            else
            {
                this.Table[2802] = 変数;
            }

            //計算式４０
            this.Table[2803] = Operator.RoundDown100(this.GetInputValue("中間納付税額"));

            //計算式４１
            value = Operator.SafeSub(this.Table[2802], this.Table[2803]);
            // At zero difference, 2804 takes 0 and 2805 stays null, because the two checks use ≥ 0
            // and > 0. Example: 2802 = 50,000 and 2803 = 30,000 give 2804 = 20,000 and 2805 =
            // null.
            if (Operator.IsGreaterOrEqualZero(value))
            {
                this.Table[2804] = value;
            }
            else
            {
                this.Table[2804] = 変数;
            }

            //計算式４２
            value = Operator.SafeSub(this.Table[2803], this.Table[2802]);
            if (Operator.IsGreaterThanZero(value))
            {
                this.Table[2805] = value;
            }
            else
            {
                this.Table[2805] = 変数;
            }

            //計算式４３
            if (this.Is修正申告)
            {
                // The previously confirmed amount is read only for a revision filing; other
                // filings leave 2806 null, and 2807 below is also skipped.
                this.Table[2806] = this.GetInputValue("(修正申告時の)既確定税額");
            }
            else
            {
                this.Table[2806] = 変数;
            }

            //計算式４４
            if (this.Is修正申告)
            {
                // 2804 is passed first and 2801, 2805 and 2806 after it; the result is rounded
                // down to hundreds for the revision difference.
                value = Operator.SafeSub(this.Table[2804], this.Table[2801], this.Table[2805], this.Table[2806]);
                this.Table[2807] = Operator.RoundDown100(value);
            }
            else
            {
                this.Table[2807] = 変数;
            }

            //計算式４５
            if (this.IsNot中間申告 && this.Table[2707, State.IsMinus])
            {
                // 2901–2909 repeat the 2801–2807 pattern for the second amount, using 2707 as the
                // base for 2901/2902 and 2714 for 2903/2904.
                this.Table[2901] = Operator.ChangeSign(this.Table[2707]);
            }
            else
            {
                this.Table[2901] = 変数;
            }

            //計算式４６
            if (this.Table[2707, State.IsGreaterOrEqualZero])
            {
                // Only a non-negative 2707 is rounded and kept; a negative one goes to 2901, and
                // only when the filing is not interim.
                this.Table[2902] = Operator.RoundDown100(this.Table[2707]);
            }
            else
            {
                this.Table[2902] = 変数;
            }

            //計算式４７
            if (this.IsNot中間申告 && this.Table[2714, State.IsMinus])
            {
                this.Table[2903] = Operator.ChangeSign(this.Table[2714]);
            }
            else
            {
                this.Table[2903] = 変数;
            }

            //計算式４８
            if (this.Table[2714, State.IsGreaterOrEqualZero])
            {
                this.Table[2904] = Operator.RoundDown100(this.Table[2714]);
            }
            else
            {
                this.Table[2904] = 変数;
            }

            //計算式４９
            this.Table[2905] = Operator.RoundDown100(this.GetInputValue("中間納付譲渡割額"));

            //計算式５０
            value = Operator.SafeSub(this.Table[2904], this.Table[2905]);
            // Same ≥ 0 / > 0 split as 2804/2805, so equal amounts give 2906 = 0 and 2907 = null.
            if (Operator.IsGreaterOrEqualZero(value))
            {
                this.Table[2906] = value;
            }
            else
            {
                this.Table[2906] = 変数;
            }

            //計算式５１
            value = Operator.SafeSub(this.Table[2905], this.Table[2904]);
            if (Operator.IsGreaterThanZero(value))
            {
                this.Table[2907] = value;
            }
            else
            {
                this.Table[2907] = 変数;
            }

            //計算式５２
            if (this.Is修正申告)
            {
                // Read only on a revision filing, mirroring 2806.
                this.Table[2908] = this.GetInputValue("(修正申告時の)既確定譲渡割額");
            }
            else
            {
                this.Table[2908] = 変数;
            }

            //計算式５３
            if (this.Is修正申告)
            {
                // Operands in the same order as 2807: payable first, then the refund-side and
                // prior amounts.
                value = Operator.SafeSub(
                    this.Table[2906],
                    this.Table[2903],
                    this.Table[2907],
                    this.Table[2908]
                    );
                this.Table[2909] = Operator.RoundDown100(value);
            }
            else
            {
                this.Table[2909] = 変数;
            }

            //計算式５４
            if (this.Is修正申告)
            {
                // A revision filing adds the two rounded revision differences; any other filing
                // nets payable (2804 + 2906) against refund-side amounts (2801 + 2805 + 2903 +
                // 2907).
                this.Table[2910] = Operator.SafeAdd(this.Table[2807], this.Table[2909]);
            }
            else
            {
                value = Operator.SafeAdd(this.Table[2801], this.Table[2805], this.Table[2903], this.Table[2907]);
                this.Table[2910] = Operator.SafeSub(Operator.SafeAdd(this.Table[2804], this.Table[2906]), value);
            }


            //[付表５]
            //計算式５５
            this.Table[2911] = this.GetInputValue("基準期間の課税売上高");

            //計算式５６
            this.Table[3001] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1901, 1905, 1909, 1913, 1917, 1921);
            // 3001–3004 apply the same exclusive pick as 2401–2404 but only over the single-type
            // entries, so they throw on the same duplicate case and are null whenever only the
            // multi-type route applies.
            this.Table[3002] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1902, 1906, 1910, 1914, 1918, 1922);
            this.Table[3003] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1903, 1907, 1911, 1915, 1919, 1923);
            this.Table[3004] = this.金額が存在するものがあればその金額_全てに存在しない場合はnull(1904, 1908, 1912, 1916, 1920, 1924);

            //計算式５７
            var list7 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(11,2101),
                new CompareValueAndKey(12,2105),
                new CompareValueAndKey(13,2109),
                new CompareValueAndKey(14,2113),
                new CompareValueAndKey(15,2117),
                new CompareValueAndKey(16,2121)
            };
            // list7–list10 contain only the single-group codes 11–16, so 3101–3104 are null unless
            // Table[2291] selected one of those routes.
            this.Table[3101] = this.Get2291Data(list7);

            var list8 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(11,2102),
                new CompareValueAndKey(12,2106),
                new CompareValueAndKey(13,2110),
                new CompareValueAndKey(14,2114),
                new CompareValueAndKey(15,2118),
                new CompareValueAndKey(16,2122)
            };
            this.Table[3102] = this.Get2291Data(list8);

            var list9 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(11,2103),
                new CompareValueAndKey(12,2107),
                new CompareValueAndKey(13,2111),
                new CompareValueAndKey(14,2115),
                new CompareValueAndKey(15,2119),
                new CompareValueAndKey(16,2123)
            };
            this.Table[3103] = this.Get2291Data(list9);

            var list10 = new List<CompareValueAndKey>() 
            {
                new CompareValueAndKey(11,2104),
                new CompareValueAndKey(12,2108),
                new CompareValueAndKey(13,2112),
                new CompareValueAndKey(14,2116),
                new CompareValueAndKey(15,2120),
                new CompareValueAndKey(16,2124)
            };
            this.Table[3104] = this.Get2291Data(list10);

            //計算式５８
            this.Table[3111] = this.Get2291Data(new CompareValueAndKey(21, 2201));
            // Each line copies one pairwise entry only when Table[2291] equals that pair's code
            // (21–35), so among 3111–3170 only the four keys of the chosen pair can be non-null.
            this.Table[3112] = this.Get2291Data(new CompareValueAndKey(21, 2202));
            this.Table[3113] = this.Get2291Data(new CompareValueAndKey(21, 2203));
            this.Table[3114] = this.Get2291Data(new CompareValueAndKey(21, 2204));
            this.Table[3115] = this.Get2291Data(new CompareValueAndKey(22, 2205));
            this.Table[3116] = this.Get2291Data(new CompareValueAndKey(22, 2206));
            this.Table[3117] = this.Get2291Data(new CompareValueAndKey(22, 2207));
            this.Table[3118] = this.Get2291Data(new CompareValueAndKey(22, 2208));
            this.Table[3119] = this.Get2291Data(new CompareValueAndKey(23, 2209));
            this.Table[3120] = this.Get2291Data(new CompareValueAndKey(23, 2210));
            this.Table[3121] = this.Get2291Data(new CompareValueAndKey(23, 2211));
            this.Table[3122] = this.Get2291Data(new CompareValueAndKey(23, 2212));
            this.Table[3123] = this.Get2291Data(new CompareValueAndKey(24, 2213));
            this.Table[3124] = this.Get2291Data(new CompareValueAndKey(24, 2214));
            this.Table[3125] = this.Get2291Data(new CompareValueAndKey(24, 2215));
            this.Table[3126] = this.Get2291Data(new CompareValueAndKey(24, 2216));
            this.Table[3127] = this.Get2291Data(new CompareValueAndKey(25, 2217));
            this.Table[3128] = this.Get2291Data(new CompareValueAndKey(25, 2218));
            this.Table[3129] = this.Get2291Data(new CompareValueAndKey(25, 2219));
            this.Table[3130] = this.Get2291Data(new CompareValueAndKey(25, 2220));
            this.Table[3131] = this.Get2291Data(new CompareValueAndKey(26, 2221));
            this.Table[3132] = this.Get2291Data(new CompareValueAndKey(26, 2222));
            this.Table[3133] = this.Get2291Data(new CompareValueAndKey(26, 2223));
            this.Table[3134] = this.Get2291Data(new CompareValueAndKey(26, 2224));
            this.Table[3135] = this.Get2291Data(new CompareValueAndKey(27, 2225));
            this.Table[3136] = this.Get2291Data(new CompareValueAndKey(27, 2226));
            this.Table[3137] = this.Get2291Data(new CompareValueAndKey(27, 2227));
            this.Table[3138] = this.Get2291Data(new CompareValueAndKey(27, 2228));
            this.Table[3139] = this.Get2291Data(new CompareValueAndKey(28, 2229));
            this.Table[3140] = this.Get2291Data(new CompareValueAndKey(28, 2230));
            this.Table[3141] = this.Get2291Data(new CompareValueAndKey(28, 2231));
            this.Table[3142] = this.Get2291Data(new CompareValueAndKey(28, 2232));
            this.Table[3143] = this.Get2291Data(new CompareValueAndKey(29, 2233));
            this.Table[3144] = this.Get2291Data(new CompareValueAndKey(29, 2234));
            this.Table[3145] = this.Get2291Data(new CompareValueAndKey(29, 2235));
            this.Table[3146] = this.Get2291Data(new CompareValueAndKey(29, 2236));
            this.Table[3147] = this.Get2291Data(new CompareValueAndKey(30, 2237));
            this.Table[3148] = this.Get2291Data(new CompareValueAndKey(30, 2238));
            this.Table[3149] = this.Get2291Data(new CompareValueAndKey(30, 2239));
            this.Table[3150] = this.Get2291Data(new CompareValueAndKey(30, 2240));
            this.Table[3151] = this.Get2291Data(new CompareValueAndKey(31, 2241));
            this.Table[3152] = this.Get2291Data(new CompareValueAndKey(31, 2242));
            this.Table[3153] = this.Get2291Data(new CompareValueAndKey(31, 2243));
            this.Table[3154] = this.Get2291Data(new CompareValueAndKey(31, 2244));
            this.Table[3155] = this.Get2291Data(new CompareValueAndKey(32, 2245));
            this.Table[3156] = this.Get2291Data(new CompareValueAndKey(32, 2246));
            this.Table[3157] = this.Get2291Data(new CompareValueAndKey(32, 2247));
            this.Table[3158] = this.Get2291Data(new CompareValueAndKey(32, 2248));
            this.Table[3159] = this.Get2291Data(new CompareValueAndKey(33, 2249));
            this.Table[3160] = this.Get2291Data(new CompareValueAndKey(33, 2250));
            this.Table[3161] = this.Get2291Data(new CompareValueAndKey(33, 2251));
            this.Table[3162] = this.Get2291Data(new CompareValueAndKey(33, 2252));
            this.Table[3163] = this.Get2291Data(new CompareValueAndKey(34, 2253));
            this.Table[3164] = this.Get2291Data(new CompareValueAndKey(34, 2254));
            this.Table[3165] = this.Get2291Data(new CompareValueAndKey(34, 2255));
            this.Table[3166] = this.Get2291Data(new CompareValueAndKey(34, 2256));
            this.Table[3167] = this.Get2291Data(new CompareValueAndKey(35, 2257));
            this.Table[3168] = this.Get2291Data(new CompareValueAndKey(35, 2258));
            this.Table[3169] = this.Get2291Data(new CompareValueAndKey(35, 2259));
            this.Table[3170] = this.Get2291Data(new CompareValueAndKey(35, 2260));

            // Calc_課税売上高or消費税額 copies the keyed entry only when at least two business types exist;
            // with a count of 1 all the 32xx–38xx figures are null.
            this.Table[3201] = this.Calc_課税売上高or消費税額(1551);
            this.Table[3202] = this.Calc_課税売上高or消費税額(1552);
            this.Table[3203] = this.Calc_課税売上高or消費税額(1553);
            this.Table[3204] = this.Calc_課税売上高or消費税額(1554);

            this.Table[3205] = this.Calc_課税売上高or消費税額(1801);
            this.Table[3206] = this.Calc_課税売上高or消費税額(1802);
            this.Table[3207] = this.Calc_課税売上高or消費税額(1803);
            this.Table[3208] = this.Calc_課税売上高or消費税額(1804);

            this.Table[3301] = this.Calc_課税売上高or消費税額(313);
            this.Table[3302] = this.Calc_課税売上高or消費税額(314);
            this.Table[3303] = this.Calc_課税売上高or消費税額(315);
            this.Table[3304] = this.Calc_課税売上高or消費税額(316);
            // 3305 is group 1's share from 1701, scaled ×100 and truncated by Calc_売上割合, then
            // passed through AdjustPercent; it too is null unless 1895 is at least 2.
            this.Table[3305] = this.Calc_売上割合_調整あり(1701);
            this.Table[3306] = this.Calc_課税売上高or消費税額(413);
            this.Table[3307] = this.Calc_課税売上高or消費税額(414);
            this.Table[3308] = this.Calc_課税売上高or消費税額(415);
            this.Table[3309] = this.Calc_課税売上高or消費税額(416);

            this.Table[3401] = this.Calc_課税売上高or消費税額(513);
            this.Table[3402] = this.Calc_課税売上高or消費税額(514);
            this.Table[3403] = this.Calc_課税売上高or消費税額(515);
            this.Table[3404] = this.Calc_課税売上高or消費税額(516);
            this.Table[3405] = this.Calc_売上割合_調整あり(1702);
            this.Table[3406] = this.Calc_課税売上高or消費税額(613);
            this.Table[3407] = this.Calc_課税売上高or消費税額(614);
            this.Table[3408] = this.Calc_課税売上高or消費税額(615);
            this.Table[3409] = this.Calc_課税売上高or消費税額(616);

            this.Table[3501] = this.Calc_課税売上高or消費税額(713);
            this.Table[3502] = this.Calc_課税売上高or消費税額(714);
            this.Table[3503] = this.Calc_課税売上高or消費税額(715);
            this.Table[3504] = this.Calc_課税売上高or消費税額(716);
            this.Table[3505] = this.Calc_売上割合_調整あり(1703);
            this.Table[3506] = this.Calc_課税売上高or消費税額(813);
            this.Table[3507] = this.Calc_課税売上高or消費税額(814);
            this.Table[3508] = this.Calc_課税売上高or消費税額(815);
            this.Table[3509] = this.Calc_課税売上高or消費税額(816);

            this.Table[3601] = this.Calc_課税売上高or消費税額(913);
            this.Table[3602] = this.Calc_課税売上高or消費税額(914);
            this.Table[3603] = this.Calc_課税売上高or消費税額(915);
            this.Table[3604] = this.Calc_課税売上高or消費税額(916);
            this.Table[3605] = this.Calc_売上割合_調整あり(1704);
            this.Table[3606] = this.Calc_課税売上高or消費税額(1013);
            this.Table[3607] = this.Calc_課税売上高or消費税額(1014);
            this.Table[3608] = this.Calc_課税売上高or消費税額(1015);
            this.Table[3609] = this.Calc_課税売上高or消費税額(1016);

            this.Table[3701] = this.Calc_課税売上高or消費税額(1113);
            this.Table[3702] = this.Calc_課税売上高or消費税額(1114);
            this.Table[3703] = this.Calc_課税売上高or消費税額(1115);
            this.Table[3704] = this.Calc_課税売上高or消費税額(1116);
            this.Table[3705] = this.Calc_売上割合_調整あり(1705);
            this.Table[3706] = this.Calc_課税売上高or消費税額(1213);
            this.Table[3707] = this.Calc_課税売上高or消費税額(1214);
            this.Table[3708] = this.Calc_課税売上高or消費税額(1215);
            this.Table[3709] = this.Calc_課税売上高or消費税額(1216);

            this.Table[3801] = this.Calc_課税売上高or消費税額(1313);
            this.Table[3802] = this.Calc_課税売上高or消費税額(1314);
            this.Table[3803] = this.Calc_課税売上高or消費税額(1315);
            this.Table[3804] = this.Calc_課税売上高or消費税額(1316);
            this.Table[3805] = this.Calc_売上割合_調整あり(1706);
            this.Table[3806] = this.Calc_課税売上高or消費税額(1413);
            this.Table[3807] = this.Calc_課税売上高or消費税額(1414);
            this.Table[3808] = this.Calc_課税売上高or消費税額(1415);
            this.Table[3809] = this.Calc_課税売上高or消費税額(1416);

            // 1,000円未満切捨て
            this.Table[3901] = Operator.RoundOff1k(this.Table[316]);
            // 3901–3906 round each group's clipped total regardless of the business-type count,
            // unlike the gated 3x04 entries.
            this.Table[3902] = Operator.RoundOff1k(this.Table[516]);
            this.Table[3903] = Operator.RoundOff1k(this.Table[716]);
            this.Table[3904] = Operator.RoundOff1k(this.Table[916]);
            this.Table[3905] = Operator.RoundOff1k(this.Table[1116]);
            this.Table[3906] = Operator.RoundOff1k(this.Table[1316]);

            // 100倍にして小数点以下切り捨て
            value = Operator.HundredfoldRoundDownDigith1(this.Table[1701]);
            // Here the share is scaled and adjusted without the ≥ 2 gate that Calc_売上割合 adds, so
            // 3907–3912 are filled even for a single business type.
            this.Table[3907] = Operator.AdjustPercent(value);

            value = Operator.HundredfoldRoundDownDigith1(this.Table[1702]);
            this.Table[3908] = Operator.AdjustPercent(value);

            value = Operator.HundredfoldRoundDownDigith1(this.Table[1703]);
            this.Table[3909] = Operator.AdjustPercent(value);

            value = Operator.HundredfoldRoundDownDigith1(this.Table[1704]);
            this.Table[3910] = Operator.AdjustPercent(value);

            value = Operator.HundredfoldRoundDownDigith1(this.Table[1705]);
            this.Table[3911] = Operator.AdjustPercent(value);

            value = Operator.HundredfoldRoundDownDigith1(this.Table[1706]);
            this.Table[3912] = Operator.AdjustPercent(value);

            if (this.Table[2704, State.IsGreaterThanZero])
            {
                // Prefers a positive non-negative-side amount (2704); failing that, a positive
                // negated amount (2701) is stored with its sign flipped back to negative; when
                // both are absent or zero the entry is null.
                this.Table[3913] = this.Table[2704];
            }
            else if (this.Table[2701, State.IsGreaterThanZero])
            {
                // -(2701)
                this.Table[3913] = Operator.ChangeSign(this.Table[2701]);
            }
            else
            {
                this.Table[3913] = 変数;
            }

            if (this.Table[2705, State.IsGreaterThanZero])
            {
                this.Table[3914] = this.Table[2705];
            }
            else if (this.Table[2702, State.IsGreaterThanZero])
            {
                // -(2702)
                this.Table[3914] = Operator.ChangeSign(this.Table[2702]);
            }
            else
            {
                this.Table[3914] = 変数;
            }

            if (Operator.GreaterThanOrEqual(this.Table[1895], n) && Operator.GreaterThan(this.Table[2304], this.Table[2028]))
            {
                // The flag is set only when several business types exist and the selected
                // total-column value in 2304 is greater than the multi-type total in 2028; an
                // equal or null comparison leaves 0m.
                this.Table[3915] = r付表５;
            }
            else
            {
                this.Table[3915] = 0m;
            }

            // 4001 repeats 2691 so the return sheet carries the old-rate marker under its own key.
            this.Table[4001] = this.Table[2691];
        }

        /// <summary>
        /// Returns 旧税率データあり as soon as any of B1, B3, C1 or C3 has money when summed across groups,
        /// or any of D1, D3, E1 or E3 has money under 指定なし; otherwise 旧税率データなし. B4, C4, D4, E4, F0
        /// and H0 are never checked, so amounts only under those codes report no old-rate data.
        /// </summary>
        private 旧税率の有無 UseOldTax()
        {
            if
            (
                new List<string>() { "B1", "B3", "C1", "C3" }.Exists
                (
                    taxCode => HasMoney(taxCode, 業種区分.合計)
                )
            )
            {
                return 旧税率の有無.旧税率データあり;
            }

            if
            (
                new List<string>() { "D1", "D3", "E1", "E3" }.Exists
                (
                    taxCode => HasMoney(taxCode, 業種区分.指定なし)
                )
            )
            {
                return 旧税率の有無.旧税率データあり;
            }

            return 旧税率の有無.旧税率データなし;
        }

        /// <summary>
        /// Copies table entries into result keys numbered from 1 per sheet, in the order written,
        /// so the output position of each value is set by where its call sits. The return sheet
        /// always gets 48 items; then either 付表４ (51) and 付表５ー２ (154), or 付表５ (43), depending on
        /// ContainsOldTax. ConvertResult_ProgramingMissCheck compares exactly these counts.
        /// </summary>
        protected override void ConvertResultCore()
        {
            // One counter serves each sheet in turn and is reset to 1 before each supplementary
            // sheet, so every sheet's result keys start at 1.
            short key = 1;

            this.AddResultItem(key++, 22, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 23, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 208, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2404, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 107, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 204, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2504, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2801, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2802, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2803, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2804, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2805, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2806, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2807, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 1505, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2911, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2901, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2902, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2903, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2904, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2905, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2906, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2907, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2908, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2909, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 2910, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3901, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3902, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3903, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3904, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3905, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3906, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3907, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3908, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3909, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3910, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3911, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3915, 書類種別.申告書_簡易課税);

            // The truncated bases 4, 11 and 18 and the tax amounts 7, 14 and 21 are placed after
            // the ratio entries, so return-sheet keys 40–45 hold them.
            this.AddResultItem(key++, 4, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 11, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 18, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 7, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 14, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 21, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3913, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 3914, 書類種別.申告書_簡易課税);

            this.AddResultItem(key++, 4001, 書類種別.申告書_簡易課税);

            // This is the 48th return-sheet item, the count that targetCount checks.
            this.AddResultItem(key++, 3912, 書類種別.申告書_簡易課税);

            //付表
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                // 付表４ restarts at key 1: eight items from the 1–23 section, then 43 further
                // entries from 205 to 2714, 51 in all.
                key = 1;
                this.AddResultItem(key++, 4, 書類種別.付表４);

                this.AddResultItem(key++, 11, 書類種別.付表４);

                this.AddResultItem(key++, 18, 書類種別.付表４);

                this.AddResultItem(key++, 22, 書類種別.付表４);

                this.AddResultItem(key++, 7, 書類種別.付表４);

                this.AddResultItem(key++, 14, 書類種別.付表４);

                this.AddResultItem(key++, 21, 書類種別.付表４);

                this.AddResultItem(key++, 23, 書類種別.付表４);



                this.AddResultItem(key++, 205, 書類種別.付表４);

                this.AddResultItem(key++, 206, 書類種別.付表４);

                this.AddResultItem(key++, 207, 書類種別.付表４);

                this.AddResultItem(key++, 208, 書類種別.付表４);

                this.AddResultItem(key++, 2401, 書類種別.付表４);

                this.AddResultItem(key++, 2402, 書類種別.付表４);

                this.AddResultItem(key++, 2403, 書類種別.付表４);

                this.AddResultItem(key++, 2404, 書類種別.付表４);

                this.AddResultItem(key++, 102, 書類種別.付表４);

                this.AddResultItem(key++, 104, 書類種別.付表４);

                this.AddResultItem(key++, 106, 書類種別.付表４);

                this.AddResultItem(key++, 107, 書類種別.付表４);

                this.AddResultItem(key++, 201, 書類種別.付表４);

                this.AddResultItem(key++, 202, 書類種別.付表４);

                this.AddResultItem(key++, 203, 書類種別.付表４);

                this.AddResultItem(key++, 204, 書類種別.付表４);

                this.AddResultItem(key++, 2501, 書類種別.付表４);

                this.AddResultItem(key++, 2502, 書類種別.付表４);

                this.AddResultItem(key++, 2503, 書類種別.付表４);

                this.AddResultItem(key++, 2504, 書類種別.付表４);

                this.AddResultItem(key++, 2605, 書類種別.付表４);

                this.AddResultItem(key++, 2606, 書類種別.付表４);

                this.AddResultItem(key++, 2607, 書類種別.付表４);

                this.AddResultItem(key++, 2608, 書類種別.付表４);

                this.AddResultItem(key++, 2609, 書類種別.付表４);

                this.AddResultItem(key++, 2610, 書類種別.付表４);

                this.AddResultItem(key++, 2611, 書類種別.付表４);

                this.AddResultItem(key++, 2612, 書類種別.付表４);

                this.AddResultItem(key++, 2613, 書類種別.付表４);

                this.AddResultItem(key++, 2701, 書類種別.付表４);

                this.AddResultItem(key++, 2702, 書類種別.付表４);

                this.AddResultItem(key++, 2703, 書類種別.付表４);

                this.AddResultItem(key++, 2704, 書類種別.付表４);

                this.AddResultItem(key++, 2705, 書類種別.付表４);

                this.AddResultItem(key++, 2706, 書類種別.付表４);

                this.AddResultItem(key++, 2707, 書類種別.付表４);

                this.AddResultItem(key++, 2708, 書類種別.付表４);

                this.AddResultItem(key++, 2709, 書類種別.付表４);

                this.AddResultItem(key++, 2710, 書類種別.付表４);

                this.AddResultItem(key++, 2711, 書類種別.付表４);

                this.AddResultItem(key++, 2712, 書類種別.付表４);

                this.AddResultItem(key++, 2713, 書類種別.付表４);

                this.AddResultItem(key++, 2714, 書類種別.付表４);



                // 付表５ー２ also restarts at 1 and adds 154 entries, ending with the selected route
                // values 2301–2304.
                key = 1;
                this.AddResultItem(key++, 7, 書類種別.付表５ー２);

                this.AddResultItem(key++, 14, 書類種別.付表５ー２);

                this.AddResultItem(key++, 21, 書類種別.付表５ー２);

                this.AddResultItem(key++, 23, 書類種別.付表５ー２);

                this.AddResultItem(key++, 205, 書類種別.付表５ー２);

                this.AddResultItem(key++, 206, 書類種別.付表５ー２);

                this.AddResultItem(key++, 207, 書類種別.付表５ー２);

                this.AddResultItem(key++, 208, 書類種別.付表５ー２);

                this.AddResultItem(key++, 102, 書類種別.付表５ー２);

                this.AddResultItem(key++, 104, 書類種別.付表５ー２);

                this.AddResultItem(key++, 106, 書類種別.付表５ー２);

                this.AddResultItem(key++, 107, 書類種別.付表５ー２);

                this.AddResultItem(key++, 1601, 書類種別.付表５ー２);

                this.AddResultItem(key++, 1602, 書類種別.付表５ー２);

                this.AddResultItem(key++, 1603, 書類種別.付表５ー２);

                this.AddResultItem(key++, 1604, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3001, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3002, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3003, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3004, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3201, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3202, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3203, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3204, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3301, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3302, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3303, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3304, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3305, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3401, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3402, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3403, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3404, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3405, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3501, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3502, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3503, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3504, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3505, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3601, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3602, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3603, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3604, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3605, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3701, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3702, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3703, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3704, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3705, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3801, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3802, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3803, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3804, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3805, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3205, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3206, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3207, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3208, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3306, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3307, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3308, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3309, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3406, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3407, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3408, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3409, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3506, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3507, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3508, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3509, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3606, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3607, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3608, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3609, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3706, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3707, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3708, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3709, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3806, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3807, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3808, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3809, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2025, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2026, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2027, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2028, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3101, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3102, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3103, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3104, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3111, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3112, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3113, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3114, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3115, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3116, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3117, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3118, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3119, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3120, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3121, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3122, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3123, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3124, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3125, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3126, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3127, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3128, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3129, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3130, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3131, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3132, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3133, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3134, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3135, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3136, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3137, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3138, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3139, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3140, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3141, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3142, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3143, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3144, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3145, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3146, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3147, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3148, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3149, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3150, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3151, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3152, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3153, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3154, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3155, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3156, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3157, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3158, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3159, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3160, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3161, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3162, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3163, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3164, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3165, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3166, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3167, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3168, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3169, 書類種別.付表５ー２);

                this.AddResultItem(key++, 3170, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2301, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2302, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2303, 書類種別.付表５ー２);

                this.AddResultItem(key++, 2304, 書類種別.付表５ー２);
            }
            else
            {
                // Without old-rate data only 付表５ is produced, taking the total-column entries (23,
                // 208, 107, 1604, the x04 and x09 figures, 2028, 3104, the pairwise total keys and
                // 2304): 43 in all.
                key = 1;
                this.AddResultItem(key++, 23, 書類種別.付表５);

                this.AddResultItem(key++, 208, 書類種別.付表５);


                this.AddResultItem(key++, 107, 書類種別.付表５);

                this.AddResultItem(key++, 1604, 書類種別.付表５);


                this.AddResultItem(key++, 3004, 書類種別.付表５);

                this.AddResultItem(key++, 3204, 書類種別.付表５);

                this.AddResultItem(key++, 3304, 書類種別.付表５);

                this.AddResultItem(key++, 3404, 書類種別.付表５);

                this.AddResultItem(key++, 3504, 書類種別.付表５);

                this.AddResultItem(key++, 3604, 書類種別.付表５);

                this.AddResultItem(key++, 3704, 書類種別.付表５);

                this.AddResultItem(key++, 3804, 書類種別.付表５);

                this.AddResultItem(key++, 3305, 書類種別.付表５);

                this.AddResultItem(key++, 3405, 書類種別.付表５);

                this.AddResultItem(key++, 3505, 書類種別.付表５);

                this.AddResultItem(key++, 3605, 書類種別.付表５);

                this.AddResultItem(key++, 3705, 書類種別.付表５);

                this.AddResultItem(key++, 3805, 書類種別.付表５);

                this.AddResultItem(key++, 3208, 書類種別.付表５);

                this.AddResultItem(key++, 3309, 書類種別.付表５);

                this.AddResultItem(key++, 3409, 書類種別.付表５);

                this.AddResultItem(key++, 3509, 書類種別.付表５);

                this.AddResultItem(key++, 3609, 書類種別.付表５);

                this.AddResultItem(key++, 3709, 書類種別.付表５);

                this.AddResultItem(key++, 3809, 書類種別.付表５);

                this.AddResultItem(key++, 2028, 書類種別.付表５);

                this.AddResultItem(key++, 3104, 書類種別.付表５);

                this.AddResultItem(key++, 3114, 書類種別.付表５);

                this.AddResultItem(key++, 3118, 書類種別.付表５);

                this.AddResultItem(key++, 3122, 書類種別.付表５);

                this.AddResultItem(key++, 3126, 書類種別.付表５);

                this.AddResultItem(key++, 3130, 書類種別.付表５);

                this.AddResultItem(key++, 3134, 書類種別.付表５);

                this.AddResultItem(key++, 3138, 書類種別.付表５);

                this.AddResultItem(key++, 3142, 書類種別.付表５);

                this.AddResultItem(key++, 3146, 書類種別.付表５);

                this.AddResultItem(key++, 3150, 書類種別.付表５);

                this.AddResultItem(key++, 3154, 書類種別.付表５);

                this.AddResultItem(key++, 3158, 書類種別.付表５);

                this.AddResultItem(key++, 3162, 書類種別.付表５);

                this.AddResultItem(key++, 3166, 書類種別.付表５);

                this.AddResultItem(key++, 3170, 書類種別.付表５);

                this.AddResultItem(key++, 2304, 書類種別.付表５);
            }
        }

        /// <summary>
        /// Guards the conversion lists: each fixed count must match the number of calls in
        /// ConvertResultCore, so adding or removing an AddResultItem call requires updating the
        /// matching number here.
        /// </summary>
        protected override void ConvertResult_ProgramingMissCheck()
        {
            var targetCount = 48;
            // The return-sheet count is checked on both paths, because ConvertResultCore always
            // fills all 48 of its items.
            CalculatorBase.SheetDataCountCheck("[申告書(簡易課税)]", this.InnerResult.Results_申告書.Count, targetCount);

            // Reads the same ContainsOldTax flag as ConvertResultCore, so the sheets checked are
            // the sheets that were filled.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                var expectedCount付表4 = 51;
                var expectedCount付表５2 = 154;
                CalculatorBase.SheetDataCountCheck("[付表４]", this.InnerResult.Results_付表４.Count, expectedCount付表4);
                CalculatorBase.SheetDataCountCheck("[付表５-(２)]", this.InnerResult.Results_付表５ー２.Count, expectedCount付表５2);
            }
            else
            {
                var expectedCount付表5 = 43;
                CalculatorBase.SheetDataCountCheck("[付表５]", this.InnerResult.Results_付表５.Count, expectedCount付表5);
            }
        }

        /// <summary>
        /// Routes each converted value to the collection for its sheet type; any 書類種別 value other
        /// than the four handled ones throws ArgumentException instead of being dropped.
        /// </summary>
        protected override void AddResultCore(short resultKey, decimal? value, 書類種別 sheetType)
        {
            switch (sheetType)
            {
                case 書類種別.申告書_簡易課税:
                    this.InnerResult.Results_申告書.Add(resultKey, value);
                    break;

                case 書類種別.付表５:
                    this.InnerResult.Results_付表５.Add(resultKey, value);
                    break;

                case 書類種別.付表４:
                    this.InnerResult.Results_付表４.Add(resultKey, value);
                    break;

                case 書類種別.付表５ー２:
                    this.InnerResult.Results_付表５ー２.Add(resultKey, value);
                    break;

                default:
                    throw new ArgumentException("不正な申告書の書類種別が指定されました", "sheetType");
            }
        }

        /// <summary>
        /// With 合計 the value is the sum over 第１業種 to 第６業種, read through the base method; any other
        /// category, 指定なし included, goes straight to the base. CalculateCore relies on this for
        /// every 合計 read.
        /// </summary>
        protected override decimal? Get_税抜金額(string code, 業種区分 category = 業種区分.指定なし)
        {
            if (category == 業種区分.合計)
            {
                return Operator.SafeAdd(
                    base.Get_税抜金額(code, 業種区分.第１業種),
                    base.Get_税抜金額(code, 業種区分.第２業種),
                    base.Get_税抜金額(code, 業種区分.第３業種),
                    base.Get_税抜金額(code, 業種区分.第４業種),
                    base.Get_税抜金額(code, 業種区分.第５業種),
                    base.Get_税抜金額(code, 業種区分.第６業種)
                    );
            }

            return base.Get_税抜金額(code, category);
        }

        /// <summary>
        /// Same 合計 expansion for 積上消費税額, used by Table[6] and any other total read of that amount
        /// kind.
        /// </summary>
        protected override decimal? Get_積上消費税額(string code, 業種区分 category = 業種区分.指定なし)
        {
            if (category == 業種区分.合計)
            {
                return Operator.SafeAdd(
                    base.Get_積上消費税額(code, 業種区分.第１業種),
                    base.Get_積上消費税額(code, 業種区分.第２業種),
                    base.Get_積上消費税額(code, 業種区分.第３業種),
                    base.Get_積上消費税額(code, 業種区分.第４業種),
                    base.Get_積上消費税額(code, 業種区分.第５業種),
                    base.Get_積上消費税額(code, 業種区分.第６業種)
                    );
            }

            return base.Get_積上消費税額(code, category);
        }

        /// <summary>
        /// Same 合計 expansion for 税込金額. 事業区分別取引の有無 and the F0/H0 read also go through this override,
        /// but with a single category, so they read one slot directly.
        /// </summary>
        protected override decimal? Get_税込金額(string code, 業種区分 category = 業種区分.指定なし)
        {
            if (category == 業種区分.合計)
            {
                return Operator.SafeAdd(
                    base.Get_税込金額(code, 業種区分.第１業種),
                    base.Get_税込金額(code, 業種区分.第２業種),
                    base.Get_税込金額(code, 業種区分.第３業種),
                    base.Get_税込金額(code, 業種区分.第４業種),
                    base.Get_税込金額(code, 業種区分.第５業種),
                    base.Get_税込金額(code, 業種区分.第６業種)
                    );
            }

            return base.Get_税込金額(code, category);
        }

        /// <summary>
        /// True only when the denominator key has a nonzero value and (key1 + key2) / key3 is at
        /// least 0.75. A null or zero key3 returns false before any division, so every pairwise
        /// entry stays null when 1554 is empty or zero.
        /// </summary>
        private bool Match_複数事業の特例計算(short key1, short key2, short key3)
        {
            if (!this.Table[key3].HasValue)
            {
                return false;
            }
            if (this.Table[key3, State.IsZero])
            {
                return false;
            }

            // Example: 316 = 500, 716 = 300 and 1554 = 1,000 give 0.8, so the pair passes; 316 =
            // 400 and 716 = 300 give 0.7, so it fails.
            if (Operator.GreaterThanOrEqual(
                Operator.SafeDiv(
                    Operator.SafeAdd(this.Table[key1], this.Table[key2]),
                    this.Table[key3]
                ),
                0.75m
                )
            )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 90％、80％、70％、60％、50％、40％の計算
        /// </summary>
        private decimal? Calc_複数事業の特例計算(short key1, short key2, short per1, short key3, short key4, short per2, short key5)
        {
            // Weights the first group's difference (key2) by per1 and the rest of the overall
            // figure (key3 − key4) by per2, then passes total key1, the weighted sum and divisor
            // key5 to CalcForDec. Every call site passes the same key as key2 and key4, and as
            // key3 and key5.
            var value1 = Operator.CalcPercent(this.Table[key2], per1);

            var value2 = Operator.SafeSub(this.Table[key3], this.Table[key4]);
            value2 = Operator.CalcPercent(value2, per2);

            var value = Operator.SafeAdd(value1, value2);
            return Operator.CalcForDec(this.Table[key1], value, this.Table[key5]);
        }

        /// <summary>
        /// Applies the group's percentage to key3 when that group's share in key1 is at least 0.75
        /// and the business-type count in key2 is at least 2; otherwise null.
        /// </summary>
        private decimal? Calc_複数事業の特例計算_単一業種のみ(short key1, short key2, short key3, short per1)
        {
            var match = 2;

            if (Operator.GreaterThanOrEqual(this.Table[key1], 0.75m)
                && Operator.GreaterThanOrEqual(this.Table[key2], match))
            {
                return Operator.CalcPercentRoundDown(this.Table[key3], per1);
            }
            return null;
        }

        /// <summary>
        /// Adds the six weighted group values in keys key2–key7 and passes that sum with total key
        /// key1 and divisor key key8 to CalcForDec.
        /// </summary>
        private decimal? Calc_複数事業の原則計算による控除対象仕入税額(short key1, short key2, short key3, short key4, short key5, short key6, short key7, short key8)
        {
            var value = Operator.SafeAdd(
                this.Table[key2],
                this.Table[key3],
                this.Table[key4],
                this.Table[key5],
                this.Table[key6],
                this.Table[key7]
                );

            //課税売上高TD(key1)がある金額に基づいて計算
            return Operator.CalcForDec(
                    this.Table[key1],
                    value,
                    this.Table[key8]
                    );
        }

        /// <summary>
        /// Requires a business-type count of exactly 1 in Table[1895] and the group's figure in
        /// key1 to equal the overall figure in key2; only then is per1 applied, rounded down, to
        /// key3. Otherwise null.
        /// </summary>
        private decimal? Calc_専業者の控除対象仕入税額(short key1, short key2, short key3, short per1)
        {
            var match = 1;

            if (Operator.SafeEquals(this.Table[1895], match)
                && Operator.SafeEquals(this.Table[key1], this.Table[key2]))
            {
                return Operator.CalcPercentRoundDown(this.Table[key3], per1);
            }

            return null;
        }

        /// <summary>
        /// 営む事業の種類の数を取得します
        /// </summary>
        /// <param name="keys">値を参照するキー一覧</param>
        /// <returns>該当する事業の種類の数</returns>
        private int GetCount_営む事業の種類の数(params short[] keys)
        {
            int count = 0;

            foreach (var key in keys)
            {
                // Counts keys whose value is present and nonzero. Example: flags 1, 0, 1, 0, 0, 0
                // give 2.
                if (Operator.HasValueNotZero(this.Table[key]))
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns clip((key1 + key2 + key3) − (key4 + key5 + key6)); the sums are taken before
        /// subtracting, so only the net total is clipped.
        /// </summary>
        private decimal? Calc_合計金額(short key1, short key2, short key3, short key4, short key5, short key6)
        {
            var value = Operator.SafeAdd(this.Table[key1], this.Table[key2], this.Table[key3]);
            var value2 = Operator.SafeAdd(this.Table[key4], this.Table[key5], this.Table[key6]);
            return Operator.MinusIsZero(Operator.SafeSub(value, value2));
        }

        /// <summary>
        /// Gate for the schedule figures: copies the keyed value only when Table[1895] is at least
        /// 2, else null.
        /// </summary>
        private decimal? Calc_課税売上高or消費税額(short key1)
        {
            var match = 2;

            if (Operator.GreaterThanOrEqual(this.Table[1895], match))
            {
                return this.Table[key1];
            }
            return null;
        }

        /// <summary>
        /// Scales the ratio by the helper's 100-fold truncation, under the same ≥ 2 gate; it is
        /// only called through Calc_売上割合_調整あり.
        /// </summary>
        private decimal? Calc_売上割合(short key1)
        {
            var match = 2;

            if (Operator.GreaterThanOrEqual(this.Table[1895], match))
            {
                return Operator.HundredfoldRoundDownDigith1(this.Table[key1]);
            }
            return null;
        }

        private decimal? Calc_売上割合_調整あり(short key1)
        {
            return Operator.AdjustPercent(this.Calc_売上割合(key1));
        }

        /// <summary>
        /// Reads both operands by key, subtracts key2 from key1 and clips the result.
        /// </summary>
        private decimal? SafeSub_MinusIsZero(short key1, short key2)
        {
            var value = Operator.SafeSub(this.Table[key1], this.Table[key2]);
            return Operator.MinusIsZero(value);
        }

        /// <summary>
        /// Returns the largest present value among the keys, or null when none has a value. The
        /// first present value seeds max; later values replace it only when strictly greater.
        /// Example: null, 2, 3 and 1 give 3.
        /// </summary>
        private decimal? MaxExistData(params short[] keys)
        {
            decimal? max = null;
            foreach (var key in keys)
            {
                decimal data;
                if (this.Table[key].HasValue)
                {
                    data = this.Table[key].Value;

                    if (!max.HasValue)
                    {
                        max = data;
                        continue;
                    }

                    if (Operator.GreaterThan(data, max))
                    {
                        max = data;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Returns the one present value among the keys, null when none is present, and throws
        /// TaxCalcException as soon as a second present value is found, zero included, since only
        /// HasValue is tested.
        /// </summary>
        private decimal? 金額が存在するものがあればその金額_全てに存在しない場合はnull(params short[] keys)
        {
            decimal? data = null;
            foreach (var key in keys)
            {
                if (this.Table[key].HasValue)
                {
                    if (data.HasValue)
                    {
                        throw new TaxCalcException("2401～2404 または、3001～3004 で複数の値がありました。");
                    }
                    else
                    {
                        data = this.Table[key].Value;
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Returns 1m when either code has a nonzero 税込金額 for the category, otherwise 0m; the value
        /// is stored as a flag that GetCount_営む事業の種類の数 counts.
        /// </summary>
        private decimal 事業区分別取引の有無(string code1, string code2, 業種区分 category)
        {
            var val1 = this.Get_税込金額(code1, category);
            var val2 = this.Get_税込金額(code2, category);

            if (Operator.HasValueNotZero(val1) || Operator.HasValueNotZero(val2))
            {
                return 1m;
            }

            return 0m;
        }

        /// <summary>
        /// Key-based overload: 1m if any of the three stored flags is present and nonzero, else 0m;
        /// used to mark a group as active for any code.
        /// </summary>
        private decimal 事業区分別取引の有無(short key1, short key2, short key3)
        {
            if
            (
                Operator.HasValueNotZero(this.Table[key1]) ||
                Operator.HasValueNotZero(this.Table[key2]) ||
                Operator.HasValueNotZero(this.Table[key3])
            )
            {
                return 1m;
            }

            return 0m;
        }

        /// <summary>
        /// Describes one candidate route for Calc2291: Key_X is the table key compared for the
        /// maximum, Key_Y1 and Key_Y2 are the keys summed to break ties, and Value_Z is the route
        /// code returned and later stored in Table[2291].
        /// </summary>
        class CalcItem
        {
            public short Key_X { get; set; }

            public short Key_Y1 { get; set; }

            public short Key_Y2 { get; set; }

            public int Value_Z { get; set; }
        }

        /// <summary>
        /// Chooses the winning route among the multi-type total 2028, the single-group totals
        /// (codes 11–16) and the fifteen pairwise totals (21–35) by comparing their total-column
        /// keys, and returns its code; 0 means no candidate had a value.
        /// </summary>
        private decimal? Calc2291()
        {
            var itemList = new List<CalcItem>();

            // Route 1 is listed first, so when it ties with a later candidate on both the total
            // and the tie-break sum, it keeps the win.
            itemList.Add(new CalcItem() { Key_X = 2028, Key_Y1 = 2026, Key_Y2 = 2027, Value_Z = 1 });
            //1
            //------------------------------------------------

            itemList.Add(new CalcItem() { Key_X = 2104, Key_Y1 = 2102, Key_Y2 = 2103, Value_Z = 11 });
            //11
            itemList.Add(new CalcItem() { Key_X = 2108, Key_Y1 = 2106, Key_Y2 = 2107, Value_Z = 12 });
            //12
            itemList.Add(new CalcItem() { Key_X = 2112, Key_Y1 = 2110, Key_Y2 = 2111, Value_Z = 13 });
            //13
            itemList.Add(new CalcItem() { Key_X = 2116, Key_Y1 = 2114, Key_Y2 = 2115, Value_Z = 14 });
            //14
            itemList.Add(new CalcItem() { Key_X = 2120, Key_Y1 = 2118, Key_Y2 = 2119, Value_Z = 15 });
            //15
            itemList.Add(new CalcItem() { Key_X = 2124, Key_Y1 = 2122, Key_Y2 = 2123, Value_Z = 16 });
            //16
            //------------------------------------------------


            itemList.Add(new CalcItem() { Key_X = 2204, Key_Y1 = 2202, Key_Y2 = 2203, Value_Z = 21 });
            //21
            itemList.Add(new CalcItem() { Key_X = 2208, Key_Y1 = 2206, Key_Y2 = 2207, Value_Z = 22 });
            //22
            itemList.Add(new CalcItem() { Key_X = 2212, Key_Y1 = 2210, Key_Y2 = 2211, Value_Z = 23 });
            //23
            itemList.Add(new CalcItem() { Key_X = 2216, Key_Y1 = 2214, Key_Y2 = 2215, Value_Z = 24 });
            //24
            itemList.Add(new CalcItem() { Key_X = 2220, Key_Y1 = 2218, Key_Y2 = 2219, Value_Z = 25 });
            //25
            itemList.Add(new CalcItem() { Key_X = 2224, Key_Y1 = 2222, Key_Y2 = 2223, Value_Z = 26 });
            //26
            itemList.Add(new CalcItem() { Key_X = 2228, Key_Y1 = 2226, Key_Y2 = 2227, Value_Z = 27 });
            //27
            itemList.Add(new CalcItem() { Key_X = 2232, Key_Y1 = 2230, Key_Y2 = 2231, Value_Z = 28 });
            //28
            itemList.Add(new CalcItem() { Key_X = 2236, Key_Y1 = 2234, Key_Y2 = 2235, Value_Z = 29 });
            //29
            itemList.Add(new CalcItem() { Key_X = 2240, Key_Y1 = 2238, Key_Y2 = 2239, Value_Z = 30 });
            //30
            itemList.Add(new CalcItem() { Key_X = 2244, Key_Y1 = 2242, Key_Y2 = 2243, Value_Z = 31 });
            //31
            itemList.Add(new CalcItem() { Key_X = 2248, Key_Y1 = 2246, Key_Y2 = 2247, Value_Z = 32 });
            //32
            itemList.Add(new CalcItem() { Key_X = 2252, Key_Y1 = 2250, Key_Y2 = 2251, Value_Z = 33 });
            //33
            itemList.Add(new CalcItem() { Key_X = 2256, Key_Y1 = 2254, Key_Y2 = 2255, Value_Z = 34 });
            //34
            itemList.Add(new CalcItem() { Key_X = 2260, Key_Y1 = 2258, Key_Y2 = 2259, Value_Z = 35 });
            //35

            var max = GetMaxKeyData2291(itemList);
            // GetMaxKeyData2291 returns 0 rather than null when nothing matches, so this method's
            // result is 0 in that case and Get2291Data treats the 0 as "no route".
            if (!max.HasValue)
            {
                return null;
            }
            else
            {
                return max.Value;
            }
        }

        /// <summary>
        /// 最も優先的な指定区分番号を返します。
        /// </summary>
        private int? GetMaxKeyData2291(List<CalcItem> calcItemList)
        {
            // Walks the candidates in list order and skips any whose Key_X entry is null; the
            // first present one becomes the current best.
            CalcItem max = null;
            foreach (var item in calcItemList)
            {
                if (this.Table[item.Key_X].HasValue)
                {
                    if (max == null)
                    {
                        max = item;
                        continue;
                    }

                    var data = this.Table[item.Key_X].Value;
                    var data2 = this.Table[max.Key_X].Value;

                    // A strictly larger Key_X value replaces the current best; on an exact tie the
                    // next branch compares sums instead.
                    if (Operator.GreaterThan(data, data2))
                    {
                        max = item;
                        continue;
                    }
                    else if (Object.Equals(data, data2))
                    {
                        // Tie-break: the sums of the Y1 and Y2 entries are compared, and a
                        // strictly larger sum wins. Example: 2028 and 2104 both 500, with 2026 +
                        // 2027 = 300 and 2102 + 2103 = 400, selects code 11. Equal sums keep the
                        // earlier candidate.
                        var sum我 = Operator.SafeAdd(this.Table[item.Key_Y1], this.Table[item.Key_Y2]);
                        var sum彼 = Operator.SafeAdd(this.Table[max.Key_Y1], this.Table[max.Key_Y2]);

                        if (Operator.GreaterThan(sum我, sum彼)) //申告書「次表に転記するもの（７）」欄の保持数
                        {
                            max = item;
                        }
                    }
                }
            }

            if (max == null)
            {
                // 0 signals that no candidate had a value; every reader of Table[2291] tests for
                // it.
                return 0;
            }

            return max.Value_Z;
        }

        /// <summary>
        /// Returns the table value of the first list entry whose CompareValue equals Table[2291]; a
        /// stored 0 or no match gives null.
        /// </summary>
        private decimal? Get2291Data(List<CompareValueAndKey> targetList)
        {
            var data = this.Table[2291];
            // The HasValue test distinguishes "no route" (0) from an unset 2291; an unset value
            // falls through to the loop, where it matches no entry.
            if (data == 0m && data.HasValue)
            {
                data = null;
                return data;
            }

            data = null;
            foreach (var item in targetList)
            {
                // Stops at the first match, so if two entries shared a CompareValue the later one
                // would never be read.
                if (Operator.SafeEquals(this.Table[2291], item.CompareValue))
                {
                    data = this.Table[item.Table_Key];
                    break;
                }
            }

            if (data != null)
            {
                return data;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Single-entry form: returns the target's table value only when Table[2291] equals its
        /// CompareValue, otherwise null, with the same 0 rule as the list form.
        /// </summary>
        private decimal? Get2291Data(CompareValueAndKey target)
        {
            var data = this.Table[2291];
            if (data == 0m && data != null)
            {
                data = null;
                return data;
            }

            if (Operator.SafeEquals(this.Table[2291], target.CompareValue))
            {
                return this.Table[target.Table_Key];
            }
            else
            {
                data = null;
                return data;
            }
        }

        /// <summary>
        /// Pairs a route code with the table key read when Table[2291] holds that code; the
        /// constructor takes the code first and the key second, the reverse of the property order.
        /// </summary>
        class CompareValueAndKey
        {
            public short Table_Key { get; set; }
            public int CompareValue { get; set; }

            public CompareValueAndKey(int compareValue, short table_Key)
            {
                this.CompareValue = compareValue;
                this.Table_Key = table_Key;
            }
        }
        /// <summary>
        /// Replaces the whole table the calculator reads and writes, so all later Table reads and
        /// writes use the supplied instance.
        /// </summary>
        public void SetTable(TaxCalcTable table)
        {
            this.Table = table;
        }
    }

    
}
