/*
 * Fills the amount fields of financial-statement aggregation axes from the balance lists held in
 * FinancialStatementsCondition.ZanMoneyLists. SetMoney runs ordered passes: first it fills account
 * and compilation axes, then calculation, total and caution axes, and finally, for
 * ClubAndSmallEnterprise with a non-zero BuId, the head-office transfer axes that adjust the two
 * grand totals. For BookType.Normal, Money1 holds the previous-period amount and Money2 the
 * current one. For other book types, Money1 comes from current balances, and Money2 is filled only
 * in the GroupType2 and Both-mode cases. After each amount is set, DiffMoney and Ratio are derived
 * from it, and further helpers clear amounts that are not to be output or split one row into left
 * and right entries.
 */
using System;
using System.Collections.Generic;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BusinessEntity;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BusinessComponent;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent
{
	#region BCFinancialStatements(貸借対照表)
	/// <summary>
	/// BCFinancialStatements(貸借対照表)
	/// </summary>
	public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
	{
		#region 非公開メソッド
		/// <summary>
		/// 出力対象外の計算項目の金額をクリアする。
		/// </summary>
		/// <param name="condition">決算書用条件</param>
		/// <param name="axis">決算書集計軸</param>
		/// <param name="entity">決算書</param>
		private void SetNulForCalcItem(
			FinancialStatementsCondition condition,
			BEFinancialStatementsAxis axis,
			BEFinancialStatements entity)
		{
			// Nothing is cleared for non-Normal books, for title rows, or when any of the axis
			// group types matches an account in AlwaysOutputKmkList.
			if (condition.BookType != BookType.Normal
				|| axis.GroupTypeList.Exists((groupType) => condition.AlwaysOutputKmkList.Exists((kmk) => kmk.IsGroupType(groupType)))
				|| axis.DisplayItemType == FsDisplayItemType.Title
			)
			{
				return;
			}

			// The previous and current sides are tested separately, so a row can keep one amount
			// and lose the other.
			if (!this.IsOutputCalcItemHelper(condition.ConnectKmkDictionary, axis, condition, IsOutputFlag.Previous))
			{
				entity.Money = null;
			}
			if (!this.IsOutputCalcItemHelper(condition.ConnectKmkDictionary, axis, condition, IsOutputFlag.This))
			{
				entity.Money2 = null;
			}
		}

		/// <summary>
		/// 決算書にデータを追加する。（決算書集計軸なしを使用する場合のみ）
		/// </summary>
		/// <param name="axis">決算書集計軸</param>
		/// <param name="financialStatement">決算書</param>
		/// <param name="manager">グループ出力用マネージャ</param>
		/// <param name="position">出力箇所</param>
		private void PutDifferentEntity(
			BEFinancialStatementsAxis axis,
			BEFinancialStatements financialStatement,
			FsPositionManager manager,
			DataPosition position)
		{
			// Multiplying by this constant flips a sign, e.g. Money1 150 on the left side is
			// written as -150.
			const int isNegative = -1;
			bool? isMinus;

			// 左要素に名称、金額、貸方エンティティ項目を出力
			isMinus = (financialStatement.Money < decimal.Zero) ? true : false;
			// isMinus is read from the entity's Money before Money is overwritten below; moving
			// this line after those assignments would test the new value.
			financialStatement.ItemNameType = isMinus == true ? FsItemNameType.Category2
				: FsItemNameType.Category1;
			financialStatement.ItemName = isMinus == true ? axis.ItemName2 : axis.ItemName;
			// When the entity's Money is negative, the left item takes the second name and
			// category, and its amount is Money1 negated.
			financialStatement.Money = isMinus == true ? axis.Money1 * isNegative : axis.Money1;
			financialStatement.Money2 = null;
			financialStatement.DiffMoney = null;
			financialStatement.Ratio = null;
			// Both entries go to the same position, left first and then right, each with the flag
			// false.
			manager.PutEntity(position, financialStatement, false);

			// 右要素に名称、金額、貸方エンティティ項目を出力
			financialStatement = ConvertAxis(axis);
			financialStatement.ItemNameType = isMinus == true ? FsItemNameType.Category1 : FsItemNameType.Category2;
			financialStatement.ItemName = isMinus == true ? axis.ItemName : axis.ItemName2;
			financialStatement.Money = null;
			// The sign rule mirrors the left side: Money2 is negated only when the original Money
			// was not negative.
			financialStatement.Money2 = isMinus == true ? axis.Money2 : axis.Money2 * isNegative;
			// The difference is taken from the raw axis amounts, without the sign flips applied to
			// the displayed amounts.
			financialStatement.DiffMoney = axis.Money2 - axis.Money1;
			financialStatement.Ratio = null;
			manager.PutEntity(position, financialStatement, false);
		}

		/// <summary>
		/// 常に出力対象としているか判定する。
		/// </summary>
		/// <param name="beKmk">会計科目</param>
		/// <returns>判定結果</returns>
		private bool IsAlwaysOutputKmk(BEKmk beKmk)
		{
			// The answer depends on the product type; any type other than the three listed throws,
			// so a new ApplicationType must be added here.
			switch (ApplicationInfo.Type)
			{
				case ApplicationType.Sole:
					return beKmk.IsGroupType(KmkAttributeGroupType.SoleOwnershipEquity)
						|| beKmk.IsGroupType(KmkAttributeGroupType.CurrentProfitLoss);
				case ApplicationType.ClubAndSmallEnterprise:
				case ApplicationType.Acc20:
					return beKmk.IsGroupType(KmkAttributeGroupType.CurrentProfitLoss);
				default:
					throw AccExceptionFactory.CreateInvalidEnumException("製品の種類");
			}
		}

		/// <summary>
		/// 決算書集計軸の差額と比率を設定する。
		/// </summary>
		/// <param name="bookType">書類種別</param>
		/// <param name="axis">決算書集計軸</param>
		private void SetDiffMoneyAndRatio(BookType bookType, BEFinancialStatementsAxis axis)
		{
			// A null axis is ignored, so callers can pass totals found with List.Find without
			// checking them.
			if (axis == null)
			{
				return;
			}

			// Only BookType.Normal gets a difference and a ratio; for other book types both fields
			// keep whatever they already held.
			switch (bookType)
			{
				case BookType.Normal:
					// Example: Money1 200 and Money2 250 give DiffMoney 50.
					axis.DiffMoney = axis.Money2 - axis.Money1;

					// When only Money1 is 0, e.g. 0 and 100, the difference of 100 stays and only
					// the ratio is suppressed below.
					if (axis.Money1 == decimal.Zero)
					{
						if (axis.Money2 == decimal.Zero)
						{
							// 前期末残高、当期末残高が０の場合は、差額を出力しない。
							axis.DiffMoney = null;
						}
					}

					// ０除算を防ぐ
					if (axis.Money1 == null || axis.Money1 == decimal.Zero)
					{
						// 前期末残高が０の場合は、比率を出力しない。
						axis.Ratio = null;
					}
					else
					{
						// Example: 250 / 200 * 100 = 125, passed to Tool.RoundOff with 2 digits.
						axis.Ratio = Tool.RoundOff(axis.Money2.Value / axis.Money1.Value * 100, 2);
					}

					break;
			}
		}

		/// <summary>
		/// 金額を設定する。
		/// </summary>
		/// <param name="bookType">書類種別</param>
		/// <param name="axisList">決算書集計軸リスト</param>
		/// <param name="axisResult">決算書分類表</param>
		/// <param name="beCondition">フォームリード用条件</param>
		/// <param name="beFsCondition">決算書用条件</param>
		private void SetMoney(
			BookType bookType,
			List<BEFinancialStatementsAxis> axisList,
			BIFinancialStatementsAxis axisResult,
			BEAccCondition beCondition,
			FinancialStatementsCondition beFsCondition
			)
		{
			// 集計軸優先度最高：科目の設定
			axisList.ForEach((axis) =>
			{
				// The first pass fills axes whose amounts come straight from balances, so the
				// later calculation and caution pass works on axes already filled here.
				switch (axis.DisplayItemType)
				{
					case FsDisplayItemType.KmkAxis:
						if (axis.Kmk == null)
						{
							// Returning inside the ForEach lambda skips only this axis; the loop
							// continues with the next one.
							return;
						}
						this.SetMoneyForKmk(bookType, axis, beFsCondition);
						this.SetDiffMoneyAndRatio(bookType, axis);
						break;
					case FsDisplayItemType.CompilationAxis:
						this.SetMoneyForAssemble(bookType, axis, beFsCondition);
						this.SetDiffMoneyAndRatio(bookType, axis);
						break;
					default:
						break;
				}
			});

			// 集計軸優先度第二高：計算式の設定
			axisList.ForEach((axis) =>
			{
				// The second pass handles the formula-based and caution display types; any type
				// not listed here or in the first pass gets no amount.
				switch (axis.DisplayItemType)
				{
					case FsDisplayItemType.Title:
					case FsDisplayItemType.SubAggregate:
					case FsDisplayItemType.Total:
					case FsDisplayItemType.SpaceLine:
					case FsDisplayItemType.Caution:
					case FsDisplayItemType.CautionCompilationAxis:
					case FsDisplayItemType.DummyAxis:
					case FsDisplayItemType.CalcAxis:
					case FsDisplayItemType.DividedOperationAxis:
						// The BS flag comes from the paper type, and SetMoneyForCalculation passes
						// its negation on to GetZanForCalculation.
						this.SetMoneyForCalculation(bookType, axis, beFsCondition, axis.PaperType == PaperType.BSType01);
						this.SetDiffMoneyAndRatio(bookType, axis);
						break;
					case FsDisplayItemType.CautionAxis:
						// Caution axes get no DiffMoney or Ratio here, unlike the other branches.
						this.SetMoneyForCaution(bookType, axis, axisResult, beFsCondition);
						break;
					default:
						break;
				}
			});

			// 集計軸優先度最優先：負債純資産合計金額の設定
			if (ApplicationInfo.Type == ApplicationType.ClubAndSmallEnterprise && beCondition.BuCondition != null && beCondition.BuCondition.BuId != 0)
			{
				// 合計項目の取得
				BEFinancialStatementsAxis totalAsset = axisList.Find((axis)
					=> IsTotalAssets(axis.DisplayItemType, axis.GroupCategory, axis.GroupType, beFsCondition.DataPattern));
				// Both totals may be null if no axis matches; the transfer code then produces null
				// amounts and leaves the totals untouched.
				BEFinancialStatementsAxis totalLiabilitiesAndNetAsset = axisList.Find((axis)
					=> IsTotalLiabilitiesAndNetAsset(axis.DisplayItemType, axis.GroupCategory, axis.GroupType, beFsCondition.DataPattern));

				axisList.ForEach((axis) =>
				{
					// 本部繰入
					if (axis.DisplayItemType == FsDisplayItemType.HeadOfficeShiftIn)
					{
						// Each transfer axis also adds its amounts to one of the totals, so the
						// difference and ratio of both totals are recalculated after it.
						this.SetMoneyForInterdivisionalTransfer(axis, totalAsset, totalLiabilitiesAndNetAsset);
						this.SetDiffMoneyAndRatio(bookType, axis);
						this.SetDiffMoneyAndRatio(bookType, totalAsset);
						this.SetDiffMoneyAndRatio(bookType, totalLiabilitiesAndNetAsset);
						// As in the passes above, the return ends only this axis's lambda.
						return;
					}

					// 本部繰入金差額
					if (axis.DisplayItemType == FsDisplayItemType.HeadOfficeShiftInDiff)
					{
						this.SetMoneyForInterdivisionalTransfer(axis, totalAsset, totalLiabilitiesAndNetAsset);
						this.SetDiffMoneyAndRatio(bookType, axis);
						this.SetDiffMoneyAndRatio(bookType, totalAsset);
						this.SetDiffMoneyAndRatio(bookType, totalLiabilitiesAndNetAsset);
						return;
					}
				});
			}
		}

		/// <summary>
		/// 最も若い科目の合計金額を設定
		/// </summary>
		/// <param name="bookType">書類種別</param>
		/// <param name="axis">決算書集計軸</param>
		/// <param name="condition">決算書用条件</param>
		private void SetMoneyForAssemble(
			BookType bookType,
			BEFinancialStatementsAxis axis,
			FinancialStatementsCondition condition)
		{
			// The youngest account is the child with the lowest code under
			// condition.CollationType, leaving out valuation accounts; every child balance is then
			// read relative to it.
			BEKmk youngestKmk = null;
			BEValuationOut dummyValuationOuut = new BEValuationOut();

			condition.KmkList.ForEach((kmk) =>
			{
				if (!axis.ChildKmkList.Exists((childKmk) => childKmk.Id == kmk.Id))
				{
					return;
				}
				// A code equal to or after the current candidate is skipped, so on equal codes the
				// first account in KmkList is kept.
				if (youngestKmk != null && (StringTool.Compare(kmk.Code, youngestKmk.Code, condition.CollationType) >= 0))
				{
					// 若い科目ではないので、処理を終了する。
					return;
				}
				// This check runs after the code comparison, so a valuation account never becomes
				// the candidate even when its code is the lowest.
				if (AxisTool.GetValuationDisplayType(kmk, dummyValuationOuut) != null)
				{
					// 評価科目は処理対象外に
					return;
				}

				youngestKmk = kmk;
			});

			if (youngestKmk == null)
			{
				// When no child account qualifies, the axis gets no amounts at all.
				return;
			}

			// The argument true selects current-period balances and false selects previous-period
			// balances, as in the other methods here.
			Dictionary<int, BEZanCalc> zanMoneyDictionary = condition.ZanMoneyLists.GetZanDictionary(true);
			Dictionary<int, BEZanCalc> zanMoneyPreviousDictionary = condition.ZanMoneyLists.GetZanDictionary(false);

			// 集計軸に登録済の科目のみを合計
			axis.ChildKmkList.ForEach((childKmk) =>
			{
				decimal money1 = decimal.Zero;
				decimal money2 = decimal.Zero;

				// For Normal books, previous balances go to the left amount and current balances
				// to the right; otherwise current balances go to the left and the right stays 0.
				if (bookType == BookType.Normal)
				{
					if (zanMoneyPreviousDictionary.ContainsKey(childKmk.Id))
					{
						money1 = this.GetZanForAssemble(zanMoneyPreviousDictionary[childKmk.Id], youngestKmk, false, false);
					}

					if (zanMoneyDictionary.ContainsKey(childKmk.Id))
					{
						money2 = this.GetZanForAssemble(zanMoneyDictionary[childKmk.Id], youngestKmk, false, false);
					}
				}
				else if (zanMoneyDictionary.ContainsKey(childKmk.Id))
				{
					money1 = this.GetZanForAssemble(zanMoneyDictionary[childKmk.Id], youngestKmk, false, false);
				}

				this.AddMoneyForAxis(bookType, axis, money1, money2);
			});

			// For other book types with GroupType2 above 0, Money2 is overwritten, not added to,
			// with the sum over every current balance, not only the axis's children.
			if (bookType != BookType.Normal && axis.GroupType2 > 0)
			{
				decimal rightZan = decimal.Zero;
				condition.ZanMoneyLists.GetZanList(true).ForEach((calcMoney) =>
				{
					rightZan += this.GetZanForCalculation(axis, calcMoney, null, true, false, axis.PaperType != PaperType.BSType01);
				});
				axis.Money2 = rightZan;
				// 金額設定モードを両方表示に変更する。
				axis.MoneyDisplayMode = MoneyDisplayMode.Both;
			}
		}

		/// <summary>
		/// 決算書集計軸に科目に設定されている会計科目の金額を設定
		/// </summary>
		/// <param name="bookType">書類種別</param>
		/// <param name="axis">決算書集計軸</param>
		/// <param name="condition">決算書用条件</param>
		private void SetMoneyForKmk(
			BookType bookType,
			BEFinancialStatementsAxis axis,
			FinancialStatementsCondition condition)
		{
			decimal leftZan = decimal.Zero;
			decimal rightZan = decimal.Zero;

			// The list, used for the GroupType2 total, covers all current balances, while the
			// dictionaries give per-account lookups by account Id.
			List<BEZanCalc> zanMoneyList = condition.ZanMoneyLists.GetZanList(true);
			Dictionary<int, BEZanCalc> zanMoneyDictionary = condition.ZanMoneyLists.GetZanDictionary(true);
			Dictionary<int, BEZanCalc> zanMoneyPreviousDictionary = condition.ZanMoneyLists.GetZanDictionary(false);

			// The axis's own account is added only when it is set; the child accounts below are
			// still added when CalcWay is Included.
			if (!AxisTool.KmkIsNullOrEmpty(axis.Kmk))
			{
				if (bookType == BookType.Normal)
				{
					if (zanMoneyPreviousDictionary.ContainsKey(axis.Kmk.Id))
					{
						leftZan = this.GetZanForKmk(zanMoneyPreviousDictionary[axis.Kmk.Id], zanMoneyPreviousDictionary[axis.Kmk.Id].Kmk, false, false);
					}

					if (zanMoneyDictionary.ContainsKey(axis.Kmk.Id))
					{
						rightZan = this.GetZanForKmk(zanMoneyDictionary[axis.Kmk.Id], zanMoneyDictionary[axis.Kmk.Id].Kmk, false, false);
					}
				}
				else
				{
					if (zanMoneyDictionary.ContainsKey(axis.Kmk.Id))
					{
						leftZan = this.GetZanForKmk(zanMoneyDictionary[axis.Kmk.Id], zanMoneyDictionary[axis.Kmk.Id].Kmk, false, false);
					}

					// With GroupType2 above 0, the right amount adds up every current balance,
					// whatever its account, and the axis switches to showing both amounts.
					if (axis.GroupType2 > 0)
					{
						zanMoneyList.ForEach((calcMoney) =>
						{
							rightZan += this.GetZanForKmk(calcMoney, calcMoney.Kmk, false, false);
						});
						// 金額設定モードを両方表示に変更する。
						axis.MoneyDisplayMode = MoneyDisplayMode.Both;
					}
				}

				// AddMoneyForAxis accumulates, so the child amounts added below build on this
				// value.
				this.AddMoneyForAxis(bookType, axis, leftZan, rightZan);
			}

			// 計上科目（連関科目）を繰り越し残高に加算
			if (axis.CalcWay == CalcWay.Included)
			{
				axis.ChildKmkList.ForEach((childKmk) =>
				{
					// A child account with no current-period entry is skipped, even for Normal
					// books where its previous balance would go to the left amount.
					if (zanMoneyDictionary.ContainsKey(childKmk.Id))
					{
						decimal leftZanChild = decimal.Zero;
						decimal rightZanChild = decimal.Zero;
						if (bookType == BookType.Normal)
						{
							if (zanMoneyPreviousDictionary.ContainsKey(childKmk.Id))
							{
								leftZanChild = this.GetZanForKmk(zanMoneyPreviousDictionary[childKmk.Id], zanMoneyPreviousDictionary[childKmk.Id].Kmk, false, false);
							}

							if (zanMoneyDictionary.ContainsKey(childKmk.Id))
							{
								rightZanChild = this.GetZanForKmk(zanMoneyDictionary[childKmk.Id], zanMoneyDictionary[childKmk.Id].Kmk, false, false);
							}
						}
						else
						{
							if (zanMoneyDictionary.ContainsKey(childKmk.Id))
							{
								leftZanChild = this.GetZanForKmk(zanMoneyDictionary[childKmk.Id], zanMoneyDictionary[childKmk.Id].Kmk, false, false);
							}
						}

						this.AddMoneyForAxis(bookType, axis, leftZanChild, rightZanChild);
					}
				});
			}
		}

		/// <summary>
		/// 決算書集計軸に計算式で割り当てられている科目の金額を設定
		/// </summary>
		/// <param name="bookType">書類種別</param>
		/// <param name="axis">決算書集計軸</param>
		/// <param name="condition">決算書用条件</param>
		/// <param name="isBS">true: BS科目, false: PL科目</param>
		private void SetMoneyForCalculation(
			BookType bookType,
			BEFinancialStatementsAxis axis,
			FinancialStatementsCondition condition,
			bool isBS
		)
		{
			// Each current and previous balance entry is passed to GetZanForCalculation, which
			// decides what it contributes to this axis.
			List<BEZanCalc> zanMoneyList = condition.ZanMoneyLists.GetZanList(true);
			List<BEZanCalc> zanMoneyPreviousList = condition.ZanMoneyLists.GetZanList(false);

			// 計算式の決算書集計軸 であれば
			zanMoneyList.ForEach((zanMoney) =>
			{
				decimal leftMoney = decimal.Zero;
				decimal rightMoney = decimal.Zero;

				// For compilation axes, only balances of accounts registered as children count.
				if (axis.DisplayItemType == FsDisplayItemType.CompilationAxis
					&& !axis.ChildKmkList.Exists((childKmk) => childKmk.Id == zanMoney.Kmk.Id))
				{
					// 集計軸のKmkとして登録されていないためスキップ
					return;
				}

				if (bookType == BookType.Normal)
				{
					// 繰越金額から読み込み
					rightMoney = GetZanForCalculation(axis, zanMoney, null, false, false, !isBS);
				}
				else
				{
					// 残高から読み込み
					leftMoney = GetZanForCalculation(axis, zanMoney, null, false, false, !isBS);
					// For non-Normal books, the right amount is read from current balances only
					// when the axis is already in Both display mode, e.g. as set by SetMoneyForKmk
					// or SetMoneyForAssemble.
					if (axis.MoneyDisplayMode == MoneyDisplayMode.Both)
					{
						rightMoney = GetZanForCalculation(axis, zanMoney, null, true, false, !isBS);
					}
				}
				this.AddMoneyForAxis(bookType, axis, leftMoney, rightMoney);
			});

			// Previous balances always add to the left amount, for every book type.
			zanMoneyPreviousList.ForEach((zanMoney) =>
			{
				// 繰越金額から読み込み
				decimal leftMoney = GetZanForCalculation(axis, zanMoney, null, false, false, !isBS);
				this.AddMoneyForAxis(bookType, axis, leftMoney, decimal.Zero);
			});
		}

		/// <summary>
		/// 決算書集計軸の金額に本部繰入の金額を設定する。
		/// </summary>
		/// <param name="axis">決算書集計軸</param>
		/// <param name="totalAsset">資産合計</param>
		/// <param name="totalLiabilitiesAndNetAsset">負債合計純資産合計</param>
		private void SetMoneyForInterdivisionalTransfer(
			BEFinancialStatementsAxis axis,
			BEFinancialStatementsAxis totalAsset,
			BEFinancialStatementsAxis totalLiabilitiesAndNetAsset)
		{
			// With a null total, the null-conditional gives a null amount, which
			// AddMoneyForTotalAxis then ignores.
			axis.Money1 = GetInterdivisionalTransferMoney(axis.DrCrMode, totalAsset?.Money1, totalLiabilitiesAndNetAsset?.Money1);
			axis.Money2 = GetInterdivisionalTransferMoney(axis.DrCrMode, totalAsset?.Money2, totalLiabilitiesAndNetAsset?.Money2);

			// The shift-in row adds to the asset total and the difference row to the liabilities
			// and net assets total; any other display type throws.
			switch (axis.DisplayItemType)
			{
				case FsDisplayItemType.HeadOfficeShiftIn:
					AddMoneyForTotalAxis(totalAsset, axis.Money1, axis.Money2);
					break;
				case FsDisplayItemType.HeadOfficeShiftInDiff:
					AddMoneyForTotalAxis(totalLiabilitiesAndNetAsset, axis.Money1, axis.Money2);
					break;
				default:
					throw AccExceptionFactory.CreateInvalidEnumException("決算書集計軸の集計区分");
			}
		}

		/// <summary>
		/// 本部繰入の金額を取得する。
		/// </summary>
		/// <param name="drCrMode">貸借区分</param>
		/// <param name="totalAssetMoney">資産</param>
		/// <param name="totalLiabilitiesAndNetAssetMoney">負債・純資産</param>
		/// <returns>本部繰入の金額</returns>
		private static decimal? GetInterdivisionalTransferMoney(DrCrMode drCrMode, decimal? totalAssetMoney, decimal? totalLiabilitiesAndNetAssetMoney)
		{
			// Both totals are needed; if either is missing, the transfer amount is null.
			if (!totalAssetMoney.HasValue || !totalLiabilitiesAndNetAssetMoney.HasValue)
			{
				return null;
			}

			decimal diff;
			// Example: assets 1000 and liabilities plus net assets 1200 give 200 for a Dr axis and
			// -200 for any other mode.
			switch (drCrMode)
			{
				case DrCrMode.Dr:
					diff = totalLiabilitiesAndNetAssetMoney.Value - totalAssetMoney.Value;
					break;
				default:
					diff = totalAssetMoney.Value - totalLiabilitiesAndNetAssetMoney.Value;
					break;
			}

			// Negative results are clamped, so -200 becomes 0; a transfer is never negative.
			if (diff < decimal.Zero)
			{
				return decimal.Zero;
			}

			return diff;
		}

		/// <summary>
		/// 合計項目の金額に加算する。
		/// </summary>
		/// <param name="totalAxis">合計項目</param>
		/// <param name="money1">左要素金額</param>
		/// <param name="money2">右要素金額</param>
		private static void AddMoneyForTotalAxis(BEFinancialStatementsAxis totalAxis, decimal? money1, decimal? money2)
		{
			// A null total amount is treated as 0 before adding: null plus 200 gives 200. A null
			// amount to add leaves the total unchanged.
			if (money1 != null)
			{
				if (totalAxis.Money1 == null)
				{
					totalAxis.Money1 = decimal.Zero;
				}
				totalAxis.Money1 += money1.Value;
			}

			if (money2 != null)
			{
				if (totalAxis.Money2 == null)
				{
					totalAxis.Money2 = decimal.Zero;
				}
				totalAxis.Money2 += money2.Value;
			}
		}

		/// <summary>
		/// 決算書集計軸に注記で割り当てられている科目の金額を設定
		/// </summary>
		/// <param name="bookType">書類種別</param>
		/// <param name="axis">決算書集計軸</param>
		/// <param name="axisResult">決算書分類表</param>
		/// <param name="condition">決算書用条件</param>
		private void SetMoneyForCaution(
			BookType bookType,
			BEFinancialStatementsAxis axis,
			BIFinancialStatementsAxis axisResult,
			FinancialStatementsCondition condition)
		{
			int dataPattern = condition.DataPattern;
			List<BEZanCalc> zanMoneyList = condition.ZanMoneyLists.GetZanList(true);
			List<BEZanCalc> zanMoneyPreviousList = condition.ZanMoneyLists.GetZanList(false);
			// For the Sole product, an axis whose group type equals the AdamCustomer group for
			// this data pattern gets no caution amounts.
			if (ApplicationInfo.Type != ApplicationType.Sole
				|| axis.GroupType != KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.AdamCustomer)
			)
			{

				zanMoneyList.ForEach((zanMoney) =>
				{
					ActionSetMoney(bookType, axis, axisResult, zanMoney, false, dataPattern);
				});
				zanMoneyPreviousList.ForEach((zanMoney) =>
				{
					ActionSetMoney(bookType, axis, axisResult, zanMoney, true, dataPattern);
				});

				// 手形にも対応する。
				zanMoneyList = condition.ZanMoneyLists.GetTegataList(true);
				zanMoneyPreviousList = condition.ZanMoneyLists.GetTegataList(false);

				zanMoneyList.ForEach((zanMoney) =>
				{
					ActionSetMoney(bookType, axis, axisResult, zanMoney, false, dataPattern);
				});
				zanMoneyPreviousList.ForEach((zanMoney) =>
				{
					ActionSetMoney(bookType, axis, axisResult, zanMoney, true, dataPattern);
				});
			}
		}
		/// <summary>
		/// Adds one balance entry to a caution axis when the entry's account matches the axis by
		/// the first rule below that applies. For Normal books, previous entries go to the left
		/// amount and current entries to the right. For other book types, both kinds go to the
		/// left.
		/// </summary>
		private void ActionSetMoney(
			BookType bookType,
			BEFinancialStatementsAxis axis,
			BIFinancialStatementsAxis axisResult,
			BEZanCalc zanMoney,
			bool isPrevious,
			int dataPattern
		)
		{
			bool isCalculation = false;
			// 集計軸に登録したグループ属性に属しているか
			if (axis.GroupType == 12120510L && axis.GroupType == zanMoney.Kmk.KmkAttributeLinkNumber
				|| axis.GroupType == 12120520L && axis.GroupType == zanMoney.Kmk.KmkAttributeLinkNumber
				|| axis.GroupType == 12120530L && axis.GroupType == zanMoney.Kmk.KmkAttributeLinkNumber
				|| axis.GroupType == 12120540L && axis.GroupType == zanMoney.Kmk.KmkAttributeLinkNumber)
			{
				isCalculation = true;
			}
			else if (axis.GroupType == KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.AdamSalesForFiscalYear)
				&& zanMoney.Kmk.IsGroupType(KmkAttributeGroupType.AdamSalesForFiscalYear))
			{
				isCalculation = true;
			}
			else if (axis.GroupTypeList.Exists((item) => item == KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.AdamSalesCostWoven)
				|| item == KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.AdamSalesCostGeneral)
			))
			{
				// From this branch on, membership is decided by the account list of the caution
				// table chosen by the axis group type, not by the account's own attributes.
				isCalculation = this.IsCalculation(axisResult.CautionShort, zanMoney);
			}
			else if (axis.GroupTypeList.Exists((item)
				=> item == KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.Lpc))
			)
			{
				isCalculation = this.IsCalculation(axisResult.CautionLong, zanMoney);
			}
			else if (axis.GroupTypeList.Exists((item)
				=> item == KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.LimitedPartnership))
			)
			{
				isCalculation = this.IsCalculation(axisResult.CautionGenka, zanMoney);
			}
			else if (axis.GroupTypeList.Exists((item)
				=> item == KmkAttributeGroupTool.GetGroupType(dataPattern, KmkAttributeGroupType.LimitedPartnershipInvestor))
			)
			{
				isCalculation = this.IsCalculation(axisResult.CautionGenson, zanMoney);
			}

			if (isCalculation)
			{
				// 科目の属性のから残高を取得
				decimal money = GetZanForCaution(zanMoney);
				if (bookType == BookType.Normal)
				{
					if (isPrevious == true)
					{
						this.AddMoneyForAxis(bookType, axis, money, decimal.Zero);
					}
					else
					{
						this.AddMoneyForAxis(bookType, axis, decimal.Zero, money);
					}
				}
				else
				{
					this.AddMoneyForAxis(bookType, axis, money, decimal.Zero);
				}
			}
		}

		/// <summary>
		/// 計算式に含まれている科目か判別する。
		/// </summary>
		/// <param name="kmkList">科目のリスト</param>
		/// <param name="zanMoney">繰越金額情報</param>
		/// <returns>判別結果</returns>
		private bool IsCalculation(List<BEKmk> kmkList, BEZanCalc zanMoney)
		{
			// Accounts are matched on Id against the entry's KmkId; an empty list matches nothing.
			return kmkList.Exists((kmk) => kmk.Id == zanMoney.KmkId);
		}
		#endregion
	}
	#endregion
}
