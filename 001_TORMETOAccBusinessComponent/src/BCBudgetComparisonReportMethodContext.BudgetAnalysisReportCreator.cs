/*
 * Turns budget comparison rows into budget analysis output rows and decides which of those rows
 * may be dropped because they hold no money. BudgetAnalysisReportCreator indexes the budget layout
 * rows and takes the PL rows, then the CR rows. It pairs each row with its layout row and a
 * BEBudgetAnalysisReport. When the condition sets IncludesJournalClassFromBegin, it also hands
 * that report the result-money calculators for the current, previous and prediction-previous
 * balances. RemovingBudgetAnalysisReportPredicateMaker then judges each produced row by its
 * display type, and judges calculation rows by the money of the accounts they contain. A container
 * class collects the company record, previous past term and business-unit groups set step by step,
 * and a helper builds a period-end balance calculation condition from an account condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.Menu;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 予算比較表の帳票作成に使用する文脈を表現します。
    /// </summary>
    internal partial class BCBudgetComparisonReportMethodContext : BCReportMethodContext
    {
        #region 計算区分の作成

        /// <summary>
        /// Copies the business-unit settings, tax flag, journal-class range, manage classes and
        /// date range from the given condition and fixes the rest: Kimatsu data, KeijoJoGen calc
        /// types, calculation by account and all account attributes. The BuCondition block has no
        /// new, so it fills the BuCondition object the BEZanCalcCondition constructor already made
        /// instead of replacing it. yearBefore defaults to Current.
        /// </summary>
        private BEZanCalcCondition CreateBudgetAnalysisFindOutputCandidateZanCalcCondition(
            BEAccCondition condition,
            YearBefore yearBefore = YearBefore.Current)
        {
            return new BEZanCalcCondition
            {
                BuCondition =
                {
                    BuId = condition.BuCondition.BuId,
                    IsGroup = condition.BuCondition.IsGroup,
                    BuGroup = condition.BuCondition.BuGroup,
                },
                DataType = DataTypeForZanCalc.Kimatsu,
                CalcTypes = CalcTypeForZanCalcFlags.KeijoJoGen,
                CalcWay = CalcWayForZanCalc.Account,
                IsInTax = condition.OtherCondition.IsInTax,
                JournalClassFrom = GetJournalClassFromCondition(condition),
                JournalClassTo = condition.JournalClassTo,
                KmkAttributeType = KmkAttributeType.All,
                ManageClassTypes = condition.ManageClassType,
                IsDateClass = GetIsDateClassCondition(condition),
                CalcDateFrom = condition.CalcDateFrom,
                CalcDateTo = condition.CalcDateTo,
                YearBefore = yearBefore
            };
        }

        #endregion

        /// <summary>
        /// Returns true exactly when Is0Yen is set. The predicate maker uses the same flag to keep
        /// account and calculation rows that have no money.
        /// </summary>
        private bool RequiresAlwaysOutput()
        {
            if (CastToAccCondition().OtherCondition.Is0Yen)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps the analysis type to whether previous-year results are included: false for budget
        /// plus this year's result, true when the previous result is added. Any other value throws
        /// an invalid-enum exception, so a new analysis type must be handled here.
        /// </summary>
        private bool ContainsPrevResult()
        {
            switch (CastToAccCondition().BudgetAnalysisType)
            {
                case BudgetAnalysisType.BudgetAndThisYearResult:
                    return false;
                case BudgetAnalysisType.BudgetAndThisYearResultAndPrevResult:
                    return true;
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("分析対象");
            }
        }

        /// <summary>
        /// Builds the output rows of the analysis: each comparison row becomes a
        /// BETrialBalanceAxisBaseBudgetAnalysisReport joined to its budget layout row. All lookups
        /// and calculators are built in the constructors; Execute only reads them.
        /// </summary>
        private class BudgetAnalysisReportCreator
        {
            #region フィールド

            private readonly BEXComp m_XComp;
            private readonly BEAccCondition m_Condition;
            private readonly List<BEBudgetComparisonReport> m_BudgetComparisonReportList;
            /// <summary>
            /// Budget rows of account display type, found by account ID and paper type.
            /// </summary>
            private readonly Dictionary<KmkPaperTypeUniqueKey, BEBudgetReport> m_BudgetReportKmkDictionary;
            /// <summary>
            /// Budget rows of every other display type, found by the five layout fields of
            /// LayoutUniqueKey.
            /// </summary>
            private readonly Dictionary<LayoutUniqueKey, BEBudgetReport> m_BudgetReportDictionary;
            /// <summary>
            /// Calculators stay null unless the eight-argument constructor ran. The two
            /// previous-year ones are also null unless the analysis type includes the previous
            /// result, and CreateBudgetAnalysisReport passes them on as they are.
            /// </summary>
            private readonly BudgetReportTotalResultMoneyCalculator m_TotalResultMoneyCalculator;
            private readonly BudgetReportTotalResultMoneyCalculator m_TotalPrevResultMoneyCalculator;
            private readonly BudgetReportTotalResultMoneyCalculator m_PredictionPrevTotalResultMoneyCalculator;

            #endregion

            #region プロパティ

            public BusinessResult BusinessResult { get; private set; }

            #endregion

            #region コンストラクタ

            /// <summary>
            /// 戻り値がない場合に使用するコンストラクタ。
            /// </summary>
            public BudgetAnalysisReportCreator(BusinessResult businessResult)
            {
                // Every other field stays null here, so this instance only carries the given
                // result; Execute reads the null condition and must not be called on it.
                this.BusinessResult = businessResult;
            }

            /// <summary>
            /// Builds the comparison row list and both layout lookups but no calculators. Execute
            /// can run only while IncludesJournalClassFromBegin is off; otherwise it throws
            /// InvalidOperationException. budgetReportCollection is enumerated once for each
            /// lookup.
            /// </summary>
            public BudgetAnalysisReportCreator(
                BEXComp xComp,
                BEAccCondition condition,
                BIBudgetComparisonReportResult budgetComparisonReportResult,
                IEnumerable<BEBudgetReport> budgetReportCollection)
            {
                this.m_XComp = xComp;
                this.m_Condition = condition;
                this.m_BudgetComparisonReportList = this.CollectBudgetComparisonReportList(budgetComparisonReportResult);
                this.m_BudgetReportKmkDictionary = this.CreateBudgetReportKmkDictionary(budgetReportCollection);
                this.m_BudgetReportDictionary = this.CreateBudgetReportDictionary(budgetReportCollection);
                this.BusinessResult = new BusinessResult();
            }

            /// <summary>
            /// Runs the four-argument constructor first, then demands
            /// IncludesJournalClassFromBegin, throwing InvalidOperationException when it is off.
            /// Accounts and current balances are required. The previous and prediction-previous
            /// balances are required and turned into calculators only for
            /// BudgetAndThisYearResultAndPrevResult; for any other type they are ignored even if
            /// given.
            /// </summary>
            public BudgetAnalysisReportCreator(
                BEXComp xComp,
                BEAccCondition condition,
                BIBudgetComparisonReportResult budgetComparisonReportResult,
                IEnumerable<BEBudgetReport> budgetReportCollection,
                IEnumerable<BEKmk> kmkCollection,
                IEnumerable<BEZanCalc> kmkTotalZanClacCollection,
                IEnumerable<BEZanCalc> prevKmkTotalZanClacCollection,
                IEnumerable<BEZanCalc> predictionPrevKmkTotalZanClacCollection)
                : this(xComp, condition, budgetComparisonReportResult, budgetReportCollection)
            {
                if (!condition.OtherCondition.IncludesJournalClassFromBegin)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
                }
                if (budgetReportCollection == null || kmkCollection == null || kmkTotalZanClacCollection == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException("勘定科目コレクションまたは予算データコレクションまたは科目別残高のコレクション");
                }
                this.m_TotalResultMoneyCalculator = this.CreateTotalResultMoneyCalculator(budgetReportCollection, kmkCollection, kmkTotalZanClacCollection);
                if (condition.BudgetAnalysisType == BudgetAnalysisType.BudgetAndThisYearResultAndPrevResult)
                {
                    if (prevKmkTotalZanClacCollection == null || predictionPrevKmkTotalZanClacCollection == null)
                    {
                        throw AccExceptionFactory.CreateArgumentNullException("前年の科目別残高のコレクション");
                    }
                    this.m_TotalPrevResultMoneyCalculator = this.CreateTotalResultMoneyCalculator(budgetReportCollection, kmkCollection, prevKmkTotalZanClacCollection);
                    this.m_PredictionPrevTotalResultMoneyCalculator = this.CreateTotalResultMoneyCalculator(budgetReportCollection, kmkCollection, predictionPrevKmkTotalZanClacCollection);
                }
            }

            #endregion

            /// <summary>
            /// Puts PL rows before CR rows, and a null or empty list adds nothing. Execute keeps
            /// this order in its output, and with both lists absent the result is empty.
            /// budgetComparisonReportResult itself must not be null.
            /// </summary>
            private List<BEBudgetComparisonReport> CollectBudgetComparisonReportList(BIBudgetComparisonReportResult budgetComparisonReportResult)
            {
                List<BEBudgetComparisonReport> budgetComparisonReportList = new List<BEBudgetComparisonReport>();
                if (budgetComparisonReportResult.PLList != null && budgetComparisonReportResult.PLList.Any())
                {
                    budgetComparisonReportList.AddRange(budgetComparisonReportResult.PLList);
                }
                if (budgetComparisonReportResult.CRList != null && budgetComparisonReportResult.CRList.Any())
                {
                    budgetComparisonReportList.AddRange(budgetComparisonReportResult.CRList);
                }
                return budgetComparisonReportList;
            }

            /// <summary>
            /// ToDictionary throws ArgumentException when two account rows share the same account
            /// ID and paper type, so the budget data must hold at most one such row per pair.
            /// </summary>
            private Dictionary<KmkPaperTypeUniqueKey, BEBudgetReport> CreateBudgetReportKmkDictionary(IEnumerable<BEBudgetReport> budgetReportCollection)
            {
                return budgetReportCollection
                    .Where(delegate(BEBudgetReport budgetReport)
                    {
                        return budgetReport.DisplayItemType == DisplayItemType.Kmk;
                    })
                    .ToDictionary(delegate(BEBudgetReport budgetReport)
                    {
                        return new KmkPaperTypeUniqueKey(budgetReport.KmkId, budgetReport.PaperType);
                    });
            }

            /// <summary>
            /// Unlike the account lookup, a repeated layout key does not throw: the first row with
            /// that key wins and later ones are skipped.
            /// </summary>
            private Dictionary<LayoutUniqueKey, BEBudgetReport> CreateBudgetReportDictionary(IEnumerable<BEBudgetReport> budgetReportCollection)
            {
                var calculationAndOthersPageFeedBudgetReport = budgetReportCollection.Where(
                    delegate(BEBudgetReport budgetReport)
                    {
                        return budgetReport.DisplayItemType != DisplayItemType.Kmk;
                    });
                var budgetReportDict = new Dictionary<LayoutUniqueKey, BEBudgetReport>();
                foreach (var budgetReport in calculationAndOthersPageFeedBudgetReport)
                {
                    var layout = new LayoutUniqueKey
                    {
                        Type = budgetReport.DisplayItemType,
                        PaperType = budgetReport.PaperType,
                        LayoutId = budgetReport.LayoutId,
                        OrderNumber = budgetReport.OrderNumber,
                        Deletable = budgetReport.Deletable,
                    };
                    if (!budgetReportDict.ContainsKey(layout))
                    {
                        budgetReportDict.Add(layout, budgetReport);
                    }
                }
                return budgetReportDict;
            }

            /// <summary>
            /// Each calculator gets all budget rows and accounts, then one balance collection
            /// through the same store method. Only the collection passed in decides whether it
            /// totals current, previous or prediction-previous balances.
            /// </summary>
            private BudgetReportTotalResultMoneyCalculator CreateTotalResultMoneyCalculator(
                IEnumerable<BEBudgetReport> budgetReportCollection, IEnumerable<BEKmk> kmkCollection, IEnumerable<BEZanCalc> kmkTotalZanClacCollection)
            {
                var calculator = new BudgetReportTotalResultMoneyCalculator(
                    budgetReportCollection, kmkCollection);
                calculator.StoreTotalCalcThisYearKmkZanCalcs(kmkTotalZanClacCollection);
                return calculator;
            }

            /// <summary>
            /// Refuses to run when IncludesJournalClassFromBegin is set but no current calculator
            /// exists, which is the case after the four-argument constructor. The month column is
            /// worked out once and shared by every row. ConvertAll yields one output row per
            /// comparison row in the same order.
            /// </summary>
            public List<BETrialBalanceAxisBaseBudgetAnalysisReport> Execute()
            {
                if (this.m_Condition.OtherCondition.IncludesJournalClassFromBegin && this.m_TotalResultMoneyCalculator == null)
                {
                    throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
                }
                int specifiedMonthColumnNumber = this.GetSpecifiedMonthColumnNumber();
                return this.m_BudgetComparisonReportList.ConvertAll<BETrialBalanceAxisBaseBudgetAnalysisReport>(
                    delegate(BEBudgetComparisonReport budgetComparisonReport)
                    {
                        return new BETrialBalanceAxisBaseBudgetAnalysisReport(
                            GetBudgetReport(budgetComparisonReport),
                            CreateBudgetAnalysisReport(budgetComparisonReport, specifiedMonthColumnNumber));
                    });
            }

            /// <summary>
            /// Returns the 1-based position of the interval whose start date equals the start of
            /// the condition's first interval, among intervals built from the company month ranges.
            /// For example, with intervals starting on months one, two and three and a condition
            /// starting on the third, the counter is raised twice and 3 is returned. With no match
            /// the result is one more than the interval count. The condition's IntervalList must
            /// hold at least one entry.
            /// </summary>
            private int GetSpecifiedMonthColumnNumber()
            {
                var intervalIncludesYears = CreateIntervalList(m_XComp.MonthRanges);
                var specifiedMonthColumnNumber = 1;
                foreach (var interval in intervalIncludesYears)
                {
                    if (this.m_Condition.IntervalList[0].DateFrom == interval.DateFrom)
                    {
                        break;
                    }
                    specifiedMonthColumnNumber++;
                }
                return specifiedMonthColumnNumber;
            }

            /// <summary>
            /// Account rows are looked up by account ID and paper type, and the other display types
            /// by their five layout fields. A miss leaves budgetReport null, since TryGetValue sets
            /// the out value to its default, so an output row may carry no budget row. An unknown
            /// display type throws.
            /// </summary>
            private BEBudgetReport GetBudgetReport(BEBudgetComparisonReport budgetComparisonReport)
            {
                BEBudgetReport budgetReport;
                switch (budgetComparisonReport.Type)
                {
                    case DisplayItemType.Kmk:
                        this.m_BudgetReportKmkDictionary.TryGetValue(
                            new KmkPaperTypeUniqueKey(budgetComparisonReport.KmkId, budgetComparisonReport.PaperType),
                            out budgetReport);
                        break;
                    case DisplayItemType.Calc:
                    case DisplayItemType.Invalid:
                    case DisplayItemType.Hokan:
                    case DisplayItemType.OwnershipList:
                    case DisplayItemType.PageFeed:
                        this.m_BudgetReportDictionary.TryGetValue(
                            new LayoutUniqueKey
                            {
                                Type = budgetComparisonReport.Type,
                                PaperType = budgetComparisonReport.PaperType,
                                LayoutId = budgetComparisonReport.LayoutId,
                                OrderNumber = budgetComparisonReport.OrderNumber,
                                Deletable = budgetComparisonReport.Deletable,
                            }, out budgetReport);
                        break;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("出力区分");
                }
                return budgetReport;
            }

            /// <summary>
            /// With IncludesJournalClassFromBegin the analysis report also gets the three
            /// calculators, and the previous-year ones may be null. Without it, only the row and
            /// the month column are passed.
            /// </summary>
            private BEBudgetAnalysisReport CreateBudgetAnalysisReport(BEBudgetComparisonReport budgetComparisonReport, int specifiedMonthColumnNumber)
            {
                if (this.m_Condition.OtherCondition.IncludesJournalClassFromBegin)
                {
                    return new BEBudgetAnalysisReport(
                        budgetComparisonReport, specifiedMonthColumnNumber,
                        m_TotalResultMoneyCalculator, m_TotalPrevResultMoneyCalculator,
                        m_PredictionPrevTotalResultMoneyCalculator);
                }
                else
                {
                    return new BEBudgetAnalysisReport(budgetComparisonReport, specifiedMonthColumnNumber);
                }
            }

            #region ハッシュキー用構造体

            /// <summary>
            /// Value key for non-account budget rows: two keys match only when display type, paper
            /// type, layout ID, order number and the deletable flag all match. Equals, GetHashCode
            /// and both operators use the same five fields, which keeps equal keys on equal hashes
            /// as Dictionary needs. A field added here must be added to all four.
            /// </summary>
            private struct LayoutUniqueKey
            {
                #region プロパティ

                public DisplayItemType Type { get; set; }
                public PaperType PaperType { get; set; }
                public int LayoutId { get; set; }
                public int OrderNumber { get; set; }
                public bool Deletable { get; set; }

                #endregion

                #region 等値比較

                public override bool Equals(object obj)
                {
                    if (!(obj is LayoutUniqueKey))
                    {
                        return false;
                    }
                    var target = (LayoutUniqueKey)obj;
                    return this.Type == target.Type && this.PaperType == target.PaperType
                        && this.LayoutId == target.LayoutId && this.OrderNumber == target.OrderNumber
                        && this.Deletable == target.Deletable;
                }

                public override int GetHashCode()
                {
                    // XOR of the field hashes. Equal keys always give the same value, while
                    // different keys may collide, and Dictionary then tells them apart through
                    // Equals.
                    return this.Type.GetHashCode() ^ this.PaperType.GetHashCode()
                        ^ this.LayoutId.GetHashCode() ^ this.OrderNumber.GetHashCode() ^ this.Deletable.GetHashCode();
                }

                public static bool operator ==(LayoutUniqueKey layoutUnique1, LayoutUniqueKey layoutUnique2)
                {
                    return layoutUnique1.Type == layoutUnique2.Type && layoutUnique1.PaperType == layoutUnique2.PaperType
                        && layoutUnique1.LayoutId == layoutUnique2.LayoutId && layoutUnique1.OrderNumber == layoutUnique2.OrderNumber
                        && layoutUnique1.Deletable == layoutUnique2.Deletable;
                }

                public static bool operator !=(LayoutUniqueKey layoutUnique1, LayoutUniqueKey layoutUnique2)
                {
                    return layoutUnique1.Type != layoutUnique2.Type || layoutUnique1.PaperType != layoutUnique2.PaperType
                        || layoutUnique1.LayoutId != layoutUnique2.LayoutId || layoutUnique1.OrderNumber != layoutUnique2.OrderNumber
                        || layoutUnique1.Deletable != layoutUnique2.Deletable;
                }

                public override string ToString()
                {
                    return "Type=" + this.Type.ToString()
                        + " PaperType=" + this.PaperType.ToString()
                        + " LayoutId=" + this.LayoutId.ToString()
                        + " OrderNumber=" + this.OrderNumber.ToString()
                        + " Deletable=" + this.Deletable.ToString();
                }

                #endregion
            }

            /// <summary>
            /// Value key for account budget rows made of the account ID and the paper type. As with
            /// LayoutUniqueKey, Equals, GetHashCode and the operators must all use the same two
            /// fields.
            /// </summary>
            private struct KmkPaperTypeUniqueKey
            {
                #region プロパティ

                public int KmkId { get; set; }
                public PaperType PaperType { get; set; }

                #endregion

                #region コンストラクタ

                /// <summary>
                /// Chaining to this() zero-initializes the struct first, which lets the constructor
                /// assign its auto-properties under the definite-assignment rules C# applies to
                /// struct constructors.
                /// </summary>
                public KmkPaperTypeUniqueKey(int kmkId, PaperType paperType)
                    : this()
                {
                    this.KmkId = kmkId;
                    this.PaperType = paperType;
                }

                #endregion

                #region 等値比較

                public override bool Equals(object obj)
                {
                    if (!(obj is KmkPaperTypeUniqueKey))
                    {
                        return false;
                    }
                    var target = (KmkPaperTypeUniqueKey)obj;
                    return this.KmkId == target.KmkId && this.PaperType == target.PaperType;
                }

                public override int GetHashCode()
                {
                    return this.KmkId.GetHashCode() ^ this.PaperType.GetHashCode();
                }

                public static bool operator ==(KmkPaperTypeUniqueKey KmkPaperTypeUnique1, KmkPaperTypeUniqueKey KmkPaperTypeUnique2)
                {
                    return KmkPaperTypeUnique1.KmkId == KmkPaperTypeUnique2.KmkId && KmkPaperTypeUnique1.PaperType == KmkPaperTypeUnique2.PaperType;
                }

                public static bool operator !=(KmkPaperTypeUniqueKey KmkPaperTypeUnique1, KmkPaperTypeUniqueKey KmkPaperTypeUnique2)
                {
                    return KmkPaperTypeUnique1.KmkId != KmkPaperTypeUnique2.KmkId || KmkPaperTypeUnique1.PaperType != KmkPaperTypeUnique2.PaperType;
                }

                public override string ToString()
                {
                    return "KmkId=" + this.KmkId.ToString()
                        + " PaperType=" + this.PaperType.ToString();
                }

                #endregion
            }

            #endregion
        }

        /// <summary>
        /// Decides, row by row, whether an analysis output row qualifies for removal for lack of
        /// money: Execute returns true for a row to drop. Account rows of the report are indexed
        /// once in the constructor, so calculation rows can test the accounts they contain.
        /// </summary>
        private class RemovingBudgetAnalysisReportPredicateMaker
        {
            #region フィールド

            private readonly BEAccCondition m_Condition;
            private readonly List<BEKmk> m_KmkList;
            private readonly Dictionary<int, BETrialBalanceAxisBaseBudgetAnalysisReport> m_BudgetAnalysisReportKmkDictionary;

            #endregion

            #region コンストラクタ

            public RemovingBudgetAnalysisReportPredicateMaker(
                BEAccCondition condition, IEnumerable<BEKmk> kmkCollection, IEnumerable<BETrialBalanceAxisBaseBudgetAnalysisReport> reportCollection)
            {
                // All three inputs are required; a null one throws before any field is set.
                if (condition == null || kmkCollection == null || reportCollection == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException("条件指示または勘定科目のコレクションまたは予算データのコレクション");
                }

                this.m_Condition = condition;
                // Copied into a List so GetContainsKmkIds can filter it with FindAll.
                this.m_KmkList = new List<BEKmk>(kmkCollection);
                // Keyed by account ID alone, without the paper type. When account rows share an ID,
                // one that has money is kept if there is one, else the first.
                this.m_BudgetAnalysisReportKmkDictionary = reportCollection
                    .Where(delegate(BETrialBalanceAxisBaseBudgetAnalysisReport report)
                    {
                        return report.DisplayItemType == DisplayItemType.Kmk;
                    })
                    .GroupBy(delegate(BETrialBalanceAxisBaseBudgetAnalysisReport budgetReport)
                    {
                        return budgetReport.Kmk.Id;
                    })
                    .ToDictionary(
                        delegate(IGrouping<int, BETrialBalanceAxisBaseBudgetAnalysisReport> group)
                        {
                            return group.Key;
                        },
                        delegate(IGrouping<int, BETrialBalanceAxisBaseBudgetAnalysisReport> group)
                        {
                            return group.FirstOrDefault(delegate(BETrialBalanceAxisBaseBudgetAnalysisReport budgetReport)
                            {
                                return budgetReport.ExistsMoney();
                            }) ?? group.First();
                        });
            }

            #endregion

            #region 除外条件の判定

            /// <summary>
            /// 残高がないときに除外する条件を実行します。
            /// </summary>
            public bool Execute(BETrialBalanceAxisBaseBudgetAnalysisReport report)
            {
                // Account and calculation rows depend on money and Is0Yen, and page-feed rows on
                // their Deletable flag. Invalid, Hokan and ownership-list rows are never removed,
                // and any other display type throws.
                switch (report.DisplayItemType)
                {
                    case DisplayItemType.Kmk:
                        return this.ExecuteKmkPredicate(report);
                    case DisplayItemType.Calc:
                        return this.ExecuteCalculationPredicate(report);
                    case DisplayItemType.PageFeed:
                        return this.ExecutePageFeedPredicate(report);
                    case DisplayItemType.Invalid:
                    case DisplayItemType.Hokan:
                    case DisplayItemType.OwnershipList:
                        return false;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("出力区分");
                }
            }

            /// <summary>
            /// While Is0Yen is set no account row is removed; otherwise a row is removed exactly
            /// when ExistsMoney is false.
            /// </summary>
            private bool ExecuteKmkPredicate(BETrialBalanceAxisBaseBudgetAnalysisReport report)
            {
                if (this.m_Condition.OtherCondition.Is0Yen)
                {
                    return false;
                }
                return !report.ExistsMoney();
            }

            /// <summary>
            /// A calculation row is removed when none of its contained accounts has money, and an
            /// account with no report row counts as having none. For example, contained IDs 10 and
            /// 20 give true when 10 has no money and 20 has no row, and false if 10 has money. All
            /// returns true for an empty list, so a calculation row that contains no account is
            /// removed unless Is0Yen is set.
            /// </summary>
            private bool ExecuteCalculationPredicate(BETrialBalanceAxisBaseBudgetAnalysisReport report)
            {
                if (this.m_Condition.OtherCondition.Is0Yen)
                {
                    return false;
                }
                return this.GetContainsKmkIdList(report).All(
                    delegate(int kmkId)
                    {
                        BETrialBalanceAxisBaseBudgetAnalysisReport budgetReport;
                        if (m_BudgetAnalysisReportKmkDictionary.TryGetValue(kmkId, out budgetReport))
                        {
                            return !budgetReport.ExistsMoney();
                        }
                        return true;
                    });
            }

            /// <summary>
            /// Account-way calculation rows name their accounts by group types, which are matched
            /// against the account master. Input-way rows list child account IDs directly, and
            /// those are copied. Any other calculation way throws.
            /// </summary>
            private List<int> GetContainsKmkIdList(BETrialBalanceAxisBaseBudgetAnalysisReport report)
            {
                switch (report.CalcWay)
                {
                    case CalcWay.Account:
                        return new List<int>(GetContainsKmkIds(report.GroupTypeList));
                    case CalcWay.Input:
                        return new List<int>(report.ChildKmkIdList);
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("計算方法");
                }
            }

            /// <summary>
            /// Keeps each account in m_KmkList that belongs to at least one of the given group
            /// types and returns their IDs in master order. An empty group-type list yields no IDs.
            /// </summary>
            private List<int> GetContainsKmkIds(List<long> groupTypeList)
            {
                return this.m_KmkList
                    .FindAll(delegate(BEKmk kmk)
                    {
                        return groupTypeList.Exists(delegate(long groupType)
                        {
                            return kmk.IsGroupType(groupType);
                        });
                    })
                    .ConvertAll<int>(delegate(BEKmk kmk)
                    {
                        return kmk.Id;
                    });
            }

            /// <summary>
            /// Page-feed rows are removed whenever their Deletable flag is set, Is0Yen or not, and
            /// kept otherwise.
            /// </summary>
            private bool ExecutePageFeedPredicate(BETrialBalanceAxisBaseBudgetAnalysisReport report)
            {
                return report.Deletable;
            }

            #endregion
        }

        /// <summary>
        /// Holds master data gathered step by step: the company record, the previous past term and
        /// business-unit groups, plus a BusinessResult. Each value is set through its own method
        /// and the properties are read-only from outside. GetBuGroup needs SetBuGroupDictionary to
        /// have been called with a dictionary first.
        /// </summary>
        private class BudgetAnalysisFindOutputCandidateRelationMasterContainer
        {
            #region フィールド

            private Dictionary<int, BEBuGroup> m_BuGroupDictionary;

            #endregion

            #region プロパティ

            public BEXComp XComp { get; private set; }
            public BEPastCompTerm PrevPastCompTerm { get; private set; }
            public BusinessResult BusinessResult { get; set; }

            #endregion

            #region コンストラクタ

            public BudgetAnalysisFindOutputCandidateRelationMasterContainer()
            {
                // Starts with an empty result so callers can read BusinessResult before assigning
                // one.
                this.BusinessResult = new BusinessResult();
            }

            #endregion

            /// <summary>
            /// A null company record is rejected with an argument-null exception instead of being
            /// stored.
            /// </summary>
            public void SetXComp(BEXComp xComp)
            {
                if (xComp == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException(Organization.ReplaceCompanyText("会社基本情報(月度範囲)"));
                }
                this.XComp = xComp;
            }

            /// <summary>
            /// Stored as given; unlike SetXComp there is no null check, so PrevPastCompTerm may be
            /// null.
            /// </summary>
            public void SetPastCompTerm(BEPastCompTerm pastCompTerm)
            {
                this.PrevPastCompTerm = pastCompTerm;
            }

            public void SetBuGroupDictionary(Dictionary<int, BEBuGroup> buGroupDict)
            {
                this.m_BuGroupDictionary = buGroupDict;
            }

            /// <summary>
            /// An ID missing from the dictionary throws a key-not-found exception rather than
            /// returning null, so callers always get a group or an exception.
            /// </summary>
            public BEBuGroup GetBuGroup(int buGroupId)
            {
                BEBuGroup buGroup;
                if (!this.m_BuGroupDictionary.TryGetValue(buGroupId, out buGroup))
                {
                    throw AccExceptionFactory.CreateKeyNotFoundException("部門グループID");
                }
                return buGroup;
            }
        }

        private partial class BudgetReportCreatorInfo
        {
            public BEBudgetReportCondition Condition { get; set; }
            public List<BEBudgetReport> ReportList { get; set; }
            /// <summary>
            /// Current-year and previous-year balances are kept apart, each with a second
            /// dictionary for Hojo balances, and every dictionary groups balance rows by IntDate.
            /// </summary>
            public Dictionary<IntDate, List<BEZanCalc>> ThisYearZanDict { get; set; }
            public Dictionary<IntDate, List<BEZanCalc>> ThisYearHojoZanDict { get; set; }
            public Dictionary<IntDate, List<BEZanCalc>> PrevYearZanDict { get; set; }
            public Dictionary<IntDate, List<BEZanCalc>> PrevYearHojoZanDict { get; set; }
            public List<BETrialBalanceAxis> TrialBalanceAxis { get; set; }
            public List<BEMonthRange> ThisYearMonthRnageList { get; set; }
            public List<BEPastMonthRange> PrevYearMonthRangeList { get; set; }
        }
    }
}
