/*
 * Deletes a batch of slips one at a time. The constructor copies the slip list into a queue, and
 * RetrieveMasters loads the master data in a fixed order. Callers then alternate between
 * IsCreateContinue and ExecuteErase until the queue is empty. Each ExecuteErase call takes the
 * next slip, runs a not-null constraint through a create context that shares this context's
 * MasterContainer and MethodCode, converts the slip to a journal and passes it to
 * EraseTransactionNew_Internal. The outcome for each slip is reported as a separate EraseResult,
 * tagged with the slip's header Id.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent.Journal {
    /// <summary>
    /// [N]で呼ばれる各伝票削除メソッドコンテキスト。
    /// </summary>
    internal class BPJournalProcessMethodContextBatchEraseIndividual
        : BCJournalMethodContextInputSlipBase, ICollectionMethodContext<BEInputSlip> {

        /// <summary>
        /// 伝票キュー。
        /// </summary>
        private readonly Queue<BEInputSlip> m_InputSlipQueue;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="result">結果。</param>
        /// <param name="methodCode">メソッドコード。</param>
        /// <param name="beInputSlipList">確定伝票一覧。</param>
        public BPJournalProcessMethodContextBatchEraseIndividual(BEInputSlipResultListForIntegrationErase result, string methodCode, List<BEInputSlip> beInputSlipList)
            : base(result) {
            MethodCode = methodCode;
            Targets = beInputSlipList;
            // The queue gets its own copy of the list's elements, so adding to or removing from
            // Targets later does not change which slips ExecuteErase will process.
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
                // With three slips this is true before each of the three ExecuteErase calls and
                // false after the third.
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
            // Each step runs only if the one before it succeeded, so the first failure returns
            // false and no later masters are fetched. Kmk, Hojo and TaxClass are loaded for the
            // whole Targets list up front, not slip by slip.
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
            // No constraint is checked at this level. The context's current BusinessResult is cast
            // to TResult through object, which throws if TResult does not match its runtime type.
            return (TResult)(object)BusinessResult;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 削除大責状態最小単位メソッド群
        /// </summary>
        /// <returns></returns>
        public EraseResult ExecuteErase() {

            // 伝票を抽出
            BEInputSlip inputSlip = GetInputSlipFromQueue();

            EraseResult result = new EraseResult();
            result.Target = new BEInputSlipForIntegrationErase();
            // Only the header Id is copied into the result, so the caller can tie each outcome to
            // its slip even when an error occurs.
            result.Target.InputSlipHeader.Id = inputSlip.InputSlipHeader.Id;

            // 行番号調整
            inputSlip.AdjustLineNumbers();

            // 伝票制約チェック
            result = SatisfiesSlipConstraints(result, inputSlip);
            // The slip has already been taken off the queue, so a slip that fails this check is
            // skipped rather than retried, and it is never converted or erased.
            if (result.Status == BusinessStatus.Error) {
                return result;
            }


            // 対象の伝票が削除されてしまうので、削除用仕訳に消費税計算フラグを設定しない。
            inputSlip.TaxOrgMoneyCalcedByAs = false;

            // The flag is cleared before conversion so that the journal built here carries it as
            // false.
            BEJournal beJournal = inputSlip.ConvertSlipToJournal(MasterContainer);

            // 削除処理コール
            BusinessResult deleteJournalResult = BCFactory.Instance.CreateBCJournalInternal().EraseTransactionNew_Internal(beJournal, true, MasterContainer);

            // 削除の結果のエラーチェック
            if (deleteJournalResult.Status == BusinessStatus.Error) {
                // An erase error is recorded on the result and returned instead of thrown, so the
                // caller can move on to the next slip.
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

            // Reached when ExecuteErase is called after IsCreateContinue has become false.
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

            // The check runs in a separate create context whose Target is this slip, and the only
            // constraint checked is not-null.
            return context.CheckConstraints<EraseResult>(constraints);
        }
        #endregion
    }
}
