/*
 * Deletes a batch of slips like the individual variant, but adds batch-level work that the caller
 * coordinates around the per-slip loop. SatisfiesConstraints checks an all-lock constraint and a
 * deleted-slips constraint for the whole batch. RetrieveHeaders loads the headers once and caches
 * them. LockAll locks each distinct journal header Id and stores every lock result in
 * m_LockResults; UnlockAll later releases only the locks that were actually acquired.
 * TransactionScope runs a function inside a BPContext transaction and commits only when the
 * function returns a non-error status. Each ExecuteErase call takes one slip off the queue and
 * calls Erase_Internal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal {
    /// <summary>
    /// [N]で呼ばれる各伝票削除メソッドコンテキスト。
    /// </summary>
    internal class BPJournalProcessMethodContextBatchEraseWhole
        : BCJournalMethodContextInputSlipBase,
        ICollectionMethodContext<BEInputSlip>,
        IRetrieveInputSlipHeadersMethodContext,
        ILockResultsMethodContext {

        /// <summary>
        /// 伝票キュー。
        /// </summary>
        private readonly Queue<BEInputSlip> m_InputSlipQueue;

        /// <summary>
        /// 排他結果。
        /// </summary>
        private readonly List<BIExclusiveRecordResult> m_LockResults = new List<BIExclusiveRecordResult>();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="result">結果。</param>
        /// <param name="methodCode">メソッドコード。</param>
        /// <param name="beInputSlipList">確定伝票一覧。</param>
        public BPJournalProcessMethodContextBatchEraseWhole(BEInputSlipResultListForIntegrationErase result, string methodCode, List<BEInputSlip> beInputSlipList)
            : base(result) {
            MethodCode = methodCode;
            Targets = beInputSlipList;
            // The queue holds its own copy of the slips, so later changes to Targets do not change
            // what ExecuteErase processes.
            m_InputSlipQueue = new Queue<BEInputSlip>(Targets);
        }

        #region ICollectionMethodContext<BEInputSlip> メンバ
        /// <summary>
        /// 伝票一覧を取得。
        /// </summary>
        public List<BEInputSlip> Targets {
            get;
            set;
        }
        #endregion

        #region CreateMethodContextBase<T,U> メンバ
        /// <summary>
        /// 引数に格納されたメソッドを続行するかを返す。
        /// </summary>
        public bool IsCreateContinue {
            get {
                // True while slips remain in the queue. ExecuteErase throws if it is called after
                // this becomes false.
                return m_InputSlipQueue.Count > 0;
            }
        }
        #endregion

        #region IRetrieveMasterMethodContext メンバ
        /// <summary>
        /// 各種マスタデータを一括取得する。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMasters() {
            // The retrievals stop at the first failure and return false, leaving every later
            // master unloaded.
            if (!RetrieveXComp()) {
                return false;
            }
            if (!RetrieveAreaUser()) {
                return false;
            }
            if (!RetrieveLogOnAreaUser(true)) {
                return false;
            }
            if (!RetrieveKmk(Targets)) {
                return false;
            }
            if (!RetrieveHojo(Targets)) {
                return false;
            }
            if (!RetrieveTaxClass(Targets)) {
                return false;
            }
            if (!RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi)) {
                return false;
            }
            if (!RetrieveCFFundTradeKmk()) {
                return false;
            }
            if (!RetrieveFNFundTradeKmk()) {
                return false;
            }
            if (!RetrieveCommonBu()) {
                return false;
            }
            if (!RetrieveMasterLocks()) {
                return false;
            }
            return true;
        }
        #endregion

        #region IMethodContext メンバ
        /// <summary>
        /// 制約を検査する。(制約対象引数はコンテキストが持つ)
        /// </summary>
        /// <typeparam name="TResult">制約違反時返却値型。</typeparam>
        /// <returns>制約を満たさない場合に結果(業務結果を継承している事)。満たす場合は空結果。</returns>
        public override TResult SatisfiesConstraints<TResult>() {
            // 制約チェック
            var constraints = new List<IBusinessConstraint>();
            // Both constraints are checked against the context through the base CheckConstraints.
            // ConstraintDeletedSlips gets false here, whereas the lock-integration context passes
            // true when it is checking existence.
            constraints.Add(new ConstraintInputSlipBeginAllLock<BEInputSlip>());
            constraints.Add(new ConstraintDeletedSlips(false));
            return CheckConstraints<TResult>(constraints);
        }
        #endregion

        #region IRetrieveInputSlipHeadersMethodContext メンバ
        /// <summary>
        /// 仕訳ヘッダの一覧を取得する。
        /// </summary>
        public IEnumerable<BEInputSlipHeader> InputSlipHeaders {
            // Null until RetrieveHeaders succeeds; only that method assigns it.
            get;
            private set;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// トランザクションをはるためのスコープ
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        public TResult TransactionScope<TResult>(Func<TResult> func) where TResult : BusinessResult {
            // トランザクション開始
            this.BPContext.BeginTransaction();
            // The flag starts as false, so both an exception thrown by func and an error status
            // end in rollback in the finally block.
            bool commit = false;
            TResult results;
            try {
                results = func();
                if (results.Status == BusinessStatus.Error) {
                    // Returning from inside try still runs the finally block, which rolls back
                    // because commit is still false.
                    return results;
                }
                // Set only after func returned a non-error status, which is the only path that
                // commits.
                commit = true;
            } finally {
                if (commit) {
                    this.BPContext.CommitTransaction();
                } else {
                    this.BPContext.RollbackTransaction();
                }
            }
            // Reached only when func neither threw nor returned an error, so results is always
            // assigned here.
            return results;
        }

        /// <summary>
        /// 削除大責状態最小単位メソッド群
        /// </summary>
        /// <returns></returns>
        public EraseResult ExecuteErase() {

            // 伝票を抽出
            BEInputSlip inputSlip = GetInputSlipFromQueue();

            EraseResult result = new EraseResult();
            result.Target = new BEInputSlipForIntegrationErase();
            // Carries only the header Id, which lets the caller match each outcome to its slip.
            result.Target.InputSlipHeader.Id = inputSlip.InputSlipHeader.Id;

            // 行番号調整
            inputSlip.AdjustLineNumbers();

            // 伝票制約チェック
            result = SatisfiesSlipConstraints(result, inputSlip);
            if (result.Status == BusinessStatus.Error) {
                // The slip is already off the queue, so a slip that fails this check is not
                // retried.
                return result;
            }


            // 対象の伝票が削除されてしまうので、削除用仕訳に消費税計算フラグを設定しない。
            inputSlip.TaxOrgMoneyCalcedByAs = false;
            // The tax flag was cleared just before this, so the journal is built with it set to
            // false.
            BEJournal beJournal = inputSlip.ConvertSlipToJournal(MasterContainer);

            // 削除処理コール
            BusinessResult deleteJournalResult = BCFactory.Instance.CreateBCJournalInternal().Erase_Internal(beJournal, true, MasterContainer, false);            

            // 削除の結果のエラーチェック
            if (deleteJournalResult.Status == BusinessStatus.Error) {
                // An erase error is recorded on the result rather than thrown.
                result.SetErrorInfo(deleteJournalResult.ErrorCode, deleteJournalResult.ErrorMessage);
            }

            return result;
        }

        /// <summary>
        /// 対象伝票を抽出
        /// </summary>
        /// <returns></returns>
        private BEInputSlip GetInputSlipFromQueue() {

            if (m_InputSlipQueue == null) {
                throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
            }

            if (m_InputSlipQueue.Count > 0) {
                return m_InputSlipQueue.Dequeue();
            }

            // Reached when ExecuteErase is called on an empty queue.
            throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
        }

        /// <summary>
        /// 各伝票制約チェック
        /// </summary>
        /// <param name="result"></param>
        /// <param name="inputSlip"></param>
        /// <returns></returns>
        private EraseResult SatisfiesSlipConstraints(EraseResult result, BEInputSlip inputSlip) {

            BCJournalMethodContextInputSlipCreate context = new BCJournalMethodContextInputSlipCreate(result, MasterContainer);
            context.MethodCode = this.MethodCode;
            context.Target = inputSlip;

            // 伝票入力側で入れない制約を設定
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintNotNull());

            // Runs only the not-null constraint, inside a create context that shares
            // MasterContainer and MethodCode.
            return context.CheckConstraints<EraseResult>(constraints);            
        }

        /// <summary>
        /// 伝票ヘッダをとってくるメソッド
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool RetrieveHeaders(IEnumerable<int> ids) {
            // すでに取得していれば飛ばす
            if (InputSlipHeaders != null) {
                // Once headers are cached, later calls return true without a query, even when they
                // pass different ids.
                return true;
            }
            // The ids are copied into a new list, so changes the caller makes to its sequence
            // afterwards do not alter the query. Headers are matched with an In comparison on that
            // list.
            var condition = new BEInputSlipCondition(){
                JournalHeaderIdCollection = new List<int>(ids),
                JournalHeaderIdOperator = WhereQueryOperator.In,
                InputModuleNameOperator = WhereQueryOperator.Equal,
                StateOperator = WhereQueryOperator.Equal
            };
            // On an error status the method returns false and InputSlipHeaders stays null, so a
            // later call queries again.
            var retrieveHeaderResult = (new BCJournal()).FindHeader(condition);
            if (retrieveHeaderResult.Status == BusinessStatus.Error) {
                // ここにはこないはずだが
                return false;
            }
            InputSlipHeaders = retrieveHeaderResult.Target;
            return true;
        }


        /// <summary>
        /// [N]排他をする
        /// </summary>
        /// <returns></returns>
        public BIExclusiveRecordResult LockAll() {
            // Header Ids are deduplicated, so slips with Ids 5, 5 and 7 produce two lock calls,
            // for 5 and 7. Every lock result is stored before it is checked, so UnlockAll can see
            // partial progress.
            foreach (var target in Targets.Select(target => target.InputSlipHeader.Id).Distinct()) {
                var lockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(new BEExclusiveRecord("JournalHeader", target));
                m_LockResults.Add(lockResult);
                // どっちみち削除はできないので。
                if (lockResult.Status == BusinessStatus.Error || !lockResult.IsLocked) {
                    // Stops at the first error or refused lock and returns that result. Locks
                    // taken before it stay in m_LockResults for UnlockAll to release.
                    return lockResult;
                }
            }
            // Reached only when every distinct Id was locked; the result lists each locked record.
            return new BIExclusiveRecordResult() {
                LockedRecords = m_LockResults.ConvertAll(target => target.LockedRecord)
            };
        }

        /// <summary>
        /// [N]排他を解除する
        /// </summary>
        /// <returns></returns>
        public BusinessResult UnlockAll() {
            // Only completed, locked entries that are not repeated locks are released. Failed
            // attempts and repeated locks are left alone.
            var records = m_LockResults.Where(target => target.Status == BusinessStatus.Completed && target.IsLocked && !target.IsRepeatedLock)
                                       .Select(target => target.LockedRecord).ToList();
            if (records.Count == 0) {
                // With nothing to release, an empty result is returned and no unlock call is made.
                return new BusinessResult();
            }
            var unLockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(records);
            if (unLockResult.Status == BusinessStatus.Completed) {
                // The list is kept on failure, so UnlockAll can be called again for the same
                // records.
                m_LockResults.Clear();
            }
            return unLockResult;
        }
        #endregion
    }
}
