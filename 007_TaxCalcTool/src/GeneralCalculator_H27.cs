/*
 * Builds the general-method consumption tax calculation for one filing. It first registers the
 * named input conditions and the tax-class amount slots. CalculateCore then fills numbered Table
 * slots in a fixed top-to-bottom order, each step reading slots already written: per-class
 * amounts, the taxable-sales ratio, deductible purchase tax, national and local tax, and finally
 * the payable or refundable totals. CalculateCore also sets the old-rate flag and the
 * attached-schedule flag on CalcResult, and ConvertResultCore and
 * ConvertResult_ProgramingMissCheck read both flags, so CalculateCore must run first.
 * ConvertResultCore copies chosen slots into per-document collections through AddResultItem, and
 * AddResultCore routes each entry by document type.
 */
using System.Collections.Generic;

namespace TaxCalcTool
{
    /// <summary>
    /// 一般計算機クラス
    /// </summary>
    internal sealed partial class GeneralCalculator_H27 : GeneralCalculatorBase
    {
        /// <summary>
        /// 特定課税仕入に係る消費税額の0調整が必要な課税区分一覧
        /// </summary>
        protected override List<string> ReverseChargeTaxClassCodeList => new List<string>()
        {
            TaxClassCode.ｺ4, TaxClassCode.ｻ4, TaxClassCode.ｽ4, TaxClassCode.ｾ4, TaxClassCode.ﾀ4, TaxClassCode.ﾁ4,
        };

        /// <summary>
        /// 一般計算機クラスのインスタンスを初期化
        /// </summary>
        /// <param name="condition"></param>
        public GeneralCalculator_H27(TaxCalcCondition condition) : base(condition) { }
        
