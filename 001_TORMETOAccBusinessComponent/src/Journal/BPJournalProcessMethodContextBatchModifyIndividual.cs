/*
 * Modifies a batch of input slips, one slip per ExecuteModify call. The constructor copies the
 * slips into a FIFO queue, and each ExecuteModify dequeues the next slip and validates it with a
 * separate create context and a fixed constraint list. It then recalculates the slip, converts it
 * to a journal, passes it to the internal journal component and maps the stored journal back to an
 * input slip. IsCreateContinue stays true until ExecuteModify has been called once for each queued
 * slip; a further call throws an invalid-operation exception. RetrieveMasters runs a chain of
 * base-class retrieval steps and stops at the first that fails.
 */
using System.Collections.Generic;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    internal class BPJournalProcessMethodContextBatchModifyIndividual : BCJournalMethodContextInputSlipBase, ICollectionMethodContext<BEInputSlip>
    {
        /// <summary>
        /// 修正対象の仕訳FIFOキューを取得・設定する。
        /// </summary>
        private readonly Queue<BEInputSlip> m_InputSlipQueue;

        /// <summary>
        /// 個別トランザクション方式(in, out, ref)修正対象の仕訳リストを取得・設定する。
        /// </summary>
        public List<BEInputSlip> Targets
        { get; set; }

        /// <summary>
        /// 次の仕訳の取得を行うかの取得及び設定を行います。
        /// true:仕訳を取得する false:仕訳を取得しない
        /// </summary>
        public bool IsCreateContinue
        {
            get { return this.m_InputSlipQueue.Count > 0; }
        }

        public BPJournalProcessMethodContextBatchModifyIndividual(BEInputSlipResultList result, string methodCode, List<BEInputSlip> beInputSlipList)
            : base(result)
        {
            this.MethodCode = methodCode;

            this.Targets = beInputSlipList;
            // new Queue<T>(collection) copies the elements at construction, so later changes to
            // the Targets list do not change what ExecuteModify processes; a null list makes this
            // constructor throw.
            this.m_InputSlipQueue = new Queue<BEInputSlip>(this.Targets);
        }

        /// <summary>
        /// 各マスタ引当用のデータを取得する。
        /// </summary>
        /// <returns>falseならdatabaseErrorInfoに格納されたデータベースエラーが発生。</returns>
        public bool RetrieveMasters()
        {
            // Each step returns false on failure and the chain stops at the first one. The master
            // locks are taken last, only after every other retrieval has succeeded.
            if (!this.RetrieveXComp()) return false;

            //authData
            if (!this.RetrieveAreaUser()) return false;
            if (!this.RetrieveLogOnAreaUser(true)) return false;

            //科目、補助、税区分
            if (!this.RetrieveKmk(Targets)) return false;
            if (!this.RetrieveHojo(Targets)) return false;
            if (!this.RetrieveTaxClass(Targets)) return false;

            if (!this.RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi)) return false;

            //資金管理科目
            if (!this.RetrieveCFFundTradeKmk()) return false;
            if (!this.RetrieveFNFundTradeKmk()) return false;

            //共通部門
            if (!this.RetrieveCommonBu()) return false;

            if (!RetrieveMasterLocks()) return false;             // マスタロック

            return true;
        }

        /// <summary>
        /// 指定された処理メソッドの制約条件に対し、エラーチェックを行います。
        /// エラー検出時には、適切なエラー情報を含んだExceptionを送出します。
        /// </summary>
        /// <typeparam name="TResult">処理メソッドの戻り値型。通常は、ResultBase型を継承した型</typeparam>
        /// <returns>制約条件を満たしているかの結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // No checks happen here: the current BusinessResult is returned as is, cast through
            // object so the generic conversion to TResult compiles. Per-slip constraints run in
            // ExecuteModify instead.
            return (TResult)(object)this.BusinessResult;
        }

        /// <summary>
        /// 仕訳修正処理を行います。
        /// 仕訳に値が設定されていない場合、"501"エラーを返す。
        /// 返り値に設定されているBEJournal.Targetはnull出ない可能性がある。
        /// </summary>
        /// <returns>処理結果</returns>
        public BusinessEntityResult<BEInputSlip> ExecuteModify()
        {
            BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

            // キューから仕訳取得
            BEInputSlip slip = this.GetInputSlipFromQueue();

            // 仕訳制約チェック
            result = this.SatisfiesSlipConstraints(result, slip);
            // A constraint error returns at once, before line renumbering or tax recalculation
            // changes the slip.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Validation OK
            slip.AdjustLineNumbers();  // 必要かつ問題ないと判断

            // 事業所ID
            this.AdjustBuId(slip);

            // 消費税計算処理
            slip.RecalcTaxOrgMoneyAll(this.MasterContainer);

            BEJournal journal = slip.ConvertSlipToJournal(this.MasterContainer);
            BusinessEntityResult<BEJournal> internalResult = BCFactory.Instance.CreateBCJournalInternal().ModifyTransactionNew_Internal(journal, this.MasterContainer, null);

            // On failure the error is copied and Target is set to the slip as submitted (already
            // adjusted and recalculated above), so the caller can see which slip failed.
            if (internalResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(internalResult.ErrorCode, internalResult.ErrorMessage);
                result.Target = slip;
                return result;
            }

            // The result is rebuilt from the stored journal, and the fields set below are copied
            // from the submitted slip. SlipState is computed by GetSlipState from that slip, the
            // stored header and the log-on user.
            result.Target = new BEInputSlip(internalResult.Target);

            //消費税計算方法を再設定、無いとXMLが正しく取れない。
            result.Target.TaxOrgMoneyCalcedByAs = slip.TaxOrgMoneyCalcedByAs;

            //仕訳状態の処理
            result.Target.SlipState = GetSlipState(slip, internalResult.Target.JournalHeader, this.LogOnAreaUser, false);

            // 予約仕訳以外
            result.Target.ReserveId = slip.ReserveId;

            //主貸借区分
            result.Target.MainDrCrMode = slip.MainDrCrMode;

            //固定資産消し込み
            result.Target.PermanentId = slip.PermanentId;

            result.Target.ChangeJournalNumber = slip.ChangeJournalNumber;

            return result;
        }

        private BEInputSlip GetInputSlipFromQueue()
        {
            // The queue is readonly and set in the constructor; both a null and an empty queue
            // raise InvalidOperationException, so calling ExecuteModify after IsCreateContinue has
            // turned false throws.
            if (null == this.m_InputSlipQueue)
            {
                // !! パラメータチェックはここで必ず行う
				throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
            }

            if (this.m_InputSlipQueue.Count > 0)
            {
                return this.m_InputSlipQueue.Dequeue();       // キューから取得
            }

            throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
        }

        /// <summary>
        /// 問題が無ければresultを返却し、問題が合った場合は、エラーメッセージを設定し、resultを返却。
        /// </summary>
        /// <param name="result"></param>
        /// <param name="inputSlip"></param>
        /// <returns></returns>
        private BusinessEntityResult<BEInputSlip> SatisfiesSlipConstraints(BusinessEntityResult<BEInputSlip> result, BEInputSlip inputSlip)
        {
            // A separate create context validates the single slip with the same method code and
            // master container; it is given this result object, and the result it returns carries
            // any constraint error.
            var internalContext = new BCJournalMethodContextInputSlipCreate(result, this.MasterContainer)
            {
                MethodCode = this.MethodCode,
                Target = inputSlip
            };

            List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();

            // 科目分類
            DatabaseCollationType databaseCollation = DatabaseCollationType.Unknown;
            // If the collation lookup fails, Unknown is passed to the tax class constraint
            // rather than aborting the check.
            var retrieve = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(this.BPContext.DatabaseName);
            if (retrieve.Status == BusinessStatus.Completed)
            {
                databaseCollation = retrieve.BusinessValue;
            }

            constraintList.Add(new ExceptionConstraintNotNull());
            constraintList.Add(new ExceptionConstraintSpec());
            constraintList.Add(new ExceptionConstraintInputProgramClassForSlip());
            constraintList.Add(new ExceptionConstraintJournalClass());
            constraintList.Add(new ExceptionConstraintSetInputModuleName());
            constraintList.Add(new ExceptionConstraintNotSetInputModuleName());
            constraintList.Add(new ExceptionConstraintReservedInputModuleName());
            constraintList.Add(new ExceptionConstraintNoJournalData());
            constraintList.Add(new ExceptionConstraintTooJournalData());
            constraintList.Add(new ExceptionConstraintNotSameSummary());
            constraintList.Add(new ExceptionConstraintInputMoneyRange());
            // The tax class check takes the collation found above, or Unknown, and the company's
            // default attribute pattern from XComp.
            constraintList.Add(new ConstraintTaxClass(databaseCollation, this.XComp.Comp.DefaultKmkAttributePattern));

            return internalContext.CheckConstraints<BusinessEntityResult<BEInputSlip>>(constraintList);
        }
    }
}
