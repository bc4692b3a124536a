/*
 * Deletes a batch of MoneyLook card account settings and records one operation-log entry for each
 * deleted setting. ValidateConstraints lines up the checks that must pass first: non-null and spec
 * checks, taking all locks, an existence check and a master lock. Execute then deletes the
 * settings, releases the locks and writes the log. Deletion is handed off by converting each
 * setting to an external master relational setting and calling BatchErase_Internal. Both helpers
 * return the context's shared BusinessResult, so Execute can stop at the first step whose result
 * has Error status.
 */
using System.Collections.Generic;
using TORMETO.Acc.BusinessComponent.MoneyLook;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// BCMLCardSetting.BatchErase の実行コンテキスト
    /// </summary>
    internal class BCMLCardSettingBatchEraseMethodContext
        : BCMLCardSettingCollectionMethodContextBase<BusinessResult>
    {
        #region 初期化

        /// <summary>
        /// MoneyLookカード口座設定コレクション一括削除のためのインスタンスを初期化します。
        /// </summary>
        public BCMLCardSettingBatchEraseMethodContext()
        {
        }

        /// <summary>
        /// 指定された引数を使用して MoneyLookカード口座設定コレクション削除情報を初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード</param>
        /// <param name="beMLCardSettingList">MoneyLookカード口座設定削除情報を持つBE</param>
        public BCMLCardSettingBatchEraseMethodContext(string methodCode, List<BEMLCardSetting> beMLCardSettingList)
            : base(methodCode)
        {
            // The list is kept as Targets in the base class, where the constraint checks and
            // Execute both read it.
            this.Targets = beMLCardSettingList;
        }
        #endregion

        #region 制約チェック.

        /// <summary>
        /// 制約チェック.
        /// </summary>
        /// <returns>処理結果クラスに制約エラーメッセージリストが格納されています。</returns>
        public override BusinessResult ValidateConstraints()
        {
            // The order matters: null and spec checks come before the locks are taken, and the
            // existence and master-lock checks run only after that, while the locks are held.
            List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();

            constraints.Add(new ExceptionConstraintCollectionNotNull<BEMLCardSetting>());
            constraints.Add(new ExceptionConstraintCollectionSpec<BEMLCardSetting>());
            constraints.Add(new ConstraintBeginAllLocks());
            constraints.Add(new ConstraintCollection存在チェック1<BEMLCardSetting>(true));
            // The label "削除" is passed for the erase operation; the modify context passes "登録" to
            // the same constraint.
            constraints.Add(new ConstraintCollectionマスターロック2MoneyLook口座_勘定科目("削除"));

            return CheckConstraints(constraints);
        }

        #endregion 制約チェック.

        #region 処理実行.

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <returns>
        /// 処理結果クラスに実行処理結果の値を格納して返却します。
        /// </returns>
        public override BusinessResult Execute()
        {
            // 一括削除実行.
            var result = BatchErase(this.Targets);
            // On an erase error the method returns before Unlock and before any log is written, so
            // a failed delete leaves no operation-log entries.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ロック解除（連番）
            this.Unlock();

            // 操作ログ記録
            result = RegisterOperationLog(this.Targets);
            // The log is written only after the delete has succeeded and the locks have been
            // released.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The result returned is the shared BusinessResult, which both helpers also return,
            // not a value built here.
            return this.BusinessResult;
        }

        /// <summary>
        /// 処理を実行します。
        /// </summary>
        /// <param name="beMLCardSettingList">MoneyLookカード口座設定</param>
        /// <returns>処理結果クラスに実行処理結果の値を格納して返却します。</returns>
        private BusinessResult BatchErase(List<BEMLCardSetting> beMLCardSettingList)
        {
            // Each entry is converted one to one, so the internal component gets a list in the
            // same order as Targets.
            var beExternalMasterRelationalSettingList = beMLCardSettingList.ConvertAll(
                beMLCardSetting => beMLCardSetting.ConvertToExternalMasterRelationalSetting());

            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal()
                .BatchErase_Internal(beExternalMasterRelationalSettingList);
            // In both branches the method returns this.BusinessResult; the error branch first
            // copies the internal component's errors onto it with SetAccConstraintError.
            if (result.Status == BusinessStatus.Error)
            {
                this.SetAccConstraintError(result);
                return this.BusinessResult;
            }

            return this.BusinessResult;
        }

        /// <summary>
        /// 操作ログを登録します。
        /// </summary>
        /// <param name="targetList">操作対象データ</param>
        /// <returns>処理結果クラスに実行処理結果の値を格納して返却します。</returns>
        private BusinessResult RegisterOperationLog(List<BEMLCardSetting> targetList)
        {
            var result = BCCommonFactory.Instance.CreateBCOperationLog()
                .BatchEntry(CreateOperationLog(targetList));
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
        /// <param name="targetList">操作対象データ</param>
        /// <returns>操作ログデータ</returns>
        private List<BEOperationLog> CreateOperationLog(List<BEMLCardSetting> targetList)
        {
            var beOpLogList = new List<BEOperationLog>();
            // An empty target list gives an empty log list, and that empty list is still passed to
            // BatchEntry.
            targetList.ForEach(target =>
            {
                // Summary is made from Type and Name; for example, Type "A" and Name "B" give
                // "MoneyLookカード口座設定[A B]を削除".
                BEOperationLog beOpLog = new BEOperationLog
                {
                    TargetEntityName = "MoneyLookカード口座設定",
                    Type = OperationLogType.Erase,
                    Summary = string.Format("MoneyLookカード口座設定[{0} {1}]を削除", target.Type, target.Name),
                };

                // 操作ログ記録
                beOpLogList.Add(beOpLog);
            });

            return beOpLogList;
        }

        #endregion 処理実行.
    }
}
