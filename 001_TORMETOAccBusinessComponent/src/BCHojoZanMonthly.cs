/*
 * Builds a month-by-month balance report for the sub-accounts of one account, and lists which
 * department and account pairs have data to print. CalculateOutput syncs local master caches,
 * loads accounting-period data into a method context, runs a chain of constraints, turns the
 * requested intervals into month-aligned periods, and calls the internal balance calculator twice:
 * once per sub-account and once for the parent account. Both result dictionaries are keyed by each
 * period's start date. They feed the normal rows, a total row and a difference row, which are then
 * reassembled and given ratios. FindOutputCandidate reuses the same period and condition builders
 * and asks the calculator, department by department, which accounts hold balances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.DataAccess.Adapters;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 補助科目残高月次推移表 BusinessComponent。
	/// </summary>
	[ExceptionContextAttribute("補助科目残高月次推移表", "BCHZM", ServerLayerType.BusinessComponent)]
	[LoggingContextAttribute]
	[SessionContextAttribute(SessionMode.CallerShared)]
	public class BCHojoZanMonthly : ContextBoundObject, IBCHojoZanMonthly
	{
		#region 定数

		/// <summary>
		/// Name
		/// </summary>
		internal const string Name = "補助科目残高月次推移表";

		/// <summary>
		/// Code
		/// </summary>
		internal const string Code = "BCHZM";

		/// <summary>
		/// ExpErrCode
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>
		/// MethodCode_CalculateOutput
		/// </summary>
		internal const string MethodCode_CalculateOutput = "BCHZM080";

		/// <summary>
		/// MethodCode_FindOutputCandidate
		/// </summary>
		internal const string MethodCode_FindOutputCandidate = "BCHZM450";

		#endregion

		#region 補助科目残高月次推移表

		/// <summary>
		/// 補助科目月次推移表を算出する。
		/// </summary>
		/// <param name="beCondition">補助科目残高月次推移表検索条件Entity</param>
		/// <returns>BIHojoZanMonthlyResult</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = "BCHZM080900")]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BIHojoZanMonthlyResult CalculateOutput(BEAccCondition beCondition)
		{
			// インターフェース作成
			BIHojoZanMonthlyResult biHojoZanMonthlyResult = new BIHojoZanMonthlyResult();

			// ローカルマスターのsync
			BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
			// Syncs only the account, sub-account, department and department-group caches;
			// FindOutputCandidate syncs only the group cache.
			syncCacher.SyncCachers.Add(new KmkSyncCacher());
			syncCacher.SyncCachers.Add(new HojoSyncCacher());
			syncCacher.SyncCachers.Add(new BuSyncCacher());
			syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
			if (!syncCacher.SyncCacheLocalMasters())
			{
				// On failure the inner error code is returned without its first eight characters,
				// and the inner result is kept on InnerResult; every early return in this class
				// trims codes the same way.
				biHojoZanMonthlyResult.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
				biHojoZanMonthlyResult.InnerResult = syncCacher.Result;
				return biHojoZanMonthlyResult;
			}

			// MethodContext作成
			BCHojoZanMonthlyMethodContext bcReportMethodContext = new BCHojoZanMonthlyMethodContext(biHojoZanMonthlyResult);
			// The context is built around the result object created above, but CheckConstraints
			// later returns the result object that this method goes on to fill and return.
			bcReportMethodContext.Condition = beCondition;
			// The ErrCode string in the method attribute is this method code followed by
			// ExpErrCode, so the two must be changed together.
			bcReportMethodContext.MethodCode = MethodCode_CalculateOutput;

			// 経理情報取得
			if (!bcReportMethodContext.RetrieveXComp())
			{
				// Here XComp is loaded before any constraint is added. FindOutputCandidate does
				// the reverse and checks its constraints first.
				biHojoZanMonthlyResult.SetErrorInfo(bcReportMethodContext.BusinessResult.ErrorCode.Substring(8), bcReportMethodContext.BusinessResult.ErrorMessage);
				biHojoZanMonthlyResult.InnerResult = bcReportMethodContext.BusinessResult;
				return biHojoZanMonthlyResult;
			}

			#region 制約定義

			// Constraints are only collected here. They are evaluated by the CheckConstraints call
			// further down.
			bcReportMethodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			//条件エンティティのValidate制約
			bcReportMethodContext.Constraints.Add(
				new ExceptionConstraintCondition(
					delegate()
					{
						// The delegate runs when the constraints are checked, not when it is
						// added. FindOutputCandidate passes false, false instead of false, true.
						return beCondition.Validate_HojoZanMonthly(false, true);
					}
				)
			);

			// 会計科目条件
			bcReportMethodContext.Constraints.Add(
				new ConstraintExsistRefMasterCondition(
					ConstraintExsistRefMasterCondition.CheckType.Kmk,
					ConstraintExsistRefMasterCondition.ConditionType.Condition
				)
			);

			// 部門部門グループ条件
			bcReportMethodContext.Constraints.Add(
				new ConstraintExsistRefMasterCondition(
					ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
					ConstraintExsistRefMasterCondition.ConditionType.Condition
				)
			);

			// 会計科目条件
			bcReportMethodContext.Constraints.Add(
				new ConstraintRefMasterLockRefMaster(
					ConstraintRefMasterLockRefMaster.CheckType.Kmk,
					ConstraintRefMasterLockRefMaster.EntityType.Condition
				)
			);

			// 部門部門グループ条件
			bcReportMethodContext.Constraints.Add(
				new ConstraintRefMasterLockRefMaster(
					ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
					ConstraintRefMasterLockRefMaster.EntityType.Condition
				)
			);
			//部門登録区分チェック
			bcReportMethodContext.Constraints.Add(
				new ConstraintRefMasterLockBuBuManageMode(
					ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk
				)
			);

            //PL科目に設定可能な部門で、会計科目検索条件(選択エリア)にPL科目が含まれていない場合エラーにする
			bcReportMethodContext.Constraints.Add(
				new ConstraintRefMasterLockBuPLSpecifiedKmk()
			);
			
			// 部門コードFrom/To整合制約
			bcReportMethodContext.Constraints.Add(
				new ConstraintBuConsistency(
					ConstraintBuConsistency.CheckBuManageType.None,
					ConstraintBuConsistency.EntityType.Condition
				)
			);

			// 会計科目部門PL整合
			bcReportMethodContext.Constraints.Add(
				new ConstraintBuKmkConsistencyPL(
					ConstraintBuKmkConsistencyPL.EntityType.Condition
				)
			);

			// 部門グループ未入力チェック
			bcReportMethodContext.Constraints.Add(
				new ConstraintBuGroupEntryNotExists()
			);

			// 前期以前チェック
			bcReportMethodContext.Constraints.Add(
				new ConstraintChainPastCompTerm()
			);

			// Validate
			biHojoZanMonthlyResult = (BIHojoZanMonthlyResult)bcReportMethodContext.CheckConstraints();

			// From here on, biHojoZanMonthlyResult is the object returned by CheckConstraints. An
			// Error status stops the method before any balance work is done.
			if (biHojoZanMonthlyResult.Status == BusinessStatus.Error)
			{
				return biHojoZanMonthlyResult;
			}

			#endregion

			// 対象の会計情報が前期以前か確認
			bool isPastCompTerm = IsPastCompTerm(beCondition.CalcPeriodMonthlyType, bcReportMethodContext.XComp.Comp.StartDate, beCondition.IntervalList[0].DateFrom);

			// ここで 集計期間(前期以前だった場合)をキーにして亊前算出日付をリストを作っておく
			List<BEPastMonthRange> pastMonthRangeList = null;
			// Past-term month ranges are built only when the period reaches into an earlier term;
			// otherwise null is handed on to AssembleMonthly.
			if (isPastCompTerm)
			{
				// The bounds are the first interval's DateFrom and the last interval's DateTo, so
				// IntervalList must hold at least one entry.
				pastMonthRangeList = this.FindPastMonthRange(bcReportMethodContext.PastCompTermList, beCondition.CalcPeriodMonthlyType, beCondition.IntervalList[0].DateFrom, beCondition.IntervalList[beCondition.IntervalList.Count - 1].DateTo);
			}

			#region 会計科目の補助科目一覧取得

			// 会計科目の補助科目一覧取得
			BEHojoCondition beHojo = new BEHojoCondition();
			// Reads the sub-accounts of the condition's account from cache in ascending ID order;
			// that order becomes the order of the normal rows in the report.
			beHojo.KmkId = beCondition.Kmk;
			beHojo.OrderBy = BEHojoCondition.OrderByType.ID;
			beHojo.OrderByDirection = true;
			beHojo.ByCache = true;

			BusinessEntityResult<List<BEHojoSimple>> hojoSimpleList = BCFactory.Instance.CreateBCHojo().FindSimple(beHojo);
			if (hojoSimpleList.Status == BusinessStatus.Error)
			{
				// A failed sub-account lookup returns the constraint-checked result carrying the
				// trimmed error code.
				biHojoZanMonthlyResult.SetErrorInfo(hojoSimpleList.ErrorCode.Substring(8), hojoSimpleList.ErrorMessage);
				biHojoZanMonthlyResult.InnerResult = hojoSimpleList;
				return biHojoZanMonthlyResult;
			}

			#endregion

			#region 補助科目取得対象の集計期間のリスト作成(日付級別残区分で使用している月がかぶっていた場合は合算してリスト作成)

			// 集計 MethodCode=BCHZM080 PG201 補助科目取得対象の集計期間のリスト作成(日付級別残区分で使用している月がかぶっていた場合は合算してリスト作成)
			List<PeriodDate> calcPeriodDateList = this.CreateIntervalList(beCondition.IntervalList, bcReportMethodContext.XComp.MonthRanges, bcReportMethodContext.PastCompTermList, bcReportMethodContext.XComp.Comp.StartDate);

			#endregion

			#region 残高集計処理の内部呼出し

			// 集計 MethodCode=BCHZM080 PG202 科目残集計1
			List<BEKmk> KmkList = new List<BEKmk>();
			// The account list holds only the condition's account. Both CalcZanDictionary calls
			// below pass it to Join, and CalcMoney later reads Kmk.DrCrMode from the returned
			// entries.
			KmkList.Add(bcReportMethodContext.Kmk);

			// 補助科目を取得する
			Dictionary<IntDate, List<BEZanCalc>> kmkHojoZanDictionary = this.CalcZanDictionary(beCondition, bcReportMethodContext.XComp, calcPeriodDateList, bcReportMethodContext.PastCompTermList, KmkList, true);

			// 会計科目を取得するための呼出し
			Dictionary<IntDate, List<BEZanCalc>> kmkZanDictionary = this.CalcZanDictionary(beCondition, bcReportMethodContext.XComp, calcPeriodDateList, bcReportMethodContext.PastCompTermList, KmkList, false);

			// 最終発生月設定列
			biHojoZanMonthlyResult.LastMoneySetColumnNumber = this.CalcLastMoneySetColumnNumber(beCondition.OtherCondition.IsOutputMoneyLastOccurrenceMonthOnword, kmkZanDictionary, calcPeriodDateList, beCondition.CalcType);

			#endregion

			#region 補助科目残高月次推移データ作成

			// 集計 MethodCode=BCHZM080 PG203 補助科目残高月次推移データ作成
			List<BEHojoZanMonthly> hojoZanMonthlys =
                this.CalcHojoZanMonthlyBase(kmkHojoZanDictionary, kmkZanDictionary, calcPeriodDateList, beCondition.CalcType, beCondition.OtherCondition.Is0Yen,hojoSimpleList.Target, biHojoZanMonthlyResult.LastMoneySetColumnNumber);

			// 構成再集計
			BEHojoZanMonthlyExtension.AssembleMonthly(false, beCondition, hojoZanMonthlys, biHojoZanMonthlyResult.LastMoneySetColumnNumber, bcReportMethodContext.XComp.MonthRanges, pastMonthRangeList, bcReportMethodContext.XComp.Comp.StartDate);

			// 構成比算出
			BEHojoZanMonthlyExtension.CalculateRatio(hojoZanMonthlys,
				biHojoZanMonthlyResult.LastMoneySetColumnNumber, beCondition.CalcType);

			#endregion

			// 5.結果セット
			biHojoZanMonthlyResult.HojoZanMonthlyList = hojoZanMonthlys;

			return biHojoZanMonthlyResult;
		}

		/// <summary>
		/// 対象期間が前期以前のどこかにまたがっていないか確認します。
		/// </summary>
		/// <param name="calcPeriodMonthlyType">集計期間残月次区分</param>
		/// <param name="startDate">期首</param>
		/// <param name="targetDateFrom">対象期間の開始日付</param>
		/// <returns>集計期間の開始時点が対象期間にまたがっていればTrue、またがっていなければFalse</returns>
		private bool IsPastCompTerm(CalcPeriodMonthlyType calcPeriodMonthlyType, IntDate startDate, IntDate targetDateFrom)
		{
			// For Actual, the result is true when the term start is later than the first
			// interval's start: a term start of 20240401 with an interval start of 20240301 gives
			// true. Last always gives false, and every other type always gives true.
			bool result = false;
			switch (calcPeriodMonthlyType)
			{
				case CalcPeriodMonthlyType.Actual:
					// 集計期間が実績月
					result = startDate > targetDateFrom;
					break;

				case CalcPeriodMonthlyType.Last:
					// 集計期間が前年月
					result = false;
					break;

				default:
					// 上記以外（集計期間が前々年月、前々々年月、前々々々年月）
					result = true;
					break;
			}
			return result;
		}

		/// <summary>
		/// 集計期間(前期以前)に該当する月範囲リストを取得します。
		/// </summary>
		/// <param name="pastCompTermList">前期以前リスト</param>
		/// <param name="calcPeriodMonthlyType">集計期間残月次区分</param>
		/// <param name="targetDateFrom">対象期間の開始日付</param>
		/// <param name="targetDateTo">対象期間の終了日付</param>
		/// <returns>集計期間(前期以前)の月範囲</returns>
		private List<BEPastMonthRange> FindPastMonthRange(List<BEPastCompTerm> pastCompTermList, CalcPeriodMonthlyType calcPeriodMonthlyType, IntDate targetDateFrom, IntDate targetDateTo)
		{
			// One to Four copy the month ranges of the past term with the matching YearBefore.
			// Actual asks MonthRangeTool for the past ranges between the target dates. Any other
			// type returns an empty list.
			BEPastCompTerm targetCompTerm = null;
			List<BEPastMonthRange> result = new List<BEPastMonthRange>();
			switch (calcPeriodMonthlyType)
			{
				case CalcPeriodMonthlyType.One:
					// １期前
					targetCompTerm = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before1Year; });
					result.AddRange(targetCompTerm.PastMonthRangeList);
					break;

				case CalcPeriodMonthlyType.Two:
					// ２期前
					targetCompTerm = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before2Year; });
					result.AddRange(targetCompTerm.PastMonthRangeList);
					break;

				case CalcPeriodMonthlyType.Three:
					// ３期前
					targetCompTerm = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before3Year; });
					result.AddRange(targetCompTerm.PastMonthRangeList);
					break;

				case CalcPeriodMonthlyType.Four:
					// ４期前
					targetCompTerm = pastCompTermList.Find(delegate(BEPastCompTerm pastCompTerm) { return pastCompTerm.YearBefore == YearBefore.Before4Year; });
					result.AddRange(targetCompTerm.PastMonthRangeList);
					break;

				case CalcPeriodMonthlyType.Actual:
					// 対象期間に該当する前期以前の月範囲を計算する
					result.AddRange(MonthRangeTool.GetPastMonthRangeList(pastCompTermList, targetDateFrom, targetDateTo));
					break;
			}
			return result;
		}

		/// <summary>
		/// 集計用の期間リストを作成する。会計科目の該当月をかぶった場合には合算して1月分にしてリストを作成する。
		/// </summary>
		/// <param name="masterIntervalList">マスターからの集計期間情報</param>
		/// <param name="monthRangeList">月範囲リスト</param>
		/// <param name="pastCompTermList">前期以前リスト</param>
		/// <param name="startDate">期首</param>
		/// <returns>月範囲リスト</returns>
		private List<PeriodDate> CreateIntervalList(
			List<PeriodDate> masterIntervalList,
			List<BEMonthRange> monthRangeList,
			List<BEPastCompTerm> pastCompTermList,
			IntDate startDate)
		{
			// 出力用の期間リストを作成する。会計科目の該当月をかぶった場合には合算して1月分にしてリストを作成する
			List<PeriodDate> formatIntervalList = new List<PeriodDate>();

			// Produces exactly one period per input interval, in the same order. List index 0
			// therefore becomes report column 1, and each period's DateFrom is the key that all
			// later dictionary lookups use for that column.
			masterIntervalList.ForEach(
				delegate(PeriodDate interval)
				{
					PeriodDate item = new PeriodDate();

					// An interval that starts before the current term's start is resolved against
					// past-term month ranges. Any other interval uses the current term's month
					// ranges for both ends.
					if (interval.DateFrom < startDate)
					{
						// 前期以前なら、先頭月を取得
						BEPastCompTerm fromCompTerm = pastCompTermList.Find(
						delegate(BEPastCompTerm pastCompTerm)
						{
							// Accepts a past term when some active range starts on or before
							// DateFrom and some active range ends on or after it. Find returns the
							// first term in list order that passes.
							for (int i = 0; i < pastCompTerm.PastMonthRangeList.Count; i++)
							{
								BEPastMonthRange monthRangeFrom = pastCompTerm.PastMonthRangeList[i];
								if (monthRangeFrom.State)
								{
									if (monthRangeFrom.FromDate <= interval.DateFrom)
									{
										for (int j = pastCompTerm.PastMonthRangeList.Count - 1; j >= 0; j--)
										{
											BEPastMonthRange monthRangeTo = pastCompTerm.PastMonthRangeList[j];
											if (monthRangeTo.State)
											{
												if (monthRangeTo.ToDate >= interval.DateFrom)
												{
													return true;
												}
											}
										}
									}
								}
							}
							return false;
						}
						);

						// Inside the chosen term, the first active range that contains DateFrom
						// gives the year and month of the period start.
						BEPastMonthRange fromMonthRange = fromCompTerm.PastMonthRangeList.Find(
						delegate(BEPastMonthRange monthRange)
						{
							return (monthRange.State && monthRange.FromDate <= interval.DateFrom && monthRange.ToDate >= interval.DateFrom);
						}
						);

						// A past period start holds only year and month, with a zero day: Year
						// 2023 and Month 4 give 20230400. This value is also the dictionary key
						// for this column.
						item.DateFrom = (IntDate)(fromMonthRange.Year * 10000 + fromMonthRange.Month * 100);

						// An interval may start in a past term and end in the current one. In that
						// case only the end is looked up in the current term's month ranges.
						if (interval.DateTo < startDate)
						{
							// 前期以前なら、終了月を取得
							BEPastCompTerm pastCompTermForTo = pastCompTermList.Find(
							delegate(BEPastCompTerm pastCompTerm)
							{
								// Uses the same term test as the start, but against DateTo, so the
								// end may fall in a different past term than the start.
								for (int i = 0; i < pastCompTerm.PastMonthRangeList.Count; i++)
								{
									BEPastMonthRange monthRangeFrom = pastCompTerm.PastMonthRangeList[i];
									if (monthRangeFrom.State)
									{
										if (monthRangeFrom.FromDate <= interval.DateTo)
										{
											for (int j = pastCompTerm.PastMonthRangeList.Count - 1; j >= 0; j--)
											{
												BEPastMonthRange monthRangeTo = pastCompTerm.PastMonthRangeList[j];
												if (monthRangeTo.State)
												{
													if (monthRangeTo.ToDate >= interval.DateTo)
													{
														return true;
													}
												}
											}
										}
									}
								}
								return false;
							});


							BEPastMonthRange monthRangeForTo = pastCompTermForTo.PastMonthRangeList.Find(
							delegate(BEPastMonthRange monthRange)
							{
								return (monthRange.State && monthRange.FromDate <= interval.DateTo && monthRange.ToDate >= interval.DateTo);
							}
							);

							// The past period end uses the same year-and-month form with a zero
							// day as the start.
							item.DateTo = (IntDate)(monthRangeForTo.Year * 10000 + monthRangeForTo.Month * 100);
						}
						else
						{
							// 当期以降なら、終了日付に該当する月範囲リストを取得し、DateTo設定
							List<BEMonthRange> dateRangeTo = MonthRangeTool.GetContainMonthRangeList(monthRangeList, interval);
							// Sorts ascending by ToDate, so the last element supplies the latest
							// end among the returned ranges.
							dateRangeTo.Sort(delegate(BEMonthRange item1, BEMonthRange item2) { return (int)item1.ToDate - (int)item2.ToDate; });

							item.DateTo = dateRangeTo[dateRangeTo.Count - 1].ToDate;
						}
					}
					else
					{
						// 当期以降なら、開始日付と終了日付より、月範囲リスト(カレンダー)を取得、DateFrom, DateTo

						List<BEMonthRange> dateRange = MonthRangeTool.GetContainMonthRangeList(monthRangeList, interval);
						// Sorts ascending by FromDate. The period runs from the first range's
						// FromDate to the last range's ToDate; for two ranges, it starts where the
						// first one starts and ends where the second one ends.
						dateRange.Sort(delegate(BEMonthRange item1, BEMonthRange item2) { return (int)item1.FromDate - (int)item2.FromDate; });

						item.DateFrom = dateRange[0].FromDate;
						item.DateTo = dateRange[dateRange.Count - 1].ToDate;
					}

					formatIntervalList.Add(item);

					return;

				});


			return formatIntervalList;
		}

		/// <summary>
		/// パフォーマンス向上のため、残集計内部メソッドを呼出す。親子科目の区別はisCalcWayKmkHojoで行う。
		/// </summary>
		private Dictionary<IntDate, List<BEZanCalc>> CalcZanDictionary(
			BEAccCondition beCondition, BEXComp beXComp,
			List<PeriodDate> intervalList, List<BEPastCompTerm> pastCompTermList,
			List<BEKmk> kmkList, bool isCalcWayKmkHojo)
		{
			// 算出対象
			CalcWayForZanCalc calcWayType;	// 算出対象
			// CalculateOutput calls this twice with the same periods. Hojo yields one entry per
			// sub-account per period for the normal rows; Kmk yields the parent account's balance,
			// which the difference row uses.
			if (isCalcWayKmkHojo)
			{
				calcWayType = CalcWayForZanCalc.Hojo;			// 補助科目
			}
			else
			{
				calcWayType = CalcWayForZanCalc.Kmk;			// 会計科目
			}

			// 集計条件作成
			BEZanCalcCondition zanCalcCondition = this.CreateZanCalcCondition(beCondition, intervalList, calcWayType, null, true);

			// 残集計（指定科目を取得）
			BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> zanDictionaryResult
				= BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(zanCalcCondition, beXComp, pastCompTermList);

			// 取得した残情報に会計科目情報を紐付ける
			intervalList.ForEach(
				delegate(PeriodDate interval)
				{
					// Each period start is read with the dictionary indexer, so the calculator's
					// result must contain a key for every period. Periods whose list is null are
					// skipped.
					List<BEZanCalc> beZanCalcList = zanDictionaryResult.Target[interval.DateFrom];
					if (beZanCalcList == null)
					{
						return;
					}

					// Join receives the account list for each period's entries before the
					// dictionary is handed back to the row builders.
					beZanCalcList.Join(kmkList);
				}
			);

			// 辞書を返す
			return zanDictionaryResult.Target;
		}

		/// <summary>
		/// 残集計内部メソッド呼出しで使う残集計条件を作成する
		/// </summary>
		private BEZanCalcCondition CreateZanCalcCondition(
			BEAccCondition beCondition,
			List<PeriodDate> intervalList,
			CalcWayForZanCalc calcWayForZanCalc, List<int> kmkIdList, bool isCalc)
		{
			// -----------------
			// 条件作成
			// -----------------
			BEZanCalcCondition zanCalcCondition = new BEZanCalcCondition();

			// 算出区分
			if (beCondition.CalcType == CalcType.Difference)
			{
				// Difference asks for plain monthly movement without date classes. Every other
				// calc type also requests date-class data.
				zanCalcCondition.IsDateClass = false;
				zanCalcCondition.CalcTypes = CalcTypeForZanCalcFlags.Session_Month;
			}
			else
			{
				zanCalcCondition.IsDateClass = true;
				zanCalcCondition.CalcTypes = CalcTypeForZanCalcFlags.Session_DateClass_Month;
			}
			zanCalcCondition.CalcWay = calcWayForZanCalc;

			// データ区分
			zanCalcCondition.DataType = DataTypeForZanCalc.Net;

			// 科目属性区分
			zanCalcCondition.KmkAttributeType = KmkAttributeType.Net;

			// 年度月対応の選択
			zanCalcCondition.IsOccurInOrder = false;						// FALSEで年度月対応で記録された残情報を残割りで記録された残情報へ変換しない

			// 集計期間リスト
			zanCalcCondition.CalcDateFrom = intervalList[0].DateFrom;				// 先頭の集計日付を格納
			// The overall span is the first period's start and the last period's end, so
			// intervalList must not be empty. The full list is also copied so that the calculator
			// can split results by period.
			zanCalcCondition.CalcDateTo = intervalList[intervalList.Count - 1].DateTo;	// 終了の集計日付を格納
			zanCalcCondition.IntervalList.AddRange(intervalList);

			// 対象仕訳区分
			zanCalcCondition.JournalClassFrom = beCondition.JournalClassFrom;
			zanCalcCondition.JournalClassTo = beCondition.JournalClassTo;

			// 管理区分
			zanCalcCondition.ManageClassTypes = beCondition.ManageClassType;

			// 内税区分
			zanCalcCondition.IsInTax = beCondition.OtherCondition.IsInTax;

			// 共通補助科目考慮区分
			zanCalcCondition.IsCommonHojo = false;						// 補助科目部門集計だから不要

			// スタンプ考慮区分
			zanCalcCondition.IsStamp = false;

			// 部門情報，科目情報を求める
			zanCalcCondition.KmkIdList.Clear();
			// isCalc true, used by CalculateOutput, takes the single account and the department
			// settings from the condition. False, used by CreateOutputCandidateList, takes the
			// given account IDs and leaves the department for the caller to set for each
			// department.
			if (isCalc)
			{
				// 会計科目の集計後マージ
				zanCalcCondition.KmkIdList.Add(beCondition.Kmk);
				zanCalcCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
				zanCalcCondition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
				zanCalcCondition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
			}
			else
			{
				// 補助科目の集計後マージ
				zanCalcCondition.KmkIdList.AddRange(kmkIdList);
			}

			return zanCalcCondition;
		}

		/// <summary>
		/// 最終発生月設定列を算出する
		/// </summary>
		private int CalcLastMoneySetColumnNumber(
			bool isOutputMoneyLastOccurrenceMonthOnword,
			Dictionary<IntDate, List<BEZanCalc>> zanDictionary,
			List<PeriodDate> intervalList,
			CalcType calcType)
		{
			// Net mode with the last-occurrence option returns the column count, so every column
			// is shown. Otherwise the result is the 1-based number of the last column with nonzero
			// debit or credit; in Net mode, column 1 also counts when its opening balance is
			// nonzero. Data in columns 1 and 2 of 3 gives 2.
			if ((calcType == CalcType.Net) & isOutputMoneyLastOccurrenceMonthOnword)
			{
				return intervalList.Count;
			}

			int lastMoneySetColumnNumber = 0;
			for (int index = 0; index < intervalList.Count; index++)
			{
				List<BEZanCalc> zanCalcList = null;
				// A period missing from the dictionary counts as having no data rather than
				// throwing.
				zanDictionary.TryGetValue(intervalList[index].DateFrom, out zanCalcList);

				if (zanCalcList != null)
				{
					List<BEZanCalc> data = zanCalcList.FindAll(
						delegate(BEZanCalc zan)
						{
							if (zan.DrMoney != 0 || zan.CrMoney != 0)
							{
								return true;
							}
							else if (calcType == CalcType.Net)
							{
								// The delegate captures the loop variable index. FindAll runs
								// immediately, so it sees the current column.
								if (index == 0)
								{
									if (zan.ZenZanMoney != 0)
									{
										return true;
									}
									else
									{
										return false;
									}
								}
							}

							return false;
						});

					if (data != null)
					{
						if (data.Count > 0)
						{
							// Each matching column overwrites the value, so the highest matching
							// column wins. A result of 0 means no column has data, and callers
							// then print every column as 0.
							lastMoneySetColumnNumber = index + 1;
						}

					}
				}
			}
			return lastMoneySetColumnNumber;
		}

		/// <summary>
		/// 補助科目残高推移表データ作成 基底データ
		/// </summary>
		private List<BEHojoZanMonthly> CalcHojoZanMonthlyBase(
			Dictionary<IntDate, List<BEZanCalc>> kmkHojoZanDictionary,
			Dictionary<IntDate, List<BEZanCalc>> kmkZanDictionary,
			List<PeriodDate> intervalList,
			CalcType calcType, bool is0Yen,
            List<BEHojoSimple> hojoList,
            int lastMoneySetColumnNumber)
		{
			// 出力科目
			List<BEHojoZanMonthly> hojoZanMonthlyList = this.CreateNormalRow(kmkHojoZanDictionary, intervalList, calcType, is0Yen, hojoList, lastMoneySetColumnNumber);

			// With no normal rows, no total or difference row is added and the empty list is
			// returned.
			if (hojoZanMonthlyList.Count == 0)
			{
				return hojoZanMonthlyList;
			}

			// 5.【集計】 残高推移データ作成（合計行）
			BEHojoZanMonthly total = this.CreateTotalRow(hojoZanMonthlyList, intervalList.Count, calcType);
			// Row order is the normal rows, then the total, then the difference row. The
			// difference row is computed from this total.
			hojoZanMonthlyList.Add(total);

			// 差額行
			BEHojoZanMonthly difference = this.CreateDifferenceRow(kmkZanDictionary, intervalList, calcType, total, lastMoneySetColumnNumber);
			hojoZanMonthlyList.Add(difference);

			return hojoZanMonthlyList;
		}

		/// <summary>
		/// 補助科目ごとの行を作成する
		/// </summary>
		private List<BEHojoZanMonthly> CreateNormalRow(Dictionary<IntDate, List<BEZanCalc>> zanDictionary, List<PeriodDate> intervalList, CalcType calcType, bool is0Yen, List<BEHojoSimple> hojoList, int lastMoneySetColumnNumber)
		{
			// 出力科目
			List<BEHojoZanMonthly> normalRowList = new List<BEHojoZanMonthly>();

			// パフォーマンス向上のため、ハッシュ構造で辞書化する
			if (hojoList.Count == 0)
			{
				return normalRowList;
			}
			
			// Turns each period's list into a lookup by sub-account ID. ToDictionary throws on a
			// repeated key, so each HojoId must occur once per period; Add also needs every period
			// DateFrom to be distinct.
			Dictionary<IntDate, Dictionary<int, BEZanCalc>> hojoZanDictionary = new Dictionary<IntDate, Dictionary<int, BEZanCalc>>();
			for (int intervalIndex = 0; intervalIndex < intervalList.Count; intervalIndex++)
			{
				IntDate key = intervalList[intervalIndex].DateFrom;
				List<BEZanCalc> zanCalcList = null;
				zanDictionary.TryGetValue(key, out zanCalcList);

				if (zanCalcList != null)
				{
					hojoZanDictionary.Add(key, zanCalcList.ToDictionary(zan => zan.HojoId));
				}
			}

            hojoList.ForEach(
					delegate(BEHojoSimple hojo)
					{
						List<BEHojoZanMonthlyItem> items = new List<BEHojoZanMonthlyItem>();

						for (int intervalIndex = 0; intervalIndex < intervalList.Count; intervalIndex++)
						{
							IntDate key = intervalList[intervalIndex].DateFrom;
							Dictionary<int, BEZanCalc> zanCalcs = null;
							hojoZanDictionary.TryGetValue(key, out zanCalcs);

							// A period with no calculator list adds no item at all, so a row's
							// column numbers can have gaps. A sub-account missing from the period,
							// or a column past lastMoneySetColumnNumber, gets 0.
							if (zanCalcs != null)
							{
								BEZanCalc zanCalc = null;
								zanCalcs.TryGetValue(hojo.Id, out zanCalc);

								BEHojoZanMonthlyItem item = new BEHojoZanMonthlyItem();
								item.ColumnNumber = intervalIndex + 1;
								if (zanCalc == null ||
									item.ColumnNumber > lastMoneySetColumnNumber)
								{
									item.Money = 0;
								}
								else
								{
									item.Money = this.CalcMoney(zanCalc, calcType);
								}
								items.Add(item);
							}
						}

						// Unless zero-amount rows are requested, a sub-account whose items are all
						// 0 gets no row. A row with no items at all is also dropped.
						if (!is0Yen)
						{
							if (!items.Exists(delegate(BEHojoZanMonthlyItem item) { return item.Money != 0; }))
							{
								return;
							}
						}

							BEHojoZanMonthly normalRow = new BEHojoZanMonthly();
							normalRow.Type = DataType.Normal;
							normalRow.HojoId = hojo.Id;
							normalRow.ItemList = items;
							// Net rows carry no Total item, while the other calc types get a new
							// empty item.
							normalRow.Total = calcType == CalcType.Net ? null : new BEHojoZanMonthlyItem();

							normalRowList.Add(normalRow);

					}
				);

			return normalRowList;
		}

		/// <summary>
		/// 合計行を作成する
		/// </summary>
		private BEHojoZanMonthly CreateTotalRow(List<BEHojoZanMonthly> hojoZanMonthlyList, int intervalCount, CalcType calcType)
		{
			// Always produces one item for each column from 1 to intervalCount. Each item is the
			// sum of the normal rows' items with that column number, and rows lacking the column
			// add nothing: 100 and 250 in column 2 give 350.
			BEHojoZanMonthly totalRow = new BEHojoZanMonthly();
			totalRow.Type = DataType.Total;
			// The total row and the difference row both use sub-account ID 0, and their Type is
			// what tells them apart.
			totalRow.HojoId = 0;		// 合計の補助科目IDは0
			totalRow.ItemList = new List<BEHojoZanMonthlyItem>();
			totalRow.Total = calcType == CalcType.Net ? null : new BEHojoZanMonthlyItem();

			// リストを作成
			for (int index = 0; index < intervalCount; index++)
			{
                // ループ内で使う変数はローカル変数化しないとならないが、
                // 後でチェックする箇所なので、仕方なくクロージャにしてしまう。
				int currentIndex = index;

                decimal money = 0;
                hojoZanMonthlyList.ForEach(
                (hojoZanMonthly =>
                {
                    // Items are matched by ColumnNumber rather than by list position, because the
                    // normal rows can skip columns.
                    var columnItem = hojoZanMonthly.ItemList.Find(item => item.ColumnNumber == currentIndex + 1);
                    if (columnItem == null)
                    {
                        return;
                    }

                    money += columnItem.Money;
                }));

				BEHojoZanMonthlyItem totalItem = new BEHojoZanMonthlyItem();
				totalItem.ColumnNumber = index + 1;
				totalItem.Money = money;

				totalRow.ItemList.Add(totalItem);
			}

			return totalRow;
		}

		/// <summary>
		/// 差額行を作成する
		/// </summary>
		private BEHojoZanMonthly CreateDifferenceRow(Dictionary<IntDate, List<BEZanCalc>> zanDictionary, List<PeriodDate> intervalList, CalcType calcType, BEHojoZanMonthly totalRow, int lastMoneySetColumnNumber)
		{
			// Holds, per column, the parent account amount minus the sub-account total. An account
			// amount of 1000 and a total of 950 give 50.
			BEHojoZanMonthly differenceRow = new BEHojoZanMonthly();
			differenceRow.Type = DataType.Difference;
			differenceRow.HojoId = 0;		// 差額の補助科目IDは0
			differenceRow.ItemList = new List<BEHojoZanMonthlyItem>();
			differenceRow.Total = calcType == CalcType.Net ? null : new BEHojoZanMonthlyItem();

			List<BEHojoZanMonthlyItem> normalItemList = new List<BEHojoZanMonthlyItem>();
			for (int intervalIndex = 0; intervalIndex < intervalList.Count; intervalIndex++)
			{
				IntDate key = intervalList[intervalIndex].DateFrom;
				List<BEZanCalc> beZanCalcList = null;
				// The account-level dictionary built by the Kmk calculation is read with the same
				// period keys as the sub-account rows.
				zanDictionary.TryGetValue(key, out beZanCalcList);

				if (beZanCalcList != null)
				{
					BEHojoZanMonthlyItem item = new BEHojoZanMonthlyItem();
					item.ColumnNumber = intervalIndex + 1;
					// Uses only the first entry of the period's list, since the Kmk calculation
					// covers the single condition account. An empty list, or a column past
					// lastMoneySetColumnNumber, gives 0.
					if (beZanCalcList.Count == 0 || item.ColumnNumber > lastMoneySetColumnNumber)
					{
						item.Money = 0;
					}
					else
					{
						item.Money = this.CalcMoney(beZanCalcList[0], calcType);
					}
					normalItemList.Add(item);
				}
			}

			// Account items and total items are paired by column number. A column with no total
			// item subtracts 0.
			for (int index = 0; index < normalItemList.Count; index++)
			{
				BEHojoZanMonthlyItem normalItem = normalItemList.Find(
					delegate(BEHojoZanMonthlyItem item)
					{
						return item.ColumnNumber == index + 1;
					}
				);

				if (normalItem != null)
				{
                    BEHojoZanMonthlyItem matchedTotalItem = totalRow.ItemList.Find(
					    totalItem => totalItem.ColumnNumber == index + 1);

                    decimal totalMoney = matchedTotalItem == null ? 0 : matchedTotalItem.Money;

					BEHojoZanMonthlyItem item = new BEHojoZanMonthlyItem();
					item.ColumnNumber = index + 1;
					item.Money = normalItem.Money - totalMoney;

					differenceRow.ItemList.Add(item);
				}
			}

			return differenceRow;
		}

		/// <summary>
		/// 集計区分に応じた金額を取得する
		/// </summary>
		private decimal CalcMoney(BEZanCalc beZanCalc, CalcType calcType)
		{
			// Debit-mode accounts use debit minus credit, and credit-mode accounts use its
			// negation; calc types other than Difference add the opening balance. With opening
			// 1000, debit 300 and credit 100, Dr gives 1200 and Cr gives 800, while Difference
			// gives 200 and -200. Both mode gives 0.
			decimal money = 0;

			if (calcType != CalcType.Difference)
			{
				switch (beZanCalc.Kmk.DrCrMode)
				{
					case DrCrMode.Both:
						break;
					case DrCrMode.Dr:
						// 前残＋(借方－貸方)
						money = beZanCalc.ZenZanMoney + (beZanCalc.DrMoney - beZanCalc.CrMoney);
						break;
					case DrCrMode.Cr:
						// 前残＋(借方－貸方)×(－１)
						money = beZanCalc.ZenZanMoney + ((beZanCalc.DrMoney - beZanCalc.CrMoney) * -1);
						break;
				}
			}
			else
			{
				switch (beZanCalc.Kmk.DrCrMode)
				{
					case DrCrMode.Both:
						break;
					case DrCrMode.Dr:
						// (借方－貸方)
						money = (beZanCalc.DrMoney - beZanCalc.CrMoney);
						break;
					case DrCrMode.Cr:
						// (借方－貸方)×(－１)
						money = (beZanCalc.DrMoney - beZanCalc.CrMoney) * -1;
						break;
				}
			}
			return money;
		}
		
		#endregion

		/// <summary>
		/// 部門集計対象部門の件数取得
		/// </summary>
		/// <param name="beCondition"></param>
		/// <param name="buOutputCondition"></param>
		/// <param name="kmkOutputCondition"></param>
		/// <returns>処理結果と処理結果がErrorである場合エラー情報</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = "BCHZM450900")]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
		{
			// 戻り値初期化
			BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

			// ローカルマスターのsync
			BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
			// Only the department-group cache is synced, since only group data is loaded later by
			// LoadBuGroup.
			syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
			if (!syncCacher.SyncCacheLocalMasters())
			{
				result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
				result.InnerResult = syncCacher.Result;
				return result;
			}

			// MethodContext作成
			BCHojoZanMonthlyMethodContext bcReportMethodContext = new BCHojoZanMonthlyMethodContext(result);
			bcReportMethodContext.Condition = beCondition;
			bcReportMethodContext.MethodCode = MethodCode_FindOutputCandidate;

			#region 制約定義

			// Checks the condition and both output-condition entities for null, then validates
			// each of them. All of this runs before XComp is loaded.
			bcReportMethodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			//Entity Not Null
			bcReportMethodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
			bcReportMethodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
			//条件エンティティのValidate制約
			bcReportMethodContext.Constraints.Add(
				new ExceptionConstraintCondition(
					delegate()
					{
						return beCondition.Validate_HojoZanMonthly(false, false);
					}
				)
			);
			//条件エンティティのValidate制約(関連エンティティ)
			bcReportMethodContext.Constraints.Add(
				new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
			bcReportMethodContext.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));
			// Validate
			result = (BusinessEntityResult<List<BEOutputCandidate>>)bcReportMethodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			// 経理情報取得
			if (!bcReportMethodContext.RetrieveXComp())
			{
				// XComp must be loaded before CreateOutputCandidateList, which reads its month
				// ranges and term start.
				result.SetErrorInfo(bcReportMethodContext.BusinessResult.ErrorCode.Substring(8), bcReportMethodContext.BusinessResult.ErrorMessage);
				result.InnerResult = bcReportMethodContext.BusinessResult;
				return result;
			}

			// 前期以前情報取得
			if (!bcReportMethodContext.RetrievePastCompTerm())
			{
				// Past-term data is loaded explicitly here, because CreateIntervalList reads
				// PastCompTermList when an interval starts before the current term.
				result.SetErrorInfo(bcReportMethodContext.BusinessResult.ErrorCode.Substring(8), bcReportMethodContext.BusinessResult.ErrorMessage);
				result.InnerResult = bcReportMethodContext.BusinessResult;
				return result;
			}

			// 出力対象生成
			result.Target = this.CreateOutputCandidateList(buOutputCondition, kmkOutputCondition.KmkIdList, beCondition, bcReportMethodContext.XComp, bcReportMethodContext.PastCompTermList);

			return result;
		}

		/// <summary>
		/// 出力対象リストを作成する
		/// </summary>
		private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, List<int> kmkIdList, BEAccCondition beCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList)
		{
			// Builds the periods and one shared balance condition for the requested account IDs.
			// For each department it then lists the account IDs that should be printed.
			List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

			//残集計の検索条件作成 集計期間(開始終了)を作成
			List<PeriodDate> intervalList = this.CreateIntervalList(beCondition.IntervalList, beXComp.MonthRanges, pastCompTermList, beXComp.Comp.StartDate);

			//残集計の検索条件作成   ある特定の部門IDを指定して作成
			BEZanCalcCondition zanCondition = this.CreateZanCalcCondition(beCondition, intervalList, CalcWayForZanCalc.Hojo, kmkIdList, false);

			// グループ指定時は部門全体集計の部門グループを部門に読み替え
			if (buOutputCondition.SelectType == SelectType.BuGroupAll)
			{
				// BuGroupAll replaces the caller's department list with a single non-group entry
				// for department ID 0, so the caller's object is changed.
				buOutputCondition.BuIdList.Clear();
				buOutputCondition.BuIdList
					.Add(new BuCondition
					{
						BuId = 0,
						BuGroup = null,
						IsGroup = false
					});
			}

			// 部門グループ情報を取得する
			Dictionary<int, BEBuGroup> beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);
			// 部門、部門グループを区別化して、部門残集計を通しての残額による対象データ件数を対象印字用リストへ格納
			buOutputCondition.BuIdList.ForEach(
				delegate(BuCondition buCondition)
				{
					// The same condition object is reused for every department. Its BuCondition
					// refers to the caller's entry, so setting BuGroup below writes into that
					// entry too.
					zanCondition.BuCondition = buCondition;

					if (buCondition.IsGroup)
					{
						// A group that was not loaded, or whose expansion list is empty, is
						// skipped without adding candidates.
						if (!beBuGroups.ContainsKey(buCondition.BuId))
						{
							return;
						}

						BEBuGroup beBuGroup = beBuGroups[buCondition.BuId];
						if (beBuGroup.ExpandIdList.Count == 0)
						{
							return;
						}

						zanCondition.BuCondition.BuGroup = beBuGroup;
					}

					List<int> remainKmkIdList = null;
					if (beCondition.OtherCondition.Is0Yen)
					{
						// When zero amounts are allowed, every requested account ID is listed for
						// the department without calling the calculator.
						remainKmkIdList = kmkIdList;	// 0円
					}
					else
					{
						// 残集計内部メソッドを呼ぶ
						BusinessEntityResult<List<int>> iterationResult = BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZanMonthly_Internal(zanCondition, beXComp, pastCompTermList);

						// A failed existence check stops the search with an exception; a
						// department with no data is skipped.
						if (iterationResult.Status == BusinessStatus.Error)
						{
							throw new InvalidOperationException(iterationResult.ErrorMessage);
						}
						if (iterationResult.Target.Count <= 0)
						{
							return;
						}

						remainKmkIdList = iterationResult.Target;
					}

					remainKmkIdList.ForEach(
						delegate(int kmkId)
						{
							// Adds one candidate per department and account pair. Order follows
							// the department list first, then the account IDs returned for that
							// department.
							outputCandidateList.Add(new BEOutputCandidate()
							{
								Bu = buCondition,
								Kmk = kmkId
							});
						});
				}
			);

			// Departments that were skipped, or had no accounts with data, contribute nothing, so
			// the list can be empty.
			return outputCandidateList;
		}
	}
}
