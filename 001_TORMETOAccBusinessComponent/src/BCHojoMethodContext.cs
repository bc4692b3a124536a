/*
 * Carries the per-call state for Hojo operations: the rows being worked on, the union id to lock,
 * and lazily loaded lookups such as collation, account, tax class, master locks and the previous
 * data area. Most Retrieve methods follow one pattern. They return at once when the cached value
 * is already set; otherwise they query through DAFactory or a BC factory and store the result on
 * the context. When the query fails they call SetConstraintError and return false. Constraint
 * classes in BCHojo read these members, so a value loaded once is reused by later checks in the
 * same call. Some lookups need others loaded first, as the tax class needs the collation type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目のメソッドコンテキストです。
    /// </summary>
    internal class BCHojoMethodContext : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEHojo>, IPreviousDataAreaMethodContext, ICompMethodContext, IPreviousAreaUserMethodContext
    {
        /// <summary>
        /// ロック対象の補助結合IDです。
        /// </summary>
        public int? LockUnionId;

        /// <summary>
        /// コード桁数を取得または設定します。
        /// </summary>
        public int CodeLength { get; set; }

        /// <summary>
        /// 本クラスのインスタンスを初期化します。
        /// </summary>
        public BCHojoMethodContext() { }

        /// <summary>
        /// エラーメッセージを格納した<see cref="TORMETO.BaseFramework.BusinessResult" />オブジェクトを指定して
        /// 本クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="result">エラーメッセージを格納した<see cref="TORMETO.BaseFramework.BusinessResult" />オブジェクト</param>
        public BCHojoMethodContext(BusinessResult result) : base(result) { }

        /// <summary>
        /// 「@@は削除できません...」などで使用されるマスタ名と参照しているマスタ名を取得します。
        /// </summary>
        public override string MasterName { get { return "補助科目"; } }
        
        /// <summary>
        /// ロックテーブルに記録するロック名を取得します。
        /// </summary>
        public override string LockName { get { return "HojoUnion"; } }

        /// <summary>
        /// ロックテーブルに記録する補助結合IDを取得します。
        /// </summary>
        /// <returns>ロックテーブルに記録する補助結合ID</returns>
        protected override int GetLockTargetId()
        {
            // Picks the lock id in priority order: an explicit LockUnionId first, then the
            // HojoUnionId of a BEHojo Target, and finally the base class's id.
            if (LockUnionId != null)
            {
                return (int)LockUnionId;
            }

            BEHojo target = Target as BEHojo;
            if (target != null)
            {
                return target.HojoUnionId;
            }

            return base.GetLockTargetId();
        }

        /// <summary>
        /// 入力されたIDでレコードの取得を行います。
        /// </summary>
        /// <param name="id">補助科目ID</param>
        /// <param name="forUpdate">他のトランザクションによって，参照対象のレコードが変更または削除されることを防止するためにロックを行う場合は
        /// true、他のトランザクションによるレコードの変更を許可する場合は false</param>
        /// <returns>取得結果を返します。</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // Reads by primary key; forUpdate is passed to the select so the row can be locked
            // within the transaction.
            DAHojo daHojo = DAFactory.Instance.CreateDAHojo();

            BEHojoCondition condition = new BEHojoCondition();

            condition.Id = id;

            List<BEHojo> beHojoList = daHojo.Select(condition, forUpdate);

            #region コンテキストにセット

            // Only the first row is used. When there are no rows, Source keeps its earlier value
            // and false is returned.
            if (0 < beHojoList.Count)
            {
                this.Source = beHojoList[0];
                return true;
            }

            return false;

            #endregion
        }

        /// <summary>
        /// Hojoテーブルに重複したレコードがあるかを調べます。
        /// </summary>
        /// <param name="targetHojoId">重複の除外対象の補助科目ID</param>
        /// <param name="code">コード</param>
        /// <param name="kmkId">勘定科目ID</param> 
        /// <returns>true:重複あり　false:重複なし</returns>
        public bool ExistByCode(int targetHojoId, string code, int kmkId)
        {
            DAHojo daHojo = DAFactory.Instance.CreateDAHojo();
            BEHojoCondition condition = new BEHojoCondition();

            condition.Code = code;
            condition.KmkId = kmkId;

            // Finds rows with the same code under the same account, excluding the row being edited
            // by its id. Example: targetHojoId 10 with a match on Id 10 only gives false; matches
            // on Id 10 and 12 give true.
            List<BEHojo> beHojoList = daHojo.Select(condition, false);

            // 対象のコードデータ以外に
            // 重複しているコードを持った情報があったら
            if (0 < beHojoList.Count && beHojoList.Exists(target => target.Id != targetHojoId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hojoテーブルに重複したレコードがあるかを調べます。
        /// </summary>
        /// <param name="targetHojoId">重複の除外対象の補助科目ID</param>
        /// <param name="extendedCode">拡張コード</param>
        /// <param name="kmkId">勘定科目Id</param>
        /// <returns>true:重複あり　false:重複なし</returns>
        public bool ExistByExtendedCode(int targetHojoId, string extendedCode, int kmkId)
        {
            DAHojo daHojo = DAFactory.Instance.CreateDAHojo();
            BEHojoCondition condition = new BEHojoCondition();

            condition.ExtendedCode = extendedCode;
            condition.KmkId = kmkId;

            // Same rule as ExistByCode, but it matches ExtendedCode instead of Code within the
            // account.
            List<BEHojo> beHojoList = daHojo.Select(condition, false);

            // 対象のコードデータ以外に
            // 重複しているコードを持った情報があったら
            if (0 < beHojoList.Count && beHojoList.Exists(target => target.Id != targetHojoId))
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// データースペース依存環境。
        /// レコード毎に違った場合は使用法を再考する必要があります
        /// </summary>
        private BPContext m_BPContext;
        /// <summary>
        /// 	データースペース依存環境を取得するプロパティ
        /// 	フィールドがnullの場合はコールコンテキストから取得したものを格納し返します。
        ///		(はじめてここでフィールドにごみデータがはいらないように注意)
        /// </summary>
        public BPContext BPContext
        {
            get
            {
                // Cached on first read, so later reads return the same instance even if the call
                // context changes.
                if (m_BPContext == null) m_BPContext = CallContextAccessor.GetBPContext();
                return m_BPContext;
            }
        }

        /// <summary>
        ///  コード内部照合順序の取得。
        /// 	RetrieveCollationType の戻りが true の場合に有効です。
        /// </summary>
        public DatabaseCollationType CollationType
        {
            // Reading before a value is set throws InvalidOperationException, because Value of an
            // empty nullable throws. Call RetrieveCollationType first and check its result.
            get { return m_CollationType.Value; }
            set { m_CollationType = value; }
        }
        private DatabaseCollationType? m_CollationType;

        /// <summary>
        /// データベースからの情報取得処理。
        /// </summary>
        /// <returns>戻りはfalseで失敗</returns>
        public bool RetrieveCollationType()
        {
            // A collation that is already known skips the database query.
            if (m_CollationType != null) return true;

            BusinessResult<DatabaseCollationType> result = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(this.BPContext.DatabaseName);
            if (result.Status == BusinessStatus.Error)
            {
                // The three characters starting at index 8 of the error code become the constraint
                // code.
                SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }
            m_CollationType = result.BusinessValue;
            return true;
        }

        /// <summary>
        /// 共通補助リストの取得。
        /// </summary>
        public List<BEHojoSimple> CommonHojoSimpleList { get; set; }

        /// <summary>
        /// 共通補助リストを取得。
        /// </summary>
        /// <param name="hojoUnionId"></param>
        public void RetrieveCommonHojoSimple(int hojoUnionId)
        {
            // 設定している場合、何もしない。
            if (CommonHojoSimpleList != null)
            {
                return;
            }

            // Loaded once per context. Later calls return at once even when given another
            // hojoUnionId, so the list stays that of the first union.
            this.CommonHojoSimpleList = DAFactory.Instance.CreateDAHojo().SelectCommonHojoSimple(hojoUnionId, false);
        }

        /// <summary>
        /// Maps each requested KmkId to its Hojo rows; filled by RetrieveKmkIdKeyHojoSimple.
        /// </summary>
        public Dictionary<int, List<BEHojoSimple>> KmkIdKeyHojoSimpleDic { get; set; }

        /// <summary>
        /// 勘定科目IdKeyの補助リストを取得。
        /// </summary>
        /// <param name="kmkIdList"></param>
        public void RetrieveKmkIdKeyHojoSimple(List<int> kmkIdList)
        {
            // 設定している場合、何もしない。
            if (KmkIdKeyHojoSimpleDic != null)
            {
                return;
            }

            var condition = new BEHojoCondition();
            condition.KmkIdCollection = kmkIdList;
            condition.KmkIdOperator = WhereQueryOperator.Like;

            var dao = DAFactory.Instance.CreateDAHojo();

            var simpleList = dao.SelectSimple(condition);

            // Each requested id gets an empty list first, so ids with no rows still have a key.
            // kmkIdList must hold no repeated ids, since Dictionary.Add throws on a duplicate key.
            // Each returned row's KmkId must also be in the list, or the indexer throws
            // KeyNotFoundException.
            this.KmkIdKeyHojoSimpleDic = new Dictionary<int, List<BEHojoSimple>>();
            kmkIdList.ForEach(kmkId => KmkIdKeyHojoSimpleDic.Add(kmkId, new List<BEHojoSimple>()));
            simpleList.ForEach(target =>
               {
                   KmkIdKeyHojoSimpleDic[target.KmkId].Add(target);
               });
        }

        /// <summary>
        /// 勘定科目データの取得。
        /// </summary>
        public BEKmk Kmk { get; set; }

        /// <summary>
        /// 勘定科目データを指定してデータを取得します。
        /// </summary>
        /// <param name="kmkId">勘定科目ID</param>
        /// <returns>戻りはfalseで失敗</returns>
        public bool RetrieveKmk(int kmkId)
        {
            // 勘定科目情報がセットされていれば、その勘定科目をそのまま返す。
            if (this.Kmk != null && this.Kmk.Id == kmkId)
            {
                return true;
            }

            // With no Comp loaded, pattern 0 is used for the account attribute lookup.
            int pattern = this.Comp == null ? 0 : this.Comp.DefaultKmkAttributePattern;

            // 勘定科目情報がメンバにセットされていない場合
            // 引数として受け取った勘定科目を検索してからセットして返す。
            BusinessEntityResult<List<BEKmk>> beKmkResult = BCFactory.Instance.CreateBCKmk().Find(
                new BEKmkCondition { Id = kmkId, Pattern = pattern });

            // Finding no matching account counts as a failure, the same as a query error. Both
            // produce error 007, which names the Hojo Target.
            if (beKmkResult.Status == BusinessStatus.Error
                || beKmkResult.Target.Count == 0)
            {
                // 参照先のマスタ情報の取得に失敗しました。
                SetConstraintError(new ConstraintReferenceTo("007",
                   ErrorMessageConstraint.GetNotExistRefMasterMessage3("補助科目", (BEHojo)this.Target, "勘定科目")));
                return false;
            }

            // Caches the first match, so a later call with the same kmkId returns true without
            // querying.
            this.Kmk = beKmkResult.Target[0];
            return true;
        }

        /// <summary>
        /// 数字のみのコードを持つ補助科目リストの取得。
        /// </summary>
        public List<BEHojo> NumberCodeHojoList { get; set; }

        /// <summary>
        /// 数字のみのコードを持つ補助科目リストを取得します。
        /// </summary>
        public void RetrieveNumberCodeHojoList()
        {
            var daHojo = DAFactory.Instance.CreateDAHojo();
            var condition = new BEHojoCondition();
            // Not cached: each call re-reads the Hojo rows with an empty condition and replaces
            // the list.
            var list = daHojo.Select(condition);
            // The pattern matches any character outside 0-9, so keeping only the rows where it
            // finds nothing leaves all-digit codes. For example, 0123 stays and A12 is dropped.
            var notNumberPattern = new System.Text.RegularExpressions.Regex("[^0-9]");
            // 数字のみのコードを持つ補助科目のみを抽出する。
            this.NumberCodeHojoList = list.FindAll(target => notNumberPattern.IsMatch(target.Code) == false);
        }
        /// <summary>
        ///   非関連消費税区分の取得。
        /// 	マスターフックで使用する税区分を提供します
        /// </summary>
        public BETaxClass UnrelatedConsumptionTax { get; set; }

        /// <summary>
        /// 非関連消費税区分の取得。
        /// マスターフックで使用する税区分を提供します
        /// </summary>
        public bool RetrieveUnrelatedConsumptionTax()
        {
            if (UnrelatedConsumptionTax != null) return true;
            // Collation must be loaded first, because the cache tool below is built with
            // CollationType.
            if (!RetrieveCollationType()) return false;

            ICacheTool<BETaxClass> cacheTool =
                TORMETO.Acc.BusinessComponent.CacheToolFactory.CreateTaxClassCacheToolAgreeCode("00", this.CollationType);

            // キャッシュから取得する。
            UnrelatedConsumptionTax = cacheTool.Get(BPContext);

            if (UnrelatedConsumptionTax != null) return true;

            // DB取得
            BusinessEntityResult<List<BETaxClass>> result = BCFactory.Instance.CreateBCTaxClass().Find(new BETaxClassCondition()
            {
                Code = "00",
                ByCache = true
            });
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                // The failed result is kept as the inner result, so the caller can see the
                // original error.
                BusinessResult.InnerResult = result;
                return false;
            }
            UnrelatedConsumptionTax = result.Target[0];

            // キャッシュ設定
            cacheTool.Set(UnrelatedConsumptionTax, BPContext, false);

            return true;
        }

        /// <summary>
        /// 補助情報を取得します。
        /// </summary>
        /// <param name="code">コード完全一致検索文字列</param>
        /// <param name="name">名称完全一致検索文字列</param>
        /// <returns>補助情報</returns>
        public BEHojo RetrieveHojo(string code, string name)
        {
            // Both code and name must match exactly. With several matches only the first is
            // returned, and null means none was found.
            BEHojoCondition condition = new BEHojoCondition()
            {
                Code = code,
                CodeOperator = WhereQueryOperator.Equal,
                Name = name,
                NameOperator = WhereQueryOperator.Equal,
            };

            List<BEHojo> beHojoList = DAFactory.Instance.CreateDAHojo().Select(condition, false);
            if (beHojoList.Count == 0)
            {
                return null;
            }

            return beHojoList[0];
        }

        /// <summary>
        /// Exclusive records locked by ConstraintBeginBatchLock; a non-empty list makes that
        /// constraint skip locking again.
        /// </summary>
        public List<BEExclusiveRecord> ExcusiveRecordList { get; set; }

        protected override MasterLockItemType GetMasterLockSelectType
        {
            get { return MasterLockItemType.Both; }
        }
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // Master locks are loaded on demand; if loading fails, the entity is left unchanged.
            if (MasterLocks == null && !RetrieveMasterLocks())
            {
                return;
            }
            var beHojoSimple = entity as BEHojoSimple;
            if (beHojoSimple != null)
            {
                // Looks up the lock by the entity's KmkId. Entities that aren't BEHojoSimple are
                // left as they are.
                var masterLock = MasterLocks.Find(target => target.LockKmkId == beHojoSimple.KmkId);
                if (masterLock != null)
                {
                    beHojoSimple.KmkLockType = masterLock.LockType;
                    // For hidden accounts, the name, kana and formal name are blanked, and
                    // FormalKana too when the entity is a full BEHojo, so the row carries no
                    // display text.
                    if (beHojoSimple.KmkLockType == MasterLockType.Hide)
                    {
                        beHojoSimple.Name = String.Empty;
                        beHojoSimple.Kana = String.Empty;
                        beHojoSimple.FormalName = String.Empty;
                        var beHojo = beHojoSimple as BEHojo;
                        if (beHojo != null)
                        {
                            beHojo.FormalKana = String.Empty;
                        }
                    }
                }
                else
                {
                    // When the account has no lock entry, the type is reset to None, replacing any
                    // earlier value.
                    beHojoSimple.KmkLockType = MasterLockType.None;
                }
            }
        }
        protected override void CheckMasterLockCore(TORMETO.Acc.BusinessEntity.IBuMasterLock entity)
        {
            // 補助科目では部門ロックを行っていないため、空のメソッドとしています。
        }

        /// <summary>
        /// 補助科目リストの取得。
        /// </summary>
        public List<BEHojo> Targets { get; set; }

        /// <summary>
        /// 再構築元データエリア
        /// </summary>
        public BECommonDataArea PreviousDataArea { get; set; }

        /// <summary>
        /// 再構築元データエリアを取得します。
        /// </summary>
        /// <returns>エラーが無かった場合はmethodContext.ConstraintError は (string)null を返します。</returns>
        public bool RetrievePreviousDataArea()
        {
            if (PreviousDataArea != null) { return true; }

            // Comp must be loaded, because its PreviousAreaName names the source area.
            if (!this.RetrieveComp()) { return false; }

            // 再構築元が登録されていないので、再構築はできません。
            if (string.IsNullOrEmpty(Comp.PreviousAreaName))
            {
                // Returns false here without setting a constraint error, as it also does below
                // when the area isn't found.
                return false;
            }

            // Looks the area up by name with the InActice status.
            var areaData = BCCommonFactory.Instance.CreateBCCommonDataArea().GetByName_Internal(Comp.PreviousAreaName, DataAreaStatus.InActice, false);
            if (areaData == null)
            {
                return false;
            }
            PreviousDataArea = areaData;
            return true;
        }

        public BECommonAreaUser PreviousAreaUser { get; set; }

        /// <summary>
        /// 再構築元データエリアのユーザー情報を取得します。
        /// </summary>
        /// <returns>エラーが無かった場合はmethodContext.ConstraintErrorは(string)nullを返します。</returns>
        public bool RetrievePreviousAreaUser()
        {
            if (PreviousAreaUser != null) { return true; }

            // Uses Comp without loading it, so Comp must already be set, for example by
            // RetrievePreviousDataArea through RetrieveComp.
            BusinessEntityResult<BEAreaUser> result = BCFactory.Instance.CreateBCAreaUser().IsAreaUser(Comp.PreviousAreaName);
            if (result.Status == BusinessStatus.Error)
            {
                SetConstraintError(result.ErrorCode.Substring(8, 3), result.ErrorMessage);
                return false;
            }

            PreviousAreaUser = result.Target;
            return true;
        }


    }
}
