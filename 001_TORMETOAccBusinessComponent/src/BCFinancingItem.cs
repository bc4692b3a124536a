/*
 * Creates, updates, deletes, finds and reads financing calculation items (資金繰計算項目). It also has
 * internal operations that reset the master from a script and copy items forward for the annual
 * update. Each method builds a BCFinancingItemMethodContext around its result object, registers
 * constraints and calls CheckConstraints. It returns at once when the status is Error, and
 * otherwise calls the data-access object from DAFactory. Database constraint violations it
 * recognises become numbered constraint errors on the result, and all others are rethrown. Modify,
 * Erase and ChangeCode take a lock through ConstraintBeginLock and call Unlock only after the
 * data-access call succeeds. Initialize_Internal locks both this master and the account master
 * (Kmk) through two contexts checked together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 資金繰計算項目のビジネスコンポーネントクラス
    /// </summary>
    [ExceptionContext(BCFinancingItem.Info, BCFinancingItem.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCFinancingItem : ContextBoundObject, IBCFinancingItemInternal, IBCFinancingItem
    {
        /// <summary>
        /// Info doubles as the master name in the lock, uniqueness and not-exist messages; ErrCode
        /// and ExpErrCode are joined with a three-digit method number in each MethodException
        /// attribute, e.g. "BCFNI" + "010" + "900" gives "BCFNI010900".
        /// </summary>
        internal const string Info = "資金繰計算項目";
        internal const string ErrCode = "BCFNI";
        internal const string ExpErrCode = "900";

        #region メソッドコード

        /// <summary>
        /// Each code is assigned to methodContext.MethodCode before constraints run, and its digits
        /// match the number used in that method's MethodException error code.
        /// </summary>
        const string MethodCode_Create = "BCFNI010";  //新規登録
        const string MethodCode_Modify = "BCFNI020";  //更新
        const string MethodCode_Erase = "BCFNI030";  //削除
        const string MethodCode_Find = "BCFNI050";  //データ検索
        const string MethodCode_Get = "BCFNI060";  //データ取得(ID指定)
        const string MethodCode_ChangeCode = "BCFNI040";  //コード変更
        const string MethodCode_GetFundTradeKmk_Internal = "BCFNI913";  //資金繰科目IDの取得_内部用
        const string MethodCode_Initialize_Internal = "BCFNI703";  //初期化_内部用
        const string MethodCode_BatchCreate_Internal = "BCFNI601";  //一括作成_内部用 
        const string MethodCode_UpdateOrgID_Internal = "BCFNI920";  //資金繰計算項目.元IDの更新_内部用
        const string MethodCode_UpdateAnnual_Internal = "BCFNI951";  //年度更新_内部用
        #endregion

        #region IBCFinancingItem メンバ

        /// <summary>
        /// 新規登録を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = BCFinancingItem.ErrCode + "010" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEFinancingItem> Create(BEFinancingItem beFinancingItem)
        {
        	//戻り値
        	BusinessEntityResult<BEFinancingItem> bResult = new BusinessEntityResult<BEFinancingItem>();
        	
        	// The context is built over bResult, and CheckConstraints hands back the result
        	// carrying any constraint error, which is why each method reassigns bResult from it.
        	BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
        	
        	methodContext.Target = beFinancingItem;
        	methodContext.MethodCode = MethodCode_Create;
        	// Only null is checked here; spec, deletable-flag and unique-type checks run inside
        	// CreateCore, which checks null again on its own fresh context.
        	methodContext.Constraints.Add(new ExceptionConstraintNotNull());
        	
        	bResult = (BusinessEntityResult<BEFinancingItem>)methodContext.CheckConstraints();
        	if (bResult.Status == BusinessStatus.Error) {
        		return bResult;
        	}
        	
            // Id and OrgId are forced to 0 so a caller cannot choose the key or link the new row
            // to an existing item; CreateCore is then called with both optional checks switched
            // on.
            beFinancingItem.Id = 0;
            beFinancingItem.OrgId = 0;
            bResult = new BCFinancingItem().CreateCore(beFinancingItem, true, true);
        	
        	return bResult;
        }

        /// <summary>
        /// 新規登録を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = BCFinancingItem.ErrCode + "010" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<BEFinancingItem> CreateCore(BEFinancingItem beFinancingItem, bool checkDeletable, bool checkUniqueItemType)
        {
        	//戻り値
        	BusinessEntityResult<BEFinancingItem> bResult = new BusinessEntityResult<BEFinancingItem>();

        	BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
        	
        	methodContext.Target = beFinancingItem;
        	methodContext.MethodCode = MethodCode_Create;
        	methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            if (checkDeletable) methodContext.Constraints.Add(new ExceptionConstraintCreateDeleteFlagEntity()); //「ExceptionConstraintCreateDeleteFlagEntity」は、削除可能フラグ=削除不可の場合にエラーをスローします。
            // With checkUniqueItemType true the check passes only for FnUniqueItemType.NotUnique,
            // so a public create can add only non-unique, deletable items.
            if (checkUniqueItemType) methodContext.Constraints.Add(new ExceptionConstraintUniqueItemType()); //「ExceptionConstraintUniqueItemType」は、固有項目判定フラグ=標準または追加の場合にエラーをスローします。
        	
        	bResult = (BusinessEntityResult<BEFinancingItem>)methodContext.CheckConstraints();
        	if (bResult.Status == BusinessStatus.Error) {
        		return bResult;
        	}
        	
        	try {
        		// The entity returned by Insert, not the argument, becomes the result target.
        		bResult.Target = DAFactory.Instance.CreateDAFinancingItem().Insert(beFinancingItem);
        	}
        	catch ( DuplicateKeyConstraintException dkcEx ) {
                // A duplicate on UK_FinancingItem_Code becomes constraint error "001" with a
                // message built from the item; a duplicate on any other constraint is rethrown to
                // the MethodException handling.
                ConstraintUnique constraintUnique = null;
                switch (dkcEx.Constraint) {
                    case DbConstraints.UK_FinancingItem_Code:
                        constraintUnique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(methodContext.MasterName, beFinancingItem));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEFinancingItem>)methodContext.SetConstraintError(constraintUnique);
        	}
        	catch ( ReferenceConstraintException ) {
        		throw;
        	}

        	return bResult;
        }
        
        /// <summary>
        /// 更新を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = BCFinancingItem.ErrCode + "020" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEFinancingItem> Modify(BEFinancingItem beFinancingItem)
        {
        	//戻り値
        	BusinessEntityResult<BEFinancingItem> bResult = new BusinessEntityResult<BEFinancingItem>();
        	
        	BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
        	
        	methodContext.Target = beFinancingItem;
        	methodContext.MethodCode = MethodCode_Modify;
        	methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // Constraints run in the order added: lock first, then the existence and update
            // checks, then the code and unchangeable-field checks, which compare against
            // methodContext.Source.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(methodContext.MasterName, beFinancingItem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(methodContext.MasterName, beFinancingItem)));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            methodContext.Constraints.Add(new ExceptionConstraintNotChangeItem()); //「ExceptionConstraintNotChangeItem」は、属性区分、固有項目判定フラグ、削除可能フラグを変更しているかの判定を行います。
        	
        	bResult = (BusinessEntityResult<BEFinancingItem>)methodContext.CheckConstraints();
        	if (bResult.Status == BusinessStatus.Error) {
        		return bResult;
        	}
        	
            // OrgId is taken from the stored row, so Modify can never change the link to the
            // source item; only UpdateOrgID_Internal rewrites it.
            BEFinancingItem sourceFinancingItem = (BEFinancingItem)methodContext.Source;
            beFinancingItem.OrgId = sourceFinancingItem.OrgId;

            try {
                int updCnt = 0;
                // updCnt is filled by Update but not inspected afterwards.
                bResult.Target = DAFactory.Instance.CreateDAFinancingItem().Update(beFinancingItem, ref updCnt);
            }
            catch (DuplicateKeyConstraintException) {
                throw;
            }
            catch (ReferenceConstraintException) {
                throw;
            }

            // Unlock is reached only when Update did not throw; constraint-error returns above
            // leave this method before it.
            methodContext.Unlock();
        	
        	return bResult;
        }
        
        /// <summary>
        /// 削除を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.Erase, ErrCode = BCFinancingItem.ErrCode + "030" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BEFinancingItem beFinancingItem)
        {
        	// Erase returns a plain BusinessResult with no target entity.
        	BusinessResult bResult = new BusinessResult();
        	
        	BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
        	
        	methodContext.Target = beFinancingItem;
        	methodContext.MethodCode = MethodCode_Erase;
        	methodContext.Constraints.Add(new ExceptionConstraintNotNull());
        	methodContext.Constraints.Add(new ExceptionConstraintSpec());
        	methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(methodContext.MasterName, beFinancingItem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(methodContext.MasterName, beFinancingItem)));
            methodContext.Constraints.Add(new ExceptionConstraintDeleteFlag());
        	
        	bResult = methodContext.CheckConstraints();
        	if ( bResult.Status == BusinessStatus.Error ) {
        		return bResult;
        	}
        	
        	try {
        		DAFactory.Instance.CreateDAFinancingItem().Delete(beFinancingItem);
        	}
        	catch ( ReferenceConstraintException rcEx ) {
        		// A delete blocked by an account row that still refers to the item through its Cr
        		// or Dr financing key becomes error "005" naming 勘定科目; any other reference failure
        		// is rethrown.
        		ConstraintReferenceBy constraintReferenceBy = null;
        		switch (rcEx.Constraint) {
        			case DbConstraints.FK_Kmk_CrFinancingId :
        			case DbConstraints.FK_Kmk_DrFinancingId :
        				constraintReferenceBy = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "勘定科目", "削除"));
        				break;
        			default :
        				throw;
        		}
        		// This return leaves before Unlock, as the other error paths do.
        		return ( methodContext.SetConstraintError(constraintReferenceBy) );
        	}
        	
        	methodContext.Unlock();
        	
        	return bResult;
        }
        
        /// <summary>
        /// 検索を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.Find, ErrCode = BCFinancingItem.ErrCode + "050" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityResult<List<BEFinancingItem>> Find(BEFinancingItemCondition beCondition)
        {
        	//戻り値
        	BusinessEntityResult<List<BEFinancingItem>> bResult = new BusinessEntityResult<List<BEFinancingItem>>();

        	// Find runs in a new transaction (RequiresNew) and takes no lock.
        	BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
        	
        	methodContext.Condition = beCondition;
        	methodContext.MethodCode = MethodCode_Find;
        	// UpdateAnnual_Internal calls Find with a null condition, so that call goes through
        	// this same condition-spec check.
        	methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());
        	
        	bResult = (BusinessEntityResult<List<BEFinancingItem>>)methodContext.CheckConstraints();
        	if (bResult.Status == BusinessStatus.Error) {
        		return bResult;
        	}

        	// Target is whatever list Select returns for the condition.
        	bResult.Target = DAFactory.Instance.CreateDAFinancingItem().Select(beCondition);
        	
        	return bResult;
        }
        
        /// <summary>
        /// 対象データを取得を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.Get, ErrCode = BCFinancingItem.ErrCode + "060" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEFinancingItem> Get(int id,  bool forUpdate) 
        {
        	//戻り値
        	BusinessEntityWithLockResult<BEFinancingItem> bResult = new BusinessEntityWithLockResult<BEFinancingItem>();
        	
        	// Get works by Id only; a lock is requested only when forUpdate is true, and the item
        	// itself comes from methodContext.Source after the existence check.
        	BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);

        	methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;
            if ( forUpdate )
            	methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
        	
        	bResult = (BusinessEntityWithLockResult<BEFinancingItem>)methodContext.CheckConstraints();
        	if ( bResult.Status == BusinessStatus.Error ) {
        		return bResult;
        	}
        	
        	bResult.Target = (BEFinancingItem)methodContext.Source;
        	// ExclusiveRecord from the context is passed back with the entity, so a caller that
        	// asked for forUpdate receives the lock record it was given.
        	bResult.ExclusiveRecord = methodContext.ExclusiveRecord;
        	
        	return bResult;
        }

        /// <summary>
        /// コード変更処理を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = BCFinancingItem.ErrCode + "040" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEFinancingItem> ChangeCode(BEFinancingItem beFinancingItem)
        {
        	//戻り値
        	BusinessEntityResult<BEFinancingItem> bResult = new BusinessEntityResult<BEFinancingItem>();

        	// ChangeCode uses the same lock, existence and update checks as Modify, but omits the
        	// code and unchangeable-field checks, because the code itself is what changes.
        	BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
        	
        	methodContext.Target = beFinancingItem;
        	methodContext.MethodCode = MethodCode_ChangeCode;
        	methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(methodContext.MasterName, beFinancingItem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(methodContext.MasterName, beFinancingItem)));
        	
        	bResult = (BusinessEntityResult<BEFinancingItem>)methodContext.CheckConstraints();
        	if (bResult.Status == BusinessStatus.Error) {
        		return bResult;
        	}

        	try {
        		int updCnt = 0;
        		// A new code that collides with an existing one is reported below as error "001",
        		// just as in CreateCore.
        		bResult.Target = DAFactory.Instance.CreateDAFinancingItem().ChangeCode(beFinancingItem, ref updCnt);
        	}
        	catch(DuplicateKeyConstraintException dkcEx) {
                ConstraintUnique constraintUnique = null;
                switch (dkcEx.Constraint) {
                    case DbConstraints.UK_FinancingItem_Code:
                        constraintUnique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(methodContext.MasterName, beFinancingItem));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEFinancingItem>)methodContext.SetConstraintError(constraintUnique);
        	}

        	methodContext.Unlock();
        	
        	return bResult;
        }

        #endregion

        #region IBCFinancingItemInternal メンバ

        /// <summary>
        /// 資金繰計算項目マスタで登録されている資金繰科目IDを取得します。
        /// </summary>
        [MethodException(ExceptionVerbType.Get, ErrCode = BCFinancingItem.ErrCode + "913" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        BusinessEntityResult<List<int>> IBCFinancingItemInternal.GetFundTradeKmk_Internal()
        {
            // No constraints or locks apply here; the list from GetFundTradeKmk is returned
            // directly in its own new transaction.
            return new BusinessEntityResult<List<int>>() { Target = DAFactory.Instance.CreateDAFinancingItem().GetFundTradeKmk(), };
        }
        
        /// <summary>
        /// 資金繰計算項目マスタのマスタ初期化処理をします。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = BCFinancingItem.ErrCode + "703" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        BusinessResult IBCFinancingItemInternal.Initialize_Internal()
        {
            //戻り値
            BusinessResult bResult = new BusinessResult();
        
            // Initialization runs in a fixed order: lock both masters and check the script file,
            // update the account master, delete every deletable item, run the script, then unlock
            // the accounts and finally this master.
            BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
            
            methodContext.MethodCode = MethodCode_Initialize_Internal;

            // KmkContext is a second context for the account master; its all-locks constraint is
            // not checked on its own, but only when ConstraintKmkLock runs it during this
            // context's CheckConstraints.
            methodContext.KmkContext = new BCKmkMethodContext();
            
            methodContext.KmkContext.Constraints.Add(new ConstraintBeginAllLocks());
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            // This is added after this master's own all-locks constraint, so this master is locked
            // before the account lock is tried.
            methodContext.Constraints.Add(new ConstraintKmkLock()); //勘定科目マスタに排他がないかチェック
            // This check also prepares methodContext.UpdateScriptPath, which the script step below
            // reads.
            methodContext.Constraints.Add(new ExceptionConstraintExistUpdateScriptFileExist()); //初期データファイルが存在するか確認
            
            bResult = methodContext.CheckConstraints();
            if (bResult.Status == BusinessStatus.Error) {
                return bResult;
            }
            
            // The account master is updated before any item is deleted; if it fails, nothing below
            // runs.
            AccBusinessResult bKmkResult = BCFactory.Instance.CreateBCKmkInternal().UpdateFinancing_Internal();
            if (bKmkResult.Status == BusinessStatus.Error) {
                // The characters after the first eight of the inner error code are reused as this
                // method's constraint code, and the inner result is kept in InnerResult for the
                // caller.
                methodContext.SetConstraintError(bKmkResult.ErrorCode.Substring(8), bKmkResult.ErrorMessage);
                bResult.InnerResult = bKmkResult;
                return bResult;
            }

            try {
                // A deletable item still referenced by an account row stops the delete, and the
                // reference is turned into error "005" below.
                DAFactory.Instance.CreateDAFinancingItem().DeleteAllDeletable();
            }
            catch (ReferenceConstraintException rcEx) {
                ConstraintReferenceBy constraintReferenceBy = null;
                switch (rcEx.Constraint) {
                    case DbConstraints.FK_Kmk_CrFinancingId:
                    case DbConstraints.FK_Kmk_DrFinancingId:
                        constraintReferenceBy = new ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "勘定科目", "削除"));
                        break;
                    default:
                        throw;
                }
                return methodContext.SetConstraintError(constraintReferenceBy);
            }
            
            // The script at the path prepared during the file check is run with a null second
            // argument; a failure is reported as error "302" with the inner result attached.
            BusinessIntResult bIntResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(methodContext.UpdateScriptPath, null);
            if (bIntResult.Status == BusinessStatus.Error) {
                methodContext.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
                bResult.InnerResult = bIntResult;
                return bResult;
            }
            
            // Both unlocks happen only after every step has succeeded; each error return above
            // leaves the locks to the surrounding context.
            methodContext.KmkContext.Unlock();

            methodContext.Unlock();

            return bResult;
        }

        /// <summary>
        /// 資金繰計算項目マスタを、一括登録します。
        /// </summary>
        [MethodException(ExceptionVerbType.Create, ErrCode = BCFinancingItem.ErrCode + "601" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEFinancingItem>> IBCFinancingItemInternal.BatchCreate_Internal(List<BEFinancingItem> beFinancingItemList)
        {
            // 戻り値
            BusinessEntityResult<List<BEFinancingItem>> bResult = new BusinessEntityResult<List<BEFinancingItem>>();

            // Unlike CreateCore, batch creation checks only null and spec: it does not reset Id or
            // OrgId and skips the deletable and unique-type checks, so UpdateAnnual_Internal can
            // insert rows whose OrgId it has already set.
            BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);

            methodContext.Targets = beFinancingItemList;
            methodContext.MethodCode = MethodCode_BatchCreate_Internal;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEFinancingItem>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEFinancingItem>());

            // The CheckConstraints result is not reassigned; bResult is returned on error because
            // the context was built over it.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error) {
                return bResult;
            }
            
            try {
                bResult.Target = DAFactory.Instance.CreateDAFinancingItem().BatchInsert(beFinancingItemList);
            }
            catch (DuplicateKeyConstraintException dkcEx) {
                ConstraintUnique constraintUnique = null;
                switch (dkcEx.Constraint) {
                    case DbConstraints.UK_FinancingItem_Code:
                        // The duplicate message uses the batch wording (一括作成) rather than one
                        // item, since the exception does not say which element collided.
                        constraintUnique = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(methodContext.MasterName, "一括作成"));
                        break;
                    default:
                        throw;
                }

                return (BusinessEntityResult<List<BEFinancingItem>>)methodContext.SetConstraintError(constraintUnique);
            }
            catch (ReferenceConstraintException) {
                throw;
            }

            return bResult;
        }

        /// <summary>
        /// 資金繰計算項目.元IDの更新を行います。
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = BCFinancingItem.ErrCode + "920" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEFinancingItem>> IBCFinancingItemInternal.UpdateOrgID_Internal(List<BEFinancingItem> beFinancingItemList)
        {
            // 戻り値
            BusinessEntityResult<List<BEFinancingItem>> bResult = new BusinessEntityResult<List<BEFinancingItem>>() { Target = new List<BEFinancingItem>(), };

            // A null or empty list returns an empty list rather than null, and no data-access call
            // is made.
            if (beFinancingItemList == null || beFinancingItemList.Count == 0) {
                return bResult;
            }

            // The list returned by BatchUpdateOrgId becomes the target; no constraints or locks
            // are checked here.
            List<BEFinancingItem> chgBeFinancingItemList = DAFactory.Instance.CreateDAFinancingItem().BatchUpdateOrgId(beFinancingItemList);
            bResult.Target = chgBeFinancingItemList;
            return bResult;
        }

        /// <summary>
        /// 年度更新_内部用
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = BCFinancingItem.ErrCode + "951" + BCFinancingItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEFinancingItem>> IBCFinancingItemInternal.UpdateAnnual_Internal(List<BEFinancingItem> beFinancingItemList, bool reUpdate)
        {
            // 戻り値
            BusinessEntityResult<List<BEFinancingItem>> bResult = new BusinessEntityResult<List<BEFinancingItem>>();

            // Annual update links the given items (the argument list) to the items already in this
            // database through OrgId, then inserts the rest as new rows; only a null list is
            // checked before work starts.
            BCFinancingItemMethodContext methodContext = new BCFinancingItemMethodContext(bResult);
            methodContext.Targets = beFinancingItemList;
            methodContext.MethodCode = MethodCode_UpdateAnnual_Internal;
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEFinancingItem>());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error) {
                return bResult;
            }

            List<BEFinancingItem> beForInsertList = new List<BEFinancingItem>();
            List<BEFinancingItem> targetCollection = new List<BEFinancingItem>();
            // targetCollection is a copy of the argument list, so removing entries from it leaves
            // the caller's list intact, although entities in it are changed in place.
            targetCollection.AddRange(beFinancingItemList);

            if (reUpdate)
            {
                // 来年度の資金繰計算項目一覧を取得
                BusinessEntityResult<List<BEFinancingItem>> nextBeResult = this.Find(null);
                if (nextBeResult.Status == BusinessStatus.Error) {
                    methodContext.SetConstraintError(nextBeResult.ErrorCode.Substring(8), nextBeResult.ErrorMessage);
                    bResult.InnerResult = nextBeResult;
                    return bResult;
                }
                beForInsertList.AddRange(nextBeResult.Target);

                BPContext bpContext = CallContextAccessor.GetBPContext();
                // The collation of the current database chooses the comparer used for the code
                // dictionaries below, so code matching follows that collation instead of ordinal
                // comparison.
                DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;
                Dictionary<int, BEFinancingItem> associateTargetDic = new Dictionary<int, BEFinancingItem>(); // 新規作成または更新対象の資金繰項目情報を保持
                Dictionary<int, BEFinancingItem> orgIdKeyDic = new Dictionary<int, BEFinancingItem>(); // 元IDをキーとした比較対象読込データ
                nextBeResult.Target.ForEach(delegate(BEFinancingItem target)
                {
                    // Every existing item starts as a candidate for linking; only the first item
                    // found for each nonzero OrgId is kept in orgIdKeyDic.
                    associateTargetDic.Add(target.Id, target);
                    if (target.OrgId == 0)
                        return;
                    if (!orgIdKeyDic.ContainsKey(target.OrgId))
                        orgIdKeyDic.Add(target.OrgId, target);
                }
                );
                // 比較対象読込データの中で、引数.資金繰計算項目一覧データにすでに存在するものは対象から外す
                targetCollection.RemoveAll(delegate(BEFinancingItem target)
                {
                        // An argument item whose Id is already an existing item's OrgId is linked
                        // already: it is dropped from the work list, and that existing item is
                        // dropped from the candidates.
                        if (orgIdKeyDic.ContainsKey(target.Id))
                        {
                            associateTargetDic.Remove(orgIdKeyDic[target.Id].Id);
                            return true;
                        }
                        return false;
                    }
                );

                // 引数.資金繰計算項目一覧の件数で回して、比較可能な情報を保持
                Dictionary<string, BEFinancingItem> targetDic = new Dictionary<string, BEFinancingItem>(StringTool.CreateEqualityComparer(collationType));
                targetCollection.ForEach(delegate(BEFinancingItem target)
                {
                    if (!targetDic.ContainsKey(target.Code))
                        targetDic.Add(target.Code, target);
                }
                );

                // An unlinked existing item with the same code as a remaining argument item takes
                // that item's Id as its OrgId, and the argument item is removed so it links at
                // most once. Example: argument A(Id 5, "100"), B(Id 6, "200"), C(Id 7, "300");
                // existing X(Id 11, "100", OrgId 5), Y(Id 12, "200", OrgId 0). A is dropped by X's
                // link, Y gets OrgId 6 and B is dropped, and only C remains for insertion.
                List<BEFinancingItem> updateOrgIdTargetList = associateTargetDic.Values.ToList().FindAll(delegate(BEFinancingItem updateArea)
                {
                    BEFinancingItem different;
                    if (!targetDic.TryGetValue(updateArea.Code, out different))
                        return false;
                    updateArea.OrgId = different.Id;
                    targetCollection.Remove(different);
                    targetDic.Remove(updateArea.Code);
                    return true;
                }
                );
                // The new OrgId values set above are written through UpdateOrgID_Internal; its
                // failure code is reused after its first eight characters.
                BusinessEntityResult<List<BEFinancingItem>> updateOrgIdResult = BCFactory.Instance.CreateBCFinancingItemInternal().UpdateOrgID_Internal(updateOrgIdTargetList);
                if (updateOrgIdResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(updateOrgIdResult.ErrorCode.Substring(8), updateOrgIdResult.ErrorMessage);
                    bResult.InnerResult = updateOrgIdResult;
                    return bResult;
                }

                targetCollection.RemoveAll(target => updateOrgIdTargetList.Contains(target));
                targetCollection.ForEach(target =>
                {
                    // Each remaining argument item becomes a new row linked to its source: in the
                    // example C gets OrgId 7 and Id 0 before insertion.
                    target.OrgId = target.Id;
                    target.Id = 0;
                });

                // The set starts with every existing code; Add returns false both for a code that
                // already exists and for a second new item with the same code.
                HashSet<string> codeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(collationType));
                beForInsertList.ForEach(delegate(BEFinancingItem target) { codeHashSet.Add(target.Code); });
                if (targetCollection.Exists(delegate(BEFinancingItem target)
                {
                    if (codeHashSet.Add(target.Code))
                        return false;
                    // The first colliding code stops the check with error "001"; nothing is
                    // inserted and no list is returned.
                    methodContext.SetConstraintError("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, target));
                    return true;
                }
                ))
                return bResult;
            }
            else
                targetCollection.ForEach(delegate(BEFinancingItem target) { target.OrgId = target.Id; });


            // The remaining items go through BatchCreate_Internal, which keeps the OrgId values
            // set above.
            BusinessEntityResult<List<BEFinancingItem>> createResult = BCFactory.Instance.CreateBCFinancingItemInternal().BatchCreate_Internal(targetCollection);
            if (createResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(createResult.ErrorCode.Substring(8), createResult.ErrorMessage);
                bResult.InnerResult = createResult;
                return bResult;
            }
            else
            {
                // On success the result holds the existing items read earlier (empty when reUpdate
                // is false) followed by the newly created rows.
                beForInsertList.AddRange(createResult.Target);
                bResult.Target = beForInsertList;
            }
            return bResult;
        }
        #endregion

        #region 資金繰計算項目用データベース制約名
        /// <summary>
        /// These names are compared with the Constraint property of data-access exceptions to
        /// decide which violations become constraint errors.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_FinancingItem = "PK_FinancingItem";
            public const string UK_FinancingItem_Code = "UK_FinancingItem_Code";
            public const string FK_Kmk_DrFinancingId = "FK_Kmk_DrFinancingId";
            public const string FK_Kmk_CrFinancingId = "FK_Kmk_CrFinancingId";
        }
        #endregion

        #region BCFinancingItem用制約クラス
        #region 排他チェック
        /// <summary>
        /// 勘定科目マスタの排他チェック
        /// </summary>
        private class ConstraintKmkLock : IBusinessConstraint
        {
            /// <summary>
            /// This runs the account context's constraints inside this context's check; only error
            /// code "002" from it is mapped, into a lock message naming the user from
            /// ExclusiveLockUser and the 初期化 operation.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext kmkContext = ((BCFinancingItemMethodContext)methodContext).KmkContext;
                BusinessResult kmkResult = kmkContext.CheckConstraints();
                if (kmkResult.Status == BusinessStatus.Error && kmkResult.ErrorCode.Equals("002")) {
                    methodContext.SetConstraintError("002", ErrorMessageConstraint.GetLockMessage4("勘定科目", BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(kmkContext.ExclusiveLockUser), Info, "初期化"));
                }
            }
        }
        #endregion
        #region 更新入力チェック
        /// <summary>
        /// 属性区分、固有項目判定フラグ、削除可能フラグを変更したかチェックします。
        /// </summary>
        private class ExceptionConstraintNotChangeItem : IBusinessConstraint
        {
            private const string ErrorMessage = "資金繰計算項目 '{0} {1}' の{2}は変更できません。";

            /// <summary>
            /// Target is compared with methodContext.Source; the first differing field among
            /// attribute type, unique-item flag and deletable flag throws a warning
            /// TormetoBCException instead of recording a result error.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEFinancingItem target = methodContext.Target as BEFinancingItem;
                BEFinancingItem source = methodContext.Source as BEFinancingItem;
                if (target.AttributeType != source.AttributeType) {
                    throw new TormetoBCException(string.Format(ErrorMessage, target.Code, target.Name, "属性区分"), EventLogEntryType.Warning);
                }
                if (target.UniqueItemType != source.UniqueItemType) {
                    throw new TormetoBCException(string.Format(ErrorMessage, target.Code, target.Name, "固有項目判定フラグ"), EventLogEntryType.Warning);
                }
                if (target.Deletable != source.Deletable) {
                    throw new TormetoBCException(string.Format(ErrorMessage, target.Code, target.Name, "削除可能フラグ"), EventLogEntryType.Warning);
                }
            }
        }
        #endregion

        #region 作成入力チェック
        /// <summary>
        /// 固有項目判定フラグに、標準または追加が指定されていない事をチェックします。
        /// </summary>
        private class ExceptionConstraintUniqueItemType : IBusinessConstraint
        {
            private const string ErrorMessage = "資金繰計算項目 '{0} {1}' の固有項目判定フラグに [{2}] を指定できません。";

            public void Check(BCMethodContext methodContext)
            {
                BEFinancingItem target = methodContext.Target as BEFinancingItem;
                // Only NotUnique passes; any other value is reported using its ToStringEx text.
                if (target.UniqueItemType == FnUniqueItemType.NotUnique)
                    return;

                throw new TormetoBCException(string.Format(ErrorMessage, target.Code, target.Name, target.UniqueItemType.ToStringEx()), EventLogEntryType.Warning);
            }
        }
        #endregion

        #region 資金繰計算項目マスタの初期データファイルの存在チェック
        /// <summary>
        /// 資金繰計算項目マスタの初期データファイルの存在チェック
        /// </summary>
        private sealed class ExceptionConstraintExistUpdateScriptFileExist : IBusinessConstraint
        {
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                var fiMethodContext = methodContext as BCFinancingItemMethodContext;

                // If RetrieveUpdateScript returns anything but true, the && skips File.Exists and
                // the missing-file exception is thrown.
                if (fiMethodContext.RetrieveUpdateScript() == true && File.Exists(fiMethodContext.UpdateScriptPath) ) {
                    return;
                }
                throw new TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, EventLogEntryType.Warning);
            }
        }
        #endregion

        #region 登録入力チェック
        /// <summary>
        /// 削除可能フラグに[削除不可能]が指定されていない事をチェックします。
        /// </summary>
        private class ExceptionConstraintCreateDeleteFlagEntity : IBusinessConstraint
        {
            private const string ErrorMessage = "資金繰計算項目 '{0} {1}' の削除可能フラグに [削除不可能] を指定できません。";

            public void Check(BCMethodContext methodContext)
            {
                BEFinancingItem targetEntity = methodContext.Target as BEFinancingItem;
                // A deletable item passes; a non-deletable one throws a warning with its code and
                // name.
                if (targetEntity.Deletable)
                    return;

                StringBuilder txt = new StringBuilder();
                txt.AppendFormat(ErrorMessage, targetEntity.Code, targetEntity.Name);

                throw new TormetoBCException(txt.ToString(), EventLogEntryType.Warning);
            }
        }
        #endregion
        #endregion
    }
}