        /// <summary>
        /// 計算条件を追加
        /// </summary>
        public override void InitializeCalcCondition()
        {
            // Registers 43 input names with keys 1 to 43 in call order, so 仕入控除税額の計算方法 gets 1 and
            // the last non-taxable-only 8% return entry gets 43. CalculateCore reads many of these
            // through GetInputValue with the identical string, so the text here and at each reader
            // must stay the same. Inserting a line in the middle renumbers every later key.
            short i = 1; 
            AddTaxInfoDictionary(i++, "仕入控除税額の計算方法");
            AddTaxInfoDictionary(i++, "仕入控除税額の計算方法(95%ルールを適用するか)");
            AddTaxInfoDictionary(i++, "集計期間開始日");
            AddTaxInfoDictionary(i++, "集計期間終了日");
            AddTaxInfoDictionary(i++, "申告区分");
            AddTaxInfoDictionary(i++, "(中間申告時の)課税期間開始日");
            AddTaxInfoDictionary(i++, "(中間申告時の)課税期間終了日");
            AddTaxInfoDictionary(i++, "基準期間の課税売上高");
            AddTaxInfoDictionary(i++, "(修正申告時の)既確定税額");
            AddTaxInfoDictionary(i++, "(修正申告時の)既確定譲渡割額");
            AddTaxInfoDictionary(i++, "売上積み上げ方式");
            AddTaxInfoDictionary(i++, "仕入積み上げ方式");
            AddTaxInfoDictionary(i++, "中間納付税額");
            AddTaxInfoDictionary(i++, "中間納付譲渡割額");
            AddTaxInfoDictionary(i++, "課税割合に準ずる割合");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額に入力額を使用");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_共通のみ3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_共通のみ4%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_共通のみ6.3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_課税のみ3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_課税のみ4%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_課税のみ6.3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_非課税のみ3%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_非課税のみ4%");
            AddTaxInfoDictionary(i++, "課税貨物に係る消費税額_非課税のみ6.3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額共通のみ3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額共通のみ4%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額共通のみ6.3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額課税のみ3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額課税のみ4%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額課税のみ6.3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額非課税のみ3%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額非課税のみ4%");
            AddTaxInfoDictionary(i++, "納税義務の免除に対する消費税額の調整額非課税のみ6.3%");
            AddTaxInfoDictionary(i++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%");
            AddTaxInfoDictionary(i++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%");
            AddTaxInfoDictionary(i++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%");
            AddTaxInfoDictionary(i++, "調整対象固定資産を課税業務用に適用した場合の調整額3%");
            AddTaxInfoDictionary(i++, "調整対象固定資産を課税業務用に適用した場合の調整額4%");
            AddTaxInfoDictionary(i++, "調整対象固定資産を課税業務用に適用した場合の調整額6.3%");
            AddTaxInfoDictionary(i++, "前課税期間以前の特定課税仕入の返還額共通のみ8%");
            AddTaxInfoDictionary(i++, "前課税期間以前の特定課税仕入の返還額課税のみ8%");
            AddTaxInfoDictionary(i++, "前課税期間以前の特定課税仕入の返還額非課税のみ8%");
        }

        /// <summary>
        /// 課税区分ごとの金額情報を追加
        /// </summary>
        public override void InitializeTaxCategoryMoneys()
        {
            // Registers 78 amount slots, numbered 1 to 78 in call order. A class code appears once
            // for each amount kind it needs. B1, B3 and B4 take tax-included, accumulated-tax and
            // tax-excluded amounts. Q, S and U codes take tax-included and accumulated tax, and
            // the ｳ to ｸ codes take only accumulated tax. The six reverse-charge codes take only
            // tax-excluded amounts. CalculateCore asks for these same code and kind pairs.
            short i = 1;
            AddTaxCategoryMoneys(i++, TaxClassCode.A0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B1, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B3, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.B4, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.C1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.C3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.C4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.D1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.D3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.D4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.E1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.E3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.E4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.F0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.G0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.H0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.P0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.Q1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.Q1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.Q3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.Q3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.Q4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.Q4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.R1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.R3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.R4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.S1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.S1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.S3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.S3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.S4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.S4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.T1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.T3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.T4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.U1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.U1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.U3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.U3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.U4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.U4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.V1, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.V3, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.V4, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.W0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.X0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｱ0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｲ0, 金額種類.税込金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｳ1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｳ3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｳ4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｴ1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｴ3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｴ4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｵ1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｵ3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｵ4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｶ1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｶ3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｶ4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｷ1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｷ3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｷ4, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｸ1, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｸ3, 金額種類.積上消費税額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｸ4, 金額種類.積上消費税額, 業種区分.指定なし);
            // These six tax-excluded slots are the same six codes listed in
            // ReverseChargeTaxClassCodeList. CalculateCore reads ｺ4, ｽ4 and ﾀ4 as reverse-charge
            // purchases and ｻ4, ｾ4 and ﾁ4 as their returns.
            AddTaxCategoryMoneys(i++, TaxClassCode.ｺ4, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｻ4, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｽ4, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ｾ4, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ﾀ4, 金額種類.税抜金額, 業種区分.指定なし);
            AddTaxCategoryMoneys(i++, TaxClassCode.ﾁ4, 金額種類.税抜金額, 業種区分.指定なし);
        }

        /// <summary>
        /// 計算のコア部分
        /// </summary>
        protected override void CalculateCore()
        {
            // 含む and 含まない serve as flag values in t391, t1302, t951, t1991, t2601 and t2602. 含む
            // also doubles as the ratio value 1: t311 is set to 含む when the ratio is taken as
            // whole, so each later test t311 == 含む means a ratio of exactly one. Per turns a
            // stored ratio into the percentage written to t2504.
            const int 含む = 1;
            const int 含まない = 2;
            const int Per = 100;

            // Holds the 6.3% reverse-charge return amount for the taxable-only block and is then
            // overwritten for the common block. It stays 0 only when t391 is neither 含む nor 含まない,
            // and in that case t1123 and t1223 are set to null without reading it.
            decimal? specialPrice8Percent = 0m;


            //第一：基準期間相当額に係る消費税額の計算
            Table[t1] = Calc_税込金額_100_103(TaxClassCode.B1, 業種区分.指定なし);
            // Each rate row writes two candidate totals: t1 from the tax-included figure and t2
            // from the tax-excluded figure. t3 copies whichever matches SalePileCalc; if
            // SalePileCalc is neither value, t3 is not written in this run. t3, t6 and t9 feed the
            // tax base, the ratio and the attached schedule later.
            Table[t2] = Get_税抜金額(TaxClassCode.B1, 業種区分.指定なし);
            if (SalePileCalc is 売上積み上げ方式.原則) Table[t3] = Table[t1];
            else if (SalePileCalc is 売上積み上げ方式.売上積上) Table[t3] = Table[t2];

            // Same selection for B3, filling t4 to t6; the B4 row below fills t7 to t9.
            Table[t4] = Calc_税込金額_100_105(TaxClassCode.B3, 業種区分.指定なし);
            Table[t5] = Get_税抜金額(TaxClassCode.B3, 業種区分.指定なし);
            if (SalePileCalc is 売上積み上げ方式.原則) Table[t6] = Table[t4];
            else if (SalePileCalc is 売上積み上げ方式.売上積上) Table[t6] = Table[t5];

            Table[t7] = Calc_税込金額_100_108(TaxClassCode.B4, 業種区分.指定なし);
            Table[t8] = Get_税抜金額(TaxClassCode.B4, 業種区分.指定なし);
            if (SalePileCalc is 売上積み上げ方式.原則) Table[t9] = Table[t7];
            else if (SalePileCalc is 売上積み上げ方式.売上積上) Table[t9] = Table[t8];


            // The C rows come in pairs per code. t101, t103 and t105 are amount figures, later
            // subtracted from t3, t6 and t9 to give net taxable sales. t102, t104 and t106 are tax
            // figures summed into t107.
            Table[t101] = Calc_税込金額_100_103(TaxClassCode.C1, 業種区分.指定なし);

            Table[t102] = Calc_税込金額_3_103(TaxClassCode.C1, 業種区分.指定なし);

            Table[t103] = Calc_税込金額_100_105(TaxClassCode.C3, 業種区分.指定なし);

            Table[t104] = Calc_税込金額_4_105(TaxClassCode.C3, 業種区分.指定なし);

            Table[t105] = Calc_税込金額_100_108(TaxClassCode.C4, 業種区分.指定なし);

            // t106 is also the base of t603, where the reverse-charge return tax t404 is added on
            // top.
            Table[t106] = Calc_税込金額_63_1080(TaxClassCode.C4, 業種区分.指定なし);

            // ③課税売上げに係る消費税額：合計金額
            Table[t107] = Table[t102].SafeAdd(Table[t104], Table[t106]);


            //第二：税の計算
            Table[t201] = Calc_税込金額_3_103(TaxClassCode.D1, 業種区分.指定なし);

            // The D codes give per-rate tax figures t201 to t203 with total t204. These are added
            // into t1801 to t1804, and t204 is also written to the return.
            Table[t202] = Calc_税込金額_4_105(TaxClassCode.D3, 業種区分.指定なし);

            Table[t203] = Calc_税込金額_63_1080(TaxClassCode.D4, 業種区分.指定なし);

            Table[t204] = Table[t201].SafeAdd(Table[t202], Table[t203]);


            // The E codes give t205 to t207 and total t208. Each is added onto the matching
            // added-back row t1708 to t1711 to form t1712 to t1715.
            Table[t205] = Calc_税込金額_3_103(TaxClassCode.E1, 業種区分.指定なし);

            Table[t206] = Calc_税込金額_4_105(TaxClassCode.E3, 業種区分.指定なし);

            Table[t207] = Calc_税込金額_63_1080(TaxClassCode.E4, 業種区分.指定なし);

            Table[t208] = Table[t205].SafeAdd(Table[t206], Table[t207]);


            //第三：仕入控除税額の計算

            // 課税売上対応分：
            Table[t301] = Table[t3].SafeSub(Table[t101]);
            // t301 to t303 are net taxable sales per rate: the selected sales minus the matching
            // C-row amounts. t304 totals them and is the first part of both the ratio numerator
            // and the ratio denominator.
            Table[t302] = Table[t6].SafeSub(Table[t103]);
            Table[t303] = Table[t9].SafeSub(Table[t105]);
            Table[t304] = Table[t301].SafeAdd(Table[t302], Table[t303]);


            // 共通対応分
            Table[t305] = CalcSub_税込金額(TaxClassCode.F0, TaxClassCode.H0);
            Table[t306] = CalcSub_税込金額(TaxClassCode.ｱ0, TaxClassCode.ｲ0);
            Table[t307] = Calc_税込金額_5_100(TaxClassCode.X0, 業種区分.指定なし);
            // 非課税売上対応分
            Table[t308] = CalcSub_税込金額(TaxClassCode.A0, TaxClassCode.G0);

            // 課税売上対応分＋共通対応分
            var tmp = Table[t304].SafeAdd(Table[t305], Table[t306]);
            // Both totals pass through MinusIsZero before they are stored. t309 and t310 are
            // written to the return and drive every later ratio step through CalcForDec.
            Table[t309] = tmp.MinusIsZero();

            // (課税売上対応分＋共通対応分)＋(非課税売上対応分)
            tmp = Table[t304].SafeAdd(Table[t305], Table[t306], Table[t307], Table[t308]);
            Table[t310] = tmp.MinusIsZero();


            // ④課際売上割合
            if (!Table[t309].HasValueNotZero())
                Table[t311] = 0m;
            else if (!Table[t310].HasValueNotZero())
                Table[t311] = 含む;
            else
            {
                // The ratio has three cases. An empty or zero numerator gives 0. A nonzero
                // numerator over an empty or zero denominator gives 含む (1). Otherwise the quotient
                // goes through RoundDown4Digits and anything above 1.0 is stored as 1. For
                // example, t309 = 950,000 and t310 = 1,000,000 give 0.95, while t309 = 1,200 and
                // t310 = 1,000 give 1.2, which is stored as 1.
                tmp = Table[t309].SafeDiv(Table[t310]);
                tmp = tmp.RoundDown4Digits();
                if (tmp.GreaterThan(1.0m)) Table[t311] = 含む;
                else Table[t311] = tmp;
            }


            // 1)-2
            Table[t391] = Get_特定課税仕入に係る計算の要否(Table[t311]);
            // Get_特定課税仕入に係る計算の要否 derives t391 from the ratio, and t391 selects how reverse charges
            // are handled everywhere below. 含む takes amounts from the ｺ4, ｽ4 and ﾀ4 slots; 含まない
            // takes only entered return amounts; any other value leaves the reverse-charge rows
            // null. The payment total t401 exists only under 含む.
            if (Table[t391] == 含む) Table[t401] = Get_税抜金額(TaxClassCode.ｺ4, 業種区分.指定なし).SafeAdd(Get_税抜金額(TaxClassCode.ｽ4, 業種区分.指定なし), Get_税抜金額(TaxClassCode.ﾀ4, 業種区分.指定なし));
            else Table[t401] = null;

            // １）　特定課税仕入の金額合計額
            Table[t402] = CalcHelper_63_1000(Table[t401]);


            // 2)-2
            if (Table[t391] == 含む) Table[t403] = Get_税抜金額(TaxClassCode.ｻ4, 業種区分.指定なし).SafeAdd(Get_税抜金額(TaxClassCode.ｾ4, 業種区分.指定なし), Get_税抜金額(TaxClassCode.ﾁ4, 業種区分.指定なし));

            else if (Table[t391] == 含まない)
            {
                // Under 含まない, individual attribution adds the common, taxable-only and
                // non-taxable-only entered returns. Any other method uses only the common entry.
                if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
                    Table[t403] = GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%").SafeAdd(GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ8%"), GetInputValue("前課税期間以前の特定課税仕入の返還額非課税のみ8%"));
                else
                    Table[t403] = GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%");
            }
            else Table[t403] = null;

            // ２）　特定課税仕入の返還に伴う消費税額
            Table[t404] = CalcHelper_63_1000(Table[t403]);

            // 特定課税仕入に係る支払対価合計額
            Table[t405] = Table[t401].SafeSub(Table[t403]);

            // 特定課税仕入に係る消費税額
            Table[t406] = Table[t402].SafeSub(Table[t404]);


            // 課税売上割合が９５％以上の場合
            // 課税売上高等
            Table[t501] = Table[t3].RoundDown1k();
            // t501 above is t3 passed through RoundDown1k. t502 derives tax from t501, t503 is the
            // accumulated tax of B1, and t504 keeps the one SalePileCalc selects. The 4% row below
            // follows the same pattern with CalcHelper_4_100 and Calc_積上消費税額_4_5.
            Table[t502] = CalcHelper_3_100(Table[t501]);
            Table[t503] = Get_積上消費税額(TaxClassCode.B1, 業種区分.指定なし);
            if (SalePileCalc is 売上積み上げ方式.原則) Table[t504] = Table[t502];
            else if (SalePileCalc is 売上積み上げ方式.売上積上) Table[t504] = Table[t503];

            Table[t505] = Table[t6].RoundDown1k();
            Table[t506] = CalcHelper_4_100(Table[t505]);
            Table[t507] = Calc_積上消費税額_4_5(TaxClassCode.B3, 業種区分.指定なし);
            if (SalePileCalc is 売上積み上げ方式.原則) Table[t508] = Table[t506];
            else if (SalePileCalc is 売上積み上げ方式.売上積上) Table[t508] = Table[t507];

            // The 6.3% base adds the reverse-charge payments t401 to taxable sales t9 before
            // rounding, so t511 is RoundDown1k of t9 + t401. t509 and t510 round each part
            // separately.
            Table[t509] = Table[t9].RoundDown1k();
            Table[t510] = Table[t401].RoundDown1k();
            tmp = Table[t9].SafeAdd(Table[t401]);
            Table[t511] = tmp.RoundDown1k();
            Table[t512] = CalcHelper_63_1000(Table[t511]);
            // Under 原則, tax is derived once from the combined base t511. Under 売上積上, it is the
            // accumulated B4 tax plus tax derived from the separately rounded reverse-charge base
            // t510.
            Table[t513] = Calc_積上消費税額_63_80(TaxClassCode.B4, 業種区分.指定なし);
            Table[t514] = CalcHelper_63_1000(Table[t510]);
            Table[t515] = Table[t513].SafeAdd(Table[t514]);
            if (SalePileCalc is 売上積み上げ方式.原則) Table[t516] = Table[t512];
            else if (SalePileCalc is 売上積み上げ方式.売上積上) Table[t516] = Table[t515];

            // t517 is the total tax base and t518 the total tax on sales.
            // RequiredAdjustReverseChargeTaxMoney tests t518 first, so it must be filled before
            // that call.
            Table[t517] = Table[t501].SafeAdd(Table[t505], Table[t511]);
            Table[t518] = Table[t504].SafeAdd(Table[t508], Table[t516]);


            //第四　控除対象仕入税額の計算
            // ⑬課税売上げに係る消費税額
            Table[t601] = Table[t102];
            // t601 to t603 copy the per-rate tax figures from the C rows. The reverse-charge
            // return tax t404 is added only to the 6.3% column and to the total t604.
            Table[t602] = Table[t104];
            Table[t603] = Table[t106].SafeAdd(Table[t404]);
            Table[t604] = Table[t107].SafeAdd(Table[t404]);

            // ⑮課税仕入れに係る消費税額：合計金額
            Table[t701] = CalcAdd_税込金額(TaxClassCode.Q1, TaxClassCode.S1, TaxClassCode.U1);
            // Purchase rows per rate: Q, S and U codes are purchases and R, T and V codes are
            // their returns. t702 derives tax from the tax-included total, t703 is the accumulated
            // tax, and StockPileCalc picks one for t704. Return tax t706 is always derived from
            // amounts, even under 仕入積上. t707 and t708 are the net amount and net tax.
            Table[t702] = CalcHelper_3_103(Table[t701]);
            Table[t703] = CalcAdd_積上消費税額(TaxClassCode.Q1, TaxClassCode.S1, TaxClassCode.U1);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t704] = Table[t702];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t704] = Table[t703];

            Table[t705] = CalcAdd_税込金額(TaxClassCode.R1, TaxClassCode.T1, TaxClassCode.V1);
            Table[t706] = CalcHelper_3_103(Table[t705]);
            Table[t707] = Table[t701].SafeSub(Table[t705]);
            Table[t708] = Table[t704].SafeSub(Table[t706]);

