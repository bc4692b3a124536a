/*
 * Holds the state of one beginning-balance call. It names and keys the exclusive lock, and it
 * looks up and caches the referenced account (Kmk), sub-account (Hojo), department (Bu) and
 * foreign-currency masters. It also reads or rewrites the related DateZan and DateZanFCInfo rows.
 * Most Retrieve methods fill a property and return true, or record a constraint error on the
 * shared BusinessResult and return false, so callers must check the bool before using the
 * property. Single-item lookups use the matching dictionary when it has entries. The dictionaries
 * are loaded at most once per context, so the first overload to run decides their contents.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 期首残高　メソッド制御レイヤーよりアクセス可能な業務ロジック処理（ＢＣ）
    /// </summary>
    internal class BCBeginningBalanceMethodContext
        : BCMasterLockMasterMethodContextBase, ICollectionMethodContext<BEBeginningBalance>
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCBeginningBalanceMethodContext()
            : base()
        {
            // 処理なし
        }

        /// <summary>
        /// BusinessResult付きのコンストラクタ
        /// </summary>
        /// <param name="result">BusinessResult</param>
        public BCBeginningBalanceMethodContext(BusinessResult result)
            : base(result)
        {
            // 処理なし
        }

        #endregion


        #region Override Property

        /// <summary>
        /// マスタ名
        /// </summary>
        public override string MasterName
        {
            // Fixed master name; EntityName returns this same text, so changing it changes both
            // values.
            get { return "期首残高"; }
        }

        /// <summary>
        /// 登録対象のビジネスエンティティ名
        /// </summary>
        public override string EntityName
        {
            get { return MasterName; }
        }

        #endregion


        #region 独自のプロパティ・メソッド

        /// <summary>
        /// ロック対象種別を取得/設定します。
        /// </summary>
        internal BeginningBalanceLockType LockType
        {
            // Read only by LockName in this class, where its value alone picks the switch branch;
            // set it before the lock name is requested.
            get;
            set;
        }

        /// <summary>
        /// ロック名を返します。
        /// </summary>
        public override string LockName
        {
            get
            {
                // Stays empty when LockType matches none of the three cases, so an unexpected
                // value gives an empty lock name rather than an exception.
                string lockTargetName = string.Empty;
                switch (this.LockType)
                {
                    case BeginningBalanceLockType.BeginningBalance:
                        lockTargetName = "BeginningBalance";
                        break;
                    case BeginningBalanceLockType.DateZan:
                        lockTargetName = "DateZan";
                        break;
                    case BeginningBalanceLockType.BeginningBalanceFC:
                        // The foreign-currency lock needs the condition's ForeignCurrencyId, so a
                        // missing condition, or one of another type, throws
                        // InvalidOperationException instead of building a name.
                        BEBeginningBalanceCondition target = this.Condition as BEBeginningBalanceCondition;
                        if (target == null)
                        {
                            throw AccExceptionFactory.CreateInvalidOperationException("Condition");
                        }
                        // For example, ForeignCurrencyId 3 gives "BeginningBalanceFC_3", so each
                        // currency gets its own lock name, while the other two kinds use one fixed
                        // name each.
                        lockTargetName = "BeginningBalanceFC_" + target.ForeignCurrencyId;
                        break;
                }
                return lockTargetName;
            }
        }

        /// <summary>
        /// ロック対象キーの取得(「排他制御中のリレーション」用)
        /// </summary>
        /// <returns>ロック対象キー</returns>
        protected override MultipleKey GetLockTargetKey()
        {
            // Wraps the single id from GetLockTargetId, so the key is the condition's department
            // id, or 0 when there is no usable condition.
            return new MultipleKey(this.GetLockTargetId());
        }

        /// <summary>
        /// 排他制御対象となるマスタ自身もしくは直接の参照先のIDを取得します。
        /// </summary>
        /// <returns>ロック対象ID(複数の場合は、最初の1件目)</returns>
        protected override int GetLockTargetId()
        {
            // Without a BEBeginningBalanceCondition this returns 0 instead of throwing, unlike the
            // foreign-currency branch of LockName.
            BEBeginningBalanceCondition target = this.Condition as BEBeginningBalanceCondition;
            if (target == null)
            {
                return 0;
            }
            else
            {
                return target.BuId;
            }
        }

        /// <summary>
        /// 日付残高マスタデータを取得/設定します。
        /// </summary>
        public BEDateZan ModifyTargetSource
        {
            // Set only by RetrieveModifyDateZanTarget; a later failed retrieval leaves the earlier
            // value in place, so rely on that method's result rather than on a null check.
            get;
            private set;
        }

        /// <summary>
        /// 日付残高マスタの指定した部門、補助科目、科目に該当するレコードを検索し
        /// 取得できなければfalseを返す
        /// </summary>
        /// <param name="beBeginningBalance">対象期首残高情報</param>
        /// <returns></returns>
        public bool RetrieveModifyDateZanTarget(BEBeginningBalance beBeginningBalance)
        {
            // Matches Bu, Kmk and Hojo exactly, and only rows whose Date equals IntDate.Empty; the
            // foreign-currency variant below uses the same key plus ForeignCurrencyId.
            var dateZanCondition = new BEDateZanCondition
            {
                BuId = beBeginningBalance.BuId, // 部門
                BuIdOperator = WhereQueryOperator.Equal,
                KmkId = beBeginningBalance.KmkId, // 科目
                KmkIdOperator = WhereQueryOperator.Equal,
                HojoId = beBeginningBalance.HojoId, // 補助科目
                HojoIdOperator = WhereQueryOperator.Equal,
                Date = IntDate.Empty, 
                DateOperator = WhereQueryOperator.Equal
            };

            var beDateZanResults = BCFactory.Instance.CreateBCDateZan().Find(dateZanCondition);
            // An error and an empty result both give false, and no constraint error is set here,
            // so the caller decides how to report the missing row.
            if (beDateZanResults.Status == BusinessStatus.Error
                || beDateZanResults.Target.Count == 0)
            {
                return false;
            }

            // 対象が存在する前提
            this.ModifyTargetSource = beDateZanResults.Target[0];
            // Only Target[0] was kept; any further matching rows are ignored.
            return true;
        }

        /// <summary>
        /// 変更対象の日付残高差額情報を取得/設定します。
        /// </summary>
        public BEDateZanFCInfo ModifyTargetSourceFCInfo
        {
            // Set only by RetrieveModifyDateZanTargetFCInfo and, like ModifyTargetSource, not
            // cleared when a later retrieval fails.
            get;
            private set;
        }

        /// <summary>
        /// 日付残高差額情報マスタの指定した部門、補助科目、科目に該当するレコードを検索し
        /// 取得できなければfalseを返す
        /// </summary>
        /// <param name="beBeginningBalance">対象期首残高情報</param>
        /// <returns></returns>
        public bool RetrieveModifyDateZanTargetFCInfo(BEBeginningBalance beBeginningBalance)
        {
            // Same key as RetrieveModifyDateZanTarget plus ForeignCurrencyId, so each currency of
            // one department, account and sub-account is looked up separately.
            BEDateZanFCInfoCondition dateZanFCInfoCondition = new BEDateZanFCInfoCondition();
            dateZanFCInfoCondition.BuId = beBeginningBalance.BuId; // 部門
            dateZanFCInfoCondition.BuIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.KmkId = beBeginningBalance.KmkId; // 科目
            dateZanFCInfoCondition.KmkIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.HojoId = beBeginningBalance.HojoId; // 補助科目
            dateZanFCInfoCondition.HojoIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.ForeignCurrencyId = beBeginningBalance.ForeignCurrencyId; // 外貨ID
            dateZanFCInfoCondition.ForeignCurrencyIdOperator = WhereQueryOperator.Equal;
            dateZanFCInfoCondition.Date = IntDate.Empty;
            dateZanFCInfoCondition.DateOperator = WhereQueryOperator.Equal;

            var beDateZanFCInfoResults = BCFactory.Instance.CreateBCDateZanFCInfo().Find(dateZanFCInfoCondition);
            // Error and no match both return false without touching BusinessResult; when several
            // rows match, the first one is taken.
            if (beDateZanFCInfoResults.Status == BusinessStatus.Error
                || beDateZanFCInfoResults.Target.Count == 0)
            {
                return false;
            }

            // 対象が存在する前提
            this.ModifyTargetSourceFCInfo = beDateZanFCInfoResults.Target[0];
            return true;
        }

      

        /// <summary>
        /// 部門の排他制御情報を取得/設定します。
        /// </summary>
        public BEExclusiveRecord ExclusiveRecordBu { get; set; }

        /// <summary>
        /// 部門のロックが重複しているかどうかを取得/設定します。
        /// </summary>
        public bool IsRepeatedLockBu { get; set; }
        /// <summary>
        /// 勘定科目の排他制御情報を取得/設定します。
        /// </summary>
        public BEExclusiveRecord ExclusiveRecordKmk { get; set; }

        /// <summary>
        /// 勘定科目のロックが重複しているかどうかを取得/設定します。
        /// </summary>
        public bool IsRepeatedLockKmk { get; set; }

      
        /// <summary>
        /// 補助科目の排他制御情報を取得/設定します。
        /// </summary>
        public BEExclusiveRecord ExclusiveRecordHojo { get; set; }

        /// <summary>
        /// 補助科目のロックが重複しているかどうかを取得/設定します。
        /// </summary>
        public bool IsRepeatedLockHojo { get; set; }
        /// <summary>
        /// 外貨の排他制御情報を取得/設定します。
        /// </summary>
        public BEExclusiveRecord ExclusiveRecordForeignCurrency { get; set; }

        #region Kmk

        /// <summary>
        /// 取得した勘定科目を取得/設定します。
        /// </summary>
        public BEKmk Kmk { get; set; }

        /// <summary>
        /// 引数の勘定科目情報を取得します。取得できなかった場合はfalseを返します。
        /// </summary>
        /// <param name="kmkId">勘定科目ID</param>
        /// <returns>処理結果</returns>
        public bool RetrieveKmk(int kmkId)
        {
            // 既に取得済みの場合
            if (this.Kmk != null && this.Kmk.Id == kmkId)
            {
                // A cache hit on the same id returns at once without consulting KmkDic or the
                // master, so repeated checks of one account cost no query.
                return true;
            }

            // 勘定科目辞書が未セットの場合
            if (this.KmkDic == null || this.KmkDic.Count == 0)
            {
                // 会社基本マスタ情報の取得
                if (!this.RetrieveComp())
                {
                    // RetrieveComp runs only when KmkDic is null or empty. It supplies Comp, whose
                    // DefaultKmkAttributePattern the fallback query below needs, and its failure
                    // ends the lookup with false.
                    return false;
                }
            }

            // 処理の分岐
            BEKmk kmk = null;
            // A non-empty dictionary is treated as complete: an id missing from it leaves kmk null
            // and ends in the not-exist error without a query, whereas RetrieveBu falls back to
            // the master in that case.
            if (this.KmkDic != null && this.KmkDic.Count != 0)
            {
                // 辞書からデータを取得
                if (this.KmkDic.ContainsKey(kmkId))
                {
                    kmk = this.KmkDic[kmkId];
                }
            }
            else
            {
                // 勘定科目情報の取得を行う。機能IDも違いにつき、条件に合致するデータを取ってくる
                BEKmkCondition condition = new BEKmkCondition();
                condition.Id = kmkId;
                // The default attribute pattern from Comp is the same filter that both dictionary
                // loaders apply.
                condition.Pattern = this.Comp.DefaultKmkAttributePattern;
                BusinessEntityResult<List<BEKmk>> beResult = BCFactory.Instance.CreateBCKmk().Find(condition);

                // Both an error and any count other than one (none, or several) count as not
                // found.
                if (beResult.Status == BusinessStatus.Error || beResult.Target.Count != 1)
                {
                    kmk = null;
                }
                else
                {
                    kmk = beResult.Target[0];
                }
            }
            if (kmk == null)
            {
                // 存在しない参照先マスタです。
                string message = ErrorMessageConstraint.GetNotExistRefMasterMessage1("期首残高", "勘定科目");
                // Records the reference error on the shared result; Kmk keeps its previous value.
                this.SetConstraintError("007", message);
                return false;
            }

            // Cached so the next call with the same id returns at the first check.
            this.Kmk = kmk;

            return true;
        }

        /// <summary>
        /// 取得した勘定科目を辞書型で取得/設定します。
        /// </summary>
        public Dictionary<int, BEKmk> KmkDic { get; set; }

        /// <summary>
        /// メソッドコンテキストに設定されている条件をもとに勘定科目を
        /// 辞書型で取得します。データが存在しない場合は空の辞書を返します。
        /// </summary>
        /// <returns>
        /// 処理結果。勘定科目が１件も存在しない場合はfalseを返す。
        /// 検索条件の不備、システムエラーが発生した場合は、
        /// メソッドコンテキストの結果を書き換えた上で false を返す。
        /// </returns>
        public bool RetrieveKmkDictionary()
        {
            // 既に取得済みの場合
            if (KmkDic != null)
            {
                // Any non-null dictionary, even an empty one, counts as loaded, and the id-list
                // overload shares this field, so a second call never fetches again.
                return true;
            }

            // 会社基本マスタ情報の取得
            if (!this.RetrieveComp())
            {
                // Comp must be loaded before its pattern can be read; on failure KmkDic stays
                // null, so a later call tries again.
                return false;
            }

            // 勘定科目情報の取得を行う。機能IDも違いにつき、条件に合致するデータを取ってくる
            var beKmkCondition = new BEKmkCondition
            {
                Pattern = this.Comp.DefaultKmkAttributePattern
            };
            // No Id filter is set, so every account matching the default pattern is loaded.
            BusinessEntityResult<List<BEKmk>> beResult = BCFactory.Instance.CreateBCKmk().Find(beKmkCondition);

            // 取得に失敗したらエラー
            if (beResult.Status == BusinessStatus.Error)
            {
                // Uses the three characters starting at index 8 of the error code as the
                // constraint code, so the code must be at least 11 characters long or Substring
                // throws ArgumentOutOfRangeException. InnerResult keeps the original failure for
                // the caller.
                this.SetConstraintError(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                this.BusinessResult.InnerResult = beResult;
                return false;
            }

            // LINQで辞書型へ変換
            this.KmkDic = beResult.Target.ToDictionary(target => target.Id);

            // A successful search with no rows still returns true and leaves KmkDic empty;
            // ToDictionary throws ArgumentException if two rows share an Id.
            return true;
        }

        /// <summary>
        /// メソッドコンテキストに指定した引数の勘定科目を辞書型で取得します。
        /// データが存在しない場合は空の辞書を返します。
        /// </summary>
        /// <param name="idList">条件にする勘定科目IDリスト</param>
        /// <returns>
        /// 処理結果。勘定科目が１件も存在しない場合はfalseを返す。
        /// 検索条件の不備、システムエラーが発生した場合は、
        /// メソッドコンテキストの結果を書き換えた上で false を返す。
        /// </returns>
        public bool RetrieveKmkDictionary(List<int> idList)
        {
            // 既に取得済みの場合
            if (KmkDic != null)
            {
                // If the unfiltered overload ran first, its full dictionary is kept and idList is
                // ignored; if this overload ran first, ids outside its list stay absent for the
                // whole context.
                return true;
            }

            // 会社基本マスタ情報の取得
            if (!this.RetrieveComp())
            {
                return false;
            }

            // The In operator loads only the listed accounts in one query, still filtered by the
            // default pattern; for idList {10, 12} the dictionary holds at most keys 10 and 12.
            var condition = new BEKmkCondition
            {
                IdCollection = idList,
                IdOperator = WhereQueryOperator.In,
                Pattern = this.Comp.DefaultKmkAttributePattern
            };
            BusinessEntityResult<List<BEKmk>> beResult = BCFactory.Instance.CreateBCKmk().Find(condition);

            // 取得に失敗したらエラー
            if (beResult.Status == BusinessStatus.Error)
            {
                // Same error mapping as the unfiltered overload: characters 8 to 10 of the code
                // become the constraint code.
                this.SetConstraintError(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                this.BusinessResult.InnerResult = beResult;
                return false;
            }

            // LINQで辞書型へ変換
            this.KmkDic = beResult.Target.ToDictionary(target => target.Id);

            // Listed ids with no matching account are simply absent, and RetrieveKmk then reports
            // them as nonexistent without querying.
            return true;
        }

        #endregion

        #region Hojo

        /// <summary>
        /// 取得した補助科目を取得/設定します。
        /// </summary>
        public BEHojoSimple Hojo { get; set; }

        /// <summary>
        /// 引数の補助科目情報を取得します。取得できなかった場合はfalseを返します。
        /// </summary>
        /// <param name="hojoId">補助科目ID</param>
        /// <returns>処理結果</returns>
        public bool RetrieveHojo(int hojoId)
        {
            // 既に取得済みの場合
            if (this.Hojo != null && this.Hojo.Id == hojoId)
            {
                // Same-id cache hit, as in RetrieveKmk; no query and no error handling run.
                return true;
            }

            // 処理の分岐
            BEHojoSimple hojo = null;
            // Unlike RetrieveKmk, no company data is needed. A null or empty HojoDic leads to a
            // direct query by id, while a non-empty one is treated as complete and a missing key
            // fails.
            if (this.HojoDic != null && this.HojoDic.Count != 0)
            {
                // 辞書からデータを取得する。　参考：http://msdn.microsoft.com/ja-jp/library/s7ys75cs.aspx
                if (this.HojoDic.ContainsKey(hojoId))
                {
                    hojo = this.HojoDic[hojoId];
                }
            }
            else
            {
                // 補助科目情報の取得を行う。
                BusinessEntityResult<List<BEHojoSimple>> beResult = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition { Id = hojoId });
                // An error or any count other than exactly one row is treated as not found.
                if (beResult.Status == BusinessStatus.Error || beResult.Target.Count != 1)
                {
                    hojo = null;
                }
                else
                {
                    hojo = beResult.Target[0];
                }
            }

            if (hojo == null)
            {
                // 存在しない参照先マスタです。
                string message = ErrorMessageConstraint.GetNotExistRefMasterMessage1("期首残高", "補助科目");
                // Same constraint code as the account and department lookups; Hojo keeps its
                // earlier value.
                this.SetConstraintError("007", message);
                return false;
            }

            this.Hojo = hojo;

            return true;
        }

        /// <summary>
        /// 取得した補助科目を辞書型で取得/設定します。
        /// </summary>
        public Dictionary<int, BEHojoSimple> HojoDic { get; set; }

        /// <summary>
        /// メソッドコンテキストに設定されている条件をもとに補助科目辞書を取得します。
        /// </summary>
        /// <returns>
        /// 処理結果。補助科目が１件も存在しない場合はfalseを返す。
        /// 検索条件の不備、システムエラーが発生した場合は、
        /// メソッドコンテキストの結果を書き換えた上で false を返す。
        /// </returns>
        public bool RetrieveHojoDictionary()
        {
            // 既に取得済みの場合
            if (this.HojoDic != null)
            {
                // Any non-null HojoDic, even an empty one, counts as loaded; the id-list overload
                // shares this check and this field.
                return true;
            }

            // 補助科目情報取得
            BusinessEntityResult<List<BEHojoSimple>> beResult = BCFactory.Instance.CreateBCHojo().FindSimple(null);

            // 取得に失敗したらエラー
            if (beResult.Status == BusinessStatus.Error)
            {
                // The error code must be at least 11 characters long, because characters 8 to 10
                // become the constraint code.
                this.SetConstraintError(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                this.BusinessResult.InnerResult = beResult;
                return false;
            }

            // LINQで辞書型へ変換
            this.HojoDic = beResult.Target.ToDictionary(target => target.Id);

            // Built from FindSimple called with a null condition; ToDictionary throws
            // ArgumentException on duplicate Ids, and an empty result still returns true.
            return true;
        }

        /// <summary>
        /// メソッドコンテキストに指定した引数をもとに補助科目辞書を取得します。
        /// </summary>
        /// <param name="idList">条件にする補助科目IDリスト</param>
        /// <returns>
        /// 処理結果。補助科目が１件も存在しない場合はfalseを返す。
        /// 検索条件の不備、システムエラーが発生した場合は、
        /// メソッドコンテキストの結果を書き換えた上で false を返す。
        /// </returns>
        public bool RetrieveHojoDictionary(List<int> idList)
        {
            // 既に取得済みの場合
            if (this.HojoDic != null)
            {
                // Returns whatever dictionary is already loaded, even if it came from the
                // unfiltered overload or from a different idList.
                return true;
            }

            // 補助科目情報取得
            var condition = new BEHojoCondition
            {
                IdCollection = idList, IdOperator = WhereQueryOperator.In
            };
            // The In operator fetches only the listed sub-accounts, in one query.
            BusinessEntityResult<List<BEHojoSimple>> beResult = BCFactory.Instance.CreateBCHojo().FindSimple(condition);

            // 取得に失敗したらエラー
            if (beResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                this.BusinessResult.InnerResult = beResult;
                return false;
            }

            // LINQで辞書型へ変換
            this.HojoDic = beResult.Target.ToDictionary(target => target.Id);

            // Listed ids with no row are absent from HojoDic, and RetrieveHojo then fails for them
            // instead of querying again.
            return true;
        }

        #endregion

        #region Bu

        /// <summary>
        /// 取得した部門を取得/設定します。
        /// </summary>
        public BEBu Bu { get; set; }

        /// <summary>
        /// 引数の部門情報を取得します。
        /// 取得できなかった場合はfalseを返します。
        /// </summary>
        /// <param name="buId">部門ID</param>
        /// <returns>処理結果</returns>
        public bool RetrieveBu(int buId)
        {
            // 既に取得済みの場合
            if (this.Bu != null && this.Bu.Id == buId)
            {
                // Same-id cache hit; returns before the dictionary or the master is touched.
                return true;
            }

            // 部門辞書からデータが取得できた場合
            BusinessEntityResult<List<BEBu>> beResult;
            // Only a non-empty dictionary is consulted, and a hit is cached into Bu at once.
            if (this.BuDic != null && this.BuDic.Count > 0)
            {
                BEBu bebu = null;
                // A miss falls through to the master query below instead of failing, so a partial
                // dictionary is backed up by a direct lookup per id.
                if (this.BuDic.TryGetValue(buId, out bebu))
                {
                    this.Bu = bebu;
                    return true;
                }
            }

            // 部門マスタから再度検索する
            beResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { Id = buId });

            // 1件も取得できない場合はエラーとする
            if (beResult.Status == BusinessStatus.Error || beResult.Target.Count != 1)
            {
                // 存在しない参照先マスタです。
                string message = ErrorMessageConstraint.GetNotExistRefMasterMessage1("期首残高", "部門");
                // Reached when the query errors or returns anything other than exactly one
                // department; Bu keeps its previous value.
                this.SetConstraintError("007", message);
                return false;
            }

            // Cached so the next call with this id returns at the first check.
            this.Bu = beResult.Target[0];
            return true;
        }

        /// <summary>
        /// 取得した部門を辞書型で取得/設定します。
        /// </summary>
        public Dictionary<int, BEBu> BuDic
        {
            get;
            set;
        }

        /// <summary>
        /// メソッドコンテキストに指定した引数をもとに部門辞書を取得します。
        /// </summary>
        /// <param name="idList">条件にする部門IDリスト</param>
        /// <returns>処理結果</returns>
        public bool RetrieveBuDictionary(List<int> idList)
        {
            // 既に取得済みの場合
            if (this.BuDic != null)
            {
                // Any non-null dictionary, even an empty one, counts as loaded, so the idList of
                // later calls is ignored.
                return true;
            }

            // 機能IDが違えど、同じ条件で取得できるので再利用可能
            BusinessEntityResult<List<BEBu>> beResult =
                BCFactory.Instance.CreateBCBu().Find(new BEBuCondition { IdCollection = idList, IdOperator = WhereQueryOperator.In });

            // 取得に失敗したらエラー
            if (beResult.Status == BusinessStatus.Error)
            {
                // Error mapping as in the other loaders: characters 8 to 10 of the error code
                // become the constraint code, and the original result is kept as InnerResult.
                this.SetConstraintError(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                this.BusinessResult.InnerResult = beResult;
                return false;
            }

            // LINQで辞書型へ変換。キーがかぶるようならException
            this.BuDic = beResult.Target.ToDictionary(target => target.Id);

            // An empty result still returns true with an empty BuDic, which RetrieveBu then skips
            // in favour of queries by id.
            return true;
        }

        #endregion

        #region ForeignCurrency

        /// <summary>
        /// 外貨情報を格納/取得します。
        /// </summary>
        public BEForeignCurrency ForeignCurrency { get; set; }

        /// <summary>
        /// 引数の外貨情報を取得します。取得できなかった場合はfalseを返します。
        /// </summary>
        /// <param name="foreignCurrencyId">外貨ID</param>
        /// <returns>処理結果</returns>
        public bool RetrieveForeignCurrency(int foreignCurrencyId)
        {
            // 既に取得済みの場合
            if (this.ForeignCurrency != null && this.ForeignCurrency.Id == foreignCurrencyId)
            {
                // Same-id cache hit; the dictionary and the master are skipped.
                return true;
            }

            // 外貨通貨辞書からデータが取得できた場合
            BusinessEntityResult<List<BEForeignCurrency>> beResult;
            // A hit in a non-empty dictionary is cached and returned; a miss, as in RetrieveBu,
            // falls through to a direct query.
            if (this.ForeignCurrencyDic != null && this.ForeignCurrencyDic.Count > 0)
            {
                BEForeignCurrency target = null;
                if (this.ForeignCurrencyDic.TryGetValue(foreignCurrencyId, out target))
                {
                    this.ForeignCurrency = target;
                    return true;
                }
            }

            // Queries by the single id; an error or any count other than one becomes the not-exist
            // error for the currency.
            var foreigncondition = new BEForeignCurrencyCondition
            {
                Id = foreignCurrencyId
            };
            // 外貨通貨マスタから再度検索する
            beResult = BCFactory.Instance.CreateBCForeignCurrency().Find(foreigncondition);

            // 1件も取得できない場合はエラーとする
            if (beResult.Status == BusinessStatus.Error || beResult.Target.Count != 1)
            {
                // 存在しない参照先マスタです。
                string message = ErrorMessageConstraint.GetNotExistRefMasterMessage1("期首残高", "外貨");
                this.SetConstraintError("007", message);
                return false;
            }

            // Cached so the next call with the same currency id returns at the first check.
            this.ForeignCurrency = beResult.Target[0];
            return true;
        }

        /// <summary>
        /// 外貨情報を辞書型で取得/設定します。
        /// </summary>
        public Dictionary<int, BEForeignCurrency> ForeignCurrencyDic { get; set; }

        /// <summary>
        /// メソッドコンテキストに指定した引数をもとに外貨辞書を取得します。
        /// </summary>
        /// <param name="idList">条件にする外貨IDリスト</param>
        /// <returns>処理結果</returns>
        public bool RetrieveForeignCurrencyDictionary(List<int> idList)
        {
            // 既に取得済みの場合
            if (this.ForeignCurrencyDic != null)
            {
                // Loaded at most once per context; later calls return true whatever idList holds.
                return true;
            }

            // 機能IDが違えど、同じ条件で取得できるので再利用可能
            BusinessEntityResult<List<BEForeignCurrency>> beResult =
                BCFactory.Instance.CreateBCForeignCurrency().Find(new BEForeignCurrencyCondition { IdCollection = idList, IdOperator = WhereQueryOperator.In });

            // 取得に失敗したらエラー
            if (beResult.Status == BusinessStatus.Error)
            {
                // Characters 8 to 10 of the error code become the constraint code, so the code
                // must be at least 11 characters long.
                this.SetConstraintError(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                this.BusinessResult.InnerResult = beResult;
                return false;
            }

            // LINQで辞書型へ変換。キーがかぶるようならException
            this.ForeignCurrencyDic = beResult.Target.ToDictionary(target => target.Id);

            // An empty result still gives true and an empty dictionary, which
            // RetrieveForeignCurrency bypasses by querying per id.
            return true;
        }

        /// <summary>
        /// 会社基本マスタの外貨管理の状態を返します。
        /// </summary>
        public bool FCManageState { get; private set; }

        /// <summary>
        /// 会社基本マスタの外貨管理の状態を取得する
        /// </summary>
        /// <returns>処理結果</returns>
        public bool RetrieveFCManageState()
        {
            // グローバルキャッシュを更新
            var syncCacheResult = BCFactory.Instance.CreateBCComp().SyncCache();
            // The sync must succeed before the state is read; if it fails, FCManageState keeps its
            // previous value and the error goes into the shared result.
            if (syncCacheResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(syncCacheResult.ErrorCode.Substring(8, 3), syncCacheResult.ErrorMessage);
                this.BusinessResult.InnerResult = syncCacheResult;
                return false;
            }
        
            // 結果取得
            var isFCManageResult = BCFactory.Instance.CreateBCComp().GetFCManageState();
            // Read through a separately created component after the sync; only the BusinessValue
            // of a non-error result reaches FCManageState.
            if (isFCManageResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(isFCManageResult.ErrorCode.Substring(8, 3), isFCManageResult.ErrorMessage);
                this.BusinessResult.InnerResult = isFCManageResult;
                return false;
            }

            // 外貨管理状態をセットする
            this.FCManageState = isFCManageResult.BusinessValue;
            // Unlike the dictionaries, this state is not cached: every call syncs and reads again.
            return true;
        }

        #endregion

        #region Override Method

        /// <summary>
        /// ロック対象の項目を取得
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get
            {
                // The account is the only lock item type this context reports.
                return MasterLockItemType.Kmk;
            }
        }

        /// <summary>
        /// 勘定科目コードのロックチェック
        /// </summary>
        /// <param name="entity">勘定科目インターフェース</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // まだ、取得中、取得に失敗した場合はこれ以上処理しない。
            if (this.MasterLocks == null && !this.RetrieveMasterLocks())
            {
                // MasterLocks is loaded on first use and reused afterwards; if loading fails, the
                // entity is left unchanged.
                return;
            }

            // The cast throws InvalidCastException for any entity other than BEBeginningBalance.
            BEBeginningBalance model = (BEBeginningBalance)entity;

            // 勘定科目で検索
            BEMasterLock masterLock = this.MasterLocks.Find(target => target.LockBuId == 0 && target.LockKmkId == model.KmkId);
            // Only an account-wide lock (LockBuId 0) on this account counts, and Find returns the
            // first such entry; with no match, KmkLockType and Money are left as they were.
            if (masterLock != null)
            {
                // 1件でも見つかったら。それらを更新
                model.KmkLockType = masterLock.LockType;

                // ロック対象のマスタなので、使用できなかったら値を空で更新しておく（不正なデータで指定されていた場合もあるので）
                if (model.KmkLockType == MasterLockType.Use)
                {
                    // With the Use lock type the amount is forced to zero, so any amount sent in
                    // for this account is discarded.
                    model.Money = decimal.Zero;
                }
            }
        }

        /// <summary>
        /// 部門コードのロックチェック
        /// </summary>
        /// <param name="entity">部門インターフェース</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
            // まだ、取得中、取得に失敗した場合はこれ以上処理しない。
            if (this.MasterLocks == null && !this.RetrieveMasterLocks())
            {
                // Same lazy load as the account check; a failed load leaves the entity unchanged.
                return;
            }

            // The cast throws InvalidCastException for any entity other than BEBeginningBalance.
            BEBeginningBalance model = (BEBeginningBalance)entity;

            // 部門が入力されている場合
            if (model.BuId > 0)
            {
                // 部門で検索
                BEMasterLock masterLock = this.MasterLocks.Find(target => target.LockKmkId == 0 && target.LockBuId == model.BuId);
                // When a department is given, only a department-wide lock (LockKmkId 0) on that
                // department counts; no match leaves BuLockType and Money untouched.
                if (masterLock != null)
                {
                    // 1件でも見つかったら。それらを更新
                    model.BuLockType = masterLock.LockType;

                    // ロック対象のマスタなので、使用できなかったら値を空で更新しておく（不正なデータで指定されていた場合もあるので）
                    if (model.BuLockType == MasterLockType.Use)
                    {
                        model.Money = decimal.Zero;
                    }
                    return;
                }
            }
            else
            {
                // 相手科目可否を判定
                // 否認のデータがあり、実績使用の場合は相手科目使用不可とする
                bool oppFUnUse = this.MasterLocks.Exists(
                    target => target.LockBuId > 0 && target.LockType == MasterLockType.Use);

                // 否認のデータで使用不可の部門がある場合は相手科目使用不可とする
                bool hasUnUse = this.MasterLocks.Exists(
                    target => target.LockBuId > 0 && target.LockType == MasterLockType.UnUse);

                // 使用可否
                MasterLockType masterLockType = MasterLockType.Other;
                // Without a department, the result sums up all department locks: any Use wins over
                // any UnUse, and Other means neither exists. For example, locks {Bu 5: UnUse, Bu
                // 7: Use} give Use, {Bu 5: UnUse} gives UnUse, and an empty list gives Other.
                if (oppFUnUse)
                {
                    // 実績使用がある場合は使用不可
                    masterLockType = MasterLockType.Use;
                }
                else if (hasUnUse)
                {
                    // 使用不可のものがある場合は使用不可
                    masterLockType = MasterLockType.UnUse;
                }

                // 結果更新
                model.BuLockType = masterLockType;

                // ロック対象のマスタなので、使用できなかったら値を空で更新しておく（不正なデータで指定されていた場合もあるので）
                if (model.BuLockType == MasterLockType.Use)
                {
                    // Same zeroing as in the department and account cases, applied when the
                    // summary is Use.
                    model.Money = decimal.Zero;
                }
            }
        }

        #endregion

        #region 日付残高差額情報マスタ関連

        /// <summary>
        /// FC管理・未管理情報
        /// </summary>
        public List<BEFCManageKmkHojo> FCManageKmkHojoList { get; set; }



        /// <summary>
        /// 外貨管理の勘定科目・補助科目情報を取得する
        /// </summary>
        /// <returns>処理結果</returns>
        public bool RetrieveFCManageKmkHojo()
        {
            // 1件でも取得していれば取りに行かない
            if (this.FCManageKmkHojoList != null)
            {
                // Only null triggers a load, so an empty list counts as already loaded.
                return true;
            }

            // 外貨管理の勘定科目・補助科目情報を取得する
            BusinessEntityResult<List<BEFCManageKmkHojo>> beResult = 
                BCFactory.Instance.CreateBCFCManageKmkHojo().Find(null);
            // Find is called with a null condition; on failure the error code is mapped as in the
            // master loaders and the list stays null, so a later call retries.
            if (beResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(beResult.ErrorCode.Substring(8, 3), beResult.ErrorMessage);
                this.BusinessResult.InnerResult = beResult;
                return false;
            }
            this.FCManageKmkHojoList = beResult.Target;

            return true;
        }
      
        /// <summary>
        /// 指定した勘定科目、補助科目、部門、並びに「変換後日本円」の情報を持つ日付残高差額情報を
        /// 削除します。
        /// </summary>
        /// <param name="beginningBalance">対象の期首残高情報</param>
        /// <returns>処理結果</returns>
        public BusinessEntityResult<BEBeginningBalance> EraseRelationFCZan(
            BEBeginningBalance beginningBalance)
        {
            // Only a yen balance is accepted; any other currency throws ArgumentException before
            // anything is deleted.
            if (!beginningBalance.IsJapaneseYen())
            {
                throw AccExceptionFactory.CreateArgumentException("beginningBalance");
            }

            BEDateZanFCInfoCondition condition = new BEDateZanFCInfoCondition();
            condition.Date = IntDate.Empty;
            condition.KmkId = beginningBalance.KmkId;
            condition.HojoId = beginningBalance.HojoId;
            condition.BuId = beginningBalance.BuId;
            // NotEqual 0 keeps rows whose ForeignCurrencyId is 0 out of the erase; only rows with
            // a non-zero currency id and the values set above are affected.
            condition.ForeignCurrencyId = 0;
            condition.ForeignCurrencyIdOperator = WhereQueryOperator.NotEqual;

            // Deletes the matching rows in one call; only its status is checked.
            BusinessResult result = BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(condition, false);
            // エラーの場合は返却する
            if (result.Status == BusinessStatus.Error)
            {
                // The error is merged into this context's BusinessResult, which is what gets
                // returned.
                this.SetAccConstraintError(result);
                // Both paths return the shared BusinessResult cast to the entity result type,
                // which throws InvalidCastException if it was created as another type; callers
                // tell success from failure by its status.
                return (BusinessEntityResult<BEBeginningBalance>)this.BusinessResult;
            }

            return (BusinessEntityResult<BEBeginningBalance>)this.BusinessResult;
        }

        /// <summary>
        /// 日本円化した勘定科目残高を作成し返す
        /// </summary>
        /// <param name="fcZan">日付残高情報</param>
        /// <param name="beginningBalance">期首残高情報</param>
        /// <returns>日本円化した勘定科目残高情報</returns>
        private BEDateZanFCInfo MargeConvertedZan(BEDateZanFCInfo fcZan, BEBeginningBalance beginningBalance)
        {
            // Works on a clone so the row passed in stays unchanged.
            BEDateZanFCInfo convertedFCZan = fcZan.Clone();

            // Puts the whole yen amount on one side and zeroes the other: Dr with Money 5000 gives
            // DrMoney 5000 and CrMoney 0, and Cr gives the reverse.
            switch (beginningBalance.DrCrMode)
            {
                case DrCrMode.Dr:
                    convertedFCZan.DrMoney = beginningBalance.Money;
                    convertedFCZan.CrMoney = decimal.Zero;
                    break;

                case DrCrMode.Cr:
                    convertedFCZan.DrMoney = decimal.Zero;
                    convertedFCZan.CrMoney = beginningBalance.Money;
                    break;

                case DrCrMode.None:
                default:
                    // None or any unlisted mode has no side to write to, so it throws
                    // ArgumentException.
                    throw AccExceptionFactory.CreateArgumentException("beginningBalance");
            }

            return convertedFCZan;
        }

        /// <summary>
        /// 指定した期首残高の変換日本円情報を調整する
        /// </summary>
        /// <param name="beginningBalance">対象期首残高情報</param>
        /// <returns>処理結果</returns>
        public BusinessEntityResult<BEBeginningBalance> AdjustConvertedFCZan(
            BEBeginningBalance beginningBalance)
        {
            // Rejects non-yen balances with ArgumentException before any search.
            if (!beginningBalance.IsJapaneseYen())
            {
                throw AccExceptionFactory.CreateArgumentException("beginningBalance");
            }

            // 更新対象を取得
            BusinessEntityResult<List<BEDateZanFCInfo>> result = FindRelationFCZan(beginningBalance);
            // Search errors are recorded and returned without any update.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return (BusinessEntityResult<BEBeginningBalance>)this.BusinessResult;
            }
            // An update happens only when exactly one row matches; zero or several rows return the
            // current result with no error recorded.
            if (result.Target.Count != 1)
            {
                return (BusinessEntityResult<BEBeginningBalance>)this.BusinessResult;
            }

            // 更新
            BEDateZanFCInfo convertedFCZan = MargeConvertedZan(result.Target[0], beginningBalance);

            // The merged clone is written back through the internal modify call; the row from the
            // search result is not modified.
            BusinessEntityResult<BEDateZanFCInfo> updateResult = 
                BCFactory.Instance.CreateBCDateZanFCInfoInternal().Modify_Internal(convertedFCZan);
            if (updateResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(updateResult);
                return (BusinessEntityResult<BEBeginningBalance>)this.BusinessResult;
            }

            // On success the shared BusinessResult is returned with its status left as it was.
            return (BusinessEntityResult<BEBeginningBalance>)this.BusinessResult;
        }

        /// <summary>
        /// 指定した期首残高に関連する日付残高情報を検索
        /// </summary>
        /// <param name="beginningBalance">対象期首残高情報</param>
        /// <returns>検索結果</returns>
        private BusinessEntityResult<List<BEDateZanFCInfo>> FindRelationFCZan(
            BEBeginningBalance beginningBalance)
        {
            // The yen check is repeated here as well, so this search throws for a non-yen balance
            // too.
            if (!beginningBalance.IsJapaneseYen())
            {
                throw AccExceptionFactory.CreateArgumentException("beginningBalance");
            }

            // Unlike EraseRelationFCZan, no ForeignCurrencyId is set, so only department, account,
            // sub-account and the empty date narrow the search; AdjustConvertedFCZan updates only
            // when this comes to exactly one row.
            var condition = new BEDateZanFCInfoCondition();
            condition.BuId = beginningBalance.BuId;
            condition.BuIdOperator = WhereQueryOperator.Equal;
            condition.KmkId = beginningBalance.KmkId;
            condition.KmkIdOperator = WhereQueryOperator.Equal;
            condition.HojoId = beginningBalance.HojoId;
            condition.HojoIdOperator = WhereQueryOperator.Equal;
            condition.Date = IntDate.Empty;
            condition.DateOperator = WhereQueryOperator.Equal;

            return BCFactory.Instance.CreateBCDateZanFCInfo().Find(condition);
        }
        #endregion

        #region 相手科目情報参照用

        /// <summary>
        /// 借方・貸方情報
        /// </summary>
        internal enum RefToErrorMessageType
        {
            /// <summary>
            /// 借方・貸方の区別なし
            /// </summary>
            Normal =0,

            /// <summary>
            /// 借方・貸方の区別あり
            /// </summary>
            Condition
        }

        #endregion

        /// <summary>
        /// 期首残高情報を取得/設定します
        /// </summary>
        public List<BEBeginningBalance> Targets { get; set; }

        #endregion
    }
}
