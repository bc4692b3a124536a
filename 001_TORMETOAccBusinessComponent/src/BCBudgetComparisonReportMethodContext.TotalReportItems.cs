/*
 * Computes the total column of budget comparison report rows, builds the balance calculation
 * conditions those totals and monthly results depend on, and writes balance amounts into monthly
 * budget items. Balance rows can be fetched block by block over a department group, with rows that
 * share a subject and summary merged into one. Totals come either from plain column aggregation or
 * from column aggregation whose results amount is replaced by a value from a
 * BudgetReportTotalResultMoneyCalculator. Condition builders choose between the current intervals
 * and the previous year's matching month ranges. The budget analysis report entry point validates,
 * builds axis rows, prunes them, hides locked items and wraps the result.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 予算比較表に対するBusinessComponentメソッドコンテキストクラス
    /// </summary>
    internal partial class BCBudgetComparisonReportMethodContext : BCReportMethodContext
    {
        #region private メソッド

        /// <summary>
        /// 予算比較表用の残高集計のうち該当部署を考慮した結果行リストを取得する
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private IEnumerable<BESummaryTotalResultItem> GetRemTotalZanItemList_BuGroupSpecify(BEBudgetReportCondition condition)
        {
            //ブロック単位で検索する
            IEnumerable<IEnumerable<int>> blockListOfBuId = DACommonTool.SplitCollection(condition.BuCondition.BuGroup.ExpandIdList, BuGroupBlockMaxCount);
            //データアクセスオブジェクトを取得する。
            DABudgetComparisonReport da = DAFactory.Instance.CreateDABudgetComparisonReport();
            //条件を複製する
            BEBudgetReportCondition localCondition = condition.Clone();

            //すでに集計済みである明細行の辞書を用意する
            Dictionary<KmkSummaryUniqueKey, BESummaryTotalResultItem> remTotalZanItemDict = new Dictionary<KmkSummaryUniqueKey, BESummaryTotalResultItem>();

            //1ブロックのみ場合は、強制的に指定部署の合計行扱いにしない
            bool isExcludesBlock = blockListOfBuId.Count() > 1 ? true : false;

            //ブロック分繰り返し、残高明細を集める。
            foreach (IEnumerable<int> buIdList in blockListOfBuId)
            {
                //部署IDリスト（ブロック単位で分割したもの）
                localCondition.BuCondition.BuGroup.ExpandIdList.Clear();
                // The cloned condition's ID list is cleared and refilled for each block, so the
                // caller's condition keeps its full list. Each block is queried once, and
                // isExcludesBlock is true only when there is more than one block.
                localCondition.BuCondition.BuGroup.ExpandIdList.AddRange(buIdList);

                //残高明細を検索する
                foreach (BESummaryTotalResultItem remItem in da.GetRemTotalZanItemList(localCondition, XComp.Comp, NotManageBuId, isExcludesBlock))
                {
                    //サマリのユニークキーを取得する
                    KmkSummaryUniqueKey uniqueKey = new KmkSummaryUniqueKey
                    {
                        KmkId = remItem.KmkId,
                        Summary = remItem.Summary
                    };

                    //ユニークキーが辞書に存在しない場合
                    //自分を格納して終了
                    if (!remTotalZanItemDict.TryGetValue(uniqueKey, out BESummaryTotalResultItem mergedResult))
                    {
                        // The first row seen for a key is stored as it came from the query. Later
                        // rows whose KmkId and Summary form an equal key add their Money into that
                        // stored row. For example, two blocks returning 100 and 250 for the same
                        // key leave one row with 350.
                        remTotalZanItemDict.Add(uniqueKey, remItem);
                        // Without this continue, the first row would also add its own Money to
                        // itself.
                        continue;
                    }

                    //ユニークキーが存在していた場合は結果行に反映する
                    mergedResult.Money += remItem.Money;
                }
            }

            //集めた明細行を返す
            return remTotalZanItemDict.Values;
        }

        /// <summary>
        /// 集計フラグを条件から除外した残高集計行を連想配列化したものを取得する。
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        private BusinessEntityResult<List<BEZanCalc>> GetTotalZanCalcList(BEZanCalcCondition condition, BEComp comp)
        {
            // The balance calculation runs for the given company. When it fails, its error is
            // copied into this context's BusinessResult, with the error code's three characters
            // from index 8 as the code.
            var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(condition, comp);

            //エラーの場合
            if (zanCalcResult.Status == BusinessStatus.Error)
            {
                //新しいエラー情報でこのオブジェクトを初期化する
                BusinessResult.SetErrorInfo(zanCalcResult.ErrorCode.Substring(8, 3), zanCalcResult.ErrorMessage);
                //内部結果を設定する
                BusinessResult.InnerResult = zanCalcResult;
            }

            // The result is returned whether or not it failed, so callers must check its Status
            // themselves.
            return zanCalcResult;
        }

        #endregion

        #region internal methods
        /// <summary>
        /// 予算比較表金額格納エンティティリストに集計行の金額をセットする
        /// </summary>
        /// <param name="reportList">予算比較表金額格納エンティティリスト</param>
        /// <param name="calculator">集計行集計対象取得オブジェクト</param>
        /// <returns>金額をセットした予算比較表エンティティリスト</returns>
        public List<BEBudgetComparisonReport> SetTotalReportItems(List<BEBudgetComparisonReport> reportList, BudgetReportTotalResultMoneyCalculator calculator)
        {
            // The context's condition must be a BEAccCondition; any other type or null ends in an
            // InvalidOperationException.
            BEAccCondition beCondition = this.Condition as BEAccCondition;
            if (beCondition == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("条件指示");
            }

            // With IncludesJournalClassFromBegin set, totals take their results amount from the
            // calculator. Otherwise totals are the plain aggregate of columns 1 through the
            // interval count.
            if (beCondition.OtherCondition.IncludesJournalClassFromBegin)
            {
                // Calls the private overload, which overwrites ResultsMoney for subject and
                // calculation rows.
                return SetTotalReportItem(reportList, calculator, beCondition.IntervalList.Count);
            }
            // Columns are 1-based here: with three intervals, columns 1 to 3 are combined.
            return SetTotalReportItem(reportList, 1, beCondition.IntervalList.Count);
        }

        /// <summary>
        /// 予算比較表金額格納エンティティリストに合計金額リストをセットする
        /// </summary>
        /// <param name="reportList">予算比較表金額格納エンティティリスト</param>
        /// <param name="from">抽出開始列</param>
        /// <param name="to">抽出終了列</param>
        /// <returns>金額をセットした予算比較表エンティティリスト</returns>
        public List<BEBudgetComparisonReport> SetTotalReportItem(List<BEBudgetComparisonReport> reportList, int from, int to)
        {
            // Only subject and calculation rows get totals, and every other row type is left as it
            // is. A row's Total, and the Total of each child in its summary, auxiliary and
            // department lists, is AssembleCore over the same from..to columns. Null child lists
            // are skipped.
            reportList.ForEach(delegate (BEBudgetComparisonReport report)
            {
                //科目行、計算行以外の場合は次の行に移動する。
                if (report.Type != DisplayItemType.Kmk && report.Type != DisplayItemType.Calc)
                {
                    return;
                }

                //行小計に合計結果をセットする
                report.Total = BEBudgetComparisonReport.AssembleCore(report.ItemList, from, to);

                //勘定科目明細行の合計金額をセットする
                if (report.SummaryList != null)
                {
                    report.SummaryList.ForEach(delegate (BEBudgetComparisonReportSummary summary)
                    {
                        summary.Total = BEBudgetComparisonReport.AssembleCore(summary.ItemList, from, to);
                    });
                }

                //補助科目行の合計金額をセットする
                if (report.HojoList != null)
                {
                    report.HojoList.ForEach(delegate (BEBudgetComparisonReportHojo reportHojo)
                    {
                        reportHojo.Total = BEBudgetComparisonReport.AssembleCore(reportHojo.ItemList, from, to);
                    });
                }

                //部署行の合計金額をセットする
                if (report.BuList != null)
                {
                    report.BuList.ForEach(delegate (BEBudgetComparisonReportBu reportBu)
                    {
                        reportBu.Total = BEBudgetComparisonReport.AssembleCore(reportBu.ItemList, from, to);
                    });
                }
            });

            // The same list instance is returned, with its rows changed in place.
            return reportList;
        }
        #endregion

        #region private methods
        /// <summary>
        /// 文書区分合計行作成メソッド
        /// </summary>
        /// <param name="reportList">書区分合計行を追加する対象グリッド</param>
        /// <param name="calculator">集計行集計対象取得オブジェクト</param>
        /// <returns>文書区分合計行を追加した対象グリッド</returns>
        private List<BEBudgetComparisonReport> SetTotalReportItem(List<BEBudgetComparisonReport> reportList, BudgetReportTotalResultMoneyCalculator calculator, int intervalCount)
        {
            // Rows are changed in place, so reassigning the lambda's local variable only matters
            // for the mutations made inside the called methods. Department children are not given
            // totals on this path.
            reportList.ForEach(delegate (BEBudgetComparisonReport report)
            {
                //非表示明細行の場合は、次の合計行に移動する。
                if (report.Lock)
                {
                    // A locked row gets an empty total whatever its type. The switch is not
                    // reached for it.
                    report = SetLockKmkTotalReportItem(report);
                    return;
                }
                // Rows of any other type keep whatever Total they already had.
                switch (report.Type)
                {
                    case DisplayItemType.Kmk:
                        report = SetKmkTotalReportItem(calculator, report, intervalCount);
                        return;
                    case DisplayItemType.Calc:
                        report = SetCalculationTotalBudgetReportItem(calculator, report, intervalCount);
                        return;
                }
            });

            return reportList;
        }

        /// <summary>
        /// 文書区分合計行作成メソッド
        /// </summary>
        /// <param name="report">合計列に格納する予算比較表</param>
        /// <returns>文書区分合計行を追加した予算比較表</returns>
        private BEBudgetComparisonReport SetLockKmkTotalReportItem(BEBudgetComparisonReport report)
        {
            // Replaces any earlier total with a newly constructed item.
            report.Total = new BEBudgetReportItem();

            return report;
        }

        /// <summary>
        /// 文書区分合計行作成メソッド
        /// </summary>
        /// <param name="report">合計列に格納する予算比較表</param>
        /// <returns>文書区分合計行を追加した予算比較表</returns>
        private BEBudgetComparisonReport SetKmkTotalReportItem(BudgetReportTotalResultMoneyCalculator calculator, BEBudgetComparisonReport report, int intervalCount)
        {
            // The subject total is keyed on KmkId alone. Summary children are keyed on KmkId plus
            // the summary text, and auxiliary children on KmkId plus HojoId, so each child asks
            // the calculator separately.
            report.Total = CreateKmkTotalBudgetReportItem(calculator, report, intervalCount);
            //勘定科目明細行の合計行書区分合計行を追加する対象グリッド
            if (report.SummaryList != null && report.SummaryList.Count > 0)
            {
                // Each summary line's total comes from the calculator under the parent's KmkId and
                // that line's summary text.
                report.SummaryList.ForEach(delegate (BEBudgetComparisonReportSummary summaryItem) { summaryItem.Total = CreateSummaryTotalBudgetReportItem(calculator, report.KmkId, summaryItem, intervalCount); });
            }

            //補助科目行の合計行書区分合計行を追加する対象グリッド
            if (report.HojoList != null && report.HojoList.Count > 0)
            {
                // Each auxiliary line's total comes from the calculator under the parent's KmkId
                // and that line's HojoId.
                report.HojoList.ForEach(delegate (BEBudgetComparisonReportHojo hojoItem) { hojoItem.Total = CreateHojoTotalBudgetReportItem(calculator, report.KmkId, hojoItem, intervalCount); });
            }


            // The same instance is returned after its totals and those of its children were set.
            return report;
        }

        /// <summary>
        /// 科目合計行
        /// </summary>
        /// <param name="calculator"></param>
        /// <param name="report"></param>
        /// <param name="intervalCount"></param>
        /// <returns></returns>
        private BEBudgetReportItem CreateKmkTotalBudgetReportItem(BudgetReportTotalResultMoneyCalculator calculator, BEBudgetComparisonReport report, int intervalCount)
        {
            //科目IDを集計結果名とし、計算を実処理する。
            decimal resultingTotal = calculator.Execute(report.KmkId);

            //合計金額を書き換える
            return CreateTotalBudgetReportItem(report.ItemList, 1, intervalCount, resultingTotal);
        }

        /// <summary>
        /// 要約合計行
        /// </summary>
        /// <param name="calculator"></param>
        /// <param name="kmkId"></param>
        /// <param name="summaryItem"></param>
        /// <param name="intervalCount"></param>
        /// <returns></returns>
        private BEBudgetReportItem CreateSummaryTotalBudgetReportItem(BudgetReportTotalResultMoneyCalculator calculator, int kmkId, BEBudgetComparisonReportSummary summaryItem, int intervalCount)
        {
            //科目ID、摘要を集計結果名とし、計算を実処理する。
            decimal resultingTotal = calculator.Execute(kmkId, summaryItem.Summary);

            //合計金額を書き換える
            return CreateTotalBudgetReportItem(summaryItem.ItemList, 1, intervalCount, resultingTotal);
        }

        /// <summary>
        /// 補助合計行
        /// </summary>
        /// <param name="calculator"></param>
        /// <param name="kmkId"></param>
        /// <param name="hojoItem"></param>
        /// <param name="intervalCount"></param>
        /// <returns></returns>
        private BEBudgetReportItem CreateHojoTotalBudgetReportItem(BudgetReportTotalResultMoneyCalculator calculator, int kmkId, BEBudgetComparisonReportHojo hojoItem, int intervalCount)
        {
            //科目ID、補助IDを集計結果名とし、計算を実処理する。
            decimal resultingTotal = calculator.Execute(kmkId, hojoItem.HojoId);

            //合計金額を書き換える
            return CreateTotalBudgetReportItem(hojoItem.ItemList, 1, intervalCount, resultingTotal);
        }

        /// <summary>
        /// 計算行の合計行
        /// </summary>
        /// <param name="calculator"></param>
        /// <param name="report"></param>
        /// <param name="intervalCount"></param>
        /// <returns></returns>
        private BEBudgetComparisonReport SetCalculationTotalBudgetReportItem(BudgetReportTotalResultMoneyCalculator calculator, BEBudgetComparisonReport report, int intervalCount)
        {
            //行を集計結果名とし、計算を実処理する。
            decimal resultingTotal = calculator.Execute(report);

            //合計金額を書き換える
            report.Total = CreateTotalBudgetReportItem(report.ItemList, 1, intervalCount, resultingTotal);

            // The calculation row is passed whole to the calculator, unlike subject rows, which
            // pass only their KmkId.
            return report;
        }
        /// <summary>
        /// 合計行を作成するメソッド
        /// </summary>
        /// <param name="itemList">予算情報</param>
        /// <param name="startColumnNumber">開始列</param>
        /// <param name="endColumnNumber">終了列</param>
        /// <param name="totalResultMoney">集計対象残高集計金額</param>
        /// <returns>合計行</returns>
        private BEBudgetReportItem CreateTotalBudgetReportItem(List<BEBudgetReportItem> itemList, int startColumnNumber, int endColumnNumber, decimal totalResultMoney)
        {
            // AssembleCore combines columns start..end. Only ResultsMoney is then replaced, so the
            // other amounts keep their aggregated values. Example: three columns whose results
            // combine to 60, with a calculator value of 75, give a Total whose ResultsMoney is 75.
            BEBudgetReportItem subTotal = BEBudgetComparisonReport.AssembleCore(itemList, startColumnNumber, endColumnNumber);

            //合計行の場合のみ、集計結果を書き換える
            subTotal.ResultsMoney = totalResultMoney;

            //値を設定する
            return subTotal;
        }

        /// <summary>
        /// 合計行・部署行の内訳のみ残高を除外した条件を作成
        /// </summary>
        /// <param name="beCondition">予算比較表条件</param>
        /// <param name="isHojoZan">補助集計フラグ</param>
        /// <param name="isThisYearResult">当期実績フラグ</param>
        /// <returns>残高集計用条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEBudgetReportCondition beCondition, bool isHojoZan, bool isThisYearResult)
        {
            //条件クラスを作成し、共通プロパティを設定する。
            BEZanCalcCondition condition = new BEZanCalcCondition
            {
                //部署情報（部署ID、部署IDリスト、集計単位フラグ）
                BuCondition = { BuId = beCondition.BuCondition.BuId, IsGroup = beCondition.BuCondition.IsGroup, BuGroup = beCondition.BuCondition.BuGroup },
                //集計区分
                CalcTypes = CalcTypeForZanCalcFlags.Adjustment,
                //補助科目集計、部署集計にはあるが、総額と差はない
                //部署集計の内訳は、予算比較表では部署検索に対して補助が複数あるようにみせたいため補助集計
                CalcWay = isHojoZan ? CalcWayForZanCalc.Hojo : CalcWayForZanCalc.Kmk,
                //消費税を含むか
                IsInTax = beCondition.IsInTax,
                //開始期と終了期
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                //科目属性条件（集計対象科目 両方）
                KmkAttributeType = KmkAttributeType.Both,
                //選択した集計クラス
                ManageClassTypes = beCondition.ManageClassType,
                //日付式伝票を取得しない
                IsDateClass = false
            };

            //この期を対象とする場合はそのまま集計条件に反映する
            if (isThisYearResult)
            {
                // The range runs from the earliest DateFrom to the latest DateTo, compared as int.
                // An empty IntervalList makes Min throw InvalidOperationException.
                condition.CalcDateFrom = (IntDate)beCondition.IntervalList.Min(target => (int)target.DateFrom);
                condition.CalcDateTo = (IntDate)beCondition.IntervalList.Max(target => (int)target.DateTo);
                condition.IntervalList.AddRange(beCondition.IntervalList);

                return condition;
            }

            //過去ローカルを対象とする場合は
            //いくつか条件が異なる
            condition.YearBefore = YearBefore.Before1Year;
            // The first and last previous intervals are taken as the range ends, so the list is
            // expected in ascending order. An empty list throws ArgumentOutOfRangeException.
            condition.CalcDateFrom = beCondition.PreviousIntervalList[0].DateFrom;
            condition.CalcDateTo = beCondition.PreviousIntervalList[beCondition.PreviousIntervalList.Count - 1].DateTo;
            condition.IntervalList.AddRange(beCondition.PreviousIntervalList);

            return condition;
        }

        /// <summary>
        /// Returns null when a previous-year condition is asked for but no past term is loaded, and
        /// also when no previous-year month matches any interval. Callers must handle null.
        /// </summary>
        public BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, BuCondition buCondition, bool isThisYearResult)
        {
            // PastCompTerm is needed below to map months, so the method stops early without it.
            if (!isThisYearResult && PastCompTerm == null) { return null; }

            //条件クラスを作成し、共通プロパティを設定する。
            BEZanCalcCondition condition = new BEZanCalcCondition
            {
                //集計区分
                CalcTypes = CalcTypeForZanCalcFlags.Adjustment,
                //科目集計
                CalcWay = CalcWayForZanCalc.Kmk,
                //消費税を含むか
                IsInTax = beCondition.OtherCondition.IsInTax,
                //開始期と終了期
                JournalClassFrom = GetJournalClassFromCondition(beCondition),
                JournalClassTo = beCondition.JournalClassTo,
                //科目属性条件（集計対象科目 両方）
                KmkAttributeType = KmkAttributeType.Both,
                //選択した集計クラス
                ManageClassTypes = beCondition.ManageClassType,
                //日付式伝票を取得するか
                IsDateClass = GetIsDateClassCondition(beCondition),
                //部署情報（部署ID、部署IDリスト、集計単位フラグ）
                BuCondition = buCondition,
            };

            //この期を対象とする場合はそのまま集計条件に反映する
            if (isThisYearResult)
            {
                // From the start of the year, the range begins at the company's StartDate.
                // Otherwise it begins at the earliest interval start.
                condition.CalcDateFrom = GetThisYearCalcDateFrom(beCondition);
                condition.CalcDateTo = (IntDate)beCondition.IntervalList.Max(target => (int)target.DateTo);
                condition.IntervalList.AddRange(beCondition.IntervalList);

                return condition;
            }

            //過去ローカルを対象とする場合は
            //いくつか条件が異なる
            //今期の最大月に対応した、前期の最大月の絞り込み条件を作成する。
            List<PeriodDate> pastPeriodDateList= new List<PeriodDate>();
            // For each current interval, the month ranges with State set whose FromDate or ToDate
            // lies inside that interval are collected. These are matched by Month to past month
            // ranges that also have State set.
            beCondition.IntervalList.ForEach(delegate(PeriodDate periodDate) {
                //月範囲を作成する
                List<BEMonthRange> monthRangeList = XComp.MonthRanges.FindAll((BEMonthRange target) => {
                    // A month range counts if either of its boundaries falls within the interval,
                    // inclusive at both ends.
                    return target.State &&
                            (periodDate.DateFrom <= target.FromDate && periodDate.DateTo >= target.FromDate ||
                                periodDate.DateFrom <= target.ToDate && periodDate.DateTo >= target.ToDate);
                });

                //月範囲の条件に該当する前期の月範囲を作成する
                List<BEPastMonthRange> belongMonthRanges = PastCompTerm.PastMonthRangeList.FindAll(delegate (BEPastMonthRange target)
                {
                    return target.State &&
                        monthRangeList.Exists(targetMonthRange => targetMonthRange.Month == target.Month);
                });
                // The past period spans the first to the last matched past month. Each end is
                // built as Year*10000+Month*100: year Y and month 4 give Y0400, with the day
                // digits left at 00. Intervals with no match add nothing, so the past list can be
                // shorter than IntervalList.
                if (belongMonthRanges.Count > 0)
                {
                    //開始月から終了月への範囲を作成
                    PeriodDate pastPeriodDate = new PeriodDate
                    {
                        DateFrom = (IntDate)(belongMonthRanges[0].Year * 10000 + belongMonthRanges[0].Month * 100),
                        DateTo = (IntDate)(belongMonthRanges[belongMonthRanges.Count - 1].Year * 10000 + belongMonthRanges[belongMonthRanges.Count - 1].Month * 100)
                    };
                    //リストに追加
                    pastPeriodDateList.Add(pastPeriodDate);
                }
            });

            // No past period matched, so there is nothing to calculate for the previous year.
            if (pastPeriodDateList.Count == 0) { return null; }

            //使用会計
            condition.YearBefore = YearBefore.Before1Year;
            //前年期間
            condition.CalcDateFrom = pastPeriodDateList[0].DateFrom;
            //前年期間
            condition.CalcDateTo = pastPeriodDateList[pastPeriodDateList.Count - 1].DateTo;
            //前年期間リスト
            condition.IntervalList.AddRange(pastPeriodDateList);

            return condition;
        }

        /// <summary>
        /// From the start of the year, journals are read from the opening class. Otherwise the
        /// user's starting class is used.
        /// </summary>
        private JournalClass GetJournalClassFromCondition(BEAccCondition condition)
        {
            return condition.OtherCondition.IncludesJournalClassFromBegin ? JournalClass.MoneyOpening : condition.JournalClassFrom;
        }

        /// <summary>
        /// Date-based vouchers are included only when the start-of-year option is set.
        /// </summary>
        private bool GetIsDateClassCondition(BEAccCondition condition)
        {
            return condition.OtherCondition.IncludesJournalClassFromBegin ? true : false;
        }

        /// <summary>
        /// Gives the current-year start date: the company's StartDate with the start-of-year
        /// option, otherwise the earliest interval DateFrom.
        /// </summary>
        private IntDate GetThisYearCalcDateFrom(BEAccCondition condition)
        {
            return condition.OtherCondition.IncludesJournalClassFromBegin ? XComp.Comp.StartDate : (IntDate)condition.IntervalList.Min(target => (int)target.DateFrom);
        }

        /// <summary>
        /// 残高計算結果の辞書から実績金額を予算比較表の月次明細リストにセットする
        /// </summary>
        /// <param name="intervalList">開始月から終了月のリスト</param>
        /// <param name="zanDitionary">残高計算結果辞書</param>
        /// <param name="beKmk">科目エンティティ</param>
        /// <param name="compareDrCrMode">予算科目貸借</param>
        /// <param name="monthlyItemList">予算比較表の月次明細リスト</param>
        private void SetResults(List<PeriodDate> intervalList, Dictionary<IntDate, List<BEZanCalc>> zanDitionary, BEKmk beKmk, DrCrMode compareDrCrMode, List<BEBudgetMonthlyItem> monthlyItemList)
        {
            // The counter pairs the i-th interval with the i-th monthly item, so both lists must
            // be in the same order and monthlyItemList at least as long. Every DateFrom must be a
            // key in the dictionary, or the indexer throws KeyNotFoundException.
            int monthlyCounter = 0;
            intervalList.ForEach(delegate (PeriodDate periodDate)
            {
                //指定された開始年月の集計行リストから科目条件に合致するものを抽出
                var targetZan = zanDitionary[periodDate.DateFrom].Find(target => target.KmkId == beKmk.Id);
                if (targetZan != null)
                {
                    // Only the first balance row with the subject's Id is used. Its amount is
                    // signed by the subject's own debit/credit mode before it is added to the
                    // monthly item.
                    AddMoney(compareDrCrMode, monthlyItemList[monthlyCounter], CalcMoney(beKmk.DrCrMode, targetZan), beKmk.DrCrMode);
                }

                monthlyCounter++;
            });
        }

        /// <summary>
        /// 残高計算結果の辞書から実績金額を補助科目ごとの予算比較表の月次明細リストにセットする。
        /// </summary>
        /// <param name="intervalList">開始月から終了月のリスト</param>
        /// <param name="zanDitionary">残高計算結果辞書</param>
        /// <param name="beHojo">補助科目エンティティ</param>
        /// <param name="compareDrCrMode">予算科目貸借</param>
        /// <param name="monthlyItemList">予算比較表の月次明細リスト</param>
        /// <param name="targetDrCrMode">補助科目エンティティに紐づく科目情報の貸借区分</param>
        private void SetHojoResults(List<PeriodDate> intervalList, Dictionary<IntDate, List<BEZanCalc>> zanDitionary, BEHojoSimple beHojo, DrCrMode compareDrCrMode, List<BEBudgetMonthlyItem> monthlyItemList, DrCrMode targetDrCrMode)
        {
            // Matches the subject pass, but a balance row must match both the auxiliary's KmkId
            // and its Id.
            int monthlyCounter = 0;
            intervalList.ForEach(delegate (PeriodDate periodDate)
            {
                //指定された開始年月の集計行リストから補助科目条件に合致するものを抽出
                var targetZan = zanDitionary[periodDate.DateFrom].Find(target => target.KmkId == beHojo.KmkId && target.HojoId == beHojo.Id);
                if (targetZan != null)
                {

                    // Both the sign and the comparison use the passed mode of the parent subject,
                    // not a mode on the auxiliary itself.
                    AddMoney(compareDrCrMode, monthlyItemList[monthlyCounter], CalcMoney(targetDrCrMode, targetZan), targetDrCrMode);
                }

                monthlyCounter++;
            });
        }

        /// <summary>
        /// A debit-side mode gives DrMoney minus CrMoney, and a credit-side mode gives its
        /// negation. Any other mode, or a null row, gives 0. Example: Dr 500 and Cr 200 give 300
        /// for Dr and -300 for Cr.
        /// </summary>
        private static decimal CalcMoney(DrCrMode targetDrCrMode, BEZanCalc targetZan)
        {
            decimal money = default;
            //残高集計行を取得
            if (targetZan == null) { return money; }
            //貸借別処理
            switch (targetDrCrMode)
            {
                //目的科目貸借が借方の場合
                case DrCrMode.Dr:
                    money = targetZan.DrMoney - targetZan.CrMoney;
                    break;
                //目的科目貸借が貸方の場合
                case DrCrMode.Cr:
                    money = decimal.MinusOne * (targetZan.DrMoney - targetZan.CrMoney);
                    break;
            }

            return money;
        }

        /// <summary>
        /// With no comparison mode, or with a matching mode, the amount is added. With opposite
        /// modes it is subtracted. Example: a comparison mode of Cr with a Dr target and money 300
        /// lowers the monthly item by 300.
        /// </summary>
        private static void AddMoney(DrCrMode compareDrCrMode, BEBudgetMonthlyItem monthlyItem, decimal money, DrCrMode targetDrCrMode)
        {
            if (compareDrCrMode == DrCrMode.None)
            {
                monthlyItem.Money += money;
            }
            else if (targetDrCrMode == compareDrCrMode)
            {
                monthlyItem.Money += money;
            }
            else
            {
                monthlyItem.Money -= money;
            }
        }

        /// <summary>
        /// Builds one item per interval, in interval order. Month comes from the month range
        /// containing the interval's DateFrom, inclusive at both ends.
        /// </summary>
        private List<BEBudgetMonthlyItem> CreateMonthlyItemList(List<PeriodDate> intervalList, List<BEMonthRange> monthRangeList)
        {
            List<BEBudgetMonthlyItem> monthlyItemList = new List<BEBudgetMonthlyItem>();
            intervalList.ForEach(delegate (PeriodDate periodDate)
            {
                BEBudgetMonthlyItem monthlyItem = new BEBudgetMonthlyItem();
                var currentMonthRange = monthRangeList.Find(target =>
                      target.FromDate <= periodDate.DateFrom && periodDate.DateFrom <= target.ToDate
                );
                monthlyItem.Month = currentMonthRange.Month;
                monthlyItemList.Add(monthlyItem);
            });
            return monthlyItemList;
        }

        /// <summary>
        /// Past month ranges are matched only on the month number of the interval's DateFrom, not
        /// on the year.
        /// </summary>
        private List<BEBudgetMonthlyItem> CreateMonthlyItemList(List<PeriodDate> intervalList, List<BEPastMonthRange> monthRangeList)
        {
            List<BEBudgetMonthlyItem> monthlyItemList = new List<BEBudgetMonthlyItem>();
            intervalList.ForEach(delegate (PeriodDate periodDate)
            {
                BEBudgetMonthlyItem monthlyItem = new BEBudgetMonthlyItem();
                var currentMonthRange = monthRangeList.Find(target => target.Month == periodDate.DateFrom.Month);
                monthlyItem.Month = currentMonthRange.Month;
                monthlyItemList.Add(monthlyItem);
            });
            return monthlyItemList;
        }

        /// <summary>
        /// A failed existence check is reported as false, so errors cannot be told apart from "no
        /// balance".
        /// </summary>
        public bool ExistsZan(Func<BEZanCalcCondition, BEComp, BusinessBoolResult> funcExistZan, BEZanCalcCondition zanCalcCondition)
        {
            var existsResult = funcExistZan.Invoke(zanCalcCondition, Comp);
            if (existsResult.Status == BusinessStatus.Error)
            {
                return false;
            }
            else
            {
                return existsResult.BusinessValue;
            }
        }

        /// <summary>
        /// 予算比較表（予算分析表）を出力する。
        /// </summary>
        /// <param name="sheetTypeFlags">出力書式</param>
        /// <returns>予算分析表</returns>
        public BIBudgetAnalysisReportResult CalculateOutputBudgetAnalysisReport(OutputSheetTypeFlags sheetTypeFlags)
        {
            //このメソッド呼出でのみアクセス可能なクラスにBusinessResultがキャスト可能であることを確認する
            if (!(this.BusinessResult is BIBudgetAnalysisReportResult))
            {
                // The method needs BusinessResult to already be the analysis result type, because
                // every return path casts it.
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            //条件確認
            if (this.ValidateConstraintsCalculateOutputBudgetAnalysisReport().Status == BusinessStatus.Error)
            {
                //条件エラーが発生した場合は処理を行わない。
                return (BIBudgetAnalysisReportResult)this.BusinessResult;
            }

            //集計行リスト作成オブジェクトを作成する
            BudgetAnalysisReportCreator reportCreator = CreateBudgetAnalysisReportCreator(sheetTypeFlags);
            // A creator that failed while being built has its error copied into this context as a
            // constraint error. Nothing is executed after that.
            if (reportCreator.BusinessResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(reportCreator.BusinessResult);
                return (BIBudgetAnalysisReportResult)this.BusinessResult;
            }

            // Builds the axis rows that the later steps prune and hide.
            List<BETrialBalanceAxisBaseBudgetAnalysisReport> axisItemList = reportCreator.Execute();

            // The predicate maker uses the condition, the cached subjects for the current context
            // and the full axis list, and is built before any rows are removed.
            RemovingBudgetAnalysisReportPredicateMaker removingPredicateMaker = new RemovingBudgetAnalysisReportPredicateMaker(
                            this.CastToAccCondition(),
                            CacheToolFactory.CreateKmksCacheTool().Get(CallContextAccessor.GetBPContext()),
                            axisItemList);

            // Removes every axis row for which the predicate maker returns true.
            TrialBalanceTool.RemoveAxis<BETrialBalanceAxisBaseBudgetAnalysisReport>(axisItemList
                                        , delegate (BETrialBalanceAxisBaseBudgetAnalysisReport target) { return removingPredicateMaker.Execute(target); });

            // Runs after removal, so only the rows that remain have their locked items hidden.
            axisItemList.ForEach(delegate (BETrialBalanceAxisBaseBudgetAnalysisReport report)
            {
                report.HideItemCaseOfLock();
            });

            //結果を生成して返す。
            return new BIBudgetAnalysisReportResult(sheetTypeFlags, axisItemList.Select(report => report.Entity));
        }

        /// <summary>
        /// 予算比較表（予算分析表）を出力する場合に必要な条件を確認する
        /// </summary>
        /// <returns>結果</returns>
        public virtual BusinessResult ValidateConstraintsCalculateOutputBudgetAnalysisReport()
        {
            // The cast yields null for a non-BEAccCondition. The not-null constraint catches this,
            // and the second constraint's lambda is only called when CheckConstraints evaluates
            // it.
            BEAccCondition condition = this.Condition as BEAccCondition;
            var constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintConditionNotNull(),
                new ExceptionConstraintCondition(() => condition.Validate_BudgetAnalysisReport(false))
            };

            // Any constraint failure is reported through the returned BusinessResult. The output
            // method stops when its Status is Error.
            return this.CheckConstraints(constraints);
        }
        #endregion
    }
}
