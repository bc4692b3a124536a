/*
 * Handles cash flow patterns, which are made of a header, its layout rows and its edit entries.
 * Each public method builds a BCCashFlowPatternMethodContext, registers constraint objects, calls
 * CheckConstraints and returns at once when the status is Error; only then does it call the data
 * layer through DAFactory. Modify checks a single edit entry, and ModifyCore then inserts, updates
 * or deletes edit rows, renumbers the blank rows around the change and rewrites the header. The
 * constraints share state through the context (TargetId, Source, CashFlowEditList,
 * CashFlowLayoutList), so later constraints and ModifyCore depend on values loaded by earlier
 * ones. UpdateAnnual_Internal bulk-inserts headers, layouts and edits with title set ids remapped,
 * then moves each table's id generator to the highest id inserted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BaseFramework.DataAccess;

    /// <summary>
    /// キャッシュ・フローパターンを操作する業務コンポーネントの実装クラスです。
    /// </summary>
    [ExceptionContextAttribute("キャッシュ・フローパターン", "BCCFP", ServerLayerType.BusinessComponent)]
    [SessionContextAttribute(SessionMode.Required)]
    [LoggingContextAttribute()]
    public class BCCashFlowPattern : ContextBoundObject, IBCCashFlowPatternInternal, IBCCashFlowPattern
    {
        /// <summary>
        /// Info is the master name used in the messages of ConstraintExistForCashFlow and
        /// ConstraintUpdateForCashFlow, and ErrCode is the prefix of every method code below.
        /// </summary>
        internal const string Info = "キャッシュ・フローパターン";
        internal const string ErrCode = "BCCFP";

        /// <summary>
        /// ExpErrCode is appended after a method code in each MethodExceptionAttribute, so Modify's
        /// exception code is "BCCFP" + "020" + "900" = "BCCFP020900".
        /// </summary>
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Each method code is ErrCode plus the same three digits used in the matching method's
        /// MethodExceptionAttribute, and is assigned to methodContext.MethodCode.
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";
        private const string MethodCode_ModifyHeader = ErrCode + "021";
        private const string MethodCode_Find = ErrCode + "050";
        private const string MethodCode_Get = ErrCode + "060";
        private const string MethodCode_GetHeader = ErrCode + "062";
        private const string MethodCode_GetCount = ErrCode + "070";
        internal const string MethodCode_BatchErase_Internal = ErrCode + "701";
        internal const string MethodCode_Initialize_Internal = ErrCode + "703";
        private const string MethodCode_FindLayout = ErrCode + "904";
        private const string MethodCode_FindEdit_Internal = ErrCode + "905";
        internal const string MethodCode_UpdateAnnual_Internal = ErrCode + "951";

        /// <summary>
        /// キャッシュ・フロー編集情報を業務エンティティの内容で変更します。<br />
        /// 業務エンティティの内容でキャッシュ・フロー編集情報を登録、更新または削除します。
        /// </summary>
        /// <returns>編集結果を返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        public BusinessEntityResult<BECashFlowPattern> Modify(OperationType operationType, BECashFlowHeader beCfHeader, BECashFlowEdit beCfEdit)
        {
            // Only Insert, Modify and Delete are accepted; any other value throws before a context
            // is built or a lock is taken.
            switch (operationType)
            {
                case OperationType.Insert:
                case OperationType.Modify:
                case OperationType.Delete:
                    break;
                default:
                    throw new TormetoArgumentException("operationType に不正な値が渡されました。");
            }
            // The context is built around this result, but the value used after the checks is the
            // one CheckConstraints returns.
            BusinessEntityResult<BECashFlowPattern> result = new BusinessEntityResult<BECashFlowPattern>
            {
                Target = new BECashFlowPattern()
            };

            BCCashFlowPatternMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            // The edit entry is the context target, and every edit constraint reads it back
            // through context.Target.
            methodContext.Target = beCfEdit;
            methodContext.MethodCode = MethodCode_Modify;
            // These constraints depend on order: ExceptionConstraintCashFlowHeaderSpec sets
            // TargetId from the header id, and the lock, existence and update-time constraints
            // after it read that TargetId.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("キャッシュ・フロー編集情報")));
            // The header is not the context target, so it is handed to a dedicated constraint that
            // throws when it is null.
            methodContext.Constraints.Add(new ExceptionConstraintCashFlowHeaderNotNull(beCfHeader));
            methodContext.Constraints.Add(new ExceptionConstraintSpec(ErrorMessageException.GetSpecMessage("キャッシュ・フロー編集情報")));
            methodContext.Constraints.Add(new ExceptionConstraintCashFlowHeaderSpec(beCfHeader));
            // Requires that the caller already holds the exclusive record named "CashFlowPattern"
            // for this header id.
            methodContext.Constraints.Add(new ExceptionConstraintCashFlowPatternLocked());
            // Loads the stored header into context.Source, or records error 003 with the header
            // name.
            methodContext.Constraints.Add(new ConstraintExistForCashFlow(beCfHeader));
            // Rejects the call with error 004 when the caller's header update time differs from
            // the stored one by more than 50 ms.
            methodContext.Constraints.Add(new ConstraintUpdateForCashFlow(beCfHeader));
            // The existence check applies only to Modify and Delete, because both look up the
            // stored entry by id later.
            if (operationType == OperationType.Modify || operationType == OperationType.Delete) 
            {
                methodContext.Constraints.Add(new ExceptionConstraintCashFlowEditExist());
            }
            // Runs for all three operations; it loads CashFlowLayoutList, which ModifyCore later
            // searches for the parent layout.
            methodContext.Constraints.Add(new ExceptionConstraintCashFlowLayoutIDExist());
            if (operationType == OperationType.Insert) 
            {
                // Insert only: a second renamed-item entry for the same layout is refused.
                methodContext.Constraints.Add(new ExceptionConstraintDuplicativeEditItem());
            }
            if (operationType == OperationType.Modify) 
            {
                // The edit type can never change on Modify; switching between a renamed item and a
                // blank row is refused.
                methodContext.Constraints.Add(new ExceptionConstraintNotChangeEditItemType());
            }
            // A renamed item is only accepted on FixedValueRow, Account and Title layouts.
            methodContext.Constraints.Add(new ExceptionConstraintNotChangeEditItemTypeName());
            // A renamed item needs a non-empty item name.
            methodContext.Constraints.Add(new ExceptionConstraintUndesignatedName());

            // 排他処理
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(methodContext.LockName);

            // 制約チェック
            result = (BusinessEntityResult<BECashFlowPattern>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The database collation is fetched so that ModifyCore matches insert-position codes
            // with the database's string comparison rules.
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

            // ModifyCore also fills result.Target, including Header; the returned header is
            // assigned again here.
            BECashFlowHeader beHeader = ModifyCore(operationType, beCfHeader, beCfEdit, result, methodContext, collationType);
            result.Target.Header = beHeader;
            return result;
        }

        /// <summary>
        /// Writes the change for one edit entry. It works on the list of sibling rows that share
        /// the request's layout and insert-position code, and collects every row written into
        /// modifiedEditItemList. The header is rewritten only when something was written.
        /// </summary>
        private BECashFlowHeader ModifyCore(OperationType operationType, BECashFlowHeader beCfHeader, BECashFlowEdit beCfEdit, BusinessEntityResult<BECashFlowPattern> result, BCCashFlowPatternMethodContext methodContext, DatabaseCollationType collationType)
        {
            bool isUpdated = false;
            int affectedCount = 0;
            // Rows written by this call are collected here and returned as result.Target.Edit; a
            // deleted row is not added.
            List<BECashFlowEdit> modifiedEditItemList = new List<BECashFlowEdit>();
            BECashFlowEdit modifiedEdit = null;

            // The constraints normally fill this list through RetrieveEditList
            // (ExceptionConstraintDuplicativeEditItem does so on every Insert). The list is
            // queried again when it is missing or holds nothing for the request's layout.
            List<BECashFlowEdit> contextEditList = methodContext.CashFlowEditList;
            // Constraintメソッド内でCashFlowEditListをBPメモリにフェッチしていなければ再取得
            if (contextEditList == null ||
                !contextEditList.Exists(edit => edit.CashFlowLayoutId == beCfEdit.CashFlowLayoutId))
            {
                BECashFlowLayoutAndEditCondition beCondition = new BECashFlowLayoutAndEditCondition();
                BusinessEntityResult<List<BECashFlowEdit>> editResult = null;

                beCondition.CashFlowHeaderId = beCfHeader.Id;
                beCondition.CashFlowHeaderIdOperator = WhereQueryOperator.Equal;
                // Ordered by order number, so sibling rows come back in display order.
                beCondition.OrderBy = BECashFlowLayoutAndEditCondition.OrderByType.Order;

                // The internal interface's FindEdit_Internal runs SelectEdit directly, with no
                // constraint checks.
                editResult = BCFactory.Instance.CreateBCCashFlowPatternInternal().FindEdit_Internal(beCondition);
                contextEditList = editResult.Target;
            }

            // Only rows of the same layout whose InsertPositionCode compares equal under the
            // database collation are siblings; renumbering below never touches rows with another
            // position code.
            List<BECashFlowEdit> items = contextEditList.FindAll(edit => edit.CashFlowLayoutId == beCfEdit.CashFlowLayoutId
                                                                      && StringTool.Compare(edit.InsertPositionCode, beCfEdit.InsertPositionCode, collationType) == 0);

            // ExceptionConstraintCashFlowLayoutIDExist has already confirmed that this layout
            // exists for the header.
            BECashFlowLayout layout = methodContext.CashFlowLayoutList.Find(layout1 => layout1.Id == beCfEdit.CashFlowLayoutId);
            if (operationType == OperationType.Insert)
            {
                // The insert target is built fresh from the layout, so the header id comes from
                // the layout and not from the request.
                BECashFlowEdit insertTarget = ConvertCFEditItemToCFEdit(beCfEdit, layout);
                if (insertTarget.EditItemType == CfEditItemType.Item)
                {
                    // 名称変更追加
                    insertTarget.Id = 0;
                    modifiedEdit = DAFactory.Instance.CreateDACashFlowPattern().InsertEdit(insertTarget);
                    modifiedEditItemList.Add(modifiedEdit);
                    isUpdated = true;
                }
                else if (insertTarget.EditItemType == CfEditItemType.Blank)
                {
                    // 追加位置の指定が存在する場合、指定の順序より後の項目をシフトさせた後、項目追加
                    if (beCfEdit.OrderNumber > 0)
                    {
                        items.ForEach(updateTarget =>
                        {
                            // Rows placed before the insert position keep their numbers.
                            if (updateTarget.OrderNumber < beCfEdit.OrderNumber)
                            {
                                return;
                            }
                            updateTarget.OrderNumber++;
                            modifiedEdit = DAFactory.Instance.CreateDACashFlowPattern().UpdateEdit(updateTarget, out affectedCount);
                            modifiedEditItemList.Add(modifiedEdit);
                        });

                        // 追加位置の指定が一致するデータのOrderNumberをセット
                        insertTarget.OrderNumber = beCfEdit.OrderNumber;
                    }
                    // 追加位置の指定がない場合、該当レイアウトの編集情報の中の最終順序の次に登録
                    else if (items.Count > 0)
                    {
                        // Example: siblings numbered 1 to 3 give the new row 4. With no siblings
                        // and no position given, the row keeps the 1 that
                        // ConvertCFEditItemToCFEdit sets for blank rows.
                        int maxOrderNumber = 0;
                        items.ForEach(edit => maxOrderNumber = (maxOrderNumber > edit.OrderNumber ? maxOrderNumber : edit.OrderNumber));
                        insertTarget.OrderNumber = maxOrderNumber + 1;
                    }

                    modifiedEdit = DAFactory.Instance.CreateDACashFlowPattern().InsertEdit(insertTarget);
                    // The inserted row goes to the front of the returned list, ahead of any
                    // shifted rows.
                    modifiedEditItemList.Insert(0, modifiedEdit);
                    isUpdated = true;
                }
            }
            else if (operationType == OperationType.Modify)
            {
                // Converting resets OrderNumber to 1 for a blank row or 0 for an item, so the
                // stored number is copied back on the next lines.
                BECashFlowEdit convertEdit = ConvertCFEditItemToCFEdit(beCfEdit, layout);
                // The entry is found here because ExceptionConstraintCashFlowEditExist has already
                // confirmed the id exists for Modify.
                BECashFlowEdit mirroringEdit = items.Find(item => item.Id == beCfEdit.Id);
                // ソート順は登録済みの編集情報を踏襲する。
                convertEdit.OrderNumber = mirroringEdit.OrderNumber;

                // UpdateEdit writes the converted entity, so the name, and for an InputFreeRow
                // blank row the position code, come from the request.
                modifiedEdit = DAFactory.Instance.CreateDACashFlowPattern().UpdateEdit(convertEdit, out affectedCount);
                modifiedEditItemList.Add(modifiedEdit);
                isUpdated = true;
            }
            else if (operationType == OperationType.Delete)
            {
                // The row to delete is taken from the stored sibling list, so its stored type and
                // order number decide the branch, not the request's values.
                BECashFlowEdit deleteEdit = items.Find(target => target.Id == beCfEdit.Id);
                if (deleteEdit.EditItemType == CfEditItemType.Item)
                {
                    // 名称変更削除
                    //    検索結果の編集情報リストから変更対象のIDのみ削除
                    affectedCount = DAFactory.Instance.CreateDACashFlowPattern().DeleteEdit(deleteEdit);
                    isUpdated = true;
                }
                else if (deleteEdit.EditItemType == CfEditItemType.Blank)
                {
                    // 空行削除
                    // 編集項目のOrderNumberが1～Nに連続しているため、削除対象より後の編集項目のOrderNumber全てを-1して登録
                    items.ForEach(updateTarget =>
                    {
                        if (updateTarget.OrderNumber < deleteEdit.OrderNumber)
                        {
                            return;
                        }

                        // The deleted row has the same order number as itself, so it passes the
                        // check above and is matched here by id.
                        if (updateTarget.Id == deleteEdit.Id)
                        {
                            affectedCount = DAFactory.Instance.CreateDACashFlowPattern().DeleteEdit(updateTarget);
                            isUpdated = true;
                            return;
                        }

                        updateTarget.OrderNumber--;
                        modifiedEdit = DAFactory.Instance.CreateDACashFlowPattern().UpdateEdit(updateTarget, out affectedCount);
                        modifiedEditItemList.Add(modifiedEdit);
                        isUpdated = true;
                    });
                }
            }

            // context.Source is the stored header that ConstraintExistForCashFlow loaded; it is
            // returned unchanged when nothing was written.
            BECashFlowHeader beCashFlowHeader = (BECashFlowHeader)methodContext.Source;
            if (isUpdated)
            {
                // The caller's header, not the stored copy, is written back.
                beCashFlowHeader = UpdateHeader(beCfHeader, beCashFlowHeader);
            }
            result.Target.Header = beCashFlowHeader;
            result.Target.Edit = modifiedEditItemList;
            // Base is not computed by this method and is cleared.
            result.Target.Base = null;

            return beCashFlowHeader;
        }

       /// <summary>
       /// The second argument is replaced by the header returned from the data layer's
       /// UpdateHeader, which writes beCfHeader.
       /// </summary>
       private static BECashFlowHeader UpdateHeader(BECashFlowHeader beCfHeader, BECashFlowHeader beHeader)
        {
            int affectedCount;
            beHeader = DAFactory.Instance.CreateDACashFlowPattern().UpdateHeader(beCfHeader, out affectedCount);
            return beHeader;
        }

        /// <summary>
        /// Builds a new edit entity from the request and its parent layout, starting with an empty
        /// name, order 0 and an empty position code.
        /// </summary>
        private BECashFlowEdit ConvertCFEditItemToCFEdit(BECashFlowEdit editItem, BECashFlowLayout parentLayout)
        {
            // The position code is kept only for blank rows of an InputFreeRow layout; blank rows
            // of other layouts are stored with an empty code.
            bool isInputBlankLine = parentLayout.DisplayItemType == FundsDisplayItemType.InputFreeRow;
            BECashFlowEdit convert = new BECashFlowEdit()
            {
                CashFlowLayoutId = parentLayout.Id,
                CashFlowHeaderId = parentLayout.CashFlowHeaderId,
                Id = editItem.Id,
                EditItemType = editItem.EditItemType,
                ItemName = string.Empty,
                OrderNumber = 0,
                InsertPositionCode = string.Empty,
            };

            switch (editItem.EditItemType)
            {
                case CfEditItemType.Blank:
                    // A blank row defaults to order 1, which ModifyCore replaces whenever it
                    // shifts rows, appends or keeps a stored number.
                    convert.OrderNumber = 1;
                    convert.ItemName = editItem.ItemName;
                    if (isInputBlankLine)
                    {
                        convert.InsertPositionCode = editItem.InsertPositionCode;
                    }
                    break;

                case CfEditItemType.Item:
                    convert.ItemName = editItem.ItemName;
                    break;
                // Any other edit type keeps the empty name and order 0.
                default:
                    break;
            }

            return convert;
        }

        /// <summary>
        /// キャッシュ・フローパターンヘッダー情報を業務エンティティの内容で変更します。<br />
        /// ヘッダー情報で指定されたキャッシュ・フローヘッダーを取得し、
        /// 更新しようとするのに十分な情報が含まれているかを検証します。
        /// 業務エンティティに保持する情報に不備がなければ、キャッシュ・フローパターンヘッダーを更新します。
        /// </summary>
        /// <returns>更新結果を返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = ErrCode + "021" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        public BusinessEntityResult<BECashFlowHeader> ModifyHeader(BECashFlowHeader beCashFlowHeader)
        {
            // Updates only the header's Name and TitleSetId, copying them onto the stored header
            // loaded by ConstraintExist and sending that entity to UpdateHeader.
            BusinessEntityResult<BECashFlowHeader> result = new BusinessEntityResult<BECashFlowHeader>();

            BCCashFlowPatternMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.Target = beCashFlowHeader;
            methodContext.MethodCode = MethodCode_ModifyHeader;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("キャッシュ・フローヘッダー")));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(beCashFlowHeader, "キャッシュ・フローヘッダー"));
            // ConstraintBeginLock comes before the existence and update-time checks.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // The argument true passes the caller's header to the existence check, and it loads
            // the stored header into context.Source, which is read after the checks.
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beCashFlowHeader)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(methodContext.MasterName, beCashFlowHeader)));

            // 制約チェック
            result = (BusinessEntityResult<BECashFlowHeader>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            BECashFlowHeader target = (BECashFlowHeader)methodContext.Source;
            // Only these two fields are taken from the caller; all other stored values are written
            // back as loaded.
            target.Name = beCashFlowHeader.Name;
            target.TitleSetId = beCashFlowHeader.TitleSetId;

            // キャッシュ・フローパターンヘッダー編集処理
            try
            {
                DACashFlowPattern DA = DAFactory.Instance.CreateDACashFlowPattern();

                int affectedCount = 0;
                result.Target = DA.UpdateHeader(target, out affectedCount);
            }
            catch (DuplicateKeyConstraintException exc)
            {
                ConstraintUnique resultConstraintUnique = null;
                switch (exc.Constraint)
                {
                    case DbConstraints.UK_CashFlowPattern_Name:
                        resultConstraintUnique = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(methodContext.MasterName, beCashFlowHeader.Name));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BECashFlowHeader>)methodContext.SetConstraintError(resultConstraintUnique);
            }
            catch (ReferenceConstraintException refExc)
            {
                ConstraintReferenceTo resultConstraintReferenceTo = null;
                switch (refExc.Constraint)
                {
                    case DbConstraints.FK_CashFlowHeader_TitleSetId:
                        resultConstraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, "タイトルセット"));
                        break;
                    default:
                        throw;
                }

                return (BusinessEntityResult<BECashFlowHeader>)methodContext.SetConstraintError(resultConstraintReferenceTo);
            }

            methodContext.Unlock();
            
            return result;
        }

        /// <summary>
        /// キャッシュ・フローパターン種別情報を検索し、検索結果リストを返します。<br />
        /// 引数で指定された検索条件クラスの値を用いて検索します。
        /// </summary>
        /// <returns>キャッシュ・フローパターン種別リストを格納した返却クラスを返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + "050" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BECashFlowHeader>> Find(BECashFlowPatternCondition beCondition)
        {
            // Checks the search condition with ExceptionConstraintConditionSpec, then returns the
            // matching headers from SelectHeader.
            BusinessEntityResult<List<BECashFlowHeader>> result = new BusinessEntityResult<List<BECashFlowHeader>>();

            BCMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約チェック
            result = (BusinessEntityResult<List<BECashFlowHeader>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.Target = DAFactory.Instance.CreateDACashFlowPattern().SelectHeader(beCondition);
            return result;
        }

        /// <summary>
        /// キャッシュ・フローパターンレイアウト情報を指定したキャッシュ・フロー種別IDから検索し、
        /// キャッシュ・フローパターンレイアウト情報の情報を含む業務エンティティ、ロックフラグを返します。
        /// </summary>
        /// <param name="headerId">キャッシュ・フローパターンヘッダー情報</param>
        /// <param name="forUpdate">更新時の取得ならtrue</param>
        /// <returns>キャッシュ・フローパターンレイアウト情報、ロックフラグを返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = ErrCode + "060" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BECashFlowPattern> Get(int headerId, bool forUpdate)
        {
            // Loads the header together with its layouts, edits and the calculated pattern, and
            // can also take the lock for an update.
            BusinessEntityWithLockResult<BECashFlowPattern> result = new BusinessEntityWithLockResult<BECashFlowPattern>();

            BCCashFlowPatternMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.TargetId = headerId;
            methodContext.MethodCode = MethodCode_Get;

            // With forUpdate true the lock is requested before the existence check, and the lock
            // information is returned in ExclusiveRecord.
            if (forUpdate == true)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            // The argument false makes the check work from TargetId alone; on success the stored
            // header is in context.Source.
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(methodContext.MasterName)));

            // 制約チェック
            result = (BusinessEntityWithLockResult<BECashFlowPattern>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            BECashFlowHeader beHeader = (BECashFlowHeader)methodContext.Source;
            BECashFlowLayoutAndEditCondition beCondition = new BECashFlowLayoutAndEditCondition();
            beCondition.CashFlowHeaderId = beHeader.Id;
            // FindLayout is called on a new instance, so the layout search runs its own condition
            // check.
            BCCashFlowPattern bePattern = new BCCashFlowPattern();
            //  キャッシュフローパターン:キャッシュフローパターンレイアウトを呼び出し
            BusinessEntityResult<List<BECashFlowLayout>> layoutResult = bePattern.FindLayout(beCondition);
            //  キャッシュフローパターン:キャッシュフローパターン編集情報を呼び出し
            BusinessEntityResult<List<BECashFlowEdit>> editResult = BCFactory.Instance.CreateBCCashFlowPatternInternal().FindEdit_Internal(beCondition);

            // キャッシュフロー項目データ取得
            BusinessEntityResult<List<BECashFlowItem>> cashFlowItemResult = BCFactory.Instance.CreateBCCashFlowItem().Find(null);

            //  キャッシュフロー計算
            BECashFlowCalcCondition beCashFlowCalc = new BECashFlowCalcCondition()
            {
                Header = beHeader,
                LayoutList = layoutResult.Target,
                EditList = editResult.Target,
                ItemList = cashFlowItemResult.Target,
                MargeWithEdit = false,
            };

            // ExecuteCfPattern writes its output into result.
            CashFlowCalculator.ExecuteCfPattern(result, beCashFlowCalc);

            // The lock information from the constraint checks is copied so the caller holds it for
            // a later update.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }
        
        /// <summary>
        /// キャッシュ・フロー種別ヘッダー情報を指定したキャッシュ・フロー種別IDから検索し、
        /// キャッシュ・フロー種別ヘッダー情報を取得し、業務エンティティを返します。
        /// </summary> 
        /// <param name="headerId">キャッシュ・フロー種別ID</param>
        /// <param name="forUpdate">更新時の取得ならtrue</param>
        /// <returns>キャッシュ・フロー種別ヘッダー情報を返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = ErrCode + "062" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BECashFlowHeader> GetHeader(int headerId, bool forUpdate)
        {
            // Same steps as Get without the layout, edit and calculation work: it returns the
            // stored header and its lock information.
            BusinessEntityWithLockResult<BECashFlowHeader> result = new BusinessEntityWithLockResult<BECashFlowHeader>();

            BCCashFlowPatternMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.TargetId = headerId;
            methodContext.MethodCode = MethodCode_GetHeader;

            if (forUpdate == true)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(methodContext.MasterName)));

            // 制約チェック
            result = (BusinessEntityWithLockResult<BECashFlowHeader>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            result.Target = (BECashFlowHeader)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// 指定された条件で該当するキャッシュ・フローパターン種別の件数を取得します。<br />
        /// 引数で指定された検索条件クラスの値を用いて件数を検索します。
        /// </summary>
        /// <returns>キャッシュ・フローパターン種別の件数を格納した返却クラスを返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + "070" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        public BusinessIntResult GetCount(BECashFlowPatternCondition beCondition)
        {
            // Checks the condition like Find and returns the count from SelectCount.
            BusinessIntResult result = new BusinessIntResult();
            BCMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_GetCount;
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約チェック
            result = (BusinessIntResult)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.BusinessValue = DAFactory.Instance.CreateDACashFlowPattern().SelectCount(beCondition);
            return result;
        }

        #region IBCCashFlowPatternInternal メンバ

        /// <summary>
        /// キャッシュ・フローパターンヘッダー、レイアウト、編集情報を削除します。
        /// </summary> 
        /// <returns>削除の結果を返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Erase, ErrCode = ErrCode + "701" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        BusinessResult IBCCashFlowPatternInternal.BatchErase_Internal()
        {
            // Deletes all headers, layouts and edits with one BatchErase call; no constraints are
            // checked.
            BusinessResult result = new BusinessResult();
            BCCashFlowPatternMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.MethodCode = MethodCode_BatchErase_Internal;

            try
            {
                // キャッシュ・フローパターンヘッダー・レイアウト・編集情報削除
                DAFactory.Instance.CreateDACashFlowPattern().BatchErase();
            }
            catch (ReferenceConstraintException)
            {
                // 参照違反は設定前に削除しているので原則スローしない
                throw;
            }
            return result;
        }

        /// <summary>
        /// キャッシュ・フローパターンヘッダー情報を業務エンティティの内容で変更します。
        /// </summary>
        /// <returns>編集結果を返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = ErrCode + "703" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        BusinessEntityResult<BECashFlowHeader> IBCCashFlowPatternInternal.Initialize_Internal(BECashFlowHeader beCashFlowHeader)
        {
            // Replaces a header's layouts and edits with those loaded from a data file, then
            // records the header's new Pattern and Version.
            BusinessEntityResult<BECashFlowHeader> result = new BusinessEntityResult<BECashFlowHeader>();

            BCCashFlowPatternMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.Target = beCashFlowHeader;
            methodContext.MethodCode = MethodCode_Initialize_Internal;
            methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("キャッシュ・フローヘッダー")));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(beCashFlowHeader, "キャッシュ・フローヘッダー"));
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beCashFlowHeader)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(methodContext.MasterName, beCashFlowHeader)));
            // Requires the data file that is later read from methodContext.DataFilePath.
            methodContext.Constraints.Add(new ExceptionConstraintCfDataFileExist());

            // 排他処理
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(methodContext.LockName);

            // 制約チェック
            result = (BusinessEntityResult<BECashFlowHeader>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            try
            {
                // Edits are deleted before layouts, and both only for this header, before the
                // script inserts new layouts.
                DAFactory.Instance.CreateDACashFlowPattern().DeleteHeadersEdit(beCashFlowHeader.Id);
                DAFactory.Instance.CreateDACashFlowPattern().DeleteHeadersLayout(beCashFlowHeader.Id);

                // The script runs with new ids generated; the layout table is its target, and
                // CashFlowHeader and CashFlowLayout are listed as referenced tables.
                BEDatabaseScriptCondition condition = new BEDatabaseScriptCondition
                {
                    AutoNewId = true,
                    RefTargetTables = new Dictionary<string, int>() { { "CashFlowHeader", 0 }, { "CashFlowLayout", 0 } },
                    TargetTable = "CashFlowLayout",
                };
                BusinessIntResult executeScriptResult = BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(methodContext.DataFilePath, condition);

                // A script failure is passed back as InnerResult, and the header is not changed.
                if (executeScriptResult.Status == BusinessStatus.Error)
                {
                    result.InnerResult = executeScriptResult;
                    return result;
                }

                BECashFlowLayoutAndEditCondition beCondition = new BECashFlowLayoutAndEditCondition();
                beCondition.CashFlowHeaderId = beCashFlowHeader.Id;
                beCondition.CashFlowHeaderIdOperator = WhereQueryOperator.Equal;
                FindLayout(beCondition);

                // The stored header from the existence check gets only Pattern and Version from
                // the caller before ChangePattern writes it.
                BECashFlowHeader beHeader = methodContext.Source as BECashFlowHeader;
                beHeader.Pattern = beCashFlowHeader.Pattern;
                beHeader.Version = beCashFlowHeader.Version;

                int affectedCount = 0;
                result.Target = DAFactory.Instance.CreateDACashFlowPattern().ChangePattern(beHeader, out affectedCount);

            }
            catch (DuplicateKeyConstraintException exc)
            {
                ConstraintUnique resultConstraintUnique = null;
                switch (exc.Constraint)
                {
                    case DbConstraints.UK_CashFlowPattern_Name:
                        resultConstraintUnique = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(methodContext.MasterName, beCashFlowHeader.Name));
                        break;
                    default:
                        throw;
                }
                return (BusinessEntityResult<BECashFlowHeader>)methodContext.SetConstraintError(resultConstraintUnique);
            }
            methodContext.Unlock();
            
            return result;
        }

        #endregion

        #region IBCCashFlowPattern メンバ

        /// <summary>
        /// キャッシュ・フローパターンレイアウト情報を検索し、検索結果リストを返します。<br />
        /// 引数で指定された検索条件クラスの値を用いて検索します。
        /// </summary>
        /// <returns>キャッシュ・フローパターンレイアウトリストを格納した返却クラスを返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + "904" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BECashFlowLayout>> FindLayout(BECashFlowLayoutAndEditCondition beCondition)
        {
            // Checks the condition with ExceptionConstraintConditionSpec and returns the layouts
            // from SelectLayout.
            BusinessEntityResult<List<BECashFlowLayout>> result = new BusinessEntityResult<List<BECashFlowLayout>>();

            BCMethodContext methodContext = new BCCashFlowPatternMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindLayout;
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 制約チェック
            result = (BusinessEntityResult<List<BECashFlowLayout>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.Target = DAFactory.Instance.CreateDACashFlowPattern().SelectLayout(beCondition);
            return result;
        }

        /// <summary>
        /// キャッシュ・フローパターン編集情報を検索し、業務エンティティを返します。
        /// </summary>
        /// <returns>キャッシュ・フローパターン編集情報を格納したリストを返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + "905" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        BusinessEntityResult<List<BECashFlowEdit>> IBCCashFlowPatternInternal.FindEdit_Internal(BECashFlowLayoutAndEditCondition beCondition)
        {
            // Builds no context and checks no constraints; the condition goes straight to
            // SelectEdit.
            BusinessEntityResult<List<BECashFlowEdit>> result = new BusinessEntityResult<List<BECashFlowEdit>>();
            result.Target = DAFactory.Instance.CreateDACashFlowPattern().SelectEdit(beCondition);
            return result;
        }

        /// <summary>
        /// キャッシュ・フローパターン情報引数から更新します。
        /// </summary>
        /// <returns>更新結果を返します。</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = ErrCode + "951" + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        BusinessResult IBCCashFlowPatternInternal.UpdateAnnual_Internal(
            List<BECashFlowHeader> beHeaderList,
            List<BECashFlowLayout> beLayoutList,
            List<BECashFlowEdit> beEditList,
            List<BETitleSet> beOldTitleSetList,
            List<BETitleSet> beNewTitleSetList)
        {
            // Bulk-loads pattern data into the current database. Title set ids are remapped from
            // the old title sets to the new ones by name, the rows are inserted, and the id
            // generators are then moved.
            BusinessResult businessResult = new BusinessResult();
            BPContext bpContext = CallContextAccessor.GetBPContext();
            BCCashFlowPatternMethodContext methodContext = new BCCashFlowPatternMethodContext(businessResult);
            methodContext.MethodCode = MethodCode_UpdateAnnual_Internal;

            // データベース照合順序の取得
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(bpContext.DatabaseName).BusinessValue;

            try
            {
                // タイトルセットIDのディクショナリ作成
                var titleSetIdPairOldNew = CreateOldNewTitleSetIdDictionary(beOldTitleSetList, beNewTitleSetList, collationType);

                //タイトルセットIDの差し替え
                UpdateTitleSetId(beHeaderList, titleSetIdPairOldNew);

                var DA = DAFactory.Instance.CreateDACashFlowPattern();
                int affectedCount = 0;
                // Headers are inserted first, then layouts, then edits, each list in one batch
                // call.
                DA.BatchInsertHeader(beHeaderList, out affectedCount);
                DA.BatchInsertLayout(beLayoutList, out affectedCount);
                DA.BatchInsertEdit(beEditList, out affectedCount);

                // キャッシュフローパターンヘッダ採番構造の現在値の更新
                var TABLE_NAME = "CashFlowHeader";
                // 現在値をいったんリセットしてから、登録したIDの最大値を現在値とする。
                new DAIdGenerator().ResetInCurrentSession(TABLE_NAME);
                if (beHeaderList.Any())
                {
                    var newIdValue = beHeaderList.Max(item => item.Id);
                    new DAIdGenerator().NewInCurrentSession(TABLE_NAME, newIdValue);
                }

                // キャッシュフローパターンレイアウト採番構造の現在値の更新
                TABLE_NAME = "CashFlowLayout";
                // Same reset-then-max step for layouts.
                new DAIdGenerator().ResetInCurrentSession(TABLE_NAME);
                if (beLayoutList.Any())
                {
                    var newIdValue = beLayoutList.Max(item => item.Id);
                    new DAIdGenerator().NewInCurrentSession(TABLE_NAME, newIdValue);
                }

                // キャッシュフローパターン編集情報採番構造の現在値の更新
                TABLE_NAME = "CashFlowEdit";
                // Same reset-then-max step for edits.
                new DAIdGenerator().ResetInCurrentSession(TABLE_NAME);
                if (beEditList.Any())
                {
                    var newIdValue = beEditList.Max(item => item.Id);
                    new DAIdGenerator().NewInCurrentSession(TABLE_NAME, newIdValue);
                }
            }
            catch (ReferenceConstraintException refExc)
            {
                ConstraintReferenceTo resultConstraintReferenceTo = null;
                switch (refExc.Constraint)
                {
                    case DbConstraints.FK_CashFlowHeader_TitleSetId:
                        resultConstraintReferenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, "タイトルセット"));
                        break;
                    default:
                        throw;
                }

                // The context was built on a plain BusinessResult, and the error result is returned
                // as that type.
                return (BusinessResult)methodContext.SetConstraintError(resultConstraintReferenceTo);
            }

            return businessResult;
        }
     
        #endregion

        /// <summary>
        /// キャッシュ・フローパターンの新旧タイトルセットIDのディクショナリ作成
        /// </summary>
        /// <param name="beOldTitleSetList">旧構造キャッシュ・フロータイトルセットデータリスト</param>
        /// <param name="beNewTitleSetList">新構造キャッシュ・フロータイトルセットデータリスト</param>
        /// <param name="collationType">データベース照合順序</param>
        /// <returns>
        /// key :キャッシュ・フローパターン新旧タイトルセットデータの旧ID
        /// value :キャッシュ・フローパターン新旧タイトルセットデータの新ID
        /// </returns>
        private Dictionary<int, int> CreateOldNewTitleSetIdDictionary(List<BETitleSet> beOldTitleSetList, List<BETitleSet> beNewTitleSetList, DatabaseCollationType collationType)
        {
            // Maps each old cash flow title set id to the id of the new cash flow title set that
            // has an equal name under the database collation; old sets with no match are left out.
            var titleSetIdPairOldNew = new Dictionary<int, int>();

            // Both lists are filtered to the CashFlow book type, so title sets of other books are
            // never paired.
            var oldTitleSets = beOldTitleSetList.Where(o => o.BookType == BookType.CashFlow);
            var newTitleSets = beNewTitleSetList.Where(n => n.BookType == BookType.CashFlow);
            
            // Old ids must be unique, because Dictionary.Add throws ArgumentException on a
            // repeated key.
            foreach (var old in oldTitleSets)
            {
                // When several new sets have equal names, the first in list order is used.
                var pair = newTitleSets.FirstOrDefault(newTarget => StringTool.Equals(newTarget.Name, old.Name, collationType));
                if (pair != null)
                {
                    titleSetIdPairOldNew.Add(old.Id, pair.Id);
                }
            }

            return titleSetIdPairOldNew;
        }

        /// <summary>
        /// キャッシュ・フローパターンヘッダテーブルのタイトルセットIDのSwitch
        /// </summary>
        /// <param name="beHeaderList">キャッシュ・フローパターンヘッダ</param>
        /// <param name="titleSetIdPairOldNew">タイトルセットID新旧データディクショナリ</param>
        private void UpdateTitleSetId(List<BECashFlowHeader> beHeaderList, Dictionary<int, int> titleSetIdPairOldNew)
        {
            // Changes the header entities in place; example: with pair 4 to 9, a header with
            // TitleSetId 4 gets 9.
            beHeaderList.ForEach(header =>
            {
                // A title set with no pair keeps its id; if the new area lacks it, the insert
                // reports constraint error 007.
                int titleSetId;
                if (titleSetIdPairOldNew.TryGetValue(header.TitleSetId, out titleSetId))
                {
                    header.TitleSetId = titleSetId;
                }
            });
        }

        /// <summary>  キャッシュ・フロー情報のヘッダー情報の存在チェック制約クラスです。
        /// </summary>
        /// <remarks>
        ///  IBusinessConstraintを継承します。<br/>
        ///  キャッシュ・フロー情報のヘッダー情報の存在チェックを行います。<br/>
        /// </remarks>
        private sealed class ExceptionConstraintCashFlowHeaderNotNull : IBusinessConstraint
        {
            /// <summary> エラーメッセージ
            /// </summary>
            private string m_ErrorMessage = ErrorMessageException.GetNotNullMessage("キャッシュ・フローヘッダー");

            /// <summary>
            ///  コンストラクタです。
            /// </summary>
            /// <param name="beCashFlowHeader">キャッシュ・フローヘッダーです。</param>
            public ExceptionConstraintCashFlowHeaderNotNull(BECashFlowHeader beCashFlowHeader)
            {
                // A null header throws TormetoBCException from Check rather than recording a
                // constraint error.
                m_BECashFlowHeader = beCashFlowHeader;
            }
            private BECashFlowHeader m_BECashFlowHeader;

            /// <summary>
            /// チェックメソッドです。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキストです。</param>
            public void Check(BCMethodContext methodContext)
            {
                // 各種チェックを行います。
                if (m_BECashFlowHeader == null)
                {
                    throw new TormetoBCException(this.m_ErrorMessage);
                }
            }
        }

        /// <summary> キャッシュ・フロー情報のヘッダー情報のIDチェック制約クラスです。
        /// </summary>
        /// <remarks>
        ///  IBusinessConstraintを継承します。<br/>
        ///  キャッシュ・フロー情報のヘッダー情報の妥当性チェックを行います。<br/>
        /// </remarks>
        private sealed class ExceptionConstraintCashFlowHeaderSpec : IBusinessConstraint
        {
            /// <summary> エラーメッセージ
            /// </summary>
            private string m_ErrorMessage = ErrorMessageException.GetSpecMessage("キャッシュ・フローヘッダー");

            /// <summary>
            ///  コンストラクタです。
            /// </summary>
            /// <param name="beCashFlowHeader">キャッシュ・フローヘッダーです。</param>
            public ExceptionConstraintCashFlowHeaderSpec(BECashFlowHeader beCashFlowHeader)
            {
                m_BECashFlowHeader = beCashFlowHeader;
            }
            private BECashFlowHeader m_BECashFlowHeader;

            /// <summary>
            /// チェックメソッドです。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキストです。</param>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                // A header that fails Validate throws. On success its Id becomes context.TargetId,
                // which the lock, existence and update-time constraints read.
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                // 各種チェックを行います。
                if (m_BECashFlowHeader != null && !(m_BECashFlowHeader.Validate()))
                {
                    throw new TormetoBCException(this.m_ErrorMessage);
                }

                context.TargetId = m_BECashFlowHeader.Id;
            }

        }

        /// <summary> キャッシュ・フロー情報のロックするレコードが存在するかのチェック制約クラスです。
        /// </summary>
        private sealed class ExceptionConstraintCashFlowPatternLocked : IBusinessConstraint
        {
            private string m_ErrorMessage = ErrorMessageException.GetNotLocked;

            public void Check(BCMethodContext methodContext)
            {
                // The lock name "CashFlowPattern" and the header id in TargetId identify the
                // exclusive record the caller must hold.
                if (!CheckCore("CashFlowPattern", methodContext.TargetId))
                {
                    throw new TormetoBCException(this.m_ErrorMessage);
                }
            }

            private bool CheckCore(string lockName, int id)
            {
                var exclusiveRecord = new BEExclusiveRecord();
                exclusiveRecord.Name = lockName;
                exclusiveRecord.TargetId = id;
                // The boolean is passed to IsCallerLocking together with the record.
                BusinessBoolResult businessResult = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(exclusiveRecord, true);
                bool result = false; // 例外時モグリを防ぐため、falseを初期値とする
                // Only a Completed status with a true value passes; any other status counts as not
                // locked.
                if (businessResult.Status == BusinessStatus.Completed)
                {
                    result = businessResult.BusinessValue;
                }
                return result;
            }
        }

        /// <summary>
        /// Loads the stored header by TargetId through Retrieve with false; when it is not found,
        /// records error 003 naming the caller's header instead of throwing.
        /// </summary>
        private sealed class ConstraintExistForCashFlow : IBusinessConstraint
        {
            public ConstraintExistForCashFlow(BECashFlowHeader beTbHeader)
            {
                m_BETbHeader = beTbHeader;
            }

            private BECashFlowHeader m_BETbHeader;
            public void Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;

                if (context.Retrieve(context.TargetId, false))
                {
                    return;
                }
                context.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage2(Info, m_BETbHeader.Name));
            }
        }

        private sealed class ConstraintUpdateForCashFlow : IBusinessConstraint
        {
            public ConstraintUpdateForCashFlow(BECashFlowHeader beTbHeader)
            {
                m_BETbHeader = beTbHeader;
            }
            private BECashFlowHeader m_BETbHeader;

            public void Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                // When the header is missing and Retrieve with true also fails, this check stops
                // here, leaving the existence check to report it.
                if (context.Source == null && !context.Retrieve(context.TargetId, true))
                {
                    return;
                }

                // チェック対象のBusinessEntity
                var beCashFlowHeader = this.m_BETbHeader;
                // 検索実施で取得したBusinessEntity
                var sourceEntity = context.Source as IEntityUpdateTime;

                if (beCashFlowHeader == null || sourceEntity == null)
                {
                    throw new TormetoBCException("DateTime型の更新日付時間を持たない業務エンティティに対して呼び出されました。", EventLogEntryType.Error);
                }

                //更新日付の差
                TimeSpan diff = ((IEntityUpdateTime)beCashFlowHeader).UpdateTime - sourceEntity.UpdateTime;
                if (50.0 < Math.Abs(diff.TotalMilliseconds))
                {
                    context.SetConstraintError("004", ErrorMessageConstraint.GetUpdateMessage2(Info, m_BETbHeader.Name));
                }
            }
        }


        private sealed class ExceptionConstraintCashFlowEditExist : IBusinessConstraint
        {
            private string m_ErrorMessage = "指定したキャッシュ・フロー編集情報は存在しません。";

            /// <summary>
            /// Loads the header's edit list into the context and throws when the target edit's id
            /// is not in it.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                if (context == null)
                {
                    return;
                }

                BECashFlowEdit beCtrlEdit = context.Target as BECashFlowEdit;

                context.RetrieveEditList();

                if (!context.CashFlowEditList.Exists(edit => edit.Id == beCtrlEdit.Id))
                {
                    throw new TormetoBCException(this.m_ErrorMessage);
                }
            }
        }

        private sealed class ExceptionConstraintCashFlowLayoutIDExist : IBusinessConstraint
        {
            private string m_ErrorMessage = "指定したキャッシュ・フローレイアウトIDに誤りがあります。";
            /// <summary>
            /// Loads the layout list and throws unless a layout has both this header's id
            /// (TargetId) and the edit's layout id.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                if (context == null)
                {
                    return;
                }

                BECashFlowEdit beCfEdit = context.Target as BECashFlowEdit;

                context.RetrieveLayoutList();

                if (!context.CashFlowLayoutList.Exists(layout => layout.CashFlowHeaderId == context.TargetId && layout.Id == beCfEdit.CashFlowLayoutId))
                {
                    throw new TormetoBCException(this.m_ErrorMessage);
                }
            }
        }

        /// <summary>
        /// キャッシュ・フローパターンモデルの同一編集項目存在チェック
        /// </summary>
        /// <remarks>
        /// IBusinessConstraintを継承します。
        /// キャッシュ・フローパターンモデルの同一編集項目存在チェックを行います。
        /// </remarks>
        private sealed class ExceptionConstraintDuplicativeEditItem : IBusinessConstraint
        {
            private string m_ErrorMessage = "指定したキャッシュ・フロー編集情報は既に登録されています。";

            public void Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                if (context == null)
                {
                    return;
                }
                BECashFlowEdit beCfEdit = context.Target as BECashFlowEdit;
                // The list is loaded before the type test, so the context holds it even for
                // blank-row inserts.
                context.RetrieveEditList();
                // 編集区分が名称変更でなければ対象外
                if (beCfEdit.EditItemType != CfEditItemType.Item)
                {
                    return;
                }
                // Any existing renamed item on the same layout counts as a duplicate, whatever its
                // name.
                if (!context.CashFlowEditList.Exists(item => item.CashFlowLayoutId == beCfEdit.CashFlowLayoutId && item.EditItemType == beCfEdit.EditItemType))
                {
                    return;
                }
                throw new TormetoBCException(this.m_ErrorMessage);
            }
        }

        private sealed class ExceptionConstraintNotChangeEditItemType : IBusinessConstraint
        {
            private string m_ErrorMessage = "キャッシュ・フロー編集情報の編集区分は変更できません。";

            /// <summary>
            /// Compares the request's edit type with the stored entry of the same id; runs only for
            /// Modify, after the existence check.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                if (context == null)
                {
                    return;
                }
                BECashFlowEdit beCtrlEdit = context.Target as BECashFlowEdit;
                context.RetrieveEditList();
                BECashFlowEdit beEdit = context.CashFlowEditList.Find(edit => edit.Id == beCtrlEdit.Id);

                if (beCtrlEdit.EditItemType != beEdit.EditItemType)
                {
                    throw new TormetoBCException(m_ErrorMessage);
                }
            }
        }

        private sealed class ExceptionConstraintNotChangeEditItemTypeName : IBusinessConstraint
        {
            private string m_ErrorMessage = "指定したキャッシュ・フローレイアウトの出力区分に [{0}] が設定されています。"
                + Environment.NewLine
                + "キャッシュ・フロー編集情報の編集区分に [名称変更] を指定できません。";

            /// <summary>
            /// Loads the layout list even when the edit is not a renamed item, so the context holds
            /// it afterwards.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                if (context == null)
                {
                    return;
                }
                BECashFlowEdit beCtrlEdit = context.Target as BECashFlowEdit;
                context.RetrieveLayoutList();

                if (beCtrlEdit.EditItemType != CfEditItemType.Item)
                {
                    return;
                }

                BECashFlowLayout beLayout = context.CashFlowLayoutList.Find(layout => layout.Id == beCtrlEdit.CashFlowLayoutId);

                if (beLayout.DisplayItemType == FundsDisplayItemType.FixedValueRow
                    || beLayout.DisplayItemType == FundsDisplayItemType.Account
                    || beLayout.DisplayItemType == FundsDisplayItemType.Title)
                {
                    return;
                }

                // The layout's display type fills the {0} placeholder of the message.
                throw new TormetoBCException(string.Format(m_ErrorMessage, beLayout.DisplayItemType));
            }
        }

        private sealed class ExceptionConstraintUndesignatedName : IBusinessConstraint
        {
            private string m_ErrorMessage = "キャッシュ・フロー編集情報の編集区分に [名称変更] が設定されています。"
                + Environment.NewLine
                + "項目名を指定してください。";

            public void Check(BCMethodContext methodContext)
            {
                BCCashFlowPatternMethodContext context = methodContext as BCCashFlowPatternMethodContext;
                if (context == null)
                {
                    return;
                }
                BECashFlowEdit beCtrlEdit = context.Target as BECashFlowEdit;

                if (beCtrlEdit.EditItemType != CfEditItemType.Item)
                {
                    return;
                }

                // string.IsNullOrEmpty only rejects null and empty, so a name made of spaces
                // passes.
                if (!string.IsNullOrEmpty(beCtrlEdit.ItemName))
                {
                    return;
                }

                throw new TormetoBCException(m_ErrorMessage);
            }
        }

        /// <summary>
        /// These values are compared with the constraint name carried by the data layer's
        /// exceptions. The switch matches the string value, and the first constant's name and value
        /// differ.
        /// </summary>
        internal static class DbConstraints
        {
            public const string UK_CashFlowPattern_Name = "UK_CashFlowHeader_Name";
            public const string FK_CashFlowHeader_TitleSetId = "FK_CashFlowHeader_TitleSetId";
        }
    }
}
