/*
 * Holds the constants and private helpers that the public comparison methods rely on. Each method
 * code is Code plus three digits, which gives the 8 characters that ErrCodePrefixLength strips.
 * FindPastCompTerm and CreateYearColumnTypeList both switch on Is5Periods, so the past terms
 * fetched match the past year columns. CalcZan walks the year columns, asks CreateCalcDate for
 * each column's period and runs one balance calculation per column that has a period.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;


namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 比較財務諸表のビジネスロジック
	/// </summary>
	/// <remarks>
	/// <para>
	/// <br />
	/// <b>class 機能概要　：</b><br />
	/// 　財免は活用しないので明記しない。<br />
	/// <br />
	/// </para>
	/// </remarks>
	[ExceptionContext(BCTrialBalancePastComparison.Name, BCTrialBalancePastComparison.Code, ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.None)]
	public partial class BCTrialBalancePastComparison : ContextBoundObject
	{
		// BC名称
		internal const string Name = "比較財務諸表";

		// BC時エラー専用コード
		internal const string Code = "BCTBC";

		// 業務エラーのコード
		internal const string ExpErrCode = "900";

		// メソッドコード 試算表比較
		internal const string MethodCode_CalculateOutput = Code + "080";

		// メソッドコード BU候補取得
		internal const string MethodCode_FindOutputCandidate = Code + "450";

		// エラーコードの接頭部（BCコード＋メソッド番号）の長さ
		private const int ErrCodePrefixLength = 8;

		// 出力する帳票種類の一覧を作成する
		private List<PaperType> CreatePaperTypeList(OutputSheetTypeFlags sheetTypeFlags)
		{
			// Flags map to papers as follows. BS alone gives BSType01, PLType01 and
			// ProductionCost. PL alone gives PLType01 and ProductionCost. ProductionCost alone
			// gives only ProductionCost, and no flags gives an empty list.
			List<PaperType> paperTypeList = new List<PaperType>();

			if ((sheetTypeFlags & OutputSheetTypeFlags.BS) != 0)
			{
				paperTypeList.Add(PaperType.BSType01);
			}

			// The profit-and-loss paper is included whenever the balance sheet is requested, even
			// if PL is not set.
			if ((sheetTypeFlags & OutputSheetTypeFlags.PL) != 0 || (sheetTypeFlags & OutputSheetTypeFlags.BS) != 0)
			{
				paperTypeList.Add(PaperType.PLType01);
			}

			// The production cost paper is added whenever either main paper is already in the
			// list, or when its own flag is set.
			if (paperTypeList.Exists(paperType => paperType == PaperType.BSType01 || paperType == PaperType.PLType01) || (sheetTypeFlags & OutputSheetTypeFlags.ProductionCost) != 0)
			{
				paperTypeList.Add(PaperType.ProductionCost);
			}

			return paperTypeList;
		}

		// 試算表の軸情報を得る
		private BusinessEntityResult<List<BETrialBalanceAxis>> GetAxis(BETrialBalanceHeader beHeader, List<BETrialBalanceLayout> beLayoutList, List<BETrialBalanceEdit> beEditList, BEValuationOut beValuationOut, List<BEKmk> beKmkList, List<BEKmkAttributeGroup> beKmkAttGroupList, BEComp beComp)
		{
			// The option is fixed to PastComparison, so the internal axis builder shapes rows for
			// this comparison report.
			BETrialBalanceAxisCondition axisCondition = new BETrialBalanceAxisCondition();
			axisCondition.Header = beHeader;
			axisCondition.LayoutList = beLayoutList;
			axisCondition.EditList = beEditList;
			axisCondition.ValuationOut = beValuationOut;
			axisCondition.KmkList = beKmkList;
			axisCondition.KmkAttributeGroupList = beKmkAttGroupList;
			axisCondition.Option = AxisOptionFlags.PastComparison;
			axisCondition.Comp = beComp;

			return BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(axisCondition);
		}

		// 直前決算期情報を得る
		private BusinessEntityResult<List<BEPastCompTerm>> FindPastCompTerm(bool is5Periods)
		{
			BEPastCompTermCondition pastCompTermCondition = new BEPastCompTermCondition();
			// One and two years back are always requested, matching the Before1 and Before2
			// columns.
			pastCompTermCondition.YearBeforeCollection.Add(YearBefore.Before1Year);
			pastCompTermCondition.YearBeforeCollection.Add(YearBefore.Before2Year);
			if (is5Periods)
			{
				// Three and four years back are added only in five-period mode, matching Before3
				// and Before4.
				pastCompTermCondition.YearBeforeCollection.Add(YearBefore.Before3Year);
				pastCompTermCondition.YearBeforeCollection.Add(YearBefore.Before4Year);
			}
			pastCompTermCondition.YearBeforeOperator = WhereQueryOperator.In;
			// Only valid terms are returned, so a missing past term shows up as no entry rather
			// than an invalid one.
			pastCompTermCondition.ValidTermOnly = true;

			return new BCPastCompTerm().Find(pastCompTermCondition);
		}

		// 年度列の一覧を作成する
		private List<YearColumnType> CreateYearColumnTypeList(bool is5Periods)
		{
			// Both modes give five columns. Three-period mode gives Current, Before1, Before2,
			// Difference and Ratio, while five-period mode gives Current through Before4.
			List<YearColumnType> yearColumnTypeList = new List<YearColumnType>()
			{
				YearColumnType.Current,
				YearColumnType.Before1,
				YearColumnType.Before2
			};

			if (is5Periods)
			{
				yearColumnTypeList.Add(YearColumnType.Before3);
				yearColumnTypeList.Add(YearColumnType.Before4);
			}
			else
			{
				yearColumnTypeList.Add(YearColumnType.Difference);
				yearColumnTypeList.Add(YearColumnType.Ratio);
			}

			return yearColumnTypeList;
		}

		// 各年度の残高を計算する
		private Dictionary<YearColumnType, List<BEZanCalc>> CalcZan(BEAccCondition beCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList, List<YearColumnType> yearColumnTypeList, List<BEKmk> kmkList)
		{
			Dictionary<YearColumnType, List<BEZanCalc>> zanDictionary = new Dictionary<YearColumnType, List<BEZanCalc>>();

			foreach (YearColumnType yearColumnType in yearColumnTypeList)
			{
				// 比較列は残高計算の対象外
				if (yearColumnType == YearColumnType.Difference || yearColumnType == YearColumnType.Ratio)
				{
					// Difference and Ratio are derived from the other columns, so they get no
					// balance entry.
					continue;
				}

				PeriodDate calcDate = CreateCalcDate(beCondition, beXComp, pastCompTermList, yearColumnType);
				if (calcDate.DateFrom == (IntDate)0 || calcDate.DateTo == (IntDate)0)
				{
					// A zero date means no period could be found for the column. The column is
					// then left out of the dictionary, so consumers must handle a missing key.
					continue;
				}

				BEZanCalcCondition zanCalcCondition = CreateZanCalcCondition(beCondition, calcDate, yearColumnType, CalcWayForZanCalc.Normal);
				BusinessEntityResult<List<BEZanCalc>> zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, beXComp.Comp);
				// Account data is joined onto the balance rows before they are stored under the
				// column key.
				BEZanCalcExtension.Join(zanCalcResult.Target, kmkList);
				// Add would throw on a repeated key, but each column appears only once in the list
				// built by CreateYearColumnTypeList.
				zanDictionary.Add(yearColumnType, zanCalcResult.Target);
			}

			return zanDictionary;
		}

		// 年度列の計算期間を作成する
		private PeriodDate CreateCalcDate(BEAccCondition beCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList, YearColumnType yearColumnType)
		{
			// The zero-date default is the "no period" signal that CalcZan checks.
			PeriodDate calcDate = new PeriodDate() { DateFrom = (IntDate)0, DateTo = (IntDate)0 };

			if (yearColumnType == YearColumnType.Current)
			{
				calcDate = CreateCurrentCalcDate(beCondition, beXComp);
			}
			else
			{
				// Past columns use the company month ranges and the fetched past terms to find
				// their period.
				calcDate = CreatePastCalcDate(beCondition, beXComp.MonthRanges, pastCompTermList, yearColumnType);
			}

			return calcDate;
		}

		// 当期の計算期間を作成する
		private PeriodDate CreateCurrentCalcDate(BEAccCondition beCondition, BEXComp beXComp)
		{
			PeriodDate calcDate = new PeriodDate() { DateFrom = (IntDate)0, DateTo = (IntDate)0 };

			if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.Month)
			{
				// Month mode widens the requested dates to whole months. The From date snaps to
				// the start of the month range that contains it, and the To date snaps to the end
				// of its range.
				int monthFrom = MonthRangeTool.GetContainMonth(beXComp.MonthRanges, beCondition.CalcDateFrom);
				int monthTo = MonthRangeTool.GetContainMonth(beXComp.MonthRanges, beCondition.CalcDateTo);
				calcDate.DateFrom = MonthRangeTool.GetMonthRangeObject(beXComp.MonthRanges, monthFrom).FromDate;
				calcDate.DateTo = MonthRangeTool.GetMonthRangeObject(beXComp.MonthRanges, monthTo).ToDate;
			}
			else if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.AccountingPeriod)
			{
				// Accounting-period mode uses the company's full term dates.
				calcDate.DateFrom = beXComp.Comp.StartDate;
				calcDate.DateTo = beXComp.Comp.EndDate;
			}
			else
			{
				// The remaining compare types are treated as half-year or quarter periods of the
				// current year.
				PeriodDate halfAndQuarterDate = GetHalfAndQuarterMonthRange(true, beCondition.CalcPeriodCompareType, beXComp.MonthRanges, null);
				if (ReferenceEquals(halfAndQuarterDate, null))
				{
					// When no half-year or quarter range is found, the zero-date period is
					// returned, so CalcZan skips the current column.
					return calcDate;
				}
				calcDate = halfAndQuarterDate;
			}

			return calcDate;
		}
	}
}
