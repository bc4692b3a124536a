/*
 * Serves 入出金仕訳設定 records and eDOC link records (納品書等連動情報) through method contexts and one business
 * component. Each public method of BCEDocLink builds a BCEDocLinkMethodContext around a fresh
 * result object, adds constraints, runs CheckConstraints and returns at once if the status is
 * Error; only after that does it call the DAEDocLink data access object. Create and Erase then
 * write an operation log, but only for journal-slip links whose journal header can be found.
 * BCEBJournalSettingMethodContext loads settings by id, caches one 補助科目 lookup, and copies
 * master-lock types onto settings from dictionaries it builds once from MasterLocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    # region Context

    /// <summary>
    /// Method context for 入出金仕訳設定 records. It adds a cached 補助科目 lookup, the copying of master-lock
    /// types by 科目 and 部門, and a search for a setting with the same EB information.
    /// </summary>
    internal class BCEBJournalSettingMethodContext : BCMasterLockMasterMethodContextBase
    {
        #region 初期化
        public BCEBJournalSettingMethodContext() { }

        /// <summary>コンストラクタ</summary>
        /// <param name="result">業務エンティティ</param>
        public BCEBJournalSettingMethodContext(BusinessResult result) : base(result) { }

        #endregion

        #region 基本処理

        public override string MasterName
        {
            get { return "入出金仕訳設定"; }
        }

        public override string LockName
        {
            get { return "EBJournalSetting"; }
        }

        /// <summary>
        /// Selects by Id and passes forUpdate through to the data access Select. The first row
        /// found becomes Source and the method returns true; an empty result returns false and
        /// leaves Source unchanged.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate
        )
        {
            var da = DAFactory.Instance.CreateDAEBJournalSetting();
            var beCondition = new BEEBJournalSettingCondition();

            beCondition.Id = id;

            var beList = da.Select(beCondition, forUpdate);

            if (0 < beList.Count)
            {
                this.Source = beList[0];
                return true;
            }
            else
                return false;
        }

        #endregion

        #region 補助科目

        /// <summary>
        /// Set only by RetrieveHojoSimple. Once it is set, later calls skip the lookup, so the
        /// first 補助科目 found stays for the life of the context, even if a later call passes a
        /// setting with another HojoId.
        /// </summary>
        public BEHojoSimple HojoSimple { get; private set; }

        public bool RetrieveHojoSimple(BEEBJournalSetting beEBJournalSetting)
        {
            // Returns true without a lookup when there is no setting, when HojoId is 0, or when a
            // value is already cached; callers therefore cannot use a true result to tell whether
            // HojoSimple is filled.
            if (beEBJournalSetting == null || beEBJournalSetting.HojoId == 0 || this.HojoSimple != null)
            {
                return true;
            }

            BEHojoCondition beCondition = new BEHojoCondition()
            {
                Id = beEBJournalSetting.HojoId,
                IdOperator = WhereQueryOperator.Equal,
            };

            var result = BCFactory.Instance.CreateBCHojo().FindSimple(beCondition);
            if (result.Status == BusinessStatus.Error)
            {
                // Keeps three characters of the callee's error code, starting at index 8. For a
                // code built like this file's (eight-character method code plus three digits, e.g.
                // "BCEDL010900"), this yields "900". A code shorter than 11 characters makes
                // Substring throw.
                SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }

            // A successful search that finds nothing is still an error here: constraint code 007,
            // with a message that this master refers to a 補助科目 that does not exist.
            if (result.Target.Count == 0)
            {
                SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(this.MasterName, "補助科目"));
                return false;
            }

            this.HojoSimple = result.Target[0];

            return true;
        }

        #endregion

        #region マスタロック

        /// <summary>
        /// Built on the first call to the 科目 overload from MasterLocks entries with a nonzero
        /// LockKmkId. ToDictionary throws ArgumentException if two locks share the same LockKmkId.
        /// </summary>
        private Dictionary<int, BEMasterLock> KmkMasterLockDic { get; set; }

        protected override MasterLockItemType GetMasterLockSelectType { get { return MasterLockItemType.Kmk; } }

        /// <summary>
        /// Same role as KmkMasterLockDic, keyed by LockBuId and filled by the 部門 overload.
        /// </summary>
        private Dictionary<int, BEMasterLock> BuMasterLockDic { get; set; }

        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // RetrieveMasterLocks runs only while MasterLocks is null, because of the
            // short-circuit. If it fails, the method returns and leaves the entity's lock type
            // untouched.
            if (this.MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }

            // The dictionary is built before the entity type is checked, so even a call with an
            // entity of another type builds it.
            if (this.KmkMasterLockDic == null)
            {
                this.KmkMasterLockDic = this.MasterLocks.Where(target => target.LockKmkId != 0).ToDictionary(target => target.LockKmkId);
            }

            // Only BEEBJournalSetting entities receive a lock type; any other implementer of the
            // interface is returned unchanged.
            BEEBJournalSetting beEBJournalSetting = entity as BEEBJournalSetting;
            if (beEBJournalSetting == null)
            {
                return;
            }

            BEMasterLock lockInfo = null;
            // A KmkId of 0 skips the lookup. When no lock matches, KmkLockType keeps whatever
            // value it already had; it is not reset.
            if (beEBJournalSetting.KmkId != 0 && KmkMasterLockDic.TryGetValue(beEBJournalSetting.KmkId, out lockInfo))
            {
                entity.KmkLockType = lockInfo.LockType;
            }
        }

        /// <summary>
        /// Mirrors the 科目 overload, using BuId, BuMasterLockDic and BuLockType.
        /// </summary>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            if (this.MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }

            if (this.BuMasterLockDic == null)
            {
                this.BuMasterLockDic = this.MasterLocks.Where(target => target.LockBuId != 0).ToDictionary(target => target.LockBuId);
            }

            BEEBJournalSetting beEBJournalSetting = entity as BEEBJournalSetting;
            if (beEBJournalSetting == null)
            {
                return;
            }

            BEMasterLock lockInfo = null;
            if (beEBJournalSetting.BuId != 0 && BuMasterLockDic.TryGetValue(beEBJournalSetting.BuId, out lockInfo))
            {
                entity.BuLockType = lockInfo.LockType;
            }
        }

        #endregion

        #region EB情報設定

        /// <summary>
        /// 同じ入出金仕訳設定を取得する。
        /// </summary>
        /// <param name="beEBJournalSetting">入出金仕訳設定</param>
        /// <returns>同じ入出金仕訳設定（存在しない場合はnull）</returns>
        public BEEBJournalSetting GetSameEBInformationSetting(BEEBJournalSetting beEBJournalSetting)
        {
            // Matches on SenderName, EDIInformation and Summary only, and returns the first row.
            // The setting's own Id is not passed, so a stored record can match itself. The
            // argument must not be null.
            var datas = DAFactory.Instance.CreateDAEBJournalSetting().Select(beEBJournalSetting.SenderName, beEBJournalSetting.EDIInformation, beEBJournalSetting.Summary);

            if (datas.Count > 0)
            {
                return datas[0];
            }
            else
            {
                return null;
            }
        }

        #endregion

    }
    #endregion

    //============================
    // 仕訳連動 - 納品書等連動情報
    //============================

    /// <summary>
    /// 納品書等連動情報
    /// </summary>

    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    public class BCEDocLink : ContextBoundObject, IBCEDocLink, IBCEDocLinkInternal
    {
        #region 定数

        /// <summary>
        /// Info is used in the class-level ExceptionContext and in the not-exist messages of Erase
        /// and Get.
        /// </summary>
        internal const string Info = "eDOC連動";
        internal const string ErrCode = "BCEDL";
        /// <summary>
        /// Appended to each method code to form a MethodException code, e.g. "BCEDL010" + "900"
        /// gives "BCEDL010900".
        /// </summary>
        internal const string ExpErrCode = "900";

        private const string MethodCode_Create = "BCEDL010";
        private const string MethodCode_Erase = "BCEDL030";
        private const string MethodCode_Find = "BCEDL050";
        private const string MethodCode_Get = "BCEDL060";

        private const string MethodCode_BatchErase = "BCEDL701";
        private const string MethodCode_BatchCreate = "BCEDL601";

        internal static class DbConstraints
        {
            public const string PK_EDocLink = "PK_EDocLink";
        }
        #endregion

        #region 登録
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEEDocLink> Create(BEEDocLink beEDocLink)
        {
            BusinessEntityResult<BEEDocLink> result = new BusinessEntityResult<BEEDocLink>();

            // The context carries the target and method code into the constraint checks.
            // CheckConstraints returns the result, which is cast back to the entity result type.
            BCMethodContext context = new BCEDocLinkMethodContext(result);
            context.Target = beEDocLink;
            context.MethodCode = MethodCode_Create;

            // 入力チェック
            context.Constraints.Add(new ExceptionConstraintNotNull());
            // The not-null check is added before the spec check, so the spec check comes after the
            // null check in the list.
            context.Constraints.Add(new ExceptionConstraintSpec());
            result = (BusinessEntityResult<BEEDocLink>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // 登録
                result.Target = DAFactory.Instance.CreateDAEDocLink().Insert(beEDocLink);
            }
            catch (DuplicateKeyConstraintException)
            {
                throw;
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            // 操作ﾛｸﾞ記録
            if (beEDocLink.LinkType == EDocLinkType.JournalSlip)
            {
                // 仕訳情報の取得
                var journalFindResult = BCFactory.Instance.CreateBCJournal().FindHeader(new BEInputSlipCondition() { JournalHeaderId = beEDocLink.LinkId, JournalHeaderIdOperator = WhereQueryOperator.Equal, });
                if (journalFindResult.Status == BusinessStatus.Completed && journalFindResult.Target.Count > 0)
                {
                    var journalHeader = journalFindResult.Target[0];

                    string url = beEDocLink.URL;

                    // Long URLs are cut so the summary stays bounded: a URL of length 250 becomes
                    // its first 200 characters plus "...", 203 in all. A URL of exactly 200 is
                    // kept whole.
                    if (StringTool.GetStringLength(url) > 200)
                    {
                        url = StringTool.GetSubString(url, 0, 200) + "...";
                    }

                    //作業履歴
                    var slipOperationLog = new TORMETO.BaseFramework.BEOperationLog()
                    {
                        Type = TORMETO.BaseFramework.OperationLogType.Modify,
                        Summary = string.Format("[{0} {1}]に[{2}]を関連付け",  // [YYYY/MM/DD No.XXXXX]に[URL]を関連付け
                        journalHeader.Date.ToAccSeirekiString(),
                        journalHeader.Number,
                        url
                        ),
                    };

                    // The log uses Modify with the summary [date number]に[URL]を関連付け; the date
                    // comes from ToAccSeirekiString.
                    BCCommonFactory.Instance.CreateBCOperationLog().Entry(slipOperationLog);
                }
            }

            return result;
        }

        #endregion

        #region 削除
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEEDocLink beEDocLink)
        {
            //初期化
            BusinessResult result = new BusinessResult();

            // Delete receives the caller's entity, while the log below reads context.Source.
            BCEDocLinkMethodContext context = new BCEDocLinkMethodContext(result);
            context.Target = beEDocLink;
            context.MethodCode = MethodCode_Erase;

            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            // Constraints run in the order they are added: not-null, spec, lock, then the
            // existence check with error code 003.
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            // 制約チェック
            result = context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                DAFactory.Instance.CreateDAEDocLink().Delete(beEDocLink);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            // Unlock is reached only after a successful Delete; a thrown
            // ReferenceConstraintException leaves this line unexecuted.
            context.Unlock();

            // 操作ﾛｸﾞ記録
            BEEDocLink beResult = context.Source as BEEDocLink;

            // LinkType, LinkId and URL come from context.Source rather than from the argument.
            // beResult is null if Source is not a BEEDocLink, and then this access throws.
            if (beResult.LinkType == EDocLinkType.JournalSlip)
            {
                // 仕訳情報の取得
                var journalFindResult = BCFactory.Instance.CreateBCJournal().FindHeader(new BEInputSlipCondition() { JournalHeaderId = beResult.LinkId, JournalHeaderIdOperator = WhereQueryOperator.Equal, });
                if (journalFindResult.Status == BusinessStatus.Completed && journalFindResult.Target.Count > 0)
                {
                    var journalHeader = journalFindResult.Target[0];

                    string url = beResult.URL;

                    if (StringTool.GetStringLength(url) > 200)
                    {
                        url = StringTool.GetSubString(url, 0, 200) + "...";
                    }

                    //作業履歴
                    var slipOperationLog = new TORMETO.BaseFramework.BEOperationLog()
                    {
                        Type = TORMETO.BaseFramework.OperationLogType.Erase,
                        Summary = string.Format("[{0} {1}]に[{2}]を関連付けを削除",  // [YYYY/MM/DD No.XXXXX]に[URL]を関連付けを削除
                        journalHeader.Date.ToAccSeirekiString(),
                        journalHeader.Number,
                        url
                        ),
                    };

                    // Same log format as Create, with Erase as the type and 関連付けを削除 as the
                    // wording.
                    BCCommonFactory.Instance.CreateBCOperationLog().Entry(slipOperationLog);
                }
            }


            return result;
        }

        #endregion

        #region 一覧取得
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEEDocLink>> Find(BEEDocLinkCondition beCondition)
        {
            //初期化
            BusinessEntityResult<List<BEEDocLink>> result = new BusinessEntityResult<List<BEEDocLink>>();

            BCMethodContext context = new BCEDocLinkMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Find;

            // Only the condition spec is checked: no lock and no existence check, so an empty list
            // is a normal result.
            context.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約チェック
            result = (BusinessEntityResult<List<BEEDocLink>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            DAEDocLink da = DAFactory.Instance.CreateDAEDocLink();
            result.Target = da.Select(beCondition);

            return result;
        }

        #endregion

        #region 取得
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEEDocLink> Get(int id, bool forUpdate)
        {
            //初期化
            BusinessEntityWithLockResult<BEEDocLink> result = new BusinessEntityWithLockResult<BEEDocLink>();

            BCMethodContext context = new BCEDocLinkMethodContext(result);
            context.TargetId = id;
            context.MethodCode = MethodCode_Get;

            // A lock is requested only for updates. A plain read checks only existence and leaves
            // ExclusiveRecord as the context has it.
            if (forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            // Erase passes true as the first argument and Get passes false; both report a missing
            // record with code 003.
            context.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            // 制約チェック
            result = (BusinessEntityWithLockResult<BEEDocLink>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 取得
            result.Target = (BEEDocLink)context.Source;
            result.ExclusiveRecord = context.ExclusiveRecord;

            return result;
        }

        #endregion

        #region 内部呼び出し
        #region eDoc連動一括取消し

        #region 実体

        /// <summary>
        /// An explicit interface implementation, so it can be reached only through
        /// IBCEDocLinkInternal. It needs all locks before it deletes.
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase + ExpErrCode)] //BCEDL701900
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCEDocLinkInternal.BatchErase_Internal(EDocLinkType eDocLinkType)
        {
            //初期化
            AccBusinessResult result = new AccBusinessResult();

            BCMethodContext context = new BCEDocLinkMethodContext(result);
            context.MethodCode = MethodCode_BatchErase;

            context.Constraints.Add(new ConstraintBeginAllLocks());

            // 制約チェック
            if (context.CheckConstraints().Status == BusinessStatus.Error)
            {
                // When the lock or any other constraint fails, the holder of the lock is copied
                // onto the result returned here, so the caller can report who holds it.
                result.ExclusiveLockUser = context.ExclusiveLockUser;
                return result;
            }

            try
            {
                // Deletes every link of the given type in one call, not one record at a time.
                DAFactory.Instance.CreateDAEDocLink().Delete(eDocLinkType);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            context.Unlock();

            // 正常終了
            return result;
        }

        #endregion

        #endregion

        #region 一括新規登録

        #region 実体

        /// <summary>
        /// Batch insert for internal callers. The collection checks run first, and the list is
        /// written in one BatchInsert call whose return becomes Target.
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEEDocLink>> IBCEDocLinkInternal.BatchCreate_Internal(List<BEEDocLink> beEDocLinkList)
        {
            //初期化
            var inputResult = new BusinessEntityResult<List<BEEDocLink>>();

            var context = new BCEDocLinkMethodContext(inputResult);
            context.Targets = beEDocLinkList;
            context.MethodCode = MethodCode_BatchCreate;

            // 入力チェック
            inputResult = context.ValidateBatchCreateConstraints();
            if (inputResult.Status == BusinessStatus.Error)
            {
                return inputResult;
            }

            // 登録
            inputResult.Target = DAFactory.Instance.CreateDAEDocLink().BatchInsert(beEDocLinkList);


            return inputResult;
        }


        #endregion

        #endregion
        #endregion

    }
    #region Context

    /// <summary>
    /// Method context for eDOC link records. It serves the single-record methods through Target and
    /// TargetId, and batch creation through Targets.
    /// </summary>
    internal class BCEDocLinkMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEEDocLink>
    {
        #region 初期化
        public BCEDocLinkMethodContext() { }

        /// <summary>コンストラクタ</summary>
        /// <param name="result">業務エンティティ</param>
        public BCEDocLinkMethodContext(BusinessResult result) : base(result) { }

        #endregion

        #region 基本処理

        public override string MasterName
        {
            get { return "eDOC連動"; }
        }

        public override string LockName
        {
            get { return "EDocLink"; }
        }

        #endregion

        #region 一括登録用プロパティ

        /// <summary>
        /// Read through ICollectionMethodContext by the collection constraints; only
        /// BatchCreate_Internal sets it.
        /// </summary>
        public List<BEEDocLink> Targets { get; set; }

        #endregion

        #region 取得

        /// <summary>
        /// Same pattern as the 入出金仕訳設定 context: select by Id, and the first row becomes Source,
        /// otherwise false.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate
        )
        {
            var da = DAFactory.Instance.CreateDAEDocLink();
            var beCondition = new BEEDocLinkCondition();

            beCondition.Id = id;

            var beList = da.Select(beCondition, forUpdate);

            if (0 < beList.Count)
            {
                this.Source = beList[0];
                return true;
            }
            else
                return false;
        }

        #endregion

        #region 一括登録チェック

        public BusinessEntityResult<List<BEEDocLink>> ValidateBatchCreateConstraints()
        {
            // Clearing first discards any constraints already queued on this context, so only the
            // two collection checks run and repeated calls do not stack duplicates.
            this.Constraints.Clear();
            this.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEEDocLink>());
            this.Constraints.Add(new ExceptionConstraintCollectionSpec<BEEDocLink>());

            return (BusinessEntityResult<List<BEEDocLink>>)this.CheckConstraints();
        }
        #endregion

    }
    #endregion
}
