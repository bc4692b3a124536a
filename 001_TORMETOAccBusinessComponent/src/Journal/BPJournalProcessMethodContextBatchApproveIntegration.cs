/*
 * Carries a batch request to approve or cancel approval of journal slips through checking,
 * locking, master loading and the approval call. The constructor stores the request list and the
 * approve flag. ValidateJournalApproveList stamps each request with the logon user and runs the
 * constraints inside a transaction. LockAll locks the distinct header ids and keeps the result
 * that UnlockAll later releases. RetrieveJournals fills Journals, which BatchApprove and its
 * operation logging read, so it must run before them.
 */
#region 使用
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;
#endregion

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳方法用コンテキスト-入力伝票承認用
    /// </summary>
    /// <remarks> 
    /// 承認対象伝票IDから絞り込んだ仕訳を内部に保持し整合性チェックなどを行う
    /// </remarks>
    internal class BPJournalProcessMethodContextBatchApproveIntegration : BCJournalMethodContextInputSlipBase
        , ICollectionMethodContext<BEJournalApprove>, ILockResultsMethodContext
        , IRetrieveJournalsMethodContext
    {
        #region フィールド
        /// <summary>
        /// true=承認  false=承認解除
        /// </summary>
        bool m_IsApproved;

        /// <summary>
        /// 明細伝票一括承認の排他結果
        /// </summary>
        BIExclusiveRecordResult m_ExclusiveRecordResult;
        #endregion

        #region ICollectionMethodContext<BEJournalApprove> メンバ
        /// <summary>
        /// TargetsListプロパティ
        /// </summary>
        public List<BEJournalApprove> Targets { get; set; }

        /// <summary>
        /// TargetIdListプロパティ
        /// </summary>
        public IEnumerable<int> TargetIds
        {
            // Reads Targets each time it is enumerated and drops repeats, so requests for header
            // ids 5, 5 and 7 give 5 and 7.
            get { return Targets.Select(journalApprove => journalApprove.JournalHeaderId).Distinct(); }
        }
        #endregion
        #region ILockResultsMethodContext メンバ
        /// <summary>
        /// 仕訳エンティティリストプロパティ
        /// </summary>
        public IEnumerable<BEJournal> Journals { get; private set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 明細伝票一括承認用引数
        /// </summary>
        /// <param name="result">明細伝票一括承認の処理結果</param>
        /// <param name="methodCode">処理番号</param>
        /// <param name="beJournalApproveList">明細伝票一括承認の処理パラメータ</param>
        /// <param name="approve">true=承認  false=承認解除</param>
        public BPJournalProcessMethodContextBatchApproveIntegration(BEJournalApproveResultList result, string methodCode, List<BEJournalApprove> beJournalApproveList, bool approve)
            : base(result)
        {
            // The approve flag set here later decides both the approval direction and the
            // operation log type and wording.
            MethodCode = methodCode;
            Targets = beJournalApproveList;
            m_IsApproved = approve;
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 判断処理
        /// </summary>
        /// <returns>真偽True：エラーがない False：エラーがある</returns>
        public bool ValidateJournalApproveList()
        {
            if (Targets != null)
            {
                Targets.ForEach(beJournalApprove =>
                {
                    // Every request is stamped with the same approver id, which is read from
                    // LogOnAreaUser, so that user must already be loaded.
                    beJournalApprove.ApprovalAreaUserId = this.LogOnAreaUser.Id;
                });
            }

            // The constraints run inside TransactionScope, which rolls back when the status is
            // Error and commits otherwise.
            if (this.TransactionScope(() =>
                    this.SatisfiesConstraints<BEJournalApproveResultList>()).Status
                        == BusinessStatus.Error)
            {
                return false;
            }

            // An empty target list counts as failure even when every constraint passed.
            if (Targets.Count == 0)
            {
                return false;
            }

            return true;
        }

        #region IBPBusinessMethodContext メソッド
        /// <summary>
        /// 制約処理を行います。
        /// </summary>
        /// <typeparam name="TResult">制約処理結果の型 - 制約処理実行結果</typeparam>
        /// <returns>制約処理結果</returns>
        /// <remarks>
        /// 仕訳方法用コンテキストに紐付けられている制約を調べます。<para /> 
        /// 紐付いていた場合、仕訳方法用コンテキストの追加情報を用いて、
        /// 当該制約の処理を実行します。
        /// </remarks>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // The first group checks the collection itself and begins the input slip locks; the
            // journal checks below need it to pass first.
            var list = new List<IBusinessConstraint>();
            list.Add(new ExceptionConstraintCollectionNotNull<BEJournalApprove>());
            list.Add(new ExceptionConstraintCollectionSpec<BEJournalApprove>());
            list.Add(new ConstraintInputSlipBeginAllLock<BEJournalApprove>());

            var result=this.CheckConstraints<TResult>(list);
            // On an error the second group is skipped and this result is returned as is.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // With nothing left to check, the context's own BusinessResult is returned without the
            // journal checks.
            if (Targets.Count == 0)
            {
                return (TResult)(object)BusinessResult;
            }

            // The list is reused, so clearing it keeps the first group from running again.
            list.Clear();
            list.Add(new Constraints.Journal.ConstraintExistJournalCollection(false));
            list.Add(new Constraints.Journal.ConstraintUpdateJournalApproveCollection<BEJournalApprove>());

            return this.CheckConstraints<TResult>(list);
        }
        #endregion

        #region ロック処理
        /// <summary>
        /// 明細伝票一括承認で使用するロックを一括でかける。
        /// </summary>
        /// <returns>明細伝票一括承認で使用する排他レコード情報をセットしている返却用の結果クラス</returns>
        public BIExclusiveRecordResult LockAll()
        {
            // Keys are built from distinct header ids, so a header named by several requests is
            // locked only once.
            var exclusiveRecord = new BEExclusiveRecord() { Name = LockName };
            var recordKeyList = Targets
                                  .Select(target => new MultipleKey(target.JournalHeaderId))
                                  .Distinct().ToList();
            var exclusiveRecordResult = BCCommonFactory.Instance.CreateBCExclusiveRecord()
                                           .BatchLock3(exclusiveRecord,recordKeyList,null,BatchLockBehavior.SkipAndException);

            // A failed or unlocked result is returned without being stored, so a later UnlockAll
            // releases nothing.
            if (exclusiveRecordResult.Status == BusinessStatus.Error || !exclusiveRecordResult.IsLocked)
            {
                return exclusiveRecordResult;
            }
            // Kept so that UnlockAll knows which records to release.
            this.m_ExclusiveRecordResult = exclusiveRecordResult;

            // Only the three lock fields are copied into the returned result.
            return new BIExclusiveRecordResult
            {
                LockedRecords = m_ExclusiveRecordResult.LockedRecords,
                ExpandLockedRecords = m_ExclusiveRecordResult.ExpandLockedRecords,
                IsRepeatedLock = m_ExclusiveRecordResult.IsRepeatedLock
            };
        }
        /// <summary>
        /// 一括でかけたロックを解除します。
        /// </summary>
        /// <returns>処理結果</returns>
        /// <seealso cref="BEExclusiveRecord"/>
        public BusinessResult UnlockAll()
        {
            // Nothing is held when LockAll never stored a result or an earlier unlock already
            // succeeded, so an empty result is returned.
            if (m_ExclusiveRecordResult == null)
            {
                return new BusinessResult();
            }

            var exclusiveRecordList = new List<BEExclusiveRecord>();
            // For a repeated lock only ExpandLockedRecords are released, and a null list releases
            // nothing; otherwise LockedRecords are released.
            if (m_ExclusiveRecordResult.IsRepeatedLock)
            {
                if (m_ExclusiveRecordResult.ExpandLockedRecords != null)
                {
                    exclusiveRecordList.AddRange(m_ExclusiveRecordResult.ExpandLockedRecords);
                }
            }
            else 
            {
                exclusiveRecordList.AddRange(m_ExclusiveRecordResult.LockedRecords);
            }

            // Skips the unlock call when there is nothing to release.
            if (exclusiveRecordList.Count == 0)
            {
                return new BusinessResult();
            }

            var result = BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchUnlock(exclusiveRecordList);

            // The stored result is cleared only on Completed, so after a failed unlock the same
            // records can be released by a second call.
            if (result.Status == BusinessStatus.Completed)
            {
                m_ExclusiveRecordResult = null;
            }
            return result;
        }
        #endregion

        #region マスタ参照処理
        /// <summary>
        /// 入力チェック前に再取得するマスタを取得する。
        /// </summary>
        /// <returns>判断処理の結果</returns>
        /// <remarks>
        /// 入力チェック等の判断前に必ず取得が必要なマスタを取得します。
        /// </remarks>
        public bool RetrieveRelationalMasterBeforeValidate()
        {
            if (!RetrieveLogOnAreaUser(true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 関連するマスタを取得する
        /// </summary>
        /// <returns>判断処理の結果</returns>
        /// <remarks>
        ///  メソッドコンテキストにセットされたキー情報を元に、ロック対象マスタ、仕訳判定区分、
        ///  ログオンエリアユーザ、共通業務の取得メソッドを呼び出し、処理の妥当性を真偽値で返します。
        /// </remarks>
        public bool RetrieveRelationalMaster()
        {
            // The checks short-circuit, so the first failure stops the rest; RetrieveXComp runs
            // before RetrieveKmkAll, which reads XComp.Comp.
            if (!RetrieveXComp() ||
                !RetrieveCommonBu() ||
                !RetrieveAreaUser() ||
                !RetrieveMasterLocks() ||
                !RetrieveKmkAll())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 勘定科目不正チェック用の勘定科目取得処理。
        /// </summary>
        /// <returns>結果フラグ</returns>
        bool RetrieveKmkAll()
        {
            //勘定科目を取得する
            var bcKmkResult = BCFactory.Instance.CreateBCKmk().Find
                                (new BEKmkCondition { Pattern = this.XComp.Comp.DefaultKmkAttributePattern });

            //取得に失敗した場合
            if (bcKmkResult.Status == BusinessStatus.Error)
            {
                // The failure is recorded on the context before false is returned.
                this.SetAccConstraintError(bcKmkResult);
                return false;
            }
            // The accounts found are added to KmkDictionary for the later account checks.
            AddRangeToMasterDictionary<BEKmk>(this.KmkDictionary, bcKmkResult.Target);
            return true;
        }
        #endregion

        #region トランザクション管理
        /// <summary>
        /// 各種Funcをトランザクション内で実行し、結果を返却します。
        /// </summary>
        /// <typeparam name="TResult">Funcの返却値</typeparam>
        /// <param name="func">引数・返却値の無いFunc</param>
        /// <returns>funcの返却値</returns>
        public TResult TransactionScope<TResult>(System.Func<TResult> func) where TResult : BusinessResult
        {
            // The transaction is opened before func runs, and the finally block below always
            // closes it.
            BPContext.BeginTransaction();

            bool success = false;
            TResult result = null;
            try
            {
                // If func throws, success stays false, so the finally block rolls back and the
                // exception still reaches the caller.
                result = func();
                if (result.Status == BusinessStatus.Error)
                {
                    // Returning here leaves success false, so an error result is rolled back, not
                    // committed.
                    return result;
                }
                success = true;
            }
            finally
            {
                if (success)
                {
                    BPContext.CommitTransaction();
                }
                else
                {
                    BPContext.RollbackTransaction();
                }
            }

            // Reached only after a commit, so the returned result is never an error.
            return result;
        }
        #endregion

        #region IRetrieveJournalsMethodContext メンバー

        /// <summary>
        /// ロック対象の仕訳を取得します。
        /// </summary>
        /// <param name="ids">入力伝票IDの列挙子</param>
        /// <param name="forUpdate">取得したレコードの更新可否</param>
        /// <returns>true：正常終了 false：エラー</returns>
        public bool RetrieveJournals(IEnumerable<int> ids, bool forUpdate)
        {
            // Loads headers, data and FC info for the given ids, passing forUpdate through.
            var journals = DAFactory.Instance.CreateDAJournal()
                                            .SelectJournalHeaderAndDataAndDataFCInfo(ids.ToList(), forUpdate);
            // On null the previous Journals value is left unchanged.
            if (journals == null)
            {
                return false;
            }
            // Materialised once so that the repeated First lookups in BatchEntryOpLog search a
            // list.
            this.Journals = journals.ToList();
            return true;
        }

        #endregion

        /// <summary>
        /// 仕訳伝票を一括承認処理を行います。
        /// 
        /// </summary>
        /// <returns>処理結果</returns>
        public BEJournalApproveResultList BatchApprove()
        {
            // The returned object is the context's own BusinessResult, so errors recorded by
            // SetAccConstraintError show up in it.
            var result = (BEJournalApproveResultList)(object)this.BusinessResult;

            var approveResult = BCFactory.Instance.CreateBCJournalInternal().BatchApprove_Internal
                                        (this.Targets, this.Journals, this.m_IsApproved, this.MasterContainer);
            // On failure no operation log is written and Target is left unset.
            if (approveResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(approveResult);
                return result;
            }
            // Logs are written only for the approvals returned by the internal call, after it
            // succeeded.
            BatchEntryOpLog(approveResult.Target);

            // Each returned approval is wrapped in its own entity result.
            result.Target = approveResult.Target.ConvertAll(journalApprove => new BusinessEntityResult<BEJournalApprove> { Target = journalApprove });

            return result;
        }

        /// <summary>
        /// 操作ログを一括追記します。
        /// </summary>
        /// <param name="approveList">明細伝票の承認情報リスト</param>
        void BatchEntryOpLog(IEnumerable<BEJournalApprove> approveList)
        {
            var opLogs = new List<BEOperationLog>();

            foreach (var journalApprove in approveList)
            {
                // First throws when no loaded journal has this header id, so Journals must cover
                // every returned approval.
                var journal = this.Journals.First(target => target.JournalHeader.Id == journalApprove.JournalHeaderId);

                var opLog = new BEOperationLog();
                opLog.TargetEntityName = "仕訳";
                // The log type follows the approve flag set in the constructor.
                opLog.Type = this.m_IsApproved ? OperationLogType.Approve
                                               : OperationLogType.ApproveCancel;
                // Joins the slip date as a seireki string, the slip number and the approval rank
                // in brackets, then appends the approve or cancel wording.
                opLog.Summary = string.Format("伝票[{0} {1} {2}]{3}",
                    journal.JournalHeader.Date.ToAccSeirekiString(),
                    journal.JournalHeader.Number.ToString(),
                    journalApprove.ApprovalRank.ToStringEx(),
                    m_IsApproved ? "を承認" : "の承認を取消");

                opLogs.Add(opLog);
            }

            // All logs go out in one batch call after the loop, even when the list is empty.
            BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(opLogs);
        }
        #endregion
    }
}
