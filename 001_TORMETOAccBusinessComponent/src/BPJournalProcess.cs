/*
 * Business-layer entry points that create, modify, erase, lock and approve journal slips in bulk.
 * Each entry point builds a method-context object around the input list and the result object it
 * will return. Most of them then run the same steps in order: RetrieveMasters,
 * SatisfiesConstraints, and a loop that calls ExecuteCreate, ExecuteModify or ExecuteErase once
 * per pass while IsCreateContinue holds. The "Whole" variants run that loop in one
 * TransactionScope call, stop at the first failed item, clear Target and report that error, then
 * release locks from a finally block in a separate TransactionScope. The "Individual" variants
 * keep going, add every item result, and copy the first item error onto the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
       
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Journal;
using TORMETO.Acc.DataAccess;              
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 仕訳登録、修正、削除を行うビジネスロジック層のクラス
    /// </summary>
    [SessionContext(SessionMode.Required), LoggingContext, OperationLogContext, ExceptionContext("仕訳", Acc.BusinessComponent.BPJournalProcess.ErrCode, ServerLayerType.BusinessComponent)] 
    public class BPJournalProcess : ContextBoundObject, IBPJournalProcess
    {
        #region 定数
        /// <summary>
        /// Business label that GetNotNullMessage builds the null-argument message from in the
        /// create methods that reject a null list.
        /// </summary>
        internal const string Info = "仕訳"; //業務情報
        /// <summary>
        /// Prefix shared by every method code below and by the ExceptionContext attribute on the
        /// class.
        /// </summary>
        internal const string ErrCode = "BCJNL";
        /// <summary>
        /// Suffix appended in each MethodException attribute, so the create methods carry ErrCode +
        /// "601" + ExpErrCode, which gives "BCJNL601900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Each method code is passed to its method context and used in its MethodException
        /// attribute. All five create entry points share BatchCreate ("BCJNL601"), and all three
        /// modify entry points share BatchModify.
        /// </summary>
        private const string MethodCode_BatchCreate = ErrCode + "601";
        private const string MethodCode_BatchModify = ErrCode + "603";
        private const string MethodCode_BatchErase = ErrCode + "030";
        private const string MethodCode_BatchLock = ErrCode + "924";
        private const string MethodCode_BatchApprove = ErrCode + "500";
        #endregion

        #region 仕訳一括登録

        /// <summary>
        /// 仕訳を複数登録を行うメソッド(トランザクションを分けて登録)
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <param name="continueInError">エラーが発生した場合続けるかどうか</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultList BatchCreateEachTransaction(List<BEInputSlip> beInputSlipList, bool continueInError)
        {
            // The same instance is handed to the context, so whatever the context records on it is
            // what the early returns below hand back.
            BEInputSlipResultList result = new BEInputSlipResultList();
            // The last two arguments pass continueInError through and false. The approved-journal
            // variant passes true instead. ApprovalRank.None is also set on the create condition
            // below, so the context and the condition agree.
            BPJournalProcessMethodContextBatchCreateEachTransaction mc =
                    new BPJournalProcessMethodContextBatchCreateEachTransaction(result, MethodCode_BatchCreate, beInputSlipList, ApprovalRank.None, continueInError, false);

            // RetrieveMasters must run before SatisfiesConstraints. A false return ends the batch
            // before any slip is written.
            if (!mc.RetrieveMasters())
            {
                return result;
            }

            // Only Status is read from the returned list. On error, nothing has been created yet.
            if (mc.SatisfiesConstraints<BEInputSlipResultList>().Status == BusinessStatus.Error)
            {
                return result;
            }

            // One condition object is reused for every slip in the loop. IsNewRecord marks these
            // as new registrations, and ApprovalRank matches the value given to the context.
            var journalCreateCondition = new JournalCreateCondition()
            {
                IsOutputLog = true,
                IsNewRecord = true,       // 新規登録
                ApprovalRank = ApprovalRank.None
            };

            // The context decides when to stop through IsCreateContinue, and each ExecuteCreate
            // call handles one slip and returns that slip's own result.
            try
            {
                // 複数データのループ処理
                while (mc.IsCreateContinue)
                {
                    // Each slip's result, success or error, is appended as it is produced. This is
                    // what makes the partial list available to the catch below.
                    result.Target.Add(mc.ExecuteCreate(journalCreateCondition));
                }
            }
            catch (TormetoBCException e)
            {
                // A TormetoBCException from any slip is rethrown as AccBatchCreateException
                // carrying the results gathered so far, so the caller can see which slips
                // completed before the failure.
                throw new AccBatchCreateException<BEInputSlip>(e.Message, e)
                {
                    ResultList = result.Target
                };
            }
            // Normal completion returns without setting an overall error here. Per-slip Status
            // values carry any failures.
            return result;
        }

        /// <summary>
        /// 仕訳を複数登録し、承認を行うメソッド(トランザクションを分けて登録)
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <param name="approvalRank">承認レベル</param>
        /// <param name="continueInError">エラーが発生した場合続けるかどうか</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultList BatchCreateApprovedJournalEachTransaction(List<BEInputSlip> beInputSlipList, 
                                                                               ApprovalRank approvalRank, 
                                                                               bool continueInError)
        {
            BEInputSlipResultList result = new BEInputSlipResultList();
            // The only differences from BatchCreateEachTransaction are the final argument, which
            // is true here, and the caller's approvalRank being forwarded instead of
            // ApprovalRank.None.
            BPJournalProcessMethodContextBatchCreateEachTransaction mc =
                    new BPJournalProcessMethodContextBatchCreateEachTransaction(result, MethodCode_BatchCreate, beInputSlipList, approvalRank, continueInError, true);

            // The same pre-loop order applies: masters first, then constraints, and a failure in
            // either returns before any create.
            if (!mc.RetrieveMasters())
            {
                return result;
            }

            if (mc.SatisfiesConstraints<BEInputSlipResultList>().Status == BusinessStatus.Error)
            {
                return result;
            }

            // approvalRank is set on the condition too, so each created slip uses the same rank
            // the context was built with.
            var journalCreateCondition = new JournalCreateCondition()
            {
                IsOutputLog = true,
                IsNewRecord = true,
                ApprovalRank = approvalRank
            };
            
            // 複数データのループ処理
            while (mc.IsCreateContinue)
            {
                // There is no catch around this loop, so a TormetoBCException propagates without
                // the partial results attached.
                result.Target.Add(mc.ExecuteCreate(journalCreateCondition));
            }
            return result;
        }

        /// <summary>
        /// 仕訳を複数登録を行うメソッド
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <param name="approvalRank">承認レベル</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultList BatchCreateTransactionWhole(List<BEInputSlip> beInputSlipList, 
                                                            ApprovalRank approvalRank)
        {
            // A null list is rejected up front with a TormetoBCException built from Info, before
            // any context is created.
            if (beInputSlipList == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage(Info));
            }

            // resultList is captured by the lambdas below and later reassigned from
            // TransactionScope. The captured variable, not the first object, is what the final
            // return hands back.
            BEInputSlipResultList resultList = new BEInputSlipResultList();
            BPJournalProcessMethodContextBatchCreateWhole methodContext =
                    new BPJournalProcessMethodContextBatchCreateWhole(resultList, MethodCode_BatchCreate, beInputSlipList, approvalRank);

            if (!methodContext.RetrieveMasters())
            {
                return resultList;
            }

            // 仕訳番号を取得する
            if (!methodContext.RetrieveJournalNumber(methodContext.LogOnAreaUser.BuId, true))
            {
                return resultList;
            }

            // Here the constraint check runs inside TransactionScope, whereas the individual
            // variants call SatisfiesConstraints directly.
            Func<BEInputSlipResultList> func = () =>
            {
                return methodContext.SatisfiesConstraints<BEInputSlipResultList>();
            };

            // On a constraint error this returns without entering the try block, so the journal
            // number lock is released here for that path.
            if (methodContext.TransactionScope(func).Status == BusinessStatus.Error)
            {
                Func<BusinessResult> constraintUnlockFunc = () =>
                {
                    return methodContext.UnlockJournalNumber();
                };
                methodContext.TransactionScope(constraintUnlockFunc);
                return resultList;
            }

            // BeforeLocked is set only in this variant, matching the journal number lock taken
            // above. JournalLogInfo is left null, and the approval rank follows the argument.
            var journalCreateCondition = new JournalCreateCondition()
            {
                IsOutputLog = true,
                JournalLogInfo = null,
                IsNewRecord = true,
                BeforeLocked = true,
                ApprovalRank = approvalRank
            };

            // The try/finally makes UnlockJournalNumber run after the create loop even if
            // TransactionScope throws.
            try
            {
                // func is reassigned to the create loop, so the whole batch runs inside a single
                // TransactionScope call.
                func = () =>
                {
                    // 複数データのループ処理
                    while (methodContext.IsCreateContinue)
                    {
                        var createResult = methodContext.ExecuteCreate(journalCreateCondition);
                        // The first failure ends the batch: its error is copied onto the list,
                        // Target is cleared and the loop stops. For example, five slips failing at
                        // the third return zero results plus the third slip's error.
                        if (createResult.Status == BusinessStatus.Error)
                        {
                            resultList.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
                            resultList.Target.Clear();
                            break;
                        }
                        resultList.Target.Add(createResult);
                    }
                    return resultList;
                };

                // The value TransactionScope returns replaces resultList and is what this method
                // returns.
                resultList = methodContext.TransactionScope(func);
            }
            finally
            {
                // 仕訳番号のロックを解除する。
                Func<BusinessResult> unlockfunc = () =>
                {
                    return methodContext.UnlockJournalNumber();
                };
                // The release runs in its own TransactionScope, separate from the create
                // transaction, so it happens whether the creates succeeded, failed or threw.
                methodContext.TransactionScope(unlockfunc);
            }
            return resultList;
        }

        /// <summary>
        /// 仕訳を個別トランザクションで複数登録を行うメソッド(トランザクションを分けて登録)
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <param name="approvalRank">承認レベル</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultList BatchCreateTransactionIndividual(List<BEInputSlip> beInputSlipList, ApprovalRank approvalRank)
        {
            // Null is rejected the same way as in BatchCreateTransactionWhole, before the context
            // is built.
            if (beInputSlipList == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage(Info));
            }

            BEInputSlipResultList result = new BEInputSlipResultList();
            // This variant takes no continueInError argument and passes true as the final flag.
            BPJournalProcessMethodContextBatchCreateEachTransactionApi mc =
                    new BPJournalProcessMethodContextBatchCreateEachTransactionApi(result, MethodCode_BatchCreate, beInputSlipList, approvalRank, true);

            if (!mc.RetrieveMasters())
            {
                return result;
            }

            if (mc.SatisfiesConstraints<BEInputSlipResultList>().Status == BusinessStatus.Error)
            {
                return result;
            }

            var journalCreateCondition = new JournalCreateCondition()
            {
                IsOutputLog = true,
                IsNewRecord = true,
                ApprovalRank = approvalRank
            };

            // 複数データのループ処理
            while (mc.IsCreateContinue)
            {
                // Each slip is created and its result is added regardless of its status, so the
                // list keeps one entry per processed slip.
                var record = mc.ExecuteCreate(journalCreateCondition);
                result.Target.Add(record);
                // 途中でエラーが発生し、処理結果がエラーだったら。
                if (result.Status == BusinessStatus.Completed && record.Status == BusinessStatus.Error)
                {
                    // The Completed check keeps the list error from being overwritten once set.
                    // For example, results OK, error A, error B leave error A on the list, while B
                    // stays only on its own record.
                    result.SetErrorInfo(record.ErrorCode, record.ErrorMessage);
                }
            }
            return result;
        }

        /// <summary>
        /// 仕訳ログを複数登録を行うメソッド
        /// </summary>
        /// <param name="biInputSlipWithOpLogList">仕訳とログが引数となっている複合情報</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEInputSlip>> BatchCreateWithLogDetail(List<BIInputSlipWithOpLog> biInputSlipWithOpLogList)
        {
            // Target here is a plain list of slips and is assigned only after every create and the
            // log output succeed.
            var result = new BusinessEntityResult<List<BEInputSlip>>();

            var mc
                    = new BPJournalProcessMethodContextBatchCreateWithLogDetail(result, MethodCode_BatchCreate, biInputSlipWithOpLogList);

            if (!mc.RetrieveMasters())
            {
                // The master error is copied from mc.BusinessResult onto result explicitly in this
                // method.
                result.SetErrorInfo(mc.BusinessResult.ErrorCode, mc.BusinessResult.ErrorMessage);
                return result;
            }
            // Constraint failure returns result as the context left it, without copying anything
            // from mc.BusinessResult.
            if (mc.SatisfiesConstraints<BusinessEntityResult<List<BEInputSlip>>>().Status == BusinessStatus.Error)
            {
                return result;
            }

            // Successful slips are gathered separately and published to result only at the end.
            List<BEInputSlip> updatedList = new List<BEInputSlip>();
            // 複数データのループ処理
            while (mc.IsCreateContinue)
            {
                var createResult = mc.ExecuteCreate();

                // Any failing entry aborts at once with no partial Target; because the method runs
                // under TransactionMode.Required, earlier creates share the caller's transaction.
                if (createResult.Status == BusinessStatus.Completed)
                {
                    updatedList.Add(createResult.Target);
                    continue;
                }
                result.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
                // InnerResult keeps the failing item's full result for the caller alongside the
                // copied code and message.
                result.InnerResult = createResult;
                return result;
            }

            // The operation log is written once for the whole batch, and only after every slip was
            // created.
            var opLogResult = mc.OutputLog();
            if (opLogResult.Status == BusinessStatus.Error)
            {
                // A log failure is reported through SetConstraintError using opLogResult's
                // constraint code. Target is left unassigned on this path.
                mc.SetConstraintError(opLogResult.ErrorCodeInfo.ConstraintCode, opLogResult.ErrorMessage);
                result.InnerResult = opLogResult;
                return result;
            }
            // Reached only when every create completed and the log was written, so Target holds
            // one slip per successful create.
            result.Target = updatedList;
            return result;
        }
        #endregion

        #region 仕訳一括修正

        /// <summary>
        /// 仕訳を一括修正を行うメソッド
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultList BatchModifyTransactionWhole(List<BEInputSlip> beInputSlipList)
        {
            BEInputSlipResultList resultList = new BEInputSlipResultList();
            // The modify context takes no approval rank. The flow mirrors
            // BatchCreateTransactionWhole, but with no journal number step and with UnlockAll as
            // the release.
            BPJournalProcessMethodContextBatchModifyWhole methodContext =
                    new BPJournalProcessMethodContextBatchModifyWhole(resultList, MethodCode_BatchModify, beInputSlipList);

            if (!methodContext.RetrieveMasters())
            {
                return resultList;
            }

            Func<BEInputSlipResultList> func = () =>
            {
                return methodContext.SatisfiesConstraints<BEInputSlipResultList>();
            };

            // The constraint check runs inside its own TransactionScope, before the modify
            // transaction starts.
            if (methodContext.TransactionScope(func).Status == BusinessStatus.Error)
            {
                return resultList;
            }

            try
            {
                func = () =>
                {
                    // 複数データ修正のループ処理
                    while (methodContext.IsCreateContinue)
                    {
                        // ExecuteModify handles one slip per pass while IsCreateContinue holds;
                        // the same cursor property is used for modify and erase.
                        var modifyResult = methodContext.ExecuteModify();
                        // 処理結果がエラーだったら。
                        if (modifyResult.Status == BusinessStatus.Error)
                        {
                            // リストにエラー情報を追加して、処理を終了する。
                            resultList.SetErrorInfo(modifyResult.ErrorCode, modifyResult.ErrorMessage);
                            // Target is cleared so the caller sees no partial results, only the
                            // error of the first failed slip.
                            resultList.Target.Clear();
                            break;
                        }
                        resultList.Target.Add(modifyResult);
                    }
                    return resultList;
                };
                // The whole modify loop runs as one TransactionScope call, and its return value
                // replaces resultList.
                resultList = methodContext.TransactionScope(func);
            }
            finally
            {
                Func<BusinessResult> unlockFunc = () =>
                {
                    return methodContext.UnlockAll();
                };
                // UnlockAll releases the context's locks in a separate TransactionScope, even if
                // the modify loop threw.
                methodContext.TransactionScope(unlockFunc);
            }
            return resultList;
        }

        /// <summary>
        /// 仕訳を複数修正を行うメソッド(個別トランザクション)
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultList BatchModifyTransactionIndividual(List<BEInputSlip> beInputSlipList)
        {
            // Null is rejected with TormetoArgumentException here, while the create variants use
            // TormetoBCException.
            if (beInputSlipList == null)
            {
                throw new TormetoArgumentException("引数にNULLが指定されています");
            }
            BEInputSlipResultList result = new BEInputSlipResultList();
            BPJournalProcessMethodContextBatchModifyIndividual mc =
                    new BPJournalProcessMethodContextBatchModifyIndividual(result, MethodCode_BatchModify, beInputSlipList);

            if (!mc.RetrieveMasters())
            {
                return result;
            }

            if (mc.SatisfiesConstraints<BEInputSlipResultList>().Status == BusinessStatus.Error)
            {
                return result;
            }

            // 複数データ修正のループ処理
            while (mc.IsCreateContinue)
            {
                // Every slip's modify result is added, success or error, in the order the context
                // yields them.
                var record = mc.ExecuteModify();
                result.Target.Add(record);
                // As in the individual create, only the first failing record's error is lifted
                // onto the list.
                if (result.Status == BusinessStatus.Completed && record.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(record.ErrorCode, record.ErrorMessage);
                }
            }
            return result;
        }

        #endregion

        #region 仕訳一括削除

        /// <summary>
        /// 仕訳を一括削除を行うメソッド
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <returns>削除結果リスト</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultListForIntegrationErase BatchEraseTransactionWhole(List<BEInputSlip> beInputSlipList)
        {
            BEInputSlipResultListForIntegrationErase resultList = new BEInputSlipResultListForIntegrationErase();
            // The erase flow mirrors BatchModifyTransactionWhole, with ExecuteErase in the loop
            // and the integration-erase result list type.
            BPJournalProcessMethodContextBatchEraseWhole methodContext =
                    new BPJournalProcessMethodContextBatchEraseWhole(resultList, MethodCode_BatchErase, beInputSlipList);

            if (!methodContext.RetrieveMasters())
            {
                return resultList;
            }

            Func<BEInputSlipResultListForIntegrationErase> func = () =>
            {
                return methodContext.SatisfiesConstraints<BEInputSlipResultListForIntegrationErase>();
            };

            // Constraint errors return before the try block opens.
            if (methodContext.TransactionScope(func).Status == BusinessStatus.Error)
            {
                return resultList;
            }

            try
            {
                func = () =>
                {
                    // 複数データ削除のループ処理
                    while (methodContext.IsCreateContinue)
                    {
                        var deleteResult = methodContext.ExecuteErase();
                        // 処理結果がエラーだったら。
                        if (deleteResult.Status == BusinessStatus.Error)
                        {
                            // リストにエラー情報を追加して、処理を終了する。
                            resultList.SetErrorInfo(deleteResult.ErrorCode, deleteResult.ErrorMessage);
                            // The first failed erase clears Target and stops the loop, so no
                            // partial erase results are returned.
                            resultList.Target.Clear();
                            break;
                        }
                        resultList.Target.Add(deleteResult);
                    }
                    return resultList;
                };

                resultList = methodContext.TransactionScope(func);
            }
            finally
            {
                Func<BusinessResult> unlockFunc = () =>
                {
                    return methodContext.UnlockAll();
                };
                // UnlockAll runs in its own TransactionScope after the erase loop, including when
                // the loop threw.
                methodContext.TransactionScope(unlockFunc);
            }
            return resultList;
        }

        /// <summary>
        /// 仕訳を一括削除を行うメソッド(個別トランザクション)
        /// </summary>
        /// <param name="beInputSlipList">仕訳のリスト</param>
        /// <returns>削除結果リスト</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultListForIntegrationErase BatchEraseTransactionIndividual(List<BEInputSlip> beInputSlipList)
        {
            BEInputSlipResultListForIntegrationErase resultList = new BEInputSlipResultListForIntegrationErase();
            BPJournalProcessMethodContextBatchEraseIndividual methodContext =
                    new BPJournalProcessMethodContextBatchEraseIndividual(resultList, MethodCode_BatchErase, beInputSlipList);

            // A null list throws TormetoArgumentException before masters are read.
            if (beInputSlipList == null)
            {
                throw new TormetoArgumentException("引数にNULLが指定されています");
            }

            if (!methodContext.RetrieveMasters())
            {
                return resultList;
            }

            if (methodContext.SatisfiesConstraints<BEInputSlipResultListForIntegrationErase>().Status == BusinessStatus.Error)
            {
                return resultList;
            }

            // 複数データ削除のループ処理
            while (methodContext.IsCreateContinue)
            {
                // Each erase result is kept in the list, so a failed erase does not stop later
                // ones being attempted while IsCreateContinue holds.
                var eraseResult = methodContext.ExecuteErase();
                resultList.Target.Add(eraseResult);
                // Only the first erase error is copied to the list; later errors remain on their
                // own records.
                if (resultList.Status == BusinessStatus.Completed && eraseResult.Status == BusinessStatus.Error)
                {
                    resultList.SetErrorInfo(eraseResult.ErrorCode, eraseResult.ErrorMessage);
                }
            }
            return resultList;
        }
        #endregion

        #region 仕訳一括ロック
        /// <summary>
        /// 仕訳を一括ロックするメソッド
        /// </summary>
        /// <param name="beInputSlipList">仕訳リスト</param>
        /// <param name="isExistCheck">リモートシステム伝票有無チェックをするフラグ</param>
        /// <returns>ロック結果リスト</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchLock + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BILockInputSlipResult BatchLockIntegration(List<BEInputSlip> beInputSlipList, bool isExistCheck)
        {
            var result = new BILockInputSlipResult();

            // isExistCheck is passed through to the context. This method itself only reads the
            // context's outputs.
            var mc
                    = new BPJournalProcessMethodContextBatchLockIntegration(result, MethodCode_BatchLock, beInputSlipList, isExistCheck);

            // This method runs under TransactionMode.Required and makes no TransactionScope calls
            // of its own, unlike the NotSupported batch methods.
            if (!mc.RetrieveMasters())
            {
                return result;
            }

            if (mc.SatisfiesConstraints<BILockInputSlipResult>().Status == BusinessStatus.Error)
            {
                return result;
            }

            // Sources replaces the input list on the result only when the context produced one.
            if (mc.Sources != null)
            {
                result.BEInputSlipList = mc.Sources;
            }

            // Each lock record the context holds becomes a BELock appended to BELockList. With no
            // records, the list is left unchanged.
            result.BELockList.AddRange(mc.LockRecords.Select(lockedRecord => new BELock(lockedRecord)));
            return result;
        }

        #endregion

        #region 仕訳伝票一括承認
        /// <summary>
        /// 仕訳伝票を一括承認するメソッド
        /// </summary>
        /// <param name="beJournalApproveList">仕訳承認リスト</param>
        /// <param name="applove">複数単位承認フラグ</param>
        /// <returns>承認結果リスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchApprove + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEJournalApproveResultList BatchApproveIntegration(List<BEJournalApprove> beJournalApproveList, bool applove)
        {
            var result = new BEJournalApproveResultList();

            // applove is passed through unchanged as the multi-unit approval flag.
            var methodContext
                    = new BPJournalProcessMethodContextBatchApproveIntegration(result, MethodCode_BatchApprove, beJournalApproveList, applove);

            //入力チェック前のパラメータの関連マスタを取得する。
            if (!methodContext.RetrieveRelationalMasterBeforeValidate())
            {
                return result;
            }

            //パラメータのチェックを行う。
            if (!methodContext.ValidateJournalApproveList())
            {
                return result;
            }
            //パラメータの関連マスタを取得する。
            try
            {
                // This check sits inside the try, so a false return still reaches the finally and
                // UnlockAll.
                if (!methodContext.RetrieveRelationalMaster())
                {
                    return result;
                }
                // 承認データの登録
                Func<BEJournalApproveResultList> batchApprove = () =>
                {
                    return methodContext.BatchApprove();
                };

                // BatchApprove runs in one TransactionScope, and its return value replaces result.
                result = methodContext.TransactionScope(batchApprove);
            }
            finally
            {
                Func<BusinessResult> unlockFunc = () =>
                {
                    return methodContext.UnlockAll();
                };
                // The release runs in a separate TransactionScope, whether approval succeeded,
                // returned early or threw.
                methodContext.TransactionScope(unlockFunc);
            }

            return result;
        }
        #endregion

        #region 仕訳の一括更新(明細付き)

        /// <summary>
        /// 仕訳を一括修正を行うメソッド
        /// </summary>
        /// <param name="biInputSlipWithOpLogList">仕訳のリスト</param>
        /// <param name="progressManageInfo">進捗情報</param>
        /// <returns>結果リスト</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BEInputSlipResultList BatchModifyWithLogDetailTransactionIndividual(
                                                            List<BIInputSlipWithOpLog> biInputSlipWithOpLogList,ProgressManageInfo progressManageInfo)
        {
            if (biInputSlipWithOpLogList == null)
            {
                // Null is rejected via AccExceptionFactory with the parameter name, before any
                // context exists.
                throw AccExceptionFactory.CreateArgumentNullException("biInputSlipWithOpLogList");
            }

            BEInputSlipResultList result = new BEInputSlipResultList();
            // progressManageInfo is given to the context, whose HasCanceled and EraseProgress
            // calls bracket the work below.
            var mc = new BPJournalProcessMethodContextBatchModifyWithLogDetailIndividual(result,
                                                                                    MethodCode_BatchModify,
                                                                                    biInputSlipWithOpLogList,
                                                                                    progressManageInfo);
            // Cancellation is checked before and after master retrieval. A cancelled run erases
            // progress and returns result with no items added.
            if (mc.HasCanceled())
            {
                mc.EraseProgress();
                return result;
            }

            // マスターを取得する。
            if (!mc.RetrieveMasters())
            {
                // マスターが無い場合
                result.SetErrorInfo(mc.BusinessResult.ErrorCode, mc.BusinessResult.ErrorMessage);
                // As in BatchCreateWithLogDetail, the master error is copied onto result
                // explicitly.
                return result;
            }

            if (mc.HasCanceled())
            {
                mc.EraseProgress();
                return result;
            }

            // 制約チェック
            if (mc.SatisfiesConstraints<BEInputSlipResultList>().Status == BusinessStatus.Error)
            {
                return result;
            }
            
            // 複数データ修正のループ処理
            while (mc.IsCreateContinue)
            {
                // Every modify result is added with no error summary set on the list, so callers
                // must inspect each record's Status.
                var modifyResult = mc.ExecuteModify();
                result.Target.Add(modifyResult);
            }

            // Progress is erased once the loop ends. The master and constraint failure returns
            // above leave before reaching this call.
            mc.EraseProgress();
            return result;
        }

        #endregion
    }

}
