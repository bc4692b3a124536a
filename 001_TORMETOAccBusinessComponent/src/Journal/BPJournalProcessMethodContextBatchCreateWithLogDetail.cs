/*
 * Creates journals from a queue of input slips, each paired with operation log details, one item
 * per ExecuteCreate call. No approval check is made: SatisfiesConstraints returns the current
 * result as it is. Each create gets its own JournalCreateCondition carrying that item's detail
 * list. Each successful create appends one operation log entry to m_OpLogs, and OutputLog writes
 * all entries gathered so far in a single batch. The order of calls and the queue rules match the
 * whole-batch variant: check IsCreateContinue before each ExecuteCreate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;

namespace TORMETO.Acc.BusinessComponent.Journal {
    internal class BPJournalProcessMethodContextBatchCreateWithLogDetail : BCJournalMethodContextInputSlipBase, ICollectionMethodContext<BEInputSlip> {

        #region − フィールド −

        /// <summary>
        /// 仕訳データのキュー
        /// </summary>
        private readonly Queue<BIInputSlipWithOpLog> m_InputSlipQueue;

        #endregion

        #region − プロパティ −

        /// <summary>
        /// Holds only the slips, projected once in the constructor, for the master lookups in
        /// RetrieveMasters.
        /// </summary>
        public List<BEInputSlip> Targets { get; set; }

        /// <summary>
        /// 作成が継続可能か フラグ
        /// </summary>
        public bool IsCreateContinue {
            get {
                // True while any item remains; it becomes false after the last ExecuteCreate,
                // whether or not that create succeeded.
                return this.m_InputSlipQueue.Count > 0;
            }
        }

        /// <summary>
        /// 操作ログリスト
        /// </summary>
        private readonly List<BEOperationLog> m_OpLogs = new List<BEOperationLog>();

        #endregion

        #region − コンストラクタ −

        public BPJournalProcessMethodContextBatchCreateWithLogDetail(
            BusinessEntityResult<List<BEInputSlip>> result, string methodCode, List<BIInputSlipWithOpLog> inputSlipWithOpLogList) : base(result) {

            this.MethodCode = methodCode;
            // Select throws ArgumentNullException on a null list, so the constructor requires a
            // non-null input list.
            this.Targets = inputSlipWithOpLogList.Select(target => target.InputSlip).ToList();
            //仕訳データのキューを初期化
            this.m_InputSlipQueue = new Queue<BIInputSlipWithOpLog>(inputSlipWithOpLogList);
        }

        #endregion

        #region − 入力制御 −

        /// <summary>
        /// 入力制御
        /// </summary>
        public override TResult SatisfiesConstraints<TResult>() {

            // Returns the current result as-is, so this context runs no batch-level constraint.
            return (TResult)(object)this.BusinessResult;
        }

        #endregion

        #region − マスタ取得メソッド −

        /// <summary>
        /// 個別向けマスタの取得を行う。
        /// </summary>
        public bool RetrieveMasters() {

            // The first lookup that returns false stops the chain; later masters stay unloaded and
            // no error is set here.
            if (!this.RetrieveXComp()) {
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

        #region − 仕訳作成メソッド −

        /// <summary>
        /// Dequeues one item per call; a failed item is consumed and not retried.
        /// </summary>
        public BusinessEntityResult<BEInputSlip> ExecuteCreate() {

            var result = new BusinessEntityResult<BEInputSlip>();

            // キューから取得
            var inputSlipWithOpLog = this.GetInputSlipFromQueue();
            var inputSlip = inputSlipWithOpLog.InputSlip;

            // 制約判定
            result = this.SatisfiesSlipConstraints(result, inputSlip);
            // A constraint failure returns before the slip is changed and before any log entry is
            // added.
            if (result.Status == BusinessStatus.Error) {
                return result;
            }

            // 伝票の明細は空行を削除して行追加
            inputSlip.AdjustLineNumbers();

            // 是正入力の場合は、年度レベルで入力部署を丸める
            AdjustBuId(inputSlip);

            inputSlip.RecalcTaxOrgMoneyAll(this.MasterContainer);

            // 仕訳に落とし込み
            var journal = inputSlip.ConvertSlipToJournal(this.MasterContainer);

            // 仕訳処理のIBCJournalを取得（業務処理は引数の値に従う）
            var condition = new JournalCreateCondition {
                IsOutputLog  = false,
                IsNewRecord = true,
                JournalLogInfo = new JournalLogInfo { InputSlipOpLogDetailList = inputSlipWithOpLog.InputSlipOpLogDetailList },
            };
            // The condition is built per item, with IsOutputLog false, IsNewRecord true and this
            // item's own detail list.
            var partialRes = BCFactory.Instance.CreateBCJournalInternal().CreateInSupportTransaction_Internal(journal, this.MasterContainer, condition);
            if (partialRes.Status == BusinessStatus.Error) {
                result.SetErrorInfo(partialRes.ErrorCode, partialRes.ErrorMessage);
                result.Target = inputSlip;
            }
            else {

                // 戻り値用(BEInputSlip)生成
                result.Target = new BEInputSlip(partialRes.Target);

                result.Target.TaxOrgMoneyCalcedByAs = inputSlip.TaxOrgMoneyCalcedByAs;
                // SlipState is copied from the input slip as given rather than recomputed.
                result.Target.SlipState = inputSlip.SlipState;

                result.Target.ReserveId = inputSlip.ReserveId;
                result.Target.MainDrCrMode = inputSlip.MainDrCrMode;
                result.Target.PermanentId = inputSlip.PermanentId;
                result.Target.ChangeJournalNumber = inputSlip.ChangeJournalNumber;

                // ログ用に、保持しておく
                this.AppendLog(partialRes.Target, inputSlipWithOpLog.InputSlipOpLogDetailList);
            }

            return result;
        }

        /// <summary>
        /// Builds one Create entry per journal; nothing is written until OutputLog runs.
        /// </summary>
        private void AppendLog(BEJournal journal, IEnumerable<BEInputSlipOpLogDetail> inputSlipOpLogDetailList) {

            var log = new BEOperationLog();
            log.TargetEntityName = "仕訳";
            log.Type = OperationLogType.Create;
            // The header date is held as an integer, so it is converted to a date string for the
            // summary.
            var date = journal.JournalHeader.Date.ToAccSeirekiString(); //integer型（日付形式で格納）で入っているので ToAccSeirekiString で変換
            // The summary holds the converted date and the journal number, so journal 15 becomes
            // 伝票[<date> 15]を作成.
            log.Summary = string.Format("伝票[{0} {1}]を作成", date, journal.JournalHeader.Number);
            // A null detail list still yields an entry, with no details.
            if (inputSlipOpLogDetailList != null) {
                // Details are ordered by RowNumber; OrderBy is stable, so rows with equal numbers
                // keep their input order.
                foreach (var target in inputSlipOpLogDetailList.OrderBy(target => target.RowNumber)) {
                    // Null values become empty strings, so each detail stores a non-null OldValue
                    // and NewValue.
                    var oldValue = string.IsNullOrEmpty(target.OldValue) ? string.Empty : target.OldValue;
                    var newValue = string.IsNullOrEmpty(target.NewValue) ? string.Empty : target.NewValue;
                    log.Details.Add(new BEOperationLogDetail { ItemName = target.ItemName, NewValue = newValue, OldValue = oldValue, RowNo = target.RowNumber });
                }
            }
            this.m_OpLogs.Add(log);
        }

        /// <summary>
        /// Throws an invalid-operation exception rather than returning null when the queue is
        /// empty.
        /// </summary>
        private BIInputSlipWithOpLog GetInputSlipFromQueue() {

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
            methodContext.MethodCode = this.MethodCode;
            methodContext.Target = inputSlip;

            // 制約判定
            return methodContext.CheckConstraints<BusinessEntityResult<BEInputSlip>>(this.CreateConstraints());
        }

        /// <summary>
        /// Builds a new list on each call. It has no tax class constraint, so no database collation
        /// lookup is needed.
        /// </summary>
        private IEnumerable<IBusinessConstraint> CreateConstraints() {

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

            return constraints;
        }
        #endregion

        #region − 操作ログ出力 −

        /// <summary>
        /// Writes every accumulated entry in one BatchEntry call; m_OpLogs is never cleared, so a
        /// second call submits the same entries again.
        /// </summary>
        public BusinessResult OutputLog() {

            return BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(this.m_OpLogs);
        }
        #endregion
    }
}
