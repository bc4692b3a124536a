/*
 * Creates a batch of input slips one slip per call, each through its own create call, after
 * optional per-slip constraint checks. The public constructor copies the slip list into a queue,
 * and RetrieveMasters loads masters for every slip up front. Each ExecuteCreate then dequeues one
 * slip, checks it, adjusts it, recalculates tax, converts it to a journal and creates it. It
 * stores the outcome in m_PrevResult, which IsCreateContinue reads to tell whether another call
 * should follow. Subclasses decide whether the per-slip checks run and which constraints they use,
 * while SatisfiesConstraints applies approval checks unless the approval rank is None.
 */
using System.Collections.Generic;
using TORMETO.Acc;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessEntity;
using TORMETO.Services;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// Shared base for the batch and API variants. It holds the queue and the last result that tie
    /// successive ExecuteCreate calls together; the queue is filled only in the public constructor,
    /// so one instance serves one batch.
    /// </summary>
    internal abstract class BPJournalProcessMethodContextBatchCreateEachTransactionBase : BCJournalMethodContextInputSlipBase, ICollectionMethodContext<BEInputSlip>
    {
        /// <summary>
        /// Filled once from Targets and drained by GetInputSlipFromQueue. Targets itself is a
        /// separate list left unchanged, so code reading Targets still sees every slip after some
        /// have been processed.
        /// </summary>
        Queue<BEInputSlip> m_InputSlipQueue;

        /// <summary>
        /// When true, an error on one slip does not stop IsCreateContinue from allowing the next
        /// slip.
        /// </summary>
        bool m_ContinueInError;

        /// <summary>
        /// Outcome of the most recent ExecuteCreate, set on every return path including the early
        /// constraint-error return. It is null before the first call, which IsCreateContinue treats
        /// as no error.
        /// </summary>
        BusinessResult m_PrevResult;
        /// <summary>
        /// When None, SatisfiesConstraints skips all approval checks.
        /// </summary>
        ApprovalRank m_ApprovalRank;
        /// <summary>
        /// すべての制約チェックを行うならture.<br/>
        /// 日付範囲チェックと会計年度内チェック、締め処理の制約チェックのみ行うならfalse
        /// </summary>
        public abstract bool NeedsAllConstraintCheck { get; }
        /// <summary>
        /// Supplies the constraints that SatisfiesSlipConstraints runs against one slip. It is
        /// called once per ExecuteCreate, so anything it computes is recomputed for every slip.
        /// </summary>
        protected abstract IEnumerable<IBusinessConstraint> CreateConstraints();
        
        /// <summary>
        /// Queueに仕訳データがあり、かつ（直前の処理が正常終了か、「エラーがあっても処理を継続する」が指定されている場合）はtrue
        /// </summary>
        public bool IsCreateContinue
        {
            get
            {
                if (m_InputSlipQueue.Count == 0)
                {
                    return false;
                }

                // Example: three slips with continueInError false. If the second call ends in
                // Error, one slip is still queued but this returns false, so the third slip is not
                // processed. With continueInError true it returns true and the third slip is
                // tried.
                return m_PrevResult == null || m_PrevResult.Status != BusinessStatus.Error || m_ContinueInError;
            }
        }

        /// <summary>
        /// 入力処理対象となるEntityのリスト
        /// </summary>
        public List<BEInputSlip> Targets { get; set; }

        // 一括入力でのコンストラクタ
        public BPJournalProcessMethodContextBatchCreateEachTransactionBase(BEInputSlipResultList result, string methodCode, List<BEInputSlip> beInputSlipList, ApprovalRank approvalRank, bool continueInError)
            : base(result)
        {
            this.MethodCode = methodCode;
            this.Targets = beInputSlipList;
            this.m_ContinueInError = continueInError;
            this.m_ApprovalRank = approvalRank;
            // The queue holds the same slip objects in list order, so slips are created in the
            // order the caller gave them.
            this.m_InputSlipQueue = new Queue<BEInputSlip>(this.Targets);
        }

        /// <summary>
        /// SatisfiesConstraints() 用のコンストラクタ
        /// </summary>
        private BPJournalProcessMethodContextBatchCreateEachTransactionBase(BusinessEntityResult<BEInputSlip> result, JournalMasterContainer masterContainer, BEInputSlip inputSlip)
            : base(result, masterContainer)
        {
            this.Target = inputSlip;
        }

        /// <summary>
        /// Entityが登録されるマスター情報をメソッドで利用可能な状態にする
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMasters()
        {
            // Runs the loaders in this fixed order and stops at the first one that fails,
            // returning false with the remaining masters not loaded. The Kmk, Hojo and TaxClass
            // loaders take the whole Targets list, so masters for every slip in the batch are
            // loaded before any slip is created.
            if (!RetrieveXComp() ||
                !RetrieveAreaUser() ||
                !RetrieveLogOnAreaUser(true) ||
                !RetrieveKmk(Targets) ||
                !RetrieveHojo(Targets) ||
                !RetrieveTaxClass(Targets) ||
                !RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi) ||
                !RetrieveCFFundTradeKmk() ||
                !RetrieveFNFundTradeKmk() ||
                !RetrieveCommonBu() ||
                !RetrieveMasterLocks()
                )
            {
                return false;
            }

            return true;
        }

        public BusinessEntityResult<BEInputSlip> ExecuteCreate(JournalCreateCondition journalCreateCondition)
        {
            // A fresh result for each slip, so one slip's errors do not carry into the next call.
            var result = new BusinessEntityResult<BEInputSlip>();

            // 次に作成する入力データを取得
            var inputSlip = GetInputSlipFromQueue();

            // 各仕訳データに対し、個別トランザクションで入力処理を実行
            // エラーの場合はSetErrorInfo()、正常終了の場合は正常終了したBEInputSlipをresult.Targetに設定

            // 入力対象となる仕訳データの制約チェック
            if (this.NeedsAllConstraintCheck)
            {
                // On Error the slip is neither adjusted nor created. m_PrevResult is still set
                // before returning, so IsCreateContinue sees the failure.
                result = this.SatisfiesSlipConstraints(result, inputSlip);
                if (result.Status == BusinessStatus.Error)
                {
                    m_PrevResult = result;
                    return result;
                }
            }
            // 行番号調整
            inputSlip.AdjustLineNumbers();
            // Line numbers and BuId are adjusted and tax is recalculated before
            // ConvertSlipToJournal, so the journal built from the slip carries the adjusted
            // values.
            AdjustBuId(inputSlip);

            //消費税計算情報を再計算
            inputSlip.RecalcTaxOrgMoneyAll(this.MasterContainer);

            // 入力対象データ
            var beJournal = inputSlip.ConvertSlipToJournal(this.MasterContainer);

            // 仕訳データ作成
            var createResult = BCFactory.Instance.CreateBCJournalInternal()
                .CreateInNewTransaction_Internal(beJournal, this.MasterContainer, journalCreateCondition);

            // A create failure is copied into the result with the original input slip as Target,
            // so the caller can see which slip failed.
            if (createResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(createResult.ErrorCode, createResult.ErrorMessage);
                result.Target = inputSlip;
            }
            else
            {
                // 仕訳伝票データに入れ替え
                result.Target = new BEInputSlip(createResult.Target);
                // The returned slip is rebuilt from the created journal. These input-side values
                // are then copied from the original slip so the result keeps them alongside the
                // saved data.
                result.Target.TaxOrgMoneyCalcedByAs = inputSlip.TaxOrgMoneyCalcedByAs;

                // 仕訳の状態を入れる
                result.Target.SlipState = GetSlipState(inputSlip, createResult.Target.JournalHeader, this.LogOnAreaUser, false);

                result.Target.ReserveId = inputSlip.ReserveId;
                result.Target.MainDrCrMode = inputSlip.MainDrCrMode;
                result.Target.PermanentId = inputSlip.PermanentId;
                result.Target.ChangeJournalNumber = inputSlip.ChangeJournalNumber;
            }
            m_PrevResult = result;
            return result;
        }

        private BEInputSlip GetInputSlipFromQueue()
        {
            // Throws when the queue is absent or empty. IsCreateContinue returns false on an empty
            // queue, so checking it before each ExecuteCreate avoids this exception.
            if (this.m_InputSlipQueue == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
            }
            else if (this.m_InputSlipQueue.Count > 0)
            {
                return this.m_InputSlipQueue.Dequeue();
            }
            else
            {
                throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
            }
        }
        public override TResult SatisfiesConstraints<TResult>()
        {
            // With no approval rank, the current BusinessResult is returned unchanged and no
            // approval constraint runs.
            if (this.m_ApprovalRank == ApprovalRank.None)
            {
                return (TResult)(object)this.BusinessResult;
            }

            IBusinessConstraint[] approvalConstraints = new IBusinessConstraint[]
            {
                new ConstraintApprovalRightForCreate(MasterContainer.InputUser.Id),     // 自分が承認者に指定されているか
                new ConstraintSelfApprovalForCreate(),                                  // 自分の入力した仕訳を承認しているか
                new ConstraintApprovalRankCompareForCreate(MasterContainer.InputUser.Id, m_ApprovalRank), // ユーザ所属部門で入力可能な職階かどうか
            };

            // The three approval constraints run through this context's own CheckConstraints, so
            // their errors land in this context's result rather than in a per-slip result.
            return this.CheckConstraints<TResult>(approvalConstraints);
        }

        private BusinessEntityResult<BEInputSlip> SatisfiesSlipConstraints(BusinessEntityResult<BEInputSlip> result, BEInputSlip inputSlip)
        {
            // A separate create context shares the per-slip result and MasterContainer, so
            // constraint errors are recorded for this slip only and not in the batch result.
            var constraintChecker = new BCJournalMethodContextInputSlipCreate(result, this.MasterContainer)
            {
                MethodCode = this.MethodCode,
                Target = inputSlip
            };

            return constraintChecker.CheckConstraints<BusinessEntityResult<BEInputSlip>>(CreateConstraints());
        }
    }

    /// <summary>
    /// 仕訳一括入力処理用のBPMethodContext
    /// 仕訳データの制約チェック等を行う
    /// </summary>
    internal class BPJournalProcessMethodContextBatchCreateEachTransaction : BPJournalProcessMethodContextBatchCreateEachTransactionBase
    {
        /// <summary>
        /// 仕訳データの制約チェックを全て無視する。
        /// </summary>
        private bool IsIgnoreSlipConstraints { get; }

        /// <summary>
        /// 事前チェック
        /// 仕訳伝票データによる日付範囲制約、会計年度制約、締め処理制約以外の制約チェックを行ってよいかどうか
        /// </summary>
        public override bool NeedsAllConstraintCheck
        {
            get
            {
                // All slip constraints are skipped when the ignore flag is set or when ProgramId
                // equals any of the three listed values. ExecuteCreate then goes straight to
                // adjustment and creation.
                return !this.IsIgnoreSlipConstraints
                    && (this.ProgramId != "AFB0")
                    && (this.ProgramId != "AFF0")
                    && (this.ProgramId != "AutoReg");
            }
        }

        public BPJournalProcessMethodContextBatchCreateEachTransaction(
            BEInputSlipResultList result,
            string methodCode,
            List<BEInputSlip> beInputSlipList,
            ApprovalRank approvalRank,
            bool continueInError,
            bool isIgnoreSlipConstraints)
            : base(
                result,
                methodCode,
                beInputSlipList,
                approvalRank,
                continueInError)
        {
            this.IsIgnoreSlipConstraints = isIgnoreSlipConstraints;
        }

        /// <summary>
        /// 仕訳伝票データによる日付範囲制約、会計年度制約、締め処理制約以外の制約チェック
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> CreateConstraints()
        {
            // These ten entries match the start of the API variant's list; the API variant adds a
            // money-range check and a tax-class check after them.
            var constraints = new List<IBusinessConstraint>
            {
                // NotNullチェックを外部仕様チェックよりも先にする
                new ExceptionConstraintNotNull(),

                new ExceptionConstraintSpec(),
                new ExceptionConstraintInputProgramClassForSlip(), 
                new ExceptionConstraintJournalClass(),
                new ExceptionConstraintSetInputModuleName(),
                new ExceptionConstraintNotSetInputModuleName(),
                new ExceptionConstraintReservedInputModuleName(),
                new ExceptionConstraintNoJournalData(),
                new ExceptionConstraintTooJournalData(),
                new ExceptionConstraintNotSameSummary(),
            };
            return constraints;
        }
    }

    /// <summary>
    /// API用のBPMethodContextです。
    /// </summary>
    internal class BPJournalProcessMethodContextBatchCreateEachTransactionApi : BPJournalProcessMethodContextBatchCreateEachTransactionBase
    {
        public BPJournalProcessMethodContextBatchCreateEachTransactionApi(
            BEInputSlipResultList result,
            string methodCode,
            List<BEInputSlip> beInputSlipList,
            ApprovalRank approvalRank,
            bool continueInError)
            : base(
                result,
                methodCode,
                beInputSlipList,
                approvalRank,
                continueInError)
        {
        }

        /// <summary>
        /// API用の仕訳の制約チェック
        /// </summary>
        public override bool NeedsAllConstraintCheck => true;

        protected override IEnumerable<IBusinessConstraint> CreateConstraints()
        {
            var constraints = new List<IBusinessConstraint>();

            // 会社データベースの照合順序の取得
            DatabaseCollationType collationType = DatabaseCollationType.Unknown;
            // This lookup runs each time the constraints are built, which is once per slip. On any
            // status other than Completed, collationType stays Unknown and ConstraintTaxClass is
            // still added with that value.
            BusinessResult<DatabaseCollationType> databaseCollationResult = BCCommonFactory.Instance
                .CreateBCDatabaseManager().GetDatabaseCollation(this.BPContext.DatabaseName);

            if (databaseCollationResult.Status == BusinessStatus.Completed)
            {
                collationType = databaseCollationResult.BusinessValue;
            }

            constraints.Add(new ExceptionConstraintNotNull());                      // NotNullチェックを外部仕様チェックよりも先にする
            constraints.Add(new ExceptionConstraintSpec());
            constraints.Add(new ExceptionConstraintInputProgramClassForSlip());
            constraints.Add(new ExceptionConstraintJournalClass());
            constraints.Add(new ExceptionConstraintSetInputModuleName());
            constraints.Add(new ExceptionConstraintNotSetInputModuleName());
            constraints.Add(new ExceptionConstraintReservedInputModuleName());
            constraints.Add(new ExceptionConstraintNoJournalData());
            constraints.Add(new ExceptionConstraintTooJournalData());
            constraints.Add(new ExceptionConstraintNotSameSummary());
            constraints.Add(new ExceptionConstraintInputMoneyRange());              // 金額指定可能範囲
            // Reads XComp, which RetrieveMasters loads first in its chain.
            constraints.Add(new ConstraintTaxClass(collationType, this.XComp.Comp.DefaultKmkAttributePattern));

            return constraints;
        }
    }
}
