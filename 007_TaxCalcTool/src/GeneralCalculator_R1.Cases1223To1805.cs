/*
 * Calculates the numbered cells of a tax calculation table. Each Calc_Case_N method returns the
 * value for cell N from other cells in the shared Table, from named input values, and from helper
 * calculators. Because methods read cells that other methods fill, a cell's dependencies must be
 * computed before it: 1302 before 1701–1717, and 1401–1406 before 1404. Per-rate amounts
 * (1223–1247) are totalled into 1228 and 1248. They are then apportioned by ratio (1401–1406,
 * 1501–1506), chosen by 1302 and combined with fixed-asset adjustments (1701–1717), and split into
 * non-negative and sign-changed negative parts that feed later totals.
 */
namespace TaxCalcTool
{
	internal partial class GeneralCalculator_R1 : GeneralCalculatorBase
	{
		#region 旧税率分 控除対象仕入税額等の計算表

		// y6 1223 既に控除対象仕入税額の計算の基礎となった課税売上高の5％／6.3％適用分_current
		protected virtual decimal? Calc_Case_1223()
		{
			decimal? result = 0;

			// Table[391] picks the source. With 1, the tax-exclusive amount comes from input key
			// "ｻ4". With 2, the returned-amount input goes through CalcHelper_63_1000. Any other
			// value returns null right away, so the 951 check below never runs for it.
			if (Table[391] == 1) {
				result = this.Calc_税抜金額_63_1000("ｻ4", 業種区分.指定なし);
			} else if (Table[391] == 2) {
				result = CalcHelper_63_1000(this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ8%"));
			} else {
				return default(decimal?);
			}

			// When Table[951] is 1, a result that holds a value becomes 0. A null result stays
			// null, so a flag of 1 never turns an empty cell into a zero.
			if (Table[951] == 1 && result != null) {
				return 0;
			}

			return result;
		}
		// 1224 既に控除対象仕入税額の計算の基礎となった課税売上高の6.3％適用分_current
		protected virtual decimal? Calc_Case_1224()
		{
			// Cell 1222 less cell 1223, so 1223 must already be computed when this runs.
			return Table[1222].SafeSub(Table[1223]);
		}
		// 1225 既に控除対象仕入税額の計算の基礎となった課税売上高の6.3％適用分_current
		protected virtual decimal? Calc_Case_1225()
		{
			// Reads the accumulated tax amount from the pair of input keys "ｳ4" and "ｴ4". The
			// 6.24% and 7.8% groups use "ｳ6"/"ｴ6" and "ｳ5"/"ｴ5".
			return this.CalcSub_積上消費税額("ｳ4", "ｴ4");
		}
		// 1226 既に控除対象仕入税額の計算の基礎となった課税売上高の課税貨物適用分_current
		protected virtual decimal? Calc_Case_1226()
		{
			// Hands cell 813 and the amount from 1225 to TaxationCargo, which returns the value,
			// so 1225 must come first.
			return this.TaxationCargo.GetValue(Table[813], Table[1225]);
		}
		// 1227 既に控除対象仕入税額の計算の基礎とされた消費税額以外の消費税額(6.3%)_current
		protected virtual decimal? Calc_Case_1227()
		{
			// Totals the 6.3% group: 1221, the difference in 1224, the result from 1226, and cell
			// 909.
			return Table[1221].SafeAdd(Table[1224], Table[1226], Table[909]);
		}

		// 1229 税込金額(6.24%)_old
		protected virtual decimal? Calc_Case_1229()
		{
			// The 6.24% group below follows the same pattern as 6.3%, with input key "Q6" for the
			// sales amount and "R6" for the returned amount.
			return Calc_税込金額_624_10800("Q6", 業種区分.指定なし);
		}

		// 1230 課税資産の譲渡等の取得税額(6.24%)_old
		protected virtual decimal? Calc_Case_1230()
		{
			return this.Calc_積上消費税額_624_800("Q6", 業種区分.指定なし);
		}

		// 1231 課税売上げに係る税額(6.24%)_old
		protected virtual decimal? Calc_Case_1231()
		{
			// Passes the tax-included figure of 1229 and the accumulated figure of 1230 to
			// StockPileCalc, so both must be computed before this cell.
			return this.StockPileCalc.GetValue(Table[1229], Table[1230]);
		}
		// 1232 売上対価の返還等の金額の計算の基礎となった金額の計算の基礎に含まれる課税売上げに係る税額_old
		protected virtual decimal? Calc_Case_1232()
		{
			return this.Calc_税込金額_624_10800("R6", 業種区分.指定なし);
		}
		// 1233 既に控除対象仕入税額の計算の基礎とされた課税売上げに係る税額(6.24%)_old
		protected virtual decimal? Calc_Case_1233()
		{
			// The 6.24% sales tax after removing the returned amount in 1232.
			return Table[1231].SafeSub(Table[1232]);
		}
		// 1234 既に控除対象仕入税額の計算の基礎とされた課税資産の譲渡等の取得税額(6.24%)_old
		protected virtual decimal? Calc_Case_1234()
		{
			return this.CalcSub_積上消費税額("ｳ6", "ｴ6");
		}
		// 1235 既に控除対象仕入税額の計算の基礎とされた課税資産の譲渡等の取得税額についての調整対象固定資産の仕入れに係る課税貨物に係る消費税額(6.24%)_old
		protected virtual decimal? Calc_Case_1235()
		{
			return this.TaxationCargo.GetValue(Table[820], Table[1234]);
		}
		// 1236 既に控除対象仕入税額の計算の基礎とされた消費税額以外の消費税額(6.24%)_old
		protected virtual decimal? Calc_Case_1236()
		{
			// Adds cell 914 to this group's total. The 6.3% and 7.8% totals add cells 909 and 918
			// in the same position.
			return Table[1233].SafeAdd(Table[1235], Table[914]);
		}

		// 1237 y9 税込金額(7.8%)_old
		protected virtual decimal? Calc_Case_1237()
		{
			// The 7.8% group uses input key "Q5" for the sales amount and "R5" for the returned
			// amount.
			return Calc_税込金額_78_1100("Q5", 業種区分.指定なし);
		}

		// 1238 課税資産の譲渡等の取得税額(7.8%)_old
		protected virtual decimal? Calc_Case_1238()
		{
			return this.Calc_積上消費税額_78_100("Q5", 業種区分.指定なし);
		}

		// 1239 課税売上げに係る税額(7.8%)_old
		protected virtual decimal? Calc_Case_1239()
		{
			return this.StockPileCalc.GetValue(Table[1237], Table[1238]);
		}
		// 1240 売上対価の返還等の金額の計算の基礎となった金額の計算の基礎に含まれる課税売上げに係る税額_old
		protected virtual decimal? Calc_Case_1240()
		{
			return this.Calc_税込金額_78_1100("R5", 業種区分.指定なし);
		}
		// 1241 既に控除対象仕入税額の計算の基礎とされた課税売上げに係る税額(7.8%)_old
		protected virtual decimal? Calc_Case_1241()
		{
			return Table[1239].SafeSub(Table[1240]);
		}
		// 1242 既に控除対象仕入税額の計算の基礎とされた課税資産の譲渡等の取得税額(7.8%)_old
		protected virtual decimal? Calc_Case_1242()
		{
			// Only Table[391] equal to 1 yields a value. Unlike 1243, there is no branch for 2, so
			// any other setting leaves this cell null.
			if (Table[391] == 1) {
				decimal? calcResult = this.Calc_税抜金額_78_1000("ｺ5", 業種区分.指定なし);

				// Same Table[951] rule as in 1223: a computed value is forced to 0, and a null
				// result passes through unchanged.
				if (Table[951] == 1 && calcResult != null) {
					return 0;
				}

				return calcResult;
			} else {
				return default(decimal?);
			}
		}
		// 1243 既に控除対象仕入税額の計算の基礎とされた課税資産の譲渡等の取得税額についての調整対象固定資産の仕入れに係る課税貨物に係る消費税額(7.8%)_old
		protected virtual decimal? Calc_Case_1243()
		{
			decimal? result = 0;

			// Mirrors 1223 at 7.8%. With 391 set to 1 the amount comes from key "ｻ5". With 2 the
			// "10%" returned-amount input goes through CalcHelper_78_1000. Any other value gives
			// null.
			if (Table[391] == 1) {
				result = this.Calc_税抜金額_78_1000("ｻ5", 業種区分.指定なし);
			} else if (Table[391] == 2) {
				result = CalcHelper_78_1000(this.GetInputValue("前課税期間以前の特定課税仕入の返還額共通のみ10%"));
			} else {
				return default(decimal?);
			}

			if (Table[951] == 1 && result != null) {
				return 0;
			}

			return result;
		}
		// 1244 既に控除対象仕入税額の計算の基礎とされた調整対象固定資産の仕入れに係る課税貨物に係る消費税額(7.8%)_old
		protected virtual decimal? Calc_Case_1244()
		{
			// Cell 1242 less cell 1243. When 951 is 1, both may have been forced to 0.
			return Table[1242].SafeSub(Table[1243]);
		}
		// 1245 既に控除対象仕入税額の計算の基礎とされた消費税額以外の消費税額(7.8%)_old
		protected virtual decimal? Calc_Case_1245()
		{
			return this.CalcSub_積上消費税額("ｳ5", "ｴ5");
		}
		// 1246 既に控除対象仕入税額の計算の基礎とされた消費税額以外の消費税額についての調整対象固定資産の仕入れに係る課税貨物に係る消費税額(7.8%)_old
		protected virtual decimal? Calc_Case_1246()
		{
			return this.TaxationCargo.GetValue(Table[826], Table[1245]);
		}
		// 1247 既に控除対象仕入税額の計算の基礎とされた消費税額以外の消費税額(7.8%)_old
		protected virtual decimal? Calc_Case_1247()
		{
			// Totals the 7.8% group with cell 918, in the same form as 1227 for 6.3%.
			return Table[1241].SafeAdd(Table[1244], Table[1246], Table[918]);
		}

		// 1228 y85 既に控除対象仕入税額の計算の基礎とされた課税売上に係る消費税額_current
		protected virtual decimal? Calc_Case_1228()
		{
			// Grand total across every rate group: 1208, 1216, 1227 (6.3%), 1236 (6.24%) and 1247
			// (7.8%).
			return Table[1208].SafeAdd(Table[1216], Table[1227], Table[1236], Table[1247]);
		}
		// 1248 y86 y85のうちの返還等対価に係る税額_old
		protected virtual decimal? Calc_Case_1248()
		{
			// Same as 1228 but without the 6.24% and 7.8% totals 1236 and 1247.
			return Table[1208].SafeAdd(Table[1216], Table[1227]);
		}

		#region Block: 1301
		protected virtual decimal? Calc_Case_1301()
		{
			// Derives the ratio from cells 304 and 305 through GetRateDeductedTotalValue. Cell
			// 1302 compares it against RateDeductedTotal_Rate95.
			return GetRateDeductedTotalValue(Table[304], Table[305]);
		}
		#endregion

		// 1302 個別対応方式の選択可否
		#region Block: 1302
		protected virtual decimal? Calc_Case_1302()
		{
			const int gotAbideInputedValue = 1;
			const int excludeGeneralAndSales = 2;

			// Returns 0 only when 1301 equals RateDeductedTotal_Rate95 and cell 311 is at least
			// 1301. Otherwise it returns 1 if the individual method (個別対応方式) was chosen, else 2.
			// These three values are the only ones 1701–1717 accept.
			if (Table[1301].SafeEquals(RateDeductedTotal_Rate95) && Table[311].GreaterThanOrEqual(Table[1301])) {
				return 0;
			} else if (this.InputTaxCreditType == 仕入控除税額の計算方法.個別対応方式) {
				return gotAbideInputedValue;
			}

			return excludeGeneralAndSales;
		}
		#endregion

		#region Block: 1401
		protected virtual decimal? Calc_Case_1401()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			// A non-zero input for "課税割合に準ずる割合" takes precedence over every value of cell 311,
			// including 1 and 0.
			decimal? customRatioResult = this.GetInputValue("課税割合に準ずる割合");
			decimal? adjustUseResult;

			if (customRatioResult.HasValueNotZero()) {
				// The ratio share of 1208 is rounded down, and then the sum with 1108 is rounded
				// down again.
				adjustUseResult = Table[1208].SafeMul(customRatioResult).RoundDownHelper();
				return Table[1108].SafeAdd(adjustUseResult).RoundDownHelper();
			} else if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1108].SafeAdd(Table[1208]);
			} else if (Table[311] == 0) {
				return Table[1108];
			}

