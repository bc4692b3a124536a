/*
 * Builds the monthly trial balance report, month by month. The flow validates the requested sheet
 * flags and the condition, refreshes the master caches, and loads company data and masters into a
 * BCTrialBalanceMonthlyMethodContext. It then gets per-account monthly balances from the internal
 * balance component and lays them onto the trial balance axis, one row per axis entry. After that
 * it drops shrunk, empty or unmatched rows, applies master locks, splits the rows into BS, PL and
 * CR lists, and finishes with AssembleMonthly and CalculateRatio. CalculateOutput runs all of this
 * in one method. CalculateOutput_Bu goes through nested classes: TrialBalanceMonthlyBu fixes the
 * order of validation, loading and context setup, and a CalculateManager picked by
 * CalculateManagerFactory then builds the rows from what the context holds. FindOutputCandidate
 * lists the department or group conditions that have balances worth printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>生成物月次推移表
    /// </summary>
    [ExceptionContext("月次推移表", "BCTBM", ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext(SessionMode.None)]
    public class BCTrialBalanceMonthly : ContextBoundObject
    {
        #region 定数
        /// <summary>BC名
        /// </summary>
        internal const string Name = "月次推移表";
        /// <summary>BCコード
        /// </summary>
        internal const string Code = "BCTBM";
        /// <summary>ExceptionCode
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>CalculateOutputメソッドコード
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCTBM080";
        /// <summary>FindOutputCandidateメソッドコード
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = "BCTBM450";

        /// <summary>BC定義クラス
        /// </summary>
        private static class Define
        {
            /// <summary>数値
            /// </summary>
            public static class Number
            {
                /// <summary>エラーコードの使用長
                /// </summary>
                public const int UseErrorCodeLength = 8;

                /// <summary>最初の列番号
                /// </summary>
                public const int FirstColumnNumber = 1;
            }
        }

        /// <summary>科目属性区分
        /// </summary>
        private enum KmkAttType
        {
            /// <summary>資産
            /// </summary>
            Asset,
            /// <summary>負債・資本
            /// </summary>
            LiabilityAndEquity,
            /// <summary>その他
            /// </summary>
            Other
        }

        /// <summary>月次推移表集計処理分類
        /// </summary>
        private enum TrialBalanceMonthlyCalculateType
        {
            /// <summary>標準
            /// </summary>
            Normal,
            /// <summary>部門 
            /// </summary>
            Bu
        }
        #endregion 定数


        #region 処理
        //帳票出力
        /// <summary>生成物月次推移表で出力用の情報を取得する
        /// </summary>
        /// <param name="beCondition">集計用条件</param>
        /// <param name="sheetTypeFlags">取得したい試算表の種類</param>
        /// <returns>BCTrialBalanceMonthlyResult</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BITrialBalanceMonthlyResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // Starts as an empty result. Each early return below copies the failing component's
            // error into it. The constraint check further down replaces this object with the one
            // returned by CheckConstraints, so the final result comes from that check.
            BITrialBalanceMonthlyResult result = new BITrialBalanceMonthlyResult();

            // CheckFlags signals a bad combination of OutputSheetTypeFlags by throwing
            // TormetoBEException. The catch turns that into an argument exception, so an invalid
            // flag set aborts the call and never comes back as an error status.
            try
            {
                AccEntityValidator.CheckFlags(sheetTypeFlags, true, typeof(OutputSheetTypeFlags), string.Empty, sheetTypeFlags);
            }
            catch (TormetoBEException)
            {
                throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
            }

            // Refreshes the local caches for accounts, account attribute groups, departments and
            // department groups. The account and attribute-group reads later in this method use
            // ByCache = true, so they depend on these caches being synced first.
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new KmkSyncCacher());
            syncCacher.SyncCachers.Add(new KmkAttributeGroupCacher());
            syncCacher.SyncCachers.Add(new BuSyncCacher());
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            // On a sync failure the code is trimmed by dropping its first eight characters. For a
            // code shaped like MethodCode_CalculateOutput + ExpErrCode, "BCTBM080900", that leaves
            // "900". The cacher's own result is kept as InnerResult for detail.
            if (!syncCacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }

            // The context is built around the result object, and MethodCode tells it which method
            // it works for. RetrieveXComp must succeed before the constraints run, because company
            // data such as the start date and month ranges is read by the later steps.
            BCTrialBalanceMonthlyMethodContext methodContext = new BCTrialBalanceMonthlyMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCTrialBalanceMonthly.MethodCode_CalculateOutput;

            if (!methodContext.RetrieveXComp())
            {
                // Retrieval errors are copied the same way as cache errors, with the first eight
                // characters of the code dropped and the context's result kept as InnerResult.
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            // The constraints are only registered here; CheckConstraints runs them later as one
            // batch. They cover: a non-null condition, the monthly-report validation, existence
            // and lock state of the referenced department or group, department management mode,
            // department consistency for the requested sheets, group entries, the calculation
            // pattern, and the chain of past terms.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_TrialBalanceMonthly(false)));
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuReportConsistencyPL(sheetTypeFlags, ConstraintBuReportConsistencyPL.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());
            methodContext.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));
            methodContext.Constraints.Add(new ConstraintChainPastCompTerm());

            // CheckConstraints returns the context's business result, which is cast back to the
            // monthly result type and replaces the local variable. On error it is returned
            // unchanged. After this point TrialBalanceHeader and PastCompTermList are read from
            // the context without further checks.
            result = (BITrialBalanceMonthlyResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Past-term month ranges are gathered only when the first interval may reach before
            // the current company's start. Otherwise pastMonthRangeList stays null and is handed
            // to CreateMasterContainer and AssembleMonthly as null.
            bool isPastCompTerm = this.IsPastCompTerm(beCondition.CalcPeriodMonthlyType, methodContext.XComp.Comp.StartDate, beCondition.IntervalList[0].DateFrom);
            List<BEPastMonthRange> pastMonthRangeList = null;
            if (isPastCompTerm)
            {
                // The span runs from the first interval's start to the last interval's end, so
                // IntervalList must hold at least one entry. For the year-before comparison types
                // FindPastMonthRange ignores these dates and copies the whole matching past term.
                pastMonthRangeList = this.FindPastMonthRange(methodContext.PastCompTermList,
                                                       beCondition.CalcPeriodMonthlyType,
                                                       beCondition.IntervalList[0].DateFrom,
                                                       beCondition.IntervalList[beCondition.IntervalList.Count - 1].DateTo);
            }

            // The paper list decides which layout and edit rows are loaded. It can hold more
            // papers than were requested: PL is loaded when BS is asked for. SetPaper then fills
            // only the lists whose flag was actually requested.
            List<PaperType> paperTypeList = this.CreatePaperTypeList(sheetTypeFlags);
            BETrialBalanceLayoutAndEditCondition beTrialBalancePatternCondition = new BETrialBalanceLayoutAndEditCondition();
            beTrialBalancePatternCondition.TrialBalanceHeaderId = methodContext.TrialBalanceHeader.Id;
            beTrialBalancePatternCondition.PaperTypeCollection = paperTypeList;
            beTrialBalancePatternCondition.PaperTypeOperator = WhereQueryOperator.In;

            BCTrialBalancePattern bcTrialBalancePattern = new BCTrialBalancePattern();
            // Layout rows of the header's pattern for the chosen papers. An error here ends the
            // run with the component's trimmed code and message, like the cache error above.
            BusinessEntityResult<List<BETrialBalanceLayout>> layoutResult = bcTrialBalancePattern.FindLayout(beTrialBalancePatternCondition);
            if (layoutResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(layoutResult.ErrorCode.Substring(8), layoutResult.ErrorMessage);
                result.InnerResult = layoutResult;
                return result;
            }

            IBCTrialBalancePatternInternal bcTrialBalancePatternInternal = BCFactory.Instance.CreateBCTrialBalancePatternInternal();
            // Edit rows come through the internal interface created by BCFactory with the same
            // condition object, so layout and edit rows cover the same papers. The edit rows feed
            // GetAxis and also supply the Shrink rows used in RemoveMonthly.
            BusinessEntityResult<List<BETrialBalanceEdit>> editResult = bcTrialBalancePatternInternal.FindEdit_Internal(beTrialBalancePatternCondition);
            if (editResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(editResult.ErrorCode.Substring(8), editResult.ErrorMessage);
                result.InnerResult = editResult;
                return result;
            }

            BCValuationOut bcValuationOut = new BCValuationOut();
            // Valuation output settings for the Honpyo book. Only the first returned entry is
            // passed to GetAxis, so a completed result must hold at least one entry.
            BusinessEntityResult<List<BEValuationOut>> valuationOutResult = bcValuationOut.Find(new BEValuationOutCondition() { BookType = BookType.Honpyo });
            if (valuationOutResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(valuationOutResult.ErrorCode.Substring(8), valuationOutResult.ErrorMessage);
                result.InnerResult = valuationOutResult;
                return result;
            }

            BCKmk bcKmk = new BCKmk();
            // Accounts of the header's pattern with UseMode = true, read from the cache refreshed
            // at the start. This list feeds the balance container, the axis, the calculated rows
            // and the choice of accounts that calculation rows total.
            BusinessEntityResult<List<BEKmk>> kmkResult = bcKmk.Find(new BEKmkCondition() { Pattern = methodContext.TrialBalanceHeader.Pattern, UseMode = true, ByCache = true });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            BCKmkAttributeGroup bcKmkAttributeGroup = new BCKmkAttributeGroup();
            // Attribute groups of the same pattern. GetAxis needs them because it always asks for
            // attribute groups to be expanded into rows.
            BusinessEntityResult<List<BEKmkAttributeGroup>> kmkAttributeGroupResult = bcKmkAttributeGroup.Find(new BEKmkAttributeGroupCondition() { Pattern = methodContext.TrialBalanceHeader.Pattern, ByCache = true });
            if (kmkAttributeGroupResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkAttributeGroupResult.ErrorCode.Substring(8), kmkAttributeGroupResult.ErrorMessage);
                result.InnerResult = kmkAttributeGroupResult;
                return result;
            }

            // The axis is the ordered list of report rows (account, calculation, blank and other
            // kinds) built from layouts, edits and masters. Its status is not checked here; its
            // Target is used directly by every later step and is pruned by RemoveMonthly.
            BusinessEntityResult<List<BETrialBalanceAxis>> axisResult = this.GetAxis(beCondition,
                                                                                     methodContext.TrialBalanceHeader,
                                                                                     layoutResult.Target,
                                                                                     editResult.Target,
                                                                                     valuationOutResult.Target[0],
                                                                                     kmkResult.Target,
                                                                                     kmkAttributeGroupResult.Target,
                                                                                     methodContext.XComp.Comp);

            // Rewrites the requested intervals to month-range boundaries, one output entry per
            // input entry in the same order. The count of this list is the number of month columns
            // in every row built below.
            List<PeriodDate> intervalList = this.CreateIntervalList(beCondition.IntervalList,
                                                                    methodContext.XComp.MonthRanges,
                                                                    methodContext.PastCompTermList,
                                                                    methodContext.XComp.Comp.StartDate);

            // Balance retrieval is dispatched on CalcType. Failures come back inside the
            // container's own BusinessResult rather than as an exception, so the status is checked
            // next.
            ZanDictionaryContainer zanDictContainer = this.GetZanDictionaryContainer(beCondition,
                                                                                     intervalList,
                                                                                     methodContext.XComp,
                                                                                     methodContext.PastCompTermList,
                                                                                     kmkResult.Target);
            if (zanDictContainer.BusinessResult.Status == BusinessStatus.Error)
            {
                // Unlike the other error paths, this takes three characters starting at index
                // eight, so only the ninth to eleventh characters of the incoming code are kept.
                result.SetErrorInfo(zanDictContainer.BusinessResult.ErrorCode.Substring(8, 3), zanDictContainer.BusinessResult.ErrorMessage);
                result.InnerResult = zanDictContainer.BusinessResult;
                return result;
            }

            // The database collation is read once and passed to every comparison of
            // insertion-position account codes, so string matching follows the database's own
            // ordering rules.
            DatabaseCollationType collationType = new BCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

            // The last column that receives money must be known before rows are built, because
            // CalcMonthlyMoney creates item columns per account only up to this number. It is also
            // returned to the caller on the result.
            result.LastMoneySetColumnNumber = this.CalcLastMoneySetColumnNumber(beCondition.OtherCondition.IsOutputMoneyLastOccurrenceMonthOnword,
                                                                                zanDictContainer,
                                                                                intervalList,
                                                                                methodContext.Comp.BuManageMode,
                                                                                beCondition.BuCondition.BuId,
                                                                                beCondition.CalcType);

            // The container holds company data, past terms, accounts and past month ranges for the
            // money calculators. In this path no axis, department or group list is set on it.
            SectoralTrialBalanceMonthlyCalcRelationMasterContainer masterContainer =
                this.CreateMasterContainer(methodContext.XComp,
                                           methodContext.PastCompTermList,
                                           kmkResult.Target,
                                           pastMonthRangeList);



            // Produces one calculated row per account in the container, each with item columns 1
            // to LastMoneySetColumnNumber.
            List<BETrialBalanceMonthly> calcMonthlyList = this.CalcMonthlyMoney(beCondition,
                                                                                masterContainer,
                                                                                zanDictContainer,
                                                                                intervalList,
                                                                                result.LastMoneySetColumnNumber);

            // Maps the calculated rows onto the axis, one row per axis entry in axis order. Rows
            // for accounts without balances are still created at this stage; removal happens next.
            List<BETrialBalanceMonthly> monthlyList = this.CreateTrialBalanceMonthlyBase(axisResult.Target,
                                                                                         calcMonthlyList,
                                                                                         intervalList,
                                                                                         beCondition.OtherCondition.Is0Yen,
                                                                                         kmkResult.Target,
                                                                                         collationType);

            //行を削除
            this.RemoveMonthly(axisResult.Target,
                               monthlyList,
                               beCondition.OtherCondition.Is0Yen,
                               collationType,
                               editResult.Target,
                               kmkResult.Target);

            //行ロック判定
            this.SetLockRowItem(monthlyList);

            //帳票セット
            paperTypeList.ForEach(paper => this.SetPaper(result, axisResult.Target, monthlyList, methodContext.Comp.ProductionCostKmkMode, paper, sheetTypeFlags));


            // Runs after the paper lists are set because it works on the result. It passes false
            // as its first argument and passes the condition, month ranges, past month ranges
            // (possibly null), company start date and account list through unchanged.
            BETrialBalanceMonthlyExtension.AssembleMonthly(
                false,
                beCondition,
                result,
                methodContext.XComp.MonthRanges,
                pastMonthRangeList,
                methodContext.XComp.Comp.StartDate,
                kmkResult.Target);

            //構成比
            BETrialBalanceMonthlyExtension.CalculateRatio(result, beCondition.CalcType);

            return result;
        }

        /// <summary>生成物月次推移表（部門）の出力用の情報を取得する。
        /// </summary>
        /// <param name="beCondition">集計用条件</param>
        /// <param name="sheetTypeFlags">取得したい試算表の種類</param>
        /// <returns>BCTrialBalanceMonthlyResult</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BITrialBalanceMonthlyResult CalculateOutput_Bu(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
        {
            // The department variant does not reuse the method above. TrialBalanceMonthlyBu runs
            // the staged flow in the nested classes and ends in CalculateManagerBu, which adds
            // per-department balances and a BuList to each row.
            TrialBalanceMonthlyBu trialBalanceMonthlyBu = new TrialBalanceMonthlyBu();
            return trialBalanceMonthlyBu.CalculateOutput(beCondition, sheetTypeFlags);
        }
        #endregion

        #region 帳票用ＢＥリスト取得
        //帳票出力_条件指示
        /// <summary>生成物月次推移表（部門）用帳票条件指示リストを取得します。
        /// </summary>
        /// <param name="beCondition">集計用条件</param>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="isBuTrialBalanceMonthly">部門月次推移表かどうか</param>
        /// <returns>List(BEOutputCandidate)</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, bool isBuTrialBalanceMonthly)
        {
            // Only the department-group cache is refreshed here. This method reads department
            // conditions and groups to build its candidate list and does not build account rows.
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            syncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            if (!syncCacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
                result.InnerResult = syncCacher.Result;
                return result;
            }

            // The generic result is wrapped by the context the same way as in CalculateOutput,
            // with this method's own method code.
            BCTrialBalanceMonthlyMethodContext methodContext = new BCTrialBalanceMonthlyMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCTrialBalanceMonthly.MethodCode_FindOutputCandidate;

            // Here the constraints run before company data is retrieved, the reverse of
            // CalculateOutput. So these checks work without XComp: non-null condition, non-null
            // output condition, the monthly-report validation, and the spec check of
            // buOutputCondition.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_TrialBalanceMonthly(false)));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));

            result = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Company data is retrieved first, then the past-term list. Either failure copies the
            // context's result into this result, with the code trimmed after eight characters.
            if (!methodContext.RetrieveXComp())
            {
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            if (!methodContext.RetrievePastCompTerm())
            {
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            // On success Target is the only payload. A completed result with an empty list means
            // no department condition had balances to print under the current options.
            result.Target = this.CreateOutputCandidateList(buOutputCondition, beCondition, methodContext.XComp, methodContext.PastCompTermList, isBuTrialBalanceMonthly);

            return result;
        }
        #endregion

        #region Private Method

        /// <summary>過月度かどうかを判定します
        /// </summary>
        /// <param name="calcPeriodMonthlyType">集計年度</param>
        /// <param name="startDate">会社の期首日</param>
        /// <param name="targetDateFrom"></param>
        /// <returns></returns>
        private bool IsPastCompTerm(CalcPeriodMonthlyType calcPeriodMonthlyType, IntDate startDate, IntDate targetDateFrom)
        {
            // Period never counts as past. ByPeriod counts as past only when the company start
            // date is after the first interval's start: a start of 20240401 and a first interval
            // from 20240301 gives true. Every other value, including the year-before comparison
            // types, counts as past.
            bool isPastCompTerm = false;
            switch (calcPeriodMonthlyType)
            {
                case CalcPeriodMonthlyType.ByPeriod:
                    isPastCompTerm = startDate > targetDateFrom;
                    break;
                case CalcPeriodMonthlyType.Period:
                    isPastCompTerm = false;
                    break;
                default:
                    isPastCompTerm = true;
                    break;
            }

            return isPastCompTerm;
        }

        /// <summary>集計用に過去月度一覧を生成する
        /// </summary>
        /// <param name="pastCompTermList">BE期間リスト</param>
        /// <param name="calcPeriodMonthlyType">集計年度</param>
        /// <param name="targetDateFrom">条件指示の開始日付</param>
        /// <param name="targetDateTo">条件指示の終了日付。ただし、集計年度次年比較（現行月度と過月度）の場合は無視する</param>
        /// <returns>List(BEPastMonthRange)</returns>
        private List<BEPastMonthRange> FindPastMonthRange(List<BEPastCompTerm> pastCompTermList,
                                                          CalcPeriodMonthlyType calcPeriodMonthlyType,
                                                          IntDate targetDateFrom,
                                                          IntDate targetDateTo)
        {
            // The past term is looked up by how many years back it lies. For the fixed year-before
            // types the whole term's month ranges are copied, whatever dates were passed in.
            BEPastCompTerm pastCompTerm = null;
            List<BEPastMonthRange> pastMonthRangeList = new List<BEPastMonthRange>();

            // Only the four year-before types and ByPeriod add ranges. Period or any other value
            // returns an empty list.
            switch (calcPeriodMonthlyType)
            {
                case CalcPeriodMonthlyType.LastYear:
                    // List.Find returns null when no past term of that age is loaded. The
                    // constraint ConstraintChainPastCompTerm runs before this in CalculateOutput.
                    pastCompTerm = pastCompTermList.Find(pct => pct.YearBefore == YearBefore.Before1Year);
                    pastMonthRangeList.AddRange(pastCompTerm.PastMonthRangeList);
                    break;

                case CalcPeriodMonthlyType.TwoYearBefore:
                    pastCompTerm = pastCompTermList.Find(pct => pct.YearBefore == YearBefore.Before2Year);
                    pastMonthRangeList.AddRange(pastCompTerm.PastMonthRangeList);
                    break;

                case CalcPeriodMonthlyType.ThreeYearBefore:
                    pastCompTerm = pastCompTermList.Find(pct => pct.YearBefore == YearBefore.Before3Year);
                    pastMonthRangeList.AddRange(pastCompTerm.PastMonthRangeList);
                    break;

                case CalcPeriodMonthlyType.FourYearBefore:
                    pastCompTerm = pastCompTermList.Find(pct => pct.YearBefore == YearBefore.Before4Year);
                    pastMonthRangeList.AddRange(pastCompTerm.PastMonthRangeList);
                    break;

                case CalcPeriodMonthlyType.ByPeriod:
                    // ByPeriod lets MonthRangeTool pick, across all past terms, the month ranges
                    // that cover the span from targetDateFrom to targetDateTo.
                    pastMonthRangeList.AddRange(MonthRangeTool.GetPastMonthRangeList(pastCompTermList, targetDateFrom, targetDateTo));
                    break;
            }

            return pastMonthRangeList;
        }

        /// <summary>用紙区分のリストを生成
        /// </summary>
        /// <param name="sheetTypeFlags">取得したい試算表の種類</param>
        /// <returns>List(PaperType)</returns>
        private List<PaperType> CreatePaperTypeList(OutputSheetTypeFlags sheetTypeFlags)
        {
            // Papers are added in BS, PL, CR order. Asking for BS also loads PL, and any BS or PL
            // paper also loads CR. So BS alone gives BSType01, PLType01, CRType01; PL alone gives
            // PLType01, CRType01; CR alone gives CRType01.
            List<PaperType> paperTypeList = new List<PaperType>();

            if ((sheetTypeFlags & OutputSheetTypeFlags.BS) != 0)
            {
                paperTypeList.Add(PaperType.BSType01);
            }

            if (((sheetTypeFlags & OutputSheetTypeFlags.PL) != 0)
                || ((sheetTypeFlags & OutputSheetTypeFlags.BS) != 0))
            {
                paperTypeList.Add(PaperType.PLType01);
            }

            // The first half is true whenever BS or PL was requested, since one of those papers is
            // already in the list. So CR is added for every flag set that contains BS, PL or CR.
            if ((paperTypeList.Exists(paperType => (paperType == PaperType.BSType01 || paperType == PaperType.PLType01))) ||
                (sheetTypeFlags & OutputSheetTypeFlags.CR) != 0)
            {
                paperTypeList.Add(PaperType.CRType01);
            }

            return paperTypeList;
        }

        /// <summary>集計軸を取得する
        /// </summary>
        /// <param name="beCondition">集計用条件</param>
        /// <param name="beHeader">生成物ヘッダ</param>
        /// <param name="beLayoutList">試算表月次用集計軸行リスト</param>
        /// <param name="beEditList">試算表用方陣表編集行リスト </param>
        /// <param name="beValuationOut">評価出力</param>
        /// <param name="beKmkList">科目リスト</param>
        /// <param name="beKmkAttGroupList">科目属性グループリスト</param>
        /// <param name="beComp">会社</param>
        /// <returns></returns>
        private BusinessEntityResult<List<BETrialBalanceAxis>> GetAxis(BEAccCondition beCondition,
                                                                       BETrialBalanceHeader beHeader,
                                                                       List<BETrialBalanceLayout> beLayoutList,
                                                                       List<BETrialBalanceEdit> beEditList,
                                                                       BEValuationOut beValuationOut,
                                                                       List<BEKmk> beKmkList,
                                                                       List<BEKmkAttributeGroup> beKmkAttGroupList,
                                                                       BEComp beComp)
        {
            // The axis condition is assembled from the masters loaded earlier.
            // ExpandKmkAttributeGroup is always set. IgnoreEdit is added only when the condition
            // asks for it, so edit rows shape the axis by default.
            BETrialBalanceAxisCondition axisCondition = new BETrialBalanceAxisCondition();
            axisCondition.Header = beHeader;
            axisCondition.LayoutList = beLayoutList;
            axisCondition.EditList = beEditList;
            axisCondition.ValuationOut = beValuationOut;
            axisCondition.KmkList = beKmkList;
            axisCondition.KmkAttributeGroupList = beKmkAttGroupList;
            axisCondition.Option = AxisOptionFlags.ExpandKmkAttributeGroup;
            axisCondition.Comp = beComp;

            if (beCondition.IsIgnoreEdit)
            {
                axisCondition.Option |= AxisOptionFlags.IgnoreEdit;
            }

            // The internal trial balance component builds the axis. Its result is returned without
            // its status being inspected here or by the caller.
            IBCTrialBalanceInternal bcTrialBalance = BCFactory.Instance.CreateBCTrialBalanceInternal();
            BusinessEntityResult<List<BETrialBalanceAxis>> resultAxis = bcTrialBalance.GetAxis_Internal(axisCondition);

            return resultAxis;
        }

        /// <summary>集計期間作成
        /// </summary>
        /// <param name="masterIntervalList">条件集計期間</param>
        /// <param name="monthRangeList">月度範囲リスト</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="startDate">現在会社の開始日付</param>
        /// <returns></returns>
        private List<PeriodDate> CreateIntervalList(List<PeriodDate> masterIntervalList, List<BEMonthRange> monthRangeList, List<BEPastCompTerm> pastCompTermList, IntDate startDate)
        {
            // Each requested interval is rewritten to month-range boundaries. The output has one
            // entry per input entry, in the same order.
            List<PeriodDate> formatIntervalList = new List<PeriodDate>();

            masterIntervalList.ForEach(interval =>
            {
                PeriodDate formatInterval = new PeriodDate();

                //過去会社内の期間か不明
                if (interval.DateFrom < startDate)
                {
                    //過去会社内の期間か不明なら対象の月範囲のFromの年月を取得する
                    BEPastMonthRange beFrom = pastCompTermList.Find(pastCompTerm =>
                                        {
                                            // The predicate accepts a past term when it holds a
                                            // valid range (State true) starting on or before
                                            // DateFrom and a valid range ending on or after it.
                                            // The outer loop looks for such a start from the
                                            // front, the inner loop looks for such an end from the
                                            // back, and List.Find returns the first accepted term.
                                            for (int fromCount = 0; fromCount < pastCompTerm.PastMonthRangeList.Count; fromCount++)
                                            {
                                                BEPastMonthRange fromPastMonthRange = pastCompTerm.PastMonthRangeList[fromCount];

                                                if (fromPastMonthRange.State && fromPastMonthRange.FromDate <= interval.DateFrom)
                                                {
                                                    for (int toCount = pastCompTerm.PastMonthRangeList.Count - 1; 0 <= toCount; toCount--)
                                                    {
                                                        BEPastMonthRange toPastMonthRange = pastCompTerm.PastMonthRangeList[toCount];

                                                        if (toPastMonthRange.State && toPastMonthRange.ToDate >= interval.DateFrom)
                                                        {
                                                            return true;
                                                        }
                                                    }
                                                }
                                            }

                                            // A term with no such pair is rejected. From the
                                            // accepted term, the range that itself contains
                                            // DateFrom is then picked with the same State and
                                            // bounds test.
                                            return false;

                                        }).PastMonthRangeList.Find(monthRange => monthRange.State
                                                                   && monthRange.FromDate <= interval.DateFrom
                                                                   && monthRange.ToDate >= interval.DateFrom);

                    // The start inside a past company is stored as year and month with a zero day
                    // part. For example, a range of year 2023, month 4 gives 2023 * 10000 + 4 *
                    // 100 = 20230400.
                    formatInterval.DateFrom = beFrom.Year * 10000 + beFrom.Month * 100;

                    //Toの年月が現在会社と過去会社の架け橋ならToの月範囲のToの年月を取得する
                    if (interval.DateTo < startDate)
                    {
                        // When DateTo also lies before the current company's start, the end is
                        // resolved the same way against the past terms, with DateTo taking the
                        // place of DateFrom in both searches.
                        BEPastMonthRange beTo = pastCompTermList.Find(pastCompTerm =>
                        {
                            for (int fromCount = 0; fromCount < pastCompTerm.PastMonthRangeList.Count; fromCount++)
                            {
                                BEPastMonthRange fromPastMonthRange = pastCompTerm.PastMonthRangeList[fromCount];

                                if (fromPastMonthRange.State && fromPastMonthRange.FromDate <= interval.DateTo)
                                {
                                    for (int toCount = pastCompTerm.PastMonthRangeList.Count - 1; 0 <= toCount; toCount--)
                                    {
                                        BEPastMonthRange toPastMonthRange = pastCompTerm.PastMonthRangeList[toCount];

                                        if (toPastMonthRange.State && toPastMonthRange.ToDate >= interval.DateTo)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }

                            return false;

                        }).PastMonthRangeList.Find(monthRange => monthRange.State
                                                                 && monthRange.FromDate <= interval.DateTo
                                                                 && monthRange.ToDate >= interval.DateTo);

                        // Encoded again as year * 10000 + month * 100, so an interval that lies
                        // wholly in a past company gets both bounds in this zero-day form.
                        formatInterval.DateTo = beTo.Year * 10000 + beTo.Month * 100;
                    }
                    else
                    {
                        // An interval that starts in a past company but ends in the current one
                        // takes its end from the current company's month ranges that
                        // MonthRangeTool reports for the interval.
                        List<BEMonthRange> toMonthRangeList = MonthRangeTool.GetContainMonthRangeList(monthRangeList, interval);

                        // Sorting by ToDate ascending puts the latest end last. The comparer
                        // subtracts the two dates cast to int. The list must hold at least one
                        // range, because its last element is read next.
                        toMonthRangeList.Sort((item1, item2) => (int)item1.ToDate - (int)item2.ToDate);

                        formatInterval.DateTo = toMonthRangeList[toMonthRangeList.Count - 1].ToDate;
                    }

                    formatIntervalList.Add(formatInterval);
                }
                else
                {
                    // An interval wholly inside the current company takes its start from the
                    // earliest returned range and its end from the last. For example, if the tool
                    // returns 20240401–20240430 and 20240501–20240531, the interval becomes
                    // 20240401 to 20240531.
                    List<BEMonthRange> containMonthRangeList = MonthRangeTool.GetContainMonthRangeList(monthRangeList, interval);

                    // Ranges are sorted by FromDate so index 0 is the earliest. The end is then
                    // read from the last element of this same ordering, so the range that starts
                    // last supplies the end date.
                    containMonthRangeList.Sort((item1, item2) => (int)item1.FromDate - (int)item2.FromDate);

                    formatInterval.DateFrom = containMonthRangeList[0].FromDate;
                    formatInterval.DateTo = containMonthRangeList[containMonthRangeList.Count - 1].ToDate;

                    formatIntervalList.Add(formatInterval);
                }
            });

            return formatIntervalList;
        }

        /// <summary>残高を生成
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns></returns>
        private ZanDictionaryContainer GetZanDictionaryContainer(BEAccCondition beCondition,
                                                                 List<PeriodDate> intervalList,
                                                                 BEXComp beXComp,
                                                                 List<BEPastCompTerm> pastCompTermList,
                                                                 List<BEKmk> kmkList)
        {
            // The builder picked here decides which slot of the container is filled. Occur fills
            // only the occurrence dictionary, Balance only the cumulative one, and
            // TotalOnlyBalanceSheet fills both with the same data. Any other CalcType throws an
            // invalid-enum exception.
            switch (beCondition.CalcType)
            {
                case CalcType.Occur:
                    return this.CalcOccurMonthly(beCondition, intervalList, beXComp, pastCompTermList, kmkList);
                case CalcType.Balance:
                    return this.CalcTotalMonthly(beCondition, intervalList, beXComp, pastCompTermList, kmkList);
                case CalcType.TotalOnlyBalanceSheet:
                    return this.CalcBSTotalMonthly(beCondition, intervalList, beXComp, pastCompTermList, kmkList);
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
            }
        }

        /// <summary>生金額用月度残高取得_科目
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns></returns>
        private ZanDictionaryContainer CalcOccurMonthly(BEAccCondition beCondition,
                                                        List<PeriodDate> intervalList,
                                                        BEXComp beXComp,
                                                        List<BEPastCompTerm> pastCompTermList,
                                                        List<BEKmk> kmkList)
        {
            //月別残高を算出する
            var result = this.CalcMonthly(beCondition, intervalList, beXComp, pastCompTermList);
            if (result.Status == BusinessStatus.Error)
            {
                // On failure the container wraps only the failed result. CalculateOutput checks
                // the container's BusinessResult before it reads any dictionary.
                return new ZanDictionaryContainer(result);
            }

            // The balances go into the occurrence slot and the cumulative slot is null. The
            // interval list and accounts travel with them.
            return new ZanDictionaryContainer(beCondition.CalcType, result.Target, null, intervalList, kmkList);
        }

        /// <summary>累計金額用月度残高取得_科目
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns></returns>
        private ZanDictionaryContainer CalcTotalMonthly(BEAccCondition beCondition,
                                                        List<PeriodDate> intervalList,
                                                        BEXComp beXComp,
                                                        List<BEPastCompTerm> pastCompTermList,
                                                        List<BEKmk> kmkList)
        {
            //月別残高を算出する
            var result = this.CalcMonthly(beCondition, intervalList, beXComp, pastCompTermList);
            if (result.Status == BusinessStatus.Error)
            {
                return new ZanDictionaryContainer(result);
            }

            // Here the cumulative slot is filled and the occurrence slot is null.
            return new ZanDictionaryContainer(beCondition.CalcType, null, result.Target, intervalList, kmkList);
        }

        /// <summary>累計金額用月度残高取得_科目_貸借対照表限定
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns></returns>
        private ZanDictionaryContainer CalcBSTotalMonthly(BEAccCondition beCondition,
                                                          List<PeriodDate> intervalList,
                                                          BEXComp beXComp,
                                                          List<BEPastCompTerm> pastCompTermList,
                                                          List<BEKmk> kmkList)
        {
            //月別残高を算出する条件の指定
            BEAccCondition calcCondition = beCondition.Clone();
            // CreateZanCalcCondition rejects TotalOnlyBalanceSheet, so a clone asks for Balance
            // and fixes the journal class range from Tekiyo to IkatsuJogeKaisha. The caller's
            // condition keeps its own CalcType and range.
            calcCondition.CalcType = CalcType.Balance;
            calcCondition.JournalClassFrom = JournalClass.Tekiyo;
            calcCondition.JournalClassTo = JournalClass.IkatsuJogeKaisha;

            //月別残高を算出する
            var result = this.CalcMonthly(calcCondition, intervalList, beXComp, pastCompTermList);
            if (result.Status == BusinessStatus.Error)
            {
                return new ZanDictionaryContainer(result);
            }

            //通常と比較することがないので、同じ内容のものを２つ設定
            return new ZanDictionaryContainer(beCondition.CalcType, result.Target, result.Target, intervalList, kmkList);
        }

        /// <summary>月別残高算出
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="kmkAttributeType">科目属性区分</param>
        /// <returns></returns>
        private BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> CalcMonthly(BEAccCondition beCondition,
                                                                                       List<PeriodDate> intervalList,
                                                                                       BEXComp beXComp,
                                                                                       List<BEPastCompTerm> pastCompTermList,
                                                                                       KmkAttributeType kmkAttributeType = KmkAttributeType.AccountTitle)
        {
            // Builds the query with the Normal calc way, then asks the internal balance component
            // for balances per interval, including past terms. The dictionary it returns is keyed
            // by IntDate.
            BEZanCalcCondition zanCalcCondition = this.CreateZanCalcCondition(beCondition, intervalList, CalcWayForZanCalc.Normal, kmkAttributeType);

            IBCZanCalcInternal bcZanCalcInternal = BCFactory.Instance.CreateBCZanCalcInternal();

            return bcZanCalcInternal.CalcMonthly_Internal(zanCalcCondition, beXComp, pastCompTermList);
        }

        /// <summary>月別残高算出条件 ＢＣ残高計算用条件クラスを作成
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="calcWay">科目別、科目＋補助科目別</param>
        /// <returns></returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, List<PeriodDate> intervalList, CalcWayForZanCalc calcWay, KmkAttributeType kmkAttributeType = KmkAttributeType.AccountTitle)
        {
            // TotalOnlyBalanceSheet is refused here. Every caller in this class maps it to Balance
            // first: CalcBSTotalMonthly and CreateOutputCandidateList both use a clone, and the
            // other callers run only for Occur or Balance.
            if (beCondition.CalcType == CalcType.TotalOnlyBalanceSheet)
            {
                throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
            }

            BEZanCalcCondition condition = new BEZanCalcCondition();

            //日付区分
            if (beCondition.CalcType == CalcType.Occur)
            {
                // Occurrence queries are not date-classed, and they add in-process amounts only
                // when monthly inventory is on. The cumulative branch below is date-classed and
                // always asks for both occurrence and in-process amounts.
                condition.IsDateClass = false;

                if (beCondition.OtherCondition.IsMonthlyInventory)
                {
                    condition.CalcTypes = CalcTypeForZanCalcFlags.Occur | CalcTypeForZanCalcFlags.InProcess;
                }
                else
                {
                    condition.CalcTypes = CalcTypeForZanCalcFlags.Occur;
                }
            }
            else
            {
                condition.IsDateClass = true;

                condition.CalcTypes = CalcTypeForZanCalcFlags.Occur | CalcTypeForZanCalcFlags.InProcess;
            }

            condition.CalcWay = calcWay;

            // Budget data type and the given attribute type (AccountTitle unless a caller passes
            // another) are set on every query built here.
            condition.DataType = DataTypeForZanCalc.Budget;
            condition.KmkAttributeType = kmkAttributeType;

            //BEZanCalcAndCalcInformation.IsUseBs,IsUsePl,（ﾙｰﾌﾟ用）StartDate はBC内で設定
            condition.IsOccurInOrder = false;
            // The query span comes from the first interval's start and the last interval's end, so
            // the list must be non-empty and in ascending order. The whole list is copied as well,
            // so results can be split per interval.
            condition.CalcDateFrom = intervalList[0].DateFrom;
            condition.CalcDateTo = intervalList[intervalList.Count - 1].DateTo;

            condition.IntervalList.AddRange(intervalList);

            // Journal class range, management class types and tax inclusion pass straight through
            // from the caller's condition.
            condition.JournalClassFrom = beCondition.JournalClassFrom;
            condition.JournalClassTo = beCondition.JournalClassTo;
            condition.ManageClassTypes = beCondition.ManageClassType;
            condition.IsInTax = beCondition.OtherCondition.IsInTax;

            //共通補助科目未対応
            condition.IsCommonHojo = false;
            condition.IsStamp = false;

            //BC残高計算用条件_部門
            condition.BuCondition.BuId = beCondition.BuCondition.BuId;
            // Department ID, group flag and group are copied field by field into the query's own
            // department condition.
            condition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
            condition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;

            return condition;
        }

        /// <summary>最終金額設定月数算出
        /// </summary>
        /// <param name="isOutputMoneyLastOccurrenceMonthOnword">最終発生月までが「文字」のとき”TRUE”を渡す</param>
        /// <param name="zanDictContainer">残高集計結果 DICTIONARY</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="buManageMode">部門管理区分</param>
        /// <param name="buId">部門の指定</param>
        /// <returns></returns>
        private int CalcLastMoneySetColumnNumber(bool isOutputMoneyLastOccurrenceMonthOnword,
                                                 ZanDictionaryContainer zanDictContainer,
                                                 List<PeriodDate> intervalList,
                                                 BuManageMode buManageMode,
                                                 int buId,
                                                 CalcType calcType)
        {
            // Balance and TotalOnlyBalanceSheet count as cumulative. For cumulative output with
            // the on-word option every column gets money: with 12 intervals the result is 12,
            // without any balance lookup.
            bool isYTD = calcType == CalcType.Balance || calcType == CalcType.TotalOnlyBalanceSheet;

            if (isYTD && isOutputMoneyLastOccurrenceMonthOnword)
            {
                return intervalList.Count;
            }

            // Otherwise the result is the 1-based number of the last interval that has occurrence
            // balances, or 0 when none has. If intervals 1 to 5 of 12 have balances the result is
            // 5. Balances only in columns 2 and 7 give 7, since later hits overwrite earlier ones.
            int lastMoneySetColumnNumber = 0;

            // Department-level balances are checked only under PL department management with a
            // specific department (an ID other than 0).
            bool isUseBu = buManageMode == BuManageMode.PL && buId != 0;

            for (int intervalCount = 0; intervalCount < intervalList.Count; intervalCount++)
            {
                // Each interval's start date is the lookup key. For cumulative output, the third
                // argument is true only on the first column.
                if (zanDictContainer.ExistsOccurZan(intervalList[intervalCount].DateFrom, isUseBu, isYTD && intervalCount == 0))
                {
                    lastMoneySetColumnNumber = intervalCount + 1;
                }
            }

            return lastMoneySetColumnNumber;
        }

        /// <summary>金額をセットし試算表月次行生成
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="masterContainer">専門の試算表クラスの集計マスタ 保持用コンテナクラス</param>
        /// <param name="zanDictContainer">残高集計結果 DICTIONARY</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="lastMoneySetColumnNumber">最終金額設定月数</param>
        /// <returns></returns>
        private List<BETrialBalanceMonthly> CalcMonthlyMoney(BEAccCondition beCondition,
                                                             SectoralTrialBalanceMonthlyCalcRelationMasterContainer masterContainer,
                                                             ZanDictionaryContainer zanDictContainer,
                                                             List<PeriodDate> intervalList,
                                                             int lastMoneySetColumnNumber)
        {
            //科目行を生成するファクトリクラス
            SetMoneyKmkRowCreator kmkRowCreater = new SetMoneyKmkRowCreator(
                beCondition,
                masterContainer,
                zanDictContainer,
                new ZanDictionaryContainer(beCondition.CalcType, null, null, null, null), intervalList);

            // The department container above is built with null for every argument, which passes
            // the creator's non-null check. Each account in the master container becomes one
            // calculated row, with columns up to lastMoneySetColumnNumber.
            return masterContainer.ConvertAllFromKmkList(kmk => kmkRowCreater.Execute(kmk, lastMoneySetColumnNumber));
        }

        /// <summary>専門の試算表クラスの集計マスタ 保持用コンテナクラス取得
        /// </summary>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="kmkList">BE科目リスト</param>
        /// <returns></returns>
        private SectoralTrialBalanceMonthlyCalcRelationMasterContainer CreateMasterContainer(BEXComp beXComp,
                                                                                             List<BEPastCompTerm> pastCompTermList,
                                                                                             List<BEKmk> kmkList,
                                                                                             List<BEPastMonthRange> pastMonthRangeList)
        {
            // Only company data, past month ranges, past terms and accounts are set.
            // pastMonthRangeList is null when no past term is involved.
            SectoralTrialBalanceMonthlyCalcRelationMasterContainer container = new SectoralTrialBalanceMonthlyCalcRelationMasterContainer();

            container.SetXComp(beXComp);
            container.SetPastMonthRangeCollection(pastMonthRangeList);
            container.SetPastCompTermList(pastCompTermList);
            container.SetKmkCollection(kmkList);

            return container;
        }

        /// <summary>月次推移表ベースリスト生成
        /// </summary>
        /// <param name="axisList">集計軸リスト</param>
        /// <param name="calculatedMonthlyList">月次集計結果リスト</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="is0Yen">０円分を印刷するかどうか</param>
        /// <param name="kmkList">科目リスト</param>
        /// <param name="collationType">照合順序</param>
        /// <returns></returns>
        private List<BETrialBalanceMonthly> CreateTrialBalanceMonthlyBase(List<BETrialBalanceAxis> axisList,
                                                                          List<BETrialBalanceMonthly> calculatedMonthlyList,
                                                                          List<PeriodDate> intervalList,
                                                                          bool is0Yen,
                                                                          List<BEKmk> kmkList,
                                                                          DatabaseCollationType collationType)
        {
            // Builds one row per axis entry, in axis order. This includes rows that RemoveMonthly
            // drops later, so the list is complete before removal.
            List<BETrialBalanceMonthly> monthlyBase = new List<BETrialBalanceMonthly>();

            List<BEKmk> usedKmkList = null;
            // usedKmkList limits which accounts calculation rows may total. With Is0Yen every
            // account counts. Otherwise only accounts that have an account-type row among the
            // calculated rows count.
            if (is0Yen)
            {
                usedKmkList = kmkList;
            }
            else
            {
                //月次集計結果に科目行が存在する科目
                usedKmkList = kmkList.FindAll(kmk => calculatedMonthlyList.Exists(monthly => monthly.DisplayItemType == DisplayItemType.Kmk
                                                                                && monthly.KmkId == kmk.Id));
            }



            axisList.ForEach(axis =>
            {
                // Copies the axis identity fields that RemoveMonthly and SetPaper match on later:
                // layout ID, order number, insertion-position code, and the account ID for account
                // rows (0 for every other kind). Only calculation rows keep the axis item name.
                BETrialBalanceMonthly monthly = new BETrialBalanceMonthly();    //返す試算表月次行

                monthly.LayoutId = axis.LayoutId;
                monthly.ComponentRatioDivId = axis.ComponentRatioDivId;
                monthly.DisplayItemType = axis.DisplayItemType;
                monthly.PaperType = axis.PaperType;
                monthly.InsertPositionKmkCode = axis.InsertPositionKmkCode;
                monthly.OrderNumber = axis.OrderNumber;
                monthly.Lock = false;
                monthly.KmkId = (axis.DisplayItemType == DisplayItemType.Kmk) ? axis.Kmk.Id : 0;
                monthly.ItemName = axis.DisplayItemType == DisplayItemType.Calc ? axis.ItemName : string.Empty;
                monthly.ItemList = new List<BETrialBalanceMonthlyItem>();

                //科目以外かつ計算以外の時はTotalはnullを設定
                monthly.Total = (axis.DisplayItemType == DisplayItemType.Kmk
                        || axis.DisplayItemType == DisplayItemType.Calc) ? new BETrialBalanceMonthlyItem() : null;

                // An account row finds its calculated row by account ID. When none exists every
                // column gets zero, and the lock still comes from the account and its children.
                if (axis.DisplayItemType == DisplayItemType.Kmk)
                {
                    //科目行生成
                    BETrialBalanceMonthly calcedMonthly = calculatedMonthlyList.Find(calculatedMonthly =>
                                                            {
                                                                return calculatedMonthly.KmkId == monthly.KmkId;
                                                            });

                    this.SetKmkRow(monthly, calcedMonthly, calculatedMonthlyList, axis, intervalList.Count);

                    // With Is0Yen off, an account row with no money anywhere keeps an empty item
                    // list. IsRemove then finds it has no money and drops its axis entry.
                    if (!is0Yen && !monthly.ExistsMoney())
                    {
                        monthly.ItemList.Clear();
                    }
                }
                else if (axis.DisplayItemType == DisplayItemType.Calc)
                {
                    //計算行生成
                    this.SetCalcRow(monthly, calculatedMonthlyList, axis, intervalList, is0Yen, usedKmkList, axisList);
                }
                // Rows of other kinds (blank and the rest) are added with an empty item list and a
                // null Total, and nothing is computed for them.
                monthlyBase.Add(monthly);
            });

            return monthlyBase;
        }

        /// <summary>生成済行ロック判定
        /// </summary>
        /// <param name="monthlyList">月次推移表生成行群</param>
        private void SetLockRowItem(List<BETrialBalanceMonthly> monthlyList)
        {
            //マスタロックを考慮した上で項目内容を削除する行の判定
            List<int> componentRatioDivIdList = new List<int>();
            // Collects every row's ComponentRatioDivId, so a locked calculation row can tell
            // whether its own LayoutId appears among those values.
            monthlyList.ForEach(monthly => componentRatioDivIdList.Add(monthly.ComponentRatioDivId));

            // Runs after RemoveMonthly, so only surviving rows are touched. Locked account rows
            // lose items and total. Locked calculation rows lose their item name, and also lose
            // items and total unless their LayoutId is among the collected IDs.
            monthlyList.ForEach(target =>
            {
                //科目行のロック設定
                if (target.DisplayItemType == DisplayItemType.Kmk && target.Lock)
                {
                    target.ItemList = null;
                    target.Total = null;
                }
                //計算行のロック設定
                else if (target.DisplayItemType == DisplayItemType.Calc)
                {
                    if (target.Lock)
                    {
                        target.ItemName = string.Empty;

                        if (!componentRatioDivIdList.Exists(id => id == target.LayoutId))
                        {
                            target.ItemList = null;
                            target.Total = null;
                        }
                    }
                }
            });
        }

        /// <summary>科目属性グループ判定
        /// </summary>
        /// <param name="beKmk">科目</param>
        /// <returns></returns>
        private KmkAttType CheckAttGroup(BEKmk beKmk)
        {
            KmkAttType returnType;

            // Asset is tested first, so an account in both the asset group and a liability or
            // equity group is treated as Asset. Accounts in none of these groups are Other.
            if (beKmk.IsGroupType(KmkAttributeGroupType.Asset))
            {
                returnType = KmkAttType.Asset;
            }
            else if (beKmk.IsGroupType(KmkAttributeGroupType.Liability) || beKmk.IsGroupType(KmkAttributeGroupType.Equity))
            {
                returnType = KmkAttType.LiabilityAndEquity;
            }
            else
            {
                returnType = KmkAttType.Other;
            }

            return returnType;
        }

        /// <summary>科目行生成
        /// </summary>
        /// <param name="kmkRow">試算表月次行（科目）</param>
        /// <param name="calculatedMonthly">BE試算表月次行</param>
        /// <param name="calcMonthlyList">月次集計結果リスト</param>
        /// <param name="beAxis">集計軸</param>
        /// <param name="intervalCount">月別集計期間の件数</param>
        private void SetKmkRow(BETrialBalanceMonthly kmkRow,
                               BETrialBalanceMonthly calculatedMonthly,
                               List<BETrialBalanceMonthly> calcMonthlyList,
                               BETrialBalanceAxis beAxis,
                               int intervalCount)
        {
            // The attribute class and the debit/credit side decide the sign. An asset kept on the
            // credit side, or a liability or equity account kept on the debit side, is negated: a
            // credit-side asset with 100 shows -100. Other accounts keep their sign.
            KmkAttType kmkAttType = this.CheckAttGroup(beAxis.Kmk);

            // The row is locked when its own account is CannotUse. Children can lock it later but
            // never unlock it.
            kmkRow.Lock = (beAxis.Kmk.KmkLockType == MasterLockType.CannotUse);

            // One item per interval, numbered from 1, is matched to the calculated items by
            // ColumnNumber. Calculated rows hold items only up to the last money column, so later
            // columns get 0.
            for (int intervalConut = 0; intervalConut < intervalCount; intervalConut++)
            {
                BETrialBalanceMonthlyItem monthlyItem = new BETrialBalanceMonthlyItem();
                monthlyItem.ColumnNumber = intervalConut + 1;

                if (calculatedMonthly == null)
                {
                    monthlyItem.Money = 0m;
                }
                else
                {
                    BETrialBalanceMonthlyItem calculatedMonthlyItem = calculatedMonthly.ItemList.Find(item => item.ColumnNumber == monthlyItem.ColumnNumber);
                    if (calculatedMonthlyItem == null)
                    {
                        monthlyItem.Money = 0m;
                    }
                    else if ((kmkAttType == KmkAttType.Asset && beAxis.Kmk.DrCrMode == DrCrMode.Cr)
                        || (kmkAttType == KmkAttType.LiabilityAndEquity && beAxis.Kmk.DrCrMode == DrCrMode.Dr))
                    {
                        // GetBeforeMergeAxisMoney picks the amount for this axis's paper type,
                        // before axis merging, and the sign rule above is applied to it.
                        monthlyItem.Money = decimal.Negate(calculatedMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType));
                    }
                    else
                    {
                        monthlyItem.Money = calculatedMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType);
                    }
                }

                kmkRow.ItemList.Add(monthlyItem);
            }

            //集計
            if (beAxis.CalcWay == CalcWay.Kmk)
            {
                //補助科目以下の単月残高を取得する
                beAxis.ChildKmkList.ForEach(childKmk =>
                {
                    // With CalcWay.Kmk, each child account's calculated amounts are added column
                    // by column into the parent's items. A child without a calculated row is
                    // skipped; the return inside ForEach acts as continue.
                    BETrialBalanceMonthly childMonthly = calcMonthlyList.Find(item => item.KmkId == childKmk.Id);

                    if (childMonthly == null)
                    {
                        return;//2重foreachのcontinue
                    }

                    kmkRow.ItemList.ForEach(item =>
                    {
                        BETrialBalanceMonthlyItem childItem = childMonthly.ItemList.Find(calcItem => calcItem.ColumnNumber == item.ColumnNumber);
                        if (childItem == null)
                        {
                            return;
                        }

                        // Children add a third negation case: under Other, a child on the opposite
                        // side from the parent is negated. A debit parent of class Other with a
                        // credit child of 30 therefore adds -30 to the column.
                        if ((kmkAttType == KmkAttType.Asset && childKmk.DrCrMode == DrCrMode.Cr)
                            || (kmkAttType == KmkAttType.LiabilityAndEquity && childKmk.DrCrMode == DrCrMode.Dr)
                            || (kmkAttType == KmkAttType.Other && beAxis.Kmk.DrCrMode != childKmk.DrCrMode))
                        {
                            item.Money += decimal.Negate(childItem.GetBeforeMergeAxisMoney(beAxis.PaperType));
                            return;
                        }

                        item.Money += childItem.GetBeforeMergeAxisMoney(beAxis.PaperType);
                    });

                    // Once locked the row stays locked. Any CannotUse child locks it.
                    if (kmkRow.Lock == false)
                    {
                        kmkRow.Lock = (childKmk.KmkLockType == MasterLockType.CannotUse);
                    }
                });
            }
        }


        /// <summary>計算行生成
        /// </summary>
        /// <param name="calcRow">試算表月次行（計算行）</param>
        /// <param name="calculatedMonthlyList">BE試算表月次行リスト</param>
        /// <param name="beAxis">集計軸</param>
        /// <param name="intervalList">月別集計期間</param>
        /// <param name="is0Yen">０円分印刷するかどうか</param>
        /// <param name="kmkList">科目リスト</param>
        /// <param name="axisList">集計軸リスト</param>
        private void SetCalcRow(BETrialBalanceMonthly calcRow,
                                List<BETrialBalanceMonthly> calculatedMonthlyList,
                                BETrialBalanceAxis beAxis,
                                List<PeriodDate> intervalList,
                                bool is0Yen,
                                List<BEKmk> kmkList,
                                List<BETrialBalanceAxis> axisList)
        {
            if (calcRow == null)
            {
                return;
            }

            //該当科目決定
            List<BEKmk> targetKmkList = new List<BEKmk>();

            //集計方法が補助科目を含めて集計なら子科目の加算を集計するので、子科目を取得する。
            if (beAxis.CalcWay == CalcWay.Kmk)
            {
                // Target accounts are collected as IDs first. The hash set drops duplicates, so an
                // account reached both as a child and through a nested sub-account row is totalled
                // once.
                HashSet<int> targetKmkIdHash = new HashSet<int>();
                beAxis.ChildKmkList.ForEach(childKmk =>
                {
                    targetKmkIdHash.Add(childKmk.Id);

                    //集計軸にcalcが補助科目とすでに存在していて補助科目を含めてなら集計軸にある子科目も集計する
                    BETrialBalanceAxis containdAxisChild = axisList.Find(axisChild => axisChild.DisplayItemType == DisplayItemType.Kmk
                                                                              && axisChild.CalcWay == CalcWay.Kmk
                                                                              && axisChild.Kmk.Id == childKmk.Id);

                    // When a child is itself an account row on the axis with CalcWay.Kmk, that
                    // row's own children are added too. So one more level of sub-accounts joins
                    // the total.
                    if (containdAxisChild != null && containdAxisChild.ChildKmkList != null)
                    {
                        containdAxisChild.ChildKmkList.ForEach(axisChildKmk =>
                        {
                            targetKmkIdHash.Add(axisChildKmk.Id);
                        });
                    }
                });

                // IDs are turned back into accounts through kmkList, which with Is0Yen off holds
                // only accounts that have calculated rows. IDs not found there are dropped
                // silently.
                List<int> targetKmkIdList = targetKmkIdHash.ToList();
                targetKmkIdList.ForEach(targetKmkId =>
                {
                    BEKmk beTargetKmk = kmkList.Find(targetKmk => targetKmk.Id == targetKmkId);
                    if (beTargetKmk != null)
                    {
                        targetKmkList.Add(beTargetKmk);
                    }
                });
            }
            //科目属性から決定
            else
            {
                // Attribute-group axes take every account that belongs to any of the listed group
                // types.
                beAxis.GroupTypeList.ForEach(groupType =>
                    {
                        kmkList.ForEach(kmk =>
                        {
                            if (kmk.IsGroupType(groupType))
                            {
                                targetKmkList.Add(kmk);
                            }
                        });
                    });
            }

            //０円分出力じゃなくて科目リストがなければ、ItemListをnullをする
            if (!is0Yen)
            {
                // With Is0Yen off and no target accounts, the item list becomes null.
                // RemoveMonthly then drops the row unless it is locked.
                if (targetKmkList.Count == 0)
                {
                    calcRow.ItemList = null;
                    return;
                }
            }

            //列生成
            for (int intervalCount = 0; intervalCount < intervalList.Count; intervalCount++)
            {
                // Columns are created up front for every interval, so each target account can add
                // into the matching ColumnNumber.
                BETrialBalanceMonthlyItem item = new BETrialBalanceMonthlyItem();
                item.ColumnNumber = intervalCount + 1;
                calcRow.ItemList.Add(item);
            }

            List<decimal> moneyList = new List<decimal>();

            targetKmkList.ForEach(targetKmk =>
            {
                // Each target account's calculated row is found by ID. A missing row or a missing
                // column adds nothing to that column.
                BETrialBalanceMonthly calcMonthly = calculatedMonthlyList.Find(monthly => monthly.KmkId == targetKmk.Id);

                decimal money = 0m;

                calcRow.ItemList.ForEach(calcRowItem =>
                {
                    if (calcMonthly == null)
                    {
                        calcRowItem.Money += 0m;
                    }
                    else
                    {
                        BETrialBalanceMonthlyItem calcMonthlyItem = calcMonthly.ItemList.Find(monthlyItem => monthlyItem.ColumnNumber == calcRowItem.ColumnNumber);

                        if (calcMonthlyItem == null)
                        {
                            calcRowItem.Money += 0m;
                        }
                        else
                        {
                            //集計軸の貸借区分と科目の貸借区分が異なる場合は符号を反転する
                            money = beAxis.DrCrMode == targetKmk.DrCrMode
                                ? calcMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType)
                                : decimal.Negate(calcMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType));
                            // Amounts are signed by comparing the axis's side with each account's
                            // side: same side adds as is, opposite side is negated. A debit axis
                            // over a debit 500 and a credit 200 gives 500 + (-200) = 300.
                            calcRowItem.Money += money;
                        }
                    }

                    // The lock is checked per column with the current signed amount. Once true it
                    // stays true for the row.
                    if (!calcRow.Lock)
                    {
                        calcRow.Lock = this.GetLock(targetKmk, is0Yen, money);
                    }

                    // moneyList collects one amount per target account and column. It is read only
                    // by the all-zero test below.
                    moneyList.Add(money);
                });
            });

            if (!is0Yen)
            {
                // With Is0Yen off, a row whose collected amounts are all zero gets a null item
                // list. An empty moneyList also counts as all zero, because All is true on an
                // empty sequence.
                if (moneyList.All(money => money == 0m))
                {
                    calcRow.ItemList = null;
                }
            }
        }

        /// <summary>項目ロック判定
        /// </summary>
        /// <param name="beKmk">科目</param>
        /// <param name="is0Yen">０円分出力かどうか</param>
        /// <param name="money">金額</param>
        /// <returns></returns>
        private bool GetLock(BEKmk beKmk, bool is0Yen, decimal money)
        {
            //入力された科目ロックが「禁止」なものではないならfalseを返却
            if (beKmk.KmkLockType != MasterLockType.CannotUse)
            {
                // Decision table: an account that is not CannotUse never locks. A CannotUse
                // account locks when Is0Yen is on, and with Is0Yen off only when the amount is
                // non-zero.
                return false;
            }

            //０円分出力単体なら科目のロック情報のみで判定するのでロックしている
            if (is0Yen)
            {
                return true;
            }

            //金額が０でないならロックする
            if (money != 0m)
            {
                return true;
            }

            return false;
        }


        /// <summary>不要な行削除
        /// </summary>
        /// <param name="axisList">集計軸リスト</param>
        /// <param name="monthlyList">月別集計期間</param>
        /// <param name="is0Yen">０円分出力かどうか</param>
        /// <param name="collationType">照合順序</param>
        /// <param name="editList">試算表用方陣表編集行リスト</param>
        /// <param name="kmkCollection">科目リスト</param>
        private void RemoveMonthly(List<BETrialBalanceAxis> axisList,
                                   List<BETrialBalanceMonthly> monthlyList,
                                   bool is0Yen,
                                   DatabaseCollationType collationType,
                                   List<BETrialBalanceEdit> editList,
                                   IEnumerable<BEKmk> kmkCollection)
        {
            // Collects once the layout IDs of the Shrink edit rows. ContainsKey skips duplicates,
            // and only the keys are read by IsRemove.
            Dictionary<int, bool> shrinkDictionary = new Dictionary<int, bool>();
            editList.ForEach(edit =>
                {
                    if (edit.DisplayItemType == DisplayItemType.Shrink)
                    {
                        if (!shrinkDictionary.ContainsKey(edit.TrialBalanceLayoutId))
                        {
                            shrinkDictionary.Add(edit.TrialBalanceLayoutId, false);
                        }
                    }
                });

            // The predicate reads monthlyList as it stands before any row is removed, because the
            // axis is pruned before the rows.
            Predicate<BETrialBalanceAxis> removePredicate = axis => IsRemove(axis, monthlyList, is0Yen, shrinkDictionary, kmkCollection);

            axisList.RemoveAxis(removePredicate);

            monthlyList.RemoveAll(monthly =>
            {
                //計算行　&& マスタロック非ロック && 計算行のItemListがnull
                if (monthly.DisplayItemType == DisplayItemType.Calc
                    && monthly.Lock == false
                    && monthly.ItemList == null)
                {
                    // Unlocked calculation rows with a null item list are dropped even if their
                    // axis entry survived. Locked ones stay so SetLockRowItem can blank them.
                    return true;
                }

                // Any other row stays only if an axis entry with the same layout ID and order
                // number remains. Account rows match that entry by account ID; the rest match by
                // insertion-position code compared under the database collation.
                return !axisList.Exists(axis => axis.LayoutId == monthly.LayoutId
                                    && axis.OrderNumber == monthly.OrderNumber
                                    && (axis.DisplayItemType == DisplayItemType.Kmk
                                        ? monthly.KmkId == axis.Kmk.Id
                                        : StringTool.Equals(monthly.InsertPositionKmkCode, axis.InsertPositionKmkCode, collationType)
                                        )
                );
            });
        }

        /// <summary>削除判定
        /// </summary>
        /// <param name="beAxis">集計軸</param>
        /// <param name="monthlyList">月別集計期間</param>
        /// <param name="is0Yen">０円分出力かどうか</param>
        /// <param name="shrinkDictionary">縮約行の集計軸ID</param>
        /// <param name="kmkCollection">科目リスト</param>
        /// <returns></returns>
        internal static bool IsRemove(BETrialBalanceAxis beAxis, List<BETrialBalanceMonthly> monthlyList, bool is0Yen, Dictionary<int, bool> shrinkDictionary, IEnumerable<BEKmk> kmkCollection)
        {
            BETrialBalanceMonthly monthly = null;

            // An entry whose parent layout is a Shrink edit row is removed, whatever its kind or
            // amount. This check comes before the per-kind rules.
            if (beAxis != null && beAxis.ParentId != 0 && shrinkDictionary.ContainsKey(beAxis.ParentId))
            {
                return true;
            }

            //科目
            if (beAxis.DisplayItemType == DisplayItemType.Kmk)
            {
                // With Is0Yen on, account rows are always kept. Otherwise they are removed when no
                // row matches their layout and account, when the matching row has no item list, or
                // when it has no money.
                if (is0Yen)
                {
                    return false;
                }

                //試算表月次行に存在してないなら削除
                monthly = monthlyList.Find(item => item.LayoutId == beAxis.LayoutId && item.KmkId == beAxis.Kmk.Id);

                if (monthly == null)
                {
                    return true;
                }
                else
                {
                    //月次推移表行に月別項目金額がないなら削除
                    if (monthly.ItemList == null)
                    {
                        return true;
                    }
                    else
                    {
                        if (!monthly.ExistsMoney())
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }//計算行
            else if (beAxis.DisplayItemType == DisplayItemType.Calc)
            {
                // Calculation rows are always kept with Is0Yen on. Otherwise they are kept only
                // when some account they cover has money in its row.
                if (is0Yen)
                {
                    return false;
                }

                //計算行の中に科目金額があるかない
                if (ExistsCalculationRowContainKmkMoney(beAxis, kmkCollection, monthlyList))
                {
                    return false;
                }

                return true;
            }
            else if (beAxis.DisplayItemType == DisplayItemType.Blank)
            {
                // Blank rows are removed only when the axis marks them deletable. All other row
                // kinds fall to the final branch and are kept.
                if (!beAxis.Deletable)
                {
                    return false;
                }
                else
                {
                    return true;//削除
                }

            }
            else
            {
                return false;
            }
        }

        private static bool ExistsCalculationRowContainKmkMoney(BETrialBalanceAxis beAxis, IEnumerable<BEKmk> kmkCollction, List<BETrialBalanceMonthly> monthlyList)
        {
            // Collects the IDs of the accounts the calculation row covers, then checks whether any
            // row in monthlyList with one of those IDs has money.
            HashSet<int> containdKmkIdHashSet = new HashSet<int>(GetCalculationContainsKmkList(beAxis, kmkCollction).Select(kmk => kmk.Id));

            return monthlyList
                .FindAll(monthly => containdKmkIdHashSet.Contains(monthly.KmkId))
                .Exists(monthly => monthly.ExistsMoney());
        }

        private static IEnumerable<BEKmk> GetCalculationContainsKmkList(BETrialBalanceAxis beAxis, IEnumerable<BEKmk> kmkCollction)
        {
            // Attribute-group rows cover every account in any listed group. Sub-account rows cover
            // only the axis's direct children, without the nested children that SetCalcRow also
            // totals.
            switch (beAxis.CalcWay)
            {
                case CalcWay.Account:
                    return GetCalculationRowContainsKmkList(beAxis.GroupTypeList, kmkCollction);
                case CalcWay.Kmk:
                    return GetWithChildKmkCalculationRowContainsKmkList(beAxis);
                default:
                    // Only Account and Kmk are supported. Any other calc way throws while
                    // rows are being removed.
                    throw AccExceptionFactory.CreateInvalidEnumException("計算方法");

            }
        }

        //科目属性グループで集計する計算行
        private static IEnumerable<BEKmk> GetCalculationRowContainsKmkList(List<long> groupTypeList, IEnumerable<BEKmk> kmkCollction)
        {
            // Where is lazy, so the filter runs when the caller builds its hash set.
            return kmkCollction.Where(kmk => groupTypeList.Exists(groupType => kmk.IsGroupType(groupType)));
        }

        //補助科目を含めて加算する計算行
        private static List<BEKmk> GetWithChildKmkCalculationRowContainsKmkList(BETrialBalanceAxis axis)
        {
            // Returns the axis's own child list, not a copy.
            return axis.ChildKmkList;
        }

        /// <summary>帳票セット
        /// </summary>
        /// <param name="result">月次推移表戻りクラス</param>
        /// <param name="axisList">集計軸リスト（検索時の条件など、編集行をマージしたあと）</param>
        /// <param name="monthlyList">月次行リスト</param>
        /// <param name="isProductionCostKmkMode">製造原価科目モードかどうか</param>
        /// <param name="paperType">用紙区分</param>
        /// <param name="sheetTypeFlags">出力する試算表種類</param>
        private void SetPaper(BITrialBalanceMonthlyResult result,
                              List<BETrialBalanceAxis> axisList,
                              List<BETrialBalanceMonthly> monthlyList,
                              bool isProductionCostKmkMode,
                              PaperType paperType,
                              OutputSheetTypeFlags sheetTypeFlags)
        {
            List<BETrialBalanceAxis> selectedAxisList = null;

            // The BS list is set whenever the BS paper is in the list. The PL list also needs the
            // PL flag, because PL paper is loaded for BS as well. The CR list needs both
            // production cost account mode and the CR flag. Lists left unset keep the result's
            // current value.
            switch (paperType)
            {
                case PaperType.BSType01:
                    // Rows are picked by layout ID among this paper's axis entries, keeping the
                    // order of monthlyList.
                    selectedAxisList = axisList.FindAll(axis => axis.PaperType == paperType);
                    result.BSList = monthlyList.FindAll(monthly =>
                                                        selectedAxisList.Exists(selectedAxis => selectedAxis.LayoutId == monthly.LayoutId));
                    break;
                case PaperType.PLType01:
                    if ((sheetTypeFlags & OutputSheetTypeFlags.PL) != 0)
                    {
                        selectedAxisList = axisList.FindAll(axis => axis.PaperType == paperType);
                        result.PLList = monthlyList.FindAll(monthly =>
                                                            selectedAxisList.Exists(selectedAxis => selectedAxis.LayoutId == monthly.LayoutId));
                    }
                    break;
                case PaperType.CRType01:
                    if (isProductionCostKmkMode && ((sheetTypeFlags & OutputSheetTypeFlags.CR) != 0))
                    {
                        selectedAxisList = axisList.FindAll(axis => axis.PaperType == paperType);
                        result.CRList = monthlyList.FindAll(monthly =>
                                                            selectedAxisList.Exists(selectedAxis => selectedAxis.LayoutId == monthly.LayoutId));
                    }
                    break;
            }
        }

        /// <summary>生成物月次推移表（部門）条件指示リスト生成
        /// </summary>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="beCondition">集計用条件</param>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <param name="isBuTrialBalanceMonthly">部門月次推移表生成かどうか</param>
        /// <returns>List(BEOutputCandidate)</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEAccCondition beCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList, bool isBuTrialBalanceMonthly)
        {
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            // Intervals are rebuilt the same way as in CalculateOutput, from the company's month
            // ranges and the past terms loaded just before.
            List<PeriodDate> intervalList = this.CreateIntervalList(beCondition.IntervalList,
                                                                    beXComp.MonthRanges,
                                                                    pastCompTermList,
                                                                    beXComp.Comp.StartDate);

            BEAccCondition conditionClone = beCondition.Clone();
            // CreateZanCalcCondition throws for TotalOnlyBalanceSheet, so a clone with CalcType
            // set to Balance is used. The caller's condition is left unchanged.
            if (beCondition.CalcType == CalcType.TotalOnlyBalanceSheet)
            {
                conditionClone.CalcType = CalcType.Balance;
            }

            //生金額用月度残高取得条件クラス作成
            BEZanCalcCondition kmkZanCondition = this.CreateZanCalcCondition(conditionClone, intervalList, CalcWayForZanCalc.Normal);

            //SEG3指定なしで対象部門リスト空の時
            if (buOutputCondition.SelectType == SelectType.Seg3NullZenBu)
            {
                // This changes the caller's buOutputCondition: its list is replaced by a single
                // entry for department 0 with no group.
                buOutputCondition.BuIdList.Clear();

                //部門ID=0で作成
                buOutputCondition.BuIdList.Add(new BuCondition() { BuId = 0, BuGroup = null, IsGroup = false });
            }

            // Department groups are loaded into a dictionary keyed by group ID. It is used below
            // to skip groups that are unknown or have no members.
            Dictionary<int, BEBuGroup> beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // One query object is reused for every entry; only its department condition is
            // replaced. Each existence check therefore asks about one department or group.
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                kmkZanCondition.BuCondition = buCondition;

                // A group entry is skipped when the group is not in the loaded dictionary or
                // expands to no departments. Otherwise the loaded group is attached to the query's
                // department condition.
                if (buCondition.IsGroup)
                {
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return; //2重foreachのcontinue 
                    }

                    BEBuGroup parentBuGroup = beBuGroups[buCondition.BuId];
                    if (parentBuGroup.ExpandIdList.Count == 0)
                    {
                        return; //2重foreachのcontinue 
                    }

                    kmkZanCondition.BuCondition.BuGroup = parentBuGroup;
                }

                //「0円分を印刷する」もしくは月次「残高」が存在する
                if (!conditionClone.OtherCondition.Is0Yen && !this.ExiststMonthly(kmkZanCondition, beXComp, pastCompTermList))
                {
                    //部門月次推移表かどうか
                    if (!isBuTrialBalanceMonthly)
                    {
                        return; //2重foreachのcontinue
                    }

                    //部門別の月次残高の存在を確認する
                    BEZanCalcCondition zanCalcCondition = this.CreateZanCalcCondition(conditionClone, intervalList, CalcWayForZanCalc.Bu);
                    // This second query is built from the cloned condition, so its department
                    // fields come from that condition, not from the current list entry.
                    if (!this.ExiststMonthly(zanCalcCondition, beXComp, pastCompTermList))
                    {
                        return; //2重foreachのcontinue
                    }
                }

                // 条件指示追加
                outputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition });
            });

            return outputCandidateList;
        }

        /// <summary>月別残高が存在するか
        /// </summary>
        /// <param name="zanCalcCondition">月別残高取得条件</param>
        /// <param name="beXComp">会社拡張</param>
        /// <param name="pastCompTermList">過去会社リスト</param>
        /// <returns></returns>
        private bool ExiststMonthly(BEZanCalcCondition zanCalcCondition, BEXComp beXComp, List<BEPastCompTerm> pastCompTermList)
        {
            // Both an error result and a false value return false, so a failing query drops the
            // candidate instead of reporting an error.
            BusinessBoolResult exists = BCFactory.Instance.CreateBCZanCalcInternal().IsExistMonthly_Internal(zanCalcCondition, beXComp, pastCompTermList);

            if (exists.Status == BusinessStatus.Error || !exists.BusinessValue)
            {
                return false;
            }
            return true;
        }
        #endregion Private Method

        #region Nested Classes

        /// <summary>通常処理用のクラス
        /// </summary>
        private class TrialBalanceMonthlyNormal
        {
            /// <summary>部門の管理「１」か「２」の管理をしている場合にtrue
            /// </summary>
            protected virtual bool ConsidersBuManageMode
            {
                // False for the normal report. SetNecessaryPaperTypeList receives this value when
                // it picks the papers to load.
                get
                {
                    return false;
                }
            }

            /// <summary>この処理の処理分類
            /// </summary>
            protected virtual TrialBalanceMonthlyCalculateType CalculateType
            {
                // Normal makes CalculateManagerFactory return CalculateManagerNormal.
                get
                {
                    return TrialBalanceMonthlyCalculateType.Normal;
                }
            }

            #region Method
            /// <summary>生成物月次推移表で出力用の情報を取得する
            /// </summary>
            /// <param name="beCondition">集計用条件</param>
            /// <param name="sheetTypeFlags">取得したい試算表の種類</param>
            /// <returns>生成物月次推移表で出力用の情報</returns>
            public BITrialBalanceMonthlyResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
            {
                // The steps run in a fixed order: flags, cache sync, company, constraints, paper
                // types, masters, sorting, context setup, calculation. Each later step reads what
                // the earlier ones stored on the context, so the order cannot be changed freely.
                if (!this.ValidatesOutputSheetTypeFlags(sheetTypeFlags))
                {
                    throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
                }

                BITrialBalanceMonthlyResult output = new BITrialBalanceMonthlyResult();

                // A sync failure comes back as a result whose code has its first
                // UseErrorCodeLength (8) characters dropped, which matches the length of the
                // method codes.
                BusinessResult syncCacheResult = this.SyncCache();
                if (syncCacheResult.Status == BusinessStatus.Error)
                {
                    output.SetErrorInfo(syncCacheResult.ErrorCode.Substring(Define.Number.UseErrorCodeLength), syncCacheResult.ErrorMessage);
                    output.InnerResult = syncCacheResult;
                    return output;
                }

                // The context also keeps the requested flags. The business constraint list and
                // FindPaper read them from there later.
                BCTrialBalanceMonthlyMethodContext methodContext = new BCTrialBalanceMonthlyMethodContext(output, sheetTypeFlags);
                methodContext.Condition = beCondition;
                methodContext.MethodCode = BCTrialBalanceMonthly.MethodCode_CalculateOutput;

                // When company data cannot be retrieved, output is returned as it stands; this
                // method adds no error info on this path.
                if (!methodContext.RetrieveXComp())
                {
                    return output;
                }

                // A failed constraint check is returned after a cast to the monthly result type.
                var checkResult = this.CheckConformToConstraint(methodContext);
                if (checkResult.Status == BusinessStatus.Error)
                {
                    return (BITrialBalanceMonthlyResult)checkResult;
                }

                // Must run before LoadMasters, because CreateLoadFuncList reads
                // NecessaryPaperTypeList for the layout and edit queries.
                methodContext.SetNecessaryPaperTypeList(this.ConsidersBuManageMode);

                // A load failure returns output as it stands, after the first failing loader.
                if (!this.LoadMasters(methodContext))
                {
                    return output;
                }

                // Sorting runs after loading because it orders the loaded department or group
                // lists, using the collation that the last base loader fetched.
                this.SortMasters(methodContext);

                //キャッシュ作成
                this.SetMethodContext(methodContext);

                //Calculateするインスタンスを生成
                return CalculateManagerFactory.Create(CalculateType).Calculate(methodContext);
            }

            /// <summary>取得したい試算表の種類を確認する
            /// </summary>
            /// <param name="sheetTypeFlags">取得したい試算表の種類</param>
            /// <returns>true/false</returns>
            private bool ValidatesOutputSheetTypeFlags(OutputSheetTypeFlags sheetTypeFlags)
            {
                // The same flag check as CalculateOutput, but returning false lets the caller
                // raise the argument exception itself.
                try
                {
                    AccEntityValidator.CheckFlags(sheetTypeFlags, true, typeof(OutputSheetTypeFlags), string.Empty, sheetTypeFlags);
                }
                catch (TormetoBEException)
                {
                    return false;
                }

                return true;
            }

            /// <summary>キャッシュを同期化する
            /// </summary>
            /// <returns>集計で使うマスタのキャッシュを作り、インスタンスで作成したBusinessResult</returns>
            private BusinessResult SyncCache()
            {
                // Refreshes the account, attribute group, department and group caches. The sync's
                // own result is returned whether or not it succeeded, and the caller checks its
                // status.
                BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher()
                {
                    SyncCachers = { new KmkSyncCacher(),
                                    new KmkAttributeGroupCacher(),　// 「貸借対照表」の金額算出に備えて、事前に科目属性のキャッシュをつくっとく
                                    new BuSyncCacher(),
                                    new BuGroupSyncCacher() }
                };

                syncCacher.SyncCacheLocalMasters();

                return syncCacher.Result;
            }



            /// <summary>集計する条件が集計用制約に適しているか確認する
            /// </summary>
            /// <returns>インスタンスで作成したBusinessResult</returns>
            protected virtual BusinessResult CheckConformToConstraint(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Exception constraints (non-null condition and the monthly validation) come
                // first, then the business constraints. All of them are checked in one
                // CheckConstraints pass.
                methodContext.Constraints.AddRange(this.CreateExceptionConstraintList(() => methodContext.Condition.Validate_TrialBalanceMonthly(false)));
                methodContext.Constraints.AddRange(this.CreateConstraintList(methodContext));

                return methodContext.CheckConstraints();
            }

            /// <summary>BusinessResultをスローさせる集計用制約リストを作成する
            /// </summary>
            /// <param name="validate">入力チェック</param>
            /// <returns>集計用制約</returns>
            protected List<IBusinessConstraint> CreateExceptionConstraintList(Func<bool> validate)
            {
                // The validation delegate is wrapped, so it runs only when CheckConstraints
                // reaches that constraint.
                return new List<IBusinessConstraint>
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintCondition(() => validate())
                };
            }

            /// <summary>集計用制約リストを作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>集計用制約</returns>
            protected virtual List<IBusinessConstraint> CreateConstraintList(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The same business checks as CalculateOutput, except that the sheet flags are
                // read from the context.
                return new List<IBusinessConstraint>
                {
                    new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition),
                    new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL),
                    new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition),
                    new ConstraintBuReportConsistencyPL(methodContext.OutputSheetTypeFlags, ConstraintBuReportConsistencyPL.EntityType.Condition),
                    new ConstraintBuGroupEntryNotExists(),
                    new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance),
                    new ConstraintChainPastCompTerm(),
                };
            }

            /// <summary>マスタ情報を読み込む
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>true/false</returns>
            private bool LoadMasters(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Enumerable.All stops at the first loader returning false. Later masters are then
                // not loaded, and the whole step reports failure.
                return this.CreateLoadFuncList(methodContext).All(loadFunc => loadFunc());
            }

            /// <summary>読み込んだマスタを並び替える
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            protected virtual void SortMasters(BCTrialBalanceMonthlyMethodContext methodContext)
            {
            }

            /// <summary>マスタを読み込む処理リストを生成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>マスタを読み込む処理</returns>
            protected virtual List<Func<bool>> CreateLoadFuncList(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Layout and edit rows are queried for the needed papers of the header's pattern,
                // using an In operator over the paper list.
                BETrialBalanceLayoutAndEditCondition beTrialBalancePatternCondition = new BETrialBalanceLayoutAndEditCondition();
                beTrialBalancePatternCondition.TrialBalanceHeaderId = methodContext.TrialBalanceHeader.Id;
                beTrialBalancePatternCondition.PaperTypeCollection = methodContext.NecessaryPaperTypeList;
                beTrialBalancePatternCondition.PaperTypeOperator = WhereQueryOperator.In;

                // Load order: layouts, edits, Honpyo valuation output, accounts of the pattern,
                // attribute groups, database collation. Derived classes append further loaders
                // after these, so the collation is ready for them.
                return new List<Func<bool>>()
                {
                    () => methodContext.RetrieveTrialBalanceLayoutList(beTrialBalancePatternCondition),
                    () => methodContext.RetrieveTrialBalanceEditList(beTrialBalancePatternCondition),
                    () => methodContext.RetrieveValuationOut(BookType.Honpyo),
                    () => methodContext.RetrieveKmkList(methodContext.TrialBalanceHeader.Pattern, true),
                    () => methodContext.RetrieveKmkAttributeGroupList(methodContext.TrialBalanceHeader.Pattern),
                    () => methodContext.RetrieveDatabaseCollation(),
                };
            }

            /// <summary>Beやその他の変数にマスタ情報をセットする
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            protected virtual void SetMethodContext(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Past month ranges are prepared only when the condition reaches back into past
                // terms. The intervals used for balance queries are always prepared afterwards.
                if (this.ContainsPastPeriod(methodContext))
                {
                    methodContext.SetPastMonthRange();
                }

                methodContext.SetIntervalListForZanCalc();
            }

            /// <summary>
            /// 過去月度範囲リストの作成をするメソッドを呼び出すかどうか
            /// </summary>
            /// <param name="methodContext"></param>
            /// <returns></returns>
            private bool ContainsPastPeriod(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Period never reaches back. ByPeriod does when the first interval starts before
                // the current company's start. The four year-before types always do. Any other
                // value throws here, while IsPastCompTerm treats it as past.
                switch (methodContext.Condition.CalcPeriodMonthlyType)
                {
                    case CalcPeriodMonthlyType.Period:
                        return false;
                    case CalcPeriodMonthlyType.ByPeriod:
                        return methodContext.Condition.IntervalList[0].DateFrom < methodContext.XComp.Comp.StartDate;
                    case CalcPeriodMonthlyType.LastYear:
                    case CalcPeriodMonthlyType.TwoYearBefore:
                    case CalcPeriodMonthlyType.ThreeYearBefore:
                    case CalcPeriodMonthlyType.FourYearBefore:
                        return true;
                    default:
                        throw new TormetoBCException("不正な集計年度です。");
                }
            }
            #endregion Method
        }

        /// <summary>部門出力用のクラス
        /// </summary>
        private class TrialBalanceMonthlyBu : TrialBalanceMonthlyNormal
        {
            /// <summary>部門の管理「１」か「２」の管理をしている場合にtrue
            /// </summary>
            protected override bool ConsidersBuManageMode
            {
                // True for the department report, so department management is taken into account
                // when the papers are chosen.
                get
                {
                    return true;
                }
            }

            /// <summary>この処理の処理分類
            /// </summary>
            protected override TrialBalanceMonthlyCalculateType CalculateType
            {
                get
                {
                    // Bu makes CalculateManagerFactory return CalculateManagerBu.
                    return TrialBalanceMonthlyCalculateType.Bu;
                }
            }

            #region Method
            /// <summary>集計する条件が集計用制約に適しているか確認する
            /// </summary>
            /// <returns>インスタンスで作成したBusinessResult</returns>
            protected override BusinessResult CheckConformToConstraint(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The validation runs alone first, with both arguments false. A failure is
                // returned before any business constraint runs.
                methodContext.Constraints.AddRange(this.CreateExceptionConstraintList(() => methodContext.Condition.Validate_TrialBalanceMonthly(false, false)));

                BusinessResult checkResult = methodContext.CheckConstraints();
                if (checkResult.Status == BusinessStatus.Error)
                {
                    return checkResult;
                }

                // The list is cleared so the exception constraints that already passed are not
                // checked again together with the business ones.
                methodContext.Constraints.Clear();

                methodContext.Constraints.AddRange(this.CreateConstraintList(methodContext));

                return methodContext.CheckConstraints();
            }

            /// <summary>集計用制約リストを作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>集計用制約</returns>
            protected override List<IBusinessConstraint> CreateConstraintList(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();

                // The department report uses its own set: pattern consistency, department lock,
                // calculation pattern and past-term chain. Group existence and non-empty group
                // entries are added only when totalling by department group.
                constraintList.Add(new ConstraintBuPatternConsistency());
                constraintList.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));
                constraintList.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));
                constraintList.Add(new ConstraintChainPastCompTerm());

                // 部門集計方法＝「部門グループで集計」のときのみ部門グループをチェックする
                if (methodContext.Condition.BuCalcType == BuCalcType.Group)
                {
                    constraintList.Add(new ConstraintExistBuGroup());
                    constraintList.Add(new ConstraintExistEntryInAllBuGroup());
                }

                return constraintList;
            }


            /// <summary>読み込む処理リストを生成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>マスタを読み込む処理</returns>
            protected override List<Func<bool>> CreateLoadFuncList(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Extends the base loaders. The department or group loader runs last, after the
                // database collation that SortMasters needs.
                List<Func<bool>> loadFuncList = base.CreateLoadFuncList(methodContext);

                // BuCalcType.Bu loads departments, and Group loads groups that have members. Any
                // other value throws while the loader list is being built, before anything is
                // loaded.
                switch (methodContext.Condition.BuCalcType)
                {
                    case BuCalcType.Bu:
                        loadFuncList.Add(() => methodContext.RetrieveBuList());
                        break;
                    case BuCalcType.Group:
                        loadFuncList.Add(() => this.RetrieveBuGroupListHasBu(methodContext));
                        break;
                    default:
                        throw new TormetoBCException("部門集計方法が不正です。");
                }

                return loadFuncList;
            }

            /// <summary>部門グループ一覧を取得する
            /// ( 所属部門が１件も無い場合は除く）
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>true/false</returns>
            private bool RetrieveBuGroupListHasBu(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Groups with an empty ExpandIdList are dropped. If none remain the loader returns
                // false and LoadMasters stops.
                if (!methodContext.RetrieveBuGroupList())
                {
                    return false;
                }

                methodContext.BuGroupList.RemoveAll(buGroup => buGroup.ExpandIdList.Count == 0);

                return methodContext.BuGroupList.Count != 0;
            }

            /// <summary>読み込んだマスタを並び替える
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            protected override void SortMasters(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                switch (methodContext.Condition.BuCalcType)
                {
                    case BuCalcType.Bu:
                        // Departments or groups are ordered by code through StringTool, using the
                        // collation loaded earlier.
                        methodContext.BuList.Sort((beBu1, beBu2) => StringTool.Compare(beBu1.Code, beBu2.Code, methodContext.CollationType));
                        break;
                    case BuCalcType.Group:
                        methodContext.BuGroupList.Sort((beBuGroup1, beBuGroup2) => StringTool.Compare(beBuGroup1.Code, beBuGroup2.Code, methodContext.CollationType));
                        break;
                    default:
                        throw new TormetoBCException("部門集計方法が不正です。");
                }
            }

            /// <summary>Beやその他の変数にマスタをセットする
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            protected override void SetMethodContext(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The base preparation (past ranges and balance intervals) runs first. Then the
                // department ID list used by the combination rows is built.
                base.SetMethodContext(methodContext);

                methodContext.SetBuIdList();
            }
            #endregion Method
        }

        /// <summary>集計処理管理の工場クラス
        /// </summary>
        private static class CalculateManagerFactory
        {
            #region Method
            public static CalculateManager Create(TrialBalanceMonthlyCalculateType calculateType)
            {
                // Maps the calculate type to a manager. A new instance is returned on every call,
                // and an unknown type throws.
                switch (calculateType)
                {
                    case TrialBalanceMonthlyCalculateType.Normal:
                        return new CalculateManagerNormal();
                    case TrialBalanceMonthlyCalculateType.Bu:
                        return new CalculateManagerBu();
                    default:
                        throw new TormetoBCException("集計の種類が不正です。");
                }
            }
            #endregion Method
        }

        /// <summary>集計処理管理クラス
        /// </summary>
        private abstract class CalculateManager
        {
            #region Method
            /// <summary>最終設定対象月列番号セットする
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            protected abstract void SetLastMoneySetColumnNumber(BCTrialBalanceMonthlyMethodContext methodContext);

            /// <summary>帳票の構成比をセットする
            /// </summary>
            /// <param name="biTrialBalanceMonthlyResult">月中集計結果</param>
            /// <param name="calcType">残高集計結果</param>
            protected abstract void SetRatio(BITrialBalanceMonthlyResult biTrialBalanceMonthlyResult, CalcType calcType);

            /// <summary>部門の指定を生成する
            /// </summary>
            /// <returns>作成した部門条件</returns>
            protected abstract BuCondition CreateBuCondition(BCTrialBalanceMonthlyMethodContext methodContext);

            /// <summary>集計し、集計結果を返却
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>集計結果</returns>
            public BITrialBalanceMonthlyResult Calculate(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The manager works in stages, each reading what the previous one stored:
                // balances, last money column, master container, calculated rows, axis rows,
                // removal, locks, paper split, assembly, ratios. A balance error stops it before
                // any row is built.
                BusinessResult zanCalcResult = this.SetZanCalcMonthly(methodContext);
                if (zanCalcResult.Status == BusinessStatus.Error)
                {
                    return (BITrialBalanceMonthlyResult)zanCalcResult;
                }

                // Depends on the balance containers that SetZanCalcMonthly stored on the context.
                this.SetLastMoneySetColumnNumber(methodContext);

                SectoralTrialBalanceMonthlyCalcRelationMasterContainer insideMasterContainer = this.CreateMasterContainer(methodContext);

                List<BETrialBalanceMonthly> calcMonthlyList = this.CalcMonthlyMoney(methodContext, insideMasterContainer);

                // ToList takes a new list from the container's axis collection, so the removals
                // below work on this list.
                List<BETrialBalanceAxis> axisList = insideMasterContainer.AxisCollection.ToList();

                List<BETrialBalanceMonthly> monthlyList = this.CreateTrialBalanceMonthlyBase(methodContext, axisList, calcMonthlyList);

                this.RemoveTrialBalanceMonthly(methodContext, monthlyList, axisList);

                this.SetLockRowItem(monthlyList);

                // The result object is new here. The last money column and the paper lists are
                // placed on it, and the error-carrying result from earlier stages is not reused.
                BITrialBalanceMonthlyResult outResult = this.CreateTrialBalanceMonthlyResult(methodContext, axisList, monthlyList);

                //中間情報、ヘッダー、月度範囲(会社拡張の期首を利用して何会計期目か取得して、第X月度に変換する)、前情報、キャッシュした科目ID=>科目名辞書を渡す
                BETrialBalanceMonthlyExtension.AssembleMonthly(
                    false,
                    methodContext.Condition,
                    outResult,
                    methodContext.XComp.MonthRanges,
                    methodContext.PastMonthRangeList,
                    methodContext.XComp.Comp.StartDate,
                    methodContext.KmkList);

                // Ratios are computed last, on the assembled result, by the subclass's SetRatio.
                this.SetRatio(outResult, methodContext.Condition.CalcType);

                return outResult;
            }

            /// <summary>残高リストをセットする
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>インスタンスで作成したBusinessResult</returns>
            protected virtual BusinessResult SetZanCalcMonthly(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The container is built once and stored on success. When the build fails,
                // nothing is stored and its result is returned.
                ZanDictionaryContainer zanDictContainer = this.GetZanDictionaryContainer(methodContext);
                if (zanDictContainer.BusinessResult.Status == BusinessStatus.Completed)
                {
                    methodContext.SetKmkZanDictionaryContainer(zanDictContainer);
                }

                return zanDictContainer.BusinessResult;
            }

            /// <summary>残高を取得する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>残高</returns>
            private ZanDictionaryContainer GetZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Same dispatch as GetZanDictionaryContainer in the outer class, but driven by the
                // context. Occur, Balance and TotalOnlyBalanceSheet each have a builder; anything
                // else throws.
                ZanDictionaryContainer returnValue = null;

                switch (methodContext.Condition.CalcType)
                {
                    case CalcType.Occur:
                        returnValue = this.GetOccurKmkZanDictionaryContainer(methodContext);
                        break;
                    case CalcType.Balance:
                        returnValue = this.GetTotalKmkZanDictionaryContainer(methodContext);
                        break;
                    case CalcType.TotalOnlyBalanceSheet:
                        returnValue = this.GetBSTotalKmkZanDictionaryContainer(methodContext);
                        break;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
                }

                return returnValue;
            }

            /// <summary>生金額用月度残高取得_科目
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>生金額</returns>
            private ZanDictionaryContainer GetOccurKmkZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // A clone with CalcType Occur goes to the query, so the context's condition is
                // unchanged. On success the balances fill the occurrence slot, together with the
                // context's balance intervals and accounts.
                BEAccCondition kmkAccCondition = methodContext.Condition.Clone();
                kmkAccCondition.CalcType = CalcType.Occur;
                var zanResult = methodContext.CalcMonthlyZan(this.CreateZanClacCondition(kmkAccCondition, methodContext));

                return zanResult.Status == BusinessStatus.Error ?
                    new ZanDictionaryContainer(zanResult) :
                    new ZanDictionaryContainer(methodContext.Condition.CalcType, zanResult.Target, null, methodContext.IntervalListForZanCalc, methodContext.KmkList);
            }

            /// <summary>累計金額用月度残高取得_科目
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>累計金額</returns>
            private ZanDictionaryContainer GetTotalKmkZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // As above with CalcType Balance. The balances fill the cumulative slot.
                BEAccCondition kmkAccCondition = methodContext.Condition.Clone();
                kmkAccCondition.CalcType = CalcType.Balance;
                var zanResult = methodContext.CalcMonthlyZan(this.CreateZanClacCondition(kmkAccCondition, methodContext));

                return zanResult.Status == BusinessStatus.Error ?
                    new ZanDictionaryContainer(zanResult) :
                    new ZanDictionaryContainer(methodContext.Condition.CalcType, null, zanResult.Target, methodContext.IntervalListForZanCalc, methodContext.KmkList);
            }

            /// <summary>累計金額用月度残高取得_科目_貸借対照表限定
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>累計金額</returns>
            private ZanDictionaryContainer GetBSTotalKmkZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The balance-sheet-only mode queries cumulative balances for the fixed journal
                // class range from Tekiyo to IkatsuJogeKaisha, and stores the same dictionary in
                // both slots.
                BEAccCondition kmkAccCondition = methodContext.Condition.Clone();
                kmkAccCondition.CalcType = CalcType.Balance;
                kmkAccCondition.JournalClassFrom = JournalClass.Tekiyo;
                kmkAccCondition.JournalClassTo = JournalClass.IkatsuJogeKaisha;
                var zanResult = methodContext.CalcMonthlyZan(this.CreateZanClacCondition(kmkAccCondition, methodContext));

                return zanResult.Status == BusinessStatus.Error ?
                    new ZanDictionaryContainer(zanResult) :
                    new ZanDictionaryContainer(methodContext.Condition.CalcType, zanResult.Target, zanResult.Target, methodContext.IntervalListForZanCalc, methodContext.KmkList);
            }

            /// <summary>月別残高算出条件を作成する
            /// </summary>
            /// <param name="calculationCondition">集計条件</param>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calWay">月別残高算出時計算方法</param>
            /// <returns>作成した月別残高算出条件</returns>
            protected BEZanCalcCondition CreateZanClacCondition(
                BEAccCondition calculationCondition,
                BCTrialBalanceMonthlyMethodContext methodContext,
                CalcWayForZanCalc? calWay = null)
            {
                //月別残高を返すため、残高算出用条件を生成する。
                BEZanCalcCondition zanCalcCondition = this.CreateZanCalcCondition(calculationCondition, methodContext.IntervalListForZanCalc, calWay ?? CalcWayForZanCalc.Normal);

                //部門の指定
                zanCalcCondition.BuCondition = this.CreateBuCondition(methodContext);

                // The query takes the subclass's department condition. It is narrowed to
                // profit-and-loss accounts only when the report is balance-sheet-only but the
                // condition passed in asks for occurrence amounts.
                if (this.RequiresNarrowKmkAttributeTypePL(methodContext, calculationCondition))
                {
                    zanCalcCondition.KmkAttributeType = KmkAttributeType.ProfitAndLossStatement;
                }

                return zanCalcCondition;
            }

            /// <summary>集計処理が「貸借対照表限定」かつ呼びだしCalculationConditionのCalcTypeが生金額であることを判定
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calculationCondition">集計条件</param>
            /// <returns>判定結果</returns>
            private bool RequiresNarrowKmkAttributeTypePL(BCTrialBalanceMonthlyMethodContext methodContext, BEAccCondition calculationCondition)
            {
                // Two CalcTypes are compared: the report's from the context and the one on the
                // condition passed in, which the builders set on their clones.
                if ((methodContext.Condition.CalcType == CalcType.TotalOnlyBalanceSheet && calculationCondition.CalcType == CalcType.Occur))
                {
                    return true;
                }

                return false;
            }

            /// <summary>専門の試算表クラスの集計マスタ 保持用コンテナクラスを作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns></returns>
            private SectoralTrialBalanceMonthlyCalcRelationMasterContainer CreateMasterContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The axis is built first. It is stored in the container together with company
                // data, past data, accounts, departments and department groups.
                List<BETrialBalanceAxis> axisList = this.GetAxis(methodContext);

                SectoralTrialBalanceMonthlyCalcRelationMasterContainer container = new SectoralTrialBalanceMonthlyCalcRelationMasterContainer();

                container.SetXComp(methodContext.XComp);
                container.SetPastMonthRangeCollection(methodContext.PastMonthRangeList);
                container.SetPastCompTermList(methodContext.PastCompTermList);
                container.SetKmkCollection(methodContext.KmkList);
                container.SetAxisList(axisList);
                container.SetBuList(methodContext.BuList);
                container.SetBuGroupList(methodContext.BuGroupList);

                return container;
            }

            /// <summary>集計軸情報を取得する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>集計軸リスト</returns>
            private List<BETrialBalanceAxis> GetAxis(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // The same axis request as GetAxis in the outer class, filled from the context.
                // Only the axis Target is returned, and its status is not checked.
                BETrialBalanceAxisCondition axisCondition = new BETrialBalanceAxisCondition();
                axisCondition.Header = methodContext.TrialBalanceHeader;
                axisCondition.LayoutList = methodContext.TrialBalanceLayoutList;
                axisCondition.EditList = methodContext.TrialBalanceEditList;
                axisCondition.ValuationOut = methodContext.ValuationOut;
                axisCondition.KmkList = methodContext.KmkList;
                axisCondition.KmkAttributeGroupList = methodContext.KmkAttributeGroupList;
                axisCondition.Comp = methodContext.XComp.Comp;
                axisCondition.Option = AxisOptionFlags.ExpandKmkAttributeGroup;

                if (methodContext.Condition.IsIgnoreEdit)
                {
                    axisCondition.Option |= AxisOptionFlags.IgnoreEdit;
                }

                BusinessEntityResult<List<BETrialBalanceAxis>> axisResult = BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(axisCondition);

                return axisResult.Target;
            }

            /// <summary>金額をセットし試算表月次行生成
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="masterContainer">専門の試算表クラスの集計マスタ 保持用コンテナクラス</param>
            /// <returns>金額をセットし試算表月次行</returns>
            private List<BETrialBalanceMonthly> CalcMonthlyMoney(BCTrialBalanceMonthlyMethodContext methodContext, SectoralTrialBalanceMonthlyCalcRelationMasterContainer masterContainer)
            {
                //科目行を生成するファクトリクラス
                SetMoneyKmkRowCreator kmkRowCreater =
                    new SetMoneyKmkRowCreator(
                        methodContext.Condition,
                        masterContainer,
                        methodContext.KmkZanDictionaryContainer,
                        methodContext.KmkBuZanDictionaryContainer,
                        methodContext.IntervalListForZanCalc);

                // The creator receives both the account and the department balance containers from
                // the context. Each account becomes one calculated row with columns up to the
                // stored last money column.
                return masterContainer.ConvertAllFromKmkList(kmk => kmkRowCreater.Execute(kmk, methodContext.LastMoneySetColumnNumber));
            }

            /// <summary>月次推移表ベースリスト生成
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="axisList">集計軸リスト</param>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <returns>月次推移表ベースリスト</returns>
            private List<BETrialBalanceMonthly> CreateTrialBalanceMonthlyBase(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceAxis> axisList, List<BETrialBalanceMonthly> calcMonthlyList)
            {
                // One row per axis entry: account rows, calculation rows, and a plain initial row
                // for every other kind.
                List<BETrialBalanceMonthly> monthlyBase = new List<BETrialBalanceMonthly>();

                axisList.ForEach(axis =>
                {
                    switch (axis.DisplayItemType)
                    {
                        case DisplayItemType.Kmk:
                            monthlyBase.Add(this.CreateKmkRow(methodContext, calcMonthlyList, axis));
                            break;
                        case DisplayItemType.Calc:
                            monthlyBase.Add(this.CreateCalcRow(methodContext, calcMonthlyList, axis, axisList));
                            break;
                        default:
                            monthlyBase.Add(this.CreateInitialTrialBalanceMonthly(axis));
                            break;
                    }
                });

                return monthlyBase;
            }

            /// <summary>不要な行を削除する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="trialBalanceMonthly">出力する月次推移表</param>
            /// <param name="axisList">集計軸リスト</param>
            protected virtual void RemoveTrialBalanceMonthly(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> trialBalanceMonthly, List<BETrialBalanceAxis> axisList)
            {
                // Axis entries under a Shrink edit row, or failing IsRemove, are pruned first.
                // Rows without a surviving axis entry are then dropped.
                axisList.RemoveAxis(this.CreateRemovePredicate(methodContext, trialBalanceMonthly));

                this.RemoveMonthly(axisList, trialBalanceMonthly, methodContext.CollationType);
            }

            /// <summary>生成済行ロック判定
            /// </summary>
            /// <param name="monthlyList">月別集計期間</param>
            private void SetLockRowItem(List<BETrialBalanceMonthly> monthlyList)
            {
                // Same lock handling as SetLockRowItem in the outer class, except that department
                // columns (BuList) are cleared together with items and total.
                List<int> componentRatioDivIdList = monthlyList.Select(monthly => monthly.ComponentRatioDivId).ToList();

                //マスタロックを考慮した上で項目内容を削除する行の判定
                monthlyList.ForEach(target =>
                {
                    switch (target.DisplayItemType)
                    {
                        case DisplayItemType.Kmk:
                            // Unlocked rows are left as they are. The return inside ForEach moves
                            // on to the next row.
                            if (!target.Lock)
                            {
                                return;//2重foreachのcontinue
                            }

                            target.ItemList = null;
                            target.BuList = null;
                            target.Total = null;
                            break;
                        case DisplayItemType.Calc:
                            if (!target.Lock)
                            {
                                return;//2重foreachのcontinue
                            }

                            target.ItemName = string.Empty;

                            // A locked calculation row keeps its amounts only when its LayoutId
                            // appears among the rows' ComponentRatioDivId values.
                            if (!componentRatioDivIdList.Contains(target.LayoutId))
                            {
                                target.ItemList = null;
                                target.BuList = null;
                                target.Total = null;
                            }
                            break;
                    }
                });
            }

            /// <summary>試算表月次結果を生成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="axisList">集計軸リスト（検索時の条件など、編集行をマージしたあと）</param>
            /// <param name="monthlyList">月次行リスト</param>
            /// <returns>試算表月次結果</returns>
            private BITrialBalanceMonthlyResult CreateTrialBalanceMonthlyResult(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceAxis> axisList, List<BETrialBalanceMonthly> monthlyList)
            {
                BITrialBalanceMonthlyResult result = new BITrialBalanceMonthlyResult();
                // Papers are handled in NecessaryPaperTypeList order. An unknown paper type
                // throws.
                result.LastMoneySetColumnNumber = methodContext.LastMoneySetColumnNumber;

                methodContext.NecessaryPaperTypeList.ForEach(paperType =>
                    {
                        List<BETrialBalanceAxis> selectedAxisList = axisList.FindAll(axis => axis.PaperType == paperType);

                        switch (paperType)
                        {
                            case PaperType.BSType01:
                                // FindPaper returns an empty list, not null, for a paper that was
                                // loaded but whose sheet was not requested.
                                result.BSList = this.FindPaper(methodContext, monthlyList, selectedAxisList, OutputSheetTypeFlags.BS);
                                break;
                            case PaperType.PLType01:
                                result.PLList = this.FindPaper(methodContext, monthlyList, selectedAxisList, OutputSheetTypeFlags.PL);
                                break;
                            case PaperType.CRType01:
                                result.CRList = this.FindPaper(methodContext, monthlyList, selectedAxisList, OutputSheetTypeFlags.CR);
                                break;
                            default:
                                throw new TormetoBCException("帳票区分が不正です。");
                        }
                    });

                return result;
            }

            /// <summary>月別残高算出条件 ＢＣ残高計算用条件クラスを作成
            /// </summary>
            /// <param name="beCondition">集計条件</param>
            /// <param name="intervalList">月別集計期間</param>
            /// <param name="calcWayForZanCalc">科目別、科目＋補助科目別</param>
            /// <returns>作成したBCの残高算出条件</returns>
            protected BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, List<PeriodDate> intervalList, CalcWayForZanCalc calcWayForZanCalc)
            {
                // TotalOnlyBalanceSheet is refused here. Every builder in this class clones the
                // condition and sets Occur or Balance before calling.
                if (beCondition.CalcType == CalcType.TotalOnlyBalanceSheet)
                {
                    throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
                }

                BEZanCalcCondition condition = new BEZanCalcCondition();

                // Date classing is on only for Balance. Occurrence amounts are always requested.
                // In-process amounts are added for Balance, or for Occur when monthly inventory is
                // on; Occur without monthly inventory asks for occurrence only.
                condition.IsDateClass = beCondition.CalcType == CalcType.Balance;

                condition.CalcTypes = CalcTypeForZanCalcFlags.Occur;
                if ((beCondition.CalcType == CalcType.Occur && beCondition.OtherCondition.IsMonthlyInventory) ||
                    beCondition.CalcType == CalcType.Balance)
                {
                    condition.CalcTypes |= CalcTypeForZanCalcFlags.InProcess;
                }

                condition.CalcWay = calcWayForZanCalc;
                condition.DataType = DataTypeForZanCalc.Budget;
                // The attribute type starts as AccountTitle, and CreateZanClacCondition may narrow
                // it afterwards. No department fields are set here; the caller assigns the
                // department condition.
                condition.KmkAttributeType = KmkAttributeType.AccountTitle;

                //BEZanCalcAndCalcInformation.IsUseBs,IsUsePl,（ﾙｰﾌﾟ用）StartDate はBC内で設定
                condition.IsOccurInOrder = false;
                // First and Last need a non-empty interval list, and give the overall query span.
                condition.CalcDateFrom = intervalList.First().DateFrom;
                condition.CalcDateTo = intervalList.Last().DateTo;

                condition.IntervalList.AddRange(intervalList);

                condition.JournalClassFrom = beCondition.JournalClassFrom;
                condition.JournalClassTo = beCondition.JournalClassTo;
                condition.ManageClassTypes = beCondition.ManageClassType;
                condition.IsInTax = beCondition.OtherCondition.IsInTax;

                //共通補助科目未対応
                condition.IsCommonHojo = false;
                condition.IsStamp = false;

                return condition;
            }

            /// <summary>科目の月次推移表集計結果を作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <returns>科目の月次推移表集計結果</returns>
            private BETrialBalanceMonthly CreateKmkRow(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> calcMonthlyList, BETrialBalanceAxis beAxis)
            {
                BETrialBalanceMonthly kmkRow = this.CreateInitialTrialBalanceMonthly(beAxis);    //返す試算表月次行

                // kmkRow.KmkId was copied from the axis account, so the calculated row is matched
                // through that ID.
                var calcMonthly = calcMonthlyList.Find(calculatedMonthly => calculatedMonthly.KmkId == kmkRow.KmkId);

                kmkRow.Lock = (beAxis.Kmk.KmkLockType == MasterLockType.CannotUse);

                var calcMonthlyItemList = (calcMonthly == null) ? null : calcMonthly.ItemList;
                // Columns run over the full interval count, so columns after the last money column
                // get 0.
                kmkRow.ItemList = this.CreateKmkRowItemList(calcMonthlyItemList, beAxis, methodContext.IntervalListForZanCalc.Count);
                #region 部門
                // The normal manager returns null here. CalculateManagerBu builds per-department
                // columns instead.
                kmkRow.BuList = this.CreateKmkRowMonthlyBuList(methodContext, calcMonthly, beAxis);
                #endregion 部門

                //集計
                if (beAxis.CalcWay == CalcWay.Kmk)
                {
                    //補助科目以下の単月残高を取得する
                    this.SetCombinationRow(kmkRow, calcMonthlyList, beAxis, methodContext.BuIdList);
                }

                return kmkRow;
            }

            /// <summary>仮の生成物月次推移表を作成する
            /// </summary>
            /// <param name="beAxis">集計軸</param>
            /// <returns>仮の生成物月次推移表</returns>
            private BETrialBalanceMonthly CreateInitialTrialBalanceMonthly(BETrialBalanceAxis beAxis)
            {
                // The initial row copies the axis identity that removal and paper matching rely
                // on. Only account and calculation rows get a Total item, and BuList starts as
                // null.
                return new BETrialBalanceMonthly
                {
                    LayoutId = beAxis.LayoutId,
                    ComponentRatioDivId = beAxis.ComponentRatioDivId,
                    DisplayItemType = beAxis.DisplayItemType,
                    PaperType = beAxis.PaperType,
                    InsertPositionKmkCode = beAxis.InsertPositionKmkCode,
                    OrderNumber = beAxis.OrderNumber,
                    Lock = false,
                    KmkId = (beAxis.DisplayItemType == DisplayItemType.Kmk) ? beAxis.Kmk.Id : 0,
                    BuList = null,
                    ItemName = (beAxis.DisplayItemType == DisplayItemType.Calc) ? beAxis.ItemName : string.Empty,
                    ItemList = new List<BETrialBalanceMonthlyItem>(),

                    //科目以外かつ計算以外の時はTotalはnullを設定
                    Total = (beAxis.DisplayItemType == DisplayItemType.Kmk
                            || beAxis.DisplayItemType == DisplayItemType.Calc) ? new BETrialBalanceMonthlyItem() : null,
                };
            }

            /// <summary>科目属性区分を取得する
            /// </summary>
            /// <param name="beKmk">科目</param>
            /// <returns>BCTrialBalanceMonthly.KmkAttType</returns>
            private BCTrialBalanceMonthly.KmkAttType CheckAttGroup(BEKmk beKmk)
            {
                // Asset wins when an account is in both the asset group and a liability or equity
                // group.
                if (beKmk.IsGroupType(KmkAttributeGroupType.Asset))
                {
                    return BCTrialBalanceMonthly.KmkAttType.Asset;
                }

                if (beKmk.IsGroupType(KmkAttributeGroupType.Liability) || beKmk.IsGroupType(KmkAttributeGroupType.Equity))
                {
                    return BCTrialBalanceMonthly.KmkAttType.LiabilityAndEquity;
                }

                return BCTrialBalanceMonthly.KmkAttType.Other;
            }

            /// <summary>月次推移表集計（科目行）の月別項目リストを作成する
            /// </summary>
            /// <param name="calcMonthlyItemList">月次集計科目別項目リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="intervalListCount">月別集計期間数</param>
            /// <returns>月次推移表集計（科目行）の月別項目リスト</returns>
            protected List<BETrialBalanceMonthlyItem> CreateKmkRowItemList(List<BETrialBalanceMonthlyItem> calcMonthlyItemList, BETrialBalanceAxis beAxis, int intervalListCount)
            {
                List<BETrialBalanceMonthlyItem> monthlyItemList = new List<BETrialBalanceMonthlyItem>();

                // Column numbers are 1-based and cover every interval.
                for (int count = 1; count <= intervalListCount; count++)
                {
                    BETrialBalanceMonthlyItem monthlyItem = new BETrialBalanceMonthlyItem();
                    monthlyItem.ColumnNumber = count;
                    monthlyItem.Money = this.CalcKmkRowMoney(calcMonthlyItemList, count, beAxis);
                    monthlyItemList.Add(monthlyItem);
                }

                return monthlyItemList;
            }

            /// <summary>指定の列番号に該当する月次集計科目別項目の金額を取得する
            /// </summary>
            /// <param name="calcMonthlyItemList">月次集計科目別項目リスト</param>
            /// <param name="columnNumber">列番号</param>
            /// <param name="beAxis">軸情報</param>
            /// <returns>月次推移表集計結果を月次推移表リストへ転換時に合算軸を考慮した際の金額</returns>
            private decimal CalcKmkRowMoney(List<BETrialBalanceMonthlyItem> calcMonthlyItemList, int columnNumber, BETrialBalanceAxis beAxis)
            {
                // A missing calculated row or column counts as 0. Otherwise the paper's amount
                // goes through MonthlyReportMergeAxisMoneyCalculator with the axis and the
                // account's side.
                if (calcMonthlyItemList == null)
                {
                    return 0;
                }

                var calcMonthlyItem = calcMonthlyItemList.Find(item => item.ColumnNumber == columnNumber);
                if (calcMonthlyItem == null)
                {
                    return 0;
                }

                return MonthlyReportMergeAxisMoneyCalculator.Execute(beAxis, beAxis.Kmk.DrCrMode, calcMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType));
            }

            /// <summary>月次の部門の集計結果を作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcMonthly">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <returns></returns>
            protected virtual List<BETrialBalanceMonthlyBu> CreateKmkRowMonthlyBuList(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceMonthly calcMonthly, BETrialBalanceAxis beAxis)
            {
                // Base version: no department columns. CalculateManagerBu overrides it.
                return null;
            }

            /// <summary>複合科目の金額を集計する（科目）
            /// </summary>
            /// <param name="kmkRow">月次推移表の科目行</param>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="buIdList">部門IDリスト</param>
            private void SetCombinationRow(BETrialBalanceMonthly kmkRow, List<BETrialBalanceMonthly> calcMonthlyList, BETrialBalanceAxis beAxis, List<int> buIdList)
            {
                // Each child with a calculated item list is added into the parent's items. When
                // either side has department columns, those are combined too, and a CannotUse
                // child locks the row.
                BCTrialBalanceMonthly.KmkAttType kmkAttType = this.CheckAttGroup(beAxis.Kmk);

                beAxis.ChildKmkList.ForEach(childKmk =>
                    {
                        BETrialBalanceMonthly childMonthly = calcMonthlyList.Find(item => item.KmkId == childKmk.Id);
                        if (childMonthly == null || childMonthly.ItemList == null)
                        {
                            return;//2重foreachのcontinue
                        }

                        this.SetCombinationRowItemList(kmkRow.ItemList, childMonthly.ItemList, kmkAttType, beAxis, childKmk.DrCrMode);

                        // BuList is created on demand, so a parent without department columns can
                        // still take them over from a child.
                        if (kmkRow.BuList != null || childMonthly.BuList != null)
                        {
                            if (kmkRow.BuList == null)
                            {
                                kmkRow.BuList = new List<BETrialBalanceMonthlyBu>();
                            }

                            this.SetCombinationRowBuItemList(buIdList, kmkRow, childMonthly, kmkAttType, beAxis, childKmk.DrCrMode);
                        }

                        if (kmkRow.Lock == false)
                        {
                            kmkRow.Lock = (childKmk.KmkLockType == MasterLockType.CannotUse);
                        }
                    });
            }

            /// <summary>集計方法＝補助科目を含めて加算の場合の該当科目以下の項目データを作成する
            /// </summary>
            /// <param name="itemList">月次推移表複合科目行リスト</param>
            /// <param name="childMonthlyItemList">月次集計科目別項目リスト</param>
            /// <param name="kmkAttType">科目属性区分</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="childKmkDrCrMode">子科目の伝票区分</param>
            private void SetCombinationRowItemList(List<BETrialBalanceMonthlyItem> itemList, List<BETrialBalanceMonthlyItem> childMonthlyItemList, BCTrialBalanceMonthly.KmkAttType kmkAttType, BETrialBalanceAxis beAxis, DrCrMode childKmkDrCrMode)
            {
                // Children add only into columns the parent already has. A child column with no
                // parent column is ignored.
                itemList.ForEach(item =>
                    {
                        BETrialBalanceMonthlyItem childItem = childMonthlyItemList.Find(childMonthlyItem => childMonthlyItem.ColumnNumber == item.ColumnNumber);
                        if (childItem == null)
                        {
                            return;
                        }

                        item.Money += this.CalcMonthlyMoneyToCombinationRow(childItem, kmkAttType, beAxis, childKmkDrCrMode);
                    });
            }

            /// <summary>集計方法＝補助科目を含めて加算の場合の該当科目以下の部門データを作成する
            /// </summary>
            /// <param name="buIdList">部門IDリスト</param>
            /// <param name="kmkMonthly">科目用月別月次推移表</param>
            /// <param name="childMonthly">科目以下用月別月次推移表</param>
            /// <param name="kmkAttType">科目属性区分</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="childKmkDrCrMode">子科目の伝票区分</param>
            private void SetCombinationRowBuItemList(List<int> buIdList, BETrialBalanceMonthly kmkMonthly, BETrialBalanceMonthly childMonthly, BCTrialBalanceMonthly.KmkAttType kmkAttType, BETrialBalanceAxis beAxis, DrCrMode childKmkDrCrMode)
            {
                // Department IDs from both rows are united, then put in buIdList order; IDs not in
                // buIdList are dropped. ToDictionary needs unique IDs in each list.
                HashSet<int> targetBuIdHashSet = new HashSet<int>(kmkMonthly.BuList.Select(monthly => monthly.Id).Union(childMonthly.BuList.Select(child => child.Id)));
                List<int> buIdHashSetList = buIdList.FindAll(buId => targetBuIdHashSet.Contains(buId));

                Dictionary<int, BETrialBalanceMonthlyBu> monthlyBuDict = kmkMonthly.BuList.ToDictionary(monthly => monthly.Id);
                Dictionary<int, BETrialBalanceMonthlyBu> childMonthlyBuDict = childMonthly.BuList.ToDictionary(monthly => monthly.Id);

                List<BETrialBalanceMonthlyBu> addKmkMonthlyBuList = new List<BETrialBalanceMonthlyBu>();

                // Per ID: when both have it, the child is added into the parent; when only the
                // child has it, a parent entry is created with the parent's column numbers and the
                // child is added; otherwise the parent's entry is kept. For example, parent {1,2},
                // child {2,3} and buIdList [3,1,2] give 3 (new), 1 (kept), 2 (summed).
                buIdHashSetList.ForEach(buId =>
                    {
                        BETrialBalanceMonthlyBu monthlyBu;
                        monthlyBuDict.TryGetValue(buId, out monthlyBu);

                        BETrialBalanceMonthlyBu childMonthlyBu;
                        childMonthlyBuDict.TryGetValue(buId, out childMonthlyBu);

                        if (monthlyBu != null && childMonthlyBu != null)
                        {
                            this.SetCombinationRowItemList(monthlyBu.ItemList, childMonthlyBu.ItemList, kmkAttType, beAxis, childKmkDrCrMode);
                            addKmkMonthlyBuList.Add(monthlyBu);
                        }
                        else if (childMonthlyBu != null)
                        {
                            BETrialBalanceMonthlyBu ownerMonthlyBu = new BETrialBalanceMonthlyBu { Id = buId, PaperType = beAxis.PaperType, ItemList = new List<BETrialBalanceMonthlyItem>() };
                            kmkMonthly.ItemList.ForEach(item => ownerMonthlyBu.ItemList.Add(new BETrialBalanceMonthlyItem { ColumnNumber = item.ColumnNumber }));
                            this.SetCombinationRowItemList(ownerMonthlyBu.ItemList, childMonthlyBu.ItemList, kmkAttType, beAxis, childKmkDrCrMode);
                            addKmkMonthlyBuList.Add(ownerMonthlyBu);
                        }
                        else
                        {
                            addKmkMonthlyBuList.Add(monthlyBu);
                        }
                    });

                // The parent's list is replaced, in buIdList order.
                kmkMonthly.BuList.Clear();
                kmkMonthly.BuList.AddRange(addKmkMonthlyBuList);
            }

            /// <summary>複合科目に加算する子科目の金額を算出する
            /// </summary>
            /// <param name="childMonthlyItem">子科目の月次集計項目</param>
            /// <param name="kmkAttType">科目属性区分</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="childKmkDrCrMode">子科目の伝票区分</param>
            /// <returns>加算する金額</returns>
            private decimal CalcMonthlyMoneyToCombinationRow(BETrialBalanceMonthlyItem childMonthlyItem, BCTrialBalanceMonthly.KmkAttType kmkAttType, BETrialBalanceAxis beAxis, DrCrMode childKmkDrCrMode)
            {
                // Negates when an asset child is on the credit side, a liability or equity child
                // is on the debit side, or, under Other, the child's side differs from the
                // parent's.
                if ((kmkAttType == BCTrialBalanceMonthly.KmkAttType.Asset && childKmkDrCrMode == DrCrMode.Cr)
                    || (kmkAttType == BCTrialBalanceMonthly.KmkAttType.LiabilityAndEquity && childKmkDrCrMode == DrCrMode.Dr)
                    || (kmkAttType == BCTrialBalanceMonthly.KmkAttType.Other && beAxis.Kmk.DrCrMode != childKmkDrCrMode))
                {
                    return decimal.Negate(childMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType));
                }

                return childMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType);
            }

            /// <summary>月次推移表集計（計算行）行を生成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="axisList">集計軸リスト</param>
            /// <returns>月次推移表集計（計算行）</returns>
            private BETrialBalanceMonthly CreateCalcRow(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> calcMonthlyList, BETrialBalanceAxis beAxis, List<BETrialBalanceAxis> axisList)
            {
                // A calculation row with no target accounts gets a null item list. With Is0Yen
                // off, a row whose targets have no money in items or department columns also gets
                // null.
                BETrialBalanceMonthly calcRow = this.CreateInitialTrialBalanceMonthly(beAxis);

                //該当科目決定
                List<BEKmk> kmkList = this.FindCalcTargetKmkList(methodContext, beAxis, calcMonthlyList, axisList);
                if (kmkList.Count == 0)
                {
                    calcRow.ItemList = null;
                    return calcRow;
                }

                this.SetCalcRow(methodContext, calcRow, calcMonthlyList, beAxis, kmkList);

                if (!methodContext.Is0Yen && !this.ExistsMoney(calcMonthlyList, kmkList))
                {
                    calcRow.ItemList = null;
                    return calcRow;
                }

                return calcRow;
            }

            /// <summary>月次推移表集計（計算行）の対象科目を取得する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <param name="axisList">集計軸リスト</param>
            /// <returns>月次推移表集計（計算行）に該当する科目リスト</returns>
            protected List<BEKmk> FindCalcTargetKmkList(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceAxis beAxis, List<BETrialBalanceMonthly> calcMonthlyList, List<BETrialBalanceAxis> axisList)
            {
                // Targets are limited to the available accounts: all accounts with Is0Yen on,
                // otherwise those that have a calculated account row.
                List<BEKmk> usedKmkList = FindAllAvailableKmk(methodContext, calcMonthlyList);

                switch (beAxis.CalcWay)
                {
                    case CalcWay.Account:
                        // Attribute-group axes take the available accounts that belong to any
                        // listed group.
                        return usedKmkList.FindAll(kmk => beAxis.GroupTypeList.Exists(groupType => kmk.IsGroupType(groupType)));
                    case CalcWay.Kmk:
                        {
                            // Sub-account axes collect the child IDs. For a child that is itself a
                            // sub-account row on the axis, that row's children are added as well.
                            // The set keeps each ID once.
                            HashSet<int> targetKmkIdHash = new HashSet<int>();
                            beAxis.ChildKmkList.ForEach(childKmk =>
                            {
                                targetKmkIdHash.Add(childKmk.Id);

                                //集計軸にcalcが補助科目とすでに存在していて補助科目を含めてなら集計軸にある子科目も集計する
                                BETrialBalanceAxis containdAxisChild = axisList.Find(axisChild =>
                                    axisChild.DisplayItemType == DisplayItemType.Kmk
                                    && axisChild.CalcWay == CalcWay.Kmk
                                    && axisChild.Kmk.Id == childKmk.Id);

                                if (containdAxisChild != null && containdAxisChild.ChildKmkList != null)
                                {
                                    containdAxisChild.ChildKmkList.ForEach(axisChildKmk => targetKmkIdHash.Add(axisChildKmk.Id));
                                }
                            });

                            List<BEKmk> targetKmkList = new List<BEKmk>();
                            // IDs without an available account are dropped.
                            targetKmkIdHash.ToList().ForEach(targetId =>
                            {
                                BEKmk targetKmk = usedKmkList.Find(
                                    kmk => kmk.Id == targetId);

                                if (targetKmk != null)
                                {
                                    targetKmkList.Add(targetKmk);
                                }
                            });
                            return targetKmkList;
                        }
                    default:
                        throw new TormetoBCException("集計軸の計算方法が不正です。");
                }
            }

            /// <summary>listから、条件指示の科目を全て取得する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <returns>条件指示の科目の科目リスト</returns>
            private List<BEKmk> FindAllAvailableKmk(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> calcMonthlyList)
            {
                //０円分を印刷するならば科目にはない科目群も持ってくる
                if (methodContext.Is0Yen)
                {
                    // With Is0Yen on, the full account list is returned, including accounts that
                    // have no balances.
                    return methodContext.KmkList;
                }

                return methodContext.KmkList.FindAll(kmk => calcMonthlyList.Exists(calcMonthly => calcMonthly.DisplayItemType == DisplayItemType.Kmk && calcMonthly.KmkId == kmk.Id));
            }

            /// <summary>月次推移表集計（計算行）の金額を算出する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcRow">捜査対象のBETrialBalanceMonthly</param>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="kmkList">科目リスト</param>
            private void SetCalcRow(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceMonthly calcRow, List<BETrialBalanceMonthly> calcMonthlyList, BETrialBalanceAxis beAxis, List<BEKmk> kmkList)
            {
                // For each target account, the signed monthly amounts and the department amounts
                // are added into the row. The lock is set once any account locks it.
                kmkList.ForEach(beKmk =>
                {
                    var calcMonthly = calcMonthlyList.Find(monthly => monthly.KmkId == beKmk.Id);

                    this.SetCalcRowMonthlyItem(calcRow.ItemList, calcMonthly.ItemList, beAxis, beKmk.DrCrMode, methodContext.IntervalListForZanCalc.Count);
                    this.SetCalcRowMonthlyBu(methodContext, calcRow, calcMonthly, beAxis, beKmk.DrCrMode);

                    if (!calcRow.Lock)
                    {
                        calcRow.Lock = this.LocksCalcRow(calcMonthly, beKmk, methodContext.Is0Yen);
                    }
                });
            }

            /// <summary>月次推移表集計（計算行）のロックをかける
            /// </summary>
            /// <param name="calcMonthly">月次集計結果</param>
            /// <param name="beKmk">科目情報</param>
            /// <param name="is0Yen">TRUE：０円分出力</param>
            /// <returns>TRUE：ロックあり</returns>
            private bool LocksCalcRow(BETrialBalanceMonthly calcMonthly, BEKmk beKmk, bool is0Yen)
            {
                // CannotUse accounts lock the row when Is0Yen is on. With Is0Yen off they lock it
                // only when their calculated row has money in items or department columns.
                if (beKmk.KmkLockType != MasterLockType.CannotUse)
                {
                    return false;
                }

                if (is0Yen)
                {
                    return true;
                }

                return calcMonthly.ExistsMoneyWithBuList();
            }

            /// <summary>指定の列番号に該当する月次集計科目別項目の金額を取得する
            /// </summary>
            /// <param name="itemList">月次集計科目別項目リスト</param>
            /// <param name="columnNumber">列番号</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="kmkDrCrMode">科目の伝票区分</param>
            /// <returns>金額</returns>
            private decimal CalcMonthlyMoneyToCalcRow(List<BETrialBalanceMonthlyItem> itemList, int columnNumber, BETrialBalanceAxis beAxis, DrCrMode kmkDrCrMode)
            {
                // A missing list or column gives 0. The amount is negated when the axis side and
                // the account side differ: a credit account of 80 under a debit axis adds -80.
                if (itemList == null || itemList.Count == 0)
                {
                    return 0;
                }

                var calcMonthlyItem = itemList.Find(item => item.ColumnNumber == columnNumber);
                if (calcMonthlyItem == null)
                {
                    return 0;
                }

                //合算軸考慮前の金額
                decimal money = calcMonthlyItem.GetBeforeMergeAxisMoney(beAxis.PaperType);

                //入力された集計軸の伝票区分 != 科目情報の伝票区分 の時はマイナスにする
                return beAxis.DrCrMode != kmkDrCrMode ? decimal.Negate(money) : money;
            }

            /// <summary>月次推移表集計（計算行）の月別項目リストを作成する
            /// </summary>
            /// <param name="monthlyItemList">月次集計科目別項目リスト</param>
            /// <param name="calcMonthlyItemList">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="kmkDrCrMode">科目の伝票区分</param>
            /// <param name="intervalCount">月別集計期間数</param>
            protected void SetCalcRowMonthlyItem(List<BETrialBalanceMonthlyItem> monthlyItemList, List<BETrialBalanceMonthlyItem> calcMonthlyItemList, BETrialBalanceAxis beAxis, DrCrMode kmkDrCrMode, int intervalCount)
            {
                // Columns missing from the row are created with the amount, and existing ones are
                // added to, so several accounts accumulate into the same column.
                for (int count = 1; count <= intervalCount; count++)
                {
                    decimal money = this.CalcMonthlyMoneyToCalcRow(calcMonthlyItemList, count, beAxis, kmkDrCrMode);

                    BETrialBalanceMonthlyItem monthlyItem = monthlyItemList.Find(item => item.ColumnNumber == count);

                    if (monthlyItem == null)
                    {
                        BETrialBalanceMonthlyItem item = new BETrialBalanceMonthlyItem { ColumnNumber = count, Money = money };
                        monthlyItemList.Add(item);
                    }
                    else
                    {
                        monthlyItem.Money += money;
                    }
                }
            }

            /// <summary>月次推移表集計（計算行）の部門別項目リストを作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcRow">月次推移表計算行</param>
            /// <param name="calcMonthly">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="kmkDrCrMode">科目の伝票区分</param>
            protected virtual void SetCalcRowMonthlyBu(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceMonthly calcRow, BETrialBalanceMonthly calcMonthly, BETrialBalanceAxis beAxis, DrCrMode kmkDrCrMode)
            {
            }

            /// <summary>科目もしくは補助科目に金額があるか
            /// </summary>
            /// <param name="calcMonthlyList">月次集計結果リスト</param>
            /// <param name="targetKmkList">指定科目リスト</param>
            /// <returns>true/false</returns>
            private bool ExistsMoney(List<BETrialBalanceMonthly> calcMonthlyList, List<BEKmk> targetKmkList)
            {
                // True when any target account's calculated row has money in items or department
                // columns.
                return targetKmkList.Exists(beKmk => calcMonthlyList.Find(monthly => monthly.KmkId == beKmk.Id).ExistsMoneyWithBuList());
            }

            /// <summary>不要な月次推移表行を削除する条件を生成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="monthlyList">月次集計結果リスト</param>
            /// <returns>不要な月次推移表行を削除する条件</returns>
            private Predicate<BETrialBalanceAxis> CreateRemovePredicate(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> monthlyList)
            {
                // The shrink check runs first, then removal by row kind. Either one removes the
                // axis entry.
                return beAxis => this.IsShrink(methodContext, beAxis) || this.IsRemove(methodContext, beAxis, monthlyList);
            }

            /// <summary>縮約かどうか
            /// </summary>
            /// <param name="methodContext">BCの引数を格納するクラス</param>
            /// <param name="beAxis">判定する集計軸</param>
            /// <returns>縮約ならtrue</returns>
            private bool IsShrink(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceAxis beAxis)
            {
                // The shrink set is rebuilt from the edit rows on every call, which means once per
                // axis entry.
                HashSet<int> shirinkHashSet = new HashSet<int>();
                methodContext.TrialBalanceEditList.ForEach(edit =>
                {
                    if (edit.DisplayItemType == DisplayItemType.Shrink)
                    {
                        shirinkHashSet.Add(edit.TrialBalanceLayoutId);
                    }
                });

                // Only entries with a non-zero parent whose layout is a Shrink edit row count as
                // shrunk.
                return beAxis != null && beAxis.ParentId != 0 && shirinkHashSet.Contains(beAxis.ParentId);
            }

            /// <summary>削除かどうか
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="beAxis">破棄するか判定材料</param>
            /// <param name="monthlyList">月次推移表用金額データ</param>
            /// <returns></returns>
            private bool IsRemove(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceAxis beAxis, List<BETrialBalanceMonthly> monthlyList)
            {
                BETrialBalanceMonthly monthly = null;

                // Account and calculation rows are never removed with Is0Yen on. Blank rows go
                // when they are deletable, and other kinds stay.
                switch (beAxis.DisplayItemType)
                {
                    case DisplayItemType.Kmk:
                        monthly = this.FindMonthlyKmkRow(beAxis, monthlyList);
                        return !methodContext.Is0Yen && this.IsRemoveKmk(beAxis, monthly);
                    case DisplayItemType.Calc:
                        monthly = this.FindMonthlyCalculationRow(beAxis, monthlyList, methodContext.CollationType);
                        return !methodContext.Is0Yen && this.IsRemoveCalculation(monthly);
                    case DisplayItemType.Blank:
                        return beAxis.Deletable;
                    default:
                        return false;
                }
            }

            /// <summary>月次推移表の科目行を検索
            /// </summary>
            /// <param name="beAxis">集計軸</param>
            /// <param name="monthlyList">月次集計結果リスト</param>
            /// <returns></returns>
            private BETrialBalanceMonthly FindMonthlyKmkRow(BETrialBalanceAxis beAxis, List<BETrialBalanceMonthly> monthlyList)
            {
                // Matched by layout ID and account ID, as in the outer IsRemove.
                return monthlyList.Find(monthly => monthly.LayoutId == beAxis.LayoutId
                                                   && monthly.KmkId == beAxis.Kmk.Id);
            }

            /// <summary>削除判定系
            /// </summary>
            /// <param name="beAxis">集計軸</param>
            /// <param name="monthly">月次集計結果</param>
            /// <returns>TRUE：削除OK</returns>
            protected virtual bool IsRemoveKmk(BETrialBalanceAxis beAxis, BETrialBalanceMonthly monthly)
            {
                // An account row can be removed when neither its items nor its department columns
                // carry money.
                return !monthly.ExistsMoneyWithBuList();
            }

            /// <summary>月次推移表の計算行を検索
            /// </summary>
            /// <param name="beAxis">集計軸</param>
            /// <param name="monthlyList">月次集計結果リスト</param>
            /// <param name="collationType">照合順序</param>
            /// <returns>対象の月次集計計算行</returns>
            private BETrialBalanceMonthly FindMonthlyCalculationRow(BETrialBalanceAxis beAxis, List<BETrialBalanceMonthly> monthlyList, DatabaseCollationType collationType)
            {
                // Calculation rows carry no account ID, so they are matched by layout, order
                // number, and insertion-position code under the collation.
                return monthlyList.Find(monthly => monthly.LayoutId == beAxis.LayoutId
                                                    && monthly.OrderNumber == beAxis.OrderNumber
                                                    && StringTool.Equals(monthly.InsertPositionKmkCode, beAxis.InsertPositionKmkCode, collationType)
                );
            }

            /// <summary>月次推移表計算行が削除するかどうかを判定する
            /// </summary>
            /// <param name="monthly">月次推移表計算行</param>
            private bool IsRemoveCalculation(BETrialBalanceMonthly monthly)
            {
                // An unlocked calculation row goes when its item list is null or empty. A locked
                // one stays so SetLockRowItem can blank it.
                return monthly.Lock == false && (monthly.ItemList == null || monthly.ItemList.Count == 0);
            }

            /// <summary>月次集計結果リストから不要な月次推移表を削除する
            /// </summary>
            /// <param name="axisList">集計軸リスト</param>
            /// <param name="monthlyList">月次集計結果リスト</param>
            /// <param name="collationType">照合順序</param>
            private void RemoveMonthly(List<BETrialBalanceAxis> axisList, List<BETrialBalanceMonthly> monthlyList, DatabaseCollationType collationType)
            {
                monthlyList.RemoveAll(monthly =>
                {
                    //計算行　&& マスタロック非ロック && 計算行のItemListがnull
                    if (monthly.DisplayItemType == DisplayItemType.Calc
                        && monthly.Lock == false
                        && monthly.ItemList == null)
                    {
                        return true;
                    }

                    // 科目行は科目ID、それ以外は挿入位置科目コードで対応させる
                    return !axisList.Exists(axis => axis.LayoutId == monthly.LayoutId
                                        && axis.OrderNumber == monthly.OrderNumber
                                        && (axis.DisplayItemType == DisplayItemType.Kmk
                                            ? monthly.KmkId == axis.Kmk.Id
                                            : StringTool.Equals(monthly.InsertPositionKmkCode, axis.InsertPositionKmkCode, collationType)
                                        )
                    );
                });
            }

            /// <summary>指定された帳票用紙区分と合致する月次推移表月次行を抽出
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="monthlyList">月次集計結果リスト</param>
            /// <param name="selectedAxisList">選択した集計軸リスト</param>
            /// <param name="outputSheetTypeFlags">出力する試算表種類</param>
            /// <returns>抽出された月次集計結果リスト</returns>
            private List<BETrialBalanceMonthly> FindPaper(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> monthlyList, List<BETrialBalanceAxis> selectedAxisList, OutputSheetTypeFlags outputSheetTypeFlags)
            {
                // Returns an empty list when the requested flags do not include this sheet.
                // Otherwise returns the rows whose layout belongs to this paper's axis entries.
                if ((methodContext.OutputSheetTypeFlags & outputSheetTypeFlags) == 0)
                {
                    return new List<BETrialBalanceMonthly>();
                }

                return monthlyList.FindAll(monthly => selectedAxisList.Exists(selectedAxis => selectedAxis.LayoutId == monthly.LayoutId));
            }
            #endregion Method
        }

        /// <summary>通常ケース用の集計処理管理クラス
        /// </summary>
        private class CalculateManagerNormal : CalculateManager
        {
            #region Method
            /// <summary>部門の指定を生成する
            /// </summary>
            /// <returns>作成した部門条件</returns>
            protected override BuCondition CreateBuCondition(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Copies the department ID and group flag from the condition. For a group it looks
                // up the loaded group by ID; BuGroup stays null when no group list was loaded or
                // the ID is not found.
                BuCondition buCondition = new BuCondition();
                buCondition.BuId = methodContext.Condition.BuCondition.BuId;
                buCondition.IsGroup = methodContext.Condition.BuCondition.IsGroup;
                if (methodContext.Condition.BuCondition.IsGroup && methodContext.BuGroupList != null)
                {
                    buCondition.BuGroup = methodContext.BuGroupList.Find(buGroup => buGroup.Id == buCondition.BuId);
                }

                return buCondition;
            }

            /// <summary>最終設定対象月列番号セットする
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            protected override void SetLastMoneySetColumnNumber(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Uses the context's normal rule for the last column with money.
                methodContext.SetLastMoneySetColumnNumberNormal();
            }

            /// <summary>帳票の構成比をセットする
            /// </summary>
            /// <param name="biTrialBalanceMonthlyResult">月中集計結果</param>
            /// <param name="calcType">残高集計結果</param>
            protected override void SetRatio(BITrialBalanceMonthlyResult biTrialBalanceMonthlyResult, CalcType calcType)
            {
                // Calls CalculateRatio without the extra true argument that the department manager
                // passes.
                BETrialBalanceMonthlyExtension.CalculateRatio(biTrialBalanceMonthlyResult, calcType);
            }
            #endregion Method
        }

        /// <summary>部門用の集計処理管理クラス
        /// </summary>
        private class CalculateManagerBu : CalculateManager
        {
            #region Method
            /// <summary>残高リストをセットする
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>インスタンスで作成したBusinessResult</returns>
            protected override BusinessResult SetZanCalcMonthly(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Account balances come first through the base class, which uses its own private
                // builders. Per-department balances are then fetched with CalcWayForZanCalc.Bu and
                // stored separately on the context.
                BusinessResult zanCalcResult = base.SetZanCalcMonthly(methodContext);
                if (zanCalcResult.Status == BusinessStatus.Error)
                {
                    return zanCalcResult;
                }

                // The per-department balances are fetched the same way, storing the container
                // once the build succeeds.
                ZanDictionaryContainer buZanDictContainer = this.GetZanDictionaryContainer(methodContext);
                // Only a completed container is stored. In either case its result is returned, and
                // Calculate stops on an error.
                if (buZanDictContainer.BusinessResult.Status == BusinessStatus.Completed)
                {
                    methodContext.SetKmkBuZanDictionaryContainer(buZanDictContainer);
                }

                return buZanDictContainer.BusinessResult;
            }

            /// <summary>残高を取得する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>残高</returns>
            private ZanDictionaryContainer GetZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Same three-way dispatch as the base class, but each builder asks for balances
                // split by department.
                ZanDictionaryContainer returnValue = null;

                switch (methodContext.Condition.CalcType)
                {
                    case CalcType.Occur:
                        returnValue = this.GetOccurKmkBuZanDictionaryContainer(methodContext);
                        break;
                    case CalcType.Balance:
                        returnValue = this.GetTotalKmkBuZanDictionaryContainer(methodContext);
                        break;
                    case CalcType.TotalOnlyBalanceSheet:
                        returnValue = this.GetBSTotalKmkBuZanDictionaryContainer(methodContext);
                        break;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
                }

                return returnValue;
            }

            /// <summary>生金額用部門月度残高取得_科目
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>生金額</returns>
            private ZanDictionaryContainer GetOccurKmkBuZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                BEAccCondition kmkAccCondition = methodContext.Condition.Clone();
                kmkAccCondition.CalcType = CalcType.Occur;

                // Occurrence balances per department, placed in the occurrence slot.
                var zanResult = methodContext.CalcMonthlyZan(this.CreateZanClacCondition(kmkAccCondition, methodContext, CalcWayForZanCalc.Bu));

                if (zanResult.Status == BusinessStatus.Error)
                {
                    return new ZanDictionaryContainer(zanResult);
                }

                ZanDictionaryContainer container = new ZanDictionaryContainer(methodContext.Condition.CalcType, zanResult.Target, null, methodContext.IntervalListForZanCalc, methodContext.KmkList);

                // When totalling by group, the container adjusts its per-department dictionary to
                // the loaded groups.
                if (methodContext.Condition.BuCalcType == BuCalcType.Group)
                {
                    container.AdjustKmkBuGroupZanCalcDictionary(methodContext.BuGroupList);
                }

                return container;
            }

            /// <summary>累計金額用部門月度残高取得_科目
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>累計金額</returns>
            private ZanDictionaryContainer GetTotalKmkBuZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                BEAccCondition kmkAccCondition = methodContext.Condition.Clone();
                kmkAccCondition.CalcType = CalcType.Balance;

                // Cumulative balances per department, placed in the cumulative slot and adjusted
                // for groups the same way.
                var zanResult = methodContext.CalcMonthlyZan(this.CreateZanClacCondition(kmkAccCondition, methodContext, CalcWayForZanCalc.Bu));

                if (zanResult.Status == BusinessStatus.Error)
                {
                    return new ZanDictionaryContainer(zanResult);
                }

                ZanDictionaryContainer container = new ZanDictionaryContainer(methodContext.Condition.CalcType, null, zanResult.Target, methodContext.IntervalListForZanCalc, methodContext.KmkList);

                if (methodContext.Condition.BuCalcType == BuCalcType.Group)
                {
                    container.AdjustKmkBuGroupZanCalcDictionary(methodContext.BuGroupList);
                }
                return container;
            }

            /// <summary>累計金額用部門月度残高取得_科目_貸借対照表限定
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <returns>累計金額</returns>
            private ZanDictionaryContainer GetBSTotalKmkBuZanDictionaryContainer(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                BEAccCondition kmkAccCondition = methodContext.Condition.Clone();
                kmkAccCondition.CalcType = CalcType.Balance;
                kmkAccCondition.JournalClassFrom = JournalClass.Tekiyo;
                kmkAccCondition.JournalClassTo = JournalClass.IkatsuJogeKaisha;

                // Balance-sheet-only mode per department: cumulative balances for the fixed
                // journal class range, stored in both slots.
                var zanResult = methodContext.CalcMonthlyZan(this.CreateZanClacCondition(kmkAccCondition, methodContext, CalcWayForZanCalc.Bu));

                if (zanResult.Status == BusinessStatus.Error)
                {
                    return new ZanDictionaryContainer(zanResult);
                }

                ZanDictionaryContainer container = new ZanDictionaryContainer(methodContext.Condition.CalcType, zanResult.Target, zanResult.Target, methodContext.IntervalListForZanCalc, methodContext.KmkList);

                if (methodContext.Condition.BuCalcType == BuCalcType.Group)
                {
                    container.AdjustKmkBuGroupZanCalcDictionary(methodContext.BuGroupList);
                }

                return container;
            }

            /// <summary>部門の指定を生成する
            /// </summary>
            /// <returns>作成した部門条件</returns>
            protected override BuCondition CreateBuCondition(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // An empty department condition is put on every query of this manager, both the
                // account totals and the per-department balances.
                return new BuCondition();
            }

            /// <summary>最終設定対象月列番号セットする
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            protected override void SetLastMoneySetColumnNumber(BCTrialBalanceMonthlyMethodContext methodContext)
            {
                // Uses the context's department rule for the last column with money.
                methodContext.SetLastMoneySetColumnNumberBu();
            }

            /// <summary>月次の部門の集計結果を作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcMonthly">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <returns></returns>
            protected override List<BETrialBalanceMonthlyBu> CreateKmkRowMonthlyBuList(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceMonthly calcMonthly, BETrialBalanceAxis beAxis)
            {
                // With Is0Yen off, a missing calculated row or department list gives an empty
                // list, and a department is kept only when it has money on this paper. With Is0Yen
                // on, every department of the calculated row is kept.
                if (!methodContext.Is0Yen)
                {
                    if (calcMonthly == null || calcMonthly.BuList == null)
                    {
                        return new List<BETrialBalanceMonthlyBu>();
                    }
                }

                List<BETrialBalanceMonthlyBu> monthlyBuList = new List<BETrialBalanceMonthlyBu>();
                calcMonthly.BuList.ForEach(monthlyBu =>
                {
                    //０円を出力しないかつ月度データが存在しない場合は作成しない
                    if (methodContext.Is0Yen || this.ExistsMoney(monthlyBu, beAxis.PaperType))
                    {
                        // Each kept department gets a full set of columns, computed the same way
                        // as the account row's own columns.
                        monthlyBuList.Add(this.CreateKmkRowMonthlyBu(monthlyBu.Id, monthlyBu, beAxis, methodContext.IntervalListForZanCalc.Count));
                    }
                });

                return monthlyBuList;
            }

            /// <summary>金額が存在するか
            /// </summary>
            /// <param name="monthlyBu">部門集計結果</param>
            /// <param name="paperType">用紙区分</param>
            /// <returns></returns>
            private bool ExistsMoney(BETrialBalanceMonthlyBu monthlyBu, PaperType paperType)
            {
                // A null department or a null item list counts as no money.
                if (monthlyBu == null || monthlyBu.ItemList == null)
                {
                    return false;
                }

                return monthlyBu.ItemList.Exists(item => item.ExistsMoney(paperType));
            }

            /// <summary>科目用月次項目結果を作成する
            /// </summary>
            /// <param name="id">部門ID or グループＩＤ</param>
            /// <param name="monthlyBu">部門集計結果</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="intervalListCount">月別集計期間数</param>
            /// <returns></returns>
            private BETrialBalanceMonthlyBu CreateKmkRowMonthlyBu(int id, BETrialBalanceMonthlyBu monthlyBu, BETrialBalanceAxis beAxis, int intervalListCount)
            {
                // The ID is a department ID or a group ID, depending on BuCalcType.
                BETrialBalanceMonthlyBu returnMonthlyBu = new BETrialBalanceMonthlyBu { Id = id, PaperType = beAxis.PaperType };
                var monthlyBuItemList = (monthlyBu == null) ? null : monthlyBu.ItemList;
                returnMonthlyBu.ItemList = this.CreateKmkRowItemList(monthlyBuItemList, beAxis, intervalListCount);
                return returnMonthlyBu;
            }

            /// <summary>月次推移表集計（計算行）の部門別項目リストを作成する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="calcRow">月次推移表計算行</param>
            /// <param name="calcMonthly">月次集計結果リスト</param>
            /// <param name="beAxis">集計軸</param>
            /// <param name="kmkDrCrMode">科目の伝票区分</param>
            protected override void SetCalcRowMonthlyBu(BCTrialBalanceMonthlyMethodContext methodContext, BETrialBalanceMonthly calcRow, BETrialBalanceMonthly calcMonthly, BETrialBalanceAxis beAxis, DrCrMode kmkDrCrMode)
            {
                // BuList is created on first use, so departments from several accounts accumulate
                // into one list.
                if (calcRow.BuList == null)
                {
                    calcRow.BuList = new List<BETrialBalanceMonthlyBu>();
                }

                if (!methodContext.Is0Yen)
                {
                    if (calcMonthly.BuList == null)
                    {
                        return;
                    }
                }

                calcMonthly.BuList.ForEach(monthlyBu =>
                {
                    // Each department of the account is matched by ID in the row. Unmatched ones
                    // are appended, so the list follows the order in which departments first
                    // appear.
                    BETrialBalanceMonthlyBu targetCalcRowMonthlyBu = calcRow.BuList.Find(item => item.Id == monthlyBu.Id);
                    if (targetCalcRowMonthlyBu == null)
                    {
                        targetCalcRowMonthlyBu = new BETrialBalanceMonthlyBu { Id = monthlyBu.Id, PaperType = beAxis.PaperType, ItemList = new List<BETrialBalanceMonthlyItem>() };
                        calcRow.BuList.Add(targetCalcRowMonthlyBu);
                    }

                    var calcMonthlyItemList = (monthlyBu == null) ? null : monthlyBu.ItemList;
                    this.SetCalcRowMonthlyItem(targetCalcRowMonthlyBu.ItemList, calcMonthlyItemList, beAxis, kmkDrCrMode, methodContext.IntervalListForZanCalc.Count);
                });
            }

            /// <summary>不要な行を削除する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="trialBalanceMonthly">出力する月次推移表</param>
            /// <param name="axisList">集計軸リスト</param>
            protected override void RemoveTrialBalanceMonthly(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> trialBalanceMonthly, List<BETrialBalanceAxis> axisList)
            {
                // After the shared removal, department columns without money are dropped, unless
                // Is0Yen is on.
                base.RemoveTrialBalanceMonthly(methodContext, trialBalanceMonthly, axisList);

                this.RemoveMonthlyBu(methodContext, trialBalanceMonthly);
            }

            /// <summary>不要な部門行を削除する
            /// </summary>
            /// <param name="methodContext">コンテキストを格納</param>
            /// <param name="monthlyList">月次集計結果リスト</param>
            private void RemoveMonthlyBu(BCTrialBalanceMonthlyMethodContext methodContext, List<BETrialBalanceMonthly> monthlyList)
            {
                if (methodContext.Is0Yen)
                {
                    return;
                }

                monthlyList.ForEach(monthly =>
                {
                    if (monthly.BuList == null)
                    {
                        return;
                    }

                    // Department entries with no money for the row's paper type are removed.
                    monthly.BuList.RemoveAll(monthlyBu => this.RemovesTrialBalanceMonthlyBu(monthlyBu, monthly.PaperType));
                });
            }

            /// <summary>月次推移表計算行に対応する集計軸を検索する
            /// </summary>
            /// <param name="axisList">集計軸リスト</param>
            /// <param name="calcRow">月次推移表計算行</param>
            /// <param name="collationType">照合順序</param>
            /// <returns></returns>
            private BETrialBalanceAxis FindAxisCalculationRow(List<BETrialBalanceAxis> axisList, BETrialBalanceMonthly calcRow, DatabaseCollationType collationType)
            {
                return axisList.Find(beAxis => beAxis.LayoutId == calcRow.LayoutId
                                                && beAxis.OrderNumber == calcRow.OrderNumber
                                                && StringTool.Equals(beAxis.InsertPositionKmkCode, calcRow.InsertPositionKmkCode, collationType)
                );
            }

            /// <summary>削除するかどうかを判定する
            /// </summary>
            /// <param name="monthlyBu">月次集計結果（部門）</param>
            /// <param name="paperType">用紙区分</param>
            private bool RemovesTrialBalanceMonthlyBu(BETrialBalanceMonthlyBu monthlyBu, PaperType paperType)
            {
                return !monthlyBu.ExistsMoney(paperType);
            }

            /// <summary>帳票の構成比をセットする
            /// </summary>
            /// <param name="biTrialBalanceMonthlyResult">月中集計結果</param>
            /// <param name="calcType">残高集計結果</param>
            protected override void SetRatio(BITrialBalanceMonthlyResult biTrialBalanceMonthlyResult, CalcType calcType)
            {
                // Passes true as the extra argument to CalculateRatio.
                BETrialBalanceMonthlyExtension.CalculateRatio(biTrialBalanceMonthlyResult, calcType, true);
            }
            #endregion Method
        }

        /// <summary>科目の月次用BE生成クラス
        /// </summary>
        private class SetMoneyKmkRowCreator
        {
            #region Field
            /// <summary>集計条件
            /// </summary>
            private readonly BEAccCondition m_Condition;

            /// <summary>専門の月次推移表集計結果マスタ 保持用コンテナクラス
            /// </summary>
            private readonly SectoralTrialBalanceMonthlyCalcRelationMasterContainer m_MasterContainer;

            /// <summary>月次推移表 残高集計結果科目生金額用
            /// </summary>
            private readonly MonthlyReportMoneyCalculator m_KmkOccurMoneyCalculator;

            /// <summary>月次推移表 残高集計結果科目累計金額用
            /// </summary>
            private readonly MonthlyReportMoneyCalculator m_KmkTotalMoneyCalculator;

            /// <summary>月次推移表 残高集計結果科目生金額用（部門）
            /// </summary>
            private readonly MonthlyReportMoneyCalculator m_KmkBuOccurMoneyCalculator;

            /// <summary>月次推移表 残高集計結果科目累計金額用（部門）
            /// </summary>
            private readonly MonthlyReportMoneyCalculator m_KmkBuTotalMoneyCalculator;
            #endregion Field

            #region Method
            /// <summary>コンストラクタ
            /// </summary>
            /// <param name="condition">集計条件</param>
            /// <param name="masterContainer">専門の試算表クラスの集計マスタ 保持用コンテナクラス</param>
            /// <param name="kmkZanDictContainer">科目残高集計結果保持 DICTIONARY</param>
            /// <param name="kmkBuZanDictContainer">科目部門残高集計結果保持 DICTIONARY</param>
            /// <param name="intervalList">月別集計期間のList</param>
            public SetMoneyKmkRowCreator(
                BEAccCondition condition,
                SectoralTrialBalanceMonthlyCalcRelationMasterContainer masterContainer,
                ZanDictionaryContainer kmkZanDictContainer,
                ZanDictionaryContainer kmkBuZanDictContainer,
                List<PeriodDate> intervalList)
            {
                // Both containers must be non-null, even when one holds no dictionaries.
                // Calculators are created only for the dictionaries that exist.
                if (kmkZanDictContainer == null || kmkBuZanDictContainer == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException("残高");
                }

                m_Condition = condition;
                m_MasterContainer = masterContainer;

                // 月度別残高集計結果生金額用
                BEAccCondition kmkOccurCondition = condition.Clone();
                // Occurrence calculators get a clone with CalcType Occur, and cumulative ones a
                // clone with Balance, so each reads its dictionary in its own mode.
                kmkOccurCondition.CalcType = CalcType.Occur;

                if (kmkZanDictContainer.OccurZanDictionary != null)
                {
                    m_KmkOccurMoneyCalculator =
                       new MonthlyReportMoneyCalculator(kmkZanDictContainer.OccurZanDictionary, kmkOccurCondition, masterContainer, intervalList);
                }

                // 月度別残高集計結果生金額用（部門）
                if (kmkBuZanDictContainer.OccurZanDictionary != null)
                {
                    m_KmkBuOccurMoneyCalculator =
                        new MonthlyReportMoneyCalculator(kmkBuZanDictContainer.OccurZanDictionary, kmkOccurCondition, masterContainer, intervalList);
                }

                // 月度別残高集計結果科目累計金額用
                BEAccCondition kmkTotalCondition = condition.Clone();
                kmkTotalCondition.CalcType = CalcType.Balance;

                if (kmkZanDictContainer.TotalZanDictionary != null)
                {
                    m_KmkTotalMoneyCalculator =
                        new MonthlyReportMoneyCalculator(kmkZanDictContainer.TotalZanDictionary, kmkTotalCondition, masterContainer, intervalList);
                }

                // 月度別残高集計結果科目累計金額用（部門）
                if (kmkBuZanDictContainer.TotalZanDictionary != null)
                {
                    m_KmkBuTotalMoneyCalculator =
                        new MonthlyReportMoneyCalculator(kmkBuZanDictContainer.TotalZanDictionary, kmkTotalCondition, masterContainer, intervalList);
                }
            }

            /// <summary>科目の月次データを作成します
            /// </summary>
            /// <param name="kmk">科目</param>
            /// <param name="lastMoneySetColumnNumber">テーブルに出力する最後の月の列番号</param>
            /// <returns></returns>
            public BETrialBalanceMonthly Execute(BEKmk kmk, int lastMoneySetColumnNumber)
            {
                // Each calculated account row holds its ID, items up to the last money column, and
                // department rows. Its layout and display fields are not set here.
                return new BETrialBalanceMonthly
                {
                    KmkId = kmk.Id,
                    ItemList = this.CreateItemList(lastMoneySetColumnNumber, m_KmkOccurMoneyCalculator, m_KmkTotalMoneyCalculator, kmk.Id),
                    BuList = this.CreateBuList(lastMoneySetColumnNumber, kmk.Id)
                };
            }

            /// <summary>項目リストを生成
            /// </summary>
            /// <param name="lastMoneySetColumnNumber">テーブルに出力する最後の月の列番号</param>
            /// <param name="occurMoneyCalculator">生金額用月度残高取得クラス</param>
            /// <param name="totalMoneyCalculator">累計金額用月度残高取得クラス</param>
            /// <param name="kmkId">科目ID</param>
            /// <param name="buId">部門ID</param>
            /// <returns></returns>
            private List<BETrialBalanceMonthlyItem> CreateItemList(
                int lastMoneySetColumnNumber,
                MonthlyReportMoneyCalculator occurMoneyCalculator,
                MonthlyReportMoneyCalculator totalMoneyCalculator,
                int kmkId,
                int buId = 0)
            {
                List<BETrialBalanceMonthlyItem> monthlyItemList = new List<BETrialBalanceMonthlyItem>();

                // Only columns 1 to lastMoneySetColumnNumber are created. With 0 the list is
                // empty.
                for (int columnIndex = 0; columnIndex < lastMoneySetColumnNumber; columnIndex++)
                {
                    monthlyItemList.Add(this.GetPrevComparisonSetMoneyMonthlyItem(columnIndex, occurMoneyCalculator, totalMoneyCalculator, kmkId, buId));
                }

                return monthlyItemList;
            }

            /// <summary>金額をセットした月次項目を生成
            /// </summary>
            /// <param name="columnIndex">特定列へのアクセス用index</param>
            /// <param name="occurMoneyCalculator">生金額用月度残高取得クラス</param>
            /// <param name="totalMoneyCalculator">累計金額用月度残高取得クラス</param>
            /// <param name="kmkId">科目ID</param>
            /// <param name="buId">部門ID</param>
            /// <returns></returns>
            private BETrialBalanceMonthlyItem GetPrevComparisonSetMoneyMonthlyItem(
                int columnIndex,
                MonthlyReportMoneyCalculator occurMoneyCalculator,
                MonthlyReportMoneyCalculator totalMoneyCalculator,
                int kmkId,
                int buId)
            {
                BETrialBalanceMonthlyItem prevComparisonMonthlyItem = new BETrialBalanceMonthlyItem();
                // The column stores both the occurrence and the cumulative amount, together with
                // the report's CalcType, so the amount before axis merging can be read later.
                prevComparisonMonthlyItem.ColumnNumber = columnIndex + 1;
                prevComparisonMonthlyItem.SetBeforeMergeAxisMoneyInfo(
                    m_Condition.CalcType,
                    occurMoneyCalculator.Execute(columnIndex, kmkId, buId),
                    totalMoneyCalculator.Execute(columnIndex, kmkId, buId));
                return prevComparisonMonthlyItem;
            }

            /// <summary>部門リストを作成
            /// </summary>
            /// <param name="lastMoneySetColumnNumber">最終金額設定月数</param>
            /// <param name="kmkId">科目ID</param>
            /// <returns></returns>
            private List<BETrialBalanceMonthlyBu> CreateBuList(int lastMoneySetColumnNumber, int kmkId)
            {
                // Department rows follow the container's department list or group list, depending
                // on BuCalcType. Any other value throws.
                switch (m_Condition.BuCalcType)
                {
                    case BuCalcType.Bu:
                        return m_MasterContainer.ConvertAllFromBu(bu => this.CreatePrevComparisonMonthlyBuRow(lastMoneySetColumnNumber, kmkId, bu.Id));
                    case BuCalcType.Group:
                        return m_MasterContainer.ConvertAllFromBuGroup(buGroup => this.CreatePrevComparisonMonthlyBuRow(lastMoneySetColumnNumber, kmkId, buGroup.Id));
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("部門集計方法");
                }
            }

            /// <summary>
            /// 部門別月次データを作成します
            /// </summary>
            /// <param name="lastMoneySetColumnNumber">最終金額設定月数</param>
            /// <param name="kmkId">科目ＩＤ</param>
            /// <param name="buId">部門ＩＤ</param>
            /// <returns>部門月次データ</returns>
            private BETrialBalanceMonthlyBu CreatePrevComparisonMonthlyBuRow(int lastMoneySetColumnNumber, int kmkId, int buId)
            {
                // Department rows use the department calculators with the department or group ID.
                return new BETrialBalanceMonthlyBu
                {
                    Id = buId,
                    ItemList = this.CreateItemList(
                        lastMoneySetColumnNumber,
                        m_KmkBuOccurMoneyCalculator,
                        m_KmkBuTotalMoneyCalculator, kmkId,
                        buId)
                };
            }
            #endregion Method
        }
        #endregion Nested Classes
    }
}