            Table[t709] = CalcAdd_税込金額(TaxClassCode.Q3, TaxClassCode.S3, TaxClassCode.U3);
            Table[t710] = CalcHelper_4_105(Table[t709]);
            tmp = CalcAdd_積上消費税額(TaxClassCode.Q3, TaxClassCode.S3, TaxClassCode.U3);
            // At 4% the accumulated tax passes through CalcHelper_4_5 before use, whereas the 3%
            // row uses t703 as aggregated. The 6.3% row below does the same with CalcHelper_63_80.
            Table[t711] = CalcHelper_4_5(tmp);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t712] = Table[t710];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t712] = Table[t711];

            Table[t713] = CalcAdd_税込金額(TaxClassCode.R3, TaxClassCode.T3, TaxClassCode.V3);
            Table[t714] = CalcHelper_4_105(Table[t713]);
            Table[t715] = Table[t709].SafeSub(Table[t713]);
            Table[t716] = Table[t712].SafeSub(Table[t714]);

            Table[t717] = CalcAdd_税込金額(TaxClassCode.Q4, TaxClassCode.S4, TaxClassCode.U4);
            Table[t718] = CalcHelper_63_1080(Table[t717]);
            tmp = CalcAdd_積上消費税額(TaxClassCode.Q4, TaxClassCode.S4, TaxClassCode.U4);
            Table[t719] = CalcHelper_63_80(tmp);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t720] = Table[t718];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t720] = Table[t719];

            Table[t721] = CalcAdd_税込金額(TaxClassCode.R4, TaxClassCode.T4, TaxClassCode.V4);
            Table[t722] = CalcHelper_63_1080(Table[t721]);
            Table[t723] = Table[t717].SafeSub(Table[t721]);
            Table[t724] = Table[t720].SafeSub(Table[t722]);

            // t725 and t726 are cross-rate totals of net purchase amount and net purchase tax and
            // are written only to the schedule documents. The per-rate t708, t716 and t724
            // continue into t1001 to t1003.
            Table[t725] = Table[t707].SafeAdd(Table[t715], Table[t723]);
            Table[t726] = Table[t708].SafeAdd(Table[t716], Table[t724]);


            // ①-1　課税仕入れに係る消費税額：課税貨物に係る消費税額：合計金額
            Table[t801] = GetInputValue("課税貨物に係る消費税額_共通のみ3%");
            // For imported-cargo tax, the common entry is always read. The taxable-only and
            // non-taxable-only entries are read only under individual attribution and are
            // otherwise set to null.
            if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
            {
                Table[t802] = GetInputValue("課税貨物に係る消費税額_課税のみ3%");
                Table[t803] = GetInputValue("課税貨物に係る消費税額_非課税のみ3%");
            }
            else
            {
                Table[t802] = null;
                Table[t803] = null;
            }
            Table[t804] = Table[t801].SafeAdd(Table[t802], Table[t803]);
            // t805 is the aggregated alternative, built by CalcAdd_Sub_積上消費税額 from the six ｳ1 to
            // ｸ1 accumulated-tax slots. TaxationCargo picks either the entered total t804 or this
            // aggregate for t806. The 4% and 6.3% blocks below repeat this for t807 to t818.
            Table[t805] = CalcAdd_Sub_積上消費税額(TaxClassCode.ｳ1, TaxClassCode.ｵ1, TaxClassCode.ｷ1, TaxClassCode.ｴ1, TaxClassCode.ｶ1, TaxClassCode.ｸ1);
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t806] = Table[t804];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t806] = Table[t805];
            Table[t807] = GetInputValue("課税貨物に係る消費税額_共通のみ4%");
            if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
            {
                Table[t808] = GetInputValue("課税貨物に係る消費税額_課税のみ4%");
                Table[t809] = GetInputValue("課税貨物に係る消費税額_非課税のみ4%");
            }
            else
            {
                Table[t808] = null;
                Table[t809] = null;
            }
            Table[t810] = Table[t807].SafeAdd(Table[t808], Table[t809]);
            Table[t811] = CalcAdd_Sub_積上消費税額(TaxClassCode.ｳ3, TaxClassCode.ｵ3, TaxClassCode.ｷ3, TaxClassCode.ｴ3, TaxClassCode.ｶ3, TaxClassCode.ｸ3);
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t812] = Table[t810];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t812] = Table[t811];
            Table[t813] = GetInputValue("課税貨物に係る消費税額_共通のみ6.3%");
            if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
            {
                Table[t814] = GetInputValue("課税貨物に係る消費税額_課税のみ6.3%");
                Table[t815] = GetInputValue("課税貨物に係る消費税額_非課税のみ6.3%");
            }
            else
            {
                Table[t814] = null;
                Table[t815] = null;
            }
            Table[t816] = Table[t813].SafeAdd(Table[t814], Table[t815]);
            Table[t817] = CalcAdd_Sub_積上消費税額(TaxClassCode.ｳ4, TaxClassCode.ｵ4, TaxClassCode.ｷ4, TaxClassCode.ｴ4, TaxClassCode.ｶ4, TaxClassCode.ｸ4);
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t818] = Table[t816];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t818] = Table[t817];
            // t819 totals the selected cargo tax over the three rates and is only written out.
            // t806, t812 and t818 each feed their own rate in t1001 to t1003.
            Table[t819] = Table[t806].SafeAdd(Table[t812], Table[t818]);

            // ②　納税義務の免除を受けないこと（又は受けなくなったこと）に伴う消費税額の調整額
            Table[t901] = GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ3%");
            // The exemption adjustments follow the cargo layout but have no aggregated
            // alternative. The common entry is always read; the taxable-only and non-taxable-only
            // entries are read only under individual attribution.
            if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
            {
                Table[t902] = GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ3%");
                Table[t903] = GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ3%");
            }
            else
            {
                Table[t902] = null;
                Table[t903] = null;
            }
            Table[t904] = Table[t901].SafeAdd(Table[t902], Table[t903]);
            Table[t905] = GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ4%");
            if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
            {
                Table[t906] = GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ4%");
                Table[t907] = GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ4%");
            }
            else
            {
                Table[t906] = null;
                Table[t907] = null;
            }
            Table[t908] = Table[t905].SafeAdd(Table[t906], Table[t907]);
            Table[t909] = GetInputValue("納税義務の免除に対する消費税額の調整額共通のみ6.3%");
            if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
            {
                Table[t910] = GetInputValue("納税義務の免除に対する消費税額の調整額課税のみ6.3%");
                Table[t911] = GetInputValue("納税義務の免除に対する消費税額の調整額非課税のみ6.3%");
            }
            else
            {
                Table[t910] = null;
                Table[t911] = null;
            }
            Table[t912] = Table[t909].SafeAdd(Table[t910], Table[t911]);

            // t913 is the cross-rate total and is only written out. The per-rate totals t904, t908
            // and t912 flow into t1001 to t1003. The common and taxable-only entries are read
            // again in the attribution blocks.
            Table[t913] = Table[t904].SafeAdd(Table[t908], Table[t912]);

            // 特定課税仕入に係る消費税額の0調整
            var isAddAdjustCredit = RequiredAdjustReverseChargeTaxMoney();
            // This must run after t518 and every purchase, cargo and adjustment total the check
            // reads. 調整する sets t951 to 含む and 調整しない sets it to 0. t951 then zeroes the
            // reverse-charge tax in t961, t1122, t1123, t1222 and t1223.
            if (isAddAdjustCredit == 特定課税仕入に係る消費税額の0調整の要否.調整する) Table[t951] = 含む;
            else if (isAddAdjustCredit == 特定課税仕入に係る消費税額の0調整の要否.調整しない) Table[t951] = 0m;

            // When zeroing applies, t961 becomes 0 only if t406 has a value, so an empty
            // reverse-charge tax stays null rather than becoming 0. Otherwise t961 carries t406
            // unchanged.
            if (Table[t951] == 含む && Table[t406].HasValue) Table[t961] = 0m;
            else Table[t961] = Table[t406];


            // ③　調整対象固定資産に係る課税仕入れ等の消費税額の調整額
            // ⑯課税仕入れに係る消費税額：合計金額
            Table[t1001] = Table[t708].SafeAdd(Table[t806], Table[t904]);
            // t1001 above and t1002 to t1003 add, per rate, net purchase tax, selected cargo tax
            // and exemption adjustment. Only the 6.3% column also takes the possibly zeroed
            // reverse-charge tax t961. These totals are deducted whole when t1302 is 0 and are
            // scaled by the ratio under the proportional route.
            Table[t1002] = Table[t716].SafeAdd(Table[t812], Table[t908]);
            Table[t1003] = Table[t724].SafeAdd(Table[t961], Table[t818], Table[t912]);

            Table[t1004] = Table[t1001].SafeAdd(Table[t1002], Table[t1003]);

            // The taxable-only block per rate uses S codes as purchases and T codes as returns.
            // Selected purchase tax minus return tax, plus taxable-only cargo tax, plus the
            // taxable-only exemption adjustment, gives t1108 for 3%. The cargo tax is either the
            // entered t802 or the CalcSub_積上消費税額 figure for ｵ1 and ｶ1.
            Table[t1101] = Calc_税込金額_3_103(TaxClassCode.S1, 業種区分.指定なし);
            Table[t1102] = Get_積上消費税額(TaxClassCode.S1, 業種区分.指定なし);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t1103] = Table[t1101];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t1103] = Table[t1102];
            Table[t1104] = Calc_税込金額_3_103(TaxClassCode.T1, 業種区分.指定なし);
            Table[t1105] = Table[t1103].SafeSub(Table[t1104]);
            Table[t1106] = CalcSub_積上消費税額(TaxClassCode.ｵ1, TaxClassCode.ｶ1);
            // Under the entered setting this reads t802, which is null unless individual
            // attribution is used.
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t1107] = Table[t802];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t1107] = Table[t1106];
            Table[t1108] = Table[t1105].SafeAdd(Table[t1107], Table[t902]);

            Table[t1109] = Calc_税込金額_4_105(TaxClassCode.S3, 業種区分.指定なし);
            Table[t1110] = Calc_積上消費税額_4_5(TaxClassCode.S3, 業種区分.指定なし);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t1111] = Table[t1109];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t1111] = Table[t1110];
            Table[t1112] = Calc_税込金額_4_105(TaxClassCode.T3, 業種区分.指定なし);
            Table[t1113] = Table[t1111].SafeSub(Table[t1112]);
            Table[t1114] = CalcSub_積上消費税額(TaxClassCode.ｵ3, TaxClassCode.ｶ3);
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t1115] = Table[t808];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t1115] = Table[t1114];
            Table[t1116] = Table[t1113].SafeAdd(Table[t1115], Table[t906]);

            Table[t1117] = Calc_税込金額_63_1080(TaxClassCode.S4, 業種区分.指定なし);
            Table[t1118] = Calc_積上消費税額_63_80(TaxClassCode.S4, 業種区分.指定なし);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t1119] = Table[t1117];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t1119] = Table[t1118];
            Table[t1120] = Calc_税込金額_63_1080(TaxClassCode.T4, 業種区分.指定なし);
            Table[t1121] = Table[t1119].SafeSub(Table[t1120]);
            // At 6.3%, the taxable-only block also takes reverse-charge tax from ｽ4, and only when
            // t391 is 含む. The is var pattern always matches, so value1 is the computed amount. It
            // is replaced by 0 when zeroing applies and it has a value.
            if (Table[t391] == 含む)
            {
                if (Calc_税抜金額_63_1000(TaxClassCode.ｽ4, 業種区分.指定なし) is var value1 && Table[t951] == 含む && value1.HasValue)
                    Table[t1122] = 0m;
                else
                    Table[t1122] = value1;
            }
            else
                Table[t1122] = null;

            if (Table[t391] == 含む)
            {
                // The return side comes from ｾ4 under 含む or from the entered taxable-only return
                // under 含まない. t1124 nets payments against returns, and t1127 then adds cargo tax
                // and the adjustment.
                specialPrice8Percent = Calc_税抜金額_63_1000(TaxClassCode.ｾ4, 業種区分.指定なし);
            }
            else if (Table[t391] == 含まない)
            {
                specialPrice8Percent = CalcHelper_63_1000(GetInputValue("前課税期間以前の特定課税仕入の返還額課税のみ8%"));
            }

            if (Table[t391] == 含む || Table[t391] == 含まない)
            {
                if (Table[t951] == 含む && specialPrice8Percent.HasValue) Table[t1123] = 0m;
                else Table[t1123] = specialPrice8Percent;
            }
            else Table[t1123] = null;
            Table[t1124] = Table[t1122].SafeSub(Table[t1123]);
            Table[t1125] = CalcSub_積上消費税額(TaxClassCode.ｵ4, TaxClassCode.ｶ4);
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t1126] = Table[t814];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t1126] = Table[t1125];
            Table[t1127] = Table[t1121].SafeAdd(Table[t1124], Table[t1126], Table[t910]);

            // t1128 is the taxable-only total over the rates and is exposed only through t2512.
            Table[t1128] = Table[t1108].SafeAdd(Table[t1116], Table[t1127]);


            // The common-use block mirrors the taxable-only block. It uses Q codes as purchases, R
            // codes as returns, the ｳ and ｴ cargo slots, the common cargo and adjustment entries,
            // and ｺ4 and ｻ4 for reverse charges. Its results t1208, t1216 and t1227 are the parts
            // later scaled by the ratio.
            Table[t1201] = Calc_税込金額_3_103(TaxClassCode.Q1, 業種区分.指定なし);
            Table[t1202] = Get_積上消費税額(TaxClassCode.Q1, 業種区分.指定なし);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t1203] = Table[t1201];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t1203] = Table[t1202];
            Table[t1204] = Calc_税込金額_3_103(TaxClassCode.R1, 業種区分.指定なし);
            Table[t1205] = Table[t1203].SafeSub(Table[t1204]);
            Table[t1206] = CalcSub_積上消費税額(TaxClassCode.ｳ1, TaxClassCode.ｴ1);
            // Under the entered setting this uses t801, which is read under every method, unlike
            // t802 in the taxable-only block.
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t1207] = Table[t801];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t1207] = Table[t1206];
            Table[t1208] = Table[t1205].SafeAdd(Table[t1207], Table[t901]);

            Table[t1209] = Calc_税込金額_4_105(TaxClassCode.Q3, 業種区分.指定なし);
            Table[t1210] = Calc_積上消費税額_4_5(TaxClassCode.Q3, 業種区分.指定なし);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t1211] = Table[t1209];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t1211] = Table[t1210];
            Table[t1212] = Calc_税込金額_4_105(TaxClassCode.R3, 業種区分.指定なし);
            Table[t1213] = Table[t1211].SafeSub(Table[t1212]);
            Table[t1214] = CalcSub_積上消費税額(TaxClassCode.ｳ3, TaxClassCode.ｴ3);
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t1215] = Table[t807];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t1215] = Table[t1214];
            Table[t1216] = Table[t1213].SafeAdd(Table[t1215], Table[t905]);

            Table[t1217] = Calc_税込金額_63_1080(TaxClassCode.Q4, 業種区分.指定なし);
            Table[t1218] = Calc_積上消費税額_63_80(TaxClassCode.Q4, 業種区分.指定なし);
            if (StockPileCalc is 仕入積み上げ方式.原則) Table[t1219] = Table[t1217];
            else if (StockPileCalc is 仕入積み上げ方式.仕入積上) Table[t1219] = Table[t1218];
            Table[t1220] = Calc_税込金額_63_1080(TaxClassCode.R4, 業種区分.指定なし);
            Table[t1221] = Table[t1219].SafeSub(Table[t1220]);
            if (Table[t391] == 含む)
            {
                if (Calc_税抜金額_63_1000(TaxClassCode.ｺ4, 業種区分.指定なし) is var value && Table[t951] == 含む && value.HasValue)
                    Table[t1222] = 0m;
                else
                    Table[t1222] = value;
            }
            else
                Table[t1222] = null;

            if (Table[t391] == 含む)
            {
                specialPrice8Percent = Calc_税抜金額_63_1000(TaxClassCode.ｻ4, 業種区分.指定なし);
            }
            else if (Table[t391] == 含まない)
            {
                // Under 含まない, the common return is the entered common-only figure, the same entry
                // t403 uses outside individual attribution.
                specialPrice8Percent = CalcHelper_63_1000(GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%"));
            }
            if (Table[t391] == 含む || Table[t391] == 含まない)
            {
                if (Table[t951] == 含む && specialPrice8Percent.HasValue) Table[t1223] = 0m;
                else Table[t1223] = specialPrice8Percent;
            }
            else Table[t1223] = null;
            Table[t1224] = Table[t1222].SafeSub(Table[t1223]);
            Table[t1225] = CalcSub_積上消費税額(TaxClassCode.ｳ4, TaxClassCode.ｴ4);
            if (TaxationCargo is 課税貨物に係る消費税額.入力額) Table[t1226] = Table[t813];
            else if (TaxationCargo is 課税貨物に係る消費税額.集計額) Table[t1226] = Table[t1225];
            Table[t1227] = Table[t1221].SafeAdd(Table[t1224], Table[t1226], Table[t909]);

            Table[t1228] = Table[t1208].SafeAdd(Table[t1216], Table[t1227]);


            // ④　課税売上割合変動時に該当しない課税期間の控除対象仕入れ税額
            // 課税売上割合に準ずる割合の適用
            // ④課際売上割合：合計金額
            Table[t1301] = GetRateDeductedTotalValue(Table[t304], Table[t305]);
            // t1302 selects the deduction route for everything after it. It is 0 when
            // GetRateDeductedTotalValue returns RateDeductedTotal_Rate95 and t311 reaches that
            // value, in which case whole purchase tax is deducted. Otherwise it is 含む for
            // individual attribution and 含まない for any other method. After this step it always
            // holds exactly one of those three values.
            if (Table[t1301].SafeEquals(RateDeductedTotal_Rate95) && Table[t311].GreaterThanOrEqual(Table[t1301])) Table[t1302] = 0m;
            else if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式) Table[t1302] = 含む;
            else Table[t1302] = 含まない;

            // The entered alternative ratio is read here and again before t2504. Any nonzero entry
            // takes precedence over t311, even when t311 is 0 or 1.
            var input = GetInputValue("課税割合に準ずる割合");
            // t1401
            if (input.HasValueNotZero())
            {
                // Individual attribution per rate is taxable-only tax plus a share of common tax.
                // With an entered ratio, the common part is multiplied and passed through
                // RoundDownHelper. With t311 = 1 all of it is added, with t311 = 0 none, and
                // otherwise CalcForDec scales it by t309 and t310. For example, t1108 = 1,000 and
                // t1208 = 600 give t1401 = 1,600 when t311 = 1 and 1,000 when t311 = 0.
                tmp = input.SafeMul(Table[t1208]).RoundDownHelper();
                Table[t1401] = Table[t1108].SafeAdd(tmp).RoundDownHelper();
            }
            else if (Table[t311] == 含む)
                Table[t1401] = Table[t1108].SafeAdd(Table[t1208]);
            else if (Table[t311] == 0)
                Table[t1401] = Table[t1108];
            else
            {
                tmp = Table[t1208].CalcForDec(Table[t309], Table[t310]);
                Table[t1401] = Table[t1108].SafeAdd(tmp).RoundDownHelper();
            }
            // t1402
            if (input.HasValueNotZero())
            {
                // The 4% column repeats the same four cases with t1116 and t1216.
                tmp = input.SafeMul(Table[t1216]).RoundDownHelper();
                Table[t1402] = Table[t1116].SafeAdd(tmp).RoundDownHelper();
            }
            else if (Table[t311] == 含む)
                Table[t1402] = Table[t1116].SafeAdd(Table[t1216]);
            else if (Table[t311] == 0)
                Table[t1402] = Table[t1116];
            else
            {
                tmp = Table[t1216].CalcForDec(Table[t309], Table[t310]);
                Table[t1402] = Table[t1116].SafeAdd(tmp).RoundDownHelper();
            }
            // t1403
            if (input.HasValueNotZero())
            {
                // The 6.3% column repeats them with t1127 and t1227.
                tmp = input.SafeMul(Table[t1227]).RoundDownHelper();
                Table[t1403] = Table[t1127].SafeAdd(tmp).RoundDownHelper();
            }
            else if (Table[t311] == 含む)
                Table[t1403] = Table[t1127].SafeAdd(Table[t1227]);
            else if (Table[t311] == 0)
                Table[t1403] = Table[t1127];
            else
            {
                tmp = Table[t1227].CalcForDec(Table[t309], Table[t310]);
                Table[t1403] = Table[t1127].SafeAdd(tmp);
            }

            // t1404 totals the individual-attribution deduction over the rates. Like t1401 to
            // t1403, it is exposed through t2517 to t2520 only when t1302 is 含む.
            Table[t1404] = Table[t1401].SafeAdd(Table[t1402], Table[t1403]);


            // On the proportional route, each rate's full total from t1001 to t1003 is taken whole
            // when t311 is 1 and becomes 0 when t311 is 0. Otherwise CalcForDec scales it by t309
            // and t310. This route has no alternative-ratio case.
            if (Table[t311] == 含む) Table[t1501] = Table[t1001];
            else if (Table[t311] == 0) Table[t1501] = 0m;
            else Table[t1501] = Table[t1001].CalcForDec(Table[t309], Table[t310]);
            if (Table[t311] == 含む) Table[t1502] = Table[t1002];
            else if (Table[t311] == 0) Table[t1502] = 0m;
            else Table[t1502] = Table[t1002].CalcForDec(Table[t309], Table[t310]);
            if (Table[t311] == 含む) Table[t1503] = Table[t1003];
            else if (Table[t311] == 0) Table[t1503] = 0m;
            else Table[t1503] = Table[t1003].CalcForDec(Table[t309], Table[t310]);

            Table[t1504] = Table[t1501].SafeAdd(Table[t1502], Table[t1503]);


            // ⑤調整対象固定資産に係る課税仕入れ等の消費税額の調整額
            // ⑤-1
            Table[t1601] = GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%");
            Table[t1602] = GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%");
            Table[t1603] = GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%");
            // ⑤-2
            Table[t1604] = Table[t1601].SafeAdd(Table[t1602], Table[t1603]);

            // ⑤-3
            Table[t1605] = GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額3%");
            Table[t1606] = GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額4%");
            Table[t1607] = GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額6.3%");
            // ⑤-4
            Table[t1608] = Table[t1605].SafeAdd(Table[t1606], Table[t1607]);

            // 申告書
            // ロ：③＋①
            if (Table[t1302] == 0) Table[t1701] = Table[t1001].SafeAdd(Table[t1601], Table[t1605]);
            else if (Table[t1302] == 含む) Table[t1701] = Table[t1401].SafeAdd(Table[t1601], Table[t1605]);
            else if (Table[t1302] == 含まない) Table[t1701] = Table[t1501].SafeAdd(Table[t1601], Table[t1605]);
            // ハ：③＋②
            if (Table[t1302] == 0) Table[t1702] = Table[t1002].SafeAdd(Table[t1602], Table[t1606]);
            else if (Table[t1302] == 含む) Table[t1702] = Table[t1402].SafeAdd(Table[t1602], Table[t1606]);
            else if (Table[t1302] == 含まない) Table[t1702] = Table[t1502].SafeAdd(Table[t1602], Table[t1606]);
            // ニ：③＋④
            if (Table[t1302] == 0) Table[t1703] = Table[t1003].SafeAdd(Table[t1603], Table[t1607]);
            else if (Table[t1302] == 含む) Table[t1703] = Table[t1403].SafeAdd(Table[t1603], Table[t1607]);
            else if (Table[t1302] == 含まない) Table[t1703] = Table[t1503].SafeAdd(Table[t1603], Table[t1607]);

            // t1701 to t1703 above pick the deduction by t1302 (0: t1001 to t1003, 含む: t1401 to
            // t1403, 含まない: t1501 to t1503) and add both fixed-asset adjustments. Each result is
            // split by sign: zero or positive goes to t1704 to t1706, negative goes sign-flipped
            // to t1708 to t1710. For example, t1701 = -300 leaves t1704 null and sets t1708 to
            // 300.
            if (Table[t1701].IsGreaterOrEqualZero()) Table[t1704] = Table[t1701];
            else Table[t1704] = null;
            if (Table[t1702].IsGreaterOrEqualZero()) Table[t1705] = Table[t1702];
            else Table[t1705] = null;
            if (Table[t1703].IsGreaterOrEqualZero()) Table[t1706] = Table[t1703];
            else Table[t1706] = null;
            Table[t1707] = Table[t1704].SafeAdd(Table[t1705], Table[t1706]);

            if (Table[t1701].IsMinus()) Table[t1708] = Table[t1701].ChangeSign();
            else Table[t1708] = null;
            if (Table[t1702].IsMinus()) Table[t1709] = Table[t1702].ChangeSign();
            else Table[t1709] = null;
            if (Table[t1703].IsMinus()) Table[t1710] = Table[t1703].ChangeSign();
            else Table[t1710] = null;
            // t1707 and t1711 total the two sides. A rate lands on only one side, so no rate is
            // counted in both totals.
            Table[t1711] = Table[t1708].SafeAdd(Table[t1709], Table[t1710]);


            // 付表２
            // ⑧ ロ＋⑥※の３％対象額の金額
            Table[t1712] = Table[t1708].SafeAdd(Table[t205]);
            // ⑨ ハ＋⑥※の４％対象額の金額
            Table[t1713] = Table[t1709].SafeAdd(Table[t206]);
            // ⑩ ニ＋⑥※の６．３％対象額の金額
            Table[t1714] = Table[t1710].SafeAdd(Table[t207]);
            // ⑪ 計　（⑥－⑤）×調整割合
            Table[t1715] = Table[t1711].SafeAdd(Table[t208]);


            // 付表１
            // 税率別控除税額の計算
            // （３％）
            // イ：①＋⑬＋基準朝の課税売上高３％対象額の金額
            Table[t1801] = Table[t1704].SafeAdd(Table[t601], Table[t201]);
            // （４％）
            // ロ：②＋⑭＋基準期間の課税売上高４％対象額金額
            Table[t1802] = Table[t1705].SafeAdd(Table[t602], Table[t202]);
            // （６．３％）
            // ハ：③＋⑯＋基準期間の課税売上高６．３％対象額の金額
            Table[t1803] = Table[t1706].SafeAdd(Table[t603], Table[t203]);
            // 合計
            Table[t1804] = Table[t1707].SafeAdd(Table[t604], Table[t204]);


            // （３％）
            // イ：⑮＋①＋①３％対象額の金額
            Table[t1901] = Table[t504].SafeAdd(Table[t1712]).SafeSub(Table[t1801]);
            // （４％）
            // ロ：⑲＋②＋②４％対象額金額
            Table[t1902] = Table[t508].SafeAdd(Table[t1713]).SafeSub(Table[t1802]);
            // （６．３％）
            // ハ：⑳＋③＋④６．３％対象額の金額
            Table[t1903] = Table[t516].SafeAdd(Table[t1714]).SafeSub(Table[t1803]);
            // t1901 to t1903 above are, per rate, selected sales tax plus the t1712 to t1714
            // amounts minus the t1801 to t1803 deductions. A negative result is stored
            // sign-flipped in t1904 to t1906. A zero or positive one goes to t1908 to t1910. Each
            // side is then totalled through AnyHasValueIsSumElseNull.
            if (Table[t1901].IsMinus()) Table[t1904] = Table[t1901].ChangeSign();
            else Table[t1904] = null;
            if (Table[t1902].IsMinus()) Table[t1905] = Table[t1902].ChangeSign();
            else Table[t1905] = null;
            if (Table[t1903].IsMinus()) Table[t1906] = Table[t1903].ChangeSign();
            else Table[t1906] = null;
            Table[t1907] = Table[t1904].AnyHasValueIsSumElseNull(Table[t1905], Table[t1906]);

            if (Table[t1901].IsGreaterOrEqualZero()) Table[t1908] = Table[t1901];
            else Table[t1908] = null;
            if (Table[t1902].IsGreaterOrEqualZero()) Table[t1909] = Table[t1902];
            else Table[t1909] = null;
            if (Table[t1903].IsGreaterOrEqualZero()) Table[t1910] = Table[t1903];
            else Table[t1910] = null;
            Table[t1911] = Table[t1908].AnyHasValueIsSumElseNull(Table[t1909], Table[t1910]);

            // t1912 is the tax-due total minus the shortfall total. Its sign decides between the
            // refund line t2101 and the payable line t2102 below.
            Table[t1912] = Table[t1911].SafeSub(Table[t1907]);


            // 税率経過措置の確認
            CalcResult.ContainsOldTax = UseOldTax();
            // UseOldTax reads Table slots filled above, so it must run after them. Its result is
            // stored on CalcResult for ConvertResultCore and the count check, and is mirrored into
            // t1991 as 含む or 0.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり) Table[t1991] = 含む;
            else if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データなし) Table[t1991] = 0m;


            // 課税標準額に対する消費税額の計算
            Table[t2001] = Table[t1905];
            // The local-tax section uses only the 4% and 6.3% columns: t2001 and t2002 are
            // shortfalls, and t2004 and t2005 are tax due. t2007 is tax due minus shortfall. The
            // 3% figures t1904 and t1908 are not carried into this section.
            Table[t2002] = Table[t1906];
            Table[t2003] = Table[t1905].SafeAdd(Table[t1906]);
            Table[t2004] = Table[t1909];
            Table[t2005] = Table[t1910];
            Table[t2006] = Table[t1909].SafeAdd(Table[t1910]);
            Table[t2007] = Table[t2006].SafeSub(Table[t2003]);
            // 控除不足還付税額の計算
            Table[t2008] = CalcHelper_25_100(Table[t2001]);
            // Local-tax amounts come from CalcHelper_25_100 for the 4% column and CalcHelper_17_63
            // for the 6.3% column. The shortfall figures go in without RoundDown100.
            Table[t2009] = CalcHelper_17_63(Table[t2002]);
            Table[t2010] = Table[t2008].SafeAdd(Table[t2009]);
            // When old-rate data exists (t1991 is 含む), the tax-due figures go into the helpers as
            // they are. Otherwise each is first passed through RoundDown100.
            if (Table[t1991] == 含む) Table[t2011] = CalcHelper_25_100(Table[t2004]);
            else
            {
                tmp = Table[t2004].RoundDown100();
                Table[t2011] = CalcHelper_25_100(tmp);
            }

            if (Table[t1991] == 含む) Table[t2012] = CalcHelper_17_63(Table[t2005]);
            else
            {
                tmp = Table[t2005].RoundDown100();
                Table[t2012] = CalcHelper_17_63(tmp);
            }

            Table[t2013] = Table[t2011].SafeAdd(Table[t2012]);
            // t2014 is local tax due minus local shortfall and plays the role for local tax that
            // t1912 plays for national tax.
            Table[t2014] = Table[t2013].SafeSub(Table[t2010]);


            // 納める消費税額又は中間納付還付消費税額の計算
            if (IsNot中間申告 && Table[t1912].IsMinus()) Table[t2101] = Table[t1912].ChangeSign();
            else Table[t2101] = null;

            // A negative t1912 is refunded through t2101 only outside interim filings, and a zero
            // or positive t1912 becomes t2102 after RoundDown100. The interim payment t2103 is
            // then netted: t2104 takes a non-negative remainder and t2105 a strictly positive
            // excess. For example, t2102 = 120,000 and t2103 = 150,000 leave t2104 null and set
            // t2105 to 30,000.
            if (Table[t1912].IsGreaterOrEqualZero()) Table[t2102] = Table[t1912].RoundDown100();
            else Table[t2102] = null;

            Table[t2103] = GetInputValue("中間納付税額").RoundDown100();

            tmp = Table[t2102].SafeSub(Table[t2103]);
            if (tmp.IsGreaterOrEqualZero()) Table[t2104] = tmp;
            else Table[t2104] = null;

            tmp = Table[t2103].SafeSub(Table[t2102]);
            if (tmp.IsGreaterThanZero()) Table[t2105] = tmp;
            else Table[t2105] = null;

            // Only amended filings read the previously confirmed tax and compute t2107. That
            // figure is t2104 minus t2101, t2105 and t2106, passed through RoundDown100; for other
            // filings both stay null.
            if (Is修正申告) Table[t2106] = GetInputValue("(修正申告時の)既確定税額");
            else Table[t2106] = null;

            if (Is修正申告)
            {
                tmp = Table[t2104].SafeSub(Table[t2101], Table[t2105], Table[t2106]);
                Table[t2107] = tmp.RoundDown100();
            }
            else Table[t2107] = null;

            // 納める地方消費税額又は中間納付還付地方消費税額の計算
            if (IsNot中間申告 && Table[t2007].IsMinus()) Table[t2201] = Table[t2007].ChangeSign();
            else Table[t2201] = null;

            // Local-tax lines repeat the national pattern from two sources: t2201 and t2202 come
            // from t2007, and t2203 and t2204 from t2014. The interim local payment t2205 is
            // netted only against t2204.
            if (Table[t2007].IsGreaterOrEqualZero()) Table[t2202] = Table[t2007].RoundDown100();
            else Table[t2202] = null;

            if (IsNot中間申告 && Table[t2014].IsMinus()) Table[t2203] = Table[t2014].ChangeSign();
            else Table[t2203] = null;

            if (Table[t2014].IsGreaterOrEqualZero()) Table[t2204] = Table[t2014].RoundDown100();
            else Table[t2204] = null;

            Table[t2205] = GetInputValue("中間納付譲渡割額").RoundDown100();

            tmp = Table[t2204].SafeSub(Table[t2205]);
            if (tmp.IsGreaterOrEqualZero()) Table[t2206] = tmp;
            else Table[t2206] = null;

            tmp = Table[t2205].SafeSub(Table[t2204]);
            if (tmp.IsGreaterThanZero()) Table[t2207] = tmp;
            else Table[t2207] = null;

            if (Is修正申告) Table[t2208] = GetInputValue("(修正申告時の)既確定譲渡割額");
            else Table[t2208] = null;

            if (Is修正申告)
            {
                // The amended local difference subtracts t2203, t2207 and the entered confirmed
                // amount t2208 from t2206. t2201 is not part of it.
                tmp = Table[t2206].SafeSub(Table[t2203], Table[t2207], Table[t2208]);
                Table[t2209] = tmp.RoundDown100();
            }
            else Table[t2209] = null;

            // 納める合計税額又は還付税額
            if (Is修正申告)
                Table[t2210] = Table[t2107].SafeAdd(Table[t2209]);
            else
            {
                // Outside amended filings, the total is payable national plus payable local minus
                // every refund line, so a negative t2210 is a net refund, which t2601 tests later.
                // Amended filings add the two differences instead.
                tmp = Table[t2101].SafeAdd(Table[t2105], Table[t2203], Table[t2207]);
                Table[t2210] = Table[t2104].SafeAdd(Table[t2206]).SafeSub(tmp);
            }

            // 基準朝の課税売上高
            Table[t2211] = GetInputValue("基準期間の課税売上高").RoundOff1k();

            // 課税標準額
            // （４％）
            if (Table[t2004].IsGreaterThanZero()) Table[t2212] = Table[t2004];
            else if (Table[t2001].IsGreaterThanZero()) Table[t2212] = Table[t2001].ChangeSign();
            else Table[t2212] = null;
            // （６．３％）
            if (Table[t2005].IsGreaterThanZero()) Table[t2213] = Table[t2005];
            else if (Table[t2002].IsGreaterThanZero()) Table[t2213] = Table[t2002].ChangeSign();
            else Table[t2213] = null;


            // 別表⑥：課税標準額に対する消費税額の計算表
            // 貸倒れに係る税額の計算
            Table[t2301] = Table[t3].SafeAdd(Table[t6], Table[t9]);
            // t2301 totals the selected taxable sales over the rates, and t2302 repeats the
            // reverse-charge payments t401 for the attached schedule.
            Table[t2302] = Table[t401];

            if (Table[t391] == 含む)
            {
                // The t2401 to t2408 copies are filled only when t391 is 含む and are null
                // otherwise, so 付表１ carries them only in that case.
                Table[t2401] = Table[t3];
                Table[t2402] = Table[t6];
                Table[t2403] = Table[t9];
                Table[t2404] = Table[t2401].SafeAdd(Table[t2402], Table[t2403]);

                Table[t2405] = Table[t102];
                Table[t2406] = Table[t104];
                Table[t2407] = Table[t106];
                Table[t2408] = Table[t107];
            }
            else
            {
                Table[t2401] = null;
                Table[t2402] = null;
                Table[t2403] = null;
                Table[t2404] = null;
                Table[t2405] = null;
                Table[t2406] = null;
                Table[t2407] = null;
                Table[t2408] = null;
            }

            // ⑤控除仕入税額の計算
            Table[t2501] = Table[t304].SafeAdd(Table[t305], Table[t306]);
            // t2501 and t2503 rebuild the ratio numerator and denominator sums without
            // MinusIsZero, and t2502 is the part counted only in the denominator.
            Table[t2502] = Table[t307].SafeAdd(Table[t308]);
            Table[t2503] = Table[t304].SafeAdd(Table[t305], Table[t306], Table[t307], Table[t308]);
            input = GetInputValue("課税割合に準ずる割合");
            // t2504 is the percentage shown on the schedule. It is the entered ratio times 100
            // when t1302 is 含む and an entry exists, otherwise t311 times 100, so t311 = 0.95 gives
            // 95.
            if (Table[t1302] == 含む && input.HasValueNotZero()) Table[t2504] = input.SafeMul(Per);
            else Table[t2504] = Table[t311].SafeMul(Per);

            // Exactly one of the three column groups below is filled, the one matching t1302 (0,
            // 含む or 含まない). The other two are set to null, so the schedule shows only the route
            // used.
            if (Table[t1302] == 0)
            {
                Table[t2505] = Table[t1001];
                Table[t2506] = Table[t1002];
                Table[t2507] = Table[t1003];
                Table[t2508] = Table[t1004];
            }
            else
            {
                Table[t2505] = null;
                Table[t2506] = null;
                Table[t2507] = null;
                Table[t2508] = null;
            }

            if (Table[t1302] == 含む)
            {
                Table[t2509] = Table[t1108];
                Table[t2510] = Table[t1116];
                Table[t2511] = Table[t1127];
                Table[t2512] = Table[t1128];
                Table[t2513] = Table[t1208];
                Table[t2514] = Table[t1216];
                Table[t2515] = Table[t1227];
                Table[t2516] = Table[t1228];
                Table[t2517] = Table[t1401];
                Table[t2518] = Table[t1402];
                Table[t2519] = Table[t1403];
                Table[t2520] = Table[t1404];
            }
            else
            {
                Table[t2509] = null;
                Table[t2510] = null;
                Table[t2511] = null;
                Table[t2512] = null;
                Table[t2513] = null;
                Table[t2514] = null;
                Table[t2515] = null;
                Table[t2516] = null;
                Table[t2517] = null;
                Table[t2518] = null;
                Table[t2519] = null;
                Table[t2520] = null;
            }

            if (Table[t1302] == 含まない)
            {
                Table[t2521] = Table[t1501];
                Table[t2522] = Table[t1502];
                Table[t2523] = Table[t1503];
                Table[t2524] = Table[t1504];
            }
            else
            {
                Table[t2521] = null;
                Table[t2522] = null;
                Table[t2523] = null;
                Table[t2524] = null;
            }

            // t2601 flags a net refund (t2210 negative) where the national refund line t2101 is
            // positive.
            if (Table[t2210].IsMinus() && Table[t2101].IsGreaterThanZero()) Table[t2601] = 含む;
            else Table[t2601] = 0m;

            if (Table[t391] == 含む || Table[t391] == 含まない)
            {
                // A t391 of 含む or 含まない requires the attached schedule. The flag set here decides
                // whether ConvertResultCore writes the 別表 entries and whether the count check
                // expects 13 of them.
                Table[t2602] = 含む;
                CalcResult.RequiredCalcAttachedList = 別表の有無.別表の提出あり;
            }
            else
            {
                Table[t2602] = 0m;
                CalcResult.RequiredCalcAttachedList = 別表の有無.別表の提出なし;
            }
        }

        /// <summary>
        /// 特定課税仕入れに係る消費税額の0調整が必要か
        /// </summary>
        /// <returns></returns>
        private 特定課税仕入に係る消費税額の0調整の要否 RequiredAdjustReverseChargeTaxMoney()
        {
            // 国、地方消費税額に以下の項目のいずれかに金額が入力されていれば作成しない
            if (Table[t518].HasValueNotZero()) return 特定課税仕入に係る消費税額の0調整の要否.調整しない;
            // Returns 調整しない when t518 has a nonzero value, or when HasValuesNotZero holds for the
            // per-rate purchase tax, selected cargo tax and exemption adjustment totals. Otherwise
            // it returns 調整する. It reads Table directly, so it is valid only after CalculateCore
            // has filled those slots.
            if (Table[t708].HasValuesNotZero(Table[t716], Table[t724], Table[t806], Table[t812], Table[t818], Table[t904], Table[t908], Table[t912])) return 特定課税仕入に係る消費税額の0調整の要否.調整しない;
            return 特定課税仕入に係る消費税額の0調整の要否.調整する;
        }

        /// <summary>
        /// 旧税率対象のコード
        /// </summary>
        private List<string> OldTaxCode
        {
            // Builds a new list on every access. It always holds the 1- and 3-suffixed sales,
            // return and purchase codes, and adds the ｳ to ｸ cargo codes for those suffixes only
            // when cargo tax is aggregated rather than entered.
            get
            {
                var ret = new List<string>()
                {
                    TaxClassCode.B1, TaxClassCode.B3,
                    TaxClassCode.C1, TaxClassCode.C3,
                    TaxClassCode.D1, TaxClassCode.D3,
                    TaxClassCode.E1, TaxClassCode.E3,
                    TaxClassCode.Q1, TaxClassCode.Q3,
                    TaxClassCode.R1, TaxClassCode.R3,
                    TaxClassCode.S1, TaxClassCode.S3,
                    TaxClassCode.T1, TaxClassCode.T3,
                    TaxClassCode.U1, TaxClassCode.U3,
                    TaxClassCode.V1, TaxClassCode.V3,
                };
                // 原則法（割り戻し計算）を選択している場合
                if (TaxationCargo is 課税貨物に係る消費税額.集計額)
                {
                    ret.AddRange(new List<string>()
                    {
                        TaxClassCode.ｳ1, TaxClassCode.ｳ3,
                        TaxClassCode.ｴ1, TaxClassCode.ｴ3,
                        TaxClassCode.ｵ1, TaxClassCode.ｵ3,
                        TaxClassCode.ｶ1, TaxClassCode.ｶ3,
                        TaxClassCode.ｷ1, TaxClassCode.ｷ3,
                        TaxClassCode.ｸ1, TaxClassCode.ｸ3,
                    });
                }

                return ret;
            }
        }

        /// <summary>
        /// 旧税率の使用状況
        /// </summary>
        /// <returns></returns>
        private 旧税率の有無 UseOldTax()
        {
            // Returns 旧税率データあり as soon as HasMoney finds money under any code from OldTaxCode.
            // Otherwise it checks entered Table slots for the 3% and 4% rates that the current
            // method fills. Individual attribution checks all three adjustment entries and, under
            // the entered cargo setting, all three cargo entries. The lump-sum proportional method
            // checks only the common ones. Any other method leaves the key list empty.
            var oldTaxExists = OldTaxCode.Exists(taxCode =>
            {
                return HasMoney(taxCode, 業種区分.指定なし);
            });
            if (oldTaxExists) return 旧税率の有無.旧税率データあり;

            var keys = new List<short>();
            if (InputTaxCreditType is 仕入控除税額の計算方法.個別対応方式)
            {
                keys.AddRange(new List<short>
                {
                    t901, t902, t903, t905, t906, t907, t1601, t1602, t1605, t1606,
                });
                if (TaxationCargo is 課税貨物に係る消費税額.入力額)
                    keys.AddRange(new List<short>()
                    {
                        t801, t802, t803, t807, t808, t809,
                    });
            }
            else if (InputTaxCreditType is 仕入控除税額の計算方法.一括比例配分方式)
            {
                keys.AddRange(new List<short>
                {
                    t901, t905, t1601, t1602, t1605, t1606,
                });
                if (TaxationCargo is 課税貨物に係る消費税額.入力額)
                    keys.AddRange(new List<short>()
                    {
                        t801, t807,
                    });
            }
            foreach (var key in keys)
            {
                // A single nonzero slot among the chosen keys is enough, and the loop stops at the
                // first one.
                if (Table[key].HasValueNotZero()) return 旧税率の有無.旧税率データあり;
            }
            return 旧税率の有無.旧税率データなし;
        }

        /// <summary>
        /// 計算結果を変換する（運用向け）
        /// </summary>
        protected override void ConvertResultCore()
        {
            short i = 1;
            // Each document numbers its entries from 1 in call order, so return entry 1 is t517
            // and entry 39 is t2602. Moving or inserting a line changes every later key, and the
            // count check expects exactly 39 return entries.
            AddResultItem(i++, t517, 書類種別.申告書_一般課税);
            AddResultItem(i++, t518, 書類種別.申告書_一般課税);
            AddResultItem(i++, t1715, 書類種別.申告書_一般課税);
            AddResultItem(i++, t1707, 書類種別.申告書_一般課税);
            AddResultItem(i++, t604, 書類種別.申告書_一般課税);
            AddResultItem(i++, t204, 書類種別.申告書_一般課税);
            AddResultItem(i++, t1804, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2101, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2102, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2103, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2104, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2105, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2106, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2107, 書類種別.申告書_一般課税);
            AddResultItem(i++, t309, 書類種別.申告書_一般課税);
            AddResultItem(i++, t310, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2201, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2202, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2203, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2204, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2205, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2206, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2207, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2208, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2209, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2210, 書類種別.申告書_一般課税);
            AddResultItem(i++, t1302, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2211, 書類種別.申告書_一般課税);
            AddResultItem(i++, t501, 書類種別.申告書_一般課税);
            AddResultItem(i++, t505, 書類種別.申告書_一般課税);
            AddResultItem(i++, t511, 書類種別.申告書_一般課税);
            AddResultItem(i++, t504, 書類種別.申告書_一般課税);
            AddResultItem(i++, t508, 書類種別.申告書_一般課税);
            AddResultItem(i++, t516, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2212, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2213, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2601, 書類種別.申告書_一般課税);
            AddResultItem(i++, t1991, 書類種別.申告書_一般課税);
            AddResultItem(i++, t2602, 書類種別.申告書_一般課税);

            if (CalcResult.RequiredCalcAttachedList == 別表の有無.別表の提出あり)
            {
                // The attached schedule restarts numbering at 1 and gets 13 entries, written only
                // when CalculateCore set the schedule flag.
                i = 1;
                AddResultItem(i++, t517, 書類種別.別表);
                AddResultItem(i++, t2301, 書類種別.別表);
                AddResultItem(i++, t2302, 書類種別.別表);
                AddResultItem(i++, t604, 書類種別.別表);
                AddResultItem(i++, t107, 書類種別.別表);
                AddResultItem(i++, t404, 書類種別.別表);
                AddResultItem(i++, t3, 書類種別.別表);
                AddResultItem(i++, t6, 書類種別.別表);
                AddResultItem(i++, t9, 書類種別.別表);
                AddResultItem(i++, t401, 書類種別.別表);
                AddResultItem(i++, t501, 書類種別.別表);
                AddResultItem(i++, t505, 書類種別.別表);
                AddResultItem(i++, t511, 書類種別.別表);
            }

            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                // 付表１（旧税率分を集計するタイプ）
                i = 1;
                // With old-rate data, 付表１ receives 63 entries and 付表２ー２ 75, and the method returns
                // without writing 付表２. t404 at the end of 付表１, and t405 and t961 at the end of
                // 付表２ー２, are each written twice under consecutive keys, and the counts include
                // both entries.
                AddResultItem(i++, t501, 書類種別.付表１);
                AddResultItem(i++, t505, 書類種別.付表１);
                AddResultItem(i++, t511, 書類種別.付表１);
                AddResultItem(i++, t517, 書類種別.付表１);
                AddResultItem(i++, t504, 書類種別.付表１);
                AddResultItem(i++, t508, 書類種別.付表１);
                AddResultItem(i++, t516, 書類種別.付表１);
                AddResultItem(i++, t518, 書類種別.付表１);
                AddResultItem(i++, t1712, 書類種別.付表１);
                AddResultItem(i++, t1713, 書類種別.付表１);
                AddResultItem(i++, t1714, 書類種別.付表１);
                AddResultItem(i++, t1715, 書類種別.付表１);
                AddResultItem(i++, t1704, 書類種別.付表１);
                AddResultItem(i++, t1705, 書類種別.付表１);
                AddResultItem(i++, t1706, 書類種別.付表１);
                AddResultItem(i++, t1707, 書類種別.付表１);
                AddResultItem(i++, t601, 書類種別.付表１);
                AddResultItem(i++, t602, 書類種別.付表１);
                AddResultItem(i++, t603, 書類種別.付表１);
                AddResultItem(i++, t604, 書類種別.付表１);
                AddResultItem(i++, t201, 書類種別.付表１);
                AddResultItem(i++, t202, 書類種別.付表１);
                AddResultItem(i++, t203, 書類種別.付表１);
                AddResultItem(i++, t204, 書類種別.付表１);
                AddResultItem(i++, t1801, 書類種別.付表１);
                AddResultItem(i++, t1802, 書類種別.付表１);
                AddResultItem(i++, t1803, 書類種別.付表１);
                AddResultItem(i++, t1804, 書類種別.付表１);
                AddResultItem(i++, t1904, 書類種別.付表１);
                AddResultItem(i++, t1905, 書類種別.付表１);
                AddResultItem(i++, t1906, 書類種別.付表１);
                AddResultItem(i++, t1907, 書類種別.付表１);
                AddResultItem(i++, t1908, 書類種別.付表１);
                AddResultItem(i++, t1909, 書類種別.付表１);
                AddResultItem(i++, t1910, 書類種別.付表１);
                AddResultItem(i++, t1911, 書類種別.付表１);
                AddResultItem(i++, t1912, 書類種別.付表１);
                AddResultItem(i++, t2001, 書類種別.付表１);
                AddResultItem(i++, t2002, 書類種別.付表１);
                AddResultItem(i++, t2003, 書類種別.付表１);
                AddResultItem(i++, t2004, 書類種別.付表１);
                AddResultItem(i++, t2005, 書類種別.付表１);
                AddResultItem(i++, t2006, 書類種別.付表１);
                AddResultItem(i++, t2007, 書類種別.付表１);
                AddResultItem(i++, t2008, 書類種別.付表１);
                AddResultItem(i++, t2009, 書類種別.付表１);
                AddResultItem(i++, t2010, 書類種別.付表１);
                AddResultItem(i++, t2011, 書類種別.付表１);
                AddResultItem(i++, t2012, 書類種別.付表１);
                AddResultItem(i++, t2013, 書類種別.付表１);
                AddResultItem(i++, t2014, 書類種別.付表１);
                AddResultItem(i++, t2401, 書類種別.付表１);
                AddResultItem(i++, t2402, 書類種別.付表１);
                AddResultItem(i++, t2403, 書類種別.付表１);
                AddResultItem(i++, t2404, 書類種別.付表１);
                AddResultItem(i++, t401, 書類種別.付表１);
                AddResultItem(i++, t2302, 書類種別.付表１);
                AddResultItem(i++, t2405, 書類種別.付表１);
                AddResultItem(i++, t2406, 書類種別.付表１);
                AddResultItem(i++, t2407, 書類種別.付表１);
                AddResultItem(i++, t2408, 書類種別.付表１);
                AddResultItem(i++, t404, 書類種別.付表１);
                AddResultItem(i++, t404, 書類種別.付表１);
                // 付表２ー２（旧税率分を集計するタイプ）
                i = 1;
                // 付表２ー２ restarts numbering at 1, and its 75 calls must match the count check.
                AddResultItem(i++, t301, 書類種別.付表２ー２);
                AddResultItem(i++, t302, 書類種別.付表２ー２);
                AddResultItem(i++, t303, 書類種別.付表２ー２);
                AddResultItem(i++, t304, 書類種別.付表２ー２);
                AddResultItem(i++, t305, 書類種別.付表２ー２);
                AddResultItem(i++, t306, 書類種別.付表２ー２);
                AddResultItem(i++, t2501, 書類種別.付表２ー２);
                AddResultItem(i++, t2502, 書類種別.付表２ー２);
                AddResultItem(i++, t310, 書類種別.付表２ー２);
                AddResultItem(i++, t2504, 書類種別.付表２ー２);
                AddResultItem(i++, t707, 書類種別.付表２ー２);
                AddResultItem(i++, t715, 書類種別.付表２ー２);
                AddResultItem(i++, t723, 書類種別.付表２ー２);
                AddResultItem(i++, t725, 書類種別.付表２ー２);
                AddResultItem(i++, t708, 書類種別.付表２ー２);
                AddResultItem(i++, t716, 書類種別.付表２ー２);
                AddResultItem(i++, t724, 書類種別.付表２ー２);
                AddResultItem(i++, t726, 書類種別.付表２ー２);
                AddResultItem(i++, t806, 書類種別.付表２ー２);
                AddResultItem(i++, t812, 書類種別.付表２ー２);
                AddResultItem(i++, t818, 書類種別.付表２ー２);
                AddResultItem(i++, t819, 書類種別.付表２ー２);
                AddResultItem(i++, t904, 書類種別.付表２ー２);
                AddResultItem(i++, t908, 書類種別.付表２ー２);
                AddResultItem(i++, t912, 書類種別.付表２ー２);
                AddResultItem(i++, t913, 書類種別.付表２ー２);
                AddResultItem(i++, t1001, 書類種別.付表２ー２);
                AddResultItem(i++, t1002, 書類種別.付表２ー２);
                AddResultItem(i++, t1003, 書類種別.付表２ー２);
                AddResultItem(i++, t1004, 書類種別.付表２ー２);
                AddResultItem(i++, t2505, 書類種別.付表２ー２);
                AddResultItem(i++, t2506, 書類種別.付表２ー２);
                AddResultItem(i++, t2507, 書類種別.付表２ー２);
                AddResultItem(i++, t2508, 書類種別.付表２ー２);
                AddResultItem(i++, t2509, 書類種別.付表２ー２);
                AddResultItem(i++, t2510, 書類種別.付表２ー２);
                AddResultItem(i++, t2511, 書類種別.付表２ー２);
                AddResultItem(i++, t2512, 書類種別.付表２ー２);
                AddResultItem(i++, t2513, 書類種別.付表２ー２);
                AddResultItem(i++, t2514, 書類種別.付表２ー２);
                AddResultItem(i++, t2515, 書類種別.付表２ー２);
                AddResultItem(i++, t2516, 書類種別.付表２ー２);
                AddResultItem(i++, t2517, 書類種別.付表２ー２);
                AddResultItem(i++, t2518, 書類種別.付表２ー２);
                AddResultItem(i++, t2519, 書類種別.付表２ー２);
                AddResultItem(i++, t2520, 書類種別.付表２ー２);
                AddResultItem(i++, t2521, 書類種別.付表２ー２);
                AddResultItem(i++, t2522, 書類種別.付表２ー２);
                AddResultItem(i++, t2523, 書類種別.付表２ー２);
                AddResultItem(i++, t2524, 書類種別.付表２ー２);
                AddResultItem(i++, t1601, 書類種別.付表２ー２);
                AddResultItem(i++, t1602, 書類種別.付表２ー２);
                AddResultItem(i++, t1603, 書類種別.付表２ー２);
                AddResultItem(i++, t1604, 書類種別.付表２ー２);
                AddResultItem(i++, t1605, 書類種別.付表２ー２);
                AddResultItem(i++, t1606, 書類種別.付表２ー２);
                AddResultItem(i++, t1607, 書類種別.付表２ー２);
                AddResultItem(i++, t1608, 書類種別.付表２ー２);
                AddResultItem(i++, t1704, 書類種別.付表２ー２);
                AddResultItem(i++, t1705, 書類種別.付表２ー２);
                AddResultItem(i++, t1706, 書類種別.付表２ー２);
                AddResultItem(i++, t1707, 書類種別.付表２ー２);
                AddResultItem(i++, t1708, 書類種別.付表２ー２);
                AddResultItem(i++, t1709, 書類種別.付表２ー２);
                AddResultItem(i++, t1710, 書類種別.付表２ー２);
                AddResultItem(i++, t1711, 書類種別.付表２ー２);
                AddResultItem(i++, t205, 書類種別.付表２ー２);
                AddResultItem(i++, t206, 書類種別.付表２ー２);
                AddResultItem(i++, t207, 書類種別.付表２ー２);
                AddResultItem(i++, t208, 書類種別.付表２ー２);
                AddResultItem(i++, t309, 書類種別.付表２ー２);
                AddResultItem(i++, t405, 書類種別.付表２ー２);
                AddResultItem(i++, t405, 書類種別.付表２ー２);
                AddResultItem(i++, t961, 書類種別.付表２ー２);
                AddResultItem(i++, t961, 書類種別.付表２ー２);
                return;
            }
            else // 踏み台に取得しているので順番がちょっと違っている。。。
            {
                // Without old-rate data only 付表２ is written: 25 entries numbered from 1, ending
                // with t309, t405 and t961.
                i = 1;
                AddResultItem(i++, t304, 書類種別.付表２);
                AddResultItem(i++, t305, 書類種別.付表２);
                AddResultItem(i++, t306, 書類種別.付表２);
                AddResultItem(i++, t2501, 書類種別.付表２);
                AddResultItem(i++, t2502, 書類種別.付表２);
                AddResultItem(i++, t310, 書類種別.付表２);
                AddResultItem(i++, t2504, 書類種別.付表２);
                AddResultItem(i++, t725, 書類種別.付表２);
                AddResultItem(i++, t726, 書類種別.付表２);
                AddResultItem(i++, t819, 書類種別.付表２);
                AddResultItem(i++, t913, 書類種別.付表２);
                AddResultItem(i++, t1004, 書類種別.付表２);
                AddResultItem(i++, t2508, 書類種別.付表２);
                AddResultItem(i++, t2512, 書類種別.付表２);
                AddResultItem(i++, t2516, 書類種別.付表２);
                AddResultItem(i++, t2520, 書類種別.付表２);
                AddResultItem(i++, t2524, 書類種別.付表２);
                AddResultItem(i++, t1604, 書類種別.付表２);
                AddResultItem(i++, t1608, 書類種別.付表２);
                AddResultItem(i++, t1707, 書類種別.付表２);
                AddResultItem(i++, t1711, 書類種別.付表２);
                AddResultItem(i++, t208, 書類種別.付表２);
                AddResultItem(i++, t309, 書類種別.付表２);
                AddResultItem(i++, t405, 書類種別.付表２);
                AddResultItem(i++, t961, 書類種別.付表２);
                return;
            }
        }

        /// <summary>
        /// 計算結果を変換する（プログラミングミス確認用）
        /// </summary>
        protected override void ConvertResult_ProgramingMissCheck()
        {
            int count;
            // Compares each collection's size with the number of AddResultItem calls for that
            // document. The expected counts are 39 for the return and 13 for 別表 when the schedule
            // flag is set. The old-rate flag that ConvertResultCore used then selects either 63
            // and 75 for 付表１ and 付表２ー２, or 25 for 付表２. Adding or removing an output line needs the
            // matching count changed here.
            int normalSheetCount = 39;
            CalculatorBase.SheetDataCountCheck("[申告書(一般課税)]", InnerResult.Results_申告書.Count, normalSheetCount);
            if (CalcResult.RequiredCalcAttachedList == 別表の有無.別表の提出あり)
            {
                count = 13;
                CalculatorBase.SheetDataCountCheck("[別表]", InnerResult.Results_別表.Count, count);
            }
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                var count１ = 63;
                var  countK２ = 75;
                CalculatorBase.SheetDataCountCheck("[付表１]", InnerResult.Results_付表１.Count, count１);
                CalculatorBase.SheetDataCountCheck("[付表２-(２)]", InnerResult.Results_付表２ー２.Count, countK２);
                return;
            }
            else
            {
                var count2 = 25;
                CalculatorBase.SheetDataCountCheck("[付表２]", InnerResult.Results_付表２.Count, count2);
                return;
            }
        }

        /// <summary>
        /// 結果追加。Dictionaryの新規追加（運用向け）
        /// </summary>
        /// <param name="resultKey"></param>
        /// <param name="value"></param>
        /// <param name="sheetType"></param>
        protected override void AddResultCore(short resultKey, decimal? value, 書類種別 sheetType)
        {
            // Routes each entry to the collection for its document. Keys restart at 1 per
            // document, and separate collections keep them from colliding. Any other document type
            // throws ArgumentException naming sheetType.
            switch (sheetType)
            {
                case 書類種別.申告書_一般課税:
                    InnerResult.Results_申告書.Add(resultKey, value);
                    break;
                case 書類種別.別表:
                    InnerResult.Results_別表.Add(resultKey, value);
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
                    throw new System.ArgumentException($"不正な申告書の書類種別が指定されました", nameof(sheetType));
            }
        }
    }
}
