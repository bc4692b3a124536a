/*
 * Processor for company basic information, a BEXComp made of company data and its month ranges.
 * Modify and Get address the record with id 1: they build a BPXCompMethodContext, register
 * constraint objects, run CheckConstraints, and then use context state such as Source and
 * ExclusiveRecord. After its constraints pass, Modify updates the company and then the month
 * ranges through internal components, releases the lock and fills the operation log with
 * before/after details. ModifyWithPattern takes a named sync lock and delegates to its own method
 * context. GetCache and GetPrevious read from the cache or the previous data area. SyncCache
 * refreshes the company cache and then the month-range cache and adds their values.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework.Menu;
using System.Reflection;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 会社基本情報組み込みコンポーネントのプロセッサ コラボレータの実装クラスです。
    /// </summary>
    [ExceptionContext(BPXComp.Info, BPXComp.ErrCode)]
    [LoggingContext, SessionContext(SessionMode.Required), OperationLogContext()]
    public class BPXComp : ContextBoundObject, IBPXComp
    {
        /// <summary>
        /// Info and ErrCode feed the class-level ExceptionContext. Each method's error code is
        /// ErrCode + its three-digit number + ExpErrCode; e.g. Modify yields BPXCP020900.
        /// </summary>
        internal const string Info = "会社基本情報";
        internal const string ErrCode = "BPXCP";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each method code is ErrCode followed by the same three-digit number that appears in that
        /// method's MethodException error code.
        /// </summary>
        private const string MethodCode_Modify = "BPXCP020";
        private const string MethodCode_ModifyWithPattern = "BPXCP022";
        private const string MethodCode_Get = "BPXCP060";
        private const string MethodCode_GetCache = "BPXCP063";
        private const string MethodCode_GetPrevious = "BPXCP065";
        private const string MethodCode_SyncCache = "BPXCP120";


        /// <summary>
        /// 会社基本情報を修正します。
        /// </summary>
        /// <param name="beXComp">会社基本情報ビジネスエンティティ</param>
        /// <returns>変更後のビジネスエンティティを含んだ結果情報</returns>
        /// <remarks>会社情報と月期間情報からの反映を併せて行います。</remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required), OperationLogEntry(ForceTarget = true)]
        public BusinessEntityResult<BEXComp> Modify(BEXComp beXComp)
        {
            BusinessEntityResult<BEXComp> businessEntityResult = new BusinessEntityResult<BEXComp>();

            BPXCompMethodContext context = new BPXCompMethodContext(businessEntityResult);
            context.Target = beXComp;
            // The company basic information is addressed by the fixed id 1, the same id Get passes
            // to Retrieve.
            context.TargetId = 1;
            context.MethodCode = MethodCode_Modify;

            // 制約条件検査
            // 必須チェック
            context.Constraints.Add(new ExceptionConstraintNotNull());
            // 仕様書準拠チェック
            context.Constraints.Add(new ExceptionConstraintSpec());
            // 排他ロック
            context.Constraints.Add(new ConstraintBeginLock());
            // 会社基本情報更新
            context.Constraints.Add(new ConstraintUpdateXComp());

            // Every constraint is registered before this single CheckConstraints call. Its result
            // replaces the local reference, so all later error and Target writes go to the object
            // it returned.
            businessEntityResult = (BusinessEntityResult<BEXComp>)context.CheckConstraints();

            // 制約条件検査の結果、エラーが発生している場合は処理中断
            if (businessEntityResult.Status != BusinessStatus.Completed)
            {
                // Any status other than Completed stops here, including non-error outcomes; Get and
                // GetPrevious stop only on Error.
                return businessEntityResult;
            }

            // 修正前の情報を保持しておく
            BEXComp beXCompBefore = context.Source as BEXComp;

            // 会社情報データアクセスロジック
            BusinessEntityResult<BEComp> beCompResult;
            // The second argument is passed as true. The company entity returned here, not
            // beXComp.Comp, becomes the company in the final result.
            beCompResult = Acc.BusinessComponent.BCFactory.Instance.CreateBCCompInternal().Modify_Internal(beXComp.Comp, true);

            // 会社情報が無ければ、その先の処理は行わない。
            if (beCompResult.Status != BusinessStatus.Completed)
            {
                // The inner component's error code and message are surfaced on the outer result,
                // and its full result is kept in InnerResult for detail.
                businessEntityResult.SetErrorInfo(beCompResult.ErrorCode, beCompResult.ErrorMessage);
                businessEntityResult.InnerResult = beCompResult;
                return businessEntityResult;
            }

            // 月期間情報データアクセスロジック
            BusinessEntityResult<List<BEMonthRange>> beMonthRangeResult;
            // Month ranges are rebuilt against the new start and end dates, so this must follow
            // the company update.
            beMonthRangeResult = Acc.BusinessComponent.BCFactory.Instance.CreateBCMonthRangeInternal().Modify_Internal(beXComp.MonthRanges, beXComp.Comp.StartDate, beXComp.Comp.EndDate);

            // 月期間情報が更新できなければ、エラーを返す（会社情報の更新も取り消す）。
            if (beMonthRangeResult.Status != BusinessStatus.Completed)
            {
                businessEntityResult.SetErrorInfo(beMonthRangeResult.ErrorCode, beMonthRangeResult.ErrorMessage);
                businessEntityResult.InnerResult = beMonthRangeResult;
                // The lock taken during constraint checking is released before the error is
                // returned.
                context.Unlock();
                return businessEntityResult;
            }

            // A new entity is assembled from what the two updates returned, so the caller sees
            // stored values rather than its own input.
            BEXComp xComp = new BEXComp();
            xComp.Comp = beCompResult.Target;
            xComp.MonthRanges = beMonthRangeResult.Target;
            businessEntityResult.Target = xComp;

            // 排他ロックの解除
            context.Unlock();

            // 操作ログの設定
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The log entry is typed as a modify, and its summary's @Name placeholder is filled
            // with the input company name.
            bpContext.CurrentOpLog.Type = OperationLogType.Modify;
            bpContext.CurrentOpLog.SummaryFormat = Organization.ReplaceCompanyText("会社基本情報[@Name]を修正");
            bpContext.SetOpLogSummary("@Name", beXComp.Comp.Name);
            // ConvertDetailLogValue is attached so that individual property values in the detail
            // log can be turned into display text.
            bpContext.CurrentOpLog.ConvertToDetailValue += this.ConvertDetailLogValue;
            // beXCompBefore comes from context.Source as left by constraint checking. It must be a
            // BEXComp, otherwise the as-cast gives null and this dereference throws.
            bpContext.CurrentOpLog.SetDetailsByEntity(beXCompBefore.Comp, xComp.Comp);
            // 仕訳締切日付が書き換わった場合は、重要変更に記録
            if (!(beXCompBefore.Comp.JournalLockDate.Equals(xComp.Comp.JournalLockDate)) || !(beXCompBefore.Comp.JournalLockJournalClass.Equals(xComp.Comp.JournalLockJournalClass)))
            {
                // A change to either the lock date or the lock journal class raises the log level
                // to Important and adds one combined before/after detail line.
                bpContext.CurrentOpLog.Level = OperationLogLevel.Important;
                bpContext.CurrentOpLog.AddDetailValue("仕訳締切日付", this.CreateJournalLockDateLog(beXCompBefore.Comp), this.CreateJournalLockDateLog(xComp.Comp));
            }

            return businessEntityResult;
        }
        /// <summary>
        /// 詳細情報のプロパティ値変換
        /// </summary>
        /// <param name="prop">プロパティ</param>
        /// <param name="value">値</param>
        /// <returns>変換後の文字列</returns>
        private string ConvertDetailLogValue(PropertyInfo prop, object value)
        {
            // Properties not listed below fall through and return null.
            string valueStr = null;

            // Matching is by property-name string, so renaming a property on the entity drops its
            // custom text without a compile error. Each cast assumes the value's runtime type and
            // throws if it differs.
            if (prop.Name == "JournalNumberMode")
                valueStr = ((JournalNumberMode)value).ToStringEx();
            else if (prop.Name == "JournalNumberCheckMode")
                valueStr = ((JournalNumberCheckMode)value).ToStringEx();
            else if (prop.Name == "JournalExtensionItemMode" || prop.Name == "ProductionCostKmkMode")
                valueStr = (bool)value ? "使用する" : "使用しない";
            else if (prop.Name == "ReportHeaderNameType")
                valueStr = Tool.GetEnumFieldText<ReportHeaderNameType>((ReportHeaderNameType)value);
            else if (prop.Name == "ApprovalUserMode")
                valueStr = (bool)value ? "承認できる" : "承認できない";
            else if (prop.Name == "ApprovalRank1Level" ||
                prop.Name == "ApprovalRank2Level" ||
                prop.Name == "ApprovalRank3Level" ||
                prop.Name == "ApprovalRank4Level")
                valueStr = ((ApprovalLevel)value).ToStringEx();
            else if (prop.Name == "JournalApprovalMode")
                valueStr = ((JournalApprovalMode)value).ToStringEx();
            else if (prop.Name == "EBookSaveMode")
                valueStr = (bool)value ? "電子帳簿保存する" : "電子帳簿保存しない";
            else if (prop.Name == "FCManageMode")
                valueStr = (bool)value ? "管理する" : "管理しない";
            else if (prop.Name == "DomesticFCTransaction")
                valueStr = (bool)value ? "行う" : "行わない";
            else if (prop.Name == "DefaultKmkAttributePattern")
                valueStr = BEComp.GetDefaultKmkAttributePatternOutLine((int)value);

            return valueStr;
        }

        /// <summary>
        /// 仕訳締切日付のログを作成
        /// </summary>
        /// <param name="comp">会社情報</param>
        /// <returns>仕訳締切日付のログ</returns>
        private string CreateJournalLockDateLog(BEComp comp)
        {
            // An empty IntDate means no lock date is set and yields the fixed "not set" text.
            // Otherwise the result is the date string and the journal class's long text, joined by
            // a space.
            IntDate lockDate = comp.JournalLockDate;
            string lockJournalClass = comp.JournalLockJournalClass.ToStringExLongText();

            if (lockDate != IntDate.Empty)
                return string.Format("{0} {1}", lockDate.ToAccSeirekiString(), lockJournalClass);
            else
                return "設定しない";
        }

        /// <summary>
        /// 会社基本情報を予算パターンの情報を含めて修正します。
        /// </summary>
        /// <param name="beXComp">会社基本情報ビジネスエンティティ</param>
        /// <returns>修正した内容のビジネスエンティティを含んだ会社基本情報、予算パターン情報の結果情報</returns>
        /// <remarks>会社情報と月期間情報からの反映を併せて行います。</remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "022" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BIXCompWithPatternResult ModifyWithPattern(BEXComp beXComp)
        {
            // クロス整合性を保証するために、会社情報に関するロックを取得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("XComp");

            // The sync lock on the name XComp is taken before the method context runs, so this
            // update is serialized with other callers that lock the same name.
            BPXCompModifyWithPatternMethodContext methodContext = new BPXCompModifyWithPatternMethodContext(MethodCode_ModifyWithPattern);
            return methodContext.ExecuteModifyWithPattern(beXComp);
        }


        /// <summary>
        /// 会社基本情報を取得します。
        /// </summary>
        /// <param name="forUpdate">修正用として取得するかを示すブール値。</param>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEXComp> Get(Boolean forUpdate)
        {
            // 返却用の戻り値
            BusinessEntityWithLockResult<BEXComp> businessEntityWithLockResult = new BusinessEntityWithLockResult<BEXComp>();

            // A lock-aware result type is used so the caller receives ExclusiveRecord along with
            // the entity. ConstraintBeginLock is added only when forUpdate is true; otherwise no
            // constraint is registered.
            BPXCompMethodContext context = new BPXCompMethodContext(businessEntityWithLockResult);
            context.TargetId = 1;
            context.MethodCode = MethodCode_Get;

            // 修正用に取得するのであれば、排他ロック検査を行う。
            if (forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }

            businessEntityWithLockResult = (BusinessEntityWithLockResult<BEXComp>)context.CheckConstraints();

            // 制約条件検査の結果、エラーが発生している場合は処理中断
            if (businessEntityWithLockResult.Status == BusinessStatus.Error)
            {
                return businessEntityWithLockResult;
            }

            // 会社基本情報ビジネスエンティティの取得
            context.Retrieve(1, false);

            // Target is whatever Retrieve left in context.Source, and ExclusiveRecord is copied
            // from the context for the caller.
            businessEntityWithLockResult.Target = (BEXComp)context.Source;
            businessEntityWithLockResult.ExclusiveRecord = context.ExclusiveRecord;

            return businessEntityWithLockResult;
        }

        /// <summary>
        /// キャッシュに格納しているデータを返却する
        /// なければ、Nullを返却する
        /// </summary>
        /// <returns>会社情報結果情報</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "063" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEXComp> GetCache()
        {
            BusinessEntityResult<BEXComp> businessEntityResult = new BusinessEntityResult<BEXComp>();

            BPXCompMethodContext context = new BPXCompMethodContext(businessEntityResult);

            context.MethodCode = MethodCode_GetCache;

            // No constraints run and no TargetId is set. The result's status stays as constructed,
            // and only Target is filled from context.Source.
            context.RetrieveCache();

            businessEntityResult.Target = (BEXComp)context.Source;
            return businessEntityResult;
        }

        /// <summary>
        /// 引継ぎ元データエリアの情報を取得します。
        /// 引継ぎ元データエリアがなければ、Nullを返却する
        /// </summary>
        /// <returns>会社情報結果情報</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "065" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEXComp> GetPrevious()
        {
            BusinessEntityResult<BEXComp> businessEntityResult = new BusinessEntityResult<BEXComp>();

            BPXCompMethodContext context = new BPXCompMethodContext(businessEntityResult);

            context.MethodCode = MethodCode_GetPrevious;

            // 会社情報が無ければ引き継ぎ元データエリアは作られないのでありえないが念のため
            if (!context.RetrieveComp())
            {
                return businessEntityResult;
            }

            // 引き継ぎ元データエリアがない場合は、会社情報は取得できているが
            // そのまま引き継ぐと、会社情報が二重に存在することになるため、ここで処理を終わらせる
            if (String.IsNullOrEmpty(context.Comp.PreviousAreaName))
            {
                return businessEntityResult;
            }

            // These six constraints run only once a previous area name exists, and all of them are
            // checked in the single call below.
            context.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
            context.Constraints.Add(new ConstraintPastDataAreaStatus());
            context.Constraints.Add(new ConstraintPastDataAreaVersion());
            context.Constraints.Add(new ConstraintDifferenceChainId());
            context.Constraints.Add(new ConstraintChainPreviousCompTerm());
            context.Constraints.Add(new ConstraintPreviousAreaUser());

            businessEntityResult = (BusinessEntityResult<BEXComp>)context.CheckConstraints();

            // 制約条件検査の結果、エラーが発生している場合は処理中断
            if (businessEntityResult.Status == BusinessStatus.Error)
            {
                return businessEntityResult;
            }

            // 会社基本情報ビジネスエンティティの取得
            context.RetrievePrevious(context.Comp.PreviousAreaName);

            // Target is taken from context.Source after RetrievePrevious has read the named
            // previous area.
            businessEntityResult.Target = (BEXComp)context.Source;

            return businessEntityResult;
        }

        /// <summary>
        /// キャッシュを削除する
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "120" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            // AccLog.Lap marks timing checkpoints around the two cache syncs.
            AccLog.Lap("BPXComp.SyncCache 1");
            BusinessIntResult returnResult = new BusinessIntResult();
            // The company cache is synced first. On Error, its result is returned as-is and the
            // month-range cache is not synced.
            BusinessIntResult compIntResult = Acc.BusinessComponent.BCFactory.Instance.CreateBCComp().SyncCache();

            AccLog.Lap("BPXComp.SyncCache 2");
            if (compIntResult.Status == BusinessStatus.Error)
            {
                return compIntResult;
            }

            AccLog.Lap("BPXComp.SyncCache 3");
            BusinessIntResult monthRangeIntResult =Acc.BusinessComponent.BCFactory.Instance.CreateBCMonthRange().SyncCache();
            AccLog.Lap("BPXComp.SyncCache 4");
            if (monthRangeIntResult.Status == BusinessStatus.Error)
            {
                return monthRangeIntResult;
            }

            // On success the two BusinessValue results are added; e.g. 1 and 12 give 13.
            returnResult.BusinessValue = compIntResult.BusinessValue + monthRangeIntResult.BusinessValue;

            return returnResult;
        }
    }
}
