/*
 * Provides create, modify, erase, lookup, code-change, bulk-create, batch-lock and initialization
 * operations for 摘要文 records and their entry lines. Most methods wrap a result in a
 * BCRemMethodContext with the target and method code, register IBusinessConstraint checks, run
 * CheckConstraints and return early on BusinessStatus.Error before calling the DARem object from
 * DAFactory. Unique and foreign-key violations are caught and mapped by DbConstraints name to
 * constraint codes such as "001", "007" and "010", and names that match no handled case are
 * rethrown. Entry line numbers are reset from 1 before entry-carrying inserts and updates, and
 * Create, Modify, Erase and ChangeCode put op-log values into the call context's BPContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 摘要文のためのビジネスコンポーネントです。
    /// </summary>
    /// <remarks>
    /// 特定の [Remote] 層で使用することを推奨します。
    /// </remarks>
    [
    ExceptionContext(
        Info,
        ErrCode,
        ServerLayerType.BusinessComponent
    ),
    LoggingContext,
    SessionContext(SessionMode.Required),
    OperationLogContext
    ]
	public class BCRem
		: System.ContextBoundObject,
        TORMETO.Acc.BusinessComponent.IBCRemInternal,
		TORMETO.Acc.BusinessComponent.IBCRem
	{
        #region エラーメッセージ(XML) 定義

        internal const string Info    = "摘要文";
        /// <summary>
        /// Component prefix used in each MethodException ErrCode expression, where it is
        /// concatenated with a method code and ExpErrCode.
        /// </summary>
        internal const string ErrCode = "BCREM";

        /// <summary>
        /// Trailing code appended to every attribute ErrCode; the per-case three-digit codes such
        /// as "001", "003" or "529" are supplied separately when a constraint error is set.
        /// </summary>
        internal const string ExpErrCode = "900";
		#endregion


        #region データベース初期化ファイル

        /// <summary>
        /// Script name for Initialize_Internal, resolved to a full path through
        /// PathCreator.CreateScriptFilePath; the resolved file must exist or initialization throws.
        /// </summary>
        private const string InitialDataFileName = "Rem.InitialData.sql";

		#endregion


        #region 内部クラス定義

        /// <summary>
        /// Constraint names compared against the Constraint property of
        /// DuplicateKeyConstraintException and ReferenceConstraintException; a caught violation
        /// whose name matches no handled case is rethrown, so these strings must equal the names
        /// the data layer reports.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_Rem                      = "PK_Rem";
            public const string UK_Rem_Code                 = "UK_Rem_Code";
            public const string UK_RemEntry_RemId_LineNumber = "UK_RemEntry_RemId_LineNumber";
            public const string FK_RemEntry_RemId = "FK_RemEntry_RemId";
            public const string FK_RemEntry_EntryDrKmkId = "FK_RemEntry_EntryDrKmkId";
            public const string FK_RemEntry_EntryCrKmkId = "FK_RemEntry_EntryCrKmkId";
           
        }
		#endregion


        #region メソッドコード定義

        /// <summary>
        /// Method codes assigned to methodContext.MethodCode and concatenated into MethodException
        /// error codes; several methods share one, e.g. BatchCreate, BatchCreateForReceive and
        /// CreateCoreWrapper all use MethodCode_BatchCreate on their attributes, while
        /// CreateCoreWrapper sets MethodCode_Create on its context.
        /// </summary>
        private const string MethodCode_Create = "BCREM010";
        private const string MethodCode_Modify = "BCREM020";
        private const string MethodCode_Erase = "BCREM030";
        private const string MethodCode_Find = "BCREM050";
        private const string MethodCode_Get = "BCREM060";
        private const string MethodCode_GetCount = "BCREM070";
        private const string MethodCode_ChangeCode = "BCREM040";
        private const string MethodCode_GetContainMasterCount = "BCREM310";
        private const string MethodCode_SyncCache = "BCREM120";
        private const string MethodCode_ModifyEntry_Internal = "BCREM510";
        private const string MethodCode_BatchErase_Internal = "BCREM701";
        private const string MethodCode_Initialize_Internal = "BCREM703";
        private const string MethodCode_BatchCreate = "BCREM601";
        private const string MethodCode_BatchLockIntegration = "BCREM924";
        private const string MethodCode_UpdateAnnual = "BCREM951";
        #endregion

        #region 登録系処理
        #region Create
        /// <summary>
        /// データベースに摘要文を作成します。
        /// </summary>
        /// <param name="beRem"> BERem </param>
        /// <returns> 結果 BERem </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Create, Info + "[@Code @Name]を作成")
        ]
        public BusinessEntityResult<BERem> Create(BERem beRem)
        {

            // The result is handed to the context, but each step below replaces result with the
            // object that step returns, so on success the caller gets the object built by
            // ExecuteCreate.
            BusinessEntityResult<BERem> result = new BusinessEntityResult<BERem>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Target = beRem;
            methodContext.MethodCode = BCRem.MethodCode_Create;

            // Only null, spec and entry-line checks are registered; unlike CreateHavePermission,
            // no ConstraintRemMasterLock is added on this path.
            result = this.CheckConstraintsForCreate(methodContext);
            if(result.Status == BusinessStatus.Error) {
                return result;
            }

            result = this.ExecuteCreate(methodContext, beRem);
            if(result.Status == BusinessStatus.Error) {
                return result;
            }

            // Source is passed as null for a create, so SetOpLog fills @Code and @Name but adds no
            // before/after detail value.
            this.SetOpLog(beRem, null);
            return result;
        }

        /// <summary>
        /// データベースに権限チェックせずに摘要文を作成します。
        /// </summary>
        /// <param name="beRem"> BERem </param>
        /// <returns> 結果 BERem </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Create, Info + "[@Code @Name]を作成")
        ]
        public BusinessEntityResult<BERem> CreateHavePermission(BERem beRem)
        {

            BusinessEntityResult<BERem> result = new BusinessEntityResult<BERem>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Target = beRem;
            methodContext.MethodCode = BCRem.MethodCode_Create;

            // Adds ConstraintRemMasterLock with the Create mode on top of the checks Create uses;
            // the insert and op-log steps are identical to Create.
            result = this.CheckConstraintsForCreateHavePermission(methodContext);
            if(result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result = this.ExecuteCreate(methodContext, beRem);
            if(result.Status == BusinessStatus.Error)
            {
                return result;
            }

            this.SetOpLog(beRem, null);
            return result;
        }
        #endregion

        #region Modify
        /// <summary>
        /// データベースの摘要文を更新します。
        /// </summary>
        /// <param name="beRem"> BERem </param>
        /// <returns> 結果 BERem </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Modify, Info + "[@Code @Name]を修正")
        ]
        public BusinessEntityResult<BERem> Modify(BERem beRem)
        {

            BusinessEntityResult<BERem> result = new BusinessEntityResult<BERem>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Target = beRem;
            methodContext.MethodCode = BCRem.MethodCode_Modify;

            // Registers lock, existence, update, code and entry checks against beRem; the
            // context's Source is then read after the update for the before/after op-log
            // comparison.
            result = this.CheckConstraintsForModify(methodContext, beRem);
            if(result.Status == BusinessStatus.Error) {
                return result;
            }

            // ExecuteModify renumbers entry lines, writes through UpdateWrapper and calls Unlock
            // only on success; an error result returns before SetOpLog, so no summary values are
            // written.
            result = this.ExecuteModify(methodContext, beRem);
            if(result.Status == BusinessStatus.Error) {
                return result;
            }
            // If Source is not a BERem the `as` cast yields null and SetOpLog sets only the
            // summary values, without a name detail.
            this.SetOpLog( beRem, methodContext.Source as BERem );
            return result;
        }

        /// <summary>
        /// データベースの権限チェックせず摘要文を更新します。
        /// </summary>
        /// <param name="beRem"> BERem </param>
        /// <returns> 結果 BERem </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Modify, Info + "[@Code @Name]を修正")
        ]
        public BusinessEntityResult<BERem> ModifyHavePermission(BERem beRem)
        {

            BusinessEntityResult<BERem> result = new BusinessEntityResult<BERem>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Target = beRem;
            methodContext.MethodCode = BCRem.MethodCode_Modify;

            // Same flow as Modify, with ConstraintRemMasterLock in Modify mode appended as the
            // last registered constraint.
            result = this.CheckConstraintsForModifyHavePermission(methodContext, beRem);
            if(result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result = this.ExecuteModify(methodContext, beRem);
            if(result.Status == BusinessStatus.Error)
            {
                return result;
            }
            this.SetOpLog(beRem, methodContext.Source as BERem);
            return result;
        }

        #endregion

        #region Erase
        /// <summary>
        /// データベースから摘要文を削除します。
        /// </summary>
        /// <param name="beRem"> BERem </param>
        /// <returns> 結果 BusinessResult </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = ErrCode + MethodCode_Erase + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Erase, Info + "[@Code @Name]を削除")
        ]
        public BusinessResult Erase(BERem beRem)
        {

            BusinessResult result = new BusinessResult();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Target = beRem;
            methodContext.MethodCode = BCRem.MethodCode_Erase;

            // Registered in order: argument checks, the lock, existence (code "003"), update check
            // (code "004"), then ConstraintRemMasterLock with the Delete mode, all evaluated
            // against beRem as Target.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(Info, beRem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", 
                ErrorMessageConstraint.GetUpdateMessage3(Info, beRem)));
            methodContext.Constraints.Add(new ConstraintRemMasterLock(ConstraintRemMasterLock.CheckMethodType.Delete));

            result = methodContext.CheckConstraints();
            if(result.Status == BusinessStatus.Error) {
                return result;
            }

            // The delete is issued with methodContext.Source rather than the caller's beRem, and
            // the @Code and @Name values below also come from Source, not from the argument.
            BERem source = methodContext.Source as BERem;
            DAFactory.Instance.CreateDARem().DeleteWrapper(source);

            // Unlock is reached only after DeleteWrapper returns; an early constraint error or an
            // exception from the delete skips it here.
            methodContext.Unlock();

            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Code", source.Code);
            bpContext.SetOpLogSummary("@Name", source.Name);

            return result;
        }
        #endregion

        #endregion

        #region 参照系処理

        #region Find
        /// <summary>
        /// 指定した抽出条件でデータベースから摘要文のリストを抽出します。
        /// </summary>
        /// <param name="beCondition"> BERemCondition </param>
        /// <returns> 結果 BERem </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode),
        TransactionSupport(TransactionMode.RequiresNew)
        ]
        public BusinessEntityResult<List<BERem>> Find(BERemCondition beCondition)
        {

            BusinessEntityResult<List<BERem>> result = new BusinessEntityResult<List<BERem>>();
            BCMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCRem.MethodCode_Find;

            // Only the condition spec is checked; beCondition goes unchanged to SelectWrapper and
            // the returned list becomes Target. The method runs in its own transaction
            // (RequiresNew), and UpdateAnnual_Internal calls it with a null condition.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BERem>>;
            if(result.Status == BusinessStatus.Error) {
                return result;
            }

            List<BERem> list = DAFactory.Instance.CreateDARem().SelectWrapper(beCondition);

            result.Target = list;
            return result;
        }
        #endregion

        #region Get
        /// <summary>
        /// データベースから指定した識別子を持つ摘要文を取得します。
        /// </summary>
        /// <param name="id"> Int32 </param>
        /// <param name="forUpdate"> Boolean </param>
        /// <returns> 結果 BERem </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_Get + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
    
        public BusinessEntityWithLockResult<BERem> Get(Int32 id, Boolean forUpdate)
        {

            BusinessEntityWithLockResult<BERem> result = new BusinessEntityWithLockResult<BERem>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.TargetId = id;
            methodContext.MethodCode = BCRem.MethodCode_Get;

            // With forUpdate the lock constraint is registered ahead of the existence check and
            // the context's ExclusiveRecord is copied to the result below; without it no lock
            // constraint is added. The existence message uses GetNotExistMessage1 because only an
            // id is known here.
            if(forUpdate) {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ConstraintExist(false, "003",
                ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = methodContext.CheckConstraints() as BusinessEntityWithLockResult<BERem>;
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            // A direct cast, not `as`: a Source that is not a BERem throws InvalidCastException
            // here instead of yielding null.
            BERem target = (BERem)methodContext.Source;

            result.Target = target;

            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }
        #endregion

        #region GetCount
        /// <summary>
        /// 指定した抽出条件でデータベースから摘要文のレコード件数を取得します。
        /// </summary>
        /// <param name="beCondition"> BERemCondition </param>
        /// <returns> 結果 Int32 </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetCount + ExpErrCode),
        TransactionSupport(TransactionMode.RequiresNew)
        ]
        public BusinessIntResult GetCount(BERemCondition beCondition)
        {

            BusinessIntResult result = new BusinessIntResult();
            BCMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = BCRem.MethodCode_GetCount;

            // Same condition check as Find; the count from SelectCount goes into BusinessValue
            // rather than Target.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = methodContext.CheckConstraints() as BusinessIntResult;
            if(result.Status == BusinessStatus.Error) {
                return result;
            }

            result.BusinessValue = DAFactory.Instance.CreateDARem().SelectCount(beCondition);
            return result;
        }
        #endregion
        #endregion

        #region コード変更処理
        /// <summary>
        /// 摘要文のコードをデータベース上で変更します。
        /// </summary>
        /// <param name="beRem"> BERem </param>
        /// <returns> 実行結果ステータス BusinessEntityResult </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.ChangeCode, ErrCode = ErrCode + MethodCode_ChangeCode + ExpErrCode),
        OperationLogEntry(OperationLogType.ChangeCode, Info + "[@OldCode @OldName]を[@Code]にコード変更"),
        TransactionSupport(TransactionMode.Required)
        ]
        public BusinessEntityResult<BERem> ChangeCode(BERem beRem)
        {
            BusinessEntityResult<BERem> result = new BusinessEntityResult<BERem>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Target = beRem;
            methodContext.MethodCode = BCRem.MethodCode_ChangeCode;

            // Same checks as Erase (argument, lock, existence "003", update "004") without the
            // master-lock constraint.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(Info, beRem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", 
                ErrorMessageConstraint.GetUpdateMessage3(Info, beRem)));

            result = methodContext.CheckConstraints() as BusinessEntityResult<BERem>;
            if(result.Status == BusinessStatus.Error) {
                return result;
            }

            // The out record count is not used; the entity ChangeCode returns becomes Target. A
            // duplicate on UK_Rem_Code becomes constraint error "001", and any other duplicate-key
            // name is rethrown with `throw;`, keeping the original stack trace.
            try {
                Int32 recordCount = 0;
                result.Target = DAFactory.Instance.CreateDARem().
                    ChangeCode(beRem, out recordCount);
            }
            catch(DuplicateKeyConstraintException e)
            {
                ConstraintUnique constraintUnique = null;
                switch(e.Constraint)
                {
                    case BCRem.DbConstraints.UK_Rem_Code:
                        constraintUnique = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beRem));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraintUnique) as BusinessEntityResult<BERem>;
            }

            // Unlock and the summary values happen only after a successful change. @OldCode and
            // @OldName come from Source and @Code from the argument, filling the attribute
            // template; e.g. a stored code R01 changed to R10 logs R01 as @OldCode and R10 as
            // @Code.
            methodContext.Unlock();

            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@OldCode", (methodContext.Source as BERem).Code);
            bpContext.SetOpLogSummary("@OldName", (methodContext.Source as BERem).Name);
            bpContext.SetOpLogSummary("@Code", beRem.Code);

            return result;
        }
        #endregion

        #region 摘要文で使用されている勘定科目の件数取得
        /// <summary>
        /// 摘要文で使用されている勘定科目の件数を取得します。
        /// </summary>
        /// <param name="kmkId"></param>
        /// <returns> 摘要文マスタの件数 </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetContainMasterCount + ExpErrCode),
        TransactionSupport(TransactionMode.RequiresNew)
        ]
        public BusinessIntResult GetContainMasterCount(int kmkId)
        {

            // No constraints are checked; the value SelectContainMasterCount returns for kmkId is
            // passed back unchanged.
            BusinessIntResult result = new BusinessIntResult();
            result.BusinessValue = DAFactory.Instance.CreateDARem().SelectContainMasterCount(kmkId);
            return result;
        }
        #endregion
        #region SyncCache
        /// <summary>
        /// キャッシュの状態を再同期します。
        /// </summary>
        /// <returns> キャッシュされている件数 </returns>
        [
        MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_SyncCache + ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported)
        ]
        public BusinessIntResult SyncCache()
        {

            // Runs with TransactionMode.NotSupported and no constraints; BusinessValue is the
            // count the data layer's SyncCache returns.
            BusinessIntResult result = new BusinessIntResult();

            result.BusinessValue = DAFactory.Instance.CreateDARem().SyncCache();

            return result;
        }
        #endregion
        #region 摘要文マスタ一括作成
        /// <summary>
        /// 摘要文マスタを一括で取込します。
        /// </summary>
        /// <remarks>
        /// 本メソッドを実行するには、アプリケーション制御で取り決めた事前の処理を行ってください。
        /// </remarks>
        /// <param name="beRemList">取込対象の摘要文マスタのリスト</param>
        /// <param name="continueInError">途中までの処理結果を保持するか</param>
        /// <returns>摘要文マスタの取込に失敗したレコードのリスト</returns>
        /// <exception cref="BusinessException">
        /// <para>【エラーコード一覧】</para>
        /// <list type="bullet">
        /// <item><term>BCREM601005:</term>
        /// <description>指定したメソッドの引数がNullです。</description></item>
        /// <item><term>BCREM601030:</term>
        /// <description>摘要文コードは他の摘要文と重複しています。[コード] [名称]。[続きはエラーログを確認してください。]</description></item>
        /// <item><term>BCREM601130:</term>
        /// <description>摘要文内容の行番号が重複しています。[コード] [名称]。[続きはエラーログを確認してください。]。</description></item>
        /// <item><term>BCREM601230:</term>
        /// <description>摘要文内容に指定した科目が存在しません。[コード] [名称]。[続きはエラーログを確認してください。]</description></item>
        /// </list>
        /// </exception>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported),
        ]
        public BERemResultList BatchCreateForReceive(List<BERem> beRemList, Boolean continueInError)
        {
            #region 摘要文登録処理

            // Items are created through a separate BCRem instance's private CreateCoreWrapper,
            // which goes straight to ExecuteCreate without the argument and entry-line constraints
            // that Create registers.
            BCRem bcRem = new BCRem();
            BusinessEntityResult<BERem> result = null;

            BERemResultList resultList = new BERemResultList();
            BEOperationLog beOpLog = null;
            List<BEOperationLog> beOpLogList = new List<BEOperationLog>();

            // Template for each success's log summary; e.g. code R01 and name 交通費 give 摘要文[R01
            // 交通費]を作成.
            string opLogFormat = Info + "[{0} {1}]を作成";

            try
            {
                // List.Exists is used as a loop that can stop early: the predicate returns true
                // only to end iteration after a failure when continueInError is false. With three
                // items where the second fails, false leaves two results and one log entry; true
                // leaves three results and two log entries.
                beRemList.Exists(delegate(BERem beRem)
                {
                    // Each item is inserted on its own through CreateCoreWrapper, and this method
                    // runs with TransactionMode.NotSupported. Items created before a failure are not
                    // rolled back.
                    result = bcRem.CreateCoreWrapper(beRem);

                    if(result.Status == BusinessStatus.Error) {
                        // A failed result keeps its code and message and gets the failing input as
                        // Target, so resultList holds successes and failures together in input
                        // order.
                        result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        result.Target = beRem;
                        resultList.Target.Add(result);
                        //途中までの処理結果を保持するか
                        if(continueInError)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    resultList.Target.Add(result);

                    // A log entry is built only for an item whose create succeeded.
                    beOpLog = new BEOperationLog();
                    beOpLog.TargetEntityName = Info;
                    beOpLog.Type = OperationLogType.Create;
                    beOpLog.Summary = string.Format(opLogFormat, beRem.Code, beRem.Name);
                    beOpLogList.Add(beOpLog);

                    return false;
                });
            }
            finally
            {
                // The finally block writes the collected entries even when an exception leaves the
                // loop, so items created before it are still logged; BatchEntry also receives an
                // empty list when nothing succeeded.
                BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(beOpLogList);
            }

            #endregion

            return resultList;
        }
        #endregion

        #region 修正制御処理

        /// <summary>
        /// 摘要文の修正制御処理を実行します。
        /// </summary>
        /// <param name="kmkId">勘定科目識別子</param>
        /// <returns>処理結果</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ModifyEntry_Internal + ExpErrCode),
        TransactionSupport(TransactionMode.RequiresNew),
        ]
        AccBusinessResult IBCRemInternal.ModifyEntry_Internal(int kmkId)
        {
            // Explicit interface implementation, reachable only through IBCRemInternal.
            // UpdateRefKmkRem runs only when SelectContainMasterCount reports more than zero for
            // kmkId; otherwise the new result is returned with nothing done.
            AccBusinessResult result = new AccBusinessResult();

            DARem daRem = DAFactory.Instance.CreateDARem();

            if(daRem.SelectContainMasterCount(kmkId) > 0)
            {
                daRem.UpdateRefKmkRem(kmkId);
            }
            return result;
        }
        #endregion

        #region アプリケーション初始化

        /// <summary>
        /// アプリケーション初始化で使用する、摘要文の一括削除を実行します。
        /// </summary>
        /// <returns>処理結果</returns>
        [
        MethodException(ExceptionVerbType.Execute, ErrCode = ErrCode + MethodCode_BatchErase_Internal + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessResult IBCRemInternal.BatchErase_Internal()
        {
            // ConstraintBeginAllLocks has to pass before DeleteAllWrapper is called; an error from
            // it returns without deleting, and Unlock is called only after the delete.
            BusinessResult result = new BusinessResult();

            BCRemMethodContext methodContext = new BCRemMethodContext(result);
            methodContext.MethodCode = BCRem.MethodCode_BatchErase_Internal;

            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            result = methodContext.CheckConstraints();

            if(result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DAFactory.Instance.CreateDARem().DeleteAllWrapper();

            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// アプリケーション初始化で使用する、摘要文を初期データ取込ファイルから取り込みます。。
        /// </summary>
        /// <returns>処理結果</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Initialize_Internal + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessResult IBCRemInternal.Initialize_Internal()
        {
            BusinessResult result = new BusinessResult();

            BCRemMethodContext methodContext = new BCRemMethodContext(result);
            methodContext.MethodCode = BCRem.MethodCode_Initialize_Internal;

            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            result = methodContext.CheckConstraints();

            if(result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The erase is called through BCFactory's IBCRemInternal object rather than on this,
            // so it is a separate call with its own ConstraintBeginAllLocks check, made after this
            // method's own lock check has passed.
            BusinessResult batchEraseResult = BCFactory.Instance.CreateBCRemInternal().BatchErase_Internal();

            if(batchEraseResult.Status == BusinessStatus.Error)
            {
                // Substring(8, 3) keeps the three characters after an eight-character prefix, e.g.
                // BCREM701002 gives "002"; an ErrorCode shorter than 11 characters throws
                // ArgumentOutOfRangeException. Unlock is not called on this return.
                methodContext.SetConstraintError(batchEraseResult.ErrorCode.Substring(8, 3), batchEraseResult.ErrorMessage);
                return result;
            }

            string fileName = PathCreator.CreateScriptFilePath(InitialDataFileName);

            // A missing script file is reported by throwing TormetoBCException with FailureAudit,
            // not through an error result.
            if(File.Exists(fileName) == false)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage,
                    EventLogEntryType.FailureAudit);
            }

            BEDatabaseScriptCondition condition = new BEDatabaseScriptCondition();

            // The script is run for table Rem in insert-only mode with AutoNewId set; the same
            // path goes both as the first argument and in condition.FileName.
            condition.AutoNewId = true;
            condition.Behavior = DatabaseScriptBehavior.InsertOnly;
            condition.TargetTable = "Rem";
            condition.FileName = fileName;

            BusinessIntResult executeScriptRemInitResult = BCCommonFactory.Instance.CreateBCDatabaseManager().
                ExecuteScriptFile_Internal(fileName, condition);

            if(executeScriptRemInitResult.Status == BusinessStatus.Error)
            {
                // Substring(8) keeps everything after the first eight characters, e.g. BCREM703150
                // gives "150"; the script's own result is attached as InnerResult so the original
                // error stays readable.
                methodContext.SetConstraintError(executeScriptRemInitResult.ErrorCode.Substring(8), 
                    executeScriptRemInitResult.ErrorMessage);
                result.InnerResult = executeScriptRemInitResult;
                return result;
            }

            // WriteSyncLog runs only after both the erase and the script succeed, and before
            // Unlock.
            DAFactory.Instance.CreateDARem().WriteSyncLog();

            methodContext.Unlock();

            return result;
        }
        #endregion

        #region 台帳一括作成
        /// <summary>
        /// 摘要文マスタを一括で作成します。
        /// </summary>
        /// <param name="beRemList"></param>
        /// <returns>摘要文マスタの作成に失敗したレコードのリスト</returns>
        /// <exception cref="BusinessException">
        /// <para>【エラーコード一覧】</para>
        /// <list type="bullet">
        /// <item><term>BCREM601005:</term>
        /// <description>指定したメソッドの引数がNullです。</description></item>
        /// <item><term>BCREM601030:</term>
        /// <description>摘要文コードは他の摘要文と重複しています。[コード] [名称]。[続きはエラーログを確認してください。]</description></item>
        /// <item><term>BCREM601130:</term>
        /// <description>摘要文内容の行番号が重複しています。[コード] [名称]。[続きはエラーログを確認してください。]</description></item>
        /// </list>
        /// </exception>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        ]
        public BusinessEntityResult<List<BERem>> BatchCreate(List<BERem> beRemList)
        {

            BusinessEntityResult<List<BERem>> result =
                new BusinessEntityResult<List<BERem>>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Targets = beRemList;
            methodContext.MethodCode = BCRem.MethodCode_BatchCreate;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BERem>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BERem>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionRemEntry());

            // On a failed check the result handed to the context's constructor is returned, not
            // the object CheckConstraints returns; ExceptionConstraintCollectionRemEntry throws
            // rather than setting an error.
            if(methodContext.CheckConstraints().Status == BusinessStatus.Error) {
                return result;
            }

            #region Lineを登録
            // Line numbers are overwritten per 摘要文 and restart at 1 for each: a rem with three
            // entries gets 1, 2, 3 whatever came in, and the next rem starts again at 1. The
            // caller's entities are changed in place.
            beRemList.ForEach(delegate(BERem beRem)
            {
                Int32 lineNumber = 0;
                beRem.RemEntryList.ForEach(delegate(BERemEntry target)
                {
                    target.LineNumber = ++lineNumber;
                });
            });

            #endregion
            #region 摘要文登録
            try
            {
                // All rems go to one BatchInsertWrapper call inside the Required transaction, and
                // its return value becomes Target.
                result.Target = DAFactory.Instance.CreateDARem().
                    BatchInsertWrapper(beRemList);
            }
            catch(DuplicateKeyConstraintException e)
            {
                // A duplicate code maps to "001" with a generic 一括作成 message, since the offending
                // item is not identified here; a duplicate RemId and line number maps to "010";
                // any other name is rethrown.
                ConstraintUnique constraint = null;
                switch(e.Constraint)
                {
                    case BCRem.DbConstraints.UK_Rem_Code:
                        constraint = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage2(BCRem.Info, "一括作成"));
                        break;
                    case BCRem.DbConstraints.UK_RemEntry_RemId_LineNumber:
                        constraint = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2(BCRem.Info + "内容"));
                        break;
                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraint) as BusinessEntityResult<List<BERem>>;
            }

            catch(ReferenceConstraintException e)
            {
                // A missing debit or credit 勘定科目 maps to "007"; any other foreign-key name,
                // FK_RemEntry_RemId included, is rethrown.
                ConstraintReferenceTo constraintReferenceTo = null;
                switch(e.Constraint)
                {
                    case BCRem.DbConstraints.FK_RemEntry_EntryDrKmkId:
                    case BCRem.DbConstraints.FK_RemEntry_EntryCrKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", 
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(BCRem.Info, "勘定科目"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo) as BusinessEntityResult<List<BERem>>;
            }
            #endregion

            return result;
        }
        #endregion
        
        #region 新年度分台帳一括ロック

        /// <summary>
        /// 参照先の自動修正ができるように、摘要文マスタに対して一括ロックを行います。
        /// </summary>
        /// <remarks>
        /// <para>ロックを行うには、対象の摘要文IDが必須となります。</para>
        /// <para>なお、ロックを取得できない摘要文がある場合、他の摘要文を変更するためにロックは行われません。</para>
        /// </remarks>
        /// <param name="beRemList"> 一括ロックの対象とする摘要文マスタのリスト </param>
        /// <param name="isExistCheck"> 対象の摘要文マスタの存在チェック処理 </param>
        /// <returns>ロックの結果と存在チェック済みの摘要文マスタのリスト</returns>
        /// <exception cref="TORMETO.BaseFramework.TormetoBCException"></exception>
        /// <exception cref="BusinessException">
        /// <para>【エラーコード一覧】</para>
        /// <list type="bullet">
        /// <item><term>BCREM924529:</term>
        /// <description>摘要文IDを指定していない摘要文が含まれているためロックできません。</description></item>
        /// <item><term>BCREM924002:</term>
        /// <description>摘要文[@Code @Name]は、@UserNameさんにより、ロックされています。</description></item>
        /// <item><term>BCREM924003:</term>
        /// <description>摘要文[@Code @Name]は、存在しません。</description></item>
        /// </list>
        /// </exception>
        [
        MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_BatchLockIntegration + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        ]
        public BILockRemResult BatchLockIntegration(List<BERem> beRemList, bool isExistCheck)
        {
            // A null or empty list throws before any context is built, so it never reaches the
            // constraints.
            if((beRemList == null) || (beRemList.Count <= 0)) {
                throw new TormetoBCException("指定したロック対象キーのリストの要素が空です。");
            }

            BILockRemResult result = new BILockRemResult();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);
            methodContext.Targets = beRemList;
            methodContext.MethodCode = BCRem.MethodCode_BatchLockIntegration;

            result = this.CheckConstraintsForBatchLockIntegration(methodContext, isExistCheck);
            if(result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Each exclusive record held by the context after the batch lock is wrapped in a
            // BELock for the caller.
            result.BELockList
                = methodContext.ExclusiveRecordList.ConvertAll(
                exclusiveRecord => new BELock(exclusiveRecord));

            // SourceList is filled by ConstraintRemListExistForIntegration, which is registered
            // only when isExistCheck is true, so BERemList is assigned only in that case.
            if(isExistCheck)
            {
                result.BERemList
                    = methodContext.SourceList;
            }

            return result;
        }
        #endregion

        #region 新年度分摘要文更新処理
        /// <summary>
        /// 新年度分摘要文更新処理を行います。
        /// </summary>
        /// <remarks>
        /// 摘要文マスタ・内容の一覧に対して、全て更新処理を行います。
        /// </remarks>
        /// <param name="beKmkList">科目再取得用科目リスト</param>
        /// <param name="beRemList">更新対象の摘要文マスタ一覧</param>
        /// <param name="reUpdate">摘要文マスタがあった場合に再更新を行うか</param>
        /// <returns>摘要文マスタ一覧</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateAnnual + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        BusinessEntityResult<List<BERem>> IBCRemInternal.UpdateAnnual_Internal(List<BEKmk> beKmkList, 
            List<BERem> beRemList, bool reUpdate)
        {
            BusinessEntityResult<List<BERem>> result = new BusinessEntityResult<List<BERem>>();
            BCRemMethodContext methodContext = new BCRemMethodContext(result);

            methodContext.Targets = beRemList;
            methodContext.MethodCode = BCRem.MethodCode_UpdateAnnual;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BERem>());

            if(methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // A new list holding the same BERem references: removing items from it leaves
            // beRemList's membership intact, but the Id and entry changes below alter the caller's
            // objects.
            List<BERem> registRemList = new List<BERem>();
            registRemList.AddRange(beRemList);

            //コードの比較方法を取得する。
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The database collation decides how codes compare in the HashSet below; it is fetched
            // in both branches but used only when reUpdate is true.
            DatabaseCollationType dbCollation = BCCommonFactory.Instance.
                CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;

            List<BERem> insertRemList = new List<BERem>();

            if(reUpdate)
            {
                //存在している摘要文マスタに対して
                BusinessEntityResult<List<BERem>> rems = this.Find(null);
                // Seeded with every existing code and using a comparer built from the collation,
                // so code equality follows that collation setting.
                HashSet<string> updateAreaRems = new HashSet<string>(rems.Target.Select(
                    target => target.Code), StringTool.CreateEqualityComparer(dbCollation));

                // RemoveAll drops each item whose Add returns false, which removes codes already
                // stored and also later repeats inside the input. Example: stored A and B, input
                // A, C, C, D leaves C and D, with only the first C kept.
                registRemList.RemoveAll(
                    target => updateAreaRems.Add(target.Code) == false);

                //科目IDの参照先を現在の科目IDに置き換える
                Dictionary<int, BEKmk> beKmkDic = new Dictionary<int, BEKmk>();
                // Keys each 勘定科目 by OrgId, skipping OrgId 0 or below; a repeated OrgId makes
                // Dictionary.Add throw ArgumentException.
                beKmkList.ForEach(target => { if(target.OrgId <= 0){ return; } beKmkDic.Add(target.OrgId, target);});

                // Id 0 lets the insert assign a new id. Each nonzero debit or credit id is looked
                // up as an OrgId and replaced by that 勘定科目's Id, e.g. 15 with OrgId 15 and Id 42
                // becomes 42; an id absent from the dictionary throws KeyNotFoundException, and 0
                // stays 0.
                registRemList.ForEach(target => {
                    target.Id = 0;   //自動採番させる
                    target.RemEntryList.ForEach(targetEntry => {
                        if(targetEntry.EntryDrKmkId != 0) {
                            targetEntry.EntryDrKmkId = beKmkDic[targetEntry.EntryDrKmkId].Id;
                        }
                        if(targetEntry.EntryCrKmkId != 0) {
                            targetEntry.EntryCrKmkId = beKmkDic[targetEntry.EntryCrKmkId].Id;
                        }
                    });
                });
            }
            else
            {
                //全て追加
                registRemList.ForEach(target => { target.Id = 0; });
            }
            // Without reUpdate every item keeps its entry ids, gets Id 0 and is inserted, and
            // beKmkList is not read. BatchCreate is called directly on this, so it renumbers lines
            // and maps duplicate and reference violations into createResult.
            BusinessEntityResult<List<BERem>> createResult = this.BatchCreate(registRemList);

            if(createResult.Status == BusinessStatus.Error)
            {
                // The code after the first eight characters and the message are set on this
                // method's context, and createResult is kept as InnerResult; the outer result is
                // returned in place of createResult.
                methodContext.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
                result.InnerResult = createResult;
                return result;
            }

            // Target holds only what BatchCreate returned, so items dropped by the duplicate
            // filter do not appear.
            insertRemList.AddRange(createResult.Target);

            result.Target = insertRemList;

            return result;
        }
        #endregion

        #region 創建摘要文
        /// <summary>
        /// 指定した摘要文を作成します。出力はエラーログと実行結果ステータスのみで行います。
        /// </summary>
        /// <param name="beRem"> 作成する摘要文 </param>
        /// <returns> 実行結果ステータス BusinessEntityResult </returns>
        [
        MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported)
        ]
        private BusinessEntityResult<BERem> CreateCoreWrapper(BERem beRem)
        {
            // Builds its own context around a fresh result and calls ExecuteCreate directly,
            // registering and checking no constraints; the caller gets whatever ExecuteCreate
            // returns.
            BCRemMethodContext methodContext = new BCRemMethodContext
                (new BusinessEntityResult<BERem>());

            methodContext.Target = beRem;
            methodContext.MethodCode = BCRem.MethodCode_Create;

            return ExecuteCreate(methodContext, beRem);
        }
        #endregion

        #region 摘要文の実際の登録処理（BCRem.Create から呼出される）
        [
        MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        private BusinessEntityResult<BERem> ExecuteCreate(BCRemMethodContext methodContext, BERem beRem)
        {
            #region 摘要文登録
            // Lines are renumbered from 1 in list order before the insert, overwriting
            // caller-supplied numbers; entries given 5, 9, 2 become 1, 2, 3.
            Int32 lineNumber = 0;
            beRem.RemEntryList.ForEach(remEntry => remEntry.LineNumber = ++lineNumber);

            // A new result separate from the one inside methodContext; success returns this
            // object, while the error paths return the object SetConstraintError gives back.
            BusinessEntityResult<BERem> result = new BusinessEntityResult<BERem>();
            try
            {
                result.Target = DAFactory.Instance.CreateDARem().
                    InsertWrapper(beRem);
            }
            catch(DuplicateKeyConstraintException e)
            {
                // A duplicate code becomes "001" with a message naming beRem; a duplicate RemId
                // and line number becomes "010"; any other name is rethrown unchanged.
                ConstraintUnique constraint = null;
                switch(e.Constraint) {
                    case BCRem.DbConstraints.UK_Rem_Code:
                        constraint = new ConstraintUnique("001", 
                            ErrorMessageConstraint.GetUniqueCodeMessage1(
                                BCRem.Info, beRem));
                        break;

                    case BCRem.DbConstraints.UK_RemEntry_RemId_LineNumber:
                        constraint = new ConstraintUnique("010", 
                            ErrorMessageConstraint.GetUniqueIdMessage2(
                                BCRem.Info + "内容"));
                        break;
                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraint) as BusinessEntityResult<BERem>;
            }
            catch(ReferenceConstraintException e)
            {
                // A missing debit or credit 勘定科目 becomes "007" and other foreign-key names are
                // rethrown. Unlike ExecuteModify, no Unlock follows a successful insert.
                ConstraintReferenceTo constraintReferenceTo = null;
                switch(e.Constraint) {
                    case BCRem.DbConstraints.FK_RemEntry_EntryDrKmkId:
                    case BCRem.DbConstraints.FK_RemEntry_EntryCrKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", 
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beRem, "勘定科目"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo) as BusinessEntityResult<BERem>;
            }

            #endregion

            return result;
        }
        #endregion

        #region 摘要文の実際の更新処理（BCRem.Update から呼出される）
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        private BusinessEntityResult<BERem> ExecuteModify(BCRemMethodContext methodContext, BERem beRem)
        {
            #region 摘要文更新
            //摘要文内容行設定
            Int32 lineNumber = 0;
            // Same renumbering as ExecuteCreate, so UpdateWrapper receives entries numbered 1 to n
            // in list order.
            beRem.RemEntryList.ForEach(remEntry => remEntry.LineNumber = ++lineNumber);

            BusinessEntityResult<BERem> result = new BusinessEntityResult<BERem>();
            try
            {
                // The out record count is not used; the entity UpdateWrapper returns becomes
                // Target.
                Int32 recordCount = 0;
                result.Target = DAFactory.Instance.CreateDARem().
                    UpdateWrapper(beRem, out recordCount);
            }
            catch(DuplicateKeyConstraintException e)
            {
                ConstraintUnique constraint = null;
                switch(e.Constraint)
                {
                    case BCRem.DbConstraints.UK_Rem_Code:
                        // Unlike ExecuteCreate, the duplicate-code message is built inline; code
                        // R01 gives 摘要文 'R01' は既に登録されています。
                        constraint = new ConstraintUnique("001", 
                            String.Format(
                                "{0} '{1}' は既に登録されています。", Info, beRem.Code));
                        break;

                    case BCRem.DbConstraints.UK_RemEntry_RemId_LineNumber:
                        constraint = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2(
                                BCRem.Info + "内容"));
                        break;
                    default:
                        throw;
                }

                return methodContext.SetConstraintError(constraint) as BusinessEntityResult<BERem>;
            }

            catch(ReferenceConstraintException e)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                switch(e.Constraint)
                {
                    case BCRem.DbConstraints.FK_RemEntry_EntryDrKmkId:
                    case BCRem.DbConstraints.FK_RemEntry_EntryCrKmkId:
                        constraintReferenceTo = new ConstraintReferenceTo("007", 
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beRem, "勘定科目"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceTo) as BusinessEntityResult<BERem>;
            }

            // Unlock runs only after a successful update; the error returns above skip it.
            methodContext.Unlock();

            #endregion

            return result;
        }
        #endregion

        #region 整合性チェック
        /// <summary>
        /// 摘要文の作成前に整合性チェックを行います。
        /// </summary>
        /// <param name="methodContext"></param>
        /// <returns>チェック結果</returns>
        private BusinessEntityResult<BERem> CheckConstraintsForCreate(BCRemMethodContext methodContext)
        {
            // No lock or existence constraints are registered for a new record;
            // ExceptionConstraintRemEntry throws when an entry names neither a debit nor a credit
            // 勘定科目.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintRemEntry());

            return methodContext.CheckConstraints() as BusinessEntityResult<BERem>;
        }

        /// <summary>
        /// 権限チェックを含めて、摘要文の作成前に整合性チェックを行います。
        /// </summary>
        /// <param name="methodContext"></param>
        /// <returns>チェック結果</returns>
        private BusinessEntityResult<BERem> CheckConstraintsForCreateHavePermission(BCRemMethodContext methodContext)
        {
            // Identical to CheckConstraintsForCreate apart from the trailing
            // ConstraintRemMasterLock in Create mode.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ExceptionConstraintRemEntry());
            methodContext.Constraints.Add(new ConstraintRemMasterLock(ConstraintRemMasterLock.CheckMethodType.Create));

            return methodContext.CheckConstraints() as BusinessEntityResult<BERem>;
        }

        /// <summary>
        /// 摘要文の更新前に整合性チェックを行います。
        /// </summary>
        /// <param name="methodContext"></param>
        /// <param name="target">更新対象の摘要文</param>
        /// <returns>チェック結果</returns>
        private BusinessEntityResult<BERem> CheckConstraintsForModify(BCRemMethodContext methodContext, BERem target)
        {
            // The lock is registered before the existence and update checks, and the code and
            // entry checks come last; target supplies the message values and, in both callers, is
            // the same object as methodContext.Target.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(Info, target)));
            methodContext.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage3(Info, target)));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            methodContext.Constraints.Add(new ExceptionConstraintRemEntry());

            return methodContext.CheckConstraints() as BusinessEntityResult<BERem>;
        }

        /// <summary>
        /// 権限チェックを含めて、摘要文の更新前に整合性チェックを行います。
        /// </summary>
        /// <param name="methodContext"></param>
        /// <param name="target">更新対象の摘要文</param>
        /// <returns>チェック結果</returns>
        private BusinessEntityResult<BERem> CheckConstraintsForModifyHavePermission(BCRemMethodContext methodContext, BERem target)
        {
            // Same sequence as CheckConstraintsForModify with ConstraintRemMasterLock in Modify
            // mode appended.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(Info, target)));
            methodContext.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage3(Info, target)));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            methodContext.Constraints.Add(new ExceptionConstraintRemEntry());
            methodContext.Constraints.Add(new ConstraintRemMasterLock(ConstraintRemMasterLock.CheckMethodType.Modify));

            return methodContext.CheckConstraints() as BusinessEntityResult<BERem>;
        }

        /// <summary>
        /// 摘要文の一括ロック前に整合性チェックを行います。
        /// </summary>
        /// <param name="methodContext"></param>
        /// <param name="isExistCheck">存在チェックを行うか</param>
        /// <returns>チェック結果</returns>
        private BILockRemResult CheckConstraintsForBatchLockIntegration(BCRemMethodContext methodContext, bool isExistCheck)
        {
            // Registered in order: non-null collection, positive ids, reference-master locks,
            // existence when isExistCheck is true, and ConstraintBeginBatchLock last.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BERem>());
            methodContext.Constraints.Add(new ConstraintUnspecifiedId());
            methodContext.Constraints.Add(new ConstraintSetReferenceMasterLock());
            if(isExistCheck) {
                methodContext.Constraints.Add(new ConstraintRemListExistForIntegration());
            }
            methodContext.Constraints.Add(new ConstraintBeginBatchLock());

            return methodContext.CheckConstraints() as BILockRemResult;
        }

        /// <summary>
        /// 操作ログの概要と詳細を設定します。
        /// </summary>
        /// <param name="target">処理後の摘要文</param>
        /// <param name="source">処理前の摘要文</param>
        private void SetOpLog(BERem target, BERem source)
        {
            // A null target sets nothing. A non-null source adds one detail under the Info label
            // pairing the old name with the new name; codes are not part of that detail.
            if(target == null) {
                return;
            }

            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Code", target.Code);
            bpContext.SetOpLogSummary("@Name", target.Name);

            if(source != null) {
                bpContext.CurrentOpLog.AddDetailValue(Info, source.Name, target.Name);
            }
        }
        #endregion

        #region 台帳一括作成処理に対する整合性チェック
        /// <summary>
        /// BatchCreate メソッドを実行する前に、整合性チェック処理を行います。
        /// </summary>
        /// <remarks>
        /// <para>・摘要文内容に借方連想科目IDと貸方連想科目IDの少なくとも一方が指定されているか</para>
        /// </remarks>
        private sealed class ExceptionConstraintCollectionRemEntry : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // A context of any other type passes with no check.
                BCRemMethodContext remMethodContext = methodContext as BCRemMethodContext;
                if(remMethodContext == null) {
                    return;
                }

                // Throws on the first rem holding an entry whose debit and credit ids are both 0;
                // an entry (0, 5) passes and (0, 0) fails. Throwing, rather than setting a
                // constraint error, aborts the whole batch.
                remMethodContext.Targets.ForEach(target =>
                {
                    //目标Entry
                    Predicate<BERemEntry> match = delegate(BERemEntry targetEntry)
                    {
                        return (targetEntry.EntryDrKmkId == 0 && targetEntry.EntryCrKmkId == 0);
                    };
                    if(target.RemEntryList.Exists(match))
                    {
                        throw new TormetoBCException("指定した摘要文内容に誤りがあります。" +
                            Environment.NewLine + "借方連想科目IDと貸方連想科目IDの少なくとも一方を指定してください。",
                            EventLogEntryType.Warning);
                    }
                });
            }
            #endregion
        }
        #endregion

        #region 摘要文の ExceptionConstraint（Create と Modify から呼出される）
        /// <summary>
        /// 明細行のチェック
        /// </summary>
        private sealed class ExceptionConstraintRemEntry : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // The same rule for a single Target: each entry needs a nonzero debit or credit
                // 勘定科目 id, otherwise TormetoBCException is thrown as a warning.
                if((methodContext.Target as BERem).RemEntryList.Exists
                (
                    targetEntry => targetEntry.EntryDrKmkId == 0 && targetEntry.EntryCrKmkId == 0
                ))
                {
                    throw new TormetoBCException("指定した摘要文内容に誤りがあります。" +
                        Environment.NewLine + "借方連想科目IDと貸方連想科目IDの少なくとも一方を指定してください。",
                        EventLogEntryType.Warning);
                }
            }
            #endregion
        }
        #endregion

        #region 摘要文の整合性制約（一括ロックから呼出される）

        /// <summary>
        /// 摘要文IDを指定していない摘要文がないかチェックします。
        /// </summary>
        /// <exception cref="TormetoBCException">摘要文IDを指定していない摘要文が含まれている場合</exception>
        private sealed class ConstraintUnspecifiedId
            : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                // A missing context or target list throws, while a target without an id becomes
                // the ordinary constraint error "529".
                BCRemMethodContext ctx = methodContext as BCRemMethodContext;
                if((ctx == null) || (ctx.Targets == null)) {
                    throw AccExceptionFactory.CreateArgumentNullException("bcContext または bcContext.Targets");
                }

                // Every Id must be above 0, so 0 and negative ids both fail; an empty list passes
                // All, though BatchLockIntegration rejects it earlier.
                if(ctx.Targets.All(beRem => beRem.Id > 0)) {
                    return;
                }

                methodContext.SetConstraintError(
                    "529", "摘要文IDを指定していない摘要文が含まれているためロックできません。");
            }
            #endregion
        }

        /// <summary>
        /// 摘要文の一括ロックを開始できるか
        /// </summary>
        private sealed class ConstraintBeginBatchLock
            : IBusinessConstraint
        {

            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                BCRemMethodContext ctx = methodContext as BCRemMethodContext;
                if(ctx == null) {
                    throw AccExceptionFactory.CreateArgumentNullException("bcContext");
                }

                // When BeginBatchLock fails, the holder in ExclusiveRecordLockUser is looked up by
                // name and included in error "002".
                if(ctx.BeginBatchLock()) {
                    return;
                }

                string userName = BCCommonFactory.Instance.CreateBCCommonSystemUser().
                    GetUserName_Internal(ctx.ExclusiveRecordLockUser);

                string message
                    = ErrorMessageConstraint.GetLockMessage1(Info, userName);

                ctx.SetConstraintError("002", message);
            }
            #endregion
        }

        /// <summary>
        /// ロック対象の摘要文がすべて存在しているかチェックします。
        /// </summary>
        /// <exception cref="TormetoBCException">摘要文が存在していない場合</exception>
        private sealed class ConstraintRemListExistForIntegration
            : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                BCRemMethodContext ctx = methodContext as BCRemMethodContext;

                if((ctx == null) || (ctx.Targets == null)) {
                    throw AccExceptionFactory.CreateArgumentNullException("bcContext または bcContext.Targets");
                }

                // Loads SourceList, which BatchLockIntegration later returns as BERemList;
                // ToDictionary throws ArgumentException if two loaded rems share an Id.
                ctx.RetrieveDistinctSourceList();

                Dictionary<Int32, BERem> remDictionary = ctx.SourceList.ToDictionary(beRem => beRem.Id);

                // Every target id must be among the loaded ids; repeated target ids are fine
                // because only presence is tested. A single missing id gives error "003".
                if(ctx.Targets.All(beRem => remDictionary.ContainsKey(beRem.Id)) == false)
                {
                    methodContext.SetConstraintError("003",
                        ErrorMessageConstraint.GetNotExistMessage1(Info));
                }
            }
            #endregion
        }

        /// <summary>
        /// 参照先のマスタに対するロックが自身の権限部門に入っているかチェックします。
        /// </summary>
        /// <exception cref="TORMETO.BaseFramework.TormetoBCException"></exception>
        private sealed class ConstraintSetReferenceMasterLock
            : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                BCRemMethodContext ctx = methodContext as BCRemMethodContext;
                if((ctx == null) || (ctx.Targets == null)) {
                    throw AccExceptionFactory.CreateArgumentNullException("bcContext または bcContext.Targets");
                }

                // Master locks are fetched only when the context has none yet; if fetching returns
                // false the check ends with no error.
                if((ctx.MasterLocks == null) && (ctx.RetrieveMasterLocks() == false)) {
                    return;
                }

                HashSet<Int32> masterLocks
                    = new HashSet<Int32>(ctx.MasterLocks.Select(masterLock => masterLock.LockKmkId));

                // Gathers every debit and credit 勘定科目 id used by any entry of any target.
                HashSet<Int32> remKmkHashSet = new HashSet<Int32>();
                ctx.Targets.SelectMany(rem => rem.RemEntryList).ToList().ForEach(remEntry =>
                {
                    remKmkHashSet.Add(remEntry.EntryDrKmkId);
                    remKmkHashSet.Add(remEntry.EntryCrKmkId);
                });

                // 0 marks an unset side, so it is removed from both sets and never counts as a
                // match. Locks {3, 7} with an entry (7, 0) leave {7} on both sides, which overlaps
                // and gives "530"; an entry (5, 0) leaves {5} and passes.
                masterLocks.Remove(0);
                remKmkHashSet.Remove(0);
                if(masterLocks.Overlaps(remKmkHashSet)) {
                    methodContext.SetConstraintError(
                        "530", "入力権限のない [勘定科目] が指定されているため、ロックできません。");
                }
            }
            #endregion
        }
		#endregion

    }
}
