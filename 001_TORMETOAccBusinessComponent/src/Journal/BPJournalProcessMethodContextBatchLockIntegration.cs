/*
 * Checks and locks a batch of slips. The constructor stores the targets and the IsExistsCheck
 * flag. SatisfiesConstraints builds its constraint list according to that flag; in existence-check
 * mode it also checks Sources, which RetrieveHeaders fills by finding the slips in every journal
 * state. LockAll batch-locks the distinct header Ids under LockName and keeps the locked records,
 * and UnlockAll releases them. InputSlipHeaders is derived from Sources, so RetrieveHeaders must
 * succeed before it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal {
    /// <summary>
    /// 排他・依存関係登録メソッドコンテキスト
    /// </summary>
    internal class BPJournalProcessMethodContextBatchLockIntegration
        : BCJournalMethodContextInputSlipBase,
        ICollectionMethodContext<BEInputSlip>,
        IRetrieveInputSlipHeadersMethodContext,
        ILockResultsMethodContext {

        /// <summary>
        /// 存在チェックかどうか。
        /// </summary>
        private bool IsExistsCheck {
            // Get-only auto-property, assigned once in the constructor.
            get;
        }

        #region ICollectionMethodContext<BEInputSlip> メンバ

        /// <summary>
        /// 伝票一覧を取得。
        /// </summary>
        public List<BEInputSlip> Targets {
            get;
            set;
        }

        /// <summary>
        /// 排他が可能となる伝票一覧
        /// </summary>
        public List<BEInputSlip> Sources { 
            // Null until RetrieveHeaders succeeds; it is assigned only there.
            get; 
            private set;
        }

        #endregion

        /// <summary>
        /// 排他。
        /// </summary>
        private readonly List<BEExclusiveRecord> m_LockRecords = new List<BEExclusiveRecord>();

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="result">結果。</param>
        /// <param name="methodCode">メソッドコード。</param>
        /// <param name="beInputSlipList">確定伝票一覧。</param>
        /// <param name="isExistsCheck">存在チェックかどうか。</param>
        public BPJournalProcessMethodContextBatchLockIntegration(
            BILockInputSlipResult result,
            string methodCode,
            List<BEInputSlip> beInputSlipList,
            bool isExistsCheck)
            : base(result) {
            MethodCode = methodCode;
            Targets = beInputSlipList;
            IsExistsCheck = isExistsCheck;
        }

        #region IRetrieveMasterMethodContext メンバ
        /// <summary>
        /// 各種マスタデータを一括取得する。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMasters() {
            // Only XComp and master locks are loaded, because locking needs no account, tax or
            // department masters.
            if (!RetrieveXComp()) {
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
            constraints.Add(new ExceptionConstraintCollectionNotNull<BEInputSlip>());

            constraints.Add(new ConstraintUnspecifiedId());
            constraints.Add(new ConstraintUnspecifiedInputSlipData());
            constraints.Add(new ConstraintInputSlipBeginBatchLock());

            // 存在チェックなら削除されているかどうかを確認する
            if (IsExistsCheck) {
                // In existence-check mode deleted slips are checked here, and the input-master
                // lock check runs later, against Sources instead of Targets.
                constraints.Add(new ConstraintDeletedSlips(true));
            } else {
                // マスタ取り込みした入力マスタ、終了マスターで
                // ない事
                constraints.Add(new ConstraintUsedInputMasterLockMaster(Targets));
            }

            // 大枠チェック
            var result = CheckConstraints<TResult>(constraints);
            // Outside existence-check mode, or on an error, the first check's result is final.
            // Only a successful existence check goes on to the Sources check.
            if (!IsExistsCheck || result.Status == BusinessStatus.Error) {
                return result;
            }

            // 発生元リストをセットして制約チェック
            var locksResult = CheckConstraint<TResult>(new ConstraintUsedInputMasterLockMaster(Sources));
            if (locksResult.Status == BusinessStatus.Error) {
                return locksResult;
            }
            // Both checks passed, so the context's own BusinessResult is returned, cast through
            // object.
            return (TResult)(object)BusinessResult;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 伝票ヘッダの一覧を取得する。
        /// </summary>
        public IEnumerable<BEInputSlipHeader> InputSlipHeaders {
            get {
                // Throws if Sources has not been loaded, because Select does not accept a null
                // source.
                return Sources.Select(target => target.InputSlipHeader);
            }
        }

        /// <summary>
        /// ロックレコード。
        /// </summary>
        public IEnumerable<BEExclusiveRecord> LockRecords {
            get {
                // Returns the internal list itself, which UnlockAll reads and then clears.
                return m_LockRecords;
            }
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

            // Checks one slip against only the not-null constraint, inside a create context that
            // shares MasterContainer and MethodCode.
            return context.CheckConstraints<EraseResult>(constraints);
        }

        /// <summary>
        /// [N]排他を行う。
        /// </summary>
        /// <returns></returns>
        public BIExclusiveRecordResult LockAll() {
            // Every record in the batch is locked under the single name taken from LockName.
            var beLock =  new BEExclusiveRecord(){
                Name = LockName
            };

            // 重複を省いた形で
            var beRecords = Targets.ConvertAll(beInputSlip => new MultipleKey(beInputSlip.InputSlipHeader.Id))
                                   .Distinct();

            // 排他する
            var lockResult = new BCExclusiveRecord().BatchLock(beLock, beRecords.ToList());

            // ロックできた場合のみ、ロックレコード更新をする
            if (lockResult.Status == BusinessStatus.Completed && lockResult.IsLocked) {
                // Records are kept only when the batch both completed and was locked, so UnlockAll
                // never releases records from a failed batch.
                m_LockRecords.AddRange(lockResult.LockedRecords);
            }
            // The lock result is returned unchanged in every case, so the caller decides what to
            // do when locking fails.
            return lockResult;
        }

        /// <summary>
        /// [N]排他を解除を行う。
        /// </summary>
        /// <returns></returns>
        public BusinessResult UnlockAll() {
            // The records are copied into a new list, so the list sent to BatchUnlock is separate
            // from m_LockRecords, which is cleared after a successful unlock.
            var lockRecords = new List<BEExclusiveRecord>();
            foreach (var lockRecord in LockRecords) {
                lockRecords.Add(lockRecord);
            } 
            if (lockRecords.Count == 0) {
                // With nothing locked, the context's own BusinessResult is returned and no unlock
                // call is made.
                return BusinessResult;
            }
            var results = new BCExclusiveRecord().BatchUnlock(lockRecords);
            if (results.Status == BusinessStatus.Completed) {
                // Cleared only on success, so a failed unlock can be retried with the same
                // records.
                m_LockRecords.Clear();
            }
            return results;
        }

        /// <summary>
        /// 伝票ヘッダをとってくるメソッド
        /// </summary>
        /// <param name="ids">IDリスト</param>
        /// <returns></returns>
        public bool RetrieveHeaders(IEnumerable<int> ids) {
            var condition = new BEInputSlipCondition();
            // The ids argument is not read; the header Ids come from Targets, deduplicated.
            condition.JournalHeaderIdCollection.AddRange(Targets.Select(target => target.InputSlipHeader.Id).Distinct());
            condition.JournalHeaderIdOperator = WhereQueryOperator.In;

            // 非表示データもとってくる
            condition.StateCollection = new List<JournalState>((JournalState[])Enum.GetValues(typeof(JournalState)));
            
            var results = new BCJournal().Find(condition);
            if (results.Status == BusinessStatus.Error) {
                // 共通エラーに落とし込む
                SetConstraintError(results.ErrorCodeInfo.ConstraintCode, results.ErrorMessage);

                // 内部エラーとして突っ込む
                BusinessResult.InnerResult = results;

                return false;                
            }

            // From here on, InputSlipHeaders and the Sources constraint check have data to work
            // on.
            Sources = results.Target;
            return true;
        }
        #endregion
    }
}
