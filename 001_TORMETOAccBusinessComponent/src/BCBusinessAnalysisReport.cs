using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析用業務ロジックを表すクラスです。
    /// </summary>
    [LoggingContext]
    [ExceptionContext(BCBusinessAnalysisReport.Name, BCBusinessAnalysisReport.Code, ServerLayerType.BusinessComponent)]
    [SessionContext(SessionMode.Connection)]
    public class BCBusinessAnalysisReport : ContextBoundObject, IBCBusinessAnalysisReport
    {
        /// <summary>
        /// 経営分析用業務ロジックの名称を取得します。
        /// </summary>
        internal const string Name = "経営分析";

        /// <summary>
        /// 経営分析用業務ロジックのコードを取得します。
        /// </summary>
        internal const string Code = "BCBAR";

        /// <summary>
        /// 経営分析用業務ロジックにおける外部起因の例外メッセージのエラーコードを取得します。
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 集計処理のメソッドコードを取得します。
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCBAR080";

        #region 勘定科目IDリスト取得単位数
        /// <summary>
        /// Block size passed to DACommonTool.SplitCollection when
        /// CalcZanMonthlyDictionaryOnlyOccurPL sends profit-and-loss account IDs to the balance
        /// calculator in batches rather than in one call.
        /// </summary>
        private const int KmkIdListBlockCount = 1000;
        #endregion

        #region 経営分析指標式の計算式項目タイプ
        /// <summary>
        /// 経営分析指標式の計算式項目のタイプを表す値を定義した列挙型です。
        /// </summary>
        internal enum TokenType
        {
            /// <summary>
            /// Addition and Subtraction share the lowest parser priority (10), so a later + or -
            /// pops every pending operator and operand off the stack first.
            /// </summary>
            Addition,
            Subtraction,
            Multiplication,
            Division,
            /// <summary>
            /// A Number token holds the literal text, a run of digits and dots such as "12.5", or a
            /// whole negative literal like "-5" when the expression being tokenized is nothing but
            /// that literal.
            /// </summary>
            Number,
            /// <summary>
            /// A Brackets token carries the full parenthesised text, such as "(1+2)". It has the
            /// highest priority (40), and its inner expression is parsed separately into ChildList.
            /// </summary>
            Brackets,
            /// <summary>
            /// Others is never produced by ExpressionTokenizer, and TokenTypePriority throws if it
            /// ever meets this type.
            /// </summary>
            Others
        }
        #endregion

        #region 経営分析行単位計算処理プロセス
        /// <summary>
        /// 経営分析行単位計算処理プロセスを表す値を定義した列挙型です。
        /// </summary>
        private enum CalcProcess
        {
            /// <summary>
            /// Normal is used by the single-period report. ConvertExpression then takes each item's
            /// value from a flat BEBusinessAnalysisCalculation list.
            /// </summary>
            Normal,
            /// <summary>
            /// Monthly makes ConvertExpression look up a per-column value. Paired with
            /// CalcType.Balance, it also makes PL accounts and totals include the opening balance.
            /// </summary>
            Monthly,
            /// <summary>
            /// Yearly also reads per-column values. Its ConfirmationCalc always carries
            /// CalcType.Occur, so the balance-only branches never apply.
            /// </summary>
            Yearly
        }
        #endregion

        #region CalculateOutput

        /// <summary>
        /// 集計を行います。
        /// </summary>
        /// <returns>ビジネスエンティティです。</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Calculate, ErrCode = BCBusinessAnalysisReport.MethodCode_CalculateOutput + BCBusinessAnalysisReport.ExpErrCode)]
        public BIBusinessAnalysisReportResult CalculateOutput(BEAccCondition beCondition)
        {
            // The result exists before any check so that cache and lookup failures can be reported
            // in it. CheckConstraints later hands back the object that continues to be filled.
            BIBusinessAnalysisReportResult result = new BIBusinessAnalysisReportResult();

            // 科目マスタ、部門マスタ、部門グループマスタの最新化
            BCReportLocalMastersSyncCacher localMasterSyncCacher = new BCReportLocalMastersSyncCacher();
            // The same three caches (accounts, departments, department groups) are listed in
            // CreateSyncCacherTransition for the monthly and yearly reports. They must all be
            // registered before SyncCacheLocalMasters runs.
            localMasterSyncCacher.SyncCachers.Add(new KmkSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new BuSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            // On a failed sync, the inner error code loses its first characters, as many as
            // MethodCode_CalculateOutput has (eight), and the inner result is kept for detail.
            // Every later failure branch in the three entry points repeats this pattern.
            if (!localMasterSyncCacher.SyncCacheLocalMasters()) {
                result.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(MethodCode_CalculateOutput.Length), localMasterSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMasterSyncCacher.Result;
                return result;
            }

            // The company cache is read before the method context is built because the context
            // needs both XComp and Comp. Comp.BuManageMode also decides whether a department lock
            // constraint is added.
            BusinessEntityResult<BEXComp> xCompResult = BCFactory.Instance.CreateBPXComp().GetCache();      
            // An error from the company cache ends the method before any constraint is registered.
            if (xCompResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(xCompResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), xCompResult.ErrorMessage);
                result.InnerResult = xCompResult;
                return result;
            }

            // メソッドコンテキストの作成
            BCBusinessAnalysisReportMethodContext methodContext = new BCBusinessAnalysisReportMethodContext(result);
            // The condition is stored on the context so that the constraint objects added below
            // can read it when CheckConstraints runs.
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;
            methodContext.XComp = xCompResult.Target;
            // Comp is the company entity inside XComp. Later code reads DefaultKmkAttributePattern
            // from it.
            methodContext.Comp = xCompResult.Target.Comp;

            // Constraints are only collected here and run later by CheckConstraints. The lambda
            // closes over beCondition, so Validate_BusinessAnalysisReport runs at check time and
            // not when it is registered.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => {
                return beCondition.Validate_BusinessAnalysisReport(false);
            }));

            // 部門マスタ、勘定科目マスタ、部門グループマスタ存在チェック(経営分析_履歴条件)
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition(
                Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition));

            // 勘定科目マスタ、部門マスタ、部門グループマスタ使用中チェック(集計チェック)
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLock(
                Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.CheckEntityType.Kmk,
                Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.MessageType.Calc));
            // This lock check covers departments and department groups named in the condition,
            // whatever the department management mode is.
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster(
                Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition));
            // The department master lock check is added only when the company manages departments
            // in PL mode.
            if (xCompResult.Target.Comp.BuManageMode == BuManageMode.PL)
            {
                // With this constraint, a department master that is in use blocks the calculation,
                // and the error message is of the calculation type.
                methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLock(
                    Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.CheckEntityType.Bu,
                    Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.MessageType.Calc));
            }
            // This lock check is registered for every management mode and covers all accounts.
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode(
                Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));

            // 部門整合チェック(経営分析_履歴条件)
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency(
                Acc.BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.None,
                Acc.BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition));
            // The consistency check is registered twice, once with no management type and once for
            // PL accounts, both against the condition.
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency(
                Acc.BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.PLKmk,
                Acc.BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition));

            // 部門グループ明細未登録チェック
            methodContext.Constraints.Add(new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuGroupEntryNotExists());

            // 制約条件チェック
            result = (BIBusinessAnalysisReportResult)methodContext.CheckConstraints();
            // CheckConstraints returns the result cast back to the report type. On any error that
            // result is returned as it is.
            if (result.Status == BusinessStatus.Error) {
                return result;
            }
            
            // 経営分析指標用勘定科目を取得
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                {
                    Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                    UseMode = true,
                    ByCache = true
                });
            // Accounts come from the cache with the company's default attribute pattern, and only
            // those in use are kept. They are later joined to every balance list.
            if (kmkResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            // 指標式と項目のデータを取得
            BusinessEntityResult<List<BEBusinessAnalysisExpression>> businessAnalysisExpressionResult = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find_Expression();
            // The same component factory supplies all three lists. The item list is the one
            // searched by code and ID throughout the calculation.
            BusinessEntityResult<List<BEBusinessAnalysisItem>> businessAnalysisItemResult = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find();
            // Total items are looked up by CalculationCode in CalculateCalculationValue.
            BusinessEntityResult<List<BEBusinessAnalysisTotalItem>> businessAnalysisTotalItemResult = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find_Total();
            // A failed total-item lookup is reported like the earlier failures and stops the
            // calculation.
            if (businessAnalysisTotalItemResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(businessAnalysisTotalItemResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), businessAnalysisTotalItemResult.ErrorMessage);
                result.InnerResult = businessAnalysisTotalItemResult;
                return result;
            }

            // 前期データ取得条件生成
            BEPastCompTermCondition pastCompTermCondition = new BEPastCompTermCondition();
            // A comparison over one and two years back asks for both past terms with an In
            // operator. Otherwise only the term one year back is requested.
            if (beCondition.ComparisonType == ComparisonType.Past_1_2) {
                // Both past terms are fetched in one query and later picked apart by YearBefore in
                // CalculatePastZanCalc and GetValueN1.
                pastCompTermCondition.YearBeforeCollection = new List<YearBefore>() { YearBefore.Before1Year, YearBefore.Before2Year };
                pastCompTermCondition.YearBeforeOperator = WhereQueryOperator.In;
            } else {
                // Without the two-year comparison only one past term is needed, because the
                // previous year still feeds items whose YearBefore is Before1Year.
                pastCompTermCondition.YearBefore = YearBefore.Before1Year;
            }
            // Only valid past terms are returned, so a year without a usable term gives no record
            // and its balances stay empty.
            pastCompTermCondition.ValidTermOnly = true;

            // 前期データ取得
            BusinessEntityResult<List<BEPastCompTerm>> pastCompTermResult = BCFactory.Instance.CreateBCPastCompTerm().Find(pastCompTermCondition);
            // A failed past-term lookup stops the calculation before any balance is computed.
            if (pastCompTermResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(pastCompTermResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), pastCompTermResult.ErrorMessage);
                result.InnerResult = pastCompTermResult;
                return result;
            }

            // 当年の残高を算出
            List<BEZanCalc> currentZanCalcList = CalculateZanCalc(beCondition,
                                                                  beCondition.CalcDateFrom,
                                                                  beCondition.CalcDateTo,
                                                                  YearBefore.Current,
                                                                  methodContext.Comp,
                                                                  kmkResult.Target);

            // 前年の残高を算出
            List<BEZanCalc> pastZanCalcList = CalculatePastZanCalc(beCondition,
                                                                   pastCompTermResult.Target,
                                                                   methodContext.XComp.MonthRanges,
                                                                   methodContext.Comp,
                                                                   kmkResult.Target,
                                                                   YearBefore.Before1Year);

            // 前々年の残高を算出
            List<BEZanCalc> past2ZanCalcList = null;
            // Balances two years back are computed only for the Past_1_2 comparison. Otherwise
            // past2ZanCalcList stays null and is never read.
            if (beCondition.ComparisonType == ComparisonType.Past_1_2) {
                // The same period mapping as for the previous year is used, only against the term
                // found for Before2Year.
                past2ZanCalcList = CalculatePastZanCalc(beCondition,
                                                        pastCompTermResult.Target,
                                                        methodContext.XComp.MonthRanges,
                                                        methodContext.Comp,
                                                        kmkResult.Target,
                                                        YearBefore.Before2Year);
            }
            
            // データベースのカラムのcollationを取得
            BusinessResult<DatabaseCollationType> collationTypeResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            // The collation decides how item codes such as "N02" are compared in every
            // StringTool.Equals call and in the exclusion set below.
            DatabaseCollationType collationType = collationTypeResult.BusinessValue;

            // 当年と前年と前々年の経営分析用データクラスを生成しデータリストを作成
            BusinessAnalysisCalculationData calculationDataThisYear = new BusinessAnalysisCalculationData() {
                ValueN01 = GetValueN1(beCondition, xCompResult.Target.MonthRanges, pastCompTermResult.Target, YearBefore.Current),
                ItemN02 = GetItemN02(businessAnalysisItemResult.Target, xCompResult.Target, collationType, YearBefore.Current),
                ItemN03 = GetItemN03(businessAnalysisItemResult.Target, xCompResult.Target, collationType, YearBefore.Current)
            };
            // SetZanCalcList splits the balances into BS and PL groups. The balances must already
            // carry their joined Kmk, which CalculateZanCalc provides.
            calculationDataThisYear.SetZanCalcList(currentZanCalcList);

            // The previous-year data is always built, even without a comparison, because items
            // whose YearBefore is Before1Year read it as their previous data.
            BusinessAnalysisCalculationData calculationDataBefore1Year = new BusinessAnalysisCalculationData() {
                ValueN01 = GetValueN1(beCondition, xCompResult.Target.MonthRanges, pastCompTermResult.Target, YearBefore.Before1Year),
                ItemN02 = GetItemN02(businessAnalysisItemResult.Target, xCompResult.Target, collationType, YearBefore.Before1Year),
                ItemN03 = GetItemN03(businessAnalysisItemResult.Target, xCompResult.Target, collationType, YearBefore.Before1Year)
            };
            // When there is no past term, pastZanCalcList is an empty list. Account values then
            // read as zero rather than failing.
            calculationDataBefore1Year.SetZanCalcList(pastZanCalcList);

            // This stays null unless the two-year comparison is requested. It is passed only into
            // the comparison-column calculation.
            BusinessAnalysisCalculationData calculationDataBefore2Year = null;
            if (beCondition.ComparisonType == ComparisonType.Past_1_2) {
                // In the comparison column this object plays the previous year, so its ValueN01,
                // ItemN02 and ItemN03 describe the term two years back.
                calculationDataBefore2Year = new BusinessAnalysisCalculationData() {
                    ValueN01 = GetValueN1(beCondition, xCompResult.Target.MonthRanges, pastCompTermResult.Target, YearBefore.Before2Year),
                    ItemN02 = GetItemN02(businessAnalysisItemResult.Target, xCompResult.Target, collationType, YearBefore.Before2Year),
                    ItemN03 = GetItemN03(businessAnalysisItemResult.Target, xCompResult.Target, collationType, YearBefore.Before2Year)
                };
                // The two-year balances are assigned only after the object is built, matching the
                // other two years.
                calculationDataBefore2Year.SetZanCalcList(past2ZanCalcList);
            }

            // 前期以前用の経営分析項目(N04～N11)は項目値の計算対象から除外する
            HashSet<string> exclusionItemCodeSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType)){
                "N04", "N05", "N06", "N07", "N08", "N09", "N10", "N11"
            };

            // 項目マスタによる当年度項目値の算出
            businessAnalysisItemResult.Target.ForEach(item =>
            {
                // 項目マスタの計算結果には含めない
                if (exclusionItemCodeSet.Contains(item.Code))
                {
                    // N04 to N11 stand in for N02 and N03 of earlier years through GetItemN02 and
                    // GetItemN03. They get no output row of their own, but their entries are still
                    // summed when substituted.
                    return;
                }
                // 経営分析項目の計算
                BEBusinessAnalysisCalculation calculation = new BEBusinessAnalysisCalculation() {
                    Id = item.Id
                };
                // The current column treats this year as current and the previous year as past.
                // Passing null for yearBefore lets each item's own YearBefore choose which of the
                // two sets it reads.
                calculation.Money = GetItemValue(item.Id, businessAnalysisItemResult.Target, businessAnalysisTotalItemResult.Target, collationType, 
                                                calculationDataThisYear, calculationDataBefore1Year, null, null);
                // ItemList is filled completely before any expression is evaluated, because
                // ConvertExpression reads item values back from it.
                result.ItemList.Add(calculation);

                // 前期比較を行う場合
                if (beCondition.ComparisonType == ComparisonType.Past_1_2) {
                    // 経営分析項目の計算
                    BEBusinessAnalysisCalculation comparisonCalculation = new BEBusinessAnalysisCalculation() {
                        Id = item.Id
                    };
                    // The comparison column shifts everything one year back: the previous year
                    // becomes "current" and two years back becomes "previous".
                    comparisonCalculation.Money = GetItemValue(item.Id, businessAnalysisItemResult.Target, businessAnalysisTotalItemResult.Target, collationType, 
                                                    calculationDataBefore1Year, calculationDataBefore2Year, null, null);
                    // PreviousItemList stays empty unless the Past_1_2 comparison is requested.
                    result.PreviousItemList.Add(comparisonCalculation);
                }
            });

            // 経営分析指標式の計算
            businessAnalysisExpressionResult.Target.ForEach(expression =>
            {
                // Each indicator row gives exactly one report entry, including caption rows.
                BEBusinessAnalysisReport analysis = new BEBusinessAnalysisReport() { Id = expression.Id };

                // 計算式が未設定の見出し行は値を持たない
                if (string.IsNullOrEmpty(expression.Expression))
                {
                    // A row without an expression is a heading, so its value, comparison and ratio
                    // all stay null.
                    analysis.Value = null;
                    analysis.ComparisonValue = null;
                    analysis.Ratio = null;
                }
                else
                {
                    // The current value is evaluated against result.ItemList with column 0. The
                    // column number only matters for the monthly and yearly paths.
                    analysis.Value = CalcValue(expression.Expression, businessAnalysisItemResult.Target, result.ItemList, null, collationType, 0, CalcProcess.Normal);
                    if (beCondition.ComparisonType == ComparisonType.Past_1_2) {
                        // With the two-year comparison, the comparison value is the same
                        // expression evaluated on the shifted-back item values.
                        analysis.ComparisonValue = CalcValue(expression.Expression, businessAnalysisItemResult.Target, result.PreviousItemList, null, collationType, 0, CalcProcess.Normal);
                    } else {
                        // Without that comparison, the comparison value is the standard value
                        // stored on the expression master.
                        analysis.ComparisonValue = expression.StandardValue;
                    }

                    // 端数区分と小数点表示桁数で金額を設定
                    RoundValue(analysis, beCondition.FractionRoundType, expression.DecimalDigit);

                    // 割合は常に小数点第2位表示のため固定
                    // 前年基準分析値がnullではないはずだが、念のためnullチェックを行う
                    if (analysis.ComparisonValue == 0 
                            && analysis.ComparisonValue != null) 
                    {
                        // A zero comparison value gives a ratio of 0 instead of dividing by zero.
                        analysis.Ratio = 0;
                    } 
                    else 
                    {
                        // The ratio is the value as a percentage of the comparison value, computed
                        // after rounding and rounded to two places. For example, a value of 12.5
                        // against 10 gives 125.00.
                        analysis.Ratio = Tool.RoundOff((analysis.Value.Value * 100) / analysis.ComparisonValue.Value, 2);
                    }
                }

                // SetReport places the row in one list by its IndexType. Rows with any other type
                // are dropped from the output.
                SetReport(result, expression, analysis);
            });

            // 処理結果を返します。
            return result;
        }
         #endregion

        #region CalculateOutput_Monthly

        /// <summary>
        /// 月別集計を行います。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <returns>集計結果</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Calculate, ErrCode = BCBusinessAnalysisReport.MethodCode_CalculateOutput + BCBusinessAnalysisReport.ExpErrCode)]
        public BIBusinessAnalysisMonthlyResult CalculateOutput_Monthly(BEAccCondition beCondition)
        {
            // 戻り値であるビジネスエンティティ
            BIBusinessAnalysisMonthlyResult result = new BIBusinessAnalysisMonthlyResult();

            // 科目マスタ、部門マスタ、部門グループマスタの最新化
            BCReportLocalMastersSyncCacher localMasterSyncCacher = CreateSyncCacherTransition();
            // The monthly path uses the same cache refresh as the single-period report, built by
            // CreateSyncCacherTransition.
            if (!localMasterSyncCacher.SyncCacheLocalMasters()) {
                // A failed refresh is reported with the method-code prefix stripped from the inner
                // error code.
                result.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(MethodCode_CalculateOutput.Length),
                                    localMasterSyncCacher.Result.ErrorMessage);
                // The inner result is kept so the caller can see the original failure.
                result.InnerResult = localMasterSyncCacher.Result;
                // Nothing else runs when the cache refresh fails.
                return result;
            }

            // メソッドコンテキストを生成
            BCBusinessAnalysisReportMethodContext methodContext = CreateMethodContextTransition(result, beCondition);
            // CreateMethodContextTransition records a failure to read the company, and the
            // context's BusinessResult shows it.
            if (methodContext.BusinessResult.Status == BusinessStatus.Error) {
                // The context's result is cast to the monthly result type and returned as it is.
                return (BIBusinessAnalysisMonthlyResult)methodContext.BusinessResult;
            }

            // 制約条件チェック
            result = methodContext.CheckConstraintsMonthly();
            // CheckConstraintsMonthly returns the result object used for the rest of the method.
            // Any constraint error ends processing here.
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            // コンポーネント情報取得
            BEXComp xComp = methodContext.XComp;

            // データベースのカラムのcollationを取得
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

            // 経営分析指標用勘定科目を取得
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
            {
                Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true
            });
            // Account lookup failures are reported like cache failures.
            if (kmkResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            // The account list is joined to every interval's balances so that each BEZanCalc knows
            // its account group and debit/credit side.
            List<BEKmk> kmkList = kmkResult.Target;

            // 経営分析指標式と経営分析項目、合計項目、計算対象前期のデータを取得
            List<BEBusinessAnalysisExpression> expressionList = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find_Expression().Target;
            // Only the total-item lookup is status-checked here. The expression and item lists are
            // taken straight from Target.
            List<BEBusinessAnalysisItem> itemList = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find().Target;
            // Total items are needed for calculation-type entries in GetItemEntryValue.
            BusinessEntityResult<List<BEBusinessAnalysisTotalItem>> totalItemResult = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find_Total();
            // A failed total-item lookup ends the monthly calculation.
            if (totalItemResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(totalItemResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), totalItemResult.ErrorMessage);
                result.InnerResult = totalItemResult;
                return result;
            }
            // This list is passed down unchanged to every item calculation.
            List<BEBusinessAnalysisTotalItem> totalItemList = totalItemResult.Target;

            // 前期データ取得条件生成
            BEPastCompTermCondition pastCompTermCondition = new BEPastCompTermCondition();
            // Up to four past terms are requested. Intervals may begin before the current term,
            // and each column also needs the term one year behind the one that holds it.
            pastCompTermCondition.YearBeforeCollection = new List<YearBefore>() { YearBefore.Before1Year, YearBefore.Before2Year, YearBefore.Before3Year, YearBefore.Before4Year };
            pastCompTermCondition.YearBeforeOperator = WhereQueryOperator.In;
            // Only valid past terms are considered.
            pastCompTermCondition.ValidTermOnly = true;

            // 前期データ取得
            BusinessEntityResult<List<BEPastCompTerm>> pastCompTermResult = BCFactory.Instance.CreateBCPastCompTerm().Find(pastCompTermCondition);
            // A failed past-term lookup ends the monthly calculation.
            if (pastCompTermResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(pastCompTermResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), pastCompTermResult.ErrorMessage);
                result.InnerResult = pastCompTermResult;
                return result;
            }
            // This list serves both for placing intervals that start before the term start and for
            // finding their comparison periods.
            List<BEPastCompTerm> pastCompTermList = pastCompTermResult.Target;

            // 月次集計用の残高計算など
            MonthlyZanCalcData monthlyZanCalcData = GetMonthlyZanCalcData(beCondition, xComp, pastCompTermList, kmkList);

            // 計算区分によって月々累積か月次かを判断し経営分析で使用するデータリストを作成
            List<BusinessAnalysisCalculationDataMonthly> businessAnalysisCalculationList =
                CreateCalculationDataMonthlyList(monthlyZanCalcData, beCondition.CalcType, itemList, xComp, collationType);

            // 経営分析項目の計算
            CalculateBusinessAnalysisExpressionMonthly(result, beCondition, itemList, expressionList, totalItemList, businessAnalysisCalculationList, collationType);

            // By now result holds the item rows and the indicator rows for every column.
            return result;
        }
     #endregion

        #region CalculateOutput_Yearly
        /// <summary>
        /// 年度別集計を行います。
        /// </summary>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        public BIBusinessAnalysisMonthlyResult CalculateOutput_Yearly(BEAccCondition beCondition)
        {
            // 戻り値であるビジネスエンティティ
            BIBusinessAnalysisMonthlyResult result = new BIBusinessAnalysisMonthlyResult();

            // 科目マスタ、部門マスタ、部門グループマスタの最新化
            BCReportLocalMastersSyncCacher localMasterSyncCacher = CreateSyncCacherTransition();
            // The yearly report starts with the same cache refresh as the monthly report.
            if (! localMasterSyncCacher.SyncCacheLocalMasters()) {
                result.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(MethodCode_CalculateOutput.Length),
                                    localMasterSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMasterSyncCacher.Result;
                return result;
            }

            // メソッドコンテキストを生成
            BCBusinessAnalysisReportMethodContext methodContext = CreateMethodContextTransition(result, beCondition);
            // A failure to read the company is returned through the context's result.
            if (methodContext.BusinessResult.Status == BusinessStatus.Error) {
                // The cast mirrors the monthly path because both share
                // BIBusinessAnalysisMonthlyResult.
                return (BIBusinessAnalysisMonthlyResult) methodContext.BusinessResult;
            }

            // 制約条件チェック
            result = methodContext.CheckConstraintsYearly();
            // CheckConstraintsYearly returns the result object that the yearly calculation fills.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // データベースのカラムのcollationを取得
            BusinessResult<DatabaseCollationType> collationTypeResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);

            // 経営分析指標用勘定科目を取得
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
            {
                Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true
            });
            // An account lookup failure ends the yearly calculation.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            // 前期データ取得条件生成
            BEPastCompTermCondition pastCompTermCondition = new BEPastCompTermCondition();
            // All four past terms are requested because the yearly report shows each of them as
            // its own column.
            pastCompTermCondition.YearBeforeCollection = new List<YearBefore>() { YearBefore.Before1Year, YearBefore.Before2Year, YearBefore.Before3Year, YearBefore.Before4Year };
            pastCompTermCondition.YearBeforeOperator = WhereQueryOperator.In;
            pastCompTermCondition.ValidTermOnly = true;

            // 前期データ取得
            BusinessEntityResult<List<BEPastCompTerm>> pastCompTermResult = BCFactory.Instance.CreateBCPastCompTerm().Find(pastCompTermCondition);
            // A failed past-term lookup ends the yearly calculation.
            if (pastCompTermResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(pastCompTermResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), pastCompTermResult.ErrorMessage);
                result.InnerResult = pastCompTermResult;
                return result;
            }

            // 経営分析指標式と経営分析項目、合計項目、計算対象前期のデータを取得
            BusinessEntityResult<List<BEBusinessAnalysisExpression>> expressionResult = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find_Expression();
            // The item list drives both the item rows and the code substitution in the indicator
            // expressions.
            BusinessEntityResult<List<BEBusinessAnalysisItem>> itemResult  = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find();
            // Total items are needed by calculation-type entries.
            BusinessEntityResult<List<BEBusinessAnalysisTotalItem>> totalItemResult = BCFactory.Instance.CreateBCBusinessAnalysisExpression().Find_Total();
            // A failed total-item lookup ends the yearly calculation.
            if (totalItemResult.Status == BusinessStatus.Error) {
                result.SetErrorInfo(totalItemResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), totalItemResult.ErrorMessage);
                result.InnerResult = totalItemResult;
                return result;
            }

            // This gives one balance set for each of the five year columns, oldest first. Years
            // without a term get an empty list.
            List<YearlyZanCalcData> yearlyZanCalcDataList = CalcZanYearly(beCondition, methodContext.XComp, pastCompTermResult.Target, kmkResult.Target);

            // 経営分析用データの生成
            List<BusinessAnalysisCalculationData> calcDataList =
                CreateCalculationDataYearly(yearlyZanCalcDataList, itemResult.Target, methodContext.XComp, collationTypeResult.BusinessValue);

            // 経営分析項目の計算
            CalculateBusinessAnalysisExpressionYearly(result, beCondition, itemResult.Target, totalItemResult.Target,
                                                    expressionResult.Target, calcDataList, collationTypeResult.BusinessValue);
            // The result holds item rows and indicator rows for columns 1 to 5.
            return result;
        }
        #endregion

        #region 残高集計

        /// <summary>
        /// 残高計算を行いカスタマイズクラスにして返却します。
        /// </summary>
        /// <param name="beCondition">ビジネスエンティティ（集計条件）</param>
        /// <param name="calcDateFrom">計算日FROM</param>
        /// <param name="calcDateTo">計算日TO</param>
        /// <param name="yearBefore">前期</param>
        /// <param name="beComp">貸借会社自身</param>
        /// <param name="kmkList">勘定科目リスト</param>
        /// <returns>残高計算結果リスト</returns>
        private List<BEZanCalc> CalculateZanCalc(BEAccCondition beCondition, 
                                                 IntDate calcDateFrom, 
                                                 IntDate calcDateTo, 
                                                 YearBefore yearBefore, 
                                                 BEComp beComp, 
                                                 List<BEKmk> kmkList)
        {
            // 残高計算を行いカスタマイズクラスにして返却
            BEZanCalcCondition zanCalcCondition = CreateZanCalcCondition(beCondition, calcDateFrom, calcDateTo, yearBefore);
            // The calculator gets the condition built for the requested date range and year,
            // together with the company.
            BusinessEntityResult<List<BEZanCalc>> zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, beComp);
            // Join attaches the account entities. Everything later reads zanCalc.Kmk for the group
            // type and debit/credit side, so this must happen before SetZanCalcList.
            zanCalcResult.Target.Join(kmkList);
            // The joined list is returned as the calculator produced it.
            return zanCalcResult.Target;
        }

        /// <summary>
        /// 残高計算用条件を返却します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="calcDateFrom">集計日</param>
        /// <param name="calcDateTo">集計日</param>
        /// <param name="yearBefore">年区分</param>
        /// <returns>残高計算用条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, IntDate calcDateFrom, IntDate calcDateTo, YearBefore yearBefore)
        {
            // The condition asks for totals over both data types, with both the total and MBK
            // kinds, for accounts stored under their storage attribute. Journal, management-class,
            // tax and department filters are copied from the report condition. BuCondition uses a
            // nested initializer, which sets properties on the instance the new condition already
            // holds rather than replacing it.
            return new BEZanCalcCondition() {
                DataType = DataTypeForZanCalc.Both,
                CalcWay = CalcWayForZanCalc.Total,
                CalcTypes = CalcTypeForZanCalcFlags.Kind_Total | CalcTypeForZanCalcFlags.Kind_MBK,
                KmkAttributeType = KmkAttributeType.Storage,
                IsOccurInOrder = false,
                CalcDateFrom = calcDateFrom,
                CalcDateTo = calcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax,
                YearBefore = yearBefore,
                BuCondition = { 
                    BuId = beCondition.BuCondition.BuId,
                    IsGroup = beCondition.BuCondition.IsGroup,
                    BuGroup = beCondition.BuCondition.BuGroup
                }
            };
        }

        /// <summary>
        /// 前期計算を行い算出した前期計算日を使用して残高計算を行いカスタマイズクラスにして返却します
        /// 該当データがない場合は空のリストを返します
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="pastCompTermList">前期期間取得結果</param>
        /// <param name="MonthRangeList">会社指定月別</param>
        /// <param name="beComp">貸借会社BusinessEntity</param>
        /// <param name="kmkList">勘定科目リスト</param>
        /// <param name="yearBefore">年区分</param>
        /// <returns>残高計算結果</returns>
        private List<BEZanCalc> CalculatePastZanCalc(BEAccCondition beCondition,
                                                    List<BEPastCompTerm> pastCompTermList,
                                                    List<BEMonthRange> MonthRangeList,
                                                    BEComp beComp,
                                                    List<BEKmk> kmkList,
                                                    YearBefore yearBefore)
        {
            // Every early exit returns this empty list, so callers can always wrap the result with
            // SetZanCalcList.
            List<BEZanCalc> pastZanCalcList = new List<BEZanCalc>();

            // 該当年区分の前期情報が無い場合は空のリストを返す
            if (pastCompTermList == null || pastCompTermList.Count <= 0) {
                // With no past terms at all, the past-year balances are simply empty.
                return pastZanCalcList;
            }

            // Only the term whose YearBefore matches the requested year is used. The list may hold
            // one or two terms.
            BEPastCompTerm pastCompTerm = pastCompTermList.Find(pastCompTerm2 => pastCompTerm2.YearBefore == yearBefore);
            // A missing term for this year also gives an empty balance list.
            if (pastCompTerm == null) {
                return pastZanCalcList;
            }

            // 前期比較月別取得
            List<BEPastMonthRange> pastMonthRangeList = pastCompTerm.PastMonthRangeList;

            // 集計期間を前期の月別に合わせて前期の計算日を調整
            PeriodDate intPeriodDate = FormatCalcDate(MonthRangeList, pastMonthRangeList, beCondition.CalcDateFrom, beCondition.CalcDateTo);

            // 残高計算を行いカスタマイズクラスにして返却
            pastZanCalcList = CalculateZanCalc(beCondition, intPeriodDate.DateFrom, intPeriodDate.DateTo, yearBefore, beComp, kmkList);
            // The balances cover the past period that FormatCalcDate mapped from the current From
            // and To dates.
            return pastZanCalcList;
        }

        /// <summary>
        /// 当期の集計期間に対応する前期の集計期間を算出します。
        /// </summary>
        /// <param name="currentMonthRangeList">会社指定月別</param>
        /// <param name="pastMonthRangeList">前期比較月別</param>
        /// <param name="dateFrom">集計期間FROM</param>
        /// <param name="dateTo">集計期間TO</param>
        /// <returns>前期の集計期間</returns>
        private PeriodDate FormatCalcDate(List<BEMonthRange> currentMonthRangeList, 
                                          List<BEPastMonthRange> pastMonthRangeList, 
                                          IntDate dateFrom, 
                                          IntDate dateTo) 
        {
            // The past period is built from month numbers, not dates, so it lines up with the
            // current selection even when the terms differ in length.
            PeriodDate periodDate = new PeriodDate();
            // The current From and To dates are turned into month numbers using the current
            // company's month ranges.
            int monthFrom = MonthRangeTool.GetContainMonth(currentMonthRangeList, dateFrom);
            int monthTo = MonthRangeTool.GetContainMonth(currentMonthRangeList, dateTo);
            // The start is moved forward to the first active past month, and the end is moved back
            // to the last active one.
            BEPastMonthRange pastMonthRangeFrom = this.GetAdjustPastMonthRangeFrom(monthFrom, monthTo, pastMonthRangeList);
            BEPastMonthRange pastMonthRangeTo = this.GetAdjustPastMonthRangeTo(monthFrom, monthTo, pastMonthRangeList);
            // Dates are composed as year × 10000 + month × 100, leaving the day part zero. For
            // example, year 2023 and month 4 give 20230400.
            periodDate.DateFrom = (IntDate)((pastMonthRangeFrom.Year * 10000) + (pastMonthRangeFrom.Month * 100));
            // The end date is built the same way from the adjusted end month.
            periodDate.DateTo = (IntDate)((pastMonthRangeTo.Year * 10000) + (pastMonthRangeTo.Month * 100));
            return periodDate;
        }

        /// <summary>
        /// 調整後前期集計FROM
        /// </summary>
        /// <param name="monthFrom">集計開始月</param>
        /// <param name="monthTo">集計終了月</param>
        /// <param name="pastMonthRangeList">前期比較月別</param>
        /// <returns>調整後の前期月別</returns>
        private BEPastMonthRange GetAdjustPastMonthRangeFrom(int monthFrom, int monthTo, List<BEPastMonthRange> pastMonthRangeList)
        {
            // The search walks at most twelve months forward from monthFrom, wrapping past 12. For
            // example, with monthFrom 11, monthTo 2 and only month 1 active, it checks 11 and 12
            // and stops at 1.
            BEPastMonthRange pastMonthRange = null;
            for (int month = monthFrom; month < monthFrom + 12; month++)
            {
                // Months 1 to 12 are looked up as they are.
                if (month <= 12)
                {
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, month);
                }
                else
                {
                    // Past month 12 the month number wraps, so 13 becomes 1 and 14 becomes 2.
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, month - 12);
                }

                // 有効な月が見つかったか集計終了月に達した場合は終了
                if (pastMonthRange.State || pastMonthRange.Month == monthTo)
                {
                    break;
                }
            }
            // If the whole loop runs without a match, the last month examined is returned.
            return pastMonthRange;
        }

        /// <summary>
        /// 調整後前期集計TO
        /// </summary>
        /// <param name="monthFrom">集計開始月</param>
        /// <param name="monthTo">集計終了月</param>
        /// <param name="pastMonthRangeList">前期比較月別</param>
        /// <returns>調整後の前期月別</returns>
        private BEPastMonthRange GetAdjustPastMonthRangeTo(int monthFrom, int monthTo, List<BEPastMonthRange> pastMonthRangeList)
        {
            BEPastMonthRange pastMonthRange = null;
            // The search mirrors GetAdjustPastMonthRangeFrom, walking backwards from monthTo for
            // at most twelve months.
            for (int month = monthTo; month > monthTo - 12; month--)
            {
                if (0 < month)
                {
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, month);
                }
                else
                {
                    // Month numbers of zero or below wrap back into 1 to 12, so 0 becomes 12.
                    pastMonthRange = MonthRangeTool.GetMonthRangeObject(pastMonthRangeList, month + 12);
                }

                // 有効な月が見つかったか集計開始月に達した場合は終了
                if (pastMonthRange.State || pastMonthRange.Month == monthFrom)
                {
                    break;
                }
            }
            // The returned range may be inactive when no active month lies in the window.
            return pastMonthRange;
        }

        #endregion

        #region 計算処理

        /// <summary>
        /// 指標式に含まれる金額以外の部分を置き換えた上で指標式の金額を算出します。
        /// </summary>
        /// <param name="expression">指標式</param>
        /// <param name="itemList">項目マスタ一覧</param>
        /// <param name="analysisCalculationList">行金額データ一覧</param>
        /// <param name="analysisCalculationMonthlyList">行月別金額データ一覧</param>
        /// <param name="collationType">DBのcollationタイプ</param>
        /// <param name="columnNumber">カラム番号</param>
        /// <param name="calcProcess">経営分析行単位計算処理プロセス</param>
        /// <returns>引数の指標式から算出した金額</returns>
        private decimal CalcValue(string expression,
                                List<BEBusinessAnalysisItem> itemList,
                                List<BEBusinessAnalysisCalculation> analysisCalculationList,
                                List<BEBusinessAnalysisCalculationMonthly> analysisCalculationMonthlyList,
                                DatabaseCollationType collationType,
                                int columnNumber,
                                CalcProcess calcProcess)
        {
            // 計算式パーサのインスタンスを宣言
            ExpressionParser parser = new ExpressionParser();

            // 項目マスタを参照して計算式の項目コードに項目マスタの金額を埋め込む
            string formatedExpression = ConvertExpression(expression, itemList, analysisCalculationList, analysisCalculationMonthlyList, collationType, columnNumber, calcProcess);

            // 計算式オブジェクトツリーを生成
            CalcUnit rootUnit = parser.Parse(formatedExpression);

            // ルートノードの集計処理を呼び出し指標式の見出しの金額を算出
            return rootUnit.Calculate();
        }

        /// <summary>
        /// 計算式を項目及び計算行の金額で置き換えます。
        /// </summary>
        /// <param name="expression">計算式</param>
        /// <param name="itemList">項目一覧</param>
        /// <param name="analysisCalculationList">行金額データ一覧</param>
        /// <param name="analysisCalculationMonthlyList">行月別金額データ一覧</param>
        /// <param name="collationType">DBのcollationタイプ</param>
        /// <param name="columnNumber">カラム番号</param>
        /// <param name="calcProcess">経営分析行単位計算処理プロセス</param>
        /// <returns>計算式</returns>
        private string ConvertExpression(string expression,
                                    List<BEBusinessAnalysisItem> itemList,
                                    List<BEBusinessAnalysisCalculation> analysisCalculationList,
                                    List<BEBusinessAnalysisCalculationMonthly> analysisCalculationMonthlyList,
                                    DatabaseCollationType collationType,
                                    int columnNumber,
                                    CalcProcess calcProcess)
        {
            // An empty expression yields an empty string. The callers never reach here for caption
            // rows, because they test the expression first.
            if (string.IsNullOrEmpty(expression))
            {
                // Nothing is substituted when there is no expression.
                return string.Empty;
            }

            // Substitution works on a copy, while the loop walks tokens split from the original
            // text.
            string formatedExpression = expression;

            // 計算式を演算記号で分割し計算式配列を生成
            string[] split = expression.Split(new char[] { '+', '-', '*', '/', '(', ')' });

            // Splitting on + - * / ( ) leaves the operands. For example, "(N02-N03)/N01*100" gives
            // "", "N02", "N03", "", "N01" and "100". Only tokens that start with a letter are
            // treated as item codes.
            for (int i = 0; i < split.Length; i++)
            {
                // Empty tokens appear next to brackets and adjacent operators, and the letter test
                // skips them.
                string token = split[i];

                // 計算式の先頭が英字でなければ演算子か数値であるため置き換えを行わない
                if (string.IsNullOrEmpty(token) == false && char.IsLetter(token[0]))
                {
                    // 今回のトークンであると特定した指標式置き換え対象の分析項目のIDを取得
                    BEBusinessAnalysisItem targetItem = itemList.Find(item => StringTool.Equals(item.Code, token, collationType));
                    // A code that matches no item stays as letters in the string.
                    // ExpressionTokenizer later throws on it as unparseable.
                    if (targetItem == null)
                    {
                        // 分析項目が取得できない場合は置き換えずに処理を続ける
                        continue;
                    }

                    // money stays zero only if a branch below leaves it unassigned. Every branch
                    // either assigns it or skips the token.
                    decimal money = 0;
                    // This holds the text that replaces the code in the expression.
                    string convertedExpression;
                    // In the single-period report each item has one value. The monthly and yearly
                    // reports hold one value per column.
                    if (calcProcess == CalcProcess.Normal)
                    {
                        // 計算行の金額一覧から分析項目の金額を取得できなかった場合は置き換えない
                        BEBusinessAnalysisCalculation calculation = analysisCalculationList.Find(calc => calc.Id == targetItem.Id);
                        // An item whose value was never computed, such as N04 to N11, is left
                        // unreplaced.
                        if (calculation == null)
                        {
                            // Skipping here leaves the code in the text, so the parser will throw
                            // on it.
                            continue;
                        }
                        // The item value is the sum already stored for this item in the flat list.
                        money = calculation.Money;
                    }
                    else
                    {
                        // 計算行の金額一覧から分析項目の金額を取得できなかった場合は置き換えない
                        BEBusinessAnalysisCalculationMonthly calculationMonthly = analysisCalculationMonthlyList.Find(mcalc => mcalc.Id == targetItem.Id);
                        // The per-column item rows come from CalculateBusinessAnalysisItemMonthly
                        // or CalculateBusinessAnalysisItemYearly.
                        if (calculationMonthly == null)
                        {
                            continue;
                        }
                        // The monthly total column is stored as column 0, so callers pass 0 to
                        // read it.
                        BEBusinessAnalysisMonthlyItem monthlyItem = calculationMonthly.ItemList.Find(mcalcList => mcalcList.ColumnNumber == columnNumber);
                        // A column with no stored value leaves the code unreplaced.
                        if (monthlyItem == null)
                        {
                            continue;
                        }
                        // A stored null value is treated as zero. Negative values are wrapped as
                        // "(-5)", so the tokenizer reads them as a bracketed negative literal
                        // rather than as subtraction.
                        money = monthlyItem.Value ?? decimal.Zero;
                    }

                    // マイナス金額は括弧で括る
                    convertedExpression = money < 0 ? string.Format("({0})", money) : money.ToString();

                    // 分析項目の金額
                    formatedExpression = formatedExpression.Replace(token, convertedExpression);
                }
            }

            // String.Replace swaps every occurrence of each found code's text, so a code used
            // twice is replaced in one pass.
            return formatedExpression;
        }

        /// <summary>
        /// 経営分析指標用の指標値N01（集計期間の月数）を取得します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="currentMonthRangeList">会社指定月別リスト</param>
        /// <param name="pastCompTermList">貸借会社別前期情報リスト</param>
        /// <param name="yearBefore">比較年度区分</param>
        /// <returns>指標値項目N01</returns>
        private decimal GetValueN1(BEAccCondition beCondition,
                                   List<BEMonthRange> currentMonthRangeList,
                                   List<BEPastCompTerm> pastCompTermList,
                                   YearBefore yearBefore)
        {
            // Zero is returned for any past year whose term or months cannot be resolved.
            decimal valueN1 = 0;

            // The current year counts months directly from the current company's month ranges.
            if (yearBefore == YearBefore.Current)
            {
                // 当年度の場合は自身の会社情報を使用し集計期間FROM～TOを月数に変換
                int monthFrom = MonthRangeTool.GetContainMonth(currentMonthRangeList, beCondition.CalcDateFrom);
                int monthTo = MonthRangeTool.GetContainMonth(currentMonthRangeList, beCondition.CalcDateTo);

                // When the range does not wrap, the count is inclusive. From month 4 to month 9
                // gives 9 − 4 + 1 = 6.
                if (monthFrom <= monthTo)
                {
                    // This is the plain inclusive month count for a range that does not cross
                    // month 12.
                    valueN1 = monthTo - monthFrom + 1;
                }
                else
                {
                    // A range that crosses the end of the month list wraps around. From month 10
                    // to month 3 gives 3 + 12 − 10 + 1 = 6.
                    valueN1 = monthTo + 12 - monthFrom + 1;
                }
            }
            else
            {
                // 前期情報が無い場合は0
                if (pastCompTermList == null || pastCompTermList.Count <= 0) {
                    // With no past terms, N01 for that year is zero.
                    return valueN1;
                }

                // 前期年区分に該当する前期情報を取得、無い場合は0
                BEPastCompTerm pastCompTerm = pastCompTermList.Find(pastCompTerm2 => pastCompTerm2.YearBefore == yearBefore);
                // A missing term for the requested year also gives zero.
                if (pastCompTerm == null)
                {
                    // Returning zero here keeps the month count of a missing year out of every
                    // division that uses N01.
                    return valueN1;
                }

                // 前期比較月別取得
                List<BEPastMonthRange> pastMonthRangeList = pastCompTerm.PastMonthRangeList;

                // 集計期間を前期の月別に合わせて調整
                int monthFrom = MonthRangeTool.GetContainMonth(currentMonthRangeList, beCondition.CalcDateFrom);
                int monthTo = MonthRangeTool.GetContainMonth(currentMonthRangeList, beCondition.CalcDateTo);
                // The same start and end adjustments used for the past balances are applied, so
                // N01 matches the period those balances cover.
                BEPastMonthRange pastMonthRangeFrom = this.GetAdjustPastMonthRangeFrom(monthFrom, monthTo, pastMonthRangeList);
                // The end month is moved back to the last active past month, as in FormatCalcDate.
                BEPastMonthRange pastMonthRangeTo = this.GetAdjustPastMonthRangeTo(monthFrom, monthTo, pastMonthRangeList);

                // 月別マスタ情報取得失敗か計算日FROM>計算日TOの場合は0
                if (pastMonthRangeFrom.State == false 
                        || pastMonthRangeTo.State == false 
                        || pastMonthRangeFrom.FromDate > pastMonthRangeTo.FromDate)
                {
                    // Zero is returned when either end is inactive or the adjusted start comes
                    // after the adjusted end.
                    return valueN1;
                }

                // 月数算出
                if (pastMonthRangeFrom.Month <= pastMonthRangeTo.Month)
                {
                    // The inclusive month count, computed like the current-year case but on the
                    // past months.
                    valueN1 = pastMonthRangeTo.Month - pastMonthRangeFrom.Month + 1;
                }
                else
                {
                    // For a wrapping past range, months 11 to 2 give 2 + 12 − 11 + 1 = 4.
                    valueN1 = pastMonthRangeTo.Month + 12 - pastMonthRangeFrom.Month + 1;
                }
            }

            // For the current year this is always at least 1.
            return valueN1;
        }

        /// <summary>
        /// 年区分に対応する経営分析項目N02を取得します。
        /// 年区分が当年度以外で前期の期数が無い場合はNULLを返します
        /// </summary>
        /// <param name="itemList">経営分析項目リスト</param>
        /// <param name="beXComp">会社情報</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        /// <param name="yearBefore">年区分</param>
        /// <returns>経営分析項目</returns>
        private BEBusinessAnalysisItem GetItemN02(List<BEBusinessAnalysisItem> itemList,
                                                  BEXComp beXComp,
                                                  DatabaseCollationType collationType,
                                                  YearBefore yearBefore)
        {
            // 年区分が0:当年度以外かつ前期会社マスタ数が0以下は取得しない
            if (yearBefore != YearBefore.Current &&
                BCPastCompTerm.GetPastCompTermNumber(yearBefore, beXComp) <= 0)
            {
                // For a past year without a past term the result is null. GetItemValue then
                // returns zero for N02.
                return null;
            }

            // The switch below assigns this for every accepted year and throws for the rest.
            BEBusinessAnalysisItem businessAnalysisItem;

            // N02 stands for N04, N06, N08 and N10 in years one to four back. The chosen item's
            // entries are what GetItemValue sums.
            switch (yearBefore)
            {
                case YearBefore.Current:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N02", collationType));
                    break;
                case YearBefore.Before1Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N04", collationType));
                    break;
                case YearBefore.Before2Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N06", collationType));
                    break;
                case YearBefore.Before3Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N08", collationType));
                    break;
                case YearBefore.Before4Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N10", collationType));
                    break;
                default:
                    // Any other YearBefore value is rejected with an exception.
                    throw new TormetoBCException("不正な年区分が指定されました。");
            }

            return businessAnalysisItem;
        }

        /// <summary>
        /// 年区分に対応する経営分析項目N03を取得します。
        /// 年区分が当年度以外で前期の期数が無い場合はNULLを返します
        /// </summary>
        /// <param name="itemList">経営分析項目リスト</param>
        /// <param name="beXComp">会社情報</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        /// <param name="yearBefore">年区分</param>
        /// <returns>経営分析項目</returns>
        private BEBusinessAnalysisItem GetItemN03(List<BEBusinessAnalysisItem> itemList,
                                                  BEXComp beXComp,
                                                  DatabaseCollationType collationType,
                                                  YearBefore yearBefore)
        {
            // 年区分が0:当年度以外かつ前期会社マスタ数が0以下は取得しない
            if (yearBefore != YearBefore.Current &&
                BCPastCompTerm.GetPastCompTermNumber(yearBefore, beXComp) <= 0)
            {
                // This mirrors GetItemN02: no past term for a past year means null and a zero
                // value.
                return null;
            }

            // Assigned by the switch below for every accepted year.
            BEBusinessAnalysisItem businessAnalysisItem;
            
            // N03 maps to N05, N07, N09 and N11 for years one to four back.
            switch (yearBefore)
            {
                case YearBefore.Current:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N03", collationType));
                    break;
                case YearBefore.Before1Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N05", collationType));
                    break;
                case YearBefore.Before2Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N07", collationType));
                    break;
                case YearBefore.Before3Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N09", collationType));
                    break;
                case YearBefore.Before4Year:
                    businessAnalysisItem = itemList.Find(item => StringTool.Equals(item.Code, "N11", collationType));
                    break;
                default:
                    // Any other YearBefore value is rejected with an exception.
                    throw new TormetoBCException("不正な年区分が指定されました。");
            }

            return businessAnalysisItem;
        }

        /// <summary>
        /// 指定した項目IDから項目値を取得します。
        /// </summary>
        /// <param name="itemId">経営分析項目ID</param>
        /// <param name="itemList">経営分析項目一覧</param>
        /// <param name="totalItemList">経営分析合計項目一覧</param>
        /// <param name="collationType">データベースカラムの照合順序タイプ</param>
        /// <param name="calculationData">経営分析用データ</param>
        /// <param name="prevCalculationData">比較経営分析用データ</param>
        /// <param name="yearBefore">計上月マスタの年区分</param>
        /// <param name="confirmationCalc">月別集計計算条件データ</param>
        /// <returns>項目値</returns>
        private decimal GetItemValue(int itemId,
            List<BEBusinessAnalysisItem> itemList,
            List<BEBusinessAnalysisTotalItem> totalItemList,
            DatabaseCollationType collationType,
            BusinessAnalysisCalculationData calculationData,
            BusinessAnalysisCalculationData prevCalculationData,
            YearBefore? yearBefore,
            ConfirmationCalc confirmationCalc)
        {
            // Zero is the answer for every case that cannot be resolved: no list, unknown ID, or
            // an item without entries.
            decimal value = 0;
            // A null item list yields zero rather than an exception.
            if (itemList == null)
            {
                return value;
            }

            // Items are found by ID here. ConvertExpression looks them up by code.
            BEBusinessAnalysisItem item = itemList.Find(item2 => item2.Id == itemId);

            // An unknown ID contributes nothing to its parent's sum.
            if (item == null)
            {
                return value;
            }

            // Top-level calls pass null, so the item's own YearBefore decides. Nested calls from
            // GetItemEntryValue pass the year already chosen, and sub-items inherit it.
            if (yearBefore == null)
            {
                yearBefore = item.YearBefore;
            }

            // 指標値N01、N02、N03の場合は年区分に応じたデータを使用します
            if (StringTool.Equals(item.Code, "N01", collationType))
            {
                // N01 is not summed from entries. It is the month count held by whichever data set
                // the year selects.
                if (yearBefore == YearBefore.Current)
                {
                    // The current data set's month count is used.
                    return calculationData.ValueN01;
                }
                else
                {
                    // For past years the previous data set's month count is used. In the yearly
                    // report, the oldest column reads zero from its empty leading entry.
                    return prevCalculationData.ValueN01;
                }
            }
            else if (StringTool.Equals(item.Code, "N02", collationType))
            {
                // N02 is swapped for the year-specific item held by the data set, for example N04
                // for the previous year. Its entries are then summed in place of N02's own.
                item = yearBefore == YearBefore.Current ? calculationData.ItemN02 : prevCalculationData.ItemN02;
            }
            else if (StringTool.Equals(item.Code, "N03", collationType))
            {
                // N03 is swapped the same way, for example for N05 one year back.
                item = yearBefore == YearBefore.Current ? calculationData.ItemN03 : prevCalculationData.ItemN03;
            }

            // 項目が取得できないか明細が無い場合は0を返す
            if (item == null || item.BusinessAnalysisItemEntryList == null || item.BusinessAnalysisItemEntryList.Count <= 0)
            {
                // The year-specific replacement is null when the past term does not exist, so the
                // value becomes zero here.
                return value;
            }

            // Entries are added or subtracted by their sign. For example, a Plus entry of 500 and
            // a non-Plus entry of 200 give 300.
            item.BusinessAnalysisItemEntryList.ForEach(itemEntry =>
            {
                decimal money = 0;

                // Only the current year and one year back are accepted as the year that chooses
                // the data set. Any other year throws.
                switch (yearBefore)
                {
                    case YearBefore.Current:
                        // The entry value comes from the current data set.
                        money = GetItemEntryValue(itemEntry, itemList, totalItemList, collationType, calculationData, prevCalculationData, (YearBefore)yearBefore, confirmationCalc);
                        break;
                    case YearBefore.Before1Year:
                        // The same call is made here. GetItemEntryValue itself picks the previous
                        // data set for any year other than the current one.
                        money = GetItemEntryValue(itemEntry, itemList, totalItemList, collationType, calculationData, prevCalculationData, (YearBefore)yearBefore, confirmationCalc);
                        break;
                    default:
                        // A year beyond one year back is rejected with an exception.
                        throw new TormetoBCException("集計対象期間が不正です");
                }

                // Any mark other than Plus subtracts the entry.
                if (itemEntry.MarkType == MarkType.Plus)
                {
                    value += money;
                }
                else
                {
                    value -= money;
                }
            });

            // The value is the signed sum of all entries of the resolved item.
            return value;
        }

        /// <summary>
        /// 経営分析項目の明細の金額からそれぞれの明細区分に合わせた金額を取得します
        /// </summary>
        /// <param name="itemEntry">経営分析項目の明細</param>
        /// <param name="itemList">経営分析項目のリスト</param>
        /// <param name="totalItemList">経営分析合計項目のリスト</param>
        /// <param name="collationType">DB各カラムの並び順情報</param>
        /// <param name="calculationData">当年データ</param>
        /// <param name="prevCalculationData">前年データ</param>
        /// <param name="yearBefore">計算をする年</param>
        /// <param name="confirmationCalc">月別集計計算条件データ</param>
        /// <returns>経営分析項目の明細の金額</returns>
        private decimal GetItemEntryValue(BEBusinessAnalysisItemEntry itemEntry, 
                                          List<BEBusinessAnalysisItem> itemList,
                                          List<BEBusinessAnalysisTotalItem> totalItemList,
                                          DatabaseCollationType collationType,
                                          BusinessAnalysisCalculationData calculationData,
                                          BusinessAnalysisCalculationData prevCalculationData,
                                          YearBefore yearBefore,
                                          ConfirmationCalc confirmationCalc)
        {
            // Entry types not handled below contribute zero.
            decimal money = 0;
            
            // 計算をする年に応じて使用するデータを選択する
            BusinessAnalysisCalculationData targetCoutData = yearBefore == YearBefore.Current ? calculationData : prevCalculationData;

            // 明細区分に応じて金額を取得
            switch (itemEntry.DataType)
            {
                // 科目
                case BusinessAnalysisItemEntryDataType.Kmk:
                    // Account entries read ZanCalcListCalculateKmkValue. For monthly occurrence
                    // data this swaps the PL balances for the PL-only occurrence list.
                    money = CalculateKmkValue(itemEntry.KmkId, targetCoutData.ZanCalcListCalculateKmkValue, confirmationCalc);
                    break;

                // 項目
                case BusinessAnalysisItemEntryDataType.Item:
                    // An entry that points at another item recurses into GetItemValue with both
                    // data sets and the already chosen year.
                    money = GetItemValue(itemEntry.ItemId, itemList, totalItemList, collationType, 
                                        calculationData, prevCalculationData, yearBefore, confirmationCalc);
                    break;

                // 計算式
                case BusinessAnalysisItemEntryDataType.Calculation:
                    // A calculation entry sums every balance in the total item's groups from the
                    // chosen year's data.
                    money = CalculateCalculationValue(itemEntry.CalculationCode, totalItemList, targetCoutData, collationType, confirmationCalc);
                    break;

                // 固定値
                case TORMETO.Acc.BusinessEntity.BusinessAnalysisItemEntryDataType.Numeric:
                    // A fixed-number entry contributes its stored number as it is.
                    money = itemEntry.Numeric;
                    break;
            }
            // The raw amount is returned, and the caller applies the entry's sign.
            return money;
        }

        /// <summary>
        /// 科目を加算して返します
        /// </summary>
        /// <param name="kmkId">経営分析指標式に入力する勘定科目ID</param>
        /// <param name="zanCalcList">計算した残高リスト</param>
        /// <param name="confirmationCalc">月別集計計算条件データ</param>
        /// <returns>科目区分の計上月マスタから取得した科目の金額</returns>
        private decimal CalculateKmkValue(int kmkId, List<BEZanCalc> zanCalcList, ConfirmationCalc confirmationCalc)
        {
            // Zero is returned when the account has no balance in the chosen list.
            decimal calcKmkMoney = 0;

            // An empty balance list, as for a year without a term, contributes zero.
            if (zanCalcList == null || zanCalcList.Count <= 0)
            {
                return calcKmkMoney;
            }

            // The first balance row for the account ID is used.
            BEZanCalc zanCalc = zanCalcList.Find(zanCalc2 => zanCalc2.KmkId == kmkId);
            if (zanCalc == null)
            {
                return calcKmkMoney;
            }

            // BS accounts are stock values: opening balance plus the net movement. A debit account
            // with opening 1,000, debit 300 and credit 100 gives 1,200.
            if (zanCalc.Kmk.IsGroupType(KmkAttributeGroupType.BSGroup))
            {
                // The opening balance is added to the net movement.
                calcKmkMoney = zanCalc.ZenZanMoney + CalcKmkMoney(zanCalc.Kmk.DrCrMode, zanCalc.DrMoney, zanCalc.CrMoney);
            }
            else if(confirmationCalc != null
                        && confirmationCalc.CalcProcess == CalcProcess.Monthly
                        && confirmationCalc.CalcType == CalcType.Balance)
            {
                // The monthly report in balance mode also treats PL accounts as running balances,
                // adding the opening balance.
                calcKmkMoney = zanCalc.ZenZanMoney + CalcKmkMoney(zanCalc.Kmk.DrCrMode, zanCalc.DrMoney, zanCalc.CrMoney);
            }
            else
            {
                // Otherwise PL accounts count only the period's net movement. The example above
                // would give 200.
                calcKmkMoney = CalcKmkMoney(zanCalc.Kmk.DrCrMode, zanCalc.DrMoney, zanCalc.CrMoney);
            }
            // The sign follows the account's own debit/credit side.
            return calcKmkMoney;
        }

        /// <summary>
        /// 貸借区分に応じて借方金額と貸方金額から科目の金額を算出します
        /// </summary>
        /// <param name="drCrMode">貸借区分</param>
        /// <param name="drMoney">借方金額</param>
        /// <param name="crMoney">貸方金額</param>
        /// <returns>科目の金額</returns>
        private decimal CalcKmkMoney(DrCrMode drCrMode, decimal drMoney, decimal crMoney)
        {
            // The net movement is taken from the given side. An unknown side gives zero.
            switch (drCrMode)
            {
                case DrCrMode.Dr:
                    // Debit side: debit 300 and credit 100 give 200.
                    return drMoney - crMoney;
                case DrCrMode.Cr:
                    // Credit side: the same amounts give −200.
                    return crMoney - drMoney;
                default:
                    // Any other side counts as zero.
                    return decimal.Zero;
            }
        }

        /// <summary>
        /// 計算式を加算し返します
        /// </summary>
        /// <param name="calculationCode">経営分析指標式に入力する経営分析項目コード</param>
        /// <param name="totalItemList">経営分析合計項目のリスト</param>
        /// <param name="calculationData">残高計算情報保持クラス</param>
        /// <param name="collationType">DB各カラムの並び順情報</param>
        /// <param name="confirmationCalc">月別集計計算条件データ</param>
        /// <returns>経営分析項目の金額</returns>
        private decimal CalculateCalculationValue(string calculationCode, 
                                                  List<BEBusinessAnalysisTotalItem> totalItemList, 
                                                  BusinessAnalysisCalculationData calculationData, 
                                                  DatabaseCollationType collationType,
                                                  ConfirmationCalc confirmationCalc)
        {
            // The total's value accumulates over every matching balance row.
            decimal calcItemMoney = 0;

            // No total items means zero.
            if (totalItemList == null || totalItemList.Count <= 0)
            {
                return calcItemMoney;
            }

            // Total items are matched by code under the database collation.
            BEBusinessAnalysisTotalItem targetTotalItem = totalItemList.Find(totalItem => StringTool.Equals(totalItem.Code, calculationCode, collationType));

            // An unknown code contributes zero.
            if (targetTotalItem == null)
            {
                return calcItemMoney;
            }
            
            // The list chosen below is walked once for each group type of the total.
            List<BEZanCalc> zanCalcList = null;
            // For a total that is not BSAndPL, in the monthly report outside balance mode, PL
            // accounts come from the PL-only occurrence list rather than from the cumulative
            // balances.
            if (targetTotalItem.PaperType != PaperType.BSAndPL 
                    && confirmationCalc != null
                    && confirmationCalc.CalcProcess == CalcProcess.Monthly
                    && confirmationCalc.CalcType != CalcType.Balance) {
                // That list combines the BS balances with the per-interval PL occurrences.
                zanCalcList = calculationData.ZanCalcListMonthlyOccor;
            } else {
                // Otherwise the BS and PL balances of the period are used.
                zanCalcList = calculationData.ZanCalcList;
            }

            // Each group type is checked against each balance, so an account belonging to several
            // listed groups is added once per group.
            targetTotalItem.GroupTypeList.ForEach(groupType =>
            {
                zanCalcList.ForEach(zanCalc =>
                {
                    // Balances outside the current group are skipped.
                    if (zanCalc.Kmk.IsGroupType(groupType) == false)
                    {
                        return;
                    }

                    if (targetTotalItem.PaperType == PaperType.BSAndPL)
                    {
                        // BSAndPL totals always include the opening balance.
                        calcItemMoney += CalculateCalculationValueCore(zanCalc, targetTotalItem.DrCrMode, true);
                    }
                    else
                    {
                        if (confirmationCalc != null
                                && confirmationCalc.CalcProcess == CalcProcess.Monthly
                                && confirmationCalc.CalcType == CalcType.Balance)
                        {
                            // In the monthly balance mode the opening balance is included for
                            // every total.
                            calcItemMoney += CalculateCalculationValueCore(zanCalc, targetTotalItem.DrCrMode, true);
                        }
                        else
                        {
                            // Otherwise only the net movement counts.
                            calcItemMoney += CalculateCalculationValueCore(zanCalc, targetTotalItem.DrCrMode, false);
                        }
                    }
                });
            });

            // The sum is signed from the total item's debit/credit side, as
            // CalculateCalculationValueCore applies it.
            return calcItemMoney;
        }

        /// <summary>
        /// The amount is taken from the total's side, not the account's. A total on the credit side
        /// flips a debit account's opening balance, so 1,000 becomes −1,000.
        /// </summary>
        private decimal CalculateCalculationValueCore(BEZanCalc zanCalc, DrCrMode mode, bool isCalcZenZan)
        {
            // A null balance contributes zero.
            if (zanCalc == null)
            {
                return decimal.Zero;
            }

            // The opening balance keeps its sign only when the account and the total share a
            // debit/credit side.
            decimal calcTargetMoney = mode == zanCalc.Kmk.DrCrMode
                            ? zanCalc.ZenZanMoney
                            : zanCalc.ZenZanMoney * -1;
            if (isCalcZenZan)
            {
                // Opening balance plus the net movement taken from the total's side.
                return calcTargetMoney + CalcKmkMoney(mode, zanCalc.DrMoney, zanCalc.CrMoney);
            }
            else
            {
                // Net movement only, from the total's side.
                return CalcKmkMoney(mode, zanCalc.DrMoney, zanCalc.CrMoney);
            }
        }

        /// <summary>
        /// 経営分析指標の結果格納リストに設定
        /// </summary>
        /// <param name="result">経営分析指標を格納したビジネスエンティティ</param>
        /// <param name="expression">経営分析指標計算式</param>
        /// <param name="analysis">経営分析指標計算結果</param>
        private void SetReport(BIBusinessAnalysisReportResult result, BEBusinessAnalysisExpression expression, BEBusinessAnalysisReport analysis)
        {
            // Rows go to one of four lists by IndexType.
            switch (expression.IndexType)
            {
                case IndexType.Profitability:
                    result.ProfitabilityList.Add(analysis);
                    break;
                case IndexType.Safety:
                    result.SafetyList.Add(analysis);
                    break;
                case IndexType.Productivity:
                    result.ProductivityList.Add(analysis);
                    break;
                case IndexType.GrowthPotencial:
                    result.GrowthPotencialList.Add(analysis);
                    break;
                // Rows with any other index type are not added to any list.
                default:
                    break;
            }
        }

        /// <summary>
        /// 経営分析指標の金額計算で使用
        /// </summary>
        /// <param name="analysis">経営分析指標計算結果</param>
        /// <param name="fractionRoundType">端数区分</param>
        /// <param name="decimalDigit">小数点</param>
        private void RoundValue(BEBusinessAnalysisReport analysis, FractionRoundType fractionRoundType, short decimalDigit)
        {
            // A null value means a caption row, which is left untouched.
            if (analysis.Value.HasValue == false)
            {
                return;
            }

            // The value is rounded to the row's decimal digits.
            decimal value = analysis.Value.Value;
            // The comparison value is rounded the same way. Callers reach here only after setting
            // both values.
            decimal comparisonValue = analysis.ComparisonValue.Value;

            // Value and comparison value share the same rounding mode and digit count.
            switch (fractionRoundType)
            {
                // Rounding down truncates both values to the given decimal digits.
                case FractionRoundType.RoundDown:
                    analysis.Value = Tool.RoundDown(value, decimalDigit);
                    analysis.ComparisonValue = Tool.RoundDown(comparisonValue, decimalDigit);
                    break;
                // Rounding up is applied to both values.
                case FractionRoundType.RoundUp:
                    analysis.Value = Tool.RoundUp(value, decimalDigit);
                    analysis.ComparisonValue = Tool.RoundUp(comparisonValue, decimalDigit);
                    break;
                // Standard rounding is applied to both values. Any other fraction type leaves both
                // unchanged.
                case FractionRoundType.RoundOff:
                    analysis.Value = Tool.RoundOff(value, decimalDigit);
                    analysis.ComparisonValue = Tool.RoundOff(comparisonValue, decimalDigit);
                    break;
            }
        }

        #endregion

        #region 月別集計

        /// <summary>
        /// 科目マスタ、部門マスタ、部門グループマスタの最新化処理を生成します。
        /// </summary>
        /// <returns>マスタ最新化処理</returns>
        private BCReportLocalMastersSyncCacher CreateSyncCacherTransition()
        {
            // The collection initializer calls Add on the instance's existing SyncCachers list,
            // registering the same three caches as CalculateOutput.
            return new BCReportLocalMastersSyncCacher() {
                SyncCachers = { new KmkSyncCacher(), new BuSyncCacher(), new BuGroupSyncCacher() }
            };
        }

        /// <summary>
        /// 月別・年度別集計用のメソッドコンテキストを生成します。
        /// </summary>
        /// <param name="result">集計結果</param>
        /// <param name="beCondition">集計条件</param>
        /// <returns>メソッドコンテキスト</returns>
        private BCBusinessAnalysisReportMethodContext CreateMethodContextTransition(BIBusinessAnalysisMonthlyResult result, BEAccCondition beCondition)
        {
            // The context holds the result so that errors found while building it are reported
            // there.
            BCBusinessAnalysisReportMethodContext methodContext = new BCBusinessAnalysisReportMethodContext(result);
            // The condition is stored for the constraint checks that run later.
            methodContext.Condition = beCondition;
            // The method code is stored on the context.
            methodContext.MethodCode = MethodCode_CalculateOutput;
            // RetrieveXComp loads the company. On failure the error is copied into result with the
            // method-code prefix stripped.
            if (!methodContext.RetrieveXComp()) {
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), methodContext.BusinessResult.ErrorMessage);
            }
            // The context is returned even on failure, and callers check BusinessResult.Status.
            return methodContext;
        }

        /// <summary>
        /// 月別集計用の集計間隔と残高計算結果を取得します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="xComp">会社情報</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="kmkList">勘定科目リスト</param>
        /// <returns>月別集計用データ</returns>
        private MonthlyZanCalcData GetMonthlyZanCalcData(BEAccCondition beCondition, BEXComp xComp, List<BEPastCompTerm> pastCompTermList, List<BEKmk> kmkList)
        {
            // Every list is created empty so later steps can add to them without null checks.
            MonthlyZanCalcData monthlyZanCalcData = new MonthlyZanCalcData();
            monthlyZanCalcData.IntervalMonthRangeList = new List<IntervalMonthRangeData>();
            monthlyZanCalcData.PastIntervalMonthRangeList = new List<IntervalMonthRangeData>();

            // 集計間隔ごとに当期と比較期の月情報を取得
            beCondition.IntervalList.ForEach(interval =>
            {
                // The current-side month info is null when the interval touches no month range.
                IntervalMonthRangeData intervalMonthRange = GetIntervalMonthRangeData(interval, xComp, pastCompTermList, beCondition.CalcType);
                // Each interval also gets its comparison info, one year behind the term that holds
                // it, or null when that term is four years back.
                IntervalMonthRangeData pastIntervalMonthRange = GetPastIntervalMonthRangeData(intervalMonthRange, pastCompTermList, beCondition.CalcType);
                // The current-side list stays parallel to beCondition.IntervalList by index.
                monthlyZanCalcData.IntervalMonthRangeList.Add(intervalMonthRange);
                // The comparison list keeps null entries so its indexes still match the columns.
                monthlyZanCalcData.PastIntervalMonthRangeList.Add(pastIntervalMonthRange);
            });

            // The requested intervals are snapped to month-range boundaries before balances are
            // computed. Past starts become year/month/day-0 dates, current ones take the range
            // FromDate.
            monthlyZanCalcData.IntervalList = CreateIntervalList(beCondition.IntervalList, xComp.MonthRanges, pastCompTermList, xComp.Comp.StartDate);
            // Null comparison infos stay as null intervals, so PastIntervalList lines up index for
            // index with IntervalList.
            monthlyZanCalcData.PastIntervalList = monthlyZanCalcData.PastIntervalMonthRangeList
                .Select(target => target != null ? target.Interval : null)
                .ToList();

            // 当期の残高計算
            monthlyZanCalcData.ZanMonthlyList = CalculateZanCalcMonthly(beCondition, xComp, monthlyZanCalcData.IntervalList, pastCompTermList, kmkList);

            // 比較期の残高計算
            List<PeriodDate> validPastIntervalList = monthlyZanCalcData.PastIntervalList.FindAll(target => target != null && target.DateFrom != IntDate.Empty);
            // Only comparison intervals with a start date are sent to the balance calculator. With
            // none left, the past balances are an empty list.
            if (validPastIntervalList.Count != 0) {
                // Comparison balances for the valid intervals, computed in one batch.
                monthlyZanCalcData.PastZanMonthlyList = CalculateZanCalcMonthly(beCondition, xComp, validPastIntervalList, pastCompTermList, kmkList);
            } else {
                // An empty list makes every past lookup return empty balances.
                monthlyZanCalcData.PastZanMonthlyList = new List<ZanMonthlyPeriod>();
            }

            // The caller reads all six parallel lists of this object.
            return monthlyZanCalcData;
        }

        /// <summary>
        /// 集計間隔に含まれる月情報を取得します。
        /// </summary>
        /// <param name="interval">集計間隔</param>
        /// <param name="xComp">会社情報</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="calcType">計算区分</param>
        /// <returns>集計間隔の月情報</returns>
        private IntervalMonthRangeData GetIntervalMonthRangeData(PeriodDate interval, BEXComp xComp, List<BEPastCompTerm> pastCompTermList, CalcType calcType)
        {
            // The result is null when no month range contains the interval.
            IntervalMonthRangeData intervalMonthRange = null;

            // An interval starting before the term start is looked up in the past terms in list
            // order. The first term that has any month in it wins.
            if (interval.DateFrom < xComp.Comp.StartDate) {
                // 期首より前の集計間隔は前期の月別から検索
                foreach (BEPastCompTerm pastCompTerm in pastCompTermList) {
                    // Months of this past term that the interval covers.
                    List<BEPastMonthRange> pastContainList = MonthRangeTool.GetContainMonthRangeList(pastCompTerm.PastMonthRangeList, interval);
                    if (pastContainList != null && pastContainList.Count != 0) {
                        intervalMonthRange = new IntervalMonthRangeData();
                        intervalMonthRange.YearBefore = pastCompTerm.YearBefore;
                        intervalMonthRange.Interval = interval;
                        // Only month numbers are kept. The comparison year is later matched by
                        // these numbers.
                        intervalMonthRange.MonthList = pastContainList.Select(monthRange => monthRange.Month).ToList();
                        // N01 is computed from the past term's own month ranges.
                        intervalMonthRange.ValueN01 = GetValueN1Monthly(pastCompTerm.PastMonthRangeList, intervalMonthRange.MonthList, calcType);
                        // The first past term with matching months wins, even if a later term also
                        // matches.
                        return intervalMonthRange;
                    }
                }
            } else {
                // Intervals on or after the term start are matched against the current month
                // ranges.
                List<BEMonthRange> currentContainList = MonthRangeTool.GetContainMonthRangeList(xComp.MonthRanges, interval);
                if (currentContainList != null && currentContainList.Count != 0) {
                    intervalMonthRange = new IntervalMonthRangeData();
                    // The interval belongs to the current year.
                    intervalMonthRange.YearBefore = YearBefore.Current;
                    intervalMonthRange.Interval = interval;
                    intervalMonthRange.MonthList = currentContainList.Select(monthRange => monthRange.Month).ToList();
                    // N01 is computed from the current month ranges.
                    intervalMonthRange.ValueN01 = GetValueN1Monthly(xComp.MonthRanges, intervalMonthRange.MonthList, calcType);
                }
            }

            // Null is returned when nothing matched, for example for an interval outside every
            // known term.
            return intervalMonthRange;
        }

        /// <summary>
        /// 月別集計用の指標値N01（月数）を取得します。
        /// </summary>
        /// <param name="monthRangeList">会社指定月別リスト</param>
        /// <param name="monthList">対象月リスト</param>
        /// <param name="calcType">計算区分</param>
        /// <returns>指標値N01</returns>
        private decimal GetValueN1Monthly(List<BEMonthRange> monthRangeList, List<int> monthList, CalcType calcType)
        {
            // In occurrence mode N01 is the number of months in the interval.
            if (calcType == CalcType.Occur) {
                return monthList.Count;
            }

            // 累計の場合は期首からの月数
            List<BEMonthRange> validList = monthRangeList.FindAll(month => month.State);
            // Active months sorted by start date give each month its 1-based position from the
            // term start.
            validList.Sort((item1, item2) => (int)item1.FromDate - (int)item2.FromDate);

            int valueN01 = 0;
            monthList.ForEach(month =>
            {
                // Cumulative mode takes the highest position among the listed months. With a term
                // starting in April, months 5 and 6 give 3. An inactive month scores 0.
                int monthCount = validList.FindIndex(target => target.Month == month) + 1;
                if (valueN01 < monthCount) {
                    valueN01 = monthCount;
                }
            });
            // The result is zero when no listed month is active.
            return valueN01;
        }

        /// <summary>
        /// 月別集計用の指標値N01（月数）を前期の月別から取得します。
        /// </summary>
        /// <param name="monthRangeList">前期比較月別リスト</param>
        /// <param name="monthList">対象月リスト</param>
        /// <param name="calcType">計算区分</param>
        /// <returns>指標値N01</returns>
        private decimal GetValueN1Monthly(List<BEPastMonthRange> monthRangeList, List<int> monthList, CalcType calcType)
        {
            // Occurrence mode counts the listed months, as in the current-term overload.
            if (calcType == CalcType.Occur) {
                return monthList.Count;
            }

            // 累計の場合は期首からの月数
            List<BEPastMonthRange> validList = monthRangeList.FindAll(month => month.State);
            // Active past months are sorted by start date to rank them from the past term start.
            validList.Sort((item1, item2) => (int)item1.FromDate - (int)item2.FromDate);

            int valueN01 = 0;
            monthList.ForEach(month =>
            {
                // A month missing from the active list scores 0 and never raises the maximum.
                int monthCount = validList.FindIndex(target => target.Month == month) + 1;
                if (valueN01 < monthCount) {
                    valueN01 = monthCount;
                }
            });
            // The result is the highest position found.
            return valueN01;
        }

        /// <summary>
        /// 集計間隔に対応する比較期の月情報を取得します。
        /// </summary>
        /// <param name="intervalMonthRange">集計間隔の月情報</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="calcType">計算区分</param>
        /// <returns>比較期の月情報（比較期が無い場合はnull）</returns>
        private IntervalMonthRangeData GetPastIntervalMonthRangeData(IntervalMonthRangeData intervalMonthRange, List<BEPastCompTerm> pastCompTermList, CalcType calcType)
        {
            // Four years back is the oldest term fetched, so it has no comparison year.
            if (intervalMonthRange.YearBefore == YearBefore.Before4Year) {
                return null;
            }

            // A default object is returned when the comparison term is missing. It has an empty
            // interval, no months and N01 of zero.
            IntervalMonthRangeData pastIntervalMonthRange = new IntervalMonthRangeData();
            // The comparison year is one step behind the term that holds the interval.
            pastIntervalMonthRange.YearBefore = GetPastYearBefore(intervalMonthRange.YearBefore);
            pastIntervalMonthRange.Interval = new PeriodDate();
            pastIntervalMonthRange.MonthList = new List<int>();
            // Zero months until matching months are found below.
            pastIntervalMonthRange.ValueN01 = decimal.Zero;

            // The comparison term is the fetched past term for that year.
            BEPastCompTerm pastCompTerm = pastCompTermList.Find(target => target.YearBefore == pastIntervalMonthRange.YearBefore);
            if (pastCompTerm == null) {
                // Without that term the empty default is returned. Its interval has no start date,
                // so GetMonthlyZanCalcData leaves it out of the balance calculation.
                return pastIntervalMonthRange;
            }

            // The comparison uses the same month numbers as the interval, limited to months active
            // in the earlier term.
            List<BEPastMonthRange> pastMonthRangeList = pastCompTerm.PastMonthRangeList
                .Where(monthRange => monthRange.State && intervalMonthRange.MonthList.Contains(monthRange.Month))
                .ToList();
            // When no month matches, the interval stays empty.
            if (pastMonthRangeList.Count != 0) {
                // Sorting by start date makes the first and last entries the bounds of the
                // comparison period.
                pastMonthRangeList.Sort((item1, item2) => (int)item1.FromDate - (int)item2.FromDate);

                BEPastMonthRange firstMonthRange = pastMonthRangeList[0];
                BEPastMonthRange lastMonthRange = pastMonthRangeList[pastMonthRangeList.Count - 1];
                // The bounds are year/month dates with day 0, the same form as past starts in
                // CreateIntervalList.
                pastIntervalMonthRange.Interval.DateFrom = new IntDate(firstMonthRange.Year, firstMonthRange.Month, 0);
                pastIntervalMonthRange.Interval.DateTo = new IntDate(lastMonthRange.Year, lastMonthRange.Month, 0);
                pastIntervalMonthRange.MonthList = pastMonthRangeList.Select(monthRange => monthRange.Month).ToList();
                // N01 is recomputed over the comparison months in the earlier term.
                pastIntervalMonthRange.ValueN01 = GetValueN1Monthly(pastCompTerm.PastMonthRangeList, pastIntervalMonthRange.MonthList, calcType);
            }

            // The result is never null from here on.
            return pastIntervalMonthRange;
        }

        /// <summary>
        /// 指定した年区分の1年前の年区分を取得します。
        /// </summary>
        /// <param name="yearBefore">年区分</param>
        /// <returns>1年前の年区分</returns>
        private YearBefore GetPastYearBefore(YearBefore yearBefore)
        {
            // Each year maps to the one before it.
            switch (yearBefore)
            {
                case YearBefore.Current:
                    return YearBefore.Before1Year;
                case YearBefore.Before1Year:
                    return YearBefore.Before2Year;
                case YearBefore.Before2Year:
                    return YearBefore.Before3Year;
                case YearBefore.Before3Year:
                    return YearBefore.Before4Year;
                default:
                    // Four years back, and anything else, maps to itself.
                    return yearBefore;
            }
        }

        /// <summary>
        /// 集計間隔を月別の期間に合わせて整形します。
        /// </summary>
        /// <param name="masterIntervalList">集計間隔リスト</param>
        /// <param name="monthRangeList">会社指定月別リスト</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="startDate">期首日</param>
        /// <returns>整形後の集計間隔リスト</returns>
        private List<PeriodDate> CreateIntervalList(List<PeriodDate> masterIntervalList, List<BEMonthRange> monthRangeList, List<BEPastCompTerm> pastCompTermList, IntDate startDate)
        {
            // One output interval per input interval, in the same order.
            List<PeriodDate> formatIntervalList = new List<PeriodDate>();

            // Each requested interval is snapped to month boundaries.
            masterIntervalList.ForEach(interval =>
            {
                PeriodDate formatInterval = new PeriodDate();

                // A start before the term start is placed in the first past term that has an
                // active month starting on or before it and one ending on or after it. Then the
                // active month containing the date is taken.
                if (interval.DateFrom < startDate) {
                    // 期首より前の開始日は前期の月別から取得
                    BEPastMonthRange pastMonthRangeFrom = pastCompTermList.Find(pastCompTerm =>
                            pastCompTerm.PastMonthRangeList.Exists(monthRange => monthRange.State && monthRange.FromDate <= interval.DateFrom)
                            && pastCompTerm.PastMonthRangeList.Exists(monthRange => monthRange.State && monthRange.ToDate >= interval.DateFrom))
                        .PastMonthRangeList.Find(monthRange => monthRange.State && monthRange.FromDate <= interval.DateFrom && monthRange.ToDate >= interval.DateFrom);
                    // The start becomes that past month's year/month date with day 0.
                    formatInterval.DateFrom = new IntDate(pastMonthRangeFrom.Year, pastMonthRangeFrom.Month, 0);

                    // An end that is also before the term start is placed the same way in the past
                    // terms.
                    if (interval.DateTo < startDate) {
                        BEPastMonthRange pastMonthRangeTo = pastCompTermList.Find(pastCompTerm =>
                                pastCompTerm.PastMonthRangeList.Exists(monthRange => monthRange.State && monthRange.FromDate <= interval.DateTo)
                                && pastCompTerm.PastMonthRangeList.Exists(monthRange => monthRange.State && monthRange.ToDate >= interval.DateTo))
                            .PastMonthRangeList.Find(monthRange => monthRange.State && monthRange.FromDate <= interval.DateTo && monthRange.ToDate >= interval.DateTo);
                        // The end also becomes a year/month date with day 0.
                        formatInterval.DateTo = new IntDate(pastMonthRangeTo.Year, pastMonthRangeTo.Month, 0);
                    } else {
                        // An end inside the current term takes the latest ToDate among the current
                        // month ranges the interval covers.
                        List<BEMonthRange> containList = MonthRangeTool.GetContainMonthRangeList(monthRangeList, interval);
                        // Sorting by ToDate puts the latest end last.
                        containList.Sort((item1, item2) => (int)item1.ToDate - (int)item2.ToDate);
                        // The last entry gives the end of the snapped interval.
                        formatInterval.DateTo = containList[containList.Count - 1].ToDate;
                    }

                    // The mixed past/current interval is added.
                    formatIntervalList.Add(formatInterval);
                    // Returning here skips the current-term handling for this interval.
                    return;
                }

                // A wholly current interval is widened to the FromDate of the earliest and the
                // ToDate of the latest month range it covers.
                List<BEMonthRange> currentContainList = MonthRangeTool.GetContainMonthRangeList(monthRangeList, interval);
                // Sorting by FromDate puts the earliest start first.
                currentContainList.Sort((item1, item2) => (int)item1.FromDate - (int)item2.FromDate);
                // The snapped start is the first range's FromDate.
                formatInterval.DateFrom = currentContainList[0].FromDate;
                // The snapped end is the last range's ToDate.
                formatInterval.DateTo = currentContainList[currentContainList.Count - 1].ToDate;
                // The interval is added in the input order.
                formatIntervalList.Add(formatInterval);
            });

            // This list is the column set that both the balance lookups and the report columns
            // follow.
            return formatIntervalList;
        }

        /// <summary>
        /// 集計間隔ごとの残高計算を行います。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="beXComp">会社情報</param>
        /// <param name="intervalList">集計間隔リスト</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="kmkList">勘定科目リスト</param>
        /// <returns>集計間隔ごとの残高計算結果</returns>
        private List<ZanMonthlyPeriod> CalculateZanCalcMonthly(BEAccCondition beCondition, BEXComp beXComp, List<PeriodDate> intervalList, List<BEPastCompTerm> pastCompTermList, List<BEKmk> kmkList)
        {
            // Both dictionaries are keyed by interval start date. IntDate.Empty is the key of the
            // total entry.
            Dictionary<IntDate, List<BEZanCalc>> calcZanMonthlyDictionary = null;
            Dictionary<IntDate, List<BEZanCalc>> calcZanMonthlyDictionaryOnlyOccurPL = null;

            // One condition object serves both calls below. The PL-only call overwrites
            // IsDateClass, CalcTypes and KmkIdList, so it has to come second.
            BEZanCalcCondition zanCalcCondition = CreateZanCalcMonthlyCondition(beCondition, intervalList);
            // Occurrence mode needs a total column, plus separate per-interval PL movements.
            if (beCondition.CalcType == CalcType.Occur) {
                // The full per-interval balances, with a total entry added.
                calcZanMonthlyDictionary = CalcZanMonthlyDictionary(zanCalcCondition, beXComp, pastCompTermList, true);
                // The PL-only occurrence amounts, calculated in account batches.
                calcZanMonthlyDictionaryOnlyOccurPL = CalcZanMonthlyDictionaryOnlyOccurPL(zanCalcCondition, beXComp, pastCompTermList, kmkList);
            } else {
                // Balance mode needs neither the total nor the PL-only amounts, so that dictionary
                // stays empty.
                calcZanMonthlyDictionary = CalcZanMonthlyDictionary(zanCalcCondition, beXComp, pastCompTermList, false);
                calcZanMonthlyDictionaryOnlyOccurPL = new Dictionary<IntDate, List<BEZanCalc>>();
            }

            // 合計分を含めて勘定科目を結合
            List<PeriodDate> joinIntervalList = new List<PeriodDate>(intervalList) { new PeriodDate() { DateFrom = IntDate.Empty } };
            // The intervals plus an Empty-keyed entry are walked so that the total lists are
            // joined to accounts too. Keys missing from a dictionary are skipped.
            joinIntervalList.ForEach(interval =>
            {
                List<BEZanCalc> zanCalcList = null;
                // TryGetValue leaves zanCalcList null when the key is absent.
                calcZanMonthlyDictionary.TryGetValue(interval.DateFrom, out zanCalcList);
                if (zanCalcList != null) {
                    // The account entities are joined to this interval's balances.
                    zanCalcList.Join(kmkList);
                }

                List<BEZanCalc> zanCalcListOnlyOccurPL = null;
                calcZanMonthlyDictionaryOnlyOccurPL.TryGetValue(interval.DateFrom, out zanCalcListOnlyOccurPL);
                if (zanCalcListOnlyOccurPL != null) {
                    // The account entities are joined to the PL-only amounts as well.
                    zanCalcListOnlyOccurPL.Join(kmkList);
                }
            });

            // Both dictionaries are turned into one list of periods, with the total entry flagged.
            return ConvertZanMonthlyPeriodList(calcZanMonthlyDictionary, calcZanMonthlyDictionaryOnlyOccurPL);
        }

        /// <summary>
        /// 月別残高計算用条件を返却します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="intervalList">集計間隔リスト</param>
        /// <returns>残高計算用条件</returns>
        private BEZanCalcCondition CreateZanCalcMonthlyCondition(BEAccCondition beCondition, List<PeriodDate> intervalList)
        {
            // The overall date range runs from the first interval's start to the last interval's
            // end, so intervalList must not be empty and must be in date order.
            BEZanCalcCondition zanCalcCondition = new BEZanCalcCondition() {
                CalcWay = CalcWayForZanCalc.Total,
                DataType = DataTypeForZanCalc.Both,
                KmkAttributeType = KmkAttributeType.Storage,
                IsOccurInOrder = false,
                CalcDateFrom = intervalList[0].DateFrom,
                CalcDateTo = intervalList[intervalList.Count - 1].DateTo
            };
            // The individual intervals are passed as well, so that results come back per interval.
            zanCalcCondition.IntervalList.AddRange(intervalList);
            zanCalcCondition.JournalClassFrom = beCondition.JournalClassFrom;
            zanCalcCondition.JournalClassTo = beCondition.JournalClassTo;
            zanCalcCondition.ManageClassTypes = beCondition.ManageClassType;
            // Common auxiliary entries are excluded from the calculation.
            zanCalcCondition.IsCommonHojo = false;
            // Stamp-related data is excluded from the calculation.
            zanCalcCondition.IsStamp = false;
            zanCalcCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
            zanCalcCondition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
            zanCalcCondition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
            // The tax setting comes from the report condition's other options.
            zanCalcCondition.IsInTax = beCondition.OtherCondition.IsInTax;
            return zanCalcCondition;
        }

        /// <summary>
        /// 集計間隔ごとの残高を計算します。
        /// </summary>
        /// <param name="beZanCondition">残高計算用条件</param>
        /// <param name="beXComp">会社情報</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="isCalcTotalZan">合計分の残高を追加するかどうか</param>
        /// <returns>集計間隔の開始日をキーとした残高計算結果</returns>
        private Dictionary<IntDate, List<BEZanCalc>> CalcZanMonthlyDictionary(BEZanCalcCondition beZanCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList, bool isCalcTotalZan)
        {
            // Per-date classification with total and MBK kinds gives the full per-interval
            // balances.
            beZanCondition.IsDateClass = true;
            beZanCondition.CalcTypes = CalcTypeForZanCalcFlags.Kind_Total | CalcTypeForZanCalcFlags.Kind_MBK;

            // Results come back keyed by interval start date.
            BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> zanMonthlyResult = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(beZanCondition, beXComp, pastCompTermList);
            // Only occurrence mode adds the total entry, a copy of the latest interval's balances,
            // keyed by IntDate.Empty.
            if (isCalcTotalZan) {
                List<BEZanCalc> totalZanList = CalculateTotalZan(zanMonthlyResult.Target);
                // The Empty key is what ZanMonthlyPeriod.IsTotal is tested against.
                zanMonthlyResult.Target.Add(IntDate.Empty, totalZanList);
            }
            // The same dictionary instance is returned, with the total entry added when requested.
            return zanMonthlyResult.Target;
        }

        /// <summary>
        /// 損益科目の集計間隔ごとの発生額を計算します。
        /// </summary>
        /// <param name="beZanCondition">残高計算用条件</param>
        /// <param name="beXComp">会社情報</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="kmkList">勘定科目リスト</param>
        /// <returns>集計間隔の開始日をキーとした残高計算結果</returns>
        private Dictionary<IntDate, List<BEZanCalc>> CalcZanMonthlyDictionaryOnlyOccurPL(BEZanCalcCondition beZanCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList, List<BEKmk> kmkList)
        {
            // The merged result across all account batches.
            Dictionary<IntDate, List<BEZanCalc>> zanMonthlyDictionary = new Dictionary<IntDate, List<BEZanCalc>>();
            // Only profit-and-loss accounts take part.
            List<int> plKmkIdList = kmkList.Where(kmk => kmk.IsGroupType(KmkAttributeGroupType.PLGroup))
                                           .Select(kmk => kmk.Id)
                                           .ToList();

            // This call uses the MBK kind only and no date classification, overwriting the values
            // set by CalcZanMonthlyDictionary on the shared condition.
            beZanCondition.IsDateClass = false;
            // The MBK kind alone gives the per-interval PL occurrence amounts.
            beZanCondition.CalcTypes = CalcTypeForZanCalcFlags.Kind_MBK;

            // 勘定科目IDを一定数ごとに分割して計算
            foreach (List<int> kmkIdBlock in DACommonTool.SplitCollection(plKmkIdList, KmkIdListBlockCount)) {
                // Each batch restricts the condition to one block of account IDs.
                beZanCondition.KmkIdList = kmkIdBlock;
                // The calculator runs once per block.
                BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> zanMonthlyResult = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(beZanCondition, beXComp, pastCompTermList);
                // Each block gets its own total entry, the per-account sum over its intervals. The
                // merge below combines these totals across blocks.
                List<BEZanCalc> totalZanList = CalculateTotalZanOnlyOccurPL(zanMonthlyResult.Target);
                // The block's total is added under the Empty key.
                zanMonthlyResult.Target.Add(IntDate.Empty, totalZanList);

                // Lists under the same key are concatenated across blocks. The first block's list
                // object is adopted as it is.
                foreach (KeyValuePair<IntDate, List<BEZanCalc>> pair in zanMonthlyResult.Target) {
                    List<BEZanCalc> zanCalcList = null;
                    if (zanMonthlyDictionary.TryGetValue(pair.Key, out zanCalcList)) {
                        zanCalcList.AddRange(pair.Value);
                    } else {
                        // A new key takes the block's list directly.
                        zanMonthlyDictionary.Add(pair.Key, pair.Value);
                    }
                }
            }

            // The merged dictionary, with one Empty-keyed total built from every block.
            return zanMonthlyDictionary;
        }

        /// <summary>
        /// 最終の集計間隔の残高を合計分の残高として複製します。
        /// </summary>
        /// <param name="zanMonthlyDictionary">集計間隔ごとの残高計算結果</param>
        /// <returns>合計分の残高</returns>
        private List<BEZanCalc> CalculateTotalZan(Dictionary<IntDate, List<BEZanCalc>> zanMonthlyDictionary)
        {
            // The total copies the balances of the latest interval start. In that result the last
            // interval carries the cumulative figures.
            IntDate lastDate = zanMonthlyDictionary.Keys.Max();
            // Cloning keeps the total rows separate objects from the last interval's rows.
            return new List<BEZanCalc>(zanMonthlyDictionary[lastDate].Select(zan => zan.Clone()));
        }

        /// <summary>
        /// 集計間隔ごとの損益科目の発生額を勘定科目ごとに合計します。
        /// </summary>
        /// <param name="zanMonthlyDictionaryOnlyOccurPL">集計間隔ごとの損益科目の発生額</param>
        /// <returns>合計分の残高</returns>
        private List<BEZanCalc> CalculateTotalZanOnlyOccurPL(Dictionary<IntDate, List<BEZanCalc>> zanMonthlyDictionaryOnlyOccurPL)
        {
            // Keyed by account ID so that each account's amounts across intervals fold into one
            // row.
            Dictionary<int, BEZanCalc> zanCalcDict = new Dictionary<int, BEZanCalc>();
            foreach (KeyValuePair<IntDate, List<BEZanCalc>> pair in zanMonthlyDictionaryOnlyOccurPL) {
                pair.Value.ForEach(zan =>
                {
                    BEZanCalc totalZan = null;
                    // A repeated account adds its amounts. An account with debits of 100 and 50 in
                    // two intervals totals 150.
                    if (zanCalcDict.TryGetValue(zan.KmkId, out totalZan)) {
                        totalZan.ZenZanMoney += zan.ZenZanMoney;
                        totalZan.DrMoney += zan.DrMoney;
                        totalZan.CrMoney += zan.CrMoney;
                        return;
                    }
                    // The first occurrence is cloned so that summing never alters the interval's
                    // own row.
                    zanCalcDict.Add(zan.KmkId, zan.Clone());
                });
            }
            // One row per account.
            return zanCalcDict.Values.ToList();
        }

        /// <summary>
        /// 集計間隔ごとの残高計算結果を残高期間リストに変換します。
        /// </summary>
        /// <param name="calcZanMonthlyDictionary">集計間隔ごとの残高計算結果</param>
        /// <param name="zanMonthlyDictionaryOnlyOccurPL">集計間隔ごとの損益科目の発生額</param>
        /// <returns>残高期間リスト</returns>
        private List<ZanMonthlyPeriod> ConvertZanMonthlyPeriodList(Dictionary<IntDate, List<BEZanCalc>> calcZanMonthlyDictionary, Dictionary<IntDate, List<BEZanCalc>> zanMonthlyDictionaryOnlyOccurPL)
        {
            // One period per dictionary key, including the total.
            List<ZanMonthlyPeriod> zanMonthlyPeriodList = new List<ZanMonthlyPeriod>();
            foreach (KeyValuePair<IntDate, List<BEZanCalc>> pair in calcZanMonthlyDictionary) {
                ZanMonthlyPeriod zanMonthlyPeriod = new ZanMonthlyPeriod();
                zanMonthlyPeriod.DateFrom = pair.Key;
                zanMonthlyPeriod.ZanList = pair.Value;
                // Only the Empty key marks the total period.
                zanMonthlyPeriod.IsTotal = pair.Key == IntDate.Empty;

                List<BEZanCalc> zanListOnlyOccurPL = null;
                // The PL-only amounts are attached when present for the same key.
                if (zanMonthlyDictionaryOnlyOccurPL.TryGetValue(pair.Key, out zanListOnlyOccurPL)) {
                    zanMonthlyPeriod.ZanListOnlyOccurPL = zanListOnlyOccurPL;
                } else {
                    // Otherwise an empty list, so readers never meet null.
                    zanMonthlyPeriod.ZanListOnlyOccurPL = new List<BEZanCalc>();
                }
                zanMonthlyPeriodList.Add(zanMonthlyPeriod);
            }
            // Periods come in the dictionary's enumeration order and are later found by DateFrom.
            return zanMonthlyPeriodList;
        }

        /// <summary>
        /// 月別集計の列ごとの経営分析用データを作成します。
        /// </summary>
        /// <param name="monthlyZanCalcData">月別集計用データ</param>
        /// <param name="calcType">計算区分</param>
        /// <param name="businessAnalysisItemList">経営分析項目リスト</param>
        /// <param name="xComp">会社情報</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        /// <returns>列ごとの経営分析用データ</returns>
        private List<BusinessAnalysisCalculationDataMonthly> CreateCalculationDataMonthlyList(MonthlyZanCalcData monthlyZanCalcData, CalcType calcType, List<BEBusinessAnalysisItem> businessAnalysisItemList, BEXComp xComp, DatabaseCollationType collationType)
        {
            // One entry per report column.
            List<BusinessAnalysisCalculationDataMonthly> calculationDataMonthlyList = new List<BusinessAnalysisCalculationDataMonthly>();

            // 発生の場合は合計列を追加
            bool isOccur = calcType == CalcType.Occur;
            // Occurrence mode adds a total column after the intervals. Three intervals give four
            // columns, the last with ColumnNumber 0.
            int columnCount = isOccur ? monthlyZanCalcData.IntervalList.Count + 1 : monthlyZanCalcData.IntervalList.Count;

            // Running sums of N01, used by the total column.
            decimal totalValueN01 = 0;
            decimal pastTotalValueN01 = 0;

            // Columns are numbered from 1. The extra total column is always the last one built.
            for (int columnNumber = 1; columnNumber <= columnCount; columnNumber++) {
                BusinessAnalysisCalculationDataMonthly calculationDataMonthly = new BusinessAnalysisCalculationDataMonthly();

                // The total column is recognised as the last one beyond the interval count, which
                // happens only in occurrence mode.
                if (columnNumber == columnCount && columnNumber > monthlyZanCalcData.IntervalList.Count) {
                    // 合計列
                    calculationDataMonthly.ColumnNumber = 0;
                    // Its N01 is the sum over the earlier columns, which are built first.
                    calculationDataMonthly.CalculationData.ValueN01 = totalValueN01;
                    calculationDataMonthly.PastCalculationData.ValueN01 = pastTotalValueN01;
                    // The total uses the Empty-keyed balances and PL-only amounts.
                    calculationDataMonthly.CalculationData.SetZanCalcListMonthly(
                        GetZanCalcListMonthlyTotal(monthlyZanCalcData.ZanMonthlyList, false),
                        GetZanCalcListMonthlyTotal(monthlyZanCalcData.ZanMonthlyList, true),
                        isOccur);
                    // The comparison total is taken from the comparison periods.
                    calculationDataMonthly.PastCalculationData.SetZanCalcListMonthly(
                        GetZanCalcListMonthlyTotal(monthlyZanCalcData.PastZanMonthlyList, false),
                        GetZanCalcListMonthlyTotal(monthlyZanCalcData.PastZanMonthlyList, true),
                        isOccur);
                } else {
                    // Interval columns keep their 1-based number.
                    calculationDataMonthly.ColumnNumber = columnNumber;
                    // N01 comes from the matching interval's month info.
                    calculationDataMonthly.CalculationData.ValueN01 = monthlyZanCalcData.IntervalMonthRangeList[columnNumber - 1].ValueN01;
                    IntervalMonthRangeData pastIntervalMonthRange = monthlyZanCalcData.PastIntervalMonthRangeList[columnNumber - 1];
                    // An interval with no comparison year gets zero months.
                    calculationDataMonthly.PastCalculationData.ValueN01 = pastIntervalMonthRange != null ? pastIntervalMonthRange.ValueN01 : decimal.Zero;

                    // These sums feed the total column.
                    totalValueN01 += calculationDataMonthly.CalculationData.ValueN01;
                    pastTotalValueN01 += calculationDataMonthly.PastCalculationData.ValueN01;

                    // The interval's own balances, split by SetZanCalcListMonthly.
                    calculationDataMonthly.CalculationData.SetZanCalcListMonthly(
                        GetZanCalcListMonthly(monthlyZanCalcData.ZanMonthlyList, false, monthlyZanCalcData.IntervalList[columnNumber - 1]),
                        GetZanCalcListMonthly(monthlyZanCalcData.ZanMonthlyList, true, monthlyZanCalcData.IntervalList[columnNumber - 1]),
                        isOccur);
                    // The comparison balances. A null comparison interval yields empty lists.
                    calculationDataMonthly.PastCalculationData.SetZanCalcListMonthly(
                        GetZanCalcListMonthly(monthlyZanCalcData.PastZanMonthlyList, false, monthlyZanCalcData.PastIntervalList[columnNumber - 1]),
                        GetZanCalcListMonthly(monthlyZanCalcData.PastZanMonthlyList, true, monthlyZanCalcData.PastIntervalList[columnNumber - 1]),
                        isOccur);
                }

                // N02 and N03 are picked by the year of the first interval and applied to every
                // column.
                calculationDataMonthly.CalculationData.ItemN02 = GetItemN02(businessAnalysisItemList, xComp, collationType, monthlyZanCalcData.IntervalMonthRangeList[0].YearBefore);
                calculationDataMonthly.CalculationData.ItemN03 = GetItemN03(businessAnalysisItemList, xComp, collationType, monthlyZanCalcData.IntervalMonthRangeList[0].YearBefore);

                IntervalMonthRangeData firstPastIntervalMonthRange = monthlyZanCalcData.PastIntervalMonthRangeList[0];
                // Comparison N02 and N03 follow the first interval's comparison year, or stay null
                // when there is none.
                calculationDataMonthly.PastCalculationData.ItemN02 = firstPastIntervalMonthRange != null ? GetItemN02(businessAnalysisItemList, xComp, collationType, firstPastIntervalMonthRange.YearBefore) : null;
                calculationDataMonthly.PastCalculationData.ItemN03 = firstPastIntervalMonthRange != null ? GetItemN03(businessAnalysisItemList, xComp, collationType, firstPastIntervalMonthRange.YearBefore) : null;

                // The entry is added in column order.
                calculationDataMonthlyList.Add(calculationDataMonthly);
            }

            // Column order matches beCondition.IntervalList, with the total last.
            return calculationDataMonthlyList;
        }

        /// <summary>
        /// 指定した集計間隔の残高リストを取得します。
        /// </summary>
        /// <param name="zanMonthlyPeriodList">残高期間リスト</param>
        /// <param name="isOnlyOccurPL">損益科目の発生額を取得するかどうか</param>
        /// <param name="interval">集計間隔</param>
        /// <returns>残高リスト</returns>
        private List<BEZanCalc> GetZanCalcListMonthly(List<ZanMonthlyPeriod> zanMonthlyPeriodList, bool isOnlyOccurPL, PeriodDate interval)
        {
            // A missing comparison interval gives empty balances.
            if (interval == null) {
                return new List<BEZanCalc>();
            }

            // Periods are matched by exact start date, ignoring the total.
            ZanMonthlyPeriod zanMonthlyPeriod = zanMonthlyPeriodList.Find(target => !target.IsTotal && target.DateFrom == interval.DateFrom);
            if (zanMonthlyPeriod == null) {
                return new List<BEZanCalc>();
            }

            // Either the PL-only amounts or the full balances are returned.
            return isOnlyOccurPL ? zanMonthlyPeriod.ZanListOnlyOccurPL : zanMonthlyPeriod.ZanList;
        }

        /// <summary>
        /// 合計分の残高リストを取得します。
        /// </summary>
        /// <param name="zanMonthlyPeriodList">残高期間リスト</param>
        /// <param name="isOnlyOccurPL">損益科目の発生額を取得するかどうか</param>
        /// <returns>残高リスト</returns>
        private List<BEZanCalc> GetZanCalcListMonthlyTotal(List<ZanMonthlyPeriod> zanMonthlyPeriodList, bool isOnlyOccurPL)
        {
            // The first period flagged as total is used.
            ZanMonthlyPeriod zanMonthlyPeriod = zanMonthlyPeriodList.Find(target => target.IsTotal);
            if (zanMonthlyPeriod == null) {
                // Balance mode has no total period, so an empty list comes back.
                return new List<BEZanCalc>();
            }

            // Either the PL-only amounts or the full balances of the total.
            return isOnlyOccurPL ? zanMonthlyPeriod.ZanListOnlyOccurPL : zanMonthlyPeriod.ZanList;
        }

        /// <summary>
        /// 月別集計の経営分析指標式を計算します。
        /// </summary>
        /// <param name="result">集計結果</param>
        /// <param name="beCondition">集計条件</param>
        /// <param name="businessAnalysisItemList">経営分析項目リスト</param>
        /// <param name="businessAnalysisExpressionList">経営分析指標式リスト</param>
        /// <param name="businessAnalysisTotalItemList">経営分析合計項目リスト</param>
        /// <param name="calculationDataMonthlyList">列ごとの経営分析用データ</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        private void CalculateBusinessAnalysisExpressionMonthly(BIBusinessAnalysisMonthlyResult result,
                                                                BEAccCondition beCondition,
                                                                List<BEBusinessAnalysisItem> businessAnalysisItemList,
                                                                List<BEBusinessAnalysisExpression> businessAnalysisExpressionList,
                                                                List<BEBusinessAnalysisTotalItem> businessAnalysisTotalItemList,
                                                                List<BusinessAnalysisCalculationDataMonthly> calculationDataMonthlyList,
                                                                DatabaseCollationType collationType)
        {
            // 経営分析項目の計算
            CalculateBusinessAnalysisItemMonthly(result, beCondition, businessAnalysisItemList, businessAnalysisTotalItemList, calculationDataMonthlyList, collationType);

            // 経営分析指標式の計算
            businessAnalysisExpressionList.ForEach(expression =>
            {
                // One output row per expression.
                BEBusinessAnalysisMonthly analysisMonthly = new BEBusinessAnalysisMonthly();
                analysisMonthly.Id = expression.Id;
                analysisMonthly.ItemList = new List<BEBusinessAnalysisMonthlyItem>();

                // Rows without an expression are marked as captions and get no column values.
                if (string.IsNullOrEmpty(expression.Expression)) {
                    // The caption flag is set.
                    analysisMonthly.Caption = true;
                } else {
                    analysisMonthly.Caption = false;
                    // Every column, including the total column numbered 0, is evaluated.
                    calculationDataMonthlyList.ForEach(target =>
                    {
                        BEBusinessAnalysisMonthlyItem monthlyItem = new BEBusinessAnalysisMonthlyItem();
                        monthlyItem.ColumnNumber = target.ColumnNumber;
                        // Item values are read back by column number from result.ItemList, which
                        // CalculateBusinessAnalysisItemMonthly has just filled.
                        decimal value = CalcValue(expression.Expression, businessAnalysisItemList, null, result.ItemList, collationType, monthlyItem.ColumnNumber, CalcProcess.Monthly);
                        // Each column is rounded with the row's digit count and the requested
                        // fraction type.
                        monthlyItem.Value = Tool.Round(value, expression.DecimalDigit, beCondition.FractionRoundType);
                        analysisMonthly.ItemList.Add(monthlyItem);
                    });
                }

                // The row is placed in the list for its index type.
                SetReportMonthly(result, expression, analysisMonthly);
            });
        }

        /// <summary>
        /// 月別集計の経営分析項目を計算します。
        /// </summary>
        /// <param name="result">集計結果</param>
        /// <param name="beCondition">集計条件</param>
        /// <param name="businessAnalysisItemList">経営分析項目リスト</param>
        /// <param name="businessAnalysisTotalItemList">経営分析合計項目リスト</param>
        /// <param name="calculationDataMonthlyList">列ごとの経営分析用データ</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        private void CalculateBusinessAnalysisItemMonthly(BIBusinessAnalysisMonthlyResult result,
                                                          BEAccCondition beCondition,
                                                          List<BEBusinessAnalysisItem> businessAnalysisItemList,
                                                          List<BEBusinessAnalysisTotalItem> businessAnalysisTotalItemList,
                                                          List<BusinessAnalysisCalculationDataMonthly> calculationDataMonthlyList,
                                                          DatabaseCollationType collationType)
        {
            // 前期以前用の経営分析項目(N04～N11)は項目値の計算対象から除外する
            HashSet<string> exclusionItemCodeSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType)){
                "N04", "N05", "N06", "N07", "N08", "N09", "N10", "N11"
            };

            // The monthly process and the requested calculation type change how account and total
            // amounts treat opening balances.
            ConfirmationCalc confirmationCalc = new ConfirmationCalc() {
                CalcProcess = CalcProcess.Monthly,
                CalcType = beCondition.CalcType
            };

            // Every item except N04 to N11 gets one value per column.
            businessAnalysisItemList.ForEach(item =>
            {
                // N04 to N11 are only reached through GetItemN02 and GetItemN03.
                if (exclusionItemCodeSet.Contains(item.Code)) {
                    return;
                }

                // One result row per item.
                BEBusinessAnalysisCalculationMonthly calculationMonthly = new BEBusinessAnalysisCalculationMonthly();
                calculationMonthly.Id = item.Id;
                calculationMonthly.ItemList = new List<BEBusinessAnalysisMonthlyItem>();

                // Columns are taken in the same order as the report.
                calculationDataMonthlyList.ForEach(calculationDataMonthly =>
                {
                    BEBusinessAnalysisMonthlyItem monthlyItem = new BEBusinessAnalysisMonthlyItem();
                    monthlyItem.ColumnNumber = calculationDataMonthly.ColumnNumber;
                    // Each column pairs its own data with its comparison data, and the item's
                    // YearBefore picks between them.
                    monthlyItem.Value = GetItemValue(item.Id, businessAnalysisItemList, businessAnalysisTotalItemList, collationType,
                                                     calculationDataMonthly.CalculationData, calculationDataMonthly.PastCalculationData, null, confirmationCalc);
                    calculationMonthly.ItemList.Add(monthlyItem);
                });

                // The row becomes readable by ConvertExpression.
                result.ItemList.Add(calculationMonthly);
            });
        }

        /// <summary>
        /// 月別・年度別の経営分析指標の結果格納リストに設定
        /// </summary>
        /// <param name="result">経営分析指標を格納したビジネスエンティティ</param>
        /// <param name="expression">経営分析指標計算式</param>
        /// <param name="analysisMonthly">経営分析指標計算結果</param>
        private void SetReportMonthly(BIBusinessAnalysisMonthlyResult result, BEBusinessAnalysisExpression expression, BEBusinessAnalysisMonthly analysisMonthly)
        {
            // This is the same grouping as SetReport, applied to monthly/yearly rows.
            switch (expression.IndexType)
            {
                case IndexType.Profitability:
                    result.ProfitabilityList.Add(analysisMonthly);
                    break;
                case IndexType.Safety:
                    result.SafetyList.Add(analysisMonthly);
                    break;
                case IndexType.Productivity:
                    result.ProductivityList.Add(analysisMonthly);
                    break;
                case IndexType.GrowthPotencial:
                    result.GrowthPotencialList.Add(analysisMonthly);
                    break;
                // Rows with other index types are dropped.
                default:
                    break;
            }
        }

        #endregion

        #region 年度別集計

        /// <summary>
        /// 年度列区分を年区分に変換します。
        /// </summary>
        /// <param name="yearColumnType">年度列区分</param>
        /// <returns>年区分</returns>
        private YearBefore ReplacePastYearColumnTypeToYearBefore(YearColumnType yearColumnType)
        {
            // Past columns map to their past years.
            switch (yearColumnType)
            {
                case YearColumnType.YearBefore_1:
                    return YearBefore.Before1Year;
                case YearColumnType.YearBefore_2:
                    return YearBefore.Before2Year;
                case YearColumnType.YearBefore_3:
                    return YearBefore.Before3Year;
                case YearColumnType.YearBefore_4:
                    return YearBefore.Before4Year;
                // Current, Difference and Ratio all map to the current year.
                default:
                    return YearBefore.Current;
            }
        }

        /// <summary>
        /// 年度列区分を何年前かを表す数値に変換します。
        /// </summary>
        /// <param name="yearColumnType">年度列区分</param>
        /// <returns>何年前かを表す数値</returns>
        private int ReplaceYearColumnTypeToInt(YearColumnType yearColumnType)
        {
            // Years back as a number, used to sort year columns.
            switch (yearColumnType)
            {
                case YearColumnType.YearBefore_1:
                    return 1;
                case YearColumnType.YearBefore_2:
                    return 2;
                case YearColumnType.YearBefore_3:
                    return 3;
                case YearColumnType.YearBefore_4:
                    return 4;
                default:
                    // Current and the non-year columns count as 0.
                    return 0;
            }
        }

        /// <summary>
        /// 年度ごとの残高計算を行います。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="xComp">会社情報</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="kmkList">勘定科目リスト</param>
        /// <returns>年度ごとの残高計算結果</returns>
        private List<YearlyZanCalcData> CalcZanYearly(BEAccCondition beCondition, BEXComp xComp, List<BEPastCompTerm> pastCompTermList, List<BEKmk> kmkList)
        {
            // One entry per year column.
            List<YearlyZanCalcData> yearlyDataList = new List<YearlyZanCalcData>();

            // The fixed order runs from oldest to current. Difference and Ratio columns are not
            // computed here.
            List<YearColumnType> yearColumnTypeList = new List<YearColumnType>() {
                YearColumnType.YearBefore_4,
                YearColumnType.YearBefore_3,
                YearColumnType.YearBefore_2,
                YearColumnType.YearBefore_1,
                YearColumnType.Current
            };

            yearColumnTypeList.ForEach(yearColumnType =>
            {
                // Each year gets its own period and balances.
                YearlyZanCalcData yearlyData = new YearlyZanCalcData();
                yearlyData.YearColumnType = yearColumnType;
                // The period and N01 are derived from the condition and the matching term.
                yearlyData.CalcDateYearly = CreateCalcDateYearly(beCondition, xComp, pastCompTermList, yearColumnType);

                // 集計期間が無い年度は残高計算を行わない
                if (yearlyData.CalcDateYearly.CalcPeriodDate.DateFrom == (IntDate)0 || yearlyData.CalcDateYearly.CalcPeriodDate.DateTo == (IntDate)0) {
                    // A year whose period has a zero start or end gets empty balances instead of a
                    // calculation.
                    yearlyData.ZanCalcList = new List<BEZanCalc>();
                } else {
                    // The condition carries the year column's YearBefore.
                    BEZanCalcCondition zanCalcCondition = CreateZanCalcYearlyCondition(beCondition, yearlyData.CalcDateYearly.CalcPeriodDate, yearColumnType);
                    // The balances are calculated for this year's period.
                    BusinessEntityResult<List<BEZanCalc>> zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, xComp.Comp);
                    // The accounts are joined before the balances are split by group.
                    zanCalcResult.Target.Join(kmkList);
                    yearlyData.ZanCalcList = zanCalcResult.Target;
                }

                // The entry is added even when its balances are empty.
                yearlyDataList.Add(yearlyData);
            });

            // The list is sorted again by CreateCalculationDataYearly.
            return yearlyDataList;
        }

        /// <summary>
        /// 年度列区分に応じた集計期間を作成します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="xComp">会社情報</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="yearColumnType">年度列区分</param>
        /// <returns>年度別の集計期間</returns>
        private CalcDateYearly CreateCalcDateYearly(BEAccCondition beCondition, BEXComp xComp, List<BEPastCompTerm> pastCompTermList, YearColumnType yearColumnType)
        {
            // Difference and Ratio columns get an empty period.
            if (yearColumnType == YearColumnType.Difference || yearColumnType == YearColumnType.Ratio) {
                return new CalcDateYearly() { CalcPeriodDate = new PeriodDate() };
            }

            // The current year uses the company's month ranges directly.
            if (yearColumnType == YearColumnType.Current) {
                return CreateCurrentCalcDateYearly(beCondition, xComp);
            }

            // Past years use the matching past term.
            return CreatePastCalcDateYearly(beCondition, xComp.MonthRanges, pastCompTermList, yearColumnType);
        }

        /// <summary>
        /// 当年度の集計期間を作成します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="xComp">会社情報</param>
        /// <returns>当年度の集計期間</returns>
        private CalcDateYearly CreateCurrentCalcDateYearly(BEAccCondition beCondition, BEXComp xComp)
        {
            // The period starts empty and is filled according to the compare type.
            CalcDateYearly calcDateYearly = new CalcDateYearly() { CalcPeriodDate = new PeriodDate() };

            // CalcPeriod widens the requested dates to the month ranges that contain them.
            if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.CalcPeriod) {
                // The start becomes the FromDate of the month range holding CalcDateFrom.
                calcDateYearly.CalcPeriodDate.DateFrom = MonthRangeTool.GetContainMonthRangeObject(xComp.MonthRanges, beCondition.CalcDateFrom).FromDate;
                // The end becomes the ToDate of the month range holding CalcDateTo.
                calcDateYearly.CalcPeriodDate.DateTo = MonthRangeTool.GetContainMonthRangeObject(xComp.MonthRanges, beCondition.CalcDateTo).ToDate;
            } else if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.Year) {
                // Year spans the whole current term.
                calcDateYearly.CalcPeriodDate.DateFrom = xComp.Comp.StartDate;
                calcDateYearly.CalcPeriodDate.DateTo = xComp.Comp.EndDate;
            } else {
                // Halves and quarters come from the month ranges.
                PeriodDate halfAndQuarterPeriod = CreateCurrentHalfAndQuarterPeriodDate(beCondition.CalcPeriodCompareType, xComp.MonthRanges);
                // A null period leaves the empty default in place.
                if (halfAndQuarterPeriod != null) {
                    calcDateYearly.CalcPeriodDate = halfAndQuarterPeriod;
                }
            }

            // Months inside the chosen period.
            List<int> monthList = MonthRangeTool.GetContainMonthRangeList(xComp.MonthRanges, calcDateYearly.CalcPeriodDate)
                                                .Select(monthRange => monthRange.Month)
                                                .ToList();
            // N01 here is simply the number of months in the period, for example 3 for a quarter.
            calcDateYearly.Value01 = GetValueN1Monthly(xComp.MonthRanges, monthList, CalcType.Occur);
            return calcDateYearly;
        }

        /// <summary>
        /// 前年度以前の集計期間を作成します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="monthRangeList">会社指定月別リスト</param>
        /// <param name="pastCompTermList">前期情報リスト</param>
        /// <param name="yearColumnType">年度列区分</param>
        /// <returns>前年度以前の集計期間</returns>
        private CalcDateYearly CreatePastCalcDateYearly(BEAccCondition beCondition, List<BEMonthRange> monthRangeList, List<BEPastCompTerm> pastCompTermList, YearColumnType yearColumnType)
        {
            // The empty default is returned when the term is missing.
            CalcDateYearly calcDateYearly = new CalcDateYearly() { CalcPeriodDate = new PeriodDate() };

            // The year column is turned into the past year it stands for.
            YearBefore yearBefore = ReplacePastYearColumnTypeToYearBefore(yearColumnType);
            // The matching past term is looked up by year.
            BEPastCompTerm pastCompTerm = pastCompTermList.Find(target => target.YearBefore == yearBefore);
            if (pastCompTerm == null) {
                // Without the term, N01 stays zero and the period stays empty.
                return calcDateYearly;
            }

            int monthFrom = 0;
            int monthTo = 0;
            // CalcPeriod maps the current months onto the past term with the same adjustments used
            // for the single-period comparison.
            if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.CalcPeriod) {
                int currentMonthFrom = MonthRangeTool.GetContainMonth(monthRangeList, beCondition.CalcDateFrom);
                int currentMonthTo = MonthRangeTool.GetContainMonth(monthRangeList, beCondition.CalcDateTo);
                // The start month moves forward to the first active past month.
                monthFrom = GetAdjustPastMonthRangeFrom(currentMonthFrom, currentMonthTo, pastCompTerm.PastMonthRangeList).Month;
                // The end month moves back to the last active past month.
                monthTo = GetAdjustPastMonthRangeTo(currentMonthFrom, currentMonthTo, pastCompTerm.PastMonthRangeList).Month;
            } else if (beCondition.CalcPeriodCompareType == CalcPeriodCompareType.Year) {
                // Year spans the past term from its start date to its end date.
                monthFrom = MonthRangeTool.GetContainMonth(pastCompTerm.PastMonthRangeList, pastCompTerm.StartDate);
                monthTo = MonthRangeTool.GetContainMonth(pastCompTerm.PastMonthRangeList, pastCompTerm.EndDate);
            } else {
                // Halves and quarters are taken from the past term's month ranges.
                PeriodDate halfAndQuarterPeriod = CreatePastHalfAndQuarterPeriodDate(beCondition.CalcPeriodCompareType, pastCompTerm.PastMonthRangeList);
                if (halfAndQuarterPeriod == null) {
                    // A missing half or quarter leaves the period empty.
                    return calcDateYearly;
                }
                monthFrom = MonthRangeTool.GetContainMonth(pastCompTerm.PastMonthRangeList, halfAndQuarterPeriod.DateFrom);
                monthTo = MonthRangeTool.GetContainMonth(pastCompTerm.PastMonthRangeList, halfAndQuarterPeriod.DateTo);
            }

            // The month objects for both ends are looked up by number.
            BEPastMonthRange pastMonthRangeFrom = MonthRangeTool.GetMonthRangeObject(pastCompTerm.PastMonthRangeList, monthFrom);
            BEPastMonthRange pastMonthRangeTo = MonthRangeTool.GetMonthRangeObject(pastCompTerm.PastMonthRangeList, monthTo);
            // The period bounds are written as year/month dates with day 0, even for inactive
            // months.
            calcDateYearly.CalcPeriodDate.DateFrom = new IntDate(pastMonthRangeFrom.Year, pastMonthRangeFrom.Month, 0);
            calcDateYearly.CalcPeriodDate.DateTo = new IntDate(pastMonthRangeTo.Year, pastMonthRangeTo.Month, 0);

            // N01 is set only when both ends are active. Otherwise it stays at its default of
            // zero.
            if (pastMonthRangeFrom.State && pastMonthRangeTo.State) {
                // The active span runs from the start month's FromDate to the end month's ToDate.
                PeriodDate validPeriod = new PeriodDate() {
                    DateFrom = pastMonthRangeFrom.FromDate,
                    DateTo = pastMonthRangeTo.ToDate
                };
                // Months inside the active span.
                List<int> monthList = MonthRangeTool.GetContainMonthRangeList(pastCompTerm.PastMonthRangeList, validPeriod)
                                                    .Select(pastMonthRange => pastMonthRange.Month)
                                                    .ToList();
                // The count of those months, in occurrence mode.
                calcDateYearly.Value01 = GetValueN1Monthly(pastCompTerm.PastMonthRangeList, monthList, CalcType.Occur);
            }

            // The period may carry dates while N01 stays zero.
            return calcDateYearly;
        }

        /// <summary>
        /// 当年度の半期・四半期の期間を取得します。
        /// </summary>
        /// <param name="calcPeriodCompareType">集計期間比較区分</param>
        /// <param name="currentMonthRangeList">会社指定月別リスト</param>
        /// <returns>半期・四半期の期間</returns>
        private PeriodDate CreateCurrentHalfAndQuarterPeriodDate(CalcPeriodCompareType calcPeriodCompareType, List<BEMonthRange> currentMonthRangeList)
        {
            // The compare type is translated into a half or quarter selector.
            HalfAndQuarterMode halfAndQuarterMode = GetHalfAndQuarterMode(calcPeriodCompareType);
            // Without a half type the period is a quarter. This mode class starts with both fields
            // set to None.
            if (halfAndQuarterMode.Half == HalfMode.None) {
                // The quarter period comes from the current month ranges.
                return MonthRangeTool.GetQuarterPeriod(currentMonthRangeList, halfAndQuarterMode.Quarter);
            }
            // The half period comes from the current month ranges.
            return MonthRangeTool.GetHalfPeriod(currentMonthRangeList, halfAndQuarterMode.Half);
        }

        /// <summary>
        /// 前年度以前の半期・四半期の期間を取得します。
        /// </summary>
        /// <param name="calcPeriodCompareType">集計期間比較区分</param>
        /// <param name="pastMonthRangeList">前期比較月別リスト</param>
        /// <returns>半期・四半期の期間</returns>
        private PeriodDate CreatePastHalfAndQuarterPeriodDate(CalcPeriodCompareType calcPeriodCompareType, List<BEPastMonthRange> pastMonthRangeList)
        {
            // The same selection as for the current year, against the past months.
            HalfAndQuarterMode halfAndQuarterMode = GetHalfAndQuarterMode(calcPeriodCompareType);
            // A mode without a half falls back to quarter lookup.
            if (halfAndQuarterMode.Half == HalfMode.None) {
                return MonthRangeTool.GetQuarterPeriod(pastMonthRangeList, halfAndQuarterMode.Quarter);
            }
            // The half period comes from the past month ranges.
            return MonthRangeTool.GetHalfPeriod(pastMonthRangeList, halfAndQuarterMode.Half);
        }

        /// <summary>
        /// 集計期間比較区分から半期・四半期の区分を取得します。
        /// </summary>
        /// <param name="calcPeriodCompareType">集計期間比較区分</param>
        /// <returns>半期・四半期の区分</returns>
        private HalfAndQuarterMode GetHalfAndQuarterMode(CalcPeriodCompareType calcPeriodCompareType)
        {
            // Both fields start as None.
            HalfAndQuarterMode halfAndQuarterMode = new HalfAndQuarterMode();
            // Each compare type sets exactly one of the two fields.
            switch (calcPeriodCompareType)
            {
                case CalcPeriodCompareType.FirstHalf:
                    halfAndQuarterMode.Half = HalfMode.FirstHalf;
                    break;
                case CalcPeriodCompareType.SecondHalf:
                    halfAndQuarterMode.Half = HalfMode.SecondHalf;
                    break;
                case CalcPeriodCompareType.FirstQuarter:
                    halfAndQuarterMode.Quarter = QuarterMode.First;
                    break;
                case CalcPeriodCompareType.SecondQuarter:
                    halfAndQuarterMode.Quarter = QuarterMode.Second;
                    break;
                case CalcPeriodCompareType.ThirdQuarter:
                    halfAndQuarterMode.Quarter = QuarterMode.Third;
                    break;
                case CalcPeriodCompareType.FourthQuarter:
                    halfAndQuarterMode.Quarter = QuarterMode.Fourth;
                    // Types not listed leave both fields None.
                    break;
            }
            // The mode object is returned as set above.
            return halfAndQuarterMode;
        }

        /// <summary>
        /// 年度別残高計算用条件を返却します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="calcDate">集計期間</param>
        /// <param name="yearColumnType">年度列区分</param>
        /// <returns>残高計算用条件</returns>
        private BEZanCalcCondition CreateZanCalcYearlyCondition(BEAccCondition beCondition, PeriodDate calcDate, YearColumnType yearColumnType)
        {
            // This matches CreateZanCalcCondition, except that YearBefore comes from the year
            // column.
            return new BEZanCalcCondition() {
                YearBefore = ReplacePastYearColumnTypeToYearBefore(yearColumnType),
                CalcTypes = CalcTypeForZanCalcFlags.Kind_Total | CalcTypeForZanCalcFlags.Kind_MBK,
                IsOccurInOrder = false,
                CalcWay = CalcWayForZanCalc.Total,
                DataType = DataTypeForZanCalc.Both,
                KmkAttributeType = KmkAttributeType.Storage,
                CalcDateFrom = calcDate.DateFrom,
                CalcDateTo = calcDate.DateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                BuCondition = {
                    BuId = beCondition.BuCondition.BuId,
                    IsGroup = beCondition.BuCondition.IsGroup,
                    BuGroup = beCondition.BuCondition.BuGroup
                },
                IsInTax = beCondition.OtherCondition.IsInTax
            };
        }

        /// <summary>
        /// 年度ごとの経営分析用データを作成します。
        /// 先頭には最古年度の比較用として空のデータを格納します。
        /// </summary>
        /// <param name="yearlyZanCalcDataList">年度ごとの残高計算結果</param>
        /// <param name="businessAnalysisItemList">経営分析項目リスト</param>
        /// <param name="xComp">会社情報</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        /// <returns>年度ごとの経営分析用データ</returns>
        private List<BusinessAnalysisCalculationData> CreateCalculationDataYearly(List<YearlyZanCalcData> yearlyZanCalcDataList, List<BEBusinessAnalysisItem> businessAnalysisItemList, BEXComp xComp, DatabaseCollationType collationType)
        {
            // The list gains a leading empty entry ahead of the five years.
            List<BusinessAnalysisCalculationData> calcDataList = new List<BusinessAnalysisCalculationData>();

            // The oldest year is compared against this entry: zero months, no N02 or N03, and
            // empty balances.
            BusinessAnalysisCalculationData emptyCalcData = new BusinessAnalysisCalculationData() {
                ValueN01 = 0,
                ItemN02 = null,
                ItemN03 = null
            };
            // Index 0 is never output. It only serves as the previous data of column 1.
            calcDataList.Add(emptyCalcData);

            // 古い年度から順に並べる
            yearlyZanCalcDataList.Sort((data1, data2) => ReplaceYearColumnTypeToInt(data2.YearColumnType) - ReplaceYearColumnTypeToInt(data1.YearColumnType));

            // After the descending sort the order is four, three, two and one year back, then
            // current, giving indexes 1 to 5.
            yearlyZanCalcDataList.ForEach(yearlyZanCalcData =>
            {
                // N02 and N03 are picked by the column's year.
                YearBefore yearBefore = ReplacePastYearColumnTypeToYearBefore(yearlyZanCalcData.YearColumnType);
                // The column's N01 and its year-specific items.
                BusinessAnalysisCalculationData calcData = new BusinessAnalysisCalculationData() {
                    ValueN01 = yearlyZanCalcData.CalcDateYearly.Value01,
                    ItemN02 = GetItemN02(businessAnalysisItemList, xComp, collationType, yearBefore),
                    ItemN03 = GetItemN03(businessAnalysisItemList, xComp, collationType, yearBefore)
                };
                // The balances are split into BS and PL.
                calcData.SetZanCalcList(yearlyZanCalcData.ZanCalcList);
                // Added in oldest-first order.
                calcDataList.Add(calcData);
            });

            // Six entries in all, index 0 empty.
            return calcDataList;
        }

        /// <summary>
        /// 年度別集計の経営分析指標式を計算します。
        /// </summary>
        /// <param name="result">集計結果</param>
        /// <param name="beCondition">集計条件</param>
        /// <param name="businessAnalysisItemList">経営分析項目リスト</param>
        /// <param name="businessAnalysisTotalItemList">経営分析合計項目リスト</param>
        /// <param name="businessAnalysisExpressionList">経営分析指標式リスト</param>
        /// <param name="calcDataList">年度ごとの経営分析用データ</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        private void CalculateBusinessAnalysisExpressionYearly(BIBusinessAnalysisMonthlyResult result,
                                                               BEAccCondition beCondition,
                                                               List<BEBusinessAnalysisItem> businessAnalysisItemList,
                                                               List<BEBusinessAnalysisTotalItem> businessAnalysisTotalItemList,
                                                               List<BEBusinessAnalysisExpression> businessAnalysisExpressionList,
                                                               List<BusinessAnalysisCalculationData> calcDataList,
                                                               DatabaseCollationType collationType)
        {
            // 経営分析項目の計算
            CalculateBusinessAnalysisItemYearly(result, businessAnalysisItemList, businessAnalysisTotalItemList, calcDataList, collationType);

            // 経営分析指標式の計算
            businessAnalysisExpressionList.ForEach(expression =>
            {
                // One output row per expression.
                BEBusinessAnalysisMonthly analysisYearly = new BEBusinessAnalysisMonthly();
                analysisYearly.Id = expression.Id;
                analysisYearly.ItemList = new List<BEBusinessAnalysisMonthlyItem>();

                // Caption rows carry no values.
                if (string.IsNullOrEmpty(expression.Expression)) {
                    // The caption flag is set.
                    analysisYearly.Caption = true;
                } else {
                    analysisYearly.Caption = false;
                    // Columns 1 to Count − 1 skip the empty leading entry.
                    for (int columnNumber = 1; columnNumber < calcDataList.Count; columnNumber++) {
                        BEBusinessAnalysisMonthlyItem yearlyItem = new BEBusinessAnalysisMonthlyItem();
                        yearlyItem.ColumnNumber = columnNumber;
                        // Item values for the column are read back from result.ItemList.
                        decimal value = CalcValue(expression.Expression, businessAnalysisItemList, null, result.ItemList, collationType, yearlyItem.ColumnNumber, CalcProcess.Yearly);
                        // Rounding follows the row's digits and the requested fraction type.
                        yearlyItem.Value = Tool.Round(value, expression.DecimalDigit, beCondition.FractionRoundType);
                        analysisYearly.ItemList.Add(yearlyItem);
                    }
                }

                // The row is placed in the list for its index type.
                SetReportMonthly(result, expression, analysisYearly);
            });
        }

        /// <summary>
        /// 年度別集計の経営分析項目を計算します。
        /// </summary>
        /// <param name="result">集計結果</param>
        /// <param name="businessAnalysisItemList">経営分析項目リスト</param>
        /// <param name="businessAnalysisTotalItemList">経営分析合計項目リスト</param>
        /// <param name="calcDataList">年度ごとの経営分析用データ</param>
        /// <param name="collationType">カラムのcollationタイプ</param>
        private void CalculateBusinessAnalysisItemYearly(BIBusinessAnalysisMonthlyResult result,
                                                         List<BEBusinessAnalysisItem> businessAnalysisItemList,
                                                         List<BEBusinessAnalysisTotalItem> businessAnalysisTotalItemList,
                                                         List<BusinessAnalysisCalculationData> calcDataList,
                                                         DatabaseCollationType collationType)
        {
            // 前期以前用の経営分析項目(N04～N11)は項目値の計算対象から除外する
            HashSet<string> exclusionItemCodeSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType)){
                "N04", "N05", "N06", "N07", "N08", "N09", "N10", "N11"
            };

            // The yearly process with occurrence type makes PL accounts count movement only and
            // totals use the full balance list.
            ConfirmationCalc confirmationCalc = new ConfirmationCalc() {
                CalcProcess = CalcProcess.Yearly,
                CalcType = CalcType.Occur
            };

            // Every item except N04 to N11 gets a value per year column.
            businessAnalysisItemList.ForEach(item =>
            {
                // Items that stand in for earlier years are skipped.
                if (exclusionItemCodeSet.Contains(item.Code)) {
                    return;
                }

                // One result row per item.
                BEBusinessAnalysisCalculationMonthly calculationYearly = new BEBusinessAnalysisCalculationMonthly();
                calculationYearly.Id = item.Id;
                calculationYearly.ItemList = new List<BEBusinessAnalysisMonthlyItem>();

                // 各年度を1年前の年度と比較して計算
                for (int columnNumber = 1; columnNumber < calcDataList.Count; columnNumber++) {
                    // One value per column.
                    BEBusinessAnalysisMonthlyItem yearlyItem = new BEBusinessAnalysisMonthlyItem();
                    yearlyItem.ColumnNumber = columnNumber;
                    // Column n is paired with column n − 1, so the current year at index 5
                    // compares with one year back at index 4.
                    BusinessAnalysisCalculationData calcData = calcDataList[columnNumber];
                    BusinessAnalysisCalculationData prevCalcData = calcDataList[columnNumber - 1];
                    // The item's own YearBefore picks between the two. GetItemValue throws for a
                    // year beyond one year back.
                    yearlyItem.Value = GetItemValue(item.Id, businessAnalysisItemList, businessAnalysisTotalItemList, collationType,
                                                    calcData, prevCalcData, null, confirmationCalc);
                    // The value is added in column order.
                    calculationYearly.ItemList.Add(yearlyItem);
                }

                // ConvertExpression can now read the row.
                result.ItemList.Add(calculationYearly);
            });
        }

        #endregion

        #region 内包クラス(アセンブリ内部からメソッドを使用し処理の動作チェックを行うため)

        /// <summary>
        /// 経営分析の計算処理に使用するクラス
        /// </summary>
        private class BusinessAnalysisCalculationData 
        {
            // 残高計算結果（月別集計の発生額を含む）
            private bool m_IsMonthlyOccur;
            /// <summary>
            /// Balances of accounts in the BS group.
            /// </summary>
            private List<BEZanCalc> m_BSZanCalcList;
            /// <summary>
            /// Balances of accounts in the PL group.
            /// </summary>
            private List<BEZanCalc> m_PLZanCalcList;
            /// <summary>
            /// Per-interval PL occurrence amounts, filled only by SetZanCalcListMonthly.
            /// </summary>
            private List<BEZanCalc> m_PLZanCalcListMonthlyOccor;

            // 指標値N01（月数）と経営分析項目N02、N03
            public decimal ValueN01 { get; set; }
            public BEBusinessAnalysisItem ItemN02 { get; set; }
            public BEBusinessAnalysisItem ItemN03 { get; set; }

            /// <summary>
            /// All lists start empty, so every getter returns a list even before anything is set.
            /// </summary>
            public BusinessAnalysisCalculationData()
            {
                // Monthly occurrence mode starts off.
                this.m_IsMonthlyOccur = false;
                this.m_BSZanCalcList = new List<BEZanCalc>();
                this.m_PLZanCalcList = new List<BEZanCalc>();
                this.m_PLZanCalcListMonthlyOccor = new List<BEZanCalc>();

                this.ValueN01 = 0;
                this.ItemN02 = null;
                this.ItemN03 = null;
            }

            #region ZanCalcList Property
            /// <summary>
            /// Returns a new list holding the BS then the PL balances on every read. The BEZanCalc
            /// rows themselves are shared.
            /// </summary>
            public List<BEZanCalc> ZanCalcList {
                get {
                    List<BEZanCalc> zanCalcList = new List<BEZanCalc>();
                    zanCalcList.AddRange(this.m_BSZanCalcList);
                    zanCalcList.AddRange(this.m_PLZanCalcList);
                    return zanCalcList;
                }
            }

            /// <summary>
            /// Returns the BS balances followed by the PL occurrence amounts.
            /// </summary>
            public List<BEZanCalc> ZanCalcListMonthlyOccor {
                get {
                    List<BEZanCalc> zanCalcList = new List<BEZanCalc>();
                    zanCalcList.AddRange(this.m_BSZanCalcList);
                    zanCalcList.AddRange(this.m_PLZanCalcListMonthlyOccor);
                    return zanCalcList;
                }
            }

            /// <summary>
            /// Account entries read this. It switches to the occurrence list when
            /// SetZanCalcListMonthly was called with isOccur true.
            /// </summary>
            public List<BEZanCalc> ZanCalcListCalculateKmkValue {
                get {
                    if (this.m_IsMonthlyOccur) {
                        // Occurrence mode uses BS balances plus PL occurrences.
                        return this.ZanCalcListMonthlyOccor;
                    }
                    else {
                        // Otherwise the BS and PL balances are used.
                        return this.ZanCalcList;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Replaces both lists. Rows in neither group are dropped, and a row in both groups
            /// appears in both.
            /// </summary>
            public void SetZanCalcList(List<BEZanCalc> zanCalcList)
            {
                // A null list is rejected with an argument-null exception.
                if (zanCalcList == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException("zanCalcList");
                }

                // BS分とPL分に振り分け
                this.m_BSZanCalcList.Clear();
                // Both lists are cleared before refilling, so repeated calls never accumulate.
                this.m_PLZanCalcList.Clear();

                // Each row must already carry its joined Kmk.
                this.m_BSZanCalcList.AddRange(zanCalcList.Where(zanCalc => zanCalc.Kmk.IsGroupType(KmkAttributeGroupType.BSGroup)));
                // PL rows are filtered the same way.
                this.m_PLZanCalcList.AddRange(zanCalcList.Where(zanCalc => zanCalc.Kmk.IsGroupType(KmkAttributeGroupType.PLGroup)));
            }

            /// <summary>
            /// Both lists are required. The flag records whether account entries should read the
            /// occurrence list.
            /// </summary>
            public void SetZanCalcListMonthly(List<BEZanCalc> zanCalcList, List<BEZanCalc> pLZanCalcListMonthlyOccor, bool isOccur)
            {
                // Both arguments are checked for null at once.
                ObjectNullValidator.ExecuteThrowException(NullExceptionType.ArgumentNull, zanCalcList, pLZanCalcListMonthlyOccor);

                // フラグを記録
                this.m_IsMonthlyOccur = isOccur;

                // BS分とPL分に振り分け
                this.m_BSZanCalcList.Clear();
                // All three lists are cleared before refilling.
                this.m_PLZanCalcList.Clear();
                this.m_PLZanCalcListMonthlyOccor.Clear();

                // BS rows come from the full balances.
                this.m_BSZanCalcList.AddRange(zanCalcList.Where(zanCalc => zanCalc.Kmk.IsGroupType(KmkAttributeGroupType.BSGroup)));
                // PL rows come from the full balances.
                this.m_PLZanCalcList.AddRange(zanCalcList.Where(zanCalc => zanCalc.Kmk.IsGroupType(KmkAttributeGroupType.PLGroup)));
                // The occurrence amounts are taken without group filtering, since they were
                // already limited to PL accounts when calculated.
                this.m_PLZanCalcListMonthlyOccor.AddRange(pLZanCalcListMonthlyOccor);
            }
        }

        /// <summary>
        /// One report column: its own data and the comparison data.
        /// </summary>
        private class BusinessAnalysisCalculationDataMonthly
        {
            /// <summary>
            /// 1-based for intervals and 0 for the occurrence total.
            /// </summary>
            public int ColumnNumber { get; set; }
            // 経営分析項目の明細取得情報用
            public BusinessAnalysisCalculationData CalculationData { get; set; }
            /// <summary>
            /// The comparison year's data for the same column.
            /// </summary>
            public BusinessAnalysisCalculationData PastCalculationData { get; set; }

            /// <summary>
            /// Both sides start empty so unset columns read as zero.
            /// </summary>
            public BusinessAnalysisCalculationDataMonthly()
            {
                this.CalculationData = new BusinessAnalysisCalculationData();
                this.PastCalculationData = new BusinessAnalysisCalculationData();
            }
        }

        /// <summary>
        /// Which year holds an interval, its month numbers and its N01.
        /// </summary>
        private class IntervalMonthRangeData {
            /// <summary>
            /// The term holding the interval.
            /// </summary>
            public YearBefore YearBefore { get; set; }
            public PeriodDate Interval { get; set; }
            /// <summary>
            /// Month numbers are used to find the same months in the comparison term.
            /// </summary>
            public List<int> MonthList { get; set; }
            public decimal ValueN01 { get; set; }
        }

        /// <summary>
        /// All lists are parallel by column index, except the two balance lists, which are searched
        /// by start date.
        /// </summary>
        private class MonthlyZanCalcData {
            public List<PeriodDate> IntervalList { get; set; }
            /// <summary>
            /// May hold null entries where there is no comparison.
            /// </summary>
            public List<PeriodDate> PastIntervalList { get; set; }
            public List<IntervalMonthRangeData> IntervalMonthRangeList { get; set; }
            public List<IntervalMonthRangeData> PastIntervalMonthRangeList { get; set; }
            /// <summary>
            /// Current-side balances per interval start, plus the total entry.
            /// </summary>
            public List<ZanMonthlyPeriod> ZanMonthlyList { get; set; }
            public List<ZanMonthlyPeriod> PastZanMonthlyList { get; set; }
        }

        /// <summary>
        /// The balances of one interval, or of the total when DateFrom is IntDate.Empty.
        /// </summary>
        private class ZanMonthlyPeriod {
            /// <summary>
            /// True only for the Empty-keyed entry.
            /// </summary>
            public bool IsTotal { get; set; }
            public IntDate DateFrom { get; set; }
            public List<BEZanCalc> ZanList { get; set; }
            /// <summary>
            /// Never null after ConvertZanMonthlyPeriodList.
            /// </summary>
            public List<BEZanCalc> ZanListOnlyOccurPL { get; set; }
        }

        /// <summary>
        /// A year's period and its month count.
        /// </summary>
        private class CalcDateYearly {
            public PeriodDate CalcPeriodDate { get; set; }
            /// <summary>
            /// The month count used as N01 for the year.
            /// </summary>
            public decimal Value01 { get; set; }
        }

        /// <summary>
        /// One year column's type, period and balances.
        /// </summary>
        private class YearlyZanCalcData {
            public YearColumnType YearColumnType { get; set; }
            public CalcDateYearly CalcDateYearly { get; set; }
            /// <summary>
            /// Empty when the year has no period.
            /// </summary>
            public List<BEZanCalc> ZanCalcList { get; set; }
        }

        /// <summary>
        /// Passed down to account and total calculations to switch the opening-balance rules.
        /// </summary>
        private class ConfirmationCalc {
            public CalcProcess CalcProcess { get; set; }
            public CalcType CalcType { get; set; }
        }

        /// <summary>
        /// Half and quarter selectors for MonthRangeTool.
        /// </summary>
        private class HalfAndQuarterMode {
            public HalfMode Half { get; set; }
            public QuarterMode Quarter { get; set; }

            /// <summary>
            /// Starts with both selectors set to None.
            /// </summary>
            public HalfAndQuarterMode() {
                this.Half = HalfMode.None;
                this.Quarter = QuarterMode.None;
            }
        }

        #region 経営分析指標式計算処理の内包クラス

        /// <summary>
        /// 計算式の字句（トークン）を表すクラスです。
        /// </summary>
        internal class ExpressionToken
        {
            /// <summary>
            /// The token's source text. For brackets this is the whole parenthesised text.
            /// </summary>
            private string m_Value;

            /// <summary>
            /// The kind of token, which fixes its parser priority.
            /// </summary>
            private TokenType m_Type;

            /// <summary>
            /// Filled only for Brackets tokens, with the tokens of the inner expression.
            /// </summary>
            private List<ExpressionToken> m_ChildList = new List<ExpressionToken>();

            /// <summary>
            /// Tokens are created by ExpressionTokenizer.
            /// </summary>
            internal ExpressionToken(string value, TokenType type)
            {
                this.m_Value = value;
                this.m_Type = type;
            }

            internal string Value {
                get {
                    return m_Value;
                }
                private set {
                    m_Value = value;
                }
            }

            internal TokenType Type {
                get {
                    return m_Type;
                }
                private set {
                    m_Type = value;
                }
            }

            internal List<ExpressionToken> ChildList {
                get {
                    return m_ChildList;
                }
                private set {
                    m_ChildList = value;
                }
            }
        }

        /// <summary>
        /// 逆ポーランド型のトークンを表すクラスです。
        /// </summary>
        internal class RpnToken
        {
            private string m_Value;

            private TokenType m_Type;

            private Queue<RpnToken> m_ChildCollection;

            /// <summary>
            /// A leaf or operator token has an empty child queue.
            /// </summary>
            internal RpnToken(string value, TokenType type)
            {
                this.m_Value = value;
                this.m_Type = type;
                this.m_ChildCollection = new Queue<RpnToken>();
            }

            /// <summary>
            /// A bracket token carries its own RPN queue and no Value.
            /// </summary>
            internal RpnToken(TokenType type, Queue<RpnToken> childCollection)
            {
                this.m_Type = type;
                this.m_ChildCollection = childCollection;
            }

            internal string Value {
                get {
                    return m_Value;
                }
                private set {
                    m_Value = value;
                }
            }

            internal TokenType Type {
                get {
                    return m_Type;
                }
                private set {
                    m_Type = value;
                }
            }

            internal Queue<RpnToken> ChildCollection {
                get {
                    return m_ChildCollection;
                }
                private set {
                    m_ChildCollection = value;
                }
            }
        }

        /// <summary>
        /// 経営分析指標式の計算に使用する計算式パーサを表すクラスです。
        /// </summary>
        internal class ExpressionParser
        {
            /// <summary>
            /// 指定された計算式を計算式オブジェクトツリーに変換し、ルートノードを返します。
            /// </summary>
            /// <param name="expression">計算式</param>
            /// <returns>計算式オブジェクトツリーのルートノード</returns>
            internal CalcUnit Parse(string expression)
            {
                // Parsing runs in three stages: tokenize with nested brackets, reorder into RPN,
                // then build the CalcUnit tree.
                List<ExpressionToken> tokenList = new List<ExpressionToken>();
                // Tokens are collected into tokenList, including the children of bracket tokens.
                SplitExpression(expression, tokenList);
                // The tokens are reordered into RPN.
                Queue<RpnToken> rpnTokenCollection = StackRpnTokens(tokenList);
                // The RPN queue is turned into a tree and its root returned.
                return CreateCalcTree(rpnTokenCollection);
            }

            /// <summary>
            /// 括弧を基準に計算式を再帰的に分割しながら、計算式のトークンを取得し、トークンリストにプールします。
            /// </summary>
            /// <param name="expression">計算式</param>
            /// <param name="tokenList">計算式のトークンのプールリスト</param>
            private void SplitExpression(string expression, List<ExpressionToken> tokenList)
            {
                // Each call tokenizes one level. Bracket contents are tokenized recursively into
                // the token's ChildList.
                ExpressionTokenizer tokenizer = new ExpressionTokenizer(expression);
                // Runs until the tokenizer has consumed the whole string.
                while (tokenizer.HasMoreTokens)
                {
                    // Reads the next token and advances the position.
                    ExpressionToken token = tokenizer.NextToken();
                    if (token.Type == TokenType.Brackets)
                    {
                        // The outer brackets are stripped and the inside is parsed on its own.
                        string innerExpression = tokenizer.GetInnerExpression(token.Value);
                        // The inner tokens go into the bracket token's ChildList.
                        SplitExpression(innerExpression, token.ChildList);
                    }
                    // The bracket token itself stays in the list as one operand.
                    tokenList.Add(token);
                }
            }

            /// <summary>
            /// 計算式のトークンリストを、ポーランド記法の式に変換するためのスタック処理を行います。
            /// </summary>
            /// <param name="tokenList">計算式のトークンリスト</param>
            /// <returns>逆ポーランド記法で並べられたトークンを順に取得できる Queue</returns>
            private Queue<RpnToken> StackRpnTokens(List<ExpressionToken> tokenList)
            {
                // Holds operators and operands waiting for their turn.
                Stack<RpnToken> tempTokens = new Stack<RpnToken>();

                // Receives the tokens in RPN order.
                Queue<RpnToken> rpnTokens = new Queue<RpnToken>();
                // The core loop does the reordering.
                StackRpnTokensCore(tokenList, tempTokens, rpnTokens);

                // Whatever remains on the stack is appended in pop order. This finishes the
                // conversion.
                while (tempTokens.Count > 0)
                {
                    // Each leftover token is appended in pop order.
                    rpnTokens.Enqueue(tempTokens.Pop());
                }

                // The queue now holds the RPN sequence.
                return rpnTokens;
            }

            /// <summary>
            /// 計算式のトークンリストを、ポーランド記法の式に変換するためのスタック処理の中身を行います。
            /// </summary>
            /// <param name="tokenList">計算式のトークンリスト</param>
            /// <param name="tempTokens">スタック用のテンポラリトークンコレクション</param>
            /// <param name="rpnTokens">逆ポーランド記法で並べられたトークンを順に取得できる Queue</param>
            private void StackRpnTokensCore(List<ExpressionToken> tokenList, Stack<RpnToken> tempTokens, Queue<RpnToken> rpnTokens)
            {
                // Each token is either pushed or first causes higher- or equal-priority tokens to
                // be moved to the output.
                foreach (ExpressionToken mexpressionToken in tokenList)
                {
                    RpnToken currentToken = null;
                    // A bracket group becomes one RPN token holding its own converted queue.
                    if (mexpressionToken.ChildList.Count > 0)
                    {
                        // The children are converted recursively into their own RPN queue.
                        currentToken = new RpnToken(mexpressionToken.Type, StackRpnTokens(mexpressionToken.ChildList));
                    }
                    else
                    {
                        // A leaf keeps its text and type.
                        currentToken = new RpnToken(mexpressionToken.Value, mexpressionToken.Type);
                    }

                    // The first token always goes onto the stack.
                    if (tempTokens.Count == 0)
                    {
                        // The first token is pushed without comparison.
                        tempTokens.Push(currentToken);
                        continue;
                    }

                    // Tokens of higher or equal priority are popped. "2+3*4" becomes 2 3 4 * +,
                    // and equal priority pops make "8-3-2" group as (8−3)−2.
                    while (tempTokens.Count > 0)
                    {
                        // The token on top of the stack is compared with the current one.
                        RpnToken previousToken = tempTokens.Peek();

                        // A positive result means the stacked token has lower priority.
                        int comparePriorityResult = ComparePriority(previousToken.Type, currentToken.Type);

                        // The current token has higher priority than the stacked one, so it waits
                        // on the stack.
                        if (comparePriorityResult > 0)
                        {
                            // Pushed on top of the lower-priority token.
                            tempTokens.Push(currentToken);
                            break;
                        }

                        // The stacked token is output first.
                        rpnTokens.Enqueue(tempTokens.Pop());
                        if (tempTokens.Count == 0)
                        {
                            // The stack emptied, so the current token is pushed.
                            tempTokens.Push(currentToken);
                            break;
                        }
                    }
                }
            }

            /// <summary>
            /// 指定された第一の字句オブジェクトと第二の字句オブジェクトの優先度を比較します。
            /// </summary>
            /// <param name="leftTokenType">左側の字句のタイプ</param>
            /// <param name="rightTokenType">右側の字句のタイプ</param>
            /// <returns>第一の字句オブジェクトの優先度が高ければ 負の整数、
            ///          第一の字句オブジェクトの優先度が等しければ 0、
            ///          第一の字句オブジェクトの優先度が低ければ 正の整数 を返します。</returns>
            private int ComparePriority(TokenType leftTokenType, TokenType rightTokenType)
            {
                // The priorities of the two token types are compared.
                short leftPriority = TokenTypePriority(leftTokenType);
                short rightPriority = TokenTypePriority(rightTokenType);
                // A higher left priority returns −1, telling the caller to pop.
                if (leftPriority > rightPriority)
                {
                    return -1;
                }
                // A lower left priority returns 1, telling the caller to push.
                if (leftPriority < rightPriority)
                {
                    return 1;
                }
                // Equal priorities return 0, which also pops.
                return 0;
            }

            /// <summary>
            /// 指定されたトークンタイプの優先度を取得します。
            /// </summary>
            /// <param name="type">トークンタイプ</param>
            /// <returns>トークンタイプの優先度</returns>
            private short TokenTypePriority(TokenType type)
            {
                // 優先度は0～40で定義
                switch (type)
                {
                    // Brackets rank highest.
                    case TokenType.Brackets:
                        return 40;
                    // Numbers rank next.
                    case TokenType.Number:
                        return 30;
                    // Multiplication and division rank below numbers.
                    case TokenType.Multiplication: // *,/ は優先度同値
                    case TokenType.Division:
                        return 20;
                    // Addition and subtraction rank lowest.
                    case TokenType.Addition: // +,- は優先度同値
                    case TokenType.Subtraction:
                        return 10;
                    default:
                        // Others has no priority, so the parser throws.
                        throw new TormetoBCException("あり得ないトークン種類が指定されました。");
                }
            }

            /// <summary>
            /// 指定された逆ポーランド記法のトークンコレクションから、四則演算オブジェクトツリーを生成して返します。
            /// </summary>
            /// <param name="rpnTokenCollection">逆ポーランド記法トークンコレクション</param>
            /// <returns>四則演算オブジェクトツリールートの CalcUnit</returns>
            private CalcUnit CreateCalcTree(Queue<RpnToken> rpnTokenCollection)
            {
                // A non-generic Stack holds the CalcUnit nodes while they are built.
                Stack tempNodes = new Stack();
                // The tree is built from the RPN queue.
                CreateCalcTreeCore(rpnTokenCollection, tempNodes);

                // The last node left is the root.
                CalcUnit rootUnit = (CalcUnit)tempNodes.Pop();

                // Leftover nodes mean the operands and operators did not combine into one tree.
                if (tempNodes.Count != 0)
                {
                    // The exception reports that the tree could not be built.
                    throw new TormetoBCException("計算式オブジェクトツリーの作成に失敗しました。");
                }

                // The caller evaluates the root.
                return rootUnit;
            }

            private void CreateCalcTreeCore(Queue<RpnToken> rpnTokenCollection, Stack tempNodes)
            {
                // Each token pushes a value or combines the top two nodes.
                while (rpnTokenCollection.Count > 0)
                {
                    CalcUnit leftCalcNode = null;
                    CalcUnit rightCalcNode = null;
                    // The next token is taken from the queue.
                    RpnToken rpnToken = rpnTokenCollection.Dequeue();

                    // A bracket group builds its subtree on the same stack and leaves it as a
                    // single node.
                    if (rpnToken.ChildCollection.Count > 0)
                    {
                        // The child queue is processed recursively onto the shared stack.
                        CreateCalcTreeCore(rpnToken.ChildCollection, tempNodes);
                    }

                    switch (rpnToken.Type)
                    {
                        // The right operand is popped first, because RPN pushes the left one
                        // earlier.
                        case TokenType.Addition:
                            rightCalcNode = (CalcUnit)tempNodes.Pop();
                            leftCalcNode = (CalcUnit)tempNodes.Pop();
                            // The new node replaces its two operands on the stack.
                            tempNodes.Push(new AdditionUnit(leftCalcNode, rightCalcNode));
                            break;
                        case TokenType.Subtraction:
                            // The order matters for subtraction: the left node is the minuend.
                            rightCalcNode = (CalcUnit)tempNodes.Pop();
                            leftCalcNode = (CalcUnit)tempNodes.Pop();
                            tempNodes.Push(new SubtractionUnit(leftCalcNode, rightCalcNode));
                            break;
                        case TokenType.Multiplication:
                            // Both operands are popped for multiplication.
                            rightCalcNode = (CalcUnit)tempNodes.Pop();
                            leftCalcNode = (CalcUnit)tempNodes.Pop();
                            tempNodes.Push(new MultiplicationUnit(leftCalcNode, rightCalcNode));
                            break;
                        case TokenType.Division:
                            // For division the left node is the dividend.
                            rightCalcNode = (CalcUnit)tempNodes.Pop();
                            leftCalcNode = (CalcUnit)tempNodes.Pop();
                            tempNodes.Push(new DivisionUnit(leftCalcNode, rightCalcNode));
                            break;
                        case TokenType.Number:
                            // The token's text becomes a decimal leaf.
                            tempNodes.Push(new ValueUnit(rpnToken.Value));
                            break;
                        // Bracket tokens add no node of their own.
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 計算式の文字列を解析し、字句ひとつづつに分割した字句オブジェクトを生成して返却する
        /// </summary>
        internal class ExpressionTokenizer
        {
            /// <summary>
            /// The expression being read, fixed for the tokenizer's life.
            /// </summary>
            private readonly string m_Expression;

            /// <summary>
            /// The index of the next unread character. It starts at 0.
            /// </summary>
            private int m_Position;

            /// <summary>
            /// Matches only when the whole expression is a minus sign followed by digits and dots,
            /// as in "-5" or "-1.25".
            /// </summary>
            private static readonly Regex s_IsMinusNumberRegex = new Regex("^-[0-9\\.]+$");

            /// <summary>
            /// Used to tell single-byte characters from double-byte ones.
            /// </summary>
            private static Encoding s_SjisEnc = Encoding.GetEncoding("Shift_JIS");

            /// <summary>
            /// The tokenizer starts at position 0.
            /// </summary>
            internal ExpressionTokenizer(string expression)
            {
                m_Expression = expression;
            }

            /// <summary>
            /// True while unread characters remain.
            /// </summary>
            internal bool HasMoreTokens {
                get {
                    // Reading stops once the position reaches the end of the string.
                    return m_Position < m_Expression.Length;
                }
            }

            /// <summary>
            /// このトークナイザの、次の字句オブジェクトを返します。
            /// </summary>
            /// <returns>次の字句オブジェクト</returns>
            internal ExpressionToken NextToken()
            {
                // Tokens are chosen by their first character.
                char characterToken = m_Expression[m_Position];

                // 加算
                if (characterToken.CompareTo('+') == 0 && IsMinusNumberExpression() == false)
                {
                    // A plus sign is consumed as one character.
                    m_Position++;
                    return new ExpressionToken(characterToken.ToString(), TokenType.Addition);
                }

                // 減算
                if (characterToken.CompareTo('-') == 0 && IsMinusNumberExpression() == false)
                {
                    // A minus sign counts as subtraction unless the whole expression is a negative
                    // literal, such as "-5" inside "(-5)".
                    m_Position++;
                    return new ExpressionToken(characterToken.ToString(), TokenType.Subtraction);
                }

                // 乗算
                if (characterToken.CompareTo('*') == 0)
                {
                    // A multiplication sign is consumed.
                    m_Position++;
                    return new ExpressionToken(characterToken.ToString(), TokenType.Multiplication);
                }

                // 除算
                if (characterToken.CompareTo('/') == 0)
                {
                    // A division sign is consumed.
                    m_Position++;
                    return new ExpressionToken(characterToken.ToString(), TokenType.Division);
                }

                // 半角数字
                if (char.IsDigit(characterToken) && IsHankaku(characterToken))
                {
                    // Digits and dots are read until any other character, so "12.5*N" gives
                    // "12.5".
                    StringBuilder numberBuilder = new StringBuilder();
                    // The scan starts at the current position.
                    for (int i = m_Position; i < m_Expression.Length; i++)
                    {
                        // char.IsNumber also counts other numeric characters, while the first
                        // character was checked to be a single-byte digit.
                        if (char.IsNumber(m_Expression[i]) == false && m_Expression[i].CompareTo('.') != 0)
                        {
                            // The scan stops at the first non-number character.
                            break;
                        }
                        numberBuilder.Append(m_Expression[i]);
                    }

                    // The position moves past the characters read.
                    m_Position += numberBuilder.Length;

                    // The text read is returned as a number token.
                    return new ExpressionToken(numberBuilder.ToString(), TokenType.Number);
                }

                // マイナスの数値は数値として対応
                if (IsMinusNumberExpression())
                {
                    // A negative literal takes the whole expression as one Number token.
                    m_Position = m_Expression.Length;
                    // The entire expression text becomes the token.
                    return new ExpressionToken(m_Expression, TokenType.Number);
                }

                // 括弧
                if (characterToken.CompareTo('(') == 0)
                {
                    // The scan runs to the matching closing bracket. "(1+(2*3))-4" yields
                    // "(1+(2*3))".
                    StringBuilder bracketsBuilder = new StringBuilder();
                    // Depth rises on "(" and falls on ")".
                    short bracketsCount = 0;
                    // The scan starts at the opening bracket.
                    for (int i = m_Position; i < m_Expression.Length; i++)
                    {
                        // Every character up to the match is kept, including nested brackets.
                        bracketsBuilder.Append(m_Expression[i]);

                        if (m_Expression[i].CompareTo('(') == 0)
                        {
                            // An opening bracket deepens the nesting.
                            ++bracketsCount;
                        }
                        else if (m_Expression[i].CompareTo(')') == 0)
                        {
                            // A closing bracket reduces the nesting.
                            --bracketsCount;
                        }

                        if (m_Expression[i].CompareTo(')') == 0 && bracketsCount == 0)
                        {
                            // The scan stops at the bracket that brings the depth back to zero.
                            break;
                        }
                    }

                    // The position moves past the whole group.
                    m_Position += bracketsBuilder.Length;
                    // The group is returned as one Brackets token.
                    return new ExpressionToken(bracketsBuilder.ToString(), TokenType.Brackets);
                }

                // Any other character, such as a letter, a space or a double-byte digit, stops
                // parsing with an exception.
                throw new TormetoBCException(string.Format("解析不能な計算式文字列 '{0}' がありました。", m_Expression.Substring(m_Position)));
            }

            /// <summary>
            /// 指定された計算式トークンの字句の内側の式を取得します。
            /// </summary>
            /// <param name="expression">計算式トークンの字句（括弧に括られた計算式）</param>
            /// <returns>括弧の内側の式</returns>
            internal string GetInnerExpression(string expression)
            {
                // Drops the first and last characters, which are the outer brackets.
                return expression.Substring(1, expression.Length - 2);
            }

            /// <summary>
            /// マイナス数値式かどうかを判断します
            /// </summary>
            /// <returns>マイナス数値式ならtrue</returns>
            internal bool IsMinusNumberExpression()
            {
                // The test looks at the entire expression, not at the current position.
                return s_IsMinusNumberRegex.IsMatch(m_Expression);
            }

            private static bool IsHankaku(char targetChar)
            {
                // A character that takes one byte in Shift_JIS counts as half-width.
                return s_SjisEnc.GetByteCount(new char[] { targetChar }) == 1;
            }
        }

        /// <summary>
        /// 四則演算ツリー構造の要素ひとつを表すクラスです。
        /// </summary>
        internal abstract class CalcUnit
        {
            /// <summary>
            /// このノードにおける金額を取得または設定します。
            /// </summary>
            private decimal m_Value;

            /// <summary>
            /// Operator nodes subscribe to this on their children so a changed child value can be
            /// pushed upward.
            /// </summary>
            internal System.EventHandler ValueChanged;

            internal CalcUnit()
            {

            }

            /// <summary>
            /// Leaf nodes start with their value.
            /// </summary>
            internal CalcUnit(decimal value)
            {
                m_Value = value;
            }

            /// <summary>
            /// Setting Value only stores it. RaiseValueChanged is the separate call that notifies
            /// parents.
            /// </summary>
            internal virtual decimal Value {
                get {
                    return m_Value;
                }
                set {
                    // Only a different value is stored.
                    if (this.m_Value != value) {
                        this.m_Value = value;
                    }
                }
            }

            /// <summary>
            /// このノードの計算処理を実行します。
            /// </summary>
            /// <returns>このノードのサブツリーを集計した結果の金額</returns>
            internal abstract decimal Calculate();

            /// <summary>
            /// Parents subscribed through their constructors are invoked here.
            /// </summary>
            protected void RaiseValueChanged()
            {
                // Nothing happens when no parent has subscribed.
                if (ValueChanged != null)
                {
                    ValueChanged.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 加算ノードを表すクラスです。
        /// </summary>
        internal class AdditionUnit : CalcUnit
        {
            /// <summary>
            /// The left operand.
            /// </summary>
            private readonly CalcUnit m_Augend;

            /// <summary>
            /// The right operand.
            /// </summary>
            private readonly CalcUnit m_Addend;

            /// <summary>
            /// Subscribing both children lets OnValueChanged recompute this node from their stored
            /// values.
            /// </summary>
            internal AdditionUnit(CalcUnit augend, CalcUnit addend)
            {
                this.m_Augend = augend;
                this.m_Addend = addend;

                EventHandler valueChangedEventHandler = new EventHandler(OnValueChanged);
                this.m_Augend.ValueChanged += valueChangedEventHandler;
                this.m_Addend.ValueChanged += valueChangedEventHandler;
            }

            /// <summary>
            /// Evaluates both children first, then stores and returns their sum.
            /// </summary>
            internal override decimal Calculate()
            {
                decimal augend = m_Augend.Calculate();
                decimal addend = m_Addend.Calculate();
                return Value = augend + addend;
            }

            /// <summary>
            /// Recomputes from the children's stored values and notifies this node's parent only
            /// when the sum changed.
            /// </summary>
            private void OnValueChanged(object sender, System.EventArgs args)
            {
                decimal value = (this.m_Augend.Value) + (this.m_Addend.Value);
                if (this.Value != value)
                {
                    this.Value = value;
                    this.RaiseValueChanged();
                }
            }
        }

        /// <summary>
        /// 減算ノードを表すクラスです。
        /// </summary>
        internal class SubtractionUnit : CalcUnit
        {
            /// <summary>
            /// The value subtracted from.
            /// </summary>
            private readonly CalcUnit m_Minuend;

            /// <summary>
            /// The value subtracted.
            /// </summary>
            private readonly CalcUnit m_Subtrahend;


            #region 減算ノードを表すクラスです。
            /// <summary>
            /// Both children are wired to this node's change handler.
            /// </summary>
            internal SubtractionUnit(CalcUnit minuend, CalcUnit subtrahend)
            {
                this.m_Minuend = minuend;
                this.m_Subtrahend = subtrahend;

                EventHandler valueChangedEventHandler = new EventHandler(OnValueChanged);
                this.m_Minuend.ValueChanged += valueChangedEventHandler;
                this.m_Subtrahend.ValueChanged += valueChangedEventHandler;
            }
            #endregion

            /// <summary>
            /// The left operand minus the right.
            /// </summary>
            internal override decimal Calculate()
            {
                decimal minuend = m_Minuend.Calculate();
                decimal subtrahend = m_Subtrahend.Calculate();
                return Value = minuend - subtrahend;
            }

            /// <summary>
            /// Recomputes the difference and passes it upward only when it changed.
            /// </summary>
            private void OnValueChanged(object sender, System.EventArgs args)
            {
                decimal value = (this.m_Minuend.Value) - (this.m_Subtrahend.Value);
                if (value != this.Value)
                {
                    this.Value = value;
                    this.RaiseValueChanged();
                }
            }
        }

        /// <summary>
        /// 乗算ノードを表すクラスです。
        /// </summary>
        internal class MultiplicationUnit : CalcUnit
        {
            /// <summary>
            /// The left factor.
            /// </summary>
            private readonly CalcUnit m_Multiplicand;

            /// <summary>
            /// The right factor.
            /// </summary>
            private readonly CalcUnit m_Multiplier;

            /// <summary>
            /// Both factors are wired to this node's change handler.
            /// </summary>
            internal MultiplicationUnit(CalcUnit multiplicand, CalcUnit multiplier)
            {
                this.m_Multiplicand = multiplicand;
                this.m_Multiplier = multiplier;

                EventHandler valueChangedEventHandler = new EventHandler(OnValueChanged);
                this.m_Multiplicand.ValueChanged += valueChangedEventHandler;
                this.m_Multiplier.ValueChanged += valueChangedEventHandler;
            }

            /// <summary>
            /// Returns the product of both evaluated children.
            /// </summary>
            internal override decimal Calculate()
            {
                decimal multiplicand = m_Multiplicand.Calculate();
                decimal multiplier = m_Multiplier.Calculate();
                return Value = multiplicand * multiplier;
            }

            /// <summary>
            /// Recomputes the product and passes it upward only when it changed.
            /// </summary>
            private void OnValueChanged(object sender, System.EventArgs args)
            {
                decimal value = (this.m_Multiplicand.Value) * (this.m_Multiplier.Value);
                if (value != this.Value)
                {
                    this.Value = value;
                    this.RaiseValueChanged();
                }
            }
        }

        /// <summary>
        /// 除算ノードを表すクラスです。
        /// </summary>
        internal class DivisionUnit : CalcUnit
        {
            /// <summary>
            /// The number divided.
            /// </summary>
            private readonly CalcUnit m_Dividend;

            /// <summary>
            /// The number divided by.
            /// </summary>
            private readonly CalcUnit m_Divisor;

            /// <summary>
            /// Both operands are wired to this node's change handler.
            /// </summary>
            internal DivisionUnit(CalcUnit dividend, CalcUnit divisor)
            {
                this.m_Dividend = dividend;
                this.m_Divisor = divisor;

                EventHandler valueChangedEventHandler = new EventHandler(OnValueChanged);
                this.m_Dividend.ValueChanged += valueChangedEventHandler;
                this.m_Divisor.ValueChanged += valueChangedEventHandler;
            }

            /// <summary>
            /// Both sides are evaluated before the divisor is checked.
            /// </summary>
            internal override decimal Calculate()
            {
                decimal dividend = m_Dividend.Calculate();
                decimal divisor = m_Divisor.Calculate();

                // Division by zero yields 0, so 5/0 evaluates to 0 rather than throwing.
                if (divisor == 0)
                {
                    return Value = 0.0M;
                }

                // The quotient is stored and returned.
                return Value = dividend / divisor;
            }

            /// <summary>
            /// The change handler applies the same zero-divisor rule as Calculate.
            /// </summary>
            private void OnValueChanged(object sender, System.EventArgs args)
            {
                decimal value = 0.0M;
                // The quotient is computed only when the divisor is non-zero.
                if (this.m_Divisor.Value != 0)
                {
                    value = (this.m_Dividend.Value) / (this.m_Divisor.Value);
                }
                // The new value is passed upward only when it differs.
                if (value != this.Value)
                {
                    this.Value = value;
                    this.RaiseValueChanged();
                }
            }
        }

        /// <summary>
        /// 値オブジェクトを持つノードを表すクラスです。
        /// </summary>
        internal class ValueUnit : CalcUnit
        {
            #region 値オブジェクトを持つノードを表すクラスです。
            /// <summary>
            /// The token text, including a negative literal such as "-5", is converted with
            /// Convert.ToDecimal.
            /// </summary>
            internal ValueUnit(string value)
                : base(Convert.ToDecimal(value))
            {
            }
            #endregion

            /// <summary>
            /// A leaf returns its stored value.
            /// </summary>
            internal override decimal Calculate()
            {
                return Value;
            }
        }

        #endregion
        #endregion
    }
}
