/*
 * Creates journals from a batch of input slips, one slip per call. The constructor copies the
 * slips into a queue. ExecuteCreate dequeues one slip, checks the slip-level constraints,
 * normalizes the slip and converts it to a journal for the internal journal component.
 * ExecuteCreate reads MasterContainer and LogOnAreaUser from the base class and throws when the
 * queue is empty, so IsCreateContinue should be checked before each call. RetrieveJournalNumber
 * and UnlockJournalNumber share the lock held in JournalNumberExclusiveRecord, and
 * TransactionScope wraps any delegate in begin, commit and rollback.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal {
    internal class BPJournalProcessMethodContextBatchCreateWhole : BCJournalMethodContextInputSlipBase, ICollectionMethodContext<BEInputSlip> {

        #region − フィールド −

        /// <summary>
        /// 仕訳データのキュー
        /// </summary>
        private readonly Queue<BEInputSlip> m_InputSlipQueue;

        /// <summary>
        /// 承認ランクを比較するときの基準となる訂正前の承認ランク
        /// </summary>
        private readonly ApprovalRank m_ApprovalRank;

        #endregion

        #region − コンストラクタ −

        public BPJournalProcessMethodContextBatchCreateWhole(
            BEInputSlipResultList result, string methodCode, List<BEInputSlip> beInputSlipList, ApprovalRank approvalRank)
            : base(result) {

            this.MethodCode = methodCode;
            // Targets keeps the caller's list object, but the queue below copies its elements, so
            // later edits to Targets do not change what ExecuteCreate processes.
            this.Targets = beInputSlipList;
            this.m_ApprovalRank = approvalRank;
            //仕訳データのキューを初期化
            this.m_InputSlipQueue = new Queue<BEInputSlip>(this.Targets);
        }

        #endregion

        #region − プロパティ −

        /// <summary>
        /// Used by RetrieveMasters for the account, auxiliary and tax class lookups, so those cover
        /// every slip in the batch.
        /// </summary>
        public List<BEInputSlip> Targets { get; set; }

        /// <summary>
        /// 作成が継続可能か フラグ
        /// </summary>
        public bool IsCreateContinue {
            get {
                // With 3 slips this is true before each of the first three ExecuteCreate calls and
                // false after the third.
                return this.m_InputSlipQueue.Count > 0;
            }
        }

        #endregion

        #region − マスタ取得メソッド −

        /// <summary>
        /// 個別向けマスタの取得を行う。
        /// </summary>
        public bool RetrieveMasters() {

            // The lookups run in this order and the first one that returns false stops the chain,
            // leaving later masters unloaded; no error is set here.
            if (!RetrieveXComp()) {
                return false;
            }

            if (!this.RetrieveAreaUser()) {
                return false;
            }

            if (!this.RetrieveLogOnAreaUser(true)) {
                return false;
            }

            if (!this.RetrieveKmk(this.Targets)) {
                return false;
            }

            if (!this.RetrieveHojo(this.Targets)) {
                return false;
            }

            if (!this.RetrieveTaxClass(this.Targets)) {
                return false;
            }

            if (!this.RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi)) {
                return false;
            }

            if (!this.RetrieveCFFundTradeKmk()) {
                return false;
            }

            if (!this.RetrieveFNFundTradeKmk()) {
                return false;
            }

            if (!this.RetrieveCommonBu()) {
                return false;
            }

            if (!this.RetrieveMasterLocks()) {
                return false;
            }

            return true;
        }

        #endregion

        #region − 入力制御 −

        /// <summary>
        /// 入力制御
        /// </summary>
        public override TResult SatisfiesConstraints<TResult>() {

            //承認権限がない場合
            if (this.m_ApprovalRank == ApprovalRank.None) {
                // With no approval rank, no constraint runs and the current BusinessResult is
                // returned unchanged; the cast through object throws InvalidCastException if
                // BusinessResult is not a TResult.
                return (TResult)(object)this.BusinessResult;
            }

            // All three create-time approval checks use the logged-on user's Id, so LogOnAreaUser
            // must be non-null here or a NullReferenceException is thrown.
            var constraints = new List<IBusinessConstraint>();
            //登録権限
            constraints.Add(new ConstraintApprovalRightForCreate(this.LogOnAreaUser.Id));
            //自己承認のチェック
            constraints.Add(new ConstraintSelfApprovalForCreate());
            //承認ランクの比較
            constraints.Add(new ConstraintApprovalRankCompareForCreate(this.LogOnAreaUser.Id, this.m_ApprovalRank));

            return this.CheckConstraints<TResult>(constraints);
        }

        #endregion

        #region − 仕訳番号関連 −

        /// <summary>
        /// 仕訳番号
        /// </summary>
        public BEJournalNumber JournalNumber { get; private set; }

        /// <summary>
        /// 仕訳番号の排他情報
        /// </summary>
        public BEExclusiveRecord JournalNumberExclusiveRecord { get; private set; }

        /// <summary>
        /// 仕訳番号の取得を行う
        /// </summary>
        public bool RetrieveJournalNumber(int inputUserBuId, bool forUpdate) {

            // 仕訳番号の取得
            var numResult = new BCJournalNumber().Find(BEJournalNumberCondition.CreateCondition(inputUserBuId, XComp.Comp.JournalNumberMode));
            // On lookup failure the error is copied into BusinessResult and no number is stored
            // and no lock is taken.
            if (numResult.Status == BusinessStatus.Error) {
                this.BusinessResult.SetErrorInfo(numResult.ErrorCode, numResult.ErrorMessage);
                return false;
            }

            // Only the first returned number is used.
            this.JournalNumber = numResult.Target[0];

            // 仕訳番号の排他
            if (forUpdate) {
                // The lock key is the name "JournalNumber" plus the Id of the retrieved number.
                var exRecordRes = BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(new BEExclusiveRecord("JournalNumber", numResult.Target[0].Id));
                // There are two failure cases: the lock call itself errors, which keeps its
                // constraint code and inner result, or it completes without the lock, which
                // reports error 002 naming the user of the first existing exclusive record.
                if (exRecordRes.Status == BusinessStatus.Error) {
                    this.SetConstraintError(exRecordRes.ErrorCodeInfo.ConstraintCode, exRecordRes.ErrorMessage);
                    this.BusinessResult.InnerResult = exRecordRes;
                    return false;
                } else if (!exRecordRes.IsLocked) {
                    this.SetConstraintError("002"
                        , ErrorMessageConstraint.GetLockMessage1("仕訳", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(exRecordRes.ExclusiveRecords[0].UserId)));
                    return false;
                }

                // Stored only when forUpdate is true, so UnlockJournalNumber has something to
                // release only after a locked retrieval.
                this.JournalNumberExclusiveRecord = exRecordRes.LockedRecord;
            }

            return true;
        }

        /// <summary>
        /// Releases the lock from RetrieveJournalNumber, if one is held. The field is cleared only
        /// on Completed, so after a failed unlock it stays set and a later call retries. The
        /// returned result is always a new, empty BusinessResult and carries no unlock error.
        /// </summary>
        public BusinessResult UnlockJournalNumber() {
            // 取得している排他情報があれば解除
            if (JournalNumberExclusiveRecord != null) {
                var unlockResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(JournalNumberExclusiveRecord);
                if (unlockResult.Status == BusinessStatus.Completed) {
                    JournalNumberExclusiveRecord = null;
                }
            }
            return new BusinessResult();
        }

        #endregion

        /// <summary>
        /// 実際の処理
        /// (トランザクションの開始～コミットを行う。)
        /// </summary>
        public TResult TransactionScope<TResult>(Func<TResult> func) where TResult : BusinessResult {

            //トランザクションの開始
            BPContext.BeginTransaction();

            // succeeded stays false unless func returns a non-Error result, so an exception or an
            // Error status leads to rollback in finally.
            var succeeded = false;
            TResult result = null;

            try {

                //仕訳処理(本体)
                result = func();

                // Returning here still runs finally with succeeded false, so the transaction is
                // rolled back and the Error result is handed back.
                if (result.Status == BusinessStatus.Error) {
                    return result;
                }

                succeeded = true;
            }
            finally {
                // An exception from func is rethrown after the rollback.
                if (succeeded) {
                    //トランザクションのコミット
                    BPContext.CommitTransaction();
                }
                else {
                    //トランザクションのロールバック
                    BPContext.RollbackTransaction();
                }
            }

            return result;
        }

        #region − 仕訳作成メソッド −

        /// <summary>
        /// Handles exactly one queued slip per call; the slip leaves the queue even when a
        /// constraint or the create fails.
        /// </summary>
        public BusinessEntityResult<BEInputSlip> ExecuteCreate(JournalCreateCondition journalCreateCondition) {

            var result = new BusinessEntityResult<BEInputSlip>();

            // キューから取得
            var inputSlip = this.GetInputSlipFromQueue();

            // 制約判定
            result = this.SatisfiesSlipConstraints(result, inputSlip);
            // A constraint failure returns before the slip is modified or converted.
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            // 伝票の明細は空行を削除して行追加
            inputSlip.AdjustLineNumbers();

            // 是正入力の場合は、年度レベルで入力部署を丸める
            AdjustBuId(inputSlip);

            // Runs before ConvertSlipToJournal, so the conversion reads the recalculated tax
            // amounts.
            inputSlip.RecalcTaxOrgMoneyAll(this.MasterContainer);

            // 仕訳に落とし込み
            var journal = inputSlip.ConvertSlipToJournal(this.MasterContainer);

            // 仕訳処理のIBCJournalを取得（業務処理は引数の値に従う）
            var partialRes = BCFactory.Instance.CreateBCJournalInternal().CreateInSupportTransaction_Internal(journal, this.MasterContainer, journalCreateCondition);
            // On failure the processed input slip is returned as Target, so the caller can see
            // which slip failed.
            if (partialRes.Status == BusinessStatus.Error) {
                result.SetErrorInfo(partialRes.ErrorCode, partialRes.ErrorMessage);
                result.Target = inputSlip;
            }
            else {

                // 戻り値用(BEInputSlip)生成
                result.Target = new BEInputSlip(partialRes.Target);

                // These values come from the input slip rather than the created journal. SlipState
                // is computed from the created journal header and the logged-on user.
                result.Target.TaxOrgMoneyCalcedByAs = inputSlip.TaxOrgMoneyCalcedByAs;
                result.Target.SlipState = this.GetSlipState(inputSlip, partialRes.Target.JournalHeader, this.LogOnAreaUser, false);

                result.Target.ReserveId = inputSlip.ReserveId;
                result.Target.MainDrCrMode = inputSlip.MainDrCrMode;
                result.Target.PermanentId = inputSlip.PermanentId;
                result.Target.ChangeJournalNumber = inputSlip.ChangeJournalNumber;
            }

            return result;
        }

        /// <summary>
        /// Throws an invalid-operation exception rather than returning null when no slip is left.
        /// </summary>
        private BEInputSlip GetInputSlipFromQueue() {

            if (this.m_InputSlipQueue == null) {
                throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
            }

            if (this.m_InputSlipQueue.Count > 0) {
                return this.m_InputSlipQueue.Dequeue();
            }

            throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
        }

        /// <summary>
        /// 共通制約チェック(伝票)
        /// </summary>
        /// <remarks>
        /// [共通化ポイント]：伝票単位の共通制約
        /// 　|- 共通制約の有無に関わらず、このメソッドは案件ごとに実装しなければならない。
        /// 　|- 伝票単位の制約に集中させる。明細等についてはLOOPしてそれぞれ制約を判定させる。
        /// (一括取の場合、CheckForUpdateを継承して、コンストレイントの判定処理をoverrideで実装する事と、
        /// 　関数内で使用するコンストレイントの呼出先を、複数伝票に切り替える事)
        /// </remarks>
        private BusinessEntityResult<BEInputSlip> SatisfiesSlipConstraints(BusinessEntityResult<BEInputSlip> result, BEInputSlip inputSlip) {

            // 制約判定コンテナの作成
            var methodContext = new BCJournalMethodContextInputSlipCreate(result, this.MasterContainer);
            // A separate per-slip context shares this MasterContainer and result, so constraint
            // errors land in the result passed in.
            methodContext.MethodCode = this.MethodCode;
            methodContext.Target = inputSlip;

            // データベースの照合順序を取得
            var collationType = default(DatabaseCollationType);
            // A failed collation lookup is not treated as an error: collationType keeps the enum
            // default and the checks still run.
            var retDatabaseCollation = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(BPContext.DatabaseName);
            if (retDatabaseCollation.Status == BusinessStatus.Completed) {
                collationType = retDatabaseCollation.BusinessValue;
            }

            // 各制約の登録
            var constraints = new List<IBusinessConstraint>();
            constraints.Add(new ExceptionConstraintNotNull());
            constraints.Add(new ExceptionConstraintSpec());
            constraints.Add(new ExceptionConstraintInputProgramClassForSlip());
            constraints.Add(new ExceptionConstraintJournalClass());
            constraints.Add(new ExceptionConstraintSetInputModuleName());
            constraints.Add(new ExceptionConstraintNotSetInputModuleName());
            constraints.Add(new ExceptionConstraintReservedInputModuleName()); // 予約番号が付与されている仕訳は、予約日付と照らして予約しかできない。
            constraints.Add(new ExceptionConstraintNoJournalData());
            constraints.Add(new ExceptionConstraintTooJournalData());
            constraints.Add(new ExceptionConstraintNotSameSummary());
            constraints.Add(new ExceptionConstraintInputMoneyRange());
            // Only the tax class constraint needs the collation and the company's default account
            // attribute pattern.
            constraints.Add(new ConstraintTaxClass(collationType, XComp.Comp.DefaultKmkAttributePattern));

            // 制約判定
            return methodContext.CheckConstraints<BusinessEntityResult<BEInputSlip>>(constraints);
        }

        #endregion
    }
}
