/*
 * Runs the business rules for department (部門) records: create, modify, erase, search, count, code
 * changes, bulk and per-area imports, tax-category updates and batch locking, plus the constraint
 * classes these register. Most operations build a BCBuMethodContext around a new result, add
 * constraints, run CheckConstraints and return at once on an error status. They then call the data
 * layer and turn named database constraint violations into numbered errors such as 001, 003, 005,
 * 007 or 008. Constraints share state only through that context (Target, Targets, the stored
 * Source, Comp, CommonBu, MasterLocks, lock records), several of which they fetch lazily. Changes
 * write master-log entries and fill operation-log placeholders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Security.Permissions;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.Menu;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 部門-Bu
    /// </summary>
    [ExceptionContext("部門", ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext(SessionMode.CallerShared)]
    [OperationLogContext]
    public class BCBu : ContextBoundObject, IBCBu, IBCBuInternal
    {
        #region 定数
        /// <summary>クラスの情報</summary>
        internal const string Info = "部門";

        /// <summary>エラーコード</summary>
        internal const string ErrCode = "BCBUM";

        /// <summary>例外処理時のエラーコード</summary>
        internal const string ExpErrCode = "900";

        /// <summary> メソッドコード(作成)  </summary>
        private const string MethodCode_Create = "BCBUM010";

        /// <summary> メソッドコード(修正)  </summary>
        private const string MethodCode_Modify = "BCBUM020";

        /// <summary> メソッドコード(削除)  </summary>
        private const string MethodCode_Erase = "BCBUM030";

        /// <summary> メソッドコード(検索) </summary>
        private const string MethodCode_Find = "BCBUM050";

        /// <summary> メソッドコード(取得)  </summary>
        private const string MethodCode_Get = "BCBUM060";

        /// <summary> メソッドコード(件数取得) </summary>
        private const string MethodCode_GetCount = "BCBUM070";

        /// <summary> メソッドコード(コード変更)  </summary>
        private const string MethodCode_ChangeCode = "BCBUM040";

        /// <summary> メソッドコード(拡張コード変更)  </summary>
        private const string MethodCode_ChangeExtendedCode = "BCBUM041";

        /// <summary> メソッドコード(共通部門の取得) </summary>
        private const string MethodCode_GetCommonBu = "BCBUM313";

        /// <summary> メソッドコード(共通部門IDの取得) </summary>
        private const string MethodCode_GetCommonBuId = "BCBUM323";

        /// <summary> メソッドコード(課税区分修正)  </summary>
        private const string MethodCode_ModifyTaxCategory = "BCBUM511";

        /// <summary> メソッドコード(キャッシュ同期) </summary>
        private const string MethodCode_SyncCache = "BCBUM120";

        /// <summary> メソッドコード(コード桁数変更) </summary>
        private const string MethodCode_ChangeCodeLength = "BCBUM610";

        /// <summary> メソッドコード(一括作成) </summary>
        private const string MethodCode_BatchCreate = "BCBUM601";

        /// <summary> メソッドコード(IDのみ設定)  </summary>
        private const string MethodCode_UpdateOrgID = "BCBUM920";

        /// <summary> メソッドコード(年度別領域の更新)  </summary>
        private const string MethodCode_UpdateAnnual = "BCBUM951";

        /// <summary> メソッドコード(支社ID情報の設定解除)  </summary>
        private const string MethodCode_ClearHsID = "BCBUM922";

        /// <summary>メソッドコード(ロック一括作成)</summary>
        private const string MethodCode_BatchLock = "BCBUM924";

        /// <summary>メソッドコード(納品時設定一括更新)</summary>
        private const string MethodCode_ModifyOperation = "BCBUM523";
        #endregion

        #region Create
        /// <summary>
        /// 部門情報を作成します。
        /// </summary>
        /// <param name="beBu">作成する 部門データ のエンティティ。</param>
        /// <returns>部門データのエンティティの作成結果</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="beBu"/> に null を指定した場合に throw されます。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// コードに未入力、もしくは、数値以外の値が入力された場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 既に部門で使用されているコードを指定した場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// データ登録権限が無い部門を指定した場合。
        /// </exception>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "部門[@Code @Name]を作成")]
        public BusinessEntityResult<BEBu> Create(BEBu beBu)
        {
            // The method context is built around this result; CheckConstraints and
            // SetConstraintError hand back results that are cast back to this type, so every early
            // return below yields the same shape the caller expects.
            BusinessEntityResult<BEBu> result = new BusinessEntityResult<BEBu>();
            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Target = beBu;
            methodContext.MethodCode = MethodCode_Create;
            // Only the null check is registered here. The spec, code-length and number-code-length
            // checks and the deletable-flag check run inside CreateCore, which this method calls
            // with checkDeletable true and isWrapper false.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            //データ変更中ロックの登録
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            //事前確認処理
            result = methodContext.CheckConstraints() as BusinessEntityResult<BEBu>;
            // A failed null check returns before beBu is dereferenced, so a null entity never
            // reaches the Id reset below.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //Idを初期化
            beBu.Id = 0;
            // Id and OrgId are both forced to 0 whatever the caller sent, so key values carried
            // over from another record never reach Insert; the generated Id comes back on the
            // entity Insert returns.
            beBu.OrgId = 0;
            //部門作成
            result = this.CreateCore(beBu, null, true, false);
            // When CreateCore succeeds it has already inserted the row and created the
            // department's monthly journal-number counter. An error here can come from its checks,
            // from a duplicate Code (001) or ExtendedCode (008), from a missing head/branch office
            // reference (007), or from the counter creation.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //マスタログの登録処理
            BEMasterLog masterLog = new BEMasterLog()
            {
                Kind = MasterLogKind.Entry,
                Type = MasterLogType.Create,
                NewCode = beBu.Code,
                NewFormalName = string.Empty,
                NewName = beBu.Name,
                NewParentCode = string.Empty,
                OldCode = string.Empty,
                OldFormalName = string.Empty,
                OldParentCode = string.Empty,
                OldName = string.Empty
            };
            // The Create entry carries only the new code and name; every Old field is blank
            // because no earlier version of the department exists.
            BusinessResult masterLogCreateResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { masterLog }, true);
            if (masterLogCreateResult.Status == BusinessStatus.Error)
            {
                // Substring(8) keeps what follows the first eight characters, the length of a
                // method code such as BCBUM010, so a code laid out like this class's own codes,
                // e.g. BCBUM010900, yields 900 for this method's error.
                result = methodContext.SetConstraintError(masterLogCreateResult.ErrorCode.Substring(8), masterLogCreateResult.ErrorMessage) as BusinessEntityResult<BEBu>;
                // InnerResult keeps the master-log component's whole result so the caller can
                // inspect the underlying failure.
                result.InnerResult = masterLogCreateResult;
                return result;
            }

            //コンテキストにデータを設定する
            BPContext context = CallContextAccessor.GetBPContext();
            // These values replace the @Code and @Name placeholders of this method's
            // OperationLogEntry template, e.g. Code 0100 and Name Sales give 部門[0100 Sales]を作成.
            context.SetOpLogSummary("@Code", beBu.Code);
            context.SetOpLogSummary("@Name", beBu.Name);

            return result;
        }
        #endregion

        #region Modify
        /// <summary>
        /// 部門情報を修正します。
        /// </summary>
        /// <param name="beBu">修正する 部門データ のエンティティ。</param>
        /// <returns>部門データのエンティティの作成結果</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="beBu"/> に null を指定した場合に throw されます。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// キーの情報が異なる場合(存在していないデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 他者が排他ロックをしている場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 指定した値と、登録時間が異なっている場合。(登録されているデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// コードに未入力、もしくは、数値以外の値が入力された場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 既に部門で使用されているコードを指定した場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// データ登録権限が無い部門を指定した場合。
        /// </exception>
        [MethodException(ExceptionVerbType.Modify,
            ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "部門[@Code @Name]を修正")]
        public BusinessEntityResult<BEBu> Modify(BEBu beBu)
        {
            BusinessEntityResult<BEBu> updResult = new BusinessEntityResult<BEBu>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(updResult);

            methodContext.Target = beBu;
            methodContext.MethodCode = MethodCode_Modify;

            // Constraints are registered in this order: null and spec checks, ConstraintBeginLock,
            // ConstraintExist (003 when the record is missing), ConstraintUpdate (004 when the
            // stored record no longer matches, as the exception list above describes), then code,
            // extended-code, delete-flag and input-lock checks. Once they pass,
            // methodContext.Source holds the stored record read below.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beBu)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beBu)));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            methodContext.Constraints.Add(new ExceptionConstraintExtendedCode());
            methodContext.Constraints.Add(new ExceptionConstraintChangeDeleteFlag());
            methodContext.Constraints.Add(new ConstraintInputLockEntity(
                ConstraintCheckType.Register,
                ConstraintInputLockEntity.MessageType.Simple));

            updResult = methodContext.CheckConstraints() as BusinessEntityResult<BEBu>;
            if (updResult.Status == BusinessStatus.Error)
            {
                return updResult;
            }

            //修正処理
            BEBu oldBu = methodContext.Source as BEBu;

            #region 修正内容の設定
            //オリジナルデータIDの引継ぎ
            beBu.OrgId = oldBu.OrgId;
            #endregion

            //修正実行
            try
            {
                int resultCount = 0;
                // OrgId was just copied from the stored record, so Modify cannot change the link
                // to the original data whatever the caller sends; the entity returned by Update
                // becomes Target.
                updResult.Target = DAFactory.Instance.CreateDABu().Update(beBu, out resultCount);
            }
            catch (ReferenceConstraintException refEx)
            {
                ConstraintReferenceTo refConstraint = null;
                string constraint = refEx.Constraint;
                // Only the head/branch office foreign key is translated: an HsId pointing at a
                // missing 本社支社情報 record becomes error 007 naming this department, and any other
                // reference violation is rethrown unchanged.
                switch (constraint)
                {
                    case DbConstraints.FK_Bu_HsId:
                        refConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beBu, "本社支社情報"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(refConstraint) as BusinessEntityResult<BEBu>;
            }

            // マスタログの登録処理
            if (!StringTool.Equals(oldBu.Name, beBu.Name, DatabaseCollationType.CaseInsensitive))
            {
                // A master-log Modify entry is written only when the name changed ignoring case,
                // e.g. Sales to SALES writes nothing, while Sales to Sales East writes one entry
                // with old and new code and name.
                BEMasterLog masterLog = new BEMasterLog()
                {
                    Kind = MasterLogKind.Entry,
                    Type = MasterLogType.Modify,
                    NewCode = beBu.Code,
                    NewFormalName = string.Empty,
                    NewName = beBu.Name,
                    NewParentCode = string.Empty,
                    OldCode = oldBu.Code,
                    OldFormalName = string.Empty,
                    OldParentCode = string.Empty,
                    OldName = oldBu.Name
                };
                BusinessResult masterLogCreateResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { masterLog }, true);
                if (masterLogCreateResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(masterLogCreateResult.ErrorCode.Substring(8), masterLogCreateResult.ErrorMessage);
                    updResult.InnerResult = masterLogCreateResult;
                    // Target is cleared so a failed call hands back no entity, although Update
                    // already ran earlier in this method.
                    updResult.Target = null;
                    return updResult;
                }
            }

            //ロックの開放
            methodContext.Unlock();

            // 操作ログ用
            BPContext context = CallContextAccessor.GetBPContext();
            context.SetOpLogSummary("@Code", beBu.Code);
            // @Name receives the new name. The detail value added next pairs the stored name with
            // the new one on every successful modify, including calls where the master-log step
            // was skipped because the names matched.
            context.SetOpLogSummary("@Name", beBu.Name);
            // 部門名を操作ログに記録する
            context.CurrentOpLog.AddDetailValue("部門名", oldBu.Name, beBu.Name);

            return updResult;
        }
        #endregion

        #region Erase
        /// <summary>
        /// 部門情報を削除します。
        /// </summary>
        /// <param name="beBu">削除する部門のエンティティ。</param>
        /// <exception cref="ArgumentException">
        /// <paramref name="beBu"/> に null を指定した場合に throw されます。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// キーの情報が異なる場合(存在していないデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 他者が排他ロックをしている場合。
        /// </exception>
        ///  
        /// <exception cref="TormetoBCException">
        /// 指定した値と、登録時間が異なっている場合。(登録されているデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// データ削除権限が無い部門を指定した場合。
        /// </exception>
        [MethodException(ExceptionVerbType.Erase,
            ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Erase, "部門[@Code @Name]を削除")]
        public BusinessResult Erase(BEBu beBu)
        {
            BusinessResult deleteResult = new BusinessResult();
            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(deleteResult);

            methodContext.Target = beBu;
            methodContext.MethodCode = MethodCode_Erase;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beBu)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beBu)));
            // For deletion, ExceptionConstraintDeleteFlag and ConstraintInputLockEntity in Erase
            // mode stand where Modify has its code checks; existence, lock and staleness are
            // checked the same way as in Modify.
            methodContext.Constraints.Add(new ExceptionConstraintDeleteFlag());
            methodContext.Constraints.Add(new ConstraintInputLockEntity(
                ConstraintCheckType.Erase,
                ConstraintInputLockEntity.MessageType.Simple));
            //データ変更中ロックの登録
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            // The "Bu" sync lock is registered just before this check. The record deleted later is
            // methodContext.Source (deleteBu), the stored copy loaded during the checks, not the
            // caller's entity.
            deleteResult = methodContext.CheckConstraints();
            if (deleteResult.Status == BusinessStatus.Error)
            {
                return deleteResult;
            }

            //部門削除処理用のロックの取得
            Dictionary<string, string> eraseLockList = new Dictionary<string, string>()
            {
                { "Auto", "自動仕訳" },
                { "Reserve", "予約伝票" },
                { "AllocationBasis", "配賦基準" },
                { "AllocationPattern", "配賦パターン" },
                { "Budget", "予算データ" },
                { "PastZan", "過年度実績データ" },
                { "ListCondition", "一覧表出力パターン" },
                { "EBJournalSetting", "入出金仕訳設定" },
                { "ExchangePattern", "為替換算パターン" }
            };

            // Keys of eraseLockList are lock names for related data kinds; values are display
            // names used only in error messages. All are requested in one call, so if any is held
            // elsewhere the erase stops before any related data is modified.
            BIExclusiveRecordResult eranseSearchLockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchAllLocks_Internal(eraseLockList.Keys.ToList());
            if (eranseSearchLockResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(eranseSearchLockResult.ErrorCode.Substring(8), eranseSearchLockResult.ErrorMessage);
                deleteResult.InnerResult = eranseSearchLockResult;
                return deleteResult;
            }
            else if (eranseSearchLockResult.IsLocked == false)
            {
                // When IsLocked is false the first entry of ExclusiveRecords identifies the
                // conflict: its Name is looked up in eraseLockList for the display name, e.g. a
                // held Budget lock gives 予算データ, and its UserId supplies the holder's name in the
                // 002 message.
                string lockName = eraseLockList[eranseSearchLockResult.ExclusiveRecords[0].Name];
                methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4(lockName, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(eranseSearchLockResult.ExclusiveRecords[0].UserId), Info, "削除"));
                return deleteResult;
            }

            // From here each step gets the department Id and returns at its first error with the
            // callee's result as InnerResult, so no later step runs after a failure; the bu-group
            // entry update comes first.
            AccBusinessEntityResult<List<BEBuGroup>> buGroupGetResult = BCFactory.Instance.CreateBCBuGroupInternal().ModifyEntry_Internal(
                BuGroupEntryItemType.部門,
                beBu.Id,
                false);
            if (buGroupGetResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(buGroupGetResult.ErrorCode.Substring(8), buGroupGetResult.ErrorMessage);
                deleteResult.InnerResult = buGroupGetResult;
                return deleteResult;
            }

            #region 自動仕訳／予約伝票／配賦パターン 修正
            // Auto-journal, reserved-slip and allocation-pattern entries are passed through
            // ModifyEntry_Internal with EntryItemType.Bu before the delete; if references remain,
            // the delete's catch block reports FK_AutoEntry, FK_ReserveEntry or FK_Allocation
            // violations as error 005.
            AccBusinessResult resultAutoModify = BCFactory.Instance.CreateBCAutoInternal().ModifyEntry_Internal(
                EntryItemType.Bu,
                new List<int>() { beBu.Id },
                false);
            if (resultAutoModify.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultAutoModify.ErrorCode.Substring(8), resultAutoModify.ErrorMessage);
                deleteResult.InnerResult = resultAutoModify;
                return deleteResult;
            }

            AccBusinessResult resultReserveModify = BCFactory.Instance.CreateBCReserveInternal().ModifyEntry_Internal(
                EntryItemType.Bu,
                new List<int>() { beBu.Id },
                false);
            if (resultReserveModify.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultReserveModify.ErrorCode.Substring(8), resultReserveModify.ErrorMessage);
                deleteResult.InnerResult = resultReserveModify;
                return deleteResult;
            }

            AccBusinessResult resultAllocationPatternModify = BCFactory.Instance.CreateBCAllocationPatternInternal().ModifyEntry_Internal(
                EntryItemType.Bu,
                new List<int>() { beBu.Id },
                false);
            if (resultAllocationPatternModify.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultAllocationPatternModify.ErrorCode.Substring(8), resultAllocationPatternModify.ErrorMessage);
                deleteResult.InnerResult = resultAllocationPatternModify;
                return deleteResult;
            }
            #endregion

            #region 月別自動付番カウンタ削除
            // Looks up this department's monthly journal-number counters. CreateCore creates one
            // for each new department, and only Target[0] is handed to Erase_Internal, so this
            // lookup is expected to return at least one row.
            BusinessEntityResult<List<BEJournalNumber>> resultJournalNumberFind = BCFactory.Instance.CreateBCJournalNumber().Find(new BEJournalNumberCondition() { BuId = beBu.Id, BuIdOperator = WhereQueryOperator.Equal });
            if (resultJournalNumberFind.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultJournalNumberFind.ErrorCode.Substring(8), resultJournalNumberFind.ErrorMessage);
                deleteResult.InnerResult = resultJournalNumberFind;
                return deleteResult;
            }
            AccBusinessResult accResultDateZan = BCFactory.Instance.CreateBCJournalNumberInternal().Erase_Internal(resultJournalNumberFind.Target[0]);
            if (accResultDateZan.Status == BusinessStatus.Error)
            {
                // An error without ExclusiveLockUser passes through with the callee's code; one
                // that names a lock user becomes error 002 naming the holder of the 月別自動付番カウンタ
                // lock.
                if (string.IsNullOrEmpty(accResultDateZan.ExclusiveLockUser))
                {
                    methodContext.SetConstraintError(accResultDateZan.ErrorCode.Substring(8), accResultDateZan.ErrorMessage);
                    deleteResult.InnerResult = accResultDateZan;
                    return deleteResult;
                }

                methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("月別自動付番カウンタ", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(accResultDateZan.ExclusiveLockUser), Info, "削除"));
                deleteResult.InnerResult = accResultDateZan;
                return deleteResult;
            }
            #endregion 月別自動付番カウンタ削除

            #region 日付残高削除
            // Date balances are erased in two passes: first rows whose Date is not IntDate.Empty
            // (second argument false), then rows whose Date equals IntDate.Empty (second argument
            // true). Rows still left would surface at the delete as FK_DateZan_BuId, labelled
            // 期首残高.
            BEDateZanCondition dateZanEraseCondition = new BEDateZanCondition();
            dateZanEraseCondition.BuId = beBu.Id;
            dateZanEraseCondition.Date = IntDate.Empty;
            dateZanEraseCondition.DateOperator = WhereQueryOperator.NotEqual;
            BusinessResult resultDateZanErase = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(dateZanEraseCondition, false);
            if (resultDateZanErase.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultDateZanErase.ErrorCode.Substring(8), resultDateZanErase.ErrorMessage);
                deleteResult.InnerResult = resultDateZanErase;
                return deleteResult;
            }

            dateZanEraseCondition = new BEDateZanCondition();
            dateZanEraseCondition.BuId = beBu.Id;
            dateZanEraseCondition.Date = IntDate.Empty;
            dateZanEraseCondition.DateOperator = WhereQueryOperator.Equal;
            resultDateZanErase = BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(dateZanEraseCondition, true);
            if (resultDateZanErase.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultDateZanErase.ErrorCode.Substring(8), resultDateZanErase.ErrorMessage);
                deleteResult.InnerResult = resultDateZanErase;
                return deleteResult;
            }
            #endregion 日付残高削除

            #region 部門別の残高(過年度実績別予算残高)削除
            /* 部門毎予算残高削除 */
            AccBusinessResult resultBudgetDelete = BCFactory.Instance.CreateBCBudgetInternal().BatchErase_Internal(beBu.Id, 0, 0);
            // Budget balances here and past-year balances next are erased with the department Id
            // and 0 for the remaining numeric arguments; PastZan also receives null for its last
            // two.
            if (resultBudgetDelete.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultBudgetDelete.ErrorCode.Substring(8), resultBudgetDelete.ErrorMessage);
                deleteResult.InnerResult = resultBudgetDelete;
                return deleteResult;
            }
            /* 過年度実績残高 */
            AccBusinessResult resultPastZanDelete = BCFactory.Instance.CreateBCPastZanInternal().BatchErase_Internal(beBu.Id, 0, 0, null, null);
            if (resultPastZanDelete.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultPastZanDelete.ErrorCode.Substring(8), resultPastZanDelete.ErrorMessage);
                deleteResult.InnerResult = resultPastZanDelete;
                return deleteResult;
            }
            #endregion 部門別の残高(過年度実績別予算残高)削除

            AccBusinessEntityResult<List<BEListCondition>> listConditionResult = BCFactory.Instance.CreateBCListConditionInternal()
                .ModifyEntry_Internal(ListConditionEntryItemType.Bu, beBu.Id, true);
            if (listConditionResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(listConditionResult.ErrorCode.Substring(8), listConditionResult.ErrorMessage);
                deleteResult.InnerResult = listConditionResult;
                return deleteResult;
            }

            #region 領域ユーザー削除
            // Area-user assignments for the department are released before the delete, with 0 as
            // the first argument; a remaining reference would surface as FK_AccAreaUser_BuId,
            // labelled 領域ユーザー.
            BusinessResult resultReleaseAreaUser = BCFactory.Instance.CreateBCAreaUserInternal().ReleaseMaster_Internal(0, beBu.Id);
            if (resultReleaseAreaUser.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultReleaseAreaUser.ErrorCode.Substring(8), resultReleaseAreaUser.ErrorMessage);
                deleteResult.InnerResult = resultReleaseAreaUser;
                return deleteResult;
            }
            #endregion

            #region 入出金仕訳設定修正
            BusinessResult eBJournalSettingResult = BCFactory.Instance.CreateBCEBJournalSettingInternal()
                .ModifyConnectionItem_Internal(EntryItemType.Bu, new List<int>() { beBu.Id }, false);
            if (eBJournalSettingResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(eBJournalSettingResult.ErrorCode.Substring(8), eBJournalSettingResult.ErrorMessage);
                deleteResult.InnerResult = eBJournalSettingResult;
                return deleteResult;
            }
            #endregion

            #region 為替換算パターン修正
            AccBusinessResult resultExchangePatternModify = BCFactory.Instance.CreateBCExchangePatternInternal().ModifyEntry_Internal(
                EntryItemType.Bu,
                new List<int>() { beBu.Id },
                false);
            if (resultExchangePatternModify.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultExchangePatternModify.ErrorCode.Substring(8), resultExchangePatternModify.ErrorMessage);
                deleteResult.InnerResult = resultExchangePatternModify;
                return deleteResult;
            }
            #endregion

            #region 日付残高FC情報削除
            // Same two-pass order as the date balances: FC-info rows with a date first (false),
            // then rows whose Date is IntDate.Empty (true). Leftovers are reported at the delete
            // with the same 期首残高 label as FK_DateZan_BuId.
            BEDateZanFCInfoCondition deleteDateZanFCInfoCondition = new BEDateZanFCInfoCondition();
            deleteDateZanFCInfoCondition.BuId = beBu.Id;
            deleteDateZanFCInfoCondition.Date = IntDate.Empty;
            deleteDateZanFCInfoCondition.DateOperator = WhereQueryOperator.NotEqual;
            BusinessResult resultDateZanFCErase = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(deleteDateZanFCInfoCondition, false);
            if (resultDateZanFCErase.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultDateZanFCErase.ErrorCode.Substring(8), resultDateZanFCErase.ErrorMessage);
                deleteResult.InnerResult = resultDateZanFCErase;
                return deleteResult;
            }

            deleteDateZanFCInfoCondition = new BEDateZanFCInfoCondition();
            deleteDateZanFCInfoCondition.BuId = beBu.Id;
            deleteDateZanFCInfoCondition.Date = IntDate.Empty;
            deleteDateZanFCInfoCondition.DateOperator = WhereQueryOperator.Equal;
            resultDateZanFCErase = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(deleteDateZanFCInfoCondition, true);
            if (resultDateZanFCErase.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultDateZanFCErase.ErrorCode.Substring(8), resultDateZanFCErase.ErrorMessage);
                deleteResult.InnerResult = resultDateZanFCErase;
                return deleteResult;
            }
            #endregion 日付残高FC情報削除

            // 削除を行う
            BEBu deleteBu = methodContext.Source as BEBu;
            // The delete runs only after every dependent step above succeeded, and it uses the
            // stored record loaded during the checks.
            try
            {
                DAFactory.Instance.CreateDABu().Delete(deleteBu);
            }
            catch (ReferenceConstraintException refEx)
            {
                // Each foreign key still pointing at the department maps to error 005 with a label
                // for the referencing data, e.g. a journal line whose BuId is this department
                // raises FK_JournalData_BuId and gives the 仕訳データ message. Several keys share one
                // label, and an unknown constraint name is rethrown.
                ConstraintReferenceBy refConstraint = null;
                switch (refEx.Constraint)
                {
                    case "FK_JournalHeader_InputUserBuId":
                    case "FK_JournalHeader_DeleteUserBuId":
                    case "FK_JournalData_BuId":
                    case "FK_JournalData_MatchBuId":
                    case "FK_JournalAllocation_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "仕訳データ", "削除"));
                        break;
                    case "FK_DateZan_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "期首残高", "削除"));
                        break;
                    case "FK_AccAreaUser_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "領域ユーザー", "削除"));
                        break;
                    case "FK_BuGroupEntry_EntryBuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "部門グループ", "削除"));
                        break;
                    case "FK_AllocationDestination_BuId":
                    case "FK_AllocationSource_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "配賦パターン", "削除"));
                        break;
                    case "FK_AutoEntry_CrBuId":
                    case "FK_AutoEntry_DrBuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "自動仕訳", "削除"));
                        break;
                    case "FK_PastZan_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "過年度実績データ", "削除"));
                        break;
                    case "FK_Budget_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "予算データ", "削除"));
                        break;
                    case "FK_ListConditionEntry_EntryBuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "一覧表出力パターン", "削除"));
                        break;
                    case "FK_MasterLock_LockBuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "マスターロック", "削除"));
                        break;
                    case "FK_JournalNumber_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "月別自動付番カウンタ", "削除"));
                        break;
                    case "FK_ReserveEntry_DrBuId":
                    case "FK_ReserveEntry_CrBuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "予約伝票", "削除"));
                        break;
                    case "FK_EBJournalSetting_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "入出金仕訳設定", "削除"));
                        break;
                    case "FK_ExchangePattern_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "為替換算パターン", "削除"));
                        break;
                    case "FK_DateZanFCInfo_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "期首残高", "削除"));
                        break;
                    case "FK_AllocationBasisEntry_BuId":
                        refConstraint = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, deleteBu, "配賦基準", "削除"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(refConstraint);
            }

            // マスタログの登録処理
            {
                // The Erase entry keeps only the old code and name, taken from the deleted stored
                // record; all New fields are blank.
                BEMasterLog masterLog = new BEMasterLog()
                {
                    Kind = MasterLogKind.Entry,
                    Type = MasterLogType.Erase,
                    NewCode = string.Empty,
                    NewFormalName = string.Empty,
                    NewParentCode = string.Empty,
                    NewName = string.Empty,
                    OldCode = deleteBu.Code,
                    OldFormalName = string.Empty,
                    OldName = deleteBu.Name,
                    OldParentCode = string.Empty
                };
                BusinessResult masterLogCreateResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { masterLog }, true);
                if (masterLogCreateResult.Status == BusinessStatus.Error)
                {
                    deleteResult = methodContext.SetConstraintError(masterLogCreateResult.ErrorCode.Substring(8), masterLogCreateResult.ErrorMessage);
                    deleteResult.InnerResult = masterLogCreateResult;
                    return deleteResult;
                }
            }

            #region ロックの開放
            // Locks obtained by BatchAllLocks_Internal are released one by one only after the
            // delete and the master log succeeded; the first unlock failure ends the method with
            // that error, and later records are not unlocked.
            foreach (BEExclusiveRecord beRecord in eranseSearchLockResult.LockedRecords)
            {
                BusinessResult unlockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(beRecord);

                if (unlockResult.Status == BusinessStatus.Error)
                {
                    deleteResult = methodContext.SetConstraintError(unlockResult.ErrorCode.Substring(8), unlockResult.ErrorMessage);
                    deleteResult.InnerResult = unlockResult;
                    return deleteResult;
                }
            }
            #endregion

            // The context's lock is released only on this success path; the placeholders then fill
            // the 部門[@Code @Name]を削除 template from the deleted record.
            methodContext.Unlock();

            BPContext context = CallContextAccessor.GetBPContext();
            context.SetOpLogSummary("@Code", deleteBu.Code);
            context.SetOpLogSummary("@Name", deleteBu.Name);

            return deleteResult;
        }
        #endregion

        #region Find
        /// <summary>
        /// 部門情報を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件を保持したBEBuCondition</param>
        /// <returns>condition に指定した絞込み条件に該当する部門のリスト</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="beCondition"/> に null を指定した場合に throw されます。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 条件情報に指定されている項目が定義されたルールの範囲内に収まっていない場合。
        /// </exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBu>> Find(BEBuCondition beCondition)
        {
            BusinessEntityResult<List<BEBu>> result = new BusinessEntityResult<List<BEBu>>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            // Only condition checks are registered; no lock is taken.
            // ExceptionConstraintBuPreviousArea throws when the previous area is requested but the
            // company has no PreviousAreaName, and ConstraintExistPreviousDataArea runs in
            // CheckType.Condition mode.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            methodContext.Constraints.Add(new ExceptionConstraintBuPreviousArea());
            methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.Condition));

            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEBu>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            BPContext context = CallContextAccessor.GetBPContext();
            // For AreaType.Previous the context switches to the company's previous-area database,
            // using the Comp that ExceptionConstraintBuPreviousArea retrieved for exactly this
            // case; a null condition stays in the current database.
            if (beCondition != null && beCondition.AreaType == AreaType.Previous)
            {
                context.ChangeDatabase(methodContext.Comp.PreviousAreaName);
            }

            try
            {
                // Select receives the condition as given, null included; UpdateAnnual_Internal
                // calls Find(null) to read the current area's departments.
                List<BEBu> beBuList = DAFactory.Instance.CreateDABu().Select(beCondition);
                // Master locks are fetched once per context; if fetching fails the method returns
                // with Target unset.
                if (methodContext.MasterLocks == null)
                {
                    if (!methodContext.RetrieveMasterLocks())
                    {
                        return result;
                    }
                }
                // The master-lock check is applied to the whole list before it is assigned to
                // Target.
                methodContext.CheckMasterLock<BEBu>(beBuList);
                result.Target = beBuList;
            }
            finally
            {
                // The finally block switches back even when Select or the master-lock check
                // throws, so a previous-area search does not leave the context on the other
                // database.
                if (beCondition != null && beCondition.AreaType == AreaType.Previous)
                {
                    context.ChangeBackDatabase();
                }
            }
            return result;
        }
        #endregion

        #region Get
        /// <summary>
        /// 部門情報を取得します。
        /// </summary>
        /// <param name="Id">取得するデータの 識別番号 。</param>
        /// <param name="forUpdate">修正するために取得するかどうか</param>
        /// <returns>部門データ</returns>
        /// 
        /// <exception cref="TormetoBCException">
        /// キーの情報が異なる場合(存在していないデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 削除されているデータの場合。
        /// </exception>
        [MethodException(ExceptionVerbType.Find,
            ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEBu> Get(int Id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEBu> result = new BusinessEntityWithLockResult<BEBu>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.TargetId = Id;
            methodContext.MethodCode = MethodCode_Get;
            // Only a read for update registers ConstraintBeginLock; a plain read takes no lock.
            if (forUpdate == true)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            // With no entity to describe, a missing Id gives error 003 with the generic not-found
            // message rather than one naming a code.
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = methodContext.CheckConstraints() as BusinessEntityWithLockResult<BEBu>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //取得したデータを設定
            BEBu get = methodContext.Source as BEBu;

            if (methodContext.MasterLocks == null)
            {
                if (!methodContext.RetrieveMasterLocks())
                {
                    return result;
                }
            }
            // The single record goes through the same master-lock check that Find applies to
            // lists, before it becomes Target.
            methodContext.CheckMasterLock(get);

            //データの設定
            result.Target = get;

            // ExclusiveRecord is copied from the context so a caller that asked forUpdate receives
            // the lock record with the data.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            return result;
        }
        #endregion

        #region GetCount
        /// <summary>
        /// 部門の件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件を保持したBEBuCondition</param>
        /// <returns>condition に指定した絞込み条件に該当する部門の件数</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="beCondition"/> に null を指定した場合に throw されます。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 条件情報に指定されている項目が定義されたルールの範囲内に収まっていない場合。
        /// </exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessIntResult GetCount(BEBuCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;
            // Only the condition spec is checked; this method itself neither switches databases
            // for a previous area nor applies master locks, unlike Find.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = methodContext.CheckConstraints() as BusinessIntResult;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DABu aDABu = DAFactory.Instance.CreateDABu();

            // The count comes straight from SelectCount with the same condition object.
            result.BusinessValue = aDABu.SelectCount(beCondition);

            return result;
        }
        #endregion

        #region ChangeCode
        /// <summary>
        /// 部門のコードを変更します。
        /// </summary>
        /// <param name="beBu">変更する部門データのエンティティ。</param>
        /// <returns>部門データのエンティティの作成結果</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="beBu"/> に null を指定した場合に throw されます。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// キーの情報が異なる場合(存在していないデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 他者が排他ロックをしている場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 指定した値と、登録時間が異なっている場合。(登録されているデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 既に部門で使用されているコードを指定した場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// データ登録権限が無い部門を指定した場合。
        /// </exception>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "部門[@OldCode @OldName]を[@Code]にコード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBu> ChangeCode(BEBu beBu)
        {
            BusinessEntityResult<BEBu> result = new BusinessEntityResult<BEBu>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);

            methodContext.Target = beBu;
            methodContext.MethodCode = MethodCode_ChangeCode;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beBu)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beBu)));
            // Beyond Modify's existence, lock and staleness checks, the new Code must respect the
            // company's length: at most BuCodeLength characters, and exactly that many when it is
            // all digits. The common department's code cannot be changed at all.
            methodContext.Constraints.Add(new ExceptionConstraintBuCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintNumberCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintCommonBuCode());

            result = methodContext.CheckConstraints() as BusinessEntityResult<BEBu>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //コードの変更
            BPContext context = CallContextAccessor.GetBPContext();
            // Code comparisons below use the current database's collation, so case and width
            // sensitivity follow that database's setting.
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager()
                .GetDatabaseCollation(context.DatabaseName).BusinessValue;
            BEBu source = methodContext.Source as BEBu;
            {
                // ExtendedCode follows Code only when the two were equal in the stored record,
                // e.g. stored 0100/0100 with new Code 0200 gives 0200/0200, while stored
                // 0100/A-100 keeps A-100. In both cases any ExtendedCode the caller sent is
                // overwritten.
                if (StringTool.Equals(
                    source.Code,
                    source.ExtendedCode,
                    collationType))
                {
                    beBu.ExtendedCode = beBu.Code;
                }
                else
                {
                    beBu.ExtendedCode = source.ExtendedCode;
                }
            }
            try
            {
                int resultCount = 0;
                // The data layer returns the changed entity. A clash with another department's
                // Code gives 001, with another ExtendedCode 008 (possible when ExtendedCode
                // followed Code); any other duplicate key is rethrown.
                result.Target = DAFactory.Instance.CreateDABu().ChangeCode(beBu, out resultCount);
            }
            catch (DuplicateKeyConstraintException dupEx)
            {
                ConstraintUnique unique = null;
                switch (dupEx.Constraint)
                {
                    case DbConstraints.UK_Bu_Code:
                        unique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beBu));
                        break;
                    case DbConstraints.UK_Bu_ExtendedCode:
                        unique = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beBu.ExtendedCode));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(unique) as BusinessEntityResult<BEBu>;
            }
            catch (ReferenceConstraintException)
            {
                // Reference violations are not translated in this method and reach the caller
                // exactly as thrown.
                throw;
            }

            // マスタログの登録処理
            {
                // Logged as a Modify entry carrying both the old and new code and name, the same
                // shape Modify uses for a rename.
                BEMasterLog masterLog = new BEMasterLog()
                {
                    Kind = MasterLogKind.Entry,
                    Type = MasterLogType.Modify,
                    NewCode = beBu.Code,
                    NewName = beBu.Name,
                    NewFormalName = string.Empty,
                    NewParentCode = string.Empty,
                    OldCode = source.Code,
                    OldName = source.Name,
                    OldFormalName = string.Empty,
                    OldParentCode = string.Empty
                };
                BusinessResult masterLogCreateResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { masterLog }, true);
                if (masterLogCreateResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(masterLogCreateResult.ErrorCode.Substring(8), masterLogCreateResult.ErrorMessage);
                    result.InnerResult = masterLogCreateResult;
                    result.Target = null;
                    return result;
                }
            }
            //ロックの開放
            methodContext.Unlock();

            // 操作ログ用
            context.SetOpLogSummary("@OldCode", (methodContext.Source as BEBu).Code);
            // @OldCode and @OldName come from the stored record and @Code from the new entity,
            // e.g. 部門[0100 Sales]を[0200]にコード変更.
            context.SetOpLogSummary("@OldName", (methodContext.Source as BEBu).Name);
            context.SetOpLogSummary("@Code", beBu.Code);
            return result;
        }
        #endregion

        /// <summary>
        /// 部門拡張コードを変更します。
        /// </summary>
        /// <param name="beBu">変更する部門データのエンティティ。</param>
        /// <returns>部門データのエンティティの作成結果</returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="beBu"/> に null を指定した場合に throw されます。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// キーの情報が異なる場合(存在していないデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 他者が排他ロックをしている場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 指定した値と、登録時間が異なっている場合。(登録されているデータ)。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// 既に部門で使用されているコードを指定した場合。
        /// </exception>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeExtendedCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "部門[@OldCode @OldName]を[@Code]に拡張コード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBu> ChangeExtendedCode(BEBu beBu)
        {
            BusinessEntityResult<BEBu> result = new BusinessEntityResult<BEBu>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);

            methodContext.Target = beBu;
            methodContext.MethodCode = MethodCode_ChangeExtendedCode;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beBu)));
            // Only null, spec, existence, lock and staleness are checked; there are no code-length
            // or common-department checks as in ChangeCode.
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beBu)));

            result = methodContext.CheckConstraints() as BusinessEntityResult<BEBu>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int resultCount = 0;
                result.Target = DAFactory.Instance.CreateDABu().ChangeExtendedCode(beBu, out resultCount);
            }
            catch (DuplicateKeyConstraintException)
            {
                // Every duplicate-key violation is reported as 008, an extended-code clash,
                // whichever constraint the database named; any other exception passes through.
                ConstraintUnique unique =
                    new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beBu.ExtendedCode));
                return methodContext.SetConstraintError(unique) as BusinessEntityResult<BEBu>;
            }
            //ロックの開放
            methodContext.Unlock();

            // 操作ログ用
            BPContext context = CallContextAccessor.GetBPContext();
            // The template reuses @OldCode and @Code, but here they hold the old and new
            // ExtendedCode, e.g. 部門[A-100 Sales]を[B-100]に拡張コード変更.
            context.SetOpLogSummary("@OldCode", (methodContext.Source as BEBu).ExtendedCode);
            context.SetOpLogSummary("@OldName", (methodContext.Source as BEBu).Name);
            context.SetOpLogSummary("@Code", beBu.ExtendedCode);
            return result;
        }

        #region GetCommonBu
        /// <summary>
        /// 共通部門を取得します。
        /// </summary>
        /// <returns>設定されている部門</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCommonBu + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEBu> GetCommonBu()
        {
            // Delegates to GetCommonBu_Internal on an instance from BCFactory, always with byCache
            // true.
            return BCFactory.Instance.CreateBCBuInternal().GetCommonBu_Internal(true);
        }
        #endregion

        #region GetCommonBu
        /// <summary>
        /// 共通部門を取得します。
        /// </summary>
        /// <param name="byCache">キャッシュを利用するかどうかを示すboolean値</param>
        /// <returns>設定されている部門</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCommonBu + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEBu> IBCBuInternal.GetCommonBu_Internal(bool byCache)
        {
            BusinessEntityResult<BEBu> result = new BusinessEntityResult<BEBu>();
            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);

            // The return value of RetrieveCommonBu is not checked; Target is simply the context's
            // CommonBu after the call.
            methodContext.RetrieveCommonBu(byCache);
            result.Target = methodContext.CommonBu;
            return result;
        }
        #endregion

        #region GetCommonBuId
        /// <summary>
        /// 共通部門のIDを取得します。
        /// </summary>
        /// <param name="byCache">キャッシュを利用するかどうかを示すboolean値</param>
        /// <returns>設定されている部門のID</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCommonBuId + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessIntResult IBCBuInternal.GetCommonBuId_Internal(bool byCache)
        {
            BusinessIntResult result = new BusinessIntResult();
            // No method context or constraints are used. The Id list comes straight from the data
            // layer, honoring byCache, and when it is empty BusinessValue keeps its initial value.
            var buIdList = DAFactory.Instance.CreateDABu().SelectNotDeletableBuId(byCache);
            if (buIdList.Count > 0)
            {
                // 削除不可の部門が複数設定されていた場合は１番目の部門のIDを返す
                result.BusinessValue = buIdList[0];
            }
            return result;
        }
        #endregion

        #region SyncCache
        /// <summary>
        /// キャッシュを最新の状態に更新します。
        /// </summary>
        /// <returns>処理件数</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            BusinessIntResult Result = new BusinessIntResult();
            DABu dABu = DAFactory.Instance.CreateDABu();
            // Runs with TransactionMode.NotSupported; BusinessValue is the count the data layer
            // reports for the refresh.
            Result.BusinessValue = dABu.SyncCache();
            return Result;
        }
        #endregion

        #region ModifyTaxCategory

        /// <summary>
        /// 課税区分を更新します。
        /// </summary>
        /// <param name="beBuList">更新する部門</param>
        /// <returns>更新した部門リストを含む更新結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyTaxCategory + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBu>> ModifyTaxCategory(List<BEBu> beBuList)
        {
            BusinessEntityResult<List<BEBu>> result = new BusinessEntityResult<List<BEBu>>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Targets = beBuList;
            methodContext.MethodCode = MethodCode_ModifyTaxCategory;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBu>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBu>());
            // ExceptionConstraintLocked is configured with AllIdLocked = true, and the list must
            // pass the collection, existence and update checks; this method acquires no lock
            // itself.
            methodContext.Constraints.Add(new ExceptionConstraintLocked() { AllIdLocked = true });
            methodContext.Constraints.Add(new ConstraintBuListExist());
            methodContext.Constraints.Add(new ConstraintBuListUpdate());

            result = methodContext.CheckConstraints() as BusinessEntityResult<List<BEBu>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //消費税申告書設定項目の更新に失敗した場合、エラー返却
            AccBusinessEntityResult<BETaxInfo> resultTaxInfo = BCFactory.Instance.CreateBCTaxInfoInternal().ModifyTaxCategory_Internal(BETaxInfo.GyousyuType.Manual);
            // The tax-return settings are updated before any department row. Any failure of that
            // step is reported as lock error 002 naming ExclusiveLockUser, whatever its cause, and
            // the departments are then left unchanged.
            if (resultTaxInfo.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("消費税申告書設定項目", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(resultTaxInfo.ExclusiveLockUser), Info, "変更"));
                result.InnerResult = resultTaxInfo;
                return result;
            }

            #region 部門情報更新
            List<BEBu> targetBeBuList = new List<BEBu>();
            int resultCount = 0;
            // The updated departments returned by BatchUpdateTaxCategory become Target; the
            // processed count comes back through the ref argument.
            targetBeBuList = DAFactory.Instance.CreateDABu().BatchUpdateTaxCategory(beBuList, ref resultCount);
            result.Target = targetBeBuList;
            #endregion

            return result;
        }
        #endregion

        #region ChangeCodeLength_Internal

        /// <summary>
        /// コード桁数を変更します。
        /// </summary>
        /// <param name="oldCodeLength">変更前コード桁数</param>
        /// <param name="newCodeLength">変更後コード桁数</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCodeLength + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCBuInternal.ChangeCodeLength_Internal(int oldCodeLength, int newCodeLength)
        {
            AccBusinessResult result = new AccBusinessResult();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.MethodCode = MethodCode_ChangeCodeLength;

            // 他端末で排他ロック中か
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            //排他ロックの登録
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            //事前確認処理
            result = methodContext.CheckConstraints() as AccBusinessResult;
            // On a failed lock precheck the lock holder recorded on the context is copied onto the
            // result so the caller can report who holds it.
            if (result.Status == BusinessStatus.Error)
            {
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            // 桁数が減る場合、部門が 1件より多い場合はコード変更禁止
            DABu dABu = DAFactory.Instance.CreateDABu();
            List<BEBu> buList = dABu.Select(null);
            // Growing the length is always allowed, and shrinking only while at most one
            // department exists, e.g. old 4 and new 3 with two departments throws a warning naming
            // the common department and the current length 4, while one department proceeds.
            if (buList.Count > 1 && oldCodeLength > newCodeLength)
            {
                // The common department is loaded only to name it in the message; if it cannot be
                // loaded the method returns without throwing and without changing any code.
                if (!methodContext.RetrieveCommonBu(true))
                {
                    return result;
                }
                // 1件ではない旨のメッセージ
                throw new TormetoBCException(
                    string.Format("部門 '{0} {1}' 以外に部門が登録されています。" + Environment.NewLine + "現在の部門コード桁数{2}桁より小さい桁数は指定できません。", methodContext.CommonBu.Code, methodContext.CommonBu.Name, oldCodeLength),
                    EventLogEntryType.Warning);
            }

            // 変更を行う
            try
            {
                // If the adjusted codes make two departments share a Code or ExtendedCode, the
                // database rejects the change and the clash is reported as 001 or 008 with the
                // 桁数を変更 wording instead of naming one department.
                dABu.AdjustCodeLengthFillZero(newCodeLength);
            }
            catch (DuplicateKeyConstraintException dupEx)
            {
                ConstraintUnique unique = null;
                switch (dupEx.Constraint)
                {
                    case DbConstraints.UK_Bu_Code:
                        unique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "桁数を変更"));
                        break;
                    case DbConstraints.UK_Bu_ExtendedCode:
                        unique = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "桁数を変更"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(unique) as AccBusinessResult;
            }

            // The departments are read again after the change and compared with the snapshot
            // buList taken before it, matched by Id.
            List<BEBu> newBuList = dABu.Select(null);

            // 変更対象のデータを辞書化
            var sourceDic = buList.ToDictionary((BEBu source) => source.Id);
            // 文字列比較用可否の取得
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(null).BusinessValue;

            // マスタログの蓄積
            List<BEMasterLog> masterLogList = new List<BEMasterLog>();
            // An entry is logged only for a department present in both snapshots whose Code
            // differs under the database collation, e.g. 12 becoming 0012; a department whose code
            // reads the same afterwards produces nothing.
            newBuList.ForEach(target =>
            {
                BEBu source = null;
                if (!sourceDic.TryGetValue(target.Id, out source))
                {
                    return;
                }
                if (StringTool.Equals(target.Code, source.Code, collationType))
                {
                    return;
                }
                BEMasterLog masterLog = new BEMasterLog()
                {
                    Kind = MasterLogKind.Entry,
                    Type = MasterLogType.Modify,
                    NewCode = target.Code,
                    NewName = target.Name,
                    NewFormalName = string.Empty,
                    OldCode = source.Code,
                    OldFormalName = string.Empty,
                    OldName = source.Name,
                    NewParentCode = string.Empty,
                    OldParentCode = string.Empty,
                };
                masterLogList.Add(masterLog);
            });

            // マスタログの登録処理
            if (masterLogList.Count > 0)
            {
                // The master-log component is called only when at least one code actually changed.
                BusinessResult masterLogCreateResult = BCFactory.Instance.CreateBCMasterLogInternal()
                    .Create_Internal(masterLogList, true);
                if (masterLogCreateResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(masterLogCreateResult.ErrorCode.Substring(8), masterLogCreateResult.ErrorMessage);
                    result.InnerResult = masterLogCreateResult;
                    return result;
                }
            }

            //ロックの開放
            methodContext.Unlock();

            return result;
        }
        #endregion

        #region BatchCreate

        /// <summary>
        /// 設定されている部門を一括作成します。
        /// </summary>
        /// <param name="beBuList">作成対象</param>
        /// <param name="continueInError">エラー発生時に処理を続行するかどうか</param>
        /// <returns>各部門の作成結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        [OperationLogEntry(OperationLogType.Create, "部門[@Code @Name]を作成")]
        public BEBuResultList BatchCreate(List<BEBu> beBuList, bool continueInError)
        {
            // beBu here is a separate BCBu instance. Every department is created through its
            // CreateCoreWrapper, each call registering the sync lock, running CreateCore's checks,
            // inserting, creating the counter and writing a master-log entry.
            BCBu beBu = new BCBu();

            BEBuResultList resultList = new BEBuResultList();

            BusinessEntityResult<BEBu> result = null;

            BEOperationLog beOpLog = null;
            List<BEOperationLog> beOpLogList = new List<BEOperationLog>();
            string opLogFormat = "部門[{0} {1}]を作成";

            // The finally block writes the collected operation-log entries even when a creation
            // throws, so departments created before the exception are still logged.
            try
            {
                // List.Exists stops at the first element whose predicate returns true. With
                // continueInError false the first failure ends the loop, e.g. three departments
                // with the second failing give two results and the third is never tried; with true
                // every department gets a result.
                beBuList.Exists(beBu1 =>
                {
                    // As in Create, Id and OrgId are reset before each insert.
                    beBu1.Id = 0;
                    // 事前にオリジナルデータIDは0
                    beBu1.OrgId = 0;
                    result = beBu.CreateCoreWrapper(beBu1);
                    if (result.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        result.InnerResult = result;
                        result.Target = beBu1;
                        // The failing input entity is put in Target so each error in resultList
                        // can be matched to the department that caused it.
                        resultList.Target.Add(result);
                        //異常終了
                        if (continueInError == true)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        resultList.Target.Add(result);

                        // 操作ログ用
                        beOpLog = new BEOperationLog();
                        // One entry per created department, with the same wording as the attribute
                        // template but filled directly, e.g. 部門[0100 Sales]を作成.
                        beOpLog.TargetEntityName = Info;
                        beOpLog.Type = OperationLogType.Create;
                        beOpLog.Summary = string.Format(opLogFormat, beBu1.Code, beBu1.Name);
                        beOpLogList.Add(beOpLog);

                        return false;
                    }
                });
            }
            finally
            {
                // 操作ログを記録
                BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(beOpLogList);
            }

            return resultList;
        }
        #endregion

        #region BatchCreate_Internal

        /// <summary>
        /// 設定されている部門を一括作成します。
        /// </summary>
        /// <param name="beComp">会社情報</param>
        /// <param name="beBuList">作成対象</param>
        /// <returns>ID等を含む登録済データ</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEBu>> IBCBuInternal.BatchCreate_Internal(BEComp beComp, List<BEBu> beBuList)
        {
            BusinessEntityResult<List<BEBu>> result = new BusinessEntityResult<List<BEBu>>();
            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Targets = beBuList;
            methodContext.MethodCode = MethodCode_BatchCreate;
            // A company entity from the caller is placed on the context, so the code-length
            // constraints use its BuCodeLength; with null they retrieve the company themselves.
            methodContext.Comp = beComp;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBu>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBu>());

            //データ変更中ロックの登録
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            //事前確認処理
            BusinessResult checkResult = methodContext.CheckConstraints();
            if (checkResult.Status == BusinessStatus.Error)
            {
                return result;
            }

            #region チェック処理に変換して入力
            // 基本チェック
            methodContext.Constraints.Clear();
            // The collection checks are replaced by per-entity code-length checks, which read
            // methodContext.Target, so the loop below points Target at each department in turn.
            methodContext.Constraints.Add(new ExceptionConstraintBuCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraintNumberCodeLength());
            #endregion

            // Checking stops at the first failing department and the whole batch is abandoned
            // before any insert. Departments that passed already had an empty ExtendedCode
            // replaced by their Code, e.g. Code 0100 with no extended code becomes 0100/0100.
            if (beBuList.Exists(target =>
            {
                methodContext.Target = target;
                checkResult = methodContext.CheckConstraints();
                if (checkResult.Status == BusinessStatus.Error)
                {
                    //チェック処理で異常終了
                    return true;
                }
                else
                {
                    if (string.IsNullOrEmpty(target.ExtendedCode) == true)
                    {
                        target.ExtendedCode = target.Code;
                    }
                    //チェックOK
                    return false;
                }
            }))
            {
                return result;
            }

            #region 処理
            List<BEBu> targetCollection = null;
            try
            {
                int resultCount = 0;
                // All rows go in one BatchInsert. A single duplicate or missing head/branch
                // reference fails the whole call, with a message naming the bulk operation (一括作成)
                // rather than one department.
                targetCollection = DAFactory.Instance.CreateDABu().BatchInsert(beBuList, out resultCount);
            }
            catch (DuplicateKeyConstraintException dupEx)
            {
                ConstraintUnique unique = null;
                switch (dupEx.Constraint)
                {
                    case DbConstraints.UK_Bu_Code:
                        unique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    case DbConstraints.UK_Bu_ExtendedCode:
                        unique = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage2(Info, "一括作成"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(unique) as BusinessEntityResult<List<BEBu>>;
            }
            catch (ReferenceConstraintException refEx)
            {
                ConstraintReferenceTo refConstraint = null;
                string constraint = refEx.Constraint;
                switch (constraint)
                {
                    case DbConstraints.FK_Bu_HsId:
                        refConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "本社支社情報"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(refConstraint) as BusinessEntityResult<List<BEBu>>;
            }

            //月自動採番の作成
            if (targetCollection.Exists(target =>
            {
                // Each inserted department gets a monthly journal-number counter using the Id
                // BatchInsert returned. The first failure clears Target, uses the three characters
                // starting at position 8 of the callee's code, and stops the remaining creations.
                BEJournalNumber journalNumber = new BEJournalNumber { BuId = target.Id };
                BusinessEntityResult<BEJournalNumber> createRes = BCFactory.Instance.CreateBCJournalNumberInternal().Create_Internal(journalNumber);
                if (createRes.Status == BusinessStatus.Error)
                {
                    // 対象データ抜く
                    result.Target = null;
                    methodContext.SetConstraintError(createRes.ErrorCode.Substring(8, 3), createRes.ErrorMessage);
                    result.InnerResult = createRes;
                    return true;
                }
                return false;
            })) return result;

            result.Target = targetCollection;
            #endregion

            return result;
        }
        #endregion

        #region 修正 (一括更新部門のオリジナルデータIDの更新)

        /// <summary>
        /// 一括更新部門のオリジナルデータIDを更新します。
        /// </summary>
        /// <param name="beBuList">修正する部門リスト</param>
        /// <returns>部門の修正結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateOrgID + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEBu>> IBCBuInternal.UpdateOrgID_Internal(List<BEBu> beBuList)
        {
            BusinessEntityResult<List<BEBu>> result = new BusinessEntityResult<List<BEBu>>() { Target = new List<BEBu>() };

            // Null or empty input returns the empty list without touching the database;
            // UpdateAnnual_Internal reaches this when no current department matched by code.
            if (beBuList == null || beBuList.Count == 0)
            {
                // 部門リストが空なら何もしない
                return result;
            }

            // The list returned by BatchUpdateOrgId replaces the empty default Target.
            result.Target = DAFactory.Instance.CreateDABu().BatchUpdateOrgId(beBuList);

            return result;
        }
        #endregion

        #region UpdateAnnual_Internal

        /// <summary>
        /// 一括更新部門（年度別領域用）を更新します。
        /// </summary>
        /// <param name="beBuList">追加する部門のリスト</param>
        /// <param name="reUpdate">再度更新するかのフラグ</param>
        /// <param name="beComp">会社情報</param>
        /// <param name="beHsList">本社支社</param>
        /// <returns>作成した部門のリスト</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEBu>> IBCBuInternal.UpdateAnnual_Internal(List<BEBu> beBuList, bool reUpdate, BEComp beComp, List<BEHs> beHsList)
        {
            BusinessEntityResult<List<BEBu>> result = new BusinessEntityResult<List<BEBu>>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Targets = beBuList;
            methodContext.MethodCode = MethodCode_UpdateAnnual;
            methodContext.Comp = beComp;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBu>());

            // The code-length constraint runs only for reUpdate. It also retrieves Comp when the
            // caller passed null, which the reUpdate branch below needs for BuCodeLength.
            if (reUpdate)
            {
                methodContext.Constraints.Add(new ConstraintUpdateAnnualBuCodeLength());
            }
            var checkResult = methodContext.CheckConstraints();
            if (checkResult.Status == BusinessStatus.Error)
            {
                return result;
            }
            //抽出前の対象データを追加
            List<BEBu> targetCollection = new List<BEBu>();
            // targetCollection is a separate list over the same entity objects: removals below
            // leave beBuList intact, but Code, ExtendedCode, Id, OrgId and HsId changes are made
            // on the caller's entities.
            targetCollection.AddRange(beBuList);

            List<BEBu> resultBuList = new List<BEBu>();

            if (reUpdate)
            {
                #region 再取込みの場合

                int codeLength = methodContext.Comp.BuCodeLength;
                // Matches any non-digit character; a code with none is treated as numeric and
                // left-padded with zeros to the company length.
                Regex regex = new Regex(@"[^0-9]");

                BPContext context = CallContextAccessor.GetBPContext();

                DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;
                // 数値のみのコードを桁数変更後コードに更新
                targetCollection.ForEach(target =>
                {
                    // 対象のコード内に数値以外の文字が存在していないか
                    if (!regex.IsMatch(target.Code))
                    {
                        // E.g. with BuCodeLength 4, Code 12 with ExtendedCode 12 becomes
                        // 0012/0012, while 12 with X12 becomes 0012/X12; A1 is left alone and an
                        // empty code becomes 0000. Longer codes were already rejected with 311, so
                        // no padded code exceeds the length.
                        string newCode = target.Code.PadLeft(codeLength, '0');
                        if (StringTool.Equals(target.Code, target.ExtendedCode, collationType))
                        {
                            target.ExtendedCode = newCode;
                        }

                        target.Code = newCode;
                    }
                });

                #region 現在領域上の部門はIDのみを更新する
                // The current area's departments are read with an unrestricted Find and all of
                // them lead the final result; created departments are appended after them.
                BusinessEntityResult<List<BEBu>> findResult = this.Find(null);
                resultBuList.AddRange(findResult.Target);

                // 関連する部門の取得
                var associateTargetBuDic = new Dictionary<int, BEBu>();
                var orgIdKeyBuDic = new Dictionary<int, BEBu>();
                // associateTargetBuDic maps each current department by Id; orgIdKeyBuDic maps each
                // non-zero OrgId to the first current department carrying it, revealing which
                // incoming Ids are already linked.
                findResult.Target.ForEach(target =>
                {
                    associateTargetBuDic.Add(target.Id, target);
                    if (target.OrgId == 0)
                    {
                        return;
                    }
                    if (!orgIdKeyBuDic.ContainsKey(target.OrgId))
                    {
                        orgIdKeyBuDic.Add(target.OrgId, target);
                    }
                });

                // 関連データが既に存在する場合は対象リストから削除する
                targetCollection.RemoveAll(target =>
                {
                    // An incoming department whose Id equals some current department's OrgId is
                    // already linked. It leaves the import, and that current department leaves
                    // code matching, e.g. current Id 30 with OrgId 7 removes incoming Id 7, and 30
                    // no longer competes for a code match.
                    if (orgIdKeyBuDic.ContainsKey(target.Id))
                    {
                        associateTargetBuDic.Remove(orgIdKeyBuDic[target.Id].Id);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                });

                // 文字列比較可否
                var targetDic = new Dictionary<string, BEBu>(StringTool.CreateEqualityComparer(collationType));
                // Incoming codes are keyed with the database collation. When two incoming
                // departments share a code only the first is kept here; the other stays in
                // targetCollection and is caught by the duplicate check below.
                targetCollection.ForEach(target =>
                {
                    if (!targetDic.ContainsKey(target.Code))
                    {
                        targetDic.Add(target.Code, target);
                    }
                });

                // コードが一致する部門はオリジナルデータIDのみを更新する
                var updateOrgIdTargetList = associateTargetBuDic.Values.ToList().FindAll(updateAreaBu =>
                {
                    // A still unlinked current department whose code matches an incoming one is
                    // linked: its OrgId becomes the incoming Id, and the incoming department
                    // leaves the import list and the lookup so it matches only once. E.g. current
                    // 0100 with incoming Id 55 code 0100 gives OrgId 55 and no new row.
                    BEBu sourceBu = null;
                    if (!(targetDic.TryGetValue(updateAreaBu.Code, out sourceBu)))
                    {
                        return false;
                    }
                    updateAreaBu.OrgId = sourceBu.Id;
                    targetCollection.Remove(sourceBu);
                    targetDic.Remove(updateAreaBu.Code);
                    return true;
                });

                //IDを更新
                BusinessEntityResult<List<BEBu>> updateIdResult = BCFactory.Instance.CreateBCBuInternal().UpdateOrgID_Internal(updateOrgIdTargetList);
                if (updateIdResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(updateIdResult.ErrorCode.Substring(8), updateIdResult.ErrorMessage);
                    result.InnerResult = updateIdResult;
                    return result;
                }
                #endregion

                // IDの更新を行った部門は作成対象から除外し、残りはIDを初期化する
                targetCollection.RemoveAll(target => updateOrgIdTargetList.Contains(target));
                // Each remaining incoming department is created anew: its old Id moves into OrgId,
                // Id becomes 0, and HsId is cleared unless beHsList holds an office with that Id
                // (a null list clears all of them).
                targetCollection.ForEach(target =>
                {
                    target.OrgId = target.Id;
                    //ID初期化
                    target.Id = 0;

                    if (beHsList == null || beHsList.Exists(hs => target.HsId == hs.Id) == false)
                    {
                        target.HsId = 0;
                    }
                });

                // 部門コードと拡張コードの重複をチェックする
                var codeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
                var exCodeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
                // Both sets are seeded with every current Code and ExtendedCode, then each
                // incoming one is added. HashSet.Add returns false on a collation-equal repeat,
                // giving 001 for Code, checked first, or 008 for ExtendedCode, and the import
                // stops at the first clash before anything is created.
                resultBuList.ForEach(target =>
                {
                    codeHashSet.Add(target.Code);
                    exCodeHashSet.Add(target.ExtendedCode);
                });
                if (targetCollection.Exists(target =>
                {
                    if (codeHashSet.Add(target.Code) == false)
                    {
                        methodContext.SetConstraintError("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, target));
                        return true;
                    }
                    else if (exCodeHashSet.Add(target.ExtendedCode) == false)
                    {
                        methodContext.SetConstraintError("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, target.ExtendedCode));
                        return true;
                    }
                    return false;
                }))
                {
                    return result;
                }
                #endregion
            }
            else
            {
                #region 完全取込みの場合
                // Full import: no padding or matching; every entity keeps its Id and gets an OrgId
                // equal to it.
                targetCollection.ForEach(target =>
                {
                    target.OrgId = target.Id;
                });

                #endregion
            }

            //新にインポートしたデータをまとめて作成する
            BusinessEntityResult<List<BEBu>> createResult = BCFactory.Instance.CreateBCBuInternal().BatchCreate_Internal(methodContext.Comp, targetCollection);
            // BatchCreate_Internal gets the same company entity, so its length checks use the same
            // BuCodeLength. Its failure, including a failed counter creation, aborts here after
            // the OrgId updates of the reUpdate branch have already run.
            if (createResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
                result.InnerResult = createResult;
                return result;
            }
            resultBuList.AddRange(createResult.Target);

            // Create entries go to the master log only for a re-import; a full import writes none.
            if (reUpdate)
            {
                List<BEMasterLog> masterLogList = new List<BEMasterLog>();
                createResult.Target.ForEach(target =>
                {
                    // マスタログの蓄積
                    BEMasterLog masterLog = new BEMasterLog()
                    {
                        Kind = MasterLogKind.Entry,
                        Type = MasterLogType.Create,
                        NewCode = target.Code,
                        NewName = target.Name,
                        NewFormalName = string.Empty,
                        NewParentCode = string.Empty,
                        OldCode = string.Empty,
                        OldName = string.Empty,
                        OldFormalName = string.Empty,
                        OldParentCode = string.Empty
                    };
                    masterLogList.Add(masterLog);
                });

                if (masterLogList.Count > 0)
                {
                    BusinessResult masterLogCreateResult = BCFactory.Instance.CreateBCMasterLogInternal()
                        .Create_Internal(masterLogList, true);
                    if (masterLogCreateResult.Status == BusinessStatus.Error)
                    {
                        methodContext.SetConstraintError(masterLogCreateResult.ErrorCode.Substring(8), masterLogCreateResult.ErrorMessage);
                        result.InnerResult = masterLogCreateResult;
                        return result;
                    }
                }
            }

            // Target lists the current departments first, then the newly created ones.
            result.Target = resultBuList;
            return result;
        }
        #endregion
        #region CreateCore
        /// <summary>
        /// 部門情報を作成します。
        /// </summary>
        /// <param name="beBu">作成する部門データのエンティティ。</param>
        /// <param name="beComp">会社データのエンティティ。</param>
        /// <param name="checkDeletable">削除できないかを調べるかのフラグ</param>
        /// <param name="isWrapper">作成のWrapper関数からの呼出しかどうか</param>
        /// <returns>作成処理の入出力情報</returns>
        /// <exception cref="TormetoBCException">
        /// コードに未入力、もしくは、数値以外の値が入力された場合。
        /// </exception>	
        /// 
        /// <exception cref="TormetoBCException">
        /// 既に部門で使用されているコードを指定した場合。
        /// </exception>
        /// 
        /// <exception cref="TormetoBCException">
        /// データ登録権限が無い部門を指定した場合。
        /// </exception>	
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEBu> CreateCore(BEBu beBu, BEComp beComp, bool checkDeletable, bool isWrapper)
        {
            BusinessEntityResult<BEBu> result = new BusinessEntityResult<BEBu>();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Target = beBu;
            methodContext.MethodCode = MethodCode_Create;
            methodContext.Comp = beComp;

            // A call with isWrapper set skips every constraint check, including the null check,
            // and goes straight to the insert. Bulk creation (CreateCoreWrapper) passes false, so
            // its departments get the same checks as a single creation, less the deletable flag.
            if (isWrapper == false)
            {
                methodContext.Constraints.Add(new ExceptionConstraintNotNull());
                methodContext.Constraints.Add(new ExceptionConstraintSpec());
                methodContext.Constraints.Add(new ExceptionConstraintBuCodeLength());
                methodContext.Constraints.Add(new ExceptionConstraintNumberCodeLength());
                // Create passes checkDeletable true and CreateCoreWrapper passes false, so
                // ExceptionConstraintCreateDeleteFlagEntity runs only for single creation.
                if (checkDeletable == true)
                {
                    methodContext.Constraints.Add(new ExceptionConstraintCreateDeleteFlagEntity());
                }

                //事前確認処理
                result = methodContext.CheckConstraints() as BusinessEntityResult<BEBu>;
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }

            #region 一括作成用に対応
            // Same defaulting as in bulk creation.
            if (string.IsNullOrEmpty(beBu.ExtendedCode))
            {
                beBu.ExtendedCode = beBu.Code;
            }
            #endregion 一括作成用に対応

            //作成処理
            try
            {
                // Insert returns the stored entity whose Id feeds the counter below. Duplicate
                // Code or ExtendedCode maps to 001 or 008 and a missing head/branch office to 007,
                // each naming this department; other violations are rethrown.
                result.Target = DAFactory.Instance.CreateDABu().Insert(beBu);
            }
            catch (DuplicateKeyConstraintException dupEx)
            {
                ConstraintUnique unique = null;
                switch (dupEx.Constraint)
                {
                    case DbConstraints.UK_Bu_Code:
                        unique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beBu));
                        break;
                    case DbConstraints.UK_Bu_ExtendedCode:
                        unique = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beBu.ExtendedCode));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(unique) as BusinessEntityResult<BEBu>;
            }
            catch (ReferenceConstraintException refEx)
            {
                ConstraintReferenceTo refConstraint = null;
                string constraint = refEx.Constraint;
                switch (constraint)
                {
                    case DbConstraints.FK_Bu_HsId:
                        refConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beBu, "本社支社情報"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(refConstraint) as BusinessEntityResult<BEBu>;
            }

            //月自動採番の作成
            BEJournalNumber journalNumber = new BEJournalNumber();
            // Each department gets its monthly journal-number counter right after insert, which
            // Erase later reads back. On failure Target is cleared and the three characters
            // starting at position 8 of the callee's code become this method's error.
            journalNumber.BuId = result.Target.Id;
            BusinessEntityResult<BEJournalNumber> resultInsertJournalNumber = BCFactory.Instance.CreateBCJournalNumberInternal().Create_Internal(journalNumber);
            if (resultInsertJournalNumber.Status == BusinessStatus.Error)
            {
                result.Target = null;
                methodContext.SetConstraintError(resultInsertJournalNumber.ErrorCode.Substring(8, 3), resultInsertJournalNumber.ErrorMessage);
                result.InnerResult = resultInsertJournalNumber;
                return result;
            }

            return result;
        }
        #endregion

        #region CreateCoreWrapper
        /// <summary>
        /// 一括作成用に部門情報を作成し、マスタログを登録します。
        /// </summary>
        /// <param name="beBu">作成する部門データのエンティティ。</param>
        /// <returns>作成処理の入出力情報</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEBu> CreateCoreWrapper(BEBu beBu)
        {
            //データ変更中ロックの登録
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            //部門作成
            BusinessEntityResult<BEBu> result = this.CreateCore(beBu, null, false, false);
            // CreateCore runs with checkDeletable false; the sync lock just above is registered
            // once per department in a bulk run.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //マスタログの登録処理
            BEMasterLog masterLog = new BEMasterLog()
            {
                Kind = MasterLogKind.Entry,
                Type = MasterLogType.Create,
                NewCode = beBu.Code,
                NewFormalName = string.Empty,
                NewName = beBu.Name,
                NewParentCode = string.Empty,
                OldCode = string.Empty,
                OldFormalName = string.Empty,
                OldParentCode = string.Empty,
                OldName = string.Empty
            };
            BusinessResult masterLogCreateResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { masterLog }, true);
            if (masterLogCreateResult.Status == BusinessStatus.Error)
            {
                // No method context exists in this wrapper, so a master-log failure is written
                // straight onto the result with SetErrorInfo, after the department row was already
                // inserted.
                result.SetErrorInfo(masterLogCreateResult.ErrorCode.Substring(8), masterLogCreateResult.ErrorMessage);
                result.InnerResult = masterLogCreateResult;
                return result;
            }

            return result;
        }
        #endregion

        #region ClearHsID_Internal
        /// <summary>
        /// 指定した本社支社IDの設定を部門から解除します。
        /// </summary>
        /// <param name="hsID">本社支社ID</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ClearHsID + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCBuInternal.ClearHsID_Internal(int hsID)
        {
            AccBusinessResult result = new AccBusinessResult();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.MethodCode = MethodCode_ClearHsID;

            // 他端末で排他ロック中か
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            //排他ロックの登録
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Bu");

            //事前確認処理
            result = methodContext.CheckConstraints() as AccBusinessResult;
            // Same all-locks precheck as ChangeCodeLength_Internal; the lock holder is copied onto
            // the result for the caller.
            if (result.Status == BusinessStatus.Error)
            {
                result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return result;
            }

            // One data-layer call removes the given office Id from the departments; nothing is
            // written to the master log or the operation log here.
            DAFactory.Instance.CreateDABu().BatchClearHsID(hsID);

            //ロックの開放
            methodContext.Unlock();

            return result;
        }
        #endregion

        #region BatchLockIntegration

        /// <summary>
        /// 指定した部門を一括でロックします。
        /// </summary>
        /// <param name="beBuList">対象部門</param>
        /// <param name="isExistCheck">true: 存在確認を行い、対象部門を結果に含める。 false: 結果に含めない</param>
        /// <returns>ロック結果</returns>
        /// <exception cref="TormetoBCException">
        /// ロック対象のリストが空の場合。
        /// </exception>	
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_BatchLock + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BILockBuResult BatchLockIntegration(List<BEBu> beBuList, bool isExistCheck)
        {
            // A null or empty list is rejected by throwing before any context exists, not reported
            // as an error result.
            if (beBuList == null
               || beBuList.Count <= 0)
            {
                throw new TormetoBCException("指定したロック対象キーのリストの要素が空です。");
            }

            BILockBuResult result = new BILockBuResult();

            //メソッドコンテキストの初期化
            BCBuMethodContext methodContext = new BCBuMethodContext(result);
            methodContext.Targets = beBuList;
            methodContext.MethodCode = MethodCode_BatchLock;

            // These constraints go into a local list passed to CheckConstraints(constraints), not
            // methodContext.Constraints. The lock attempt is the last entry, after the unsaved-Id,
            // master-lock and optional existence checks.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintCollectionNotNull<BEBu>());
            constraints.Add(new ConstraintUnspecifiedId());
            constraints.Add(new ConstraintSetReferenceMasterLock(methodContext.Targets));
            if (isExistCheck)
            {
                constraints.Add(new ConstraintExistCheck(methodContext.Targets));
            }
            constraints.Add(new ConstraintBeginBatchLock());

            result = methodContext.CheckConstraints(constraints) as BILockBuResult;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //チェックリストを設定
            if (isExistCheck)
            {
                // Only with isExistCheck does the result carry the input departments, matching the
                // parameter description.
                result.BEBuList.AddRange(beBuList);
            }

            //生成したロック情報をロック情報のリストに設定
            result.BELockList.AddRange(methodContext.ExcusiveRecordList.ConvertAll<BELock>(lockedRecord => new BELock(lockedRecord)));

            // BELockList has received one BELock per record the batch lock stored on the context.
            return result;
        }
        #endregion

        #region ModifyOperation
        /// <summary>
        /// 指定のリストをもとに、納品時設定を一括更新する
        /// </summary>
        /// <param name="beBuList">設定対象のlist</param>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyOperation + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBu>> ModifyOperation(List<BEBu> beBuList)
        {
            // バリデーション
            BusinessEntityResult<List<BEBu>> result = new BusinessEntityResult<List<BEBu>>();
            // Validation and execution live in BCBuModifyOperationMethodContext, built from the
            // result, this method code and the list; Execute runs only when ValidateConstraints
            // returned no error.
            BCBuModifyOperationMethodContext method = new BCBuModifyOperationMethodContext(result, MethodCode_ModifyOperation, beBuList);
            result = method.ValidateConstraints() as BusinessEntityResult<List<BEBu>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 処理
            result.Target = method.Execute();

            return result;
        }
        #endregion

        #region ExceptionConstraintBuCodeLength
        /// <summary>
        /// 部門作成／修正 部門コード桁数のチェック処理
        /// </summary>
        internal sealed class ExceptionConstraintBuCodeLength : IBusinessConstraint
        {
            private static readonly string ErrorMessage = Organization.ReplaceCompanyText("部門 '{0} {1}' は会社基本情報の部門コード桁数を超えています。");

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BEBu entity = methodContext.Target as BEBu;
                BCBuMethodContext bcBuMethodContext = methodContext as BCBuMethodContext;
                // Comp is retrieved only when the context holds none; if retrieval fails the check
                // passes without error.
                if (bcBuMethodContext.Comp == null && !bcBuMethodContext.RetrieveComp())
                {
                    return;
                }
                // Any code longer than BuCodeLength fails, numeric or not, e.g. with 4 the code
                // 12345 throws a warning-level exception while ABC passes.
                if (entity.Code.Length > bcBuMethodContext.Comp.BuCodeLength)
                {
                    StringBuilder error = new StringBuilder();
                    error.AppendFormat(ErrorMessage, entity.Code, entity.Name);
                    throw new TormetoBCException(error.ToString(), EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region ExceptionConstraintNumberCodeLength
        /// <summary>
        /// 部門作成／修正 数値コード桁数のチェック処理
        /// </summary>
        internal sealed class ExceptionConstraintNumberCodeLength : IBusinessConstraint
        {
            private static readonly string ErrorMessage = Organization.ReplaceCompanyText("部門 '{0} {1}' は会社基本情報の部門コード桁数と一致していません。");

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // The pattern [0-9]* matches the leading digits, possibly none, so Value equals
                // Code only for an all-digit code: 0123 is checked, 12A (match 12) and A12 (empty
                // match) are skipped, and an empty code matches empty and is checked.
                BEBu entity = methodContext.Target as BEBu;
                // 部門コードに数値以外の文字が含まれているか
                if (Regex.Match(entity.Code, "[0-9]*").Value != entity.Code)
                {
                    // 数値以外を含むコードは桁数チェックの対象外
                    return;
                }
                BCBuMethodContext bcBuMethodContext = methodContext as BCBuMethodContext;
                if (bcBuMethodContext.Comp == null && !bcBuMethodContext.RetrieveComp())
                {
                    return;
                }
                // A numeric code needs exactly BuCodeLength digits, e.g. with 4 both 123 and 12345
                // throw while 0123 passes; with the length check above, a shorter code is accepted
                // only if it contains a non-digit.
                if (entity.Code.Length != bcBuMethodContext.Comp.BuCodeLength)
                {
                    StringBuilder error = new StringBuilder();
                    error.AppendFormat(ErrorMessage, entity.Code, entity.Name);
                    throw new TormetoBCException(error.ToString(), EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region ExceptionConstraintCommonBuCode
        /// <summary>
        /// 共通部門のコード変更禁止のチェック処理
        /// </summary>
        internal sealed class ExceptionConstraintCommonBuCode : IBusinessConstraint
        {
            private const string ErrorMessage = "部門 '{0} {1}' はコードを変更できません。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCBuMethodContext bcBuMethodContext = methodContext as BCBuMethodContext;
                // CommonBu is loaded through the cache when the context has none; if loading fails
                // the check passes.
                if (bcBuMethodContext.CommonBu == null && !bcBuMethodContext.RetrieveCommonBu(true))
                {
                    return;
                }

                // 変更対象が共通部門であるかどうか
                BEBu entity = methodContext.Target as BEBu;
                // Only Ids are compared, so the common department is blocked whatever code the
                // caller sends; the message names the common department's stored code and name.
                if (entity.Id == bcBuMethodContext.CommonBu.Id)
                {
                    StringBuilder error = new StringBuilder();
                    error.AppendFormat(ErrorMessage, bcBuMethodContext.CommonBu.Code, bcBuMethodContext.CommonBu.Name);
                    throw new TormetoBCException(error.ToString(), EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region ConstraintUpdateAnnualBuCodeLength
        /// <summary>
        /// 年度別一括登録の部門コード桁数のチェック処理
        /// </summary>
        internal sealed class ConstraintUpdateAnnualBuCodeLength : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCBuMethodContext bcBuMethodContext = methodContext as BCBuMethodContext;

                if (bcBuMethodContext == null)
                {
                    return;
                }
                if (bcBuMethodContext.Comp == null && !bcBuMethodContext.RetrieveComp())
                {
                    return;
                }

                // An empty Targets list returns early, which also keeps Max from throwing on an
                // empty sequence.
                if (bcBuMethodContext.Targets.Count == 0)
                {
                    return;
                }

                //部門コードの最大桁数を部門桁数と比較する
                var buMaxCode = bcBuMethodContext.Targets.Max(target => target.Code.Length);
                // The longest raw incoming code is compared before any padding, e.g. codes 12 and
                // 12345 against length 4 give error 311; this constraint records an error instead
                // of throwing.
                if (buMaxCode > bcBuMethodContext.Comp.BuCodeLength)
                {
                    string errorMessage =
                        "更新先領域の部門コード桁数が更新元領域より小さいため、更新できません。";
                    errorMessage += Environment.NewLine + "更新先領域のコード桁数を変更してください。";
                    bcBuMethodContext.SetConstraintError("311", errorMessage);
                }
            }
        }
        #endregion
        #region ConstraintBuPreviousArea
        /// <summary>
        /// 部門情報取得時の領域別取得チェック処理
        /// </summary>
        internal sealed class ExceptionConstraintBuPreviousArea : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                BCBuMethodContext bcMethodContext = methodContext as BCBuMethodContext;
                BEBuCondition beCondition = methodContext.Condition as BEBuCondition;

                // Without a BCBuMethodContext or a BEBuCondition, a null condition included, the
                // check does nothing.
                if (bcMethodContext == null
                    || beCondition == null)
                {
                    return;
                }

                if (beCondition.AreaType == AreaType.Previous)
                {
                    // Comp is retrieved on every Previous request, even when already set; Find
                    // then uses its PreviousAreaName to switch databases.
                    if (!bcMethodContext.RetrieveComp())
                    {
                        return;
                    }

                    // A missing previous-area name throws at once, so Find never switches to an
                    // unnamed database.
                    if (string.IsNullOrEmpty(bcMethodContext.Comp.PreviousAreaName))
                    {
                        throw new TormetoBCException("前年度領域が設定されていないため、前年度のデータは取得できません。");
                    }
                }
            }
        }
        #endregion

        #region ConstraintBatch
        /// <summary>
        /// 未設定IDチェック処理
        /// </summary>
        private sealed class ConstraintUnspecifiedId : IBusinessConstraint
        {
            /// <summary>
            /// 一括ロック用　未設定ID確認処理
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCBuMethodContext bcMethodContext = methodContext as BCBuMethodContext;
                if (bcMethodContext == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (bcMethodContext.Targets == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext.Targets");
                }

                // Create and BatchCreate give unsaved departments Id 0, so such entries cannot be
                // locked; the first one found sets error 529.
                if (bcMethodContext.Targets.Exists(beBu => beBu.Id == 0))
                {
                    bcMethodContext.SetConstraintError("529", "部門IDを指定していない部門が含まれているためロックできません。");

                    return;
                }
            }
        }

        /// <summary>
        /// 参照マスタロックチェック処理
        /// </summary>
        private sealed class ConstraintSetReferenceMasterLock : IBusinessConstraint
        {
            private ReadOnlyCollection<BEBu> BuList { get; set; }

            public ConstraintSetReferenceMasterLock(List<BEBu> beBuList)
            {
                // ReadOnlyCollection wraps the list given at construction rather than copying it,
                // so later changes to that list are still seen.
                this.BuList = new ReadOnlyCollection<BEBu>(beBuList);
            }

            /// <summary>
            /// 一括ロック用　参照マスタロックチェック処理
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCBuMethodContext bcMethodContext = methodContext as BCBuMethodContext;
                if (bcMethodContext == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (bcMethodContext.MasterLocks == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext.MasterLocks");
                }

                // If master locks cannot be retrieved the check returns without setting an error.
                if (bcMethodContext.RetrieveMasterLocks() == false)
                {
                    return;
                }

                foreach (var beBu in this.BuList)
                {
                    // Any department named by a master lock's LockBuId blocks the whole batch with
                    // error 530, e.g. a lock on department 12 fails a list of 10, 12 and 15.
                    if (bcMethodContext.MasterLocks.Exists(masterLock => masterLock.LockBuId == beBu.Id) == true)
                    {
                        bcMethodContext.SetConstraintError("530", string.Format("入力権限のない [{0}] が指定されているため、ロックできません。", Info));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 存在チェック処理
        /// </summary>
        private sealed class ConstraintExistCheck : IBusinessConstraint
        {
            private ReadOnlyCollection<BEBu> BuList { get; set; }

            public ConstraintExistCheck(List<BEBu> beBuList)
            {
                this.BuList = new ReadOnlyCollection<BEBu>(beBuList);
            }

            /// <summary>
            /// 一括ロック用　存在確認処理
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCBuMethodContext bcMethodContext = methodContext as BCBuMethodContext;
                if (bcMethodContext == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                // 存在チェック用の登録済データを取得する
                bcMethodContext.RetrieveSourceList();
                // After RetrieveSourceList, every listed Id must appear in SourceList; the first
                // missing one sets 003 with the generic not-found message.
                List<BEBu> sourceList = bcMethodContext.SourceList;
                foreach (var targetBu in this.BuList)
                {
                    if (sourceList.Exists(bu => bu.Id == targetBu.Id) == false)
                    {
                        bcMethodContext.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage1(Info));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 一括ロック用のロック確認処理
        /// </summary>
        private sealed class ConstraintBeginBatchLock : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCBuMethodContext bcMethodContext = methodContext as BCBuMethodContext;
                if (bcMethodContext == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext");
                }

                if (bcMethodContext.Targets == null)
                {
                    AccExceptionFactory.CreateArgumentException("methodContext.Targets");
                }

                // If the context already holds lock records, the check returns without locking
                // again.
                if (bcMethodContext.ExcusiveRecordList != null
                    && bcMethodContext.ExcusiveRecordList.Count > 0)
                {
                    return;
                }

                //ロック名を設定したレコードを作成
                BEExclusiveRecord searchName = new BEExclusiveRecord()
                {
                    Name = methodContext.LockName
                };

                // One key per department Id, with Distinct applied, all locked under the context's
                // LockName in a single BatchLock call.
                IEnumerable<MultipleKey> lockKeyList = bcMethodContext.Targets.ConvertAll(beBu => new MultipleKey(beBu.Id)).Distinct();

                BIExclusiveRecordResult bIExclusiveRecordResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchLock(searchName, lockKeyList.ToList());
                // Success needs both a Completed status and IsLocked; the records then go to
                // ExcusiveRecordList for BatchLockIntegration. Any other outcome sets 002 naming
                // the user of the first entry in ExclusiveRecords.
                if (bIExclusiveRecordResult.Status == BusinessStatus.Completed && bIExclusiveRecordResult.IsLocked == true)
                {
                    bcMethodContext.ExcusiveRecordList = bIExclusiveRecordResult.LockedRecords;
                    return;
                }

                //誰かが、（ほかの端末で）ロックしている場合
                bcMethodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage1(Info, BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(bIExclusiveRecordResult.ExclusiveRecords[0].UserId)));
            }
        }

        #endregion

        #region DbConstraints
        /// <summary>
        /// 部門テーブルの制約名
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// These strings are compared with the Constraint property of the database exceptions
            /// in the catch blocks above, so they must match the schema's constraint names exactly;
            /// a name matching none of the cases is rethrown.
            /// </summary>
            public const string PK_Bu = "PK_Bu";
            public const string UK_Bu_Code = "UK_Bu_Code";
            public const string UK_Bu_ExtendedCode = "UK_Bu_ExtendedCode";
            public const string FK_Bu_HsId = "FK_Bu_HsId";
        }
        #endregion
    }
}
