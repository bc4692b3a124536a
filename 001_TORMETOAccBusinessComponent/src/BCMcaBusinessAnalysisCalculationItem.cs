/*
 * Business component for the business-analysis calculation item master: update, list, single fetch
 * with optional lock, and an internal refresh run after an account changes. Modify builds a method
 * context and registers a chain of constraints. If the constraints report an error it returns at
 * once; otherwise it updates through the data-access layer. Foreign-key violations on an entry's
 * account or calculation item become a reference error, and any other foreign-key violation is
 * rethrown. On success Modify unlocks and fills the operation-log placeholders. The nested
 * constraint classes check the code, the entry count, master locks on entry accounts, circular
 * references between calculation items, and references to total-axis items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 経営分析表計算項目の機能詳細を提供します。
    /// </summary>
    [ExceptionContext(BCMcaBusinessAnalysisCalculationItem.Info, BCMcaBusinessAnalysisCalculationItem.ErrCode, TORMETO.BaseFramework.ServerLayerType.Client)]
    [LoggingContext()]
    [SessionContext(SessionMode.None)]
    [OperationLogContext()]
    public class BCMcaBusinessAnalysisCalculationItem : System.ContextBoundObject, IBCMcaBusinessAnalysisCalculationItem, IBCMcaBusinessAnalysisCalculationItemInternal
    {
        #region 定数

        /// <summary>
        /// The prefix used by the ExceptionContext attribute; Info is the master name used in
        /// messages.
        /// </summary>
        internal const string ErrCode = "BCMBC";
        internal const string Info = "経営分析表計算項目";

        /// <summary>
        /// 実施しているメソッドに応じてエラーメッセージにコードを付与する為に利用します。
        /// エラーメッセージの末尾で利用される数値コードと対応させて管理する事で見直しし易くします。
        /// 改修する場合は、コード付与処理になっていないか併せて確認して改修して下さい。
       /// </summary>
        private const string MethodCode_Modify = "BCMBC020";
        /// <summary>
        /// Each method code is joined with ExpErrCode in its MethodException attribute; for
        /// example, "BCMBC020" plus "900" gives "BCMBC020900" for Modify.
        /// </summary>
        private const string MethodCode_Find = "BCMBC050";
        private const string MethodCode_Get = "BCMBC060";
        private const string MethodCode_Modify_Internal = "BCMBC510";

        /// <summary>
        /// 予期しない例外
        /// </summary>
        internal const string ExpErrCode = "900";

        #endregion

        /// <summary>
        /// 経営分析表計算項目情報を指定した情報で更新する（マスター修正）。
        /// </summary>
        /// <param name="beMcaBusinessAnalysisCalculationItem">対象の経営分析表計算項目情報</param>
        /// <returns>
        /// 更新処理結果情報   
        /// Flag: 処理結果状態 (正常終了または警告 / エラー)   
        /// Message: メッセージ情報  (処理完了メッセージ / チェックエラー / エラーメッセージ)   
        /// Target: 更新後の経営分析表計算項目 
        /// </returns>
        [MethodException((ExceptionVerbType.NotNull | ExceptionVerbType.Lock | ExceptionVerbType.Modify)
            , ErrCode = BCMcaBusinessAnalysisCalculationItem.MethodCode_Modify + BCMcaBusinessAnalysisCalculationItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        [OperationLogEntry(OperationLogType.Modify, "経営分析表計算項目[@Code @Name]を修正")]
        public BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem> Modify(BEMcaBusinessAnalysisCalculationItem beMcaBusinessAnalysisCalculationItem)
        {
            // This object is handed to the context and then replaced by the object that
            // CheckConstraints returns.
            BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem> result = new BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem>();
            BCMcaBusinessAnalysisCalculationItemMethodContext context = new BCMcaBusinessAnalysisCalculationItemMethodContext(result);

            context.Target = beMcaBusinessAnalysisCalculationItem;
            context.MethodCode = MethodCode_Modify;
            // Constraints are added in this order, covering null, spec, existence, lock start,
            // update stamp, code checks, and then the item-specific checks below.
            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            context.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage(Info, beMcaBusinessAnalysisCalculationItem)));
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beMcaBusinessAnalysisCalculationItem)));
            context.Constraints.Add(new ExceptionConstraintCode());
            context.Constraints.Add(new ExceptionConstraint不正な計算項目());
            context.Constraints.Add(new ExceptionConstraint不正な要素数());
            context.Constraints.Add(new Constraintマスターロック2());
            context.Constraints.Add(new Constraint循環参照());
            context.Constraints.Add(new Constraint参照先3_集計項目());

            // Any error from the constraint chain returns before the database is touched.
            result = (BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                int updateCount = 0;
                // The returned Target is the entity produced by UpdateWrapper, not the instance
                // that was passed in.
                result.Target = DAFactory.Instance.CreateDAMcaBusinessAnalysisCalculationItem().UpdateWrapper((BEMcaBusinessAnalysisCalculationItem)context.Target, out updateCount);
            }
            catch (ReferenceConstraintException ex)
            {
                var fieldName = String.Empty;

                // Only the entry's account and calculation-item foreign keys are turned into user
                // messages; every other constraint name is rethrown by the bare throw, which keeps
                // the original stack trace.
                switch (ex.Constraint)
                {
                    case DbConstraints.FK_McaBusinessAnalysisCalculationItemEntry_KmkId:
                        fieldName = "勘定科目";
                        break;
                    case DbConstraints.FK_McaBusinessAnalysisCalculationItemEntry_ItemId:
                        fieldName = "計算項目";
                        break;
                    default:
                        throw;
                }
                // Code "007" names the master, the entity's code and name, and the field that
                // points at a missing record.
                var refConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beMcaBusinessAnalysisCalculationItem.Code, beMcaBusinessAnalysisCalculationItem.Name, fieldName));
                // This returns here, before the unlock and operation-log steps below.
                return (BusinessEntityResult<BEMcaBusinessAnalysisCalculationItem>)context.SetConstraintError(refConstraint);
            }

            // Reached only after a successful update.
            context.Unlock();
            var methodCallContext = CallContextAccessor.GetBPContext();
            // Fills the @Code and @Name placeholders in the OperationLogEntry text with the
            // submitted entity's values.
            methodCallContext.SetOpLogSummary("@Code", beMcaBusinessAnalysisCalculationItem.Code);
            methodCallContext.SetOpLogSummary("@Name", beMcaBusinessAnalysisCalculationItem.Name);

            return result;
        }

        /// <summary>
        /// 経営分析表計算項目情報を全て取得する（マスター取得）。
        /// </summary>
        /// <returns>
        /// 経営分析表計算項目情報リスト取得結果情報   
        /// Flag: 処理結果状態 (正常終了または警告 / 致命的なエラー)   
        /// Message: メッセージ情報  (処理完了メッセージ / エラーメッセージ)   
        /// Target: 経営分析表計算項目情報リスト
        /// </returns>
        [MethodException(ExceptionVerbType.Find,
            ErrCode = BCMcaBusinessAnalysisCalculationItem.MethodCode_Find + BCMcaBusinessAnalysisCalculationItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEMcaBusinessAnalysisCalculationItem>> Find()
        {
                // No method context or constraints are used here; passing null to SelectWrapper
                // returns the full list.
                BusinessEntityResult<List<BEMcaBusinessAnalysisCalculationItem>> result = new BusinessEntityResult<List<BEMcaBusinessAnalysisCalculationItem>>();
                result.Target = DAFactory.Instance.CreateDAMcaBusinessAnalysisCalculationItem().SelectWrapper(null);
                return result;
        }

        /// <summary>
        /// 経営分析表計算項目情報をIDを指定して取得する（マスター取得）。
        /// </summary>
        /// <param name="id">経営分析表計算項目情報を識別するID</param>
        /// <param name="forUpdate">更新の場合：true</param>
        /// <returns>
        /// 経営分析表計算項目情報取得結果情報   
        /// Flag: 処理結果状態 (正常終了または警告 / 致命的なエラー)   
        /// Message: メッセージ情報  (処理完了メッセージ / チェックエラー / エラーメッセージ)   
        /// Target: 取得された経営分析表計算項目情報   
        /// ExclusiveRecord：排他日時
        /// </returns>
        [MethodException((ExceptionVerbType.Find | ExceptionVerbType.Lock)
            , ErrCode = BCMcaBusinessAnalysisCalculationItem.MethodCode_Get + BCMcaBusinessAnalysisCalculationItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.RequiresNew)]
        public BusinessEntityWithLockResult<BEMcaBusinessAnalysisCalculationItem> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEMcaBusinessAnalysisCalculationItem> result = new BusinessEntityWithLockResult<BEMcaBusinessAnalysisCalculationItem>();
            BCMcaBusinessAnalysisCalculationItemMethodContext context = new BCMcaBusinessAnalysisCalculationItemMethodContext(result);
            context.TargetId = id;
            context.MethodCode = MethodCode_Get;

            // A lock is started only when the caller intends to update.
            if(forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            context.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage(Info, id.ToString())));

            result = (BusinessEntityWithLockResult<BEMcaBusinessAnalysisCalculationItem>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The entity comes from context.Source, which the context fills while checking
            // constraints; the lock details are copied alongside it.
            result.Target = (BEMcaBusinessAnalysisCalculationItem)context.Source;
            result.ExclusiveRecord = context.ExclusiveRecord;
            result.IsRepeatedLock = context.IsRepeatedLock;
            return result;
        }

        /// <summary>
        /// 勘定科目マスター修正で修正が完了したあとに、経営分析表計算項目要素のキャッシュを更新します。
        /// </summary>
        /// <param name="kmkId">修正が行われた勘定科目のID</param>
        [MethodException(ExceptionVerbType.Modify, ErrCode = BCMcaBusinessAnalysisCalculationItem.MethodCode_Modify_Internal + BCMcaBusinessAnalysisCalculationItem.ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCMcaBusinessAnalysisCalculationItemInternal.ModifyEntry_Internal(int kmkId)
        {
            // This is an explicit interface member, so it can only be called through
            // IBCMcaBusinessAnalysisCalculationItemInternal. It returns a new BusinessResult with
            // nothing set.
            DAFactory.Instance.CreateDAMcaBusinessAnalysisCalculationItem().UpdateCalculationItemWithEntry(kmkId);
            return new BusinessResult();
        }

#region 固有Constraint

        /// <summary>
        /// 経営分析表計算項目
        /// 計算項目のコードをチェックします。
        /// 仕様ではUIで処理しているが徹底できないので、BCで２重にチェックを行います。
        /// </summary>
        private class ExceptionConstraint不正な計算項目 : IBusinessConstraint
        {
            /// <summary>
            /// チェック処理
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEMcaBusinessAnalysisCalculationItem mastEntity = methodContext.Target as BEMcaBusinessAnalysisCalculationItem;
                // A null entity or code is skipped here and left to the other constraints.
                if (mastEntity == null || mastEntity.Code == null)
                {
                    return;
                }
                // This throws TormetoBCException instead of recording a constraint error, so the
                // rest of the chain does not run.
                if (mastEntity.CodeIsStartWithN())
                {
                    throw new TormetoBCException(String.Format("{0} '{1} {2}' に{3}を設定できません。",
                        new object[] { Info, mastEntity.Code, mastEntity.Name, "経営分析表計算項目要素" }));
                }
            }
        }

        /// <summary>
        /// 経営分析表計算項目
        /// 経営分析表計算項目の要素数の上限のチェックを行います。
        /// </summary>
        class ExceptionConstraint不正な要素数 : IBusinessConstraint
        {
            /// <summary>
            /// The upper limit on entries per calculation item.
            /// </summary>
            private const int MaxItemEntry = 200;
            /// <summary>
            /// チェック処理
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BEMcaBusinessAnalysisCalculationItem mastEntity = methodContext.Target as BEMcaBusinessAnalysisCalculationItem;
                // The check is skipped when the list is missing or holds a null element.
                if (mastEntity == null || mastEntity.BusinessAnalysisItemEntryList == null
                    || mastEntity.BusinessAnalysisItemEntryList.Any(item => item == null))
                {
                    return;
                }
                // 200 entries pass; 201 entries throw.
                if (mastEntity.BusinessAnalysisItemEntryList.Count > MaxItemEntry)
                {
                    throw new TormetoBCException(String.Format("{0} '{1} {2}' の{3}が{4}件を超えています。",
                        new object[] { Info, mastEntity.Code, mastEntity.Name, "経営分析表計算項目要素", MaxItemEntry }));
                }
            }
        }

        /// <summary>
        /// 経営分析表計算項目
        /// 計算項目要素の勘定科目がマスターロックされていないかチェックを行います。
        /// </summary>
        private class Constraintマスターロック2 : IBusinessConstraint
        {
            /// <summary>
            /// チェック処理
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var calculationItemContext = methodContext as BCMcaBusinessAnalysisCalculationItemMethodContext;
                if (calculationItemContext == null || calculationItemContext.Target == null)
                {
                    return;
                }
                var mastEntity = calculationItemContext.Target as BEMcaBusinessAnalysisCalculationItem;
                if (mastEntity == null || mastEntity.BusinessAnalysisItemEntryList == null)
                {
                    return;
                }

                // If the master locks cannot be loaded, this check is skipped.
                if (!calculationItemContext.RetrieveMasterLock())
                {
                    return;
                }

                // The first entry whose account is locked records error "011" and stops, so at
                // most one lock error is reported.
                foreach (var itemEntry in mastEntity.BusinessAnalysisItemEntryList)
                {
                    if (calculationItemContext.MasterLockList.Exists(locks => locks.LockKmkId == itemEntry.KmkId))
                    {
                        methodContext.SetConstraintError("011", ErrorMessageConstraint.GetMasterLockMessage2(Info, "勘定科目", "登録"));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 経営分析表計算項目
        /// 計算項目の要素が存在するかチェックを行います。
        /// </summary>
        class Constraint参照先3_集計項目 : TORMETO.BaseFramework.BusinessComponent.IBusinessConstraint
        {
            /// <summary>
            /// チェック処理
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var beMcaBusinessAnalysisCalculationItemMethodContext = methodContext as BCMcaBusinessAnalysisCalculationItemMethodContext;
                if (beMcaBusinessAnalysisCalculationItemMethodContext == null || beMcaBusinessAnalysisCalculationItemMethodContext.Target == null)
                {
                    return;
                }
                BEMcaBusinessAnalysisCalculationItem mastEntity = beMcaBusinessAnalysisCalculationItemMethodContext.Target as BEMcaBusinessAnalysisCalculationItem;
                if (mastEntity == null || mastEntity.BusinessAnalysisItemEntryList == null)
                {
                    return;
                }

                // If the total-axis items cannot be loaded, the reference check is skipped.
                if (!beMcaBusinessAnalysisCalculationItemMethodContext.RetrieveAxis())
                {
                    return;
                }

                mastEntity.BusinessAnalysisItemEntryList.ForEach(ItemEntry =>
                {
                    // Only entries of the total-axis-constant data type refer to a total-axis
                    // item; all other entries are ignored.
                    if (ItemEntry.DataType != BusinessAnalysisItemEntryDataType.BusinessAnalysisTotalAxisConstant)
                    {
                        return;
                    }
                    // Compares CalculationCode with each total-axis item code using string.Equals,
                    // which is an exact, case-sensitive match.
                    if (beMcaBusinessAnalysisCalculationItemMethodContext.ToTalAxisItem.Exists(item => string.Equals(item.Code, ItemEntry.CalculationCode)))
                    {
                        return;
                    }

                    // There is no early exit, so SetConstraintError is called once for each
                    // unmatched entry.
                    methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, mastEntity.Code, mastEntity.Name, "集計項目"));

                });
            }
        }

        /// <summary>
        /// 経営分析表計算項目
        /// 計算項目にて循環参照を行っていないかチェックをおこないます。
        /// </summary>
        class Constraint循環参照 : TORMETO.BaseFramework.BusinessComponent.IBusinessConstraint
        {
            /// <summary>
            /// チェック処理
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var beMcaBusinessAnalysisCalculationItemMethodContext = methodContext as BCMcaBusinessAnalysisCalculationItemMethodContext;
                if (beMcaBusinessAnalysisCalculationItemMethodContext == null || beMcaBusinessAnalysisCalculationItemMethodContext.Target == null)
                {
                    return;
                }
                var entity = beMcaBusinessAnalysisCalculationItemMethodContext.Target as BEMcaBusinessAnalysisCalculationItem;
                if ( entity == null || entity.BusinessAnalysisItemEntryList == null)
                {
                    return;
                }

                // RetrieveItemAll fills the ItemDictionary that CheckCore walks; if it fails, the
                // check is skipped.
                if (!beMcaBusinessAnalysisCalculationItemMethodContext.RetrieveItemAll(false))
                {
                    return;
                }

                entity.BusinessAnalysisItemEntryList.ForEach(itemEntry =>
                {
                    // Each entry starts a search from its own item. The edited item's Id is the
                    // target to find, and the entry's item is the one named in any error.
                    CheckCore(entity.Id, itemEntry.ItemId, itemEntry.ItemId, beMcaBusinessAnalysisCalculationItemMethodContext);
                });
            }
            /// <summary>
            /// チェック処理コア部分
            /// </summary>
            /// <param name="parentItemId">検索を開始した計算式のID</param>
            /// <param name="errorItemId">循環参照エラーメッセージを表示する計算項目のID</param>
            /// <param name="itemId">検索している計算項目のID</param>
            /// <param name="context">BCコンテキスト</param>
            private void CheckCore(int parentItemId, int errorItemId, int itemId, BCMcaBusinessAnalysisCalculationItemMethodContext context)
            {
                BEMcaBusinessAnalysisCalculationItem item = null;
                // Ids not in the dictionary, and items with no entries, end this branch of the
                // search.
                if (!context.ItemDictionary.TryGetValue(itemId, out item)//キャッシュにIDが見つからない
                    || item.BusinessAnalysisItemEntryList == null)//要素がない
                {
                    return;
                }

                bool isLoop = false;

                // This hits when the entry points straight at the item being modified.
                if (itemId == parentItemId)
                {//検索ID == 起点ID
                    isLoop = true;
                }
                else
                {
                    foreach (var child in item.BusinessAnalysisItemEntryList)
                    {
                        // An ItemId of 0 means the entry does not use a calculation item.
                        if (child.ItemId == 0)
                        {//計算項目を利用していない要素はスルー
                            continue;
                        }
                        if (child.ItemId == parentItemId)
                        {
                            isLoop = true;
                            break;
                        }
                        // Depth-first descent that keeps the same errorItemId. For example, when
                        // modifying item 1 with an entry for item 2, where item 2 contains item 3
                        // and item 3 contains item 1, the calls run CheckCore(1,2,2), then
                        // CheckCore(1,2,3), and the error names item 2.
                        CheckCore(parentItemId, errorItemId, child.ItemId, context);
                    }
                }
                if (isLoop)
                {
                    BEMcaBusinessAnalysisCalculationItem errorItem = null;
                    // If the item to name is not in the dictionary, no error is recorded.
                    if (!context.ItemDictionary.TryGetValue(errorItemId, out errorItem))
                    {
                        return;
                    }
                    BEMcaBusinessAnalysisCalculationItem target = (BEMcaBusinessAnalysisCalculationItem)context.Target;
                    string message = string.Format("計算項目 '{0} {1}' は修正対象の計算項目 '{2} {3}' を計算項目要素に含んでいるため、指定できません。", errorItem.Code, errorItem.Name, target.Code, target.Name);
                    // Code "518" names the item that causes the cycle and the item being modified.
                    context.SetConstraintError("518", message);
                }
            }
        }

#endregion
        
        #region DBConstraints
        /// <summary>
        /// Database constraint names compared against ReferenceConstraintException.Constraint;
        /// Modify maps the two entry foreign keys for the account and the calculation item.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_McaBusinessAnalysisCalculationItem = "PK_McaBusinessAnalysisCalculationItem";
            public const string UK_McaBusinessAnalysisCalculationItem = "UK_McaBusinessAnalysisCalculationItem";
            public const string UK_McaBusinessAnalysisCalculationItemEntry_BusinessAnalysisItemId_LineNumber = "UK_McaBusinessAnalysisCalculationItemEntry_BusinessAnalysisItemId_LineNumber";
            public const string FK_McaBusinessAnalysisCalculationItemEntry_BusinessAnalysisItemId = "FK_McaBusinessAnalysisCalculationItemEntry_BusinessAnalysisItemId";
            public const string FK_McaBusinessAnalysisCalculationItemEntry_KmkId = "FK_McaBusinessAnalysisCalculationItemEntry_KmkId";
            public const string FK_McaBusinessAnalysisCalculationItemEntry_ItemId = "FK_McaBusinessAnalysisCalculationItemEntry_ItemId";
        }
        #endregion
    }
}
