/*
 * Holds the state for one past-year actuals operation. It looks up and caches account, subsidiary,
 * department and past fiscal-term records, applies master locks to BEPastZan rows, and turns
 * monthly balance totals read from a past company database into BEPastZanCore rows for the current
 * company. Most Retrieve* methods cache their result in a property and return true at once on
 * later calls, so callers can call them repeatedly and just test the bool. LoadPastAreaData must
 * run before CreateUpdateTargetList, because it fills ZanCalcList and, in code-comparison mode,
 * joins the past masters into it. Many lookup failures are reported through SetConstraintError
 * plus a false return rather than by exceptions.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints.Journal;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 過去データ　ビジネスコンポーネントメソッドコンテキスト。
    /// </summary>
    class BCPastZanMethodContext : BCMasterLockMasterMethodContextBase,
                                    ITaxKmkMethodContext,
                                    ICollectionMethodContext<BEPastZan>,
                                    IPreviousAndCurrentDataAreaMethodContext
    {
        /// <summary>
        /// 対象過年度
        /// </summary>
        public YearBefore? TargetYearBefore
        {
            // Must be set before CreateUpdateTargetList is called. That method reads .Value, which
            // throws InvalidOperationException when this is null, and uses the year both to fetch
            // the past fiscal term and to stamp YearBefore on every row it builds.
            get;
            set;
        }

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public BCPastZanMethodContext()
            : base()
        {
        }

        /// <summary>
        /// BusinessResultを指定した場合のコンストラクタ
        /// </summary>
        /// <param name="result">BusinessResult</param>
        public BCPastZanMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion
        /// <summary>
        /// 前方参照マスタ名
        /// </summary>
        public override string MasterName
        {
            // MasterName and EntityName return the same label; that label is also the first
            // argument of the not-exist reference messages built by the Retrieve methods below.
            get { return "過年度実績データ"; }
        }

        /// <summary>
        /// エンティティ名
        /// </summary>
        public override string EntityName 
        {
            get { return "過年度実績データ"; }
        }

        /// <summary>
        /// マスタロック名
        /// </summary>
        public override string LockName
        {
            // Constant lock name reported to the base class, independent of which department the
            // current row belongs to.
            get { return "PastZan"; }
        }

        /// <summary>
        /// Retrieveを併せて行いたい場合の実装
        /// </summary>
        /// <returns>false</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Always returns false, ignoring both id and forUpdate.
            return false;
        }

        /// <summary>
        /// ロック判定を行うキー
        /// </summary>
        /// <returns></returns>
        protected override MultipleKey GetLockTargetKey()
        {
            // The lock key holds only the department ID chosen by GetLockTargetId, so locking is
            // scoped per department; a result of 0 still produces a key.
            return new MultipleKey(GetLockTargetId());
        }

        /// <summary>
        /// ターゲットからロック対象となる部門のIDを取得
        /// </summary>
        /// <returns>ロック対象となる部門ID</returns>
        protected override int GetLockTargetId()
        {
            // Starts at 0, which is also the result when neither Target nor Condition is of the
            // expected type.
            int buid = 0;
            // Target takes priority over Condition: Condition is read only when Target is null, so
            // a Target of another type returns 0 even if Condition carries a department.
            if (Target != null)
            {
                // as yields null for other entity types instead of throwing, which leaves buid at
                // 0.
                BEPastZan beEntity = Target as BEPastZan;
                if (beEntity != null)
                {
                    buid = beEntity.BuId;
                }
            }
            else if (Condition != null)
            {
                BEPastZanReportCondition beCond = Condition as BEPastZanReportCondition;
                if (beCond != null)
                {
                    buid = beCond.BuId;
                }
            }

            return buid;
        }
        #region 勘定科目マスタ参照用プロパティ、メソッド

        /// <summary>
        /// 勘定科目エンティティ
        /// </summary>
        public BEKmk Kmk
        {
            // Last account resolved by RetrieveKmk; its Id is compared on the next call so a
            // repeat request for the same id needs no lookup.
            get;
            set;
        }

        /// <summary>
        /// 勘定科目エンティティをIdで検索しセットする。
        /// </summary>
        /// <param name="kmkId">勘定科目ID</param>
        /// <returns></returns>
        public bool RetrieveKmk(int kmkId)
        {
            // 既にセットされており、Idも一致の場合はリターン
            if (this.Kmk != null && this.Kmk.Id == kmkId)
            {
                return true;
            }
            // Dictionaryが未生成、保持件数が0の場合は勘定科目Dictionaryを生成
            if (this.KmkDic == null || this.KmkDic.Count == 0)
            {
                // RetrieveKmk never fills KmkDic itself. When the dictionary is missing or empty,
                // this loads the company data whose DefaultKmkAttributePattern the single-row seek
                // below reads; if that fails, the call ends with false before any lookup is made.
                if (!this.RetrieveComp())
                {
                    return false;
                }
            }
            // Filled either from KmkDic or from a direct Find; it stays null for an unknown id,
            // which triggers the reference error below.
            BEKmk beKmk = null;
            // Dictionaryが存在する場合
            if (this.KmkDic != null && this.KmkDic.Count != 0)
            {
                // 前方参照チェック
                if (this.KmkDic.ContainsKey(kmkId))
                {
                    // When KmkDic is populated but lacks the id, no database seek is made; the id
                    // is simply treated as nonexistent.
                    beKmk = this.KmkDic[kmkId];
                }
            }
            // Dictionaryが生成されていない場合
            else
            {
                // seek処理
                BEKmkCondition beKmkConditioin = new BEKmkCondition();
                beKmkConditioin.Id = kmkId;
                // Seeks with the company's default attribute pattern, the same pattern
                // RetrieveKmkDictionary uses, so both paths see the same account attributes.
                beKmkConditioin.Pattern = this.Comp.DefaultKmkAttributePattern;
                BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(beKmkConditioin);
                if (result.Target != null && result.Target.Count > 0)
                {
                    // If Find returns several rows, only the first is used.
                    beKmk = result.Target[0];
                }
            }
            // 前方参照チェック
            if (beKmk == null)
            {
                string message =
                    ErrorMessageConstraint.GetNotExistRefMasterMessage1("過年度実績データ", "勘定科目");
                // Records constraint code 007 with a message naming this entity and the account
                // master; Kmk keeps whatever value it had before.
                this.SetConstraintError("007", message);
                return false;
            }
            // Cached so that a repeat call with the same id returns at the first check.
            this.Kmk = beKmk;
            return true;
        }

        /// <summary>
        /// 勘定科目エンティティDictionary
        /// </summary>
        public Dictionary<int, BEKmk> KmkDic
        {
            // Account cache keyed by Id, filled only by RetrieveKmkDictionary; RetrieveKmk reads
            // it only when it is non-empty.
            get;
            set;
        }
            /// <summary>
        /// 勘定科目エンティティList
        /// </summary>
        public List<BEKmk> KmkList
        {
            // Holds the same accounts as KmkDic, in the order Find returned them.
            get;
            set;
        }

        /// <summary>
        /// 勘定科目Dictionaryを設定する。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveKmkDictionary()
        {
            // Any non-null dictionary counts as loaded, even an empty one, and is not queried
            // again.
            if (this.KmkDic != null)
            {
                return true;
            }
            // Company data is needed for the attribute pattern placed on the condition below.
            if (!this.RetrieveComp())
            {
                return false;
            }

            BEKmkCondition condition = new BEKmkCondition();
            condition.Pattern = this.Comp.DefaultKmkAttributePattern;
            BusinessEntityResult<List<BEKmk>> result = BCFactory.Instance.CreateBCKmk().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                // Passes the three characters starting at index 8 of the inner error code as the
                // constraint code, and keeps the whole inner result on BusinessResult for the
                // caller.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                BusinessResult.InnerResult = result;
                return false;
            }
            this.KmkList = result.Target;
            // ToDictionary throws ArgumentException if two accounts share an Id, so the accounts
            // Find returns must have unique Ids.
            this.KmkDic = this.KmkList.ToDictionary(target => target.Id);
            return true;
        }

        #endregion

        #region 補助マスタ参照用プロパティ、メソッド
        /// <summary>
        /// 補助科目エンティティ
        /// </summary>
        public BEHojo Hojo
        {
            // Last subsidiary resolved by RetrieveHojo, compared by Id so a repeat request skips
            // the lookup.
            get;
            set;
        }

        /// <summary>
        /// 補助科目エンティティをObjectIdで検索しセットする。
        /// </summary>
        /// <param name="hojoId">補助科目ObjectID</param>
        /// <returns></returns>
        public bool RetrieveHojo(int hojoId)
        {
            // 既にセットされており、ObjectIdも一致の場合はリターン
            if (this.Hojo != null && this.Hojo.Id == hojoId)
            {
                return true;
            }
            // Unlike RetrieveKmk, no company data is loaded first, and the fallback seek filters
            // only by Id, with no attribute pattern.
            BEHojo beHojo = null;
            // Dictionaryが存在する場合
            if (this.HojoDic != null && this.HojoDic.Count != 0)
            {
                // 前方参照チェック
                if (this.HojoDic.ContainsKey(hojoId))
                {
                    // A populated HojoDic that lacks the id yields null and the error below, with
                    // no database seek.
                    beHojo = this.HojoDic[hojoId];
                }
            }
            else
            {
                // seek処理
                BEHojoCondition condition = new BEHojoCondition();
                condition.Id = hojoId;
                BusinessEntityResult<List<BEHojo>> result = BCFactory.Instance.CreateBCHojo().Find(condition);
                if (result.Target != null && result.Target.Count > 0)
                {
                    beHojo = result.Target[0];
                }
            }
            // 前方参照チェック
            if (beHojo == null)
            {
                string message =
                    ErrorMessageConstraint.GetNotExistRefMasterMessage1("過年度実績データ", "補助科目");
                // Reports code 007 in the same way as RetrieveKmk; Hojo keeps whatever value it
                // had before.
                this.SetConstraintError("007", message);
                return false;
            }
            this.Hojo = beHojo;
            return true;
        }

        /// <summary>
        /// 補助科目エンティティDictionary
        /// </summary>
        public Dictionary<int, BEHojo> HojoDic
        {
            // Subsidiary cache keyed by Id, filled only by RetrieveHojoDictionary.
            get;
            set;
        }

        /// <summary>
        /// 補助科目Dictionaryを設定する
        /// </summary>
        /// <returns></returns>
        public bool RetrieveHojoDictionary()
        {
            if (this.HojoDic != null)
            {
                return true;
            }

            // A null condition is handed to Find; unlike RetrieveKmkDictionary, no pattern or
            // company data is involved here.
            BusinessEntityResult<List<BEHojo>> result = BCFactory.Instance.CreateBCHojo().Find(null);
            if (result.Status == BusinessStatus.Error)
            {
                // Error handling mirrors RetrieveKmkDictionary: a three-character code taken from
                // index 8, plus the inner result stored on BusinessResult.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                BusinessResult.InnerResult = result;
                return false;
            }
            // Duplicate Ids make ToDictionary throw. An empty but successful result stores an
            // empty dictionary, which RetrieveHojo then passes over in favour of a direct seek.
            this.HojoDic = result.Target.ToDictionary(target => target.Id);
            return true;
        }

        #endregion

        #region 部門マスタ参照用プロパティ、メソッド
        /// <summary>
        /// 部門エンティティ
        /// </summary>
        public BEBu Bu
        {
            // Last department resolved by RetrieveBu; it is compared by Id to skip repeat lookups.
            get;
            set;
        }

        /// <summary>
        /// 部門エンティティを取得する。
        /// </summary>
        /// <param name="buId">部門ObjectID</param>
        /// <returns></returns>
        public bool RetrieveBu(int buId)
        {
            // 既にセットされておりObjectIdも一致の場合はリターン
            if (this.Bu != null && this.Bu.Id == buId)
            {
                return true;
            }

            // seek処理
            BEBuCondition condition = new BEBuCondition();
            // Departments have no dictionary cache, so every call with a new id queries the
            // department component.
            condition.Id = buId;
            BusinessEntityResult<List<BEBu>> result = BCFactory.Instance.CreateBCBu().Find(condition);

            // 前方参照チェック
            if (result.Status == BusinessStatus.Error || result.Target.Count <= 0)
            {
                string message =
                    ErrorMessageConstraint.GetNotExistRefMasterMessage1("過年度実績データ", "部門");
                // An error status and an empty result are reported the same way, as code 007
                // wrapped in a ConstraintReferenceTo; on an error status the || stops before
                // Target is read.
                this.SetConstraintError(new ConstraintReferenceTo("007", message));
                return false;
            }
            // If several departments match, only the first is kept.
            this.Bu = result.Target[0];
            return true;
        }

        #endregion

        #region 過年度会計期間マスタ参照用プロパティ、メソッド

        /// <summary>
        /// 過年度年度エンティティ
        /// </summary>
        public BEPastCompTerm PastCompTerm
        {
            // Past fiscal term loaded by RetrievePastCompTerm; CreateUpdateTargetList reads its
            // PastMonthRangeList to map balance dates to months.
            get;
            set;
        }

        /// <summary>
        /// 過年度年度エンティティを設定する。
        /// </summary>
        /// <returns></returns>
        public bool RetrievePastCompTerm(YearBefore yearBefore)
        {
            // Once a term is cached it is returned regardless of the yearBefore passed in, so one
            // context handles one past year.
            if (this.PastCompTerm != null)
            {
                return true;
            }

            // 過年度年度情報を取得する。
            var pastCompTermResult =
                BCFactory.Instance.CreateBCPastCompTerm().Find(new BEPastCompTermCondition()
                    {
                        YearBefore = yearBefore,
                        YearBeforeOperator = WhereQueryOperator.Equal
                    });

            if (pastCompTermResult.Status == BusinessStatus.Error ||
                pastCompTermResult.Target.Count == 0)
            {
                // Returns false without recording a constraint error, both for an error status and
                // for no matching term; PastCompTerm stays null, so a later call queries again.
                return false;
            }

            // If several terms match, only the first is kept.
            this.PastCompTerm = pastCompTermResult.Target[0];

            return true;
        }

        /// <summary>
        /// 過年度年度エンティティ
        /// </summary>
        public List<BEPastCompTerm> PastCompTermList
        {
            // All past fiscal terms returned by a Find with a null condition, cached by
            // RetrievePastCompTermList.
            get;
            set;
        }

        /// <summary>
        /// 過年度年度エンティティリストを設定する
        /// </summary>
        /// <returns></returns>
        public bool RetrievePastCompTermList()
        {
            if (this.PastCompTermList != null)
            {
                return true;
            }

            // 過年度年度情報を取得する。
            var pastCompTermResult =
                BCFactory.Instance.CreateBCPastCompTerm().Find(null);

            if (pastCompTermResult.Status == BusinessStatus.Error ||
                pastCompTermResult.Target.Count == 0)
            {
                // An empty result counts as failure and leaves the list null, so the next call
                // retries; no error is recorded.
                return false;
            }

            // Stored in the order Find returned the terms.
            this.PastCompTermList = pastCompTermResult.Target;

            return true;
        }
        #endregion

        #region マスタロック用プロパティ、メソッド
        /// <summary>
        /// マスタロックの取得パターン
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            // 証憑
            get { return MasterLockItemType.ProofSlip; }
        }

        /// <summary>
        /// 科目に対する内部用の個別マスタロックチェック
        /// </summary>
        /// <param name="entity"></param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // マスタロックがnullならマスタロック取得
            if (this.MasterLocks == null)
            {
                // Locks are loaded on first use. If loading fails, the entity is left unchanged
                // and its lock type keeps its current value.
                if (!this.RetrieveMasterLocks())
                {
                    return;
                }
            }

            // The cast throws InvalidCastException for any entity that is not a BEPastZan.
            BEPastZan target = (BEPastZan)entity;

            // 科目のマスタロック判定
            BEMasterLock kmkMasterLock = this.MasterLocks.Find(delegate(BEMasterLock masterLock)
            {
                // 対象部門が0で、対象科目が一致するもの
                return 0 == masterLock.LockBuId && target.KmkId == masterLock.LockKmkId;
            });
            // 科目のMLあれば、処理停止（金額、税額を０にする）
            if (kmkMasterLock != null)
            {
                // Only account-wide locks count here, meaning LockBuId 0 with the row's account,
                // and the first such lock in MasterLocks is used. Its type is copied onto the row
                // whatever it is. A Stop lock also zeroes the amounts, so a row of 5000 with tax
                // 500 becomes 0 and 0.
                target.KmkLockType = kmkMasterLock.LockType;
                if (MasterLockType.Stop == target.KmkLockType)
                {
                    target.Money = decimal.Zero;
                    target.TaxMoney = decimal.Zero;
                }
            }
        }

        /// <summary>
        /// 部門に対する内部用の個別マスタロックチェック
        /// </summary>
        /// <param name="entity"></param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // マスタロックの取得
            if (this.MasterLocks == null)
            {
                // Same on-demand load as the account check; on failure the row is left unchanged.
                if (!this.RetrieveMasterLocks())
                {
                    return;
                }
            }
            BEPastZan target = (BEPastZan)entity;

            // BuId 0 means the row has no department. Instead of a per-department lock, the
            // strongest department lock across all departments decides.
            if (target.BuId == 0)  // 部門未入力時
            {
                // 最上位部門のマスタロックだけを判定する。
                MasterLockType lockType = GetTopBuMasterLock();

                // 権限　モード判定
                target.BuLockType = lockType;
                // A Stop result zeroes Money and TaxMoney, just as in the account check; Warning
                // and Valid only set BuLockType.
                if (MasterLockType.Stop == target.BuLockType)
                {
                    target.Money = decimal.Zero;
                    target.TaxMoney = decimal.Zero;
                }
            }
            else //部門入力時
            {
                BEMasterLock buMasterLock = this.MasterLocks.Find(delegate(BEMasterLock masterLock)
                {
                    // Matches a department-only lock, meaning the row's department with LockKmkId
                    // 0, so locks tied to a specific account are not considered here.
                    return target.BuId == masterLock.LockBuId && 0 == masterLock.LockKmkId;
                });
                // 部門にMLあり
                if (buMasterLock != null)
                {
                    // With no matching lock, BuLockType is not assigned and the amounts are kept.
                    target.BuLockType = buMasterLock.LockType;
                    if (MasterLockType.Stop == target.BuLockType)
                    {
                        target.Money = decimal.Zero;
                        target.TaxMoney = decimal.Zero;
                    }
                }
            }
        }

        /// <summary>
        /// 最上位部門のマスタロックを取得
        /// </summary>
        /// <returns></returns>
        public MasterLockType GetTopBuMasterLock()
        {

            // マスタロック無し or 部門管理区分が「部門管理無し」
            if (this.MasterLocks == null || ((this.Comp != null) && (this.Comp.BuManageMode == BuManageMode.NotManage)))
            {
                // Returns Valid when locks are not loaded or the company does not manage
                // departments. A null Comp does not take this shortcut and falls through to the
                // lock scan.
                return MasterLockType.Valid;
            }

            // 入力停止の部門ロック
            bool existsLockedBu = this.MasterLocks.Exists(delegate(BEMasterLock target)
            {
                // Only locks with a positive LockBuId are department locks; account-only locks
                // with LockBuId 0 are ignored.
                return (target.LockBuId > 0) && (target.LockType == MasterLockType.Stop);
            });
            // 警告の部門ロック
            bool existsWarningBu = this.MasterLocks.Exists(delegate(BEMasterLock target)
            {
                return (target.LockBuId > 0) && (target.LockType == MasterLockType.Warning);
            });
            
            // 「入力停止」＞「警告」＞「未ロック」の順で判定する
            MasterLockType result = MasterLockType.Valid;
            // Stop outranks Warning. With a Warning lock on department 3 and a Stop lock on
            // department 5, the result is Stop; with only the Warning lock it is Warning; with
            // neither it stays Valid.
            if (existsLockedBu)
            {
                result = MasterLockType.Stop;
            }
            else if (existsWarningBu)
            {
                result = MasterLockType.Warning;
            }
            return result;
        }
        #endregion

        #region 過年度実績データ更新指示用プロパティ、メソッド
        /// <summary>
        /// コード比較更新
        /// </summary>
        public bool CodeComparisonUpdate
        {
            // Chooses how past rows are matched to current masters: by code when true, by OrgId
            // when false. It also decides whether LoadPastAreaData loads the past master lists.
            get;
            set;
        }

        /// <summary>
        /// 取込対象過去会社データベース
        /// </summary>
        public string PastDataAreaName
        {
            // Database name that LoadPastAreaData switches to; RetrievePreviousDataArea also
            // requires it.
            get;
            set;
        }

        /// <summary>
        /// 管理区分
        /// </summary>
        public List<ManageClass> ManageClassList
        {
            // Management classes to import. LoadPastAreaData turns them into calculation flags and
            // drops NotManage rows unless NotManage is listed, so this must be set before that
            // call.
            get;
            set;
        }

        /// <summary>
        /// 税込区分
        /// </summary>
        public bool IsInTax
        {
            // Passed to the balance calculation as its tax-inclusion setting.
            get;
            set;
        }

        /// <summary>
        /// コード比較更新用の過去会社マスタ
        /// </summary>
        public BEXComp PastXComp
        {
            // Past company read from the past database cache on the first load. Its start and end
            // dates and its month ranges define the calculation periods.
            get;
            set;
        }

        /// <summary>
        /// コード比較更新用の過去部門マスタ
        /// </summary>
        public List<BEBu> PastBuList
        {
            // Filled only when CodeComparisonUpdate is true, read from the past database while the
            // session is switched.
            get;
            set;
        }

        /// <summary>
        /// コード比較更新用の過去科目マスタ
        /// </summary>
        public List<BEKmk> PastKmkList
        {
            // Read with the past company's attribute pattern and with UseMode set on the
            // condition.
            get;
            set;
        }

        /// <summary>
        /// コード比較更新用の過去補助科目マスタ
        /// </summary>
        public List<BEHojoSimple> PastHojoList
        {
            // Simple subsidiary records; their Code feeds the code-plus-account key in
            // CreateUpdateTargetList.
            get;
            set;
        }

        /// <summary>
        /// 月次残高集計リスト
        /// </summary>
        public List<BEZanCalc> ZanCalcList
        {
            // Monthly balance totals from the past database; CreateUpdateTargetList turns each
            // into at most one BEPastZanCore.
            get;
            set;
        }

        /// <summary>
        ///　取込対象過去会社データベースを設定する
        /// </summary>
        /// <returns></returns>
        public void LoadPastAreaData()
        {
            // DB切替
            BPContext bpc = CallContextAccessor.GetBPContext();
            // The session is opened and switched to the past database before any query, so every
            // Find below, the company cache included, reads past data. The session is closed again
            // at the end of the method.
            bpc.OpenSession();
            bpc.ChangeDatabase(PastDataAreaName);

            // 過去会社情報を取得する
            if (PastXComp == null)
            {
                // Read only once; a PastXComp that is already set is reused and the cache is not
                // consulted.
                BusinessEntityResult<BEXComp> result = BCFactory.Instance.CreateBPXComp().GetCache();
                PastXComp = result.Target;
            }

            BEZanCalcCondition zanCalcCondition = new BEZanCalcCondition();
            // The totals span the whole past fiscal year, from the company start date to its end
            // date, computed per monthly term.
            zanCalcCondition.DataType = DataTypeForZanCalc.SyohensaiInput;
            zanCalcCondition.CalcDateFrom = PastXComp.Comp.StartDate;
            zanCalcCondition.CalcDateTo = PastXComp.Comp.EndDate;
            zanCalcCondition.CalcWay = CalcWayForZanCalc.MonthlyTerm;
            zanCalcCondition.IsInTax = IsInTax;
            zanCalcCondition.ManageClassTypes = ConvertToManageClassTypeFlags(ManageClassList);
            // Adds one interval per month range of the past company, from its FromDate to its
            // ToDate; twelve ranges give twelve intervals.
            PastXComp.MonthRanges.ForEach(monthRange =>
                                              {
                                                  zanCalcCondition.IntervalList.Add(new PeriodDate()
                                                                                        {
                                                                                            DateFrom = monthRange.FromDate,
                                                                                            DateTo = monthRange.ToDate
                                                                                        });
                                              });

            // 月次残高集計ビジネスコンポーネント
            BusinessEntityResult<List<BEZanCalc>> zanCalcResult =
                BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, PastXComp.Comp);

            // The returned list is kept as is and filtered in place.
            this.ZanCalcList = zanCalcResult.Target;
            // Rows whose ManageClass is NotManage are removed unless NotManage was requested; rows
            // of all other classes are kept as calculated.
            if (!ManageClassList.Contains(ManageClass.NotManage))
            {
                // 取込対象管理区分に管理なしが含まれていない場合
                this.ZanCalcList.RemoveAll(target => target.ManageClass == ManageClass.NotManage);
            }

            // The past master lists are needed only for code matching; OrgId matching uses the ids
            // already on the balance rows.
            if (this.CodeComparisonUpdate)       // コード比較更新
            {
                // 過去部門、科目、補助科目マスタを取得
                BusinessEntityResult<List<BEBu>> buResult = BCFactory.Instance.CreateBCBu().Find(null);
                // Requests accounts under the past company's attribute pattern, with UseMode set
                // on the condition.
                BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(
                    new BEKmkCondition()
                        {
                            Pattern = this.PastXComp.Comp.DefaultKmkAttributePattern,
                            UseMode = true
                        });
                BusinessEntityResult<List<BEHojoSimple>> hojoResult = BCFactory.Instance.CreateBCHojo().FindSimple(null);
                // In code-comparison mode, CreateUpdateTargetList reads the Bu, Kmk and HojoSimple
                // codes on each balance row, and it relies on the Join call below for them.
                PastBuList = buResult.Target;
                PastKmkList = kmkResult.Target;
                PastHojoList = hojoResult.Target;

                // 部門、勘定科目、補助科目の情報と結合
                this.ZanCalcList.Join(PastBuList, PastKmkList, PastHojoList);
            }

            // DBクローズしてデフォルトに戻しておく
            bpc.CloseSession();
        }

        /// <summary>
        /// Maps each ManageClass to the flag of the same name and ORs the flags together. For
        /// example, [NotManage, Bumon] gives NotManage | Bumon, an empty list gives 0, duplicates
        /// change nothing, and any other value throws TormetoArgumentException.
        /// </summary>
        private ManageClassTypeFlags ConvertToManageClassTypeFlags(List<ManageClass> manageClassList)
        {
            ManageClassTypeFlags manageClassTypes = 0;
            manageClassList.ForEach(target =>
                                        {
                                            switch (target)
                                            {
                                                case ManageClass.NotManage:
                                                    manageClassTypes |= ManageClassTypeFlags.NotManage;
                                                    break;
                                                case ManageClass.Torihikisaki:
                                                    manageClassTypes |= ManageClassTypeFlags.Torihikisaki;
                                                    break;
                                                case ManageClass.Bumon:
                                                    manageClassTypes |= ManageClassTypeFlags.Bumon;
                                                    break;
                                                case ManageClass.Project:
                                                    manageClassTypes |= ManageClassTypeFlags.Project;
                                                    break;
                                                case ManageClass.Dorito:
                                                    manageClassTypes |= ManageClassTypeFlags.Dorito;
                                                    break;
                                                case ManageClass.Sasimodoshi:
                                                    manageClassTypes |= ManageClassTypeFlags.Sasimodoshi;
                                                    break;
                                                case ManageClass.Bumon1:
                                                    manageClassTypes |= ManageClassTypeFlags.Bumon1;
                                                    break;
                                                case ManageClass.Bumon2:
                                                    manageClassTypes |= ManageClassTypeFlags.Bumon2;
                                                    break;
                                                case ManageClass.Bumon3:
                                                    manageClassTypes |= ManageClassTypeFlags.Bumon3;
                                                    break;
                                                case ManageClass.Bumon4:
                                                    manageClassTypes |= ManageClassTypeFlags.Bumon4;
                                                    break;
                                                case ManageClass.Bumon5:
                                                    manageClassTypes |= ManageClassTypeFlags.Bumon5;
                                                    break;
                                                default:
                                                    throw new TormetoArgumentException("想定外の ManageClass が設定されています。");
                                            }
                                        });

            return manageClassTypes;
        }

        /// <summary>
        /// 過年度実績データ更新対象リスト
        /// </summary>
        public List<BEPastZanCore> CreateUpdateTargetList(BEXComp beXComp, List<BEBu> beBuList, List<BEKmk> beKmkList, List<BEHojo> beHojoList)
        {
            // 過年度会計期間を取得（未設定の場合は取得できないので更新されない）
            YearBefore yearBefore = this.TargetYearBefore.Value;
            // The yearBefore takes effect only while PastCompTerm is still null; otherwise the
            // cached term is used. A failed lookup returns null rather than an empty list, so
            // callers must handle null.
            if (!this.RetrievePastCompTerm(yearBefore))
            {
                return null;
            }
            // コード比較更新時
            DatabaseCollationType collationType = DatabaseCollationType.CaseSensitive;
            // Case-sensitive comparison is the default. Only code comparison asks the current
            // database for its collation, so that code keys compare the way the database compares
            // them.
            if (this.CodeComparisonUpdate)
            {
                // 照合順序取得
                BPContext context = CallContextAccessor.GetBPContext();
                collationType =
                    BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(
                        context.DatabaseName).BusinessValue;
            }

            // リストをコード比較更新ではない場合は、元付けID、コード比較更新の場合は、コードをキーとしてクエリ高速化Dic化する。
            Dictionary<int, BEBu> buOrgIdKeyDic = null;
            Dictionary<int, BEKmk> kmkOrgIdKeyDic = null;
            Dictionary<int, BEHojo> hojoOrgIdKeyDic = null;

            // Keys are each current record's OrgId, looked up with the past row's Id, so a current
            // record whose OrgId equals a past Id counts as the same item. The first record with a
            // given OrgId wins, and later duplicates are ignored.
            if (!this.CodeComparisonUpdate)
            {                
                buOrgIdKeyDic = new Dictionary<int, BEBu>();
                beBuList.ForEach(target =>
                                     {
                                         if (!buOrgIdKeyDic.ContainsKey(target.OrgId))
                                         {
                                             buOrgIdKeyDic.Add(target.OrgId, target);
                                         }
                                     });
                kmkOrgIdKeyDic = new Dictionary<int, BEKmk>();
                beKmkList.ForEach(target =>
                                      {
                                          if (!kmkOrgIdKeyDic.ContainsKey(target.OrgId))
                                          {
                                              kmkOrgIdKeyDic.Add(target.OrgId, target);
                                          }
                                      });
                hojoOrgIdKeyDic = new Dictionary<int, BEHojo>();
                beHojoList.ForEach(target =>
                                       {
                                           if (!hojoOrgIdKeyDic.ContainsKey(target.OrgId))
                                           {
                                               hojoOrgIdKeyDic.Add(target.OrgId, target);
                                           }
                                       });
            }
            
            Dictionary<string, BEBu> buCodeKeyDic = null;
            Dictionary<string, BEKmk> kmkCodeKeyDic = null;
            Dictionary<string, BEHojo> hojoCodeAndKmkIdKeyDic = null;
            if (this.CodeComparisonUpdate)
            {
                // Code keys use a comparer built from the collation, so under a case-insensitive
                // collation a01 and A01 share one key; again the first record wins.
                buCodeKeyDic = new Dictionary<string, BEBu>(StringTool.CreateEqualityComparer(collationType));
                beBuList.ForEach(target =>
                                     {
                                         if (!buCodeKeyDic.ContainsKey(target.Code))
                                         {
                                             buCodeKeyDic.Add(target.Code, target);
                                         }
                                     });
                kmkCodeKeyDic = new Dictionary<string, BEKmk>(StringTool.CreateEqualityComparer(collationType));
                beKmkList.ForEach(target =>
                                      {
                                          if (!kmkCodeKeyDic.ContainsKey(target.Code))
                                          {
                                              kmkCodeKeyDic.Add(target.Code, target);
                                          }
                                      });
                // Subsidiary codes are keyed together with their account id; for example, code A01
                // under account 12 becomes the key [A01] [12].
                hojoCodeAndKmkIdKeyDic = new Dictionary<string, BEHojo>(StringTool.CreateEqualityComparer(collationType));
                beHojoList.ForEach(target =>
                                       {
                                           //補助コード[KmkId]という形で取得する。
                                           string code = string.Format("[{0}] [{1}]",target.Code, target.KmkId);
                                           if (!hojoCodeAndKmkIdKeyDic.ContainsKey(code))
                                           {
                                               hojoCodeAndKmkIdKeyDic.Add(code, target);
                                           }
                                       });
            }
            // Rows that cannot be matched, or that net to zero, are skipped, so the list may be
            // empty.
            List<BEPastZanCore> targetList = new List<BEPastZanCore>();

            // 月次残高集計データ毎に処理（ZanCalcListは、部門、勘定科目、補助科目の情報と結合されている）
            this.ZanCalcList.ForEach(beZanCalc =>
                                       {
                                           // Each return in this lambda skips only the current
                                           // balance row, acting like continue. beMonthRange is
                                           // the first active month range whose FromDate equals
                                           // the row's date, and it may be null.
                                           BEBu buOrigin = null;
                                           BEKmk kmkOrigin = null;
                                           BEHojoSimple hojoOrigin = null;

                                           // 月情報を取得
                                           BEPastMonthRange beMonthRange = this.PastCompTerm.PastMonthRangeList
                                               .Find(targetMonthRange => targetMonthRange.State &&
                                                                         targetMonthRange.FromDate == beZanCalc.Date);

                                           // 部門IDは一致するか
                                           if (beZanCalc.BuId != 0)
                                           {
                                               // A row with a department must find a current
                                               // department or it is skipped; rows with BuId 0 pass
                                               // through with no department. In code mode, a row
                                               // whose joined Bu is null is also skipped.
                                               if (CodeComparisonUpdate)
                                               {
                                                   if (beZanCalc.Bu != null)
                                                   {
                                                       // コードで比較する
                                                       if (!buCodeKeyDic.TryGetValue(beZanCalc.Bu.Code, out buOrigin))
                                                       {
                                                           return;
                                                       }
                                                   }
                                                   else
                                                   {
                                                       return;
                                                   }
                                               }
                                               else
                                               {
                                                   // 元付けID検索
                                                   if (!buOrgIdKeyDic.TryGetValue(beZanCalc.BuId, out buOrigin))
                                                   {
                                                       return;
                                                   }
                                               }
                                           }

                                           // 科目IDは一致するか
                                           if (CodeComparisonUpdate)
                                           {
                                               // コードで比較する
                                               kmkCodeKeyDic.TryGetValue(beZanCalc.Kmk.Code, out kmkOrigin);
                                           }
                                           else
                                           {
                                               // In both modes, a missing account or one whose
                                               // UseMode is false skips the row.
                                               kmkOrgIdKeyDic.TryGetValue(beZanCalc.KmkId, out kmkOrigin);
                                           }
                                           if (kmkOrigin == null || !kmkOrigin.UseMode)
                                           {
                                               // 一致しない場合、処理を行わない
                                               return;
                                           }

                                           // 補助科目IDは一致するか
                                           if (beZanCalc.HojoId != 0)
                                           {
                                               // The past subsidiary code is paired with the
                                               // matched current account's Id, not the past one, so
                                               // it matches only a subsidiary under that current
                                               // account.
                                               if (CodeComparisonUpdate)
                                               {
                                                   string code = string.Format("[{0}] [{1}]",beZanCalc.HojoSimple.Code, kmkOrigin.Id);
                                                   BEHojo target = null;
                                                   hojoCodeAndKmkIdKeyDic.TryGetValue(code,out target);
                                                   hojoOrigin = target;
                                               }
                                               else
                                               {
                                                   BEHojo target = null;
                                                   hojoOrgIdKeyDic.TryGetValue(beZanCalc.HojoId, out target);
                                                   hojoOrigin = target;
                                               }
                                               // A row whose subsidiary cannot be matched is
                                               // skipped; rows with HojoId 0 carry no subsidiary.
                                               if (hojoOrigin == null)
                                               {
                                                   // 一致しない場合、処理を行わない
                                                   return;
                                               }
                                           }

                                           BEPastZanCore bePastZanCore = new BEPastZanCore();

                                           #region 月次残高集計から移送
                                           // -------------------------------------------------
                                           // 月次残高集計から移送
                                           // -------------------------------------------------

                                           // 部門リファレンスはあるか
                                           if (buOrigin != null)
                                           {
                                               // Ids written to the new row are current-database
                                               // Ids taken from the matched records.
                                               bePastZanCore.BuId = buOrigin.Id;
                                           }

                                           // 科目の貸借科目区分が貸借なら相殺した値にする
                                           switch (kmkOrigin.DrCrMode)
                                           {
                                               // 借方の場合
                                               case DrCrMode.Dr:
                                                   // Amounts are netted to the account's normal side.
                                                   // For a debit account with debit 1000 and credit
                                                   // 300, DrMoney becomes 700 and CrMoney is not set; a
                                                   // negative result is kept as it is.
                                                   bePastZanCore.DrMoney = beZanCalc.DrMoney - beZanCalc.CrMoney;
                                                   bePastZanCore.DrTaxMoney = beZanCalc.DrTaxMoney - beZanCalc.CrTaxMoney;
                                                   break;
                                               // 貸方の場合
                                               case DrCrMode.Cr:
                                                   // For a credit account, the credit side minus the
                                                   // debit side goes into CrMoney. If DrCrMode matches
                                                   // neither case, no amount is set here.
                                                   bePastZanCore.CrMoney = beZanCalc.CrMoney - beZanCalc.DrMoney;
                                                   bePastZanCore.CrTaxMoney = beZanCalc.CrTaxMoney - beZanCalc.DrTaxMoney;
                                                   break;
                                           }

                                           // 補助リファレンスはあるか
                                           if (hojoOrigin != null)
                                           {
                                               bePastZanCore.HojoId = hojoOrigin.Id;
                                           }

                                           bePastZanCore.KmkId = kmkOrigin.Id;
                                           bePastZanCore.ManageClass = beZanCalc.ManageClass;
                                           if (beMonthRange != null)
                                           {
                                               // Month is encoded as year*10000 + month*100 with
                                               // day 00; year 10, month 4 gives 100400. Without a
                                               // matching active month range, Month is 0.
                                               bePastZanCore.Month = new IntDate(beMonthRange.Year * 10000 + beMonthRange.Month * 100);
                                           }
                                           else
                                           {
                                               bePastZanCore.Month = (IntDate)0;
                                           }

                                           bePastZanCore.JournalClass = beZanCalc.JournalClass;
                                           // MonthClass is derived from the encoded month and the
                                           // journal class, so both must already be set.
                                           bePastZanCore.MonthClass = BEJournalTool.GetMonthClass(bePastZanCore.Month, bePastZanCore.JournalClass);
                                           if (bePastZanCore.JournalClass == JournalClass.TaitaCancel || kmkOrigin.KmkAttributeLinkNumber == (int)KmkAttributeLinkNumberConstant.KaribaraiZei ||
                                               kmkOrigin.KmkAttributeLinkNumber == (int)KmkAttributeLinkNumberConstant.KariukeZei)
                                           {
                                               // Tax calculation is set to 0 for TaitaCancel
                                               // journals and for the two provisional tax accounts
                                               // themselves. Every other row takes the TaxCalcMode
                                               // of the company passed in as beXComp.
                                               bePastZanCore.TaxCalcMode = 0;
                                           }
                                           else
                                           {
                                               bePastZanCore.TaxCalcMode = beXComp.Comp.TaxCalcMode;
                                           }

                                           bePastZanCore.YearBefore = yearBefore;

                                           #endregion

                                           #region 月次残高集計用明細移入

                                           // -------------------------------------------------
                                           // 月次残高集計用明細移入
                                           // -------------------------------------------------

                                           ///////// 貸借科目を判定する
                                           switch (kmkOrigin.DrCrMode)
                                           {
                                               // 借方の場合
                                               case DrCrMode.Dr:
                                                   bePastZanCore.DrMoney = beZanCalc.DrMoney - beZanCalc.CrMoney;
                                                   bePastZanCore.DrTaxMoney = beZanCalc.DrTaxMoney - beZanCalc.CrTaxMoney;
                                                   break;
                                               // 貸方の場合
                                               case DrCrMode.Cr:
                                                   bePastZanCore.CrMoney = beZanCalc.CrMoney - beZanCalc.DrMoney;
                                                   bePastZanCore.CrTaxMoney = beZanCalc.CrTaxMoney - beZanCalc.DrTaxMoney;
                                                   break;
                                           }
                                           // 金額が０のエンティティは作成しない
                                           if (bePastZanCore.DrMoney == decimal.Zero &&
                                                bePastZanCore.CrMoney == decimal.Zero &&
                                                bePastZanCore.DrTaxMoney == decimal.Zero &&
                                                bePastZanCore.CrTaxMoney == decimal.Zero)
                                           {
                                               // A row whose four amounts are all zero is dropped;
                                               // for example, equal debit and credit of 500 with no
                                               // tax produce nothing.
                                               return;
                                           }
                                           #endregion

                                           targetList.Add(bePastZanCore);
                                       });

            return targetList;
        }
        #endregion

        #region 過年度実績データ保守用プロパティ、メソッド

        #region 税区分

        /// <summary>
        /// 仮払消費税科目
        /// </summary>
        public BEKmk KaribaraiZei
        {
            // Provisional tax accounts set by RetrieveTaxKmk; GetTargetTaxKmk compares their Ids.
            get;
            set;
        }

        /// <summary>
        /// 仮受消費税科目
        /// </summary>
        public BEKmk KariukeZei
        {
            get;
            set;
        }

        /// <summary>
        /// Fills whichever of KaribaraiZei and KariukeZei is still null with one Find, using an IN
        /// filter on attribute link numbers. It fails with a constraint error if either account is
        /// not found.
        /// </summary>
        public bool RetrieveTaxKmk()
        {
            if (this.KaribaraiZei != null && this.KariukeZei != null)
            {
                return true;
            }

            // 科目マスタを検索し、KaribaraiZeiとKariukeZeiをセットする
            var beKmkCondition = new BEKmkCondition();
            // 仮払消費税
            if (this.KaribaraiZei == null)
            {
                // Only the missing accounts' link numbers are added, so if one account is already
                // set, only the other is queried.
                beKmkCondition.KmkAttributeLinkNumberCollection.Add((int)KmkAttributeLinkNumberConstant.KaribaraiZei);
            }

            // 仮受消費税
            if (this.KariukeZei == null)
            {
                beKmkCondition.KmkAttributeLinkNumberCollection.Add((int)KmkAttributeLinkNumberConstant.KariukeZei);
            }

            if (this.Comp != null)
            {
                // The company's attribute pattern is applied only when Comp is already loaded;
                // RetrieveComp is not called here.
                beKmkCondition.Pattern = this.Comp.DefaultKmkAttributePattern;
            }

            beKmkCondition.KmkAttributeLinkNumberOperator = WhereQueryOperator.In;

            BusinessEntityResult<List<BEKmk>> beKmkResult = BCFactory.Instance.CreateBCKmk().Find(beKmkCondition);

            if (beKmkResult.Status == BusinessStatus.Error)
            {
                // Unlike the other error paths in this context, the full ErrorCode is passed here,
                // not a three-character part of it.
                this.SetConstraintError(beKmkResult.ErrorCode, beKmkResult.ErrorMessage);
                return false;
            }

            if (this.KaribaraiZei == null)
            {
                // 勘定科目属性リンク番号が仮払消費税に対応する科目
                this.KaribaraiZei =
                    beKmkResult.Target.Find(target => target.KmkAttributeLinkNumber == (int)KmkAttributeLinkNumberConstant.KaribaraiZei);
                if (this.KaribaraiZei == null)
                {
                    // If several accounts share the link number, Find keeps the first; the account
                    // cached just before this stays set even when this one fails.
                    this.SetConstraintError(new ConstraintErrorExistsKmk(ConstraintErrorExistsKmk.AttributeNameType.KaribaraiZei));
                    return false;
                }
            }

            if (this.KariukeZei == null)
            {
                // 勘定科目属性リンク番号が仮受消費税に対応する科目
                this.KariukeZei =
                    beKmkResult.Target.Find(target => target.KmkAttributeLinkNumber == (int)KmkAttributeLinkNumberConstant.KariukeZei);
                if (this.KariukeZei == null)
                {
                    this.SetConstraintError(new ConstraintErrorExistsKmk(ConstraintErrorExistsKmk.AttributeNameType.KariukeZei));
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region データ

        /// <summary>
        /// 過年度実績データ
        /// </summary>
        public List<BEPastZan> Targets
        {
            get;
            set;
        }
        #endregion

        #endregion

        #region 過年度実績取込時、更新時に共用しているプロパティ

        #region バージョン情報取得用プロパティ、メソッド

        /// <summary>
        /// 会計ベースシステム情報(過去データベース)(更新用)
        /// </summary>
        public BECommonDataArea PreviousDataArea
        {
            // Data-area record for the past database, cached after the first successful
            // RetrievePreviousDataArea.
            get;
            set;
        }

        /// <summary>
        /// 会計ベースシステム情報(過去データベース)設定処理
        /// </summary>
        /// <returns></returns>
        public bool RetrievePreviousDataArea()
        {
            if (this.PreviousDataArea != null)
            {
                return true;
            }

            // Requires PastDataAreaName; when it is empty, returns false without recording a
            // constraint error.
            if (string.IsNullOrEmpty(this.PastDataAreaName))
            {
                return false;
            }

            // 状態を問わずに、取得して欲しいときは、dataAreaStatusの引数にnullを渡すとよい
            BECommonDataArea previousDataArea
                = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(this.PastDataAreaName,null,false);
            // A missing record returns false and leaves the property null, so a later call
            // retries.
            if (previousDataArea == null)
            {
                return false;
            }

            this.PreviousDataArea = previousDataArea;
            return true;
        }
        #endregion

        #region PreviousAreaUser

        /// <summary>
        /// 過去ベースシステムユーザ情報
        /// </summary>
        public BECommonAreaUser PreviousAreaUser
        {
            // Area-user record looked up for the company's PreviousAreaName and cached after the
            // first success.
            get;
            set;
        }

        /// <summary>
        /// 過去ベースシステムユーザ情報設定処理
        /// </summary>
        /// <returns></returns>
        public bool RetrievePreviousAreaUser()
        {
            if (this.PreviousAreaUser != null)
            {
                return true;
            }

            // 以下、処理の流れで、ビジネスリレーションシップが必要となった場合、処理の妥当性を検討する。
            // 管理者でなければ、エラーを返す
            BusinessEntityResult<BEAreaUser> areaUser = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(this.Comp.PreviousAreaName);

            // 前方参照チェック
            if (areaUser.Status == BusinessStatus.Error)
            {
                // The lookup uses Comp.PreviousAreaName, not PastDataAreaName, so Comp must be
                // loaded first. An error status becomes a constraint error with the
                // three-character code from index 8.
                this.SetConstraintError(areaUser.ErrorCode.Substring(8,3), areaUser.ErrorMessage);
                return false;
            }

            this.PreviousAreaUser = areaUser.Target;
            return true;
        }

        #endregion

        #region CurrentDataArea

        /// <summary>
        /// 会計ベースシステム情報(カレントデータベース)(更新用)
        /// </summary>
        public BECommonDataArea CurrentDataArea
        {
            get;
            set;
        }
        
        /// <summary>
        /// 会計ベースシステム情報(カレントデータベース)設定処理
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCurrentDataArea()
        {
            // Not cached: every call queries again and overwrites CurrentDataArea.
            BPContext context = CallContextAccessor.GetBPContext();

            // 現会計会社コード
            if (string.IsNullOrEmpty(context.LogOnDataArea))
            {
                // Uses the logged-on data area name; returns false when there is none.
                return false;
            }

            // データベース情報を現会計会社コードからに抽出する
            BECommonDataArea currentDataArea
                = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(context.LogOnDataArea, default(DataAreaStatus), false);
            // Unlike the past lookup, a default DataAreaStatus is passed rather than null.
            if (currentDataArea == null)
            {
                return false;
            }

            this.CurrentDataArea = currentDataArea;
            return true;
        }
        #endregion

        #region AreaUser

        /// <summary>
        /// ベースシステムユーザ情報
        /// </summary>
        public BECommonAreaUser AreaUser
        {
            get;
            set;
        }
        
        /// <summary>
        /// ベースシステムユーザ情報設定処理
        /// </summary>
        /// <returns></returns>
        public bool RetrieveAreaUser()
        {
            // Also not cached; the logged-on user's id is the only filter, and the first result is
            // taken.
            BPContext context = CallContextAccessor.GetBPContext();
            BECommonAreaUserCondition beAreaUserCondition = new BECommonAreaUserCondition();
            beAreaUserCondition.UserId = context.LogOnUserId;

            // ベースシステムユーザ情報取得処理
            BusinessEntityResult<List<BECommonAreaUser>> beAreaUserListResult =
                BCCommonFactory.Instance.CreateBCCommonAreaUser().Find(beAreaUserCondition);
            // 前方参照チェック
            if (beAreaUserListResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(beAreaUserListResult.ErrorCode.Substring(8, 3), beAreaUserListResult.ErrorMessage);
                return false;
            }
            
            // ベースシステムユーザマスタ検索結果が1件のみ存在するので先頭の結果を渡す
            this.AreaUser = beAreaUserListResult.Target[0];
            return true;
        }
        #endregion

        #endregion

        /// <summary>
        /// 過年度実績抽出処理
        /// </summary>
        public List<BEPastZanCore> SelectPastZan(List<int> kmkIList)
        {
            // Reads stored past-year rows straight from the data-access layer, limited to the
            // given account ids by an IN filter; no caching or error handling is added here.
            BEPastZanCondition condition = new BEPastZanCondition();
            condition.KmkIdCollection = kmkIList;
            condition.KmkIdOperator = WhereQueryOperator.In;
            return DAFactory.Instance.CreateDAPastZan().Select(condition);
        }
        #region 税区分生成

        /// <summary>
        /// 対象科目の税科目を返却する（仮払消費税、仮受消費税科目以外はnull）
        /// </summary>
        /// <param name="beKmk"></param>
        /// <param name="taxClassList"></param>
        /// <returns></returns>
        public BEKmk GetTargetTaxKmk(BEKmk beKmk, List<BETaxClass> taxClassList)
        {
            // 貸借どちらの科目か
            BETaxClass beTaxClass = null;
            // The tax class comes from the account's debit or credit tax class id, chosen by its
            // DrCrMode, and must be present in taxClassList.
            switch (beKmk.DrCrMode)
            {
                case DrCrMode.Dr:
                    // 借方科目の税区分
                    beTaxClass = taxClassList.Find(target => target.Id == beKmk.DrTaxClassId);
                    break;
                case DrCrMode.Cr:
                    // 貸方科目の税区分
                    beTaxClass = taxClassList.Find(target => target.Id == beKmk.CrTaxClassId);
                    break;
            }

            // RetrieveTaxKmk must have succeeded first, because both provisional tax accounts are
            // read here. The tax class code decides which account id is returned.
            int taxKmkId = BEJournalTool.GetTaxKmkId(KaribaraiZei, KariukeZei, beTaxClass.Code);
            if (taxKmkId == KaribaraiZei.Id)
            {
                return KaribaraiZei;
            }
            if (taxKmkId == KariukeZei.Id)
            {
                return KariukeZei;
            }
            // Any other id means the tax class maps to neither provisional tax account.
            return null;
        }
        #endregion
    }
}
