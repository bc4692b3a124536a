/*
 * Implements the business operations for allocation calculated items (実績計算項目): create, modify,
 * erase, code change, find, get and count. It also has internal entry points for batch creation,
 * account-reference cleanup, org ID rewriting, a reversed debit/credit existence check and the
 * annual closing update. The write methods build a BCAllocationCalculatedItemMethodContext around
 * a new result, run its matching Validate method and call the data-access object from DAFactory.
 * They turn the named database constraint violations listed in DbConstraints into constraint
 * errors through the context and rethrow any other constraint. The context carries Source, the
 * stored item used for logs and deletion, and Modify, Erase and ChangeCode call Unlock only after
 * the data write succeeds. UpdateAnnual_Internal chains UpdateOrgID_Internal and
 * BatchCreate_Internal through BCFactory rather than calling them directly.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BusinessComponent;
    using TORMETO.BusinessEntity;

    /// <summary>
    /// 実績計算項目コンポーネント
    /// </summary>
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BCAllocationCalculatedItem : System.ContextBoundObject, IBCAllocationCalculatedItemInternal, IBCAllocationCalculatedItem
    {
        /// <summary>
        /// Info is the entity label passed to ExceptionContext and to the error message builders
        /// below. ErrCode and ExpErrCode bracket each method code in the MethodException
        /// attributes, so Create's code becomes "BCACI" + "BCACI010" + "900" = "BCACIBCACI010900".
        /// </summary>
        internal const string Info = "実績計算項目";
        internal const string ErrCode = "BCACI";
        internal const string ExpErrCode = "900";

        #region メソッドコード定義
        /// <summary>作成メソッドコード</summary>
        private const string MethodCode_Create = "BCACI010";
        /// <summary>変更メソッドコード</summary>
        private const string MethodCode_Modify = "BCACI020";
        /// <summary>削除メソッドコード</summary>
        private const string MethodCode_Erase = "BCACI030";
        /// <summary>実績計算項目コード変更メソッドコード</summary>
        private const string MethodCode_ChangeCode = "BCACI040";
        /// <summary>検索メソッドコード</summary>
        private const string MethodCode_Find = "BCACI050";
        /// <summary>取得メソッドコード</summary>
        private const string MethodCode_Get = "BCACI060";
        /// <summary>件数取得メソッドコード</summary>
        private const string MethodCode_GetCount = "BCACI070";
        /// <summary>実績計算項目コンポーネントで使用している参照マスタ(勘定科目)件数メソッドコード</summary>
        private const string MethodCode_GetContainMasterCount = "BCACI310";
        /// <summary>実績計算項目内容修正メソッドコード</summary>
        private const string MethodCode_ModifyEntry = "BCACI510";
        /// <summary>実績計算項目一括作成メソッドコード</summary>
        private const string MethodCode_BatchCreate = "BCACI601";
        /// <summary>貸借逆実績計算項目存在チェックメソッドコード</summary>
        private const string MethodCode_ContainsCRKmk = "BCACI915";
        /// <summary>決算更新コード</summary>
        private const string MethodCode_UpdateAnnual = "BCACI951";
        /// <summary> OrgIDアップデートのメソッドコード </summary>
        private const string MethodCode_UpdateOrgID = "BCACI920";
        #endregion
        
        #region パブリックメソッド

        #region TORMETO.API.Acc.Services.Create

        /// <summary>
        /// 実績計算項目を作成します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>実績計算項目を返します。</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
        [OperationLogEntry(OperationLogType.Create, "実績計算項目[@Code @Name]を作成", ForceTarget = true)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEAllocationCalculatedItem> Create(BEAllocationCalculatedItem beAllocationCalculatedItem)
        {
            // The context is built around this result object, but the variable is then replaced by
            // the value ValidateCreateConstraints returns, so the Target set after the insert goes
            // onto the object the validation handed back.
            var result = new BusinessEntityResult<BEAllocationCalculatedItem>();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                Target = beAllocationCalculatedItem,
                MethodCode = MethodCode_Create
            };

            //作成系制約チェック
            result = context.ValidateCreateConstraints();
            // An Error status from validation stops the method before any database write, and the
            // validation result is returned unchanged.
            if (result.Status == BusinessStatus.Error) return result;

            //DataAccess
            try
            {
                // Constraint violations from the insert arrive as typed exceptions carrying the
                // constraint name. Only the names matched below become business errors; any other
                // name is rethrown by the bare throw with its original stack trace.
                result.Target = DAFactory.Instance.CreateDAAllocationCalculatedItem().InsertWrapper(beAllocationCalculatedItem);
            }
            catch (DuplicateKeyConstraintException e)
            {
                // A duplicate item code maps to unique constraint "001" with a message built from
                // the submitted item, while a duplicate line number among its entries maps to
                // "010".
                ConstraintUnique cnst = null;
                switch (e.Constraint)
                {
                    case DbConstraints.UK_AllocationCalculatedItem_Code:
                        cnst = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAllocationCalculatedItem));
                        break;
                    case DbConstraints.UK_AllocationCalculatedItemEntry_AllocationCalculatedItemId_LineNumber:
                        cnst = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("実績計算項目内容"));
                        break;
                    default:
                        throw;
                }

                // The return value of SetConstraintError becomes the method result, so a caught
                // violation ends Create before the operation log summary is filled.
                return context.SetConstraintError(cnst);
            }
            catch (ReferenceConstraintException e)
            {
                // An entry that points at an account (勘定科目) that does not exist maps to reference
                // constraint "007", with a message naming the submitted item.
                ConstraintReferenceTo cnst = null;
                switch (e.Constraint)
                {
                    case DbConstraints.FK_AllocationCalculatedItemEntry_KmkId:
                        cnst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationCalculatedItem, "勘定科目"));
                        break;
                    default:
                        throw;
                }

                return context.SetConstraintError(cnst);
            }

            // The @Code and @Name placeholders in the OperationLogEntry template are filled from
            // the submitted entity, and only once the insert has succeeded.
            BPContext bpCon = CallContextAccessor.GetBPContext();
            bpCon.SetOpLogSummary("@Code", beAllocationCalculatedItem.Code);
            bpCon.SetOpLogSummary("@Name", beAllocationCalculatedItem.Name);

            return result;
        }

        #endregion TORMETO.API.Acc.Services.Create

        #region TORMETO.API.Acc.Services.Modify

        /// <summary>
        /// 実績計算項目を変更します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>実績計算項目を返します。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
        [OperationLogEntry(OperationLogType.Modify, "実績計算項目[@Code @Name]を修正")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEAllocationCalculatedItem> Modify(BEAllocationCalculatedItem beAllocationCalculatedItem)
        {
            // Follows the same validate, write and translate sequence as Create. Here only the
            // entry line-number duplicate is matched, so a duplicate on the item code constraint
            // is rethrown rather than converted.
            var result = new BusinessEntityResult<BEAllocationCalculatedItem>();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                Target = beAllocationCalculatedItem,
                MethodCode = MethodCode_Modify
            };

            //変更系制約チェック
            result = context.ValidateModifyConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            // Declared outside the try because it is filled only after the update succeeds, from
            // context.Source.
            BEAllocationCalculatedItem dbAllocationCalculatedItem;
            //DataAccess
            try
            {
                int updateRowCount = 0;
                // UpdateWrapper receives the submitted entity, not context.Source, and its return
                // becomes the result target.
                result.Target = DAFactory.Instance.CreateDAAllocationCalculatedItem().UpdateWrapper(beAllocationCalculatedItem, out updateRowCount);
            }
            catch (DuplicateKeyConstraintException e)
            {
                ConstraintUnique cnst = null;
                switch (e.Constraint)
                {
                    // Only the entry line-number duplicate is translated on update; any other
                    // duplicate constraint name propagates.
                    case DbConstraints.UK_AllocationCalculatedItemEntry_AllocationCalculatedItemId_LineNumber:
                        cnst = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("実績計算項目内容"));
                        break;
                    default:
                        throw;
                }
                return context.SetConstraintError(cnst);
            }
            catch (ReferenceConstraintException e)
            {
                ConstraintReferenceTo cnst = null;
                switch (e.Constraint)
                {
                    case DbConstraints.FK_AllocationCalculatedItemEntry_KmkId:
                        cnst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationCalculatedItem, "勘定科目"));
                        break;
                    default:
                        throw;
                }

                return context.SetConstraintError(cnst);
            }

            // Unlock is reached only on the success path, because each constraint-error return
            // above leaves the method before this point.
            context.Unlock();

            BPContext bpCon = CallContextAccessor.GetBPContext();
            bpCon.SetOpLogSummary("@Code", beAllocationCalculatedItem.Code);
            bpCon.SetOpLogSummary("@Name", beAllocationCalculatedItem.Name);

            // context.Source is read as the stored item, and its Name is logged as the before
            // value against the submitted Name in the operation log detail entry.
            dbAllocationCalculatedItem = context.Source as BEAllocationCalculatedItem;
            bpCon.CurrentOpLog.AddDetailValue("実績計算項目名", dbAllocationCalculatedItem.Name, beAllocationCalculatedItem.Name);

            return result;
        }

        #endregion TORMETO.API.Acc.Services.Modify
        #region TORMETO.API.Acc.Services.Erase

        /// <summary>
        /// 実績計算項目を削除します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>成功/失敗</returns>
        [MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_Erase + ExpErrCode)]
        [OperationLogEntry(OperationLogType.Erase, "実績計算項目[@Code @Name]を削除")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEAllocationCalculatedItem beAllocationCalculatedItem)
        {
            // Erase works with a plain BusinessResult because no entity is returned to the caller.
            var result = new BusinessResult();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                Target = beAllocationCalculatedItem,
                MethodCode = MethodCode_Erase
            };

            //削除系制約チェック
            result = context.ValidateEraseConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            // Reference masters are locked in one batch before anything is changed. A false return
            // ends the method with the current result and skips both the relation update and the
            // delete.
            if (!context.BatchAllLocksRefMaster()) return result;

            // Dependent master data is changed before the delete itself, inside the same Required
            // transaction, so a later constraint failure happens within that transaction.
            if (!context.ModifyRelationMaster(beAllocationCalculatedItem.Id)) return result;

            // The delete is issued with context.Source, the item held by the context, rather than
            // with the caller's entity. The caller's entity is used only for the log summary.
            var dbAllocationCalculatedItem = context.Source as BEAllocationCalculatedItem;
            //Data Access
            try
            {
                DAFactory.Instance.CreateDAAllocationCalculatedItem().DeleteWrapper(dbAllocationCalculatedItem);
            }
            catch (ReferenceConstraintException e)
            {
                // An allocation pattern (配賦パターン) or allocation basis (配賦基準) that still points at
                // this item blocks the delete. Both map to referenced-by constraint "005" and
                // differ only in the master name in the message.
                ConstraintReferenceBy cnst = null;

                switch (e.Constraint)
                {
                    case DbConstraints.FK_AllocationPattern_AllocationCalculatedItemId:
                        cnst = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, dbAllocationCalculatedItem, "配賦パターン", "削除"));
                        break;
                    case DbConstraints.FK_AllocationBasis_AllocationCalculatedItemId:
                        cnst = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage2(Info, dbAllocationCalculatedItem, "配賦基準", "削除"));
                        break;
                    default:
                        throw;
                }
                return context.SetConstraintError(cnst);
            }

            // The batch locks taken by BatchAllLocksRefMaster are released only after the delete
            // succeeds, since the constraint-error return leaves before this line.
            if (!context.BatchUnlock()) return result;

            // The item lock is released after BatchUnlock. If BatchUnlock returns false, the
            // method returns before this Unlock runs.
            context.Unlock();

            BPContext bpCon = CallContextAccessor.GetBPContext();
            bpCon.SetOpLogSummary("@Code", beAllocationCalculatedItem.Code);
            bpCon.SetOpLogSummary("@Name", beAllocationCalculatedItem.Name);

            return result;
        }

        #endregion TORMETO.API.Acc.Services.Erase

        #region TORMETO.API.Acc.Services.ChangeCode

        /// <summary>
        /// 実績計算項目のコードを変更します。
        /// </summary>
        /// <param name="beAllocationCalculatedItem">[In]実績計算項目情報</param>
        /// <returns>実績計算項目を返します。</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ChangeCode + ExpErrCode)]
        [OperationLogEntry(OperationLogType.ChangeCode, "実績計算項目[@OldCode @OldName]を[@Code]にコード変更")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEAllocationCalculatedItem> ChangeCode(BEAllocationCalculatedItem beAllocationCalculatedItem)
        {
            // ChangeCode uses its own validation and the DA ChangeCode call. Only the code
            // uniqueness constraint is translated here; a ReferenceConstraintException is not
            // caught and propagates unchanged.
            var result = new BusinessEntityResult<BEAllocationCalculatedItem>();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                Target = beAllocationCalculatedItem,
                MethodCode = MethodCode_ChangeCode
            };

            //変更系制約チェック
            result = context.ValidateChangeCodeConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            //DataAccess
            try
            {
                int updateRowCount = 0;
                result.Target = DAFactory.Instance.CreateDAAllocationCalculatedItem().ChangeCode(beAllocationCalculatedItem, out updateRowCount);
            }
            catch (DuplicateKeyConstraintException e)
            {
                ConstraintUnique cnst = null;
                switch (e.Constraint)
                {
                    // The message is built from the submitted entity, which carries the new code
                    // that collided.
                    case DbConstraints.UK_AllocationCalculatedItem_Code:
                        cnst = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAllocationCalculatedItem));
                        break;
                    default:
                        throw;
                }

                return context.SetConstraintError(cnst);
            }

            context.Unlock();

            BPContext bpCon = CallContextAccessor.GetBPContext();
            // The old code and name come from context.Source and the new code from the submitted
            // entity, filling the @OldCode @OldName to @Code template. No new name is recorded.
            bpCon.SetOpLogSummary("@OldCode", (context.Source as BEAllocationCalculatedItem).Code);
            bpCon.SetOpLogSummary("@OldName", (context.Source as BEAllocationCalculatedItem).Name);
            bpCon.SetOpLogSummary("@Code", beAllocationCalculatedItem.Code);

            return result;
        }

        #endregion TORMETO.API.Acc.Services.ChangeCode

        #region TORMETO.API.Acc.Services.Find

        /// <summary>
        /// 実績計算項目を検索します。
        /// </summary>
        /// <param name="beCondition">実績計算項目を特定する為のプロパティが入ったBusinessEntity</param>
        /// <returns>検索条件を満たしたValueObject</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEAllocationCalculatedItem>> Find(BEAllocationCalculatedItemCondition beCondition)
        {
            // Find validates the search condition rather than a target entity, and it runs under a
            // Supported transaction instead of Required.
            var result = new BusinessEntityResult<List<BEAllocationCalculatedItem>>();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                Condition = beCondition,
                MethodCode = MethodCode_Find
            };

            //検索系制約チェック
            result = context.ValidateFindConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            //Data Access
            var targets = DAFactory.Instance.CreateDAAllocationCalculatedItem().SelectWrapper(beCondition);
            //ロック状態の参照専用モードで返却されたデータの編集規制
            context.CheckMasterLock(targets);
            // The list assigned here is the same list object that went through CheckMasterLock
            // just above.
            result.Target = targets;

            return result;
        }

        #endregion TORMETO.API.Acc.Services.Find

        #region TORMETO.API.Acc.Services.Get

        /// <summary>
        /// 実績計算項目を取得します。
        /// </summary>
        /// <param name="id">取得条件</param>
        /// <param name="forUpdate">ロックフラグ</param>
        /// <returns>実績計算項目を返します。</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEAllocationCalculatedItem> Get(int id, bool forUpdate)
        {
            // Get does not read the record itself. The id and forUpdate go into the validation,
            // and the item is then taken from context.Source, so the row is fetched inside the
            // Required transaction during validation.
            var result = new BusinessEntityWithLockResult<BEAllocationCalculatedItem>();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                TargetId = id,
                MethodCode = MethodCode_Get
            };

            //参照系制約チェック
            result = context.ValidateGetConstraints(forUpdate);
            if (result.Status == BusinessStatus.Error) return result;

            var allocationCalculatedItem = context.Source as BEAllocationCalculatedItem;
            // The single item goes through CheckMasterLockHelper before it is returned, in the
            // same way that Find passes its list through CheckMasterLock.
            context.CheckMasterLockHelper(allocationCalculatedItem);

            result.Target = allocationCalculatedItem;
            // Lock state held by the context is copied onto the result alongside the item, so
            // callers receive the entity and its lock information together.
            result.ExclusiveRecord = context.ExclusiveRecord;
            result.IsRepeatedLock = context.IsRepeatedLock;
            return result;
        }

        #endregion TORMETO.API.Acc.Services.Get

        #region TORMETO.API.Acc.Services.GetCount

        /// <summary>
        /// 指定した検索条件に合致する実績計算項目の総数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns ></returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetCount(BEAllocationCalculatedItemCondition beCondition)
        {
            // GetCount takes the same condition type as Find and validates it first. The count
            // comes straight from SelectCount in the DA.
            var result = new BusinessIntResult();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                Condition = beCondition,
                MethodCode = MethodCode_GetCount
            };

            //参照系制約チェック
            result = context.ValidateGetCountConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            //Data Acces
            result.BusinessValue = DAFactory.Instance.CreateDAAllocationCalculatedItem().SelectCount(beCondition);
            return result;
        }

        #endregion TORMETO.API.Acc.Services.GetCount

        #region TORMETO.API.Acc.Services.GetMasterContainCount

        /// <summary>
        /// 実績計算項目コンポーネントで使用している参照マスタ(勘定科目)件数を取得します。
        /// </summary>
        /// <param name="kmkId">チェック対象勘定科目ID</param>
        /// <returns>実績計算項目で使用している参照マスタ(勘定科目)件数</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetContainMasterCount + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult GetContainMasterCount(int kmkId)
        {
            // No context or validation is used here. kmkId goes directly to the DA, and whatever
            // count the query yields is returned, including for an id that matches nothing.
            var result = new BusinessIntResult();
            result.BusinessValue = DAFactory.Instance.CreateDAAllocationCalculatedItem().SelectContainMasterCount(kmkId);
            return result;
        }

        #endregion TORMETO.API.Acc.Services.GetMasterContainCount

        #endregion パブリックメソッド

        #region 内部処理用メソッド

        /// <summary>
        /// 他コンポーネントから実行する場合に利用する。
        /// 勘定科目の単位削除時に実績計算項目内容を修正する。
        /// </summary>
        /// <param name="kmkIdList">勘定科目IDリスト</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ModifyEntry + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCAllocationCalculatedItemInternal.ModifyEntry_Internal(List<int> kmkIdList)
        {
            // This is an explicit interface implementation, so it is reachable only through
            // IBCAllocationCalculatedItemInternal. A null or empty list returns a default result
            // without touching the database.
            var result = new AccBusinessResult();
            if (kmkIdList == null || kmkIdList.Count == 0) return result;

            // Headers that refer to the given accounts are updated first, and then the entry rows
            // that refer to them are deleted. Both calls run within this method's Required
            // transaction.
            var char_DA = DAFactory.Instance.CreateDAAllocationCalculatedItem();
            //Data Access
            char_DA.UpdateRefKmkAllocationCalculatedItemHeader(kmkIdList);
            //明細の削除
            char_DA.DeleteRefKmkAllocationCalculatedItem(kmkIdList);

            return result;
        }

        /// <summary>
        /// 他コンポーネントから実行する場合に利用する。
        /// 実績計算項目を一括で作成する。
        /// </summary>
        /// <param name="beAllocationCalculatedItemList">実績計算項目リスト</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEAllocationCalculatedItem>> IBCAllocationCalculatedItemInternal.BatchCreate_Internal(List<BEAllocationCalculatedItem> beAllocationCalculatedItemList)
        {
            // The list is validated as a whole, and the insert uses context.Targets rather than
            // the caller's parameter, so what is written is whatever the context holds after
            // validation.
            var result = new BusinessEntityResult<List<BEAllocationCalculatedItem>>();
            var context = new BCAllocationCalculatedItemMethodContext(result)
            {
                MethodCode = MethodCode_BatchCreate,
                Targets = beAllocationCalculatedItemList,
            };

            //作成系制約チェック
            var validateResult = context.ValidateBatchCreateConstraints();
            // On error the validation result itself is returned, not the result object created
            // above.
            if (validateResult.Status == BusinessStatus.Error) return validateResult;

            //Data Access
            try
            {
                result.Target = DAFactory.Instance.CreateDAAllocationCalculatedItem().BatchInsert(context.Targets);
            }
            catch (DuplicateKeyConstraintException e)
            {
                ConstraintUnique cnst = null;
                switch (e.Constraint)
                {
                    // A batch message cannot name a single item, so the code duplicate uses a
                    // generic 一括作成 message, and the account reference below uses
                    // GetNotExistRefMasterMessage1 without an entity.
                    case DbConstraints.UK_AllocationCalculatedItem_Code:
                        cnst = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
                        break;
                    case DbConstraints.UK_AllocationCalculatedItemEntry_AllocationCalculatedItemId_LineNumber:
                        cnst = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("実績計算項目内容"));
                        break;
                    default:
                        throw;
                }
                return context.SetConstraintError(cnst);
            }
            catch (ReferenceConstraintException e)
            {
                ConstraintReferenceTo cnst = null;
                switch (e.Constraint)
                {
                    case DbConstraints.FK_AllocationCalculatedItemEntry_KmkId:
                        cnst = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
                        break;
                    default:
                        throw;
                }

                return context.SetConstraintError(cnst);
            }

            return result;
        }

        #region TORMETO.API.Acc.Internals.ContainsCRKmk

        /// <summary>
        /// 貸借逆実績計算項目存在チェック
        /// </summary>
        /// <returns>存在する場合はTrueを返す</returns>
        /// <remarks>他社スクリプトから呼ばれることを想定しているメソッドです</remarks>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_ContainsCRKmk + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessBoolResult IBCAllocationCalculatedItemInternal.ContainsCRKmk_Internal()
        {
            // The boolean from SelectContainsCRKmk is returned as is, with no context or
            // validation involved.
            var result = new BusinessBoolResult();
            result.BusinessValue = DAFactory.Instance.CreateDAAllocationCalculatedItem().SelectContainsCRKmk();
            return result;
        }
        #endregion TORMETO.API.Acc.Internals.ContainsCRKmk

        #region 決算更新処理
        /// <summary>
        /// 他コンポーネントから決算更新する場合に利用する。
        /// 実績計算項目を決算更新する。
        /// </summary>
        /// <param name="beAllocationCalculatedItemList">実績計算項目リスト</param>
        /// <param name="reUpdate">再決算更新を行うかどうか</param>
        /// <param name="beKmkList">作成済みではない勘定科目リスト（再決算時に必ず必要）</param>
        /// <returns>処理結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateAnnual + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEAllocationCalculatedItem>> IBCAllocationCalculatedItemInternal.UpdateAnnual_Internal(
            List<BEAllocationCalculatedItem> beAllocationCalculatedItemList, bool reUpdate, List<BEKmk> beKmkList)
        {
            // Annual update uses its own method context type, which also carries the account list
            // supplied by the caller as CreatedKmkList.
            var result = new BusinessEntityResult<List<BEAllocationCalculatedItem>>();
            var context = new BCAllocationCalculatedItemUpdateAnnualMethodContext(result)
            {
                Targets = beAllocationCalculatedItemList,
                MethodCode = MethodCode_UpdateAnnual,
                CreatedKmkList = beKmkList
            };

            // データ取得制約チェック
            if (context.CheckConstraint(new ExceptionConstraintCollectionNotNull<BEAllocationCalculatedItem>()).Status == BusinessStatus.Error) return result;

            List<BEAllocationCalculatedItem> responseTargets;
            var updatedTargetList = new List<BEAllocationCalculatedItem>();
            // When reUpdate is set, the full item set is read with Select(null), and its org IDs
            // are rewritten through UpdateOrgID_Internal. The merged list then feeds
            // CreateReUppdateAnnualTargets; otherwise the targets come from
            // CreateUpdateAnnualTargets alone.
            if (reUpdate)
            {
                // 再決算更新なら、OrgIDをアップデートしてしてから
                if (context.RetrieveDatabaseCollationType().Status == BusinessStatus.Error) return result;

                // 全件取得
                var targetList = DAFactory.Instance.CreateDAAllocationCalculatedItem().Select(null);
                // OrgIDをアップデート
                var updateOrgResult = BCFactory.Instance.CreateBCAllocationCalculatedItemInternal().UpdateOrgID_Internal(context.CreateUpdateOrgIdTargetList(targetList));
                // The inner error code loses its first eight characters before becoming this
                // method's constraint code. The inner result is attached as InnerResult, so its
                // full code and message stay reachable.
                if (updateOrgResult.Status == BusinessStatus.Error)
                {
                    context.SetConstraintError(updateOrgResult.ErrorCode.Substring(8), updateOrgResult.ErrorMessage);
                    result.InnerResult = updateOrgResult;
                    return result;
                }
                // updatedTargetList starts with the merged existing items, and the batch-created
                // items are appended later, so the final Target lists existing items first and new
                // ones after.
                updatedTargetList.AddRange(MargeUpdatedOrgIdResult(targetList, updateOrgResult.Target));
                responseTargets = context.CreateReUppdateAnnualTargets(updatedTargetList);
            }
            else
            {
                responseTargets = context.CreateUpdateAnnualTargets();
            }

            // 決算更新
            var createResult = BCFactory.Instance.CreateBCAllocationCalculatedItemInternal().BatchCreate_Internal(responseTargets);
            // BatchCreate_Internal errors are forwarded the same way as org ID errors: the code is
            // trimmed by eight characters and the inner result is kept as InnerResult.
            if (createResult.Status == BusinessStatus.Error)
            {
                context.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
                result.InnerResult = createResult;
                return result;
            }
            // On the non-reUpdate path updatedTargetList is still empty at this point, so Target
            // ends up holding only the newly created items.
            updatedTargetList.AddRange(createResult.Target);

            result.Target = updatedTargetList;

            return result;
        }

        /// <summary>
        /// 更新後のOrgIDのアップデート結果をマージする
        /// </summary>
        /// <param name="createdList">OrgIDをアップデート前の実績計算項目リスト</param>
        /// <param name="updatedList">OrgIDアップデート後の実績計算項目リスト</param>
        /// <returns>マージ結果</returns>
        /// <remarks>
        /// OrgIDアップデートの対象から外れたものは、OrgIDの更新が行われる前からレコードが存在していたデータです。
        /// OrgIDのアップデート結果が作成済みと同一ならマージ結果から削除して、
        /// 違えばマージ結果にOrgIDアップデート結果として格納します。
        /// </remarks>
        private List<BEAllocationCalculatedItem> MargeUpdatedOrgIdResult(List<BEAllocationCalculatedItem> createdList, List<BEAllocationCalculatedItem> updatedList)
        {
            // 更新対象がHashに含まれていない作成のみの
            var updatedIdHashSet = new HashSet<int>(updatedList.Select(target => target.Id));
            // Items from createdList whose Id is absent from updatedList are kept, and then every
            // updated item is appended whether or not its values changed. For example, created ids
            // [1,2,3] and updated ids [2,4] give [1,3,2,4].
            var margedList = createdList.FindAll(target => !updatedIdHashSet.Contains(target.Id));
            margedList.AddRange(updatedList);
            return margedList;
        }

        #endregion

        #region 実績計算項目OrgIDアップデート
        /// <summary>
        /// 実績計算項目OrgIDアップデート
        /// </summary>
        /// <param name="beAllocationCalculatedItemList">実績計算項目リスト</param>
        /// <returns>実績計算項目リスト</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateOrgID + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEAllocationCalculatedItem>> IBCAllocationCalculatedItemInternal.UpdateOrgID_Internal(List<BEAllocationCalculatedItem> beAllocationCalculatedItemList)
        {
            // Target starts as an empty list so the early return gives callers an empty list
            // rather than null. UpdateAnnual_Internal passes Target straight to
            // MargeUpdatedOrgIdResult, which calls Select on it.
            var result = new BusinessEntityResult<List<BEAllocationCalculatedItem>> { Target = new List<BEAllocationCalculatedItem>() };

            // Null or empty input skips the BatchUpdateOrgId call and returns the empty list.
            if (beAllocationCalculatedItemList == null || beAllocationCalculatedItemList.Count == 0) return result;

            //Data Access
            result.Target = DAFactory.Instance.CreateDAAllocationCalculatedItem().BatchUpdateOrgId(beAllocationCalculatedItemList);

            return result;
        }
        #endregion 実績計算項目OrgIDアップデート

        #endregion 内部処理用メソッド
        #region データベース制約情報
        /// <summary>
        /// データベース制約情報
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>実績計算項目 主キー制約</summary>
            public const string PK_AllocationCalculatedItem = "PK_AllocationCalculatedItem";
            /// <summary>実績計算項目 一意キー制約(コード重複禁止)</summary>
            public const string UK_AllocationCalculatedItem_Code = "UK_AllocationCalculatedItem_Code";
            /// <summary>実績計算項目内容 外部キー制約</summary>
            public const string FK_AllocationCalculatedItemEntry_AllocationCalculatedItemId = "FK_AllocationCalculatedItemEntry_AllocationCalculatedItemId";
            /// <summary>実績計算項目内容 一意キー制約(行番号重複禁止)</summary>
            public const string UK_AllocationCalculatedItemEntry_AllocationCalculatedItemId_LineNumber = "UK_AllocationCalculatedItemEntry_AllocationCalculatedItemId_LineNumber";

            /// <summary>実績計算項目内容 外部キー制約</summary>
            public const string FK_AllocationCalculatedItemEntry_KmkId = "FK_AllocationCalculatedItemEntry_KmkId";
            /// <summary>配賦パターン 外部キー制約</summary>
            public const string FK_AllocationPattern_AllocationCalculatedItemId = "FK_AllocationPattern_AllocationCalculatedItemId";
            /// <summary>配賦基準 外部キー制約</summary>
            public const string FK_AllocationBasis_AllocationCalculatedItemId = "FK_AllocationBasis_AllocationCalculatedItemId";
        }
        #endregion データベース制約情報
    }
}
