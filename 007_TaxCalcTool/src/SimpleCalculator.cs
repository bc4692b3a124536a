/*
 * Computes a Japanese consumption tax return under the simplified method. It registers named
 * inputs and money categories, fills a numbered working Table in CalculateCore, and copies chosen
 * Table rows into per-sheet result collections. CalculateCore must write rows in dependency order:
 * Table[1695] (the largest count of active industries) and Table[2091] (the winning candidate
 * code) have to exist before the rows that read them. PileCalc picks tax-included or stacked
 * figures throughout, and Table[1695] decides which of the specialist, general and 75% special
 * paths produce values. ConvertResultCore and ConvertResult_ProgramingMissCheck both branch on
 * CalcResult.ContainsOldTax, which CalculateCore sets, so they must run after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TaxCalcTool
{
    /// <summary>
    /// 消費税計算_簡易課税方式
    /// </summary>
    internal sealed class SimpleCalculator : CalculatorBase
    {
        /// <summary>
        /// 積み上げ方式
        /// </summary>
        private 積み上げ方式 PileCalc
        {
            // PileCalc has no backing field, so each access re-reads and re-validates the input.
            // Every switch in CalculateCore triggers that work again rather than using a value
            // cached once.
            get
            {
                var pileCalc = (積み上げ方式)(int)GetInputValue("積み上げ方式").Value;

                // データの数値不正チェック
                if ((int)pileCalc != 0 && pileCalc != 積み上げ方式.積上)
                {
                    throw new TaxCalcException("想定外の [積み上げ方式] です。仕様もしくは実装ミスが考えられます。");
                }

                return pileCalc;
            }
        }

        /// <summary>
        /// 計算結果を格納する変数
        /// </summary>
        private SimpleResult InnerResult
        {
            get
            {
                // The result object is created lazily inside the shared CalcResult. The first
                // AddResultCore call allocates it, and later calls and the count check reuse the
                // same instance.
                if (CalcResult.InnerResult == null)
                {
                    CalcResult.InnerResult = new SimpleResult();
                }

                // The cast assumes CalcResult.InnerResult holds a SimpleResult. If an object of
                // another type had been stored there first, the cast would throw
                // InvalidCastException.
                return (SimpleResult)CalcResult.InnerResult;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="condition">計算条件</param>
        public SimpleCalculator(TaxCalcCondition condition) : base(condition) { }

        #region オーバーライド
        protected override string GetFlagValueCore()
        {
            // Reading PileCalc here also runs its validation, so an invalid 積み上げ方式 input makes
            // this method throw as well.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("積み上げ方式：{0}", PileCalc));

            return sb.ToString();
        }

        /// <summary>
        /// 計算条件を初期化します
        /// </summary>
        public override void InitializeCalcCondition()
        {
            #region Input
            // Keys are taken with post-increment, so key_1 gets 1 and key_11 gets 11. Each label
            // registered here must match the string later passed to GetInputValue, such as 中間納付税額
            // or 基準期間の課税売上高.
            short key = 1;

            short key_1 = key++;
            AddTaxInfoDictionary(key_1, "集計期間開始日");

            short key_2 = key++;
            AddTaxInfoDictionary(key_2, "集計期間終了日");

            short key_3 = key++;
            AddTaxInfoDictionary(key_3, "申告区分");

            short key_4 = key++;
            AddTaxInfoDictionary(key_4, "(中間申告時の)課税期間開始日");

            short key_5 = key++;
            AddTaxInfoDictionary(key_5, "(中間申告時の)課税期間終了日");

            short key_6 = key++;
            AddTaxInfoDictionary(key_6, "基準期間の課税売上高");

            short key_7 = key++;
            AddTaxInfoDictionary(key_7, "(修正申告時の)既確定税額");

            short key_8 = key++;
            AddTaxInfoDictionary(key_8, "(修正申告時の)既確定譲渡割額");

            short key_9 = key++;
            // This entry feeds PileCalc. Its value decides, in each paired switch of
            // CalculateCore, whether the tax-included-derived figure or the stacked figure is
            // used.
            AddTaxInfoDictionary(key_9, "積み上げ方式");

            short key_10 = key++;
            // 中間納付税額 and 中間納付譲渡割額 are read near the end of CalculateCore. Each passes through
            // Operator.RoundDown100 into Table[2603] and Table[2705].
            AddTaxInfoDictionary(key_10, "中間納付税額");

            short key_11 = key++;
            AddTaxInfoDictionary(key_11, "中間納付譲渡割額");
            #endregion Input
        }

        /// <summary>
        /// 金額種類を初期化します
        /// </summary>
        public override void InitializeTaxCategoryMoneys()
        {
            // Local names do not equal the keys: key_100 receives 1 and key_167 receives 68. This
            // is because key starts at 1 and is post-incremented once per registration.
            short key = 1;

            #region 課税取引金額計算表

            #region 第１種事業
            // Each of the five industry groups registers the same twelve entries. For B1, B3 and
            // B4 it adds tax-included, stacked tax and tax-excluded amounts; for C1, C3 and C4 it
            // adds a tax-included amount only. That makes 5 × 12 = 60 keys before the shared
            // groups.
            short key_100 = key++;
            AddTaxCategoryMoneys(key_100, "B1", 金額種類.税込金額, 業種区分.第１業種);

            short key_101 = key++;
            AddTaxCategoryMoneys(key_101, "B1", 金額種類.積上消費税額, 業種区分.第１業種);

            short key_102 = key++;
            AddTaxCategoryMoneys(key_102, "B1", 金額種類.税抜金額, 業種区分.第１業種);

            short key_103 = key++;
            AddTaxCategoryMoneys(key_103, "B3", 金額種類.税込金額, 業種区分.第１業種);

            short key_104 = key++;
            AddTaxCategoryMoneys(key_104, "B3", 金額種類.積上消費税額, 業種区分.第１業種);

            short key_105 = key++;
            AddTaxCategoryMoneys(key_105, "B3", 金額種類.税抜金額, 業種区分.第１業種);

            short key_106 = key++;
            AddTaxCategoryMoneys(key_106, "B4", 金額種類.税込金額, 業種区分.第１業種);

            short key_107 = key++;
            AddTaxCategoryMoneys(key_107, "B4", 金額種類.積上消費税額, 業種区分.第１業種);

            short key_108 = key++;
            AddTaxCategoryMoneys(key_108, "B4", 金額種類.税抜金額, 業種区分.第１業種);

            short key_109 = key++;
            // The C codes carry only a tax-included amount. CalculateCore reads them through the
            // Calc_税込金額 helpers and 事業区分別取引の有無, never through Get_税抜金額 or Get_積上消費税額.
            AddTaxCategoryMoneys(key_109, "C1", 金額種類.税込金額, 業種区分.第１業種);

            short key_110 = key++;
            AddTaxCategoryMoneys(key_110, "C3", 金額種類.税込金額, 業種区分.第１業種);

            short key_111 = key++;
            AddTaxCategoryMoneys(key_111, "C4", 金額種類.税込金額, 業種区分.第１業種);
            #endregion 第１種事業

            #region 第２種事業
            short key_112 = key++;
            AddTaxCategoryMoneys(key_112, "B1", 金額種類.税込金額, 業種区分.第２業種);

            short key_113 = key++;
            AddTaxCategoryMoneys(key_113, "B1", 金額種類.積上消費税額, 業種区分.第２業種);

            short key_114 = key++;
            AddTaxCategoryMoneys(key_114, "B1", 金額種類.税抜金額, 業種区分.第２業種);

            short key_115 = key++;
            AddTaxCategoryMoneys(key_115, "B3", 金額種類.税込金額, 業種区分.第２業種);

            short key_116 = key++;
            AddTaxCategoryMoneys(key_116, "B3", 金額種類.積上消費税額, 業種区分.第２業種);

            short key_117 = key++;
            AddTaxCategoryMoneys(key_117, "B3", 金額種類.税抜金額, 業種区分.第２業種);

            short key_118 = key++;
            AddTaxCategoryMoneys(key_118, "B4", 金額種類.税込金額, 業種区分.第２業種);

            short key_119 = key++;
            AddTaxCategoryMoneys(key_119, "B4", 金額種類.積上消費税額, 業種区分.第２業種);

            short key_120 = key++;
            AddTaxCategoryMoneys(key_120, "B4", 金額種類.税抜金額, 業種区分.第２業種);

            short key_121 = key++;
            AddTaxCategoryMoneys(key_121, "C1", 金額種類.税込金額, 業種区分.第２業種);

            short key_122 = key++;
            AddTaxCategoryMoneys(key_122, "C3", 金額種類.税込金額, 業種区分.第２業種);

            short key_123 = key++;
            AddTaxCategoryMoneys(key_123, "C4", 金額種類.税込金額, 業種区分.第２業種);
            #endregion 第２種事業

            #region 第３種事業
            short key_124 = key++;
            AddTaxCategoryMoneys(key_124, "B1", 金額種類.税込金額, 業種区分.第３業種);

            short key_125 = key++;
            AddTaxCategoryMoneys(key_125, "B1", 金額種類.積上消費税額, 業種区分.第３業種);

            short key_126 = key++;
            AddTaxCategoryMoneys(key_126, "B1", 金額種類.税抜金額, 業種区分.第３業種);

            short key_127 = key++;
            AddTaxCategoryMoneys(key_127, "B3", 金額種類.税込金額, 業種区分.第３業種);

            short key_128 = key++;
            AddTaxCategoryMoneys(key_128, "B3", 金額種類.積上消費税額, 業種区分.第３業種);

            short key_129 = key++;
            AddTaxCategoryMoneys(key_129, "B3", 金額種類.税抜金額, 業種区分.第３業種);

            short key_130 = key++;
            AddTaxCategoryMoneys(key_130, "B4", 金額種類.税込金額, 業種区分.第３業種);

            short key_131 = key++;
            AddTaxCategoryMoneys(key_131, "B4", 金額種類.積上消費税額, 業種区分.第３業種);

            short key_132 = key++;
            AddTaxCategoryMoneys(key_132, "B4", 金額種類.税抜金額, 業種区分.第３業種);

            short key_133 = key++;
            AddTaxCategoryMoneys(key_133, "C1", 金額種類.税込金額, 業種区分.第３業種);

            short key_134 = key++;
            AddTaxCategoryMoneys(key_134, "C3", 金額種類.税込金額, 業種区分.第３業種);

            short key_135 = key++;
            AddTaxCategoryMoneys(key_135, "C4", 金額種類.税込金額, 業種区分.第３業種);
            #endregion 第３種事業

            #region 第４種事業
            short key_136 = key++;
            AddTaxCategoryMoneys(key_136, "B1", 金額種類.税込金額, 業種区分.第４業種);

            short key_137 = key++;
            AddTaxCategoryMoneys(key_137, "B1", 金額種類.積上消費税額, 業種区分.第４業種);

            short key_138 = key++;
            AddTaxCategoryMoneys(key_138, "B1", 金額種類.税抜金額, 業種区分.第４業種);

            short key_139 = key++;
            AddTaxCategoryMoneys(key_139, "B3", 金額種類.税込金額, 業種区分.第４業種);

            short key_140 = key++;
            AddTaxCategoryMoneys(key_140, "B3", 金額種類.積上消費税額, 業種区分.第４業種);

            short key_141 = key++;
            AddTaxCategoryMoneys(key_141, "B3", 金額種類.税抜金額, 業種区分.第４業種);

            short key_142 = key++;
            AddTaxCategoryMoneys(key_142, "B4", 金額種類.税込金額, 業種区分.第４業種);

            short key_143 = key++;
            AddTaxCategoryMoneys(key_143, "B4", 金額種類.積上消費税額, 業種区分.第４業種);

            short key_144 = key++;
            AddTaxCategoryMoneys(key_144, "B4", 金額種類.税抜金額, 業種区分.第４業種);

            short key_145 = key++;
            AddTaxCategoryMoneys(key_145, "C1", 金額種類.税込金額, 業種区分.第４業種);

            short key_146 = key++;
            AddTaxCategoryMoneys(key_146, "C3", 金額種類.税込金額, 業種区分.第４業種);

            short key_147 = key++;
            AddTaxCategoryMoneys(key_147, "C4", 金額種類.税込金額, 業種区分.第４業種);
            #endregion 第４種事業

            #region 第５種事業
            short key_148 = key++;
            AddTaxCategoryMoneys(key_148, "B1", 金額種類.税込金額, 業種区分.第５業種);

            short key_149 = key++;
            AddTaxCategoryMoneys(key_149, "B1", 金額種類.積上消費税額, 業種区分.第５業種);

            short key_150 = key++;
            AddTaxCategoryMoneys(key_150, "B1", 金額種類.税抜金額, 業種区分.第５業種);

            short key_151 = key++;
            AddTaxCategoryMoneys(key_151, "B3", 金額種類.税込金額, 業種区分.第５業種);

            short key_152 = key++;
            AddTaxCategoryMoneys(key_152, "B3", 金額種類.積上消費税額, 業種区分.第５業種);

            short key_153 = key++;
            AddTaxCategoryMoneys(key_153, "B3", 金額種類.税抜金額, 業種区分.第５業種);

            short key_154 = key++;
            AddTaxCategoryMoneys(key_154, "B4", 金額種類.税込金額, 業種区分.第５業種);

            short key_155 = key++;
            AddTaxCategoryMoneys(key_155, "B4", 金額種類.積上消費税額, 業種区分.第５業種);

            short key_156 = key++;
            AddTaxCategoryMoneys(key_156, "B4", 金額種類.税抜金額, 業種区分.第５業種);

            short key_157 = key++;
            AddTaxCategoryMoneys(key_157, "C1", 金額種類.税込金額, 業種区分.第５業種);

            short key_158 = key++;
            AddTaxCategoryMoneys(key_158, "C3", 金額種類.税込金額, 業種区分.第５業種);

            short key_159 = key++;
            AddTaxCategoryMoneys(key_159, "C4", 金額種類.税込金額, 業種区分.第５業種);
            #endregion 第５種事業

            #region 維持費等
            // The D, E, F0 and H0 groups use 業種区分.指定なし instead of an industry. CalculateCore reads
            // them with 指定なし, so the 合計 summing path of the overrides is never taken for them.
            short key_160 = key++;
            AddTaxCategoryMoneys(key_160, "D1", 金額種類.税込金額, 業種区分.指定なし);

            short key_161 = key++;
            AddTaxCategoryMoneys(key_161, "D3", 金額種類.税込金額, 業種区分.指定なし);

            short key_162 = key++;
            AddTaxCategoryMoneys(key_162, "D4", 金額種類.税込金額, 業種区分.指定なし);
            #endregion 維持費等

            #region 旧税率適用取引
            short key_163 = key++;
            AddTaxCategoryMoneys(key_163, "E1", 金額種類.税込金額, 業種区分.指定なし);

            short key_164 = key++;
            AddTaxCategoryMoneys(key_164, "E3", 金額種類.税込金額, 業種区分.指定なし);

            short key_165 = key++;
            AddTaxCategoryMoneys(key_165, "E4", 金額種類.税込金額, 業種区分.指定なし);
            #endregion 旧税率適用取引

            #region 非課税取引及び免税取引
            short key_166 = key++;
            // F0 and H0 are single tax-included amounts. Table[1304] takes F0 minus H0 through
            // Operator.SafeSub.
            AddTaxCategoryMoneys(key_166, "F0", 金額種類.税込金額, 業種区分.指定なし);
            #endregion 非課税取引及び免税取引

            #region 貸倒れ
            short key_167 = key++;
            AddTaxCategoryMoneys(key_167, "H0", 金額種類.税込金額, 業種区分.指定なし);
            #endregion 貸倒れ
            #endregion 課税取引金額計算表
        }

        /// <summary>
        /// 計算します
        /// </summary>
        protected override void CalculateCore()
        {
            #region ローカル定数の定義
            // para_1 (2) is the minimum of Table[1695] for the multi-industry rows and the sheet
            // copy rows. para_2 (3) is the minimum for the ⑫ pair rows. para_3 (1) is the flag
            // value stored in Table[2491] and Table[3614] and compared against it.
            int para_1 = 2;
            int para_2 = 3;
            int para_3 = 1;
            #endregion

            #region 計算
            // calcPram is a scratch value reused across many sections. Each use assigns it before
            // reading it, so an earlier content never carries into a later row.
            decimal? calcPram;
            // ①（課税標準額に対する消費税額）
            #region ①_合計_77
            Table[1] = Calc_税込金額_100_103("B1", 業種区分.合計);
            // Rows 1 to 7 cover B1. Table[1] comes from the all-industry tax-included amount, and
            // Table[2] is the tax-excluded total that the Get_税抜金額 override sums over the five
            // industries for 業種区分.合計.
            Table[2] = Get_税抜金額("B1", 業種区分.合計);

            // ③
            switch (PileCalc)
            {
                // Table[3] takes the tax-included-derived base in mode 0 and the tax-excluded
                // total for 積上. The same two-way choice recurs for rows 10 and 17 and for every
                // per-industry ③ row.
                case 0:
                    Table[3] = Table[1];
                    break;
                case 積み上げ方式.積上:
                    Table[3] = Table[2];
                    break;
            }

            // ⑤
            Table[4] = Operator.RoundDown1k(Table[3]);
            // Table[4] is Table[3] after Operator.RoundDown1k, and Table[5] applies
            // CalcHelper_3_100 to that rounded base. Table[4] is also one of the three addends of
            // Table[22].
            Table[5] = CalcHelper_3_100(Table[4]);

            // ⑦
            Table[6] = Get_積上消費税額("B1", 業種区分.合計);

            // ⑪
            switch (PileCalc)
            {
                // Table[7] becomes the B1 tax figure used from here on: the helper result in mode
                // 0, or the summed stacked tax Table[6] for 積上. It feeds Table[23], Table[1401]
                // and Table[2401].
                case 0:
                    Table[7] = Table[5];
                    break;
                case 積み上げ方式.積上:
                    Table[7] = Table[6];
                    break;
            }


            // ①
            Table[8] = Calc_税込金額_100_105("B3", 業種区分.合計);
            // Rows 8 to 14 repeat the pattern for B3. The stacked figure Table[13] comes from
            // Calc_積上消費税額_4_5 rather than Get_積上消費税額, and CalcHelper_4_100 is applied to the
            // rounded base in Table[11].
            Table[9] = Get_税抜金額("B3", 業種区分.合計);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[10] = Table[8];
                    break;
                case 積み上げ方式.積上:
                    Table[10] = Table[9];
                    break;
            }

            // ⑤
            Table[11] = Operator.RoundDown1k(Table[10]);
            Table[12] = CalcHelper_4_100(Table[11]);

            // ⑦
            Table[13] = Calc_積上消費税額_4_5("B3", 業種区分.合計);
            switch (PileCalc)
            {
                case 0:
                    Table[14] = Table[12];
                    break;
                case 積み上げ方式.積上:
                    Table[14] = Table[13];
                    break;
            }

            // ①
            Table[15] = Calc_税込金額_100_108("B4", 業種区分.合計);
            // Rows 15 to 21 cover B4 with Calc_税込金額_100_108, CalcHelper_63_1000 and
            // Calc_積上消費税額_63_80. Table[17], Table[18] and Table[21] play the roles that rows 3, 4
            // and 7 play for B1.
            Table[16] = Get_税抜金額("B4", 業種区分.合計);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[17] = Table[15];
                    break;
                case 積み上げ方式.積上:
                    Table[17] = Table[16];
                    break;
            }

            // ⑤
            Table[18] = Operator.RoundDown1k(Table[17]);
            Table[19] = CalcHelper_63_1000(Table[18]);

            // ⑦
            Table[20] = Calc_積上消費税額_63_80("B4", 業種区分.合計);

            switch (PileCalc)
            {
                case 0:
                    Table[21] = Table[19];
                    break;
                case 積み上げ方式.積上:
                    Table[21] = Table[20];
                    break;
            }

            // ⑨
            Table[22] = Operator.SafeAdd(Table[4], Table[11], Table[18]);

            // ⑪
            Table[23] = Operator.SafeAdd(Table[7], Table[14], Table[21]);
            #endregion

            #region ②（返還等対価に係る税額）
            #region ②_合計_27
            // Rows 101 to 106 hold all-industry return amounts for C1, C3 and C4. Odd rows use the
            // same helper as the matching B base row, and even rows use the helper that the
            // parallel ④ blocks use for tax. Table[107] and Table[108] total each kind.
            Table[101] = Calc_税込金額_100_103("C1", 業種区分.合計);
            Table[102] = Calc_税込金額_3_103("C1", 業種区分.合計);

            Table[103] = Calc_税込金額_100_105("C3", 業種区分.合計);
            Table[104] = Calc_税込金額_4_105("C3", 業種区分.合計);

            Table[105] = Calc_税込金額_100_108("C4", 業種区分.合計);
            Table[106] = Calc_税込金額_63_1080("C4", 業種区分.合計);

            Table[107] = Operator.SafeAdd(Table[101], Table[103], Table[105]);
            // Table[108] is later subtracted in Table[1404] and Table[1414] and added into
            // Table[2304], alongside the per-code rows 102, 104 and 106.
            Table[108] = Operator.SafeAdd(Table[102], Table[104], Table[106]);
            #endregion

            #region 維持費

            // Rows 201 to 203 take one helper per D code, and Table[204] totals them. These rows
            // are added into Table[2301] to Table[2304].
            Table[201] = Calc_税込金額_3_103("D1", 業種区分.指定なし);
            Table[202] = Calc_税込金額_4_105("D3", 業種区分.指定なし);
            Table[203] = Calc_税込金額_63_1080("D4", 業種区分.指定なし);

            Table[204] = Operator.SafeAdd(Table[201], Table[202], Table[203]);
            #endregion

            #region 旧税率適用取引

            // Rows 205 to 207 for the E group are added back in Table[1401] to Table[1403] and
            // Table[2401] to Table[2403]. Table[208] is their total for the fourth column.
            Table[205] = Calc_税込金額_3_103("E1", 業種区分.指定なし);
            Table[206] = Calc_税込金額_4_105("E3", 業種区分.指定なし);
            Table[207] = Calc_税込金額_63_1080("E4", 業種区分.指定なし);

            Table[208] = Operator.SafeAdd(Table[205], Table[206], Table[207]);
            #endregion
            #endregion

            #region ④（課税資産の譲渡等の対価に係る税額の計算）

            #region ④-1_第１種事業_31

            // Rows 301 to 316 compute industry 1 sales. Rows 303, 306 and 309 choose per code by
            // PileCalc, rows 310 to 312 are that industry's returns, and rows 313 to 315 are the
            // per-code differences.
            Table[301] = Calc_税込金額_100_103("B1", 業種区分.第１業種);
            Table[302] = Get_税抜金額("B1", 業種区分.第１業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[303] = Table[301];
                    break;
                case 積み上げ方式.積上:
                    Table[303] = Table[302];
                    break;
            }

            // ①
            Table[304] = Calc_税込金額_100_105("B3", 業種区分.第１業種);
            Table[305] = Get_税抜金額("B3", 業種区分.第１業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[306] = Table[304];
                    break;
                case 積み上げ方式.積上:
                    Table[306] = Table[305];
                    break;
            }

            // ①
            Table[307] = Calc_税込金額_100_108("B4", 業種区分.第１業種);
            Table[308] = Get_税抜金額("B4", 業種区分.第１業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[309] = Table[307];
                    break;
                case 積み上げ方式.積上:
                    Table[309] = Table[308];
                    break;
            }

            Table[310] = Calc_税込金額_100_103("C1", 業種区分.第１業種);
            Table[311] = Calc_税込金額_100_105("C3", 業種区分.第１業種);
            Table[312] = Calc_税込金額_100_108("C4", 業種区分.第１業種);

            // Unlike rows 413 to 415 of the parallel block, these differences use plain
            // Operator.SafeSub without MinusIsZero. A return larger than the sales therefore
            // leaves a negative figure, which flows into Table[1351] to Table[1353].
            Table[313] = Operator.SafeSub(Table[303], Table[310]);
            Table[314] = Operator.SafeSub(Table[306], Table[311]);
            Table[315] = Operator.SafeSub(Table[309], Table[312]);

            // Table[316] is (303 + 306 + 309) minus (310 + 311 + 312), with only the combined
            // result floored by Calc_合計金額. For example, sales of 1000, 0 and 500 with returns of
            // 200 give 1300.
            Table[316] = Calc_合計金額(303, 306, 309, 310, 311, 312);
            #endregion

            #region ④-2_第１種事業並行計算_31

            // Rows 401 to 416 are the tax-side parallel of the block above for industry 1. Rows
            // 403, 406 and 409 choose between the tax-included helper and the stacked tax by
            // PileCalc.
            Table[401] = Calc_税込金額_3_103("B1", 業種区分.第１業種);
            Table[402] = Get_積上消費税額("B1", 業種区分.第１業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[403] = Table[401];
                    break;
                case 積み上げ方式.積上:
                    Table[403] = Table[402];
                    break;
            }

            // ①
            Table[404] = Calc_税込金額_4_105("B3", 業種区分.第１業種);
            Table[405] = Calc_積上消費税額_4_5("B3", 業種区分.第１業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[406] = Table[404];
                    break;
                case 積み上げ方式.積上:
                    Table[406] = Table[405];
                    break;
            }

            // ①
            Table[407] = Calc_税込金額_63_1080("B4", 業種区分.第１業種);
            Table[408] = Calc_積上消費税額_63_80("B4", 業種区分.第１業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[409] = Table[407];
                    break;
                case 積み上げ方式.積上:
                    Table[409] = Table[408];
                    break;
            }

            Table[410] = Calc_税込金額_3_103("C1", 業種区分.第１業種);
            Table[411] = Calc_税込金額_4_105("C3", 業種区分.第１業種);
            Table[412] = Calc_税込金額_63_1080("C4", 業種区分.第１業種);

            // Each per-code difference goes through SafeSub_MinusIsZero, which wraps
            // Operator.SafeSub in Operator.MinusIsZero. These rows feed Table[1601] to Table[1603]
            // and the ⑨ products.
            Table[413] = SafeSub_MinusIsZero(403, 410);
            Table[414] = SafeSub_MinusIsZero(406, 411);
            Table[415] = SafeSub_MinusIsZero(409, 412);

            // Table[416] totals the tax side in the same way as Table[316]. Rows x16 of the
            // parallel blocks feed Table[1604] and the fourth-column ⑨ products.
            Table[416] = Calc_合計金額(403, 406, 409, 410, 411, 412);
            #endregion

            #region ④-3_第２種事業_31

            // Industries 2 to 5 repeat the two blocks with the row base moved by 200 each time
            // (501/601, 701/801, 901/1001, 1101/1201). The suffix layout inside a block is
            // identical, and every later section relies on that when it indexes rows x13 to x16.
            Table[501] = Calc_税込金額_100_103("B1", 業種区分.第２業種);
            Table[502] = Get_税抜金額("B1", 業種区分.第２業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[503] = Table[501];
                    break;
                case 積み上げ方式.積上:
                    Table[503] = Table[502];
                    break;
            }

            // ①
            Table[504] = Calc_税込金額_100_105("B3", 業種区分.第２業種);
            Table[505] = Get_税抜金額("B3", 業種区分.第２業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[506] = Table[504];
                    break;
                case 積み上げ方式.積上:
                    Table[506] = Table[505];
                    break;
            }

            // ①
            Table[507] = Calc_税込金額_100_108("B4", 業種区分.第２業種);
            Table[508] = Get_税抜金額("B4", 業種区分.第２業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[509] = Table[507];
                    break;
                case 積み上げ方式.積上:
                    Table[509] = Table[508];
                    break;
            }

            Table[510] = Calc_税込金額_100_103("C1", 業種区分.第２業種);
            Table[511] = Calc_税込金額_100_105("C3", 業種区分.第２業種);
            Table[512] = Calc_税込金額_100_108("C4", 業種区分.第２業種);

            Table[513] = Operator.SafeSub(Table[503], Table[510]);
            Table[514] = Operator.SafeSub(Table[506], Table[511]);
            Table[515] = Operator.SafeSub(Table[509], Table[512]);

            Table[516] = Calc_合計金額(503, 506, 509, 510, 511, 512);
            #endregion

            #region ④-4_第２種事業並行計算_31

            Table[601] = Calc_税込金額_3_103("B1", 業種区分.第２業種);
            Table[602] = Get_積上消費税額("B1", 業種区分.第２業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[603] = Table[601];
                    break;
                case 積み上げ方式.積上:
                    Table[603] = Table[602];
                    break;
            }

            // ①
            Table[604] = Calc_税込金額_4_105("B3", 業種区分.第２業種);
            Table[605] = Calc_積上消費税額_4_5("B3", 業種区分.第２業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[606] = Table[604];
                    break;
                case 積み上げ方式.積上:
                    Table[606] = Table[605];
                    break;
            }

            // ①
            Table[607] = Calc_税込金額_63_1080("B4", 業種区分.第２業種);
            Table[608] = Calc_積上消費税額_63_80("B4", 業種区分.第２業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[609] = Table[607];
                    break;
                case 積み上げ方式.積上:
                    Table[609] = Table[608];
                    break;
            }

            Table[610] = Calc_税込金額_3_103("C1", 業種区分.第２業種);
            Table[611] = Calc_税込金額_4_105("C3", 業種区分.第２業種);
            Table[612] = Calc_税込金額_63_1080("C4", 業種区分.第２業種);

            Table[613] = SafeSub_MinusIsZero(603, 610);
            Table[614] = SafeSub_MinusIsZero(606, 611);
            Table[615] = SafeSub_MinusIsZero(609, 612);

            Table[616] = Calc_合計金額(603, 606, 609, 610, 611, 612);
            #endregion

            #region ④-5_第３種事業_31

            Table[701] = Calc_税込金額_100_103("B1", 業種区分.第３業種);
            Table[702] = Get_税抜金額("B1", 業種区分.第３業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[703] = Table[701];
                    break;
                case 積み上げ方式.積上:
                    Table[703] = Table[702];
                    break;
            }

            // ①
            Table[704] = Calc_税込金額_100_105("B3", 業種区分.第３業種);
            Table[705] = Get_税抜金額("B3", 業種区分.第３業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[706] = Table[704];
                    break;
                case 積み上げ方式.積上:
                    Table[706] = Table[705];
                    break;
            }

            // ①
            Table[707] = Calc_税込金額_100_108("B4", 業種区分.第３業種);
            Table[708] = Get_税抜金額("B4", 業種区分.第３業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[709] = Table[707];
                    break;
                case 積み上げ方式.積上:
                    Table[709] = Table[708];
                    break;
            }

            Table[710] = Calc_税込金額_100_103("C1", 業種区分.第３業種);
            Table[711] = Calc_税込金額_100_105("C3", 業種区分.第３業種);
            Table[712] = Calc_税込金額_100_108("C4", 業種区分.第３業種);

            Table[713] = Operator.SafeSub(Table[703], Table[710]);
            Table[714] = Operator.SafeSub(Table[706], Table[711]);
            Table[715] = Operator.SafeSub(Table[709], Table[712]);

            Table[716] = Calc_合計金額(703, 706, 709, 710, 711, 712);
            #endregion

            #region ④-6_第３種事業並行計算_31

            Table[801] = Calc_税込金額_3_103("B1", 業種区分.第３業種);
            Table[802] = Get_積上消費税額("B1", 業種区分.第３業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[803] = Table[801];
                    break;
                case 積み上げ方式.積上:
                    Table[803] = Table[802];
                    break;
            }

            // ①
            Table[804] = Calc_税込金額_4_105("B3", 業種区分.第３業種);
            Table[805] = Calc_積上消費税額_4_5("B3", 業種区分.第３業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[806] = Table[804];
                    break;
                case 積み上げ方式.積上:
                    Table[806] = Table[805];
                    break;
            }

            // ①
            Table[807] = Calc_税込金額_63_1080("B4", 業種区分.第３業種);
            Table[808] = Calc_積上消費税額_63_80("B4", 業種区分.第３業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[809] = Table[807];
                    break;
                case 積み上げ方式.積上:
                    Table[809] = Table[808];
                    break;
            }

            Table[810] = Calc_税込金額_3_103("C1", 業種区分.第３業種);
            Table[811] = Calc_税込金額_4_105("C3", 業種区分.第３業種);
            Table[812] = Calc_税込金額_63_1080("C4", 業種区分.第３業種);

            Table[813] = SafeSub_MinusIsZero(803, 810);
            Table[814] = SafeSub_MinusIsZero(806, 811);
            Table[815] = SafeSub_MinusIsZero(809, 812);

            Table[816] = Calc_合計金額(803, 806, 809, 810, 811, 812);
            #endregion

            #region ④-7_第４種事業_31

            Table[901] = Calc_税込金額_100_103("B1", 業種区分.第４業種);
            Table[902] = Get_税抜金額("B1", 業種区分.第４業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[903] = Table[901];
                    break;
                case 積み上げ方式.積上:
                    Table[903] = Table[902];
                    break;
            }

            // ①
            Table[904] = Calc_税込金額_100_105("B3", 業種区分.第４業種);
            Table[905] = Get_税抜金額("B3", 業種区分.第４業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[906] = Table[904];
                    break;
                case 積み上げ方式.積上:
                    Table[906] = Table[905];
                    break;
            }

            // ①
            Table[907] = Calc_税込金額_100_108("B4", 業種区分.第４業種);
            Table[908] = Get_税抜金額("B4", 業種区分.第４業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[909] = Table[907];
                    break;
                case 積み上げ方式.積上:
                    Table[909] = Table[908];
                    break;
            }

            Table[910] = Calc_税込金額_100_103("C1", 業種区分.第４業種);
            Table[911] = Calc_税込金額_100_105("C3", 業種区分.第４業種);
            Table[912] = Calc_税込金額_100_108("C4", 業種区分.第４業種);

            Table[913] = Operator.SafeSub(Table[903], Table[910]);
            Table[914] = Operator.SafeSub(Table[906], Table[911]);
            Table[915] = Operator.SafeSub(Table[909], Table[912]);

            Table[916] = Calc_合計金額(903, 906, 909, 910, 911, 912);
            #endregion

            #region ④-8_第４種事業並行計算_31

            Table[1001] = Calc_税込金額_3_103("B1", 業種区分.第４業種);
            Table[1002] = Get_積上消費税額("B1", 業種区分.第４業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1003] = Table[1001];
                    break;
                case 積み上げ方式.積上:
                    Table[1003] = Table[1002];
                    break;
            }

            // ①
            Table[1004] = Calc_税込金額_4_105("B3", 業種区分.第４業種);
            Table[1005] = Calc_積上消費税額_4_5("B3", 業種区分.第４業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1006] = Table[1004];
                    break;
                case 積み上げ方式.積上:
                    Table[1006] = Table[1005];
                    break;
            }

            // ①
            Table[1007] = Calc_税込金額_63_1080("B4", 業種区分.第４業種);
            Table[1008] = Calc_積上消費税額_63_80("B4", 業種区分.第４業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1009] = Table[1007];
                    break;
                case 積み上げ方式.積上:
                    Table[1009] = Table[1008];
                    break;
            }

            Table[1010] = Calc_税込金額_3_103("C1", 業種区分.第４業種);
            Table[1011] = Calc_税込金額_4_105("C3", 業種区分.第４業種);
            Table[1012] = Calc_税込金額_63_1080("C4", 業種区分.第４業種);

            Table[1013] = SafeSub_MinusIsZero(1003, 1010);
            Table[1014] = SafeSub_MinusIsZero(1006, 1011);
            Table[1015] = SafeSub_MinusIsZero(1009, 1012);

            Table[1016] = Calc_合計金額(1003, 1006, 1009, 1010, 1011, 1012);
            #endregion

            #region ④-9_第５種事業_31

            Table[1101] = Calc_税込金額_100_103("B1", 業種区分.第５業種);
            Table[1102] = Get_税抜金額("B1", 業種区分.第５業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1103] = Table[1101];
                    break;
                case 積み上げ方式.積上:
                    Table[1103] = Table[1102];
                    break;
            }

            // ①
            Table[1104] = Calc_税込金額_100_105("B3", 業種区分.第５業種);
            Table[1105] = Get_税抜金額("B3", 業種区分.第５業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1106] = Table[1104];
                    break;
                case 積み上げ方式.積上:
                    Table[1106] = Table[1105];
                    break;
            }

            // ①
            Table[1107] = Calc_税込金額_100_108("B4", 業種区分.第５業種);
            Table[1108] = Get_税抜金額("B4", 業種区分.第５業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1109] = Table[1107];
                    break;
                case 積み上げ方式.積上:
                    Table[1109] = Table[1108];
                    break;
            }

            Table[1110] = Calc_税込金額_100_103("C1", 業種区分.第５業種);
            Table[1111] = Calc_税込金額_100_105("C3", 業種区分.第５業種);
            Table[1112] = Calc_税込金額_100_108("C4", 業種区分.第５業種);

            Table[1113] = Operator.SafeSub(Table[1103], Table[1110]);
            Table[1114] = Operator.SafeSub(Table[1106], Table[1111]);
            Table[1115] = Operator.SafeSub(Table[1109], Table[1112]);

            Table[1116] = Calc_合計金額(1103, 1106, 1109, 1110, 1111, 1112);
            #endregion

            #region ④-10_第５種事業並行計算_31

            Table[1201] = Calc_税込金額_3_103("B1", 業種区分.第５業種);
            Table[1202] = Get_積上消費税額("B1", 業種区分.第５業種);

            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1203] = Table[1201];
                    break;
                case 積み上げ方式.積上:
                    Table[1203] = Table[1202];
                    break;
            }

            // ①
            Table[1204] = Calc_税込金額_4_105("B3", 業種区分.第５業種);
            Table[1205] = Calc_積上消費税額_4_5("B3", 業種区分.第５業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1206] = Table[1204];

                    break;
                case 積み上げ方式.積上:
                    Table[1206] = Table[1205];
                    break;

            }

            // ①
            Table[1207] = Calc_税込金額_63_1080("B4", 業種区分.第５業種);
            Table[1208] = Calc_積上消費税額_63_80("B4", 業種区分.第５業種);
            // ③
            switch (PileCalc)
            {
                case 0:
                    Table[1209] = Table[1207];

                    break;
                case 積み上げ方式.積上:
                    Table[1209] = Table[1208];
                    break;
            }

            Table[1210] = Calc_税込金額_3_103("C1", 業種区分.第５業種);
            Table[1211] = Calc_税込金額_4_105("C3", 業種区分.第５業種);
            Table[1212] = Calc_税込金額_63_1080("C4", 業種区分.第５業種);

            Table[1213] = SafeSub_MinusIsZero(1203, 1210);
            Table[1214] = SafeSub_MinusIsZero(1206, 1211);
            Table[1215] = SafeSub_MinusIsZero(1209, 1212);

            Table[1216] = Calc_合計金額(1203, 1206, 1209, 1210, 1211, 1212);
            #endregion


            #endregion

            #region ⑤（売上げ（事業区分別対価額（歳出調整額控除後））の表）
            // Rows 1301 to 1303 subtract the all-industry returns (101, 103, 105) from the chosen
            // bases (3, 10, 17), one row per code.
            Table[1301] = Operator.SafeSub(Table[3], Table[101]);
            Table[1302] = Operator.SafeSub(Table[10], Table[103]);
            Table[1303] = Operator.SafeSub(Table[17], Table[105]);
            // Table[1304] is F0 minus H0. It joins the three code rows in the sum that Table[1305]
            // floors with Operator.MinusIsZero, and Table[1305] is the first row of the main sheet
            // after the tax rows.
            Table[1304] = Operator.SafeSub(Get_税込金額("F0", 業種区分.指定なし), Get_税込金額("H0", 業種区分.指定なし));

            calcPram = Operator.SafeAdd(Table[1301], Table[1302], Table[1303], Table[1304]);
            Table[1305] = Operator.MinusIsZero(calcPram);

            // Rows 1351 to 1353 total each code's net sales (x13 to x15) over all five industries,
            // and Table[1354] floors the sum of the three. These rows are the denominators of the
            // ⑥ ratios and the comparison values of the ⑧ single-industry test.
            Table[1351] = Operator.SafeAdd(Table[313], Table[513], Table[713], Table[913], Table[1113]);
            Table[1352] = Operator.SafeAdd(Table[314], Table[514], Table[714], Table[914], Table[1114]);
            Table[1353] = Operator.SafeAdd(Table[315], Table[515], Table[715], Table[915], Table[1115]);

            calcPram = Operator.SafeAdd(Table[1351], Table[1352], Table[1353]);
            Table[1354] = Operator.MinusIsZero(calcPram);

            // Rows 1401 to 1404 are tax on sales, minus tax on returns, plus the E-group amount,
            // floored by MinusIsZero. Table[1404] uses the totals 23, 108 and 208. For example,
            // 5000 − 800 + 100 gives 4300, while 100 − 300 + 0 is floored.
            calcPram = Operator.SafeSub(Table[7], Table[102]);
            calcPram = Operator.SafeAdd(calcPram, Table[205]);
            Table[1401] = Operator.MinusIsZero(calcPram);

            calcPram = Operator.SafeSub(Table[14], Table[104]);
            calcPram = Operator.SafeAdd(calcPram, Table[206]);
            Table[1402] = Operator.MinusIsZero(calcPram);

            calcPram = Operator.SafeSub(Table[21], Table[106]);
            calcPram = Operator.SafeAdd(calcPram, Table[207]);
            Table[1403] = Operator.MinusIsZero(calcPram);

            calcPram = Operator.SafeSub(Table[23], Table[108]);
            calcPram = Operator.SafeAdd(calcPram, Table[208]);
            Table[1404] = Operator.MinusIsZero(calcPram);

            // Rows 1411 to 1414 repeat the same arithmetic without the zero floor, so a negative
            // result is kept as it is.
            calcPram = Operator.SafeSub(Table[7], Table[102]);
            Table[1411] = Operator.SafeAdd(calcPram, Table[205]);

            calcPram = Operator.SafeSub(Table[14], Table[104]);
            Table[1412] = Operator.SafeAdd(calcPram, Table[206]);

            calcPram = Operator.SafeSub(Table[21], Table[106]);
            Table[1413] = Operator.SafeAdd(calcPram, Table[207]);

            calcPram = Operator.SafeSub(Table[23], Table[108]);
            Table[1414] = Operator.SafeAdd(calcPram, Table[208]);
            #endregion

            #region ⑥（売上割合）

            // Each ratio divides an industry's net sales for one code by the all-industry total
            // for that code; the fourth column uses x16 over Table[1354]. For example, Table[313]
            // = 800 over Table[1351] = 1000 gives 0.8 in Table[1501].
            Table[1501] = Operator.SafeDiv_分母が0の場合計算しない(Table[313], Table[1351]);
            Table[1502] = Operator.SafeDiv_分母が0の場合計算しない(Table[314], Table[1352]);
            Table[1503] = Operator.SafeDiv_分母が0の場合計算しない(Table[315], Table[1353]);
            // The fourth-column ratios 1504, 1514, 1524, 1534 and 1544 are the ones tested against
            // 0.75 in ⑪. They are also converted into Table[3607] to Table[3611] and, under the
            // industry-count gate, into the x08 sheet rows.
            Table[1504] = Operator.SafeDiv_分母が0の場合計算しない(Table[316], Table[1354]);

            // Industry 2 uses the same denominators as industry 1, so the five ratios of one
            // column can be compared directly.
            Table[1511] = Operator.SafeDiv_分母が0の場合計算しない(Table[513], Table[1351]);
            Table[1512] = Operator.SafeDiv_分母が0の場合計算しない(Table[514], Table[1352]);
            Table[1513] = Operator.SafeDiv_分母が0の場合計算しない(Table[515], Table[1353]);
            Table[1514] = Operator.SafeDiv_分母が0の場合計算しない(Table[516], Table[1354]);

            Table[1521] = Operator.SafeDiv_分母が0の場合計算しない(Table[713], Table[1351]);
            Table[1522] = Operator.SafeDiv_分母が0の場合計算しない(Table[714], Table[1352]);
            Table[1523] = Operator.SafeDiv_分母が0の場合計算しない(Table[715], Table[1353]);
            Table[1524] = Operator.SafeDiv_分母が0の場合計算しない(Table[716], Table[1354]);

            Table[1531] = Operator.SafeDiv_分母が0の場合計算しない(Table[913], Table[1351]);
            Table[1532] = Operator.SafeDiv_分母が0の場合計算しない(Table[914], Table[1352]);
            Table[1533] = Operator.SafeDiv_分母が0の場合計算しない(Table[915], Table[1353]);
            Table[1534] = Operator.SafeDiv_分母が0の場合計算しない(Table[916], Table[1354]);

            Table[1541] = Operator.SafeDiv_分母が0の場合計算しない(Table[1113], Table[1351]);
            Table[1542] = Operator.SafeDiv_分母が0の場合計算しない(Table[1114], Table[1352]);
            Table[1543] = Operator.SafeDiv_分母が0の場合計算しない(Table[1115], Table[1353]);
            Table[1544] = Operator.SafeDiv_分母が0の場合計算しない(Table[1116], Table[1354]);
            #endregion

            #region ⑦（事業区分別課税標準額に対する消費税額明細）

            // Rows 1601 to 1604 total the floored tax rows of the five parallel blocks per column.
            // They are passed as the last argument to CalcForDec in ⑩ and ⑫, and they are the
            // total from which ⑫ removes the first industry's share.
            Table[1601] = Operator.SafeAdd(Table[413], Table[613], Table[813], Table[1013], Table[1213]);
            Table[1602] = Operator.SafeAdd(Table[414], Table[614], Table[814], Table[1014], Table[1214]);
            Table[1603] = Operator.SafeAdd(Table[415], Table[615], Table[815], Table[1015], Table[1215]);
            Table[1604] = Operator.SafeAdd(Table[416], Table[616], Table[816], Table[1016], Table[1216]);
            #endregion

            #region 複数事業判定用課税取引内容記入欄
            // 事業区分別取引の有無 returns 1 when either the B or the C tax-included amount for that code
            // and industry passes HasValueNotZero. Returns alone therefore also mark an industry
            // as active. Rows 1651 to 1665 run code by code, five industries each.
            Table[1651] = 事業区分別取引の有無("B1", "C1", 業種区分.第１業種);
            Table[1652] = 事業区分別取引の有無("B1", "C1", 業種区分.第２業種);
            Table[1653] = 事業区分別取引の有無("B1", "C1", 業種区分.第３業種);
            Table[1654] = 事業区分別取引の有無("B1", "C1", 業種区分.第４業種);
            Table[1655] = 事業区分別取引の有無("B1", "C1", 業種区分.第５業種);

            Table[1656] = 事業区分別取引の有無("B3", "C3", 業種区分.第１業種);
            Table[1657] = 事業区分別取引の有無("B3", "C3", 業種区分.第２業種);
            Table[1658] = 事業区分別取引の有無("B3", "C3", 業種区分.第３業種);
            Table[1659] = 事業区分別取引の有無("B3", "C3", 業種区分.第４業種);
            Table[1660] = 事業区分別取引の有無("B3", "C3", 業種区分.第５業種);

            Table[1661] = 事業区分別取引の有無("B4", "C4", 業種区分.第１業種);
            Table[1662] = 事業区分別取引の有無("B4", "C4", 業種区分.第２業種);
            Table[1663] = 事業区分別取引の有無("B4", "C4", 業種区分.第３業種);
            Table[1664] = 事業区分別取引の有無("B4", "C4", 業種区分.第４業種);
            Table[1665] = 事業区分別取引の有無("B4", "C4", 業種区分.第５業種);

            // Rows 1666 to 1670 merge the three code flags of one industry: a row is 1 if any of
            // them is nonzero.
            Table[1666] = 事業区分別取引の有無(1651, 1656, 1661);
            Table[1667] = 事業区分別取引の有無(1652, 1657, 1662);
            Table[1668] = 事業区分別取引の有無(1653, 1658, 1663);
            Table[1669] = 事業区分別取引の有無(1654, 1659, 1664);
            Table[1670] = 事業区分別取引の有無(1655, 1660, 1665);

            // Rows 1691 to 1694 count active industries per code and overall, and Table[1695]
            // keeps the largest count. For example, industry 1 with B1 sales and industry 3 with
            // only C4 returns give 1691 = 1, 1693 = 1 and 1694 = 2, so Table[1695] = 2.
            Table[1691] = GetCount_営む事業の種類の数(1651, 1652, 1653, 1654, 1655);
            Table[1692] = GetCount_営む事業の種類の数(1656, 1657, 1658, 1659, 1660);
            Table[1693] = GetCount_営む事業の種類の数(1661, 1662, 1663, 1664, 1665);
            Table[1694] = GetCount_営む事業の種類の数(1666, 1667, 1668, 1669, 1670);
            Table[1695] = MaxExistData(1691, 1692, 1693, 1694);  //複数事業判定用課税取引内容記入欄
            #endregion

            #region ⑧（専業者の控除対象仕入税額）
            // ④-1_第１種事業より計算を開始

            Table[1701] = Calc_専業者の控除対象仕入税額(313, 1351, 1401, 90);
            // Rows 1701 to 1720 hold the single-industry results, four per industry, with rate
            // arguments 90, 80, 70, 60 or 50. A row stays null unless Table[1695] is exactly 1 and
            // the industry's figure equals the all-industry total of that column.
            Table[1702] = Calc_専業者の控除対象仕入税額(314, 1352, 1402, 90);
            Table[1703] = Calc_専業者の控除対象仕入税額(315, 1353, 1403, 90);
            Table[1704] = Calc_専業者の控除対象仕入税額(316, 1354, 1404, 90);
            // ④-3_第２種事業より計算を開始

            Table[1705] = Calc_専業者の控除対象仕入税額(513, 1351, 1401, 80);
            Table[1706] = Calc_専業者の控除対象仕入税額(514, 1352, 1402, 80);
            Table[1707] = Calc_専業者の控除対象仕入税額(515, 1353, 1403, 80);
            Table[1708] = Calc_専業者の控除対象仕入税額(516, 1354, 1404, 80);
            // ④-5_第３種事業より計算を開始

            Table[1709] = Calc_専業者の控除対象仕入税額(713, 1351, 1401, 70);
            Table[1710] = Calc_専業者の控除対象仕入税額(714, 1352, 1402, 70);
            Table[1711] = Calc_専業者の控除対象仕入税額(715, 1353, 1403, 70);
            Table[1712] = Calc_専業者の控除対象仕入税額(716, 1354, 1404, 70);
            // ④-7_第４種事業より計算を開始

            Table[1713] = Calc_専業者の控除対象仕入税額(913, 1351, 1401, 60);
            Table[1714] = Calc_専業者の控除対象仕入税額(914, 1352, 1402, 60);
            Table[1715] = Calc_専業者の控除対象仕入税額(915, 1353, 1403, 60);
            Table[1716] = Calc_専業者の控除対象仕入税額(916, 1354, 1404, 60);

            // ④-9_第５種事業より計算を開始
            Table[1717] = Calc_専業者の控除対象仕入税額(1113, 1351, 1401, 50);
            Table[1718] = Calc_専業者の控除対象仕入税額(1114, 1352, 1402, 50);
            Table[1719] = Calc_専業者の控除対象仕入税額(1115, 1353, 1403, 50);
            Table[1720] = Calc_専業者の控除対象仕入税額(1116, 1354, 1404, 50);
            #endregion

            #region ⑨（課税標準額に対する消費税額×みなし仕入率）

            // Rows 1801 to 1820 apply each industry's percentage to its floored tax rows through
            // Operator.CalcPercent, not the CalcPercentRoundDown that ⑧ and ⑪ use. ⑩ then sums
            // five of these products per column.
            Table[1801] = Operator.CalcPercent(Table[413], 90);
            Table[1802] = Operator.CalcPercent(Table[414], 90);
            Table[1803] = Operator.CalcPercent(Table[415], 90);
            Table[1804] = Operator.CalcPercent(Table[416], 90);

            Table[1805] = Operator.CalcPercent(Table[613], 80);
            Table[1806] = Operator.CalcPercent(Table[614], 80);
            Table[1807] = Operator.CalcPercent(Table[615], 80);
            Table[1808] = Operator.CalcPercent(Table[616], 80);

            Table[1809] = Operator.CalcPercent(Table[813], 70);
            Table[1810] = Operator.CalcPercent(Table[814], 70);
            Table[1811] = Operator.CalcPercent(Table[815], 70);
            Table[1812] = Operator.CalcPercent(Table[816], 70);

            Table[1813] = Operator.CalcPercent(Table[1013], 60);
            Table[1814] = Operator.CalcPercent(Table[1014], 60);
            Table[1815] = Operator.CalcPercent(Table[1015], 60);
            Table[1816] = Operator.CalcPercent(Table[1016], 60);

            Table[1817] = Operator.CalcPercent(Table[1213], 50);
            Table[1818] = Operator.CalcPercent(Table[1214], 50);
            Table[1819] = Operator.CalcPercent(Table[1215], 50);
            Table[1820] = Operator.CalcPercent(Table[1216], 50);
            #endregion

            #region ⑩（複数事業の原則計算による控除対象仕入税額）

            // The general multi-industry result exists only when Table[1695] is at least para_1
            // (2). Otherwise the row is explicitly set to null, so it reads as absent in ⑬ and on
            // the sheets.
            if (Operator.GreaterThanOrEqual(Table[1695], para_1))
            {
                // The helper sums the five ⑨ products 1801, 1805, 1809, 1813 and 1817. It then
                // hands Table[1401], that sum and Table[1601] to Operator.CalcForDec.
                Table[1821] = Calc_複数事業の原則計算による控除対象仕入税額(1401, 1801, 1805, 1809, 1813, 1817, 1601);
            }
            else
            {
                Table[1821] = null;
            }

            if (Operator.GreaterThanOrEqual(Table[1695], para_1))
            {
                Table[1822] = Calc_複数事業の原則計算による控除対象仕入税額(1402, 1802, 1806, 1810, 1814, 1818, 1602);
            }
            else
            {
                Table[1822] = null;
            }

            if (Operator.GreaterThanOrEqual(Table[1695], para_1))
            {
                Table[1823] = Calc_複数事業の原則計算による控除対象仕入税額(1403, 1803, 1807, 1811, 1815, 1819, 1603);
            }
            else
            {
                Table[1823] = null;
            }

            if (Operator.GreaterThanOrEqual(Table[1695], para_1))
            {
                Table[1824] = Calc_複数事業の原則計算による控除対象仕入税額(1404, 1804, 1808, 1812, 1816, 1820, 1604);
            }
            else
            {
                Table[1824] = null;
            }

            #endregion

            #region ⑪（単一業種のみ商品切手等の特例計算を適用できる場合の控除対象仕入税額）
            // ④-1_第１種事業より計算を開始

            Table[1901] = Calc_複数事業の特例計算_単一業種のみ(1504, 1695, 1401, 90);
            // All four rows of one industry use that industry's fourth-column ratio (1504, 1514,
            // …), so a per-code ratio never decides them. For example, 1504 = 0.8 and 1695 = 2
            // give Table[1901] = CalcPercentRoundDown(Table[1401], 90); 1504 = 0.7 leaves it null.
            Table[1902] = Calc_複数事業の特例計算_単一業種のみ(1504, 1695, 1402, 90);
            Table[1903] = Calc_複数事業の特例計算_単一業種のみ(1504, 1695, 1403, 90);
            Table[1904] = Calc_複数事業の特例計算_単一業種のみ(1504, 1695, 1404, 90);
            // ④-3_第２種事業より計算を開始

            Table[1905] = Calc_複数事業の特例計算_単一業種のみ(1514, 1695, 1401, 80);
            Table[1906] = Calc_複数事業の特例計算_単一業種のみ(1514, 1695, 1402, 80);
            Table[1907] = Calc_複数事業の特例計算_単一業種のみ(1514, 1695, 1403, 80);
            Table[1908] = Calc_複数事業の特例計算_単一業種のみ(1514, 1695, 1404, 80);
            // ④-5_第３種事業より計算を開始

            Table[1909] = Calc_複数事業の特例計算_単一業種のみ(1524, 1695, 1401, 70);
            Table[1910] = Calc_複数事業の特例計算_単一業種のみ(1524, 1695, 1402, 70);
            Table[1911] = Calc_複数事業の特例計算_単一業種のみ(1524, 1695, 1403, 70);
            Table[1912] = Calc_複数事業の特例計算_単一業種のみ(1524, 1695, 1404, 70);
            // ④-7_第４種事業より計算を開始

            Table[1913] = Calc_複数事業の特例計算_単一業種のみ(1534, 1695, 1401, 60);
            Table[1914] = Calc_複数事業の特例計算_単一業種のみ(1534, 1695, 1402, 60);
            Table[1915] = Calc_複数事業の特例計算_単一業種のみ(1534, 1695, 1403, 60);
            Table[1916] = Calc_複数事業の特例計算_単一業種のみ(1534, 1695, 1404, 60);
            // ④-9_第５種事業より計算を開始

            Table[1917] = Calc_複数事業の特例計算_単一業種のみ(1544, 1695, 1401, 50);
            Table[1918] = Calc_複数事業の特例計算_単一業種のみ(1544, 1695, 1402, 50);
            Table[1919] = Calc_複数事業の特例計算_単一業種のみ(1544, 1695, 1403, 50);
            Table[1920] = Calc_複数事業の特例計算_単一業種のみ(1544, 1695, 1404, 50);
            #endregion

            #region ⑫（複数事業の特例計算による控除対象仕入税額）

            // Each of the ten industry pairs qualifies when the two industries' x16 totals
            // together reach 75% of Table[1354] and Table[1695] is at least para_2 (3). A pair
            // that fails nulls all four of its rows.
            if (Match_複数事業の特例計算(316, 516, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                // For a pair, the first industry's tax row gets its own percentage, and the rest
                // of the column (here 1601 − 413) gets the second percentage. Both parts are
                // combined with Table[1401] and Table[1601] through CalcForDec.
                Table[2001] = Calc_複数事業の特例計算(1401, 413, 90, 1601, 413, 80, 1601);
                Table[2002] = Calc_複数事業の特例計算(1402, 414, 90, 1602, 414, 80, 1602);
                Table[2003] = Calc_複数事業の特例計算(1403, 415, 90, 1603, 415, 80, 1603);
                Table[2004] = Calc_複数事業の特例計算(1404, 416, 90, 1604, 416, 80, 1604);
            }
            else
            {
                // All four rows of a failing pair are cleared together, so ⑬ never sees a partial
                // set from one pair.
                Table[2001] = null;
                Table[2002] = null;
                Table[2003] = null;
                Table[2004] = null;
            }

            if (Match_複数事業の特例計算(316, 716, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2005] = Calc_複数事業の特例計算(1401, 413, 90, 1601, 413, 70, 1601);
                Table[2006] = Calc_複数事業の特例計算(1402, 414, 90, 1602, 414, 70, 1602);
                Table[2007] = Calc_複数事業の特例計算(1403, 415, 90, 1603, 415, 70, 1603);
                Table[2008] = Calc_複数事業の特例計算(1404, 416, 90, 1604, 416, 70, 1604);
            }
            else
            {
                Table[2005] = null;
                Table[2006] = null;
                Table[2007] = null;
                Table[2008] = null;
            }

            if (Match_複数事業の特例計算(316, 916, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2009] = Calc_複数事業の特例計算(1401, 413, 90, 1601, 413, 60, 1601);
                Table[2010] = Calc_複数事業の特例計算(1402, 414, 90, 1602, 414, 60, 1602);
                Table[2011] = Calc_複数事業の特例計算(1403, 415, 90, 1603, 415, 60, 1603);
                Table[2012] = Calc_複数事業の特例計算(1404, 416, 90, 1604, 416, 60, 1604);
            }
            else
            {
                Table[2009] = null;
                Table[2010] = null;
                Table[2011] = null;
                Table[2012] = null;
            }

            if (Match_複数事業の特例計算(316, 1116, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2013] = Calc_複数事業の特例計算(1401, 413, 90, 1601, 413, 50, 1601);
                Table[2014] = Calc_複数事業の特例計算(1402, 414, 90, 1602, 414, 50, 1602);
                Table[2015] = Calc_複数事業の特例計算(1403, 415, 90, 1603, 415, 50, 1603);
                Table[2016] = Calc_複数事業の特例計算(1404, 416, 90, 1604, 416, 50, 1604);
            }
            else
            {
                Table[2013] = null;
                Table[2014] = null;
                Table[2015] = null;
                Table[2016] = null;
            }

            // Pairs starting from industry 2 or later pass that industry's parallel rows (613 to
            // 616 here). Those rows serve both as the base of the first percentage and as the
            // amount removed from the column total.
            if (Match_複数事業の特例計算(516, 716, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2017] = Calc_複数事業の特例計算(1401, 613, 80, 1601, 613, 70, 1601);
                Table[2018] = Calc_複数事業の特例計算(1402, 614, 80, 1602, 614, 70, 1602);
                Table[2019] = Calc_複数事業の特例計算(1403, 615, 80, 1603, 615, 70, 1603);
                Table[2020] = Calc_複数事業の特例計算(1404, 616, 80, 1604, 616, 70, 1604);
            }
            else
            {
                Table[2017] = null;
                Table[2018] = null;
                Table[2019] = null;
                Table[2020] = null;
            }

            if (Match_複数事業の特例計算(516, 916, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2021] = Calc_複数事業の特例計算(1401, 613, 80, 1601, 613, 60, 1601);
                Table[2022] = Calc_複数事業の特例計算(1402, 614, 80, 1602, 614, 60, 1602);
                Table[2023] = Calc_複数事業の特例計算(1403, 615, 80, 1603, 615, 60, 1603);
                Table[2024] = Calc_複数事業の特例計算(1404, 616, 80, 1604, 616, 60, 1604);
            }
            else
            {
                Table[2021] = null;
                Table[2022] = null;
                Table[2023] = null;
                Table[2024] = null;
            }

            if (Match_複数事業の特例計算(516, 1116, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2025] = Calc_複数事業の特例計算(1401, 613, 80, 1601, 613, 50, 1601);
                Table[2026] = Calc_複数事業の特例計算(1402, 614, 80, 1602, 614, 50, 1602);
                Table[2027] = Calc_複数事業の特例計算(1403, 615, 80, 1603, 615, 50, 1603);
                Table[2028] = Calc_複数事業の特例計算(1404, 616, 80, 1604, 616, 50, 1604);
            }
            else
            {
                Table[2025] = null;
                Table[2026] = null;
                Table[2027] = null;
                Table[2028] = null;
            }

            if (Match_複数事業の特例計算(716, 916, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2029] = Calc_複数事業の特例計算(1401, 813, 70, 1601, 813, 60, 1601);
                Table[2030] = Calc_複数事業の特例計算(1402, 814, 70, 1602, 814, 60, 1602);
                Table[2031] = Calc_複数事業の特例計算(1403, 815, 70, 1603, 815, 60, 1603);
                Table[2032] = Calc_複数事業の特例計算(1404, 816, 70, 1604, 816, 60, 1604);
            }
            else
            {
                Table[2029] = null;
                Table[2030] = null;
                Table[2031] = null;
                Table[2032] = null;
            }

            if (Match_複数事業の特例計算(716, 1116, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2033] = Calc_複数事業の特例計算(1401, 813, 70, 1601, 813, 50, 1601);
                Table[2034] = Calc_複数事業の特例計算(1402, 814, 70, 1602, 814, 50, 1602);
                Table[2035] = Calc_複数事業の特例計算(1403, 815, 70, 1603, 815, 50, 1603);
                Table[2036] = Calc_複数事業の特例計算(1404, 816, 70, 1604, 816, 50, 1604);
            }
            else
            {
                Table[2033] = null;
                Table[2034] = null;
                Table[2035] = null;
                Table[2036] = null;
            }

            if (Match_複数事業の特例計算(916, 1116, 1354) && Operator.GreaterThanOrEqual(Table[1695], para_2))
            {
                Table[2037] = Calc_複数事業の特例計算(1401, 1013, 60, 1601, 1013, 50, 1601);
                Table[2038] = Calc_複数事業の特例計算(1402, 1014, 60, 1602, 1014, 50, 1602);
                Table[2039] = Calc_複数事業の特例計算(1403, 1015, 60, 1603, 1015, 50, 1603);
                Table[2040] = Calc_複数事業の特例計算(1404, 1016, 60, 1604, 1016, 50, 1604);
            }
            else
            {
                Table[2037] = null;
                Table[2038] = null;
                Table[2039] = null;
                Table[2040] = null;
            }
            #endregion

            #region ⑬（⑫の金額の最大額） 

            // Calc2091 scans sixteen candidates: the fourth-column row of ⑩, the five ⑪ rows and
            // the ten ⑫ pairs. It stores the Value_Z code of the largest, and 0 means no candidate
            // had a value. Table[2091] must be set here, before any Get2091Data call, because each
            // call reads it.
            Table[2091] = Calc2091();

            // Table No. 2101
            var list2101 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(1, 1821),
                new CompareValueAndKey(11, 1901),
                new CompareValueAndKey(12, 1905),
                new CompareValueAndKey(13, 1909),
                new CompareValueAndKey(14, 1913),
                new CompareValueAndKey(15, 1917),
                new CompareValueAndKey(21, 2001),
                new CompareValueAndKey(22, 2005),
                new CompareValueAndKey(23, 2009),
                new CompareValueAndKey(24, 2013),
                new CompareValueAndKey(25, 2017),
                new CompareValueAndKey(26, 2021),
                new CompareValueAndKey(27, 2025),
                new CompareValueAndKey(28, 2029),
                new CompareValueAndKey(29, 2033),
                new CompareValueAndKey(30, 2037),
            };

            // Get2091Data returns the row paired with the stored code. For example, if Table[1908]
            // won, Table[2091] is 12 and Table[2101] receives Table[1905], the first-column row of
            // the same candidate. Lists 2102 to 2104 do the same for the other columns.
            Table[2101] = Get2091Data(list2101);

            // Table No. 2102
            var list2102 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(1, 1822),
                new CompareValueAndKey(11, 1902),
                new CompareValueAndKey(12, 1906),
                new CompareValueAndKey(13, 1910),
                new CompareValueAndKey(14, 1914),
                new CompareValueAndKey(15, 1918),
                new CompareValueAndKey(21, 2002),
                new CompareValueAndKey(22, 2006),
                new CompareValueAndKey(23, 2010),
                new CompareValueAndKey(24, 2014),
                new CompareValueAndKey(25, 2018),
                new CompareValueAndKey(26, 2022),
                new CompareValueAndKey(27, 2026),
                new CompareValueAndKey(28, 2030),
                new CompareValueAndKey(29, 2034),
                new CompareValueAndKey(30, 2038),
            };

            Table[2102] = Get2091Data(list2102);

            // Table No. 2103
            var list2103 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(1, 1823),
                new CompareValueAndKey(11, 1903),
                new CompareValueAndKey(12, 1907),
                new CompareValueAndKey(13, 1911),
                new CompareValueAndKey(14, 1915),
                new CompareValueAndKey(15, 1919),
                new CompareValueAndKey(21, 2003),
                new CompareValueAndKey(22, 2007),
                new CompareValueAndKey(23, 2011),
                new CompareValueAndKey(24, 2015),
                new CompareValueAndKey(25, 2019),
                new CompareValueAndKey(26, 2023),
                new CompareValueAndKey(27, 2027),
                new CompareValueAndKey(28, 2031),
                new CompareValueAndKey(29, 2035),
                new CompareValueAndKey(30, 2039),
            };

            Table[2103] = Get2091Data(list2103);

            // Table No. 2104
            var list2104 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(1, 1824),
                new CompareValueAndKey(11, 1904),
                new CompareValueAndKey(12, 1908),
                new CompareValueAndKey(13, 1912),
                new CompareValueAndKey(14, 1916),
                new CompareValueAndKey(15, 1920),
                new CompareValueAndKey(21, 2004),
                new CompareValueAndKey(22, 2008),
                new CompareValueAndKey(23, 2012),
                new CompareValueAndKey(24, 2016),
                new CompareValueAndKey(25, 2020),
                new CompareValueAndKey(26, 2024),
                new CompareValueAndKey(27, 2028),
                new CompareValueAndKey(28, 2032),
                new CompareValueAndKey(29, 2036),
                new CompareValueAndKey(30, 2040),
            };

            Table[2104] = Get2091Data(list2104);


            #endregion

            #region ④-1～④-10以降の計算に使用する金額のデータ取得＆一項目化


            // Each row takes whichever of the five ⑧ rows or the chosen ⑬ row has a value. ⑧ needs
            // Table[1695] = 1, while every ⑬ candidate needs at least 2. If two of the listed rows
            // have values, the helper throws TaxCalcException.
            Table[2201] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1701, 1705, 1709, 1713, 1717, 2101);
            Table[2202] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1702, 1706, 1710, 1714, 1718, 2102);
            Table[2203] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1703, 1707, 1711, 1715, 1719, 2103);
            Table[2204] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1704, 1708, 1712, 1716, 1720, 2104);
            #endregion

            // Rows 2301 to 2304 add the return tax (102 to 108) and the D group (201 to 204) to
            // the deductible amount chosen above, giving the column's total deduction.
            Table[2301] = Operator.SafeAdd(Table[2201], Table[102], Table[201]);
            Table[2302] = Operator.SafeAdd(Table[2202], Table[104], Table[202]);
            Table[2303] = Operator.SafeAdd(Table[2203], Table[106], Table[203]);
            Table[2304] = Operator.SafeAdd(Table[2204], Table[108], Table[204]);

            #region ⑯（控除対象仕入税額の計算上マイナスになる場合の加算額）

            // Rows 2401 to 2403 are sales tax plus the E group minus the column's total deduction.
            // For example, Table[7] = 1000, Table[205] = 0 and Table[2301] = 1200 give −200, so
            // Table[2404] becomes 200 and Table[2408] becomes null.
            Table[2401] = Operator.SafeAdd(Table[7], Operator.SafeSub(Table[205], Table[2301]));
            Table[2402] = Operator.SafeAdd(Table[14], Operator.SafeSub(Table[206], Table[2302]));
            Table[2403] = Operator.SafeAdd(Table[21], Operator.SafeSub(Table[207], Table[2303]));

            // Table[2404] to Table[2406] hold the sign-flipped shortfall only when the source row
            // is negative, and null otherwise. Rows 2405 and 2406 are copied into Table[2501] and
            // Table[2502] below.
            if (Table[2401, State.IsMinus]) Table[2404] = Operator.ChangeSign(Table[2401]);
            else Table[2404] = default(decimal?);

            if (Table[2402, State.IsMinus]) Table[2405] = Operator.ChangeSign(Table[2402]);
            else Table[2405] = default(decimal?);

            if (Table[2403, State.IsMinus]) Table[2406] = Operator.ChangeSign(Table[2403]);
            else Table[2406] = default(decimal?);

            // Table[2407] applies the same test to the total column. It is rebuilt from Table[23],
            // Table[208] and Table[2304] rather than by summing rows 2401 to 2403.
            calcPram = Operator.SafeSub(Operator.SafeAdd(Table[23], Table[208]), Table[2304]);

            if (Operator.IsMinus(calcPram)) Table[2407] = Operator.ChangeSign(calcPram);
            else Table[2407] = default(decimal?);
            #endregion

            #region ⑰（その課税期間における特例計算による控除対象仕入税額）

            // Rows 2408 to 2410 keep the source value when it is zero or more and are null
            // otherwise. Rows 2409 and 2410 are copied into Table[2504] and Table[2505].
            if (Table[2401, State.IsGreaterOrEqualZero]) Table[2408] = Table[2401];
            else Table[2408] = null;

            if (Table[2402, State.IsGreaterOrEqualZero]) Table[2409] = Table[2402];
            else Table[2409] = null;

            if (Table[2403, State.IsGreaterOrEqualZero]) Table[2410] = Table[2403];
            else Table[2410] = null;

            // The total column is recomputed from Table[23], Table[208] and Table[2304] instead of
            // reusing the value built for Table[2407].
            calcPram = Operator.SafeSub(Operator.SafeAdd(Table[23], Table[208]), Table[2304]);
            if (Operator.IsGreaterOrEqualZero(calcPram))
            {
                Table[2411] = calcPram;
            }
            else
            {
                Table[2411] = null;
            }

            // Table[2412] keeps the signed total difference with no test. The shortfall row 2601
            // and the payment row 2602 branch on its sign.
            calcPram = Operator.SafeAdd(Table[23], Table[208]);
            Table[2412] = Operator.SafeSub(calcPram, Table[2304]);

            #endregion

            #region Newly_仕様10
            // 旧税率の有無判定
            CalcResult.ContainsOldTax = UseOldTax();
            // UseOldTax runs here, and its result is stored in CalcResult.ContainsOldTax.
            // ConvertResultCore and the count check later read that result to choose sheets, and
            // Table[2491] records it as 1 or 0.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                Table[2491] = para_3;
            }
            else
            {
                Table[2491] = 0;
            }

            // 旧税率
            Table[2501] = Table[2405];
            // Rows 2501 and 2502 copy the shortfall rows of the second and third columns, and 2504
            // and 2505 copy the non-negative rows of those columns. The first-column rows 2404 and
            // 2408 are not carried into this part.
            Table[2502] = Table[2406];
            Table[2503] = Operator.SafeAdd(Table[2405], Table[2406]);

            // 現行税率
            Table[2504] = Table[2409];
            Table[2505] = Table[2410];
            // Table[2507] subtracts the sum 2501 + 2502 from the sum 2504 + 2505, and it drives
            // the ⑱ rows 2701 and 2702.
            Table[2506] = Operator.SafeAdd(Table[2409], Table[2410]);

            // 現行税率の額から旧税率の額を差し引いた額
            Table[2507] = Operator.SafeSub(Table[2506], Table[2503]);

            // Rows 2508 to 2510 apply CalcHelper_25_100 and CalcHelper_17_63 to the old-rate
            // figures with no prior rounding. The else branches below do round first.
            Table[2508] = CalcHelper_25_100(Table[2501]);
            Table[2509] = CalcHelper_17_63(Table[2502]);
            Table[2510] = Operator.SafeAdd(Table[2508], Table[2509]);

            // 【令和３年度税制改正】仕様纏め⑩対応 ⑳の算出
            if (Operator.SafeEquals(Table[2491], para_3))
            {
                // 現行税率
                Table[2511] = CalcHelper_25_100(Table[2504]);
            }
            else
            {
                // 従来の算出式
                var calcPram1 = Operator.RoundDown100(Table[2504]);
                // When Table[2491] is 0, the base first passes through Operator.RoundDown100. When
                // it is 1, the helper is applied to Table[2504] directly, so the same input can
                // give different results depending on whether old-rate data exists.
                Table[2511] = CalcHelper_25_100(calcPram1);
            }

            // 【令和３年度税制改正】仕様纏め⑩対応 地方税相当額の算出
            if (Operator.SafeEquals(Table[2491], para_3))
            {
                // 現行税率
                Table[2512] = CalcHelper_17_63(Table[2505]);
            }
            else
            {
                // 従来の算出式
                var calcPram1 = Operator.RoundDown100(Table[2505]);
                // The same rounding choice applies to the second column through CalcHelper_17_63.
                // Table[2513] then adds the two results, and Table[2514] subtracts Table[2510]
                // from it.
                Table[2512] = CalcHelper_17_63(calcPram1);
            }

            // 2511と2512を足した額（⑳＋㉑）
            Table[2513] = Operator.SafeAdd(Table[2511], Table[2512]);

            // 【令和３年度税制改正】仕様纏め⑩対応 Table[2502]
            Table[2514] = Operator.SafeSub(Table[2513], Table[2510]);

            // 中間申告ではない場合に⑰が不足額
            if (IsNot中間申告 && Table[2412, State.IsMinus])
            {
                // A shortfall is shown only outside interim returns (IsNot中間申告) and only when
                // Table[2412] is negative, as a positive figure.
                Table[2601] = Operator.ChangeSign(Table[2412]);
            }
            else
            {
                Table[2601] = null;
            }

            // ⑰が納付額
            if (Table[2412, State.IsGreaterOrEqualZero])
            {
                // A non-negative Table[2412] passes through Operator.RoundDown100. The interim
                // amount in Table[2603] goes through the same helper, so both sides are compared
                // after the same rounding.
                Table[2602] = Operator.RoundDown100(Table[2412]);
            }
            else
            {
                Table[2602] = null;
            }

            Table[2603] = Operator.RoundDown100(GetInputValue("中間納付税額"));
            calcPram = Operator.SafeSub(Table[2602], Table[2603]);

            // Table[2604] takes 2602 − 2603 when that difference is zero or more. Table[2605]
            // takes 2603 − 2602 only when that difference is strictly positive. For example,
            // 150000 against 200000 leaves 2604 null and sets 2605 to 50000.
            if (Operator.IsGreaterOrEqualZero(calcPram))
            {
                Table[2604] = calcPram;
            }
            else
            {
                Table[2604] = default(decimal?);
            }

            calcPram = Operator.SafeSub(Table[2603], Table[2602]);
            if (Operator.IsGreaterThanZero(calcPram))
            {
                Table[2605] = calcPram;
            }
            else
            {
                Table[2605] = default(decimal?);
            }

            // Only amended returns (Is修正申告) read the previously confirmed tax. Otherwise
            // Table[2606] and Table[2607] are both null.
            if (Is修正申告)
            {
                Table[2606] = GetInputValue("(修正申告時の)既確定税額");
            }
            else
            {
                Table[2606] = null;
            }

            if (Is修正申告)
            {
                // The amended difference passes Table[2604] first and 2601, 2605 and 2606 after it
                // to Operator.SafeSub, then rounds the result with Operator.RoundDown100.
                calcPram = Operator.SafeSub(Table[2604], Table[2601], Table[2605], Table[2606]);
                Table[2607] = Operator.RoundDown100(calcPram);
            }
            else
            {
                // 修正申告ではない場合
                Table[2607] = null;
            }

            // 中間申告ではない場合に⑱が不足額
            #region

            // ⑱が不足額
            if (IsNot中間申告 && Table[2507, State.IsMinus])
            {
                // The ⑱ rows mirror 2601 and 2602 but test Table[2507] instead of Table[2412]. The
                // shortfall side again applies only outside interim returns.
                Table[2701] = Operator.ChangeSign(Table[2507]);
            }
            else
            {
                Table[2701] = default(decimal?);
            }

            // ⑱が納付額
            if (Table[2507, State.IsGreaterOrEqualZero])
            {
                Table[2702] = Operator.RoundDown100(Table[2507]);
            }
            else
            {
                Table[2702] = default(decimal?);
            }
            // ⑯ 0以上で納付となる
            if (IsNot中間申告 && Table[2514, State.IsMinus])
            {
                // Rows 2703 and 2704 apply the same sign split to Table[2514], the difference
                // between the helper totals 2513 and 2510. Table[2704] is the amount that the
                // interim transfer amount is compared with below.
                Table[2703] = Operator.ChangeSign(Table[2514]);
            }
            else
            {
                Table[2703] = default(decimal?);
            }

            // ⑯が納付額
            if (Table[2514, State.IsGreaterOrEqualZero])
            {
                Table[2704] = Operator.RoundDown100(Table[2514]);
            }
            else
            {
                Table[2704] = default(decimal?);
            }
            #endregion

            #region 地方消費税相当額


            //中間納付相当額加算後の金額
            Table[2705] = Operator.RoundDown100(GetInputValue("中間納付譲渡割額"));
            // The rounded 中間納付譲渡割額 in Table[2705] is compared with Table[2704]. A difference of
            // zero or more goes to 2706, and a strictly positive opposite difference goes to 2707,
            // as for 2604 and 2605.
            calcPram = Operator.SafeSub(Table[2704], Table[2705]);

            // ⑱よりも大きな場合に⑯が納付となる
            if (Operator.IsGreaterOrEqualZero(calcPram))
            {
                Table[2706] = calcPram;
            }
            else
            {
                Table[2706] = default(decimal?);
            }

            calcPram = Operator.SafeSub(Table[2705], Table[2704]);

            // ⑱よりも大きな場合に⑯が不足する
            if (Operator.IsGreaterThanZero(calcPram))
            {
                Table[2707] = calcPram;
            }
            else
            {
                Table[2707] = default(decimal?);
            }


            if (Is修正申告)
            {
                // Amended returns read the previously confirmed transfer amount into Table[2708].
                // Table[2709] then combines 2706, 2703, 2707 and 2708 in the same way that
                // Table[2607] combines the national-side rows.
                Table[2708] = GetInputValue("(修正申告時の)既確定譲渡割額");
            }
            else
            {
                // 修正申告ではない場合
                Table[2708] = null;
            }

            if (Is修正申告)
            {
                calcPram = Operator.SafeSub(Table[2706], Table[2703], Table[2707], Table[2708]);
                Table[2709] = Operator.RoundDown100(calcPram);
            }
            else
            {
                // 修正申告ではない場合
                Table[2709] = null;
            }
            #endregion

            #region 中間・修正 納付税額合計 不足税額合計

            // 修正申告なら値がある
            if (Is修正申告)
            {
                // For amended returns, the total is the sum of the two rounded differences 2607
                // and 2709. Otherwise it is the payments (2604 + 2706) minus the four shortfall
                // and refund rows. For example, 30000 and 7000 payable with no shortfalls gives
                // 37000.
                Table[2710] = Operator.SafeAdd(Table[2607], Table[2709]);
            }
            else
            {
                // 納付(③+⑤+⑨+⑪)　⇒　((①+④)-(②+⑥+⑧+⑩))
                calcPram = Operator.SafeAdd(Table[2601], Table[2605], Table[2703], Table[2707]);
                Table[2710] = Operator.SafeSub(Operator.SafeAdd(Table[2604], Table[2706]), calcPram);
            }

            #endregion

            // 第７表
            Table[2711] = GetInputValue("基準期間の課税売上高");

            #endregion

            #region 1379 第１種事業（仕入控除税額） 集計項目 
            // Rows 2801 to 2804 reuse the single-value pick over the ⑧ rows only, without the ⑬
            // row. They stay null whenever Table[1695] is not 1, and they throw if two ⑧ rows of
            // one column have values.
            Table[2801] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1701, 1705, 1709, 1713, 1717);
            Table[2802] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1702, 1706, 1710, 1714, 1718);
            Table[2803] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1703, 1707, 1711, 1715, 1719);
            Table[2804] = 金額が存在するものがあればその金額_全てに存在しない場合はnull(1704, 1708, 1712, 1716, 1720);


            #region 1346 第
            // Table No. 2901
            var list2901 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(11, 1901),
                new CompareValueAndKey(12, 1905),
                new CompareValueAndKey(13, 1909),
                new CompareValueAndKey(14, 1913),
                new CompareValueAndKey(15, 1917),
            };

            // Rows 2901 to 2904 get a value only when Table[2091] holds one of the single-industry
            // codes 11 to 15. A ⑩ or ⑫ winner leaves them null because no entry in these lists
            // matches.
            Table[2901] = Get2091Data(list2901);

            // Table No. 2902

            var list2902 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(11, 1902),
                new CompareValueAndKey(12, 1906),
                new CompareValueAndKey(13, 1910),
                new CompareValueAndKey(14, 1914),
                new CompareValueAndKey(15, 1918),
            };

            Table[2902] = Get2091Data(list2902);

            // Table No. 2903

            var list2903 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(11, 1903),
                new CompareValueAndKey(12, 1907),
                new CompareValueAndKey(13, 1911),
                new CompareValueAndKey(14, 1915),
                new CompareValueAndKey(15, 1919),
            };

            Table[2903] = Get2091Data(list2903);

            // Table No. 2904
            var list2904 = new List<CompareValueAndKey>
            {
                new CompareValueAndKey(11, 1904),
                new CompareValueAndKey(12, 1908),
                new CompareValueAndKey(13, 1912),
                new CompareValueAndKey(14, 1916),
                new CompareValueAndKey(15, 1920),
            };

            Table[2904] = Get2091Data(list2904);


            #endregion

            #region 1344 第

            // Each group of four rows from 2911 to 2950 is tied to one ⑫ pair code. At most one
            // group, the one whose code equals Table[2091], can receive values; the others are
            // null.
            Table[2911] = Get2091Data(new CompareValueAndKey(21, 2001));
            Table[2912] = Get2091Data(new CompareValueAndKey(21, 2002));
            Table[2913] = Get2091Data(new CompareValueAndKey(21, 2003));
            Table[2914] = Get2091Data(new CompareValueAndKey(21, 2004));

            Table[2915] = Get2091Data(new CompareValueAndKey(22, 2005));
            Table[2916] = Get2091Data(new CompareValueAndKey(22, 2006));
            Table[2917] = Get2091Data(new CompareValueAndKey(22, 2007));
            Table[2918] = Get2091Data(new CompareValueAndKey(22, 2008));

            Table[2919] = Get2091Data(new CompareValueAndKey(23, 2009));
            Table[2920] = Get2091Data(new CompareValueAndKey(23, 2010));
            Table[2921] = Get2091Data(new CompareValueAndKey(23, 2011));
            Table[2922] = Get2091Data(new CompareValueAndKey(23, 2012));

            Table[2923] = Get2091Data(new CompareValueAndKey(24, 2013));
            Table[2924] = Get2091Data(new CompareValueAndKey(24, 2014));
            Table[2925] = Get2091Data(new CompareValueAndKey(24, 2015));
            Table[2926] = Get2091Data(new CompareValueAndKey(24, 2016));

            Table[2927] = Get2091Data(new CompareValueAndKey(25, 2017));
            Table[2928] = Get2091Data(new CompareValueAndKey(25, 2018));
            Table[2929] = Get2091Data(new CompareValueAndKey(25, 2019));
            Table[2930] = Get2091Data(new CompareValueAndKey(25, 2020));

            Table[2931] = Get2091Data(new CompareValueAndKey(26, 2021));
            Table[2932] = Get2091Data(new CompareValueAndKey(26, 2022));
            Table[2933] = Get2091Data(new CompareValueAndKey(26, 2023));
            Table[2934] = Get2091Data(new CompareValueAndKey(26, 2024));

            Table[2935] = Get2091Data(new CompareValueAndKey(27, 2025));
            Table[2936] = Get2091Data(new CompareValueAndKey(27, 2026));
            Table[2937] = Get2091Data(new CompareValueAndKey(27, 2027));
            Table[2938] = Get2091Data(new CompareValueAndKey(27, 2028));

            Table[2939] = Get2091Data(new CompareValueAndKey(28, 2029));
            Table[2940] = Get2091Data(new CompareValueAndKey(28, 2030));
            Table[2941] = Get2091Data(new CompareValueAndKey(28, 2031));
            Table[2942] = Get2091Data(new CompareValueAndKey(28, 2032));

            Table[2943] = Get2091Data(new CompareValueAndKey(29, 2033));
            Table[2944] = Get2091Data(new CompareValueAndKey(29, 2034));
            Table[2945] = Get2091Data(new CompareValueAndKey(29, 2035));
            Table[2946] = Get2091Data(new CompareValueAndKey(29, 2036));

            Table[2947] = Get2091Data(new CompareValueAndKey(30, 2037));
            Table[2948] = Get2091Data(new CompareValueAndKey(30, 2038));
            Table[2949] = Get2091Data(new CompareValueAndKey(30, 2039));
            Table[2950] = Get2091Data(new CompareValueAndKey(30, 2040));


            #endregion
            #endregion

            #region 1390 第一種事業（課税標準額に対する消費税額）（計） 集計項目
            // The rows from 3001 onward copy working rows only when Table[1695] is at least 2,
            // through Calc_課税売上高or消費税額. A single-industry return therefore leaves these sheet
            // fields null.
            Table[3001] = Calc_課税売上高or消費税額(1351);
            Table[3002] = Calc_課税売上高or消費税額(1352);
            Table[3003] = Calc_課税売上高or消費税額(1353);
            Table[3004] = Calc_課税売上高or消費税額(1354);
            #endregion

            #region 1409 付表５－２ 第①控除対象仕入税額の計算の計算⑦の（計） 集計項目
            Table[3005] = Calc_課税売上高or消費税額(1601);
            Table[3006] = Calc_課税売上高or消費税額(1602);
            Table[3007] = Calc_課税売上高or消費税額(1603);
            Table[3008] = Calc_課税売上高or消費税額(1604);


            Table[3101] = Calc_課税売上高or消費税額(313);
            Table[3102] = Calc_課税売上高or消費税額(314);
            Table[3103] = Calc_課税売上高or消費税額(315);
            Table[3104] = Calc_課税売上高or消費税額(316);

            // Calc_売上割合 converts a ratio with Operator.HundredfoldRoundDownDigith1 under the same
            // Table[1695] ≥ 2 gate. The fourth column also passes through Operator.AdjustPercent.
            Table[3105] = Calc_売上割合(1501);
            Table[3106] = Calc_売上割合(1502);
            Table[3107] = Calc_売上割合(1503);
            Table[3108] = Calc_売上割合_調整あり(1504);

            Table[3109] = Calc_課税売上高or消費税額(413);
            Table[3110] = Calc_課税売上高or消費税額(414);
            Table[3111] = Calc_課税売上高or消費税額(415);
            Table[3112] = Calc_課税売上高or消費税額(416);
            #endregion

            #region 1410 第二種事業（課税標準額に対する消費税額）（計）

            // Each industry block of sheet rows follows the same layout: four net-sales rows,
            // three per-code ratios, one adjusted total ratio, then four floored tax rows from the
            // parallel block.
            Table[3201] = Calc_課税売上高or消費税額(513);
            Table[3202] = Calc_課税売上高or消費税額(514);
            Table[3203] = Calc_課税売上高or消費税額(515);
            Table[3204] = Calc_課税売上高or消費税額(516);

            Table[3205] = Calc_売上割合(1511);
            Table[3206] = Calc_売上割合(1512);
            Table[3207] = Calc_売上割合(1513);
            Table[3208] = Calc_売上割合_調整あり(1514);

            Table[3209] = Calc_課税売上高or消費税額(613);
            Table[3210] = Calc_課税売上高or消費税額(614);
            Table[3211] = Calc_課税売上高or消費税額(615);
            Table[3212] = Calc_課税売上高or消費税額(616);
            #endregion

            #region 1411 第三種事業（課税標準額に対する消費税額）（計）

            Table[3301] = Calc_課税売上高or消費税額(713);
            Table[3302] = Calc_課税売上高or消費税額(714);
            Table[3303] = Calc_課税売上高or消費税額(715);
            Table[3304] = Calc_課税売上高or消費税額(716);

            Table[3305] = Calc_売上割合(1521);
            Table[3306] = Calc_売上割合(1522);
            Table[3307] = Calc_売上割合(1523);
            Table[3308] = Calc_売上割合_調整あり(1524);

            Table[3309] = Calc_課税売上高or消費税額(813);
            Table[3310] = Calc_課税売上高or消費税額(814);
            Table[3311] = Calc_課税売上高or消費税額(815);
            Table[3312] = Calc_課税売上高or消費税額(816);
            #endregion

            #region 1412 第四種事業（課税標準額に対する消費税額）（計）

            Table[3401] = Calc_課税売上高or消費税額(913);
            Table[3402] = Calc_課税売上高or消費税額(914);
            Table[3403] = Calc_課税売上高or消費税額(915);
            Table[3404] = Calc_課税売上高or消費税額(916);

            Table[3405] = Calc_売上割合(1531);
            Table[3406] = Calc_売上割合(1532);
            Table[3407] = Calc_売上割合(1533);
            Table[3408] = Calc_売上割合_調整あり(1534);

            Table[3409] = Calc_課税売上高or消費税額(1013);
            Table[3410] = Calc_課税売上高or消費税額(1014);
            Table[3411] = Calc_課税売上高or消費税額(1015);
            Table[3412] = Calc_課税売上高or消費税額(1016);
            #endregion

            #region 1413 第五種事業（課税標準額に対する消費税額）（計）

            Table[3501] = Calc_課税売上高or消費税額(1113);
            Table[3502] = Calc_課税売上高or消費税額(1114);
            Table[3503] = Calc_課税売上高or消費税額(1115);
            Table[3504] = Calc_課税売上高or消費税額(1116);

            Table[3505] = Calc_売上割合(1541);
            Table[3506] = Calc_売上割合(1542);
            Table[3507] = Calc_売上割合(1543);
            Table[3508] = Calc_売上割合_調整あり(1544);

            Table[3509] = Calc_課税売上高or消費税額(1213);
            Table[3510] = Calc_課税売上高or消費税額(1214);
            Table[3511] = Calc_課税売上高or消費税額(1215);
            Table[3512] = Calc_課税売上高or消費税額(1216);
            #endregion

            #region 集計項目最終
            // Rows 3601 to 3606 pass the fourth-column sales total of each industry, and
            // Table[1354], through Operator.RoundOff1k.
            Table[3601] = Operator.RoundOff1k(Table[316]);
            Table[3602] = Operator.RoundOff1k(Table[516]);
            Table[3603] = Operator.RoundOff1k(Table[716]);
            Table[3604] = Operator.RoundOff1k(Table[916]);
            Table[3605] = Operator.RoundOff1k(Table[1116]);
            Table[3606] = Operator.RoundOff1k(Table[1354]);

            // Rows 3607 to 3611 convert the fourth-column ratios with the same two helpers as
            // Calc_売上割合_調整あり but without its Table[1695] gate. They are therefore filled for
            // single-industry returns too.
            calcPram = Operator.HundredfoldRoundDownDigith1(Table[1504]);
            Table[3607] = Operator.AdjustPercent(calcPram);

            calcPram = Operator.HundredfoldRoundDownDigith1(Table[1514]);
            Table[3608] = Operator.AdjustPercent(calcPram);

            calcPram = Operator.HundredfoldRoundDownDigith1(Table[1524]);
            Table[3609] = Operator.AdjustPercent(calcPram);

            calcPram = Operator.HundredfoldRoundDownDigith1(Table[1534]);
            Table[3610] = Operator.AdjustPercent(calcPram);

            calcPram = Operator.HundredfoldRoundDownDigith1(Table[1544]);
            Table[3611] = Operator.AdjustPercent(calcPram);


            // Table[3612] prefers a positive current-rate figure. Failing that, a positive
            // old-rate figure is stored with its sign flipped, so a negative 3612 marks the
            // old-rate case; null means neither figure is positive.
            if (Table[2504, State.IsGreaterThanZero])
            {
                // 現行税率
                Table[3612] = Table[2504];
            }
            else if (Table[2501, State.IsGreaterThanZero])
            {
                // 旧税率
                Table[3612] = Operator.ChangeSign(Table[2501]);
            }
            else
            {
                Table[3612] = null;
            }


            // Table[3613] applies the same rule to the second pair of figures, 2505 and 2502.
            if (Table[2505, State.IsGreaterThanZero])
            {
                // 現行税率
                Table[3613] = Table[2505];
            }
            else if (Table[2502, State.IsGreaterThanZero])
            {
                // 旧税率
                Table[3613] = Operator.ChangeSign(Table[2502]);
            }
            else
            {
                Table[3613] = null;
            }

            // 控除対象仕入税額等の計算 付表５－２.付表５－２ ④-12_第５種事業並行計算⑨-⑪ > ④-8_第四種事業並行計算⑨（1216>1012）
            if (Operator.GreaterThanOrEqual(Table[1695], para_1) && Operator.GreaterThan(Table[2104], Table[1824]))
            {
                // Table[3614] is para_3 (1) when there are at least two industries and the ⑬
                // result Table[2104] is strictly greater than the ⑩ result Table[1824]. Otherwise
                // it is 0.
                Table[3614] = para_3;
            }
            else
            {
                Table[3614] = 0;
            }
            #endregion

            #region 【令和３年度税制改正】控除対象仕入税額計算 判定用

            // Table[3701] repeats the old-rate flag of Table[2491] so that it can be emitted as
            // the last main-sheet item.
            Table[3701] = Table[2491];

            #endregion

            #endregion
        }

        #region 旧税率の有無判定
        /// <summary>
        /// 旧税率の有無確認処理
        /// </summary>
        /// <returns>旧税率の有無</returns>
        private 旧税率の有無 UseOldTax()
        {
            // 税込金額チェック
            var resultTax = new List<string>() { "B1", "B3", "C1", "C3" }.Exists(taxCode => HasMoney(taxCode, 業種区分.合計));
            // The check returns on the first code with money. It tests B1, B3, C1 and C3 on the
            // all-industry total, then D1, D3, E1 and E3 under 指定なし, and HasMoney decides what
            // counts as present. The B4, C4, D4 and E4 codes are in neither list.
            if (resultTax == true)
            {
                return 旧税率の有無.旧税率データあり;
            }

            // 維持費等
            resultTax = new List<string>() { "D1", "D3", "E1", "E3" }.Exists(taxCode => HasMoney(taxCode, 業種区分.指定なし));
            if (resultTax == true)
            {
                return 旧税率の有無.旧税率データあり;
            }

            return 旧税率の有無.旧税率データなし;
        }
        #endregion 旧税率の有無判定

        /// <summary>
        /// 計算結果を変換する（処理本体）
        /// </summary>
        protected override void ConvertResultCore()
        {
            // key_1 holds the next free key. Each step copies it into a named local, advances it
            // by one and passes the copy to AddResultItem with a Table row number and a sheet. A
            // local's suffix is one more than its key: key_40 receives 39.
            short key_1 = 1;

            short key_2 = key_1;
            key_1 = (short)(key_2 + 1);
            // The first 47 entries, with keys 1 to 47, go to 申告書_簡易課税 whether or not old-rate data
            // exists. That count is check_1 in ConvertResult_ProgramingMissCheck.
            AddResultItem(key_2, 22, 書類種別.申告書_簡易課税);

            short key_3 = key_1;
            key_1 = (short)(key_3 + 1);
            AddResultItem(key_3, 23, 書類種別.申告書_簡易課税);

            short key_4 = key_1;
            key_1 = (short)(key_4 + 1);
            AddResultItem(key_4, 208, 書類種別.申告書_簡易課税);

            short key_5 = key_1;
            key_1 = (short)(key_5 + 1);
            AddResultItem(key_5, 2204, 書類種別.申告書_簡易課税);

            short key_6 = key_1;
            key_1 = (short)(key_6 + 1);
            AddResultItem(key_6, 108, 書類種別.申告書_簡易課税);

            short key_7 = key_1;
            key_1 = (short)(key_7 + 1);
            AddResultItem(key_7, 204, 書類種別.申告書_簡易課税);

            short key_8 = key_1;
            key_1 = (short)(key_8 + 1);
            AddResultItem(key_8, 2304, 書類種別.申告書_簡易課税);

            short key_9 = key_1;
            key_1 = (short)(key_9 + 1);
            // The payment block 2601 to 2607 is emitted in order, followed by Table[1305], the
            // base-period sales input and the transfer rows 2701 to 2710.
            AddResultItem(key_9, 2601, 書類種別.申告書_簡易課税);

            short key_10 = key_1;
            key_1 = (short)(key_10 + 1);
            AddResultItem(key_10, 2602, 書類種別.申告書_簡易課税);

            short key_11 = key_1;
            key_1 = (short)(key_11 + 1);
            AddResultItem(key_11, 2603, 書類種別.申告書_簡易課税);

            short key_12 = key_1;
            key_1 = (short)(key_12 + 1);
            AddResultItem(key_12, 2604, 書類種別.申告書_簡易課税);

            short key_13 = key_1;
            key_1 = (short)(key_13 + 1);
            AddResultItem(key_13, 2605, 書類種別.申告書_簡易課税);

            short key_14 = key_1;
            key_1 = (short)(key_14 + 1);
            AddResultItem(key_14, 2606, 書類種別.申告書_簡易課税);

            short key_15 = key_1;
            key_1 = (short)(key_15 + 1);
            AddResultItem(key_15, 2607, 書類種別.申告書_簡易課税);

            short key_16 = key_1;
            key_1 = (short)(key_16 + 1);
            AddResultItem(key_16, 1305, 書類種別.申告書_簡易課税);

            short key_17 = key_1;
            key_1 = (short)(key_17 + 1);
            AddResultItem(key_17, 2711, 書類種別.申告書_簡易課税);

            short key_18 = key_1;
            key_1 = (short)(key_18 + 1);
            AddResultItem(key_18, 2701, 書類種別.申告書_簡易課税);

            short key_19 = key_1;
            key_1 = (short)(key_19 + 1);
            AddResultItem(key_19, 2702, 書類種別.申告書_簡易課税);

            short key_20 = key_1;
            key_1 = (short)(key_20 + 1);
            AddResultItem(key_20, 2703, 書類種別.申告書_簡易課税);

            short key_21 = key_1;
            key_1 = (short)(key_21 + 1);
            AddResultItem(key_21, 2704, 書類種別.申告書_簡易課税);

            short key_22 = key_1;
            key_1 = (short)(key_22 + 1);
            AddResultItem(key_22, 2705, 書類種別.申告書_簡易課税);

            short key_23 = key_1;
            key_1 = (short)(key_23 + 1);
            AddResultItem(key_23, 2706, 書類種別.申告書_簡易課税);

            short key_24 = key_1;
            key_1 = (short)(key_24 + 1);
            AddResultItem(key_24, 2707, 書類種別.申告書_簡易課税);

            short key_25 = key_1;
            key_1 = (short)(key_25 + 1);
            AddResultItem(key_25, 2708, 書類種別.申告書_簡易課税);

            short key_26 = key_1;
            key_1 = (short)(key_26 + 1);
            AddResultItem(key_26, 2709, 書類種別.申告書_簡易課税);

            short key_27 = key_1;
            key_1 = (short)(key_27 + 1);
            AddResultItem(key_27, 2710, 書類種別.申告書_簡易課税);

            short key_28 = key_1;
            key_1 = (short)(key_28 + 1);
            // The rounded totals 3601 to 3606, the adjusted ratios 3607 to 3611 and the flag 3614
            // follow. Changing this order shifts the key of every later item on the sheet.
            AddResultItem(key_28, 3601, 書類種別.申告書_簡易課税);

            short key_29 = key_1;
            key_1 = (short)(key_29 + 1);
            AddResultItem(key_29, 3602, 書類種別.申告書_簡易課税);

            short key_30 = key_1;
            key_1 = (short)(key_30 + 1);
            AddResultItem(key_30, 3603, 書類種別.申告書_簡易課税);

            short key_31 = key_1;
            key_1 = (short)(key_31 + 1);
            AddResultItem(key_31, 3604, 書類種別.申告書_簡易課税);

            short key_32 = key_1;
            key_1 = (short)(key_32 + 1);
            AddResultItem(key_32, 3605, 書類種別.申告書_簡易課税);

            short key_33 = key_1;
            key_1 = (short)(key_33 + 1);
            AddResultItem(key_33, 3606, 書類種別.申告書_簡易課税);

            short key_34 = key_1;
            key_1 = (short)(key_34 + 1);
            AddResultItem(key_34, 3607, 書類種別.申告書_簡易課税);

            short key_35 = key_1;
            key_1 = (short)(key_35 + 1);
            AddResultItem(key_35, 3608, 書類種別.申告書_簡易課税);

            short key_36 = key_1;
            key_1 = (short)(key_36 + 1);
            AddResultItem(key_36, 3609, 書類種別.申告書_簡易課税);

            short key_37 = key_1;
            key_1 = (short)(key_37 + 1);
            AddResultItem(key_37, 3610, 書類種別.申告書_簡易課税);

            short key_38 = key_1;
            key_1 = (short)(key_38 + 1);
            AddResultItem(key_38, 3611, 書類種別.申告書_簡易課税);

            short key_39 = key_1;
            key_1 = (short)(key_39 + 1);
            AddResultItem(key_39, 3614, 書類種別.申告書_簡易課税);

            // 第四表
            short key_40 = key_1;
            key_1 = (short)(key_40 + 1);
            // From here the main sheet takes the rate-specific rows 4, 11, 18, 7, 14 and 21 from
            // the top of CalculateCore, then 3612 and 3613.
            AddResultItem(key_40, 4, 書類種別.申告書_簡易課税);

            short key_41 = key_1;
            key_1 = (short)(key_41 + 1);
            AddResultItem(key_41, 11, 書類種別.申告書_簡易課税);

            short key_42 = key_1;
            key_1 = (short)(key_42 + 1);
            AddResultItem(key_42, 18, 書類種別.申告書_簡易課税);

            short key_43 = key_1;
            key_1 = (short)(key_43 + 1);
            AddResultItem(key_43, 7, 書類種別.申告書_簡易課税);

            short key_44 = key_1;
            key_1 = (short)(key_44 + 1);
            AddResultItem(key_44, 14, 書類種別.申告書_簡易課税);

            short key_45 = key_1;
            key_1 = (short)(key_45 + 1);
            AddResultItem(key_45, 21, 書類種別.申告書_簡易課税);

            short key_46 = key_1;
            key_1 = (short)(key_46 + 1);
            AddResultItem(key_46, 3612, 書類種別.申告書_簡易課税);

            short key_47 = key_1;
            key_1 = (short)(key_47 + 1);
            AddResultItem(key_47, 3613, 書類種別.申告書_簡易課税);


            // 【令和３年度税制改正】控除対象仕入税額計算 判定用
            short key_48 = key_1;
            key_1 = (short)(key_48 + 1);
            // This item is the 47th, which is the last one counted by check_1.
            AddResultItem(key_48, 3701, 書類種別.申告書_簡易課税);

            // CalcResult.ContainsOldTax, set during CalculateCore, chooses between the pair 付表４
            // and 付表５ー２ and the single 付表５ sheet. key_1 is reset to 1 at the start of each sheet
            // because each sheet has its own collection in InnerResult.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                // 付表４の出力 

                key_1 = 1;
                // The 付表４ local names skip suffixes such as 16, 19 and 20, but the keys run
                // without gaps from 1 to 51. That total matches check_2 in the old-rate branch of
                // the count check.
                short key_Yo04_6 = key_1;
                key_1 = (short)(key_Yo04_6 + 1);
                AddResultItem(key_Yo04_6, 4, 書類種別.付表４);

                short key_Yo04_7 = key_1;
                key_1 = (short)(key_Yo04_7 + 1);
                AddResultItem(key_Yo04_7, 11, 書類種別.付表４);

                short key_Yo04_8 = key_1;
                key_1 = (short)(key_Yo04_8 + 1);
                AddResultItem(key_Yo04_8, 18, 書類種別.付表４);

                short key_Yo04_9 = key_1;
                key_1 = (short)(key_Yo04_9 + 1);
                AddResultItem(key_Yo04_9, 22, 書類種別.付表４);

                short key_Yo04_10 = key_1;
                key_1 = (short)(key_Yo04_10 + 1);
                AddResultItem(key_Yo04_10, 7, 書類種別.付表４);

                short key_Yo04_11 = key_1;
                key_1 = (short)(key_Yo04_11 + 1);
                AddResultItem(key_Yo04_11, 14, 書類種別.付表４);

                short key_Yo04_12 = key_1;
                key_1 = (short)(key_Yo04_12 + 1);
                AddResultItem(key_Yo04_12, 21, 書類種別.付表４);

                short key_Yo04_13 = key_1;
                key_1 = (short)(key_Yo04_13 + 1);
                AddResultItem(key_Yo04_13, 23, 書類種別.付表４);

                short key_Yo04_14 = key_1;
                key_1 = (short)(key_Yo04_14 + 1);
                AddResultItem(key_Yo04_14, 205, 書類種別.付表４);

                short key_Yo04_15 = key_1;
                key_1 = (short)(key_Yo04_15 + 1);
                AddResultItem(key_Yo04_15, 206, 書類種別.付表４);


                short key_Yo04_17 = key_1;
                key_1 = (short)(key_Yo04_17 + 1);
                AddResultItem(key_Yo04_17, 207, 書類種別.付表４);

                short key_Yo04_18 = key_1;
                key_1 = (short)(key_Yo04_18 + 1);
                AddResultItem(key_Yo04_18, 208, 書類種別.付表４);

                short key_Yo04_21 = key_1;
                key_1 = (short)(key_Yo04_21 + 1);
                // The chosen deduction rows 2201 to 2204 are emitted before the return-tax rows
                // 102 to 108 and the D rows 201 to 204 that Table[2301] to Table[2304] add to
                // them.
                AddResultItem(key_Yo04_21, 2201, 書類種別.付表４);

                short key_Yo04_22 = key_1;
                key_1 = (short)(key_Yo04_22 + 1);
                AddResultItem(key_Yo04_22, 2202, 書類種別.付表４);

                short key_Yo04_23 = key_1;
                key_1 = (short)(key_Yo04_23 + 1);
                AddResultItem(key_Yo04_23, 2203, 書類種別.付表４);

                short key_Yo04_24 = key_1;
                key_1 = (short)(key_Yo04_24 + 1);
                AddResultItem(key_Yo04_24, 2204, 書類種別.付表４);


                short key_Yo04_26 = key_1;
                key_1 = (short)(key_Yo04_26 + 1);
                AddResultItem(key_Yo04_26, 102, 書類種別.付表４);

                short key_Yo04_28 = key_1;
                key_1 = (short)(key_Yo04_28 + 1);
                AddResultItem(key_Yo04_28, 104, 書類種別.付表４);

                short key_Yo04_30 = key_1;
                key_1 = (short)(key_Yo04_30 + 1);
                AddResultItem(key_Yo04_30, 106, 書類種別.付表４);

                short key_Yo04_32 = key_1;
                key_1 = (short)(key_Yo04_32 + 1);
                AddResultItem(key_Yo04_32, 108, 書類種別.付表４);

                short key_Yo04_33 = key_1;
                key_1 = (short)(key_Yo04_33 + 1);
                AddResultItem(key_Yo04_33, 201, 書類種別.付表４);

                short key_Yo04_34 = key_1;
                key_1 = (short)(key_Yo04_34 + 1);
                AddResultItem(key_Yo04_34, 202, 書類種別.付表４);

                short key_Yo04_35 = key_1;
                key_1 = (short)(key_Yo04_35 + 1);
                AddResultItem(key_Yo04_35, 203, 書類種別.付表４);

                short key_Yo04_36 = key_1;
                key_1 = (short)(key_Yo04_36 + 1);
                AddResultItem(key_Yo04_36, 204, 書類種別.付表４);

                short key_Yo04_40 = key_1;
                key_1 = (short)(key_Yo04_40 + 1);
                AddResultItem(key_Yo04_40, 2301, 書類種別.付表４);

                short key_Yo04_41 = key_1;
                key_1 = (short)(key_Yo04_41 + 1);
                AddResultItem(key_Yo04_41, 2302, 書類種別.付表４);

                short key_Yo04_42 = key_1;
                key_1 = (short)(key_Yo04_42 + 1);
                AddResultItem(key_Yo04_42, 2303, 書類種別.付表４);

                short key_Yo04_43 = key_1;
                key_1 = (short)(key_Yo04_43 + 1);
                AddResultItem(key_Yo04_43, 2304, 書類種別.付表４);

                short key_Yo04_47 = key_1;
                key_1 = (short)(key_Yo04_47 + 1);
                // The shortfall rows 2404 to 2407 come before the non-negative rows 2408 to 2411
                // and the signed total Table[2412].
                AddResultItem(key_Yo04_47, 2404, 書類種別.付表４);

                short key_Yo04_48 = key_1;
                key_1 = (short)(key_Yo04_48 + 1);
                AddResultItem(key_Yo04_48, 2405, 書類種別.付表４);

                short key_Yo04_49 = key_1;
                key_1 = (short)(key_Yo04_49 + 1);
                AddResultItem(key_Yo04_49, 2406, 書類種別.付表４);

                short key_Yo04_50 = key_1;
                key_1 = (short)(key_Yo04_50 + 1);
                AddResultItem(key_Yo04_50, 2407, 書類種別.付表４);

                short key_Yo04_51 = key_1;
                key_1 = (short)(key_Yo04_51 + 1);
                AddResultItem(key_Yo04_51, 2408, 書類種別.付表４);

                short key_Yo04_52 = key_1;
                key_1 = (short)(key_Yo04_52 + 1);
                AddResultItem(key_Yo04_52, 2409, 書類種別.付表４);

                short key_Yo04_53 = key_1;
                key_1 = (short)(key_Yo04_53 + 1);
                AddResultItem(key_Yo04_53, 2410, 書類種別.付表４);

                short key_Yo04_54 = key_1;
                key_1 = (short)(key_Yo04_54 + 1);
                AddResultItem(key_Yo04_54, 2411, 書類種別.付表４);

                short key_Yo04_55 = key_1;
                key_1 = (short)(key_Yo04_55 + 1);
                AddResultItem(key_Yo04_55, 2412, 書類種別.付表４);

                short key_Yo04_57 = key_1;
                key_1 = (short)(key_Yo04_57 + 1);
                // Rows 2501 to 2514 are emitted in ascending order, covering the old-rate figures,
                // the current-rate figures and the helper results of the last section.
                AddResultItem(key_Yo04_57, 2501, 書類種別.付表４);

                short key_Yo04_58 = key_1;
                key_1 = (short)(key_Yo04_58 + 1);
                AddResultItem(key_Yo04_58, 2502, 書類種別.付表４);

                short key_Yo04_59 = key_1;
                key_1 = (short)(key_Yo04_59 + 1);
                AddResultItem(key_Yo04_59, 2503, 書類種別.付表４);

                short key_Yo04_60 = key_1;
                key_1 = (short)(key_Yo04_60 + 1);
                AddResultItem(key_Yo04_60, 2504, 書類種別.付表４);

                short key_Yo04_61 = key_1;
                key_1 = (short)(key_Yo04_61 + 1);
                AddResultItem(key_Yo04_61, 2505, 書類種別.付表４);

                short key_Yo04_62 = key_1;
                key_1 = (short)(key_Yo04_62 + 1);
                AddResultItem(key_Yo04_62, 2506, 書類種別.付表４);

                short key_Yo04_63 = key_1;
                key_1 = (short)(key_Yo04_63 + 1);
                AddResultItem(key_Yo04_63, 2507, 書類種別.付表４);

                short key_Yo04_64 = key_1;
                key_1 = (short)(key_Yo04_64 + 1);
                AddResultItem(key_Yo04_64, 2508, 書類種別.付表４);

                short key_Yo04_65 = key_1;
                key_1 = (short)(key_Yo04_65 + 1);
                AddResultItem(key_Yo04_65, 2509, 書類種別.付表４);

                short key_Yo04_66 = key_1;
                key_1 = (short)(key_Yo04_66 + 1);
                AddResultItem(key_Yo04_66, 2510, 書類種別.付表４);

                short key_Yo04_67 = key_1;
                key_1 = (short)(key_Yo04_67 + 1);
                AddResultItem(key_Yo04_67, 2511, 書類種別.付表４);

                short key_Yo04_68 = key_1;
                key_1 = (short)(key_Yo04_68 + 1);
                AddResultItem(key_Yo04_68, 2512, 書類種別.付表４);

                short key_Yo04_69 = key_1;
                key_1 = (short)(key_Yo04_69 + 1);
                AddResultItem(key_Yo04_69, 2513, 書類種別.付表４);

                short key_Yo04_70 = key_1;
                key_1 = (short)(key_Yo04_70 + 1);
                AddResultItem(key_Yo04_70, 2514, 書類種別.付表４);

                // 201910新設

                // 付表５－２の出力

                key_1 = 1;

                short key_Yo5_2_1 = key_1;
                key_1 = (short)(key_Yo5_2_1 + 1);
                // 付表５ー２ receives 125 entries with keys 1 to 125, matching check_3. The order here
                // fixes which key each Table row lands on, so inserting a row shifts every later
                // key.
                AddResultItem(key_Yo5_2_1, 7, 書類種別.付表５ー２);

                short key_Yo5_2_2 = key_1;
                key_1 = (short)(key_Yo5_2_2 + 1);
                AddResultItem(key_Yo5_2_2, 14, 書類種別.付表５ー２);

                short key_Yo5_2_3 = key_1;
                key_1 = (short)(key_Yo5_2_3 + 1);
                AddResultItem(key_Yo5_2_3, 21, 書類種別.付表５ー２);

                short key_Yo5_2_4 = key_1;
                key_1 = (short)(key_Yo5_2_4 + 1);
                AddResultItem(key_Yo5_2_4, 23, 書類種別.付表５ー２);

                short key_Yo5_2_5 = key_1;
                key_1 = (short)(key_Yo5_2_5 + 1);
                AddResultItem(key_Yo5_2_5, 205, 書類種別.付表５ー２);

                short key_Yo5_2_6 = key_1;
                key_1 = (short)(key_Yo5_2_6 + 1);
                AddResultItem(key_Yo5_2_6, 206, 書類種別.付表５ー２);

                short key_Yo5_2_7 = key_1;
                key_1 = (short)(key_Yo5_2_7 + 1);
                AddResultItem(key_Yo5_2_7, 207, 書類種別.付表５ー２);

                short key_Yo5_2_8 = key_1;
                key_1 = (short)(key_Yo5_2_8 + 1);
                AddResultItem(key_Yo5_2_8, 208, 書類種別.付表５ー２);

                short key_Yo5_2_9 = key_1;
                key_1 = (short)(key_Yo5_2_9 + 1);
                AddResultItem(key_Yo5_2_9, 102, 書類種別.付表５ー２);

                short key_Yo5_2_10 = key_1;
                key_1 = (short)(key_Yo5_2_10 + 1);
                AddResultItem(key_Yo5_2_10, 104, 書類種別.付表５ー２);

                short key_Yo5_2_11 = key_1;
                key_1 = (short)(key_Yo5_2_11 + 1);
                AddResultItem(key_Yo5_2_11, 106, 書類種別.付表５ー２);

                short key_Yo5_2_12 = key_1;
                key_1 = (short)(key_Yo5_2_12 + 1);
                AddResultItem(key_Yo5_2_12, 108, 書類種別.付表５ー２);

                short key_Yo5_2_13 = key_1;
                key_1 = (short)(key_Yo5_2_13 + 1);
                // Table[1401] to Table[1404] are the floored tax-less-returns rows, emitted per
                // column before the ⑧ results 2801 to 2804.
                AddResultItem(key_Yo5_2_13, 1401, 書類種別.付表５ー２);

                short key_Yo5_2_14 = key_1;
                key_1 = (short)(key_Yo5_2_14 + 1);
                AddResultItem(key_Yo5_2_14, 1402, 書類種別.付表５ー２);

                short key_Yo5_2_15 = key_1;
                key_1 = (short)(key_Yo5_2_15 + 1);
                AddResultItem(key_Yo5_2_15, 1403, 書類種別.付表５ー２);

                short key_Yo5_2_16 = key_1;
                key_1 = (short)(key_Yo5_2_16 + 1);
                AddResultItem(key_Yo5_2_16, 1404, 書類種別.付表５ー２);

                short key_Yo5_2_17 = key_1;
                key_1 = (short)(key_Yo5_2_17 + 1);
                AddResultItem(key_Yo5_2_17, 2801, 書類種別.付表５ー２);

                short key_Yo5_2_18 = key_1;
                key_1 = (short)(key_Yo5_2_18 + 1);
                AddResultItem(key_Yo5_2_18, 2802, 書類種別.付表５ー２);

                short key_Yo5_2_19 = key_1;
                key_1 = (short)(key_Yo5_2_19 + 1);
                AddResultItem(key_Yo5_2_19, 2803, 書類種別.付表５ー２);

                short key_Yo5_2_20 = key_1;
                key_1 = (short)(key_Yo5_2_20 + 1);
                AddResultItem(key_Yo5_2_20, 2804, 書類種別.付表５ー２);

                short key_Yo5_2_21 = key_1;
                key_1 = (short)(key_Yo5_2_21 + 1);
                AddResultItem(key_Yo5_2_21, 3001, 書類種別.付表５ー２);

                short key_Yo5_2_22 = key_1;
                key_1 = (short)(key_Yo5_2_22 + 1);
                AddResultItem(key_Yo5_2_22, 3002, 書類種別.付表５ー２);

                short key_Yo5_2_23 = key_1;
                key_1 = (short)(key_Yo5_2_23 + 1);
                AddResultItem(key_Yo5_2_23, 3003, 書類種別.付表５ー２);

                short key_Yo5_2_24 = key_1;
                key_1 = (short)(key_Yo5_2_24 + 1);
                AddResultItem(key_Yo5_2_24, 3004, 書類種別.付表５ー２);

                short key_Yo5_2_25 = key_1;
                key_1 = (short)(key_Yo5_2_25 + 1);
                // Each industry contributes its four net-sales rows and its adjusted total ratio
                // (x08) here. The per-code ratios x05 to x07 are computed but not listed.
                AddResultItem(key_Yo5_2_25, 3101, 書類種別.付表５ー２);

                short key_Yo5_2_26 = key_1;
                key_1 = (short)(key_Yo5_2_26 + 1);
                AddResultItem(key_Yo5_2_26, 3102, 書類種別.付表５ー２);

                short key_Yo5_2_27 = key_1;
                key_1 = (short)(key_Yo5_2_27 + 1);
                AddResultItem(key_Yo5_2_27, 3103, 書類種別.付表５ー２);

                short key_Yo5_2_28 = key_1;
                key_1 = (short)(key_Yo5_2_28 + 1);
                AddResultItem(key_Yo5_2_28, 3104, 書類種別.付表５ー２);

                short key_Yo5_2_29 = key_1;
                key_1 = (short)(key_Yo5_2_29 + 1);
                AddResultItem(key_Yo5_2_29, 3108, 書類種別.付表５ー２);

                short key_Yo5_2_30 = key_1;
                key_1 = (short)(key_Yo5_2_30 + 1);
                AddResultItem(key_Yo5_2_30, 3201, 書類種別.付表５ー２);

                short key_Yo5_2_31 = key_1;
                key_1 = (short)(key_Yo5_2_31 + 1);
                AddResultItem(key_Yo5_2_31, 3202, 書類種別.付表５ー２);

                short key_Yo5_2_32 = key_1;
                key_1 = (short)(key_Yo5_2_32 + 1);
                AddResultItem(key_Yo5_2_32, 3203, 書類種別.付表５ー２);

                short key_Yo5_2_33 = key_1;
                key_1 = (short)(key_Yo5_2_33 + 1);
                AddResultItem(key_Yo5_2_33, 3204, 書類種別.付表５ー２);

                short key_Yo5_2_34 = key_1;
                key_1 = (short)(key_Yo5_2_34 + 1);
                AddResultItem(key_Yo5_2_34, 3208, 書類種別.付表５ー２);

                short key_Yo5_2_35 = key_1;
                key_1 = (short)(key_Yo5_2_35 + 1);
                AddResultItem(key_Yo5_2_35, 3301, 書類種別.付表５ー２);

                short key_Yo5_2_36 = key_1;
                key_1 = (short)(key_Yo5_2_36 + 1);
                AddResultItem(key_Yo5_2_36, 3302, 書類種別.付表５ー２);

                short key_Yo5_2_37 = key_1;
                key_1 = (short)(key_Yo5_2_37 + 1);
                AddResultItem(key_Yo5_2_37, 3303, 書類種別.付表５ー２);

                short key_Yo5_2_38 = key_1;
                key_1 = (short)(key_Yo5_2_38 + 1);
                AddResultItem(key_Yo5_2_38, 3304, 書類種別.付表５ー２);

                short key_Yo5_2_39 = key_1;
                key_1 = (short)(key_Yo5_2_39 + 1);
                AddResultItem(key_Yo5_2_39, 3308, 書類種別.付表５ー２);

                short key_Yo5_2_40 = key_1;
                key_1 = (short)(key_Yo5_2_40 + 1);
                AddResultItem(key_Yo5_2_40, 3401, 書類種別.付表５ー２);

                short key_Yo5_2_41 = key_1;
                key_1 = (short)(key_Yo5_2_41 + 1);
                AddResultItem(key_Yo5_2_41, 3402, 書類種別.付表５ー２);

                short key_Yo5_2_42 = key_1;
                key_1 = (short)(key_Yo5_2_42 + 1);
                AddResultItem(key_Yo5_2_42, 3403, 書類種別.付表５ー２);

                short key_Yo5_2_43 = key_1;
                key_1 = (short)(key_Yo5_2_43 + 1);
                AddResultItem(key_Yo5_2_43, 3404, 書類種別.付表５ー２);

                short key_Yo5_2_44 = key_1;
                key_1 = (short)(key_Yo5_2_44 + 1);
                AddResultItem(key_Yo5_2_44, 3408, 書類種別.付表５ー２);

                short key_Yo5_2_45 = key_1;
                key_1 = (short)(key_Yo5_2_45 + 1);
                AddResultItem(key_Yo5_2_45, 3501, 書類種別.付表５ー２);

                short key_Yo5_2_46 = key_1;
                key_1 = (short)(key_Yo5_2_46 + 1);
                AddResultItem(key_Yo5_2_46, 3502, 書類種別.付表５ー２);

                short key_Yo5_2_47 = key_1;
                key_1 = (short)(key_Yo5_2_47 + 1);
                AddResultItem(key_Yo5_2_47, 3503, 書類種別.付表５ー２);

                short key_Yo5_2_48 = key_1;
                key_1 = (short)(key_Yo5_2_48 + 1);
                AddResultItem(key_Yo5_2_48, 3504, 書類種別.付表５ー２);

                short key_Yo5_2_49 = key_1;
                key_1 = (short)(key_Yo5_2_49 + 1);
                AddResultItem(key_Yo5_2_49, 3508, 書類種別.付表５ー２);

                short key_Yo5_2_50 = key_1;
                key_1 = (short)(key_Yo5_2_50 + 1);
                // The all-industry tax totals 3005 to 3008 are emitted after every industry's
                // sales rows and before the industries' tax rows 3109 onward.
                AddResultItem(key_Yo5_2_50, 3005, 書類種別.付表５ー２);

                short key_Yo5_2_51 = key_1;
                key_1 = (short)(key_Yo5_2_51 + 1);
                AddResultItem(key_Yo5_2_51, 3006, 書類種別.付表５ー２);

                short key_Yo5_2_52 = key_1;
                key_1 = (short)(key_Yo5_2_52 + 1);
                AddResultItem(key_Yo5_2_52, 3007, 書類種別.付表５ー２);

                short key_Yo5_2_53 = key_1;
                key_1 = (short)(key_Yo5_2_53 + 1);
                AddResultItem(key_Yo5_2_53, 3008, 書類種別.付表５ー２);

                short key_Yo5_2_54 = key_1;
                key_1 = (short)(key_Yo5_2_54 + 1);
                AddResultItem(key_Yo5_2_54, 3109, 書類種別.付表５ー２);

                short key_Yo5_2_55 = key_1;
                key_1 = (short)(key_Yo5_2_55 + 1);
                AddResultItem(key_Yo5_2_55, 3110, 書類種別.付表５ー２);

                short key_Yo5_2_56 = key_1;
                key_1 = (short)(key_Yo5_2_56 + 1);
                AddResultItem(key_Yo5_2_56, 3111, 書類種別.付表５ー２);

                short key_Yo5_2_57 = key_1;
                key_1 = (short)(key_Yo5_2_57 + 1);
                AddResultItem(key_Yo5_2_57, 3112, 書類種別.付表５ー２);

                short key_Yo5_2_58 = key_1;
                key_1 = (short)(key_Yo5_2_58 + 1);
                AddResultItem(key_Yo5_2_58, 3209, 書類種別.付表５ー２);

                short key_Yo5_2_59 = key_1;
                key_1 = (short)(key_Yo5_2_59 + 1);
                AddResultItem(key_Yo5_2_59, 3210, 書類種別.付表５ー２);

                short key_Yo5_2_60 = key_1;
                key_1 = (short)(key_Yo5_2_60 + 1);
                AddResultItem(key_Yo5_2_60, 3211, 書類種別.付表５ー２);

                short key_Yo5_2_61 = key_1;
                key_1 = (short)(key_Yo5_2_61 + 1);
                AddResultItem(key_Yo5_2_61, 3212, 書類種別.付表５ー２);

                short key_Yo5_2_62 = key_1;
                key_1 = (short)(key_Yo5_2_62 + 1);
                AddResultItem(key_Yo5_2_62, 3309, 書類種別.付表５ー２);

                short key_Yo5_2_63 = key_1;
                key_1 = (short)(key_Yo5_2_63 + 1);
                AddResultItem(key_Yo5_2_63, 3310, 書類種別.付表５ー２);

                short key_Yo5_2_64 = key_1;
                key_1 = (short)(key_Yo5_2_64 + 1);
                AddResultItem(key_Yo5_2_64, 3311, 書類種別.付表５ー２);

                short key_Yo5_2_65 = key_1;
                key_1 = (short)(key_Yo5_2_65 + 1);
                AddResultItem(key_Yo5_2_65, 3312, 書類種別.付表５ー２);

                short key_Yo5_2_66 = key_1;
                key_1 = (short)(key_Yo5_2_66 + 1);
                AddResultItem(key_Yo5_2_66, 3409, 書類種別.付表５ー２);

                short key_Yo5_2_67 = key_1;
                key_1 = (short)(key_Yo5_2_67 + 1);
                AddResultItem(key_Yo5_2_67, 3410, 書類種別.付表５ー２);

                short key_Yo5_2_68 = key_1;
                key_1 = (short)(key_Yo5_2_68 + 1);
                AddResultItem(key_Yo5_2_68, 3411, 書類種別.付表５ー２);

                short key_Yo5_2_69 = key_1;
                key_1 = (short)(key_Yo5_2_69 + 1);
                AddResultItem(key_Yo5_2_69, 3412, 書類種別.付表５ー２);

                short key_Yo5_2_70 = key_1;
                key_1 = (short)(key_Yo5_2_70 + 1);
                AddResultItem(key_Yo5_2_70, 3509, 書類種別.付表５ー２);

                short key_Yo5_2_71 = key_1;
                key_1 = (short)(key_Yo5_2_71 + 1);
                AddResultItem(key_Yo5_2_71, 3510, 書類種別.付表５ー２);

                short key_Yo5_2_72 = key_1;
                key_1 = (short)(key_Yo5_2_72 + 1);
                AddResultItem(key_Yo5_2_72, 3511, 書類種別.付表５ー２);

                short key_Yo5_2_73 = key_1;
                key_1 = (short)(key_Yo5_2_73 + 1);
                AddResultItem(key_Yo5_2_73, 3512, 書類種別.付表５ー２);

                short key_Yo5_2_74 = key_1;
                key_1 = (short)(key_Yo5_2_74 + 1);
                // Then come ⑩ (1821 to 1824), the single-industry ⑬ picks (2901 to 2904), the pair
                // picks (2911 to 2950) and finally the general ⑬ picks (2101 to 2104).
                AddResultItem(key_Yo5_2_74, 1821, 書類種別.付表５ー２);

                short key_Yo5_2_75 = key_1;
                key_1 = (short)(key_Yo5_2_75 + 1);
                AddResultItem(key_Yo5_2_75, 1822, 書類種別.付表５ー２);

                short key_Yo5_2_76 = key_1;
                key_1 = (short)(key_Yo5_2_76 + 1);
                AddResultItem(key_Yo5_2_76, 1823, 書類種別.付表５ー２);

                short key_Yo5_2_77 = key_1;
                key_1 = (short)(key_Yo5_2_77 + 1);
                AddResultItem(key_Yo5_2_77, 1824, 書類種別.付表５ー２);

                short key_Yo5_2_78 = key_1;
                key_1 = (short)(key_Yo5_2_78 + 1);
                AddResultItem(key_Yo5_2_78, 2901, 書類種別.付表５ー２);

                short key_Yo5_2_79 = key_1;
                key_1 = (short)(key_Yo5_2_79 + 1);
                AddResultItem(key_Yo5_2_79, 2902, 書類種別.付表５ー２);

                short key_Yo5_2_80 = key_1;
                key_1 = (short)(key_Yo5_2_80 + 1);
                AddResultItem(key_Yo5_2_80, 2903, 書類種別.付表５ー２);

                short key_Yo5_2_81 = key_1;
                key_1 = (short)(key_Yo5_2_81 + 1);
                AddResultItem(key_Yo5_2_81, 2904, 書類種別.付表５ー２);

                short key_Yo5_2_82 = key_1;
                key_1 = (short)(key_Yo5_2_82 + 1);
                AddResultItem(key_Yo5_2_82, 2911, 書類種別.付表５ー２);

                short key_Yo5_2_83 = key_1;
                key_1 = (short)(key_Yo5_2_83 + 1);
                AddResultItem(key_Yo5_2_83, 2912, 書類種別.付表５ー２);

                short key_Yo5_2_84 = key_1;
                key_1 = (short)(key_Yo5_2_84 + 1);
                AddResultItem(key_Yo5_2_84, 2913, 書類種別.付表５ー２);

                short key_Yo5_2_85 = key_1;
                key_1 = (short)(key_Yo5_2_85 + 1);
                AddResultItem(key_Yo5_2_85, 2914, 書類種別.付表５ー２);

                short key_Yo5_2_86 = key_1;
                key_1 = (short)(key_Yo5_2_86 + 1);
                AddResultItem(key_Yo5_2_86, 2915, 書類種別.付表５ー２);

                short key_Yo5_2_87 = key_1;
                key_1 = (short)(key_Yo5_2_87 + 1);
                AddResultItem(key_Yo5_2_87, 2916, 書類種別.付表５ー２);

                short key_Yo5_2_88 = key_1;
                key_1 = (short)(key_Yo5_2_88 + 1);
                AddResultItem(key_Yo5_2_88, 2917, 書類種別.付表５ー２);

                short key_Yo5_2_89 = key_1;
                key_1 = (short)(key_Yo5_2_89 + 1);
                AddResultItem(key_Yo5_2_89, 2918, 書類種別.付表５ー２);

                short key_Yo5_2_90 = key_1;
                key_1 = (short)(key_Yo5_2_90 + 1);
                AddResultItem(key_Yo5_2_90, 2919, 書類種別.付表５ー２);

                short key_Yo5_2_91 = key_1;
                key_1 = (short)(key_Yo5_2_91 + 1);
                AddResultItem(key_Yo5_2_91, 2920, 書類種別.付表５ー２);

                short key_Yo5_2_92 = key_1;
                key_1 = (short)(key_Yo5_2_92 + 1);
                AddResultItem(key_Yo5_2_92, 2921, 書類種別.付表５ー２);

                short key_Yo5_2_93 = key_1;
                key_1 = (short)(key_Yo5_2_93 + 1);
                AddResultItem(key_Yo5_2_93, 2922, 書類種別.付表５ー２);

                short key_Yo5_2_94 = key_1;
                key_1 = (short)(key_Yo5_2_94 + 1);
                AddResultItem(key_Yo5_2_94, 2923, 書類種別.付表５ー２);

                short key_Yo5_2_95 = key_1;
                key_1 = (short)(key_Yo5_2_95 + 1);
                AddResultItem(key_Yo5_2_95, 2924, 書類種別.付表５ー２);

                short key_Yo5_2_96 = key_1;
                key_1 = (short)(key_Yo5_2_96 + 1);
                AddResultItem(key_Yo5_2_96, 2925, 書類種別.付表５ー２);

                short key_Yo5_2_97 = key_1;
                key_1 = (short)(key_Yo5_2_97 + 1);
                AddResultItem(key_Yo5_2_97, 2926, 書類種別.付表５ー２);

                short key_Yo5_2_98 = key_1;
                key_1 = (short)(key_Yo5_2_98 + 1);
                AddResultItem(key_Yo5_2_98, 2927, 書類種別.付表５ー２);

                short key_Yo5_2_99 = key_1;
                key_1 = (short)(key_Yo5_2_99 + 1);
                AddResultItem(key_Yo5_2_99, 2928, 書類種別.付表５ー２);

                short key_Yo5_2_100 = key_1;
                key_1 = (short)(key_Yo5_2_100 + 1);
                AddResultItem(key_Yo5_2_100, 2929, 書類種別.付表５ー２);

                short key_Yo5_2_101 = key_1;
                key_1 = (short)(key_Yo5_2_101 + 1);
                AddResultItem(key_Yo5_2_101, 2930, 書類種別.付表５ー２);

                short key_Yo5_2_102 = key_1;
                key_1 = (short)(key_Yo5_2_102 + 1);
                AddResultItem(key_Yo5_2_102, 2931, 書類種別.付表５ー２);

                short key_Yo5_2_103 = key_1;
                key_1 = (short)(key_Yo5_2_103 + 1);
                AddResultItem(key_Yo5_2_103, 2932, 書類種別.付表５ー２);

                short key_Yo5_2_104 = key_1;
                key_1 = (short)(key_Yo5_2_104 + 1);
                AddResultItem(key_Yo5_2_104, 2933, 書類種別.付表５ー２);

                short key_Yo5_2_105 = key_1;
                key_1 = (short)(key_Yo5_2_105 + 1);
                AddResultItem(key_Yo5_2_105, 2934, 書類種別.付表５ー２);

                short key_Yo5_2_106 = key_1;
                key_1 = (short)(key_Yo5_2_106 + 1);
                AddResultItem(key_Yo5_2_106, 2935, 書類種別.付表５ー２);

                short key_Yo5_2_107 = key_1;
                key_1 = (short)(key_Yo5_2_107 + 1);
                AddResultItem(key_Yo5_2_107, 2936, 書類種別.付表５ー２);

                short key_Yo5_2_108 = key_1;
                key_1 = (short)(key_Yo5_2_108 + 1);
                AddResultItem(key_Yo5_2_108, 2937, 書類種別.付表５ー２);

                short key_Yo5_2_109 = key_1;
                key_1 = (short)(key_Yo5_2_109 + 1);
                AddResultItem(key_Yo5_2_109, 2938, 書類種別.付表５ー２);

                short key_Yo5_2_110 = key_1;
                key_1 = (short)(key_Yo5_2_110 + 1);
                AddResultItem(key_Yo5_2_110, 2939, 書類種別.付表５ー２);

                short key_Yo5_2_111 = key_1;
                key_1 = (short)(key_Yo5_2_111 + 1);
                AddResultItem(key_Yo5_2_111, 2940, 書類種別.付表５ー２);

                short key_Yo5_2_112 = key_1;
                key_1 = (short)(key_Yo5_2_112 + 1);
                AddResultItem(key_Yo5_2_112, 2941, 書類種別.付表５ー２);

                short key_Yo5_2_113 = key_1;
                key_1 = (short)(key_Yo5_2_113 + 1);
                AddResultItem(key_Yo5_2_113, 2942, 書類種別.付表５ー２);

                short key_Yo5_2_114 = key_1;
                key_1 = (short)(key_Yo5_2_114 + 1);
                AddResultItem(key_Yo5_2_114, 2943, 書類種別.付表５ー２);

                short key_Yo5_2_115 = key_1;
                key_1 = (short)(key_Yo5_2_115 + 1);
                AddResultItem(key_Yo5_2_115, 2944, 書類種別.付表５ー２);

                short key_Yo5_2_116 = key_1;
                key_1 = (short)(key_Yo5_2_116 + 1);
                AddResultItem(key_Yo5_2_116, 2945, 書類種別.付表５ー２);

                short key_Yo5_2_117 = key_1;
                key_1 = (short)(key_Yo5_2_117 + 1);
                AddResultItem(key_Yo5_2_117, 2946, 書類種別.付表５ー２);

                short key_Yo5_2_118 = key_1;
                key_1 = (short)(key_Yo5_2_118 + 1);
                AddResultItem(key_Yo5_2_118, 2947, 書類種別.付表５ー２);

                short key_Yo5_2_119 = key_1;
                key_1 = (short)(key_Yo5_2_119 + 1);
                AddResultItem(key_Yo5_2_119, 2948, 書類種別.付表５ー２);

                short key_Yo5_2_120 = key_1;
                key_1 = (short)(key_Yo5_2_120 + 1);
                AddResultItem(key_Yo5_2_120, 2949, 書類種別.付表５ー２);

                short key_Yo5_2_121 = key_1;
                key_1 = (short)(key_Yo5_2_121 + 1);
                AddResultItem(key_Yo5_2_121, 2950, 書類種別.付表５ー２);

                short key_Yo5_2_122 = key_1;
                key_1 = (short)(key_Yo5_2_122 + 1);
                AddResultItem(key_Yo5_2_122, 2101, 書類種別.付表５ー２);

                short key_Yo5_2_123 = key_1;
                key_1 = (short)(key_Yo5_2_123 + 1);
                AddResultItem(key_Yo5_2_123, 2102, 書類種別.付表５ー２);

                short key_Yo5_2_124 = key_1;
                key_1 = (short)(key_Yo5_2_124 + 1);
                AddResultItem(key_Yo5_2_124, 2103, 書類種別.付表５ー２);

                short key_Yo5_2_125 = key_1;
                key_1 = (short)(key_Yo5_2_125 + 1);
                AddResultItem(key_Yo5_2_125, 2104, 書類種別.付表５ー２);
            }
            else
            {
                // 付表５の出力

                key_1 = 1;

                short key_86 = key_1;
                key_1 = (short)(key_86 + 1);
                // The 付表５ branch lists 35 rows, all from the fourth (total) column, with keys 1 to
                // 35. That total matches check_2 in the else branch of the count check.
                AddResultItem(key_86, 23, 書類種別.付表５);

                short key_87 = key_1;
                key_1 = (short)(key_87 + 1);
                AddResultItem(key_87, 208, 書類種別.付表５);

                short key_88 = key_1;
                key_1 = (short)(key_88 + 1);
                AddResultItem(key_88, 108, 書類種別.付表５);

                short key_89 = key_1;
                key_1 = (short)(key_89 + 1);
                AddResultItem(key_89, 1404, 書類種別.付表５);

                short key_90 = key_1;
                key_1 = (short)(key_90 + 1);
                AddResultItem(key_90, 2804, 書類種別.付表５);

                short key_91 = key_1;
                key_1 = (short)(key_91 + 1);
                AddResultItem(key_91, 3004, 書類種別.付表５);

                short key_92 = key_1;
                key_1 = (short)(key_92 + 1);
                AddResultItem(key_92, 3104, 書類種別.付表５);

                short key_93 = key_1;
                key_1 = (short)(key_93 + 1);
                AddResultItem(key_93, 3204, 書類種別.付表５);

                short key_94 = key_1;
                key_1 = (short)(key_94 + 1);
                AddResultItem(key_94, 3304, 書類種別.付表５);

                short key_95 = key_1;
                key_1 = (short)(key_95 + 1);
                AddResultItem(key_95, 3404, 書類種別.付表５);

                short key_96 = key_1;
                key_1 = (short)(key_96 + 1);
                AddResultItem(key_96, 3504, 書類種別.付表５);

                short key_97 = key_1;
                key_1 = (short)(key_97 + 1);
                AddResultItem(key_97, 3108, 書類種別.付表５);

                short key_98 = key_1;
                key_1 = (short)(key_98 + 1);
                AddResultItem(key_98, 3208, 書類種別.付表５);

                short key_99 = key_1;
                key_1 = (short)(key_99 + 1);
                AddResultItem(key_99, 3308, 書類種別.付表５);

                short key_100 = key_1;
                key_1 = (short)(key_100 + 1);
                AddResultItem(key_100, 3408, 書類種別.付表５);

                short key_101 = key_1;
                key_1 = (short)(key_101 + 1);
                AddResultItem(key_101, 3508, 書類種別.付表５);

                short key_102 = key_1;
                key_1 = (short)(key_102 + 1);
                AddResultItem(key_102, 3008, 書類種別.付表５);

                short key_103 = key_1;
                key_1 = (short)(key_103 + 1);
                AddResultItem(key_103, 3112, 書類種別.付表５);

                short key_104 = key_1;
                key_1 = (short)(key_104 + 1);
                AddResultItem(key_104, 3212, 書類種別.付表５);

                short key_105 = key_1;
                key_1 = (short)(key_105 + 1);
                AddResultItem(key_105, 3312, 書類種別.付表５);

                short key_106 = key_1;
                key_1 = (short)(key_106 + 1);
                AddResultItem(key_106, 3412, 書類種別.付表５);

                short key_107 = key_1;
                key_1 = (short)(key_107 + 1);
                AddResultItem(key_107, 3512, 書類種別.付表５);

                short key_108 = key_1;
                key_1 = (short)(key_108 + 1);
                // As on 付表５ー２, ⑩ precedes the single-industry pick, the fourth-column row of each
                // pair group and the general ⑬ pick Table[2104].
                AddResultItem(key_108, 1824, 書類種別.付表５);

                short key_109 = key_1;
                key_1 = (short)(key_109 + 1);
                AddResultItem(key_109, 2904, 書類種別.付表５);

                short key_110 = key_1;
                key_1 = (short)(key_110 + 1);
                AddResultItem(key_110, 2914, 書類種別.付表５);

                short key_111 = key_1;
                key_1 = (short)(key_111 + 1);
                AddResultItem(key_111, 2918, 書類種別.付表５);

                short key_112 = key_1;
                key_1 = (short)(key_112 + 1);
                AddResultItem(key_112, 2922, 書類種別.付表５);

                short key_113 = key_1;
                key_1 = (short)(key_113 + 1);
                AddResultItem(key_113, 2926, 書類種別.付表５);

                short key_114 = key_1;
                key_1 = (short)(key_114 + 1);
                AddResultItem(key_114, 2930, 書類種別.付表５);

                short key_115 = key_1;
                key_1 = (short)(key_115 + 1);
                AddResultItem(key_115, 2934, 書類種別.付表５);

                short key_116 = key_1;
                key_1 = (short)(key_116 + 1);
                AddResultItem(key_116, 2938, 書類種別.付表５);

                short key_117 = key_1;
                key_1 = (short)(key_117 + 1);
                AddResultItem(key_117, 2942, 書類種別.付表５);

                short key_118 = key_1;
                key_1 = (short)(key_118 + 1);
                AddResultItem(key_118, 2946, 書類種別.付表５);

                short key_119 = key_1;
                key_1 = (short)(key_119 + 1);
                AddResultItem(key_119, 2950, 書類種別.付表５);

                short key_120 = key_1;
                key_1 = (short)(key_120 + 1);
                AddResultItem(key_120, 2104, 書類種別.付表５);

            }
        }
        #endregion

        #region オーバーライド[確認]
        protected override void ConvertResult_ProgramingMissCheck()
        {
            //書類のデータ数があっているか確認
            int check_1 = 47;

            // The expected counts are hard-coded and must change together with the AddResultItem
            // calls in ConvertResultCore. SheetDataCountCheck compares each collected count
            // against them.
            CalculatorBase.SheetDataCountCheck(
                "[申告書(簡易課税)]",
                InnerResult.Results_申告書.Count,
                check_1);


            // 旧税率の有無判定により確認
            int check_2;

            int check_3;

            // The sheets checked follow the same ContainsOldTax branch as ConvertResultCore. 付表５
            // is not checked when old-rate data exists, and 付表４ and 付表５ー２ are not checked
            // otherwise.
            if (CalcResult.ContainsOldTax == 旧税率の有無.旧税率データあり)
            {
                // 付表４
                check_2 = 51;
                // 付表５-(２)
                check_3 = 125;

                //書類のデータ数があっているか確認
                CalculatorBase.SheetDataCountCheck(
                    "[付表４]",
                    InnerResult.Results_付表４.Count,
                    check_2);

                //書類のデータ数があっているか確認
                CalculatorBase.SheetDataCountCheck(
                    "[付表５-(２)]",
                    InnerResult.Results_付表５ー２.Count,
                    check_3);
            }
            else
            {
                // 付表５
                check_2 = 35;

                //書類のデータ数があっているか確認
                CalculatorBase.SheetDataCountCheck(
                    "[付表５]",
                    InnerResult.Results_付表５.Count,
                    check_2);
            }
        }
        #endregion

        #region オーバーライド
        /// <summary>
        /// 結果を追加する
        /// </summary>
        /// <param name="resultKey">キー</param>
        /// <param name="value">値</param>
        /// <param name="sheetType">データの所属書類</param>
        protected override void AddResultCore(short resultKey, decimal? value, 書類種別 sheetType)
        {
            // Each value goes to the collection for its sheet through InnerResult, which creates
            // the result object on first use. Any sheet type outside these four throws
            // ArgumentException naming the sheetType parameter.
            switch (sheetType)
            {
                case 書類種別.申告書_簡易課税:
                    InnerResult.Results_申告書.Add(resultKey, value);
                    break;
                case 書類種別.付表５:
                    InnerResult.Results_付表５.Add(resultKey, value);
                    break;
                case 書類種別.付表４:
                    InnerResult.Results_付表４.Add(resultKey, value);
                    break;
                case 書類種別.付表５ー２:
                    InnerResult.Results_付表５ー２.Add(resultKey, value);
                    break;
                default:
                    throw new ArgumentException("不正な申告書の書類種別が指定されました", "sheetType");
            }
        }
        /// <summary>
        /// For 業種区分.合計, the override sums the five industry values from the base class through
        /// Operator.SafeAdd. Any other category, including the default 指定なし, goes straight to the
        /// base.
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
                    base.Get_税抜金額(code, 業種区分.第５業種));
            }
            else
            {
                return base.Get_税抜金額(code, category);
            }
        }

        /// <summary>
        /// Same pattern for stacked tax. Only the B1 total in Table[6] and the per-industry B1 rows
        /// call this one directly.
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
                    base.Get_積上消費税額(code, 業種区分.第５業種));
            }
            else
            {
                return base.Get_積上消費税額(code, category);
            }
        }

        /// <summary>
        /// This tax-included variant serves 事業区分別取引の有無 and the F0 and H0 reads of Table[1304], with
        /// the same 合計 summing rule.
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
                    base.Get_税込金額(code, 業種区分.第５業種));
            }
            else
            {
                return base.Get_税込金額(code, category);
            }
        }
        #endregion

        #region 【仕様変更 2015年度】
        /// <summary>
        /// 複数事業の特例計算の判定処理
        /// </summary>
        /// <param name="key1">加算対象キー1</param>
        /// <param name="key2">加算対象キー2</param>
        /// <param name="key3">比較対象キー</param>
        /// <returns>true=特例計算を行う、false=特例計算は行わない</returns>
        private bool Match_複数事業の特例計算(short key1, short key2, short key3)
        {
            #region ローカル定数の定義
            // The qualifying share is 0.75, and reaching it exactly counts, since the test is
            // greater-or-equal.
            decimal para_1 = 0.75m;
            #endregion

            // 課税売上割合が取れない場合がある（すべて課税取引がない場合など）場合に抜けとする
            if (!Table[key3].HasValue)
            {
                // A missing or zero Table[key3] returns false before any division. A period
                // without net taxable sales therefore never reaches Operator.SafeDiv with a zero
                // divisor.
                return false;
            }

            if (Table[key3, State.IsZero])
            {
                return false;
            }

            // For example, key1 and key2 values of 600 and 200 over Table[1354] = 1000 give 0.8,
            // which qualifies; 500 and 200 give 0.7, which does not.
            if (Operator.GreaterThanOrEqual(Operator.SafeDiv(Operator.SafeAdd(Table[key1], Table[key2]), Table[key3]), para_1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 複数事業の特例計算による控除対象仕入税額 ・・・ ⑫
        /// </summary>
        /// <param name="key1">置換キー</param>
        /// <param name="key2">パーセント値対象キー</param>
        /// <param name="per1">パーセント値</param>
        /// <param name="key3">パーセント値対象キー</param>
        /// <param name="key4">パーセント値対象キー</param>
        /// <param name="per2">パーセント値</param>
        /// <param name="key5">除算値</param>
        private decimal? Calc_複数事業の特例計算(short key1, short key2, short per1, short key3, short key4, short per2, short key5)
        {
            // calc1 applies per1 to the first industry's row. calc2 applies per2 to the column
            // total minus that same row (key3 minus key4), which is how the remaining industries
            // are handled. Neither step uses a rounding helper.
            decimal? calc1 = Operator.CalcPercent(Table[key2], per1);
            decimal? calc2 = Operator.CalcPercent(Operator.SafeSub(Table[key3], Table[key4]), per2);

            // Operator.CalcForDec receives key1's row, the combined amount and key5's row, with
            // the same argument shape as the ⑩ helper.
            return Operator.CalcForDec(Table[key1], Operator.SafeAdd(calc1, calc2), Table[key5]);
        }

        /// <summary>
        /// 複数事業の特例計算_単一業種のみによる控除対象仕入税額 ・・・ ⑪
        /// </summary>
        /// <param name="key1">行キー</param>
        /// <param name="key2">行判定キー</param>
        /// <param name="key3">判定キー</param>
        /// <param name="per1">パーセント値</param>
        /// <returns></returns>
        private decimal? Calc_複数事業の特例計算_単一業種のみ(short key1, short key2, short key3, short per1)
        {
            #region ローカル定数の定義
            decimal para_1 = 0.75m;
            int para_2 = 2;
            #endregion

            // key1 names a ratio row and key2 the industry-count row. Both must reach their
            // thresholds, 0.75 and 2, or null is returned.
            if (Operator.GreaterThanOrEqual(Table[key1], para_1) && Operator.GreaterThanOrEqual(Table[key2], para_2))
            {
                // The rounding-down percentage helper is used here, as in ⑧, unlike the plain
                // CalcPercent of ⑨ and ⑫.
                return Operator.CalcPercentRoundDown(Table[key3], per1);
            }
            return null;
        }

        /// <summary>
        /// 複数事業の原則計算による控除対象仕入税額 ・・・ ⑩
        /// </summary>
        /// <param name="key1">行キー</param>
        /// <param name="key2">判定キー ④-1_第１種事業並行計算⑨</param>
        /// <param name="key3">判定キー ④-3_第２種事業並行計算⑨</param>
        /// <param name="key4">判定キー ④-5_第３種事業並行計算⑨</param>
        /// <param name="key5">判定キー ④-7_第４種事業並行計算⑨</param>
        /// <param name="key6">判定キー ④-9_第５種事業並行計算⑨</param>
        /// <param name="key7">判定キー ⑤みなし仕入率計算後消費税額等事業区分別合計額</param>
        /// <returns></returns>
        private decimal? Calc_複数事業の原則計算による控除対象仕入税額(short key1, short key2, short key3, short key4, short key5, short key6, short key7)
        {
            // Adds the five ⑨ products of one column, then hands the column's tax row key1, that
            // sum and the column total key7 to Operator.CalcForDec.
            decimal? calcPram = Operator.SafeAdd(Table[key2], Table[key3], Table[key4], Table[key5], Table[key6]);
            return Operator.CalcForDec(Table[key1], calcPram, Table[key7]);
        }

        /// <summary>
        /// 専業者の控除対象仕入税額 ⑧
        /// </summary>
        /// <param name="key1">判定キー</param>
        /// <param name="key2">判定キー</param>
        /// <param name="key3">パーセント値対象キー</param>
        /// <param name="per1">パーセント値</param>
        /// <returns></returns>
        private decimal? Calc_専業者の控除対象仕入税額(short key1, short key2, short key3, short per1)
        {
            #region ローカル定数の定義
            int para_1 = 1;
            #endregion

            // The industry count is read directly from Table[1695] rather than passed in, so this
            // helper depends on ⑦'s counting having run first. Equality of key1 and key2, an
            // industry's figure against the all-industry total, decides which industry's rows get
            // values.
            if (Operator.SafeEquals(Table[1695], para_1) &&
                Operator.SafeEquals(Table[key1], Table[key2]))
            {
                decimal? value987 = Operator.CalcPercentRoundDown(Table[key3], per1);
                return value987;
            }
            // Any multi-industry case, or an industry whose figure differs from the total, gives
            // null. The single-value picks of 2201 and 2801 rely on that null.
            return null;
        }

        /// <summary>
        /// 事業の種類の数を数えて返却する処理
        /// </summary>
        /// <param name="keys">加算対象のKey群</param>
        /// <returns>事業の種類の数</returns>
        private int GetCount_営む事業の種類の数(params short[] keys)
        {
            // Counts keys whose values pass Operator.HasValueNotZero, so a 0 flag from 事業区分別取引の有無
            // is not counted. For example, flags 1, 0, 1, 0 and 0 give 2.
            int count = 0;
            foreach (var key in keys)
            {
                if (Operator.HasValueNotZero(Table[key]))
                {
                    count++;
                }
            }

            return count;
        }

        private decimal? Calc_合計金額(short key1, short key2, short key3, short key4, short key5, short key6)
        {
            // Both triples go through SafeAdd before the single subtraction, and only the overall
            // result is floored. A surplus in one code can therefore offset a deficit in another.
            decimal? a = Operator.SafeAdd(Table[key1], Table[key2], Table[key3]);
            decimal? b = Operator.SafeAdd(Table[key4], Table[key5], Table[key6]);

            return Operator.MinusIsZero(Operator.SafeSub(a, b));
        }

        private decimal? Calc_課税売上高or消費税額(short key1)
        {
            #region ローカル定数の定義
            int para_1 = 2;
            #endregion

            // This is the shared gate for the sheet copy rows: when Table[1695] is below 2, the
            // copied row becomes null.
            if (Operator.GreaterThanOrEqual(Table[1695], para_1))
            {
                return Table[key1];
            }
            return null;
        }

        private decimal? Calc_売上割合(short key1)
        {
            #region ローカル定数の定義
            int para_1 = 2;
            #endregion

            if (Operator.GreaterThanOrEqual(Table[1695], para_1))
            {
                return Operator.HundredfoldRoundDownDigith1(Table[key1]);
            }
            return null;
        }

        private decimal? Calc_売上割合_調整あり(short key1)
        {
            // AdjustPercent receives the converted ratio, or null when the Table[1695] gate of
            // Calc_売上割合 fails.
            return Operator.AdjustPercent(Calc_売上割合(key1));
        }

        private decimal? SafeSub_MinusIsZero(short key1, short key2)
        {
            // Used only by the parallel tax blocks, so their per-code rows are floored while the
            // sales blocks' per-code rows are not.
            return Operator.MinusIsZero(Operator.SafeSub(Table[key1], Table[key2]));
        }

        private decimal? MaxExistData(params short[] keys)
        {
            // Skips keys without a value and keeps the largest of the rest by
            // Operator.GreaterThan; with no value at all the result is null. Rows 1691 to 1694 are
            // always assigned an int count, so for them this is the plain maximum.
            decimal? output = default(decimal?);
            foreach (var key in keys)
            {
                if (Table[key].HasValue)
                {
                    var val = Table[key].Value;

                    if (!output.HasValue)
                    {
                        output = val;
                    }
                    else if (Operator.GreaterThan(val, output))
                    {
                        output = val;
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// 存在した金額を一項目化して返却する処理
        /// </summary>
        /// <param name="keys">一項目化する対象</param>
        /// <returns>一項目化したもの、存在しない場合はnull</returns>
        private decimal? 金額が存在するものがあればその金額_全てに存在しない場合はnull(params short[] keys)
        {
            #region ローカル定数の定義
            // The message names the three row groups whose calls go through this helper.
            var error = "2201～2204 または、2801～2804 または、2901～2904で複数の値がありました。";
            #endregion

            decimal? output = default(decimal?);
            foreach (var key in keys)
            {
                if (Table[key].HasValue)
                {
                    // A second key with a value throws instead of picking one, which enforces that
                    // the listed rows are mutually exclusive. An all-null set returns null.
                    if (output.HasValue)
                    {
                        throw new TaxCalcException(error);
                    }

                    output = Table[key].Value;
                }
            }
            return output;
        }

        /// <summary>
        /// 事業区分別取引の有無判定処理
        /// </summary>
        /// <param name="code1">積上金額の金額種類コード</param>
        /// <param name="code2">割戻し金額の金額種類コード</param>
        /// <param name="category">業種区分</param>
        /// <returns>変換した結果</returns>
        private decimal 事業区分別取引の有無(string code1, string code2, 業種区分 category)
        {
            decimal? value1_1 = Get_税込金額(code1, category);
            decimal? value1_2 = Get_税込金額(code2, category);


            // Goes through the overridden Get_税込金額, but CalculateCore passes single industries
            // only. A value of zero counts as no transaction, as does a missing one.
            if (Operator.HasValueNotZero(value1_1) || Operator.HasValueNotZero(value1_2))
            {
                return 1;
            }


            return 0;
        }

        /// <summary>
        /// 事業区分別取引の有無判定処理
        /// </summary>
        /// <param name="key1">1番目のKey</param>
        /// <param name="key2">2番目のKey</param>
        /// <param name="key3">3番目のKey</param>
        /// <returns>判定結果</returns>
        private decimal 事業区分別取引の有無(short key1, short key2, short key3)
        {
            // Returns 1 if any of the three Table rows passes HasValueNotZero. It folds the three
            // code flags of one industry into a single flag.
            if (Operator.HasValueNotZero(Table[key1]) || Operator.HasValueNotZero(Table[key2]) || Operator.HasValueNotZero(Table[key3]))
            {
                return 1;
            }


            return 0;
        }

        /// <summary>
        /// 【201906対応】④-3 2091
        /// </summary>
        /// <returns>結果</returns>
        private decimal? Calc2091()
        {
            // 検索に使うKeyとValueの組合せ
            var calcItemList = new List<CalcItem>();

            // No.4  ④-1第１種事業並行計算ー⑩
            calcItemList.Add(new CalcItem() { Key_X = 1824, Key_Y1 = 1822, Key_Y2 = 1823, Value_Z = 1 });
            // No.5  ④-1第１種事業並行計算ー⑪-a
            calcItemList.Add(new CalcItem() { Key_X = 1904, Key_Y1 = 1902, Key_Y2 = 1903, Value_Z = 11 });
            // No.6  ④-1第１種事業並行計算ー⑪-b
            calcItemList.Add(new CalcItem() { Key_X = 1908, Key_Y1 = 1906, Key_Y2 = 1907, Value_Z = 12 });
            // No.7  【そのまま】④-1第１種事業並行計算ー⑪-c（⑪で⑤③の特例による金額を控除）
            calcItemList.Add(new CalcItem() { Key_X = 1912, Key_Y1 = 1910, Key_Y2 = 1911, Value_Z = 13 });
            // No.8  【そのまま】④-1第１種事業並行計算ー⑪-d（⑪で⑤③の特例による金額を控除）
            calcItemList.Add(new CalcItem() { Key_X = 1916, Key_Y1 = 1914, Key_Y2 = 1915, Value_Z = 14 });
            // No.9  【そのまま】④-1第１種事業並行計算ー⑪-e（⑪で⑤③の特例による金額を控除）
            calcItemList.Add(new CalcItem() { Key_X = 1920, Key_Y1 = 1918, Key_Y2 = 1919, Value_Z = 15 });

            // No.10 ④-3第２種事業並行計算ー⑩
            calcItemList.Add(new CalcItem() { Key_X = 2004, Key_Y1 = 2002, Key_Y2 = 2003, Value_Z = 21 });
            // No.11 【そのまま】④-3第２種事業並行計算ー⑩-b⑨④の特例による金額から）
            calcItemList.Add(new CalcItem() { Key_X = 2008, Key_Y1 = 2006, Key_Y2 = 2007, Value_Z = 22 });
            // No.12 ④-3第２種事業並行計算ー⑪-c
            calcItemList.Add(new CalcItem() { Key_X = 2012, Key_Y1 = 2010, Key_Y2 = 2011, Value_Z = 23 });
            // No.13 ④-3第２種事業並行計算ー⑪-d
            calcItemList.Add(new CalcItem() { Key_X = 2016, Key_Y1 = 2014, Key_Y2 = 2015, Value_Z = 24 });
            // No.14 【そのまま】④-3第２種事業並行計算ー⑪-e（⑪で⑤③の特例による金額を控除）
            calcItemList.Add(new CalcItem() { Key_X = 2020, Key_Y1 = 2018, Key_Y2 = 2019, Value_Z = 25 });
            // No.15 【そのまま】④-3第２種事業並行計算ー⑪-f（⑪で⑤③の特例による金額を控除）
            calcItemList.Add(new CalcItem() { Key_X = 2024, Key_Y1 = 2022, Key_Y2 = 2023, Value_Z = 26 });
            // No.16 【そのまま】④-3第２種事業並行計算ー⑪-g（⑪で⑤③の特例による金額を控除）
            calcItemList.Add(new CalcItem() { Key_X = 2028, Key_Y1 = 2026, Key_Y2 = 2027, Value_Z = 27 });
            // No.17 ④-3第２種事業並行計算ー⑪-h
            calcItemList.Add(new CalcItem() { Key_X = 2032, Key_Y1 = 2030, Key_Y2 = 2031, Value_Z = 28 });
            // No.18 【そのまま】④-3第２種事業並行計算ー⑪-i（⑪で⑤③の特例による金額を控除）
            calcItemList.Add(new CalcItem() { Key_X = 2036, Key_Y1 = 2034, Key_Y2 = 2035, Value_Z = 29 });
            // No.19 ④-3第２種事業並行計算ー⑪-j
            calcItemList.Add(new CalcItem() { Key_X = 2040, Key_Y1 = 2038, Key_Y2 = 2039, Value_Z = 30 });

            // 最も値が大きい対象を取得する
            int? result_2091 = GetMaxKeyData2091(calcItemList);

            if (!result_2091.HasValue)
            {
                return null;
            }

            return result_2091;
        }

        /// <summary>
        /// 【201906対応】④-3 2091 最大キー値が大きい対象を返却する処理
        /// </summary>
        /// <param name="calcItemList">対象群</param>
        /// <returns>データが大きかったキーのZの値</returns>
        private int? GetMaxKeyData2091(List<CalcItem> calcItemList)
        {
            // 検索対象
            CalcItem output = null;

            // Walks candidates in list order, and the first one with a value becomes the current
            // best. A later candidate replaces it only if its X row is strictly greater, or equal
            // with a strictly greater Y1 + Y2 sum. On a full tie the earlier candidate stays, so
            // list order is the last tiebreak.
            foreach (CalcItem item in calcItemList)
            {
                if (Table[item.Key_X].HasValue)
                {
                    if (output == null)
                    {
                        output = item;
                        continue;
                    }

                    // Both reads of .Value are covered: the current item's X was just checked, and
                    // output is only ever assigned an item whose X had a value.
                    decimal value_X = Table[item.Key_X].Value;
                    decimal outputValue_X = Table[output.Key_X].Value;

                    if (Operator.GreaterThan(value_X, outputValue_X))
                    {
                        output = item;
                    }
                    else if (Equals(value_X, outputValue_X))
                    {
                        // Xが同じ場合はY1～Y2で判定する
                        var Sum1 = Operator.SafeAdd(Table[item.Key_Y1], Table[item.Key_Y2]);
                        var Sum2 = Operator.SafeAdd(Table[output.Key_Y1], Table[output.Key_Y2]);

                        // For example, two candidates both have X = 500, with Y rows 200 + 240 for
                        // the earlier one and 200 + 250 for the later one. The later candidate
                        // wins because 450 > 440.
                        if (Operator.GreaterThan(Sum1, Sum2))
                        {
                            output = item;
                        }
                    }
                }
            }
            if (output == null)
            {
                // When no candidate has a value the result is 0, which both Get2091Data overloads
                // turn into null.
                return 0;
            }

            return output.Value_Z;
        }


        /// <summary>
        /// 【201906対応】④-3 2091 の値に応じて対応金額の取得処理
        /// </summary>
        /// <param name="targetList">対象群</param>
        /// <returns></returns>
        private decimal? Get2091Data(List<CompareValueAndKey> targetList)
        {
            // 検索対象
            var value_2091 = Table[2091];
            // A stored 0 returns null at once. Otherwise the first entry whose CompareValue equals
            // Table[2091] supplies its Table row, and no match also gives null.
            if (value_2091 == 0 && value_2091.HasValue)
            {
                value_2091 = null;
                return value_2091;
            }

            foreach (var target in targetList)
            {
                if (Operator.SafeEquals(Table[2091], target.CompareValue))
                {
                    value_2091 = Table[target.Table_Key];
                    return value_2091;
                }
            }

            return null;
        }

        /// <summary>
        /// 【201906対応】④-3 2091 の値に応じて対応金額の取得処理
        /// </summary>
        /// <param name="target">対象群</param>
        /// <returns></returns>
        private decimal? Get2091Data(CompareValueAndKey target)
        {
            // 検索対象
            var value_2091 = Table[2091];
            if (value_2091 == 0 && value_2091.HasValue)
            {
                value_2091 = null;
                return value_2091;
            }

            // This single-entry overload serves the ⑫ pair rows. It returns a value only when
            // Table[2091] equals this entry's code.
            if (Operator.SafeEquals(Table[2091], target.CompareValue))
            {
                value_2091 = Table[target.Table_Key];
                return value_2091;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// 前処理で作成した一時表を使用して計算を行うメソッド
        /// 帳票を再計算する機能向けです。
        /// 通常の計算では使用しないでください。
        /// </summary>
        /// <param name="table">一時表データ</param>
        public void SetTable(TaxCalcTable table)
        {
            // Replaces the working table wholesale with the one supplied. CalculateCore and the
            // output steps read and write whichever Table is current.
            this.Table = table;
        }

        /// <summary>
        /// Describes one ⑬ candidate. Key_X is the row compared first, Key_Y1 and Key_Y2 are the
        /// rows summed to break ties, and Value_Z is the code stored in Table[2091] when this
        /// candidate wins.
        /// </summary>
        private class CalcItem
        {
            public short Key_X { get; set; } //判定対象キー
            public short Key_Y1 { get; set; } //判定対象キー
            public short Key_Y2 { get; set; } //判定対象キー
            public int Value_Z { get; set; } //判定時に使用する数値
        }

        /// <summary>
        /// Pairs a code that may appear in Table[2091] with the Table row returned when it does.
        /// Codes within one list are distinct, so the first match is the only match.
        /// </summary>
        private class CompareValueAndKey
        {
            public CompareValueAndKey(int compareValue, short table_Key)
            {
                this.CompareValue = compareValue;
                this.Table_Key = table_Key;
            }
            public short Table_Key { get; set; }
            public int CompareValue { get; set; }
        }

    }
}
