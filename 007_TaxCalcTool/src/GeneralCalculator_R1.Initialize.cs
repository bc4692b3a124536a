/*
 * Registers, in a fixed order, the labelled conditions and the tax-category amount slots for this
 * calculator. Each of the two GeneralCalculatorBase overrides starts a short counter at 1 and
 * post-increments it on every call, so an entry's number is simply its position in the method.
 * InitializeCalcCondition passes AddTaxInfoDictionary 62 labels. InitializeTaxCategoryMoneys
 * passes AddTaxCategoryMoneys 126 calls, each with a category code, an amount kind and an industry
 * class. Neither method branches, so what gets registered depends only on the order of the calls.
 */
namespace TaxCalcTool
{
	/// <summary>
	/// 集計条件及び金額を設定する一般用クラス
	/// </summary>
	internal partial class GeneralCalculator_R1 : TaxCalcTool.GeneralCalculatorBase
	{
		/// <summary>
		/// 集計条件を初期化します。
		/// </summary>
		public override void InitializeCalcCondition()
		{
			// Post-incrementing val_seq passes the current value before adding one. The first
			// label gets 1, and the last one, the 10% non-taxable-only return amount, gets 62.
			// Numbers come from position alone: inserting or removing a call renumbers every label
			// after it, while appending at the end keeps the existing numbers. The first sixteen
			// entries are period, filing and method settings. Most later entries are per-rate
			// amounts split into common, taxable-only and non-taxable-only, first for 3%, 4% and
			// 6.3%, then for 7.8% and 6.24%, with the return amounts at 8% and then 10%.
			short val_seq = 1;
			// 仕入控除税額の計算方法
			AddTaxInfoDictionary(val_seq++, "仕入控除税額の計算方法");

			// 仕入控除税額の計算方法(95%ルールを適用するか)
			AddTaxInfoDictionary(val_seq++, "仕入控除税額の計算方法(95%ルールを適用するか)");

			// 集計期間開始日
			AddTaxInfoDictionary(val_seq++, "集計期間開始日");

			// 集計期間終了日
			AddTaxInfoDictionary(val_seq++, "集計期間終了日");

			// 申告区分
			AddTaxInfoDictionary(val_seq++, "申告区分");

			//(中間申告時の)課税期間開始日
			AddTaxInfoDictionary(val_seq++, "(中間申告時の)課税期間開始日");

			//(中間申告時の)課税期間終了日
			AddTaxInfoDictionary(val_seq++, "(中間申告時の)課税期間終了日");

			// 基準期間の課税売上高
			AddTaxInfoDictionary(val_seq++, "基準期間の課税売上高");

			// (修正申告時の)既確定税額
			AddTaxInfoDictionary(val_seq++, "(修正申告時の)既確定税額");

			// (修正申告時の)既確定譲渡割額
			AddTaxInfoDictionary(val_seq++, "(修正申告時の)既確定譲渡割額");

			// 売上積み上げ方式
			AddTaxInfoDictionary(val_seq++, "売上積み上げ方式");

			// 仕入積み上げ方式
			AddTaxInfoDictionary(val_seq++, "仕入積み上げ方式");

			// 中間納付税額
			AddTaxInfoDictionary(val_seq++, "中間納付税額");

			// 中間納付譲渡割額
			AddTaxInfoDictionary(val_seq++, "中間納付譲渡割額");

			// 課税割合に準ずる割合
			AddTaxInfoDictionary(val_seq++, "課税割合に準ずる割合");

			// 課税貨物に係る消費税額に入力額を使用
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額に入力額を使用");

			// 課税貨物等に係る消費税額_共通のみ3%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_共通のみ3%");

			// 課税貨物等に係る消費税額_共通のみ4%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_共通のみ4%");

			// 課税貨物等に係る消費税額_共通のみ6.3%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_共通のみ6.3%");

			// 課税貨物等に係る消費税額_課税のみ3%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_課税のみ3%");

			// 課税貨物等に係る消費税額_課税のみ4%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_課税のみ4%");

			// 課税貨物等に係る消費税額_課税のみ6.3%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_課税のみ6.3%");

			// 課税貨物等に係る消費税額_非課税のみ3%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_非課税のみ3%");

			// 課税貨物等に係る消費税額_非課税のみ4%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_非課税のみ4%");

			// 課税貨物等に係る消費税額_非課税のみ6.3%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_非課税のみ6.3%");

			// 納税義務の免除に対する消費税額の調整額共通のみ3%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額共通のみ3%");

			// 納税義務の免除に対する消費税額の調整額共通のみ4%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額共通のみ4%");

			// 納税義務の免除に対する消費税額の調整額共通のみ6.3%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額共通のみ6.3%");

			// 納税義務の免除に対する消費税額の調整額課税のみ3%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額課税のみ3%");

			// 納税義務の免除に対する消費税額の調整額課税のみ4%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額課税のみ4%");

			// 納税義務の免除に対する消費税額の調整額課税のみ6.3%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額課税のみ6.3%");

			// 納税義務の免除に対する消費税額の調整額非課税のみ3%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額非課税のみ3%");

			// 納税義務の免除に対する消費税額の調整額非課税のみ4%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額非課税のみ4%");

			// 納税義務の免除に対する消費税額の調整額非課税のみ6.3%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額非課税のみ6.3%");

			// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%
			AddTaxInfoDictionary(val_seq++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額3%");

			// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%
			AddTaxInfoDictionary(val_seq++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額4%");

			// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%
			AddTaxInfoDictionary(val_seq++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.3%");

			// 調整対象固定資産を課税業務用に適用した場合の調整額3%
			AddTaxInfoDictionary(val_seq++, "調整対象固定資産を課税業務用に適用した場合の調整額3%");

			// 調整対象固定資産を課税業務用に適用した場合の調整額4%
			AddTaxInfoDictionary(val_seq++, "調整対象固定資産を課税業務用に適用した場合の調整額4%");

			// 調整対象固定資産を課税業務用に適用した場合の調整額6.3%
			AddTaxInfoDictionary(val_seq++, "調整対象固定資産を課税業務用に適用した場合の調整額6.3%");

			// 前課税期間以前の特定課税仕入の返還額共通のみ8%
			AddTaxInfoDictionary(val_seq++, "前課税期間以前の特定課税仕入の返還額共通のみ8%");

			// 前課税期間以前の特定課税仕入の返還額課税のみ8%
			AddTaxInfoDictionary(val_seq++, "前課税期間以前の特定課税仕入の返還額課税のみ8%");

			// 前課税期間以前の特定課税仕入の返還額非課税のみ8%
			AddTaxInfoDictionary(val_seq++, "前課税期間以前の特定課税仕入の返還額非課税のみ8%");

			// 課税貨物に係る消費税額_共通のみ7.8%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_共通のみ7.8%");

			// 課税貨物に係る消費税額_共通のみ6.24%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_共通のみ6.24%");

			// 課税貨物に係る消費税額_課税のみ7.8%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_課税のみ7.8%");

			// 課税貨物に係る消費税額_課税のみ6.24%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_課税のみ6.24%");

			// 課税貨物に係る消費税額_非課税のみ7.8%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_非課税のみ7.8%");

			// 課税貨物に係る消費税額_非課税のみ6.24%
			AddTaxInfoDictionary(val_seq++, "課税貨物に係る消費税額_非課税のみ6.24%");

			// 納税義務の免除に対する消費税額の調整額共通のみ7.8%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額共通のみ7.8%");

			// 納税義務の免除に対する消費税額の調整額共通のみ6.24%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額共通のみ6.24%");

			// 納税義務の免除に対する消費税額の調整額課税のみ7.8%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額課税のみ7.8%");

			// 納税義務の免除に対する消費税額の調整額課税のみ6.24%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額課税のみ6.24%");

			// 納税義務の免除に対する消費税額の調整額非課税のみ7.8%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額非課税のみ7.8%");

			// 納税義務の免除に対する消費税額の調整額非課税のみ6.24%
			AddTaxInfoDictionary(val_seq++, "納税義務の免除に対する消費税額の調整額非課税のみ6.24%");

			// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額7.8%
			AddTaxInfoDictionary(val_seq++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額7.8%");

			// 課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.24%
			AddTaxInfoDictionary(val_seq++, "課税売上割合変動時の調整対象固定資産に係る消費税額の調整額6.24%");

			// 調整対象固定資産を課税業務用に転用した場合の調整額7.8%
			AddTaxInfoDictionary(val_seq++, "調整対象固定資産を課税業務用に転用した場合の調整額7.8%");

			// 調整対象固定資産を課税業務用に転用した場合の調整額6.24%
			AddTaxInfoDictionary(val_seq++, "調整対象固定資産を課税業務用に転用した場合の調整額6.24%");

			// 前課税期間以前の特定課税仕入の返還額共通のみ10%
			AddTaxInfoDictionary(val_seq++, "前課税期間以前の特定課税仕入の返還額共通のみ10%");

			// 前課税期間以前の特定課税仕入の返還額課税のみ10%
			AddTaxInfoDictionary(val_seq++, "前課税期間以前の特定課税仕入の返還額課税のみ10%");

			// 前課税期間以前の特定課税仕入の返還額非課税のみ10%
			AddTaxInfoDictionary(val_seq++, "前課税期間以前の特定課税仕入の返還額非課税のみ10%");
		}

		/// <summary>
		/// 金額を集計する税区分を初期化します。
		/// </summary>
		public override void InitializeTaxCategoryMoneys()
		{
			// The counter restarts at 1 here, so these numbers run from 1 to 126 independently of
			// the 62 condition numbers. A code can appear up to three times with a different
			// amount kind each time. For example, B1 gets 2, 3 and 4 for tax-included, accumulated
			// tax and tax-excluded. A code alone therefore does not pick out one entry; the code
			// together with its kind does. Every call passes 業種区分.指定なし. The calls from B5 onward
			// repeat this first block's layout with suffixes 5 and 6, leaving out the single "0"
			// codes.
			short val_seq = 1;
			// A0 税込金額
			AddTaxCategoryMoneys(val_seq++, "A0", 金額種類.税込金額, 業種区分.指定なし);

			// B1 税込金額
			AddTaxCategoryMoneys(val_seq++, "B1", 金額種類.税込金額, 業種区分.指定なし);
			// B1 消費税額
			AddTaxCategoryMoneys(val_seq++, "B1", 金額種類.積上消費税額, 業種区分.指定なし);
			// B1 税抜き金額
			AddTaxCategoryMoneys(val_seq++, "B1", 金額種類.税抜金額, 業種区分.指定なし);

			// B3 税込金額
			AddTaxCategoryMoneys(val_seq++, "B3", 金額種類.税込金額, 業種区分.指定なし);
			// B3 消費税額
			AddTaxCategoryMoneys(val_seq++, "B3", 金額種類.積上消費税額, 業種区分.指定なし);
			// B3 税抜き金額
			AddTaxCategoryMoneys(val_seq++, "B3", 金額種類.税抜金額, 業種区分.指定なし);

			// B4 税込金額
			AddTaxCategoryMoneys(val_seq++, "B4", 金額種類.税込金額, 業種区分.指定なし);
			// B4 消費税額
			AddTaxCategoryMoneys(val_seq++, "B4", 金額種類.積上消費税額, 業種区分.指定なし);
			// B4 税抜き金額
			AddTaxCategoryMoneys(val_seq++, "B4", 金額種類.税抜金額, 業種区分.指定なし);

			// C1～C4 税込金額
			AddTaxCategoryMoneys(val_seq++, "C1", 金額種類.税込金額, 業種区分.指定なし);
			// C3 follows C1 directly in the counter, so C1 gets 11, C3 gets 12 and C4 gets 13. D,
			// E, R, T and V use the same suffixes 1, 3 and 4 with only the tax-included amount.
			AddTaxCategoryMoneys(val_seq++, "C3", 金額種類.税込金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "C4", 金額種類.税込金額, 業種区分.指定なし);

			// D1～D4 税込金額
			AddTaxCategoryMoneys(val_seq++, "D1", 金額種類.税込金額, 業種区分.指定なし);
			// D1, D3 and D4 take 14 to 16, and then E1, E3 and E4 take 17 to 19.
			AddTaxCategoryMoneys(val_seq++, "D3", 金額種類.税込金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "D4", 金額種類.税込金額, 業種区分.指定なし);

			// E1～E4 税込金額
			AddTaxCategoryMoneys(val_seq++, "E1", 金額種類.税込金額, 業種区分.指定なし);
			// After E4 at 19, the single codes F0, G0, H0 and P0 take 20 to 23.
			AddTaxCategoryMoneys(val_seq++, "E3", 金額種類.税込金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "E4", 金額種類.税込金額, 業種区分.指定なし);

			// F0 税込金額
			AddTaxCategoryMoneys(val_seq++, "F0", 金額種類.税込金額, 業種区分.指定なし);

			// G0 税込金額
			AddTaxCategoryMoneys(val_seq++, "G0", 金額種類.税込金額, 業種区分.指定なし);

			// H0 税込金額
			AddTaxCategoryMoneys(val_seq++, "H0", 金額種類.税込金額, 業種区分.指定なし);

			// P0 税込金額
			AddTaxCategoryMoneys(val_seq++, "P0", 金額種類.税込金額, 業種区分.指定なし);

			// Q1 税込金額
			AddTaxCategoryMoneys(val_seq++, "Q1", 金額種類.税込金額, 業種区分.指定なし);
			// Q1 消費税額
			AddTaxCategoryMoneys(val_seq++, "Q1", 金額種類.積上消費税額, 業種区分.指定なし);

			// Q3 税込金額
			AddTaxCategoryMoneys(val_seq++, "Q3", 金額種類.税込金額, 業種区分.指定なし);
			// Q3 消費税額
			AddTaxCategoryMoneys(val_seq++, "Q3", 金額種類.積上消費税額, 業種区分.指定なし);

			// Q4 税込金額
			AddTaxCategoryMoneys(val_seq++, "Q4", 金額種類.税込金額, 業種区分.指定なし);
			// Q4 消費税額
			AddTaxCategoryMoneys(val_seq++, "Q4", 金額種類.積上消費税額, 業種区分.指定なし);

			// R1～R4 税込金額
			AddTaxCategoryMoneys(val_seq++, "R1", 金額種類.税込金額, 業種区分.指定なし);
			// Q, S and U each add an accumulated-tax entry after their tax-included one, taking
			// two numbers per code. R, T and V take one number per code, so R1, R3 and R4 get 30
			// to 32.
			AddTaxCategoryMoneys(val_seq++, "R3", 金額種類.税込金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "R4", 金額種類.税込金額, 業種区分.指定なし);

			// S1 税込金額
			AddTaxCategoryMoneys(val_seq++, "S1", 金額種類.税込金額, 業種区分.指定なし);
			// S1 消費税額
			AddTaxCategoryMoneys(val_seq++, "S1", 金額種類.積上消費税額, 業種区分.指定なし);

			// S3 税込金額
			AddTaxCategoryMoneys(val_seq++, "S3", 金額種類.税込金額, 業種区分.指定なし);
			// S3 消費税額
			AddTaxCategoryMoneys(val_seq++, "S3", 金額種類.積上消費税額, 業種区分.指定なし);

			// S4 税込金額
			AddTaxCategoryMoneys(val_seq++, "S4", 金額種類.税込金額, 業種区分.指定なし);
			// S4 消費税額
			AddTaxCategoryMoneys(val_seq++, "S4", 金額種類.積上消費税額, 業種区分.指定なし);

			// T1～T4 税込金額
			AddTaxCategoryMoneys(val_seq++, "T1", 金額種類.税込金額, 業種区分.指定なし);
			// S1 to S4 use 33 to 38, so T1, T3 and T4 continue at 39 to 41.
			AddTaxCategoryMoneys(val_seq++, "T3", 金額種類.税込金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "T4", 金額種類.税込金額, 業種区分.指定なし);

			// U1 税込金額
			AddTaxCategoryMoneys(val_seq++, "U1", 金額種類.税込金額, 業種区分.指定なし);
			// U1 消費税額
			AddTaxCategoryMoneys(val_seq++, "U1", 金額種類.積上消費税額, 業種区分.指定なし);

			// U3 税込金額
			AddTaxCategoryMoneys(val_seq++, "U3", 金額種類.税込金額, 業種区分.指定なし);
			// U3 消費税額
			AddTaxCategoryMoneys(val_seq++, "U3", 金額種類.積上消費税額, 業種区分.指定なし);

			// U4 税込金額
			AddTaxCategoryMoneys(val_seq++, "U4", 金額種類.税込金額, 業種区分.指定なし);
			// U4 消費税額
			AddTaxCategoryMoneys(val_seq++, "U4", 金額種類.積上消費税額, 業種区分.指定なし);

			// V1～V4 税込金額
			AddTaxCategoryMoneys(val_seq++, "V1", 金額種類.税込金額, 業種区分.指定なし);
			// V1, V3 and V4 get 48 to 50. After them, the four single codes W0, X0, ｱ0 and ｲ0 take
			// 51 to 54.
			AddTaxCategoryMoneys(val_seq++, "V3", 金額種類.税込金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "V4", 金額種類.税込金額, 業種区分.指定なし);

			// W0 税込金額
			AddTaxCategoryMoneys(val_seq++, "W0", 金額種類.税込金額, 業種区分.指定なし);

			// X0 税込金額
			AddTaxCategoryMoneys(val_seq++, "X0", 金額種類.税込金額, 業種区分.指定なし);

			// ｱ0 税込金額
			AddTaxCategoryMoneys(val_seq++, "ｱ0", 金額種類.税込金額, 業種区分.指定なし);

			// ｲ0 税込金額
			AddTaxCategoryMoneys(val_seq++, "ｲ0", 金額種類.税込金額, 業種区分.指定なし);

			// ｳ1～ｳ4 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｳ1", 金額種類.積上消費税額, 業種区分.指定なし);
			// From ｳ through ｸ, each code registers only 積上消費税額, three codes per letter. This puts
			// ｳ1 to ｳ4 at 55 to 57 and ends the run with ｸ4 at 72.
			AddTaxCategoryMoneys(val_seq++, "ｳ3", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｳ4", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｴ1～ｴ4 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｴ1", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｴ3", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｴ4", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｵ1～ｵ4 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｵ1", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｵ3", 金額種類.積上消費税額, 業種区分.指定なし);
			// ｵ1, ｵ3 and ｵ4 fall at 61 to 63, halfway through the accumulated-tax run.
			AddTaxCategoryMoneys(val_seq++, "ｵ4", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｶ1～ｶ4 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｶ1", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｶ3", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｶ4", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｷ1～ｷ4 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｷ1", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｷ3", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｷ4", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｸ1～ｸ4 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｸ1", 金額種類.積上消費税額, 業種区分.指定なし);
			// ｸ4 takes 72, the last accumulated-tax number before the tax-excluded codes.
			AddTaxCategoryMoneys(val_seq++, "ｸ3", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｸ4", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｺ4～ﾁ4 税抜き金額
			AddTaxCategoryMoneys(val_seq++, "ｺ4", 金額種類.税抜金額, 業種区分.指定なし);
			// The six tax-excluded codes ｺ4, ｻ4, ｽ4, ｾ4, ﾀ4 and ﾁ4 take 73 to 78, so ｻ4 here is
			// 74. ﾁ4 closes the suffix-4 block.
			AddTaxCategoryMoneys(val_seq++, "ｻ4", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｽ4", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｾ4", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ﾀ4", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ﾁ4", 金額種類.税抜金額, 業種区分.指定なし);

			// B5 税込金額
			AddTaxCategoryMoneys(val_seq++, "B5", 金額種類.税込金額, 業種区分.指定なし);
			// B5 消費税額
			AddTaxCategoryMoneys(val_seq++, "B5", 金額種類.積上消費税額, 業種区分.指定なし);
			// B5 税抜き金額
			AddTaxCategoryMoneys(val_seq++, "B5", 金額種類.税抜金額, 業種区分.指定なし);

			// B6 税込金額
			AddTaxCategoryMoneys(val_seq++, "B6", 金額種類.税込金額, 業種区分.指定なし);
			// B6 消費税額
			AddTaxCategoryMoneys(val_seq++, "B6", 金額種類.積上消費税額, 業種区分.指定なし);
			// B6 税抜き金額
			AddTaxCategoryMoneys(val_seq++, "B6", 金額種類.税抜金額, 業種区分.指定なし);

			// C5・C6 税込金額
			AddTaxCategoryMoneys(val_seq++, "C5", 金額種類.税込金額, 業種区分.指定なし);
			// C5 and C6 get 85 and 86, after B5 (79 to 81) and B6 (82 to 84) have each taken three
			// numbers. In this block, every letter group carries suffixes 5 and 6 in place of 1, 3
			// and 4.
			AddTaxCategoryMoneys(val_seq++, "C6", 金額種類.税込金額, 業種区分.指定なし);

			// D5・D6 税込金額
			AddTaxCategoryMoneys(val_seq++, "D5", 金額種類.税込金額, 業種区分.指定なし);
			// D5 and D6 get 87 and 88, and E5 and E6 follow at 89 and 90.
			AddTaxCategoryMoneys(val_seq++, "D6", 金額種類.税込金額, 業種区分.指定なし);

			// E5・E6 税込金額
			AddTaxCategoryMoneys(val_seq++, "E5", 金額種類.税込金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "E6", 金額種類.税込金額, 業種区分.指定なし);

			// Q5 税込金額
			AddTaxCategoryMoneys(val_seq++, "Q5", 金額種類.税込金額, 業種区分.指定なし);
			// Q5 消費税額
			AddTaxCategoryMoneys(val_seq++, "Q5", 金額種類.積上消費税額, 業種区分.指定なし);

			// Q6 税込金額
			AddTaxCategoryMoneys(val_seq++, "Q6", 金額種類.税込金額, 業種区分.指定なし);
			// Q6 消費税額
			AddTaxCategoryMoneys(val_seq++, "Q6", 金額種類.積上消費税額, 業種区分.指定なし);

			// R5・R6 税込金額
			AddTaxCategoryMoneys(val_seq++, "R5", 金額種類.税込金額, 業種区分.指定なし);
			// Q5 and Q6 have taken 91 to 94 with two kinds each, so R5 and R6 land on 95 and 96.
			AddTaxCategoryMoneys(val_seq++, "R6", 金額種類.税込金額, 業種区分.指定なし);

			// S5 税込金額
			AddTaxCategoryMoneys(val_seq++, "S5", 金額種類.税込金額, 業種区分.指定なし);
			// S5 消費税額
			AddTaxCategoryMoneys(val_seq++, "S5", 金額種類.積上消費税額, 業種区分.指定なし);

			// S6 税込金額
			AddTaxCategoryMoneys(val_seq++, "S6", 金額種類.税込金額, 業種区分.指定なし);
			// S6 消費税額
			AddTaxCategoryMoneys(val_seq++, "S6", 金額種類.積上消費税額, 業種区分.指定なし);

			// T5・T6 税込金額
			AddTaxCategoryMoneys(val_seq++, "T5", 金額種類.税込金額, 業種区分.指定なし);
			// T5 and T6 get 101 and 102, after S5 and S6 filled 97 to 100.
			AddTaxCategoryMoneys(val_seq++, "T6", 金額種類.税込金額, 業種区分.指定なし);

			// U5 税込金額
			AddTaxCategoryMoneys(val_seq++, "U5", 金額種類.税込金額, 業種区分.指定なし);
			// U5 消費税額
			AddTaxCategoryMoneys(val_seq++, "U5", 金額種類.積上消費税額, 業種区分.指定なし);

			// U6 税込金額
			AddTaxCategoryMoneys(val_seq++, "U6", 金額種類.税込金額, 業種区分.指定なし);
			// U6 消費税額
			AddTaxCategoryMoneys(val_seq++, "U6", 金額種類.積上消費税額, 業種区分.指定なし);

			// V5・V6 税込金額
			AddTaxCategoryMoneys(val_seq++, "V5", 金額種類.税込金額, 業種区分.指定なし);
			// V5 and V6 get 107 and 108, following U5 and U6 at 103 to 106.
			AddTaxCategoryMoneys(val_seq++, "V6", 金額種類.税込金額, 業種区分.指定なし);

			// ｳ5・ｳ6 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｳ5", 金額種類.積上消費税額, 業種区分.指定なし);
			// ｳ5 to ｸ6 take 109 to 120, two per letter, all as accumulated tax amounts, as in the
			// suffix-4 block.
			AddTaxCategoryMoneys(val_seq++, "ｳ6", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｴ5・ｴ6 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｴ5", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｴ6", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｵ5・ｵ6 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｵ5", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｵ6", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｶ5・ｶ6 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｶ5", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｶ6", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｷ5・ｷ6 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｷ5", 金額種類.積上消費税額, 業種区分.指定なし);
			// ｷ5 and ｷ6 get 117 and 118, and ｸ5 and ｸ6 close the accumulated-tax run at 119 and
			// 120.
			AddTaxCategoryMoneys(val_seq++, "ｷ6", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｸ5・ｸ6 消費税額
			AddTaxCategoryMoneys(val_seq++, "ｸ5", 金額種類.積上消費税額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｸ6", 金額種類.積上消費税額, 業種区分.指定なし);

			// ｺ5～ﾁ5 税抜き金額
			AddTaxCategoryMoneys(val_seq++, "ｺ5", 金額種類.税抜金額, 業種区分.指定なし);
			// ｺ5 gets 121, so ｻ5 here is 122, and the list ends with ﾁ5 at 126. A call appended
			// after it would get 127, which is far inside the short range.
			AddTaxCategoryMoneys(val_seq++, "ｻ5", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｽ5", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ｾ5", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ﾀ5", 金額種類.税抜金額, 業種区分.指定なし);
			AddTaxCategoryMoneys(val_seq++, "ﾁ5", 金額種類.税抜金額, 業種区分.指定なし);
		}
	}
}
