/*
 * Two method contexts for received journal logs. The first validates a set of key IDs, loads
 * master-lock data, reads the latest log for each key and marks each log with the strongest
 * subject lock and the strongest department lock touching its main, match and fee elements. The
 * second realigns a list of logs to the subject, sub-subject, department and fee-class IDs that
 * still exist. It works on clones, clears IDs that have no match and writes the results through
 * the internal entry method. Each context runs its constraints before ExecuteBusinessMethod and
 * reports failures through SetAccConstraintError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent.Journal.ReceivedJournal.BusinessComponentReceivedJournalLog
{
    #region 最新ログ検索

    /// <summary>
    /// 単位キー毎の最新ログ検索メソッド用 入力情報クラス
    /// </summary>
    class FindLatestEachKeyMethodContext : MethodContextBase<BusinessEntityResult<List<BEReceivedJournalLog>>>
    {
        #region 固定部

        /// <summary>
        /// エンティティの名称を表す文字列を返します。
        /// </summary>
        public override string EntityName
        {
            get { return "受入仕訳ログ"; }
        }

        #endregion

        #region 入力情報

        /// <summary>
        /// キーIDのコレクション
        /// </summary>
        public IEnumerable<int> KeyIds { get; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// このクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドの識別コード</param>
        /// <param name="keyIds">キーIDのコレクション（少なくとも1要素）</param>
        public FindLatestEachKeyMethodContext(string methodCode, IEnumerable<int> keyIds) :
            base(methodCode)
        {
            // ToArray takes a snapshot, so a lazy or later-modified caller sequence is enumerated
            // only once. A null argument stays null instead of throwing.
            this.KeyIds = (null == keyIds ? null : keyIds.ToArray());
        }

        #endregion

        #region 入力情報制約

        /// <summary>
        /// 入力情報の検証を行う制約の一覧を生成する反復子メソッドです。
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                // This is the only input check. It runs before ExecuteBusinessMethod.
                yield return new ExceptionConstraint不正業務エンティティ受入仕訳ログ検索条件();
            }
        }

        #region 制約リスト

        #region ExceptionConstraint不正業務エンティティ受入仕訳ログ検索条件

        /// <summary>
        /// 不正な業務エンティティの制約です。
        /// </summary>
        class ExceptionConstraint不正業務エンティティ受入仕訳ログ検索条件 : ExceptionBusinessConstraintBase<FindLatestEachKeyMethodContext>
        {

            protected override string ErrorMessage
            {
                get { return ErrorMessageException.GetSpecMessage("条件指示"); }
            }

            protected override bool SafeConstraint(FindLatestEachKeyMethodContext methodContext)
            {
                // The check passes when KeyIds is null or every key is positive. An empty
                // collection passes too, because All is true on no elements. For example, {3, 7}
                // passes and {3, 0} fails.
                return null == methodContext.KeyIds || methodContext.KeyIds.All(key => key > 0);
            }

        }

        #endregion

        #endregion

        #endregion

        #region ビジネスロジック

        /// <summary>
        /// ビジネスロジックの本体を実装するメソッドです。
        /// </summary>
        /// <returns>ビジネスメソッドの処理結果を返します。</returns>
        protected override BusinessEntityResult<List<BEReceivedJournalLog>> ExecuteBusinessMethod()
        {
            // Lock data is loaded before the logs are selected. If it fails, the error is copied
            // into the result and no logs are read.
            var getMasterLockResult = LoadMasterLock();
            if (BusinessStatus.Error == getMasterLockResult.Status)
            {
                this.SetAccConstraintError(getMasterLockResult);
                return BusinessResult;
            }

            // Lock types are then set in place on every returned log, against the same lock list.
            BusinessResult.Target = DAFactory.Instance.CreateDAReceivedJournalLog().SelectLatestEachKey(this.KeyIds, false);
            BusinessResult.Target.ForEach(target =>
            {
                target.KmkLockType = this.GetKmkMasterLockType(getMasterLockResult.Target, target);
                target.BuLockType = this.GetBuMasterLockType(getMasterLockResult.Target, target);
            });

            return BusinessResult;
        }

        /// <summary>
        /// マスタロック情報を取得します。
        /// </summary>
        /// <returns>処理結果</returns>
        private BusinessEntityResult<List<BEMasterLock>> LoadMasterLock()
        {
            // When departments are not managed, only subject locks are requested. Otherwise
            // subject and department locks are requested together.
            var masterLockType = Comp.Comp.BuManageMode == BuManageMode.NotManage
                ? MasterLockItemType.Kmk
                : MasterLockItemType.KmkBu;

            // A cached lock list for the current call context takes priority. In subject-only
            // mode, cached locks with LockKmkId 0 are dropped so the cached path matches the lock
            // type requested from the service.
            var cache = CacheToolFactory.CreateMasterLocksCacheTool().Get(CallContextAccessor.GetBPContext());
            if (null != cache)
            {
                return masterLockType == MasterLockItemType.Kmk
                    ? new BusinessEntityResult<List<BEMasterLock>> { Target = cache.FindAll(masterLock => 0 != masterLock.LockKmkId) }
                    : new BusinessEntityResult<List<BEMasterLock>> { Target = cache };
            }

            // Without a cache, the locks come from the internal area-user call, using the mode
            // chosen above.
            return (BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(masterLockType));
        }

        /// <summary>
        /// 仕訳内の科目にかかるマスタロックのロック種別を取得します。
        /// </summary>
        /// <param name="masterLocks">マスタロック情報</param>
        /// <param name="receivedJournalLog">受入仕訳ログ情報</param>
        /// <returns>仕訳内の科目にかかるマスタロックのロック種別</returns>
        private MasterLockType GetKmkMasterLockType(IEnumerable<BEMasterLock> masterLocks, BEReceivedJournalLog receivedJournalLog)
        {
            // Subjects are matched through KmkId on each element and LockKmkId on each lock.
            return this.GetMasterLockType(masterLocks, receivedJournalLog, element => element.KmkId, masterLock => masterLock.LockKmkId);
        }

        /// <summary>
        /// 仕訳内の部門にかかるマスタロックのロック種別を取得します。
        /// </summary>
        /// <param name="masterLocks">マスタロック情報</param>
        /// <param name="receivedJournalLog">受入仕訳ログ情報</param>
        /// <returns>仕訳内の部門にかかるマスタロックのロック種別</returns>
        private MasterLockType GetBuMasterLockType(IEnumerable<BEMasterLock> masterLocks, BEReceivedJournalLog receivedJournalLog)
        {
            // Departments are matched through BuId on each element and LockBuId on each lock.
            return this.GetMasterLockType(masterLocks, receivedJournalLog, element => element.BuId, masterLock => masterLock.LockBuId);
        }

        /// <summary>
        /// 仕訳内項目に関するマスタロックのロック種別を取得します。
        /// </summary>
        /// <param name="masterLocks">マスタロック情報</param>
        /// <param name="receivedJournalLog">受入仕訳ログ情報</param>
        /// <param name="idSelector">対象項目のID取得デリゲート</param>
        /// <param name="lockIdSelector">マスタロック対象項目のID取得デリゲート</param>
        /// <returns>仕訳内項目に関するマスタロックのロック種別</returns>
        private MasterLockType GetMasterLockType(
            IEnumerable<BEMasterLock> masterLocks,
            BEReceivedJournalLog receivedJournalLog,
            Func<BEJournalElements, int> idSelector,
            Func<BEMasterLock, int> lockIdSelector)
        {
            // The set merges the IDs of the three element groups. For example, main 5, match 5 and
            // fee 0 give {5, 0}, so a lock on 5 is counted once per lock entry, not once per
            // element.
            var ids = new HashSet<int>()
            {
                idSelector(receivedJournalLog.MainElements),
                idSelector(receivedJournalLog.MatchElements),
                idSelector(receivedJournalLog.FeeElements),
            };

            // Picks the strongest lock among the locks that match any ID used by the entry,
            // starting from None. A lock ID of 0 means the lock does not restrict this item,
            // so it never matches. A journal item ID of 0 also never matches, because such a lock
            // is filtered out first.
            return masterLocks
                .Where(masterLock => 0 != lockIdSelector(masterLock) && ids.Contains(lockIdSelector(masterLock)))
                .Aggregate(
                    MasterLockType.None,
                    (lockType, masterLock) => lockType.CompareTo(masterLock.LockType) == -1 ? masterLock.LockType : lockType);
        }

        #endregion
    }

    #endregion

    #region 年度更新

    /// <summary>
    /// 年度更新メソッド用 入力情報クラス
    /// </summary>
    class UpdateAnnualMethodContext : WriteCollectionMethodContextBase<BEReceivedJournalLog>
    {
        #region 固定部

        /// <summary>
        /// エンティティの名称を表す文字列を返します。
        /// </summary>
        public override string EntityName
        {
            get { return "受入仕訳ログ"; }
        }

        #endregion

        #region 入力情報

        /// <summary>
        /// 科目IDのコレクション
        /// </summary>
        private readonly HashSet<int> m_KmkIds;

        /// <summary>
        /// 補助科目IDのコレクション
        /// </summary>
        private readonly HashSet<int> m_HojoIds;

        /// <summary>
        /// 部門IDのコレクション
        /// </summary>
        private readonly HashSet<int> m_BuIds;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// このクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドの指示コード</param>
        /// <param name="targets">対象受入仕訳ログ（少なくとも1要素）</param>
        /// <param name="kmkCollection">科目コレクション</param>
        /// <param name="hojoCollection">補助科目コレクション</param>
        /// <param name="buCollection">部門コレクション</param>
        public UpdateAnnualMethodContext(string methodCode, IEnumerable<BEReceivedJournalLog> targets,
            IEnumerable<BEKmk> kmkCollection, IEnumerable<BEHojo> hojoCollection, IEnumerable<BEBu> buCollection) : base(methodCode, targets)
        {
            // A null collection becomes an empty set. Then no ID is found, and every nonzero
            // subject, sub-subject and department ID in the logs is cleared.
            this.m_KmkIds = new HashSet<int>((null != kmkCollection ? kmkCollection.Select(kmk => kmk.Id) : null) ?? Enumerable.Empty<int>());
            this.m_HojoIds = new HashSet<int>((null != hojoCollection ? hojoCollection.Select(hojo => hojo.Id) : null) ?? Enumerable.Empty<int>());
            this.m_BuIds = new HashSet<int>((null != buCollection ? buCollection.Select(bu => bu.Id) : null) ?? Enumerable.Empty<int>());
        }

        #endregion

        #region 入力情報制約

        /// <summary>
        /// 入力情報の検証を行う制約の一覧を生成する反復子メソッドです。
        /// </summary>
        protected override IEnumerable<IBusinessConstraint> Constraints
        {
            get
            {
                // The collection must be non-null before the per-item spec check runs on its
                // elements.
                yield return new ExceptionConstraintCollectionNotNull<BEReceivedJournalLog>();
                yield return new ExceptionConstraintCollectionSpec<BEReceivedJournalLog>();
            }
        }

        #endregion

        #region ビジネスロジック

        /// <summary>
        /// ビジネスロジックの本体を実装するメソッドです。
        /// </summary>
        /// <returns>ビジネスメソッドの処理結果を返します。</returns>
        protected override BusinessEntityResult<List<BEReceivedJournalLog>> ExecuteBusinessMethod()
        {
            // Fee classes are loaded once per call and turned into an ID set, so every target is
            // checked against the same set.
            var getFeeClassResult = BCFactory.Instance.CreateBCFeeClass().Find();
            if (BusinessStatus.Error == getFeeClassResult.Status)
            {
                this.SetAccConstraintError(getFeeClassResult);
                return BusinessResult;
            }
            var feeClassIds = new HashSet<int>(getFeeClassResult.Target.Select(feeClass => feeClass.Id));

            // Edits go to what Clone returns. The Targets entries are not changed directly.
            var updateTargets = this.Targets.ConvertAll(target => this.CreateUpdateEntity(target, feeClassIds));

            // All adjusted logs are written in one internal entry call. On failure its error is
            // copied and Target stays unset. On success the entries it returns become the result.
            var updateResult = BCFactory.Instance.CreateBCReceivedJournalLog().Entry_Internal(updateTargets);
            if (updateResult.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(updateResult);
                return BusinessResult;
            }

            BusinessResult.Target = updateResult.Target;
            return BusinessResult;
        }

        /// <summary>
        /// 更新用のエンティティを生成します。
        /// </summary>
        /// <param name="target">対象受入仕訳ログ情報</param>
        /// <param name="feeClassIds">手数料区分IDのコレクション</param>
        /// <returns>更新用のエンティティ</returns>
        private BEReceivedJournalLog CreateUpdateEntity(BEReceivedJournalLog target, HashSet<int> feeClassIds)
        {
            // Main and match elements share one rule. Fee elements use a variant that also checks
            // the fee class.
            var updateEntity = target.Clone();

            this.AdjustElements(updateEntity.MainElements);
            this.AdjustElements(updateEntity.MatchElements);
            this.AdjustFeeElements(updateEntity.FeeElements, feeClassIds);

            return updateEntity;
        }

        /// <summary>
        /// 仕訳内の科目関連項目を年度更新に合わせて調整します。
        /// </summary>
        /// <param name="target">対象受入仕訳ログ情報</param>
        private void AdjustElements(BEJournalElements target)
        {
            // A missing subject clears the subject, its sub-subject and its tax class, and resets
            // tax calculation to Auto. For example, with subjects {10, 20}, KmkId 30 gives KmkId
            // 0, HojoId 0, TaxClassId 0 and Auto. Only when the subject survives is the
            // sub-subject checked on its own.
            if (!this.m_KmkIds.Contains(target.KmkId))
            {
                target.KmkId = 0;
                target.HojoId = 0;
                target.TaxClassId = 0;
                target.TaxCalcMode = TaxCalcMode.Auto;
            }
            else if (!this.m_HojoIds.Contains(target.HojoId))
            {
                target.HojoId = 0;
            }

            // The department is checked separately from the subject branch, so a missing BuId is
            // cleared in both cases.
            if (!this.m_BuIds.Contains(target.BuId))
            {
                target.BuId = 0;
            }
        }

        /// <summary>
        /// 手数料データ用の仕訳内の科目関連項目を年度更新に合わせて調整します。
        /// </summary>
        /// <param name="target">対象受入仕訳ログ情報</param>
        /// <param name="feeClassIds">手数料区分IDのコレクション</param>
        private void AdjustFeeElements(BEJournalFeeElements target, HashSet<int> feeClassIds)
        {
            // Unlike main and match elements, a fee element with no subject (KmkId 0) skips the
            // reset. It goes straight to the sub-subject check, and its tax class and tax mode
            // stay as they are.
            if (target.KmkId != 0 && !this.m_KmkIds.Contains(target.KmkId))
            {
                target.KmkId = 0;
                target.HojoId = 0;
                target.TaxClassId = 0;
                target.TaxCalcMode = TaxCalcMode.Auto;
            }
            else if (!this.m_HojoIds.Contains(target.HojoId))
            {
                target.HojoId = 0;
            }

            if (!this.m_BuIds.Contains(target.BuId))
            {
                target.BuId = 0;
            }

            // Only a fee class of type INPUT is checked. If its FeeId no longer exists, the fee is
            // cleared and the type falls back to NONE. Other fee types keep their FeeId.
            if (target.SelectedFeeType == FeeType.INPUT && !feeClassIds.Contains(target.FeeId))
            {
                target.FeeId = 0;
                target.SelectedFeeType = FeeType.NONE;
            }
        }

        #endregion
    }

    #endregion
}
