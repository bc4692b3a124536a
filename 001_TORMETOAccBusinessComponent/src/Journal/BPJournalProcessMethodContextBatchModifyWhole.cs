/*
 * Performs a batch modification of input slips. The constructor queues the given slips,
 * RetrieveMasters loads the master data for all of them, and each ExecuteModify call takes the
 * next slip from the queue, checks it, normalises it, converts it to a journal and saves it
 * through the internal journal component. IsCreateContinue tells the caller whether another
 * ExecuteModify call has a slip to take. LockAll locks the distinct header IDs of all targets and
 * records every result in a shared list, which UnlockAll reads to release only the locks newly
 * taken. TransactionScope commits when the wrapped function returns a non-error result and rolls
 * back otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Kmks;
using TORMETO.BaseFramework.BusinessComponent.ZeikinGroup;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.DataAccess.Constraints.List;
using TORMETO.Acc.BusinessComponent.TaxClasses;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 伝票一括登録(全体) 用の MethodContext クラスです。
    /// </summary>
    class BPJournalProcessMethodContextBatchModifyWhole :
        BCJournalMethodContextInputSlipBase,
        ICollectionMethodContext<BEInputSlip>,
        IRetrieveInputSlipHeadersMethodContext,
        ILockResultsMethodContext
    {
        /// <summary>
        /// Filled once in the constructor and drained one slip per ExecuteModify call. It is never
        /// refilled, so assigning Targets later does not change which slips get processed.
        /// </summary>
        private readonly Queue<BEInputSlip> m_InputSlipQueue;

        /// <summary>
        /// Collects every result LockAll produces, failures included. It is cleared only after a
        /// successful batch unlock, so results from several LockAll calls can build up.
        /// </summary>
        private readonly List<BIExclusiveRecordResult> m_LockResults = new List<BIExclusiveRecordResult>();

        #region ICollectionMethodContext<BEInputSlip> メンバ

        /// <summary>
        /// ターゲットの一覧を設定、取得します。 
        /// </summary>
        public List<BEInputSlip> Targets { get; set; }
        #endregion

        /// <summary>
        /// 仕訳処理用のMethodContextクラスのコンストラクタです。
        /// </summary>
        public BPJournalProcessMethodContextBatchModifyWhole(BEInputSlipResultList result, string methodCode,
            List<BEInputSlip> beInputSlipList)
            : base(result)
        {
            this.MethodCode = methodCode;
            this.Targets = beInputSlipList;
            // The queue takes the list's contents at this point, and the list order becomes the
            // processing order. A null list makes the Queue constructor throw
            // ArgumentNullException.
            this.m_InputSlipQueue = new Queue<BEInputSlip>(this.Targets);
        }

        /// <summary>
        /// 未処理のターゲットが残っているかどうかを取得します。
        /// </summary>
        public bool IsCreateContinue
        {
            // An empty target list makes this false from the start.
            get { return (this.m_InputSlipQueue.Count > 0); }
        }

        /// <summary>
        /// データベースからマスタ情報を取得します。
        /// </summary>
        public bool RetrieveMasters()
        {
            // The checks short-circuit, so the first retrieval that returns false skips all later
            // ones and the method returns false. Kmk, Hojo and tax class masters are looked up
            // from every target, so all slips see the same MasterContainer before any is
            // processed.
            if (!this.RetrieveXComp() ||
                !this.RetrieveAreaUser() ||
                !this.RetrieveLogOnAreaUser(true) ||
                !this.RetrieveKmk(this.Targets) ||
                !this.RetrieveHojo(this.Targets) ||
                !this.RetrieveTaxClass(this.Targets) ||
                !this.RetrieveZeiAndShokuchi(RetrieveKmkType.Shokuchi) ||
                !this.RetrieveCFFundTradeKmk() ||
                !this.RetrieveFNFundTradeKmk() ||
                !this.RetrieveCommonBu() ||
                !this.RetrieveMasterLocks())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 一時保存用伝票から修正制約を満たさないIDを取得する 
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // These checks cover the whole batch (the begin-lock check and the deleted-slips
            // check). The per-slip checks run separately in SatisfiesSlipConstraints.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();
            // 伝票排他ロックチェック
            constraints.Add(new ConstraintInputSlipBeginAllLock<BEInputSlip>());
            constraints.Add(new ConstraintDeletedSlips(true));
            return this.CheckConstraints<TResult>(constraints);
        }

        #region IRetrieveInputSlipHeadersMethodContext メンバ

        public IEnumerable<BEInputSlipHeader> InputSlipHeaders { get; private set; }

        #endregion

        /// <summary>
        /// 修正を実行します.
        /// </summary>
        /// <returns></returns>
		public BusinessEntityResult<BEInputSlip> ExecuteModify()
        {
            var result = new BusinessEntityResult<BEInputSlip>();
            // The slip is dequeued before any check, so a slip that fails its constraints is still
            // consumed and the next call moves on. Calling this with an empty queue throws, so
            // callers should test IsCreateContinue first.
            var inputSlip = this.GetInputSlipFromQueue();

            result = this.SatisfiesSlipConstraints(result, inputSlip);
            if (result.Status == BusinessStatus.Error)
            {
                // A slip that fails its checks is neither adjusted nor saved.
                return result;
            }
            inputSlip.AdjustLineNumbers();

            // 入力伝票の部門IDとログオンユーザーの部門IDが異なる場合、入力伝票の部門IDをログオンユーザーの部門IDにする
            this.AdjustBuId(inputSlip);

            // 税抜金額及び、表示用再集計金額を再計算する
            inputSlip.RecalcTaxOrgMoneyAll(this.MasterContainer);

            // 一時保存用伝票を起票用伝票に変換
            BEJournal beJournal = inputSlip.ConvertSlipToJournal(this.MasterContainer);

            // 登録
            var journalResult = BCFactory.Instance.CreateBCJournalInternal().ModifyTransactionSupported_Internal(
                        beJournal,
                        this.MasterContainer,
                        null,
                        true);
			
            //登録したら、返す箇所。
            if (journalResult.Status == BusinessStatus.Error)
            {
                // On a save failure, the error code and message are copied over and Target keeps
                // the submitted slip, so the caller can tell which slip failed.
                result.SetErrorInfo(journalResult.ErrorCode, journalResult.ErrorMessage);
                result.Target = inputSlip;
            }
            else
            {
               // On success, Target is rebuilt from the saved journal. The listed fields are then
               // copied back from the submitted slip, and SlipState is derived from the saved
               // header and the logon user.
               result.Target = new BEInputSlip(journalResult.Target);
               result.Target.TaxOrgMoneyCalcedByAs = inputSlip.TaxOrgMoneyCalcedByAs;
               result.Target.SlipState = this.GetSlipState(inputSlip, journalResult.Target.JournalHeader, this.LogOnAreaUser, false);
               result.Target.ReserveId = inputSlip.ReserveId;
               result.Target.MainDrCrMode = inputSlip.MainDrCrMode;
               result.Target.PermanentId = inputSlip.PermanentId;
                result.Target.ChangeJournalNumber = inputSlip.ChangeJournalNumber;
            }

            return result;
        }


        #region ヘルパーメソッド

        /// <summary>
        /// 登録用仕訳伝票リストから、伝票を 1 件取得します。
        /// </summary>
        /// <returns>登録用仕訳伝票</returns>
        private BEInputSlip GetInputSlipFromQueue()
        {
            if (this.m_InputSlipQueue == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
            }

            // ターゲットのキューから取り出し
            if (this.m_InputSlipQueue.Count > 0)
            {
                return this.m_InputSlipQueue.Dequeue();
            }

            // The same exception as for a missing queue is thrown when no slip remains.
            throw AccExceptionFactory.CreateInvalidOperationException("m_InputSlipQueue");
        }

        /// <summary>
        /// 伝票制約チェックを行います。
        /// </summary>
        /// <param name="result">各登録メソッドの結果変数</param>
        /// <param name="inputSlip">仕訳伝票情報</param>
        private BusinessEntityResult<BEInputSlip> SatisfiesSlipConstraints(BusinessEntityResult<BEInputSlip> result, BEInputSlip inputSlip)
        {
            // The per-slip checks run through a create context that shares this context's
            // MasterContainer and MethodCode, so they see the masters loaded by RetrieveMasters.
            BCJournalMethodContextInputSlipCreate data = new BCJournalMethodContextInputSlipCreate(result, this.MasterContainer);
            data.MethodCode = this.MethodCode;
            data.Target = inputSlip;

            // 制約オブジェクト生成
            List<IBusinessConstraint> constraint = new List<IBusinessConstraint>();

            // If the collation lookup does not complete, the enum's default value is passed to
            // ConstraintTaxClass instead.
            DatabaseCollationType collation = default(DatabaseCollationType);
            BusinessResult<DatabaseCollationType> businessResult =
                BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(BPContext.DatabaseName);
            if (businessResult.Status == BusinessStatus.Completed) {
                collation = businessResult.BusinessValue;
            }

            constraint.Add(new ExceptionConstraintNotNull());
            constraint.Add(new ExceptionConstraintSpec());
            constraint.Add(new Constraints.Journal.ExceptionConstraintInputProgramClassForSlip());
            constraint.Add(new Constraints.Journal.ExceptionConstraintJournalClass());
            constraint.Add(new Constraints.Journal.ExceptionConstraintSetInputModuleName());
            constraint.Add(new Constraints.Journal.ExceptionConstraintNotSetInputModuleName());
            constraint.Add(new Constraints.Journal.ExceptionConstraintReservedInputModuleName());
            constraint.Add(new Constraints.Journal.ExceptionConstraintNoJournalData());
            constraint.Add(new Constraints.Journal.ExceptionConstraintTooJournalData());
            constraint.Add(new Constraints.Journal.ExceptionConstraintNotSameSummary());
            constraint.Add(new Constraints.Journal.ExceptionConstraintInputMoneyRange());
            // The tax-class constraint also receives the company's default account attribute
            // pattern from XComp, so RetrieveXComp must have succeeded before this runs.
            constraint.Add(new Constraints.Journal.ConstraintTaxClass(collation,this.XComp.Comp.DefaultKmkAttributePattern));

            // リターン
            return data.CheckConstraints<BusinessEntityResult<BEInputSlip>>(constraint);
        }

        /// <summary>
        /// 伝票ヘッダ一覧を取得する
        /// </summary>
        /// <param name="ids"></param>
        /// <returns>true:取得成功、false:取得失敗orデータなし</returns>
        public bool RetrieveHeaders(IEnumerable<int> ids)
        {
            // The headers are cached: once set, later calls return true without a query, even when
            // given different ids.
            if (this.InputSlipHeaders != null)
            {
                return true;
            }

            // 検索条件作成
            BEInputSlipCondition condition = new BEInputSlipCondition()
            {
                JournalHeaderIdCollection = new List<int>(ids),
                JournalHeaderIdOperator = WhereQueryOperator.In,

                // 有効データ
                InputModuleNameOperator = WhereQueryOperator.Equal,
                StateOperator = WhereQueryOperator.Equal,
            };

            // 対象伝票の伝票ヘッダ情報を取得（検索パラメータ使用のため、伝票ヘッダ情報取得部分含めてBIでメソッドを定義することはしない）
            var headerResult = new BCJournal().FindHeader(condition);
            // Any status other than Error stores headerResult.Target and returns true.
            if (headerResult.Status == BusinessStatus.Error)
            {
                return false;
            }

            this.InputSlipHeaders = headerResult.Target;
            return true;
        }

        /// <summary>
        /// 全ての伝票のロックを行います。
        /// </summary>
        /// <returns>ロック結果クラス</returns>
        public BIExclusiveRecordResult LockAll()
        {
            // Distinct ensures a header shared by several targets is locked only once. Locks are
            // requested in target order.
            var inputSlipIds = this.Targets.Select(target => target.InputSlipHeader.Id).Distinct();
            foreach(var inputSlipId in inputSlipIds)
            {
                var result = BCCommonFactory
                    .Instance
                    .CreateBCExclusiveRecord()
                    .Lock(new BEExclusiveRecord("JournalHeader", inputSlipId));
                this.m_LockResults.Add(result);

                // Locking stops at the first error or unlocked result and returns it. Earlier
                // successful locks stay recorded in m_LockResults, so UnlockAll must still be
                // called to release them.
                if ((result.Status == BusinessStatus.Error) ||
                    !result.IsLocked)
                {
                    return result;
                }
            }
            // On full success, the locked records from every entry in m_LockResults are returned,
            // including any left over from an earlier call that UnlockAll did not clear.
            return new BIExclusiveRecordResult()
                {
                    LockedRecords = this.m_LockResults.ConvertAll(target => target.LockedRecord),
                };
        }

        /// <summary>
        /// 取得した伝票のロックを解除します。
        /// </summary>
        /// <returns>処理結果</returns>
        public BusinessResult UnlockAll()
        {
            // Only completed, actually locked, non-repeated locks are released. Repeated locks are
            // left in place.
            var lockedResults = (from target in this.m_LockResults
                                where
                                    (target.Status == BusinessStatus.Completed) &&
                                    (target.IsLocked) &&
                                    (!(target.IsRepeatedLock))
                                select target.LockedRecord).ToList();
            if (lockedResults.Count == 0)
            {
                // When there is nothing to release, a fresh result is returned and the list is
                // left untouched.
                return new BusinessResult();
            }

            var unlockResult = BCCommonFactory
                .Instance
                .CreateBCExclusiveRecord()
                .BatchUnlock(lockedResults);

            if (unlockResult.Status == BusinessStatus.Completed)
            {
                // The list is cleared only on success, so after a failed unlock the same records
                // can be tried again.
                this.m_LockResults.Clear();
            }
            return unlockResult;
        }


        /// <summary>
        /// トランザクション内で処理を実行します。
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="func"></param>
        /// <returns></returns>
        public TResult TransactionScope<TResult>(Func<TResult> func) where TResult : BusinessResult
        {
            // isCommit becomes true only after func returns a non-error result. An error status,
            // an exception from func, or a null result (whose Status access throws) all lead to
            // rollback in the finally block.
            BPContext.BeginTransaction();
            bool isCommit = false;
            TResult result = null;

            try
            {
                result = func();

                if (result.Status == BusinessStatus.Error)
                {
                    // Returning here still runs the finally block, which rolls back because
                    // isCommit is still false.
                    return result;
                }
                else
                {
                    isCommit = true;
                }
            }
            finally
            {
                if (isCommit)
                {
                    BPContext.CommitTransaction();
                }
                else
                {
                    BPContext.RollbackTransaction();
                }
            }
            return result;
        }
        #endregion
    }
}
