/*
 * Updates a batch of MoneyLook card account settings. The updated entities are returned, and an
 * operation log with per-field change details is written. The base class flow calls
 * ValidateConstraints first, which includes a nested constraint. That constraint rejects a batch
 * when two targets share a MoneyLook account, or when a target's account is already used by a
 * stored setting outside the batch. Execute converts the targets to external master relational
 * settings and modifies them through the internal component. It then replaces the result's Target
 * with the returned rows and releases the locks. Last, it logs each target against its
 * before-image from Sources, matched by Id. LoadMLCardSetting lets the nested constraint read
 * stored settings through this same context.
 */
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCMLCardSetting.BatchModify の実行コンテキスト
    /// </summary>
    internal class BCMLCardSettingBatchModifyMethodContext
        : BCMLCardSettingCollectionMethodContextBase<BusinessEntityResult<List<BEMLCardSetting>>>
    {
        #region プロパティ

        /// <summary>
        /// 実行前データ
        /// </summary>
        protected new BEMLCardSetting Source
        {
            // The new modifier hides the base Source with a typed view; the cast throws
            // InvalidCastException if the base holds an object of another type.
            get { return (BEMLCardSetting)base.Source; }
        }

        #endregion

        #region 初期化

        /// <summary>
        /// MoneyLookカード口座設定コレクション修正のためのインスタンスを初期化します。
        /// </summary>
        public BCMLCardSettingBatchModifyMethodContext()
        {
        }

        /// <summary>
        /// 指定された引数を使用して MoneyLookカード口座設定コレクション修正情報を初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLCardSettingList">MoneyLookカード口座設定</param>
        public BCMLCardSettingBatchModifyMethodContext(string methodCode, List<BEMLCardSetting> beMLCardSettingList)
            : base(methodCode)
        {
            // The list becomes Targets: the constraints check it, BatchModify sends it, and it is
            // the after-image in the log.
            this.Targets = beMLCardSettingList;
        }
        #endregion

        #region 制約チェック.

        /// <summary>
        /// 制約チェック.
        /// </summary>
        /// <returns>処理結果クラスに制約エラーメッセージリストが格納されています。</returns>
        public override BusinessEntityResult<List<BEMLCardSetting>> ValidateConstraints()
        {
            // The duplicate-ID check is placed after the locks and the existence check, so it
            // reads stored settings while the locks are held; "登録" is the operation label given to
            // the master lock.
            var constraints = new List<IBusinessConstraint>
            {
                new ExceptionConstraintCollectionNotNull<BEMLCardSetting>(),
                new ExceptionConstraintCollectionSpec<BEMLCardSetting>(),
                new ConstraintBeginAllLocks(),
                new ConstraintCollection存在チェック1<BEMLCardSetting>(true),
                new ConstraintCollection重複ID2_MoneyLook口座ID(),
                new ConstraintCollectionマスターロック2MoneyLook口座_勘定科目("登録"),
            };

            // The cast assumes CheckConstraints returns the context's BusinessEntityResult for
            // this generic type; any other runtime type would make it throw InvalidCastException.
            return (BusinessEntityResult<List<BEMLCardSetting>>)CheckConstraints(constraints);
        }

        #endregion 制約チェック.

        #region 処理実行.

        /// <summary>
        /// 処理実行.
        /// </summary>
        /// <returns>
        /// 処理結果クラスに実行処理結果の値、および
        /// 更新後のデータオブジェクトBE(修正された監査対象フィールドの情報が再設定されたデータオブジェクト)を格納して返却します。
        /// </returns>
        public override BusinessEntityResult<List<BEMLCardSetting>> Execute()
        {
            // 処理実行
            var result = BatchModify(this.Targets);
            // If the modify fails, the method returns before Unlock and before logging.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ロック解除（連番）
            this.Unlock();

            // 操作ログ記録
            result = RegisterOperationLog(this.Sources, this.Targets);
            // Sources from the base class are the before-images and Targets are the after-images.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            return this.BusinessResult;
        }

        /// <summary>
        /// 修正処理を行います.
        /// </summary>
        /// <param name="beMLCardSettingList">MoneyLookカード口座設定</param>
        /// <returns>処理結果クラスに実行処理結果の値を格納して返却します。</returns>
        private BusinessEntityResult<List<BEMLCardSetting>> BatchModify(List<BEMLCardSetting> beMLCardSettingList)
        {
            // ConvertAll keeps the input order, and the same conversion is used by the erase and
            // annual-update contexts.
            var externalMasterRelationalSettingList = beMLCardSettingList.ConvertAll(
                beMLCardSetting => beMLCardSetting.ConvertToExternalMasterRelationalSetting());

            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal()
                .BatchModify_Internal(externalMasterRelationalSettingList);
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return this.BusinessResult;
            }

            // After a successful modify, Target holds entities rebuilt from the rows the internal
            // component returned, not the input list, so callers see the stored values.
            this.BusinessResult.Target = result.Target.ConvertAll(
                beExternalMasterRelationalSetting => new BEMLCardSetting(beExternalMasterRelationalSetting));

            return this.BusinessResult;
        }

        /// <summary>
        /// 操作ログを登録します。
        /// </summary>
        /// <param name="sourceList">操作前データ</param>
        /// <param name="targetList">操作後データ</param>
        /// <returns>処理結果クラスに実行処理結果の値を格納して返却します。</returns>
        private BusinessEntityResult<List<BEMLCardSetting>> RegisterOperationLog(
            IEnumerable<BEMLCardSetting> sourceList, IEnumerable<BEMLCardSetting> targetList)
        {
            var result = BCCommonFactory.Instance.CreateBCOperationLog()
                .BatchEntry(CreateOperationLog(sourceList, targetList));
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return this.BusinessResult;
            }

            return this.BusinessResult;
        }

        /// <summary>
        /// 操作ログを作成します
        /// </summary>
        /// <param name="sourceList">操作対象編集前データ</param>
        /// <param name="targetList">操作対象編集後データ</param>
        /// <returns>操作ログデータ</returns>
        private List<BEOperationLog> CreateOperationLog(
            IEnumerable<BEMLCardSetting> sourceList, IEnumerable<BEMLCardSetting> targetList)
        {
            // ToDictionary throws ArgumentException if two sources share an Id, so Sources must
            // hold at most one entry per Id.
            var sourceDict = sourceList.ToDictionary(source => source.Id);
            return targetList
                .Select(target =>
                {
                    BEOperationLog beOpLog = new BEOperationLog
                    {
                        TargetEntityName = "MoneyLookカード口座設定",
                        Type = OperationLogType.Modify,
                        Summary = string.Format("MoneyLookカード口座設定[{0} {1}]を修正", target.Type, target.Name),
                    };

                    // 操作ログ記録
                    BEMLCardSetting source;
                    // A target with no matching source still gets a log entry, but its Details are
                    // not set.
                    if (sourceDict.TryGetValue(target.Id, out source))
                    {
                        beOpLog.Details = CreateOperationLogDetails(source, target);
                    }

                    return beOpLog;
                })
                .ToList();
        }

        /// <summary>
        /// 操作ログの明細を作成します
        /// </summary>
        /// <param name="source">修正前エンティティ</param>
        /// <param name="target">修正後エンティティ</param>
        /// <returns>操作ログ明細データリスト</returns>
        private List<BEOperationLogDetail> CreateOperationLogDetails(BEMLCardSetting source, BEMLCardSetting target)
        {
            var beOpLogDetails = new List<BEOperationLogDetail>();
            // string.Equals with two strings is an ordinal comparison and treats two nulls as
            // equal; for example, source Name "N1" and target Name "N2" with the same Type give
            // one detail: カード名, from N1 to N2.
            if (!string.Equals(source.Type, target.Type))
            {
                beOpLogDetails.Add(new BEOperationLogDetail { ItemName = "会社名", OldValue = source.Type, NewValue = target.Type });
            }
            if (!string.Equals(source.Name, target.Name))
            {
                beOpLogDetails.Add(new BEOperationLogDetail { ItemName = "カード名", OldValue = source.Name, NewValue = target.Name });
            }
            // When neither field changed, the list is empty, not null.
            return beOpLogDetails;
        }
        #endregion 処理実行.

        #region ビジネスエンティティデータ取得
        /// <summary>
        /// システム内部IDを条件にロードします。
        /// </summary>
        /// <param name="systemIdList">システム内部ID</param>
        /// <returns>ビジネスエンティティデータ</returns>
        public BusinessEntityResult<List<BEMLCardSetting>> LoadMLCardSetting(IEnumerable<int> systemIdList)
        {
            // 対象データをオブジェクト取得.
            var condition = new BEMLCardSettingCondition();
            // The MoneyLook account system IDs are passed as the SystemId condition and joined
            // with WhereQueryOperator.Or; duplicate IDs in the input are passed on unchanged.
            condition.SystemIdCollection = systemIdList.ToList();
            condition.SystemIdOperator = WhereQueryOperator.Or;

            return BCFactory.Instance.CreateBCMLCardSetting().Find(condition);
        }
        #endregion ビジネスエンティティデータ取得
        #region 制約クラス
        /// <summary>
        /// 制約「重複ID2_MoneyLook口座ID」
        /// </summary>
        protected sealed class ConstraintCollection重複ID2_MoneyLook口座ID
            : IBusinessConstraint
        {
            #region インターフェース実装
            /// <summary>
            /// 制約チェックを実施します。
            /// </summary>
            /// <param name="methodContext">実行コンテキスト</param>
            public void Check(BCMethodContext methodContext)
            {
                // A wrong context type is treated as a programming error and throws, instead of
                // being reported as a constraint error.
                var context = methodContext as BCMLCardSettingBatchModifyMethodContext;
                if (context == null)
                {
                    throw new TormetoArgumentException(
                        "実行コンテキストに想定外のオブジェクトが設定されています。BCMLCardSettingBatchModifyMethodContext を設定してください。");
                }

                // 修正データ内に重複コードが存在するかチェック
                if (DuplicatedInTargets(context.Targets))
                {
                    // A duplicate within the batch stops the check with error code "010" before
                    // anything is loaded.
                    methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2(context.MasterName));
                    return;
                }

                // DBにロードして存在チェック
                var result = context.LoadMLCardSetting(context.Targets.Select(entity => entity.MLAccountId.SystemId));
                // A load failure is copied into the context's result and stops the check, so
                // DuplicatedInSources never runs on incomplete data.
                if (result.Status == BusinessStatus.Error)
                {
                    context.SetAccConstraintError(result);
                    return;
                }

                // ロードデータと修正データで重複コードが存在するかチェック
                if (DuplicatedInSources(result.Target, context.Targets))
                {
                    // The same error code "010" and message are used whether the clash is inside
                    // the batch or with stored data.
                    methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2(context.MasterName));
                    return;
                }
            }
            #endregion

            /// <summary>
            /// ターゲットデータ内に重複IDキーが存在するかチェックします。
            /// </summary>
            /// <param name="targets">修正データリスト</param>
            /// <returns>存在すればTrue</returns>
            private bool DuplicatedInTargets(IEnumerable<BEMLCardSetting> targets)
            {
                // Duplicates are found by comparing the set size with the list size, and this
                // depends on how MLAccountId defines equality; for example, three targets with two
                // sharing an account give a set of 2, and 2 ≠ 3 returns true.
                var idSet = new HashSet<MLAccountId>(targets.Select(target => target.MLAccountId));
                return idSet.Count != targets.Count();
            }

            /// <summary>
            /// 修正前後に重複IDキーが存在するかチェックします。
            /// </summary>
            /// <param name="sourceList">修正前データ</param>
            /// <param name="targetList">修正データ</param>
            /// <returns>存在すればTrue</returns>
            private bool DuplicatedInSources(IEnumerable<BEMLCardSetting> sourceList, IEnumerable<BEMLCardSetting> targetList)
            {
                // The stored settings are keyed by account system ID; two stored rows with the
                // same system ID would make ToDictionary throw.
                var sourceDict = sourceList.ToDictionary(target => target.MLAccountId.SystemId);
                // The Ids of every target are collected so that a stored row which is itself being
                // modified in this batch is not counted as a clash.
                var idSet = new HashSet<int>(targetList.Select(target => target.Id));
                foreach (BEMLCardSetting target in targetList)
                {
                    BEMLCardSetting source;
                    if ((sourceDict.ContainsKey(target.MLAccountId.SystemId)))
                    {
                        source = sourceDict[target.MLAccountId.SystemId];
                        // Example: stored row Id 5 holds account 100 and target Id 7 asks for
                        // account 100; this is a clash unless row 5 is also in the batch, for
                        // instance moving to account 200.
                        if (source.Id != target.Id && !idSet.Contains(source.Id)) // ユニークIDが違うのに重複コードが存在する場合
                        {
                            return true;
                        }
                    }
                }

                // An empty target list, or one whose accounts match no stored row, returns false.
                return false;
            }
        }
        #endregion 制約クラス
    }
}
