/*
 * Maintains tax class master records: each public or interface operation builds a
 * BCTaxClassMethodContext, registers constraint objects on it and calls CheckConstraints before
 * touching the data access layer, returning early on an error status. Modify and Get load the
 * stored record through the context's Id constraint and read it back from Source; Modify resets
 * most incoming fields to their stored values before updating. BatchCreate_Internal sorts entities
 * with GetRevisedDepth so that referenced revised classes come first, then creates them one at a
 * time through CreateCore and stops at the first failure. Initialize_Internal takes data area and
 * global locks, runs an initial data script file, and releases the area lock in a finally block.
 * Named database constraint violations become business errors, and other violations are rethrown.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    [ExceptionContext("税区分", "BCTAX", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BCTaxClass : ContextBoundObject, IBCTaxClassInternal, IBCTaxClass
    {
        #region 内部定数

        /// <summary>
        /// Info is the entity label passed to the error message builders below. ExpErrCode is
        /// appended to the method codes in the MethodException attributes, so "BCTAX020" + "900"
        /// gives "BCTAX020900".
        /// </summary>
        internal const string Info = "税区分";
        internal const string ErrCode = "BCTAX";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Bare file name; Initialize_Internal turns it into a full path with
        /// PathCreator.CreateScriptFilePath and raises an exception when no file exists there.
        /// </summary>
        private const string InitialDataFileName = "TaxClass.Update.sql";    // 01.08.00 追加

        /// <summary>
        /// Each method code is eight characters long, the same count that BatchCreate_Internal and
        /// Initialize_Internal strip from nested ErrorCode values with Substring(8).
        /// </summary>
        private const string MethodCode_Modify = "BCTAX020";
        private const string MethodCode_Find = "BCTAX050";
        private const string MethodCode_Get = "BCTAX060";
        private const string MethodCode_BatchCreate = "BCTAX601";
        private const string MethodCode_Create = "BCTAX010";
        private const string MethodCode_SyncCache = "BCTAX120";
        private const string MethodCode_Initialize = "BCTAX703";    // 01.08.00 追加

        // DBコンストレイン名
        internal static class DbConstraints
        {
            /// <summary>
            /// These names are compared with the Constraint property of
            /// DuplicateKeyConstraintException and ReferenceConstraintException to choose a
            /// business error; an unmatched name is rethrown.
            /// </summary>
            public const string PK_TaxClass = "PK_TaxClass";
            public const string UK_TaxClass_Code = "UK_TaxClass_Code";
            public const string FK_TaxClass_RevisedId = "FK_TaxClass_RevisedId";
        }

        #endregion

        #region Houjin

        /// <summary>
        /// 税区分の修正
        /// </summary>
        /// <param name="beTaxClass">更新対象業務エンティティ</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCTAX020" + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        [OperationLogEntry(OperationLogType.Modify, "税区分[@Code @Caption]を修正")]
        public BusinessEntityResult<BETaxClass> Modify(BETaxClass beTaxClass)
        {
            BusinessEntityResult<BETaxClass> result = new BusinessEntityResult<BETaxClass>();

            BCTaxClassMethodContext methodContext = new BCTaxClassMethodContext(result);
            methodContext.Target = beTaxClass;
            methodContext.MethodCode = MethodCode_Modify;
            // Order matters: the lock is begun before the Id constraint loads the stored record
            // into Source, and ConstraintUpdate then reports error "004" when another user has
            // already changed that record.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ExceptionConstraintId(
                ErrorMessageException.GetExistMasterIdMessage(Info, beTaxClass)));
            // '(A保存時) "既に他のユーザによって変更されています。"エラーチェック
            methodContext.Constraints.Add(new ConstraintUpdate("004",
                ErrorMessageConstraint.GetUpdateMessage3_TaxClass(Info, beTaxClass)));
            result = (BusinessEntityResult<BETaxClass>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Source holds the stored record loaded while the constraints were checked. Every
            // field copied below is reset to its stored value, so Modify can change only the
            // fields not listed here.
            BETaxClass beforeEntity = (methodContext.Source as BETaxClass);
            // システム管理から更新する項目は更新しない
            beTaxClass.Code = beforeEntity.Code;                               //コード
            beTaxClass.Caption = beforeEntity.Caption;                               //名称
            beTaxClass.Rate = beforeEntity.Rate;                               //税率
            beTaxClass.TargetKmkAttributeId = beforeEntity.TargetKmkAttributeId;               //対象科目属性ID
            beTaxClass.StartDate = beforeEntity.StartDate;                               //開始年月日
            beTaxClass.EndDate = beforeEntity.EndDate;                               //終了年月日
            beTaxClass.RevisedId = beforeEntity.RevisedId;                               //改正後税区分ID
            beTaxClass.RefGroupType = beforeEntity.RefGroupType;                               //参照項目グループタイプ
            beTaxClass.ItemizedDisplayMode = beforeEntity.ItemizedDisplayMode;                               //内税項目の100%分解表示方法

            beTaxClass.DrCrMode = beforeEntity.DrCrMode;
            beTaxClass.ReducedTaxRateMode = beforeEntity.ReducedTaxRateMode;

            beTaxClass.StandardTaxRateId = beforeEntity.StandardTaxRateId;

            // DAの呼出し
            try
            {
                int updatedRows = 0;
                // The entity returned by the DA Update call becomes the result target.
                result.Target = DAFactory.Instance.CreateDATaxClass().Update(beTaxClass, out updatedRows);
            }
            catch (ReferenceConstraintException rce)
            {
                ConstraintReferenceTo ce = null;
                // Only a missing revised tax class (FK_TaxClass_RevisedId) becomes business error
                // "007"; any other foreign key failure propagates through a bare throw, which
                // keeps the original stack trace.
                switch (rce.Constraint)
                {
                    case DbConstraints.FK_TaxClass_RevisedId:
                        ce = new ConstraintReferenceTo("007",
                            ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beTaxClass.Code, beTaxClass.Name, "改正後税区分"));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BETaxClass>)methodContext.SetConstraintError(ce);
            }

            // Releases the lock begun by ConstraintBeginLock once the update has succeeded.
            methodContext.Unlock();

            // 操作ログ用追加情報の保存
            BPContext bpContext = CallContextAccessor.GetBPContext();
            // Fills the @Code and @Caption placeholders in the OperationLogEntry message, using
            // the stored values copied above.
            bpContext.SetOpLogSummary("@Code", beTaxClass.Code);
            bpContext.SetOpLogSummary("@Caption", beTaxClass.Caption);

            return result;
        }

        /// <summary>
        /// 税区分の検索
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCTAX050" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BETaxClass>> Find(BETaxClassCondition beCondition)
        {
            BusinessEntityResult<List<BETaxClass>> result = new BusinessEntityResult<List<BETaxClass>>();

            BCMethodContext methodContext = new BCTaxClassMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            // Only the condition is validated: no lock or Id check is registered, and the DA
            // Select result is returned as is, which may be an empty list.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
            result = (BusinessEntityResult<List<BETaxClass>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // DAの呼出し
            result.Target = DAFactory.Instance.CreateDATaxClass().Select(beCondition);

            return result;
        }

        /// <summary>
        /// 税区分の取得
        /// </summary>
        /// <param name="Id">取得対象ID</param>
        /// <param name="forUpdate">更新時参照排他指定</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = "BCTAX060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityWithLockResult<BETaxClass> Get(int Id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BETaxClass> result = new BusinessEntityWithLockResult<BETaxClass>();
            BCTaxClassMethodContext methodContext = new BCTaxClassMethodContext(result);
            methodContext.TargetId = Id;
            methodContext.MethodCode = MethodCode_Get;

            // With forUpdate, the lock is begun before ExceptionConstraintId loads the record;
            // without it, the record is read with no lock.
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }

            // The Id is turned into text for the not-found message because no entity exists yet to
            // describe.
            methodContext.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage(Info, Id.ToString())));
            result = (BusinessEntityWithLockResult<BETaxClass>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Target is the record that ExceptionConstraintId loaded into Source, not the result
            // of a second query.
            result.Target = (BETaxClass)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 税区分の一括作成(VPI用)
        /// </summary>
        /// <param name="beTaxClassList">作成対象の税区分リスト</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTAX601" + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        private BusinessEntityResult<List<BETaxClass>> BatchCreate_Internal(List<BETaxClass> beTaxClassList)
        {
            BusinessEntityResult<List<BETaxClass>> result = new BusinessEntityResult<List<BETaxClass>>();

            BCTaxClassMethodContext methodContext = new BCTaxClassMethodContext(result);
            methodContext.Targets = beTaxClassList;
            methodContext.MethodCode = MethodCode_BatchCreate;
            // Only the collection itself is validated here; per-entity checks run inside
            // CreateCore.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BETaxClass>());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            #region 改正後税区分のチェック
            // 改正後税区分として参照される税区分が先に作成されるよう並べ替える
            List<BETaxClass> orderedList = beTaxClassList.OrderBy(e => GetRevisedDepth(beTaxClassList, e)).ToList();
            beTaxClassList.Clear();
            beTaxClassList.AddRange(orderedList);
            #endregion

            List<BETaxClass> createdList = new List<BETaxClass>();

            // Exists stops at the first delegate call that returns true, so creation halts at the
            // first entity that fails and no later entity is attempted.
            if (beTaxClassList.Exists(
                    delegate(BETaxClass target)
                    {
                        BusinessEntityResult<BETaxClass> createResult = CreateCore(target);

                        // 1件でも失敗したらbreakする
                        if (createResult.Status == BusinessStatus.Error)
                        {
                            // Copies the nested error onto this context after dropping the first
                            // eight characters of its code, the length of a method code such as
                            // "BCTAX010".
                            methodContext.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
                            return true;
                        }

                        createdList.Add(createResult.Target);

                        return false;
                    })
                )
            {
                // On failure, the method returns early and leaves result.Target unset.
                return result;
            }

            result.Target = createdList;
            return result;
        }        
        
        /// <summary>
        /// 税区分の作成
        /// </summary>
        /// <param name="beTaxClass">作成対象の税区分</param>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = "BCTAX010" + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        private BusinessEntityResult<BETaxClass> CreateCore(BETaxClass beTaxClass)
        {
            BusinessEntityResult<BETaxClass> result = new BusinessEntityResult<BETaxClass>();

            // コンテキスト作成
            BCTaxClassMethodContext methodContext = new BCTaxClassMethodContext(result);
            methodContext.Target = beTaxClass;
            methodContext.MethodCode = MethodCode_Create;
            // NotNull and Spec are the only checks made in advance. Code uniqueness and the
            // revised class reference are left to database constraints and mapped in the catch
            // blocks below.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            result = (BusinessEntityResult<BETaxClass>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }


            // 挿入
            try
            {
                result.Target = DAFactory.Instance.CreateDATaxClass().Insert(beTaxClass);
            }
            catch (DuplicateKeyConstraintException dkce)
            {
                ConstraintUnique ce = null;
                switch (dkce.Constraint)
                {
                    // A duplicate Code becomes error "001"; a violation of any other unique key is
                    // rethrown.
                    case DbConstraints.UK_TaxClass_Code:
                        ce = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beTaxClass));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BETaxClass>)methodContext.SetConstraintError(ce);
            }
            catch (ReferenceConstraintException rce)
            {
                ConstraintReferenceTo ce = null;
                switch (rce.Constraint)
                {
                    case DbConstraints.FK_TaxClass_RevisedId:
                        // Unlike in Modify, this error is described by properties (the referenced
                        // entity name and the verb) rather than by a prebuilt message.
                        ce = new ConstraintReferenceTo("007")
                        {
                            ReferenceEntityName = "改正後税区分",
                            Verb = "作成",
                        };
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BETaxClass>)methodContext.SetConstraintError(ce);
            }
            return result;
        }
        #endregion

        #region 共通クラス

        #region BCTaxClass.ConstraintOtherUserLogOn

        /// <summary>
        /// Constraint used by Initialize_Internal when the local database is cacheable. It locks
        /// the current data area and marks it LockedByCompany, which tells the caller's finally
        /// block to unlock it later.
        /// </summary>
        internal class ConstraintOtherUserLogOn : IBusinessConstraint
        {
            private const string ErrorCode = "308";

            /// <summary>
            /// 現在の領域に他のユーザーがログオン中かチェックします
            /// </summary>
            /// <param name="methodContext">コンテキスト</param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // Expects a BCTaxClassMethodContext, the context type that provides
                // RetrieveCurrentDataArea and CurrentDataArea.
                BCTaxClassMethodContext taxClassContext = methodContext as BCTaxClassMethodContext;

                // 現在の領域が取得できなければ処理を抜ける
                if (!taxClassContext.RetrieveCurrentDataArea() || taxClassContext.CurrentDataArea == null)
                {
                    return;
                }

                // 領域のロックをかける
                var beforState = BCCommonFactory.Instance.CreateBCCommonDataArea().Lock(taxClassContext.CurrentDataArea.Name);

                // 現在の領域を更新し、他のユーザーがログオン中だったらエラー
                if (beforState.Status == BusinessStatus.Error)
                {
                    // An error status from Lock is taken to mean that another user is logged on.
                    // Error "308" is set and Status stays unchanged, so the finally block in
                    // Initialize_Internal does not unlock the area.
                    string message = string.Format("現在の領域 '{0}' は、他のユーザーがログオン中です。"
                                                       + Environment.NewLine
                                                       + "他のユーザーがログオン中はこの機能を実行できません。",
                                                       taxClassContext.CurrentDataArea.Name);
                    taxClassContext.SetConstraintError(ErrorCode, message);
                    return;
                }

                // 領域をロック中の状態にする
                taxClassContext.CurrentDataArea.Status = DataAreaStatus.LockedByCompany;
            }
        }
        #endregion

        #region BCTaxClass.Initailize

        /// <summary>
        /// 初期データを作成します
        /// </summary>
        /// <returns>業務結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = "BCTAX703" + ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        AccBusinessResult IBCTaxClassInternal.Initialize_Internal()  // 01.08.00 追加
        {
            AccBusinessResult result = new AccBusinessResult();
            BCTaxClassMethodContext context = new BCTaxClassMethodContext(result);
            context.MethodCode = MethodCode_Initialize;

            // キャッシュ可能な場合、他のユーザーがログオン中なら異常終了
            if (new LocalDatabase().CacheBehavior == LocalCacheBehavior.Cacheable)
            {
                // The logon check is added only for a cacheable local database;
                // ConstraintBeginAllLocks is added in every case.
                context.Constraints.Add(new ConstraintOtherUserLogOn());
            }

            // 自分自身以外の領域のロックがかかっていない事
            context.Constraints.Add(new ConstraintBeginAllLocks());

            // The try/finally releases any data area lock taken by ConstraintOtherUserLogOn on
            // every exit, including the missing-file exception and the error returns.
            try
            {
                result = (AccBusinessResult)context.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    result.ExclusiveLockUser = context.ExclusiveLockUser;
                    return result;
                }

                // スクリプトファイルが存在しない場合はエラー
                string path = PathCreator.CreateScriptFilePath(InitialDataFileName);
                if (!File.Exists(path))
                {
                    // A missing script raises TormetoBCException instead of setting a constraint
                    // error.
                    throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage);
                }

                // スクリプトファイル実行
                IBCDatabaseManager idbm = BCCommonFactory.Instance.CreateBCDatabaseManager();
                BusinessIntResult intResult = idbm.ExecuteScriptFile_Internal(path, null);
                if (intResult.Status == BusinessStatus.Error)
                {
                    // Uses the same eight-character strip as BatchCreate_Internal and also keeps
                    // the script's own result in InnerResult.
                    context.SetConstraintError(intResult.ErrorCode.Substring(8), intResult.ErrorMessage);
                    result.InnerResult = intResult;
                    return result;
                }
            }
            finally
            {
                // 会社のロック状態を解除する
                if (context.CurrentDataArea != null
                    && context.CurrentDataArea.Status == DataAreaStatus.LockedByCompany)
                {
                    // Unlocks only when Status is LockedByCompany, which is set solely by
                    // ConstraintOtherUserLogOn after a successful lock.
                    BCCommonFactory.Instance.CreateBCCommonDataArea().Unlock(context.CurrentDataArea.Name);
                }
            }

            // 同期ログ発行
            DAFactory.Instance.CreateDATaxClass().WriteSyncLog();

            // WriteSyncLog and this Unlock run only after the script succeeds; every error path
            // returns or throws before them.
            context.Unlock();

            return result;
        }

        #endregion

        #region BCTaxClass.SyncCache

        /// <summary>
        /// 税区分のキャッシュを同期する
        /// </summary>
        /// <returns>同期件数</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCTAX120" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            // Runs without a transaction; BusinessValue is the count returned by the DA SyncCache
            // call.
            var result = new BusinessIntResult();
            result.BusinessValue = DAFactory.Instance.CreateDATaxClass().SyncCache();
            return result;
        }
        #endregion

        #endregion
        /// <summary>
        /// Number of revised-class links that can be followed from the target within the list.
        /// </summary>
        private static int GetRevisedDepth(List<BETaxClass> list, BETaxClass target)
        {
            // The walk follows RevisedId links only through entities in the list. It stops at
            // RevisedId 0, at a self reference, at an Id not in the list, or after list.Count
            // steps, which bounds the loop when links form a cycle. Example: A→B→C with
            // C.RevisedId = 0 gives A depth 2, B depth 1 and C depth 0.
            int depth = 0;
            BETaxClass current = target;
            while (depth < list.Count && current.RevisedId != 0 && current.RevisedId != current.Id)
            {
                int revisedId = current.RevisedId;
                // Find is a linear search, so each step scans the whole list.
                BETaxClass next = list.Find(e => e.Id == revisedId);
                if (next == null)
                {
                    break;
                }
                current = next;
                depth++;
            }
            return depth;
        }
    }

}
