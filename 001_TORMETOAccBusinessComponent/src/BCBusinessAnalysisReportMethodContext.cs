/*
 * Builds and runs the constraint checks for the business analysis report, in a monthly and a
 * yearly form. Each check method first loads XComp, then appends constraint objects to the
 * inherited Constraints collection in a fixed order and passes them to CheckConstraints. The
 * result is cast to BIBusinessAnalysisMonthlyResult in both forms. The two methods add the same
 * checks, except that they call different Validate_ methods on the condition and only the monthly
 * one adds ConstraintChainPastCompTerm. The Bu master-lock check depends on the company's
 * BuManageMode, which is why XComp must be loaded before any constraint is added.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 指標グラフ(月次・年次)メソッドのフレームワーク用処理クラスで使用するコンテキスト
    /// </summary>
    internal class BCBusinessAnalysisReportMethodContext : BCReportMethodContext
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCBusinessAnalysisReportMethodContext()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">処理結果</param>
        public BCBusinessAnalysisReportMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 業務エンティティ名を取得します。
        /// </summary>
        public override string EntityName
        {
            get { return "経営分析"; }
        }

        /// <summary>
        /// 制約条件を検査する(月次チェック)
        /// </summary>
        /// <returns></returns>
        public BIBusinessAnalysisMonthlyResult CheckConstraintsMonthly()
        {
            // 会社の取得
            if (!this.RetrieveXComp())
            {
                // If XComp cannot be loaded, the error is set again using the error code from
                // index 8 to the end, with the message kept, and none of the checks below are
                // added.
                this.BusinessResult.SetErrorInfo(
                    this.BusinessResult.ErrorCode.Substring(8)
                    , this.BusinessResult.ErrorMessage);
                // This cast requires this context's BusinessResult to be a
                // BIBusinessAnalysisMonthlyResult. Any other type throws InvalidCastException
                // here.
                return (BIBusinessAnalysisMonthlyResult)this.BusinessResult;
            }

            // 条件の必須チェック
            this.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // 経営分析の条件指定チェック
            this.Constraints.Add(new ExceptionConstraintCondition(() => ((BEAccCondition)this.Condition).Validate_BusinessAnalysisReport_Monthly(false)));

            // 帳表条件マスタ存在チェック
            this.Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));

            // [科目]排他チェック
            this.Constraints.Add(new ConstraintRefMasterLock(
                ConstraintRefMasterLock.CheckEntityType.Kmk,
                ConstraintRefMasterLock.MessageType.Calc));
            
            // 帳表条件マスタ排他チェック
            this.Constraints.Add(new ConstraintRefMasterLockRefMaster(
                ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // [部門群]排他チェック
            // 部門管理区分が部門群の場合のみチェックする
            if (this.XComp.Comp.BuManageMode == BuManageMode.PL)
            {
                // The Bu master-lock check is added only when XComp.Comp.BuManageMode is PL. The
                // Kmk lock above is added in every case.
                this.Constraints.Add(new ConstraintRefMasterLock(
                    ConstraintRefMasterLock.CheckEntityType.Bu,
                    ConstraintRefMasterLock.MessageType.Calc));
            }

            // 部門属性チェック
            this.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));

            // 部門IDの整合性チェック
            this.Constraints.Add(new ConstraintBuConsistency(
                ConstraintBuConsistency.CheckBuManageType.None,
                ConstraintBuConsistency.EntityType.Condition));

            // A second consistency check, with PLKmk, follows the one with None. Both run against
            // the condition, so a condition must pass both.
            this.Constraints.Add(new ConstraintBuConsistency(
                ConstraintBuConsistency.CheckBuManageType.PLKmk,
                ConstraintBuConsistency.EntityType.Condition));
            
            //部門群登録チェック
            this.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            //会計期間チェック
            this.Constraints.Add(new ConstraintChainPastCompTerm());
            
            // CheckConstraints, inherited from the base, evaluates the collected constraints. The
            // validation lambda added earlier reads this.Condition only when it runs, not when it
            // is added.
            return (BIBusinessAnalysisMonthlyResult)this.CheckConstraints();
        }

        /// <summary>
        /// 制約条件を検査する(年次チェック)
        /// </summary>
        /// <returns></returns>
        public BIBusinessAnalysisMonthlyResult CheckConstraintsYearly()
        {
            // 会社の取得
            if (!this.RetrieveXComp())
            {
                // Same failure handling as the monthly check: the error code is kept from index 8
                // onward and no constraints are added.
                this.BusinessResult.SetErrorInfo(
                    this.BusinessResult.ErrorCode.Substring(8)
                    , this.BusinessResult.ErrorMessage);
                // The yearly path also returns BIBusinessAnalysisMonthlyResult, so the same cast
                // requirement applies.
                return (BIBusinessAnalysisMonthlyResult)this.BusinessResult;
            }

            // 条件の必須チェック
            this.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // 経営分析の条件指定チェック
            this.Constraints.Add(new ExceptionConstraintCondition(() => ((BEAccCondition)this.Condition).Validate_BusinessAnalysisReport_Yearly(false)));

            // 帳表条件マスタ存在チェック
            this.Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));

            // [科目]排他チェック
            this.Constraints.Add(new ConstraintRefMasterLock(
                ConstraintRefMasterLock.CheckEntityType.Kmk,
                ConstraintRefMasterLock.MessageType.Calc));
            
            // 帳表条件マスタ排他チェック
            this.Constraints.Add(new ConstraintRefMasterLockRefMaster(
                ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // [部門群]排他チェック
            // 部門管理区分が部門群の場合のみチェックする
            if (this.XComp.Comp.BuManageMode == BuManageMode.PL)
            {
                // Same rule as the monthly check: Bu locks are checked only for the PL mode.
                this.Constraints.Add(new ConstraintRefMasterLock(
                    ConstraintRefMasterLock.CheckEntityType.Bu,
                    ConstraintRefMasterLock.MessageType.Calc));
            }

            // 部門属性チェック
            this.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));

            // 部門IDの整合性チェック
            this.Constraints.Add(new ConstraintBuConsistency(
                ConstraintBuConsistency.CheckBuManageType.None,
                ConstraintBuConsistency.EntityType.Condition));

            // The PLKmk consistency check is added here too, after the one with None.
            this.Constraints.Add(new ConstraintBuConsistency(
                ConstraintBuConsistency.CheckBuManageType.PLKmk,
                ConstraintBuConsistency.EntityType.Condition));
            
            //部門群登録チェック
            this.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // Unlike the monthly method, no ConstraintChainPastCompTerm is added before the checks
            // run.
            return (BIBusinessAnalysisMonthlyResult)this.CheckConstraints();
        }

        #endregion
    }
}
