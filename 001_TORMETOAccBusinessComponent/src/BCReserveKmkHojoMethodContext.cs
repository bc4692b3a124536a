/*
 * Loads and caches 予約科目・補助 rows for one company, keyed by name under the database collation, along
 * with the company, logon user, logon info and per-type lists used by the common UI. Retrieve
 * queries rows by company Id for the current TargetType and builds SourceDict, which GetSource
 * then reads. RetrieveHelper and the lock-Id methods give the base template an Id from the base
 * class or, when that is not positive, from the target entity. Most Retrieve helpers return true
 * early once their cached value is present, so one context instance keeps results between calls.
 * Collation is read from the database once per instance and reused for every name comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// Business component for maintenance of 予約科目・補助
    /// </summary>
    internal class BCReserveKmkHojoMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEReserveKmkHojo>
    {
        #region "Properties/Fields"

        /// <summary>
        /// 対象区分
        /// </summary>
        public ReserveKmkHojoType TargetType { get; set; }

        /// <summary>
        /// 会社情報ログオン情報リスト
        /// </summary>
        public List<BECommonLogOnInfo> LogOnInfoList { get; private set; }

        /// <summary>
        /// ログオンユーザー
        /// </summary>
        public BECommonAreaUser LogOnUser { get; private set; }

        /// <summary>
        /// 共通UIで使用する予約科目・補助マスタ
        /// </summary>
        public Dictionary<ReserveKmkHojoType, List<BEReserveKmkHojo>> BaseReserveKmkHojoDict { get; private set; }

        /// <summary>
        /// Null until Collation is first read, and holds the cached collation afterwards.
        /// </summary>
        private DatabaseCollationType? m_Collation;

        /// <summary>
        /// 照合順序
        /// </summary>
        public DatabaseCollationType Collation
        {
            get
            {
                // The database is queried only on the first read and later reads reuse the stored
                // value, so a context never sees a collation change during its life.
                if (this.m_Collation == null)
                {
                    m_Collation = GetDatabaseCollationType();
                }

                // The branch above assigns a value whenever the field was null, so the cast always
                // has a value to unwrap.
                return (DatabaseCollationType)this.m_Collation;
            }
        }

        /// <summary>
        /// 更新対象予約科目・補助マスタがキーの辞書
        /// </summary>
        public Dictionary<string, BEReserveKmkHojo> SourceDict { get; private set; }

        #endregion

        #region "Constructors"

        public BCReserveKmkHojoMethodContext()
            : base()
        {
        }

        public BCReserveKmkHojoMethodContext(BusinessResult result)
            : base(result)
        {
        }

        #endregion

        #region "Methods"

        #region ITemplateMethodContext メンバー

        /// <summary>
        /// マスタ名称
        /// </summary>
        public override string EntityName
        {
            get { return "予約科目・補助"; }
        }

        /// <summary>
        /// ロック名称
        /// </summary>
        public override string LockName
        {
            get { return "ReserveKmkHojo"; }
        }

        /// <summary>
        /// ID指定でマスタのレコードを取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="forUpdate">更新用にすべてのカラムを取得する</param>
        /// <returns>取得成功：true　取得失敗：false</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            DAReserveKmkHojo da = DAFactory.Instance.CreateDAReserveKmkHojo();

            BEReserveKmkHojoCondition cond = new BEReserveKmkHojoCondition();
            // The Id passed in is used as the company Id, so every row of that company for
            // TargetType is loaded, not a single record.
            cond.AreaUserId = id;

            List<BEReserveKmkHojo> list = da.Select(this.TargetType, cond, forUpdate, this.Collation);
            // When no rows come back, SourceDict keeps whatever an earlier call stored, and the
            // method reports false.
            if (0 < list.Count)
            {
                // Keys are names compared with the collation's equality rules, so GetSource
                // matches names the same way the database does. ToDictionary throws if two rows
                // have names that the comparer treats as equal.
                this.SourceDict = list.ToDictionary(delegate(BEReserveKmkHojo target)
                {
                    return target.Name;
                }, StringTool.CreateEqualityComparer(this.Collation));

                return true;
            }

            return false;
        }

        /// <summary>
        /// ターゲットのIDを取得する
        /// </summary>
        /// <returns></returns>
        protected override int GetTargetId()
        {
            int id = base.GetTargetId();

            // When the base returns zero or a negative value, the single Target's company Id is
            // used instead. If Target is not a BEReserveKmkHojo, the base value is returned as is.
            if (id <= 0)
            {
                BEReserveKmkHojo tgt = this.Target as BEReserveKmkHojo;
                if (tgt != null)
                {
                    id = tgt.AreaUserId;
                }
            }

            return id;
        }

        /// <summary>
        /// ロック対象のキーを取得する
        /// </summary>
        /// <returns></returns>
        protected override MultipleKey GetLockTargetKey()
        {
            return new MultipleKey(this.GetLockTargetId());
        }

        /// <summary>
        /// ロック対象のIDを取得する
        /// </summary>
        /// <returns></returns>
        protected override int GetLockTargetId()
        {
            int id = base.GetLockTargetId();

            if (id <= 0)
            {
                // Uses the first element of Targets, so Targets must be set and non-empty whenever
                // the base lock Id is not positive.
                BEReserveKmkHojo tgt = this.Targets[0];
                if (tgt != null)
                {
                    id = tgt.AreaUserId;
                }
            }

            return id;
        }

        /// <summary>
        /// ロック解除時の再取得
        /// </summary>
        /// <returns></returns>
        protected override bool RetrieveHelper(bool forUpdate)
        {
            // Re-reads using the same Id rules as GetTargetId, so a reload after unlocking reads
            // the same company.
            return this.Retrieve(this.GetTargetId(), forUpdate);
        }

        #endregion

        /// <summary>
        /// 会社情報
        /// </summary>
        public BEAreaUser AreaUser { get; set; }

        /// <summary>
        /// 会社情報を取得する
        /// </summary>
        public bool RetrieveAreaUser()
        {
            // Reads the first element of Targets, so Targets must be set and non-empty before this
            // call.
            BEReserveKmkHojo entity = this.Targets[0];
            if (entity == null) return false;

            BusinessEntityResult<BEAreaUser> result = BCFactory.Instance.CreateBCAreaUser().Get(entity.AreaUserId, false);
            // On error this overload returns false without recording a constraint error, unlike
            // RetrieveAreaUser(int).
            if (result.Status == BusinessStatus.Error)
            {
                return false;
            }

            this.AreaUser = result.Target;

            return true;
        }

        /// <summary>
        /// 指定されたIDの会社情報を取得する
        /// </summary>
        /// <param name="areaUserId"></param>
        /// <returns></returns>
        public bool RetrieveAreaUser(int areaUserId)
        {
            // Skips the query when the cached company already has the requested Id; calling twice
            // with 5 queries only once.
            if (this.AreaUser != null && this.AreaUser.Id == areaUserId)
            {
                return true;
            }

            BEAreaUserCondition cond = new BEAreaUserCondition();
            cond.Id = areaUserId;
            BusinessEntityResult<List<BEAreaUser>> result = BCFactory.Instance.CreateBCAreaUser().Find(cond);

            if (result.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(result.ErrorCode, result.ErrorMessage);
                return false;
            }

            // An empty result returns false with no error recorded and leaves any earlier AreaUser
            // in place.
            if (result.Target.Count == 0) return false;

            this.AreaUser = result.Target[0];

            return true;
        }

        /// <summary>
        /// ログオンユーザー情報を取得する
        /// </summary>
        /// <returns></returns>
        public bool RetrieveLogOnUser()
        {
            // The logon user is fetched once, and later calls reuse it.
            if (this.LogOnUser != null)
            {
                return true;
            }
            this.LogOnUser = BCCommonFactory.Instance.CreateBCCommonAreaUser().GetLogOnUser_Internal();
            if (this.LogOnUser != null)
            {
                return true;
            }
            // Reached only when no logon user could be obtained; records error code "007".
            this.SetConstraintError(
                "007", ErrorMessageConstraint.GetNotExistRefMasterMessage5("ログオンユーザー"));
            return false;
        }

        /// <summary>
        /// 会社ログオン情報リストを取得する
        /// </summary>
        /// <param name="dataAreaName"></param>
        /// <returns></returns>
        public bool RetrieveLogOnInfoList(string dataAreaName)
        {
            // Returns early only for a non-empty cached list, and does not compare this call's
            // dataAreaName with the one the cache was built for.
            if (this.LogOnInfoList != null && 0 < this.LogOnInfoList.Count)
            {
                return true;
            }

            BusinessEntityResult<List<BECommonLogOnInfo>> result = BCCommonFactory.Instance.CreateBCCommonOperationStatus().FindLogOnInfos();
            if (result.Status == BusinessStatus.Error || result.Target.Count == 0)
            {
                return false;
            }

            // Keeps entries whose DataArea equals dataAreaName exactly, which for strings is an
            // ordinal match. If none match, the list is empty and the method still returns true,
            // so the next call queries again.
            this.LogOnInfoList = result.Target.FindAll(
                delegate(BECommonLogOnInfo logOnInfo)
                {
                    return object.Equals(logOnInfo.DataArea, dataAreaName);
                }
                );

            return true;
        }

        /// <summary>
        /// 共通UI向けのデータソース用の予約科目・補助マスタを取得する
        /// </summary>
        /// <returns></returns>
        public bool RetrieveReserveKmkHojo(List<ReserveKmkHojoType> typeList)
        {
            // The logon user's Id is the company filter for every type below.
            if (!this.RetrieveLogOnUser()) return false;

            // Rebuilt on each call; if an error stops the loop, the dictionary keeps only the
            // types read so far.
            this.BaseReserveKmkHojoDict = new Dictionary<ReserveKmkHojoType, List<BEReserveKmkHojo>>();
            foreach (ReserveKmkHojoType type in typeList)
            {
                BCReserveKmkHojo bc = new BCReserveKmkHojo();
                BEReserveKmkHojoCondition cond = new BEReserveKmkHojoCondition();
                cond.AreaUserId = this.LogOnUser.Id;
                BusinessEntityResult<List<BEReserveKmkHojo>> reTarget = bc.Find(type, cond);
                if (reTarget.Status == BusinessStatus.Error)
                {
                    this.SetConstraintError(reTarget.ErrorCode, reTarget.ErrorMessage);
                    return false;
                }

                // 内容があるもののみ
                if (0 < reTarget.Target.Count)
                {
                    // Types with no rows get no key, so readers must check for the key first. A
                    // type listed twice that has rows makes Add throw.
                    this.BaseReserveKmkHojoDict.Add(type, reTarget.Target);
                }
            }

            return true;
        }

        /// <summary>
        /// 名称をキーとして更新対象を取得
        /// </summary>
        /// <param name="name">辞書を作ったときとキーの大小、半全比較の設定があっているかを確認</param>
        /// <returns></returns>
        public BEReserveKmkHojo GetSource(string name)
        {
            if (this.SourceDict == null)
            {
                return null;
            }

            BEReserveKmkHojo entity;
            // TryGetValue sets entity to null when the name is absent, so a miss returns null.
            this.SourceDict.TryGetValue(name, out entity);

            return entity;
        }

        /// <summary>
        /// 照合順序を取得する
        /// </summary>
        private DatabaseCollationType GetDatabaseCollationType()
        {
            BPContext bp = CallContextAccessor.GetBPContext();
            // The collation comes from the database named in the current call context.
            return BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bp.DatabaseName).BusinessValue;
        }

        /// <summary>
        /// 対象データ
        /// </summary>
        public List<BEReserveKmkHojo> Targets { get; set; }

        #endregion
    }
}
