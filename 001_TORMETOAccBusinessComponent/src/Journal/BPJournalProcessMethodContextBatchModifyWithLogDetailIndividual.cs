/*
 * Modifies a batch of input slips one per call, where each queued item also carries an operation
 * log detail list that goes to the internal journal component together with the journal. The
 * constructor pulls the slips out into Targets for master retrieval, registers a progress record,
 * and queues the slip-with-log items in order. Reading IsCreateContinue first writes the current
 * percentage, and if the stored progress status is no longer Executing it returns false even while
 * items remain. When ProgressManageInfo does not require management, UpdateProgress and
 * EraseProgress leave the progress store alone and HasCanceled returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    internal class BPJournalProcessMethodContextBatchModifyWithLogDetailIndividual : BCJournalMethodContextInputSlipBase, ICollectionMethodContext<BEInputSlip>
    {
        /// <summary>
        /// 個別トランザクション方式(in, out, ref)修正対象の仕訳操作ログリストを取得・設定する。
        /// </summary>
        private readonly Queue<BIInputSlipWithOpLog> m_InputSlipQueue;
        /// <summary>
        /// Progress record created by InitializeProgress only when management is required, and
        /// replaced by the stored copy on each update.
        /// </summary>
        private BEProgress m_Progress;

        /// <summary>
        /// 個別トランザクション方式(in, out, ref)修正対象の仕訳リストを取得・設定する。
        /// </summary>
        public List<BEInputSlip> Targets { get; set; }

        public const string ProgressDetail = "実行中です...";
        public const int ProgressMaxPercentage = 100;

        /// <summary>
        /// 次の仕訳の取得を行うかの取得及び設定を行います。
        /// true:仕訳を取得する false:仕訳を取得しない
        /// </summary>
        public bool IsCreateContinue
        {
            // Count is the 1-based position of the next item: with 4 slips and 4 still queued it
            // is 1, giving 25%; once all are dequeued it is 5, which GetProgressPercentage caps at
            // 100. Each read calls UpdateProgress, so reading this property has a side effect.
            get 
            {
                // 進捗状況更新失敗の場合は処理中断
                if(!UpdateProgress(Targets.Count - this.m_InputSlipQueue.Count + 1, Targets.Count))
                {
                    return false;
                }
                return this.m_InputSlipQueue.Count > 0;
            }
        }

        /// <summary>
        /// 進捗状況管理情報を取得する。
        /// </summary>
        private ProgressManageInfo ProgressManageInfo { get; }
        
        public BPJournalProcessMethodContextBatchModifyWithLogDetailIndividual(BEInputSlipResultList result, string methodCode, List<BIInputSlipWithOpLog> inputSlipWithOpLogList, ProgressManageInfo progressManageInfo)
            : base(result)
        {
            this.MethodCode = methodCode;
            // 解析対象は仕訳リスト
            this.Targets = (from target in inputSlipWithOpLogList select target.InputSlip).ToList();
            
            //進捗状況の取得
            this.ProgressManageInfo = progressManageInfo;
            // ProgressManageInfo must be assigned before this call, since InitializeProgress reads
            // it.
            this.InitializeProgress();

            // The queue holds the same items as the list Targets was built from, so their counts
            // match at the start, which the position arithmetic in IsCreateContinue relies on.
            this.m_InputSlipQueue = new Queue<BIInputSlipWithOpLog>(inputSlipWithOpLogList);
        }

        /// <summary>
        /// 指定された処理メソッドの制約条件に対し、エラーチェックを行います。
        /// エラー検出時には、適切なエラー情報を含んだExceptionを送出します。
        /// </summary>
        /// <typeparam name="TResult">処理メソッドの戻り値型。通常は、ResultBase型を継承した型</typeparam>
        /// <returns>制約条件を満たしているかの結果</returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            return (TResult)(object)this.BusinessResult;
        }

        public bool RetrieveMasters()
        {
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
        /// 仕訳修正処理を行います。
        /// 仕訳に値が設定されていない場合、"501"エラーを返す。
        /// 返り値に設定されているBEJournal.Targetはnull出ない可能性がある。
        /// </summary>
        /// <returns>処理結果</returns>
        public BusinessEntityResult<BEInputSlip> ExecuteModify()
        {
            BusinessEntityResult<BEInputSlip> result = new BusinessEntityResult<BEInputSlip>();

            // キューから仕訳操作ログ取得
            BIInputSlipWithOpLog slipWithOpLog = this.GetInputSlipFromQueue();
            BEInputSlip inputSlip = slipWithOpLog.InputSlip;

            // 仕訳制約チェック
            result = this.SatisfiesSlipConstraints(result, inputSlip);
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Validation OK
            inputSlip.AdjustLineNumbers();  // 必要かつ問題ないと判断

            // 事業所ID
            this.AdjustBuId(inputSlip);

            // 消費税計算処理
            inputSlip.RecalcTaxOrgMoneyAll(this.MasterContainer);

            BEJournal journal = inputSlip.ConvertSlipToJournal(this.MasterContainer);
            // Only the log detail list goes into the log info; the internal modify call receives
            // it alongside the journal and the master container.
            JournalLogInfo logInfo = new JournalLogInfo()
            {
                InputSlipOpLogDetailList = slipWithOpLog.InputSlipOpLogDetailList,
            };

            BusinessEntityResult<BEJournal> internalResult = BCFactory.Instance.CreateBCJournalInternal().ModifyTransactionNew_Internal(journal, this.MasterContainer, logInfo);

            // On failure only the error info is set; Target is not assigned on this path.
            if (internalResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(internalResult.ErrorCode, internalResult.ErrorMessage);
            }
            else
            {
                // The result is rebuilt from the stored journal and the fields below are copied
                // from the submitted slip; SlipState is copied as is rather than recomputed.
                result.Target = new BEInputSlip(internalResult.Target);

                //消費税計算方法を再設定、無いとXMLが正しく取れない。
                result.Target.TaxOrgMoneyCalcedByAs = inputSlip.TaxOrgMoneyCalcedByAs;

                //仕訳状態の処理
                result.Target.SlipState = inputSlip.SlipState;

                // 予約仕訳以外
                result.Target.ReserveId = inputSlip.ReserveId;

                //主貸借区分
                result.Target.MainDrCrMode = inputSlip.MainDrCrMode;

                //固定資産消し込み
                result.Target.PermanentId = inputSlip.PermanentId;

                result.Target.ChangeJournalNumber = inputSlip.ChangeJournalNumber;
            }

            return result;
        }

        private BIInputSlipWithOpLog GetInputSlipFromQueue()
        {
            // Both a null and an empty queue raise InvalidOperationException, so ExecuteModify
            // must only be called while items remain.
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
            var internalContext = new BCJournalMethodContextInputSlipCreate(result, this.MasterContainer)
            {
                MethodCode = this.MethodCode,
                Target = inputSlip
            };
            return internalContext.CheckConstraints<BusinessEntityResult<BEInputSlip>>(CreateConstraints());
        }

        /// <summary>
        /// チェックを行う制約のインスタンスを生成して返します。
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IBusinessConstraint> CreateConstraints()
        {
            // A new list is built on each call. It has no tax class constraint, so no database
            // collation lookup is made.
            return new List<IBusinessConstraint>()
            {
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
                new ExceptionConstraintInputMoneyRange(),
            };
        }

        /// <summary>
        /// 進捗状況の初期化
        /// </summary>
        public void InitializeProgress()
        {
            //進捗状況の登録
            if (this.ProgressManageInfo.RequiresManage)
            {
                // The record starts in Executing state; UpdateProgress later returns true only
                // while the stored status remains Executing.
                this.m_Progress = new BEProgress()
                {
                    Status = ProgressStatus.Executing,
                    Type = this.ProgressManageInfo.ProgressType,
                    Details = ProgressDetail
                };
                BCFactory.Instance.CreateBCProgressInternal().Modify_Internal(this.m_Progress);
            }
        }

        /// <summary>
        /// Reads the stored progress by type on each call, so a Canceled status set in the store is
        /// picked up.
        /// </summary>
        public bool HasCanceled()
        {
            if (!this.ProgressManageInfo.RequiresManage)
            {
                return false;
            }

            //進捗状況が”中断”の場合は中断する
            return BCFactory.Instance.CreateBCProgress().Get(this.ProgressManageInfo.ProgressType).Target.Status == ProgressStatus.Canceled;
        }

        /// <summary>
        /// Removes the record created by InitializeProgress; it is only reached when management is
        /// required, so m_Progress has been set.
        /// </summary>
        public void EraseProgress()
        {
            // Utilコンポーネントでは進捗状況管理しない
            if (!this.ProgressManageInfo.RequiresManage)
            {
                return;
            }

            //進捗状況の削除
            BCFactory.Instance.CreateBCProgressInternal().Erase_Internal(this.m_Progress);
        }

        public bool UpdateProgress(int count, int maxCount)
        {
            // Utilコンポーネントでは進捗状況管理しない
            if (!this.ProgressManageInfo.RequiresManage)
            {
                return true;
            }

            // The record returned by Modify_Internal replaces the local one, so its status, which
            // may have been changed in the store, decides the return value: anything other than
            // Executing yields false.
            this.m_Progress.Percentage = this.GetProgressPercentage(count, maxCount);
            var result = BCFactory.Instance.CreateBCProgressInternal().Modify_Internal(this.m_Progress);
            this.m_Progress = result.Target;

            return this.m_Progress.Status == ProgressStatus.Executing;
        }

        private int GetProgressPercentage(int count, int maxCount)
        {
            if (maxCount == 0)
            {
                return 0;
            }

            // Integer division truncates: 2 of 3 gives 200 / 3 = 66. The earlier branch avoids
            // division by zero, and the cap keeps the final out-of-range count from
            // IsCreateContinue at 100.
            var result = count * ProgressMaxPercentage / maxCount;

            if(result < ProgressMaxPercentage)
            {
                return result;
            }

            return ProgressMaxPercentage;
        }
    }
}
