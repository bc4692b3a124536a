/*
 * Lists the journal slips that match a condition, shows their rows with the reason a row can't be
 * changed, and rewrites the tax class on chosen debit or credit sides, with a cancel entry point
 * for the running batch. FindIdList and ReadOutput each build a method context, stop early when it
 * reports failure, and then query or convert rows. BatchModifyTaxClass sets up progress, syncs,
 * validates and loads related data through its context, then checks for cancellation. It then
 * groups the target lines by slip header and builds one modified slip plus one operation-log entry
 * per header. It hands that list to the journal process, maps the per-slip results back by header
 * id, and turns them into one result per target line. The nested creator decides, from the before
 * and after tax rates, how each side's amount, tax amount and tax base amount are recalculated.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.Menu;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The ExceptionContext strings hold the same text as the Name and Code constants below, but
    /// they are separate literals, so editing one does not change the other.
    /// </summary>
    [LoggingContext, ExceptionContext("税区分の一括変更", "BCTCM", ServerLayerType.BusinessComponent), SessionContext(SessionMode.None)]
    public class BCTaxClassModify : ContextBoundObject, IBCTaxClassModify
    {
        /// <summary>
        /// Passed by Cancel to the progress component to pick which progress entry is cancelled.
        /// </summary>
        internal const ProgressType TaxClassModifyProgressType = ProgressType.TaxClassModify;
        /// <summary>
        /// Appended to each method code in the MethodException attributes; for example,
        /// MethodCode_FindIdList + ExpErrCode gives "BCTCM052900".
        /// </summary>
        internal const string ExpErrCode = "900";
        internal const string Code = "BCTCM";
        internal const string Name = "税区分の一括変更";

        /// <summary>
        /// Each method code is the component Code followed by a fixed suffix, so
        /// MethodCode_FindIdList is "BCTCM052". MethodCode_BatchModifyTaxClass is also reused as
        /// the prefix of per-line error codes in ConvertToJournalBookDetailResult.
        /// </summary>
        internal const string MethodCode_FindIdList = Code + "052";
        internal const string MethodCode_ReadOutput = Code + "081";
        internal const string MethodCode_BatchModifyTaxClass = Code + "667";
        internal const string MethodCode_Cancel = Code + "960";

        /// <summary>
        /// idリストを返す
        /// </summary>
        /// <param name="beCondition">会計条件</param>
        /// <returns>idリスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindIdList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEJournalBookId>> FindIdList(BEAccCondition beCondition)
        {
            // The result is handed to the context before any check runs, so an early return below
            // gives back this same object.
            var result = new BusinessEntityResult<List<BEJournalBookId>>();
            var context = new BCTaxClassModifyMethodContext(result) { Condition = beCondition, MethodCode = MethodCode_FindIdList };

            // When the cache sync reports false, the method stops and returns the result as it
            // stands, without validating or querying.
            if (!context.SyncCacheMaster_FindIdList())
            {
                return result;
            }
            // The validation returns a new result object that replaces the one created above; on
            // success, this is the object that receives the id list.
            result = context.ValidateConstraints_FindIdList();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // Runs only after validation passes and before the condition is wrapped for the query.
            // Its return value is not used.
            beCondition.AdjastFromTo();
            // The query condition combines the caller's condition with the company data loaded by
            // the context. The ids come straight from the data access layer without further
            // filtering here.
            result.Target = DAFactory.Instance.CreateDATaxClassModify().SelectIdList(new BETaxClassModifyJournalBookIdCondition(beCondition, context.Comp));
            return result;
        }

        /// <summary>
        /// 仕訳帳の一覧情報を返す
        /// </summary>
        /// <param name="journalBookIdList">縦仕訳帳の伝票IDのリスト</param>
        /// <param name="sortOrderType">並び順の種類</param>
        /// <returns>仕訳帳の一覧情報</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_ReadOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BETaxClassModifyDetail>> ReadOutput(List<BEJournalBookId> journalBookIdList, SortOrderTypeFlags sortOrderType)
        {
            // The second constructor argument is passed through as given; only the context uses
            // it.
            var result = new BusinessEntityResult<List<BETaxClassModifyDetail>>();
            var context = new BCTaxClassModifyMethodContext(result, "伝票ID")
            {
                MethodCode = MethodCode_ReadOutput,
                Targets = journalBookIdList
            };

            // Constraint checks on the id list run before any data is loaded. An error result is
            // returned as is, with no Target.
            result = context.ValidateConstraints_ReadOutput();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // The three loads short-circuit in order: company, log-on user, then the detail rows
            // with the requested sort order. The first one that returns false ends the method, and
            // the later loads are skipped.
            if (!context.RetrieveComp() || !context.RetrieveLogOnUser() || !context.RetrieveJournalBookDetail(journalBookIdList, sortOrderType))
            {
                return result;
            }
            // Rows keep the order in which the context returned them, so the sort chosen by
            // sortOrderType carries through to the output.
            result.Target = ConvertToTaxClassModifyDetailList(context.Comp, context.LogOnAreaUser, context.JournalBookDetail);
            return result;
        }

        /// <summary>
        /// 仕訳帳明細情報リストに変換す
        /// </summary>
        /// <param name="comp">会社基本情報</param>
        /// <param name="logOnUser">ログインユーザー</param>
        /// <param name="journalBookDetailList">仕訳帳明細情報リスト</param>
        /// <returns>仕訳帳明細情報リスト</returns>
        private List<BETaxClassModifyDetail> ConvertToTaxClassModifyDetailList(BEComp comp, BEAreaUser logOnUser, List<BEJournalBookDetail> journalBookDetailList)
        {
            // One convertor serves the whole call, so the lock date class and the user's
            // restriction values are computed once and reused for every row.
            var detailConvertor = new TaxClassModifyDetailConvertor(comp, logOnUser);
            var detailList = new List<BETaxClassModifyDetail>();

            // Produces exactly one output row per input row, in the same order. An empty input
            // gives an empty list.
            journalBookDetailList.ForEach(journalBookDetail => detailList.Add(detailConvertor.Execute(journalBookDetail)));

            return detailList;

        }

        /// <summary>
        /// Adds to each journal row the reason it can't be modified, judged against the company
        /// lock date and the log-on user's journal restriction. It also adjusts the displayed
        /// amounts so outside-tax lines show money plus tax.
        /// </summary>
        private class TaxClassModifyDetailConvertor
        {
            /// <summary>
            /// Lock date and journal class folded into one comparable int by
            /// BEJournalTool.GetDateClass. Rows are compared against it with the same function.
            /// </summary>
            private readonly int m_JournalLockDateClass;
            /// <summary>
            /// Start and end of the user's restriction window, kept as ints so they can be compared
            /// directly with a row's date.
            /// </summary>
            private readonly int m_JournalRestrictionStartDate;
            private readonly int m_JournalRestrictionEndDate;
            /// <summary>
            /// Selects which restriction rule applies: none, allow only inside the window, or
            /// forbid up to the window end.
            /// </summary>
            private readonly JournalRestrictionState m_JournalRestrictionState;

            public TaxClassModifyDetailConvertor(BEComp comp, BEAreaUser areaUser)
            {
                // Both arguments are required, because every field below is read from them.
                if (comp == null || areaUser == null)
                {
                    throw AccExceptionFactory.CreateArgumentNullException(Organization.ReplaceCompanyText("会社基本情報または領域ユーザー"));
                }

                // Computed with the same helper used per row in ValidateJournalLockDateClass, so
                // both sides of that comparison are on the same scale.
                m_JournalLockDateClass = BEJournalTool.GetDateClass(comp.JournalLockDate, comp.JournalLockJournalClass);
                m_JournalRestrictionStartDate = (int)areaUser.JournalRestrictionStartDate;
                m_JournalRestrictionEndDate = (int)areaUser.JournalRestrictionEndDate;
                // Read once here; ValidateJournalRestriction switches on this stored value for
                // every row.
                m_JournalRestrictionState = areaUser.GetJournalRestrictionState();
            }

            /// <summary>
            /// 仕訳帳明細情報を税区分変更明細情報に変換す
            /// </summary>
            /// <param name="journalBookDetail">仕訳帳明細情報</param>
            /// <returns>税区分変更明細情報</returns>
            public BETaxClassModifyDetail Execute(BEJournalBookDetail journalBookDetail)
            {
                // Header and Data are taken from the input row. The cause text comes from the
                // EnumFieldText of the chosen UnmodifiableCauseType value.
                var detail = new BETaxClassModifyDetail()
                {
                    Header = journalBookDetail.Header,
                    Data = journalBookDetail.Data,
                    UnmodifiableCause = Tool.GetEnumFieldText(GetUnmodifiableCauseType(journalBookDetail.Header))
                };
                // Runs after the cause is computed, so the money adjustment has no effect on the
                // cause.
                AdjustMoney(detail.Data);
                return detail;
            }

            /// <summary>
            /// 仕訳帳明細ヘッダ情報より修正出来ない原因の種類を求める
            /// </summary>
            /// <param name="header">仕訳帳明細ヘッダ</param>
            /// <returns>修正出来ない原因の種類</returns>
            private UnmodifiableCauseType GetUnmodifiableCauseType(BEJournalBookHeader header)
            {
                // The lock date is checked first. A row that fails both checks reports
                // JournalLockDateClass, not JournalRestriction.
                if (!ValidateJournalLockDateClass(header.Date, header.JournalClass))
                {
                    return UnmodifiableCauseType.JournalLockDateClass;
                }
                // Reached only for rows that pass the lock check.
                if (!ValidateJournalRestriction(header.Date))
                {
                    return UnmodifiableCauseType.JournalRestriction;
                }
                return UnmodifiableCauseType.None;
            }

            /// <summary>
            /// 仕訳締切日付の判定
            /// </summary>
            /// <param name="date">仕訳日付</param>
            /// <param name="journalClass">仕訳種別</param>
            /// <returns>判定結果</returns>
            private bool ValidateJournalLockDateClass(IntDate date, JournalClass journalClass)
            {
                // The row's date and journal class are folded with the same helper as the company
                // lock value, so the two ints can be compared.
                int journalDateClass = BEJournalTool.GetDateClass(date, journalClass);
                // Strictly greater is required. With a lock class of 5, a row whose class is 5
                // fails and is reported as locked, while 6 passes.
                if (m_JournalLockDateClass < journalDateClass)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 仕訳制限日付の判定
            /// </summary>
            /// <param name="date">仕訳日付</param>
            /// <returns>判定結果</returns>
            private bool ValidateJournalRestriction(IntDate date)
            {
                // Any value other than the three handled states throws instead of returning a
                // result.
                switch (m_JournalRestrictionState)
                {
                    case JournalRestrictionState.None:
                        return true;
                    case JournalRestrictionState.Allow:
                        return ValidateJournalRestriction_Allow(date);
                    case JournalRestrictionState.Forbid:
                        return ValidateJournalRestriction_Forbid(date);
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("修正出来ない原因の種類");
                }

            }

            /// <summary>
            /// 仕訳制限日付[許可]の判定
            /// </summary>
            /// <param name="date">仕訳日付</param>
            /// <returns></returns>
            private bool ValidateJournalRestriction_Allow(IntDate date)
            {
                // Both ends are inclusive. With start 10 and end 20, dates 10 and 20 pass, while 9
                // and 21 fail.
                if (m_JournalRestrictionStartDate <= date && date <= m_JournalRestrictionEndDate)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 仕訳制限日付[禁止]の判定
            /// </summary>
            /// <param name="date">仕訳日付</param>
            /// <returns></returns>
            private bool ValidateJournalRestriction_Forbid(IntDate date)
            {
                // Only the end date is used. A row passes only when its date is strictly after the
                // end: with end 20, date 20 fails and 21 passes.
                if (m_JournalRestrictionEndDate < date)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 仕訳の会計金額（借方、貸方）を再計算する
            /// </summary>
            /// <param name="data">伝票行</param>
            private void AdjustMoney(BEJournalBookData data)
            {
                // Debit and credit sides are adjusted independently, each with its own calculation
                // mode.
                data.DrMoney = CalculationMoney(data.DrTaxCalcMode, data.DrMoney, data.DrTaxMoney);
                data.CrMoney = CalculationMoney(data.CrTaxCalcMode, data.CrMoney, data.CrTaxMoney);
            }

            /// <summary>
            /// 会計金額の計算
            /// </summary>
            /// <param name="taxCalcMode">消費税計算モード</param>
            /// <param name="money">金額</param>
            /// <param name="taxMoney">消費税金額</param>
            /// <returns>会計金額</returns>
            private decimal CalculationMoney(TaxCalcMode taxCalcMode, decimal money, decimal taxMoney)
            {
                // For an outside-tax side the tax is added to the amount, so money 1000 with tax
                // 100 becomes 1100. Every other mode keeps the amount unchanged.
                if (taxCalcMode == TaxCalcMode.OutTax)
                {
                    return money + taxMoney;
                }
                return money;
            }
        }

        /// <summary>
        /// enum修正出来ない原因の種類
        /// </summary>
        private enum UnmodifiableCauseType
        {
            /// <summary>無し</summary>
            [EnumFieldText("")]
            None,
            /// <summary>仕訳締切日付：仕訳行より前</summary>
            [EnumFieldText("仕訳締切日付より前の伝票であるため修正できません。")]
            JournalLockDateClass,
            /// <summary>仕訳制限：禁止</summary>
            [EnumFieldText("この伝票の入力は許可されていないため修正できません。")]
            JournalRestriction,
        }

        /// <summary>
        ///税区分の一括変更を行います。
        /// </summary>
        /// <param name="targetLineList">税区分の一括変更対象明細行</param>
        /// <param name="modifyInfo">税区分修正情報</param>
        /// <returns>税区分の一括変更対象明細行</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchModifyTaxClass + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEResultList<BEJournalBookDetail> BatchModifyTaxClass(List<BETaxClassModifyTargetLine> targetLineList, TaxClassModifyInfo modifyInfo)
        {
            // The list result is given to the batch context. An early return below passes back
            // whichever result object the method holds at that point.
            var result = new BEResultList<BEJournalBookDetail>();
            var methodContext = new BCTaxClassModifyBatchModifyMethodContext(result)
            {
                MethodCode = MethodCode_BatchModifyTaxClass,
                Targets = targetLineList
            };

            // Progress is set up first, before the sync and the checks.
            methodContext.InitializeProgress();

            if (!methodContext.SyncCacheMaster())
            {
                return result;
            }

            // Validation also receives the modify info. An error stops the method before any
            // related data is loaded or any slip is built.
            result = methodContext.ValidateConstraints(modifyInfo);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Loads the data the slip creator depends on, such as company, Kmk list, Hojo list,
            // before and after tax classes, the two tax Kmk entries and the original slips by
            // header id. False ends the method here.
            if (!methodContext.RetrieveRelationData())
            {
                return result;
            }
            // The cancel check runs once, after loading and before any slip is sent for
            // modification. A cancel seen here returns without changing any slip.
            if (methodContext.HasCanceled())
            {
                return result;
            }

            // The list of modified slips is built first, then passed for execution together with
            // the original slips by header id. The originals stand in as Target for any slip that
            // fails.
            var batchModifyResultDict = ExecuteBatchModify(CreateBatchModifyInputSlipList(methodContext), methodContext.InputSlipDictionary, methodContext.ProgressManageInfo);

            // The results are mapped back per requested line, not per slip, so a slip with three
            // target lines yields three results.
            result.Target = ConvertToJournalBookDetailResult(targetLineList, batchModifyResultDict);

            // Reached only after the batch has run and its results are converted.
            methodContext.EraseProgress();

            return result;
        }

        /// <summary>
        /// 税区分の一括変更処理用の伝票修正情報リストの作成
        /// </summary>
        /// <param name="methodContext">一括変更メソッドコンテキスト</param>
        /// <returns>伝票修正情報リスト</returns>
        private List<BIInputSlipWithOpLog> CreateBatchModifyInputSlipList(BCTaxClassModifyBatchModifyMethodContext methodContext)
        {
            var headerIdList = methodContext.Targets.Select(targetLine => targetLine.JournalHeaderId).Distinct().ToList();
            // Indexing this dictionary throws KeyNotFoundException for a header id the context did
            // not load.
            var inputSlipDict = methodContext.InputSlipDictionary;
            var targetLineLookup = methodContext.Targets.ToLookup(targetLine => targetLine.JournalHeaderId);
            // A single creator is shared by every slip, so its Kmk and Hojo dictionaries and its
            // tax classes are built once.
            var inputSlipCreator = new ModifyingTaxClassInputSlipCreator(methodContext);
            var modifyInputSlipWithOpLogList = new List<BIInputSlipWithOpLog>();

            headerIdList.ForEach(headerId =>
            {
                var baseInputSlip = inputSlipDict[headerId];
                var targetLineList = targetLineLookup[headerId].ToList();
                // Produces exactly one modified slip with its log entries per distinct header.
                // Later steps pair these by position and by header id.
                modifyInputSlipWithOpLogList.Add(inputSlipCreator.Execute(baseInputSlip, targetLineList));
            });

            return modifyInputSlipWithOpLogList;
        }

        /// <summary>
        /// 税区分の修正処理用クラス
        /// </summary>
        private class ModifyingTaxClassInputSlipCreator
        {
            /// <summary>
            /// Company data; supplies the last fallback for the tax rounding mode.
            /// </summary>
            private readonly BEComp m_Comp;
            /// <summary>
            /// Kmk entries keyed by id. A lookup of an unknown id through the indexer throws, while
            /// TryGetValue lookups just skip.
            /// </summary>
            private readonly Dictionary<int, BEKmk> m_KmkDictionary;
            /// <summary>
            /// Hojo entries keyed by id. The dictionary is empty when the context has no Hojo list.
            /// </summary>
            private readonly Dictionary<int, BEHojoSimple> m_HojoDictionary;
            /// <summary>
            /// The tax class being replaced. Only sides currently carrying its id are changed, and
            /// its Rate decides the kind of transition.
            /// </summary>
            private readonly BETaxClass m_BeforeTaxClass;
            /// <summary>
            /// The tax class written onto changed sides. Its Rate and Code drive the recalculation
            /// and the choice of tax Kmk.
            /// </summary>
            private readonly BETaxClass m_AfterTaxClass;
            /// <summary>
            /// Together with m_OutputTaxKmk, marks the Kmk ids whose amounts are left as they are.
            /// It also feeds GetTaxKmkId.
            /// </summary>
            private readonly BEKmk m_SuspenseConsumptionTaxKmk;
            private readonly BEKmk m_OutputTaxKmk;

            /// <summary>
            /// 変更前の税区分が課税か否か算出
            /// </summary>
            private bool IsBeforeTaxClassTaxation
            {
                get
                {
                    // A rate above zero counts as taxed; zero or any negative rate counts as
                    // untaxed.
                    return m_BeforeTaxClass.Rate > 0;
                }
            }

            /// <summary>
            /// 変更後の税区分が課税か否か算出
            /// </summary>
            private bool IsAfterTaxClassTaxation
            {
                get
                {
                    return m_AfterTaxClass.Rate > 0;
                }
            }

            /// <summary>
            /// 変更前後の税区分の税率が変更するか否か算出
            /// </summary>
            private bool IsChangeRate
            {
                get
                {
                    return m_BeforeTaxClass.Rate != m_AfterTaxClass.Rate;
                }
            }

            /// <summary>
            /// 課税するか否か算出
            /// </summary>
            private bool IsModifyingTaxation
            {
                get
                {
                    // True only when moving from an untaxed rate to a taxed one; for example, from
                    // 0 to 8.
                    return !IsBeforeTaxClassTaxation && IsAfterTaxClassTaxation;
                }
            }

            /// <summary>
            /// 非課税にするか否か算出
            /// </summary>
            private bool IsModifyingNotTaxation
            {
                get
                {
                    // True only when moving from a taxed rate to an untaxed one; for example, from
                    // 8 to 0.
                    return (IsBeforeTaxClassTaxation && !IsAfterTaxClassTaxation);
                }
            }

            /// <summary>
            /// 税率を変更するか否か算出
            /// </summary>
            private bool IsModifyingTaxRate
            {
                get
                {
                    // True only when both rates are taxed and they differ; for example, from 8 to
                    // 10. From 8 to 8, or from 0 to 0, none of the three transitions holds.
                    return (IsAfterTaxClassTaxation && IsBeforeTaxClassTaxation && IsChangeRate);
                }
            }      

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="methodContext">一括変更メソッドコンテキスト</param>
            public ModifyingTaxClassInputSlipCreator(BCTaxClassModifyBatchModifyMethodContext methodContext)
            {
                // All values are read from the context once. The context must already have loaded
                // them, which BatchModifyTaxClass ensures by calling RetrieveRelationData first.
                m_Comp = methodContext.Comp;
                // ToDictionary throws if the Kmk list holds the same id twice.
                m_KmkDictionary = methodContext.KmkList.ToDictionary(kmk => kmk.Id);
                m_BeforeTaxClass = methodContext.BeforeTaxClass;
                m_AfterTaxClass = methodContext.AfterTaxClass;
                // A null Hojo list is allowed and becomes an empty dictionary, so GetTaxRoundType
                // then falls through to the Kmk or the company.
                if (methodContext.HojoList != null)
                {
                    m_HojoDictionary = methodContext.HojoList.ToDictionary(hojo => hojo.Id);
                }
                else
                {
                    m_HojoDictionary = new Dictionary<int, BEHojoSimple>();
                }
                // Both tax Kmk entries are read through IsTaxKmk for every side, so both must be
                // present.
                m_SuspenseConsumptionTaxKmk = methodContext.SuspenseConsumptionTaxKmk;
                m_OutputTaxKmk = methodContext.OutputTaxKmk;
            }

            /// <summary>
            /// 修正済み伝票情報とそれに対応した【伝票修正用操作ログ明細情報リスト】とを格納するオブジェクトを生成
            /// </summary>
            /// <param name="baseInputSlip">伝票情報(修正前)</param>
            /// <param name="targetLineList">税区分の一括変更対象明細行情報リスト</param>
            /// <returns>修正済み伝票情報と対応した【伝票修正用操作ログ明細情報リスト】オブジェクト</returns>
            public BIInputSlipWithOpLog Execute(BEInputSlip baseInputSlip, List<BETaxClassModifyTargetLine> targetLineList)
            {
                // The log details don't depend on the slip, so every slip built by this creator
                // gets the same single before-and-after entry.
                return new BIInputSlipWithOpLog()
                {
                    InputSlip = CreateModifyInputSlip(baseInputSlip, targetLineList),
                    InputSlipOpLogDetailList = CreateOpLogDetailList()
                };
            }

            /// <summary>
            /// 一括変更行のみ税区分が変更された伝票情報を生成
            /// </summary>
            /// <param name="baseInputSlip">伝票情報(修正前)</param>
            /// <param name="targetLineList">対象行情報リスト</param>
            /// <returns>修正済み伝票情報</returns>
            private BEInputSlip CreateModifyInputSlip(BEInputSlip baseInputSlip, List<BETaxClassModifyTargetLine> targetLineList)
            {
                // ChangeJournalNumber and ReserveId are carried over unchanged, and
                // TaxOrgMoneyCalcedByAs is set to false whatever the original held.
                return new BEInputSlip()
                {
                    InputSlipHeader = CreateHeader(baseInputSlip.InputSlipHeader),
                    InputSlipDataList = CreateDataList(baseInputSlip.InputSlipDataList, targetLineList),
                    ChangeJournalNumber = baseInputSlip.ChangeJournalNumber,
                    ReserveId = baseInputSlip.ReserveId,
                    TaxOrgMoneyCalcedByAs = false
                };
            }

            /// <summary>
            /// 修正前伝票情報から伝票ヘッダを修正済みのものに上書きして生成
            /// </summary>
            /// <param name="baseHeader">伝票情報(修正前)</param>
            /// <returns>修正済み伝票ヘッダ</returns>
            private BEInputSlipHeader CreateHeader(BEInputSlipHeader baseHeader)
            {
                // Edits are applied to the object returned by CloneBySerializer, not to
                // baseHeader, so the original slip kept in the context's dictionary is not changed
                // through this path.
                var modifyHeader = (BEInputSlipHeader)baseHeader.CloneBySerializer();
                // Marks the slip as entered by this tax class modify program in key input mode,
                // with the module name cleared.
                modifyHeader.InputProgramClass = InputProgramClass.TaxClassModify;
                modifyHeader.InputMode = JournalInputMode.Key;
                modifyHeader.InputModuleName = string.Empty;
                return modifyHeader;
            }

            /// <summary>
            /// 修正前伝票データリストから一括変更行のみ税区分が変更されたデータリストを生成
            /// </summary>
            /// <param name="baseDataList">伝票データリスト(修正前)</param>
            /// <param name="targetLineList">伝票修正対象行情報リスト</param>
            /// <returns>税区分の変更対象となったデータリスト</returns>
            private List<BEInputSlipData> CreateDataList(List<BEInputSlipData> baseDataList, List<BETaxClassModifyTargetLine> targetLineList)
            {
                // The output keeps the order and count of the original lines; only targeted lines
                // are recalculated.
                var modifyInputSlipDataList = new List<BEInputSlipData>();
                // Keyed by line number, so two target lines with the same number for one header
                // make ToDictionary throw.
                var lineDict = targetLineList.ToDictionary(targetLine => targetLine.LineNumber);

                baseDataList.ForEach(baseData =>
                {
                    // Matching is by LineNumber, not by position in the list.
                    if (lineDict.TryGetValue(baseData.LineNumber, out BETaxClassModifyTargetLine targetLine))
                    {
                        modifyInputSlipDataList.Add(CreateModifyInputSlipData(baseData, targetLine));
                    }
                    else
                    {
                        // Untargeted lines are passed on as clones, so none of the output lines
                        // are the original line objects.
                        modifyInputSlipDataList.Add((BEInputSlipData)baseData.CloneBySerializer());
                    }
                });
                return modifyInputSlipDataList;
            }

            /// <summary>
            /// 変更前伝票データ情報から借方情報、貸方情報に変更指定が入っていた場合だけ修正済み税区分情報に上書きして生成
            /// </summary>
            /// <param name="baseData">伝票データ情報(修正前)</param>
            /// <param name="targetLine">伝票修正対象行</param>
            /// <returns>修正済み伝票データ情報</returns>
            private BEInputSlipData CreateModifyInputSlipData(BEInputSlipData baseData, BETaxClassModifyTargetLine targetLine)
            {
                // Works on the clone. When both flags are set, the debit step and then the credit
                // step modify the same object.
                BEInputSlipData modifyData = (BEInputSlipData)baseData.CloneBySerializer();

                // A line marked Undefined is sent through unchanged except for the clone.
                if (targetLine.TargetDrCrMode == TargetDrCrMode.Undefined)
                {
                    return modifyData;
                }
                // TargetDrCrMode is tested as bit flags, so a value holding both Dr and Cr changes
                // both sides.
                if ((targetLine.TargetDrCrMode & TargetDrCrMode.Dr) > 0)
                {
                    modifyData = this.SetModifyInputSlipDrData(modifyData);
                }
                if ((targetLine.TargetDrCrMode & TargetDrCrMode.Cr) > 0)
                {
                    modifyData = this.SetModifyInputSlipCrData(modifyData);
                }
                return modifyData;
            }

            /// <summary>
            /// 出力伝票データオブジェクトに借方税区分ID、借方金額、借方消費税金額、借方消費税原金額の設定をした修正済み伝票情報オブジェクト
            /// </summary>
            /// <param name="modifyData">変更前伝票データ情報</param>
            /// <returns>修正済み伝票データ情報</returns>
            private BEInputSlipData SetModifyInputSlipDrData(BEInputSlipData modifyData)
            {
                // A side that doesn't carry the before tax class, or belongs to an excluded Kmk
                // group, is left exactly as it is.
                if (!RequiredModifyTaxClass(modifyData.DrTaxClassId, modifyData.DrKmkId))
                {
                    return modifyData;
                }
                // The new calculation mode is worked out first, because GetMoneyItems needs it to
                // choose the formula.
                var taxCalcMode = GetTaxCalcMode(modifyData.DrKmkId, modifyData.DrTaxCalcMode);
                var moneyItems = GetMoneyItems(modifyData.DrHojoId, modifyData.DrKmkId, modifyData.DrMoney, modifyData.DrTaxMoney, taxCalcMode);
                modifyData.DrTaxClassId = m_AfterTaxClass.Id;
                // The tax Kmk follows the recalculated tax amount: zero tax clears it to 0,
                // otherwise it is chosen from the after tax class.
                modifyData.DrTaxKmkId = GetTaxKmkId(moneyItems.TaxMoney);
                modifyData.DrTaxCalcMode = taxCalcMode;
                modifyData.DrMoney = moneyItems.Money;
                modifyData.DrTaxMoney = moneyItems.TaxMoney;
                modifyData.DrTaxOrgMoney = moneyItems.TaxOrgMoney;
                return modifyData;
            }

            /// <summary>
            /// 出力伝票データオブジェクトに貸方税区分ID、貸方金額、貸方消費税金額、貸方消費税原金額の設定をした修正済み伝票情報オブジェクト
            /// </summary>
            /// <param name="modifyData">変更前伝票データ</param>
            /// <returns>修正済み伝票情報</returns>
            private BEInputSlipData SetModifyInputSlipCrData(BEInputSlipData modifyData)
            {
                // Same steps as the debit side, applied to the credit fields.
                if (!RequiredModifyTaxClass(modifyData.CrTaxClassId, modifyData.CrKmkId))
                {
                    return modifyData;
                }
                var taxCalcMode = GetTaxCalcMode(modifyData.CrKmkId, modifyData.CrTaxCalcMode);
                var moneyItems = GetMoneyItems(modifyData.CrHojoId, modifyData.CrKmkId, modifyData.CrMoney, modifyData.CrTaxMoney, taxCalcMode);
                modifyData.CrTaxClassId = m_AfterTaxClass.Id;
                modifyData.CrTaxKmkId = GetTaxKmkId(moneyItems.TaxMoney);
                modifyData.CrTaxCalcMode = taxCalcMode;
                modifyData.CrMoney = moneyItems.Money;
                modifyData.CrTaxMoney = moneyItems.TaxMoney;
                modifyData.CrTaxOrgMoney = moneyItems.TaxOrgMoney;
                return modifyData;
            }

            /// <summary>
            /// 修正対象とする税区分金額のみ算出を行うか否か
            /// </summary>
            /// <param name="taxClassId">税区分ID</param>
            /// <param name="kmkId">科目ID</param>
            /// <returns>修正するレコードの判定判定</returns>
            private bool RequiredModifyTaxClass(int taxClassId, int kmkId)
            {
                // Sides with any other tax class id are skipped, even on a targeted line.
                if (taxClassId != m_BeforeTaxClass.Id)
                {
                    return false;
                }
                // The indexer throws KeyNotFoundException if the side's Kmk id is missing from the
                // loaded Kmk list.
                var kmk = m_KmkDictionary[kmkId];
                // Kmk entries in the MaintenanceKmkAP, MaintenanceKmkAR or MaintenanceKmkFA groups
                // are never changed here.
                if (kmk.IsGroupType(KmkAttributeGroupType.MaintenanceKmkAP) || kmk.IsGroupType(KmkAttributeGroupType.MaintenanceKmkAR) || kmk.IsGroupType(KmkAttributeGroupType.MaintenanceKmkFA))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 消費税計算モードより変更後の消費税計算方法を取得
            /// </summary>
            /// <param name="kmkId">科目Id</param>
            /// <param name="taxCalcMode">入力された消費税計算モード</param>
            /// <returns>変更後の消費税計算方法</returns>
            private TaxCalcMode GetTaxCalcMode(int kmkId, TaxCalcMode taxCalcMode)
            {
                // The two tax Kmk entries keep their mode in every case.
                if (IsTaxKmk(kmkId))
                {
                    return taxCalcMode;
                }
                // Only the untaxed-to-taxed transition changes the mode. NoCalc becomes OutTax, so
                // GetModifyingTaxationMoneyCalcType's NoCalc branch is not reached from this path
                // for non-tax Kmk entries.
                if (!IsBeforeTaxClassTaxation && IsAfterTaxClassTaxation)
                {
                    if (taxCalcMode == TaxCalcMode.NoCalc || taxCalcMode == TaxCalcMode.OutTax)
                    {
                        return TaxCalcMode.OutTax;
                    }
                    else if (taxCalcMode == TaxCalcMode.InTax)
                    {
                        return TaxCalcMode.InTax;
                    }
                    // A mode other than NoCalc, OutTax or InTax throws on this transition; other
                    // transitions return it unchanged.
                    throw AccExceptionFactory.CreateInvalidEnumException("消費税自動計算方法");
                }
                return taxCalcMode;
            }

            /// <summary>
            /// 出力する金額、消費税金額、消費税原金額を取得
            /// </summary>
            /// <param name="hojoId">補助ID</param>
            /// <param name="kmkId">科目ID</param>
            /// <param name="baseMoney">入力された金額</param>
            /// <param name="baseTaxMoney">入力された消費税金額</param>
            /// <param name="taxCalcMode">変更後の消費税計算方法</param>
            /// <returns>変更後の金額情報</returns>
            private MoneyItems GetMoneyItems(int hojoId, int kmkId, decimal baseMoney, decimal baseTaxMoney, TaxCalcMode taxCalcMode)
            {
                // Modes outside NoCalc, OutTax and InTax are rejected before any amount is
                // calculated.
                if (taxCalcMode != TaxCalcMode.NoCalc && taxCalcMode != TaxCalcMode.OutTax && taxCalcMode != TaxCalcMode.InTax)
                {
                    throw AccExceptionFactory.CreateArgumentException("消費税計算モード");
                }
                // The rounding mode is resolved per side from its Hojo, then its Kmk, then the
                // company, and the same mode is used for the tax and the tax base below.
                var taxRoundType = GetTaxRoundType(hojoId, kmkId);
                decimal money = baseMoney;
                decimal taxMoney = baseTaxMoney;
                switch (GetMoneyCalcType(kmkId, taxCalcMode))
                {
                    // Money stays as entered and only the tax is recalculated from it at the after
                    // rate.
                    case MoneyCalcType.TaxMoney:
                        taxMoney = TaxTool.Calculate(money, m_AfterTaxClass.Rate, taxCalcMode, taxRoundType);
                        break;
                    // Used when going untaxed with InTax. Money 1000 and tax 100 become money
                    // 1100, and the tax is then recalculated from 1100 at the after rate, which is
                    // zero or less on this path.
                    case MoneyCalcType.Both:
                        money = baseMoney + baseTaxMoney;
                        taxMoney = TaxTool.Calculate(money, m_AfterTaxClass.Rate, taxCalcMode, taxRoundType);
                        break;
                    // Used for InTax when becoming taxed or changing the rate; the tax is taken
                    // out of the gross instead of being added on.
                    case MoneyCalcType.MoneyFromTaxMoney:
                        // Inside-tax amounts are re-split from the gross: at a 10% rate with an
                        // inside-tax calculation, gross 1100 gives tax 100 and money 1000,
                        // assuming TaxTool extracts the tax from the given gross.
                        decimal tempMoney = baseMoney + baseTaxMoney;
                        taxMoney = TaxTool.Calculate(tempMoney, m_AfterTaxClass.Rate, TaxCalcMode.InTax, taxRoundType);
                        money = tempMoney - taxMoney;
                        break;
                    // Money and tax both keep their original values.
                    case MoneyCalcType.NotCalc:
                        break;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("金額項目の計算方法");
                }
                // The tax base amount stays 0 for the two tax Kmk entries. Every other side
                // recalculates it from the final money with the final mode.
                decimal taxOrgMoney = 0;
                if (!IsTaxKmk(kmkId))
                {
                    taxOrgMoney = TaxTool.Calculate(money, m_AfterTaxClass.Rate, taxCalcMode, taxRoundType);
                }
                return new MoneyItems(money, taxMoney, taxOrgMoney);
            }

            /// <summary>
            /// 金額項目で利用する消費税端数処理方式の取得
            /// </summary>
            /// <param name="hojoId">補助ID</param>
            /// <param name="kmkId">科目ID</param>
            /// <returns></returns>
            private TaxRoundType GetTaxRoundType(int hojoId, int kmkId)
            {
                // A Hojo id of 0 or less, an unknown Hojo id, or a Hojo set to Nothing falls
                // through to the Kmk.
                if (hojoId > 0 && m_HojoDictionary.TryGetValue(hojoId, out BEHojoSimple hojo))
                {
                    if (hojo.TaxRoundMode != TaxRoundType.Nothing)
                    {
                        return hojo.TaxRoundMode;
                    }
                }
                // The Kmk is checked the same way. For example, a Hojo set to Nothing and a Kmk
                // with its own mode give the Kmk's mode.
                if (kmkId > 0 && m_KmkDictionary.TryGetValue(kmkId, out BEKmk kmk))
                {
                    if (kmk.TaxRoundMode != TaxRoundType.Nothing)
                    {
                        return kmk.TaxRoundMode;
                    }
                }
                // The company mode is used when neither the Hojo nor the Kmk gives one.
                return m_Comp.TaxRoundMode;
            }

            /// <summary>
            /// 変更する金額の計算方法を取得
            /// </summary>
            /// <param name="kmkId">科目ID</param>
            /// <param name="taxCalcMode">変更する消費税計算モード</param>
            /// <returns>変更する金額の計算方法</returns>
            private MoneyCalcType GetMoneyCalcType(int kmkId, TaxCalcMode taxCalcMode)
            {
                // Tax Kmk amounts are never recalculated, whatever the transition.
                if (IsTaxKmk(kmkId))
                {
                    return MoneyCalcType.NotCalc;
                }
                // The three transitions exclude one another, so at most one branch below applies.
                if (IsModifyingTaxation)
                {
                    return GetModifyingTaxationMoneyCalcType(taxCalcMode);
                }
                if (IsModifyingNotTaxation)
                {
                    return GetModifyingNotTaxationMoneyCalcType(taxCalcMode);
                }
                if (IsModifyingTaxRate)
                {
                    return GetModifyingTaxRateMoneyCalcType(taxCalcMode);
                }
                // Reached when both rates are equal or both are untaxed: only the tax class id and
                // the tax Kmk change.
                return MoneyCalcType.NotCalc;
            }

            /// <summary>
            /// 課税にする場合の変更する金額の計算方法を取得
            /// </summary>
            /// <param name="taxCalcMode">変更する消費税計算モード</param>
            /// <returns>変更する金額の計算方法</returns>
            private MoneyCalcType GetModifyingTaxationMoneyCalcType(TaxCalcMode taxCalcMode)
            {
                // Becoming taxed: outside-tax adds a newly computed tax to unchanged money, and
                // inside-tax splits the existing gross into money and tax.
                switch (taxCalcMode)
                {
                    // GetTaxCalcMode turns NoCalc into OutTax for this transition before this
                    // switch is reached.
                    case TaxCalcMode.NoCalc:
                        throw AccExceptionFactory.CreateArgumentException("消費税計算モード");
                    case TaxCalcMode.OutTax:
                        return MoneyCalcType.TaxMoney;
                    case TaxCalcMode.InTax:
                        return MoneyCalcType.MoneyFromTaxMoney;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("消費税計算モード");
                }
            }

            /// <summary>
            /// 非課税にするスする場合の変更する金額の計算方法を取得
            /// </summary>
            /// <param name="taxCalcMode">変更する消費税計算モード</param>
            /// <returns>変更する金額の計算方法</returns>
            private MoneyCalcType GetModifyingNotTaxationMoneyCalcType(TaxCalcMode taxCalcMode)
            {
                // Becoming untaxed: NoCalc keeps the amounts, OutTax recomputes the tax at the
                // untaxed rate, and InTax first folds the old tax back into the money.
                switch (taxCalcMode)
                {
                    case TaxCalcMode.NoCalc:
                        return MoneyCalcType.NotCalc;
                    case TaxCalcMode.OutTax:
                        return MoneyCalcType.TaxMoney;
                    case TaxCalcMode.InTax:
                        return MoneyCalcType.Both;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("消費税計算モード");
                }
            }

            /// <summary>
            /// 税率を変更する場合の変更する金額の計算方法を取得
            /// </summary>
            /// <param name="taxCalcMode">変更する消費税計算モード</param>
            /// <returns>変更する金額の計算方法</returns>
            private MoneyCalcType GetModifyingTaxRateMoneyCalcType(TaxCalcMode taxCalcMode)
            {
                // Changing the rate: OutTax recomputes the tax on unchanged money, and InTax
                // re-splits money plus tax at the new rate.
                switch (taxCalcMode)
                {
                    case TaxCalcMode.NoCalc:
                        return MoneyCalcType.NotCalc;
                    case TaxCalcMode.OutTax:
                        return MoneyCalcType.TaxMoney;
                    case TaxCalcMode.InTax:
                        return MoneyCalcType.MoneyFromTaxMoney;
                    default:
                        throw AccExceptionFactory.CreateInvalidEnumException("消費税計算モード");
                }
            }

            /// <summary>
            /// 対象科目が仮払消費税か仮受消費税に該当するか算出
            /// </summary>
            /// <param name="kmkId">科目ID</param>
            /// <returns>対象科目が仮払消費税か仮受消費税に該当するか</returns>
            private bool IsTaxKmk(int kmkId)
            {
                // The id is compared with both tax Kmk entries loaded by the context; a match on
                // either counts.
                if (kmkId == m_SuspenseConsumptionTaxKmk.Id || kmkId == m_OutputTaxKmk.Id)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// 消費税金額、変更後税区分から変更対象の税科目IDを取得
            /// </summary>
            /// <param name="taxMoney">消費税金額</param>                
            /// <returns>税科目ID</returns>
            private int GetTaxKmkId(decimal taxMoney)
            {
                // A zero tax amount clears the tax Kmk id to 0 instead of pointing at a tax Kmk.
                if (taxMoney == 0)
                {
                    return 0;
                }
                // Otherwise the choice between the two tax Kmk entries is made by BEJournalTool
                // from the after tax class code.
                return BEJournalTool.GetTaxKmkId(m_SuspenseConsumptionTaxKmk, m_OutputTaxKmk, m_AfterTaxClass.Code);
            }
            /// <summary>
            /// 伝票修正用操作ログ明細情報リストを生成
            /// </summary>
            /// <returns>伝票修正用操作ログ明細情報リスト</returns>
            private List<BEInputSlipOpLogDetail> CreateOpLogDetailList()
            {
                // A single entry with row number 1 records the tax class change for the whole
                // slip, not per line or per side.
                return new List<BEInputSlipOpLogDetail>
                {
                    new BEInputSlipOpLogDetail
                    {
                        ItemName = "税区分",
                        RowNumber = 1,
                        OldValue = GetLogDetailValue(m_BeforeTaxClass),
                        NewValue = GetLogDetailValue(m_AfterTaxClass)
                    }
                };
            }

            /// <summary>
            /// 税区分情報を表示形式に変換する
            /// </summary>
            /// <returns>表示形式</returns>
            private string GetLogDetailValue(BETaxClass taxClass)
            {
                // Formats a class as its code, a space, and its caption.
                return string.Format("{0} {1}", taxClass.Code, taxClass.Caption);
            }
        }

        /// <summary>
        /// 変更する金額の計算方法の種別
        /// </summary>
        private enum MoneyCalcType
        {
            /// <summary>なし</summary>
            NotCalc,
            /// <summary>消費税金額を算出</summary>
            TaxMoney,
            /// <summary>金額と消費税金額を算出</summary>
            Both,
            /// <summary>消費税額から金額を算出</summary>
            MoneyFromTaxMoney,
        }

        /// <summary>
        /// Carries the three recalculated amounts from GetMoneyItems to the debit and credit
        /// setters.
        /// </summary>
        private class MoneyItems
        {
            public decimal Money { get; set; }
            public decimal TaxMoney { get; set; }
            public decimal TaxOrgMoney { get; set; }
            public MoneyItems() { }
            public MoneyItems(decimal money, decimal taxMoney, decimal taxOrgMoney)
            {
                this.Money = money;
                this.TaxMoney = taxMoney;
                this.TaxOrgMoney = taxOrgMoney;
            }
        }

        /// <summary>
        /// 修正済み仕訳行結果を仕訳帳明細行結果に変換するクラス
        /// </summary>
        private class JournalBookDetailConverter
        {
            /// <summary>
            /// Headers already converted, keyed by slip header id, so the lines of one slip share
            /// one header object.
            /// </summary>
            private Dictionary<int, BEJournalBookHeader> m_HeaderDictionary;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public JournalBookDetailConverter()
            {
                this.m_HeaderDictionary = new Dictionary<int, BEJournalBookHeader>();
            }

            /// <summary>
            /// 変換処理
            /// </summary>
            /// <param name="inputSlip">修正済み仕訳行情報(伝票情報)</param>
            /// <param name="targetLineNumber">変更対象行行番</param>
            /// <returns>修正済み仕訳帳明細情報</returns>
            public BEJournalBookDetail Execute(BEInputSlip inputSlip, int targetLineNumber)
            {
                // A header is converted the first time its slip id is seen and reused for the
                // slip's later lines.
                if (!this.m_HeaderDictionary.TryGetValue(inputSlip.InputSlipHeader.Id, out BEJournalBookHeader header))
                {
                    header = ConvertHeader(inputSlip.InputSlipHeader);
                    this.m_HeaderDictionary.Add(inputSlip.InputSlipHeader.Id, header);
                }

                var data = ConvertData(inputSlip.InputSlipDataList[targetLineNumber - 1]);

                return new BEJournalBookDetail()
                {
                    Header = header,
                    Data = data
                };
            }

            /// <summary>
            /// 伝票ヘッダ情報から仕訳帳明細ヘッダ情報への変換処理
            /// </summary>
            /// <param name="inputSlipHeader">伝票ヘッダ情報</param>
            /// <returns>仕訳帳明細ヘッダ</returns>
            private BEJournalBookHeader ConvertHeader(BEInputSlipHeader inputSlipHeader)
            {
                // Copies header fields one by one. A field not listed here is left at its default
                // in the journal book header.
                return new BEJournalBookHeader
                {
                    JournalHeaderId = inputSlipHeader.Id,
                    Date = inputSlipHeader.Date,
                    Number = inputSlipHeader.Number,
                    JournalClass = inputSlipHeader.JournalClass,
                    ManageClass = inputSlipHeader.ManageClass,
                    InputDateTime = inputSlipHeader.InputDateTime,
                    InputAreaUserId = inputSlipHeader.InputAreaUserId,
                    InputProgramClass = inputSlipHeader.InputProgramClass,
                    InputMode = inputSlipHeader.InputMode,
                    InputModuleName = inputSlipHeader.InputModuleName,
                    Reserve1 = inputSlipHeader.Reserve1,
                    Reserve2 = inputSlipHeader.Reserve2,
                    Reserve3 = inputSlipHeader.Reserve3,
                    ReserveMoney1 = inputSlipHeader.ReserveMoney1,
                    ReserveMoney2 = inputSlipHeader.ReserveMoney2,
                    ReserveMoney3 = inputSlipHeader.ReserveMoney3,
                    ReserveString1 = inputSlipHeader.ReserveString1,
                    ReserveString2 = inputSlipHeader.ReserveString2,
                    ReserveString3 = inputSlipHeader.ReserveString3,
                    State = inputSlipHeader.State,
                    UpdateTime = inputSlipHeader.UpdateTime
                };
            }
            /// <summary>
            /// 伝票データ情報から仕訳帳明細データ情報への変換処理
            /// </summary>
            /// <param name="inputSlipData">伝票データ情報</param>
            /// <returns>仕訳帳明細データ</returns>
            private BEJournalBookData ConvertData(BEInputSlipData inputSlipData)
            {
                // Copies every debit, credit and shared line field listed here. A field added to
                // the slip line needs an entry here to reach the result.
                return new BEJournalBookData()
                {
                    JournalHeaderId = inputSlipData.JournalHeaderId,
                    LineNumber = inputSlipData.LineNumber,
                    DrId = inputSlipData.DrId,
                    DrTaxCalcMode = inputSlipData.DrTaxCalcMode,
                    DrBuId = inputSlipData.DrBuId,
                    DrKmkId = inputSlipData.DrKmkId,
                    DrHojoId = inputSlipData.DrHojoId,
                    DrTaxClassId = inputSlipData.DrTaxClassId,
                    DrTaxKmkId = inputSlipData.DrTaxKmkId,
                    DrMoney = inputSlipData.DrMoney,
                    DrTaxMoney = inputSlipData.DrTaxMoney,
                    DrTaxOrgMoney = inputSlipData.DrTaxOrgMoney,
                    DrStamp = inputSlipData.DrStamp,
                    DrBankTransferState = inputSlipData.DrBankTransferState,
                    DrReserve1 = inputSlipData.DrReserve1,
                    DrReserve2 = inputSlipData.DrReserve2,
                    DrReserve3 = inputSlipData.DrReserve3,
                    DrFCInfo = inputSlipData.DrFCInfo,
                    CrId = inputSlipData.CrId,
                    CrTaxCalcMode = inputSlipData.CrTaxCalcMode,
                    CrBuId = inputSlipData.CrBuId,
                    CrKmkId = inputSlipData.CrKmkId,
                    CrHojoId = inputSlipData.CrHojoId,
                    CrTaxClassId = inputSlipData.CrTaxClassId,
                    CrTaxKmkId = inputSlipData.CrTaxKmkId,
                    CrMoney = inputSlipData.CrMoney,
                    CrTaxMoney = inputSlipData.CrTaxMoney,
                    CrTaxOrgMoney = inputSlipData.CrTaxOrgMoney,
                    CrStamp = inputSlipData.CrStamp,
                    CrBankTransferState = inputSlipData.CrBankTransferState,
                    CrReserve1 = inputSlipData.CrReserve1,
                    CrReserve2 = inputSlipData.CrReserve2,
                    CrReserve3 = inputSlipData.CrReserve3,
                    CrFCInfo = inputSlipData.CrFCInfo,
                    RemId = inputSlipData.RemId,
                    Number1 = inputSlipData.Number1,
                    Number2 = inputSlipData.Number2,
                    LabelId = inputSlipData.LabelId,
                    LabelString = inputSlipData.LabelString,
                    Summary = inputSlipData.Summary
                };
            }
        }

        /// <summary>
        ///一括変更の実行
        /// </summary>
        /// <param name="modifyInputSlipWithOpLogList">修正済み伝票情報対応の操作ログ明細情報リスト</param>
        /// <param name="beforeModifyInputSlipDict">修正前の伝票情報の辞書</param>
        /// <param name="progressManageInfo">進捗管理情報</param>
        /// <returns>一括変更処理の結果の辞書</returns>
        private Dictionary<int, BusinessEntityResult<BEInputSlip>> ExecuteBatchModify(List<BIInputSlipWithOpLog> modifyInputSlipWithOpLogList, Dictionary<int, BEInputSlip> beforeModifyInputSlipDict, ProgressManageInfo progressManageInfo)
        {
            // All slips go to the journal process in one call, together with the progress info.
            // The returned status decides how the per-slip results are built.
            var batchModifyResult = BCFactory.Instance.CreateBPJournalProcess().BatchModifyWithLogDetailTransactionIndividual(modifyInputSlipWithOpLogList, progressManageInfo);

            // On Completed, each slip has its own result. Any other status gives every slip the
            // same batch-level error.
            if (batchModifyResult.Status == BusinessStatus.Completed)
            {
                return GetBatchModifyResultDictionary(batchModifyResult.Target, modifyInputSlipWithOpLogList, beforeModifyInputSlipDict);
            }
            return GetBatchModifyFailureResultDictionary(batchModifyResult, modifyInputSlipWithOpLogList, beforeModifyInputSlipDict);
        }

        /// <summary>
        /// 変更伝票修正の結果の辞書を取得する。
        /// </summary>
        /// <param name="resultList">個別伝票修正処理メソッドの戻り値リスト</param>
        /// <param name="inputSlipWithOpLogList">修正済み伝票情報対応の操作ログ明細情報リスト</param>
        /// <param name="beforeModifyInputSlipDict">修正前の伝票情報の辞書</param>
        /// <returns>一括変更処理の結果の辞書</returns>
        private Dictionary<int, BusinessEntityResult<BEInputSlip>> GetBatchModifyResultDictionary(List<BusinessEntityResult<BEInputSlip>> resultList, List<BIInputSlipWithOpLog> inputSlipWithOpLogList, Dictionary<int, BEInputSlip> beforeModifyInputSlipDict)
        {
            // The counter pairs results and slips by position, so the i-th result is taken to
            // belong to the i-th slip.
            var cnt = 0;
            var resultDict = new Dictionary<int, BusinessEntityResult<BEInputSlip>>();

            resultList.ForEach((result) =>
            {
                var headerId = inputSlipWithOpLogList[cnt++].InputSlip.InputSlipHeader.Id;
                // A failed slip gets its original version as Target, so the rows shown afterwards
                // carry the values from before the change.
                if (result.Status == BusinessStatus.Error)
                {
                    if (!beforeModifyInputSlipDict.TryGetValue(headerId, out var value))
                    {
                        // A failed slip whose header id has no original raises a key-not-found
                        // exception instead of returning a result without a Target.
                        throw AccExceptionFactory.CreateKeyNotFoundException("修正前伝票");
                    }
                    result.Target = value;
                }
                // Header ids are distinct here, because the slip list was built from distinct
                // headers.
                resultDict.Add(headerId, result);
            });
            return resultDict;
        }

        /// <summary>
        /// 一括変更処理失敗時の個別結果の辞書を取得する。
        /// </summary>
        /// <param name="modifyResult">一括変更処理の戻り値</param>
        /// <param name="inputSlipWithOpLogList">修正済み伝票情報対応の操作ログ明細情報リスト</param>
        /// <param name="beforeModifyInputSlipDict">修正前の伝票情報の辞書</param>
        /// <returns>一括変更処理の結果の辞書</returns>
        private Dictionary<int, BusinessEntityResult<BEInputSlip>> GetBatchModifyFailureResultDictionary(BEInputSlipResultList modifyResult, List<BIInputSlipWithOpLog> inputSlipWithOpLogList, Dictionary<int, BEInputSlip> beforeModifyInputSlipDict)
        {
            // Every slip is reported with the same error code and message from the batch result,
            // and its original version as Target.
            var resultDict = new Dictionary<int, BusinessEntityResult<BEInputSlip>>();

            inputSlipWithOpLogList.ForEach((inputSlipWithOpLog) =>
            {
                if (!beforeModifyInputSlipDict.TryGetValue(inputSlipWithOpLog.InputSlip.InputSlipHeader.Id, out var value))
                {
                    throw AccExceptionFactory.CreateKeyNotFoundException("修正前伝票");
                }
                var result = new BusinessEntityResult<BEInputSlip>();
                result.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                result.Target = value;
                resultDict.Add(inputSlipWithOpLog.InputSlip.InputSlipHeader.Id, result);
            });
            return resultDict;
        }

        /// <summary>
        ///伝票修正処理メソッドの結果から、個別結果への変換処理
        /// </summary>
        /// <param name="targetLineList">変更対象行リスト</param>
        /// <param name="batchModifyResultDict">変更処理結果の辞書</param>
        /// <returns>修正した仕訳帳明細の一覧</returns>
        private List<BusinessEntityResult<BEJournalBookDetail>> ConvertToJournalBookDetailResult(List<BETaxClassModifyTargetLine> targetLineList, Dictionary<int, BusinessEntityResult<BEInputSlip>> batchModifyResultDict)
        {
            // The converter caches headers, so lines of the same slip share one converted header.
            var converter = new JournalBookDetailConverter();
            var resultList = new List<BusinessEntityResult<BEJournalBookDetail>>();

            targetLineList.ForEach((targetLine) =>
            {
                // A target line whose header has no result is skipped, so the output can be
                // shorter than the target list.
                if (!batchModifyResultDict.TryGetValue(targetLine.JournalHeaderId, out var batchModifyResult))
                {
                    return;
                }
                var result = new BusinessEntityResult<BEJournalBookDetail>();
                if (batchModifyResult.Status == BusinessStatus.Error)
                {
                    // The new code is MethodCode_BatchModifyTaxClass followed by the three
                    // characters at index 8 of the inner code. If those characters are "123", the
                    // result is "BCTCM667123". An inner code shorter than 11 characters makes
                    // Substring throw.
                    var errorCode = string.Format("{0}{1}", MethodCode_BatchModifyTaxClass, batchModifyResult.ErrorCode.Substring(8, 3));
                    result.SetErrorInfo(errorCode, batchModifyResult.ErrorMessage);
                    result.InnerResult = batchModifyResult;
                }
                // Target is set even on error; for a failed slip it is built from the original
                // slip placed there earlier.
                result.Target = converter.Execute(batchModifyResult.Target, targetLine.LineNumber);
                resultList.Add(result);
            });
            return resultList;
        }

        /// <summary>
        /// 税区分の一括変更を中止
        /// </summary>
        /// <returns>業務結果</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_Cancel + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessResult Cancel()
        {
            // Delegates to the progress component with this component's progress type; no progress
            // entry is read or changed here.
            return BCFactory.Instance.CreateBCProgressInternal().Cancel_Internal(TaxClassModifyProgressType);
        }
    }
}
