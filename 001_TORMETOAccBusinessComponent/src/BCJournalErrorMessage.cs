/*
 * Implements the journal error message master business component: single-record create, modify,
 * code change, erase and lookup, plus counts, cache sync, bulk erase, bulk create, an intake-style
 * bulk create and the year-end carry-forward. Most operations follow one pattern: build a
 * BCJournalErrorMessageMethodContext around a fresh result, register constraint objects, call
 * CheckConstraints and return early on an error status, then call the data-access object from
 * DAFactory. Named unique-key and foreign-key violations from the database are turned into
 * constraint errors through SetConstraintError, and any other constraint name is rethrown. Before
 * every insert or update, the entry list of each message is renumbered from 1. Writes that take a
 * lock call Unlock after a successful DB call, then fill operation-log placeholders through the
 * BPContext.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    using ExceptionConstraint = TORMETO.BaseFramework.TormetoBCException;

    /// <summary>
    /// 伝票エラーメッセージマスタを操作するビジネスコンポーネントです。
    /// </summary>
    [SessionContext(SessionMode.None)]
    [LoggingContext()]
    [ExceptionContext("伝票エラーメッセージ", "BCJEM", ServerLayerType.BusinessComponent)]
    [OperationLogContext()]
    public class BCJournalErrorMessage
        : ContextBoundObject
        , IBCJournalErrorMessageInternal
        , IBCJournalErrorMessage
    {
        #region 定数

        /// <summary>
        /// Display name for the entity; passed to the error-message builders, to operation-log
        /// detail values and to the op-log entity name in BatchCreateForReceive.
        /// </summary>
        internal const string Info = "伝票エラーメッセージ";
        internal const string ErrCode = "BCJEM";
        /// <summary>
        /// Suffix appended to each method code in the MethodException attributes, so the Create
        /// attribute's code is "BCJEM010" + "900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Each method code is written into the method context's MethodCode and also forms the
        /// prefix of that method's attribute error code.
        /// </summary>
        private const string MethodCode_Create = "BCJEM010";
        private const string MethodCode_Modify = "BCJEM020";
        private const string MethodCode_Erase = "BCJEM030";
        private const string MethodCode_Find = "BCJEM050";
        private const string MethodCode_Get = "BCJEM060";
        private const string MethodCode_GetCount = "BCJEM070";
        private const string MethodCode_ChangeCode = "BCJEM040";
        private const string MethodCode_SyncCache = "BCJEM120";
        private const string MethodCode_GetContainMasterCount = "BCJEM310";
        private const string MethodCode_ModifyEntry_Internal = "BCJEM510";
        private const string MethodCode_BatchErase_Internal = "BCJEM701";

        /// <summary>
        /// Database constraint names; the catch blocks below compare exception constraint names
        /// against string literals that have the same values.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_JournalErrorMessage = "PK_JournalErrorMessage";
            public const string UK_JournalErrorMessage_Code = "UK_JournalErrorMessage_Code";
            public const string UK_JournalErrorMessageEntry_JournalErrorMessageId_LineNumber = "UK_JournalErrorMessageEntry_JournalErrorMessageId_LineNumber";
            public const string FK_JournalErrorMessageEntry_JournalErrorMessageId = "FK_JournalErrorMessageEntry_JournalErrorMessageId";
            public const string FK_JournalErrorMessageEntry_EntryDrKmkId = "FK_JournalErrorMessageEntry_EntryDrKmkId";
            public const string FK_JournalErrorMessageEntry_EntryCrKmkId = "FK_JournalErrorMessageEntry_EntryCrKmkId";
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 伝票エラーメッセージビジネスコンポーネントのインスタンスを初期化します。
        /// </summary>
        public BCJournalErrorMessage()
        {
        }

        #endregion

        #region パブリック・メソッド

        /// <summary>
        /// 伝票エラーメッセージマスタを作成します。
        /// </summary>
        /// <param name="beJournalErrorMessage">登録する情報を格納した伝票エラーメッセージビジネスエンティティ</param>
        /// <returns>作成処理結果を格納した伝票エラーメッセージ結果オブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + BCJournalErrorMessage.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "伝票エラーメッセージ[@Code @Name]を作成")]
        public BusinessEntityResult<BEJournalErrorMessage> Create(BEJournalErrorMessage beJournalErrorMessage)
        {
            // isWrapper is false, so CreateCore runs the full constraint set before inserting.
            var result = this.CreateCore(beJournalErrorMessage, false);
            // On a constraint error the op-log summary is not filled; the result carries the error
            // back.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Fills the @Code and @Name placeholders of the OperationLogEntry template with the
            // caller's values.
            BPContext bpContext = CallContextAccessor.GetBPContext();
            bpContext.SetOpLogSummary("@Code", beJournalErrorMessage.Code);
            bpContext.SetOpLogSummary("@Name", beJournalErrorMessage.Name);

            return result;
        }

        /// <summary>
        /// 伝票エラーメッセージマスタを修正します。
        /// </summary>
        /// <param name="beJournalErrorMessage">修正する情報を格納した伝票エラーメッセージビジネスエンティティ</param>
        /// <returns>修正処理結果を格納した伝票エラーメッセージビジネスエンティティ結果オブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "伝票エラーメッセージ[@Code @Name]を修正")]
        public BusinessEntityResult<BEJournalErrorMessage> Modify(BEJournalErrorMessage beJournalErrorMessage)
        {
            // Placeholder result; it is replaced by the object CheckConstraints returns, cast back
            // to the entity result type.
            BusinessEntityResult<BEJournalErrorMessage> result = new BusinessEntityResult<BEJournalErrorMessage>();

            // The context carries the target entity and method code that each registered
            // constraint reads during CheckConstraints.
            BCJournalErrorMessageMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.Target = beJournalErrorMessage;
            bcMethodContext.MethodCode = MethodCode_Modify;

            // 制約追加
            bcMethodContext.Constraints.Add(new ExceptionConstraintNotNull());
            bcMethodContext.Constraints.Add(new ExceptionConstraintSpec());
            // Lock is registered before the existence and update checks; ConstraintExist gets true
            // here, while Get passes false and uses TargetId instead of Target.
            bcMethodContext.Constraints.Add(new ConstraintBeginLock());
            bcMethodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(Info, beJournalErrorMessage)));
            bcMethodContext.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage3(Info, beJournalErrorMessage)));
            // Code checks come after the lock and existence checks; the last two constraints
            // require a non-empty entry list and at least one account ID on every entry.
            bcMethodContext.Constraints.Add(new ExceptionConstraintCode());
            bcMethodContext.Constraints.Add(new ExceptionConstraintNoJournalErrorMessageEntry());
            bcMethodContext.Constraints.Add(new ExceptionConstraintJournalErrorMessageEntry());

            // 制約検査
            result = (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.CheckConstraints();

            // Renumbering and the DB write happen only when every constraint passed.
            if (result.Status != BusinessStatus.Error)
            {
                // Line numbers are reassigned from 1 in list order whatever the caller sent, e.g.
                // entries arriving as 5, 5, 9 are stored as 1, 2, 3. This keeps the (message ID,
                // line number) unique key from colliding within one message.
                int lineNumber = 0;
                beJournalErrorMessage.JournalErrorMessageEntryList.ForEach(target =>
                {
                    target.LineNumber = ++lineNumber;
                });

                // DB更新
                BEJournalErrorMessage beSource;
                try
                {
                    int rowCount;
                    // The wrapper's return value becomes the result target, so the caller gets the
                    // entity as written back by the data layer.
                    result.Target = DAFactory.Instance.CreateDAJournalErrorMessage().UpdateWrapper(beJournalErrorMessage, out rowCount);
                }
                catch (DuplicateKeyConstraintException ex)
                {
                    // Only the entry line-number unique key is translated here, into error "010";
                    // the code unique key is handled by ChangeCode and Create.
                    ConstraintUnique constraintUnique = null;
                    switch (ex.Constraint)
                    {
                        case "UK_JournalErrorMessageEntry_JournalErrorMessageId_LineNumber":
                            constraintUnique = new ConstraintUnique("010",
                                ErrorMessageConstraint.GetUniqueIdMessage2("伝票エラーメッセージ内容"));
                            break;
                        default:
                            throw;
                    }
                    // SetConstraintError turns the translated constraint into an error result,
                    // which is returned before Unlock and the op log.
                    return (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.SetConstraintError(constraintUnique);
                }
                catch (ReferenceConstraintException ex)
                {
                    ConstraintReferenceTo constraintReference = null;
                    switch (ex.Constraint)
                    {
                        // A violation of either the debit or the credit account foreign key gives
                        // the same "007" error naming the account master.
                        case "FK_JournalErrorMessageEntry_EntryCrKmkId":
                        case "FK_JournalErrorMessageEntry_EntryDrKmkId":
                            constraintReference = new ConstraintReferenceTo("007",
                                ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beJournalErrorMessage, "勘定科目"));
                            break;
                        default:
                            // Any other foreign-key name is rethrown unchanged, leaving it to the
                            // MethodException handling.
                            throw;
                    }
                    return (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.SetConstraintError(constraintReference);
                }

                // Reached only after UpdateWrapper succeeded; releases the lock taken by
                // ConstraintBeginLock.
                bcMethodContext.Unlock();

                // オペレーションログ
                beSource = bcMethodContext.Source as BEJournalErrorMessage;
                BPContext bpContext = CallContextAccessor.GetBPContext();
                bpContext.SetOpLogSummary("@Code", beJournalErrorMessage.Code);
                bpContext.SetOpLogSummary("@Name", beJournalErrorMessage.Name);
                // The detail entry records the old name from Source beside the new name from the
                // argument.
                bpContext.CurrentOpLog.AddDetailValue(BCJournalErrorMessage.Info, beSource.Name, beJournalErrorMessage.Name);
            }

            return result;
        }

        /// <summary>
        /// 伝票エラーメッセージマスタを削除します。
        /// </summary>
        /// <param name="beJournalErrorMessage">削除する情報を格納した伝票エラーメッセージビジネスエンティティ</param>
        /// <returns>削除処理結果を格納したビジネスリザルト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Erase, "伝票エラーメッセージ[@Code @Name]を削除")]
        public BusinessResult Erase(BEJournalErrorMessage beJournalErrorMessage)
        {
            // 制約を追加
            BusinessResult result = new BusinessResult();
            // Erase uses the same lock, existence and update checks as Modify but no code or entry
            // checks, since nothing is written back.
            BCJournalErrorMessageMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.Target = beJournalErrorMessage;
            bcMethodContext.MethodCode = MethodCode_Erase;
            bcMethodContext.Constraints.Add(new ExceptionConstraintNotNull());
            bcMethodContext.Constraints.Add(new ExceptionConstraintSpec());
            bcMethodContext.Constraints.Add(new ConstraintBeginLock());
            bcMethodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(Info, beJournalErrorMessage)));
            bcMethodContext.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage3(Info, beJournalErrorMessage)));

            // 制約検査
            result = bcMethodContext.CheckConstraints();
            // On any constraint failure nothing is deleted and no op-log summary is set.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // DB更新
            BEJournalErrorMessage beSource = bcMethodContext.Source as BEJournalErrorMessage;

            // Deletion is driven by the stored copy from the context, not by the caller's object.
            DAFactory.Instance.CreateDAJournalErrorMessage().DeleteWrapper(beSource);

            // ロック解除
            bcMethodContext.Unlock();

            // オペレーションログ
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Summary values come from the stored copy, so the log shows the code and name of the
            // row actually deleted.
            bpContext.SetOpLogSummary("@Code", beSource.Code);
            bpContext.SetOpLogSummary("@Name", beSource.Name);

            return result;
        }

        /// <summary>
        /// 伝票エラーメッセージマスタを検索します。
        /// </summary>
        /// <param name="beCondition">伝票エラーメッセージ条件ビジネスエンティティ</param>
        /// <returns>検索した伝票エラーメッセージビジネスエンティティの配列を格納した伝票エラーメッセージビジネスエンティティ結果オブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEJournalErrorMessage>> Find(BEJournalErrorMessageCondition beCondition)
        {
            // Read-only search: only the condition spec constraint is registered, and no lock is
            // taken.
            BusinessEntityResult<List<BEJournalErrorMessage>> result = new BusinessEntityResult<List<BEJournalErrorMessage>>();
            BCMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.Condition = beCondition;
            bcMethodContext.MethodCode = MethodCode_Find;

            // 制約追加
            bcMethodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約検査
            result = (BusinessEntityResult<List<BEJournalErrorMessage>>)bcMethodContext.CheckConstraints();
            // A condition that fails its spec check returns before the data-access call, leaving
            // Target unset.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 検索
            result.Target = DAFactory.Instance.CreateDAJournalErrorMessage().SelectWrapper(beCondition);

            // Also called internally by UpdateAnnual_Internal with a null condition to read the
            // existing data.
            return result;
        }

        /// <summary>
        /// 指定されたＩＤの伝票エラーメッセージビジネスエンティティを取得します。
        /// </summary>
        /// <param name="id">取得する伝票エラーメッセージビジネスエンティティのＩＤ</param>
        /// <param name="forUpdate">
        /// 更新用に取得するかどうか
        /// <para>
        /// trueを指定すると、取得した伝票エラーメッセージビジネスエンティティをロックします。
        /// </para>
        /// </param>
        /// <returns>取得した伝票エラーメッセージビジネスエンティティを格納した伝票エラーメッセージビジネスエンティティ結果オブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEJournalErrorMessage> Get(int id, bool forUpdate)
        {
            // Lookup is by ID through TargetId; the not-exist message is the variant without code
            // and name, since only an ID is known.
            BusinessEntityWithLockResult<BEJournalErrorMessage> result = new BusinessEntityWithLockResult<BEJournalErrorMessage>();
            var bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.TargetId = id;
            bcMethodContext.MethodCode = MethodCode_Get;

            // 制約追加
            if (forUpdate)
            {
                // The lock constraint is added only when forUpdate is true; a plain read checks
                // existence alone.
                bcMethodContext.Constraints.Add(new ConstraintBeginLock());
            }
            bcMethodContext.Constraints.Add(new ConstraintExist(false, "003",
                ErrorMessageConstraint.GetNotExistMessage1(Info)));

            // 制約検査
            result = (BusinessEntityWithLockResult<BEJournalErrorMessage>)bcMethodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The entity comes from the context's Source, loaded by the existence check, rather
            // than from a separate select.
            result.Target = (BEJournalErrorMessage)bcMethodContext.Source;
            // The exclusive-record info from the context is passed back to the caller alongside
            // the entity.
            result.ExclusiveRecord = bcMethodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 伝票エラーメッセージマスタの件数を取得します。
        /// </summary>
        /// <param name="beCondition">伝票エラーメッセージ条件ビジネスエンティティ</param>
        /// <returns>件数を格納した整数値ビジネスリザルト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessIntResult GetCount(BEJournalErrorMessageCondition beCondition)
        {
            // Same flow as Find, but the data layer's count is returned in BusinessValue instead
            // of a list.
            BusinessIntResult result = new BusinessIntResult();
            BCMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.Condition = beCondition;
            bcMethodContext.MethodCode = MethodCode_GetCount;

            // 制約追加
            bcMethodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約検査
            result = (BusinessIntResult)bcMethodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 検索
            result.BusinessValue = DAFactory.Instance.CreateDAJournalErrorMessage().SelectCount(beCondition);

            return result;
        }

        /// <summary>
        /// 指定された伝票エラーメッセージビジネスエンティティのコードを変更します。
        /// <para>
        /// beJournalErrorMessage に指定する伝票エラーメッセージビジネスエンティティのコード以外のプロパティは無視されます。
        /// </para>
        /// </summary>
        /// <param name="beJournalErrorMessage">伝票エラーメッセージビジネスエンティティ</param>
        /// <returns>
        /// コード変更処理結果を格納した伝票エラーメッセージビジネスエンティティ結果オブジェクト
        /// </returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = MethodCode_ChangeCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "伝票エラーメッセージ[@OldCode @OldName]を[@Code]にコード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEJournalErrorMessage> ChangeCode(BEJournalErrorMessage beJournalErrorMessage)
        {
            // Checks match Erase: the lock, existence and update checks run against the caller's
            // entity, and no spec checks run on the entries.
            BusinessEntityResult<BEJournalErrorMessage> result = new BusinessEntityResult<BEJournalErrorMessage>();
            // 制約追加
            BCJournalErrorMessageMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.Target = beJournalErrorMessage;
            bcMethodContext.MethodCode = MethodCode_ChangeCode;
            bcMethodContext.Constraints.Add(new ExceptionConstraintNotNull());
            bcMethodContext.Constraints.Add(new ExceptionConstraintSpec());
            bcMethodContext.Constraints.Add(new ConstraintBeginLock());
            bcMethodContext.Constraints.Add(new ConstraintExist(true, "003",
                ErrorMessageConstraint.GetNotExistMessage3(Info, beJournalErrorMessage)));
            bcMethodContext.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage3(Info, beJournalErrorMessage)));

            // 制約検査
            result = (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ＤＢ更新
            try
            {
                int rowCount;
                // The data layer's ChangeCode result becomes the result target; a code collision
                // surfaces as a DuplicateKeyConstraintException.
                result.Target = DAFactory.Instance.CreateDAJournalErrorMessage().ChangeCode(beJournalErrorMessage, out rowCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case "UK_JournalErrorMessage_Code":
                        // A collision on the code unique key becomes error "001", built from the
                        // caller's entity with its new code.
                        constraintUnique = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beJournalErrorMessage));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.SetConstraintError(constraintUnique);
            }

            // Reached only after the code change succeeded; releases the lock from
            // ConstraintBeginLock.
            bcMethodContext.Unlock();

            // オペレーションログ
            BEJournalErrorMessage beSource = (BEJournalErrorMessage)bcMethodContext.Source;
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Old code and name come from Source, loaded before the change; the new code comes
            // from the argument, matching the "@OldCode @OldName" to "@Code" template.
            bpContext.SetOpLogSummary("@OldCode", beSource.Code);
            bpContext.SetOpLogSummary("@OldName", beSource.Name);
            bpContext.SetOpLogSummary("@Code", beJournalErrorMessage.Code);

            return result;
        }

        /// <summary>
        /// 伝票エラーメッセージマスタのキャッシュ管理テーブルを再作成します。
        /// </summary>
        /// <returns>更新後のバージョン番号のビジネスリザルトオブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult SyncCache()
        {
            // No constraints are registered; the context is created only to carry the method code.
            var result = new BusinessIntResult();

            var bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.MethodCode = MethodCode_SyncCache;

            // Whatever integer the data layer's SyncCache returns is passed through as the
            // business value.
            result.BusinessValue = DAFactory.Instance.CreateDAJournalErrorMessage().SyncCache();

            return result;
        }

        /// <summary>
        /// 指定した科目IDの伝票エラーメッセージマスタ存在件数を取得します。
        /// </summary>
        /// <param name="kmkId">科目ID</param>
        /// <returns>件数を格納した整数値ビジネスリザルト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetContainMasterCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessIntResult GetContainMasterCount(Int32 kmkId)
        {
            // No method context or constraints are used; the data layer's count for kmkId is
            // returned as is.
            BusinessIntResult result = new BusinessIntResult();

            // 存在チェック
            result.BusinessValue = DAFactory.Instance.CreateDAJournalErrorMessage().SelectContainMasterCount(kmkId);

            return result;
        }

        #endregion

        #region インターナル・メソッド

        /// <summary>
        /// 伝票エラーメッセージと関連する他マスタが変更された場合に呼ばれるメソッドです。
        /// </summary>
        /// <param name="idList">対象データのＩＤリスト</param>
        /// <![CDATA[<exception cref="TORMETO.BaseFramework.BPSLException">
        /// 警告レベルの例外が発生した場合
        /// </exception>]]>
        /// <![CDATA[<exception cref="TORMETO.BaseFramework.BPErrLException">
        /// エラーレベルの例外が発生した場合
        /// </exception>]]>
        /// <![CDATA[<exception cref="TORMETO.BaseFramework.BPErrHException">
        /// システムエラーレベルの例外が発生した場合
        /// </exception>]]>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyEntry_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCJournalErrorMessageInternal.ModifyEntry_Internal(List<Int32> idList)
        {
            // Returns an empty success result; any failure has to come from the data-access calls
            // as exceptions.
            AccBusinessResult result = new AccBusinessResult();

            // 対象データからリンクエラーのフラグを更新
            DAJournalErrorMessage daJournalErrorMessage = DAFactory.Instance.CreateDAJournalErrorMessage();
            // These three calls run in this order on one data-access instance: the update for the
            // given IDs, then the delete, then the sync log write.
            daJournalErrorMessage.UpdateRefKmkJournalErrorMessage(idList);
            daJournalErrorMessage.DeleteNotRefKmkJournalErrorMessage();
            daJournalErrorMessage.WriteSyncLog_ModifyEntry();

            return result;
        }

        /// <summary>
        /// 伝票エラーメッセージマスタマスタの内容を一括削除します。
        /// </summary>
        /// <returns>削除結果が格納されたビジネスリザルト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCJournalErrorMessageInternal.BatchErase_Internal()
        {
            // Takes every lock through ConstraintBeginAllLocks before deleting all rows; a lock
            // failure returns before anything is deleted.
            BusinessResult result = new BusinessResult();
            var bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.MethodCode = MethodCode_BatchErase_Internal;
            bcMethodContext.Constraints.Add(new ConstraintBeginAllLocks());
            result = bcMethodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            // Runs only after all locks were acquired; the unlock below happens only when
            // DeleteAllWrapper returns normally.
            DAFactory.Instance.CreateDAJournalErrorMessage().DeleteAllWrapper();
            bcMethodContext.Unlock();
            return result;
        }

        #endregion

        #region プライベート・メソッド

        /// <summary>
        /// 伝票エラーメッセージマスタを作成します。
        /// </summary>
        /// <param name="beJournalErrorMessage">登録する情報を格納した伝票エラーメッセージビジネスエンティティ</param>
        /// <param name="isWrapper">呼び出し元で制約検査を行うかどうか</param>
        /// <returns>作成処理結果を格納した伝票エラーメッセージ結果オブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + BCJournalErrorMessage.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BEJournalErrorMessage> CreateCore(BEJournalErrorMessage beJournalErrorMessage, bool isWrapper)
        {
            // isWrapper true skips every constraint check; BatchCreateForReceive calls it that way
            // and relies on the DB constraints alone.
            BusinessEntityResult<BEJournalErrorMessage> result = new BusinessEntityResult<BEJournalErrorMessage>();
            BCJournalErrorMessageMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);
            bcMethodContext.Target = beJournalErrorMessage;
            bcMethodContext.MethodCode = MethodCode_Create;

            // With isWrapper false these four checks run: not-null, spec, a non-empty entry list,
            // and at least one account ID per entry.
            if (!isWrapper)
            {
                // 制約追加
                bcMethodContext.Constraints.Add(new ExceptionConstraintNotNull());
                bcMethodContext.Constraints.Add(new ExceptionConstraintSpec());
                bcMethodContext.Constraints.Add(new ExceptionConstraintNoJournalErrorMessageEntry());
                bcMethodContext.Constraints.Add(new ExceptionConstraintJournalErrorMessageEntry());

                // 制約検査
                result = (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }
            }

            // Entries are renumbered 1..n in list order before the insert, as in Modify.
            int lineNumber = 0;
            beJournalErrorMessage.JournalErrorMessageEntryList.ForEach(target =>
            {
                target.LineNumber = ++lineNumber;
            });

            // DB更新
            try
            {
                // The inserted entity returned by InsertWrapper becomes the result target.
                result.Target = DAFactory.Instance.CreateDAJournalErrorMessage().InsertWrapper(beJournalErrorMessage);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // Both unique keys are translated here: a duplicate header code gives "001", a
                // duplicate entry line number gives "010".
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case "UK_JournalErrorMessage_Code":
                        constraintUnique = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beJournalErrorMessage));
                        break;
                    case "UK_JournalErrorMessageEntry_JournalErrorMessageId_LineNumber":
                        constraintUnique = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("伝票エラーメッセージ内容"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                // Either account foreign-key failure gives "007"; other foreign-key names are
                // rethrown.
                ConstraintReferenceTo constraintReference = null;
                switch (ex.Constraint)
                {
                    case "FK_JournalErrorMessageEntry_EntryCrKmkId":
                    case "FK_JournalErrorMessageEntry_EntryDrKmkId":
                        constraintReference = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beJournalErrorMessage, "勘定科目"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEJournalErrorMessage>)bcMethodContext.SetConstraintError(constraintReference);
            }

            return result;
        }

        #endregion

        #region ExceptionConstraint

        /// <summary>
        /// ＤＢ制約エラー。
        /// </summary>
        internal sealed class ExceptionConstraintNoJournalErrorMessageEntry
            : IBusinessConstraint
        {
            /// <summary>
            /// Placeholders {0} and {1} take the message's code and name.
            /// </summary>
            private const string ErrorMessage = "伝票エラーメッセージ '{0} {1}' に伝票エラーメッセージ内容を指定してください。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // A target that is not a BEJournalErrorMessage, including null, passes silently;
                // the null case belongs to ExceptionConstraintNotNull.
                var target = methodContext.Target as BEJournalErrorMessage;
                if (target == null)
                {
                    return;
                }
                // An empty entry list raises a warning-level TormetoBCException (through the
                // ExceptionConstraint alias).
                if (target.JournalErrorMessageEntryList.Count == 0)
                {
                    throw new ExceptionConstraint(String.Format(ErrorMessage, target.Code, target.Name),
                                                    EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// ＤＢ制約エラー。
        /// </summary>
        private sealed class ExceptionConstraintJournalErrorMessageEntry
            : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // Unlike the constraint above there is no null-target check; the cast result is
                // dereferenced directly.
                var target = methodContext.Target as BEJournalErrorMessage;
                // Zero means no account given, so an entry fails only when both IDs are 0. For
                // example, debit 5 with credit 0 passes, while debit 0 with credit 0 throws.
                if (target.JournalErrorMessageEntryList
                    .Exists(targetEntry => targetEntry.EntryDrKmkId == 0 && targetEntry.EntryCrKmkId == 0))
                {
                    throw new ExceptionConstraint(
                        "指定した伝票エラーメッセージ内容に誤りがあります。" + Environment.NewLine
                        + "借方科目IDと貸方科目IDの少なくとも一方を指定してください。", EventLogEntryType.Warning);
                }
            }
        }

        #endregion

        #region ExceptionConstraint

        /// <summary>
        /// ＤＢ制約エラー。
        /// </summary>
        internal sealed class ExceptionConstraintCollectionNoJournalErrorMessageEntry
            : IBusinessConstraint
        {
            /// <summary>
            /// Same message text as the single-entity version; it is formatted with the code and
            /// name of the failing list element.
            /// </summary>
            private const string ErrorMessage = "伝票エラーメッセージ '{0} {1}' に伝票エラーメッセージ内容を指定してください。";

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // Reads the list from the method context's Targets instead of Target; a context of
                // another type passes silently.
                var target = methodContext as BCJournalErrorMessageMethodContext;
                if (target == null)
                {
                    return;
                }
                // The first message with no entries throws, which ends the ForEach, so only that
                // message is reported.
                target.Targets.ForEach(msg =>
                {
                    if (msg.JournalErrorMessageEntryList.Count == 0)
                    {
                        throw new ExceptionConstraint(String.Format(ErrorMessage, msg.Code, msg.Name),
                                                        EventLogEntryType.Warning);
                    }
                });
            }
        }

        /// <summary>
        /// ＤＢ制約エラー。
        /// </summary>
        private sealed class ExceptionConstraintCollectionJournalErrorMessageEntry
            : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // Same cast and silent pass as the collection constraint above, applied to the
                // account-ID rule.
                var target = methodContext as BCJournalErrorMessageMethodContext;
                if (target == null)
                {
                    return;
                }
                // Stops at the first message having any entry with both account IDs zero; the
                // error text does not say which message failed.
                target.Targets.ForEach(msg =>
                {
                    if (msg.JournalErrorMessageEntryList
                        .Exists(targetEntry => targetEntry.EntryDrKmkId == 0 && targetEntry.EntryCrKmkId == 0))
                    {
                        throw new ExceptionConstraint(
                            "指定した伝票エラーメッセージ内容に誤りがあります。" + Environment.NewLine
                            + "借方科目IDと貸方科目IDの少なくとも一方を指定してください。", EventLogEntryType.Warning);
                    }
                });
            }
        }

        #endregion

        #region 一括作成

        /// <summary>
        /// Shared by BatchCreate and BatchCreateForReceive, which both use it in their
        /// MethodException error codes.
        /// </summary>
        private const string MethodCode_BatchCreate = "BCJEM601";

        /// <summary>
        /// 伝票エラーメッセージマスタを一括作成します。
        /// </summary>
        /// <param name="beJournalErrorMessageList">登録する情報を格納した伝票エラーメッセージビジネスエンティティ</param>
        /// <returns>作成処理結果を格納した伝票エラーメッセージビジネスエンティティ結果オブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// <para>
        /// 中断エラーが発生した場合は、中断エラーが発生した伝票エラーメッセージビジネスエンティティのみの結果が返却されます。
        /// </para>
        /// </exception>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + BCJournalErrorMessage.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEJournalErrorMessage>> BatchCreate(List<BEJournalErrorMessage> beJournalErrorMessageList)
        {
            // The context receives the whole list through Targets, so the collection constraints
            // check every message before anything is inserted.
            BusinessEntityResult<List<BEJournalErrorMessage>> result = new BusinessEntityResult<List<BEJournalErrorMessage>>();
            BCJournalErrorMessageMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);

            bcMethodContext.Targets = beJournalErrorMessageList;
            bcMethodContext.MethodCode = MethodCode_BatchCreate;

            // 制約追加
            bcMethodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEJournalErrorMessage>());
            bcMethodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEJournalErrorMessage>());
            bcMethodContext.Constraints.Add(new ExceptionConstraintCollectionNoJournalErrorMessageEntry());
            bcMethodContext.Constraints.Add(new ExceptionConstraintCollectionJournalErrorMessageEntry());

            // 制約検査
            if (bcMethodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // Numbering restarts for each message, e.g. two messages with 2 and 3 entries get 1,2
            // and 1,2,3.
            beJournalErrorMessageList.ForEach(beJournalErrorMessage =>
            {
                int lineNumber = 0;
                beJournalErrorMessage.JournalErrorMessageEntryList.ForEach(target =>
                {
                    target.LineNumber = ++lineNumber;
                });
            });

            // DB更新
            List<BEJournalErrorMessage> refetch = null;
            try
            {
                int insertedCount;
                // Inserts the whole list in one data-access call; the returned list is held back
                // until the call succeeds.
                refetch = DAFactory.Instance.CreateDAJournalErrorMessage().BatchInsertWrapper(beJournalErrorMessageList,
                    out insertedCount);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                switch (ex.Constraint)
                {
                    case "UK_JournalErrorMessage_Code":
                        // A duplicate code in a batch uses the batch-wide message form, since the
                        // failing element is not identified.
                        constraintUnique = new ConstraintUnique("001",
                            ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    case "UK_JournalErrorMessageEntry_JournalErrorMessageId_LineNumber":
                        constraintUnique = new ConstraintUnique("010",
                            ErrorMessageConstraint.GetUniqueIdMessage2("伝票エラーメッセージ内容"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEJournalErrorMessage>>)bcMethodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReference = null;
                switch (ex.Constraint)
                {
                    case "FK_JournalErrorMessageEntry_EntryCrKmkId":
                    case "FK_JournalErrorMessageEntry_EntryDrKmkId":
                        // The reference error also uses the form without an entity, for the same
                        // reason.
                        constraintReference = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEJournalErrorMessage>>)bcMethodContext.SetConstraintError(constraintReference);
            }

            // Target is set only on success, so an error result carries no list.
            result.Target = refetch;
            return result;
        }

        #endregion

        #region 一括作成(受入用)

        /// <summary>
        /// 伝票エラーメッセージマスタを一括作成します。(受入用)
        /// </summary>
        /// <param name="beJournalErrorMessageList">登録する情報を格納した伝票エラーメッセージビジネスエンティティのリスト</param>
        /// <param name="continueInError">
        /// <para>【true 】 実行中断エラー発生後も処理を継続する。</para>
        /// <para>【false】 実行中断エラー発生でBC終了。</para>
        /// </param>
        /// <returns>
        /// 作成処理結果
        /// <para>期待した戻り値がされない場合はシステム例外。</para>
        /// </returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + BCJournalErrorMessage.ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BEJournalErrorMessageResultList BatchCreateForReceive(List<BEJournalErrorMessage> beJournalErrorMessageList,
            Boolean continueInError)
        {
            // Calls go through a new component instance so each message gets its own CreateCore
            // call and result; no constraint checks run, because isWrapper is true.
            var bcEntity = new BCJournalErrorMessage();
            BusinessEntityResult<BEJournalErrorMessage> bcResult = null;
            BEJournalErrorMessageResultList bcResultList = new BEJournalErrorMessageResultList();
            BEOperationLog beOpLog = null;
            List<BEOperationLog> beOpLogList = new List<BEOperationLog>();
            // Matches the "[@Code @Name]を作成" template of Create, filled with string.Format because
            // no OperationLogEntry attribute applies here.
            string opLogFormat = "伝票エラーメッセージ[{0} {1}]を作成";

            try
            {
                // Exists is used as a stoppable loop: the lambda returns true to stop. With
                // continueInError false, the first failure ends the loop; otherwise every element
                // is tried. For three messages where the second fails, the result list holds 2
                // results in the first case and 3 in the second.
                beJournalErrorMessageList.Exists(beJournalErrorMessage =>
                {
                    // 登録
                    bcResult = bcEntity.CreateCore(beJournalErrorMessage, true);

                    // 返却データ
                    if (bcResult.Status == BusinessStatus.Error)
                    {
                        // Re-applies the error code and message on the failed result before it is
                        // stored.
                        bcResult.SetErrorInfo(bcResult.ErrorCode, bcResult.ErrorMessage);
                        // Replaces the target with the input entity, so the caller can see which
                        // message failed.
                        bcResult.Target = beJournalErrorMessage;
                        bcResultList.Target.Add(bcResult);

                        return !continueInError;
                    }
                    else
                    {
                        // Successful results are added with the inserted entity as Target.
                        bcResultList.Target.Add(bcResult);

                        // オペログ
                        {
                            // One op-log record per successful insert; failures produce no log
                            // record.
                            beOpLog = new BEOperationLog();
                            beOpLog.TargetEntityName = Info;
                            beOpLog.Type = OperationLogType.Create;
                            beOpLog.Summary = string.Format(opLogFormat,
                                                                beJournalErrorMessage.Code,
                                                                beJournalErrorMessage.Name);
                            beOpLogList.Add(beOpLog);
                        }

                        return false;
                    }
                });
            }
            finally
            {
                // オペレーションログの一括登録
                BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(beOpLogList);
            }

            // Returns one result per attempted message, in input order, up to the point where the
            // loop stopped.
            return bcResultList;
        }

        #endregion

        #region 決算処理

        /// <summary>
        /// Method code for the carry-forward update, also used in its MethodException error code.
        /// </summary>
        private const string MethodCode_UpdateAnnual = "BCJEM951";

        /// <summary>
        /// 伝票エラーメッセージマスタを一括更新します。
        /// </summary>
        /// <param name="beKmkList">更新対象の科目ビジネスエンティティのリスト</param>
        /// <param name="beJournalErrorMessageList">一括更新対象の伝票エラーメッセージビジネスエンティティのリスト</param>
        /// <param name="reUpdate">再更新工場かどうか</param>
        /// <returns>更新した伝票エラーメッセージビジネスエンティティのリストを格納した伝票エラーメッセージビジネスエンティティ結果オブジェクト</returns>
        /// <exception cref="TormetoBCException">
        /// 制約・前提条件エラー
        /// </exception>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + BCJournalErrorMessage.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEJournalErrorMessage>> IBCJournalErrorMessageInternal.UpdateAnnual_Internal(List<BEKmk> beKmkList, List<BEJournalErrorMessage> beJournalErrorMessageList, bool reUpdate)
        {
            // Only the collection not-null check runs here; the spec and entry checks run later
            // inside BatchCreate.
            BusinessEntityResult<List<BEJournalErrorMessage>> result = new BusinessEntityResult<List<BEJournalErrorMessage>>();
            BCJournalErrorMessageMethodContext bcMethodContext = new BCJournalErrorMessageMethodContext(result);

            bcMethodContext.Targets = beJournalErrorMessageList;
            bcMethodContext.MethodCode = MethodCode_UpdateAnnual;

            // 制約追加
            bcMethodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEJournalErrorMessage>());

            // 制約検査
            if (bcMethodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // Working on a new list lets RemoveAll drop messages without changing the caller's
            // list.
            List<BEJournalErrorMessage> BEJournalErrorMessages = new List<BEJournalErrorMessage>();
            BEJournalErrorMessages.AddRange(beJournalErrorMessageList);

            BPContext bpContext = CallContextAccessor.GetBPContext();
            // The database collation sets the string comparer used for the code comparison below.
            DatabaseCollationType bpCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;

            List<BEJournalErrorMessage> results = new List<BEJournalErrorMessage>();

            //----------------------------------------
            //決算起動後に更新：初回更新
            //----------------------------------------
            //期初データかのチェック
            if (!reUpdate)
            {
                //期初データのときは、次期データのIDをつける必要はない
                BEJournalErrorMessages.ForEach(target => { target.Id = 0; });
            }
            //----------------------------------------
            //決算起動後に更新：再更新
            //----------------------------------------
            else
            {
                //次期データがあるかのチェック
                var nextJournalErrorMessages = Find(null);

                //次期データのキー項目（コード）を大文字小文字の区別のない文字列比較でハッシュ化
                var updateAreaJournalErrorMessages =
                    new HashSet<string>(nextJournalErrorMessages.Target.Select(target => target.Code),
                                                StringTool.CreateEqualityComparer(bpCollation));

                //期初データからキー項目（コード）が合致するデータを削除する
                BEJournalErrorMessages.RemoveAll(target => !updateAreaJournalErrorMessages.Add(target.Code));

                // Maps each account with OrgId > 0 from its OrgId to its entity; ToDictionary
                // throws if two accounts share an OrgId.
                var beKmkDic = beKmkList.Where(target => target.OrgId > 0).ToDictionary(target => target.OrgId);

                //期初データのそれぞれの科目のIDを次期データのそれに変換する
                BEJournalErrorMessages.ForEach(target =>
                {
                    // IDs are reset so the remaining messages are inserted as new rows.
                    target.Id = 0;
                    target.JournalErrorMessageEntryList.ForEach(targetEntry =>
                    {
                        // Non-zero account IDs are translated through OrgId, e.g. debit 12 becomes
                        // 40 when an account has OrgId 12 and Id 40. A value of 0 stays 0. An ID
                        // missing from the map throws KeyNotFoundException.
                        if (targetEntry.EntryDrKmkId != 0)
                        {
                            targetEntry.EntryDrKmkId = beKmkDic[targetEntry.EntryDrKmkId].Id;
                        }
                        if (targetEntry.EntryCrKmkId != 0)
                        {
                            targetEntry.EntryCrKmkId = beKmkDic[targetEntry.EntryCrKmkId].Id;
                        }
                    });
                });
            }

            //一括作成(トランザクション要求なし)を呼び出す
            BusinessEntityResult<List<BEJournalErrorMessage>> batchCreateResult = BatchCreate(BEJournalErrorMessages);

            if (batchCreateResult.Status == BusinessStatus.Error)
            {
                //バッチ処理の戻り値結果の返却値をこのまま返却するのではなく、
                //BusinessResultのSetConstraintErrorを使って返却
                bcMethodContext.SetConstraintError(batchCreateResult.ErrorCode.Substring(8),
                    batchCreateResult.ErrorMessage
                    );
                // The untouched BatchCreate result is kept as InnerResult beside the re-coded
                // error.
                result.InnerResult = batchCreateResult;
                return result;
            }

            // On success the inserted list is copied into a new list for the result target.
            results.AddRange(batchCreateResult.Target);

            // 返却値
            result.Target = results;

            return result;
        }

        #endregion
    }
}