			// 調整用の計算を行う
			decimal? adjustValue = Table[1208].CalcForDec(Table[309], Table[310]);

			// 調整用の計算結果を足して終了
			return Table[1108].SafeAdd(adjustValue).RoundDownHelper();
		}
		#endregion

		#region Block: 1402
		protected virtual decimal? Calc_Case_1402()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			decimal? customRatioResult = this.GetInputValue("課税割合に準ずる割合");
			decimal? adjustUseResult;

			// Same branch order as 1401, applied to the 1116/1216 pair.
			if (customRatioResult.HasValueNotZero()) {
				adjustUseResult = Table[1216].SafeMul(customRatioResult).RoundDownHelper();
				return Table[1116].SafeAdd(adjustUseResult).RoundDownHelper();
			} else if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1116].SafeAdd(Table[1216]);
			} else if (Table[311] == 0) {
				return Table[1116];
			}

			decimal? adjustValue = Table[1216].CalcForDec(Table[309], Table[310]);

			return Table[1116].SafeAdd(adjustValue).RoundDownHelper();
		}
		#endregion

		#region Block: 1403
		protected virtual decimal? Calc_Case_1403()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			decimal? customRatioResult = this.GetInputValue("課税割合に準ずる割合");
			decimal? adjustUseResult;

			// Same branch order as 1401, applied to the 1127/1227 pair.
			if (customRatioResult.HasValueNotZero()) {
				adjustUseResult = Table[1227].SafeMul(customRatioResult).RoundDownHelper();
				return Table[1127].SafeAdd(adjustUseResult).RoundDownHelper();
			} else if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1127].SafeAdd(Table[1227]);
			} else if (Table[311] == 0) {
				return Table[1127];
			}

			decimal? adjustValue = Table[1227].CalcForDec(Table[309], Table[310]);

			// Unlike 1401 and 1402, this branch adds the CalcForDec result without a final
			// RoundDownHelper. 1405 and 1406 do the same.
			return Table[1127].SafeAdd(adjustValue);
		}
		#endregion

		#region Block: 1405
		protected virtual decimal? Calc_Case_1405()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			decimal? customRatioResult = this.GetInputValue("課税割合に準ずる割合");
			decimal? adjustUseResult;

			// Same branch order as 1403, applied to the 1136/1236 pair.
			if (customRatioResult.HasValueNotZero()) {
				adjustUseResult = Table[1236].SafeMul(customRatioResult).RoundDownHelper();
				return Table[1136].SafeAdd(adjustUseResult).RoundDownHelper();
			} else if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1136].SafeAdd(Table[1236]);
			} else if (Table[311] == 0) {
				return Table[1136];
			}

			decimal? adjustValue = Table[1236].CalcForDec(Table[309], Table[310]);

			return Table[1136].SafeAdd(adjustValue);
		}
		#endregion

		#region Block: 1406
		protected virtual decimal? Calc_Case_1406()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			decimal? customRatioResult = this.GetInputValue("課税割合に準ずる割合");
			decimal? adjustUseResult;

			// Same branch order as 1403, applied to the 1147/1247 pair.
			if (customRatioResult.HasValueNotZero()) {
				adjustUseResult = Table[1247].SafeMul(customRatioResult).RoundDownHelper();
				return Table[1147].SafeAdd(adjustUseResult).RoundDownHelper();
			} else if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1147].SafeAdd(Table[1247]);
			} else if (Table[311] == 0) {
				return Table[1147];
			}

			decimal? adjustValue = Table[1247].CalcForDec(Table[309], Table[310]);

			return Table[1147].SafeAdd(adjustValue);
		}
		#endregion

		// y88 (3)2-2-1
		#region Block: 1404
		protected virtual decimal? Calc_Case_1404()
		{
			// Sums all five apportioned results, so each of 1401–1406 must be computed first.
			return Table[1401].SafeAdd(Table[1402], Table[1403], Table[1405], Table[1406]);
		}
		#endregion

		// y89 (3)2-2-ｲ
		#region Block: 1407
		protected virtual decimal? Calc_Case_1407()
		{
			// Sums only 1401–1403, leaving out the 6.24% and 7.8% results 1405 and 1406.
			return Table[1401].SafeAdd(Table[1402], Table[1403]);
		}
		#endregion

		#region Block: 1501
		protected virtual decimal? Calc_Case_1501()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			// Unlike the 14xx cells, this ignores the custom-ratio input. Cell 311 alone decides:
			// 1 keeps all of 1001, 0 gives 0, and anything else scales 1001 by cells 309 and 310.
			if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1001];
			} else if (Table[311] == 0) {
				return 0;
			}

			return Table[1001].CalcForDec(Table[309], Table[310]);
		}
		#endregion

		#region Block: 1502
		protected virtual decimal? Calc_Case_1502()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			// Same rule as 1501, applied to cell 1002.
			if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1002];
			} else if (Table[311] == 0) {
				return 0;
			}

			return Table[1002].CalcForDec(Table[309], Table[310]);

		}
		#endregion

		#region Block: 1503
		protected virtual decimal? Calc_Case_1503()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			// Same rule as 1501, applied to cell 1003.
			if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1003];
			} else if (Table[311] == 0) {
				return 0;
			}

			return Table[1003].CalcForDec(Table[309], Table[310]);
		}
		#endregion

		#region Block: 1505
		protected virtual decimal? Calc_Case_1505()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			// Same rule as 1501, applied to cell 1005.
			if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1005];
			} else if (Table[311] == 0) {
				return 0;
			}

			return Table[1005].CalcForDec(Table[309], Table[310]);
		}
		#endregion

		#region Block: 1506
		protected virtual decimal? Calc_Case_1506()
		{
			const int SalesGeneralWholeLatestRatioRounded = 1;

			// Same rule as 1501, applied to cell 1006.
			if (Table[311] == SalesGeneralWholeLatestRatioRounded) {
				return Table[1006];
			} else if (Table[311] == 0) {
				return 0;
			}

			return Table[1006].CalcForDec(Table[309], Table[310]);
		}
		#endregion

		#region Block: 1504
		protected virtual decimal? Calc_Case_1504()
		{
			// Total of all five 15xx results. 1507 below keeps only the first three.
			return Table[1501].SafeAdd(Table[1502], Table[1503], Table[1505], Table[1506]);
		}
		#endregion

		#region Block: 1507
		protected virtual decimal? Calc_Case_1507()
		{
			return Table[1501].SafeAdd(Table[1502], Table[1503]);
		}
		#endregion

		#region Block: 1601
		// 1601 調整対象固定資産に係る消費税額の調整額3％
		// 個別対応方式の選択に伴って計算をスキップするのは無いので決め打ちで大丈夫
		protected virtual decimal? Calc_Case_1601()
		{
			// Taken straight from the named input with no calculation. 1602, 1603, 1609 and 1610
			// read their own rate's key the same way.
			return this.GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%");
		}
		#endregion

		#region Block: 1602
		protected virtual decimal? Calc_Case_1602()
		{
			return this.GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%");
		}
		#endregion

		#region Block: 1603
		protected virtual decimal? Calc_Case_1603()
		{
			return this.GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%");
		}
		#endregion

		// 1609 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.24％
		#region Block: 1609
		protected virtual decimal? Calc_Case_1609()
		{
			return this.GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.24%");
		}
		#endregion

		// 1610 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額7.8％
		#region Block: 1610
		protected virtual decimal? Calc_Case_1610()
		{
			return this.GetInputValue("課税売上割合変動時の調整対象固定資産に係る消費税額の調整額7.8%");
		}
		#endregion

		// y90 既に3％で控除されたものの合計
		#region Block: 1604
		protected virtual decimal? Calc_Case_1604()
		{
			// Sums the five ratio-change adjustments. 1611 sums only the 3%, 4% and 6.3% ones.
			return Table[1601].SafeAdd(Table[1602], Table[1603], Table[1609], Table[1610]);
		}
		#endregion

		// 1611 y 既に3％～6.30%で控除された消費税額の合計
		#region Block: 1611
		protected virtual decimal? Calc_Case_1611()
		{
			return Table[1601].SafeAdd(Table[1602], Table[1603]);
		}
		#endregion

		#region Block: 1605
		// 個別対応方式の選択に伴って計算をスキップするのは無いので決め打ちで大丈夫
		protected virtual decimal? Calc_Case_1605()
		{
			// Taken straight from the named input. 1606–1613 do the same for the other rates, and
			// each key string has to match the stored input name exactly.
			return this.GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額3%");
		}
		#endregion

		#region Block: 1606
		protected virtual decimal? Calc_Case_1606()
		{
			return this.GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額4%");
		}
		#endregion

		#region Block: 1607
		protected virtual decimal? Calc_Case_1607()
		{
			return this.GetInputValue("調整対象固定資産を課税業務用に適用した場合の調整額6.3%");
		}
		#endregion

		// 1612 調整対象固定資産を課税業務用に転用した場合の調整額6.24％
		#region Block: 1612
		protected virtual decimal? Calc_Case_1612()
		{
			return this.GetInputValue("調整対象固定資産を課税業務用に転用した場合の調整額6.24%");
		}
		#endregion

		// 1613 調整対象固定資産を課税業務用に転用した場合の調整額7.8％
		#region Block: 1613
		protected virtual decimal? Calc_Case_1613()
		{
			return this.GetInputValue("調整対象固定資産を課税業務用に転用した場合の調整額7.8%");
		}
		#endregion

		// 1608 調整対象固定資産についての以下の合計（3％255）
		#region Block: 1608
		protected virtual decimal? Calc_Case_1608()
		{
			// Sums the five conversion adjustments. 1614 sums only 1605–1607.
			return Table[1605].SafeAdd(Table[1606], Table[1607], Table[1612], Table[1613]);
		}
		#endregion

		// 1614 y110 調整対象固定資産についての合計（3～6.3％）
		#region Block: 1614
		protected virtual decimal? Calc_Case_1614()
		{
			return Table[1605].SafeAdd(Table[1606], Table[1607]);
		}
		#endregion

		//  １２月改正時納付税額早見表移植分
		#region Block: 1701
		protected virtual decimal? Calc_Case_1701()
		{
			const int gotAbideInputedValue = 1;
			const int excludeGeneralAndSales = 2;

			// Cell 1302 picks the base: 0 uses 1001 as is, 1 uses the apportioned 1401, and 2 uses
			// the ratio-scaled 1501. Both 3% adjustments, 1601 and 1605, are then added.
			if (Table[1302] == 0) {
				return Table[1001].SafeAdd(Table[1601], Table[1605]);
			} else if (Table[1302] == gotAbideInputedValue) {
				return Table[1401].SafeAdd(Table[1601], Table[1605]);
			} else if (Table[1302] == excludeGeneralAndSales) {
				return Table[1501].SafeAdd(Table[1601], Table[1605]);
			}

			// Any other value of 1302 throws TaxCalcException, so 1302 must hold 0, 1 or 2 before
			// this runs.
			throw new TaxCalcException("[1302] に不正な値が設定されています。");
		}
		#endregion

		#region Block: 1702
		protected virtual decimal? Calc_Case_1702()
		{
			const int gotAbideInputedValue = 1;
			const int excludeGeneralAndSales = 2;

			// Same selection as 1701, using the 1002/1402/1502 bases and adding 1602 and 1606.
			if (Table[1302] == 0) {
				return Table[1002].SafeAdd(Table[1602], Table[1606]);
			} else if (Table[1302] == gotAbideInputedValue) {
				return Table[1402].SafeAdd(Table[1602], Table[1606]);
			} else if (Table[1302] == excludeGeneralAndSales) {
				return Table[1502].SafeAdd(Table[1602], Table[1606]);
			}

			throw new TaxCalcException("[1302] に不正な値が設定されています。");
		}
		#endregion

		#region Block: 1703
		protected virtual decimal? Calc_Case_1703()
		{
			const int gotAbideInputedValue = 1;
			const int excludeGeneralAndSales = 2;

			// Same selection as 1701, using the 1003/1403/1503 bases and adding 1603 and 1607.
			if (Table[1302] == 0) {
				return Table[1003].SafeAdd(Table[1603], Table[1607]);
			} else if (Table[1302] == gotAbideInputedValue) {
				return Table[1403].SafeAdd(Table[1603], Table[1607]);
			} else if (Table[1302] == excludeGeneralAndSales) {
				return Table[1503].SafeAdd(Table[1603], Table[1607]);
			}

			throw new TaxCalcException("[1302] に不正な値が設定されています。");
		}
		#endregion

		// 1716 y109
		#region Block: 1716
		protected virtual decimal? Calc_Case_1716()
		{
			const int gotAbideInputedValue = 1;
			const int excludeGeneralAndSales = 2;

			// Same selection as 1701, using the 1005/1405/1505 bases and adding 1609 and 1612.
			if (Table[1302] == 0) {
				return Table[1005].SafeAdd(Table[1609], Table[1612]);
			} else if (Table[1302] == gotAbideInputedValue) {
				return Table[1405].SafeAdd(Table[1609], Table[1612]);
			} else if (Table[1302] == excludeGeneralAndSales) {
				return Table[1505].SafeAdd(Table[1609], Table[1612]);
			}

			throw new TaxCalcException("[1302] に不正な値が設定されています。");
		}
		#endregion

		// 1717 y111
		#region Block: 1717
		protected virtual decimal? Calc_Case_1717()
		{
			const int gotAbideInputedValue = 1;
			const int excludeGeneralAndSales = 2;

			// Same selection as 1701, using the 1006/1406/1506 bases and adding 1610 and 1613.
			if (Table[1302] == 0) {
				return Table[1006].SafeAdd(Table[1610], Table[1613]);
			} else if (Table[1302] == gotAbideInputedValue) {
				return Table[1406].SafeAdd(Table[1610], Table[1613]);
			} else if (Table[1302] == excludeGeneralAndSales) {
				return Table[1506].SafeAdd(Table[1610], Table[1613]);
			}

			throw new TaxCalcException("[1302] に不正な値が設定されています。");
		}
		#endregion

		#region Block: 1704
		protected virtual decimal? Calc_Case_1704()
		{
			// Keeps 1701 only when the table's IsGreaterOrEqualZero state holds for it, and
			// returns null otherwise. 1708 takes the negative case, so a 1701 of -500 gives null
			// here and 500 in 1708.
			if (this.Table[1701, State.IsGreaterOrEqualZero]) {
				return Table[1701];
			}

			return default(decimal?);
		}
		#endregion

		#region Block: 1705
		protected virtual decimal? Calc_Case_1705()
		{
			// Non-negative part of 1702; the negative part goes to 1709.
			if (this.Table[1702, State.IsGreaterOrEqualZero]) {
				return Table[1702];
			}

			return default(decimal?);
		}
		#endregion

		#region Block: 1706
		protected virtual decimal? Calc_Case_1706()
		{
			// Non-negative part of 1703; the negative part goes to 1710.
			if (this.Table[1703, State.IsGreaterOrEqualZero]) {
				return Table[1703];
			}

			return default(decimal?);
		}
		#endregion

		// 1718 y112
		#region Block: 1718
		protected virtual decimal? Calc_Case_1718()
		{
			// Non-negative part of 1716; the negative part goes to 1721.
			if (this.Table[1716, State.IsGreaterOrEqualZero]) {
				return Table[1716];
			}

			return default(decimal?);
		}
		#endregion

		// 1719 y113
		#region Block: 1719
		protected virtual decimal? Calc_Case_1719()
		{
			// Non-negative part of 1717; the negative part goes to 1722.
			if (this.Table[1717, State.IsGreaterOrEqualZero]) {
				return Table[1717];
			}

			return default(decimal?);
		}
		#endregion

		// 1707 y114
		#region Block: 1707
		protected virtual decimal? Calc_Case_1707()
		{
			// Total of the non-negative parts for all five rates. 1720 totals only the first
			// three.
			return Table[1704].SafeAdd(Table[1705], Table[1706], Table[1718], Table[1719]);
		}
		#endregion

		// 1720 y115
		#region Block: 1720
		protected virtual decimal? Calc_Case_1720()
		{
			return Table[1704].SafeAdd(Table[1705], Table[1706]);
		}
		#endregion

		// 1708 y116 25２5３（消費税額を加算）
		#region Block: 1708
		protected virtual decimal? Calc_Case_1708()
		{
			// When 1701 is negative, returns it with its sign changed, so this cell holds a
			// positive amount. Otherwise it returns null.
			if (this.Table[1701, State.IsMinus]) {
				return Table[1701].ChangeSign();
			}

			return default(decimal?);
		}
		#endregion

		#region Block: 1709
		protected virtual decimal? Calc_Case_1709()
		{
			// Sign-changed negative part of 1702.
			if (this.Table[1702, State.IsMinus]) {
				return Table[1702].ChangeSign();
			}

			return default(decimal?);
		}
		#endregion

		#region Block: 1710
		protected virtual decimal? Calc_Case_1710()
		{
			// Sign-changed negative part of 1703.
			if (this.Table[1703, State.IsMinus]) {
				return Table[1703].ChangeSign();
			}

			return default(decimal?);
		}
		#endregion

		// 1721 y117
		#region Block: 1721
		protected virtual decimal? Calc_Case_1721()
		{
			// Sign-changed negative part of 1716.
			if (this.Table[1716, State.IsMinus]) {
				return Table[1716].ChangeSign();
			}

			return default(decimal?);
		}
		#endregion

		// 1722 y118
		#region Block: 1722
		protected virtual decimal? Calc_Case_1722()
		{
			// Sign-changed negative part of 1717.
			if (this.Table[1717, State.IsMinus]) {
				return Table[1717].ChangeSign();
			}

			return default(decimal?);
		}
		#endregion

		// 1711 y119
		#region Block: 1711
		protected virtual decimal? Calc_Case_1711()
		{
			// Total of the sign-changed negative parts for all five rates. 1723 totals only
			// 1708–1710.
			return Table[1708].SafeAdd(Table[1709], Table[1710], Table[1721], Table[1722]);
		}
		#endregion

		// 1723 y120 ①＋②＋③
		#region Block: 1723
		protected virtual decimal? Calc_Case_1723()
		{
			return Table[1708].SafeAdd(Table[1709], Table[1710]);
		}
		#endregion

		// 1712 y121 5
		#region Block: 1712
		protected virtual decimal? Calc_Case_1712()
		{
			// Adds cell 205 to the 3% negative part. Cells 1713–1725 pair each rate's negative
			// part with cells 206, 207, 212 and 213 in the same way.
			return Table[1708].SafeAdd(Table[205]);
		}
		#endregion

		// 1713 y122 6
		#region Block: 1713
		protected virtual decimal? Calc_Case_1713()
		{
			return Table[1709].SafeAdd(Table[206]);
		}
		#endregion

		// 1714 y123 7
		#region Block: 1714
		protected virtual decimal? Calc_Case_1714()
		{
			return Table[1710].SafeAdd(Table[207]);
		}
		#endregion

		// 1724 y124 12
		#region Block: 1724
		protected virtual decimal? Calc_Case_1724()
		{
			return Table[1721].SafeAdd(Table[212]);
		}
		#endregion

		// 1725 y125 13
		#region Block: 1725
		protected virtual decimal? Calc_Case_1725()
		{
			return Table[1722].SafeAdd(Table[213]);
		}
		#endregion

		// 1715 y126　1-1
		#region Block: 1715
		protected virtual decimal? Calc_Case_1715()
		{
			// Adds cell 208 to the five-rate total of negative parts in 1711.
			return Table[1711].SafeAdd(Table[208]);
		}
		#endregion

		// 1726 y127　D-11-3-注6-1-（計算要素）
		#region Block: 1726
		protected virtual decimal? Calc_Case_1726()
		{
			// Adds cell 214 to the three-rate total in 1723.
			return Table[1723].SafeAdd(Table[214]);
		}
		#endregion

		// 1801 y128
		#region Block: 1801
		protected virtual decimal? Calc_Case_1801()
		{
			// Combines the non-negative 3% part from 1704 with cells 601 and 201. 1802, 1803 and
			// 1805 follow this pattern for 4%, 6.3% and 6.24%.
			return Table[1704].SafeAdd(Table[601], Table[201]);
		}
		#endregion

		// 1802 y129
		#region Block: 1802
		protected virtual decimal? Calc_Case_1802()
		{
			return Table[1705].SafeAdd(Table[602], Table[202]);
		}
		#endregion

		// 1803 y130 3
		#region Block: 1803
		protected virtual decimal? Calc_Case_1803()
		{
			return Table[1706].SafeAdd(Table[603], Table[203]);
		}
		#endregion

		// 1805 y132　10
		#region Block: 1805
		protected virtual decimal? Calc_Case_1805()
		{
			return Table[1718].SafeAdd(Table[605], Table[209]);
		}
		#endregion
		#endregion  // 旧税率分 控除対象仕入税額等の計算表
	}
}
