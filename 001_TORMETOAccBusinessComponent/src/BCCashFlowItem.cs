/*
 * Manages cash flow item master records: public create, modify, erase, code change, search and
 * single-record get, plus internal operations that reset the master from a script, batch-create
 * items, relink OrgId and run an annual re-creation pass. Each method wraps its result in a
 * BCCashFlowItemMethodContext, registers constraint objects and runs CheckConstraints. It returns
 * early on error, and otherwise calls the data access object from DAFactory. Unique-key and
 * foreign-key exceptions whose constraint name is listed in DbConstraints become coded constraint
 * errors, and other names are rethrown. Locks begun by the lock constraints are released with
 * Unlock only after the data change succeeds, and the private nested classes hold the checks
 * specific to this master.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュ・フロー項目ビジネスコンポーネントクラス
    /// </summary>
    [ExceptionContext("キャッシュ・フロー項目", "BCCFI", ServerLayerType.BusinessComponent),
    LoggingContext,
    SessionContext(SessionMode.None),
    OperationLogContext]
    public class BCCashFlowItem : ContextBoundObject, IBCCashFlowItemInternal,IBCCashFlowItem 
    {
        #region メンバ

        /// <summary>情報メッセージメンバ</summary>
        internal const string Info = "キャッシュ・フロー項目";
        /// <summary>エラーコードメンバ</summary>
        internal const string ErrCode = "BCCFI";
        /// <summary>例外応答エラーコードメンバ</summary>
        internal const string ExpErrCode = "900";

        /// <summary>メソッドコードCreate</summary>
        private const string MethodCode_Create = "BCCFI010";
        /// <summary>メソッドコードModify</summary>
        private const string MethodCode_Modify = "BCCFI020";
        /// <summary>メソッドコードErase</summary>
        private const string MethodCode_Erase = "BCCFI030";
        /// <summary>メソッドコードChangeCode</summary>
        private const string MethodCode_ChangeCode = "BCCFI040";
        /// <summary>メソッドコードFind</summary>
        private const string MethodCode_Find = "BCCFI050";
        /// <summary>メソッドコードGet</summary>
        private const string MethodCode_Get = "BCCFI060";
        /// <summary>メソッドコードGetFundTradeKmk</summary>
        private const string MethodCode_GetFundTradeKmk = "BCCFI913";

        /// <summary>メソッドコードInitialize_Internal</summary>
        private const string MethodCode_Initialize_Internal = "BCCFI703";
        /// <summary>メソッドコードBatchCreate_Internal</summary>
        private const string MethodCode_BatchCreate_Internal = "BCCFI601";
        /// <summary>メソッドコードUpdateOrgID_Internal</summary>
        private const string MethodCode_UpdateOrgID_Internal = "BCCFI920";
        /// <summary>メソッドコードUpdateAnnual_Internal</summary>
        private const string MethodCode_UpdateAnnual_Internal = "BCCFI951";

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// [職権業務]　資金取引勘定科目を取得します。
        /// </summary>
        /// <returns>ビジネス実行結果　対象項目 : 資金取引勘定科目リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetFundTradeKmk + ExpErrCode),
         TransactionSupport(TransactionMode.Supported)]
        TORMETO.BaseFramework.BusinessEntityResult<List<BEFundTradeKmk>> IBCCashFlowItemInternal.GetFundTradeKmk_Internal(bool allKmk)
        {
            // No constraint checks run here; allKmk is passed straight to the data access object
            // and its list becomes the result's Target.
            TORMETO.BaseFramework.BusinessEntityResult<List<BEFundTradeKmk>> result = new TORMETO.BaseFramework.BusinessEntityResult<List<BEFundTradeKmk>>();

            result.Target = DAFactory.Instance.CreateDACashFlowItem().GetFundTradeKmk(allKmk);

            return result;
        }

        /// <summary>
        /// [職権業務]　キャッシュ・フロー項目を初期化します。
        /// </summary>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目マスタ</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Initialize_Internal + ExpErrCode),
         TransactionSupport(TransactionMode.Supported)]
        TORMETO.BaseFramework.BusinessResult IBCCashFlowItemInternal.Initialize_Internal()
        {
            // Resets the master in a fixed order. It takes locks on this master and on the Kmk and
            // Hojo masters, clears their references to cash flow items, deletes every deletable
            // item, runs the update script and then releases the three locks.
            TORMETO.BaseFramework.BusinessResult result = new TORMETO.BaseFramework.BusinessResult();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);

            // [職権] 初期化できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_Initialize_Internal;

            // 「勘定科目」
            methodContext.KmkContext = new BCKmkMethodContext();
            // The sub-context only carries the lock request; ConstraintKmkLock runs its
            // constraints from inside this context's check, so the Kmk lock is taken within the
            // same CheckConstraints call.
            methodContext.KmkContext.Constraints.Add(new ConstraintBeginAllLocks());
            // 「補助科目」
            methodContext.HojoContext = new BCHojoMethodContext();
            // Same arrangement for Hojo, whose constraints are run later by ConstraintHojoLock.
            methodContext.HojoContext.Constraints.Add(new ConstraintBeginAllLocks());

            // Registration order is this master's lock, the Kmk lock, the Hojo lock, then the
            // script-file check, so a missing script stops the method before any reference is
            // cleared or any row deleted.
            methodContext.Constraints.Add(new ConstraintBeginAllLocks());
            methodContext.Constraints.Add(new ConstraintKmkLock());
            methodContext.Constraints.Add(new ConstraintHojoLock());
            methodContext.Constraints.Add(new ExceptionConstraintExistUpdateScriptFileExist());

            // result is replaced by the checked result, so the SetErrorInfo calls below write onto
            // the object the constraint check produced.
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }


            // [参] スクリプトの前処理
            // ・勘定科目側のキャッシュ・フロー項目IDの参照をＮＵＬＬに
            AccBusinessResult perResult = BCFactory.Instance.CreateBCKmkInternal().UpdateCF_Internal();
            // The inner code is cut to the three characters from index 8 and appended to this
            // method's code; with a code built like this class's own, "BCCFI703" + "900",
            // Substring(8, 3) gives "900", so the reported code is "BCCFI703900".
            if (perResult.Status == BusinessStatus.Error)
            {
                // 勘定科目初期化エラー
                result.SetErrorInfo(MethodCode_Initialize_Internal + perResult.ErrorCode.Substring(8, 3), perResult.ErrorMessage);
                // Keeps the inner failure attached so the caller can inspect it.
                result.InnerResult = perResult;
                return result;
            }
            // ・補助科目側のキャッシュ・フロー項目IDの参照をＮＵＬＬに
            AccBusinessResult hojoResult = BCFactory.Instance.CreateBCHojoInternal().UpdateCF_Internal();
            // Hojo references are cleared after the Kmk ones and before deletion; a failure is
            // reported the same way as the Kmk failure above.
            if (hojoResult.Status == BusinessStatus.Error)
            {
                // 補助科目初期化エラー
                result.SetErrorInfo(MethodCode_Initialize_Internal + hojoResult.ErrorCode.Substring(8, 3), hojoResult.ErrorMessage);
                result.InnerResult = hojoResult;
                return result;
            }

            // Deletion comes after both reference clears, so the foreign keys from Kmk and Hojo to
            // this master no longer hold these rows; a row still referenced raises
            // ReferenceConstraintException.
            try
            {
                // ・削除可能なキャッシュ・フロー項目をすべて削除
                DAFactory.Instance.CreateDACashFlowItem().DeleteAllDeletable();
            }
            catch (ReferenceConstraintException exp)
            {
                TORMETO.BaseFramework.BusinessComponent.ConstraintReferenceBy _Constraint = null;

                // Each of the five foreign keys per referencing table maps to error "005" with a
                // message naming that table and the operation 初期化; an unlisted constraint name is
                // rethrown unchanged.
                switch (exp.Constraint)
                {
                    // 参照先テーブル名「補助科目」
                    case DbConstraints.FK_Hojo_CrCfDirectId:
                    case DbConstraints.FK_Hojo_CrCfIndirectId:
                    case DbConstraints.FK_Hojo_DrCfDirectId:
                    case DbConstraints.FK_Hojo_DrCfIndirectId:
                    case DbConstraints.FK_Hojo_PlCfIndirectId:
                        _Constraint = new TORMETO.BaseFramework.BusinessComponent.ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "補助科目", "初期化"));
                        break;

                    // 参照先テーブル名「勘定科目」
                    case DbConstraints.FK_Kmk_CrCfDirectId:
                    case DbConstraints.FK_Kmk_CrCfIndirectId:
                    case DbConstraints.FK_Kmk_DrCfDirectId:
                    case DbConstraints.FK_Kmk_DrCfIndirectId:
                    case DbConstraints.FK_Kmk_PlCfIndirectId:
                        _Constraint = new TORMETO.BaseFramework.BusinessComponent.ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "勘定科目", "初期化"));
                        break;

                    default:
                        throw;
                }

                return methodContext.SetConstraintError(_Constraint);
            }

            // [参] キャッシュ・フロー項目マスタのスクリプトの実行
            BusinessIntResult updateResult = BCCommonFactory.Instance.CreateBCDatabaseManager()
                .ExecuteScriptFile_Internal(methodContext.UpdateScriptPath, null);
            // A failed script run is reported as error "302" with the database manager's result
            // kept as InnerResult; the script executed is the UpdateScriptPath whose file was
            // confirmed to exist during the constraint check.
            if (updateResult.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError("302", "スクリプトファイルの実行に失敗しました。");
                result.InnerResult = updateResult;
                return result;
            }

            // The Kmk, Hojo and cash flow item locks are released only on this path, after every
            // step has succeeded.
            methodContext.KmkContext.Unlock();
            methodContext.HojoContext.Unlock();
            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// [職権業務]　キャッシュ・フロー項目を一括作成します。
        /// </summary>
        /// <param name="beCashFlowItemList">キャッシュ・フロー項目ビジネスエンティティリスト</param>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate_Internal + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BECashFlowItem>> IBCCashFlowItemInternal.BatchCreate_Internal(List<BECashFlowItem> beCashFlowItemList)
        {
            // Inserts a whole list in one data access call under a required transaction; a
            // duplicated code turns into error "001" instead of an exception.
            TORMETO.BaseFramework.BusinessEntityResult<List<BECashFlowItem>> result = new TORMETO.BaseFramework.BusinessEntityResult<List<BECashFlowItem>>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            // Targets holds the list so the collection constraints below can inspect it.
            methodContext.Targets = beCashFlowItemList;

            // [職権] キャッシュ・フロー項目を一括作成できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_BatchCreate_Internal;
            // The list must be non-null and pass the collection spec check before anything is
            // written.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BECashFlowItem>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BECashFlowItem>());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error) { return result; }

            // [参] キャッシュ・フロー項目を一括作成します。
            try
            { 
                result.Target = DAFactory.Instance.CreateDACashFlowItem().BatchInsert(beCashFlowItemList);
            }
            catch (DuplicateKeyConstraintException exp)
            {
                TORMETO.BaseFramework.BusinessComponent.ConstraintUnique _Constraint = null;

                // Only the code unique key is mapped, to error "001" with the batch-create
                // message; any other duplicate key is rethrown.
                switch (exp.Constraint)
                {
                    // キャッシュ・フロー項目 コードユニーク制約
                    case DbConstraints.UK_CashFlowItem_Code:
                        _Constraint = new TORMETO.BaseFramework.BusinessComponent.ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(methodContext.MasterName,"一括作成"));
                        break;
                    default:
                        throw;
                }

                return (BusinessEntityResult<List<BECashFlowItem>>)methodContext.SetConstraintError(_Constraint);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// [職権業務] 運用元IDを一括更新します。
        /// </summary>
        /// <param name="beFinancingItemList">キャッシュ・フロー項目ビジネスエンティティリスト</param>
        /// <returns>ビジネス実行結果　対象項目 : 更新したキャッシュ・フロー項目リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateOrgID_Internal + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BECashFlowItem>> IBCCashFlowItemInternal.UpdateOrgID_Internal(List<BECashFlowItem> beFinancingItemList)
        {
            // Target starts as an empty list, so a null or empty input returns success with no
            // rows and no database call.
            var result = new TORMETO.BaseFramework.BusinessEntityResult<List<BECashFlowItem>>() { Target = new List<BECashFlowItem>() };

            if (beFinancingItemList == null || beFinancingItemList.Count == 0)
            {
                return result;
            }

            // Writes each item's OrgId through BatchUpdateOrgId and returns the list it gives
            // back; no constraint checks or locks are applied here.
            List<BECashFlowItem> updateData = DAFactory.Instance.CreateDACashFlowItem().BatchUpdateOrgId(beFinancingItemList);
            result.Target = updateData;

            return result;
        }

        /// <summary>
        /// [職権業務]　キャッシュ・フロー項目を更新します。
        /// </summary>
        /// <param name="beFinancingItemList">キャッシュ・フロー項目ビジネスエンティティリスト</param>
        /// <param name="reUpdate">再更新かどうか</param>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual_Internal + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BECashFlowItem>> IBCCashFlowItemInternal.UpdateAnnual_Internal(List<BECashFlowItem> beFinancingItemList,bool reUpdate)
        {
            // Rebuilds the master from a new list. With reUpdate false, every incoming item gets
            // OrgId = Id and is batch-created. With reUpdate true, stored items are matched to
            // incoming ones first by OrgId and then by code, and only unmatched incoming items are
            // created, after a duplicate-code check against every stored code.
            TORMETO.BaseFramework.BusinessEntityResult<List<BECashFlowItem>> result = new TORMETO.BaseFramework.BusinessEntityResult<List<BECashFlowItem>>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.Targets = beFinancingItemList;

            // [職権] キャッシュ・フロー項目を更新できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_UpdateAnnual_Internal;
            // Unlike BatchCreate_Internal, no spec check is registered here; that check runs
            // later, when the remaining items are passed to it.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BECashFlowItem>());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error) { return result; }

            // existingData gathers the stored items and then the created ones, and becomes the
            // returned Target.
            List<BECashFlowItem> existingData = new List<BECashFlowItem>();
            List<BECashFlowItem> targetCollection = new List<BECashFlowItem>();
            // The copy lets the removals below leave the caller's list intact, but the element
            // objects are shared, so OrgId and Id changes still reach the caller's items.
            targetCollection.AddRange(beFinancingItemList);

            if (reUpdate)
            {
                // Find is called directly on this instance with a null condition, and every item
                // it returns is treated as a stored item.
                var findedResult = Find(null);

                if (findedResult.Status == BusinessStatus.Error)
                {
                    // Substring(8) drops the first eight characters of the inner code and keeps
                    // the rest, e.g. "BCCFI050900" becomes "900".
                    methodContext.SetConstraintError(findedResult.ErrorCode.Substring(8), findedResult.ErrorMessage);
                    result.InnerResult = findedResult;
                    return result;
                }

                // Stored items go into the result before any OrgId change; they are the same
                // objects the relink below modifies, so the result shows their new OrgId.
                existingData.AddRange(findedResult.Target);

                // The database collation decides how codes compare in the dictionary and set
                // below, so codes the collation treats as equal count as the same code.
                BPContext bpContext = TORMETO.BaseFramework.CallContextAccessor.GetBPContext();
                DatabaseCollationType dbType = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCDatabaseManager()
                                .GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;

                //判定用ディクショナリ
                Dictionary<int, BECashFlowItem > associateTargetCFItemDic = new Dictionary<int, BECashFlowItem>();
                // associateTargetCFItemDic maps Id to every stored item still waiting to be
                // linked; orgIdKeyCFItemDicDic maps each non-zero OrgId to the first stored item
                // carrying it.
                Dictionary<int, BECashFlowItem > orgIdKeyCFItemDicDic = new  Dictionary<int, BECashFlowItem>();
                // Dictionary.Add throws ArgumentException if Find returns two items with the same
                // Id.
                findedResult.Target.ForEach((target) =>
                {
                    // IDキーキャッシュフロー項目Dic
                    associateTargetCFItemDic.Add(target.Id, target);

                    // OrgIDDic
                    if (target.OrgId == 0)
                    {
                        // OrgId 0, the value Create sets, is left out of the OrgId lookup.
                        return;
                    }

                    // When several stored items share an OrgId, only the first one found is kept.
                    if (orgIdKeyCFItemDicDic.ContainsKey(target.OrgId) == false)
                    {
                        orgIdKeyCFItemDicDic.Add(target.OrgId, target);
                    }
                });

                // Incoming items whose Id equals a stored item's OrgId are already represented, so
                // they leave the work list and the stored item leaves the candidates for code
                // matching.
                targetCollection.RemoveAll((target) =>
                {
                    if (orgIdKeyCFItemDicDic.ContainsKey(target.Id))
                    {
                        // Example: for stored A {Id 10, OrgId 5, Code "100"} and incoming X {Id 5,
                        // Code "100"}, X is removed here and A leaves associateTargetCFItemDic, so
                        // A keeps OrgId 5 and is not updated.
                        associateTargetCFItemDic.Remove(orgIdKeyCFItemDicDic[target.Id].Id);
                        return true;
                    }
                    return false;
                });

                // Among the remaining incoming items, the first one per code under the collation
                // is kept for matching; later duplicates stay in targetCollection and hit the
                // duplicate check further down.
                Dictionary<string, BECashFlowItem> targetDic = new Dictionary<string, BECashFlowItem>(StringTool.CreateEqualityComparer(dbType)) ;

                targetCollection.ForEach((target) =>
                {
                    if (targetDic.ContainsKey(target.Code) == false)
                    {
                        targetDic.Add(target.Code, target);
                    }
                });

                // IDを関連付けます。
                // 関連付け対象の項目と、targetDicの値をコードで比較し、一致するものに対してIDを関連付けます。
                List<BECashFlowItem> updateOrgIdTargetList = associateTargetCFItemDic.Values.ToList().FindAll((updateArea) =>
                {
                    // Example: stored B {Id 11, OrgId 0, Code "200"} and incoming Y {Id 7, Code
                    // "200"} match by code, so B.OrgId becomes 7 and Y leaves targetCollection and
                    // targetDic, which stops Y from matching a second stored item.
                    BECashFlowItem matchingData;

                    if (targetDic.TryGetValue(updateArea.Code, out matchingData) == false)
                    {
                        return false;
                    }

                    updateArea.OrgId = matchingData.Id;
                    targetCollection.Remove(matchingData);
                    targetDic.Remove(updateArea.Code);

                    // FindAll therefore collects exactly the stored items that received a new
                    // OrgId in this pass.
                    return true;
                });

                // OrgIDの更新
                TORMETO.BaseFramework.BusinessEntityResult<List<BECashFlowItem>> updateOrgIdResult
                    = BCFactory.Instance.CreateBCCashFlowItemInternal().UpdateOrgID_Internal(updateOrgIdTargetList);
                // The relink is called through BCFactory; an empty list returns at once with no
                // database call. A failure is reported with the inner code minus its first eight
                // characters.
                if (updateOrgIdResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(updateOrgIdResult.ErrorCode.Substring(8), updateOrgIdResult.ErrorMessage);
                    result.InnerResult = updateOrgIdResult;
                    return result;
                }

                // Also drops any remaining incoming item equal to one of the relinked stored
                // items.
                targetCollection.RemoveAll((target) =>
               {
                   return updateOrgIdTargetList.Contains(target);
               });

                // Each incoming item still unmatched becomes a new row: its old Id moves to OrgId
                // and Id is reset to 0, e.g. Z {Id 8, Code "300"} becomes {Id 0, OrgId 8}.
                targetCollection.ForEach((target) =>
                {
                    target.OrgId = target.Id;
                    target.Id = 0;
                });

                // 重複コードの取得
                HashSet<string> codeHashSet = new HashSet<string>(StringTool.CreateEqualityComparer(dbType));

                // The set starts with the codes of all stored items, including those just
                // relinked.
                existingData.ForEach((target) =>
                {
                    codeHashSet.Add(target.Code);
                });

                // HashSet.Add returns false for a code already present, so an incoming code
                // clashing with a stored code or an earlier incoming code gives error "001";
                // Exists stops at the first clash and nothing is created.
                if(targetCollection.Exists((target) =>
                     {
                         if (codeHashSet.Add(target.Code) == false)
                         {
                             methodContext.SetConstraintError("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, target));
                             return true;
                         }
                         return false;
                     }))
                {
                    return result;
                }

            }
            else
            {
                // Without reUpdate nothing is read or compared: each incoming item keeps its Id
                // and copies it into OrgId before the batch insert.
                targetCollection.ForEach((target) =>
                {
                    target.OrgId = target.Id;
                });
            }

            // データの再作成
            TORMETO.BaseFramework.BusinessEntityResult<List<BECashFlowItem>> resultData
                    = BCFactory.Instance.CreateBCCashFlowItemInternal().BatchCreate_Internal(targetCollection);
            // Creation goes through BCFactory to BatchCreate_Internal, which adds the collection
            // spec check and maps a duplicate code to "001"; its error code is passed up minus its
            // first eight characters.
            if (resultData.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(resultData.ErrorCode.Substring(8), resultData.ErrorMessage);
                result.InnerResult = resultData;
                return result;
            }
            // 既存データと作成データを結果に設定
            existingData.AddRange(resultData.Target);
            // With reUpdate, Target lists the stored items followed by the created ones; without
            // it existingData was empty, so only the created items are returned.
            result.Target = existingData;

            return result;
        }

        /// <summary>
        /// [業務]　キャッシュ・フロー項目を新規作成します。
        /// </summary>
        /// <param name="beCashFlowItem">キャッシュ・フロー項目ビジネスエンティティ</param>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BECashFlowItem> Create(BECashFlowItem beCashFlowItem)
        {
            // Public creation starts an unlinked row: after the null check, Id and OrgId are
            // overwritten with 0 and CreateCore runs on a new BCCashFlowItem instance with both
            // the deletable and unique-item-type checks switched on.
            BusinessEntityResult<BECashFlowItem> result = new TORMETO.BaseFramework.BusinessEntityResult<BECashFlowItem>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.Target = beCashFlowItem;

            // キャッシュ・フロー項目を作成できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_Create;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());

            result = (BusinessEntityResult<BECashFlowItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            // The null check has to pass first, since these assignments would fail on a null
            // entity.
            beCashFlowItem.Id = 0;
            beCashFlowItem.OrgId = 0;
            result = new BCCashFlowItem().CreateCore(beCashFlowItem, true, true);
            return result;
        }

        /// <summary>
        /// [業務]　キャッシュ・フロー項目を更新します。
        /// </summary>
        /// <param name="beCashFlowItem">キャッシュ・フロー項目ビジネスエンティティ</param>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BECashFlowItem> Modify(BECashFlowItem beCashFlowItem)
        {
            // Updates a stored item under lock after the existence check ("003"), the update check
            // ("004"), the code check and the check that AttributeType, UniqueItemType and
            // Deletable are unchanged.
            BusinessEntityResult<BECashFlowItem> result = new BusinessEntityResult<BECashFlowItem>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.Target = beCashFlowItem;

            // キャッシュ・フロー項目を更新できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_Modify;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(methodContext.MasterName, beCashFlowItem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(methodContext.MasterName, beCashFlowItem)));
            methodContext.Constraints.Add(new ExceptionConstraintCode());
            methodContext.Constraints.Add(new ExceptionConstraintNotChangeItem());

            result = (BusinessEntityResult<BECashFlowItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            // [参] キャッシュ・フロー項目を更新します。
            BECashFlowItem currentBeItem = (BECashFlowItem)methodContext.Source;
            // OrgId is taken from the stored record, so a caller cannot change an item's link
            // through Modify.
            beCashFlowItem.OrgId = currentBeItem.OrgId;

            // Update fills modifyCount through ref; it is not read afterwards.
            int modifyCount = 0;
            // Key and reference violations are passed on unchanged instead of becoming coded
            // constraint errors as in CreateCore.
            try
            {
                result.Target = DAFactory.Instance.CreateDACashFlowItem().Update(beCashFlowItem, ref modifyCount);
            }
            catch (DuplicateKeyConstraintException)
            {
                throw;
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            // The lock from ConstraintBeginLock is released only after the update succeeds.
            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// [業務]　キャッシュ・フロー項目を削除します。
        /// </summary>
        /// <param name="beCashFlowItem">キャッシュ・フロー項目ビジネスエンティティ</param>
        /// <returns>ビジネス実行結果　対象項目 : なし</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        public BusinessResult Erase(BECashFlowItem beCashFlowItem)
        {
            // Deletes a stored item under lock after the existence, update and delete-flag checks;
            // a Kmk or Hojo foreign key still pointing at the item becomes error "005" naming that
            // table and the operation 削除.
            BusinessResult result = new BusinessResult();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.Target = beCashFlowItem;

            // キャッシュ・フロー項目を削除できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_Erase;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(methodContext.MasterName, beCashFlowItem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(methodContext.MasterName, beCashFlowItem)));
            methodContext.Constraints.Add(new ExceptionConstraintDeleteFlag());

            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            try
            {
                // キャッシュ・フロー項目を削除します。
                DAFactory.Instance.CreateDACashFlowItem().Delete(beCashFlowItem);
            }
            catch (ReferenceConstraintException exp)
            {
                TORMETO.BaseFramework.BusinessComponent.ConstraintReferenceBy _Constraint = null;

                // Same mapping as in Initialize_Internal; an unlisted constraint name is rethrown.
                switch (exp.Constraint)
                {
                    // 参照先テーブル名「補助科目」
                    case DbConstraints.FK_Hojo_CrCfDirectId:
                    case DbConstraints.FK_Hojo_CrCfIndirectId:
                    case DbConstraints.FK_Hojo_DrCfDirectId:
                    case DbConstraints.FK_Hojo_DrCfIndirectId:
                    case DbConstraints.FK_Hojo_PlCfIndirectId:
                        _Constraint = new TORMETO.BaseFramework.BusinessComponent.ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "補助科目", "削除"));
                        break;

                    // 参照先テーブル名「勘定科目」
                    case DbConstraints.FK_Kmk_CrCfDirectId:
                    case DbConstraints.FK_Kmk_CrCfIndirectId:
                    case DbConstraints.FK_Kmk_DrCfDirectId:
                    case DbConstraints.FK_Kmk_DrCfIndirectId:
                    case DbConstraints.FK_Kmk_PlCfIndirectId:
                        _Constraint = new TORMETO.BaseFramework.BusinessComponent.ConstraintReferenceBy("005", ErrorMessageConstraint.GetRefByMessage(methodContext.MasterName, "勘定科目", "削除"));
                        break;

                    default:
                        throw;
                }
                return methodContext.SetConstraintError(_Constraint);
            }

            // Unlock runs only when the delete succeeded.
            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// [業務]　キャッシュ・フロー項目のコードを変更します。
        /// </summary>
        /// <param name="beCashFlowItem">キャッシュ・フロー項目ビジネスエンティティ</param>
        /// <returns>ビジネス実行結果 対象項目 : [変更後のコード]</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_ChangeCode + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BECashFlowItem> ChangeCode(BECashFlowItem beCashFlowItem)
        {
            // Changes the code of a stored item under lock; ExceptionConstraintCode and
            // ExceptionConstraintNotChangeItem are not registered here, and a code already in use
            // becomes error "001" through UK_CashFlowItem_Code.
            BusinessEntityResult<BECashFlowItem> result = new BusinessEntityResult<BECashFlowItem>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.Target = beCashFlowItem;

            // キャッシュ・フロー項目を更新できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_ChangeCode;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(methodContext.MasterName, beCashFlowItem)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(methodContext.MasterName, beCashFlowItem)));

            result = (BusinessEntityResult<BECashFlowItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            // [参] キャッシュ・フロー項目のコードを変更します。
            int count = 0;

            try
            {
                // ChangeCode fills count through ref; it is not read afterwards.
                result.Target = DAFactory.Instance.CreateDACashFlowItem().ChangeCode(beCashFlowItem, ref count);
            }
            catch (DuplicateKeyConstraintException exp)
            {
                TORMETO.BaseFramework.BusinessComponent.ConstraintUnique _Constraint = null;

                switch (exp.Constraint)
                {
                    // キャッシュ・フロー項目 コードユニーク制約
                    case DbConstraints.UK_CashFlowItem_Code:
                        _Constraint = new TORMETO.BaseFramework.BusinessComponent.ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(methodContext.MasterName, beCashFlowItem));
                        break;
                    default:
                        throw;
                }

                return (BusinessEntityResult<BECashFlowItem>)methodContext.SetConstraintError(_Constraint);
            }

            // The lock is released only after the code change succeeds.
            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// [業務]　条件を指定してキャッシュ・フロー項目一覧を取得します。
        /// </summary>
        /// <param name="beCondition">キャッシュ・フロー項目検索条件ビジネスエンティティ</param>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode),
         TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BECashFlowItem>> Find(BECashFlowItemCondition beCondition)
        {
            // Validates the condition with ExceptionConstraintConditionSpec and returns the list
            // Select gives; UpdateAnnual_Internal calls this with a null condition.
            BusinessEntityResult<List<BECashFlowItem>> result = new BusinessEntityResult<List<BECashFlowItem>>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.Condition = beCondition;

            // キャッシュ・フロー項目一覧を取得できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_Find;
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BECashFlowItem>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            result.Target = DAFactory.Instance.CreateDACashFlowItem().Select(beCondition);

            return result;
        }

        /// <summary>
        /// [業務]　指定した主キー項目に対応するキャッシュ・フロー項目を取得します。
        /// </summary>
        /// <param name="id">ＩＤ</param>
        /// <param name="forUpdate">更新用かどうか</param>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Get + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BECashFlowItem> Get(int id, bool forUpdate)
        {
            // Reads one item by Id; with forUpdate a lock is begun first, and the existence check
            // reports "003" when the lookup fails.
            BusinessEntityWithLockResult<BECashFlowItem> result = new BusinessEntityWithLockResult<BECashFlowItem>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.TargetId = id;

            // キャッシュ・フロー項目を取得できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_Get;
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(methodContext.MasterName)));

            result = (BusinessEntityWithLockResult<BECashFlowItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            // The entity comes from the context's Source after the checks; ExclusiveRecord is
            // handed out with it, and no Unlock is called here.
            result.Target = (BECashFlowItem)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// [業務]　キャッシュ・フロー項目を新規作成します。
        /// </summary>
        /// <param name="beCashFlowItem">キャッシュ・フロー項目ビジネスエンティティ</param>
        /// <param name="checkDeletable">キャッシュ・フロー項目の削除可能フラグをチェックする</param>
        /// <param name="checkUniqueItemType">キャッシュ・フロー項目の固有項目判定フラグをチェックする</param>
        /// <returns>ビジネス実行結果　対象項目 : キャッシュ・フロー項目</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode),
         TransactionSupport(TransactionMode.Required)]
        private BusinessEntityResult<BECashFlowItem> CreateCore(BECashFlowItem beCashFlowItem, bool checkDeletable, bool checkUniqueItemType)
        {
            // Shared insert path. The null and spec checks always run, and the two flags add the
            // Deletable-must-be-true and UniqueItemType-must-be-None checks. A duplicate code
            // becomes "001", and other key or reference violations propagate.
            BusinessEntityResult<BECashFlowItem> result = new BusinessEntityResult<BECashFlowItem>();
            BCCashFlowItemMethodContext methodContext = new BCCashFlowItemMethodContext(result);
            methodContext.Target = beCashFlowItem;

            // キャッシュ・フロー項目を作成できる条件が整っているか確認します。
            methodContext.MethodCode = MethodCode_Create;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            if (checkDeletable)
            {
                methodContext.Constraints.Add(new ExceptionConstraintCreateDeleteFlagEntity());
            }
            if (checkUniqueItemType)
            {
                methodContext.Constraints.Add(new ExceptionConstraintCfUniqueItemTypeNone());
            }

            result = (BusinessEntityResult<BECashFlowItem>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error) { return result; }

            // [参] キャッシュ・フロー項目を新規作成します。
            try
            {
                result.Target = DAFactory.Instance.CreateDACashFlowItem().Insert(beCashFlowItem);
            }
            catch (DuplicateKeyConstraintException exp)
            {
                TORMETO.BaseFramework.BusinessComponent.ConstraintUnique _Constraint = null;

                switch (exp.Constraint)
                {
                    // キャッシュ・フロー項目 コードユニーク制約
                    case DbConstraints.UK_CashFlowItem_Code:
                        _Constraint = new TORMETO.BaseFramework.BusinessComponent.ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(methodContext.MasterName, beCashFlowItem));
                        break;
                    default:
                        throw;
                }

                return (BusinessEntityResult<BECashFlowItem>)methodContext.SetConstraintError(_Constraint);
            }
            catch (ReferenceConstraintException)
            {
                throw;
            }

            return result;
        }

        #endregion

        #region テーブル制約

        /// <summary>
        /// テーブル制約群
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// Primary Key制約
            /// </summary>
            public const string PK_CashFlowItem = "PK_CashFlowItem";

            /// <summary>
            /// キャッシュ・フロー項目 コードユニーク制約
            /// </summary>
            public const string UK_CashFlowItem_Code = "UK_CashFlowItem_Code";

            /// <summary>
            /// FK_勘定科目_決算書キャッシュフロー直接区分項目 
            /// </summary>
            public const string FK_Kmk_DrCfDirectId = "FK_Kmk_DrCfDirectId";

            /// <summary>
            /// FK_勘定科目_決算書キャッシュフロー直接区分項目 
            /// </summary>
            public const string FK_Kmk_CrCfDirectId = "FK_Kmk_CrCfDirectId";

            /// <summary>
            /// FK_勘定科目_決算書キャッシュフロー間接区分項目 
            /// </summary>
            public const string FK_Kmk_DrCfIndirectId = "FK_Kmk_DrCfIndirectId";

            /// <summary>
            /// FK_勘定科目_決算書キャッシュフロー間接区分項目 
            /// </summary>
            public const string FK_Kmk_CrCfIndirectId = "FK_Kmk_CrCfIndirectId";

            /// <summary>
            /// FK_勘定科目_決算書損益計算書キャッシュフロー間接区分項目
            /// </summary>
            public const string FK_Kmk_PlCfIndirectId = "FK_Kmk_PlCfIndirectId";

            /// <summary>
            /// FK_補助科目_決算書キャッシュフロー直接区分項目 
            /// </summary>
            public const string FK_Hojo_DrCfDirectId = "FK_Hojo_DrCfDirectId";

            /// <summary>
            /// FK_補助科目_決算書キャッシュフロー直接区分項目 
            /// </summary>
            public const string FK_Hojo_CrCfDirectId = "FK_Hojo_CrCfDirectId";

            /// <summary>
            /// FK_補助科目_決算書キャッシュフロー間接区分項目 
            /// </summary>
            public const string FK_Hojo_DrCfIndirectId = "FK_Hojo_DrCfIndirectId";

            /// <summary>
            /// FK_補助科目_決算書キャッシュフロー間接区分項目 
            /// </summary>
            public const string FK_Hojo_CrCfIndirectId = "FK_Hojo_CrCfIndirectId";

            /// <summary>
            /// FK_補助科目_決算書損益計算書キャッシュフロー間接区分項目
            /// </summary>
            public const string FK_Hojo_PlCfIndirectId = "FK_Hojo_PlCfIndirectId";
        }

        #endregion

        /// <summary>
        /// Runs the Kmk sub-context's constraints inside the parent's check; it expects the parent
        /// to be a BCCashFlowItemMethodContext with KmkContext set, as Initialize_Internal prepares
        /// it.
        /// </summary>
        private class ConstraintKmkLock : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                BCKmkMethodContext kmkContext = (methodContext as BCCashFlowItemMethodContext).KmkContext;

                 BusinessResult result = kmkContext.CheckConstraints();
               
                 // Only error code "002" from the sub-check becomes a lock error on the parent,
                 // naming the user found from ExclusiveLockUser and the operation 初期化.
                 if (result.Status == BusinessStatus.Error && result.ErrorCode.Equals("002"))
                 {
                    methodContext.SetConstraintError("002",
                        ErrorMessageConstraint.GetLockMessage4("勘定科目",
                            BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(kmkContext.ExclusiveLockUser), Info, "初期化"));
                 }
            }

            #endregion
        }

        /// <summary>
        /// Same as ConstraintKmkLock, applied to the Hojo sub-context and naming 補助科目 in the
        /// message.
        /// </summary>
        private class ConstraintHojoLock : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                BCHojoMethodContext hojoContext = (methodContext as BCCashFlowItemMethodContext).HojoContext;

                BusinessResult result = hojoContext.CheckConstraints();

                if (result.Status == BusinessStatus.Error && result.ErrorCode.Equals("002"))
                {
                    methodContext.SetConstraintError("002",
                        ErrorMessageConstraint.GetLockMessage4("補助科目",
                            BCCommonFactory.Instance.CreateBCCommonSystemUser().GetUserName_Internal(hojoContext.ExclusiveLockUser), Info, "初期化"));
                }
            }

            #endregion
        }

        /// <summary>
        /// Rejects a modify that would change AttributeType, UniqueItemType or Deletable by
        /// comparing the incoming Target with the stored Source; it throws TormetoBCException at
        /// Warning level instead of recording a coded constraint error.
        /// </summary>
        private class ExceptionConstraintNotChangeItem : IBusinessConstraint
        {
            #region 定数定義

            /// <summary>エラーメッセージ定義</summary>
            private const string ErrorMessage = "キャッシュ・フロー項目 '{0} {1}' の{2}は変更できません。";

            #endregion

            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                // 変更後と変更前のエンティティを取得します。
                BECashFlowItem target = methodContext.Target as BECashFlowItem;
                // Source must already be loaded when this runs, so it belongs after the existence
                // check in the constraint list, as Modify registers it.
                BECashFlowItem source = methodContext.Source as BECashFlowItem;

                // The message names the item by the incoming code and name, not the stored ones.
                var _Code = target.Code;
                var _Name = target.Name;

                // [参] 属性区分を比較する
                if (target.AttributeType != source.AttributeType)
                {
                    // Fields are compared in this order and the first difference ends the check,
                    // e.g. changing both AttributeType and Deletable reports only 属性区分.
                    throw new TORMETO.BaseFramework.TormetoBCException(string.Format(ErrorMessage, _Code, _Name, "属性区分")
                        , System.Diagnostics.EventLogEntryType.Warning);
                }

                // [参] 固有項目判定フラグを比較する
                if (target.UniqueItemType != source.UniqueItemType)
                {
                    throw new TORMETO.BaseFramework.TormetoBCException(string.Format(ErrorMessage, _Code, _Name, "固有項目判定フラグ")
                        , System.Diagnostics.EventLogEntryType.Warning);
                }

                // [参] 削除可能フラグを比較する
                if (target.Deletable != source.Deletable)
                {
                    throw new TORMETO.BaseFramework.TormetoBCException(string.Format(ErrorMessage, _Code, _Name, "削除可能フラグ") 
                        , System.Diagnostics.EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// Used by CreateCore when checkUniqueItemType is true: any UniqueItemType other than
        /// CfUniqueItemType.None is refused, and the message shows the value's text from
        /// CfUniqueItemTypeEx.ToStringEx.
        /// </summary>
        private class ExceptionConstraintCfUniqueItemTypeNone : IBusinessConstraint
        {
            #region 定数定義

            /// <summary>エラーメッセージ定義</summary>
            private const string ErrorMessage = "キャッシュ・フロー項目 '{0} {1}' の固有項目判定フラグに [{2}] を指定できません。";
            #endregion

            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                BECashFlowItem targetEntity = methodContext.Target as BECashFlowItem;

                if (targetEntity.UniqueItemType != CfUniqueItemType.None)
                {
                    throw new TORMETO.BaseFramework.TormetoBCException(string.Format(ErrorMessage,
                        targetEntity.Code, targetEntity.Name, CfUniqueItemTypeEx.ToStringEx(targetEntity.UniqueItemType))
                        , System.Diagnostics.EventLogEntryType.Warning);
                }
            }

            #endregion
        }

        /// <summary>
        /// Passes only when RetrieveUpdateScript returns true and the file at UpdateScriptPath
        /// exists; the &amp;&amp; keeps File.Exists from running when retrieval fails, and both
        /// failures throw the same warning-level exception.
        /// </summary>
        private class ExceptionConstraintExistUpdateScriptFileExist : IBusinessConstraint
        {
            #region IBusinessConstraint メンバ

            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCCashFlowItemMethodContext mc = methodContext as BCCashFlowItemMethodContext;
                if (mc.RetrieveUpdateScript() && File.Exists(mc.UpdateScriptPath))
                {
                    return;
                }
                throw new TORMETO.BaseFramework.TormetoBCException(ErrorMessageException.GetNotFindInitDataFileMessage, System.Diagnostics.EventLogEntryType.Warning);
            }

            #endregion
        }

        /// <summary>
        /// Used by CreateCore when checkDeletable is true: a new item must have Deletable set to
        /// true, or creation is refused with a warning-level exception naming its code and name.
        /// </summary>
        private class ExceptionConstraintCreateDeleteFlagEntity : IBusinessConstraint
        {
            #region 定数定義

            /// <summary>エラーメッセージ定義</summary>
            private const string ErrorMessage = "キャッシュ・フロー項目 '{0} {1}' の削除可能フラグに [削除不可能] を指定できません。";

            #endregion

            #region IBusinessConstraint メンバ

            public void Check(BCMethodContext methodContext)
            {
                BECashFlowItem targetEntity = methodContext.Target as BECashFlowItem;

                if (targetEntity.Deletable == true) return;

                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(ErrorMessage, targetEntity.Code, targetEntity.Name);
                throw new TORMETO.BaseFramework.TormetoBCException(sb.ToString(), System.Diagnostics.EventLogEntryType.Warning);
            }

            #endregion
        }
    }
}
