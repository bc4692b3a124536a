/*
 * Exposes create, update, delete, search, single-row get, count and batch operations for bank
 * account settings. Each public method builds a matching method context from a method code and its
 * arguments, runs ValidateConstraints, returns at once on an Error status and otherwise returns
 * Execute. The abstract context bases read the setting rows through the external master relational
 * setting component, either one ID at a time into Source or a list of IDs into Sources. They also
 * work out each entity's account lock type from the lazily loaded MasterLocks. Two nested
 * constraints use that lock type to refuse an operation with error code "011".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccessComponent;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.MoneyLook;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// MoneyLook銀行口座設定ビジネスコンポーネントの実装を表します。
    /// </summary>
    [ExceptionContext(BCMLBankSetting.Info, BCMLBankSetting.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BCMLBankSetting : ContextBoundObject, IBCMLBankSettingInternal, IBCMLBankSetting
    {
        /// <summary>情報出力に使用する名称を表します。</summary>
        internal const string Info = "MoneyLook銀行口座設定";
        /// <summary>異常終了時に使用するエラーコードを表します。</summary>
        internal const string ErrCode = "BCMLB";
        /// <summary>例外発生時に使用するエラーコードを表します。</summary>
        internal const string ExpErrCode = "900";
        /// <summary>更新処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_Modify = "BCMLB020";
        /// <summary>削除処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_Erase = "BCMLB030";
        /// <summary>検索処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_Find = "BCMLB050";
        /// <summary>単一行取得処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_Get = "BCMLB060";
        /// <summary>件数取得処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_GetCount = "BCMLB070";
        /// <summary>複数行更新処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_BatchModify = "BCMLB603";
        /// <summary>複数行削除処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_BatchErase = "BCMLB701";
        /// <summary>残高更新画面から複数行更新を行う処理に使用するメソッドコードを表します。</summary>
        private const string MethodCode_UpdateAnnual = "BCMLB951";

        #region IBCMLBankSetting メンバ

        /// <summary>
        /// MoneyLook銀行口座設定情報を更新します。
        /// </summary>
        /// <param name="beMLBankSetting">対象となる MoneyLook銀行口座設定情報。</param>
        /// <returns>更新後のMoneyLook銀行口座設定を持つ結果オブジェクト。</returns>
        /// <remarks>
        /// beMLBankSetting.Id == 0 の場合に追加を行います。
        /// コンポーネント外でのみ直接呼び出しを許可します。
        /// </remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, BCMLBankSetting.Info + "[@Name @BranchName @Type @Number]を修正")]
        public BusinessEntityResult<BEMLBankSetting> Modify(BEMLBankSetting beMLBankSetting)
        {
            // The entity goes to the context unchanged; whether it is an insert or an update is
            // left to the context's own logic.
            var context = new BCMLBankSettingModifyMethodContext(MethodCode_Modify, beMLBankSetting);

            // ValidateConstraints returns the same result type as Execute, so an Error result can
            // be handed back to the caller as is.
            var validateResult = context.ValidateConstraints();
            // Only Error stops here; any other status falls through to Execute.
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合はここで終わり。
                return validateResult;
            }

            // Execute runs only after validation passed without an Error status, so it can rely on
            // the checks already made.
            return context.Execute();
        }

        /// <summary>
        /// MoneyLook銀行口座設定情報を削除します。
        /// </summary>
        /// <param name="beMLBankSetting">対象となる MoneyLook銀行口座設定情報。</param>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Erase, BCMLBankSetting.Info + "[@Name @BranchName @Type @Number]を削除")]
        public BusinessResult Erase(BEMLBankSetting beMLBankSetting)
        {
            // Erase follows the same validate-then-execute pattern as Modify, with its own context
            // and method code.
            var context = new BCMLBankSettingEraseMethodContext(MethodCode_Erase, beMLBankSetting);

            var validateResult = context.ValidateConstraints();
            // A failed validation returns before Execute, so nothing is deleted.
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合はここで終わり。
                return validateResult;
            }

            return context.Execute();
        }

        /// <summary>
        /// 指定された検索条件に従い、MoneyLook銀行口座設定情報を検索します。
        /// </summary>
        /// <param name="beCondition">MoneyLook銀行口座設定情報検索条件クラス。</param>
        /// <returns>該当する MoneyLook銀行口座設定情報のコレクションを持つ結果オブジェクト。</returns>
        /// <remarks>
        /// コンポーネント外でのみ直接呼び出しを許可します。
        /// </remarks>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEMLBankSetting>> Find(BEMLBankSettingCondition beCondition)
        {
            // The condition object is passed through unchanged; how it filters rows is decided by
            // the find context.
            var context = new BCMLBankSettingFindMethodContext(MethodCode_Find, beCondition);

            var validateResult = context.ValidateConstraints();
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合はここで終わり。
                return validateResult;
            }

            // The context's Execute produces the list result, which may be empty.
            return context.Execute();
        }

        /// <summary>
        /// MoneyLook銀行口座設定情報を取得します。
        /// </summary>
        /// <param name="id">対象となる ID。</param>
        /// <param name="systemId">システムID。</param>
        /// <param name="forUpdate">更新用取得の場合は true。参照用取得の場合は false。</param>
        /// <returns>検索結果のMoneyLook銀行口座設定情報を持つ結果オブジェクト。</returns>
        /// <remarks>
        /// コンポーネント外でのみ直接呼び出しを許可します。
        /// </remarks>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEMLBankSetting> Get(int id, int systemId, bool forUpdate)
        {
            // Both id and systemId are given to the context, and forUpdate tells it whether to
            // read for update or only for reference.
            var context = new BCMLBankSettingGetMethodContext(MethodCode_Get, id, systemId, forUpdate);

            var validateResult = context.ValidateConstraints();
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合はここで終わり。
                return validateResult;
            }

            // The result type carries lock information as well as the entity, unlike the plain
            // entity result of Find.
            return context.Execute();
        }

        /// <summary>
        /// MoneyLook銀行口座設定情報の件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件。</param>
        /// <returns>MoneyLook銀行口座設定情報の件数を持つ結果オブジェクト。</returns>
        /// <remarks>
        /// コンポーネント外でのみ直接呼び出しを許可します。
        /// </remarks>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetCount(BEMLBankSettingCondition beCondition)
        {
            // Uses the same condition type as Find, so a count matches what Find would return for
            // that condition.
            var context = new BCMLBankSettingGetCountMethodContext(MethodCode_GetCount, beCondition);

            var validateResult = context.ValidateConstraints();
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合はここで終わり。
                return validateResult;
            }

            // Execute yields an integer result holding the row count.
            return context.Execute();
        }

        /// <summary>
        /// MoneyLook銀行口座設定情報を複数行更新します。
        /// </summary>
        /// <param name="beMLBankSettingList">MoneyLook銀行口座設定情報のコレクション。</param>
        /// <returns>処理結果を返す結果オブジェクト。</returns>
        /// <remarks>
        /// コンポーネント外でのみ直接呼び出しを許可します。
        /// </remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_BatchModify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMLBankSetting>> BatchModify(List<BEMLBankSetting> beMLBankSettingList)
        {
            // The whole list is validated as one unit, so a single failing entry stops the batch
            // before any row is written.
            var context = new BCMLBankSettingBatchModifyMethodContext(MethodCode_BatchModify, beMLBankSettingList);

            var validateResult = context.ValidateConstraints();
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合はここで終わり。
                return validateResult;
            }

            // Execute runs only when no entry caused an Error during validation.
            return context.Execute();
        }

        /// <summary>
        /// MoneyLook銀行口座設定情報を複数行削除します。
        /// </summary>
        /// <param name="beMLBankSettingList">MoneyLook銀行口座設定情報のコレクション。</param>
        /// <returns>処理結果を返す結果オブジェクト。</returns>
        /// <remarks>
        /// コンポーネント外でのみ直接呼び出しを許可します。
        /// </remarks>
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_BatchErase + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult BatchErase(List<BEMLBankSetting> beMLBankSettingList)
        {
            // As with BatchModify, validation covers the list as a whole before any row is
            // removed.
            var context = new BCMLBankSettingBatchEraseMethodContext(MethodCode_BatchErase, beMLBankSettingList);

            var validateResult = context.ValidateConstraints();
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合はここで終わり。
                return validateResult;
            }

            return context.Execute();
        }

        /// <summary>
        /// 残高更新画面から MoneyLook銀行口座設定情報を複数行更新します。
        /// </summary>
        /// <param name="beMLBankSettingList">MoneyLook銀行口座設定情報のコレクション。</param>
        /// <returns>処理結果を持つ結果オブジェクト。</returns>
        /// <remarks>
        /// コンポーネント外でのみ直接呼び出しを許可します。
        /// </remarks>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEMLBankSetting>> IBCMLBankSettingInternal.UpdateAnnual_Internal(List<BEMLBankSetting> beMLBankSettingList, List<BEKmk> kmkList, List<BEHojo> hojoList)
        {
            // This method is an explicit interface implementation, so it can only be reached
            // through IBCMLBankSettingInternal. The account and sub-account lists are passed to
            // the context together with the settings.
            var context = new BCMLBankSettingUpdateAnnualMethodContext(MethodCode_UpdateAnnual, beMLBankSettingList, kmkList, hojoList);

            var validateResult = context.ValidateConstraints();
            if (validateResult.Status == BusinessStatus.Error)
            {
                // 検証段階でエラーが発生した場合は終わり。
                return validateResult;
            }

            // Reached only when validation of all three lists together gave no Error status.
            return context.Execute();
        }

        #endregion
    }

    #region BCMLBankSettingMethodContextBase

    /// <summary>
    /// MoneyLook銀行口座設定実行コンテキストベースを表します。
    /// </summary>
    internal abstract class BCMLBankSettingMethodContextBase<T> : BCMLAccountIdMasterMethodContextBase<T>
        where T : BusinessResult, new()
    {
        #region コンストラクタ

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BCMLBankSettingMethodContextBase()
            : base() { }

        /// <summary>
        /// クラスの新しいインスタンスを指定されたメソッドコードで初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード。</param>
        public BCMLBankSettingMethodContextBase(string methodCode)
            : base(methodCode) { }

        #endregion

        #region ヘルパメソッド

        /// <summary>
        /// マスター名を取得します。 
        /// </summary>
        public override string MasterName
        {
            get
            {
                // The display name shared with the component's log and exception attributes, so
                // messages name the same master.
                return BCMLBankSetting.Info;
            }
        }

        /// <summary>
        /// ロック管理テーブル名を取得します。 
        /// </summary>
        public override string LockName
        {
            get
            {
                // Name of the lock-management table row used for this master.
                return "MLBankSetting";
            }
        }

        /// <summary>
        /// 指定されたID、強制排他使用フラグでターゲットを取得します。
        /// </summary>
        /// <param name="id">ID。</param>
        /// <param name="forUpdate">強制排他使用フラグ。</param>
        /// <returns>取得結果。</returns>
        public override bool Retrieve(int id, bool forUpdate)
        {
            // 銀行口座(MoneyLook)を検索条件とした、システム外部マスター管理情報検索
            var condition = new BEMLBankSettingCondition();
            // Only Id is set on the condition, so at most one row should match.
            condition.Id = id;

            // Rows are read through the external master relational setting component, after the
            // bank setting condition is converted to that component's condition type.
            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Find_Internal(condition.ConvertToExternalMasterRelationalSettingCondition());
            // Only Error is treated as failure here; a warning result continues to the row check
            // below.
            if (result.Status == BusinessStatus.Error)
            {
                // 戻り値がエラーの場合、警告の場合は派生クラスごとに用意された制約の中にエラーの原因がある。
                this.SetAccConstraintError(result);
                // The error is copied onto this context through SetAccConstraintError before false
                // is returned.
                return false;
            }

            // 結果は 0 または 1 件。
            if (result.Target.Count > 0)
            {
                // 銀行口座(MoneyLook)に型変換
                Source = new BEMLBankSetting(result.Target[0]);
                // Source holds the converted first row, which is the state before any change.
                return true;
            }

            // No row for the ID: false is returned without setting any error, so the caller
            // decides how to report it.
            return false;
        }

        /// <summary>
        /// マスターロックの取得方法を取得します。
        /// </summary>
        protected override MasterLockItemType GetMasterLockSelectType
        {
            get
            {
                // Tells the base class to take master locks one by one.
                return MasterLockItemType.OneByOne;
            }
        }

        /// <summary>
        /// マスターロックされているかをチェックし、結果を設定します。
        /// </summary>
        /// <param name="entity">MoneyLook銀行口座関連情報</param>
        protected override void CheckMasterLockCore(IKmkMasterLock entity)
        {
            // MasterLocks is loaded once and then reused; if it is still null and loading fails,
            // the entity's KmkLockType is left as it was.
            if (this.MasterLocks == null && !this.RetrieveMasterLocks())
            {
                return;
            }

            // MoneyLook銀行口座獲得
            var target = entity as BEMLBankSetting;
            // Entities of any other type are ignored and get no lock type.
            if (target == null)
            {
                return;
            }

            // The computed lock type is written back onto the entity, where the constraints read
            // it.
            target.KmkLockType = this.GetKmkLockType(target, this.MasterLocks);
        }

        /// <summary>
        /// マスターロックの判定処理を実施し、取得した値を取得します。 
        /// </summary>
        /// <param name="beMLBankSetting">MoneyLook銀行口座情報。</param>
        /// <param name="masterLockList">マスターロック情報。</param>
        /// <returns>勘定科目マスターロック種別。</returns>
        private MasterLockType GetKmkLockType(BEMLBankSetting beMLBankSetting, List<BEMasterLock> masterLockList)
        {
            // Both arguments are required, and a null for either one throws.
            if (beMLBankSetting == null || masterLockList == null)
            {
                throw AccExceptionFactory.CreateArgumentNullException(string.Empty);
            }

            // 取得結果を引数： beMLBankSetting のプロパティ KmkLockType に保存する。
            var result = beMLBankSetting.KmkLockType;

            // 判定対象のキー情報
            var targetKmkId = this.CreateTargetKmkId(beMLBankSetting);

            // マスターロック判定
            masterLockList.ForEach((masterLock) =>
            {
                // Locks with LockKmkId 0 are skipped and can never raise the result.
                if (masterLock.LockKmkId == 0)
                {
                    // ターゲットが行ロックの場合は勘定科目IDがない。
                    return;
                }

                // The result only moves upward: a lock replaces it when its LockKmkId is in the
                // target set and the current result compares lower. For KmkId 5 and locks on
                // accounts 0, 5 and 7, only the lock on 5 can change the result.
                if (targetKmkId.Contains(masterLock.LockKmkId) && result.CompareTo(masterLock.LockType) == -1)
                {
                    result = masterLock.LockType;
                }
            });

            // If no lock matched, this is the KmkLockType the entity already had.
            return result;
        }

        /// <summary>
        /// マスターロック判定用の勘定科目IDを作成します。 
        /// </summary>
        /// <param name="beMLBankSetting">MoneyLook銀行口座情報。</param>
        /// <returns>マスターロック判定用の勘定科目ID。</returns>
        protected HashSet<int> CreateTargetKmkId(BEMLBankSetting beMLBankSetting)
        {
            // A HashSet is used so that Contains in GetKmkLockType is a quick lookup, and it can
            // be extended with more IDs.
            var result = new HashSet<int>();

            if (beMLBankSetting == null)
            {
                // A null entity gives an empty set, so no lock can match.
                return result;
            }

            // 勘定科目。
            result.Add(beMLBankSetting.KmkId);

            // アカウント0はロック行更新で該当なしの場合の勘定科目ID。
            result.Remove(0);

            // For KmkId 0 the set ends up empty, so such an entity never picks up an account lock.
            return result;
        }

        /// <summary>
        /// マスターロックされているかをチェックし、結果を設定します。
        /// </summary>
        /// <param name="entity">派生クラスが保持する部門情報。</param>
        protected override void CheckMasterLockCore(IBuMasterLock entity)
        {
        }

        /// <summary>
        /// Counts other settings with the same external system ID, giving a way to detect a
        /// duplicate account link.
        /// </summary>
        public override BusinessIntResult GetDuplicateMLAccountCount(IMLAccountId entity)
        {
            var beMLBankSetting = entity as BEMLBankSetting;
            if (beMLBankSetting == null)
            {
                 // Only BEMLBankSetting entities are accepted; any other IMLAccountId
                 // implementation throws.
                 throw AccExceptionFactory.CreateArgumentException("entity");
            }

            var condition = new BEMLBankSettingCondition();
            condition.Id = beMLBankSetting.Id;
            // NotEqual on Id leaves the entity's own row out of the count. For a new entity with
            // Id 0, every row with that SystemId is counted.
            condition.IdOperator = WhereQueryOperator.NotEqual;
            // SystemId is taken from MLAccountId, so MLAccountId must not be null here.
            condition.SystemId = beMLBankSetting.MLAccountId.SystemId;

            // The count result is returned directly, including any error status from the
            // relational setting component.
            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().GetCount_Internal(condition.ConvertToExternalMasterRelationalSettingCondition());
            return result;
        }

        #region Constraintマスターロック2MoneyLook口座_勘定科目

        /// <summary>
        /// コンストレイント「Constraintマスターロック2MoneyLook口座_勘定科目」を表します。
        /// </summary>
        protected sealed class Constraintマスターロック2MoneyLook口座_勘定科目 : IBusinessConstraint
        {
            /// <summary>
            /// 処理名。
            /// </summary>
            private string m_Operation = string.Empty;

            /// <summary>
            /// 新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="operation">処理名。</param>
            public Constraintマスターロック2MoneyLook口座_勘定科目(string operation)
            {
                // The operation name is used only as the operation text in the lock error message.
                m_Operation = operation;
            }

            /// <summary>
            /// コンストレイントのチェックを行います。
            /// </summary>
            /// <param name="methodContext">実行コンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                // 実行コンテキストを取得
                var masterMethodContext = methodContext as BCMasterLockMasterMethodContextBase;
                // The constraint works only with a master-lock context, since it needs Target,
                // MasterLocks and the lock check.
                if (masterMethodContext == null)
                {
                    throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCMasterLockMasterMethodContextBase を設定してください。");
                }

                // Target must be a bank setting; any other entity type throws instead of being
                // skipped.
                var entity = masterMethodContext.Target as BEMLBankSetting;
                if (entity == null)
                {
                    throw new TormetoArgumentException("実行コンテキストの Target に想定外のオブジェクトが設定されています。BEMLBankSetting を設定してください。");
                }

                // マスターロック判定
                masterMethodContext.CheckMasterLock(entity);

                // エラー判定。
                if ((entity.KmkLockType != MasterLockType.None)
                    && masterMethodContext.MasterLocks.Exists(masterLock => masterLock.LockKmkId == entity.KmkId && masterLock.LockType != MasterLockType.None))
                {
                    // 科目がマスターロックされています。
                    masterMethodContext.SetConstraintError(
                        "011",
                        ErrorMessageConstraint.GetMasterLockMessage2(masterMethodContext.MasterName, "勘定科目", m_Operation));
                    // Error "011" is raised only when the entity's lock type is not None and
                    // MasterLocks also holds an active lock on exactly its KmkId.
                    return;
                }
            }
        }

        #endregion

        #endregion
    }

    #endregion

    #region BCMLBankSettingCollectionMethodContextBase

    /// <summary>
    /// MoneyLook銀行口座設定コレクション実行コンテキストベースを表します。
    /// </summary>
    internal abstract class BCMLBankSettingCollectionMethodContextBase<T>
        : BCMLBankSettingMethodContextBase<T>, ISourceCollectionMethodContext<BEMLBankSetting>
        where T : BusinessResult, new()
    {
        #region プロパティ

        /// <summary>
        /// ビジネスエンティティ（更新後）のコレクションを取得または設定します。
        /// </summary>
        public List<BEMLBankSetting> Targets
        {
            // The updated entities, which ConstraintCollectionマスターロック2MoneyLook口座_勘定科目 iterates.
            // It must be set before that constraint runs, because a foreach over null throws.
            get;
            set;
        }

        /// <summary>
        /// ビジネスエンティティ（更新前）のコレクションを取得または設定します。
        /// </summary>
        public List<BEMLBankSetting> Sources
        {
            // Filled by RetrieveCollection with the stored rows, in the order the search returned
            // them.
            get;
            set;
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BCMLBankSettingCollectionMethodContextBase()
            : base() { }

        /// <summary>
        /// クラスの新しいインスタンスを指定されたメソッドコードで初期化します。
        /// </summary>
        /// <param name="methodCode">メソッドコード。</param>
        public BCMLBankSettingCollectionMethodContextBase(string methodCode)
            : base(methodCode) { }

        #endregion

        #region ISourceCollectionMethodContext<BEMLBankSetting> メンバ

        /// <summary>
        /// 元データを取得します。 
        /// </summary>
        /// <param name="idList">検索条件。</param>
        /// <param name="forUpdate">強制排他使用フラグ。</param>
        /// <returns>取得結果。</returns>
        public bool RetrieveCollection(IEnumerable<int> idList, bool forUpdate)
        {
            // 銀行口座(MoneyLook)を検索条件とした、システム外部マスター管理情報検索
            var condition = new BEMLBankSettingCondition();
            // The ID list is enumerated here and again in the count comparison below.
            condition.IdCollection = idList.ToList();
            // The In operator fetches all requested IDs in a single search.
            condition.IdOperator = WhereQueryOperator.In;

            var result = BCFactory.Instance.CreateBCExternalMasterRelationalSettingInternal().Find_Internal(condition.ConvertToExternalMasterRelationalSettingCondition());

            // As in Retrieve, only an Error status is copied onto this context and treated as
            // failure.
            if (result.Status == BusinessStatus.Error)
            {
                // 戻り値がエラーの場合、警告の場合は派生クラスごとに用意された制約の中にエラーの原因がある。
                this.SetAccConstraintError(result);
                return false;
            }

            // 取得数が引数の idList.Count と異なる場合はデータコンフリクトが発生している。
            // 500件以上あった場合も動作させたくないのでここでは考慮しない。
            if (idList.Count() == result.Target.Count)
            {
                // 銀行口座(MoneyLook)に型変換
                Sources = result.Target.ConvertAll(
                                            target => new BEMLBankSetting(target));
                // Sources is replaced only when every requested ID was found. For IDs 3, 8 and 9,
                // three rows must come back.
                return true;
            }

            // A count mismatch returns false without setting an error. This includes duplicate IDs
            // in the list: 3, 8, 8 counts three but can match only two rows.
            return false;
        }

        #endregion

        #region ヘルパメソッド

        #region ConstraintCollectionマスターロック2MoneyLook口座_勘定科目

        /// <summary>
        /// コンストレイント「ConstraintCollectionマスターロック2MoneyLook口座_勘定科目」を表します。
        /// </summary>
        protected sealed class ConstraintCollectionマスターロック2MoneyLook口座_勘定科目 : IBusinessConstraint
        {
            /// <summary>
            /// 処理名。
            /// </summary>
            private string m_Operation = string.Empty;

            /// <summary>
            /// 新しいインスタンスを初期化します。
            /// </summary>
            /// <param name="operation">処理名。</param>
            public ConstraintCollectionマスターロック2MoneyLook口座_勘定科目(string operation)
            {
                // The operation name is used in the lock error message for any target in the
                // collection.
                m_Operation = operation;
            }

            /// <summary>
            /// コンストレイントのチェックを行います。
            /// </summary>
            /// <param name="methodContext">実行コンテキスト。</param>
            public void Check(BCMethodContext methodContext)
            {
                // 実行コンテキストを取得
                var collectionMethodContext = methodContext as BCMLBankSettingCollectionMethodContextBase<T>;
                // The cast uses the outer class's own T, so a collection context with a different
                // result type also fails here and throws.
                if (collectionMethodContext == null)
                {
                    throw new TormetoArgumentException("実行コンテキストに想定外のオブジェクトが設定されています。BCMLBankSettingCollectionMethodContextBase を設定してください。");
                }

                // Targets are checked in list order, and each one gets its KmkLockType set before
                // it is tested.
                foreach (BEMLBankSetting target in collectionMethodContext.Targets)
                {
                    // マスターロックを判定
                    collectionMethodContext.CheckMasterLock(target);

                    // エラー判定。
                    if ((target.KmkLockType != MasterLockType.None)
                        && collectionMethodContext.MasterLocks.Exists(masterLock => masterLock.LockKmkId == target.KmkId && masterLock.LockType != MasterLockType.None))
                    {
                        // 科目がマスターロックされています。
                        collectionMethodContext.SetConstraintError(
                            "011",
                            ErrorMessageConstraint.GetMasterLockMessage2(collectionMethodContext.MasterName, "勘定科目", m_Operation));
                        // The check stops at the first locked target, so only one "011" error is
                        // recorded and later targets are not checked.
                        return;
                    }
                }
            }
        }

        #endregion

        #endregion
    }

    #endregion
}
