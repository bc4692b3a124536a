/*
 * Builds the data for bank transfer request forms and moves journal entries to a new bank transfer
 * state, for the current data area and, on request, the previous one as well. Each public method
 * runs in the same order. It refreshes the local master caches it needs and fills a
 * BCBankTransferRequestFormMethodContext with its inputs and method code. It then adds constraints
 * and returns an error result if CheckConstraints fails. Only after that does it build a
 * BEBankTransferRequestFormCondition with CreateCondition and run the context's selects.
 * ReadOutputBankTransfer and UpdateBankTransferState call ReadOutput once per area to load headers
 * and details, join those to Hojo and Kmk masters, and then derive amounts or ids per transfer.
 * For previous-area master reads, they switch the session's database to the previous data area and
 * close the session in a finally block.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.BusinessComponent.Constraints;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// The class derives from ContextBoundObject, the .NET base type for objects whose calls pass
    /// through context attributes such as these three and the MethodException and
    /// TransactionSupport attributes on the public methods. Name and Code are what the
    /// ExceptionContext attribute receives for this component.
    /// </summary>
    [SessionContext(SessionMode.Required)]
    [LoggingContext]
    [ExceptionContext(BCBankTransferRequestForm.Name, BCBankTransferRequestForm.Code, ServerLayerType.BusinessComponent)]
    /// <summary>
    /// 銀行振込依頼書のビジネスコンポーネントです。
    /// </summary>
    public class BCBankTransferRequestForm : ContextBoundObject, IBCBankTransferRequestForm
    {

        #region メンバー定義
        /// <summary>
        /// Name and Code are used as attribute arguments on the class, so they must stay
        /// compile-time constants.
        /// </summary>
        internal const string Name = "銀行振込依頼書";
        internal const string Code = "BCBTR";
        /// <summary>
        /// Each MethodException ErrCode below is a method code followed by this value. For example,
        /// MethodCode_FindIdList "BCBTR052" plus "900" gives the "BCBTR052900" on FindIdList.
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each public method puts its own code on the method context as MethodCode before its
        /// constraints run. Every code here is eight characters long, the same count that
        /// Substring(8) removes from inner error codes.
        /// </summary>
        internal const string MethodCode_FindIdList = "BCBTR052";
        internal const string MethodCode_ReadOutput = "BCBTR081";
        internal const string MethodCode_FindBankTransferIdList = "BCBTR055";
        internal const string MethodCode_ReadOutputBankTransfer = "BCBTR082";
        internal const string MethodCode_UpdateBankTransferState = "BCBTR655";
        #endregion

        #region 銀行振込依頼書データ取得

        /// <summary>
        /// 補助科目が「銀行振込」の伝票IDリストを取得します。
        /// </summary>
        /// <param name="beCondition">抽出条件</param>
        /// <param name="hojoUnionId">補助科目合併コード</param>
        /// <param name="areaType">補助科目のエリア</param>
        /// <returns>伝票IDリスト</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCBTR052900"),
         TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEJournalBookId>> FindIdList(
            BEAccCondition beCondition,
            int hojoUnionId,
            AreaType areaType)
        {
            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 1");

            // Target is set to an empty list before any early return, so a cache, constraint or
            // Hojo failure still hands back a non-null list.
            var result = new BusinessEntityResult<List<BEJournalBookId>>();
            result.Target = new List<BEJournalBookId>();

            // The Hojo and BankTransfer local masters are refreshed before the context is filled
            // or any constraint runs. If synchronisation fails, the method returns at once and
            // nothing else runs.
            var syncCache = new BCReportLocalMastersSyncCacher();
            syncCache.SyncCachers.Add(new HojoSyncCacher());
            syncCache.SyncCachers.Add(new BankTransferSyncCacher());
            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 2-1");
            if (!syncCache.SyncCacheLocalMasters())
            {
                // Substring(8) drops the first eight characters of the inner error code, the
                // length of a method code such as BCBTR052. InnerResult keeps the full inner
                // result, so its original code and message stay available to the caller.
                result.SetErrorInfo(syncCache.Result.ErrorCode.Substring(8), syncCache.Result.ErrorMessage);
                result.InnerResult = syncCache.Result;
                return result;
            }

            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 2-2");
            // The context is built around result, and the error path after CheckConstraints reads
            // its code and message back from that same result.
            var methodContext = new BCBankTransferRequestFormMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.HojoUnionId = hojoUnionId;
            methodContext.MethodCode = MethodCode_FindIdList;

            // 制約
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The validation is wrapped in a lambda, so Validate_BankTransferRequestForm runs only
            // when the constraint is evaluated, not while the list is being built. Calling it
            // directly here would dereference beCondition before the not-null constraint had any
            // effect.
            methodContext.Constraints.Add(new ExceptionConstraintCondition(
                () => beCondition.Validate_BankTransferRequestForm(false)));

            // The same six previous-area constraints, in the same order, are added only for
            // PreviousArea. ReadOutput, ReadOutputBankTransfer and UpdateBankTransferState repeat
            // this block.
            if (areaType == AreaType.PreviousArea)
            {
                methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
                methodContext.Constraints.Add(new ConstraintPastDataAreaStatus());
                methodContext.Constraints.Add(new ConstraintPastDataAreaVersion());
                methodContext.Constraints.Add(new ConstraintDifferenceChainId());
                methodContext.Constraints.Add(new ConstraintChainPreviousCompTerm());
                methodContext.Constraints.Add(new ConstraintPreviousAreaUser());
            }
            // Unlike ReadOutput and UpdateBankTransferState, this method adds the BankTransfer
            // master check even when hojoUnionId is 0.
            methodContext.Constraints.Add(new ConstraintExsistRefMasterOtherCondition(ConstraintExsistRefMasterOtherCondition.CheckType.BankTransfer));

            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 3-1");
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                // Copies the error already held on result back through SetErrorInfo before
                // returning, so the caller sees the constraint failure as this method's error.
                result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return result;
            }

            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 3-2");
            // The cached Hojo list is passed to GetJounalBookIdList, which reads it only when
            // areaType is PreviousArea to fill the condition's hojo codes.
            var hojoResult = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { ByCache = true });
            if (hojoResult.Status == BusinessStatus.Error)
            {
                result.InnerResult = hojoResult;
                return result;
            }

            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 4");
            var condition = CreateCondition(beCondition);
            // This method never assigns methodContext.BankTransfer. It is read only after
            // CheckConstraints has passed, and its Id and HojoUnionId narrow the select to that
            // one transfer.
            condition.BankTransferId = methodContext.BankTransfer.Id;
            condition.TransferOutputCondition.SelectType = SelectType.Output_FilterBankTransferState;
            // The state filter is off here. UpdateBankTransferState turns it on and sets a
            // BankTransferState to match.
            condition.UseBankTransferState = false;
            condition.HojoUnionIdList.Add(methodContext.BankTransfer.HojoUnionId);

            // 指定補助科目の伝票をフィルタして
            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 5");
            // For PreviousArea, this call also adds hojo codes to condition.HojoCodeList before
            // the previous-area select, so the condition object is changed by the call.
            result.Target = this.GetJounalBookIdList(methodContext, condition, areaType, hojoResult.Target);

            AccLog.Lap("BCBankTransferRequestForm.FindIdList() 6");
            return result;
        }

        /// <summary>
        /// 指定した伝票IDリストの銀行振込依頼書の出力用データを取得します。
        /// </summary>
        /// <param name="journalBookIdList">抽出する伝票IDリスト</param>
        /// <param name="hojoUnionId">補助科目合併コード</param>
        /// <param name="areaType">補助科目のエリア</param>
        /// <returns>銀行振込依頼書の出力用データ</returns>
        [MethodException(ExceptionVerbType.Execute, ErrCode = "BCBTR081900"),
         TransactionSupport(TransactionMode.Required)]
        public BIBankTransferRequestFormJournalResult ReadOutput(
            List<BEJournalBookId> journalBookIdList,
            int hojoUnionId,
            AreaType areaType)
        {
            AccLog.Lap("BCBankTransferRequestForm.ReadOutput() 開始");

            var result = new BIBankTransferRequestFormJournalResult();

            // Only the BankTransfer master is refreshed here. ReadOutputBankTransfer and
            // UpdateBankTransferState call this method once per area, so the refresh repeats on
            // every such call.
            var syncCache = new BCReportLocalMastersSyncCacher();
            syncCache.SyncCachers.Add(new BankTransferSyncCacher());
            if (!syncCache.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCache.Result.ErrorCode.Substring(8), syncCache.Result.ErrorMessage);
                result.InnerResult = syncCache.Result;
                return result;
            }

            AccLog.Lap("BCBankTransferRequestForm.ReadOutput() マスター同期完了");
            var methodContext = new BCBankTransferRequestFormMethodContext(result);
            methodContext.HojoUnionId = hojoUnionId;
            methodContext.MethodCode = MethodCode_ReadOutput;

            // 引数チェック
            if (journalBookIdList == null)
            {
                // A null list throws TormetoBCException, logged as a Warning, before any
                // constraint runs, instead of returning an error result. An empty list passes
                // every check here.
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("伝票IDリスト"), EventLogEntryType.Warning);
            }
            // Elements are checked in order and the first bad one throws. A null element gets the
            // not-null message, and a null DrCrIdList gets the spec message.
            journalBookIdList.ForEach(target =>
            {
                if (target == null)
                {
                    throw new TormetoBCException(
                          ErrorMessageException.GetNotNullMessage("伝票IDリスト"), EventLogEntryType.Warning);
                }
                if (target.DrCrIdList == null)
                {
                    throw new TormetoBCException(
                          ErrorMessageException.GetSpecMessage("伝票IDリスト"), EventLogEntryType.Warning);
                }
            });
            // 制約
            if (areaType == AreaType.PreviousArea)
            {
                methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
                methodContext.Constraints.Add(new ConstraintPastDataAreaStatus());
                methodContext.Constraints.Add(new ConstraintPastDataAreaVersion());
                methodContext.Constraints.Add(new ConstraintDifferenceChainId());
                methodContext.Constraints.Add(new ConstraintChainPreviousCompTerm());
                methodContext.Constraints.Add(new ConstraintPreviousAreaUser());
            }
            // A hojoUnionId of 0 skips the BankTransfer master check. ReadOutputBankTransfer and
            // UpdateBankTransferState always pass 0, so only the area constraints apply on their
            // calls.
            if (hojoUnionId != 0)
            {
                methodContext.Constraints.Add(new ConstraintExsistRefMasterOtherCondition(
                    ConstraintExsistRefMasterOtherCondition.CheckType.BankTransfer));
            }

            AccLog.Lap("BCBankTransferRequestForm.ReadOutput() 制約チェック開始");
            var checkResult = methodContext.CheckConstraints();
            AccLog.Lap("BCBankTransferRequestForm.ReadOutput() 制約チェック終了");
            if (checkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return result;
            }

            AccLog.Lap("BCBankTransferRequestForm.ReadOutput() マスターロック");
            // マスターをロックして
            if (areaType == AreaType.ThisArea)
            {
                // The master lock list must be retrieved before any header or detail is read. On
                // failure the method returns result as it stands, with no SetErrorInfo call here.
                if (!methodContext.RetrieveMasterLockList(MasterLockItemType.All))
                {
                    return result;
                }

                // 補助科目の区分で絞り込んで
                // 引数で渡された伝票IDリストに限定して
                AccLog.Lap("BCBankTransferRequestForm.ReadOutput() GetHeaderListForThisArea開始");
                // The header and detail lists are both limited to the given journal ids.
                // ConfirmsLock and the callers' joins work on the detail list.
                result.HeaderList = methodContext.GetHeaderListForThisArea(journalBookIdList);
                AccLog.Lap("BCBankTransferRequestForm.ReadOutput() GetHeaderListForThisArea終了");
                result.DetailList = methodContext.GetDetailListForThisArea(journalBookIdList);
                AccLog.Lap("BCBankTransferRequestForm.ReadOutput() GetDetailListForThisArea終了");
            }
            else if (areaType == AreaType.PreviousArea)
            {
                // The previous area has its own lock routine. On failure the method returns the
                // same way as the ThisArea branch.
                if (!methodContext.GetPreviousAreaMasterLock())
                {
                    return result;
                }

                // 補助科目の区分で絞り込んで
                // 引数で渡された伝票IDリストに限定して

                result.HeaderList = methodContext.GetHeaderListForPreviousArea(journalBookIdList);
                result.DetailList = methodContext.GetDetailListForPreviousArea(journalBookIdList);

            }
            AccLog.Lap("BCBankTransferRequestForm.ReadOutput() 明細のロック確認開始");
            // Runs after the lock step, so the context's MasterLockList is read only once locking
            // has been done for this call. Locked details are flagged, not removed from
            // DetailList.
            ConfirmsLock(methodContext, result.DetailList);
            AccLog.Lap("BCBankTransferRequestForm.ReadOutput() 明細のロック確認終了");

            return result;
        }

        /// <summary>
        /// 明細の借方、貸方がそれぞれ補助科目区分「銀行振込」でロック対象であるかを確認します。
        /// </summary>
        /// <param name="methodContext">このメソッド用のコンテキスト</param>
        /// <param name="detailList">帳票出力用の明細リスト</param>
        private static void ConfirmsLock
          (BCBankTransferRequestFormMethodContext methodContext,
          List<BEBankTransferRequestFormDetail> detailList)
        {
            // A detail is flagged when some Hojo-type lock matches it in one of two forms. A lock
            // with LockKmkId 0 matches on the debit or credit BuId, and a lock with LockBuId 0
            // matches on the debit or credit KmkId. Because && binds tighter than ||, the two
            // forms are alternatives. Example: a lock {LockKmkId 0, LockBuId 7} flags a detail
            // whose CrBuId is 7, while a lock with both ids non-zero flags nothing.
            detailList.ForEach(targetDetail =>
            {
                if (methodContext.MasterLockList
                      .Exists(targetLock =>
                           targetLock.LockType == MasterLockType.Hojo
                           && ((targetLock.LockKmkId == 0
                                 && (targetLock.LockBuId == targetDetail.SlipData.DrBuId
                                     || targetLock.LockBuId == targetDetail.SlipData.CrBuId)
                                 || (targetLock.LockBuId == 0
                                     && (targetLock.LockKmkId == targetDetail.SlipData.DrKmkId
                                         || targetLock.LockKmkId == targetDetail.SlipData.CrKmkId))))))
                {
                    // Lock is only ever set to true here. A detail already marked stays marked,
                    // and an unmatched detail keeps whatever value it had.
                    targetDetail.Lock = true;
                }
            });
        }


        /// <summary>
        /// 指定条件に該当する銀行振込依頼書の振込先IDリストを取得します。
        /// </summary>
        /// <param name="beCondition">抽出条件</param>
        /// <param name="beOutputCondition">出力条件</param>
        /// <returns>口座IDリスト</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCBTR055900"),
         TransactionSupport(TransactionMode.Required)]
        public BusinessResult<List<int>> FindBankTransferIdList(
            BEAccCondition beCondition,
            BEAccOutputCondition beOutputCondition)
        {
            // This method returns its list through BusinessValue, while FindIdList uses Target.
            var result = new BusinessResult<List<int>>();
            var methodContext = new BCBankTransferRequestFormMethodContext(result);


            // 銀行振込依頼書仕様ではここでローカルマスターを同期
            var syncCache = new BCReportLocalMastersSyncCacher();
            // The Bank and BankTransfer local masters are refreshed before the context receives
            // the condition. A sync failure is returned with the same eight-character trim as in
            // the other methods.
            syncCache.SyncCachers.Add(new BankSyncCacher());
            syncCache.SyncCachers.Add(new BankTransferSyncCacher());
            if (!syncCache.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCache.Result.ErrorCode.Substring(8), syncCache.Result.ErrorMessage);
                result.InnerResult = syncCache.Result;
                return result;
            }

            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindBankTransferIdList;
            // The output condition goes onto the context only when one is given. A null
            // beOutputCondition is left to the ExceptionConstraintBEAccOutputConditionNotNull
            // constraint added below.
            if (beOutputCondition != null)
            {
                methodContext.TransferOutputCondition = beOutputCondition.TransferOutputCondition;
            }

            // 制約
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintBEAccOutputConditionNotNull(
              beOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(
                () => beCondition.Validate_BankTransferRequestForm(false)));
            // Like the condition check, this validation is deferred, so beOutputCondition is not
            // dereferenced while the constraints are being added.
            methodContext.Constraints.Add(new ExceptionConstraintCondition(
                () => beOutputCondition.Validate_BankTransferRequestForm(false)));

            // The bank account existence check is added only for a non-zero BankAccount. A
            // BankAccount of 0 adds no check.
            if (beCondition != null && beCondition.BankAccount != 0)
            {
                methodContext.Constraints.Add(
                  new ConstraintExsistRefMasterCondition(
                    ConstraintExsistRefMasterCondition.CheckType.BankAccount,
                    ConstraintExsistRefMasterCondition.ConditionType.Condition));
            }
            // The transfer-list existence check is added only when at least one transfer id is
            // given. An empty TransferIdList adds no check.
            if (beOutputCondition != null
                && beOutputCondition.TransferOutputCondition != null
                && beOutputCondition.TransferOutputCondition.TransferIdList.Count > 0)
            {
                methodContext.Constraints.Add(
                  new ConstraintExsistRefMasterCondition(
                    ConstraintExsistRefMasterCondition.CheckType.BankTransferList,
                    ConstraintExsistRefMasterCondition.ConditionType.OutputCondition));
            }

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return result;
            }

            // CreateCondition starts with a fresh TransferOutputCondition, which the next line
            // replaces with the caller's. beOutputCondition is dereferenced here only after
            // CheckConstraints has passed.
            var condition = CreateCondition(beCondition);
            condition.TransferOutputCondition = beOutputCondition.TransferOutputCondition;
            result.BusinessValue = methodContext.SelectBankTransferIdList(condition);
            return result;
        }

        /// <summary>
        /// 指定した振込先IDリストに対応する出力データを銀行振込依頼書テーブルから取得します。
        /// </summary>
        /// <param name="bankTransferIdList">振込先IDリスト</param>
        /// <param name="beCondition">抽出条件</param>
        /// <param name="beOutputCondition">出力条件</param>
        /// <param name="areaType">補助科目のエリア</param>
        /// <param name="hojos">補助科目リスト</param>
        /// <param name="transferList">振込先リスト</param>
        /// <param name="oldHojos">補助科目リスト(前年)</param>
        /// <returns>帳票データ</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCBTR082900"),
         TransactionSupport(TransactionMode.Required)]
        public BIBankTransferRequestFormResult ReadOutputBankTransfer(
            List<int> bankTransferIdList,
            BEAccCondition beCondition,
            BEAccOutputCondition beOutputCondition,
            AreaType areaType,
            List<BEHojo> hojos,
            List<BEBankTransfer> transferList,
            List<BEHojo> oldHojos)
        {
            var result = new BIBankTransferRequestFormResult();

            var syncCache = new BCReportLocalMastersSyncCacher();
            // Only Kmk is synchronised at the start. The Comp cache read next supplies
            // DefaultKmkAttributePattern for the Kmk lookup further down.
            syncCache.SyncCachers.Add(new KmkSyncCacher());
            if (!syncCache.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCache.Result.ErrorCode.Substring(8), syncCache.Result.ErrorMessage);
                result.InnerResult = syncCache.Result;
                return result;
            }
            var compResult = BCFactory.Instance.CreateBCComp().GetCache();
            if (compResult.Status == BusinessStatus.Error)
            {
                // A Comp failure is passed back with the same eight-character trim as a sync
                // failure, and the full Comp result is kept on InnerResult.
                result.SetErrorInfo(compResult.ErrorCode.Substring(8), compResult.ErrorMessage);
                result.InnerResult = compResult;
                return result;
            }
            var comp = compResult.Target;

            var methodContext = new BCBankTransferRequestFormMethodContext(result);

            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_ReadOutputBankTransfer;
            methodContext.Comp = comp;
            if (beOutputCondition != null)
            {
                methodContext.TransferOutputCondition = beOutputCondition.TransferOutputCondition;
            }

            // 制約
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintBEAccOutputConditionNotNull(
              beOutputCondition));
            // 引数チェック
            if (bankTransferIdList == null)
            {
                // The list arguments are checked by throwing TormetoBCException before
                // CheckConstraints runs, so a null list never reaches the constraint stage. Only
                // the hojo and transfer lists are also checked element by element.
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("振込先IDリスト"), EventLogEntryType.Warning);
            }
            if (hojos == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("補助科目リスト"), EventLogEntryType.Warning);
            }
            hojos.ForEach(target =>
            {
                if (target == null)
                {
                    throw new TormetoBCException
                      (ErrorMessageException.GetNotNullMessage("補助科目"), EventLogEntryType.Warning);
                }
            });
            // oldHojos is required, and checked element by element, only for PreviousArea. For
            // ThisArea it may be null, because only the previous-area Join reads it.
            if (areaType == AreaType.PreviousArea)
            {
                if (oldHojos == null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("補助科目リスト"), EventLogEntryType.Warning);
                }
                oldHojos.ForEach(target =>
                {
                    if (target == null)
                    {
                        throw new TormetoBCException
                          (ErrorMessageException.GetNotNullMessage("補助科目"), EventLogEntryType.Warning);
                    }
                });
            }

            if (transferList == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("振込先リスト"), EventLogEntryType.Warning);
            }
            transferList.ForEach(target =>
            {
                if (target == null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("振込先"), EventLogEntryType.Warning);
                }
            });

            methodContext.Constraints.Add(new ExceptionConstraintCondition(
                () => beCondition.Validate_BankTransferRequestForm(false)));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(
                () => beOutputCondition.Validate_BankTransferRequestForm(false)));

            if (areaType == AreaType.PreviousArea)
            {
                methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
                methodContext.Constraints.Add(new ConstraintPastDataAreaStatus());
                methodContext.Constraints.Add(new ConstraintPastDataAreaVersion());
                methodContext.Constraints.Add(new ConstraintDifferenceChainId());
                methodContext.Constraints.Add(new ConstraintChainPreviousCompTerm());
                methodContext.Constraints.Add(new ConstraintPreviousAreaUser());
            }

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return result;
            }

            // The Kmk records for the company's default attribute pattern serve both the kmk code
            // extract and the this-area Join. The previous-area branch later overwrites resultKmk.
            var resultKmk = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition { Pattern = comp.DefaultKmkAttributePattern });
            if (resultKmk.Status == BusinessStatus.Error)
            {
                result.InnerResult = resultKmk;
                return result;
            }

            // The extract is keyed by HojoUnionId and gives a list of kmk codes per key. The loop
            // below reads it with TryGetValue.
            var hojoUnionKmkCodeList = BIBankTransferRequestFormJournalResult
              .HojoUnionKmkCodeListExtract(hojos, resultKmk.Target);

            BEBankTransfer transfer = null;
            // ToDictionary throws ArgumentException if two transfers share an Id, so transferList
            // must hold unique Ids.
            var transferDic = transferList.ToDictionary(t => t.Id);

            var condition = CreateCondition(beCondition);

            // Each requested id gets a form entry, with BEBankTransfer.Empty when the id is not in
            // transferList. An entry is kept only if its transfer's HojoUnionId has a kmk code
            // list, and only kept entries add their HojoUnionId to the condition. Duplicate ids
            // produce duplicate entries and duplicate union ids.
            foreach (var id in bankTransferIdList)
            {
                var biFormData = new BEBankTransferRequestForm
                {
                    BankTransferId = id,
                    BankTransfer = (transferDic.TryGetValue(id, out transfer))
                      ? transfer : BEBankTransfer.Empty
                };

                List<string> kmkCodeList;
                if (hojoUnionKmkCodeList.TryGetValue(biFormData.BankTransfer.HojoUnionId, out kmkCodeList))
                {
                    biFormData.KmkCodeList = kmkCodeList;
                    result.BankTransferRequestFormList.Add(biFormData);
                    condition.HojoUnionIdList.Add(biFormData.BankTransfer.HojoUnionId);
                }
            };

            // The id filter gets the full bankTransferIdList, including ids whose entry was
            // dropped in the loop above.
            condition.TransferOutputCondition.TransferIdList = bankTransferIdList;
            condition.TransferOutputCondition.SelectType = SelectType.BankTransferOutput;
            // This select runs before HojoSelecting extends the same condition object for the
            // previous area, so HojoCodeList is not yet filled for it.
            var journalBookIdListThisArea = methodContext.SelectJournalBookIdListForThisArea(condition);

            // ReadOutput is called with hojoUnionId 0, so it skips its BankTransfer master check.
            // It still synchronises, locks masters and flags locked details for this area on its
            // own.
            var t_ReadResult = this.ReadOutput(journalBookIdListThisArea, 0, AreaType.ThisArea);
            if (t_ReadResult.Status == BusinessStatus.Error)
            {
                result.InnerResult = t_ReadResult;
                return result;
            }
            // The this-area details are joined with their headers and with this year's hojos and
            // Kmk records. This happens before CalcUnadjustedMoneyCore reads their hojo, kmk and
            // slip fields.
            t_ReadResult.DetailList.Join(t_ReadResult.HeaderList, hojos, resultKmk.Target);

            BIBankTransferRequestFormJournalResult p_ReadResult = null;
            // JP_New is only a starting value. It is replaced for PreviousArea, and only the
            // previous-area calculation reads it.
            var collationType = DatabaseCollationType.JP_New;

            if (areaType == AreaType.PreviousArea)
            {
                // Adds to condition.HojoCodeList the codes of Create-mode hojos whose union ids
                // were collected in the loop, before the previous-area journal ids are selected.
                HojoSelecting(hojos, condition);

                var journalBookIdListPreviousArea = methodContext.SelectJournalBookIdListForPreviousArea(condition);
                // The previous-area read runs before the database switch below, with the same
                // hojoUnionId of 0 as the this-area call.
                p_ReadResult = this.ReadOutput(journalBookIdListPreviousArea, 0, AreaType.PreviousArea);
                if (p_ReadResult.Status == BusinessStatus.Error)
                {
                    result.InnerResult = p_ReadResult;
                    return result;
                }

                //前年度公開の照合単位取得とマスタ取得
                BPContext bpContext = CallContextAccessor.GetBPContext();
                // The session is opened first. The collation is then read for
                // bpContext.DatabaseName as it stands before ChangeDatabase runs.
                bpContext.OpenSession();
                var collationTypeResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName);
                collationType = collationTypeResult.BusinessValue;
                try
                {
                    // From here until CloseSession, master reads go to the previous data area's
                    // database. A return inside the try still runs the finally block, so the
                    // session closes on every way out.
                    bpContext.ChangeDatabase(methodContext.PreviousDataArea.Name);

                    //ローカルマスタのキャッシュを更新する
                    syncCache = new BCReportLocalMastersSyncCacher();
                    // The Kmk, KmkAttribute and Hojo local caches are refreshed in the previous
                    // area's database before its Comp and Kmk are read.
                    syncCache.SyncCachers.Add(new KmkSyncCacher());
                    syncCache.SyncCachers.Add(new KmkAttributeCacher());
                    syncCache.SyncCachers.Add(new HojoSyncCacher());
                    if (!syncCache.SyncCacheLocalMasters())
                    {
                        result.SetErrorInfo(syncCache.Result.ErrorCode.Substring(8), syncCache.Result.ErrorMessage);
                        result.InnerResult = syncCache.Result;
                        return result;
                    }

                    // The previous area's Comp supplies its own DefaultKmkAttributePattern for the
                    // Kmk lookup that follows.
                    var previousCompResult = BCFactory.Instance.CreateBCComp().Get(false);
                    if (previousCompResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(previousCompResult.ErrorCode.Substring(8), previousCompResult.ErrorMessage);
                        result.InnerResult = previousCompResult;
                        return result;
                    }

                    // resultKmk is overwritten with the previous area's Kmk records. The this-area
                    // Join has already used the earlier value.
                    resultKmk = BCFactory.Instance.CreateBCKmk().Find(
                    new BEKmkCondition
                    {
                        Pattern = previousCompResult.Target.DefaultKmkAttributePattern,
                        UseMode = true,
                        ByCache = true
                    });
                    if (resultKmk.Status == BusinessStatus.Error)
                    {
                        result.InnerResult = resultKmk;
                        return result;
                    }
                }
                finally
                {
                    bpContext.CloseSession();
                }

                // The previous-area details are joined with the caller's oldHojos, not with hojos,
                // and with the previous area's Kmk records.
                p_ReadResult.DetailList.Join(p_ReadResult.HeaderList, oldHojos, resultKmk.Target);
            }

            // Both header id lists are attached to result before they are filled. The calculations
            // add to these same list objects, so result sees every addition.
            var thisAreaHeaderIdCollection = new List<int>();
            var previousAreaHeaderIdCollection = new List<int>();
            result.UpdateJournalHeaderIdList = thisAreaHeaderIdCollection;
            result.UpdatePreviousAreaJournalHeaderIdList = previousAreaHeaderIdCollection;

            // 帳票データに「差引未調整」を計算
            result.BankTransferRequestFormList.ForEach(target =>
            {
                // For each form entry, the whole detail list is scanned. A detail that matches
                // several entries therefore adds its ids and header id once per entry, with no
                // de-duplication.
                var journalId = CalcUnadjustedMoneyCore(target, t_ReadResult.DetailList, transferDic, thisAreaHeaderIdCollection);
                // 仕訳Id取得
                result.UpdateJournalIdList.AddRange(journalId);

                if (areaType == AreaType.PreviousArea)
                {
                    journalId = CalcUnadjustedMoneyCorePrevious(target, p_ReadResult.DetailList, transferDic, previousAreaHeaderIdCollection, collationType);
                    // 仕訳Id取得
                    result.UpdatePreviousAreaJournalIdList.AddRange(journalId);
                }
            });

            return result;
        }

        /// <summary>
        /// Adjusts target.UnadjustedMoney from this-area details and returns the debit and credit
        /// ids of every detail that changed it. Each such detail's JournalHeaderId goes into
        /// headerIdList. The debit side counts when DrHojo has the transfer's HojoUnionId and
        /// Create mode, and the credit side counts likewise for CrHojo.
        /// </summary>
        private List<int> CalcUnadjustedMoneyCore(
          BEBankTransferRequestForm target,
          List<BEBankTransferRequestFormDetail> detailList,
          Dictionary<int, BEBankTransfer> transferDic,
          List<int> headerIdList)
        {
            var result = new List<int>();
            // A return inside the ForEach lambda moves on to the next detail. When the debit side
            // is excluded, that detail's credit side is skipped as well.
            detailList.ForEach(detail =>
            {
                var isIncrementTarget = false;
                // 借方
                if (detail.DrHojo.HojoUnionId == target.BankTransfer.HojoUnionId
                      && detail.DrHojo.BankTransferMode == BankTransferMode.Create)
                {
                    // 依頼人預保金対象外
                    if (transferDic.Values.SingleOrDefault(transfer => transfer.HojoUnionId == detail.DrMatchHojo.HojoUnionId) == null
                      || detail.DrMatchHojo.BankTransferMode == BankTransferMode.NotCreate)
                    {
                        // The exclusion applies when the debit's matching hojo belongs to no
                        // transfer in transferDic, or is NotCreate. The detail is then dropped
                        // only if IsRemoveKmk also holds for DrMatchKmk. SingleOrDefault throws
                        // InvalidOperationException if two transfers share that HojoUnionId.
                        if (BIBankTransferRequestFormJournalResult.IsRemoveKmk(detail.DrMatchKmk))
                        {
                            return;
                        }
                    }
                    // Debit money plus tax lowers the balance, and credit money plus tax raises
                    // it. Example: a debit of 20000 with 2000 tax and a credit of 50000 with 5000
                    // tax on one detail change UnadjustedMoney by -22000 + 55000 = +33000.
                    target.UnadjustedMoney
                      -= detail.SlipData.DrMoney + detail.SlipData.DrTaxMoney;
                    isIncrementTarget = true;
                }
                // 貸方
                if (detail.CrHojo.HojoUnionId == target.BankTransfer.HojoUnionId
                      && detail.CrHojo.BankTransferMode == BankTransferMode.Create)
                {
                    target.UnadjustedMoney
                      += detail.SlipData.CrMoney + detail.SlipData.CrTaxMoney;
                    isIncrementTarget = true;
                }

                if (isIncrementTarget)
                {
                    // DrId and CrId are both returned even when only one side matched.
                    headerIdList.Add(detail.SlipData.JournalHeaderId);
                    // 借方
                    result.Add(detail.SlipData.DrId);
                    // 貸方
                    result.Add(detail.SlipData.CrId);
                }
            });
            return result;
        }

        /// <summary>
        /// Performs the same calculation as CalcUnadjustedMoneyCore on previous-area details. The
        /// differences: each side is matched by hojo code under collationType instead of by
        /// HojoUnionId, and its kmk code must also be in target.KmkCodeList.
        /// </summary>
        private List<int> CalcUnadjustedMoneyCorePrevious(
          BEBankTransferRequestForm target,
          List<BEBankTransferRequestFormDetail> detailList,
          Dictionary<int, BEBankTransfer> transferDic,
          List<int> headerIdList,
          DatabaseCollationType collationType)
        {
            var result = new List<int>();
            detailList.ForEach(detail =>
            {
                var isIncrementTarget = false;
                // 借方
                if (StringTool.Equals(detail.DrHojo.Code, target.BankTransfer.HojoCode, collationType)
                      && detail.DrHojo.BankTransferMode == BankTransferMode.Create
                      && target.KmkCodeList.Contains(detail.DrKmk.Code))
                {
                    // 依頼人預保金対象外
                    if (transferDic.Values.FirstOrDefault(transfer => StringTool.Equals(detail.DrMatchHojo.Code, transfer.HojoCode, collationType)) == null
                      || detail.DrMatchHojo.BankTransferMode == BankTransferMode.NotCreate)
                    {
                        // FirstOrDefault is used here, so several transfers sharing the matching
                        // hojo code do not throw.
                        if (BIBankTransferRequestFormJournalResult.IsRemoveKmk(detail.DrMatchKmk))
                        {
                            return;
                        }
                    }
                    target.UnadjustedMoney
                      -= detail.SlipData.DrMoney + detail.SlipData.DrTaxMoney;
                    isIncrementTarget = true;
                }
                // 貸方
                if (StringTool.Equals(detail.CrHojo.Code, target.BankTransfer.HojoCode, collationType)
                      && detail.CrHojo.BankTransferMode == BankTransferMode.Create
                      && target.KmkCodeList.Contains(detail.CrKmk.Code))
                {
                    target.UnadjustedMoney
                      += detail.SlipData.CrMoney + detail.SlipData.CrTaxMoney;
                    isIncrementTarget = true;
                }

                if (isIncrementTarget)
                {
                    headerIdList.Add(detail.SlipData.JournalHeaderId);
                    // 借方
                    result.Add(detail.SlipData.DrId);
                    // 貸方
                    result.Add(detail.SlipData.CrId);
                }
            });
            return result;
        }
        #endregion

        #region 銀行振込依頼書出力状態更新
        /// <summary>
        /// 銀行振込依頼書テーブルの出力状態を更新します。
        /// </summary>
        /// <param name="beCondition">抽出条件</param>
        /// <param name="hojoUnionId">補助科目合併コード</param>
        /// <param name="oldBankTransferState">更新前の銀行振込依頼書の状態</param>
        /// <param name="newBankTransferState">更新後の銀行振込依頼書の状態</param>
        /// <param name="areaType">エリア</param>
        /// <param name="transferList">振込先リスト</param>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCBTR655900"),
         TransactionSupport(TransactionMode.Required)]
        public BIBankTransferRequestFormJournalResult UpdateBankTransferState(
            BEAccCondition beCondition,
            int hojoUnionId,
            BankTransferState oldBankTransferState,
            BankTransferState newBankTransferState,
            AreaType areaType,
            List<BEBankTransfer> transferList)
        {
            var result = new BIBankTransferRequestFormJournalResult();

            var syncCache = new BCReportLocalMastersSyncCacher();
            // The Kmk, Hojo and BankTransfer local masters are refreshed up front. A failure
            // returns the sync error with the same eight-character trim as elsewhere.
            syncCache.SyncCachers.Add(new KmkSyncCacher());
            syncCache.SyncCachers.Add(new HojoSyncCacher());
            syncCache.SyncCachers.Add(new BankTransferSyncCacher());
            if (!syncCache.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(syncCache.Result.ErrorCode.Substring(8), syncCache.Result.ErrorMessage);
                result.InnerResult = syncCache.Result;
                return result;
            }

            var compResult = BCFactory.Instance.CreateBCComp().GetCache();
            if (compResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(compResult.ErrorCode.Substring(8), compResult.ErrorMessage);
                result.InnerResult = compResult;
                return result;
            }
            var comp = compResult.Target;

            var methodContext = new BCBankTransferRequestFormMethodContext(result);
            methodContext.HojoUnionId = hojoUnionId;
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_UpdateBankTransferState;
            methodContext.Comp = comp;

            // 制約
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // transferList is checked by throwing before CheckConstraints, and a null element
            // throws too.
            if (transferList == null)
            {
                throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("振込先リスト"), EventLogEntryType.Warning);
            }
            transferList.ForEach(target =>
            {
                if (target == null)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotNullMessage("振込先"), EventLogEntryType.Warning);
                }
            });
            methodContext.Constraints.Add(new ExceptionConstraintCondition(
                () => beCondition.Validate_BankTransferRequestForm(false)));

            if (areaType == AreaType.PreviousArea)
            {
                methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
                methodContext.Constraints.Add(new ConstraintPastDataAreaStatus());
                methodContext.Constraints.Add(new ConstraintPastDataAreaVersion());
                methodContext.Constraints.Add(new ConstraintDifferenceChainId());
                methodContext.Constraints.Add(new ConstraintChainPreviousCompTerm());
                methodContext.Constraints.Add(new ConstraintPreviousAreaUser());
            }
            // As in ReadOutput, a hojoUnionId of 0 adds no BankTransfer master check.
            if (hojoUnionId != 0)
            {
                methodContext.Constraints.Add(new ConstraintExsistRefMasterOtherCondition(
                    ConstraintExsistRefMasterOtherCondition.CheckType.BankTransfer));
            }

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                return result;
            }

            // Find is given a null condition, unlike the cached lookup in FindIdList. The returned
            // list feeds both GetJounalBookIdList calls, the this-area Join, the hojo code lookup
            // and the previous-area target step.
            var resultHojo = BCFactory.Instance.CreateBCHojo().Find(null);
            if (resultHojo.Status == BusinessStatus.Error)
            {
                result.InnerResult = resultHojo;
                return result;
            }

            var resultKmk = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition { Pattern = comp.DefaultKmkAttributePattern });
            if (resultKmk.Status == BusinessStatus.Error)
            {
                result.InnerResult = resultKmk;
                return result;
            }

            var condition = CreateCondition(beCondition);
            // BankTransferId is set when hojoUnionId is non-zero or the context holds a
            // BankTransfer. Otherwise it is not assigned here. Both target-id helpers treat a
            // BankTransferId of 0 as no specific transfer.
            if (hojoUnionId != 0 || methodContext.BankTransfer != null)
            {
                condition.BankTransferId = methodContext.BankTransfer.Id;
            }
            condition.TransferOutputCondition.SelectType = SelectType.Output_FilterBankTransferState;
            // The state filter is on and set to oldBankTransferState, so the selection asks for
            // journals in the old state before they are moved to newBankTransferState.
            condition.UseBankTransferState = true;
            condition.BankTransferState = oldBankTransferState;

            if (methodContext.BankTransfer != null)
            {
                condition.HojoUnionIdList.Add(methodContext.BankTransfer.HojoUnionId);
            }

            // accountBindTransfer holds the transfers whose BankAccountId equals the requested
            // bank account. The helpers use it to pick journals by account.
            var accountBindTransfer =
              transferList.FindAll(tr => tr.BankAccountId == beCondition.BankAccount);
            List<int> thisAreaIdCollection = new List<int>();
            List<int> previousAreaHeaderIdList = new List<int>();
            List<int> previousAreaIdCollection = new List<int>();
            List<int> headerIdList = new List<int>();

            //更新対象の伝票を取得する
            //今年度
            var journalBookIdList = GetJounalBookIdList(methodContext, condition, AreaType.ThisArea, resultHojo.Target);
            var t_ReadResult = this.ReadOutput(journalBookIdList, 0, AreaType.ThisArea);

            if (t_ReadResult.Status == BusinessStatus.Error)
            {
                result.InnerResult = t_ReadResult;
                return result;
            }
            // The this-area details are joined with this year's Hojo and Kmk records before the
            // target ids are picked from them.
            t_ReadResult.DetailList.Join(t_ReadResult.HeaderList, resultHojo.Target, resultKmk.Target);

            // GetTargetDataIdList fills headerIdList in place and returns the debit and credit ids
            // to update.
            thisAreaIdCollection = GetTargetDataIdList(condition.BankTransferId, hojoUnionId, t_ReadResult, accountBindTransfer, headerIdList, transferList);

            //前年度
            BusinessResult<DatabaseCollationType> collationTypeResult;
            if (areaType == AreaType.PreviousArea)
            {
                List<BEJournalBookId> journalBookIdPreviousList = GetJounalBookIdList(methodContext, condition, AreaType.PreviousArea, resultHojo.Target);
                var p_ReadResult = this.ReadOutput(journalBookIdPreviousList, 0, AreaType.PreviousArea);

                if (p_ReadResult.Status == BusinessStatus.Error)
                {
                    result.InnerResult = p_ReadResult;
                    return result;
                }

                //前年度公開の照合単位取得とマスタ取得
                BPContext bpContext = CallContextAccessor.GetBPContext();
                // As in ReadOutputBankTransfer, the collation is read for the database named
                // before ChangeDatabase. The finally block closes the session on every way out of
                // the try.
                bpContext.OpenSession();
                collationTypeResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName);
                var collationType = collationTypeResult.BusinessValue;
                List<BEHojo> bEHojos = new List<BEHojo>();
                try
                {
                    bpContext.ChangeDatabase(methodContext.PreviousDataArea.Name);

                    // Here the previous area's Comp is read before the caches are refreshed, the
                    // reverse of the order in ReadOutputBankTransfer.
                    var previousCompResult = BCFactory.Instance.CreateBCComp().Get(false);
                    if (previousCompResult.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(previousCompResult.ErrorCode.Substring(8), previousCompResult.ErrorMessage);
                        result.InnerResult = previousCompResult;
                        return result;
                    }
                    //ローカルマスタのキャッシュを更新する
                    syncCache = new BCReportLocalMastersSyncCacher();
                    syncCache.SyncCachers.Add(new KmkSyncCacher());
                    syncCache.SyncCachers.Add(new KmkAttributeCacher());
                    syncCache.SyncCachers.Add(new HojoSyncCacher());
                    if (!syncCache.SyncCacheLocalMasters())
                    {
                        result.SetErrorInfo(syncCache.Result.ErrorCode.Substring(8), syncCache.Result.ErrorMessage);
                        result.InnerResult = syncCache.Result;
                        return result;
                    }

                    // The previous-year hojos from the cache feed only the Join below. The
                    // target-id step still receives this year's resultHojo list.
                    var previousYearResult = BCFactory.Instance.CreateBCHojo().Find(new BEHojoCondition { ByCache = true });
                    if (previousYearResult.Status == BusinessStatus.Error)
                    {
                        result.InnerResult = previousYearResult;
                        return result;
                    }
                    bEHojos = previousYearResult.Target;

                    resultKmk = BCFactory.Instance.CreateBCKmk().Find(
                    new BEKmkCondition
                    {
                        Pattern = previousCompResult.Target.DefaultKmkAttributePattern,
                        UseMode = true,
                        ByCache = true
                    });
                    if (resultKmk.Status == BusinessStatus.Error)
                    {
                        result.InnerResult = resultKmk;
                        return result;
                    }
                }
                finally
                {
                    bpContext.CloseSession();
                }

                p_ReadResult.DetailList.Join(p_ReadResult.HeaderList, bEHojos, resultKmk.Target);
                // The hojo for hojoUnionId is looked up in this year's list, and its code is what
                // GetTargetDataIdListPrevious compares with previous-year details. With no match,
                // hojoCode stays string.Empty.
                var previousHojo = resultHojo.Target.FirstOrDefault(h => h.HojoUnionId == hojoUnionId);
                var hojoCode = string.Empty;
                if (previousHojo != null)
                {
                    hojoCode = previousHojo.Code;
                }

                //更新対象の仕訳を取得
                previousAreaIdCollection = GetTargetDataIdListPrevious
                  (condition.BankTransferId, hojoCode, p_ReadResult, accountBindTransfer, previousAreaHeaderIdList, transferList, collationType, resultHojo.Target, resultKmk.Target, hojoUnionId);
            }

            //仕訳状態を更新する
            var updateJournalStateResult = BCFactory.Instance.CreateBCJournal().UpdateBankTransferState(headerIdList, thisAreaIdCollection, previousAreaHeaderIdList, previousAreaIdCollection, newBankTransferState);
            // Both areas' header and id lists go to one journal update with newBankTransferState.
            // For ThisArea, the previous-area lists are still empty.
            if (updateJournalStateResult.Status == BusinessStatus.Error)
            {
                result.InnerResult = updateJournalStateResult;
                return result;
            }

            return result;
        }

        /// <summary>
        /// 更新対象の仕訳を取得する
        /// </summary>
        /// <param name="bankTransferId">振込先ID</param>
        /// <param name="hojoUnionId">補助科目合併ID</param>
        /// <param name="biResult">仕訳検索結果クラス</param>
        /// <param name="accountBindTransfer">振込先リスト</param>
        /// <param name="headerIdList">仕訳ID</param>
        /// <param name="transList">振込先リスト</param>
        /// <returns>更新対象のデータ</returns>
        private static List<int> GetTargetDataIdList(int bankTransferId, int hojoUnionId, BIBankTransferRequestFormJournalResult biResult, List<BEBankTransfer> accountBindTransfer, List<int> headerIdList, List<BEBankTransfer> transList)
        {
            var thisAreaIdCollection = new List<int>();
            // A detail faces the exclusion check only when its debit hojo is Create and either
            // belongs to a transfer bound to the account or, with a non-zero bankTransferId,
            // equals hojoUnionId. Only that exclusion can drop a detail. Details for which neither
            // flag holds also reach the Add calls.
            biResult.DetailList.ForEach(detail =>
            {
                var accountBankBind = (
                accountBindTransfer.Exists(
                                              tr => tr.HojoUnionId == detail.DrHojo.HojoUnionId)
                                              && detail.DrHojo.BankTransferMode == BankTransferMode.Create);
                var select = bankTransferId != 0
                                            && detail.DrHojo.HojoUnionId == hojoUnionId
                                            && detail.DrHojo.BankTransferMode == BankTransferMode.Create;

                if (accountBankBind || select)
                {
                    // 依頼人預保金対象外
                    if (transList.SingleOrDefault(transfer => transfer.HojoUnionId
                        == detail.DrMatchHojo.HojoUnionId) == null
                      || detail.DrMatchHojo.BankTransferMode
                        == BankTransferMode.NotCreate)
                    {
                        // Dropped only when the matching hojo belongs to no transfer in transList,
                        // or is NotCreate, and IsRemoveKmk also holds for DrMatchKmk.
                        // SingleOrDefault throws if two transfers share that HojoUnionId.
                        if (BIBankTransferRequestFormJournalResult.IsRemoveKmk
                          (detail.DrMatchKmk))
                        {
                            return;
                        }
                    }
                }
                // headerIdList belongs to the caller and is filled in place. The return value
                // carries two ids per kept detail, so three kept details give six ids.
                headerIdList.Add(detail.SlipData.JournalHeaderId);
                thisAreaIdCollection.Add(detail.SlipData.DrId);
                thisAreaIdCollection.Add(detail.SlipData.CrId);
            });
            return thisAreaIdCollection;
        }


        /// <summary>
        /// 更新対象の仕訳を取得する
        /// </summary>
        /// <param name="bankTransferId">振込先ID</param>
        /// <param name="hojoCode">補助科目コード</param>
        /// <param name="biResult">仕訳検索結果クラス</param>
        /// <param name="accountBindTransfer">振込先リスト</param>
        /// <param name="headerIdList">仕訳ID</param>
        /// <param name="transList">振込先リスト</param>
        /// <param name="collationType">前年度の照合順</param>
        /// <param name="hojoList">補助科目リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <param name="hojoUnionId">補助科目合併ID</param>
        /// <returns>更新対象のデータ</returns>
        private static List<int> GetTargetDataIdListPrevious(int bankTransferId, string hojoCode, BIBankTransferRequestFormJournalResult biResult, List<BEBankTransfer> accountBindTransfer, List<int> headerIdList, List<BEBankTransfer> transList, DatabaseCollationType collationType, List<BEHojo> hojoList, List<BEKmk> kmkList, int hojoUnionId)
        {
            // The kmk code lists are rebuilt from the hojo and Kmk lists passed in, keyed by
            // HojoUnionId. In UpdateBankTransferState, these are this year's hojos and the
            // previous area's Kmk records.
            var hojoUnionKmkCodeList = BIBankTransferRequestFormJournalResult
              .HojoUnionKmkCodeListExtract(hojoList, kmkList);
            var thisAreaIdCollection = new List<int>();
            biResult.DetailList.ForEach(detail =>
            {
                // With a specific transfer, a detail must first match hojoCode with a listed kmk
                // on its debit or credit side. hojoUnionId must be a key of the extract, or the
                // indexer throws KeyNotFoundException.
                if (bankTransferId != 0)
                {
                    var kmkLists = hojoUnionKmkCodeList[hojoUnionId];
                    if (!IsSubjectBankTransferDetail(hojoCode, collationType, kmkLists, detail))
                    {
                        return;
                    }
                }
                // When account-bound transfers exist, a detail must also match one of them. When
                // there are none, this filter is skipped.
                if (accountBindTransfer.Count > 0)
                {
                    if (!IsSubjectBankAccountDetail(accountBindTransfer, collationType, hojoUnionKmkCodeList, detail))
                    {
                        return;
                    }
                }
                // These two flags mirror GetTargetDataIdList but compare hojo codes under
                // collationType instead of HojoUnionIds.
                var accountBankBind = (
                  accountBindTransfer.Exists(
                    delegate (BEBankTransfer target)
                    {
                        if (StringTool.Equals(detail.DrHojo.Code, target.HojoCode, collationType)
                            && detail.DrHojo.BankTransferMode == BankTransferMode.Create)
                        {
                            return true;
                        }
                        return false;
                    }));
                var select = bankTransferId != 0
                  && StringTool.Equals(detail.DrHojo.Code, hojoCode, collationType)
                  && detail.DrHojo.BankTransferMode == BankTransferMode.Create;

                // As in the this-area version, details with neither flag are still added, and only
                // the exclusion below drops one. FirstOrDefault is used here, so shared hojo codes
                // do not throw.
                if (accountBankBind || select)
                {
                    // 依頼人預保金対象外
                    if (transList.FirstOrDefault(transfer => StringTool.Equals(detail.DrMatchHojo.Code, transfer.HojoCode, collationType))
                        == null
                      || detail.DrMatchHojo.BankTransferMode
                        == BankTransferMode.NotCreate)
                    {
                        if (BIBankTransferRequestFormJournalResult.IsRemoveKmk
                          (detail.DrMatchKmk))
                        {
                            return;
                        }
                    }
                }
                // headerIdList is the caller's previous-area list and is filled in place. The
                // return value holds DrId and CrId for each kept detail.
                headerIdList.Add(detail.SlipData.JournalHeaderId);
                thisAreaIdCollection.Add(detail.SlipData.DrId);
                thisAreaIdCollection.Add(detail.SlipData.CrId);
            });
            return thisAreaIdCollection;
        }
        /// <summary>
        ///  補助科目区分（銀行振込）の場合、仕訳対象かどうかを判断する
        /// </summary>
        /// <param name="accountBindTransferList">振込先リスト</param>
        /// <param name="collationType">照合順序</param>
        /// <param name="hojoUnionKmkCodeList">補助科目リストKmkコード</param>
        /// <param name="detail">帳票用明細データ</param>
        /// <returns>仕訳対象であればtrue</returns>
        private static bool IsSubjectBankAccountDetail(List<BEBankTransfer> accountBindTransferList, DatabaseCollationType collationType, Dictionary<int, List<string>> hojoUnionKmkCodeList, BEBankTransferRequestFormDetail detail)
        {
            // kmkLists is reassigned for each transfer. The indexer throws KeyNotFoundException if
            // a transfer's HojoUnionId has no entry in the extract.
            List<string> kmkLists = null;
            // Returns true at the first transfer whose hojo code matches the debit or credit side,
            // with Create mode and a listed kmk code. An empty transfer list returns false.
            foreach (var bankTransfer in accountBindTransferList)
            {
                kmkLists = hojoUnionKmkCodeList[bankTransfer.HojoUnionId];
                if (StringTool.Equals(detail.DrHojo.Code, bankTransfer.HojoCode, collationType)
                      && detail.DrHojo.BankTransferMode == BankTransferMode.Create
                      && kmkLists.Contains(detail.DrKmk.Code))
                {
                    return true;

                }
                if (StringTool.Equals(detail.CrHojo.Code, bankTransfer.HojoCode, collationType)
                      && detail.CrHojo.BankTransferMode == BankTransferMode.Create
                      && kmkLists.Contains(detail.CrKmk.Code))
                {
                    return true;

                }
            }
            return false;
        }

        /// <summary>
        /// 補助科目区分（銀行振込）の場合、仕訳対象かどうかを判断する
        /// </summary>
        /// <param name="hojoCode">補助科目</param>
        /// <param name="collationType">照合順序</param>
        /// <param name="kmkLists">科目コードリスト</param>
        /// <param name="detail">帳票用明細データ</param>
        /// <returns>仕訳対象であればtrue</returns>
        private static bool IsSubjectBankTransferDetail(string hojoCode, DatabaseCollationType collationType, List<string> kmkLists, BEBankTransferRequestFormDetail detail)
        {
            // The debit side is tried first, then the credit side, and either alone is enough.
            // Example: if the credit hojo code equals hojoCode, is Create and its CrKmk code is in
            // kmkLists, the result is true even when the debit side matches nothing.
            if (StringTool.Equals(detail.DrHojo.Code, hojoCode, collationType)
                && detail.DrHojo.BankTransferMode == BankTransferMode.Create
                && kmkLists.Contains(detail.DrKmk.Code))
            {
                return true;

            }
            if (StringTool.Equals(detail.CrHojo.Code, hojoCode, collationType)
                  && detail.CrHojo.BankTransferMode == BankTransferMode.Create
                  && kmkLists.Contains(detail.CrKmk.Code))
            {
                return true;

            }
            return false;

        }

        /// <summary>
        /// BEAccConditionからBEBankTransferRequestFormConditionを作成する
        /// </summary>
        /// <param name="beCondition">入力条件</param>
        /// <returns>BEBankTransferRequestFormCondition</returns>
        private static BEBankTransferRequestFormCondition CreateCondition(BEAccCondition beCondition)
        {
            // Copies the date range, bank account, close day and payment day, and gives the new
            // condition a fresh TransferOutputCondition that callers then adjust. Every caller
            // reaches this only after CheckConstraints, whose list includes
            // ExceptionConstraintConditionNotNull.
            return new BEBankTransferRequestFormCondition
            {
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                BankAccount = beCondition.BankAccount,
                CloseDay = beCondition.CloseDay,
                PaymentDay = beCondition.PaymentDay,
                TransferOutputCondition = new TransferOutputCondition()
            };
        }
        #endregion

        #region プライベートメソッド
        /// <summary>
        /// 条件に該当する伝票IDリストをエリア毎に取得します。
        /// </summary>
        /// <param name="methodContext">このメソッド用のコンテキスト</param>
        /// <param name="condition">抽出条件</param>
        /// <param name="areaType">エリア</param>
        /// <param name="hojoList">補助科目リスト</param>
        /// <returns>伝票IDリスト</returns>
        private List<BEJournalBookId> GetJounalBookIdList(BCBankTransferRequestFormMethodContext methodContext, BEBankTransferRequestFormCondition condition, AreaType areaType, List<BEHojo> hojoList)
        {
            // Any area other than ThisArea or PreviousArea throws TormetoArgumentException.
            if (areaType == AreaType.ThisArea)
            {
                // ThisArea selects with the condition as given and does not read hojoList.
                return methodContext.SelectIdListForThisArea(condition);
            }
            else if (areaType == AreaType.PreviousArea)
            {
                // HojoSelecting must run first, because it fills condition.HojoCodeList, which the
                // previous-area select then receives.
                HojoSelecting(hojoList, condition);
                return methodContext.SelectIdListForPreviousArea(condition);
            }
            else
            {
                throw new TormetoArgumentException("AreaType");
            }
        }

        /// <summary>
        /// 条件に該当する補助科目を選択
        /// </summary>
        /// <param name="hojos">補助科目リスト</param>
        /// <param name="condition">抽出条件</param>
        private static void HojoSelecting(IEnumerable<BEHojo> hojos, BEBankTransferRequestFormCondition condition)
        {
            // Only Create-mode hojos whose HojoUnionId is already in condition.HojoUnionIdList are
            // considered, so an empty HojoUnionIdList adds nothing.
            foreach (var hojo in hojos)
            {
                if (hojo.BankTransferMode == BankTransferMode.Create
                    && condition.HojoUnionIdList.Contains(hojo.HojoUnionId))
                {
                    // 締日で絞る
                    if (condition.CloseDay != -1 && hojo.CloseDay != condition.CloseDay)
                    {
                        // A CloseDay or PaymentDay of -1 turns that filter off. Example: with
                        // CloseDay 20 and PaymentDay -1, a hojo closing on day 25 is skipped,
                        // while one closing on day 20 is added whatever its PayDay.
                        continue;
                    }
                    // 支払日で絞る
                    if (condition.PaymentDay != -1 && hojo.PayDay != condition.PaymentDay)
                    {
                        continue;
                    }

                    // Each code is added once, so running this again on the same condition adds no
                    // duplicates. Existing codes are compared with List.Contains, not under a
                    // collation.
                    if (!condition.HojoCodeList.Contains(hojo.Code))
                    {
                        condition.HojoCodeList.Add(hojo.Code);
                    }
                }
            }
        }
        #endregion
    }
}
