/*
 * Fills in derived figures on the budget comparison report rows held in ReportCreatorInfo, and
 * prepares the calculator used for cumulative totals. CalcBudgetReportListItems runs the base list
 * calculation, then half-year sums, then component ratios. The ratios read the half-year sums, so
 * that order must hold. AdjustBudgetReportList stamps Bu and account lock states onto account and
 * Part rows, then drops rows whose sheet type was not requested. CreateTotalResultMoneyCalculator
 * loads the collation, builds the calculator from cached data and fills it with balances chosen by
 * the budget management method; balance and common Bu failures come back in the calculator's
 * BusinessResult.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    internal partial class BCBudgetComparisonReportMethodContext : BCReportMethodContext
    {
        /// <summary>
        /// Gives every calculation row a new Bu list with one monthly item per selected Bu group,
        /// replacing the row's previous Bu list. Groups follow BuGroupList order, not the order of
        /// the id set, and ids not found in BuGroupList are skipped.
        /// </summary>
        private void AddCalculationBuGroupRows(HashSet<int> calcRowAddBuGroupIds, List<BEBudgetReport> calcRowList, List<PeriodDate> intervalList, List<BEMonthRange> monthRangeList)
        {
            List<BEBuGroup> calcRowAddBuGroupList = ReportCreatorInfo.BuGroupList.FindAll(target => calcRowAddBuGroupIds.Contains(target.Id)).ToList();

            calcRowList.ForEach(calcRow =>
            {
                // Created inside the row loop, so each row gets its own list and no two rows share
                // one.
                List<BEBudgetBuMonthlyItem> buGroupMonthlyItemList = new List<BEBudgetBuMonthlyItem>();

                calcRowAddBuGroupList.ForEach(buGroup =>
                {
                    buGroupMonthlyItemList.Add(CreateBEBudgetBuMonthlyItem(buGroup.Id, intervalList, monthRangeList));
                });

                calcRow.Bu = buGroupMonthlyItemList;
            });
        }

        public void CalcBudgetReportListItems()
        {
            BEBudgetReport.CalculateReportList(ReportCreatorInfo.ReportList);

            // Must run before CalcBudgetRatio, which reads the FirstHalf and SecondHalf items set
            // here.
            CalcHalfBudget();

            // In Bu mode no ratios are computed, so rows keep whatever Ratio values they already
            // had.
            if (!ReportCreatorInfo.Condition.IsBu)
            {
                CalcBudgetRatio();
            }
        }

        /// <summary>
        /// Sums monthly money of account and Part rows into first-half and second-half items,
        /// counting only month ranges whose State is true, and does the same for each row's Rem,
        /// Hojo and Bu sub-items. If a half has no active range, its item is left untouched and may
        /// stay null. Example: active first-half months 4 to 9 and items 4:100, 9:30, 10:50 give
        /// FirstHalf.Money = 130.
        /// </summary>
        private void CalcHalfBudget()
        {
            List<BEMonthRange> firstHalfList = XComp.MonthRanges.FindAll(target => target.State && target.HalfMode == HalfMode.FirstHalf);
            List<BEMonthRange> secondHalfList = XComp.MonthRanges.FindAll(target => target.State && target.HalfMode == HalfMode.SecondHalf);

            ReportCreatorInfo.ReportList.ForEach(beBudgetReport =>
            {
                if (beBudgetReport.DisplayItemType != DisplayItemType.Kmk &&
                    beBudgetReport.DisplayItemType != DisplayItemType.Part)
                {
                    return;
                }

                // Returns the money only when the item's month is in the given half, so Sum adds
                // that half's months; a month in neither list counts toward neither half.
                Func<List<BEMonthRange>, BEBudgetMonthlyItem, decimal> getMoneyFunc = (haifList, monthlyItem) =>
                {
                    if (haifList.Exists(target => target.Month == monthlyItem.Month))
                    {
                        return monthlyItem.Money;
                    }
                    else
                    {
                        return Decimal.Zero;
                    }
                };

                // A new item is created every time, so any earlier FirstHalf object, including its
                // Ratio, is replaced.
                if (firstHalfList.Count > 0)
                {
                    beBudgetReport.FirstHalf = new BEBudgetMonthlyItem();
                    beBudgetReport.FirstHalf.Money = beBudgetReport.MonthlyItem.Sum(monthlyItem => getMoneyFunc(firstHalfList, monthlyItem));
                }

                if (secondHalfList.Count > 0)
                {
                    beBudgetReport.SecondHalf = new BEBudgetMonthlyItem();
                    beBudgetReport.SecondHalf.Money = beBudgetReport.MonthlyItem.Sum(monthlyItem => getMoneyFunc(secondHalfList, monthlyItem));
                }

                beBudgetReport.Rem.ForEach(remMonthlyItem =>
                {
                    if (firstHalfList.Count > 0)
                    {
                        remMonthlyItem.FirstHalf = new BEBudgetMonthlyItem();
                        remMonthlyItem.FirstHalf.Money = remMonthlyItem.MonthlyItem.Sum(monthlyItem => getMoneyFunc(firstHalfList, monthlyItem));
                    }

                    if (secondHalfList.Count > 0)
                    {
                        remMonthlyItem.SecondHalf = new BEBudgetMonthlyItem();
                        remMonthlyItem.SecondHalf.Money = remMonthlyItem.MonthlyItem.Sum(monthlyItem => getMoneyFunc(secondHalfList, monthlyItem));
                    }
                });

                beBudgetReport.Hojo.ForEach(hojoMonthlyItem =>
                {
                    if (firstHalfList.Count > 0)
                    {
                        hojoMonthlyItem.FirstHalf = new BEBudgetMonthlyItem();
                        hojoMonthlyItem.FirstHalf.Money = hojoMonthlyItem.MonthlyItem.Sum(monthlyItem => getMoneyFunc(firstHalfList, monthlyItem));
                    }

                    if (secondHalfList.Count > 0)
                    {
                        hojoMonthlyItem.SecondHalf = new BEBudgetMonthlyItem();
                        hojoMonthlyItem.SecondHalf.Money = hojoMonthlyItem.MonthlyItem.Sum(monthlyItem => getMoneyFunc(secondHalfList, monthlyItem));
                    }
                });

                // Bu items get half sums as well, although CalcBudgetRatio gives them no ratios.
                beBudgetReport.Bu.ForEach(buMonthlyItem =>
                {
                    if (firstHalfList.Count > 0)
                    {
                        buMonthlyItem.FirstHalf = new BEBudgetMonthlyItem();
                        buMonthlyItem.FirstHalf.Money = buMonthlyItem.MonthlyItem.Sum(monthlyItem => getMoneyFunc(firstHalfList, monthlyItem));
                    }
                    if (secondHalfList.Count > 0)
                    {
                        buMonthlyItem.SecondHalf = new BEBudgetMonthlyItem();
                        buMonthlyItem.SecondHalf.Money = buMonthlyItem.MonthlyItem.Sum(monthlyItem => getMoneyFunc(secondHalfList, monthlyItem));
                    }
                });
            });
        }

        /// <summary>
        /// For each account or Part row, finds its trial balance axis by Kmk id or by LayoutId. It
        /// then finds the Part row whose LayoutId equals the axis's ComponentRatioDivId and
        /// expresses the row's amounts, and those of its Rem and Hojo items, as percentages of that
        /// parent row. Rows with no axis or no parent row keep their existing ratios.
        /// </summary>
        private void CalcBudgetRatio()
        {
            ReportCreatorInfo.ReportList.ForEach(beBudgetReport =>
            {
                if (beBudgetReport.DisplayItemType != DisplayItemType.Kmk &&
                    beBudgetReport.DisplayItemType != DisplayItemType.Part)
                {
                    return;
                }

                BETrialBalanceAxis targetAxis = null;
                if (beBudgetReport.DisplayItemType == DisplayItemType.Kmk)
                {
                    targetAxis = ReportCreatorInfo.TrialBalanceAxis.Find(target => target.DisplayItemType == DisplayItemType.Kmk &&
                                                                                   target.Kmk.Id == beBudgetReport.KmkId);
                }
                else if (beBudgetReport.DisplayItemType == DisplayItemType.Part)
                {
                    targetAxis = ReportCreatorInfo.TrialBalanceAxis.Find(target => target.DisplayItemType == DisplayItemType.Part &&
                                                                                   target.LayoutId == beBudgetReport.LayoutId);
                }

                if (targetAxis == null)
                {
                    return;
                }

                // Only the first matching Part row is used. If a Part's ComponentRatioDivId equals
                // its own LayoutId, the parent is the row itself and every nonzero amount gives
                // 100.
                BEBudgetReport parentReport =
                    ReportCreatorInfo.ReportList.Find(target => target.DisplayItemType == DisplayItemType.Part &&
                                                                target.LayoutId == targetAxis.ComponentRatioDivId);

                if (parentReport == null)
                {
                    return;
                }

                CalcRatio(beBudgetReport.MonthlyItem, parentReport, beBudgetReport.FirstHalf, beBudgetReport.SecondHalf, beBudgetReport.Total);

                beBudgetReport.Rem.ForEach(remMonthlyItem =>
                {
                    CalcRatio(remMonthlyItem.MonthlyItem, parentReport, remMonthlyItem.FirstHalf, remMonthlyItem.SecondHalf, remMonthlyItem.Total);
                });

                beBudgetReport.Hojo.ForEach(hojoMonthlyItem =>
                {
                    CalcRatio(hojoMonthlyItem.MonthlyItem, parentReport, hojoMonthlyItem.FirstHalf, hojoMonthlyItem.SecondHalf, hojoMonthlyItem.Total);
                });
            });
        }

        /// <summary>
        /// Sets Ratio on each monthly item, both half items and the total as a percentage of the
        /// parent's matching figure, rounded to two places by Tool.RoundOff. A zero parent amount
        /// yields zero instead of a division error. Example: 250 against a parent amount of 1000
        /// gives 250*100/1000 = 25.
        /// </summary>
        private void CalcRatio(List<BEBudgetMonthlyItem> monthlyItemList, BEBudgetReport parentReport, BEBudgetMonthlyItem firstHalf, BEBudgetMonthlyItem secondHalf, BEBudgetMonthlyItem total)
        {
            Func<BEBudgetMonthlyItem, BEBudgetMonthlyItem, decimal> calcRatioFunc = (parentMonthlyItem, monthlyItem) =>
            {
                return parentMonthlyItem.Money == Decimal.Zero ? Decimal.Zero : Tool.RoundOff(((monthlyItem.Money * 100) / parentMonthlyItem.Money), 2);
            };

            monthlyItemList.ForEach(monthlyItem =>
            {
                // Months are matched by Month; a month absent from the parent's list keeps its
                // previous Ratio.
                var parentMonthlyItem = parentReport.MonthlyItem.Find(target => target.Month == monthlyItem.Month);
                if (parentMonthlyItem != null)
                {
                    monthlyItem.Ratio = calcRatioFunc(parentMonthlyItem, monthlyItem);
                }
            });

            // The parent is a Part row, so whenever CalcHalfBudget created this half item it also
            // created the parent's under the same condition.
            if (firstHalf != null)
            {
                firstHalf.Ratio = calcRatioFunc(parentReport.FirstHalf, firstHalf);
            }

            if (secondHalf != null)
            {
                secondHalf.Ratio = calcRatioFunc(parentReport.SecondHalf, secondHalf);
            }

            // Total gets no null check; both this total and the parent's total must exist.
            total.Ratio = calcRatioFunc(parentReport.Total, total);
        }

        /// <summary>
        /// Computes one Bu lock state for the whole report, applies it together with per-account
        /// lock states to the rows, then removes rows of sheet types that were not requested.
        /// </summary>
        public void AdjustBudgetReportList()
        {
            MasterLockType buLockType = this.GetBuLockType();

            this.SetLockType(buLockType);

            RemoveUnnecessaryPaperType();
        }

        private MasterLockType GetBuLockType()
        {
            // In NotManage mode Bu locks are ignored and everything counts as unlocked.
            if (XComp.Comp.BuManageMode == BuManageMode.NotManage)
            {
                return MasterLockType.None;
            }
           
            MasterLockType buLockType = MasterLockType.None;
            // BuId 0 means all Bus. The report is locked if any single Bu is locked. Negative ids
            // leave it None.
            if (ReportCreatorInfo.Condition.BuCondition.BuId == 0)
            {
                if (ReportCreatorInfo.BuList.Exists(bu => bu.BuLockType == MasterLockType.Locked))
                {
                    buLockType = MasterLockType.Locked;
                }
            }
            else if (ReportCreatorInfo.Condition.BuCondition.BuId > 0)
            {
                if (ReportCreatorInfo.Condition.BuCondition.IsGroup)
                {
                    buLockType = ReportCreatorInfo.Condition.BuCondition.BuGroup.BuLockType;
                }
                else
                {
                    // For a single Bu, the selected id must be in BuList, because the Find result
                    // is used directly.
                    buLockType = ReportCreatorInfo.BuList.Find(target => target.Id == ReportCreatorInfo.Condition.BuCondition.BuId).BuLockType;
                }
            }

            return buLockType;
        }

        private void SetLockType(MasterLockType buLockType)
        {
            // ToDictionary throws on duplicate ids, so KmkList must hold each account id once.
            // Only the SelectionAccount walk uses this lookup; the DetailReference branch scans
            // KmkList directly.
            var kmkDict = ReportCreatorInfo.KmkList.ToDictionary(kmk => kmk.Id);

            ReportCreatorInfo.ReportList.ForEach(report =>
            {
                if (report.DisplayItemType != DisplayItemType.Kmk &&
                    report.DisplayItemType != DisplayItemType.Part)
                {
                    return;
                }

                report.BuLockType = buLockType;

                if (report.DisplayItemType == DisplayItemType.Kmk &&
                    report.Kmk != null)
                {
                    report.KmkLockType = report.Kmk.KmkLockType;
                }
                else if (report.DisplayItemType == DisplayItemType.Part &&
                         report.CalcWay == CalcWay.DetailReference)
                {
                    // Find and Exists are used only for their early stop, and the found group type
                    // is discarded. Accounts with None never change the row's state. Other
                    // non-Locked states overwrite each other in list order until Locked ends the
                    // scan. KmkLockType is not reset first, so the scan starts from the row's
                    // current value.
                    report.GroupTypeList.Find(groupType => ReportCreatorInfo.KmkList.Exists(beKmk =>
                        {
                            if (!beKmk.IsGroupType(groupType))
                            {
                                return false;
                            }

                            if (beKmk.KmkLockType != MasterLockType.None)
                            {
                                report.KmkLockType = beKmk.KmkLockType;
                            }

                            // Returns true only at Locked. This ends the Find, so Locked
                            // is treated as the strongest state and is never overwritten.
                            return report.KmkLockType == MasterLockType.Locked;
                        }));
                }

                // This check is independent of the branches above, so it starts from whatever
                // state they left and can overwrite it with the selected children's states.
                if (report.CalcWay == CalcWay.SelectionAccount)
                {
                    // Same early-stop idiom as above, over the selected child accounts. Ids
                    // missing from kmkDict are skipped. The walk stops at the first Locked, so
                    // a later lock cannot downgrade it.
                    report.ChildKmkIdList.Find(kmkId =>
                        {
                            BEKmk beKmk;
                            if (!kmkDict.TryGetValue(kmkId, out beKmk))
                            {
                                return false;
                            }

                            if (beKmk.KmkLockType != MasterLockType.None)
                            {
                                report.KmkLockType = beKmk.KmkLockType;
                            }

                            return report.KmkLockType == MasterLockType.Locked;
                        });
                }
            });
        }

        /// <summary>
        /// Keeps Execution and Estimate rows only when their flag is set; rows of other paper types
        /// are never removed here. Example: flags with only Estimate set remove every Execution
        /// row.
        /// </summary>
        private void RemoveUnnecessaryPaperType()
        {
            var sheetTypeFlags = ReportCreatorInfo.Condition.SheetTypeFlags;

            if ((sheetTypeFlags & OutputSheetTypeFlags.Execution) == 0)
            {
                ReportCreatorInfo.ReportList.RemoveAll(target => target.PaperType == PaperType.Execution);
            }

            if ((sheetTypeFlags & OutputSheetTypeFlags.Estimate) == 0)
            {
                ReportCreatorInfo.ReportList.RemoveAll(target => target.PaperType == PaperType.Estimate);
            }
        }

        /// <summary>
        /// RetrieveCollation must run first because m_Collation.Value is read when the calculator
        /// is built. The calculator is returned even when loading balances fails, with the failure
        /// stored in its BusinessResult.
        /// </summary>
        public BudgetReportTotalResultMoneyCalculator CreateTotalResultMoneyCalculator(List<BEBudgetReport> budgetReportList, BEBudgetReportCondition condition)
        {
            this.RetrieveCollation();

            var reqInfoSt = CallContextAccessor.GetBPContext();
            
            BudgetReportTotalResultMoneyCalculator calculator = new BudgetReportTotalResultMoneyCalculator(m_Collation.Value,
                budgetReportList,
                CacheToolFactory.CreateHojoSimplesCacheTool().Get(reqInfoSt),
                CacheToolFactory.CreateKmksCacheTool().Get(reqInfoSt));

            calculator = SetTotalZanItems(calculator, condition);

            return calculator;
        }

        /// <summary>
        /// Overview loads Rem-based totals, Precision loads Hojo-level totals, and any other
        /// management method throws.
        /// </summary>
        private BudgetReportTotalResultMoneyCalculator SetTotalZanItems(BudgetReportTotalResultMoneyCalculator calculator, BEBudgetReportCondition condition)
        {
            BudgetManagement budgetManagement = this.GetBudgetManagement();

            switch (budgetManagement)
            {
                case BudgetManagement.Overview:
                    {
                        return this.SetTotalZanItems_Rem(calculator, condition);
                    }

                case BudgetManagement.Precision:
                    {
                        return this.SetTotalZanItems_Hojo(calculator, condition);
                    }

                default:
                    {
                        throw AccExceptionFactory.CreateInvalidEnumException("予算管理方法");
                    }
            }
        }

        private BudgetManagement GetBudgetManagement()
        {
            var budgetClassInfo = CacheToolFactory.CreateBudgetClassCacheTool().Get(CallContextAccessor.GetBPContext());
            if (budgetClassInfo == null)
            {
                // A missing budget class entry throws rather than falling back to a default
                // method.
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }
            return budgetClassInfo.BudgetManagement;
        }

        private BudgetReportTotalResultMoneyCalculator SetTotalZanItems_Rem(BudgetReportTotalResultMoneyCalculator calculator, BEBudgetReportCondition condition)
        {
            // Static state shared by every KmkSummaryUniqueKey; it must be set before the summary
            // items below are stored.
            KmkSummaryUniqueKey.Collation = calculator.Collation;

            var zanCalcResult = GetTotalZanCalcList(this.CreateZanCalcCondition_Total(condition, CalcWayForZanCalc.SelectionAccount), XComp.Comp);
            if (zanCalcResult.Status == BusinessStatus.Error)
            {
                // The failed result goes to the calculator and nothing is stored, so the
                // calculator holds no balances.
                calculator.BusinessResult = zanCalcResult;
                return calculator;
            }
            
            if (!this.RetrieveCommonBu())
            {
                // RetrieveCommonBu reports failure through this.BusinessResult, which is passed on
                // to the caller through the calculator.
                calculator.BusinessResult = this.BusinessResult;
                return calculator;
            }

            calculator.StoreTotalCalcThisYearKmkZanCalcs(zanCalcResult.Target);
            calculator.StoreTotalCalcThisYearKmkSummanryZanItems(this.GetRemTotalZanItems(condition, NotManageBuId));
            
            return calculator;
        }

        /// <summary>
        /// Calculates balances by accounting detail and feeds the same result to both the account
        /// totals and the Hojo balance list. Unlike the Rem path, this path neither sets a
        /// collation nor loads the common Bu.
        /// </summary>
        private BudgetReportTotalResultMoneyCalculator SetTotalZanItems_Hojo(BudgetReportTotalResultMoneyCalculator calculator, BEBudgetReportCondition condition)
        {
            var zanCalcResult = GetTotalZanCalcList(this.CreateZanCalcCondition_Total(condition, CalcWayForZanCalc.AccountingDetail), XComp.Comp);
            if (zanCalcResult.Status == BusinessStatus.Error)
            {
                calculator.BusinessResult = zanCalcResult;
                return calculator;
            }

            calculator.StoreTotalCalcThisYearKmkZanCalcs(zanCalcResult.Target);
            calculator.SetTotalCalcThisYearKmkHojoZanList(zanCalcResult.Target);

            return calculator;
        }

        /// <summary>
        /// Builds the condition for cumulative balances: Bu selection, tax and management class
        /// come from the report condition, and journal classes run from JournalEntry up to
        /// JournalClassTo. The period runs from the company start date to the latest DateTo among
        /// the report intervals. IntervalList must not be empty, because Max throws on an empty
        /// sequence.
        /// </summary>
        private BEZanCalcCondition CreateZanCalcCondition_Total(BEBudgetReportCondition beCondition, CalcWayForZanCalc calcWay)
        {
            // BuCondition = { ... } sets properties on the BuCondition object the new instance
            // already holds, so the constructor must create that object.
            return new BEZanCalcCondition()
            {
                BuCondition              = { BuId = beCondition.BuCondition.BuId, IsGroup = beCondition.BuCondition.IsGroup, BuGroup = beCondition.BuCondition.BuGroup },
                CalcTypes                = CalcTypeForZanCalcFlags.Normal,  // 通常仕訳のみを対象とする
                CalcWay                  = calcWay,
                IsInTax                  = beCondition.IsInTax,
                JournalClassFrom         = JournalClass.JournalEntry,
                JournalClassTo           = beCondition.JournalClassTo,
                KmkAttributeType         = KmkAttributeType.Undefined,  // 科目属性は対象としない
                ManageClassTypes         = beCondition.ManageClassType,
                IsDateClass              = true,
                CalcDateFrom             = XComp.Comp.StartDate, // 計算区間は当年度期首日～計算区間終了日
                CalcDateTo               = (IntDate)beCondition.IntervalList.Max(target => (int)target.DateTo)
            };
        }

        private IEnumerable<BESummaryTotalResultItem> GetRemTotalZanItems(BEBudgetReportCondition condition, int notManageBuId)
        {
            // Only a positive Bu id that is a group uses the group query; a single Bu, all Bus (id
            // 0) or a negative id use the data access query with notManageBuId.
            if (condition.BuCondition.BuId > 0 && condition.BuCondition.IsGroup)
            {
                // 部単位が指定された時
                return this.GetRemTotalZanItemList_BuGroupSpecify(condition);
            }
            else
            {
                // 部単位が指定されていないとき
                return DAFactory.Instance.CreateDABudgetComparisonReport().GetRemTotalZanItemList(condition, XComp.Comp, notManageBuId, false);
            }
        }
    }
}
