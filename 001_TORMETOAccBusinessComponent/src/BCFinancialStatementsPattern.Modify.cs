/*
 * Validates and applies a change to one financial statements pattern: adding, changing or removing
 * an edit item within a layout, and changing header fields. Modify first rejects operation and
 * book types outside the listed values. It then builds a method context that holds the target, the
 * collation and a list of constraints, takes a named sync lock and runs the constraints. If they
 * pass, it renumbers the sibling edit rows that share the same layout and insert position, writes
 * through the data access factory, and rewrites the header if anything changed. ModifyHeader runs
 * a shorter constraint list and copies only the name and title set onto the stored header. It
 * turns the known reference and duplicate-key database errors into constraint errors returned in
 * the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    public partial class BCFinancialStatementsPattern : ContextBoundObject, IBCFinancialStatementsPatternInternal, IBCFinancialStatementsPattern
    {
        /// <summary>
        /// 雛形編集処理
        /// </summary>
        /// <param name="beFSHeader">編集対象雛形</param>
        /// <param name="beFSEditItem">編集する項目(編集した項目を反映したものを返す)</param>
        /// <param name="bookType">帳票タイプ</param>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = "BCFSP020900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEFinancialStatementsPattern> Modify(OperationType operationType, BEFinancialStatementsHeader beFSHeader, BEFinancialStatementsEditItem beFSEditItem, BookType bookType)
        {
            // This result object is handed to the method context below; from the CheckConstraints
            // call onward, the object used is whatever CheckConstraints returns.
            var result = new BusinessEntityResult<BEFinancialStatementsPattern> { Target = new BEFinancialStatementsPattern() };
            // Set whenever an insert, update or delete runs; the header is rewritten at the end
            // only when it is true.
            bool isUpdated = false;
            // Both switches only reject enum values outside the listed members, before any
            // database access; every listed member passes through with no other effect.
            switch(operationType){
                case OperationType.Add:break;
                case OperationType.Modify:break;
                case OperationType.Remove:break;
                default:throw new TormetoArgumentException(string.Format("operationType に不正な値 {0}が渡されました。",operationType));
            }
            switch (bookType)
            {
                case BookType.FinancialStatement:break;
                case BookType.MarginalBalanceStatement:break;
                case BookType.TrialBalance:break;
                default: throw new TormetoArgumentException(string.Format("bookType に不正な値 {0}が渡されました。", bookType));
            }
            // DB照合順を取得
            var bcResult = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);
            var collationType = bcResult.BusinessValue;
            var methodContext = new BCFinancialStatementsPatternMethodContext(result)
            {
                MethodCode = MethodCode_Modify,
                Target = beFSEditItem,
                CollationType = collationType,
            };
            // The null check comes after the context is built because the message uses
            // methodContext.MasterName; a null header throws instead of returning an error result.
            if (beFSHeader == null)
            {
                var message = ErrorMessageException.GetNotNullMessage(methodContext.MasterName);
                throw new TormetoBCException(message, EventLogEntryType.Warning);
            }

            // The constraints below are only registered here; none of them is evaluated until
            // CheckConstraints runs after the lock is taken.
            methodContext.TargetId = beFSHeader.Id;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("決算書編集情報")));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(beFSEditItem));
            methodContext.Constraints.Add(new ExceptionConstraintHeaderLocked());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beFSHeader)));
            methodContext.Constraints.Add(new ConstraintUpdateHeader(beFSHeader));
            // 科目パターンマスタのロック
            methodContext.Constraints.Add(new Acc.BusinessComponent.Constraints.ConstraintRefMasterLock(
                Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.CheckEntityType.KmkPattern,
                Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.MessageType.Edit));
            methodContext.Constraints.Add(new ExceptionConstraintLayoutIdExist(bookType));
            methodContext.Constraints.Add(new ExceptionConstraintEditExist(operationType));
            methodContext.Constraints.Add(new ExceptionConstraintExistEditOrderNumber());
            // This check is registered only for Modify; Add and Remove skip it.
            if (operationType == OperationType.Modify)
            {
                methodContext.Constraints.Add(new ExceptionConstraintNotChangeFsItemType());
            }
            methodContext.Constraints.Add(new ExceptionConstraintKmkCodeLength());
            methodContext.Constraints.Add(new ExceptionConstraint文字列桁数());
            methodContext.Constraints.Add(new ExceptionConstraintWrongLayoutBase(bookType));
            methodContext.Constraints.Add(new ExceptionConstraintDuplicativeEdit(operationType));
            methodContext.Constraints.Add(new ExceptionConstraintWrongMoneyDisplayMode());
            methodContext.Constraints.Add(new ExceptionConstraintAssembleNoItemName());
            methodContext.Constraints.Add(new ExceptionConstraintAssembleNoKmkRange());
            methodContext.Constraints.Add(new ExceptionConstraintAssembleDuplicativeKmkRange(operationType));
            // The lock is taken before CheckConstraints, so both the checks and every write that
            // follows happen after it is acquired.
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(methodContext.LockName);
            result = (BusinessEntityResult<BEFinancialStatementsPattern>)methodContext.CheckConstraints();
            // On a constraint error, the result is returned as it came back and no insert, update
            // or delete is made.
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            int affectedCount = 0;
            var modifiedEditItemList = new List<BEFinancialStatementsEditItem>();
            BEFinancialStatementsEdit modifiedEdit = null;
            var maxOrderNumber = 0;
            // The context's edit list is used only when it holds at least one row for the item's
            // layout; otherwise every edit for the header is reloaded, ordered by line.
            var EditList = methodContext.BEFinancialStatementsEditList;
            if (EditList == null || !EditList.Exists(edit=>edit.FinancialStatementsLayoutId == beFSEditItem.FinancialStatementsLayoutId))
            {
                // 帳票ID検索条件で再取得する
                EditList = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal()
                    .FindEdit_Internal(new BEFinancialStatementsLayoutAndEditCondition
                                       {
                                           FinancialStatementsHeaderId = beFSHeader.Id,
                                           FinancialStatementsHeaderIdOperator = WhereQueryOperator.Equal,
                                           OrderBy = BEFinancialStatementsLayoutAndEditCondition.OrderByType.Line,

                                       }).Target;
            }
            // Siblings are rows with the same layout ID whose insert position code compares equal
            // under the database collation. For example, with rows at position "A" in layout L
            // numbered 1, 2 and 3, only those three are renumbered below.
            var editListForThisLayout = EditList.FindAll(edit => edit.FinancialStatementsLayoutId == beFSEditItem.FinancialStatementsLayoutId
                                                                 && StringTool.Compare(edit.InsertPositionKmkCode, beFSEditItem.InsertPositionKmkCode,collationType) == 0);
            // Find returns null when no layout has this ID; that value is passed to the conversion
            // as it is.
            var layout = methodContext.FinancialStatementsLayoutList.Find(layout1 => layout1.Id == beFSEditItem.FinancialStatementsLayoutId);
            switch (operationType)
            {
                case OperationType.Add:
                    {
                        var beEdit = ConvertFSEditItemToFSEdit(beFSEditItem,layout);
                        // The Id is cleared before the insert, whatever value the caller sent.
                        beEdit.Id = 0;
                        // 固定項目の場合は順序の付け替えを行わない
                        if (IsFixOrderNumItemType(beEdit.EditItemType))
                        {
                            //DBへ格納する。
                            modifiedEdit = DAFactory.Instance.CreateDAFinancialStatementsPattern().InsertEdit(beEdit);
                            modifiedEditItemList.Add(ConvertEditToEditItem(modifiedEdit));
                            isUpdated = true;
                        }
                        else
                        {
                            // With siblings 1, 2 and 3 and a requested OrderNumber of 2, rows 2
                            // and 3 become 3 and 4 and are each updated, and the new row takes 2.
                            // Each shifted row is added to the returned list.
                            if (beFSEditItem.OrderNumber > 0)
                            {
                                editListForThisLayout.ForEach(updateTarget =>
                                {
                                    if (updateTarget.OrderNumber < beFSEditItem.OrderNumber) { return; }
                                    updateTarget.OrderNumber++;
                                    modifiedEdit = DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateEdit(updateTarget, out affectedCount);
                                    modifiedEditItemList.Add(ConvertEditToEditItem(modifiedEdit));
                                });
                                beEdit.OrderNumber = beFSEditItem.OrderNumber;    
                            }
                            else if (editListForThisLayout.Count > 0)
                            {
                                // With an OrderNumber of 0 or less, the new row goes after the
                                // highest sibling; for example, a maximum of 3 gives 4. With no
                                // siblings, the order number from the conversion is kept.
                                editListForThisLayout.ForEach(edit => maxOrderNumber = maxOrderNumber > edit.OrderNumber ? maxOrderNumber : edit.OrderNumber);
                                beEdit.OrderNumber = maxOrderNumber + 1;
                            }
                            //DBへ格納する。
                            modifiedEdit = DAFactory.Instance.CreateDAFinancialStatementsPattern().InsertEdit(beEdit);
                            // The new row is put at index 0, so it comes before any shifted
                            // siblings in the returned list.
                            modifiedEditItemList.Insert(0, ConvertEditToEditItem(modifiedEdit));
                            isUpdated = true;
                        }
                    }
                    break;
                case OperationType.Modify:
                    // The stored order number of the matching sibling overrides the one sent by
                    // the caller, so Modify never reorders rows.
                    var beEdit1 = ConvertFSEditItemToFSEdit(beFSEditItem,layout);
                    var currentEdit = editListForThisLayout.Find(item => item.Id == beFSEditItem.Id);
                    beEdit1.OrderNumber = currentEdit.OrderNumber;
                    modifiedEdit = DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateEdit(beEdit1, out affectedCount);
                    modifiedEditItemList.Add(ConvertEditToEditItem(modifiedEdit));
                    isUpdated = true;
                    break;
                case OperationType.Remove:
                    // The row to delete is looked up by Id among the siblings only. Fixed-order
                    // types are deleted directly, and the other rows keep their numbers.
                    var deleteEdit = editListForThisLayout.Find(edit => edit.Id == beFSEditItem.Id);
                    // 固定項目の場合は順序の付け替えを行わない
                    if (IsFixOrderNumItemType(deleteEdit.EditItemType))
                    {
                        affectedCount = DAFactory.Instance.CreateDAFinancialStatementsPattern().DeleteEdit(deleteEdit);
                        isUpdated = true;
                    }
                    else
                    {
                        // With siblings 1, 2, 3 and 4, removing 2 leaves row 1 untouched, deletes
                        // row 2, and moves rows 3 and 4 to 2 and 3. The deleted row is not
                        // returned, only the shifted ones. affectedCount keeps only the count from
                        // the last call.
                        editListForThisLayout.ForEach(updateTarget =>
                        {
                            if (updateTarget.OrderNumber < deleteEdit.OrderNumber) { return; }
                            if (updateTarget.Id == deleteEdit.Id)
                            {
                                affectedCount = DAFactory.Instance.CreateDAFinancialStatementsPattern().DeleteEdit(updateTarget);
                                isUpdated = true;
                                return;
                            }
                            updateTarget.OrderNumber--;
                            modifiedEdit = DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateEdit(updateTarget, out affectedCount);
                            modifiedEditItemList.Add(ConvertEditToEditItem(modifiedEdit));
                            isUpdated = true;
                        });
                    }
                    break;
            }
            // The context's Source is returned unless a write happened. In that case, the caller's
            // beFSHeader is written and the header returned by UpdateHeader replaces it.
            var header = (BEFinancialStatementsHeader)methodContext.Source;
            if (isUpdated)
            {
                var affectedCount1 = 0;
                header = DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateHeader(beFSHeader, out affectedCount1);
            }
            result.Target.Header = header;
            result.Target.Edit = modifiedEditItemList;
            // Base is cleared, so the result carries only the header and the edit items that were
            // inserted or shifted.
            result.Target.Base = null;
            return result;
        }

        /// <summary>
        /// 雛形ヘッダー項目編集・追加処理
        /// </summary>
        /// <param name="beFinancialStatementsHeader">更新内容</param>
        /// <returns>結果</returns>
        [MethodException(ExceptionVerbType.ChangeCode, ErrCode = "BCFSP021900")]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEFinancialStatementsHeader> ModifyHeader(BEFinancialStatementsHeader beFinancialStatementsHeader)
        {
            var result = new BusinessEntityResult<BEFinancialStatementsHeader>();
            var methodContext = new BCFinancialStatementsPatternMethodContext(result);
            // Unlike Modify, no sync lock is taken here; the context's Unlock is reached only on
            // the success path.
            methodContext.Target = beFinancialStatementsHeader;
            methodContext.MethodCode = MethodCode_ModifyHeader;

            methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("決算書ヘッダー")));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(beFinancialStatementsHeader));
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beFinancialStatementsHeader)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(methodContext.MasterName, beFinancialStatementsHeader)));

            // Failing constraints return before any field is copied or written.
            result = (BusinessEntityResult<BEFinancialStatementsHeader>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Only Name and TitleSetId are copied from the caller onto the stored header, so every
            // other field keeps its stored value.
            var headerItem = (BEFinancialStatementsHeader)methodContext.Source;
            headerItem.Name = beFinancialStatementsHeader.Name;
            headerItem.TitleSetId = beFinancialStatementsHeader.TitleSetId;
            try
            {
                int affectedCount = 0;
                result.Target = DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateHeader(headerItem, out affectedCount);
            }
            catch (ReferenceConstraintException ex)
            {
                ConstraintReferenceTo constraintReferenceTo = null;
                // Only the title set foreign key is mapped to constraint error "007"; any other
                // reference constraint is rethrown unchanged.
                switch (ex.Constraint)
                {
                    //参照制約 タイトルセットID
                    case "FK_FinancialStatementHeader_TitleSetId":
                        constraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2(methodContext.MasterName, beFinancialStatementsHeader, "タイトルセット"));
                        break;
                    default:
                        throw;
                }
                // This return and the one in the next catch leave through SetConstraintError
                // without reaching Unlock.
                return (BusinessEntityResult<BEFinancialStatementsHeader>)methodContext.SetConstraintError(constraintReferenceTo);
            }
            catch (DuplicateKeyConstraintException ex)
            {
                ConstraintUnique constraintUnique = null;
                // Only a duplicate header name is mapped to error "009"; any other unique
                // constraint is rethrown.
                switch (ex.Constraint)
                {
                    //名称の一意制約となるので名称の一意違反メッセージ
                    case "UK_FinancialStatementHeader_Name":
                        constraintUnique = new ConstraintUnique("009",
                                                                ErrorMessageConstraint.GetUniqueNameMessage(
                                                                    methodContext.MasterName, beFinancialStatementsHeader));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BEFinancialStatementsHeader>)methodContext.SetConstraintError(constraintUnique);
            }
            // Unlock runs only after UpdateHeader succeeds, just before the updated header is
            // returned.
            methodContext.Unlock();
            return result;
        }
    }
}
