/*
 * Builds the previous-year comparison monthly report, standard or by department, from
 * trial-balance pattern rows. GetMasterContainer loads the company, the past terms, the pattern
 * header, its accounts and attribute groups, then builds the pattern's axis rows from layouts and
 * edits. CalculateZanCalc fills the current-year balances and the previous-year totals.
 * CreateMonthlyItemList turns them into one row per account, with current and prior money for each
 * column. MergeTrialBalanceAxis folds those rows into pattern rows, with signs adjusted by debit
 * or credit side. Shared state passes through fields: m_KmkDictionary is filled in
 * GetMasterContainer for HideItemCaseOfLock, and m_CurrentKmkZanCalcDictionary is filled in
 * CalculateZanCalc for CreateMonthlyItemList, so those steps must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 前年比月次（標準・部門別）の算出処理コンテキストです。試算表パターンの行ごとに、期間ごとの当年と前年（過年度 1 年前）の金額を出します。
    /// </summary>
    internal class BCPrevComparisonMonthlyCalculateOutputMethodContext : BCPrevComparisonMonthlyCalculateOutputMethodContextBase
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">業務処理結果</param>
        /// <param name="sheetTypeFlags">シート区分</param>
        /// <param name="calcKind">算出の種類（標準・部門別）</param>
        public BCPrevComparisonMonthlyCalculateOutputMethodContext(BusinessResult result, OutputSheetTypeFlags sheetTypeFlags, MonthlyReportCalcKind calcKind)
            : base(result, sheetTypeFlags)
        {
            this.CalcKind = calcKind;
        }

        /// <summary>算出の種類</summary>
        public MonthlyReportCalcKind CalcKind { get; private set; }

        /// <summary>当年の科目別の残高計算結果（キーは期間の初日）</summary>
        private Dictionary<IntDate, List<BEZanCalc>> m_CurrentKmkZanCalcDictionary = new Dictionary<IntDate, List<BEZanCalc>>();

        /// <summary>科目の検索用（ID がキー）</summary>
        private Dictionary<int, BEKmk> m_KmkDictionary = new Dictionary<int, BEKmk>();

        /// <summary>
        /// Accounts, account attribute groups, departments and department groups are the local
        /// masters synced before calculation.
        /// </summary>
        protected override List<LocalMasterSyncCacher> GetMasterSyncCacherList()
        {
            return new List<LocalMasterSyncCacher> { new KmkSyncCacher(), new KmkAttributeGroupCacher(), new BuSyncCacher(), new BuGroupSyncCacher() };
        }

        /// <summary>
        /// The lambda captures condition, so Validate_PrevComparisonMonthly runs when the
        /// constraint is checked, not when this list is built.
        /// </summary>
        protected override List<IBusinessConstraint> GetConstraints(BEAccCondition condition)
        {
            return new List<IBusinessConstraint>
            {
                new ExceptionConstraintConditionNotNull(),
                new ExceptionConstraintCondition(() => condition.Validate_PrevComparisonMonthly(false, true)),
                new TORMETO.Acc.BusinessComponent.Constraints.ConstraintCalcPatternExist(TORMETO.Acc.BusinessComponent.Constraints.ConstraintCalcPatternExist.CheckType.TrialBalance),
            };
        }

        /// <summary>
        /// 会社・過年度・試算表パターンの行（レイアウト・編集・科目・科目属性グループから作る試算表の軸）を読み込みます。
        /// </summary>
        public override MonthlyCalcRelationMasterContainerBase GetMasterContainer()
        {
            var masterContainer = new TrialBalanceMonthlyCalcRelationMasterContainer();
            // The && chain stops at the first retrieval that returns false, and every later load
            // is skipped.
            if (RetrieveXComp() && RetrievePastCompTerm() && RetrieveTrialBalanceHeader() && RetrieveKmkList(TrialBalanceHeader.Pattern, true)
                && RetrieveKmkAttributeGroupList(TrialBalanceHeader.Pattern) && RetrieveValuationOut(BookType.Normal))
            {
                // Layouts and edits are limited to the header's Id and to the paper types in
                // PaperTypeList, matched with an IN operator.
                var layoutCondition = new BETrialBalanceLayoutAndEditCondition { TrialBalanceHeaderId = TrialBalanceHeader.Id, PaperTypeCollection = PaperTypeList, PaperTypeOperator = WhereQueryOperator.In };
                var layoutList = BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(layoutCondition).Target;
                var editList = BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(layoutCondition).Target;
                // The axis is built with IgnoreContrastKmk and with the same account list and
                // attribute groups that were loaded above.
                var axisResult = BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(new BETrialBalanceAxisCondition
                {
                    Header = TrialBalanceHeader, LayoutList = layoutList, EditList = editList, ValuationOut = ValuationOut, KmkList = KmkList,
                    KmkAttributeGroupList = KmkAttributeGroupList, Option = AxisOptionFlags.IgnoreContrastKmk, Comp = Comp,
                });
                masterContainer.SetXComp(XComp);
                masterContainer.SetPastCompTerm(PrevPastCompTerm);
                // A null past-term list is stored as an empty list, so readers of the container do
                // not get null.
                masterContainer.SetPastCompTermList(PastCompTermList ?? new List<BEPastCompTerm>());
                masterContainer.SetKmkCollection(KmkList);
                masterContainer.SetAxisList(axisResult.Target);
                masterContainer.SetTrialBalanceEditList(editList);
                // ToDictionary throws if two accounts share an Id.
                m_KmkDictionary = KmkList.ToDictionary(kmk => kmk.Id);
            }
            else if (string.IsNullOrEmpty(BusinessResult.ErrorMessage))
            {
                // A failed retrieval that set no error message is treated as an unexpected state
                // and raises an exception instead of returning.
                throw AccExceptionFactory.CreateInvalidOperationException("業務要求結果");
            }
            // Set on both the success path and the failure path, so the caller can read any error
            // from a failed retrieval through the container.
            masterContainer.BusinessResult = this.BusinessResult;
            return masterContainer;
        }

        /// <summary>
        /// 当年の期間と、それに対応する前年の期間の科目別の残高を計算します。
        /// </summary>
        public override BusinessResult CalculateZanCalc(MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            BEAccCondition condition = CastToAccCondition();
            var current = CalculateCurrentKmkZanCalcDictionary(masterContainer, condition);
            // If the current-year calculation fails, the previous year is not calculated and the
            // current error is carried forward as prev.
            var prev = current.Status == BusinessStatus.Error ? current : CalculatePrevKmkZanCalcDictionary(masterContainer, condition);
            if (prev.Status == BusinessStatus.Error)
            {
                // The failing result's code and message are copied onto this context, and the
                // failing result itself is kept as InnerResult.
                SetConstraintError(prev.ErrorCode, prev.ErrorMessage);
                BusinessResult.InnerResult = prev;
                return BusinessResult;
            }
            // Both dictionaries are stored only when both calculations succeeded.
            m_CurrentKmkZanCalcDictionary = current.Target;
            SetPrevKmkTotalZanCalcDictionary(prev);
            return BusinessResult;
        }

        /// <summary>
        /// 科目ごとに、期間ごとの当年・前年の金額（集計金額の種類に従った発生または残高）の行を作ります。
        /// </summary>
        public override IEnumerable<IMonthlyReportEntity> CreateMonthlyItemList(MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber)
        {
            BEAccCondition condition = CastToAccCondition();
            var current = new MonthlyReportMoneyCalculator(m_CurrentKmkZanCalcDictionary, condition, masterContainer, GetIntervalList());
            // Previous-year intervals come from the previous past term and the company's month
            // ranges, so each column lines up with the matching current-year column.
            var prev = new MonthlyReportMoneyCalculator(PrevKmkTotalZanCalcDictionary, condition, masterContainer, GetPrevIntervalList(masterContainer.PrevPastCompTerm, masterContainer.XComp.MonthRanges, true));
            // Columns are indexed from zero for the calculators but numbered from one; for
            // example, lastMoneySetColumnNumber 12 gives ColumnNumber 1 to 12.
            return masterContainer.KmkCollection.Select(kmk => new BEPrevComparisonMonthly
            {
                Type = DataType.Normal,
                KmkId = kmk.Id,
                ItemList = Enumerable.Range(0, lastMoneySetColumnNumber).Select(index => new BEPrevComparisonMonthlyItem
                {
                    ColumnNumber = index + 1, Money = current.Execute(index, kmk.Id, 0), PrevMoney = prev.Execute(index, kmk.Id, 0)
                }).ToList(),
            }).ToList();
        }

        /// <summary>
        /// 試算表パターンの行の順に並べ直します。科目行はその科目（合計科目は子科目も）、計算行は属する科目属性グループの科目を、
        /// 行の貸借と科目の貸借が違えば符号を反転して合計します。0 円の科目行は 0 円を出力する指定のときだけ残します。
        /// </summary>
        public override IEnumerable<IMonthlyReportEntity> MergeTrialBalanceAxis(IEnumerable<IMonthlyReportEntity> monthlyList, MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber)
        {
            BEAccCondition condition = CastToAccCondition();
            // One entry per account row, keyed by KmkId; a repeated KmkId would make ToDictionary
            // throw.
            Dictionary<int, BEPrevComparisonMonthly> kmkRows = monthlyList.Cast<BEPrevComparisonMonthly>().ToDictionary(row => row.KmkId);
            var result = new List<BEPrevComparisonMonthly>();
            foreach (BETrialBalanceAxis axis in ((TrialBalanceMonthlyCalcRelationMasterContainer)masterContainer).AxisCollection)
            {
                List<BEKmk> targetKmkList;
                if (axis.DisplayItemType == DisplayItemType.Kmk)
                {
                    // An account axis sums the account itself plus its child accounts.
                    targetKmkList = new List<BEKmk> { axis.Kmk };
                    targetKmkList.AddRange(axis.ChildKmkList);
                }
                else if (axis.DisplayItemType == DisplayItemType.Calc)
                {
                    // A calculation axis sums every account that belongs to any of the axis's
                    // group types.
                    targetKmkList = masterContainer.FindAllFromKmkList(kmk => axis.GroupTypeList.Exists(groupType => kmk.IsGroupType(groupType)));
                }
                else
                {
                    // Axis types other than account and calculation produce no output row.
                    continue;
                }
                // Calculation rows get KmkId 0, which HideItemCaseOfLock keeps unconditionally.
                var row = new BEPrevComparisonMonthly
                {
                    Type = DataType.Normal, KmkId = axis.DisplayItemType == DisplayItemType.Kmk ? axis.Kmk.Id : 0, LayoutId = axis.LayoutId, ItemName = axis.ItemName,
                    DisplayItemType = axis.DisplayItemType, PaperType = axis.PaperType,
                    ItemList = Enumerable.Range(1, lastMoneySetColumnNumber).Select(column => new BEPrevComparisonMonthlyItem { ColumnNumber = column }).ToList(),
                };
                // The row's side comes from the account for account rows and from the axis for
                // calculation rows.
                DrCrMode rowDrCrMode = axis.DisplayItemType == DisplayItemType.Kmk ? axis.Kmk.DrCrMode : axis.DrCrMode;
                foreach (BEKmk kmk in targetKmkList)
                {
                    BEPrevComparisonMonthly kmkRow;
                    if (!kmkRows.TryGetValue(kmk.Id, out kmkRow))
                    {
                        // Accounts with no calculated row add nothing.
                        continue;
                    }
                    // For example, a debit row with a credit account whose Money is 500 has 500
                    // subtracted from the row.
                    decimal sign = kmk.DrCrMode == rowDrCrMode ? 1m : -1m;
                    // Both ItemLists are built from lastMoneySetColumnNumber, so the indexes line
                    // up.
                    for (int i = 0; i < row.ItemList.Count; i++)
                    {
                        row.ItemList[i].Money += sign * kmkRow.ItemList[i].Money;
                        row.ItemList[i].PrevMoney += sign * kmkRow.ItemList[i].PrevMoney;
                    }
                }
                // Only account rows are dropped when every column is zero in both years and Is0Yen
                // is off; calculation rows are always kept.
                if (axis.DisplayItemType == DisplayItemType.Kmk && !condition.OtherCondition.Is0Yen && row.ItemList.All(item => item.Money == 0 && item.PrevMoney == 0))
                {
                    continue;
                }
                result.Add(row);
            }
            return result;
        }

        /// <summary>
        /// ロック中の科目の行を出力しません。
        /// </summary>
        public override IEnumerable<IMonthlyReportEntity> HideItemCaseOfLock(IEnumerable<IMonthlyReportEntity> monthlyList)
        {
            // A row stays if it is a calculation row (KmkId 0), if its account is not in the
            // dictionary, or if IsActiveLawsMode is true for its account.
            return monthlyList.Cast<BEPrevComparisonMonthly>().Where(row => row.KmkId == 0 || !m_KmkDictionary.ContainsKey(row.KmkId) || m_KmkDictionary[row.KmkId].IsActiveLawsMode()).ToList();
        }

        /// <summary>
        /// 合計は試算表パターンの計算行が持つので、行はそのままです。
        /// </summary>
        public override IEnumerable<IMonthlyReportEntity> SetTotal(IEnumerable<IMonthlyReportEntity> monthlyList, int lastMoneySetColumnNumber, MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            return monthlyList;
        }

        public override IEnumerable<IMonthlyReportEntity> ClearReferenceMaster(IEnumerable<IMonthlyReportEntity> monthlyList)
        {
            return monthlyList;
        }

        public override BusinessResult CreateResult(int lastMoneySetColumnNumber, IEnumerable<IMonthlyReportEntity> monthlyList, MonthlyCalcRelationMasterContainerBase masterContainer)
        {
            // SetRatio later casts the result to this same type.
            return new BIPrevComparisonMonthlyResult { LastMoneySetColumnNumber = lastMoneySetColumnNumber, PrevComparisonMonthlyList = monthlyList.Cast<BEPrevComparisonMonthly>().ToList() };
        }

        /// <summary>
        /// 前年比（当年金額の前年金額に対する百分率）を列ごとに計算します。
        /// </summary>
        public override BusinessResult SetRatio(BusinessResult result)
        {
            foreach (BEPrevComparisonMonthlyItem item in ((BIPrevComparisonMonthlyResult)result).PrevComparisonMonthlyList.SelectMany(row => row.ItemList))
            {
                // The ratio is calculated from each column's current and prior money.
                item.Ratio = RatioCalculator.Execute(item.Money, item.PrevMoney, 1);
            }
            return result;
        }
    }
}
