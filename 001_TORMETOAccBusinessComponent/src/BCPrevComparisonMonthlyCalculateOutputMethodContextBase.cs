/*
 * Extends the monthly calculation context with a prior-year comparison. It finds the single valid
 * one-year-before past term and derives the prior-year interval list from it. It then computes
 * per-account balances for the current intervals and for those prior intervals through the shared
 * CalculateZanCalc helper. Prior-year results go into their own occur and total dictionaries
 * through the two setters, alongside the current-year ones in the base class. The column count
 * given to the base stages equals the number of current intervals, and the prior intervals are
 * built per month or per quarter according to the condition's IntervalType.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// 前年比月次系の算出処理コンテキストの基にする抽象クラスです。
    /// </summary>
    internal abstract class BCPrevComparisonMonthlyCalculateOutputMethodContextBase
        : BCMonthlyReportCalculateOutputMethodContextBase {

        /// <summary>
        /// 比較前会計期別情報プロパティ
        /// </summary>
        protected BEPastCompTerm PrevPastCompTerm { get; set; }

        /// <summary>
        /// 比較前年の科目按分残高一覧のディクショナリプロパティ
        /// </summary>
        protected Dictionary<IntDate, List<BEZanCalc>> PrevKmkOccurZanCalcDictionary { get; private set; }

        /// <summary>
        /// 比較前年の科目残高一覧のディクショナリプロパティ
        /// </summary>
        protected Dictionary<IntDate, List<BEZanCalc>> PrevKmkTotalZanCalcDictionary { get; private set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">業務処理結果。</param>
        public BCPrevComparisonMonthlyCalculateOutputMethodContextBase(BusinessResult result)
            : base(result) {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">業務処理結果。</param>
        /// <param name="sheetTypeFlags">シート区分。</param>
        public BCPrevComparisonMonthlyCalculateOutputMethodContextBase(BusinessResult result, OutputSheetTypeFlags sheetTypeFlags)
            : base(result, sheetTypeFlags) {
            // Only this overload creates the prior-year dictionaries; the one-argument constructor
            // leaves them null until a setter runs.
            this.PrevKmkOccurZanCalcDictionary = new Dictionary<IntDate, List<BEZanCalc>>();
            this.PrevKmkTotalZanCalcDictionary = new Dictionary<IntDate, List<BEZanCalc>>();
        }

        /// <summary>
        /// 比較前年の会計期別情報を取得します。
        /// </summary>
        /// <returns>有効な前年のデータを取得できた場合は true。それ以外は false。</returns>
        /// <remarks>
        /// 前年比系の月次では、取得するデータは一件のみになります。
        /// </remarks>
        protected bool RetrievePastCompTerm() {
            // A found term is cached, so the lookup runs once per context. When the lookup finds
            // nothing, the field stays null and each later call queries again.
            if (this.PrevPastCompTerm != null) {
                return true;
            }

            var find = BCFactory.Instance.CreateBCPastCompTerm().Find(new BEPastCompTermCondition {
                YearBefore = YearBefore.Before1Year,
                ValidTermOnly = true
            });

            // Only an Error status stops here, after recording the error code and message on this
            // context's result; other statuses fall through.
            if (find.Status == BusinessStatus.Error) {
                this.SetConstraintError(find.ErrorCode, find.ErrorMessage);
                return false;
            }

            // Only the first found term is used. When no term is found the method still returns
            // true, leaving PrevPastCompTerm null and PastCompTermList unchanged, so callers must
            // treat a missing prior year as a valid state.
            if (find.Target != null && find.Target.Count > 0) {
                this.PrevPastCompTerm = find.Target[0];
                this.PastCompTermList = new List<BEPastCompTerm> { this.PrevPastCompTerm };
            }

            return true;
        }

        /// <summary>
        /// 当年の科目ごとの残高を計算した結果を生成します。
        /// </summary>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <param name="condition">条件エンティティ。</param>
        /// <param name="kmkAttributeType">科目属性区分。</param>
        /// <returns>業務集約型エンティティ結果。</returns>
        protected BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalculateCurrentKmkZanCalcDictionary(
            MonthlyCalcRelationMasterContainerBase masterContainer, BEAccCondition condition,
            KmkAttributeType kmkAttributeType = 0) {

            // Uses the condition's own IntervalList, so the current year yields one dictionary key
            // per interval start date that has a result.
            return this.CalculateZanCalc(
                CalcWayForZanCalc.ByKmk, condition.IntervalList, masterContainer, condition, kmkAttributeType);
        }

        /// <summary>
        /// 比較前年の科目ごとの残高を計算した結果を生成します。
        /// </summary>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <param name="condition">条件エンティティ。</param>
        /// <param name="kmkAttributeType">科目属性区分。</param>
        /// <returns>
        /// 業務集約型エンティティ結果。要素が存在しない場合は要素数 0 のコレクションが Target プロパティに設定されます。
        /// </returns>
        protected BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalculatePrevKmkZanCalcDictionary(
            MonthlyCalcRelationMasterContainerBase masterContainer, BEAccCondition condition,
            KmkAttributeType kmkAttributeType = 0) {

            // The prior term comes from the master container, not from PrevPastCompTerm, so the
            // container must already hold it; with no prior term the interval list is empty.
            var intList = this.GetPrevIntervalList(masterContainer.PrevPastCompTerm, masterContainer.XComp.MonthRanges);
            if (intList.Any() == false) {
                // No balance calculation runs when there are no prior intervals. The empty
                // dictionary lets callers store the result with the setter and iterate it without
                // a null check.
                return new BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> {
                    Target = new Dictionary<IntDate, List<BEZanCalc>>(),
                };
            }

            return this.CalculateZanCalc(CalcWayForZanCalc.ByKmk, intList, masterContainer, condition, kmkAttributeType);
        }

        /// <summary>
        /// <see cref="PrevKmkTotalZanCalcDictionary"/> に比較前年の科目残高一覧のディクショナリを設定します。
        /// </summary>
        /// <param name="result">業務集約型エンティティ結果。</param>
        protected void SetPrevKmkTotalZanCalcDictionary(
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> result) {
            this.PrevKmkTotalZanCalcDictionary = result.Target;
        }

        /// <summary>
        /// <see cref="PrevKmkOccurZanCalcDictionary"/> に比較前年の科目按分残高一覧のディクショナリを設定します。
        /// </summary>
        /// <param name="result">業務集約型エンティティ結果。</param>
        protected void SetPrevKmkOccurZanCalcDictionary(
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> result) {
            this.PrevKmkOccurZanCalcDictionary = result.Target;
        }

        /// <summary>
        /// 現在計画月数を取得します。
        /// </summary>
        /// <returns>
        /// 現在計画月数の期間日付値の数（列数）が取得できます。
        /// </returns>
        public override int GetLastMoneySetColumnNumber() {
            // For example, a condition with twelve monthly intervals gives 12, and one with four
            // quarterly intervals gives 4.
            return this.GetIntervalList().Count;
        }

        /// <summary>
        /// 業務の条件エンティティから抽出した期間リストを取得します。
        /// </summary>
        /// <returns>
        /// 月度とそれに対応する期間をまとめたリスト。
        /// </returns>
        protected override List<PeriodDate> GetIntervalList() {
            return this.CastToAccCondition().IntervalList;
        }

        /// <summary>
        /// 比較前年のインターバル情報リストを取得します。
        /// </summary>
        /// <param name="pastCompTerm">比較前年の会計期別情報。nullを指定できます。</param>
        /// <param name="monthRangeList">月範囲のリスト</param>
        /// <param name="requiresAddBlankInterval">前期間リストに空のインターバル情報を挿入するかどうか。</param>
        /// <returns>比較前年のインターバル情報リスト。pastCompTerm が null の場合は要素数が 0 の List が返されます。</returns>
        /// <exception cref="AccInvalidEnumException">
        /// 未知の区分値を<see cref="IntervalType"/> プロパティから検出しました。
        /// </exception>
        protected List<PeriodDate> GetPrevIntervalList(
            BEPastCompTerm pastCompTerm, List<BEMonthRange> monthRangeList, bool requiresAddBlankInterval = false) {

            // This check comes before the IntervalType switch, so a null term yields an empty list
            // even for an interval type that would otherwise throw.
            if (pastCompTerm == null) {
                return new List<PeriodDate>();
            }

            // Both creators receive the current intervals, the current month ranges and the prior
            // term's month ranges, and requiresAddBlankInterval passes through unchanged.
            switch (this.CastToAccCondition().IntervalType) {
                case IntervalType.Month:
                    return PrevIntervalListCreator.ExecuteMonthly(
                        this.GetIntervalList(), monthRangeList, pastCompTerm.PastMonthRangeList, requiresAddBlankInterval);

                case IntervalType.Quarter:
                    return PrevIntervalListCreator.ExexuteQuarter(
                        this.GetIntervalList(), monthRangeList, pastCompTerm.PastMonthRangeList, requiresAddBlankInterval);

                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("IntervalType");
            }
        }
    }
}
