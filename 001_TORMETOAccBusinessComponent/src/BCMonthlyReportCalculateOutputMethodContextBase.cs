/*
 * Holds the shared state and helpers for contexts that compute a monthly report's output.
 * Subclasses implement the abstract stages, each of which takes or returns the monthly item list,
 * the master container or the last money column number. The protected CalculateZanCalc helper
 * builds a balance-calculation condition and runs the monthly balance calculation against the
 * container's company and past-term data. On success it attaches account master data through
 * JoinMaster. Subclasses can store its results through the two setters into the occur and total
 * dictionaries keyed by interval start date, and PaperTypeList turns the sheet flags given to the
 * constructor into the papers to output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent {

    /// <summary>
    /// 月次レポートの算出処理メソッドのコンテキストを表す抽象クラスです。
    /// </summary>
    internal abstract class BCMonthlyReportCalculateOutputMethodContextBase : BCMonthlyReportMethodContextBase {

        /// <summary>
        /// 関連マスタコンテナを取得します。
        /// </summary>
        /// <returns>関連マスタコンテナ。</returns>
        public abstract MonthlyCalcRelationMasterContainerBase GetMasterContainer();

        /// <summary>
        /// 残高計算を行います。
        /// </summary>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <returns>業務処理結果。</returns>
        public abstract BusinessResult CalculateZanCalc(MonthlyCalcRelationMasterContainerBase masterContainer);

        /// <summary>
        /// 金額を設定する最終列番号を取得します。
        /// </summary>
        /// <returns>最終列番号。</returns>
        public abstract int GetLastMoneySetColumnNumber();

        /// <summary>
        /// 月次の明細リストを生成します。
        /// </summary>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <param name="lastMoneySetColumnNumber">金額を設定する最終列番号。</param>
        /// <returns>月次の明細リスト。</returns>
        public abstract IEnumerable<IMonthlyReportEntity> CreateMonthlyItemList(
            MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber);

        /// <summary>
        /// 残高試算表の軸をマージします。
        /// </summary>
        /// <param name="monthlyList">月次の明細リスト。</param>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <param name="lastMoneySetColumnNumber">金額を設定する最終列番号。</param>
        /// <returns>月次の明細リスト。</returns>
        public abstract IEnumerable<IMonthlyReportEntity> MergeTrialBalanceAxis(
            IEnumerable<IMonthlyReportEntity> monthlyList,
            MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber);

        /// <summary>
        /// ロック時の項目を非表示にします。
        /// </summary>
        /// <param name="monthlyList">月次の明細リスト。</param>
        /// <returns>月次の明細リスト。</returns>
        public abstract IEnumerable<IMonthlyReportEntity> HideItemCaseOfLock(IEnumerable<IMonthlyReportEntity> monthlyList);

        /// <summary>
        /// 合計を設定します。
        /// </summary>
        /// <param name="monthlyList">月次の明細リスト。</param>
        /// <param name="lastMoneySetColumnNumber">金額を設定する最終列番号。</param>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <returns>月次の明細リスト。</returns>
        public abstract IEnumerable<IMonthlyReportEntity> SetTotal(
            IEnumerable<IMonthlyReportEntity> monthlyList, int lastMoneySetColumnNumber,
            MonthlyCalcRelationMasterContainerBase masterContainer);

        /// <summary>
        /// 参照マスタをクリアします。
        /// </summary>
        /// <param name="monthlyList">月次の明細リスト。</param>
        /// <returns>月次の明細リスト。</returns>
        public abstract IEnumerable<IMonthlyReportEntity> ClearReferenceMaster(IEnumerable<IMonthlyReportEntity> monthlyList);

        /// <summary>
        /// 結果を生成します。
        /// </summary>
        /// <param name="lastMoneySetColumnNumber">金額を設定する最終列番号。</param>
        /// <param name="monthlyList">月次の明細リスト。</param>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <returns>業務処理結果。</returns>
        public abstract BusinessResult CreateResult(
            int lastMoneySetColumnNumber, IEnumerable<IMonthlyReportEntity> monthlyList,
            MonthlyCalcRelationMasterContainerBase masterContainer);

        /// <summary>
        /// 比率を設定します。
        /// </summary>
        /// <param name="result">業務処理結果。</param>
        /// <returns>業務処理結果。</returns>
        public abstract BusinessResult SetRatio(BusinessResult result);

        /// <summary>
        /// 科目按分残高一覧のディクショナリプロパティ
        /// </summary>
        protected Dictionary<IntDate, List<BEZanCalc>> KmkOccurZanCalcDictuonary { get; private set; }

        /// <summary>
        /// 科目残高一覧のディクショナリプロパティ
        /// </summary>
        protected Dictionary<IntDate, List<BEZanCalc>> KmkTotalZanCalcDictuonary { get; private set; }

        /// <summary>
        /// シート区分プロパティ
        /// </summary>
        protected OutputSheetTypeFlags SheetTypeFlags { get; private set; }

        /// <summary>
        /// 紙面区分のリストプロパティ
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// <see cref="SheetTypeFlags"/> に期待しているビットフラグが何も設定されていません。
        /// </exception>
        public List<PaperType> PaperTypeList {
            // Builds a new list on every read, so callers never share an instance and each read
            // repeats the flag checks.
            get {
                var paperTypeList = new List<PaperType>();

                // Papers are always added in the order BSType01, PLType01, CRType01. For example,
                // BSType01 | CRType01 gives [BSType01, CRType01].
                if ((SheetTypeFlags & OutputSheetTypeFlags.BSType01) != 0) {
                    paperTypeList.Add(PaperType.BSType01);
                }
                if ((SheetTypeFlags & OutputSheetTypeFlags.PLType01) != 0) {
                    paperTypeList.Add(PaperType.PLType01);
                }
                if ((SheetTypeFlags & OutputSheetTypeFlags.CRType01) != 0) {
                    paperTypeList.Add(PaperType.CRType01);
                }

                // Bits other than the three tested flags are ignored, so a SheetTypeFlags value of
                // zero, or one holding only other bits, ends in the documented exception.
                if (paperTypeList.Count == 0) {
                    throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
                }

                return paperTypeList;
            }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">業務処理結果。</param>
        public BCMonthlyReportCalculateOutputMethodContextBase(BusinessResult result)
            : base(result) {
            // This constructor sets only PastCompTermList. SheetTypeFlags keeps its default value
            // with no bits set, so reading PaperTypeList throws, and both balance dictionaries
            // stay null until their setters run.
            this.PastCompTermList = new List<BEPastCompTerm>();
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result">業務処理結果。</param>
        /// <param name="sheetTypeFlags">シート区分。</param>
        public BCMonthlyReportCalculateOutputMethodContextBase(BusinessResult result, OutputSheetTypeFlags sheetTypeFlags)
            : base(result) {
            // Only this overload records the sheet flags, and it starts both balance dictionaries
            // empty so subclasses can read them before any calculation result has been stored.
            this.SheetTypeFlags = sheetTypeFlags;
            this.PastCompTermList = new List<BEPastCompTerm>();
            this.KmkOccurZanCalcDictuonary = new Dictionary<IntDate, List<BEZanCalc>>();
            this.KmkTotalZanCalcDictuonary = new Dictionary<IntDate, List<BEZanCalc>>();
        }

        /// <summary>
        /// 科目残高一覧のディクショナリを設定します。
        /// </summary>
        /// <param name="result">業務集約型エンティティ結果。</param>
        protected void SetKmkTotalZanCalcDictionary(
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> result) {
            // Stores result.Target as it is, whatever result.Status is; a null Target replaces the
            // empty dictionary created by the constructor.
            this.KmkTotalZanCalcDictuonary = result.Target;
        }

        /// <summary>
        /// 科目按分残高一覧のディクショナリを設定します。
        /// </summary>
        /// <param name="result">業務集約型エンティティ結果。</param>
        protected void SetKmkOccurZanCalcDictionary(
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> result) {
            // Follows the same rule as the total setter: the Target reference is kept without
            // checking the status or checking for null.
            this.KmkOccurZanCalcDictuonary = result.Target;
        }

        /// <summary>
        /// 残高計算を行います。
        /// </summary>
        /// <param name="calcWayForZanCalc">残高計算方式。</param>
        /// <param name="intervalList">期間日付のリスト。</param>
        /// <param name="masterContainer">マスタコンテナ。</param>
        /// <param name="condition">会計共通の条件エンティティ。</param>
        /// <param name="kmkAttributeType">科目属性区分。</param>
        /// <returns>業務集約型エンティティ結果。</returns>
        protected BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalculateZanCalc(
            CalcWayForZanCalc calcWayForZanCalc, List<PeriodDate> intervalList,
            MonthlyCalcRelationMasterContainerBase masterContainer,
            BEAccCondition condition = null, KmkAttributeType kmkAttributeType = 0) {

            // The optional condition and kmkAttributeType (default 0) pass straight through to the
            // base class, which builds the condition for the given calculation way and intervals.
            var zanCalcCondition = base.CreateZanCalcCondition(
                calcWayForZanCalc, kmkAttributeType, intervalList, condition);

            // The company data and the past-term collection both come from the master container,
            // so the container must be filled before this runs; ToList materializes the collection
            // into a list for the call.
            var result = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(
                zanCalcCondition, masterContainer.XComp, masterContainer.PastCompTermCollection.ToList());

            // 残高計算結果に科目名称等を紐付けます。
            if (result.Status == BusinessStatus.Completed) {
                // Any status other than Completed returns the calculation result untouched and
                // without account names, so callers should check Status before reading Target.
                result.Target = this.JoinMaster(
                    intervalList, result.Target, masterContainer.KmkCollection.ToList());
            }

            return result;
        }

        /// <summary>
        /// 残高計算結果に科目名称等を紐付けます。
        /// </summary>
        /// <param name="intervalList">期間リスト。</param>
        /// <param name="zanCalcDict">残高計算結果ディクショナリ。</param>
        /// <param name="kmkList">科目のリスト。</param>
        /// <returns>
        /// マスタ情報が含まれた残高計算結果ディクショナリ。
        /// </returns>
        private Dictionary<IntDate, List<BEZanCalc>> JoinMaster(
            List<PeriodDate> intervalList,
            Dictionary<IntDate, List<BEZanCalc>> zanCalcDict,
            IList<BEKmk> kmkList) {

            // A null or empty result is returned as it was received, and no interval lookups run.
            if (zanCalcDict == null || zanCalcDict.Count == 0) {
                return zanCalcDict;
            }

            // The interval list drives the lookups, not the dictionary. With intervals A and B
            // where only A's DateFrom is a key, only A's list is joined. Dictionary keys that
            // match no interval's DateFrom are left as calculated.
            intervalList.ForEach((interval) => {
                List<BEZanCalc> zanCalcList;
                if (zanCalcDict.TryGetValue(interval.DateFrom, out zanCalcList) == true) {

                    zanCalcList.Join(kmkList);
                }
            });

            // The same dictionary instance is returned, so the caller's result.Target keeps
            // pointing at it.
            return zanCalcDict;
        }
    }
}
