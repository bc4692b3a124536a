/*
 * Computes a block of numbered table rows: each Calc_Case_NNNN returns one decimal?, and other
 * cases read it back through Table[NNNN], so the rows form a chain of dependent figures. The 1200
 * to 1400 rows turn tax-inclusive amounts per code for 第５業種 and 第６業種 into 個別対応 figures through
 * PileCalc, subtract the matching C-row amounts and total them. The 1500 to 1700 rows net, add and
 * divide figures gathered from the 200-step row series. The 1800 rows build 0/1 flags per code
 * pair and 業種区分, count them per rate and take the largest count. A case's result depends on the
 * Table entries it reads holding their own computed values.
 */
using System;
using System.Linq;

namespace TaxCalcTool
{
    internal partial class SimpleCalculator_R1 : CalculatorBase
    {
        #region private

        // PileCalc は SimpleCalculator_R1.Initialize.cs の入力値を読む方を使う（こちらは値が設定されず常に原則になる重複）
        // /// <summary>
        // /// Selects between the user-entered figure and the computed one in the 個別対応方式 cases. In the
        // /// 積み上げ方式 the value is entered by hand, per the existing comments.
        // /// </summary>
        // private 積み上げ方式 PileCalc
        // {
        //     get;
        // }

        #endregion

        #region 非退化型

        /// <summary>
        /// 1210-課税売上高（税込）の税抜金額等 (C1) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1210()
        {
            // The helper is chosen by code: C1 goes to 3_103, C3 to 4_105, C4 to 63_1080, C6 to
            // 624_10800 and C5 to 78_1100. The 1400-series rows for 第６業種 use the same pairing.
            return Calc_税込金額_3_103("C1", 業種区分.第５業種);
        }

        /// <summary>
        /// 1211-課税売上高（税込）の税抜金額等 (C3) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1211()
        {
            return Calc_税込金額_4_105("C3", 業種区分.第５業種);
        }

        /// <summary>
        /// 1212-課税売上高（税込）の税抜金額等 (C4) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1212()
        {
            return Calc_税込金額_63_1080("C4", 業種区分.第５業種);
        }

        /// <summary>
        /// 1223-課税売上高（税込）の税抜金額等 (C6) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1223()
        {
            return Calc_税込金額_624_10800("C6", 業種区分.第５業種);
        }

        /// <summary>
        /// 1224-課税売上高（税込）の税抜金額等 (C5) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1224()
        {
            return Calc_税込金額_78_1100("C5", 業種区分.第５業種);
        }

        /// <summary>
        /// 1213-課税売上割合（税抜）は3分の2以上(%) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1213()
        {
            // Pairs each 個別対応 row with the C-row of the same code: 1203 with 1210 (C1), 1206 with
            // 1211 (C3), 1209 with 1212 (C4), 1219 with 1223 (C6) and 1222 with 1224 (C5). Row
            // numbers are passed here, whereas the 1300 block passes Table values to
            // Operator.SafeSub.
            return SafeSub_MinusIsZero(1203, 1210);
        }

        /// <summary>
        /// 1214-課税売上割合（税抜）は3分の2以上(%) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1214()
        {
            return SafeSub_MinusIsZero(1206, 1211);
        }

        /// <summary>
        /// 1215-課税売上割合（税抜）は3分の2以上(%) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1215()
        {
            return SafeSub_MinusIsZero(1209, 1212);
        }

        /// <summary>
        /// 1225-課税売上割合（税抜）は3分の2以上(%) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1225()
        {
            return SafeSub_MinusIsZero(1219, 1223);
        }

        /// <summary>
        /// 1226-課税売上割合（税抜）は3分の2以上(%) 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1226()
        {
            return SafeSub_MinusIsZero(1222, 1224);
        }

        /// <summary>
        /// 1216-変換控除後の課税売上高の合計額 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1216()
        {
            // Operator.SafeAdd collapses each list to one total before the call. The first total
            // covers the five 個別対応 rows 1203, 1206, 1209, 1219 and 1222, the second covers the
            // five matching C-rows 1210 to 1224, and the helper receives those two figures and the
            // flag.
            return Calc_変換控除後の課税売上高の合計(
                Operator.SafeAdd(
                    Table[1203],
                    Table[1206],
                    Table[1209],
                    Table[1219],
                    Table[1222]
                ),
                Operator.SafeAdd(
                    Table[1210],
                    Table[1211],
                    Table[1212],
                    Table[1223],
                    Table[1224]
                ),
                true
            );
        }

        /// <summary>
        /// 1227-変換控除後の課税売上高の合計額 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1227()
        {
            // Same shape as 1216, but only the C1, C3 and C4 positions are summed: 1203, 1206 and
            // 1209 against 1210, 1211 and 1212. The C6 and C5 rows 1219, 1222, 1223 and 1224 are
            // left out of both totals.
            return Calc_変換控除後の課税売上高の合計(
                Operator.SafeAdd(
                    Table[1203],
                    Table[1206],
                    Table[1209]
                ),
                Operator.SafeAdd(
                    Table[1210],
                    Table[1211],
                    Table[1212]
                ),
                true
            );
        }

        /// <summary>
        /// 1301-課税売上高（税込）の税抜金額等 (B1) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1301()
        {
            // In the 1300 block, 第６業種 B-rows use the 100_ helper family. The 1400 block further
            // down computes B1 for the same category with 3_103, so rows 1301 and 1401 are two
            // separate computations of one code and category.
            return Calc_税込金額_100_103("B1", 業種区分.第６業種);
        }

        /// <summary>
        /// 1302-個別対応方式事前金額（課税売上げ分） 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1302()
        {
            // Supplies the second input that 1303 reads through Table[1302]. Rows 1305, 1308, 1318
            // and 1321 do the same for B3, B4, B6 and B5, each paired with the inclusive-amount
            // row just above it.
            return Get_税抜金額("B1", 業種区分.第６業種);
        }

        /// <summary>
        /// 1303-課税売上高（税込）の個別対応方式金額の計算 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1303()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1301], Table[1302]);
        }

