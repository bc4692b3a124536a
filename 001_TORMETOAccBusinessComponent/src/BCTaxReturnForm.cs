/*
 * Produces the consumption tax return form. CalculateOutput syncs the Kmk and Bu caches, runs
 * constraint checks through a BCTaxReturnFormMethodContext, then fetches tax info, aggregated
 * report data and tax classes and hands them to a calculator from
 * TaxReturnFormCalculatorBase.CreateCalculator. The end of the date range picks Execute or
 * Execute_H26Pattern, which share the same preflight checks for unapplied data before running the
 * calculator. Checked failures are written into the single returned BusinessEntityResult, so
 * callers must read its status and InnerResult. The nested ConstraintTaxModeExempt rejects
 * companies set as tax exempt.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;
using TORMETO.Acc.Common;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess.Calculation;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 消費税申告書ビジネスコンポーネント
    /// </summary>
    [ExceptionContextAttribute(Name, Code, ServerLayerType.BusinessComponent)]
	[SessionContextAttribute(SessionMode.Connection)]
	[LoggingContextAttribute]
    public class BCTaxReturnForm : ContextBoundObject, IBCTaxReturnForm
    {
        #region 定数

        /// <summary>
        /// 名称
        /// </summary>
        internal const string Name = "消費税申告書";

        /// <summary>
        /// コード
        /// </summary>
        internal const string Code = "BCTRF";

        /// <summary>
        /// 例外エラーコード
        /// </summary>
        internal const string ExpErrCode = "900";

        #region メソッドコード
		/// <summary>
		/// Prefix of every error code this class builds: the attribute appends ExpErrCode, and the
		/// helper methods append three-digit suffixes, so the unapplied-data error, for example,
		/// becomes "BCTRF080531".
		/// </summary>
		internal const string MethodCode_CalculateOutput                   = "BCTRF080";
		#endregion

        #endregion

        #region Publicプロパティ

        /// <summary> テストフラグ </summary>
        internal bool TestFlag { get; set; }

        #endregion

        #region Publicメソッド

        /// <summary>
        /// 消費税申告書を集計し、その結果を返します。
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <returns>消費税申告書を集計した結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        public BusinessEntityResult<BETaxReturnForm> CalculateOutput(BEAccCondition beCondition)
        {
            #region BE再生成
            // The target starts as an empty form, so every early return below except the all-empty
            // aggregation case leaves a non-null Target beside whatever error or inner result was
            // recorded.
            BusinessEntityResult<BETaxReturnForm> result = new BusinessEntityResult<BETaxReturnForm>();
            result.Target = new BETaxReturnForm();
            #endregion

            #region キャッシュ同期化

            BCReportLocalMastersSyncCacher localMastersSyncCacher = new BCReportLocalMastersSyncCacher();
            localMastersSyncCacher.SyncCachers.Add(new KmkSyncCacher());
            localMastersSyncCacher.SyncCachers.Add(new BuSyncCacher());
            // Cache sync runs first, before the condition is even checked for null; if it fails,
            // nothing else is touched.
            if (!localMastersSyncCacher.SyncCacheLocalMasters())
            {
                // The sync error code has its first eight characters dropped before being stored,
                // and the whole sync result is kept as InnerResult so its details stay reachable.
                result.SetErrorInfo(localMastersSyncCacher.Result.ErrorCode.Substring(8), localMastersSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMastersSyncCacher.Result;
                return result;
            }
            #endregion

            #region 制約確認
            // The context is built around result, and Condition and MethodCode are set on it
            // before CheckConstraints runs.
            BCTaxReturnFormMethodContext context = new BCTaxReturnFormMethodContext(result);

            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The validation lambda is not run here; it only captures beCondition and is evaluated
            // when CheckConstraints runs, after the not-null constraint that was added ahead of
            // it.
            context.Constraints.Add(new ExceptionConstraintCondition(() => { return beCondition.Validate_TaxReturnForm(false); }));
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));
            // Besides rejecting tax-exempt companies, this constraint calls RetrieveComp on the
            // context; the later reads of context.Comp for the tax mode and for CreateCalculator
            // depend on that load having happened.
            context.Constraints.Add(new ConstraintTaxModeExempt());

            BusinessResult resultCheckConstraints = context.CheckConstraints();
            // Only Error status stops the call; any other status from the constraints carries
            // on into the calculation.
            if (resultCheckConstraints.Status == BusinessStatus.Error)
            {
                // Only the constraint's error code and message are copied; unlike the other
                // failure paths, no InnerResult is attached.
                result.SetErrorInfo(resultCheckConstraints.ErrorCode, resultCheckConstraints.ErrorMessage);
                return result;
            }
            #endregion

            #region 本則課税の計算データ取得

            // 消費税情報取得
            BusinessEntityResult<List<BETaxInfo>> taxInfos = BCFactory.Instance.CreateBCTaxInfo().Find(null);
            // On failure the tax info result becomes InnerResult and the call returns with the
            // empty form still as Target.
            if (taxInfos.Status == BusinessStatus.Error)
            {
                result.InnerResult = taxInfos;
                return result;
            }

            // 集計
            BITaxReportResult taxReportResult = this.GetTaxReportResult(beCondition, context.Comp.TaxMode == TaxMode.RWSuppliedAtTaxRate);
            // Aggregation uses the simple-taxation shape only when the company tax mode is
            // RWSuppliedAtTaxRate. GetTaxReportResult also rewrites fields of beCondition, and
            // that altered condition is what CreateCalculator receives later.
            if (taxReportResult.Status == BusinessStatus.Error)
            {
                result.InnerResult = taxReportResult;
                return result;
            }

            // 全区分が 0.00円拒否のとき には null を返す
            if (!this.TestFlag) // 0円拒否確認用のテストフラグが OFF のとき
            {
                // With TestFlag off (its default), a report whose seven buckets, NoSpecification
                // and Type1 to Type6, are all null or empty yields a null Target and no error.
                // Setting TestFlag skips this shortcut, so the calculator still runs on empty
                // data.
                if ((taxReportResult.NoSpecification == null || taxReportResult.NoSpecification.Count == 0) &&
                    (taxReportResult.Type1 == null || taxReportResult.Type1.Count == 0) &&
                    (taxReportResult.Type2 == null || taxReportResult.Type2.Count == 0) &&
                    (taxReportResult.Type3 == null || taxReportResult.Type3.Count == 0) &&
                    (taxReportResult.Type4 == null || taxReportResult.Type4.Count == 0) &&
                    (taxReportResult.Type5 == null || taxReportResult.Type5.Count == 0) &&
                    (taxReportResult.Type6 == null || taxReportResult.Type6.Count == 0))
                {
                    // 全区分が 0.00円拒否のときには null を返して終了
                    result.Target = null;
                    return result;
                }
            }

            // 消費税区分情報取得
            BusinessEntityResult<List<BETaxClass>> taxClasses = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition { ByCache = true });
            // Tax classes are read with ByCache set; a failure is handled like the tax info
            // failure above.
            if (taxClasses.Status == BusinessStatus.Error)
            {
                result.InnerResult = taxClasses;
                return result;
            }

            // DB の Collation
            var dbCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

            // 計算クラスの作成
            TaxReturnFormCalculatorBase calculator = TaxReturnFormCalculatorBase.CreateCalculator(beCondition, context.Comp, taxReportResult, taxClasses.Target, taxInfos.Target, dbCollation);

            // The end date of the calculation range is compared with a fixed cutoff: strictly
            // earlier dates use Execute and calculator.Execute, while the cutoff itself and later
            // dates use Execute_H26Pattern. Both write into result and return nothing.
            if (beCondition.CalcDateTo < new IntDate(20140401))
            {
                // 計算実行 (元号が平成25年以前)
                this.Execute(calculator, result);
            }
            else
            {
                // 計算実行 (元号が平成26年以降)
                this.Execute_H26Pattern(calculator, result);
			}
			#endregion
            
			return result;
		}

        /// <summary>
        /// 集計用データを返します。
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <param name="isSimple">簡易課税であるか</param>
        /// <returns>集計用データ</returns>
        private BITaxReportResult GetTaxReportResult(BEAccCondition beCondition, bool isSimple)
        {
            // These assignments overwrite the caller's condition object itself, fixing the journal
            // class range from Transfer to AdjustmentOpening for the aggregation.
            beCondition.JournalClassFrom = JournalClass.Transfer;
            beCondition.JournalClassTo = JournalClass.AdjustmentOpening;
            if (isSimple)
            {
                // Simple taxation (isSimple true) requests every business type flag; otherwise
                // only NoSpecification is requested.
                beCondition.BusinessType = BusinessTypeFlags.All;
            }
            else
            {
                beCondition.BusinessType = BusinessTypeFlags.NoSpecification;
            }
            return BCFactory.Instance.CreateBCTaxReport().CalculateOutput(beCondition);
        }

        /// <summary>
        /// 計算を実行して結果を返します。
        /// </summary>
        /// <param name="calculator">計算クラス</param>
        /// <param name="result">結果</param>
        private void Execute(TaxReturnFormCalculatorBase calculator, BusinessEntityResult<BETaxReturnForm> result)
        {
            // Two preflight checks gate the calculation: unapplied data first, then journals using
            // a business type not yet applied. Either failure records its own error code and
            // leaves result.Target as the empty form set by the caller.
            UnappliedDataValidatedResult unappliedDataValidatedResult = calculator.ValidateUnappliedData();
            if (!unappliedDataValidatedResult.IsSuccess)
            {
                this.SetConstraintErrorInfo_UnappliedTaxData(unappliedDataValidatedResult.ErrorMessage, result);
                return;
            }

            BusinessType businessTypeCode;
            // The out value tells whether the offending setting is an account or a department; it
            // is only read when the method returns true.
            if (calculator.ExistsUnappliedTaxCategoryData_Journal(out businessTypeCode))
            {
                this.SetConstraintErrorInfo_UnappliedTaxCategory(result, businessTypeCode);
                return;
            }

            result.Target = calculator.Execute();
        }

        /// <summary>
        /// 計算を実行して結果を返します。
        /// </summary>
        /// <param name="calculator">計算クラス</param>
        /// <param name="result">結果</param>
        private void Execute_H26Pattern(TaxReturnFormCalculatorBase calculator, BusinessEntityResult<BETaxReturnForm> result)
        {
            // Same preflight order as Execute; only the calculator call and the message check
            // after it differ.
            UnappliedDataValidatedResult unappliedDataValidatedResult = calculator.ValidateUnappliedData();
            if (!unappliedDataValidatedResult.IsSuccess)
            {
                this.SetConstraintErrorInfo_UnappliedTaxData(unappliedDataValidatedResult.ErrorMessage, result);
                return;
            }

            BusinessType businessTypeCode;
            if (calculator.ExistsUnappliedTaxCategoryData_Journal(out businessTypeCode))
            {
                this.SetConstraintErrorInfo_UnappliedTaxCategory(result, businessTypeCode);
                return;
            }

            // Target is assigned before the message check, so when H26PatternCalcErrorMessage is
            // non-empty the caller gets both the calculated form and an error with code suffix
            // 801.
            result.Target = calculator.Execute_H26Pattern();
            if (!string.IsNullOrEmpty(calculator.H26PatternCalcErrorMessage))
            {
                result.SetErrorInfo(String.Format("{0}{1}", MethodCode_CalculateOutput, "801"), calculator.H26PatternCalcErrorMessage);
                return;
            }
        }

        /// <summary>
        /// 制約エラー情報を設定します (未適用データ)。
        /// </summary>
        /// <param name="errorMessage">未適用データのエラーメッセージ</param>
        /// <param name="result">結果</param>
        private void SetConstraintErrorInfo_UnappliedTaxData(string errorMessage, BusinessEntityResult<BETaxReturnForm> result)
        {
            // Builds code suffix 531, e.g. "BCTRF080531", and passes the calculator's message
            // through unchanged.
            string errorCode = String.Format("{0}{1}", MethodCode_CalculateOutput, "531");
            result.SetErrorInfo(errorCode, errorMessage);
        }

        /// <summary>
        /// 制約エラー情報を設定します (未適用の事業区分)。
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="businessType">事業区分</param>
        private void SetConstraintErrorInfo_UnappliedTaxCategory(BusinessEntityResult<BETaxReturnForm> result, BusinessType businessType)
        {
            var errorCode = String.Format("{0}{1}", MethodCode_CalculateOutput, "537");

            // The template has a {0} slot that names the kind of setting used on the journals.
            var errorMessage =
                "まだ適用されていない事業区分が使用されているため、集計できません。" + Environment.NewLine +
                Environment.NewLine +
                "第六種事業に設定された{0}を使用している仕訳が登録されています。" + Environment.NewLine +
                "正しい入力が行われているか、仕訳または事業別指定を確認してください。";

            // BusinessType.Account fills the slot with 勘定科目; any other value fills it with 部門.
            result.SetErrorInfo(errorCode, string.Format(errorMessage, businessType == BusinessType.Account ? "勘定科目" : "部門"));
        }
        #endregion

        #region 制約確認クラス

        /// <summary>
        /// Constraint run by CheckConstraints for CalculateOutput; it only works with a
        /// BCTaxReturnFormMethodContext and throws ArgumentException for any other context type.
        /// </summary>
        private sealed class ConstraintTaxModeExempt : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCTaxReturnFormMethodContext context = methodContext as BCTaxReturnFormMethodContext;
                if (context == null)
                {
                    throw new ArgumentException("BCTaxReturnFormMethodContext型のオブジェクト参照が渡されませんでした。");
                }

                // If the company cannot be loaded, the check ends without adding its own error.
                if (context.RetrieveComp() == false)
                {
                    return;
                }

                if (context.Comp.TaxMode == TaxMode.Exemption)
                {
                    // Error suffix 521 is set only for TaxMode.Exemption; every other tax mode
                    // passes.
                    methodContext.SetConstraintError("521", ErrorMessage);
                }
            }

            /// <summary>
            /// Built once per type, with the company wording substituted by
            /// Organization.ReplaceCompanyText.
            /// </summary>
            private static readonly string ErrorMessage = Organization.ReplaceCompanyText("「会社基本情報の登録」で [免税事業者] に設定されているため、集計できません。");
        }
        #endregion
    }
}
