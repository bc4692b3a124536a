/*
 * Drives the calculation of the 経営分析表 report. SatisfiesConstraints checks the condition and the
 * master locks, RetrieveMaster loads the master lists, CalculateZanCalc runs the balance
 * aggregation, CreateCalculationReportList turns the balances into one value per calculation item,
 * and CreateReportList evaluates each layout row's formula from those values and the input items.
 * The master lists and ZanCalcList are state kept on the context: each is filled on first success
 * and reused afterwards, so the steps must run in that order. Failures reported by the component
 * calls are recorded with SetConstraintError and returned as false or null, while bad arguments
 * throw. The nested calculators index their inputs into dictionaries, reject duplicate keys, and
 * memoize item values within one report run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析表のメソッドコンテキスト
    /// </summary>
    internal class BCMcaBusinessAnalysisReportMethodContext : BCReportMethodContext
    {
        #region マスター情報
        /// <summary>
        /// Master lists loaded by the Retrieve methods. Each stays null until its load succeeds,
        /// and a non-null value makes later Retrieve calls return at once.
        /// </summary>
        private List<BEMcaBusinessAnalysisLayout> m_LayoutList;
        private List<BEMcaBusinessAnalysisCalculationItem> m_CalculationItemList;
        private List<BEMcaBusinessAnalysisTotalAxis> m_TotalAxisList;
        private List<BEMcaBusinessAnalysisInputItem> m_InputItemList;
        #endregion

        #region 残高集計のプロパティ
        /// <summary>
        /// 残高集計リストを取得または設定する
        /// </summary>
        public List<BEZanCalc> ZanCalcList
        {
            // Set by CalculateZanCalc. Once it is non-null, later CalculateZanCalc calls return
            // true without recalculating, and CreateCalculationReportList reads it as the balances
            // to evaluate.
            get;
            set;
        }
        #endregion

        /// <summary>
        /// エンティティの名称
        /// </summary>
        public override String EntityName
        {
            get { return "経営分析表"; }
        }

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="result">例外メッセージ用の結果コンテキスト</param>
        /// <param name="condition">条件情報</param>
        /// <param name="methodCode">メソッドコード</param>
        public BCMcaBusinessAnalysisReportMethodContext(BusinessResult result, BEAccCondition condition, String methodCode)
            : base(result)
        {
            // Only the method code is checked here. A null condition is accepted and is caught
            // later by the first constraint in SatisfiesConstraints.
            if (String.IsNullOrEmpty(methodCode))
            {
                throw AccExceptionFactory.CreateArgumentNullException("メソッドコード");
            }

            this.Condition = condition;
            this.MethodCode = methodCode;
        }

        #region Public Method
        /// <summary>
        /// 条件指示の制約チェック
        /// </summary>
        /// <returns>経営分析表の結果</returns>
        public BIMcaBusinessAnalysisReportResult SatisfiesConstraints()
        {
            // The order matters: the non-null check comes before the condition validation, so the
            // lambda's cast and Validate call only run on a condition that exists. The lambda also
            // defers validation until CheckConstraints runs it. The last two entries add
            // ConstraintRefMasterLock checks for the Kmk and Bu entity types with the Calc message
            // type.
            var constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintConditionNotNull(),
                new ExceptionConstraintCondition(() => ((BEAccCondition)Condition).Validate_McaBusinessAnalysisReport(false)),
                new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk,
                                            ConstraintRefMasterLock.MessageType.Calc),
                new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu,
                                            ConstraintRefMasterLock.MessageType.Calc)
            };

            // CheckConstraints returns the base result type, which is cast to the report's result
            // type for callers.
            return (BIMcaBusinessAnalysisReportResult)CheckConstraints(constraints);
        }

        /// <summary>
        /// マスター情報の取得
        /// </summary>
        /// <returns>経営分析表のリポジトリ</returns>
        public McaBusinessAnalysisReportMaster RetrieveMaster()
        {
            // Built as a lambda so the object initializer reads the fields only when it is
            // invoked, after every Retrieve call below has filled them. Creating the master up
            // front would capture the still-null lists.
            var repositoryCreator = new Func<McaBusinessAnalysisReportMaster>(() => new McaBusinessAnalysisReportMaster
            {
                XComp = XComp,
                KmkList = KmkList,
                KmkAttributeGroupList = KmkAttributeGroupList,
                LayoutList = m_LayoutList,
                CalculationItemList = m_CalculationItemList,
                TotalAxisList = m_TotalAxisList,
                InputItemList = m_InputItemList
            });

            // The && chain stops at the first load that fails and leaves the later lists unloaded.
            // The method returns null instead of a partial master. KmkList is requested with
            // ZanBunruiValue.All and true, and the attribute groups with ZanBunruiValue.All.
            if (RetrieveXComp()
                && RetrieveKmkList(ZanBunruiValue.All, true)
                && RetrieveKmkAttributeGroupList(ZanBunruiValue.All)
                && RetrieveLayoutList()
                && RetrieveCalculationItemList()
                && RetrieveTotalAxisList()
                && RetrieveInputItemList())
            {
                return repositoryCreator();
            }

            return null;
        }

        /// <summary>
        /// レイアウトリストを取得する
        /// </summary>
        /// <returns>成功したかどうか</returns>
        public Boolean RetrieveLayoutList()
        {
            // Already loaded by an earlier call, so the component is not queried again.
            if (m_LayoutList != null)
            {
                return true;
            }

            var result = BCFactory.Instance.CreateBCMcaBusinessAnalysisLayout().Get(false);

            // On error the field stays null, so a later call tries the load again. The constraint
            // code and message are copied into this context's result.
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCodeInfo.ConstraintCode, result.ErrorMessage);
                return false;
            }

            m_LayoutList = result.Target;

            return true;
        }

        /// <summary>
        /// 計算項目リストを取得する
        /// </summary>
        /// <returns>成功したかどうか</returns>
        public Boolean RetrieveCalculationItemList()
        {
            // Cached like the layout list: a non-null list skips the Find call.
            if (m_CalculationItemList != null)
            {
                return true;
            }

            var result = BCFactory.Instance.CreateBCMcaBusinessAnalysisCalculationItem().Find();

            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCodeInfo.ConstraintCode, result.ErrorMessage);
                return false;
            }

            m_CalculationItemList = result.Target;

            return true;
        }

        /// <summary>
        /// 集計項目軸リストを取得する
        /// </summary>
        /// <returns>成功したかどうか</returns>
        public Boolean RetrieveTotalAxisList()
        {
            // Cached like the other master lists. The axes come from GetAxis on the total item
            // component.
            if (m_TotalAxisList != null)
            {
                return true;
            }

            var result = BCFactory.Instance.CreateBCMcaBusinessAnalysisTotalItem().GetAxis();

            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCodeInfo.ConstraintCode, result.ErrorMessage);
                return false;
            }

            m_TotalAxisList = result.Target;

            return true;
        }

        /// <summary>
        /// 入力項目リストを取得する
        /// </summary>
        /// <returns>成功したかどうか</returns>
        public Boolean RetrieveInputItemList()
        {
            // Cached like the other master lists. On error the field stays null and the error is
            // recorded.
            if (m_InputItemList != null)
            {
                return true;
            }

            var result = BCFactory.Instance.CreateBCMcaBusinessAnalysisInputItem().Get(false);

            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCodeInfo.ConstraintCode, result.ErrorMessage);
                return false;
            }

            m_InputItemList = result.Target;

            return true;
        }

        /// <summary>
        /// 残高集計リストを作成する
        /// </summary>
        /// <param name="comp">会社情報</param>
        /// <param name="kmkList">勘定科目リスト</param>
        /// <returns>成功したかどうか</returns>
        public Boolean CalculateZanCalc(BEComp comp, List<BEKmk> kmkList)
        {
            // This early return comes before the argument checks, so once the list exists, null
            // arguments no longer throw.
            if (ZanCalcList != null)
            {
                return true;
            }

            #region 引数チェック

            if (comp == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException(BEXComp.MasterName);
            }

            if (kmkList == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException("勘定科目リスト");
            }

            #endregion

            // If RetrieveComp fails, this returns false without setting ZanCalcList, so a later
            // call starts over.
            if (!RetrieveComp())
            {
                return false;
            }

            // Condition was set from a BEAccCondition in the constructor, so this cast holds.
            var zanCalcCondition = CreateZanCalcCondition((BEAccCondition)Condition);

            // The aggregation runs with the given company, and its result is kept in ZanCalcList
            // for the rest of this context's life.
            var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, comp);

            // On error ZanCalcList stays null, so the next call recalculates.
            if (zanCalcResult.Status == BusinessStatus.Error)
            {
                SetConstraintError(zanCalcResult.ErrorCodeInfo.ConstraintCode, zanCalcResult.ErrorMessage);
                return false;
            }

            ZanCalcList = zanCalcResult.Target;

            // Join is applied with the caller's account list before the list is used.
            // McaCalculationReportCalculator rejects any entry whose Kmk is null, and it reads Kmk
            // for the debit/credit mode, group type and link number. This step must therefore come
            // before CreateCalculationReportList.
            ZanCalcList.Join(kmkList);

            return true;
        }

        /// <summary>
        /// 残高集計の条件を作成して返す
        /// </summary>
        /// <param name="beCondition">条件指示</param>
        /// <returns>残高集計のパラメータ</returns>
        private static BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition)
        {
            // Only the date range, journal class range, manage class types and tax flag vary with
            // the condition. The sum calculation way, the combined Seisan and Eigyo flags,
            // IsOccurInOrder off and IsDateClass on are the same for every run.
            return new BEZanCalcCondition
            {
                CalcWay = CalcWayForZanCalc.Sum,
                CalcTypes = CalcTypeForZanCalcFlags.Seisan | CalcTypeForZanCalcFlags.Eigyo,
                IsOccurInOrder = false,
                IsDateClass = true,
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax
            };
        }
        #endregion

        #region 経営分析表の計算項目集計結果リストを作成するパーツ
        /// <summary>
        /// 経営分析表の計算項目集計リストを作成する
        /// </summary>
        /// <param name="master">経営分析表の情報</param>
        /// <returns>計算項目集計リスト</returns>
        /// <exception cref="BEExceptionArgument">
        /// 引数がnullの場合
        /// </exception>
        public List<BEMcaBusinessAnalysisCalculationReport> CreateCalculationReportList(McaBusinessAnalysisReportMaster master)
        {
            // A null master and a master whose Validate fails both produce the same argument-null
            // exception.
            if (master == null || !master.Validate())
            {
                throw AccExceptionFactory.CreateArgumentNullException("経営分析表の計算に必要なマスター");
            }

            // One calculator serves every item, so its memo dictionaries let items that reference
            // the same analysis item or total axis reuse values already computed. ZanCalcList must
            // already be set by CalculateZanCalc, because a null list makes the calculator
            // constructor throw.
            var calculationReportCalculator = new McaCalculationReportCalculator((BEAccCondition)Condition, ZanCalcList, master);

            // The output keeps the order of master.CalculationItemList, with one report per item.
            // Every id passed here comes from the same list the calculator's dictionary was built
            // from.
            return master.CalculationItemList.ConvertAll(calculationItem =>
                                                         {
                                                             var value = calculationReportCalculator.CalculateCalculationItemValue(calculationItem.Id);

                                                             // Each calculation report carries a single unrounded
                                                             // value at index 1 with the Universal digit type.
                                                             // McaReportCalculator.GetItemValue reads this first
                                                             // item when it substitutes the item's code into a
                                                             // layout formula.
                                                             var reportItem = new BEMcaBusinessAnalysisReportItem(1, McaBusinessAnalysisDigit.Universal, value);

                                                             return new BEMcaBusinessAnalysisCalculationReport(calculationItem, reportItem);
                                                         });
        }
        #endregion

        #region 経営分析表の集計結果リストを作成するパーツ
        /// <summary>
        /// 経営分析表の集計報リストを作成する
        /// </summary>
        /// <param name="calculationReportEnumerable">経営分析表の計算項目集計結果</param>
        /// <param name="master">経営分析表の情報</param>
        /// <returns>経営分析表の集計報リスト</returns>
        /// <exception cref="BEExceptionArgument">
        /// 引数がnullの場合
        /// </exception>
        public List<BEMcaBusinessAnalysisReport> CreateReportList(IEnumerable<BEMcaBusinessAnalysisCalculationReport> calculationReportEnumerable, McaBusinessAnalysisReportMaster master)
        {
            // Null entries are rejected here and again by McaReportCalculator. Duplicate item
            // codes are rejected later, when that calculator builds its dictionary.
            if (calculationReportEnumerable == null || calculationReportEnumerable.Any(calculationReport => calculationReport == null))
            {
                throw AccExceptionFactory.CreateArgumentNullException("経営分析表計算項目集計結果コレクション");
            }

            if (master == null || !master.Validate())
            {
                throw AccExceptionFactory.CreateArgumentNullException("経営分析表の計算に必要なマスター");
            }

            // The input items supply values for formula codes that are not calculation items. Both
            // lookups are keyed by code text.
            var reportCalculator = new McaReportCalculator((BEAccCondition)Condition, calculationReportEnumerable, master.InputItemList);

            return master.LayoutList.ConvertAll(layout =>
                                                {
                                                    // Rows of any other layout type are wrapped without
                                                    // calculated items; only Item rows are evaluated.
                                                    if (layout.Type != McaBusinessAnalysisLayoutType.Item)
                                                    {
                                                        return new BEMcaBusinessAnalysisReport(layout);
                                                    }

                                                    // The digit type derived from the layout's unit
                                                    // applies to the current and target values, while
                                                    // the ratio always uses the Ratio digit type.
                                                    var digitType = BEMcaBusinessAnalysisLayout.GetDigitType(layout.Unit);

                                                    // The ratio needs both values, so the current and
                                                    // target values are computed first. Indices 1, 2 and
                                                    // 3 mark the current value, target value and
                                                    // achievement ratio in the item list built below.
                                                    var currentValue = reportCalculator.CalculateCurrentValue(layout);
                                                    var targetValue = reportCalculator.CalculateTargetValue(layout);
                                                    var achievementRatio = reportCalculator.CalculateAchievementRatio(currentValue, targetValue);

                                                    var reportItemList = new List<BEMcaBusinessAnalysisReportItem>
                                                    {
                                                        new BEMcaBusinessAnalysisReportItem(1, digitType, currentValue),
                                                        new BEMcaBusinessAnalysisReportItem(2, digitType, targetValue),
                                                        new BEMcaBusinessAnalysisReportItem(3, McaBusinessAnalysisDigit.Ratio, achievementRatio)
                                                    };

                                                    return new BEMcaBusinessAnalysisReport(layout, reportItemList);
                                                });
        }

        /// <summary>
        /// 集計項目に使用する計算項目の計算マネージャ
        /// </summary>
        private class McaCalculationReportCalculator
        {
            /// <summary>
            /// Inputs are indexed once in the constructor: balances by KmkId, calculation items by
            /// Id and total axes by Code, each rejecting duplicate keys.
            /// </summary>
            private readonly BEXComp m_XComp;
            private readonly BEAccCondition m_Condition;
            private readonly IReadOnlyList<BEKmkAttributeGroup>m_KmkAttributeGroupList;
            private readonly IReadOnlyDictionary<int, BEZanCalc> m_ZanCalcDictionary;
            private readonly IReadOnlyDictionary<int, BEMcaBusinessAnalysisCalculationItem>m_CalculationItemDictionary;
            private readonly IReadOnlyDictionary<String, BEMcaBusinessAnalysisTotalAxis> m_TotalAxisDictionary;

            /// <summary>
            /// Memos of computed calculation item values by Id and total axis values by Code. They
            /// fill as each value is first requested and last as long as this calculator, which is
            /// one CreateCalculationReportList call.
            /// </summary>
            private readonly Dictionary<Int32, Decimal> m_CalculationItemValueDictionary = new Dictionary<Int32, Decimal>();
            private readonly Dictionary<String, Decimal> m_TotalAxisValueDictionary = new Dictionary<String, Decimal>();

            /// <summary>
            /// インスタンスを初期化する
            /// </summary>
            /// <param name="condition">条件指示</param>
            /// <param name="zanCalcEnumerable">残高集計</param>
            /// <param name="master">マスター情報</param>
            public McaCalculationReportCalculator(BEAccCondition condition, IEnumerable<BEZanCalc> zanCalcEnumerable, McaBusinessAnalysisReportMaster master)
            {
                if (condition == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException("条件指示");
                }

                // Every balance must have its Kmk set, because the debit/credit mode, group type
                // and link number are all read from it.
                if (zanCalcEnumerable == null || zanCalcEnumerable.Any(zanCalc => zanCalc == null || zanCalc.Kmk == null))
                {
                    throw AccExceptionFactory.CreateArgumentNullException("残高集計コレクション");
                }

                if (master == null || !master.Validate())
                {
                    throw AccExceptionFactory.CreateArgumentNullException("経営分析表の計算に必要なマスター");
                }

                m_Condition = condition;
                m_ZanCalcDictionary = CreateZanCalcDictionary(zanCalcEnumerable);
                m_XComp = master.XComp;
                m_KmkAttributeGroupList = CreateKmkAttributeGroupList(master.KmkAttributeGroupList);
                m_CalculationItemDictionary = CreateCalculationItemDictionary(master.CalculationItemList);
                m_TotalAxisDictionary = CreateTotalAxisDictionary(master.TotalAxisList);
            }

            /// <summary>
            /// 勘定科目見出しリストを作成して返す
            /// </summary>
            /// <param name="kmkAttributeGroupEnumerable">勘定科目見出し一覧</param>
            /// <returns>勘定科目見出しリスト</returns>
            private static List<BEKmkAttributeGroup> CreateKmkAttributeGroupList(IEnumerable<BEKmkAttributeGroup> kmkAttributeGroupEnumerable)
            {
                // Copied into a list so GetTargetZanCalcList can filter it repeatedly for User
                // targets.
                return kmkAttributeGroupEnumerable.ToList();
            }

            /// <summary>
            /// 残高集計のディクショナリを作成して返す
            /// </summary>
            /// <param name="zanCalcEnumerable">残高集計一覧</param>
            /// <returns>勘定科目Dictionary</returns>
            private static Dictionary<int, BEZanCalc> CreateZanCalcDictionary(IEnumerable<BEZanCalc> zanCalcEnumerable)
            {
                var zanCalcDictionary = new Dictionary<int, BEZanCalc>();

                foreach (var zanCalc in zanCalcEnumerable)
                {
                    // A second balance for the same KmkId throws rather than overwriting, so each
                    // account contributes at most one balance.
                    if (zanCalcDictionary.ContainsKey(zanCalc.KmkId))
                    {
                        throw AccExceptionFactory.CreateArgumentException("残高集計");
                    }

                    zanCalcDictionary.Add(zanCalc.KmkId, zanCalc);
                }

                return zanCalcDictionary;
            }

            /// <summary>
            /// 経営分析表計算項目のディクショナリを作成して返す
            /// </summary>
            /// <param name="calculationItemEnumerable">経営分析表計算項目一覧</param>
            /// <returns>経営分析表計算項目のDictionary</returns>
            private static Dictionary<Int32, BEMcaBusinessAnalysisCalculationItem> CreateCalculationItemDictionary(IEnumerable<BEMcaBusinessAnalysisCalculationItem> calculationItemEnumerable)
            {
                var calculationItemDictionary = new Dictionary<Int32, BEMcaBusinessAnalysisCalculationItem>();

                foreach (var calculationItem in calculationItemEnumerable)
                {
                    // Duplicate calculation item ids throw, which keeps id lookups and the value
                    // memo unambiguous.
                    if (calculationItemDictionary.ContainsKey(calculationItem.Id))
                    {
                        throw AccExceptionFactory.CreateArgumentException("経営分析表計算項目");
                    }

                    calculationItemDictionary.Add(calculationItem.Id, calculationItem);
                }

                return calculationItemDictionary;
            }

            /// <summary>
            /// 経営分析表集計項目軸のディクショナリを作成して返す
            /// </summary>
            /// <param name="totalAxisEnumerable">経営分析表集計項目軸一覧</param>
            /// <returns>経営分析表集計項目軸のDictionary</returns>
            private static Dictionary<String, BEMcaBusinessAnalysisTotalAxis> CreateTotalAxisDictionary(IEnumerable<BEMcaBusinessAnalysisTotalAxis> totalAxisEnumerable)
            {
                var totalAxisDictionary = new Dictionary<String, BEMcaBusinessAnalysisTotalAxis>();

                foreach (var totalAxis in totalAxisEnumerable)
                {
                    // Duplicate axis codes throw, which keeps code lookups and the axis memo
                    // unambiguous.
                    if (totalAxisDictionary.ContainsKey(totalAxis.Code))
                    {
                        throw AccExceptionFactory.CreateArgumentException("経営分析表集計項目");
                    }

                    totalAxisDictionary.Add(totalAxis.Code, totalAxis);
                }

                return totalAxisDictionary;
            }

            /// <summary>
            /// 残高集計リストを集計して解析項目の値を返す
            /// </summary>
            /// <param name="id">経営分析表計算項目のID</param>
            /// <returns>解析項目の値</returns>
            public Decimal CalculateCalculationItemValue(Int32 id)
            {
                BEMcaBusinessAnalysisCalculationItem calculationItem;

                // An unknown id yields zero instead of throwing.
                if (!m_CalculationItemDictionary.TryGetValue(id, out calculationItem))
                {
                    return Decimal.Zero;
                }

                // Month-count and day-count items take their value from the condition's date range
                // rather than from balances. All other items go through the memoized
                // GetAnalysisItemValue.
                if (calculationItem.IsTargetItem(McaBusinessAnalysisCalculationItemType.MonthsCount))
                {
                    return CalculateMonthsCount();
                }

                if (calculationItem.IsTargetItem(McaBusinessAnalysisCalculationItemType.DaysCount))
                {
                    return CalculateDaysCount();
                }

                return GetAnalysisItemValue(calculationItem.Id);
            }

            /// <summary>
            /// 月数単位の値を取得して返す
            /// </summary>
            /// <returns>月数単位の値</returns>
            private Decimal CalculateMonthsCount()
            {
                // Both ends of the date range are mapped to month numbers through the company's
                // month ranges. For example, from month 4 to month 9 gives 9 - 4 + 1 = 6.
                var calcMonthFrom = MonthRangeTool.GetContainMonth(m_XComp.MonthRanges, m_Condition.CalcDateFrom);
                var calcMonthTo = MonthRangeTool.GetContainMonth(m_XComp.MonthRanges, m_Condition.CalcDateTo);

                if (calcMonthFrom <= calcMonthTo)
                {
                    return calcMonthTo - calcMonthFrom + 1;
                }

                // When the To month number is smaller, the range is counted across month 12: from
                // 10 to 3 gives 3 + 12 - 10 + 1 = 6.
                return calcMonthTo + 12 - calcMonthFrom + 1;
            }

            /// <summary>
            /// 日数単位の値を取得して返す
            /// </summary>
            /// <returns>日数単位の値</returns>
            private Decimal CalculateDaysCount()
            {
                // Counted inclusively: April 1 to April 30 is 29 days apart, plus 1 gives 30.
                return ((DateTime)m_Condition.CalcDateTo - (DateTime)m_Condition.CalcDateFrom).Days + 1;
            }

            /// <summary>
            /// 勘定科目コードから残高集計リストを検索し、計算した値を返す
            /// </summary>
            /// <param name="kmkId">勘定科目ID</param>
            /// <returns>解析項目の値</returns>
            private Decimal GetKmkValue(int kmkId)
            {
                BEZanCalc zanCalc;
                // An account with no balance in this period contributes zero.
                if (m_ZanCalcDictionary.TryGetValue(kmkId, out zanCalc))
                {
                    return CalculateZanCalcValue(zanCalc);
                }

                return Decimal.Zero;
            }

            /// <summary>
            /// 経営分析表計算項目IDが一致する計算項目を検索し、計算した値を返す
            /// </summary>
            /// <param name="calculationItemId">経営分析表計算項目ID</param>
            /// <returns>経営分析表計算項目の値</returns>
            private Decimal GetAnalysisItemValue(int calculationItemId)
            {
                decimal calculationItemValue;
                // A memo hit means the value was computed earlier in this run, for example because
                // another item's entry referenced this id.
                if (m_CalculationItemValueDictionary.TryGetValue(calculationItemId, out calculationItemValue))
                {
                    return calculationItemValue;
                }

                BEMcaBusinessAnalysisCalculationItem calculationItem;
                if (m_CalculationItemDictionary.TryGetValue(calculationItemId, out calculationItem))
                {
                    // Calls the overload that sums the item's entries, which may come back here
                    // for entries that reference other analysis items. The month-count and
                    // day-count cases apply only through the public overload, not to items reached
                    // this way.
                    calculationItemValue = CalculateCalculationItemValue(calculationItem);

                    // Stored only after the full sum is computed, so the memo never holds a
                    // partial value.
                    m_CalculationItemValueDictionary.Add(calculationItem.Id, calculationItemValue);

                    return calculationItemValue;
                }

                return Decimal.Zero;
            }

            /// <summary>
            /// 経営分析表集計項目軸コードが一致する集計項目軸を検索し、計算した値を返す
            /// </summary>
            /// <param name="totalAxisCode">経営分析表集計項目軸コード</param>
            /// <returns>経営分析表集計項目軸の値</returns>
            private Decimal GetCalculationValue(String totalAxisCode)
            {
                Decimal totalAxisValue;
                // A memo of total axis values by code, filled the same way as the item memo.
                if (m_TotalAxisValueDictionary.TryGetValue(totalAxisCode, out totalAxisValue))
                {
                    return totalAxisValue;
                }

                BEMcaBusinessAnalysisTotalAxis totalAxis;
                if (m_TotalAxisDictionary.TryGetValue(totalAxisCode, out totalAxis))
                {
                    totalAxisValue = CalculateTotalAxisValue(totalAxis);

                    m_TotalAxisValueDictionary.Add(totalAxis.Code, totalAxisValue);

                    return totalAxisValue;
                }

                // Unknown axis codes yield zero.
                return Decimal.Zero;
            }

            /// <summary>
            /// 経営分析表計算項目に入力された値から解析項目の値を計算して返す
            /// </summary>
            /// <param name="calculationItem">経営分析表計算項目</param>
            /// <returns>解析項目の値</returns>
            private Decimal CalculateCalculationItemValue(BEMcaBusinessAnalysisCalculationItem calculationItem)
            {
                var itemValue = Decimal.Zero;

                // Each entry adds or subtracts one value. For example, entries +account (1,000)
                // and -analysis item (600) give 1,000 - 600 = 400. An unknown data type or sign
                // throws rather than being skipped.
                calculationItem.BusinessAnalysisItemEntryList.ForEach(entry =>
                {
                    Decimal value;

                    switch (entry.DataType)
                    {
                        case BusinessAnalysisItemEntryDataType.KamokuCode:
                            // Account entries use the account's own debit/credit mode through the
                            // single-argument CalculateZanCalcValue.
                            value = GetKmkValue(entry.KmkId);
                            break;

                        case BusinessAnalysisItemEntryDataType.AnalysisItemCode:
                            value = GetAnalysisItemValue(entry.ItemId);
                            break;

                        case BusinessAnalysisItemEntryDataType.CalculationCode:
                            // Axis entries sum balances across groups of accounts, using the
                            // axis's debit/credit mode and paper type.
                            value = GetCalculationValue(entry.CalculationCode);
                            break;

                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("経営分析表計算項目要素タイプ");
                    }

                    switch (entry.MarkType)
                    {
                        case MarkType.Plus:
                            itemValue += value;
                            break;

                        case MarkType.Minus:
                            itemValue -= value;
                            break;

                        default:
                            throw AccExceptionFactory.CreateInvalidEnumException("経営分析表計算項目要素の符号");
                    }
                });

                return itemValue;
            }

            /// <summary>
            /// 経営分析表集計項目に入力された値から解析項目の値を計算して返す
            /// </summary>
            /// <param name="totalAxis">集計項目軸</param>
            /// <returns>経営分析表集計項目の値</returns>
            private decimal CalculateTotalAxisValue(BEMcaBusinessAnalysisTotalAxis totalAxis)
            {
                var totalValue = Decimal.Zero;

                // Each target selects accounts on its own, so an account matched by more than one
                // target is counted once per target.
                totalAxis.CalculationTargetList.ForEach(calculationTarget =>
                {
                    var targetZanCalcList = GetTargetZanCalcList(calculationTarget);

                    // An empty selection would add zero, so skipping it leaves the total
                    // unchanged.
                    if (targetZanCalcList.Count == 0)
                    {
                        return;
                    }

                    totalValue += CalculateZanCalcValue(targetZanCalcList, totalAxis);
                });

                return totalValue;
            }

            /// <summary>
            /// 集計グループ情報と集計項目軸に設定された分類が一致する集計情報を、全集計情報から絞り込んで抽出する
            /// </summary>
            /// <param name="calculationTarget">経営分析表集計項目 集計対象情報</param>
            /// <returns>集計情報リスト</returns>
            private List<BEZanCalc> GetTargetZanCalcList(BEMcaBusinessAnalysisTotalAxisTarget calculationTarget)
            {
                // Common targets match accounts by the target's group type. User targets first
                // find attribute groups with the target's calculation type, then match accounts
                // belonging to any of those groups' types. Link targets match accounts by link
                // number.
                switch (calculationTarget.GroupCategory)
                {
                    case GroupCategory.Common:
                        return m_ZanCalcDictionary.Values.Where(zanCalc => zanCalc.Kmk
                                                                                  .IsGroupType(calculationTarget.GroupType))
                                                                                  .ToList();
                    case GroupCategory.User:
                        var targetKmkAttributeGroupList = m_KmkAttributeGroupList
                                                                        .Where(group => group.IsCalculationType(calculationTarget.CalculationType))
                                                                        .ToList();

                        // No attribute group with that calculation type means no accounts are
                        // selected.
                        if (targetKmkAttributeGroupList.Count == 0)
                        {
                            return new List<BEZanCalc>();
                        }

                        return m_ZanCalcDictionary.Values.Where(zanCalc => targetKmkAttributeGroupList
                                                                                   .Exists(targetGroup => zanCalc.Kmk.IsGroupType(targetGroup.GroupType)))
                                                                                   .ToList();

                    case GroupCategory.Link:
                        return m_ZanCalcDictionary.Values.Where(zanCalc => zanCalc.Kmk.KmkAttributeLinkNumber == calculationTarget.LinkNumber)
                                                               .ToList();

                    default:
                        // Any other category throws.
                        throw AccExceptionFactory.CreateInvalidEnumException("集計グループタイプ");
                }
            }

            /// <summary>
            /// 集計方針に従って残高集計リストを集計して返す
            /// </summary>
            /// <param name="zanCalcEnumerable">集計した残高集計</param>
            /// <param name="totalAxis">集計項目軸</param>
            /// <returns>集計結果</returns>
            private static Decimal CalculateZanCalcValue(IEnumerable<BEZanCalc> zanCalcEnumerable, BEMcaBusinessAnalysisTotalAxis totalAxis)
            {
                // Sums the per-account values under the axis rules; an empty sequence gives zero.
                var totalValue = Decimal.Zero;

                foreach (var zanCalc in zanCalcEnumerable)
                {
                    totalValue += CalculateZanCalcValue(zanCalc, totalAxis);
                }

                return totalValue;
            }

            /// <summary>
            /// 集計方針に従って残高集計リストを集計して返す
            /// </summary>
            /// <param name="zanCalc">集計した残高集計</param>
            /// <param name="totalAxis">集計項目軸</param>
            /// <returns>集計結果</returns>
            private static Decimal CalculateZanCalcValue(BEZanCalc zanCalc, BEMcaBusinessAnalysisTotalAxis totalAxis)
            {
                Decimal summaryMoney;

                // Here the axis, not the account, decides the sign: a Dr axis takes debit minus
                // credit, and a Cr axis takes credit minus debit. For example, debit 500 and
                // credit 200 give 300 on a Dr axis and -300 on a Cr axis. Any other mode
                // contributes zero.
                switch (totalAxis.DrCrMode)
                {
                    case DrCrMode.Dr:
                        summaryMoney = zanCalc.DrMoney - zanCalc.CrMoney;
                        break;

                    case DrCrMode.Cr:
                        summaryMoney = zanCalc.CrMoney - zanCalc.DrMoney;
                        break;

                    default:
                        return Decimal.Zero;
                }

                // Only axes with PaperType.Kaikei bring ZenZanMoney into the value; other paper
                // types use the debit/credit difference alone.
                if (totalAxis.PaperType != PaperType.Kaikei)
                {
                    return summaryMoney;
                }

                // ZenZanMoney is added when the account's own mode matches the axis and subtracted
                // otherwise. For example, on a Dr axis with a difference of 300 and ZenZanMoney
                // 1,000, a Dr account gives 1,300 and a Cr account gives 300 - 1,000 = -700.
                if (totalAxis.DrCrMode == zanCalc.Kmk.DrCrMode)
                {
                    return summaryMoney + zanCalc.ZenZanMoney;
                }

                return summaryMoney - zanCalc.ZenZanMoney;
            }

            /// <summary>
            /// 集計情報を解析項目に使用する形式にして返す
            /// </summary>
            /// <param name="zanCalc">残高集計情報</param>
            /// <returns>解析項目に使用する値</returns>
            private static Decimal CalculateZanCalcValue(BEZanCalc zanCalc)
            {
                Decimal summaryMoney;

                // Here the account's own mode sets the sign, so an amount on the account's own
                // side is positive. For example, a Cr account with credit 800 and debit 300 gives
                // 500.
                switch (zanCalc.Kmk.DrCrMode)
                {
                    case DrCrMode.Dr:
                        summaryMoney = zanCalc.DrMoney - zanCalc.CrMoney;
                        break;

                    case DrCrMode.Cr:
                        summaryMoney = zanCalc.CrMoney - zanCalc.DrMoney;
                        break;

                    default:
                        return Decimal.Zero;
                }

                // Only accounts in the LinkKanjoKamoku6 group get ZenZanMoney added; all others
                // use the debit/credit difference alone.
                if (zanCalc.Kmk.IsGroupType(KmkAttributeGroupType.LinkKanjoKamoku6))
                {
                    return zanCalc.ZenZanMoney + summaryMoney;
                }

                return summaryMoney;
            }
        }

        /// <summary>
        /// 経営分析表の計算マネージャ
        /// </summary>
        private class McaReportCalculator
        {
            private readonly BEAccCondition m_Condition;
            /// <summary>
            /// Calculation reports are keyed by their item's Code and input items by Code, so a
            /// formula token is looked up directly by its text.
            /// </summary>
            private readonly IReadOnlyDictionary<String, BEMcaBusinessAnalysisCalculationReport> m_CalculationReportDictionary;
            private readonly IReadOnlyDictionary<String, BEMcaBusinessAnalysisInputItem> m_InputItemDictionary;

            /// <summary>
            /// インスタンスを初期化する
            /// </summary>
            /// <param name="condition">条件指示</param>
            /// <param name="calculationReportEnumerable">経営分析表の計算項目集計結果</param>
            /// <param name="inputItemEnumerable">経営分析表の入力項目</param>
            public McaReportCalculator(BEAccCondition condition, IEnumerable<BEMcaBusinessAnalysisCalculationReport> calculationReportEnumerable, IEnumerable<BEMcaBusinessAnalysisInputItem> inputItemEnumerable)
            {
                if (condition == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException("条件指示");
                }

                // Each input is checked before any dictionary is built, so a bad collection throws
                // before the calculator is partly set up.
                if (calculationReportEnumerable == null || calculationReportEnumerable.Any(calculationItem => calculationItem == null))
                {
                    throw AccExceptionFactory.CreateArgumentNullException("経営分析表計算項目集計結果コレクション");
                }

                if (inputItemEnumerable == null || inputItemEnumerable.Any(inputItem => inputItem == null))
                {
                    throw AccExceptionFactory.CreateArgumentNullException("経営分析表入力項目コレクション");
                }

                m_Condition = condition;
                m_CalculationReportDictionary = CreateCalculationReportDictionary(calculationReportEnumerable);
                m_InputItemDictionary = CreateInputItemDictionary(inputItemEnumerable);
            }

            /// <summary>
            /// 経営分析表計算項目集計結果のディクショナリを作成して返す
            /// </summary>
            /// <param name="calculationReportEnumerable">経営分析表の計算項目集計結果一覧</param>
            /// <returns>経営分析表計算項目のDictionary</returns>
            private static Dictionary<String, BEMcaBusinessAnalysisCalculationReport> CreateCalculationReportDictionary(IEnumerable<BEMcaBusinessAnalysisCalculationReport> calculationReportEnumerable)
            {
                var calculationReportDictionary = new Dictionary<String, BEMcaBusinessAnalysisCalculationReport>();

                foreach (var calculationReport in calculationReportEnumerable)
                {
                    // Duplicate codes throw within each collection. A code shared by a calculation
                    // item and an input item is allowed, and GetItemValue then uses the
                    // calculation report.
                    if (calculationReportDictionary.ContainsKey(calculationReport.Item.Code))
                    {
                        throw AccExceptionFactory.CreateArgumentException("経営分析表計算項目集計結果");
                    }

                    calculationReportDictionary.Add(calculationReport.Item.Code, calculationReport);
                }

                return calculationReportDictionary;
            }

            /// <summary>
            /// 入力項目のディクショナリを作成して返す
            /// </summary>
            /// <param name="inputItemEnumerable">入力項目一覧</param>
            /// <returns>入力項目のDictionary</returns>
            private static Dictionary<String, BEMcaBusinessAnalysisInputItem> CreateInputItemDictionary(IEnumerable<BEMcaBusinessAnalysisInputItem> inputItemEnumerable)
            {
                var inputItemDictionary = new Dictionary<String, BEMcaBusinessAnalysisInputItem>();

                foreach (var inputItem in inputItemEnumerable)
                {
                    if (inputItemDictionary.ContainsKey(inputItem.Code))
                    {
                        throw AccExceptionFactory.CreateArgumentException("経営分析表入力項目");
                    }

                    inputItemDictionary.Add(inputItem.Code, inputItem);
                }

                return inputItemDictionary;
            }

            /// <summary>
            /// 経営分析表分析値の今期値を計算して返す
            /// </summary>
            /// <param name="layout">経営分析表レイアウト</param>
            /// <returns>経営分析表分析値の今期値</returns>
            public Decimal CalculateCurrentValue(BEMcaBusinessAnalysisLayout layout)
            {
                // A row with no formula shows zero.
                if (String.IsNullOrEmpty(layout.Expression))
                {
                    return Decimal.Zero;
                }

                // Codes in the formula are replaced with numbers before parsing. For example,
                // "A/B*100" with A = 50 and B = 200 becomes "50/200*100", which gives 25. The
                // result is rounded to the decimal digits of the layout's unit using the
                // condition's FractionRoundType.
                var substitutionExpression = SubstituteExpression(layout.Expression);

                var expressionParser = new BCBusinessAnalysisReport.ExpressionParser();

                return Tool.Round(expressionParser.Parse(substitutionExpression).Calculate(), Convert.ToInt32(BEMcaBusinessAnalysisLayout.GetDecimalDigit(layout.Unit)), m_Condition.FractionRoundType);
            }

            /// <summary>
            /// 経営分析表分析値の目標値を計算して返す
            /// </summary>
            /// <param name="layout">経営分析表レイアウト</param>
            /// <returns>経営分析表分析値の目標値</returns>
            public Decimal CalculateTargetValue(BEMcaBusinessAnalysisLayout layout)
            {
                // The target is the layout's stored Value, rounded the same way as the current
                // value so the two are compared at the same precision.
                return Tool.Round(layout.Value, Convert.ToInt32(BEMcaBusinessAnalysisLayout.GetDecimalDigit(layout.Unit)), m_Condition.FractionRoundType);
            }

            /// <summary>
            /// 経営分析表分析値の達成率を計算して返す
            /// </summary>
            /// <param name="currentValue">今期値</param>
            /// <param name="targetValue">目標値</param>
            /// <returns>経営分析表分析値の達成率</returns>
            public Decimal CalculateAchievementRatio(Decimal currentValue, Decimal targetValue)
            {
                // Delegates to RatioCalculator with the decimal digits of the Ratio digit type.
                // That digit count is the same for every row, whatever the layout's unit.
                return RatioCalculator.Execute(currentValue, targetValue, Convert.ToInt32(BEMcaBusinessAnalysisLayout.GetDecimalDigit(McaBusinessAnalysisDigit.Ratio)));
            }

            /// <summary>
            /// 計算式中のコードを数値に置換する
            /// </summary>
            /// <param name="expressionText">コードを含む計算式</param>
            /// <returns>計算式</returns>
            private String SubstituteExpression(String expressionText)
            {
                // Empty input gives an empty formula. CalculateCurrentValue already returns zero
                // before this point in that case.
                if (String.IsNullOrEmpty(expressionText))
                {
                    return String.Empty;
                }

                var expression = new Expression(expressionText);

                // Only tokens that are neither operators nor numbers get a value. Substitute later
                // writes that SubstitutionValue back into the text.
                foreach (var token in expression.TokenList)
                {
                    if (token.IsSubstitutionTarget)
                    {
                        token.SubstitutionValue = GetItemValue(token.Text);
                    }
                }

                return expression.Substitute();
            }

            /// <summary>
            /// 計算項目の値を返す
            /// </summary>
            /// <param name="itemCode">経営分析表計算項目のコードか、経営分析表入力項目情報のコード</param>
            /// <returns>経営分析表分析値の金額</returns>
            private Decimal GetItemValue(String itemCode)
            {
                BEMcaBusinessAnalysisCalculationReport calculationReport;
                if (m_CalculationReportDictionary.TryGetValue(itemCode, out calculationReport))
                {
                    // Reads the first report item, which is the single value
                    // CreateCalculationReportList stored at index 1. An empty list or a null value
                    // gives zero.
                    if (calculationReport.ItemList.Count == 0 || !calculationReport.ItemList[0].Value.HasValue)
                    {
                        return Decimal.Zero;
                    }

                    return calculationReport.ItemList[0].Value.Value;
                }

                BEMcaBusinessAnalysisInputItem inputtItem;
                // Codes not found among the calculation reports fall back to the input items.
                // Unknown codes give zero, so the formula can still be evaluated.
                if (m_InputItemDictionary.TryGetValue(itemCode, out inputtItem))
                {
                    return inputtItem.Value;
                }

                return Decimal.Zero;
            }
        }

        /// <summary>
        /// 計算式を管理する機能
        /// </summary>
        private class Expression
        {
            /// <summary>四則演算と式を示す記号で文章を分割する正規表現</summary>
            private static readonly Regex SplitCharRegex = new Regex(@"(\+|-|\*|/|\(|\))");

            /// <summary>
            /// Holds the tokens in formula order, including operator tokens, so Substitute can
            /// rebuild the whole text.
            /// </summary>
            private readonly IReadOnlyList<Token> m_TokenList;
            
            /// <summary>
            /// 文字列を格納したトークンのリストを取得します。
            /// </summary>
            public IReadOnlyList<Token> TokenList
            {
                get { return m_TokenList; }
            }

            /// <summary>
            /// 計算式を初期化する。
            /// </summary>
            /// <param name="expression">計算式</param>
            public Expression(string expression)
            {
                m_TokenList = CreateTokenList(expression);
            }

            /// <summary>
            /// 計算式をトークンリストに分割して返す。
            /// </summary>
            /// <param name="expression">計算式</param>
            /// <returns>トークンのリスト</returns>
            private static List<Token> CreateTokenList(String expression)
            {
                var tokenList = new List<Token>();

                // The capturing group makes Regex.Split keep each operator and parenthesis as its
                // own piece. Adjacent delimiters, and delimiters at either end, produce empty
                // pieces. For example, "A*(B)" splits into A, *, empty, (, B, ), empty, which
                // yields five tokens.
                foreach (var partialText in SplitCharRegex.Split(expression))
                {
                    if (String.IsNullOrEmpty(partialText))
                    {
                        // Dropping empty pieces also keeps the Token constructor, which rejects
                        // empty text, from throwing.
                        continue;
                    }

                    tokenList.Add(new Token(partialText));
                }

                return tokenList;
            }

            /// <summary>
            /// 計算式中のトークンを置換して返す。
            /// </summary>
            /// <returns>置換後の計算式</returns>
            public string Substitute()
            {
                var substituteTextBuilder = new StringBuilder();

                foreach (var token in m_TokenList)
                {
                    // Operators and numeric literals are copied unchanged; code tokens are
                    // replaced by their SubstitutionText.
                    if (!token.IsSubstitutionTarget)
                    {
                        substituteTextBuilder.Append(token.Text);
                        continue;
                    }

                    substituteTextBuilder.Append(token.SubstitutionText);
                }

                return substituteTextBuilder.ToString();
            }

            /// <summary>
            /// トークンを管理する
            /// </summary>
            public class Token
            {
                private readonly String m_Text;

                /// <summary>
                /// トークンを取得する
                /// </summary>
                public String Text
                {
                    get { return m_Text; }
                }

                /// <summary>
                /// 置換対象の文字列かどうか
                /// </summary>
                public Boolean IsSubstitutionTarget
                {
                    get
                    {
                        // Operator and parenthesis tokens match the split pattern and are never
                        // replaced.
                        if (SplitCharRegex.IsMatch(m_Text))
                        {
                            return false;
                        }

                        Decimal parsedValue;
                        // Numeric literals stay as written. Decimal.TryParse with this overload
                        // uses the current culture's number format.
                        if (Decimal.TryParse(m_Text, out parsedValue))
                        {
                            return false;
                        }

                        // Any other text is treated as an item code to be looked up.
                        return true;
                    }
                }

                /// <summary>
                /// 置き換える値
                /// </summary>
                public Decimal SubstitutionValue
                {
                    // Zero until SubstituteExpression assigns the looked-up value.
                    get;
                    set;
                }

                /// <summary>
                /// 置き換える文字列
                /// </summary>
                public String SubstitutionText
                {
                    get
                    {
                        // Negative values are wrapped in parentheses so they stay valid after an
                        // operator. For example, with B = -5, "10-B" becomes "10-(-5)" rather than
                        // "10--5".
                        return SubstitutionValue >= Decimal.Zero
                               ? SubstitutionValue.ToString()
                               : "(" + SubstitutionValue + ")";
                    }
                }

                /// <summary>
                /// トークンの文字列を管理するインスタンスを初期化する
                /// </summary>
                /// <param name="text">トークンの文字列</param>
                public Token(String text)
                {
                    // Empty text is rejected; CreateTokenList skips empty pieces before it
                    // constructs tokens.
                    if (String.IsNullOrEmpty(text))
                    {
                        throw AccExceptionFactory.CreateArgumentNullException("計算式の部分文字列");
                    }

                    m_Text = text;
                }
            }
        }
        #endregion
    }
}
