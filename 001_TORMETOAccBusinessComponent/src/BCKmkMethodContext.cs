/*
 * Holds the per-call state for account (勘定科目) operations: the target entities, lookups that are
 * loaded on demand, lock results and the exclusive records taken for the targets. Each Retrieve*
 * method returns early when its property is already filled, so one context instance hits storage
 * at most once per lookup. Most loaders call RetrieveComp first to get the company's default
 * attribute pattern, and on failure copy the error into BusinessResult and return false.
 * RetrieveKmkAttribute and RetrieveConnectionKmk look in KmkAttributeDic and KmkDic when those are
 * already loaded and otherwise run single-row queries, so the order of calls changes how they
 * resolve.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc.DataAccess;

using BEKmkResult = TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BEKmk>>;
using BEKmkAttributeResult = TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BEKmkAttribute>>;
using BECashFlowItemResult = TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BECashFlowItem>>;
using BEFinancingItemResult = TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BEFinancingItem>>;
using BEDateZanResult = TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BEDateZan>>;
using BETaxClassResult = TORMETO.BaseFramework.BusinessEntityResult<System.Collections.Generic.List<TORMETO.Acc.BusinessEntity.BETaxClass>>;
using BEAreaUserResult = TORMETO.BaseFramework.BusinessEntityResult<TORMETO.Acc.BusinessEntity.BEAreaUser>;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目のMethodContextクラスです。
    /// </summary>
    internal class BCKmkMethodContext
        : BCMasterLockMasterMethodContextBase
        , ICollectionMethodContext<BEKmk>
        , IPreviousDataAreaMethodContext
        , ICompMethodContext
        , IPreviousAreaUserMethodContext
    {
        #region メッセージフォーマット定義

        /// <summary>
        /// Format string with a single {0} placeholder for the attribute shown in the message.
        /// </summary>
        public const string TransferNotAddDeleteKmkAttributeMessageFormat = "勘定科目属性 [{0}] の勘定科目は既に更新先領域で登録されているため、更新できません。";

        #endregion

        #region プロパティ

        /// <summary>
        /// 対象となる勘定科目属性を取得または設定します。
        /// </summary>
        public int TargetPattern { get; set; }

        /// <summary>
        /// 小数点以下の桁数を取得または設定します。
        /// </summary>
        public int UnderDigits { get; set; }

        /// <summary>
        /// 勘定科目コードの長さを取得または設定します
        /// </summary>
        public int CodeLength { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BCKmkMethodContext()
            : base()
        {
        }

        /// <summary>
        /// 処理結果のインスタンスを指定して、クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="result">
        /// 処理結果のインスタンス。
        /// </param>
        public BCKmkMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region IMasterPackageMethodContext メンバ

        public override string MasterName
        {
            get
            {
                return "勘定科目";
            }
        }

        /// <summary>
        /// Used as the record Name in BeginsBatchLock, so changing it changes the key under which
        /// exclusive locks are taken and looked up.
        /// </summary>
        public override string LockName
        {
            get
            {
                return "Kmk";
            }
        }

        /// <summary>
        /// 指定されたＩＤのエンティティを取得し、エンティティを属性に格納します。
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新キーの付与</param>
        /// <returns></returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DAKmk daKmk = DAFactory.Instance.CreateDAKmk();
            BEKmkCondition condition = new BEKmkCondition();
            condition.Id = id;

            // Zero means no pattern has been chosen, so the company's default attribute pattern is
            // used instead.
            if (0 == this.TargetPattern)
            {
                if (!RetrieveComp())
                    return false;

                // Storing the default back means later Retrieve calls on this context skip
                // RetrieveComp.
                this.TargetPattern = this.Comp.DefaultKmkAttributePattern;
            }

            condition.Pattern = this.TargetPattern;

            // forUpdate is passed through to the query; only the first returned row becomes
            // Source, and an empty result returns false without setting an error.
            List<BEKmk> kmkList = daKmk.SelectJoinKmk(condition, forUpdate);

            if (0 < kmkList.Count)
            {
                this.Source = kmkList[0];
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Null means not loaded yet; both RetrieveSourceList and RetrieveDistinctSourceList return
        /// at once when it is set, so whichever runs first decides the contents.
        /// </summary>
        public List<BEKmk> SourceList { get; set; }

        public void RetrieveSourceList()
        {
            if (null != this.SourceList)
                return;

            if (!RetrieveComp())
                return;

            BEKmkCondition condition = new BEKmkCondition();
            condition.Pattern = this.Comp.DefaultKmkAttributePattern;

            List<BEKmk> kmkList =
                DAFactory.Instance
                    .CreateDAKmk().SelectJoinKmk(condition);

            // ToDictionary throws on duplicate keys, so Targets must not hold two entries with the
            // same Id on this path.
            Dictionary<int, BEKmk> targetDic =
                this.Targets.ToDictionary(target => target.Id);

            // Keeps rows in query order, not Targets order, and drops target ids that the query
            // did not return.
            this.SourceList = kmkList
                .FindAll(source => targetDic.ContainsKey(source.Id));
        }

        public void RetrieveDistinctSourceList()
        {
            // If RetrieveComp fails, SourceList stays null and the method returns silently,
            // leaving any error to RetrieveComp.
            if (null != this.SourceList || !RetrieveComp())
                return;

            BEKmkCondition condition = new BEKmkCondition();

            // Distinct lets repeated ids through without error: Targets with ids 5, 5, 7 give an
            // In list of 5 and 7, unlike RetrieveSourceList, which loads every row and filters in
            // memory.
            IEnumerable<int> linkNumberCollection =
                this.Targets.Select(beKmk => beKmk.Id).Distinct();

            condition.IdCollection.AddRange(linkNumberCollection);

            condition.IdOperator = WhereQueryOperator.In;

            condition.Pattern = this.Comp.DefaultKmkAttributePattern;

            this.SourceList =
                DAFactory.Instance
                    .CreateDAKmk().SelectJoinKmk(condition);
        }

        #region 未登録勘定科目取り込み用更新

        /// <summary>
        /// 対象となる勘定科目がもつ勘定科目属性を取得または設定する
        /// </summary>
        public BEKmkAttribute TargetAttribute { get; set; }

        /// <summary>
        /// 対象となる勘定科目がもつ勘定科目属性を取得する
        /// </summary>
        public bool RetrieveKmkAttribute()
        {
            // Already resolved; the stored attribute is returned without a new lookup.
            if (null != this.TargetAttribute)
                return true;

            // A Target that is not a BEKmk yields false with no error recorded.
            BEKmk beKmk = this.Target as BEKmk;

            if (null == beKmk)
                return false;

            BEKmkAttribute beKmkAttribute = null;

            // The dictionary is keyed by LinkNumber, so the target's KmkAttributeLinkNumber is the
            // lookup key; a miss leaves the attribute null.
            if (null != this.KmkAttributeDic)
            {
                this.KmkAttributeDic.TryGetValue(
                    beKmk.KmkAttributeLinkNumber, out beKmkAttribute);
            }
            else
            {
                // Only the query path needs the company pattern; the dictionary path above never
                // calls RetrieveComp.
                if (!RetrieveComp())
                    return false;

                BEKmkAttributeResult beResult = null;

                BEKmkAttributeCondition beCondition = new BEKmkAttributeCondition();

                beCondition.LinkNumber = beKmk.KmkAttributeLinkNumber;
                beCondition.LinkNumberOperator = WhereQueryOperator.Equal;

                beCondition.Pattern = this.Comp.DefaultKmkAttributePattern;
                // ByCache is set on the condition passed to the attribute component's Find.
                beCondition.ByCache = true;

                beResult = BCFactory.Instance.CreateBCKmkAttribute().Find(beCondition);

                if (beResult.Status == BusinessStatus.Error)
                {
                    // The error code is passed whole here, whereas the dictionary loaders below
                    // strip its first eight characters.
                    this.BusinessResult.SetErrorInfo(
                        beResult.ErrorCode, beResult.ErrorMessage);

                    return false;
                }

                // Only the first matching attribute is used.
                if (beResult.Target.Count > 0)
                    beKmkAttribute = beResult.Target[0];
            }

            // Not found returns false without setting an error, so callers cannot tell it apart
            // from a failure by checking BusinessResult alone.
            if (null == beKmkAttribute)
                return false;

            this.TargetAttribute = beKmkAttribute;

            return true;
        }

        /// <summary>
        /// 勘定科目属性のディクショナリを取得または設定します。
        /// </summary>
        public Dictionary<int, BEKmkAttribute> KmkAttributeDic { get; private set; }

        /// <summary>
        /// 勘定科目属性のディクショナリを取得します。
        /// </summary>
        public bool RetrieveKmkAttributeDic()
        {
            if (null != this.KmkAttributeDic)
                return true;

            // The cache is read with the BPContext from the call context, and a hit skips both
            // RetrieveComp and the query.
            BPContext bpContext = CallContextAccessor.GetBPContext();

            ICacheTool<Dictionary<int, BEKmkAttribute>> cacheTool =
                CacheToolFactory.CreateKmkAttributeDictCacheTool();

            this.KmkAttributeDic = cacheTool.Get(bpContext);

            if (null != this.KmkAttributeDic)
                return true;

            if (!RetrieveComp())
                return false;

            BEKmkAttributeCondition kmkAttributeCondition = new BEKmkAttributeCondition();

            kmkAttributeCondition.Pattern = this.Comp.DefaultKmkAttributePattern;
            kmkAttributeCondition.ByCache = true;

            BEKmkAttributeResult kmkAttributeResult =
                BCFactory.Instance.CreateBCKmkAttribute().Find(kmkAttributeCondition);

            if (kmkAttributeResult.Status == BusinessStatus.Error)
            {
                // Keeps the error code from index 8 onward and stores the full result in
                // InnerResult, so the original code is still reachable.
                this.BusinessResult.SetErrorInfo(
                    kmkAttributeResult.ErrorCode.Substring(8), kmkAttributeResult.ErrorMessage);

                this.BusinessResult.InnerResult = kmkAttributeResult;

                return false;
            }


            // Keyed by LinkNumber to match the lookup in RetrieveKmkAttribute; a duplicate
            // LinkNumber would make ToDictionary throw.
            this.KmkAttributeDic = kmkAttributeResult.Target
                .ToDictionary(target => target.LinkNumber);

            // Writes the newly built dictionary to the cache under the same BPContext that Get was
            // called with.
            cacheTool.Set(this.KmkAttributeDic, bpContext, false);

            return true;
        }

        /// <summary>
        /// 勘定科目のディクショナリを取得または設定します。
        /// </summary>
        public Dictionary<int, BEKmk> KmkDic { get; private set; }

        /// <summary>
        /// 勘定科目のディクショナリを取得する
        /// </summary>
        public bool RetrieveKmkDic()
        {
            if (null != this.KmkDic)
                return true;

            if (!RetrieveComp())
                return false;

            // Creates BCKmk directly rather than through BCFactory, and the result is kept only on
            // this instance, not in the shared cache.
            BEKmkResult kmkResult = new BCKmk().Find(
                new BEKmkCondition()
                {
                    Pattern = Comp.DefaultKmkAttributePattern
                });

            if (kmkResult.Status == BusinessStatus.Error)
            {
                this.BusinessResult.SetErrorInfo(
                    kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);

                this.BusinessResult.InnerResult = kmkResult;

                return false;
            }


            // Keyed by account Id, which RetrieveConnectionKmk uses to resolve ConnectionKmkId.
            this.KmkDic = kmkResult.Target.ToDictionary(target => target.Id);

            return true;
        }

        /// <summary>
        /// 対象となる勘定科目の勘定科目と紐付く勘定科目を取得または設定する
        /// </summary>
        public BEKmk ConnectionKmk { get; set; }

        /// <summary>
        /// 対象となる勘定科目の勘定科目と紐付く勘定科目を取得する
        /// </summary>
        public bool RetrieveConnectionKmk()
        {
            if (null != this.ConnectionKmk)
                return true;

            BEKmk beKmk = this.Target as BEKmk;

            // A Target that is not a BEKmk is treated as having nothing to connect and returns
            // true.
            if (null == beKmk)
                return true;

            // 補助が紐ついていない場合
            if (0 == beKmk.ConnectionKmkId)
                return true;

            BEKmk connectionKmk = null;

            // When KmkDic is already loaded it replaces the single-row query, so no database call
            // is made for the connected account.
            if (null != this.KmkDic)
            {
                this.KmkDic.TryGetValue(
                    beKmk.ConnectionKmkId, out connectionKmk);
            }
            else
            {
                DAKmk daKmk = DAFactory.Instance.CreateDAKmk();
                BEKmkCondition condition = new BEKmkCondition();

                condition.Id = beKmk.ConnectionKmkId;

                if (!RetrieveComp())
                    return false;

                condition.Pattern = Comp.DefaultKmkAttributePattern;

                // Reads without an update lock and takes only the first row.
                List<BEKmk> kmkList = daKmk.SelectJoinKmk(condition, false);

                if (0 < kmkList.Count)
                    connectionKmk = kmkList[0];

            }

            // A set ConnectionKmkId with no matching account returns false, unlike an unset id,
            // which returns true above.
            if (null == connectionKmk)
                return false;

            this.ConnectionKmk = connectionKmk;

            return true;
        }

        /// <summary>
        /// キャッシュ処理を行わず、現預金出納帳区分のみを利用する為のキャッシュ項目。
        /// </summary>
        public Dictionary<int, BECashFlowItem> CashFlowItemDic { get; private set; }

        public bool RetrieveCashFlowItemDic()
        {
            if (null != this.CashFlowItemDic)
                return true;

            if (!RetrieveComp())
                return false;

            IBCCashFlowItem bcCashFlowItem = BCFactory.Instance.CreateBCCashFlowItem();

            // Passes no condition to Find; every returned item goes into the dictionary.
            BECashFlowItemResult cashFlowItemResult = bcCashFlowItem.Find(null);

            if (cashFlowItemResult.Status == BusinessStatus.Error)
            {
                this.BusinessResult.SetErrorInfo(
                    cashFlowItemResult.ErrorCode.Substring(8), cashFlowItemResult.ErrorMessage);

                this.BusinessResult.InnerResult = cashFlowItemResult;

                return false;
            }

            // Keyed by Id; the dictionary lives only on this context instance.
            this.CashFlowItemDic = cashFlowItemResult.Target.ToDictionary(target => target.Id);

            return true;
        }


        /// <summary>
        /// キャッシュ処理を行わず、資金収支科目区分のみを使用する為のキャッシュ項目。
        /// </summary>
        public Dictionary<int, BEFinancingItem> FinancingItemDic { get; private set; }

        public bool RetrieveFinancingItemDic()
        {
            if (null != this.FinancingItemDic)
                return true;

            if (!RetrieveComp())
                return false;

            IBCFinancingItem bcFinancingItem =  BCFactory.Instance.CreateBCFinancingItem();

            BEFinancingItemResult financingItemResult = bcFinancingItem.Find(null);

            if (financingItemResult.Status == BusinessStatus.Error)
            {
                this.BusinessResult.SetErrorInfo(
                    financingItemResult.ErrorCode.Substring(8), financingItemResult.ErrorMessage);

                this.BusinessResult.InnerResult = financingItemResult;

                return false;
            }

            // Keyed by Id, like CashFlowItemDic, and kept only on this instance.
            this.FinancingItemDic = financingItemResult.Target.ToDictionary(target => target.Id);

            return true;
        }

        /// <summary>
        /// 利用モード更新対象リスト(入雇仕科目)を取得する
        /// </summary>
        public List<BEKmk> UpdateUseModeTargetList { get; private set; }

        /// <summary>
        /// 利用モード更新対象リスト(入雇仕科目)を取得する
        /// </summary>
        public bool RetrieveUpdateUseModeTarget()
        {
            if (null != this.UpdateUseModeTargetList)
                return true;

            // Queries without a pattern and without calling RetrieveComp, unlike the other account
            // loaders.
            BEKmkResult targetListResult = new BCKmk().Find(null);

            if (targetListResult.Status == BusinessStatus.Error)
            {
                // Reported as a constraint error using three characters of the code starting at
                // index 8, with the full result kept in InnerResult.
                this.SetConstraintError(
                    targetListResult.ErrorCode.Substring(8, 3), targetListResult.ErrorMessage);

                this.BusinessResult.InnerResult = targetListResult;

                return false;
            }

            // Keeps only accounts whose attribute group type is AccountBalanceMaintenance.
            this.UpdateUseModeTargetList = targetListResult.Target
                .FindAll(
                    targetKmk => targetKmk.IsGroupType(KmkAttributeGroupType.AccountBalanceMaintenance));

            return true;
        }

        /// <summary>
        /// 残高有科目か否かを判定します
        /// </summary>
        /// <returns>残高有／無が返って来ます</returns>
        public bool IsExistBeginningBalance()
        {
            BEKmk beKmk = this.Target as BEKmk;

            // 変更前の科目IDをキーに日付残高を読み込みます。
            BEDateZanResult dateZanResult = BCFactory.Instance.CreateBCDateZan().Find(
                new BEDateZanCondition()
                {
                    Date = IntDate.Empty,
                    KmkId = beKmk.Id
                });

            // 読み込みに失敗した場合は、読み込み失敗を通知する為、
            // とりあえず取得不可能にしておきます。
            if (dateZanResult.Status == BusinessStatus.Error)
            {
                // A read failure also returns false, the same as having no balance, so callers
                // must check BusinessResult to tell the two apart.
                this.BusinessResult.SetErrorInfo(
                    dateZanResult.ErrorCode, dateZanResult.ErrorMessage);

                return false;
            }

            // No balance rows at all means there is no opening balance.
            if (dateZanResult.Target.Count == 0)
                return false;

            // 繰越残高が一件もなかったら条件によらず変更可能
            if (!dateZanResult.Target.Exists(dateZan =>
                    dateZan.DrMoney != decimal.Zero || dateZan.CrMoney != decimal.Zero))
                return false;

            // True only when some row has a nonzero debit or credit: rows (0, 0) and (0, 1500)
            // give true, while rows that are all (0, 0) give false.
            return true;
        }

        /// <summary>
        /// 変更対象の勘定科目が配賦先として使われているかどうかを調べます。
        /// </summary>
        /// <returns>true: 使われている false: 使われていない</returns>
        public bool IsExistAllocationSource()
        {
            BEKmk targetKmk = this.Target as BEKmk;

            // Asks the allocation-pattern component whether this account's Id appears as a Kmk
            // entry item.
            BusinessBoolResult result =
                BCFactory.Instance.CreateBCAllocationPattern().
                    ContainsMaster(
                        EntryItemType.Kmk,
                        targetKmk.Id,
                        true);

            if (result.Status == BusinessStatus.Error)
            {
                // An error is recorded and false is returned, so a failed check reads as not used
                // unless BusinessResult is inspected.
                this.BusinessResult.SetErrorInfo(
                    result.ErrorCode, result.ErrorMessage);
                return false;
            }

            return result.BusinessValue;
        }

        #endregion

        /// <summary>
        /// Tells the base class which kind of master-lock rows to select for this context.
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get
            {
                return MasterLockItemType.Kmk;
            }
        }

        /// <summary>
        /// 「関連しない」消費税区分を取得または設定する
        /// </summary>
        public BETaxClass UnrelatedConsumptionTax { get; set; }

        /// <summary>
        /// 「関連しない」消費税区分を取得する
        /// </summary>
        public bool RetrieveUnrelatedConsumptionTax()
        {
            if (null != this.UnrelatedConsumptionTax)
                return true;

            // Looks up the tax class by its fixed code through the cache; the result is stored and
            // reused on later calls.
            BETaxClassResult targetResult = BCFactory.Instance.CreateBCTaxClass().Find(
                new BETaxClassCondition
                {
                    Code = "00",
                    ByCache = true
                });


            if (targetResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(
                    targetResult.ErrorCode.Substring(8, 3), targetResult.ErrorMessage);

                this.BusinessResult.InnerResult = targetResult;

                return false;
            }

            // Takes the first returned tax class as the one to store.
            this.UnrelatedConsumptionTax = targetResult.Target[0];

            return true;
        }

        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // Locks are loaded once; if loading fails the entity keeps its current lock type and
            // names.
            if (this.MasterLocks == null && !RetrieveMasterLocks())
                return;

            // The double cast goes through object because the interface type cannot be cast to
            // BEKmk directly.
            BEKmk beKmk = (BEKmk)(object)entity;

            bool existsKmkLock = false;
            bool existsConnectionKmkLock = false;

            // Exists is used only to walk the rows with an early stop, and its return value is
            // ignored. Each row counts either for the account's own Id or for its ConnectionKmkId,
            // and only the first row of each kind is applied. Trace: a row for the own Id with
            // None sets the flag but changes nothing, then a row for the connected Id with Locked
            // writes Locked, blanks the names and stops the walk.
            this.MasterLocks.Exists(targetLock =>
            {
                if (!existsKmkLock && targetLock.LockKmkId == beKmk.Id)
                {
                    existsKmkLock = true;
                    SetLockType(beKmk, targetLock);
                }
                else
                    if (!existsConnectionKmkLock && targetLock.LockKmkId == beKmk.ConnectionKmkId)
                {
                    existsConnectionKmkLock = true;
                    SetLockType(beKmk, targetLock);
                }

                // 補助科目ロック権限が全てＬｏｃｋだった場合は検索を止める
                return beKmk.KmkLockType == MasterLockType.Locked
                        || (existsKmkLock && existsConnectionKmkLock);
            });
        }

        /// <summary>
        /// When both rows carry a restricting type, the one met later in MasterLocks wins. Locked
        /// also clears Name, Kana and FormalName on the entity itself, so the change is visible to
        /// every holder of that object.
        /// </summary>
        private static void SetLockType(BEKmk beKmk, BEMasterLock targetLock)
        {
            // A None row never lowers a lock type already set by the other row; only a
            // restricting type is written.
            if (targetLock.LockType != MasterLockType.None)
            {
                beKmk.KmkLockType = targetLock.LockType;

                if (beKmk.KmkLockType == MasterLockType.Locked)
                {
                    beKmk.Name = String.Empty;
                    beKmk.Kana = String.Empty;
                    beKmk.FormalName = String.Empty;
                }
            }
        }

        /// <summary>
        /// Empty, so entities checked through the IBuMasterLock overload are left unchanged.
        /// </summary>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
        }
        #region ICriticalArea

        /// <summary>
        /// Set only when the batch lock succeeds; a non-empty list makes later BeginsBatchLock
        /// calls return true without locking again.
        /// </summary>
        public List<BEExclusiveRecord> ExclusiveRecordList { get; private set; }

        /// <summary>
        /// Set only when the batch lock does not succeed, and holds the user id from the first
        /// returned exclusive record.
        /// </summary>
        public string ExclusiveRecordLockUser { get; private set; }

        public bool BeginsBatchLock()
        {
            // With no targets there is nothing to lock, and the call reports success.
            if (null == this.Targets)
                return true;

            if (null != this.ExclusiveRecordList && 0 < this.ExclusiveRecordList.Count)
                return true;

            // Builds one key per target Id, then removes repeats with Distinct before sending the
            // list.
            IEnumerable<MultipleKey> keyCollection = this.Targets
                .ConvertAll(beKmk => new MultipleKey(beKmk.Id)).Distinct();

            // Takes all keys in one batch under the record name from LockName.
            BIExclusiveRecordResult beResult =
                BCCommonFactory.Instance.CreateBCExclusiveRecord().BatchLock(
                    new BEExclusiveRecord() { Name = this.LockName }, keyCollection.ToList());

            if (beResult.Status == BusinessStatus.Completed && beResult.IsLocked)
            {
                this.ExclusiveRecordList = beResult.LockedRecords;

                return true;
            }

            // Any outcome other than Completed with IsLocked is reported as a conflict, and the user is
            // read from the first exclusive record. A failure that returns no exclusive records
            // would throw here.
            this.ExclusiveRecordLockUser = beResult.ExclusiveRecords[0].UserId;

            return false;
        }

        #endregion

        public List<BEKmk> Targets { get; set; }

        #region IPreviousDataAreaMethodContext メンバ

        /// <summary>
        /// 移行元のデータ領域を取得します。
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }

        /// <summary>
        /// 移行元のデータ領域を取得します。
        /// </summary>
        public bool RetrievePreviousDataArea()
        {
            if (null != this.PreviousDataArea)
                return true;

            if (!RetrieveComp())
                return false;

            // With no previous area name configured, the method returns false without setting an
            // error.
            if (string.IsNullOrEmpty(this.Comp.PreviousAreaName))
                return false;

            // Looks up the previous data area by name with the InActice status; a null result
            // leaves PreviousDataArea unset.
            BECommonDataArea dataArea = BCCommonFactory.Instance.CreateBCCommonDataArea()
                .GetByName_Internal(this.Comp.PreviousAreaName, DataAreaStatus.InActice, false);

            if (null == dataArea)
                return false;

            this.PreviousDataArea = dataArea;

            return true;
        }

        #endregion

        /// <summary>
        /// 移行前データ領域の設定情報を取得または設定する
        /// </summary>
        public BECommonAreaUser PreviousAreaUser { get; set; }

        /// <summary>
        /// 移行前データ領域の設定情報を取得または設定する
        /// </summary>
        public bool RetrievePreviousAreaUser()
        {
            if (null != this.PreviousAreaUser)
                return true;

            // Reads the previous area name from Comp, so Comp must already be loaded before this
            // call.
            BEAreaUserResult targetResult = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(
                this.Comp.PreviousAreaName);

            if (targetResult.Status == BusinessStatus.Error)
            {
                // Reported as a constraint error from three characters of the code starting at
                // index 8; no InnerResult is kept here.
                this.SetConstraintError(
                    targetResult.ErrorCode.Substring(8, 3), targetResult.ErrorMessage);

                return false;
            }

            // The returned Target is stored as is, and a later call returns it without checking it
            // again.
            this.PreviousAreaUser = targetResult.Target;

            return true;
        }
    }
}
