/*
 * Creates, searches and deletes link rows that tie a head/branch id to journal header ids, working
 * through the data access object from DAFactory. Each method wraps a new result in a
 * BCHsJournalHeaderLinkInfoMethodContext and registers constraint objects. It then calls
 * CheckConstraints, returns at once when the status is Error, and only after that reaches the
 * database. Duplicate-key and foreign-key exceptions whose constraint name is listed in
 * DbConstraints become constraint errors on the result; other names are rethrown.
 * PrepareHsIntroduction_Internal can first call ModifyEntry_Internal to delete the links of one
 * hsId, then builds one link per id from SelectAllDenpId and hands the list to BatchCreate.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 分散データ伝票リンク情報です。
    /// </summary>
    [ExceptionContext("分散データ伝票リンク情報", "BCHSJ", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BCHsJournalHeaderLinkInfo : ContextBoundObject, IBCHsJournalHeaderLinkInfoInternal, IBCHsJournalHeaderLinkInfo
    {
        #region エラー時に付加する情報 定義
        /// <summary>
        /// エラーメッセージに付加する識別名です。
        /// </summary>
        internal const string Info = "分散データ伝票リンク情報";

        /// <summary>
        /// エラーメッセージに付加するエラーコードです。
        /// </summary>
        internal const string ErrCode = "BCHSJ";

        /// <summary>
        /// コンポーネントの例外エラーコードです。
        /// </summary>
        internal const string ExpErrCode = "900";
        #endregion


        #region メソッドコード 定義
        // ============================================================================
        // メソッドコード
        // ============================================================================
        private const string MethodCode_Create = "BCHSJ010"; // Create
        /// <summary>
        /// Each code sits between ErrCode and ExpErrCode in its method's MethodException attribute
        /// and is also stored on the context, so Find's exception code is "BCHSJ" + "BCHSJ050" +
        /// "900" = "BCHSJBCHSJ050900".
        /// </summary>
        private const string MethodCode_Find = "BCHSJ050"; // Find
        private const string MethodCode_ModifyEntry_Internal = "BCHSJ510"; // ModifyEntry_Internal
        private const string MethodCode_PrepareHsIntroduction_Internal = "BCHSJ519";//PrepareHsIntroduction_Internal
        private const string MethodCode_BatchCreate = "BCHSJ601"; // BatchCreate
        #endregion


        #region インスタンスメソッド 作成
        /// <summary>
        /// 分散データ伝票リンク情報を作成します。
        /// </summary>
        /// <param name="beHsJournalHeaderLinkInfo">作成する分散データ伝票リンク情報</param>
        /// <returns>作成された分散データ伝票リンク情報</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "分散データ伝票リンク情報を作成")]
        public BusinessEntityResult<BEHsJournalHeaderLinkInfo> Create(BEHsJournalHeaderLinkInfo beHsJournalHeaderLinkInfo)
        {
            #region メソッドコンテクストの作成
            // ------------------------------------------------------------
            // メソッドコンテクストの作成
            // ------------------------------------------------------------
            BusinessEntityResult<BEHsJournalHeaderLinkInfo> businessResult = new BusinessEntityResult<BEHsJournalHeaderLinkInfo>();
            // The context is built around this result, but after CheckConstraints the method
            // carries on with the result object that call returns, not necessarily the one created
            // here.
            BCHsJournalHeaderLinkInfoMethodContext methodContext = new BCHsJournalHeaderLinkInfoMethodContext(businessResult);
            // Target puts the entity on the context for the constraint objects registered below,
            // while Insert later receives the parameter directly.
            methodContext.Target = beHsJournalHeaderLinkInfo;
            // メソッドコードの設定 
            methodContext.MethodCode = MethodCode_Create;

            // 制約条件の設定
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            // Constraints only run when CheckConstraints is called; the lock just below is taken
            // before that, under the context's LockName "HsJournalHeaderLinkInfo".
            methodContext.Constraints.Add(new ExceptionConstraintSpec());

            // 排他ロック
            TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCSyncProcess()
                .Lock(methodContext.LockName);
            #endregion


            #region 制約チェック
            // ------------------------------------------------------------
            // 制約チェック
            // ------------------------------------------------------------
            businessResult = (BusinessEntityResult<BEHsJournalHeaderLinkInfo>)methodContext.CheckConstraints();
            // A constraint error returns before the insert, so no row is written.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            #endregion

            #region ロジック
            // ------------------------------------------------------------
            // ロジック
            // ------------------------------------------------------------
            try
            {
                // 分散データ伝票リンク情報 の作成
                businessResult.Target = DAFactory.Instance.CreateDAHsJournalHeaderLinkInfo().Insert(beHsJournalHeaderLinkInfo);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                // Only the unique key over HsIde, JournalHeaderId and PartnerJournalHeaderId maps
                // to error "010"; a duplicate on any other constraint, including the primary key
                // named in DbConstraints, falls to default and is rethrown by the bare throw with
                // its stack trace kept.
                ConstraintUnique cstUnique = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.UK_HsJournalHeaderLinkInfo_HsIde_JournalHeaderId_PartnerJournalHeaderId:
                        cstUnique = new ConstraintUnique(
                            "010", 
                            "分散データ伝票リンク情報 が重複しています。"
                            );
                        break;
                    default:
                        throw;
                }
                // SetConstraintError records the unique-key error on the context, and its return
                // value is cast back to the typed result.
                return (BusinessEntityResult<BEHsJournalHeaderLinkInfo>)methodContext.SetConstraintError(cstUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                // A foreign-key failure on HsId, raised when the referenced 本社支社情報 row is absent,
                // maps to error "007"; other reference constraints are rethrown.
                ConstraintReferenceTo cstReference = null;
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_HsJournalHeaderLinkInfo_HsId:
                        cstReference = new ConstraintReferenceTo(
                            "007", 
                            "分散データ伝票リンク情報 で設定された [本社支社情報] は存在しませんでした。"
                            );
                        break;
                default:
                    throw;
                }
                return (BusinessEntityResult<BEHsJournalHeaderLinkInfo>)methodContext.SetConstraintError(cstReference);
            }
            #endregion

            // On success Target holds the entity that Insert returned.
            return businessResult;

        }
        #endregion

        #region インスタンスメソッド 抽出
        /// <summary>
        /// 分散データ伝票リンク情報の抽出を行います。
        /// </summary>
        /// <param name="beCondition">分散データ伝票リンク情報抽出条件</param>
        /// <returns>分散データ伝票リンク情報。</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> Find(BEHsJournalHeaderLinkInfoCondition beCondition)
        {
            #region メソッドコンテクストの作成
            // ------------------------------------------------------------
            // メソッドコンテクストの作成
            // ------------------------------------------------------------
            BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> businessResult = new BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>();
            // Find needs only the Condition member, so the context is typed as the base
            // BCMethodContext; no lock is taken and the transaction attribute is NotSupported.
            BCMethodContext methodContext = new BCHsJournalHeaderLinkInfoMethodContext(businessResult);
            methodContext.Condition = beCondition;
            // メソッドコードの設定 
            methodContext.MethodCode = MethodCode_Find;

            // 制約条件の定義
            // 制約チェック オブジェクトの追加
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            #endregion

            #region 制約チェック
            // ------------------------------------------------------------
            // 制約チェック
            // ------------------------------------------------------------
            businessResult = (BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>)methodContext.CheckConstraints();
            // On error the method returns before any query has run.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            #endregion

            #region ロジック
            // ------------------------------------------------------------
            // ロジック
            // ------------------------------------------------------------
            // 分散データ伝票リンク情報 の抽出
            businessResult.Target = DAFactory.Instance.CreateDAHsJournalHeaderLinkInfo().Select(beCondition);
            #endregion

            // Target is the list from Select; Find has no catch blocks, so any data access
            // exception propagates to the caller.
            return businessResult;
        }
        #endregion

        #region インスタンスメソッド 伝票編集モード中の取込確定・取消
        /// <summary>
        /// 伝票編集モード中の取込確定・取消を行う際に使用します。
        /// 指定した本社支社の分散データ伝票リンク情報を削除します。
        /// </summary>
        /// <param name="hsId">本社支社ID（SubBook側）</param>
        [MethodException(ExceptionVerbType.Execute, ErrCode = ErrCode + MethodCode_ModifyEntry_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        AccBusinessResult IBCHsJournalHeaderLinkInfoInternal.ModifyEntry_Internal(int hsId)
        {
            #region メソッドコンテクストの作成
            // ------------------------------------------------------------
            // メソッドコンテクストの作成
            // ------------------------------------------------------------
            AccBusinessResult businessResult = new AccBusinessResult();
            // ModifyEntry_Internal is an explicit implementation of
            // IBCHsJournalHeaderLinkInfoInternal, so it is callable only through that interface,
            // as PrepareHsIntroduction_Internal does via BCFactory. The lock below uses the same
            // lock name as Create.
            BCHsJournalHeaderLinkInfoMethodContext methodContext = new BCHsJournalHeaderLinkInfoMethodContext(businessResult);
            // メソッドコードの設定 
            methodContext.MethodCode = MethodCode_ModifyEntry_Internal;

            // 制約条件の設定
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());

            // 排他ロック
            TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCSyncProcess()
                .Lock(methodContext.LockName);
            #endregion


            #region 制約チェック
            // ------------------------------------------------------------
            // 制約チェック
            // ------------------------------------------------------------
            businessResult = (AccBusinessResult)methodContext.CheckConstraints();
            if (businessResult.Status == BusinessStatus.Error)
            {
                // When the lock constraint fails, the user holding the lock is copied from the
                // context into the result along with the error status.
                businessResult.ExclusiveLockUser = methodContext.ExclusiveLockUser;
                return businessResult;
            }
            #endregion

            #region ロジック
            #region 分散データ伝票リンク情報削除
            // The condition sets only HsId, so the delete is aimed at the link rows of that
            // head/branch id; nothing is read back from the call.
            DAFactory.Instance.CreateDAHsJournalHeaderLinkInfo().Delete(new BEHsJournalHeaderLinkInfoCondition()
            {
                HsId = hsId,
            });
            #endregion

            #region ロック解除
            // The context's lock is released only after the delete has returned.
            methodContext.Unlock();
            #endregion

            #endregion

            // businessResult is still the object CheckConstraints returned, whose status is not
            // Error.
            return businessResult;
        }
        #endregion

        #region インスタンスメソッド 本社支社取込
        /// <summary>
        ///本社支社取込 を行う際に使用します。
        ///必要に応じて既存の分散データ伝票リンク情報を削除した上で、
        ///すべての分散データ伝票IDについて分散データ伝票リンク情報を作成します。
        /// </summary>
        /// <param name="hsId">本社支社Id</param>
        /// <param name="rePrepare">伝票を読み直し</param>
        [MethodException(ExceptionVerbType.Execute, ErrCode = ErrCode + MethodCode_PrepareHsIntroduction_Internal + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> IBCHsJournalHeaderLinkInfoInternal.PrepareHsIntroduction_Internal(int hsId, bool rePrepare)
        {
            #region メソッドコンテクストの作成
            // ------------------------------------------------------------
            // メソッドコンテクストの作成
            // ------------------------------------------------------------
            BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> businessResult = new BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>();

            // Unlike Create and ModifyEntry_Internal, this method takes no sync-process lock
            // before checking; only ConstraintBeginAllLocks is registered.
            BCHsJournalHeaderLinkInfoMethodContext methodContext = new BCHsJournalHeaderLinkInfoMethodContext(businessResult);

            methodContext.MethodCode = MethodCode_PrepareHsIntroduction_Internal;

            // 制約条件の設定
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            #endregion

            #region 制約チェック
            businessResult = (BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>)methodContext.CheckConstraints();
            // An error here returns before any delete or insert.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            #endregion

            #region ロジック
            // ------------------------------------------------------------
            // ロジック
            // ------------------------------------------------------------


            #region 伝票を読み直す場合
            if (rePrepare)
            {
                #region 編集モード用分散データ伝票リンク情報削除
                // With rePrepare true, the existing links of hsId are deleted first, so rows
                // rebuilt below for the same hsId are not duplicates of them under the unique key.
                AccBusinessResult modifyEntryResult = BCFactory.Instance.CreateBCHsJournalHeaderLinkInfoInternal().ModifyEntry_Internal(hsId);
                if (modifyEntryResult.Status == TORMETO.BaseFramework.BusinessStatus.Error)
                {
                    // Only the error code and message are copied into this list result, and the
                    // method returns before building or inserting any link.
                    businessResult.ErrorCode = modifyEntryResult.ErrorCode;
                    businessResult.ErrorMessage = modifyEntryResult.ErrorMessage;
                    return businessResult;
                }
                #endregion
            }
            #endregion

            #region 作成すべき分散データ伝票リンク情報を作る
            //分散データ伝票IDごとに
            var linkToInsertList = DAFactory.Instance.CreateDAHsJournalHeaderLinkInfo().SelectAllDenpId().ConvertAll<BEHsJournalHeaderLinkInfo>(
                targetId => new BEHsJournalHeaderLinkInfo
                {
                    HsId = hsId,
                    JournalHeaderId = targetId,
                    PartnerJournalHeaderId = targetId,
                });
            #endregion

            // Each id from SelectAllDenpId becomes one link with that id as both JournalHeaderId
            // and PartnerJournalHeaderId; for hsId 3 and ids 5 and 9 the list holds (3, 5, 5) and
            // (3, 9, 9). BatchCreate is called on this instance and maps its own key errors into
            // its result.
            try
            {
                #region 分散データ伝票リンク情報作成
                //通常取込された場合は本社支社情報が作成されるので FK エラーになることはない
                //削除ツールなどで本社支社情報のデータを削除すると FK エラーになる
                businessResult = this.BatchCreate(linkToInsertList);
                #endregion
            }
            catch (ReferenceConstraintException ex)
            {
                // A missing 本社支社情報 row for hsId maps to error "007" with a message built from
                // MasterName; any other reference constraint is rethrown.
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_HsJournalHeaderLinkInfo_HsId:
                        ConstraintReferenceTo cstReference = new ConstraintReferenceTo(
                            "007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, "本社支社情報"));
                        return (BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>)methodContext.SetConstraintError(cstReference);
                    default:
                        throw;
                }
            }
            #endregion

            #region ロック解除
            // Unlock is reached whenever BatchCreate returns a result, whether that result holds
            // an error or not.
            methodContext.Unlock();
            #endregion
            // The returned object is BatchCreate's result, which replaced the one from
            // CheckConstraints.
            return businessResult;
        }
        #endregion

        #region タスクメソッド 一括作成
        /// <summary>
        /// 複数の分散データ伝票リンク情報を一括して作成します。
        /// </summary>
        /// <param name="beHsJournalHeaderLinkInfoList">分散データ伝票リンク情報のリスト</param>
        /// <returns>作成された分散データ伝票リンク情報のリスト</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> BatchCreate(List<BEHsJournalHeaderLinkInfo> beHsJournalHeaderLinkInfoList)
        {
            #region メソッドコンテクストの作成
            // ------------------------------------------------------------
            // メソッドコンテクストの作成
            // ------------------------------------------------------------
            BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>> businessResult =
                new BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>();
            // A null list throws TormetoBCException before the context exists instead of becoming
            // a constraint error, so the collection constraints below always receive a non-null
            // list.
            if (beHsJournalHeaderLinkInfoList == null)
            {
                throw new TormetoBCException(string.Format("指定した{0}に null が設定されています。", Info));
            }
            BCHsJournalHeaderLinkInfoMethodContext methodContext = new BCHsJournalHeaderLinkInfoMethodContext(businessResult);
            methodContext.Targets = beHsJournalHeaderLinkInfoList;
            // メソッドコードの設定 
            methodContext.MethodCode = MethodCode_BatchCreate;

            // 制約条件の設定
            methodContext.Constraints.Add(
                new ExceptionConstraintCollectionNotNull<BEHsJournalHeaderLinkInfo>());
            // Constraints run in the order collection not-null, then collection spec; BatchCreate
            // takes no sync-process lock of its own.
            methodContext.Constraints.Add(
                new ExceptionConstraintCollectionSpec<BEHsJournalHeaderLinkInfo>());
            #endregion


            #region 制約チェック
            // ------------------------------------------------------------
            // 制約チェック
            // ------------------------------------------------------------
            businessResult = (BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>)methodContext.CheckConstraints();
            // On error no row of the list is inserted.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }
            #endregion

            #region ロジック
            // ------------------------------------------------------------
            // ロジック
            // ------------------------------------------------------------
            try
            {
                // 分散データ伝票リンク情報 の一括作成
                int count;
                // Target becomes the list that BatchInsert returns; the count output is filled by
                // the call but not passed on.
                businessResult.Target = DAFactory.Instance.CreateDAHsJournalHeaderLinkInfo().BatchInsert(
                    beHsJournalHeaderLinkInfoList, out count);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique cstUnique = null;
                switch (ex.Constraint)
                {
                    // Same mapping as in Create, but the "010" message comes from
                    // ErrorMessageConstraint using MasterName instead of a fixed string.
                    case DbConstraints.UK_HsJournalHeaderLinkInfo_HsIde_JournalHeaderId_PartnerJournalHeaderId:
                        cstUnique = new ConstraintUnique(
                            "010", ErrorMessageConstraint.GetUniqueIdMessage2(methodContext.MasterName));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>)methodContext.SetConstraintError(cstUnique);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo cstReference = null;
                switch (ex.Constraint)
                {
                    // As in Create, only the HsId foreign key becomes error "007"; its message is
                    // built from MasterName and 本社支社情報.
                    case DbConstraints.FK_HsJournalHeaderLinkInfo_HsId:
                        cstReference = new ConstraintReferenceTo(
                            "007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, "本社支社情報"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<List<BEHsJournalHeaderLinkInfo>>)methodContext.SetConstraintError(cstReference);
            }
            #endregion

            return businessResult;
        }
        #endregion

        /// <summary>
        /// 制約の名前を格納するクラスです。
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// 主キーの制約名です。
            /// </summary>
            public const string PK_HsJournalHeaderLinkInfo = "PK_HsJournalHeaderLinkInfo";
            /// <summary>
            /// 一意キーの制約名です。
            /// </summary>
            public const string UK_HsJournalHeaderLinkInfo_HsIde_JournalHeaderId_PartnerJournalHeaderId = "UK_HsJournalHeaderLinkInfo_HsIde_JournalHeaderId_PartnerJournalHeaderId";
            /// <summary>
            /// 参照整合性の制約名です。
            /// </summary>
            public const string FK_HsJournalHeaderLinkInfo_HsId = "FK_HsJournalHeaderLinkInfo_HsId";
        }
    }
}
