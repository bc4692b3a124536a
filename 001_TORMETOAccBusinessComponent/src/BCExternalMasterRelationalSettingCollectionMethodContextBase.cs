/*
 * A generic base for the batch contexts that act on a list of external master relational settings.
 * Targets holds the entities supplied by the caller. Sources holds the stored rows, read by id
 * through RetrieveCollection. GetTargetSourcePairEnumerable matches the two lists by Id. The pair
 * overload of CheckConstraint temporarily puts one pair into the single-entity Target and Source
 * properties, so single-entity constraints such as ConstraintUpdate can run on each element in
 * turn. The nested constraints check that every entity has elements and that no stored row has
 * changed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{

    /// <summary>
    /// 外部マスター関連設定コレクションに対する各種処理を行うための基底実行コンテキスト
    /// </summary>
    internal abstract class BCExternalMasterRelationalSettingCollectionMethodContextBase<T> : BCExternalMasterRelationalSettingMethodContextBase<T>, ISourceCollectionMethodContext<BEExternalMasterRelationalSetting>
            where T : BusinessResult, new()
    {
        #region プロパティ

        /// <summary>
        /// 処理対象コレクション
        /// </summary>
        public List<BEExternalMasterRelationalSetting> Targets { get; set; }

        /// <summary>
        /// 処理前コレクション
        /// </summary>
        public List<BEExternalMasterRelationalSetting> Sources { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        ///  空のコンストラクタ
        /// </summary>
        public BCExternalMasterRelationalSettingCollectionMethodContextBase()
            : base()
        {
        }

        /// <summary>
        /// コードを指定するコンストラクタ
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        public BCExternalMasterRelationalSettingCollectionMethodContextBase(string methodCode)
            : base(methodCode)
        {
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 主キーリストから処理前のコレクションを取得します
        /// </summary>
        /// <param name="idList">対象IDリスト</param>
        /// <param name="forUpdate">
        /// 更新のための読込みの場合は true
        /// 参照のための読込みであれば false
        ///
        /// </param>
        public bool RetrieveCollection(IEnumerable<int> idList, bool forUpdate)
        {
            // The condition selects rows whose Id is in idList, and forUpdate is passed straight
            // to Select.
            var da = DAFactory.Instance.CreateDAExternalMasterRelationalSetting();
            var con = new BEExternalMasterRelationalSettingCondition();
            con.IdCollection = idList.ToList();
            con.IdOperator = WhereQueryOperator.Equal;

            var sources = da.Select(con, forUpdate);

            // Sources is set only when the counts match; otherwise it keeps its earlier value. For
            // example, ids [1, 2, 3] with two rows found returns false. Counts use the raw idList,
            // so a repeated id counts twice.
            if ( idList.Count() == sources.Count()) {
                this.Sources = sources;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// 対象と処理前の要素チェック対象ペアの IEnumerable を取得します
        /// </summary>
        protected IEnumerable<TargetSourcePair<BEExternalMasterRelationalSetting>> GetTargetSourcePairEnumerable()
        {
            // The pairs follow Targets order and are built eagerly into a list.
            var pairList = new List<TargetSourcePair<BEExternalMasterRelationalSetting>>();

            // Sources must be non-null, and ToDictionary throws if two source rows share an Id.
            var sourceDict = this.Sources.ToDictionary(source => source.Id);

            this.Targets.ForEach(target =>
                {
                    // A target with no stored row of the same Id is skipped silently, so the
                    // unchanged check never sees it.
                    if (sourceDict.ContainsKey(target.Id)) {
                        pairList.Add(new TargetSourcePair<BEExternalMasterRelationalSetting>(target, sourceDict[target.Id]));
                    }
                });

            return pairList;
        }

        /// <summary>
        /// 制約チェックを行います
        /// </summary>
        protected T CheckConstraint(IBusinessConstraint constraint, TargetSourcePair<BEExternalMasterRelationalSetting> targetSourcePair)
        {
            // 一時退避
            var oldTarget = this.Target;
            // The current single-entity Target and Source are saved so they can be restored after
            // the check.
            var oldSource = this.Source;

            try {
                // チェック用コンテキストにセット
                this.Target = targetSourcePair.Target;
                this.Source = targetSourcePair.Source;

                // Calls the inherited single-constraint CheckConstraint, which reads the Target
                // and Source set just above.
                return this.CheckConstraint(constraint);

            } finally {
                // 一時退避した値を戻す
                this.Target = oldTarget;
                // The finally block restores the saved values even if the constraint throws, so
                // the context is not left pointing at one element.
                this.Source = oldSource;
            }
        }

        #endregion

        /// <summary>
        /// 対象と処理前のペア
        /// </summary>
        /// <typeparam name="TEntity">エンティティの型</typeparam>
        protected class TargetSourcePair<TEntity>
        {
            /// <summary>
            /// Both values are set only by the constructor and cannot be reassigned afterwards.
            /// </summary>
            public TEntity Target { get; }
            public TEntity Source { get; }

            public TargetSourcePair(TEntity target, TEntity source)
            {
                this.Target = target;
                this.Source = source;
            }
        }

        #region 制約チェック

        /// <summary>
        /// 要素が存在しない制約
        /// </summary>
        protected class ExceptionConstraintCollection要素が存在しない : IBusinessConstraint
        {
            /// <summary>
            /// 制約をチェックします
            /// </summary>
            /// <param name="methodContext">処理コンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                var bcContext = methodContext as ICollectionMethodContext<BEExternalMasterRelationalSetting>;
                // This type test is the same as the as-cast above, so a failed cast throws here
                // before bcContext is used.
                if (!(methodContext is ICollectionMethodContext<BEExternalMasterRelationalSetting>)) {
                    throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。ICollectionMethodContext<BEExternalMasterRelationalSetting> を設定してください。");
                }

                // Targets is not null-checked here; the calling contexts place the collection
                // not-null check earlier in their list.
                bcContext.Targets.ForEach(beExternalMasterRelationalSetting =>
                    {
                        // 要素が存在しない
                        if (beExternalMasterRelationalSetting.Elements == null || beExternalMasterRelationalSetting.Elements.Count == 0) {
                            throw new TormetoBCException("外部マスター関連設定に要素を指定してください。", EventLogEntryType.Warning);
                        }
                    });
            }
        }
        /// <summary>
        /// 未変更1(外部マスター関連設定)
        /// </summary>
        protected sealed class ConstraintCollection未変更1外部マスター関連設定 : IBusinessConstraint
        {
            /// <summary>
            /// 制約をチェックします
            /// </summary>
            /// <param name="methodContext">処理コンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // The cast uses the enclosing closed generic type, so the context must be exactly
                // this base with the same T.
                var bcContext = methodContext as BCExternalMasterRelationalSettingCollectionMethodContextBase<T>;
                if (bcContext == null) {
                    throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCExternalMasterRelationalSettingCollectionMethodContextBase を設定してください。");
                }

                if (bcContext.Sources == null) {
                    // Rows are read with forUpdate true. When the count does not match, the check
                    // ends without adding any error.
                    if (!bcContext.RetrieveCollection(bcContext.Targets.Select(target => target.Id), true)) {
                        return;
                    }
                }

                // A single ConstraintUpdate instance, code "004", is reused for every pair.
                IBusinessConstraint constraint = new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1("外部マスター関連設定"));

                // チェック対象ペアの要素をチェック
                foreach (var targetSourcePair in bcContext.GetTargetSourcePairEnumerable())
                {
                    // Checking stops at the first pair whose result Status is Error; later pairs
                    // are not examined.
                    if (bcContext.CheckConstraint(constraint, targetSourcePair).Status == BusinessStatus.Error) {
                        return;
                    }
                }
            }
        }

        #endregion
    }
}