        /// <summary>
        /// 1304-課税売上高（税込）の税抜金額等 (B3) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1304()
        {
            return Calc_税込金額_100_105("B3", 業種区分.第６業種);
        }

        /// <summary>
        /// 1305-個別対応方式事前金額（課税売上げ分） 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1305()
        {
            return Get_税抜金額("B3", 業種区分.第６業種);
        }

        /// <summary>
        /// 1306-課税売上高（税込）の個別対応方式金額の計算 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1306()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1304], Table[1305]);
        }

        /// <summary>
        /// 1307-課税売上高（税込）の税抜金額等 (B4) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1307()
        {
            // B4 uses 100_108. B6 at 1317 and C6 at 1323 use the same helper, so in this block
            // these rows differ only by code.
            return Calc_税込金額_100_108("B4", 業種区分.第６業種);
        }

        /// <summary>
        /// 1308-個別対応方式事前金額（課税売上げ分） 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1308()
        {
            return Get_税抜金額("B4", 業種区分.第６業種);
        }

        /// <summary>
        /// 1309-課税売上高（税込）の個別対応方式金額の計算 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1309()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1307], Table[1308]);
        }



        /// <summary>
        /// 1317-課税売上げに係る消費税額の計算表 (B6)
        /// </summary>
        protected virtual decimal? Calc_Case_1317()
        {
            return Calc_税込金額_100_108("B6", 業種区分.第６業種);
        }

        /// <summary>
        /// 1318-個別対応方式事前金額（課税売上げ分）
        /// </summary>
        protected virtual decimal? Calc_Case_1318()
        {
            // Fills Table[1318], which 1319 pairs with Table[1317] when calling PileCalc.
            return Get_税抜金額("B6", 業種区分.第６業種);
        }

        /// <summary>
        /// 1319-課税売上高（税込）の個別対応方式金額の計算
        /// </summary>
        protected virtual decimal? Calc_Case_1319()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1317], Table[1318]);
        }

        /// <summary>
        /// 1320-課税売上げに係る消費税額の計算表 (B5)
        /// </summary>
        protected virtual decimal? Calc_Case_1320()
        {
            // B5 is the only B-row in this block that uses 100_110. C5 at 1324 uses it too.
            return Calc_税込金額_100_110("B5", 業種区分.第６業種);
        }

        /// <summary>
        /// 1321-個別対応方式事前金額（課税売上げ分）
        /// </summary>
        protected virtual decimal? Calc_Case_1321()
        {
            return Get_税抜金額("B5", 業種区分.第６業種);
        }

        /// <summary>
        /// 1322-課税売上高（税込）の個別対応方式金額の計算
        /// </summary>
        protected virtual decimal? Calc_Case_1322()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1320], Table[1321]);
        }

        /// <summary>
        /// 1310-課税売上高（税込）の税抜金額等 (C1) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1310()
        {
            // The C-rows 1310 to 1324 reuse the helper of the B-row with the same suffix digit,
            // passing the C code instead. They never go through PileCalc, so each feeds the
            // subtractions and totals below directly.
            return Calc_税込金額_100_103("C1", 業種区分.第６業種);
        }

        /// <summary>
        /// 1311-課税売上高（税込）の税抜金額等 (C3) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1311()
        {
            return Calc_税込金額_100_105("C3", 業種区分.第６業種);
        }

        /// <summary>
        /// 1312-課税売上高（税込）の税抜金額等 (C4) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1312()
        {
            return Calc_税込金額_100_108("C4", 業種区分.第６業種);
        }

        /// <summary>
        /// 1323-課税売上高（税込）の税抜金額等 (C6) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1323()
        {
            return Calc_税込金額_100_108("C6", 業種区分.第６業種);
        }

        /// <summary>
        /// 1324-課税売上高（税込）の税抜金額等 (C5) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1324()
        {
            return Calc_税込金額_100_110("C5", 業種区分.第６業種);
        }

        /// <summary>
        /// 1313-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1313()
        {
            // Subtracts the C1 amount in 1310 from the 個別対応 result in 1303 by passing Table values
            // to Operator.SafeSub. The 1200 and 1400 blocks instead pass row numbers to
            // SafeSub_MinusIsZero, so rows 1313 to 1326 do not go through that helper.
            return Operator.SafeSub(
                    Table[1303],
                    Table[1310]
                );
        }

        /// <summary>
        /// 1314-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1314()
        {
            return Operator.SafeSub(
                    Table[1306],
                    Table[1311]
                );
        }

        /// <summary>
        /// 1315-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1315()
        {
            // Table[1315] is one of the six offset-15 terms that 1553 adds, so its result reaches
            // the 1554 total and every ratio from 1701 to 1706.
            return Operator.SafeSub(
                    Table[1309],
                    Table[1312]
                );
        }

        /// <summary>
        /// 1325-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1325()
        {
            return Operator.SafeSub(
                    Table[1319],
                    Table[1323]
                );
        }

        /// <summary>
        /// 1326-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1326()
        {
            // Table[1326] is the 第６業種 term of the offset-26 total at 1556.
            return Operator.SafeSub(
                    Table[1322],
                    Table[1324]
                );
        }

        /// <summary>
        /// 1316-変換控除後の課税売上高の合計額 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1316()
        {
            // Adds all five codes on each side, like 1216 and 1416, and passes true.
            return Calc_変換控除後の課税売上高の合計(
                Operator.SafeAdd(
                    Table[1303],
                    Table[1306],
                    Table[1309],
                    Table[1319],
                    Table[1322]
                ),
                Operator.SafeAdd(
                    Table[1310],
                    Table[1311],
                    Table[1312],
                    Table[1323],
                    Table[1324]
                ),
                true
            );
        }

        /// <summary>
        /// 1327-変換控除後の課税売上高の合計額 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1327()
        {
            // Passes false as the third argument, where 1216, 1227, 1316, 1416 and 1427 pass true.
            // Otherwise it mirrors 1227 by summing only 1303, 1306 and 1309 against 1310, 1311 and
            // 1312.
            return Calc_変換控除後の課税売上高の合計(
                Operator.SafeAdd(
                    Table[1303], 
                    Table[1306], 
                    Table[1309]
                ),
                Operator.SafeAdd(
                    Table[1310],
                    Table[1311],
                    Table[1312]
                ),
                false
            );
        }

        /// <summary>
        /// 1401-課税売上高（税込）の税抜金額等 (B1) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1401()
        {
            // The 1400 block repeats the 第６業種 codes with the inclusive-amount helpers that the
            // 第５業種 rows use. Its second PileCalc inputs come from 積上消費税額 helpers instead of
            // Get_税抜金額.
            return Calc_税込金額_3_103("B1", 業種区分.第６業種);
        }

        /// <summary>
        /// 1402-個別対応方式事前金額（課税売上げ分） 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1402()
        {
            // B1 is read with Get_積上消費税額. B3, B4, B6 and B5 go to Calc_積上消費税額 helpers whose
            // suffixes 4_5, 63_80, 624_800 and 78_100 follow the same code order as the
            // inclusive-amount helpers.
            return Get_積上消費税額("B1", 業種区分.第６業種);
        }

        /// <summary>
        /// 1403-課税売上高（税込）の個別対応方式金額の計算 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1403()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1401], Table[1402]);
        }

        /// <summary>
        /// 1404-課税売上高（税込）の税抜金額等 (B3) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1404()
        {
            return Calc_税込金額_4_105("B3", 業種区分.第６業種);
        }

        /// <summary>
        /// 1405-個別対応方式事前金額（課税売上げ分） 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1405()
        {
            return Calc_積上消費税額_4_5("B3", 業種区分.第６業種);
        }

        /// <summary>
        /// 1406-課税売上高（税込）の個別対応方式金額の計算 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1406()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1404], Table[1405]);
        }

        /// <summary>
        /// 1407-課税売上高（税込）の税抜金額等 (B4) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1407()
        {
            // Table[1407] and Table[1408] are the pair that 1409 passes to PileCalc.
            return Calc_税込金額_63_1080("B4", 業種区分.第６業種);
        }

        /// <summary>
        /// 1408-個別対応方式事前金額（課税売上げ分） 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1408()
        {
            return Calc_積上消費税額_63_80("B4", 業種区分.第６業種);
        }

        /// <summary>
        /// 1409-課税売上高（税込）の個別対応方式金額の計算 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1409()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1407], Table[1408]);
        }



        /// <summary>
        /// 1417-課税売上げに係る消費税額の計算表 (B6)
        /// </summary>
        protected virtual decimal? Calc_Case_1417()
        {
            return Calc_税込金額_624_10800("B6", 業種区分.第６業種);
        }

        /// <summary>
        /// 1418-個別対応方式事前金額（課税売上げ分）
        /// </summary>
        protected virtual decimal? Calc_Case_1418()
        {
            // Row 1419 reads this value together with Table[1417].
            return Calc_積上消費税額_624_800("B6", 業種区分.第６業種);
        }

        /// <summary>
        /// 1419-課税売上高（税込）の個別対応方式金額の計算
        /// </summary>
        protected virtual decimal? Calc_Case_1419()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1417], Table[1418]);
        }

        /// <summary>
        /// 1420-課税売上げに係る消費税額の計算表 (B5)
        /// </summary>
        protected virtual decimal? Calc_Case_1420()
        {
            return Calc_税込金額_78_1100("B5", 業種区分.第６業種);
        }

        /// <summary>
        /// 1421-個別対応方式事前金額（課税売上げ分）
        /// </summary>
        protected virtual decimal? Calc_Case_1421()
        {
            return Calc_積上消費税額_78_100("B5", 業種区分.第６業種);
        }

        /// <summary>
        /// 1422-課税売上高（税込）の個別対応方式金額の計算
        /// </summary>
        protected virtual decimal? Calc_Case_1422()
        {
            // 積み上げ方式の時には手で計算して入力してもらう
            return PileCalc.GetValue(Table[1420], Table[1421]);
        }

        /// <summary>
        /// 1410-課税売上高（税込）の税抜金額等 (C1) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1410()
        {
            // The C-rows here use the same helper per code as the B-rows of this block and as the
            // 第５業種 C-rows 1210 to 1224.
            return Calc_税込金額_3_103("C1", 業種区分.第６業種);
        }

        /// <summary>
        /// 1411-課税売上高（税込）の税抜金額等 (C3) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1411()
        {
            return Calc_税込金額_4_105("C3", 業種区分.第６業種);
        }

        /// <summary>
        /// 1412-課税売上高（税込）の税抜金額等 (C4) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1412()
        {
            return Calc_税込金額_63_1080("C4", 業種区分.第６業種);
        }

        /// <summary>
        /// 1423-課税売上高（税込）の税抜金額等 (C6) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1423()
        {
            return Calc_税込金額_624_10800("C6", 業種区分.第６業種);
        }

        /// <summary>
        /// 1424-課税売上高（税込）の税抜金額等 (C5) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1424()
        {
            return Calc_税込金額_78_1100("C5", 業種区分.第６業種);
        }

        /// <summary>
        /// 1413-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1413()
        {
            // Table[1413] feeds the offset-13 total at 1801. Likewise 1414, 1415, 1425 and 1426
            // feed 1802, 1803, 1805 and 1806, just as 1213 to 1226 do for 第５業種.
            return SafeSub_MinusIsZero(1403, 1410);
        }

        /// <summary>
        /// 1414-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1414()
        {
            return SafeSub_MinusIsZero(1406, 1411);
        }

        /// <summary>
        /// 1415-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1415()
        {
            return SafeSub_MinusIsZero(1409, 1412);
        }

        /// <summary>
        /// 1425-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1425()
        {
            return SafeSub_MinusIsZero(1419, 1423);
        }

        /// <summary>
        /// 1426-課税売上割合（税抜）は3分の2以上(%) 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1426()
        {
            // Last of the five per-code differences for 第６業種 in this block. Its input 1422 is the
            // PileCalc result for B5.
            return SafeSub_MinusIsZero(1422, 1424);
        }

        /// <summary>
        /// 1416-変換控除後の課税売上高の合計額 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1416()
        {
            return Calc_変換控除後の課税売上高の合計(
                Operator.SafeAdd(
                    Table[1403],
                    Table[1406],
                    Table[1409],
                    Table[1419],
                    Table[1422]
                ),
                Operator.SafeAdd(
                    Table[1410],
                    Table[1411],
                    Table[1412],
                    Table[1423],
                    Table[1424]
                ),
                true
            );
        }

        /// <summary>
        /// 1427-変換控除後の課税売上高の合計額 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1427()
        {
            // Unlike 1327, which covers the same three codes in the 1300 block, this passes true.
            return Calc_変換控除後の課税売上高の合計(
                Operator.SafeAdd(
                    Table[1403],
                    Table[1406],
                    Table[1409]
                ),
                Operator.SafeAdd(
                    Table[1410],
                    Table[1411],
                    Table[1412]
                ),
                true
            );
        }

        /// <summary>
        /// 1501-課税売上高（税込）の税抜金額等（B1＋C1）
        /// </summary>
        protected virtual decimal? Calc_Case_1501()
        {
            // Subtracts one fixed row from another for each code: row 3 less 101 here, then 10
            // less 103, 17 less 105, 26 less 108 and 33 less 110 in 1502 to 1507. Only Table
            // values are read, with no 業種区分.
            return Operator.SafeSub(
                    Table[3],
                    Table[101]);
        }

        /// <summary>
        /// 1502-課税売上高（税込）の税抜金額等（B3＋C3）
        /// </summary>
        protected virtual decimal? Calc_Case_1502()
        {
            return Operator.SafeSub(
                    Table[10],
                    Table[103]);
        }

        /// <summary>
        /// 1503-課税売上高（税込）の税抜金額等（B4＋C4）
        /// </summary>
        protected virtual decimal? Calc_Case_1503()
        {
            return Operator.SafeSub(
                    Table[17],
                    Table[105]);
        }

        /// <summary>
        /// 1506-課税売上高（税込）の税抜金額等（B6＋C6）
        /// </summary>
        protected virtual decimal? Calc_Case_1506()
        {
            return Operator.SafeSub(
                    Table[26],
                    Table[108]);
        }

        /// <summary>
        /// 1507-課税売上高（税込）の税抜金額等（B5＋C5）
        /// </summary>
        protected virtual decimal? Calc_Case_1507()
        {
            return Operator.SafeSub(
                    Table[33],
                    Table[110]);
        }

        /// <summary>
        /// 1511-課税対象者に支払った課税仕入れに係る支払対価の累計額
        /// </summary>
        protected virtual decimal? Calc_Case_1511()
        {
            // Totals the five net rows 1501, 1502, 1503, 1506 and 1507 through the MinusIsZero
            // adder. 1504 is not included here, but 1505 adds it to the same five.
            return SafeAdd_MinusIsZero(
                        Table[1501],
                        Table[1502],
                        Table[1503],
                        Table[1506],
                        Table[1507]
                    );
        }

        /// <summary>
        /// 1512-税からげ経理方式の場合の税込金額 (第１種～第６種事業者)
        /// </summary>
        protected virtual decimal? Calc_Case_1512()
        {
            // Uses Operator.SafeAdd rather than the MinusIsZero adder of 1511 and 1505, over 1501,
            // 1502 and 1503 only.
            return Operator.SafeAdd(
                    Table[1501],
                    Table[1502],
                    Table[1503]
                );
        }



        /// <summary>
        /// 1504-卸売・小売事業用の税込金額 (共通）
        /// </summary>
        protected virtual decimal? Calc_Case_1504()
        {
            // Reads F0 and H0 with 業種区分.指定なし and subtracts H0 from F0. Of the totals in this file,
            // only 1505 includes the result.
            return Operator.SafeSub(
                    Get_税込金額("F0", 業種区分.指定なし),
                    Get_税込金額("H0", 業種区分.指定なし)
                );
        }

        /// <summary>
        /// 1505-税からげ経理方式を受ける課税取引等のみ対価の額の累計額
        /// </summary>
        protected virtual decimal? Calc_Case_1505()
        {
            // The only total in this file that includes 1504, so changing the F0 or H0 lookup
            // shifts this row and no other sum shown here.
            return SafeAdd_MinusIsZero(
                        Table[1501],
                        Table[1502],
                        Table[1503],
                        Table[1504],
                        Table[1506],
                        Table[1507]
                    );
        }

        /// <summary>
        /// 1551-仕入れに係る消費税額　(入：消費税額）	税率 3% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1551()
        {
            // Takes row offset 13 from each of the six 200-step series 300 to 1300, one term per
            // series; for example, 1313 is the Operator.SafeSub result of this file. Cases 1552,
            // 1553, 1555 and 1556 use offsets 14, 15, 25 and 26.
            return Operator.SafeAdd(
                    Table[313],
                    Table[513],
                    Table[713],
                    Table[913],
                    Table[1113],
                    Table[1313]
                );
        }

        /// <summary>
        /// 1552-仕入れに係る消費税額　(入：消費税額）	税率 4% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1552()
        {
            return Operator.SafeAdd(
                    Table[314],
                    Table[514],
                    Table[714],
                    Table[914],
                    Table[1114],
                    Table[1314]
                );
        }

        /// <summary>
        /// 1553-仕入れに係る消費税額　(入：消費税額）	税率  6.3% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1553()
        {
            return Operator.SafeAdd(
                    Table[315],
                    Table[515],
                    Table[715],
                    Table[915],
                    Table[1115],
                    Table[1315]
                );
        }

        /// <summary>
        /// 1555-仕入れに係る消費税額　(入：消費税額）	税率  6.24% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1555()
        {
            return Operator.SafeAdd(
                    Table[325],
                    Table[525],
                    Table[725],
                    Table[925],
                    Table[1125],
                    Table[1325]
                );
        }

        /// <summary>
        /// 1556-仕入れに係る消費税額　(入：消費税額）	税率  7.8% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1556()
        {
            return Operator.SafeAdd(
                    Table[326],
                    Table[526],
                    Table[726],
                    Table[926],
                    Table[1126],
                    Table[1326]
                );
        }

        /// <summary>
        /// 1554-仕入れに係る消費税額の計
        /// </summary>
        protected virtual decimal? Calc_Case_1554()
        {
            // Sums the five per-rate totals 1551, 1552, 1553, 1555 and 1556. The result is the
            // shared denominator of 1701 to 1706, so a change in any per-rate total moves all six
            // quotients.
            return SafeAdd_MinusIsZero(
                        Table[1551],
                        Table[1552],
                        Table[1553],
                        Table[1555],
                        Table[1556]
                    );
        }

        /// <summary>
        /// 1557-軽減売上割合が100％の場合の課税売上げに係る消費税額
        /// </summary>
        protected virtual decimal? Calc_Case_1557()
        {
            // Adds only 1551, 1552 and 1553, leaving out the 1555 and 1556 terms that 1554
            // includes.
            return Operator.SafeAdd(
                    Table[1551],
                    Table[1552],
                    Table[1553]);
        }

        /// <summary>
        /// 1601-課税売上げに係る消費税額	税率 10% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1601()
        {
            // Each row from 1601 to 1607 takes three Table values in a fixed pattern. Here that is
            // 7, 102 and 205; 1604 uses 23, 107 and 208, and 1607 uses 39, 112 and 214.
            return SafeSub_Add_MinusIsZero(Table[7], Table[102], Table[205]);
        }

        /// <summary>
        /// 1602-課税売上げに係る消費税額	税率 6.24% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1602()
        {
            return SafeSub_Add_MinusIsZero(Table[14], Table[104], Table[206]);
        }

        /// <summary>
        /// 1603-課税売上げに係る消費税額	税率  8% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1603()
        {
            return SafeSub_Add_MinusIsZero(Table[21], Table[106], Table[207]);
        }

        /// <summary>
        /// 1605-課税売上げに係る消費税額	税率  6.3% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1605()
        {
            return SafeSub_Add_MinusIsZero(Table[30], Table[109], Table[212]);
        }

        /// <summary>
        /// 1606-課税売上げに係る消費税額	税率  7.8% × %
        /// </summary>
        protected virtual decimal? Calc_Case_1606()
        {
            return SafeSub_Add_MinusIsZero(Table[37], Table[111], Table[213]);
        }

        /// <summary>
        /// 1604-課税売上げに係る消費税額等の計
        /// </summary>
        protected virtual decimal? Calc_Case_1604()
        {
            // Although listed after 1606, this reads rows 23, 107 and 208, which sit between the
            // 1603 and 1605 inputs.
            return SafeSub_Add_MinusIsZero(Table[23], Table[107], Table[208]);
        }

        /// <summary>
        /// 1607-軽減売上割合が100％の場合の課税売上げに係る消費税額
        /// </summary>
        protected virtual decimal? Calc_Case_1607()
        {
            return SafeSub_Add_MinusIsZero(Table[39], Table[112], Table[214]);
        }

        /// <summary>
        /// 1701-課税対象者に支払った課税仕入れに係る支払対価の合計額
        /// </summary>
        protected virtual decimal? Calc_Case_1701()
        {
            // Divides the offset-16 row of each series (316, 516, 716, 916, 1116, 1316) by 1554,
            // so all six quotients share one denominator. The numerator of 1706, row 1316, is
            // computed in this file.
            return Operator.SafeDiv_分母が0の場合計算しない(Table[316], Table[1554]);
        }

        /// <summary>
        /// 1702-軽減対象課税仕入れに係る支払対価の額の合計額
        /// </summary>
        protected virtual decimal? Calc_Case_1702()
        {
            return Operator.SafeDiv_分母が0の場合計算しない(Table[516], Table[1554]);
        }

        /// <summary>
        /// 1703-卸売・小売事業用の税込金額
        /// </summary>
        protected virtual decimal? Calc_Case_1703()
        {
            return Operator.SafeDiv_分母が0の場合計算しない(Table[716], Table[1554]);
        }

        /// <summary>
        /// 1704-税からげ経理方式を受ける課税取引等のみ対価の額の累計額
        /// </summary>
        protected virtual decimal? Calc_Case_1704()
        {
            return Operator.SafeDiv_分母が0の場合計算しない(Table[916], Table[1554]);
        }

        /// <summary>
        /// 1705-税からげ経理方式の場合の税込金額
        /// </summary>
        protected virtual decimal? Calc_Case_1705()
        {
            return Operator.SafeDiv_分母が0の場合計算しない(Table[1116], Table[1554]);
        }

        /// <summary>
        /// 1706-軽減売上割合が100％の場合の課税売上げに係る消費税額
        /// </summary>
        protected virtual decimal? Calc_Case_1706()
        {
            return Operator.SafeDiv_分母が0の場合計算しない(Table[1316], Table[1554]);
        }
        #endregion

        #region 判定

        /// <summary>
        /// 1801-課税仕入れ等以外の課税取引等の対価の額の累計額
        /// </summary>
        protected virtual decimal? Calc_Case_1801()
        {
            // Mirrors 1551 for the series 400 to 1400, taking offset 13 from each. The 1213 and
            // 1413 terms are SafeSub_MinusIsZero results from this file.
            return Operator.SafeAdd(
                    Table[413],
                    Table[613],
                    Table[813],
                    Table[1013],
                    Table[1213],
                    Table[1413]
                );
        }

        /// <summary>
        /// 1802-軽減対象課税仕入れ等以外の課税取引等の対価の額の累計額
        /// </summary>
        protected virtual decimal? Calc_Case_1802()
        {
            return Operator.SafeAdd(
                    Table[414],
                    Table[614],
                    Table[814],
                    Table[1014],
                    Table[1214],
                    Table[1414]
                );
        }

        /// <summary>
        /// 1803-卸売・小売事業用の税込金額 - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1803()
        {
            // Cases 1802, 1803, 1805, 1806, 1804 and 1807 use offsets 14, 15, 25, 26, 16 and 27 of
            // the same six series.
            return Operator.SafeAdd(
                    Table[415],
                    Table[615],
                    Table[815],
                    Table[1015],
                    Table[1215],
                    Table[1415]
                );
        }

        /// <summary>
        /// 1805-税からげ経理方式を受ける課税取引等のみ対価の額の累計額
        /// </summary>
        protected virtual decimal? Calc_Case_1805()
        {
            return Operator.SafeAdd(
                    Table[425],
                    Table[625],
                    Table[825],
                    Table[1025],
                    Table[1225],
                    Table[1425]
                );
        }

        /// <summary>
        /// 1806-税からげ経理方式の場合の税込金額
        /// </summary>
        protected virtual decimal? Calc_Case_1806()
        {
            return Operator.SafeAdd(
                    Table[426],
                    Table[626],
                    Table[826],
                    Table[1026],
                    Table[1226],
                    Table[1426]
                );
        }

        /// <summary>
        /// 1804-軽減売上割合が100％の場合の課税売上げに係る消費税額
        /// </summary>
        protected virtual decimal? Calc_Case_1804()
        {
            // The offset-16 terms 1216 and 1416 are the five-code 変換控除後 totals computed above.
            return Operator.SafeAdd(
                    Table[416],
                    Table[616],
                    Table[816],
                    Table[1016],
                    Table[1216],
                    Table[1416]
                );
        }

        /// <summary>
        /// 1807-事業区分別取引の有無の判定 - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1807()
        {
            // Offset 27 picks up 1227 and 1427 from this file, which are the three-code totals
            // rather than the five-code ones at 1216 and 1416.
            return Operator.SafeAdd(
                    Table[427],
                    Table[627],
                    Table[827],
                    Table[1027],
                    Table[1227],
                    Table[1427]
                );
        }

        /// <summary>
        /// 1851-事業区分別取引の有無 (B1・C1) - 第１種
        /// </summary>
        protected virtual decimal? Calc_Case_1851()
        {
            // Each of the thirty cases from 1851 to 1886 is one code pair with one 業種区分. String
            // arguments bind the instance overload, so each of these rows is always 0 or 1.
            return 事業区分別取引の有無("B1", "C1", 業種区分.第１業種);
        }

        /// <summary>
        /// 1852-事業区分別取引の有無 (B1・C1) - 第２種
        /// </summary>
        protected virtual decimal? Calc_Case_1852()
        {
            return 事業区分別取引の有無("B1", "C1", 業種区分.第２業種);
        }

        /// <summary>
        /// 1853-事業区分別取引の有無 (B1・C1) - 第３種
        /// </summary>
        protected virtual decimal? Calc_Case_1853()
        {
            return 事業区分別取引の有無("B1", "C1", 業種区分.第３業種);
        }

        /// <summary>
        /// 1854-事業区分別取引の有無 (B1・C1) - 第４種
        /// </summary>
        protected virtual decimal? Calc_Case_1854()
        {
            return 事業区分別取引の有無("B1", "C1", 業種区分.第４業種);
        }

        /// <summary>
        /// 1855-事業区分別取引の有無 (B1・C1) - 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1855()
        {
            return 事業区分別取引の有無("B1", "C1", 業種区分.第５業種);
        }

        /// <summary>
        /// 1856-事業区分別取引の有無 (B1・C1) - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1856()
        {
            return 事業区分別取引の有無("B1", "C1", 業種区分.第６業種);
        }



        /// <summary>
        /// 1857-事業区分別取引の有無 (B3・C3) - 第１種
        /// </summary>
        protected virtual decimal? Calc_Case_1857()
        {
            // Rows 1857 to 1862 hold the B3/C3 flags for the six categories in order. Case 1892
            // counts this group.
            return 事業区分別取引の有無("B3", "C3", 業種区分.第１業種);
        }

        /// <summary>
        /// 1858-事業区分別取引の有無 (B3・C3) - 第２種
        /// </summary>
        protected virtual decimal? Calc_Case_1858()
        {
            return 事業区分別取引の有無("B3", "C3", 業種区分.第２業種);
        }

        /// <summary>
        /// 1859-事業区分別取引の有無 (B3・C3) - 第３種
        /// </summary>
        protected virtual decimal? Calc_Case_1859()
        {
            return 事業区分別取引の有無("B3", "C3", 業種区分.第３業種);
        }

        /// <summary>
        /// 1860-事業区分別取引の有無 (B3・C3) - 第４種
        /// </summary>
        protected virtual decimal? Calc_Case_1860()
        {
            return 事業区分別取引の有無("B3", "C3", 業種区分.第４業種);
        }

        /// <summary>
        /// 1861-事業区分別取引の有無 (B3・C3) - 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1861()
        {
            return 事業区分別取引の有無("B3", "C3", 業種区分.第５業種);
        }

        /// <summary>
        /// 1862-事業区分別取引の有無 (B3・C3) - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1862()
        {
            return 事業区分別取引の有無("B3", "C3", 業種区分.第６業種);
        }


        /// <summary>
        /// 1863-事業区分別取引の有無 (B4・C4) - 第１種
        /// </summary>
        protected virtual decimal? Calc_Case_1863()
        {
            // Rows 1863 to 1868 form the B4/C4 group that 1893 counts.
            return 事業区分別取引の有無("B4", "C4", 業種区分.第１業種);
        }

        /// <summary>
        /// 1864-事業区分別取引の有無 (B4・C4) - 第２種
        /// </summary>
        protected virtual decimal? Calc_Case_1864()
        {
            return 事業区分別取引の有無("B4", "C4", 業種区分.第２業種);
        }

        /// <summary>
        /// 1865-事業区分別取引の有無 (B4・C4) - 第３種
        /// </summary>
        protected virtual decimal? Calc_Case_1865()
        {
            return 事業区分別取引の有無("B4", "C4", 業種区分.第３業種);
        }

        /// <summary>
        /// 1866-事業区分別取引の有無 (B4・C4) - 第４種
        /// </summary>
        protected virtual decimal? Calc_Case_1866()
        {
            return 事業区分別取引の有無("B4", "C4", 業種区分.第４業種);
        }

        /// <summary>
        /// 1867-事業区分別取引の有無 (B4・C4) - 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1867()
        {
            return 事業区分別取引の有無("B4", "C4", 業種区分.第５業種);
        }

        /// <summary>
        /// 1868-事業区分別取引の有無 (B4・C4) - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1868()
        {
            return 事業区分別取引の有無("B4", "C4", 業種区分.第６業種);
        }


        /// <summary>
        /// 1875-事業区分別取引の有無 (B6・C6) - 第１種
        /// </summary>
        protected virtual decimal? Calc_Case_1875()
        {
            // Rows 1875 to 1880 are numbered after 1869 to 1874, which hold the all-rate flags, so
            // counting cases must name rows explicitly rather than assume one contiguous block.
            return 事業区分別取引の有無("B6", "C6", 業種区分.第１業種);
        }

        /// <summary>
        /// 1876-事業区分別取引の有無 (B6・C6) - 第２種
        /// </summary>
        protected virtual decimal? Calc_Case_1876()
        {
            return 事業区分別取引の有無("B6", "C6", 業種区分.第２業種);
        }

        /// <summary>
        /// 1877-事業区分別取引の有無 (B6・C6) - 第３種
        /// </summary>
        protected virtual decimal? Calc_Case_1877()
        {
            return 事業区分別取引の有無("B6", "C6", 業種区分.第３業種);
        }

        /// <summary>
        /// 1878-事業区分別取引の有無 (B6・C6) - 第４種
        /// </summary>
        protected virtual decimal? Calc_Case_1878()
        {
            return 事業区分別取引の有無("B6", "C6", 業種区分.第４業種);
        }

        /// <summary>
        /// 1879-事業区分別取引の有無 (B6・C6) - 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1879()
        {
            return 事業区分別取引の有無("B6", "C6", 業種区分.第５業種);
        }

        /// <summary>
        /// 1880-事業区分別取引の有無 (B6・C6) - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1880()
        {
            return 事業区分別取引の有無("B6", "C6", 業種区分.第６業種);
        }


        /// <summary>
        /// 1881-事業区分別取引の有無 (B5・C5) - 第１種
        /// </summary>
        protected virtual decimal? Calc_Case_1881()
        {
            // Rows 1881 to 1886 hold the B5/C5 flags that 1897 counts.
            return 事業区分別取引の有無("B5", "C5", 業種区分.第１業種);
        }

        /// <summary>
        /// 1882-事業区分別取引の有無 (B5・C5) - 第２種
        /// </summary>
        protected virtual decimal? Calc_Case_1882()
        {
            return 事業区分別取引の有無("B5", "C5", 業種区分.第２業種);
        }

        /// <summary>
        /// 1883-事業区分別取引の有無 (B5・C5) - 第３種
        /// </summary>
        protected virtual decimal? Calc_Case_1883()
        {
            return 事業区分別取引の有無("B5", "C5", 業種区分.第３業種);
        }


        /// <summary>
        /// 1884-事業区分別取引の有無 (B5・C5) - 第４種
        /// </summary>
        protected virtual decimal? Calc_Case_1884()
        {
            return 事業区分別取引の有無("B5", "C5", 業種区分.第４業種);
        }

        /// <summary>
        /// 1885-事業区分別取引の有無 (B5・C5) - 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1885()
        {
            return 事業区分別取引の有無("B5", "C5", 業種区分.第５業種);
        }

        /// <summary>
        /// 1886-事業区分別取引の有無 (B5・C5) - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1886()
        {
            return 事業区分別取引の有無("B5", "C5", 業種区分.第６業種);
        }



        /// <summary>
        /// 1869-事業区分別取引の有無（全税率） - 第１種
        /// </summary>
        protected virtual decimal? Calc_Case_1869()
        {
            // Gathers the 第１業種 flag of every code pair (1851 B1, 1857 B3, 1863 B4, 1875 B6, 1881
            // B5). Because these are decimal? arguments, the static params overload is bound, so
            // flags 0, 0, 1, 0, 0 give 1.
            return 事業区分別取引の有無(
                        Table[1851],
                        Table[1857],
                        Table[1863],
                        Table[1875],
                        Table[1881]
                    );
        }

        /// <summary>
        /// 1870-事業区分別取引の有無（全税率） - 第２種
        /// </summary>
        protected virtual decimal? Calc_Case_1870()
        {
            return 事業区分別取引の有無(
                Table[1852],
                Table[1858],
                Table[1864],
                Table[1876],
                Table[1882]
            );
        }

        /// <summary>
        /// 1871-事業区分別取引の有無（全税率） - 第３種
        /// </summary>
        protected virtual decimal? Calc_Case_1871()
        {
            // The 第３業種 flags are taken from the same positions in each group (third of six), and
            // the other all-rate cases follow this pattern.
            return 事業区分別取引の有無(
                Table[1853],
                Table[1859],
                Table[1865],
                Table[1877],
                Table[1883]
            );
        }

        /// <summary>
        /// 1872-事業区分別取引の有無（全税率） - 第４種
        /// </summary>
        protected virtual decimal? Calc_Case_1872()
        {
            return 事業区分別取引の有無(
                Table[1854],
                Table[1860],
                Table[1866],
                Table[1878],
                Table[1884]
            );
        }

        /// <summary>
        /// 1873-事業区分別取引の有無（全税率） - 第５種
        /// </summary>
        protected virtual decimal? Calc_Case_1873()
        {
            return 事業区分別取引の有無(
                Table[1855],
                Table[1861],
                Table[1867],
                Table[1879],
                Table[1885]
            );
        }

        /// <summary>
        /// 1874-事業区分別取引の有無（全税率） - 第６種
        /// </summary>
        protected virtual decimal? Calc_Case_1874()
        {
            return 事業区分別取引の有無(
                Table[1856],
                Table[1862],
                Table[1868],
                Table[1880],
                Table[1886]
            );
        }



        /// <summary>
        /// Turns two codes in one category into a flag. It returns decimal.One when either Get_税込金額
        /// result passes HasValueNotZero, and decimal.Zero otherwise. The return type is
        /// non-nullable, so a row built from it is never null, even when both lookups yield
        /// nothing.
        /// </summary>
        protected decimal 事業区分別取引の有無(string code1, string code2, 業種区分 category)
        {
            // The || short-circuits, so code2 is looked up only when the code1 result fails the
            // check.
            if (
                Get_税込金額(code1, category).HasValueNotZero()  // null or 0     → false
                ||
                Get_税込金額(code2, category).HasValueNotZero()  // null or 0     → false
                )
            {
                return decimal.One;
            }

            return decimal.Zero;
        }

        /// <summary>
        /// Reduces several flags to one. It throws on a null array, returns null for an empty one,
        /// returns 1 when any element passes HasValueNotZero, and returns 0 otherwise.
        /// </summary>
        protected static decimal? 事業区分別取引の有無(params decimal?[] targets)
        {
            // An int that converts to decimal? on return; it is the only non-zero result this
            // overload gives.
            var value = 1;
            if (targets == null)
            {
                // Reached only when null itself is passed as the array. With params, a call with
                // no arguments gets an empty array and falls to the next check.
                throw new ArgumentNullException("targets");
            }
            if (targets.Length == 0)
            {
                // An empty argument list yields null rather than 0, so no input stays distinct
                // from all-zero input.
                return null;
            }

            // Any stops at the first element that passes, so one non-zero flag among five is
            // enough for a result of 1.
            if (targets.Any(target => target.HasValueNotZero()))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Counts how many of the six categories have their B1/C1 flag set, reading 1851 to 1856.
        /// For flags 1, 0, 1, 0, 0, 1 the count is 3. The int count becomes decimal? on return.
        /// </summary>
        protected virtual decimal? Calc_Case_1891()
        {
            var count = GetCount_営む事業の種類の数(
                                Table[1851],
                                Table[1852],
                                Table[1853],
                                Table[1854],
                                Table[1855],
                                Table[1856]
                            );

            return count;
        }

        /// <summary>
        /// Same count over the B3/C3 flags 1857 to 1862. Case 1478 does the same for B4/C4 (1863 to
        /// 1868).
        /// </summary>
        protected virtual decimal? Calc_Case_1892()
        {
            var count = GetCount_営む事業の種類の数(
                                Table[1857],
                                Table[1858],
                                Table[1859],
                                Table[1860],
                                Table[1861],
                                Table[1862]
                            );

            return count;
        }

        protected virtual decimal? Calc_Case_1893()
        {
            var count = GetCount_営む事業の種類の数(
                                Table[1863],
                                Table[1864],
                                Table[1865],
                                Table[1866],
                                Table[1867],
                                Table[1868]
                            );

            return count;
        }

        /// <summary>
        /// Counts the B6/C6 group 1875 to 1880. Case 1506 counts the B5/C5 group 1881 to 1886.
        /// </summary>
        protected virtual decimal? Calc_Case_1896()
        {
            var count = GetCount_営む事業の種類の数(
                                Table[1875],
                                Table[1876],
                                Table[1877],
                                Table[1878],
                                Table[1879],
                                Table[1880]
                            );

            return count;
        }

        protected virtual decimal? Calc_Case_1897()
        {
            var count = GetCount_営む事業の種類の数(
                                Table[1881],
                                Table[1882],
                                Table[1883],
                                Table[1884],
                                Table[1885],
                                Table[1886]
                            );

            return count;
        }

        /// <summary>
        /// Counts categories over the all-rate flags 1869 to 1874, so a category flagged under any
        /// rate counts once. For example, 第１業種 only under B1 and 第３業種 only under B5 gives 2 here,
        /// while 1891 and 1897 each give 1.
        /// </summary>
        protected virtual decimal? Calc_Case_1894()
        {
            var count = GetCount_営む事業の種類の数(
                                Table[1869],
                                Table[1870],
                                Table[1871],
                                Table[1872],
                                Table[1873],
                                Table[1874]
                            );

            return count;
        }

        /// <summary>
        /// Takes the largest of the five per-rate counts and the all-rate count 1894. For counts 2,
        /// 1, 0, 2, 0, 1 the result is 2. When the flag rows hold the values these cases compute,
        /// 1894 is at least every per-rate count, so the maximum equals 1894.
        /// </summary>
        protected virtual decimal? Calc_Case_1895()
        {
            var maxCount = MaxCount(
                                    Table[1891],
                                    Table[1892],
                                    Table[1893],
                                    Table[1894],
                                    Table[1896],
                                    Table[1897]
                                );

            return maxCount;
        }

        /// <summary>
        /// Counts elements that pass HasValueNotZero. It throws on a null array and returns 0 for
        /// an empty one, where the flag overload returns null.
        /// </summary>
        protected static int GetCount_営む事業の種類の数(params decimal?[] targets)
        {
            if (targets == null)
            {
                throw new ArgumentNullException("targets");
            }
            if (targets.Length == 0)
            {
                return 0;
            }

            var count = targets.Count(target => target.HasValueNotZero());

            return count;
        }

        /// <summary>
        /// Enumerable.Max over decimal? skips nulls and yields null only when every element is
        /// null.
        /// </summary>
        private static decimal? MaxCount(params decimal?[] targets)
        {
            if (targets == null)
            {
                throw new ArgumentNullException("targets");
            }
            // Without this check, LINQ's nullable Max would return null for an empty sequence;
            // here an empty call throws instead.
            if (targets.Length == 0)
            {
                throw new ArgumentException("引数が０件が無効です。");
            }

            return targets.Max();
        }

        #endregion

        #region 内容検証

        /// <summary>
        /// 1901-控除対象仕入税額（専業者の場合）
        /// </summary>
        protected virtual decimal? Calc_Case_1901()
        {
            // Passes row numbers 313, 1551 and 1601 and the literal 90, not Table values. Rows
            // 1551 and 1601 are totals computed in this file, and 313 is one of the offset-13
            // terms that 1551 adds.
            return Calc_専業者の控除対象仕入税額(
                                313,
                                1551,
                                1601,
                                90
                            );
        }

        #endregion
    }
}
