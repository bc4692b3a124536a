/*
 * Builds the rows of a budget comparison report: one row per account with its sub-account and
 * remark rows, plus aggregate rows and a department-level merge. An account row starts from its
 * stored budget entry, or from a fresh one. It then receives this-year and prior-year balances
 * when the condition asks for them. Child accounts are folded in when the axis aggregates them,
 * and a total row is appended to non-empty remark and sub-account lists. Amounts from a child are
 * combined with or sign-adjusted for the parent according to whether their debit/credit modes
 * differ. Every step reads shared settings from ReportCreatorInfo: condition flags, interval
 * lists, balance dictionaries and collation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    partial class BCBudgetComparisonReportMethodContext
    {
        #region 科目　予算情報を作成

        /// <summary>
        /// 勘定科目　予算情報を作成
        /// </summary>
        /// <param name="budgetReportDict">予算表情報（科目）のディック</param>
        /// <param name="beAxis">試算表データ軸情報</param>
        /// <param name="hojosLookupByKmk">補助情報を取得するルックアップ</param>
        /// <returns>勘定科目　予算情報</returns>
        /// <remarks>
        /// 与えられた予算表科目の勘定科目の予算情報を、共通的な情報を基に生成し、データベースの値で更新する
        /// </remarks>
        private BEBudgetReport CreateKmkRow(Dictionary<int, BEBudgetReport> budgetReportDict, BETrialBalanceAxis beAxis, ILookup<int, BEHojoSimple> hojosLookupByKmk)
        {
            // The base row may be the very object stored in budgetReportDict for this account, so
            // every later step mutates that stored entry in place.
            var report = this.CreateKmkRowBase(budgetReportDict, beAxis.Kmk, hojosLookupByKmk);
            if (this.ReportCreatorInfo.Condition.IsDateZan)
            {
                // The account's own balances pass DrCrMode.None as the target mode, whereas child
                // balances added later pass the parent's mode.
                this.SetResults(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearZanDict, report.Kmk, DrCrMode.None, report.ThisYearResult);

                // Sub-account rows built by GetHojoRowList already own a fresh ThisYearResult list
                // whenever IsDateZan is set, so SetHojoResults has somewhere to write.
                report.Hojo.ForEach(hojoMonthlyItem =>
                    this.SetHojoResults(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearHojoZanDict, hojoMonthlyItem.Hojo, DrCrMode.None, hojoMonthlyItem.ThisYearResult, report.Kmk.DrCrMode));
            }

            if (this.ReportCreatorInfo.Condition.IsPastZan)
            {
                this.SetResults(this.ReportCreatorInfo.Condition.PreviousIntervalList, this.ReportCreatorInfo.PrevYearZanDict, report.Kmk, DrCrMode.None, report.PreviousYearResult);

                // With IsOnlyKmkPastZan set, prior-year balances are filled at account level only,
                // and sub-account PreviousYearResult lists stay as freshly created lists.
                if (!this.ReportCreatorInfo.Condition.IsOnlyKmkPastZan)
                {
                    report.Hojo.ForEach(hojoMonthlyItem =>
                        this.SetHojoResults(this.ReportCreatorInfo.Condition.PreviousIntervalList, this.ReportCreatorInfo.PrevYearHojoZanDict, hojoMonthlyItem.Hojo, DrCrMode.None, hojoMonthlyItem.PreviousYearResult, report.Kmk.DrCrMode));
                }
            }

            // Children are folded in after the parent's own balances are set, so child amounts
            // accumulate on top of them.
            if (beAxis.CalcWay == CalcWay.AggregationOfChildKmk)
            {
                this.AddWithChildKmkData(report, beAxis, budgetReportDict, hojosLookupByKmk);
            }

            // The total remark row is appended only after child remarks are merged, so it never
            // takes part in the Summary matching. Every row, including the new total, then gets a
            // fresh empty Total, which discards any Total carried over from a stored entry.
            if (report.Rem.Count > 0)
            {
                report.Rem.Add(new BEBudgetRemMonthlyItem() { Type = DataType.Total, MonthlyItem = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList), Total = new BEBudgetMonthlyItem() });
                report.Rem.ForEach(target => target.Total = new BEBudgetMonthlyItem());
            }

            if (report.Hojo.Count > 0)
            {
                // Sorting by code under the report collation happens before the total row is
                // added, which keeps the total last.
                report.Hojo.Sort((item1, item2) => StringTool.Compare(item1.Hojo.Code, item2.Hojo.Code, this.ReportCreatorInfo.Collation));
                report.Hojo.Add(new BEBudgetHojoMonthlyItem() { Type = DataType.Total, MonthlyItem = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList), Total = new BEBudgetMonthlyItem() });
                report.Hojo.ForEach(target => target.Total = new BEBudgetMonthlyItem());
            }

            return report;
        }

        /// <summary>
        /// 勘定科目　予算情報を作成（予算表科目に依存しない勘定科目情報を含む）
        /// </summary>
        /// <param name="budgetReportDict">予算表情報（科目）のディック</param>
        /// <param name="kmk">勘定科目情報</param>
        /// <param name="hojosLookupByKmk">補助情報を取得するルックアップ</param>
        /// <returns>
        /// 勘定科目　予算情報
        /// </returns>
        private BEBudgetReport CreateKmkRowBase(Dictionary<int, BEBudgetReport> budgetReportDict, BEKmk kmk, ILookup<int, BEHojoSimple> hojosLookupByKmk)
        {
            BEBudgetReport report = null;
            // A miss creates a row with only BudgetType and KmkId set; the remaining fields are
            // filled below.
            if (!(budgetReportDict.TryGetValue(kmk.Id, out report)))
            {
                report = new BEBudgetReport()
                {
                    BudgetType = this.ReportCreatorInfo.Condition.BudgetType,
                    KmkId = kmk.Id
                };
            }

            // 予算列情報
            if (report.MonthlyItem == null || report.MonthlyItem.Count == 0)
            {
                report.MonthlyItem = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList);
            }
            // 当年残
            if (this.ReportCreatorInfo.Condition.IsDateZan)
            {
                // Result lists are rebuilt even for a stored entry, so balances from an earlier
                // call never carry over.
                report.ThisYearResult = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList);
            }
            // 前年残
            if (this.ReportCreatorInfo.Condition.IsPastZan)
            {
                report.PreviousYearResult = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.PreviousIntervalList, this.ReportCreatorInfo.PrevYearMonthRangeList);
            }

            // Kmk is assigned here because later steps read report.Kmk.DrCrMode and report.Kmk.Id.
            report.Kmk = kmk;
            report.Total = new BEBudgetMonthlyItem();
            // When IsManagementHojo is false, report.Hojo stays as it came from the stored entry
            // or the constructor.
            if (this.IsManagementHojo)
            {
                report.Hojo = this.GetHojoRowList(report, hojosLookupByKmk);
            }

            return report;
        }

        /// <summary>
        /// 補助　予算情報のリストを取得
        /// </summary>
        /// <param name="report">勘定科目　予算情報</param>
        /// <param name="hojosLookupByKmk">補助情報を取得するルックアップ</param>
        /// <returns>
        /// 補助　予算情報のリスト
        /// </returns>
        private List<BEBudgetHojoMonthlyItem> GetHojoRowList(BEBudgetReport report, ILookup<int, BEHojoSimple> hojosLookupByKmk)
        {
            // Existing sub-account items are indexed by HojoId; two items with the same HojoId
            // make ToDictionary throw ArgumentException.
            var hojoItemDict = report.Hojo.ToDictionary(target =>
                target.HojoId);

            // The result follows the lookup's order for this account. A missing key yields an
            // empty sequence, so an account without sub-accounts gets an empty list. Existing
            // items whose HojoId is absent from the lookup are left out of the result.
            return hojosLookupByKmk[report.KmkId].ToList().ConvertAll(hojo =>
                {
                    BEBudgetHojoMonthlyItem hojoItem = null;
                    if (!hojoItemDict.TryGetValue(hojo.Id, out hojoItem))
                    {
                        hojoItem = this.CreateHojoRow(hojo, report);
                    }
                    else
                    {
                        // A matched item keeps its budget MonthlyItem values but receives fresh
                        // result lists.
                        hojoItem = this.InitializeResultMonthlyItems(hojoItem);
                    }

                    // Hojo is set in both branches because sorting, union-id matching and balance
                    // lookups read hojoItem.Hojo later.
                    hojoItem.Hojo = hojo;
                    return hojoItem;
                });
        }

        /// <summary>
        /// 補助　予算情報を作成
        /// </summary>
        /// <param name="hojo">補助情報</param>
        /// <param name="report">勘定科目　予算情報</param>
        /// <returns>
        /// 補助　予算情報
        /// </returns>
        private BEBudgetHojoMonthlyItem CreateHojoRow(BEHojoSimple hojo, BEBudgetReport report)
        {
            // 補助
            var hojoItem = new BEBudgetHojoMonthlyItem();

            // 当年残・前年残のNone金額を初期化する場合、MonthlyItems/PreviousYearResult/ThisYearResultが初期化されていないとNullReferenceしているため。
            hojoItem = this.InitializeResultMonthlyItems(hojoItem);

            hojoItem.HojoId = hojo.Id;
            hojoItem.Type = DataType.None;
            hojoItem.MonthlyItem = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList);
            // The sub-account inherits the parent row's distribution mode.
            hojoItem.DistributionMode = report.DistributionMode;
            return hojoItem;
        }

        /// <summary>
        /// 補助 予算情報の月次情報の結果情報リストを初期化します。
        /// </summary>
        /// <param name="hojoItem">補助　予算情報</param>
        /// <returns>
        /// 補助　予算情報
        /// </returns>
        private BEBudgetHojoMonthlyItem InitializeResultMonthlyItems(BEBudgetHojoMonthlyItem hojoItem)
        {
            // 当年残
            if (this.ReportCreatorInfo.Condition.IsDateZan)
            {
                hojoItem.ThisYearResult = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList);
            }
            // 前年残
            if (this.ReportCreatorInfo.Condition.IsPastZan)
            {
                hojoItem.PreviousYearResult = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.PreviousIntervalList, this.ReportCreatorInfo.PrevYearMonthRangeList);
            }
            // The same instance is returned, so callers may use the result or the argument.
            return hojoItem;
        }
        
        /// <summary>
        /// 集計先科目データを含めた予算情報を追加
        /// </summary>
        /// <param name="report">勘定科目の予算情報表</param>
        /// <param name="beAxis">試算表データ軸情報</param>
        /// <param name="budgetReportDict">予算表（科目）情報のディック</param>
        /// <param name="hojosLookupByKmk">補助情報を取得するルックアップ</param>
        private void AddWithChildKmkData(BEBudgetReport report, BETrialBalanceAxis beAxis, Dictionary<int, BEBudgetReport> budgetReportDict, ILookup<int, BEHojoSimple> hojosLookupByKmk)
        {
            // Each child's base row comes from the same dictionary. When a child has a stored
            // entry, its remark and sub-account items are moved into the parent by reference and
            // may be sign-adjusted in place.
            beAxis.ChildKmkList.ForEach(childKmk =>
                {
                    var childKmkBudget = this.CreateKmkRowBase(budgetReportDict, childKmk, hojosLookupByKmk);
                    this.AddWithChildKmkData(report, childKmkBudget);
                    this.AddWithChildKmkDataRemItem(report, childKmkBudget);
                    this.AddWithChildKmkDataHojoItem(report, childKmkBudget);
                    // ChildKmkIdList must already exist on the row, since ids are appended to it.
                    report.ChildKmkIdList.Add(childKmk.Id);
                });

            // Only rows that actually received children are joined with the account list.
            if (report.ChildKmkIdList.Count > 0)
            {
                report.JoinChildKmkList(this.ReportCreatorInfo.KmkList);
            }
        }

        /// <summary>
        /// 集計先科目周辺の予算情報を追加
        /// </summary>
        /// <param name="report">勘定科目の予算情報表</param>
        /// <param name="childKmkBudget">集計先科目周辺の予算情報</param>
        private void AddWithChildKmkData(BEBudgetReport report, BEBudgetReport childKmkBudget)
        {
            // 当年／前年残高情報
            BEBudgetReport.AddMonthlyItemValues(report.MonthlyItem, childKmkBudget.MonthlyItem, report.Kmk.DrCrMode, childKmkBudget.Kmk.DrCrMode);
            // 当年残
            if (this.ReportCreatorInfo.Condition.IsDateZan)
            {
                // Child balances are read from the shared dictionary by the child's account and
                // written into the parent's list with the parent's mode as target. The child's own
                // result lists stay empty.
                this.SetResults(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearZanDict, childKmkBudget.Kmk, report.Kmk.DrCrMode, report.ThisYearResult);
            }

            // 前年残
            if (this.ReportCreatorInfo.Condition.IsPastZan)
            {
                this.SetResults(this.ReportCreatorInfo.Condition.PreviousIntervalList, this.ReportCreatorInfo.PrevYearZanDict, childKmkBudget.Kmk, report.Kmk.DrCrMode, report.PreviousYearResult);
            }
        }

        /// <summary>
        /// 集計先科目周辺の備考情報の予算情報を追加
        /// </summary>
        /// <param name="report">勘定科目の予算情報表</param>
        /// <param name="childKmkBudget">集計先科目周辺の予算情報</param>
        private void AddWithChildKmkDataRemItem(BEBudgetReport report, BEBudgetReport childKmkBudget)
        {
            // Remarks match by Summary under the report collation; the first equal parent remark
            // receives the child's amounts.
            childKmkBudget.Rem.ForEach(remMonthlyItem =>
            {
                 // 既存の備考か？
                var findRemMonthlyItem = report.Rem.Find(target => StringTool.Equals(target.Summary, remMonthlyItem.Summary, this.ReportCreatorInfo.Collation));
                if (findRemMonthlyItem == null)
                {
                    // An unmatched remark is added by reference, after its amounts are
                    // sign-adjusted when the parent and child modes differ.
                    if (RequiresNegateMoney(report.Kmk.DrCrMode, childKmkBudget.Kmk.DrCrMode))
                    {
                        remMonthlyItem.NegateMonthlyItemsMoney();
                    }

                    report.Rem.Add(remMonthlyItem);
                    return;
                }

                // 当年／前年残高情報
                BEBudgetReport.AddMonthlyItemValues(findRemMonthlyItem.MonthlyItem, remMonthlyItem.MonthlyItem, report.Kmk.DrCrMode, childKmkBudget.Kmk.DrCrMode);
                // A matched remark combines budget columns and this-year balances.
                BEBudgetReport.AddMonthlyItemValues(findRemMonthlyItem.ThisYearResult, remMonthlyItem.ThisYearResult, report.Kmk.DrCrMode, childKmkBudget.Kmk.DrCrMode);
            });
        }

        /// <summary>
        /// 金額の符号を反転するかを調べます。
        /// </summary>
        /// <param name="parentDrCrMode">集計元科目の貸借区分</param>
        /// <param name="childDrCrMode">集計先科目の貸借区分</param>
        /// <returns>
        ///   <c>true</c> 金額の符号を反転する場合。それ以外の場合は<c>false</c>。
        /// </returns>
        private bool RequiresNegateMoney(DrCrMode parentDrCrMode, DrCrMode childDrCrMode)
        {
            // Any difference counts, so DrCrMode.None against any other mode returns true, while
            // two equal modes return false.
            if (parentDrCrMode != childDrCrMode)
            {
                return true;
            }

            return false;
        }

        
        /// <summary>
        /// 集計先科目周辺の補助情報の予算情報を追加
        /// </summary>
        /// <param name="report">勘定科目の予算情報表</param>
        /// <param name="childKmkBudget">集計先科目周辺の予算情報</param>
        private void AddWithChildKmkDataHojoItem(BEBudgetReport report, BEBudgetReport childKmkBudget)
        {
            // Parent sub-accounts are keyed by HojoUnionId, so a child's sub-account joins the
            // parent row that shares its union id. Duplicate union ids in report.Hojo make
            // ToDictionary throw.
            var hojoItemDictByUnionId = report.Hojo.ToDictionary(hojoItem => hojoItem.Hojo.HojoUnionId);

            childKmkBudget.Hojo.ForEach(hojoMonthlyItem =>
            {
                // 当年残をセットする
                if (this.ReportCreatorInfo.Condition.IsDateZan)
                {
                    // The child sub-account's this-year balance is filled before merging. The
                    // child's mode is passed as the source and the parent's as the target, so the
                    // figures already suit the parent.
                    this.SetHojoResults(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearHojoZanDict, hojoMonthlyItem.Hojo, childKmkBudget.Kmk.DrCrMode, hojoMonthlyItem.ThisYearResult, report.Kmk.DrCrMode);
                }

                BEBudgetHojoMonthlyItem findHojoMonthlyItem = null;
                if (!hojoItemDictByUnionId.TryGetValue(hojoMonthlyItem.Hojo.HojoUnionId, out findHojoMonthlyItem))
                {
                    // An unmatched sub-account is moved into the parent by reference, after sign
                    // adjustment when the parent and child modes differ.
                    if (RequiresNegateMoney(report.Kmk.DrCrMode, childKmkBudget.Kmk.DrCrMode))
                    {
                        hojoMonthlyItem.NegateMonthlyItemsMoney();
                    }

                    report.Hojo.Add(hojoMonthlyItem);
                    return;
                }

                // 当年／前年残高情報
                BEBudgetReport.AddMonthlyItemValues(findHojoMonthlyItem.MonthlyItem, hojoMonthlyItem.MonthlyItem, report.Kmk.DrCrMode, childKmkBudget.Kmk.DrCrMode);
                if (this.ReportCreatorInfo.Condition.IsDateZan)
                {
                    BEBudgetReport.AddMonthlyItemValues(findHojoMonthlyItem.ThisYearResult, hojoMonthlyItem.ThisYearResult, report.Kmk.DrCrMode, childKmkBudget.Kmk.DrCrMode);
                }
            });
        }
        
        #endregion

        #region 集計　予算情報を作成

        /// <summary>
        /// 集計　予算情報を作成します。
        /// </summary>
        /// <param name="beAxis">試算表データ軸情報</param>
        /// <returns>集計　予算情報</returns>
        /// <remarks>
        /// 与えられた予算表科目の集計の予算情報を、共通的な情報を基に生成し、データベースの値で更新する
        /// </remarks>
        private BEBudgetReport CreateCalculationRow(BETrialBalanceAxis beAxis)
        {
            // An aggregate row carries no account, and its amounts start from fresh lists filled
            // elsewhere.
            var report = new BEBudgetReport();
            report.BudgetType = this.ReportCreatorInfo.Condition.BudgetType;
            report.DrCrMode = beAxis.DrCrMode;
            report.ItemName = beAxis.ItemName;                                              // 項目名
            report.OrderNumber = beAxis.OrderNumber;
            report.LayoutId = beAxis.LayoutId;
            report.MonthlyItem = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList);
            report.Total = new BEBudgetMonthlyItem();

            if (this.ReportCreatorInfo.Condition.IsDateZan)
            {
                report.ThisYearResult = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.IntervalList, this.ReportCreatorInfo.ThisYearMonthRnageList);
            }

            if (this.ReportCreatorInfo.Condition.IsPastZan)
            {
                report.PreviousYearResult = this.CreateMonthlyItemList(this.ReportCreatorInfo.Condition.PreviousIntervalList, this.ReportCreatorInfo.PrevYearMonthRangeList);
            }

            // A statement-accounts axis is described by its group types; any other calculation way
            // is described by its child account ids.
            if (beAxis.CalcWay == CalcWay.StatementAccounts)
            {
                report.GroupTypeList = beAxis.GroupTypeList;
            }
            else
            {
                report.ChildKmkIdList = beAxis.ChildKmkList.ConvertAll(target => target.Id);
                // The join runs only when there is at least one child id.
                if (report.ChildKmkIdList.Count > 0)
                {
                    report.JoinChildKmkList(this.ReportCreatorInfo.KmkList);
                }
            }

            return report;
        }

        /// <summary>
        /// 合計予算表予算情報のリストを取得し、予算科目情報とマージします。
        /// </summary>
        /// <param name="is0YenBu">0円部を除くかを表す値。0円部を除く場合は<c>true</c>、それ以外の場合は<c>false</c>。</param>
        /// <returns>
        /// 合計予算表予算情報のリストを取得できるかを表す値。取得できない場合は<c>false</c>。
        /// それ以外の場合は<c>true</c>。
        /// </returns>
        public bool MergeBudgetListBu(bool is0YenBu, bool isCalcBuGroup)
        {
            // 合計予算表予算情報のリストを取得できる
            var budgetList = DAFactory.Instance.CreateDABudgetComparisonReport().GetBudgetListBu(
                this.ReportCreatorInfo.Condition, this.XComp);

            // Stays null unless IsDateZan is set, and is handed on as null in that case.
            Dictionary<IntDate, List<BEZanCalc>> zanCalcListPerDateDict = null;
            // 残情報取得
            if (this.ReportCreatorInfo.Condition.IsDateZan)
            {
                var zanCalcCondition = CreateZanCalcCondition(this.ReportCreatorInfo.Condition,false, true);

                // Balances are computed in the consolidated-budget way for this report.
                zanCalcCondition.CalcWay = CalcWayForZanCalc.ConsolidateBudget;

                // An empty past-term list is passed to the monthly balance calculation.
                var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(zanCalcCondition, this.XComp, new List<BEPastCompTerm>());
                // On error, the error is recorded and false is returned before any budget data is
                // set.
                if (zanCalcResult.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(zanCalcResult.ErrorCode, zanCalcResult.ErrorMessage);
                    return false;
                }
                zanCalcListPerDateDict = zanCalcResult.Target;
            }

            // Account and sub-account information is joined into the budget rows before they are
            // distributed.
            budgetList.Join(this.ReportCreatorInfo.KmkList, this.ReportCreatorInfo.HojoList);

            // isCalcBuGroup chooses between consolidating source departments and setting
            // per-department data. Both paths receive the same account dictionary keyed by Id, and
            // duplicate account ids would make ToDictionary throw.
            if (isCalcBuGroup)
            {
                // 集計元部門の連結集計を行います。
                this.SetBuGroupData(budgetList, zanCalcListPerDateDict, this.ReportCreatorInfo.KmkList.ToDictionary(targetKmk => targetKmk.Id), is0YenBu);
            }
            else
            {
                this.SetBuData(budgetList, zanCalcListPerDateDict, this.ReportCreatorInfo.KmkList.ToDictionary(targetKmk => targetKmk.Id), is0YenBu);
            }

            // True means the fetch and any balance calculation finished without a reported error.
            return true;
        }

        #endregion
    }
}
