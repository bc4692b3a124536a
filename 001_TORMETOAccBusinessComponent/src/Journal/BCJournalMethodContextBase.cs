/*
 * Loads the accounting masters that journal method contexts need and stores them in the shared
 * JournalMasterContainer: accounts, sub-accounts, tax classes, the common department, department
 * users, fund and financing accounts, and master locks. Every master property reads and writes
 * that container, so data loaded by one Retrieve method is visible to later calls and to anything
 * else holding the same container. Subclasses choose which account, sub-account and tax class ids
 * a batch of entities needs through the three abstract Create methods, and the Retrieve methods
 * query only those ids. Each Retrieve method records a constraint error and returns false when a
 * query fails, and returns true otherwise, including when there is nothing to fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal
{
    /// <summary>
    /// 消費税を取り扱うメソッドコンテキストの基本クラス
    /// </summary>
    /// <typeparam name="T">対象となるエンティティ</typeparam>
    internal abstract partial class BCJournalMethodContextBase<T> : BCJournalMethodContextBase
        , TORMETO.Acc.BusinessComponent.ITaxKmkMethodContext
    {
        /// <summary>
        /// Filled on the first read of BPContext and reused for the life of this instance.
        /// </summary>
        private BPContext m_BPContext;
        /// <summary>
        /// Holds the ProgramId parsed from the session caller id. A null or empty value is treated
        /// as not yet parsed.
        /// </summary>
        private string m_ProgramId;

        public BPContext BPContext
        {
            get
            {
                if (m_BPContext == null)
                {
                    // Fetched once per instance, so later reads return this object even if the
                    // ambient context has changed since.
                    m_BPContext = CallContextAccessor.GetBPContext();
                }
                return m_BPContext;
            }
        }

        protected string ProgramId
        {
            get
            {
                // Parsing runs again on each read while the stored value is null or empty, so an
                // empty ProgramId result is never cached.
                if (String.IsNullOrEmpty(m_ProgramId))
                {
                    // The caller id comes from the session of the cached BPContext property, so
                    // the first read of ProgramId also triggers that lookup.
                    CallerIdSettings settings = CallerIdSettings.Parse(this.BPContext.Session.CallerId);
                    m_ProgramId = settings["ProgramId"];
                }
                return m_ProgramId;
            }
        }


        /// <summary>
        /// Each concrete context runs its own constraint checks here and returns a result of the
        /// requested BusinessResult type.
        /// </summary>
        public abstract TResult SatisfiesConstraints<TResult>()
            where TResult : BusinessResult, new();


        /// <summary>
        /// Each subclass returns the ids to load for a batch of entities. The Retrieve methods skip
        /// the query when the sequence is empty. The sequence is enumerated once to count it and
        /// again to build the condition.
        /// </summary>
        protected abstract IEnumerable<int> CreateRetrieveTargetKmkIds(IEnumerable<T> entities);
        protected abstract IEnumerable<int> CreateRetrieveTargetHojoIds(IEnumerable<T> entities);
        protected abstract IEnumerable<int> CreateRetrieveTargetTaxClassIds(IEnumerable<T> entities);


        /// <summary>
        /// 消費税を取り扱うメソッドコンテキストの基本クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BCJournalMethodContextBase()
            : base()
        {
        }

        public BCJournalMethodContextBase(BusinessResult result)
            : base(result)
        {
        }

        /// <summary>
        /// Passing an existing container lets this context work on masters already loaded into that
        /// container.
        /// </summary>
        public BCJournalMethodContextBase(BusinessResult result, JournalMasterContainer masterContainer)
            : base(result, masterContainer)
        {
        }

        /// <summary>
        /// メソッドコンテキストが各マスタ取得でキャッシュを利用するかどうかを取得または設定します。
        /// </summary>
        public bool UseCacheMaster
        {
            // Copied into ByCache of the account, sub-account and tax class conditions.
            // RetrieveLogOnAreaUser uses its own byCache argument instead, and RetrieveAreaUser
            // sets neither.
            get;
            set;
        }


        #region プロパティ

        /// <summary>
        /// 処置勘定を取得します。
        /// </summary>
        public BEKmk Shokuchi
        {
            // The setter is private; in this class only SetZeiAndShokuchiForList assigns it, and
            // only while it is still null.
            get { return this.MasterContainer.Shokuchi; }
            private set { this.MasterContainer.Shokuchi = value; }
        }

        /// <summary>
        /// 共通部門を取得します。
        /// </summary>
        public BEBu CommonBu
        {
            // Replaced by RetrieveCommonBu on each call that does not fail.
            get { return this.MasterContainer.CommonBu; }
            private set { this.MasterContainer.CommonBu = value; }
        }

        /// <summary>
        /// ログオンユーザーの所属部門、且つ兼務部門を取得します。
        /// </summary>
        public BEAreaUser LogOnAreaUser
        {
            // Backed by the container's InputUser. Once it is non-null, RetrieveLogOnAreaUser
            // returns at once without refreshing it.
            get { return this.MasterContainer.InputUser; }
            private set { this.MasterContainer.InputUser = value; }
        }

        /// <summary>
        /// 勘定科目辞書を取得します。
        /// </summary>
        public Dictionary<int, BEKmk> KmkDictionary
        {
            // Keyed by account Id. RetrieveKmkCore merges query results into it, and
            // RetrieveZeiAndShokuchi adds the three special accounts, creating the dictionary when
            // it is null.
            get { return this.MasterContainer.KmkDict; }
            private set { this.MasterContainer.KmkDict = value; }
        }

        /// <summary>
        /// 補助科目辞書を取得します。
        /// </summary>
        public Dictionary<int, BEHojoSimple> HojoDictionary
        {
            // Keyed by sub-account Id and filled by RetrieveHojoCore.
            get { return this.MasterContainer.HojoDict; }
            private set { this.MasterContainer.HojoDict = value; }
        }

        /// <summary>
        /// 税区分辞書を取得します。
        /// </summary>
        public Dictionary<int, BETaxClass> TaxClassDictionary
        {
            // Keyed by tax class Id and filled by RetrieveTaxClassCore.
            get { return this.MasterContainer.TaxClassDict; }
            private set { this.MasterContainer.TaxClassDict = value; }
        }

        /// <summary>
        /// 部門ユーザーリストを取得します。
        /// </summary>
        public List<BEAreaUser> AreaUserList
        {
            // Null until RetrieveAreaUser runs. RetrieveLogOnAreaUser searches this list first and
            // appends any user it had to query.
            get { return this.MasterContainer.AreaUserList; }
            private set { this.MasterContainer.AreaUserList = value; }
        }

        /// <summary>
        /// 資金科目リストを取得します。
        /// </summary>
        public List<BEFundTradeKmk> CFFundTradeKmkList
        {
            // Replaced wholesale by RetrieveCFFundTradeKmk.
            get { return this.MasterContainer.CFFundTradeKmkList; }
            private set { this.MasterContainer.CFFundTradeKmkList = value; }
        }

        /// <summary>
        /// 金融勘定科目IDリストを取得します。
        /// </summary>
        public List<int> FNFundTradeKmkList
        {
            // Holds account ids only, not entities, and is replaced wholesale by
            // RetrieveFNFundTradeKmk.
            get { return this.MasterContainer.FNFundTradeKmkList; }
            private set { this.MasterContainer.FNFundTradeKmkList = value; }
        }

        /// <summary>
        /// マスタロックリストを取得します。
        /// </summary>
        public List<BEMasterLock> MasterLocks
        {
            // Filled from the logon user by RetrieveLogOnAreaUser, and only while it is still
            // null.
            get { return this.MasterContainer.MasterLockList; }
            private set { this.MasterContainer.MasterLockList = value; }
        }

        #endregion

        #region Retrieve マスタ取得


        #region マスタ

        /// <summary>
        /// 共通部門を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCommonBu()
        {
            // GetCommonBu takes no arguments, so the common department is fetched again on every
            // call.
            BusinessEntityResult<BEBu> result = BCFactory.Instance.CreateBCBu().GetCommonBu();

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                // The constraint error receives the three characters starting at index 8 of the
                // service's error code, plus its message. Query failures throughout this class are
                // reported in the same way.
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }

            // CommonBu is overwritten on every call with whatever Target holds, for any status
            // other than Error.
            this.CommonBu = result.Target;

            return true;
        }

        /// <summary>
        /// 勘定科目を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveKmk(T entity)
        {
            // A null entity counts as success with nothing loaded, matching the null case of the
            // batch overload.
            if (entity == null)
            {
                return true;
            }

            // The entity is wrapped in a one-item list so that the single and batch overloads
            // share one id extraction and one query.
            List<T> entities = new List<T>();
            entities.Add(entity);

            return RetrieveKmk(entities);
        }

        public bool RetrieveKmk(IEnumerable<T> entities)
        {
            if (entities == null)
            {
                return true;
            }

            // The subclass decides which account ids these entities reference.
            IEnumerable<int> kmkIds = this.CreateRetrieveTargetKmkIds(entities);
            // No ids means no query and a true result, and the dictionary is left as it is.
            if (kmkIds.Count() == 0)
            {
                return true;
            }

            // On success the fetched accounts are in KmkDictionary, ready for lookup by id.
            if (!this.RetrieveKmkCore(kmkIds))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 要求アイテムが含んでいる勘定科目IDリストから勘定科目マスタを取得し、プロパティにセットします。
        /// </summary>
        private bool RetrieveKmkCore(IEnumerable<int> kmkIds)
        {
            // A single In query fetches all the requested ids at once.
            BEKmkCondition condition = new BEKmkCondition();
            condition.IdCollection.AddRange(kmkIds);
            condition.IdOperator = WhereQueryOperator.In;
            condition.ByCache = this.UseCacheMaster;

            BusinessEntityResult<List<BEKmk>> result;
            result = BCFactory.Instance.CreateBCKmk().Find(condition);

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }

            // The dictionary reference is kept, and the results are handed to
            // AddRangeToMasterDictionary with it as the target.
            AddRangeToMasterDictionary(this.KmkDictionary, result.Target);

            return true;
        }



        /// <summary>
        /// 要求アイテムが含んでいる補助科目IDリストから補助科目マスタを取得し、プロパティにセットします。
        /// </summary>
        private bool RetrieveHojoCore(IEnumerable<int> hojoIds)
        {
            // Same pattern as RetrieveKmkCore, except that FindSimple yields BEHojoSimple entries
            // for HojoDictionary.
            BEHojoCondition condition = new BEHojoCondition();
            condition.ByCache = this.UseCacheMaster;
            condition.IdCollection.AddRange(hojoIds);
            condition.IdOperator = WhereQueryOperator.In;

            BusinessEntityResult<List<BEHojoSimple>> result =
                BCFactory.Instance.CreateBCHojo().FindSimple(condition);

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }

            AddRangeToMasterDictionary(this.HojoDictionary, result.Target);

            return true;
        }


        /// <summary>
        /// 補助科目を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveHojo(T entity)
        {
            // A null entity is treated as nothing to load and reported as success.
            if (entity == null)
            {
                return true;
            }

            List<T> entities = new List<T>();
            entities.Add(entity);

            return RetrieveHojo(entities);
        }

        public bool RetrieveHojo(IEnumerable<T> entities)
        {
            if (entities == null)
            {
                return true;
            }

            // The subclass decides which sub-account ids these entities reference. If there are
            // none, no query runs.
            IEnumerable<int> hojoIds = this.CreateRetrieveTargetHojoIds(entities);
            if (hojoIds.Count() == 0)
            {
                return true;
            }

            if (!this.RetrieveHojoCore(hojoIds))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// 要求アイテムが含んでいる税区分IDリストから税区分マスタを取得し、プロパティにセットします。
        /// </summary>
        private bool RetrieveTaxClassCore(IEnumerable<int> taxClassIds)
        {
            // Same In-query pattern as RetrieveKmkCore, here feeding TaxClassDictionary.
            BETaxClassCondition condition = new BETaxClassCondition();
            condition.ByCache = this.UseCacheMaster;
            condition.IdCollection.AddRange(taxClassIds);
            condition.IdOperator = WhereQueryOperator.In;

            BusinessEntityResult<List<BETaxClass>> result;
            result = BCFactory.Instance.CreateBCTaxClass().Find(condition);

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }

            AddRangeToMasterDictionary(this.TaxClassDictionary, result.Target);

            return true;
        }


        /// <summary>
        /// 税区分を取得し、プロパティにセットします。
        /// </summary>
        /// <returns>エラーがなければ true</returns>
        public bool RetrieveTaxClass(T entity)
        {
            if (entity == null)
            {
                return true;
            }

            List<T> entities = new List<T>();
            entities.Add(entity);

            return RetrieveTaxClass(entities);
        }

        /// <summary>
        /// 税区分を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveTaxClass(IEnumerable<T> entities)
        {
            if (entities == null)
            {
                return true;
            }

            // The subclass decides which tax class ids to load. An empty sequence returns true
            // without querying.
            IEnumerable<int> taxClassIds =
                this.CreateRetrieveTargetTaxClassIds(entities);
            if (taxClassIds.Count() == 0)
            {
                return true;
            }

            if (!this.RetrieveTaxClassCore(taxClassIds))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// ログオンユーザー情報を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveLogOnAreaUser(bool byCache = true)
        {
            // An already resolved user short-circuits here, so neither the byCache argument nor
            // the master lock step below takes effect.
            if (this.LogOnAreaUser != null)
            {
                return true;
            }

            // The context is read directly here, not through the cached BPContext property.
            BPContext context = CallContextAccessor.GetBPContext();
            string userId = context.LogOnUserId;

            if (this.AreaUserList != null)
            {
                // User ids are compared under the collation reported for the current database, so
                // list matching follows that collation.
                DatabaseCollationType collation =
                    TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCDatabaseManager()
                    .GetDatabaseCollation(context.DatabaseName)
                    .BusinessValue;
                this.LogOnAreaUser = this.AreaUserList.Find(
                    user => StringTool.Equals(user.UserId, userId, collation));
            }

            // Reached when there is no list or the list has no match. The user is then queried by
            // exact user id.
            if (this.LogOnAreaUser == null)
            {
                BEAreaUserCondition condition = new BEAreaUserCondition();
                condition.UserId = userId;
                condition.UserIdOperator = WhereQueryOperator.Equal;
                condition.ByCache = byCache;
                BusinessEntityResult<List<BEAreaUser>> result =
                    BCFactory.Instance.CreateBCAreaUser().Find(condition);
                if (result.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                    return false;
                }
                // An empty result is not reported as a constraint error; the method throws instead
                // of returning false.
                if ((result.Target == null) || (result.Target.Count == 0))
                {
                    throw new TormetoBCException("ログオンユーザーが存在しません。");
                }

                // If the query returns several rows, only the first is used.
                this.LogOnAreaUser = result.Target[0];
                // The user is appended so that a later search of the list finds it without another
                // query.
                if (this.AreaUserList != null)
                {
                    this.AreaUserList.Add(this.LogOnAreaUser);
                }
            }

            // Master locks are taken from the logon user only once. A list already in the
            // container is kept as it is.
            if (this.MasterLocks == null)
            {
                // マスタロックリストをコンテナから移す
                this.MasterLocks = this.LogOnAreaUser.MasterLocks;

                // マスタロックリストをキャッシュに登録
                // VBでのユーザー向け確認ではキャッシュを更新したいので、強制上書きとする
                CacheToolFactory.CreateMasterLocksCacheTool()
                    .Set(this.MasterLocks, context, true);
            }
            return true;
        }

        /// <summary>
        /// 全ての部門ユーザー情報を取得し、プロパティにセットします。
        /// </summary>
        public bool RetrieveAreaUser()
        {
            // The list is replaced before querying. On failure it is left empty rather than null,
            // so RetrieveLogOnAreaUser then finds no match in it and falls back to its own query.
            this.AreaUserList = new List<BEAreaUser>();

            // An empty condition sets no filter on the user query.
            BEAreaUserCondition condition = new BEAreaUserCondition();
            BusinessEntityResult<List<BEAreaUser>> result =
                BCFactory.Instance.CreateBCAreaUser().Find(condition);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }
            this.AreaUserList.AddRange(result.Target);
            return true;
        }


        /// <summary>
        /// 資金科目を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveCFFundTradeKmk()
        {
            // On success the whole list is replaced with the service result.
            BusinessEntityResult<List<BEFundTradeKmk>> result =
                BCFactory.Instance.CreateBCCashFlowItemInternal().GetFundTradeKmk_Internal(false);

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }
            this.CFFundTradeKmkList = result.Target;

            return true;
        }

        /// <summary>
        /// 金融科目を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveFNFundTradeKmk()
        {
            // Only account ids come back, and they replace FNFundTradeKmkList as a whole.
            BusinessEntityResult<List<int>> result =
                BCFactory.Instance.CreateBCFinancingItemInternal().GetFundTradeKmk_Internal();

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }
            this.FNFundTradeKmkList = result.Target;

            return true;
        }

        #endregion




        /// <summary>
        /// 勘定科目リストから、必要な勘定科目（仮払消費税、仮受消費税、処置勘定）を検索し、
        /// プロパティに初期化を伴わずセットします。
        /// </summary>
        /// <param name="kmkList">検索対象のリスト</param>
        private void SetZeiAndShokuchiForList(List<BEKmk> kmkList)
        {
            // The else-if chain assigns each account to at most one slot. A slot that is already
            // set is never overwritten, so the first account matching each link number wins.
            kmkList.ForEach(
                delegate(BEKmk targetKmk)
                {
                    // 仮払消費税
                    if ((null == this.KaribaraiZei) && (11150100 == targetKmk.KmkAttributeLinkNumber))
                    {
                        this.KaribaraiZei = targetKmk;
                    }
                    else if ((null == this.KariukeZei) && (12120420 == targetKmk.KmkAttributeLinkNumber))
                    {
                        this.KariukeZei = targetKmk;
                    }
                    else if ((null == this.Shokuchi) && (19900010 == targetKmk.KmkAttributeLinkNumber))
                    {
                        this.Shokuchi = targetKmk;
                    }
                }
            );

            return;
        }

        /// <summary>
        /// 仮払消費税・仮受消費税・処置勘定を取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveZeiAndShokuchi(RetrieveKmkType type)
        {
            // 科目辞書に仮払・仮受・処置が含まれていた場合先にセットしてリトライの可能性を下げる
            if (null != this.KmkDictionary)
            {
                // The values are copied into a list because SetZeiAndShokuchiForList takes a List.
                this.SetZeiAndShokuchiForList(this.KmkDictionary.Values.ToList());
            }

            // 仮払消費税・仮受消費税・処置勘定の属性から勘定科目を取得
            BEKmkCondition kmkCondition = new BEKmkCondition();
            // A link number is requested only when its flag is set in type and that account is
            // still missing. Example: type KaribaraiZei | Shokuchi, with Shokuchi already found in
            // KmkDictionary, leaves only 11150100 in the condition.
            if (RetrieveKmkType.KaribaraiZei == (type & RetrieveKmkType.KaribaraiZei)
                && null == this.KaribaraiZei)
            {
                kmkCondition.KmkAttributeLinkNumberCollection.Add(11150100);
            }
            if (RetrieveKmkType.KariukeZei == (type & RetrieveKmkType.KariukeZei)
                && null == this.KariukeZei)
            {
                kmkCondition.KmkAttributeLinkNumberCollection.Add(12120420);
            }
            if (RetrieveKmkType.Shokuchi == (type & RetrieveKmkType.Shokuchi)
                && null == this.Shokuchi)
            {
                kmkCondition.KmkAttributeLinkNumberCollection.Add(19900010);
            }
            kmkCondition.KmkAttributeLinkNumberOperator = WhereQueryOperator.In;
            // If every requested account is already known, no query runs and the dictionary
            // insertion below is skipped.
            if (0 == kmkCondition.KmkAttributeLinkNumberCollection.Count)
            {
                return true;
            }

            BusinessEntityResult<List<BEKmk>> result =
                BCFactory.Instance.CreateBCKmk().Find(kmkCondition);

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }

            /***** 取得した勘定科目リストから 仮払・仮受・処置科目を検索しセットする *****/
            this.SetZeiAndShokuchiForList(result.Target);

            // The checks run in the order KaribaraiZei, KariukeZei, Shokuchi, and only the first
            // missing account is reported. Accounts found before the failure stay set in the
            // container.
            if (RetrieveKmkType.KaribaraiZei == (type & RetrieveKmkType.KaribaraiZei)
                && null == this.KaribaraiZei)
            {
                this.SetConstraintError(
                    new Acc.BusinessComponent.Constraints.Journal.ConstraintErrorExistsKmk(
                        Acc.BusinessComponent.Constraints.Journal.ConstraintErrorExistsKmk.AttributeNameType.KaribaraiZei));
                return false;
            }
            if (RetrieveKmkType.KariukeZei == (type & RetrieveKmkType.KariukeZei)
                && null == this.KariukeZei)
            {
                this.SetConstraintError(
                    new Acc.BusinessComponent.Constraints.Journal.ConstraintErrorExistsKmk(
                        Acc.BusinessComponent.Constraints.Journal.ConstraintErrorExistsKmk.AttributeNameType.KariukeZei));
                return false;
            }
            if (RetrieveKmkType.Shokuchi == (type & RetrieveKmkType.Shokuchi)
                && null == this.Shokuchi)
            {
                this.SetConstraintError(
                    new Acc.BusinessComponent.Constraints.Journal.ConstraintErrorExistsKmk(
                        Acc.BusinessComponent.Constraints.Journal.ConstraintErrorExistsKmk.AttributeNameType.Shokuchi));
                return false;
            }

            // 取得できたものは科目辞書にセットする
            if (null == this.KmkDictionary)
            {
                this.KmkDictionary = new Dictionary<int, BEKmk>();
            }
            // The ContainsKey guards stop Add from throwing when an account was picked up from the
            // dictionary in the first scan.
            if (null != this.KaribaraiZei && !this.KmkDictionary.ContainsKey(this.KaribaraiZei.Id))
            {
                this.KmkDictionary.Add(this.KaribaraiZei.Id, this.KaribaraiZei);
            }
            if (null != this.KariukeZei && !this.KmkDictionary.ContainsKey(this.KariukeZei.Id))
            {
                this.KmkDictionary.Add(this.KariukeZei.Id, this.KariukeZei);
            }
            if (null != this.Shokuchi && !this.KmkDictionary.ContainsKey(this.Shokuchi.Id))
            {
                this.KmkDictionary.Add(this.Shokuchi.Id, this.Shokuchi);
            }

            return true;
        }


        /// <summary>
        /// マスタロックリストを取得し、プロパティにセットします。
        /// </summary>
        /// <returns></returns>
        public bool RetrieveMasterLocks()
        {
            // The checker receives the whole container rather than a single list from it.
            BusinessResult result = JournalMasterLockChecker.RetrieveMasterLock(this.MasterContainer);

            // コンストラクトエラー
            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                // Besides the constraint error, the checker's full result is attached as the inner
                // result of this context's BusinessResult.
                this.BusinessResult.InnerResult = result;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 借方消費税科目を取得し、プロパティにセットします。
        /// </summary>
        public BEKmk KaribaraiZei
        {
            // Unlike most master properties here, this setter is public, so code outside the class
            // can set it before RetrieveZeiAndShokuchi, and the query then skips it.
            get { return this.MasterContainer.KaribaraiZeiKmk; }
            set { this.MasterContainer.KaribaraiZeiKmk = value; }
        }

        /// <summary>
        /// 貸方消費税科目を取得し、プロパティにセットします。
        /// </summary>
        public BEKmk KariukeZei
        {
            get { return this.MasterContainer.KariukeZeiKmk; }
            set { this.MasterContainer.KariukeZeiKmk = value; }
        }

        /// <summary>
        /// 消費税勘定科目リストを取得しプロパティにセットする
        /// </summary>
        /// <returns></returns>
        public bool RetrieveTaxKmk()
        {
            // KaribaraiZei, KariukeZei and Shokuchi are requested. Accounts not already in
            // KmkDictionary are queried, and a missing one is reported as an error.
            return this.RetrieveZeiAndShokuchi(
                RetrieveKmkType.KaribaraiZei | RetrieveKmkType.KariukeZei | RetrieveKmkType.Shokuchi);
        }

        #endregion
    }
}
