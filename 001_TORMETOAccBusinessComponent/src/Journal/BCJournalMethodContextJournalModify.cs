/*
 * Checks and carries out the modification of a journal. SatisfiesConstraints either checks an
 * existing lock or begins one, then applies a fixed sequence of existence, update, number and
 * input-program checks. AdjustAutoSettingProperty copies the header fields set by the system from
 * the source journal into the modified one. CreateEDocLink finds the eDoc links held under the old
 * link ID, re-points them to the new ID and creates them in one batch. OutputModifyLog writes a
 * Modify operation log whose summary depends on whether the date or number changed, and records
 * any logging error in the context's BusinessResult.
 */
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System.Collections.Generic;
using System.Linq;


namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 仕訳　メソッドコンテキスト　修正
    /// </summary>
    internal class BCJournalMethodContextJournalModify : BCJournalMethodContextJournalBase
    {
        #region プロパティ

        /// <summary>
        /// ロック前かどうか
        /// </summary>
        private bool BeforeLocked { get; set; }

        #endregion


        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="beforeLocked">ロック前かどうか</param>
        public BCJournalMethodContextJournalModify(bool beforeLocked = false)
            : base()
        {
            // The flag chooses between ConstraintLocked and ConstraintBeginLock in
            // SatisfiesConstraints, and it defaults to false, which begins a lock.
            this.BeforeLocked = beforeLocked;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result"></param>
        /// <param name="beforeLocked">ロック前かどうか</param>
        public BCJournalMethodContextJournalModify(BusinessResult result, bool beforeLocked = false)
            : base(result)
        {
            this.BeforeLocked = beforeLocked;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="masterContainer"></param>
        /// <param name="result"></param>
        /// <param name="beforeLocked">ロック前かどうか</param>
        public BCJournalMethodContextJournalModify(BusinessResult result, JournalMasterContainer masterContainer, bool beforeLocked = false)
            : base(result, masterContainer)
        {
            this.BeforeLocked = beforeLocked;
        }

        #endregion


        #region メソッド

        /// <summary>
        /// マスタ参照
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMaster()
        {
            // This context loads only XComp, which the Get context also loads, and it loads no
            // master locks or account masters.
            if (XComp == null)
            {
                if (!RetrieveXComp())
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 制約
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        public override TResult SatisfiesConstraints<TResult>()
        {
            // The not-null check is always first in the list.
            var constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintNotNull()
            };

            // When the flag is true, an already-held lock is verified with error code "023" and
            // the journal-locked message; when it is false, a new lock is begun instead.
            if (this.BeforeLocked)
            {
                constraints.Add(new ConstraintLocked("023", ErrorMessageConstraint.GetLockedMessage("仕訳")));
            }
            else
            {
                constraints.Add(new ConstraintBeginLock());
            }

            // The remaining constraints are identical and in the same order for both lock
            // branches.
            constraints.Add(new ConstraintExistJournal(true));
            constraints.Add(new ConstraintUpdate());
            constraints.Add(new ExceptionConstraintNotSetNumber());
            constraints.Add(new ExceptionConstraintInputProgramChanged());

            return this.CheckConstraints<TResult>(constraints);
        }

        /// <summary>
        /// 自動設定項目調整
        /// </summary>
        /// <param name="beJournal"></param>
        /// <param name="source"></param>
        public void AdjustAutoSettingProperty(BEJournal beJournal, BEJournal source)
        {
            // OldId receives the source's Id, so the new journal records which one it replaces,
            // while OrgId and AccProcessDate are carried over unchanged.
            beJournal.JournalHeader.OldId = source.JournalHeader.Id;
            beJournal.JournalHeader.OrgId = source.JournalHeader.OrgId;
            beJournal.JournalHeader.AccProcessDate = source.JournalHeader.AccProcessDate;
        }

        /// <summary>
        /// 引き継ぐeDocLinkのリストを作成
        /// </summary>
        /// <param name="sourceLinkId"></param>
        /// <param name="newLinkId"></param>
        public BusinessEntityResult<List<BEEDocLink>> CreateEDocLink(int sourceLinkId, int newLinkId)
        {
            // 修正する前の仕訳に紐づいているeDocLinkを取得
            var getResult = GetReplacedLinkIdEDocLinkList(sourceLinkId, newLinkId);
            // Only Error stops the method here, and then nothing is created; any other status goes
            // on to the batch create.
            if (getResult.Status == BusinessStatus.Error)
            {
                return getResult;
            }

            // The result of the batch create becomes the result of this method.
            return BCFactory.Instance.CreateBCEDocLinkInternal().BatchCreate_Internal(getResult.Target);
        }

        /// <summary>
        /// 置き換えたlinkIdのeDocLinkを取得
        /// </summary>
        /// <param name="sourceLinkId"></param>
        /// <returns></returns>
        private BusinessEntityResult<List<BEEDocLink>> GetReplacedLinkIdEDocLinkList(int sourceLinkId, int newLinkId)
        {
            // The search filters by LinkId alone.
            var searchCondition = new BEEDocLinkCondition { LinkId = sourceLinkId };
            var eDocLinkList = BCFactory.Instance.CreateBCEDocLink().Find(searchCondition);
            if (eDocLinkList.Status == BusinessStatus.Completed)
            {
                // LinkId is rewritten only on a Completed status, so the found links are re-pointed
                // to the new voucher before they are created in a batch; the source links
                // themselves are not deleted here.
                eDocLinkList.Target.ForEach(eDocLink => eDocLink.LinkId = newLinkId);
            }
            // The Find result object itself is returned, with its Target changed in place.
            return eDocLinkList;
        }

        /// <summary>
        /// 修正ログ登録
        /// </summary>
        /// <param name="modifiedJournal">修正された仕訳</param>
        /// <param name="journalLogInfo">仕訳の操作ログ情報</param>
        public BusinessEntityResult<BEJournal> OutputModifyLog(BEJournal modifiedJournal,JournalLogInfo journalLogInfo)
        {
            var createOpLog = new BEOperationLog();
            createOpLog.TargetEntityName = "仕訳";
            createOpLog.Type = OperationLogType.Modify;

            // paymentText stays empty when journalLogInfo or its Reserve is null.
            string paymentText = string.Empty;
            if (journalLogInfo != null && journalLogInfo.Reserve != null)
            {
                if (journalLogInfo.Reserve.TotalCount > 0)
                {
                    // The occurrence is TotalCount minus RemainCount; for example, name "A",
                    // TotalCount 12 and RemainCount 9 give "(A 3回目)".
                    paymentText = string.Format("({0} {1}回目)", journalLogInfo.Reserve.Name, (journalLogInfo.Reserve.TotalCount - journalLogInfo.Reserve.RemainCount).ToString());
                }
                else
                {
                    // When TotalCount is zero or negative, only the name is shown.
                    paymentText = string.Format("({0})", journalLogInfo.Reserve.Name);
                }
            }

            var sourceJournal = this.Source as BEJournal;
            // If the date or the number differs, the summary shows both old and new values;
            // otherwise it shows only the modified journal's date and number.
            if (sourceJournal.JournalHeader.Date != modifiedJournal.JournalHeader.Date
                || sourceJournal.JournalHeader.Number !=modifiedJournal.JournalHeader.Number)
            {
                createOpLog.Summary = string.Format(
                    "伝票[{0} {1}]を[{2} {3}]{4}に修正"
                    , sourceJournal.JournalHeader.Date.ToAccSeirekiString()
                    , sourceJournal.JournalHeader.Number.ToString()
                    , modifiedJournal.JournalHeader.Date.ToAccSeirekiString()
                    , modifiedJournal.JournalHeader.Number.ToString()
                    , paymentText);
            }
            else
            {
                createOpLog.Summary = string.Format(
                    "伝票[{0} {1}]{2}を修正"
                    , modifiedJournal.JournalHeader.Date.ToAccSeirekiString()
                    , modifiedJournal.JournalHeader.Number.ToString()
                    , paymentText);
            }
            // Detail rows are added in ascending RowNumber whatever their order in the list, and
            // none are added when the info or its list is null.
            if (journalLogInfo!=null && journalLogInfo.InputSlipOpLogDetailList != null)
            {
                foreach (var detail in journalLogInfo.InputSlipOpLogDetailList.OrderBy(target => target.RowNumber)) 
                {
                    createOpLog.Details.Add(new BEOperationLogDetail 
                    { 
                        ItemName = detail.ItemName, 
                        NewValue = detail.NewValue, 
                        OldValue = detail.OldValue,
                        RowNo = detail.RowNumber
                    });
                }
            }


            var result = BCCommonFactory.Instance.CreateBCOperationLog().Entry(createOpLog);
            if (result.Status == BusinessStatus.Error)
            {
                // The three characters starting at index 8 of the entry's error code become the
                // constraint error code, and the failed entry result is kept as InnerResult.
                base.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                this.BusinessResult.InnerResult = result;
            }

            // When logging succeeds, BusinessResult is returned as it already was; the cast throws
            // if it is not a BusinessEntityResult of BEJournal.
            return (BusinessEntityResult<BEJournal>)this.BusinessResult;
        }
        #endregion
    }
}
