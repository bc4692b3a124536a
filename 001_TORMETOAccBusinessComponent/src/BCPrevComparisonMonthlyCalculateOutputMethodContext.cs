using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 前年比月次（標準・部門別）の算出処理コンテキストです。
    /// 算出の中身は前年比月次のジョブで書きます。それまでは各段階が NotSupportedException を投げます。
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

        private NotSupportedException NotFilled(string name) => new NotSupportedException(nameof(BCPrevComparisonMonthlyCalculateOutputMethodContext) + "." + name);

        protected override List<LocalMasterSyncCacher> GetMasterSyncCacherList() => throw NotFilled(nameof(GetMasterSyncCacherList));

        protected override List<IBusinessConstraint> GetConstraints(BEAccCondition condition) => throw NotFilled(nameof(GetConstraints));

        public override MonthlyCalcRelationMasterContainerBase GetMasterContainer() => throw NotFilled(nameof(GetMasterContainer));

        public override BusinessResult CalculateZanCalc(MonthlyCalcRelationMasterContainerBase masterContainer) => throw NotFilled(nameof(CalculateZanCalc));

        public override IEnumerable<IMonthlyReportEntity> CreateMonthlyItemList(MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber) => throw NotFilled(nameof(CreateMonthlyItemList));

        public override IEnumerable<IMonthlyReportEntity> MergeTrialBalanceAxis(IEnumerable<IMonthlyReportEntity> monthlyList, MonthlyCalcRelationMasterContainerBase masterContainer, int lastMoneySetColumnNumber) => throw NotFilled(nameof(MergeTrialBalanceAxis));

        public override IEnumerable<IMonthlyReportEntity> HideItemCaseOfLock(IEnumerable<IMonthlyReportEntity> monthlyList) => throw NotFilled(nameof(HideItemCaseOfLock));

        public override IEnumerable<IMonthlyReportEntity> SetTotal(IEnumerable<IMonthlyReportEntity> monthlyList, int lastMoneySetColumnNumber, MonthlyCalcRelationMasterContainerBase masterContainer) => throw NotFilled(nameof(SetTotal));

        public override IEnumerable<IMonthlyReportEntity> ClearReferenceMaster(IEnumerable<IMonthlyReportEntity> monthlyList) => throw NotFilled(nameof(ClearReferenceMaster));

        public override BusinessResult CreateResult(int lastMoneySetColumnNumber, IEnumerable<IMonthlyReportEntity> monthlyList, MonthlyCalcRelationMasterContainerBase masterContainer) => throw NotFilled(nameof(CreateResult));

        public override BusinessResult SetRatio(BusinessResult result) => throw NotFilled(nameof(SetRatio));
    }
}
