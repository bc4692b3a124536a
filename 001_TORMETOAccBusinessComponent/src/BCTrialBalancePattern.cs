/*
 * Creates, reads, edits and deletes trial balance patterns, each made of a header, layout rows and
 * edit rows. Each public and internal entry point follows the same pattern: it wraps a fresh
 * result in a BCTrialBalancePatternMethodContext, registers constraint objects, often takes the
 * "TrialBalance" sync lock, and calls CheckConstraints. On an error status it returns at once;
 * otherwise it reads the stored header from context.Source and works through DAFactory's
 * DATrialBalancePattern. Modify turns one edit item into edit rows with CreateNewTrialBalanceEdit,
 * then routes them to CreateEditItem, ModifyEditItem or EraseEditItem, which renumber sibling rows
 * and report a write time. The nested LayoutUpdate classes move data-pattern-1 layouts from
 * version 1 to version 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>試算表パターン情報を操作するための機能を提供する Business Component クラスです。</summary>
    [ExceptionContext("試算表パターン", ErrCode, ServerLayerType.BusinessComponent)]
    [SessionContext(SessionMode.Required)]
    [LoggingContext]
    [OperationLogContext]
    public class BCTrialBalancePattern : ContextBoundObject, IBCTrialBalancePatternInternal, IBCTrialBalancePattern
    {
        /// <summary>エラー情報を示す名称。</summary>
        internal const string Info = "試算表パターン";

        /// <summary>業務エラーコード。</summary>
        internal const string ErrCode = "BCTBP";

        /// <summary>システムエラーコード。</summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 排他ロックキー。
        /// </summary>
        private const string LockKey = "TrialBalance";

        /// <summary>メソッド番号：登録処理。</summary>
        private const string MethodCode_Create = "BCTBP010";

        /// <summary>メソッド番号：編集情報更新処理。</summary>
        private const string MethodCode_Modify = "BCTBP020";

        /// <summary>メソッド番号：ヘッダー更新処理。</summary>
        private const string MethodCode_ModifyHeader = "BCTBP021";

        /// <summary>メソッド番号：削除処理。</summary>
        private const string MethodCode_Erase = "BCTBP030";

        /// <summary>メソッド番号：複数データ取得処理。</summary>
        private const string MethodCode_Find = "BCTBP050";

        /// <summary>メソッド番号：単一データ取得処理。</summary>
        private const string MethodCode_Get = "BCTBP060";

        /// <summary>メソッド番号：ヘッダー情報データ取得処理。</summary>
        private const string MethodCode_GetHeader = "BCTBP062";

        /// <summary>メソッド番号：件数取得処理。</summary>
        private const string MethodCode_GetCount = "BCTBP070";

        /// <summary>メソッド番号：表示項目パターン初期化処理。</summary>
        private const string MethodCode_Initialize_Internal = "BCTBP020";

        /// <summary>メソッド番号：科目コード桁数調整（内部用）。</summary>
        private const string MethodCode_AdjustCodeLength_Internal = "BCTBP612";

        /// <summary>メソッド番号：試算表パターンレイアウト更新（内部用）。</summary>
        private const string MethodCode_UpdateLayoutVersion = "BCTBP662";

        /// <summary>メソッド番号：集計科目組み換え情報削除（内部用）。</summary>
        private const string MethodCode_EraseCombine_Internal = "BCTBP813";

        /// <summary>メソッド番号：拡張設定データ削除（内部用）。</summary>
        private const string MethodCode_EraseExpandKmk_Internal = "BCTBP815";

        /// <summary>メソッド番号：レイアウト属性複数データ取得処理。</summary>
        private const string MethodCode_FindLayout = "BCTBP904";

        /// <summary>メソッド番号：編集情報属性複数データ取得処理（内部用）。</summary>
        private const string MethodCode_FindEdit_Internal = "BCTBP905";

        /// <summary>メソッド番号：一意パターン名称取得処理。</summary>
        private const string MethodCode_GetUniquePatternName = "BCTBP927";

        #region ● パブリックメソッド

        #region ● Createメソッド

        /// <summary>
        /// 試算表パターン情報のマスタ登録を行います。
        /// </summary>
        /// <param name="duplicationType">マスタ登録方法</param>
        /// <param name="masterHeaderId">コピーする試算表パターンID</param>
        /// <param name="dataPattern">コピーするデータパターン</param>
        /// <param name="beTBHeaderCreate">登録する試算表情報</param>
        /// <returns>処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        public BusinessEntityResult<BETrialBalanceHeader> Create(Acc.BusinessEntity.DuplicationType duplicationType, int masterHeaderId, int dataPattern, BETrialBalanceHeader beTBHeaderCreate)
        {
            // Created only after the constraint check passes. It then serves the header insert,
            // the read of the source layouts and the layout and edit inserts on the copy path.
            DATrialBalancePattern databaseManager;
            BusinessEntityResult<BETrialBalanceHeader> result = new BusinessEntityResult<BETrialBalanceHeader>();
            // Stays null unless duplicationType is Copy, where it holds the source header taken
            // from context.Source.
            BETrialBalanceHeader beTBHeaderMaster = null;
            // Filled only on the copy path, with the source layouts ordered by OrderNumber. Its
            // first element's Id is the base for remapping every copied layout, parent and edit
            // reference to the newly reserved ids.
            List<BETrialBalanceLayout> masterLayoutList = null;

            // The context wraps this result object. CheckConstraints hands back a result that
            // replaces it, and every later step writes into that returned object.
            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.Target = beTBHeaderCreate;
            context.MethodCode = MethodCode_Create;

            // Validates the mode before any constraint is registered. For None, a non-null header
            // gets TitleSetId 1 at this point; after the checks pass, the title set lookup
            // overwrites it. Copy leaves the header untouched here, and any other value throws at
            // once.
            switch (duplicationType)
            {
                case DuplicationType.None:
                    if (beTBHeaderCreate != null)
                        beTBHeaderCreate.TitleSetId = 1;
                    break;
                case DuplicationType.Copy:
                    break;
                default:
                    throw new TormetoArgumentException(string.Format("operationType に不正な値 {0}が渡されました。", duplicationType));
            }

            // パラメータ未設定時のチェック
            context.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("試算表ヘッダー")));

            //一般制約条件チェック
            context.Constraints.Add(new ExceptionConstraintEntitySpec(beTBHeaderCreate));

            // The constraint list depends on the mode. None validates the requested data pattern.
            // Copy puts the source header id into TargetId before adding the existence check whose
            // message names the copy source.
            if (duplicationType == DuplicationType.None)
            {
                context.Constraints.Add(new ExceptionConstraintWrongDataPattern(dataPattern));
            }
            else if (duplicationType == DuplicationType.Copy)
            {
                context.TargetId = masterHeaderId;
                context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1("コピー元の試算表パターン")));
            }
            else
            {
                throw new TormetoArgumentException("duplicationType に不正な値が渡されました。");
            }
            // Added for both modes. The None branch later runs the script at context.DataFilePath,
            // and this happens only after the checks have passed.
            context.Constraints.Add(new ExceptionConstraintDataFileExist(duplicationType));

            //排他ロック獲得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            //制約条件チェック
            result = (BusinessEntityResult<BETrialBalanceHeader>)context.CheckConstraints();
            // Nothing has been written to the database at this point, so an error here leaves the
            // stored data unchanged.
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   //  処理を終了します。

            //ここからビジネスロジック

            databaseManager = DAFactory.Instance.CreateDATrialBalancePattern();

            // A copy takes TitleSetId, Pattern and Version from the source header, so the new
            // pattern matches the source's data pattern and layout version rather than any values
            // the caller set.
            if (duplicationType == DuplicationType.Copy)
            {
                beTBHeaderMaster = (BETrialBalanceHeader)context.Source;
                beTBHeaderCreate.TitleSetId = beTBHeaderMaster.TitleSetId;
                beTBHeaderCreate.Pattern = beTBHeaderMaster.Pattern;
                beTBHeaderCreate.Version = beTBHeaderMaster.Version;

                BETrialBalanceLayoutAndEditCondition beCondition = new BETrialBalanceLayoutAndEditCondition();
                beCondition.TrialBalanceHeaderId = beTBHeaderMaster.Id;
                beCondition.OrderBy = BETrialBalanceLayoutAndEditCondition.OrderByType.OrderNumber;
                // The source layouts are ordered by OrderNumber. The id remapping below treats the
                // first one as the lowest id and assumes the others follow it in the same order.
                masterLayoutList = databaseManager.SelectLayout(beCondition, false);
            }
            else
            {
                //タイトルセット情報を取得
                var titleSetResult = BCFactory.Instance.CreateBCTitleSet().Find(new BETitleSetCondition()
                {
                    BookType = BookType.Normal,
                    OrderBy = BETitleSetCondition.OrderByType.Code,
                    OrderByDirection = true
                });

                //エラーチェック
                if (titleSetResult.Status == BusinessStatus.Error)
                {
                    // The title set search error code and message are copied onto this method's
                    // result, and nothing is inserted.
                    result.SetErrorInfo(titleSetResult.ErrorCode, titleSetResult.ErrorMessage);
                    return result; //エラー時処理
                }

                // Index 0 requires the search to return at least one normal-book title set. The
                // first one in code order becomes the header's title set and replaces the 1 set
                // earlier.
                beTBHeaderCreate.TitleSetId = titleSetResult.Target[0].Id;

                // The None path stamps the caller's dataPattern on the header. Copy used the
                // source header's pattern instead.
                beTBHeaderCreate.Pattern = dataPattern;
            }

            // The try block covers every insert. If the name unique key is violated by the header
            // insert, the caller gets a constraint error "009" instead of an exception.
            try
            {
                beTBHeaderCreate.Id = 0; // 新規IDを取得する。
                // result.Target is the inserted header with its new Id. That Id becomes the
                // TrialBalanceHeaderId of every copied layout and edit, and of the header the
                // version update writes.
                result.Target = databaseManager.InsertHeader(beTBHeaderCreate);

                if (duplicationType == DuplicationType.Copy)
                {
                    DAIdGenerator generator = new DAIdGenerator();

                    //フォーマット
                    //画面表示レイアウト
                    int maxId = Convert.ToInt32(generator.Peek("TrialBalanceLayout"));
                    // Remapping formula: a source id m becomes maxId + m - beforMaxId. Example:
                    // source layouts 101, 102 and 103, with Peek returning 500. Then beforMaxId is
                    // 100, and ParentId 102 maps to 502. The formula matches the ids handed out
                    // from newTBId only when New starts at maxId + 1 and the source ids run
                    // without gaps in OrderNumber order.
                    int beforMaxId = masterLayoutList[0].Id - 1;

                    // Reserves one id per source layout. The lambda below gives them out one by
                    // one, starting from this value.
                    int newTBId = Convert.ToInt32(generator.New("TrialBalanceLayout", masterLayoutList.Count));

                    // Each source layout is cloned and given the next reserved id and the new
                    // header id. ComponentRatioDivId and ParentId are moved into the new id range
                    // with the formula above, and 0 stays 0 to mean no reference.
                    masterLayoutList.ForEach((layout) =>
                    {
                        BETrialBalanceLayout beTBLayout = layout.Clone();
                        beTBLayout.Id = newTBId;
                        beTBLayout.TrialBalanceHeaderId = result.Target.Id;
                        if (layout.ComponentRatioDivId != 0)
                            beTBLayout.ComponentRatioDivId = maxId + layout.ComponentRatioDivId - beforMaxId;
                        else
                            beTBLayout.ComponentRatioDivId = 0;

                        if (layout.ParentId != 0)
                            beTBLayout.ParentId = maxId + layout.ParentId - beforMaxId;
                        else
                            beTBLayout.ParentId = 0;

                        databaseManager.InsertLayout(beTBLayout);

                        // newTBId is a captured local, so incrementing it inside the lambda gives
                        // the next layout the next reserved id.
                        newTBId++;
                    });

                    //編集情報フォーマット
                    BETrialBalanceLayoutAndEditCondition beConditionEdit = new BETrialBalanceLayoutAndEditCondition();
                    beConditionEdit.TrialBalanceHeaderId = beTBHeaderMaster.Id;

                    // Edits are read for the source header with no ordering. Their layout ids are
                    // mapped through the same formula, so edit order does not matter.
                    List<BETrialBalanceEdit> editItemList = databaseManager.SelectEdit(beConditionEdit);

                    // The header is written a second time only when the source had at least one
                    // edit row.
                    if (editItemList.Count != 0)
                    {
                        editItemList.ForEach((edit) =>
                        {
                            // As with the header, the Id is cleared so the insert assigns a new
                            // one. The edit object read from the source is modified in place
                            // before it is inserted.
                            edit.Id = 0;
                            edit.TrialBalanceHeaderId = result.Target.Id;

                            // The edit's layout must be in masterLayoutList, because its Id and
                            // ParentId are read without a null check.
                            var layout = masterLayoutList.Find((e) => e.Id == edit.TrialBalanceLayoutId);

                            edit.TrialBalanceLayoutId = maxId + layout.Id - beforMaxId;
                            // The copied edit's ParentId comes from its layout's ParentId, not
                            // from the edit's own stored ParentId. A top-level layout gives 0.
                            edit.ParentId = layout.ParentId == 0 ? 0 : maxId + layout.ParentId - beforMaxId;

                            //レイアウトと同等の処理
                            DAFactory.Instance.CreateDATrialBalancePattern().InsertEdit(edit);
                        });

                        int count2 = 0;
                        // Rewrites the newly inserted header after its edits are copied. The
                        // returned entity is not put back into result.Target.
                        databaseManager.UpdateHeader(result.Target, out count2);
                    }
                }
                else
                {
                    // データファイルの科目データを登録
                    BEDatabaseScriptCondition beCondition = new BEDatabaseScriptCondition();
                    // Runs the data file script against TrialBalanceLayout with AutoNewId set.
                    // RefTargetTables lists the header and layout tables, each with 0.
                    beCondition.AutoNewId = true;
                    beCondition.TargetTable = "TrialBalanceLayout";
                    beCondition.RefTargetTables = new Dictionary<string, int>()
                    {
                        { "TrialBalanceHeader", 0 },
                        { "TrialBalanceLayout", 0 }
                    };
                    //データファイル読込み
                    BCCommonFactory.Instance.CreateBCDatabaseManager().ExecuteScriptFile_Internal(context.DataFilePath, beCondition);

                    //バージョン情報を設定
                    BETrialBalanceLayoutAndEditCondition beLayoutCondition = new BETrialBalanceLayoutAndEditCondition();
                    beLayoutCondition.TrialBalanceHeaderId = result.Target.Id;
                    // Reads back the layouts that the script created for the new header. It goes
                    // through this class's own FindLayout, which runs its own condition check.
                    BusinessEntityResult<List<BETrialBalanceLayout>> layoutResult = FindLayout(beLayoutCondition);

                    // When the script produced layouts, the first one's Version is copied to the
                    // header and saved. With none, the header keeps the version it was inserted
                    // with.
                    if (layoutResult.Target.Count > 0)
                    {
                        result.Target.Version = layoutResult.Target[0].Version;
                        int affectedCount = 0;
                        DAFactory.Instance.CreateDATrialBalancePattern().UpdateHeader(result.Target, out affectedCount);
                    }
                }
            }
            catch (DuplicateKeyConstraintException e)
            {
                ConstraintUnique constraintUnique = null;
                var consraintName = e.Constraint;
                // Only the name unique key is turned into a user-facing error, "009", with the
                // requested name in the message. Any other duplicate-key constraint is rethrown
                // and leaves the transaction to the framework.
                if (consraintName == DbConstraints.UK_TrialBalancePattern_Name)
                {
                    constraintUnique = new ConstraintUnique("009", string.Format("試算表パターンの名称 '{0}' は既に登録されています。", beTBHeaderCreate.Name));
                }
                else
                {
                    throw;
                }
                // The as cast gives null instead of throwing if the context returns a different
                // result type.
                return context.SetConstraintError(constraintUnique) as BusinessEntityResult<BETrialBalanceHeader>;
            }

            return result;
        }

        /// <summary>
        /// データファイルに保存されている科目情報を登録する。
        /// </summary>
        /// <param name="dataPattern">データパターン。</param>
        /// <returns>処理結果情報を返します。</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Create, ErrCode = MethodCode_Modify + ExpErrCode)]
        BusinessResult IBCTrialBalancePatternInternal.InitializeData_Internal(int dataPattern)
        {
            var businessResult = new BusinessResult();
            var context = new BCTrialBalancePatternInitializeDataContext(businessResult, MethodCode_Modify);

            // All the work happens in the separate initialize-data context, which receives the
            // Modify method code as its own.
            return context.InitializeData(dataPattern);
        }

        #endregion

        #region ● Modifyメソッド

        /// <summary>
        /// 試算表パターンの編集情報を追加・更新・削除します。
        /// </summary>
        /// <param name="operationType">操作区分</param>
        /// <param name="beTbHeader">試算表ヘッダー情報</param>
        /// <param name="beTbEditItem">試算表編集情報</param>
        /// <returns>処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        public BusinessEntityResult<BETrialBalancePattern> Modify(OperationType operationType, BETrialBalanceHeader beTbHeader, BETrialBalanceEditItem beTbEditItem)
        {
            // Target is created here with an empty pattern. The final step fills Header, Edit and
            // Item on the result that comes back from the constraint check.
            BusinessEntityResult<BETrialBalancePattern> result = new BusinessEntityResult<BETrialBalancePattern>() { Target = new BETrialBalancePattern() };
            BETrialBalanceLayout masterLayout = null;
            List<BETrialBalanceEdit> newEditList = null;
            // Starts empty, so an operation that changes no rows returns an empty Edit list rather
            // than null.
            List<BETrialBalanceEditItem> modifiedEditItemList = new List<BETrialBalanceEditItem>();
            // default(DateTime) acts as a "nothing written" marker. The helpers set it when they
            // insert, update or delete, and the header is rewritten only if it changed.
            DateTime updateTime = default(DateTime);

            // Only Add, Modify and Erase get past this point. Any other value throws before a
            // context is built.
            switch (operationType)
            {
                case OperationType.Add:
                case OperationType.Modify:
                case OperationType.Erase:
                    break;
                default:
                    throw new TormetoArgumentException("operationType に不正な値が渡されました。");
            }

            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.Target = beTbEditItem;
            context.MethodCode = MethodCode_Modify;
            // A null header gives TargetId 0. The header-not-null constraint registered below then
            // reports the problem.
            context.TargetId = beTbHeader == null ? 0 : beTbHeader.Id;

            //各種制約条件を追加します。
            context.Constraints.Add(new ExceptionConstraintTrialBalanceHeaderNotNull(beTbHeader));
            context.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("試算表編集情報")));
            context.Constraints.Add(new ExceptionConstraintEntitySpec(beTbHeader));
            context.Constraints.Add(new ExceptionConstraintEntitySpec(beTbEditItem));
            context.Constraints.Add(new ExceptionConstraintTrialBalancePatternLocked());
            // The existence and update checks for the header receive beTbHeader directly. The
            // edit-level checks reach the edit item through context.Target and get the operation
            // type where their rules differ between add, modify and erase.
            context.Constraints.Add(new ConstraintExistForTrialBalance(beTbHeader));
            context.Constraints.Add(new ConstraintUpdateForTrialBalance(beTbHeader));
            context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.KmkPattern, ConstraintRefMasterLock.MessageType.Edit));
            context.Constraints.Add(new ExceptionConstraintTrialBalanceEditExist(operationType));
            context.Constraints.Add(new ExceptionConstraintTrialBalanceLayoutExist());
            context.Constraints.Add(new ExceptionConstraintTrialBalanceOrderNumberEditExist(operationType));
            context.Constraints.Add(new ExceptionConstraintWrongParentId(operationType));
            context.Constraints.Add(new ExceptionConstraintModifyAdd(operationType));
            context.Constraints.Add(new ExceptionConstraintModifyExpandHojo(operationType));
            context.Constraints.Add(new ExceptionConstraintNotChangeTrialBalanceDisplayItemType(operationType));
            context.Constraints.Add(new ExceptionConstraintKmkCodeLengthForTrialBalance());
            context.Constraints.Add(new ExceptionConstraintSelectedWrongAxis(operationType));
            context.Constraints.Add(new ExceptionConstraintEditUnique(operationType));
            context.Constraints.Add(new ExceptionConstraintUndesignatedItemName(operationType));
            context.Constraints.Add(new ExceptionConstraintUndesignatedCalcKmk(operationType));
            context.Constraints.Add(new ExceptionConstraintWrongDrCrMode(operationType));
            context.Constraints.Add(new ExceptionConstraintUndesignatedAdd(operationType));
            context.Constraints.Add(new ConstraintExistKmk(operationType));
            context.Constraints.Add(new ConstraintWrongAdd());
            context.Constraints.Add(new ConstraintUpdateForAdd(operationType));

            //排他ロック獲得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            //制約条件チェック
            result = (BusinessEntityResult<BETrialBalancePattern>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   //  処理を終了します。

            //編集情報を取得
            List<BETrialBalanceEdit> masterEditList = context.TrialBalanceEditList;
            // Reuses the edit list already loaded on the context when it holds an edit for the
            // same layout. Otherwise it reloads every edit of the header through the internal
            // interface, so sibling matching and renumbering see current rows.
            if (masterEditList == null || !masterEditList.Exists((edit) => edit.TrialBalanceLayoutId == beTbEditItem.TrialBalanceLayoutId))
            {
                BETrialBalanceLayoutAndEditCondition beEditCondition = new BETrialBalanceLayoutAndEditCondition();
                beEditCondition.TrialBalanceHeaderId = beTbHeader.Id;
                masterEditList = BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(beEditCondition).Target;
            }

            // The database collation is read once. All three helpers use it with StringTool.Equals
            // to compare insert-position account codes.
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

            // The target layout is looked up by the edit item's layout id and used without a null
            // check. Its PaperType and ParentId feed the new edit rows.
            masterLayout = context.TrialBalanceLayoutList.Find((layout) => layout.Id == beTbEditItem.TrialBalanceLayoutId);

            // Combine items become one row per source account; every other handled type becomes a
            // single row.
            newEditList = CreateNewTrialBalanceEdit(beTbHeader.Id, beTbEditItem, masterLayout.PaperType);

            if (operationType == OperationType.Add)
            {
                modifiedEditItemList = CreateEditItem(newEditList, masterEditList, masterLayout, ref updateTime, collationType);
            }
            else if (operationType == OperationType.Modify)
            {
                modifiedEditItemList = ModifyEditItem(newEditList, masterEditList, masterLayout, ref updateTime, collationType);
            }
            else
            {
                modifiedEditItemList = EraseEditItem(newEditList, beTbHeader.Id, masterEditList, ref updateTime, collationType);
            }

            //ヘッダーの更新日時を更新
            BETrialBalanceHeader beHeader = (BETrialBalanceHeader)context.Source;
            if (updateTime.CompareTo(default(DateTime)) != 0)
            {
                int affectedCount = 0;
                beHeader = DAFactory.Instance.CreateDATrialBalancePattern().UpdateHeader(beHeader, out affectedCount);
            }

            result.Target.Header = beHeader;
            result.Target.Edit = modifiedEditItemList;
            // Item is null here, so callers of Modify get only the header and the edit rows that
            // were changed. Get returns the full item list.
            result.Target.Item = null;
            return result;
        }

        /// <summary>
        /// 試算表パターンのヘッダー情報を更新します。
        /// </summary>
        /// <param name="beTrialBalanceHeader">試算表ヘッダー情報</param>
        /// <returns>処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ModifyHeader + ExpErrCode)]
        public BusinessEntityResult<BETrialBalanceHeader> ModifyHeader(BETrialBalanceHeader beTrialBalanceHeader)
        {
            BusinessEntityResult<BETrialBalanceHeader> result = new BusinessEntityResult<BETrialBalanceHeader>();

            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.Target = beTrialBalanceHeader;
            context.MethodCode = MethodCode_ModifyHeader;

            //各種制約条件を追加します。
            context.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("試算表ヘッダー")));
            context.Constraints.Add(new ExceptionConstraintSpec(ErrorMessageException.GetSpecMessage("試算表ヘッダー")));
            // ModifyHeader takes the record lock through ConstraintBeginLock, but not the shared
            // "TrialBalance" sync lock that Create, Modify and Erase take.
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(context.EntityName)));
            context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(context.EntityName)));

            //制約条件チェック
            result = (BusinessEntityResult<BETrialBalanceHeader>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   //  処理を終了します。

            // Only Name and TitleSetId are copied from the caller onto the stored header. Every
            // other column keeps its stored value.
            BETrialBalanceHeader beHeader = (BETrialBalanceHeader)context.Source;
            beHeader.Name = beTrialBalanceHeader.Name;
            beHeader.TitleSetId = beTrialBalanceHeader.TitleSetId;

            try
            {
                int affectedCount = 0;
                result.Target = DAFactory.Instance.CreateDATrialBalancePattern().UpdateHeader(beHeader, out affectedCount);
            }
            catch (ReferenceConstraintException e)
            {
                ConstraintReferenceTo constraintReference = null;
                var consraintName = e.Constraint;
                // A title set id that violates the foreign key becomes error "007", naming the
                // missing title set. Other foreign-key names are rethrown.
                if (consraintName == DbConstraints.FK_TrialBalanceHeader_TitleSetId)
                {
                    constraintReference = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(context.MasterName, "タイトルセット"));
                }
                else
                {
                    throw;
                }
                return (BusinessEntityResult<BETrialBalanceHeader>)context.SetConstraintError(constraintReference);
            }
            catch (DuplicateKeyConstraintException e)
            {
                ConstraintUnique constraintUnique = null;
                var consraintName = e.Constraint;
                // A duplicate name becomes error "009", the same code and message that Create
                // uses.
                if (consraintName == DbConstraints.UK_TrialBalancePattern_Name)
                {
                    constraintUnique = new ConstraintUnique("009", string.Format("試算表パターンの名称 '{0}' は既に登録されています。", beTrialBalanceHeader.Name));
                }
                else
                {
                    throw;
                }
                return (BusinessEntityResult<BETrialBalanceHeader>)context.SetConstraintError(constraintUnique);
            }

            //ロック解除
            context.Unlock();

            // result.Target is the header returned by UpdateHeader, not the caller's object.
            return result;
        }

        #endregion

        #region ● Eraseメソッド

        /// <summary>
        /// 試算表パターンを削除します。
        /// </summary>
        /// <param name="beTrialBalanceHeader">削除する試算表ヘッダー情報</param>
        /// <returns>処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_Erase + ExpErrCode)]
        public BusinessResult Erase(BETrialBalanceHeader beTrialBalanceHeader)
        {
            BusinessResult result = new BusinessResult();

            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.Target = beTrialBalanceHeader;
            context.MethodCode = MethodCode_Erase;

            //各種制約条件を追加します。
            context.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("試算表ヘッダー")));
            context.Constraints.Add(new ExceptionConstraintSpec(ErrorMessageException.GetSpecMessage("試算表ヘッダー")));
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(context.EntityName)));
            context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(context.EntityName)));
            // Besides the existence and update checks, ConstraintEraseDisapprove can refuse the
            // delete before anything is removed.
            context.Constraints.Add(new ConstraintEraseDisapprove());

            //排他ロック獲得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            //制約条件チェック
            result = context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   //  処理を終了します。

            //削除処理
            BETrialBalanceHeader beHeader = (BETrialBalanceHeader)context.Source;
            // Rows are removed in dependency order: edit rows by header id, then layout rows, then
            // the header. Child rows never outlive the header they point to.
            DAFactory.Instance.CreateDATrialBalancePattern().DeleteEditFromHeaderId(beHeader.Id);
            DAFactory.Instance.CreateDATrialBalancePattern().DeleteLayout(beHeader.Id);
            DAFactory.Instance.CreateDATrialBalancePattern().DeleteHeader(beHeader.Id);

            //ロック解除
            context.Unlock();

            return result;
        }

        #endregion

        #region ● Find/Get/GetCountメソッド

        /// <summary>
        /// 引数で渡された条件に適合する試算表ヘッダーを取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索対象の一覧（該当データなしの場合は空のListを返す）</returns>
        [TransactionSupport(TransactionMode.Supported)]
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        public BusinessEntityResult<List<BETrialBalanceHeader>> Find(BETrialBalancePatternCondition beCondition)
        {
            BusinessEntityResult<List<BETrialBalanceHeader>> result = new BusinessEntityResult<List<BETrialBalanceHeader>>();

            var context = new BCTrialBalancePatternMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Find;

            //制約条件を追加
            context.Constraints.Add(new ExceptionConstraintConditionSpec(ErrorMessageException.GetSpecMessage("試算表パターンの検索条件")));

            //制約条件チェック
            result = (BusinessEntityResult<List<BETrialBalanceHeader>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   // ビジネスロジック処理を省略します。

            //取得
            result.Target = DAFactory.Instance.CreateDATrialBalancePattern().SelectHeader(beCondition);
            // Returns whatever SelectHeader gives for the condition. Per the method's doc comment,
            // that is an empty list when nothing matches.
            return result;
        }

        /// <summary>
        /// 試算表パターン情報（ヘッダー・表示項目・編集情報）を取得します。
        /// </summary>
        /// <param name="condition">取得条件</param>
        /// <param name="forUpdate">更新目的で取得する場合は true</param>
        /// <returns>処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        public BusinessEntityWithLockResult<BETrialBalancePattern> Get(BETrialBalancePatternGetCondition condition, bool forUpdate)
        {
            BusinessEntityWithLockResult<BETrialBalancePattern> result = new BusinessEntityWithLockResult<BETrialBalancePattern>();
            List<BETrialBalanceItem> itemList = new List<BETrialBalanceItem>();
            List<BETrialBalanceEditItem> editItemList = new List<BETrialBalanceEditItem>();

            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            // A null condition gives TargetId 0, and ExceptionConstraintAnyConditionNotNull
            // reports it.
            context.TargetId = condition != null ? condition.HeaderId : 0;
            context.Condition = condition;
            context.MethodCode = MethodCode_Get;

            //各種制約条件を追加します。
            context.Constraints.Add(new ExceptionConstraintAnyConditionNotNull("試算表パターンの取得条件"));
            context.Constraints.Add(new ExceptionConstraintConditionSpec(ErrorMessageException.GetSpecMessage("試算表パターンの取得条件")));
            // Only an update read takes the record lock. The lock information goes back to the
            // caller in ExclusiveRecord.
            if (forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            context.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(context.EntityName)));

            //制約条件チェック
            result = (BusinessEntityWithLockResult<BETrialBalancePattern>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   //  処理を終了します。

            // When RetrieveComp returns false, the method returns the checked result without
            // building a pattern.
            if (!context.RetrieveComp())
            {
                return result;
            }

            BETrialBalanceHeader beHeader = (BETrialBalanceHeader)context.Source;

            //出力帳票の種類を設定
            List<PaperType> paperTypeList = new List<PaperType>();
            // OutputSheetType is a bit set: 1 trial balance, 2 profit and loss, 4 manufacturing
            // cost, 8 selling expense. Example: 5 (binary 101) selects the trial balance and
            // manufacturing cost statements.
            if ((condition.OutputSheetType & 1) == 1)
            {
                paperTypeList.Add(PaperType.TrialBalanceStatement);
            }
            if ((condition.OutputSheetType & 2) == 2)
            {
                paperTypeList.Add(PaperType.ProfitAndLossStatement);
            }
            if ((condition.OutputSheetType & 4) == 4)
            {
                paperTypeList.Add(PaperType.ManufacturingCostStatement);
            }
            if ((condition.OutputSheetType & 8) == 8)
            {
                paperTypeList.Add(PaperType.SellingExpenseStatement);
            }

            // The same condition filters both layouts and edits by header and by the selected
            // paper types, using an IN operator.
            BETrialBalanceLayoutAndEditCondition beLayoutCondition = new BETrialBalanceLayoutAndEditCondition()
            {
                TrialBalanceHeaderId = beHeader.Id,
                PaperTypeCollection = paperTypeList,
                PaperTypeOperator = WhereQueryOperator.In
            };

            // Calls FindLayout on a fresh instance, not through BCFactory.
            BusinessEntityResult<List<BETrialBalanceLayout>> layoutResult = new BCTrialBalancePattern().FindLayout(beLayoutCondition);
            BusinessEntityResult<List<BETrialBalanceEdit>> editResult = BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(beLayoutCondition);
            BusinessEntityResult<List<BEValuationOut>> valuationOutResult = BCFactory.Instance.CreateBCValuationOut().Find(new BEValuationOutCondition()
            {
                BookType = BookType.Normal,
                BookTypeOperator = WhereQueryOperator.Equal
            });
            // Accounts and attribute groups are filtered by the header's data pattern. Attribute
            // groups are asked for with ByCache set.
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() { Pattern = beHeader.Pattern });
            BusinessEntityResult<List<BEKmkAttributeGroup>> kmkAttributeGroupResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition() { Pattern = beHeader.Pattern, ByCache = true });

            //表示項目を取得
            BETrialBalanceAxisCondition beAxisCondition = new BETrialBalanceAxisCondition();
            beAxisCondition.Comp = context.Comp;
            beAxisCondition.Header = beHeader;
            beAxisCondition.LayoutList = layoutResult.Target;
            beAxisCondition.EditList = editResult.Target;
            // Valuation output rows are searched for the normal book. The first normal-book row
            // becomes the axis setting, or null when there is none.
            beAxisCondition.ValuationOut = valuationOutResult.Target.Find((item) => item.BookType == BookType.Normal);
            beAxisCondition.KmkList = kmkResult.Target;
            beAxisCondition.KmkAttributeGroupList = kmkAttributeGroupResult.Target;
            beAxisCondition.Option = GetAxisOption(condition);

            // Each axis row becomes an item. KmkId is filled only for Kmk rows and ItemName only
            // for Calc rows; the other types get 0 and an empty string.
            BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(beAxisCondition).Target.ForEach((axis) =>
            {
                BETrialBalanceItem beItem = new BETrialBalanceItem();
                beItem.LayoutId = axis.LayoutId;
                beItem.OrderNumber = axis.OrderNumber;
                beItem.PaperType = axis.PaperType;
                beItem.DisplayItemType = axis.DisplayItemType;
                beItem.KmkId = axis.DisplayItemType == DisplayItemType.Kmk ? axis.Kmk.Id : 0;
                beItem.ItemName = axis.DisplayItemType == DisplayItemType.Calc ? axis.ItemName : string.Empty;
                beItem.DrCrMode = axis.DrCrMode;
                beItem.GroupCategory = axis.GroupCategory;
                beItem.GroupType = axis.GroupType;
                beItem.ComponentRatioDivId = axis.ComponentRatioDivId;
                beItem.AccountFormOutType = axis.AccountFormOutType;
                beItem.AccountFormVerticalHeading = axis.AccountFormVerticalHeading;
                beItem.ParentId = axis.ParentId;
                beItem.Lock = axis.Lock;
                itemList.Add(beItem);
            });

            //編集情報を設定
            editResult.Target.ForEach((edit) =>
            {
                // Edits whose layout produced no item are skipped. This keeps the returned edits
                // in step with the paper types and axis options used for the items.
                if (itemList.Find((item) => item.LayoutId == edit.TrialBalanceLayoutId) == null)
                {
                    return;
                }

                BETrialBalanceEditItem beEditItem = new BETrialBalanceEditItem();
                beEditItem.Id = edit.Id;
                beEditItem.TrialBalanceLayoutId = edit.TrialBalanceLayoutId;
                beEditItem.DisplayItemType = edit.DisplayItemType;
                beEditItem.OrderNumber = edit.OrderNumber;
                beEditItem.PaperType = edit.PaperType;
                beEditItem.InsertPositionKmkCode = edit.InsertPositionKmkCode;
                beEditItem.CalcStartKmkCode = edit.CalcStartKmkCode;
                beEditItem.CalcEndKmkCode = edit.CalcEndKmkCode;
                beEditItem.CombineForKmkId = edit.CombineForKmkId;
                beEditItem.DrCrMode = edit.DrCrMode;
                beEditItem.ItemName = edit.ItemName;
                beEditItem.RatioClass = edit.RatioClass;
                beEditItem.ExpandKmkId = edit.ExpandKmkId;
                beEditItem.ParentId = edit.ParentId;

                // Each Combine row collects the source account of every Combine-style row in the
                // list with the same target account. Example: three rows for target 40 from 11, 12
                // and 13 each become an item listing 11, 12 and 13.
                if (edit.DisplayItemType == DisplayItemType.Combine)
                {
                    editResult.Target.FindAll((item) => item.CombineForKmkId == edit.CombineForKmkId)
                                     .ForEach((item) => beEditItem.CombineFromKmkIdList.Add(item.CombineFromKmkId));
                }
                else
                {
                    beEditItem.CombineFromKmkIdList.Add(edit.CombineFromKmkId);
                }

                editItemList.Add(beEditItem);
            });

            result.Target = new BETrialBalancePattern();
            result.Target.Header = beHeader;
            result.Target.Item = itemList;
            result.Target.Edit = editItemList;
            // ExclusiveRecord is copied from the context so that a caller that read with forUpdate
            // can use the lock it took.
            result.ExclusiveRecord = context.ExclusiveRecord;
            return result;
        }

        /// <summary>
        /// 表示項目取得オプションを生成します。
        /// </summary>
        /// <param name="condition">取得条件</param>
        /// <returns>表示項目取得オプション</returns>
        private AxisOptionFlags GetAxisOption(BETrialBalancePatternGetCondition condition)
        {
            // Lock, edit and combine information are always requested. Balance-sheet income rows
            // are excluded unless the condition asks for them.
            AxisOptionFlags option = AxisOptionFlags.IncludesLock | AxisOptionFlags.IncludesEdit | AxisOptionFlags.IncludesCombine;
            if (!condition.IncludesBSIncome)
            {
                option |= AxisOptionFlags.ExcludesBSIncome;
            }
            return option;
        }

        /// <summary>
        /// 試算表パターンのヘッダー情報を取得します。
        /// </summary>
        /// <param name="headerId">試算表ヘッダーID</param>
        /// <param name="forUpdate">更新目的で取得する場合は true</param>
        /// <returns>処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetHeader + ExpErrCode)]
        public BusinessEntityWithLockResult<BETrialBalanceHeader> GetHeader(int headerId, bool forUpdate)
        {
            BusinessEntityWithLockResult<BETrialBalanceHeader> result = new BusinessEntityWithLockResult<BETrialBalanceHeader>();

            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.TargetId = headerId;
            context.MethodCode = MethodCode_GetHeader;

            //各種制約条件を追加します。
            if (forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            // GetHeader passes false as ConstraintExist's first argument, as Get does, while the
            // update and erase paths pass true.
            context.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(context.EntityName)));

            //制約条件チェック
            result = (BusinessEntityWithLockResult<BETrialBalanceHeader>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   //  処理を終了します。

            // Returns the stored header loaded by the context, together with the lock record when
            // forUpdate was set.
            result.Target = (BETrialBalanceHeader)context.Source;
            result.ExclusiveRecord = context.ExclusiveRecord;
            return result;
        }

        /// <summary>
        /// 引数で渡された条件に適合する試算表ヘッダーの件数を取得します。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>処理結果情報</returns>
        [TransactionSupport(TransactionMode.Supported)]
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode)]
        public BusinessIntResult GetCount(BETrialBalancePatternCondition beCondition)
        {
            BusinessIntResult result = new BusinessIntResult();

            var context = new BCTrialBalancePatternMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_GetCount;

            //制約条件を追加
            context.Constraints.Add(new ExceptionConstraintConditionSpec(ErrorMessageException.GetSpecMessage("試算表パターンの検索条件")));

            //制約条件チェック
            result = (BusinessIntResult)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   // ビジネスロジック処理を省略します。

            //取得
            result.BusinessValue = DAFactory.Instance.CreateDATrialBalancePattern().SelectCount(beCondition);
            // The count uses the same condition type and check as Find, so both apply the same
            // filter.
            return result;
        }

        #endregion

        #region ● Internalメソッド

        /// <summary>
        /// 試算表パターンの編集情報を初期化します。（内部用）
        /// </summary>
        /// <param name="beTrialBalancePatternHeader">試算表ヘッダー情報</param>
        /// <returns>処理結果情報を返します。</returns>
        [TransactionSupport(TransactionMode.Supported)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Initialize_Internal + ExpErrCode)]
        BusinessEntityResult<BETrialBalanceHeader> IBCTrialBalancePatternInternal.Initialize_Internal(BETrialBalanceHeader beTrialBalancePatternHeader)
        {
            BusinessEntityResult<BETrialBalanceHeader> result = new BusinessEntityResult<BETrialBalanceHeader>();

            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.Target = beTrialBalancePatternHeader;
            context.MethodCode = MethodCode_Initialize_Internal;

            //各種制約条件を追加します。
            context.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("試算表ヘッダー")));
            context.Constraints.Add(new ExceptionConstraintSpec(ErrorMessageException.GetSpecMessage("試算表ヘッダー")));
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(context.EntityName)));
            context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(context.EntityName)));

            //排他ロック獲得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            //制約条件チェック
            result = (BusinessEntityResult<BETrialBalanceHeader>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   //  処理を終了します。

            // All edit rows of the header are deleted first. The header is then saved from the
            // caller's entity, not from context.Source, so the caller's field values are written.
            DAFactory.Instance.CreateDATrialBalancePattern().DeleteEditFromHeaderId(beTrialBalancePatternHeader.Id);
            int affectedCount;
            result.Target = DAFactory.Instance.CreateDATrialBalancePattern().UpdateHeader(beTrialBalancePatternHeader, out affectedCount);

            //ロック解除
            context.Unlock();

            return result;
        }

        /// <summary>
        /// 科目コードを指定桁数に調整します。（内部用）
        /// </summary>
        /// <remarks>
        /// 指定された桁数に満たない科目コードの末尾にゼロを加えて指定桁数にします。
        /// </remarks>
        /// <param name="codeLength">科目コード桁数</param>
        /// <returns>処理結果情報を返します。</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_AdjustCodeLength_Internal + ExpErrCode)]
        AccBusinessResult IBCTrialBalancePatternInternal.AdjustCodeLength_Internal(int codeLength)
        {
            AccBusinessResult result = new AccBusinessResult();

            //コンテキストを生成する。
            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.MethodCode = MethodCode_AdjustCodeLength_Internal;

            //各種制約条件を追加します。
            context.Constraints.Add(new ConstraintBeginAllLocks());

            //排他ロック獲得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            //制約条件チェック
            result = (AccBusinessResult)context.CheckConstraints();
            // On a lock failure the lock user from the context is copied onto the result, so the
            // caller can report it.
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
            {
                result.ExclusiveLockUser = context.ExclusiveLockUser;
                return result;                // ビジネスロジック処理を行わず処理を終了します。
            }

            //科目コード桁数調整
            DAFactory.Instance.CreateDATrialBalancePattern().AdjustCodeLengthFillZero(codeLength);

            //ロック解除
            context.Unlock();

            // As the remarks say, the data layer pads shorter account codes with trailing zeros up
            // to codeLength.
            return result;
        }

        /// <summary>
        /// 試算表パターンレイアウト情報更新します。
        /// </summary>
        /// <param name="newVersion">新しいバージョン</param>
        /// <returns>処理結果情報を返します。</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateLayoutVersion + ExpErrCode)]
        AccBusinessResult IBCTrialBalancePatternInternal.UpdateLayoutVersion_Internal(string newVersion)
        {
            AccBusinessResult result = new AccBusinessResult();

            //コンテキストを生成する。
            BCTrialBalancePatternMethodContext context = new BCTrialBalancePatternMethodContext(result);
            context.MethodCode = MethodCode_UpdateLayoutVersion;

            //各種制約条件を追加します。
            context.Constraints.Add(new ConstraintBeginAllLocks());

            //制約条件チェック
            result = (AccBusinessResult)context.CheckConstraints();
            // Only the all-locks constraint is checked here; the "TrialBalance" sync lock is not
            // taken.
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
            {
                result.ExclusiveLockUser = context.ExclusiveLockUser;
                return result;                // ビジネスロジック処理を行わず処理を終了します。
            }

            try
            {
                // The finally block releases the lock even when the factory rejects the version or
                // the update throws.
                LayoutUpdateFactory.Create(newVersion).UpdateLayoutVersion();
            }
            finally
            {
                //ロック解除
                context.Unlock();
            }

            return result;
        }

        /// <summary>
        /// 集計科目の組み換え情報を全て削除します。（内部用）
        /// </summary>
        /// <param name="kmkId">集計科目ID</param>
        /// <returns>処理結果情報を返します。</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_EraseCombine_Internal + ExpErrCode)]
        AccBusinessResult IBCTrialBalancePatternInternal.EraseCombine_Internal(int kmkId)
        {
            AccBusinessResult result = new AccBusinessResult();

            //排他ロック獲得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            //削除処理
            DATrialBalancePattern databaseManager = DAFactory.Instance.CreateDATrialBalancePattern();

            // Positive ids are passed through. Zero or negative ids are all passed to the delete
            // as 0.
            if (kmkId > 0)
            {
                databaseManager.DeleteEditForCombineWrapper(kmkId);
            }
            else
            {
                databaseManager.DeleteEditForCombineWrapper(0);
            }

            return result;
        }

        /// <summary>
        /// 拡張設定データを削除する。（内部用）
        /// </summary>
        /// <param name="kmkId">拡張設定データに含まれる科目のID。</param>
        /// <returns>処理結果情報を返します。</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodException(ExceptionVerbType.Erase, ErrCode = MethodCode_EraseExpandKmk_Internal + ExpErrCode)]
        BusinessResult IBCTrialBalancePatternInternal.EraseExpandKmk_Internal(int kmkId)
        {
            var result = new BusinessResult();

            // Id 0 returns an empty success result without locking or deleting anything.
            if (kmkId == 0)
            {
                return result;
            }

            //排他ロック獲得
            BCCommonFactory.Instance.CreateBCSyncProcess().Lock(LockKey);

            //削除処理
            var databaseManager = DAFactory.Instance.CreateDATrialBalancePattern();

            // Runs under the shared "TrialBalance" sync lock with no constraint check or context.
            databaseManager.DeleteEditFromExpandKmkIdWrapper(kmkId);

            return result;
        }

        #endregion

        #region ● レイアウトテーブル用
        /// <summary>
        /// 引数で渡された条件に適合するレコードを取得する。（レイアウトテーブル用）
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索対象の一覧（該当データなしの場合は空のListを返す）</returns>
        [TransactionSupport(TransactionMode.Supported)]
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindLayout + ExpErrCode)]
        public BusinessEntityResult<List<BETrialBalanceLayout>> FindLayout(BETrialBalanceLayoutAndEditCondition beCondition)
        {
            BusinessEntityResult<List<BETrialBalanceLayout>> result = new BusinessEntityResult<List<BETrialBalanceLayout>>();

            var context = new BCTrialBalancePatternMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindLayout;

            //制約条件を追加
            context.Constraints.Add(new ExceptionConstraintConditionSpec(ErrorMessageException.GetSpecMessage("試算表パターンの検索条件")));

            //制約条件チェック
            result = (BusinessEntityResult<List<BETrialBalanceLayout>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)    // 制約条件チェック結果判定で、エラーがある場合、
                return result;                   // ビジネスロジック処理を省略します。

            //取得
            result.Target = DAFactory.Instance.CreateDATrialBalancePattern().SelectLayout(beCondition);
            // Shared by Create, Get and the external callers; it returns the data layer's list for
            // the condition.
            return result;
        }

        #region 試算表パターンレイアウト更新クラス。

        /// <summary> 試算表パターンレイアウト更新クラス。</summary>
        private static class LayoutUpdateFactory
        {
            /// <summary> 生成。 </summary>
            /// <param name="newVersion">新しいバージョン</param>
            /// <returns> レイアウト更新インスタンス。</returns>
            public static LayoutUpdateBase Create(string newVersion)
            {
                // Only the exact string "2" is accepted. Any other value, including null, throws
                // an argument exception that shows the value.
                if (string.Equals("2", newVersion))
                {
                    return new LayoutUpdateFromVersion1To2();
                }

                // 指定バージョンが不正
                throw new TormetoArgumentException(string.Format("newVersion に不正な値 {0}が渡されました。", newVersion));
            }
        }
        #endregion

        #region 試算表パターンレイアウト更新基底クラス。

        /// <summary>試算表パターンレイアウト更新基底クラス。</summary>
        private class LayoutUpdateBase
        {
            #region パブリックメンバ
            /// <summary>レイアウト情報を更新する。 </summary>
            public virtual void UpdateLayoutVersion() { }
            #endregion // パブリックメンバ

            #region プロテクトメソッド

            /// <summary> 試算表パターンレイアウト情報生成。</summary>
            protected BETrialBalanceLayout CreateLayout(int id, int trialBalanceHeaderId,
                                                        int orderNumber, PaperType paperType,
                                                        DisplayItemType displayItemType,
                                                        GroupCategory groupCategory, long groupType,
                                                        DrCrMode drCrMode, string itemCode, string itemName,
                                                        int componentRatioDivId, AccountFormOutType accountFormOutType,
                                                        string accountFormVerticalHeading, int parentId,
                                                        int pattern, int version)
            {
                // Copies every argument straight onto a new layout entity; no id is generated and
                // nothing is saved.
                BETrialBalanceLayout result = new BETrialBalanceLayout()
                {
                    Id = id,
                    TrialBalanceHeaderId = trialBalanceHeaderId,
                    OrderNumber = orderNumber,
                    PaperType = paperType,
                    DisplayItemType = displayItemType,
                    GroupCategory = groupCategory,
                    GroupType = groupType,
                    DrCrMode = drCrMode,
                    ItemCode = itemCode,
                    ItemName = itemName,
                    ComponentRatioDivId = componentRatioDivId,
                    AccountFormOutType = accountFormOutType,
                    AccountFormVerticalHeading = accountFormVerticalHeading,
                    ParentId = parentId,
                    Pattern = pattern,
                    Version = version
                };
                return result;
            }
            #endregion // プロテクトメソッド
        }
        #endregion

        #region 試算表パターンレイアウト更新1→2クラス。

        /// <summary>試算表パターンレイアウト更新1→2クラス。（データパターン1用）</summary>
        /// 追加・削除が発生するバージョンアップの場合はここにクラスを追加し、
        /// LayoutUpdateFactoryの分岐にクラスを追加する。
        private class LayoutUpdateFromVersion1To2 : LayoutUpdateBase
        {
            #region パブリックメンバ
            /// <summary>レイアウト情報を更新する。 </summary>
            public override void UpdateLayoutVersion()
            {
                //更新情報を作成する。
                List<BETrialBalanceLayout> updateLayout = UpdateLayout();

                //追加情報を作成する。
                List<BETrialBalanceHeader> headerList = FindHeader();
                // Order matters. Existing pattern-1 layouts at OrderNumber 113 or above are first
                // shifted up by 4 and stamped version 2, and then four new rows per header fill
                // 113 to 116. Example: a row at 113 moves to 117, 112 stays put, and the new rows
                // take 113, 114, 115 and 116.
                InsertLayout(headerList, updateLayout);
            }
            #endregion // パブリックメンバ

            #region プライベートメソッド

            /// <summary> 試算表ヘッダー取得。</summary>
            private List<BETrialBalanceHeader> FindHeader()
            {
                BETrialBalancePatternCondition beCondition = new BETrialBalancePatternCondition();
                beCondition.DataPattern = LayoutUpdateDefine.Pattern;
                beCondition.OrderBy = Acc.BusinessEntity.BETrialBalancePatternCondition.OrderByType.TrialBalancePatternId;
                // Headers of data pattern 1 are ordered by pattern id, so each header gets its
                // block of new layout ids in that order.
                return DAFactory.Instance.CreateDATrialBalancePattern().SelectHeader(beCondition);
            }

            /// <summary> 試算表レイアウト情報更新。</summary>
            private List<BETrialBalanceLayout> UpdateLayout()
            {
                var updateLayoutList = CreateUpdateLayout();
                if (updateLayoutList.Count == 0)
                {
                    // With no pattern-1 layouts, null is returned and InsertLayout skips all
                    // inserts.
                    return null;
                }
                int affectedCount;
                // The insert step searches the list returned by the batch update, not the list
                // that was built.
                return DAFactory.Instance.CreateDATrialBalancePattern().BatchUpdateOrderNumberAndVersion(updateLayoutList, out affectedCount);
            }

            /// <summary> 更新レイアウト情報生成。 </summary>
            private List<BETrialBalanceLayout> CreateUpdateLayout()
            {
                // 存在するレイアウトのvar拡張①
                return DAFactory.Instance.CreateDATrialBalancePattern().SelectLayout(null)
                                         .Where(layout => layout.Pattern == LayoutUpdateDefine.Pattern)
                                         .Select(layout =>
                                                {
                                                    // Select changes the selected layout entities in
                                                    // place before they are batch-updated.
                                                    layout.Version = LayoutUpdateDefine.UpdateVersion; // バージョン2
                                                    // Example: OrderNumber 120 becomes 124; 50 stays 50.
                                                    layout.OrderNumber += layout.OrderNumber >= 113 ? LayoutUpdateDefine.OrderNumberIncrement : 0;
                                                    return layout;
                                                }).ToList();
            }

            /// <summary> レイアウト情報Insert。</summary>
            private void InsertLayout(List<BETrialBalanceHeader> headerList, List<BETrialBalanceLayout> layoutList)
            {
                // Nothing is inserted when there are no pattern-1 headers or nothing was updated.
                if (headerList.Count == 0 || layoutList == null)
                {
                    return;
                }

                DAIdGenerator generator = new DAIdGenerator();
                DATrialBalancePattern dataLayout = DAFactory.Instance.CreateDATrialBalancePattern();

                // Reads the layout table's current id counter without advancing it. The new ids
                // are derived from this value, and the counter is advanced only after the batch
                // insert.
                int maxId = Convert.ToInt32(generator.Peek(dataLayout.PhysicalTableNameLayout));

                var beInsertLayoutList = CreateInsertLayoutList(headerList, layoutList, maxId);

                int affectedCount;

                var beFirstLayoutList = dataLayout.BatchInsertLayout(beInsertLayoutList, out affectedCount);

                // Advances the id counter by the number of rows the batch insert returned.
                // Example: two headers from maxId 900 use 901 to 908, and the counter moves on by
                // 8.
                generator.NewInCurrentSession(dataLayout.PhysicalTableNameLayout, beFirstLayoutList.Count);

            }

            /// <summary> 追加レイアウト情報生成。</summary>
            private List<BETrialBalanceLayout> CreateInsertLayoutList(List<BETrialBalanceHeader> headerList, List<BETrialBalanceLayout> layoutList, int maxId)
            {
                List<BETrialBalanceLayout> result = new List<BETrialBalanceLayout>();

                // Computed once and shared by the Kmk and Calc rows of every header.
                var userGroupType = KmkAttributeGroupTool.GetGroupType(
                   1, KmkAttributeGroupType.CsvUserDef1);

                for (int count = 0; count < headerList.Count; count++)
                {
                    int id = maxId + LayoutUpdateDefine.InsertLayoutCount * count;
                    // Example: for the second header with maxId 900, id is 904, the rows get 905
                    // to 908, and maxOrderNumber is 908. That value is the fourth row's id, so the
                    // Kmk row and the SumLine row take the Calc row as their ParentId.
                    int maxOrderNumber = id + LayoutUpdateDefine.InsertLayoutCount;
                    var headerId = headerList[count].Id;

                    // The header's running-total layout whose calculation type is component ratio
                    // must exist among the updated layouts, because its Id is read without a null
                    // check. All four new rows use it as their ComponentRatioDivId.
                    int kansanSagakutouId = layoutList.Find(layout => IsComponentRatioDivId(layout, headerId)).Id;

                    // A top-level separator line at 113, with no group type or name.
                    result.Add(CreateInsertLayout(
                        id + 1, headerId, 113,
                        DisplayItemType.Line, 0, DrCrMode.None, string.Empty, string.Empty,
                        kansanSagakutouId,
                        AccountFormOutType.No, 0));

                    // A credit-side account row at 114, with the user-defined group type and the
                    // account name. It is a child of the Calc row.
                    result.Add(CreateInsertLayout(
                        id + 2, headerId, 114,
                        DisplayItemType.Kmk, userGroupType, DrCrMode.Cr, string.Empty, LayoutUpdateDefine.ItemName_KmkTaKansanSagakutou,
                        kansanSagakutouId,
                        AccountFormOutType.Simple, maxOrderNumber));

                    // A sum line at 115, also a child of the Calc row.
                    result.Add(CreateInsertLayout(
                        id + 3, headerId, 115,
                        DisplayItemType.SumLine, 0, DrCrMode.None, string.Empty, LayoutUpdateDefine.ItemName_Line,
                        kansanSagakutouId,
                        AccountFormOutType.No, maxOrderNumber));

                    // The top-level credit-side calculation row at 116, which the two rows above
                    // point to as their parent.
                    result.Add(CreateInsertLayout(
                        id + 4, headerId, 116,
                        DisplayItemType.Calc, userGroupType, DrCrMode.Cr, "T53", LayoutUpdateDefine.ItemName_CalcTaKansanSagakutou,
                        kansanSagakutouId,
                        AccountFormOutType.Simple, 0));

                }

                return result;
            }

            /// <summary>
            /// 構成比計算の集計部品レイアウトの判定
            /// </summary>
            private bool IsComponentRatioDivId(BETrialBalanceLayout layout, int headerId)
            {
                // All three conditions must hold: the same header, the running-total group
                // category, and the component-ratio calculation type read from the layout's group
                // type.
                return layout.TrialBalanceHeaderId == headerId // ヘッダが同じ
                    && layout.GroupCategory == GroupCategory.Rununing // 集計部品
                    && KmkAttributeGroupTool.GetCalculateType(1, layout.GroupType)
                    == KmkAttributeCalculateType.ComponentRatio; // 集計属性が構成比計算
            }

            #region 標準追加レイアウト情報生成用。

            protected BETrialBalanceLayout CreateInsertLayout(int id, int trialBalanceHeaderId,
                                                              int orderNumber, DisplayItemType displayItemType,
                                                              long groupType,
                                                              DrCrMode drCrMode, string itemCode, string itemName,
                                                              int componentRatioDivId, AccountFormOutType accountFormOutType,
                                                              int parentId)
            {
                // Fixes every added row to the trial balance statement, the non-running group
                // category, an empty vertical heading, data pattern 1 and version 2.
                return CreateLayout(id, trialBalanceHeaderId,
                            orderNumber, PaperType.TrialBalanceStatement,
                            displayItemType, GroupCategory.NotRununing,
                            groupType, drCrMode, itemCode, itemName,
                            componentRatioDivId,
                            accountFormOutType, string.Empty, parentId,
                            LayoutUpdateDefine.Pattern, LayoutUpdateDefine.UpdateVersion);
            }
            #endregion
            #endregion // プライベートメソッド

            /// <summary>試算表パターンレイアウト更新1→2（データパターン1用）定数定義。</summary>
            private static class LayoutUpdateDefine
            {
                /// <summary> 更新バージョン。</summary>
                public const int UpdateVersion = 2;

                /// <summary> レイアウト順序増加量。</summary>
                public const int OrderNumberIncrement = 4;

                /// <summary> データパターン。</summary>
                public const int Pattern = 1;

                /// <summary> 貸借対照表　固定資産合計の順序。</summary>
                public const int OrderNumber_FusaiJunsisanGoukei = 123;

                /// <summary> レイアウト情報生成数。</summary>
                public const int InsertLayoutCount = 4;

                /// <summary> 科目名称 その他の評価差額 </summary>
                public const string ItemName_KmkTaKansanSagakutou = "(科目)その他の評価・換算差額";

                /// <summary> 科目名称 横線 </summary>
                public const string ItemName_Line = "(－－－)";

                /// <summary> 科目名称 計算 その他の評価差額 </summary>
                public const string ItemName_CalcTaKansanSagakutou = "その他の評価・換算差額等";
            }

        }

        #endregion

        #endregion

        #region ● 他クラスで使用するInternalメソッド

        #region ● 編集情報テーブル用
        /// <summary>
        /// 引数で渡された条件に適合するレコードを取得する。（編集情報テーブル用）
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索対象の一覧（該当データなしの場合は空のListを返す）</returns>
        [TransactionSupport(TransactionMode.Supported)]
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindEdit_Internal + ExpErrCode)]
        BusinessEntityResult<List<BETrialBalanceEdit>> IBCTrialBalancePatternInternal.FindEdit_Internal(BETrialBalanceLayoutAndEditCondition beCondition)
        {
            BusinessEntityResult<List<BETrialBalanceEdit>> result = new BusinessEntityResult<List<BETrialBalanceEdit>>();

            // Reads edit rows directly, with no context and no condition check, so a null or
            // malformed condition goes straight to the data layer.
            result.Target = DAFactory.Instance.CreateDATrialBalancePattern().SelectEdit(beCondition);
            return result;
        }
        #endregion

        #region ● パターン名称用

        /// <summary>
        /// 指定データパターンで一意となるパターン名称を取得する。
        /// </summary>
        /// <param name="dataPattern">試算表パターン</param>
        /// <returns>処理結果情報を返します。</returns>
        [TransactionSupport(TransactionMode.Supported)]
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_GetUniquePatternName + ExpErrCode)]
        BusinessStringResult IBCTrialBalancePatternInternal.GetUniquePatternName_Internal(int dataPattern)
        {
            BCTrialBalancePatternGetUniquePatternNameContext context = new BCTrialBalancePatternGetUniquePatternNameContext(MethodCode_GetUniquePatternName, dataPattern);
            // The separate context does all the work and builds the result itself.
            return context.ExecuteGetUniquePatternName();
        }

        /// <summary>
        /// Public and parameterless, so Get can create an instance directly to call FindLayout.
        /// </summary>
        public BCTrialBalancePattern()
        {
        }

        #endregion

        #endregion

        #endregion

        #region ● プライベートメソッド

        /// <summary>
        /// 編集情報から登録用の試算表編集データを生成します。
        /// </summary>
        /// <param name="headerId">試算表ヘッダーID</param>
        /// <param name="editItem">試算表編集情報</param>
        /// <param name="paperType">帳票種類</param>
        /// <returns>試算表編集データ一覧</returns>
        private List<BETrialBalanceEdit> CreateNewTrialBalanceEdit(int headerId, BETrialBalanceEditItem editItem, PaperType paperType)
        {
            List<BETrialBalanceEdit> result = new List<BETrialBalanceEdit>();
            BETrialBalanceEdit beEdit = null;

            switch (editItem.DisplayItemType)
            {
                case DisplayItemType.Combine:
                    // A Combine item produces one row per source account, all with the same target
                    // account, OrderNumber 0 and ParentId 0. It returns early, so the shared
                    // assignments at the end never touch these rows.
                    for (int count = editItem.CombineFromKmkIdList.Count, index = 0; index < count; index++)
                    {
                        beEdit = new BETrialBalanceEdit();
                        beEdit.Id = editItem.Id;
                        beEdit.TrialBalanceHeaderId = headerId;
                        beEdit.OrderNumber = 0;
                        beEdit.PaperType = paperType;
                        beEdit.DisplayItemType = editItem.DisplayItemType;
                        beEdit.InsertPositionKmkCode = string.Empty;
                        beEdit.CalcStartKmkCode = editItem.CalcStartKmkCode;
                        beEdit.CalcEndKmkCode = editItem.CalcEndKmkCode;
                        beEdit.TrialBalanceLayoutId = editItem.TrialBalanceLayoutId;
                        beEdit.CombineFromKmkId = editItem.CombineFromKmkIdList[index];
                        beEdit.CombineForKmkId = editItem.CombineForKmkId;
                        beEdit.ParentId = 0;
                        beEdit.DrCrMode = editItem.DrCrMode;
                        beEdit.ItemName = string.Empty;
                        beEdit.RatioClass = editItem.RatioClass;
                        result.Add(beEdit);
                    }
                    return result;
                // A Calc row keeps the caller's order, calculation range, insert position,
                // debit/credit mode and name.
                case DisplayItemType.Calc:
                    beEdit = new BETrialBalanceEdit();
                    beEdit.OrderNumber = editItem.OrderNumber;
                    beEdit.CalcStartKmkCode = editItem.CalcStartKmkCode;
                    beEdit.CalcEndKmkCode = editItem.CalcEndKmkCode;
                    beEdit.InsertPositionKmkCode = editItem.InsertPositionKmkCode;
                    beEdit.DrCrMode = editItem.DrCrMode;
                    beEdit.ItemName = editItem.ItemName;
                    break;
                // A Hidden row clears order, codes, mode and name, and keeps only the shared
                // fields set after the switch.
                case DisplayItemType.Hidden:
                    beEdit = new BETrialBalanceEdit();
                    beEdit.OrderNumber = 0;
                    beEdit.CalcStartKmkCode = string.Empty;
                    beEdit.CalcEndKmkCode = string.Empty;
                    beEdit.InsertPositionKmkCode = string.Empty;
                    beEdit.DrCrMode = DrCrMode.None;
                    beEdit.ItemName = string.Empty;
                    break;
                // A Title row keeps only the item name.
                case DisplayItemType.Title:
                    beEdit = new BETrialBalanceEdit();
                    beEdit.OrderNumber = 0;
                    beEdit.CalcStartKmkCode = string.Empty;
                    beEdit.CalcEndKmkCode = string.Empty;
                    beEdit.InsertPositionKmkCode = string.Empty;
                    beEdit.DrCrMode = DrCrMode.None;
                    beEdit.ItemName = editItem.ItemName;
                    break;
                // Line-style rows keep their order and insert position and have no mode or name.
                case DisplayItemType.SumLine:
                case DisplayItemType.Line:
                case DisplayItemType.Blank:
                    beEdit = new BETrialBalanceEdit();
                    beEdit.OrderNumber = editItem.OrderNumber;
                    beEdit.CalcStartKmkCode = string.Empty;
                    beEdit.CalcEndKmkCode = string.Empty;
                    beEdit.InsertPositionKmkCode = editItem.InsertPositionKmkCode;
                    beEdit.DrCrMode = DrCrMode.None;
                    beEdit.ItemName = string.Empty;
                    break;
                // An Expand row keeps the debit/credit mode and the account to expand, and clears
                // order and codes.
                case DisplayItemType.Expand:
                    beEdit = new BETrialBalanceEdit();
                    beEdit.OrderNumber = 0;
                    beEdit.InsertPositionKmkCode = string.Empty;
                    beEdit.CalcStartKmkCode = string.Empty;
                    beEdit.CalcEndKmkCode = string.Empty;
                    beEdit.DrCrMode = editItem.DrCrMode;
                    beEdit.ItemName = string.Empty;
                    beEdit.ExpandKmkId = editItem.ExpandKmkId;
                    break;
            }

            // Shared fields for every single-row type. The combine account ids are cleared, and
            // ParentId comes from the edit item; CreateEditItem may later replace it with the
            // layout's parent.
            beEdit.Id = editItem.Id;
            beEdit.TrialBalanceHeaderId = headerId;
            beEdit.PaperType = paperType;
            beEdit.DisplayItemType = editItem.DisplayItemType;
            beEdit.TrialBalanceLayoutId = editItem.TrialBalanceLayoutId;
            beEdit.CombineFromKmkId = 0;
            beEdit.CombineForKmkId = 0;
            beEdit.ParentId = editItem.ParentId;
            beEdit.RatioClass = editItem.RatioClass;
            result.Add(beEdit);
            return result;
        }

        /// <summary>
        /// 編集情報を追加します。
        /// </summary>
        private List<BETrialBalanceEditItem> CreateEditItem(List<BETrialBalanceEdit> beEditList, List<BETrialBalanceEdit> masterEditList, BETrialBalanceLayout masterLayout, ref DateTime updateTime, DatabaseCollationType collationType)
        {
            List<BETrialBalanceEditItem> modifiedEditItemList = new List<BETrialBalanceEditItem>();
            BETrialBalanceEdit modifiedEdit = null;
            List<BETrialBalanceEdit> targetEditList = null;
            int affectedCount = 0;
            int maxOrderNumber = 0;

            // The first row decides the branch. Only Combine produces more than one row.
            switch (beEditList[0].DisplayItemType)
            {
                case DisplayItemType.Calc:
                case DisplayItemType.SumLine:
                case DisplayItemType.Line:
                case DisplayItemType.Blank:
                    // The row takes the layout's parent only when the layout has one. Insert
                    // positions matter only under Kmk layouts, so they are cleared for any other
                    // layout type.
                    if (masterLayout.ParentId != 0)
                    {
                        beEditList[0].ParentId = masterLayout.ParentId;
                    }
                    if (masterLayout.DisplayItemType != DisplayItemType.Kmk)
                    {
                        beEditList[0].InsertPositionKmkCode = string.Empty;
                    }

                    //同じ挿入位置の編集情報を取得
                    targetEditList = masterEditList.FindAll((edit) =>
                    {
                        if (edit.TrialBalanceLayoutId != beEditList[0].TrialBalanceLayoutId)
                        {
                            return false;
                        }
                        if (edit.ParentId != beEditList[0].ParentId)
                        {
                            return false;
                        }
                        if (!string.IsNullOrEmpty(edit.InsertPositionKmkCode) && !StringTool.Equals(edit.InsertPositionKmkCode, beEditList[0].InsertPositionKmkCode, collationType))
                        {
                            return false;
                        }
                        return true;
                    });

                    // A positive order means insert at that position: every sibling at or after it
                    // moves down one and is saved. Example: with siblings 1, 2 and 3, a new row at
                    // 2 turns them into 1, 3 and 4.
                    if (beEditList[0].OrderNumber > 0)
                    {
                        //挿入位置以降の順序を繰り下げる
                        targetEditList.ForEach((target) =>
                        {
                            if (target.OrderNumber < beEditList[0].OrderNumber)
                            {
                                return;
                            }
                            target.OrderNumber++;
                            modifiedEdit = DAFactory.Instance.CreateDATrialBalancePattern().UpdateEdit(target, out affectedCount);
                            modifiedEditItemList.Add(ConvertEditIntoEditItem(modifiedEdit));
                        });
                    }
                    else
                    {
                        //末尾に追加する
                        targetEditList.ForEach((edit) =>
                        {
                            maxOrderNumber = maxOrderNumber > edit.OrderNumber ? maxOrderNumber : edit.OrderNumber;
                        });
                        // An order of 0 or less appends after the highest sibling. With no
                        // siblings the new row gets order 1.
                        beEditList[0].OrderNumber = maxOrderNumber + 1;
                    }

                    modifiedEdit = DAFactory.Instance.CreateDATrialBalancePattern().InsertEdit(beEditList[0]);
                    modifiedEditItemList.Add(ConvertEditIntoEditItem(modifiedEdit));
                    // The inserted row's update time becomes the header's write marker.
                    updateTime = modifiedEdit.UpdateTime;
                    break;
                case DisplayItemType.Combine:
                    List<int> combineFromKmkIdList = new List<int>();
                    // Every combine row is inserted with the layout's parent. The returned items
                    // then all get the same list object of inserted source account ids. Example:
                    // sources 11 and 12 give two items, each listing 11 and 12.
                    beEditList.ForEach((edit) =>
                    {
                        edit.ParentId = masterLayout.ParentId;
                        modifiedEdit = DAFactory.Instance.CreateDATrialBalancePattern().InsertEdit(edit);
                        combineFromKmkIdList.Add(modifiedEdit.CombineFromKmkId);
                        modifiedEditItemList.Add(ConvertEditIntoEditItem(modifiedEdit));
                    });
                    modifiedEditItemList.ForEach((edit) =>
                    {
                        edit.CombineFromKmkIdList = combineFromKmkIdList;
                    });
                    // The write marker comes from the last row inserted.
                    updateTime = modifiedEdit.UpdateTime;
                    break;
                case DisplayItemType.Hidden:
                case DisplayItemType.Title:
                case DisplayItemType.Expand:
                    // These types are inserted once, take the layout's parent and do not renumber
                    // any siblings.
                    beEditList[0].ParentId = masterLayout.ParentId;
                    modifiedEdit = DAFactory.Instance.CreateDATrialBalancePattern().InsertEdit(beEditList[0]);
                    modifiedEditItemList.Add(ConvertEditIntoEditItem(modifiedEdit));
                    updateTime = modifiedEdit.UpdateTime;
                    break;
                default:
                    // Any other display item type throws before anything is written.
                    throw AccExceptionFactory.CreateInvalidEnumException("出力区分");
            }

            return modifiedEditItemList;
        }

        /// <summary>
        /// 編集情報を更新します。
        /// </summary>
        private List<BETrialBalanceEditItem> ModifyEditItem(List<BETrialBalanceEdit> beEditList, List<BETrialBalanceEdit> masterEditList, BETrialBalanceLayout masterLayout, ref DateTime updateTime, DatabaseCollationType collationType)
        {
            List<BETrialBalanceEditItem> modifiedEditItemList = new List<BETrialBalanceEditItem>();
            BETrialBalanceEdit modifiedEdit = null;
            BETrialBalanceEdit targetEdit = null;
            int affectedCount = 0;
            DisplayItemType displayItemType = beEditList[0].DisplayItemType;

            // Only Calc and Title rows can be modified. Any other type returns an empty list and
            // leaves updateTime unset, so Modify does not rewrite the header.
            if (displayItemType == DisplayItemType.Calc || displayItemType == DisplayItemType.Title)
            {
                // A Title always takes the layout's parent. A Calc takes it only when the layout
                // has a nonzero parent, and otherwise keeps the caller's ParentId.
                if (beEditList[0].DisplayItemType != DisplayItemType.Calc || masterLayout.ParentId != 0)
                {
                    beEditList[0].ParentId = masterLayout.ParentId;
                }

                // The stored row is found by layout, parent, insert position and order number, and
                // it is used without a null check, so it must match exactly.
                targetEdit = masterEditList.Find((edit) =>
                {
                    if (edit.TrialBalanceLayoutId != beEditList[0].TrialBalanceLayoutId)
                    {
                        return false;
                    }
                    if (edit.ParentId != beEditList[0].ParentId)
                    {
                        return false;
                    }
                    if (!string.IsNullOrEmpty(edit.InsertPositionKmkCode) && !StringTool.Equals(edit.InsertPositionKmkCode, beEditList[0].InsertPositionKmkCode, collationType))
                    {
                        return false;
                    }
                    if (edit.OrderNumber != beEditList[0].OrderNumber)
                    {
                        return false;
                    }
                    return true;
                });

                // Only the calculation range, the mode (for Calc) and the name are changed; every
                // other column keeps its stored value.
                if (beEditList[0].DisplayItemType == DisplayItemType.Calc)
                {
                    targetEdit.CalcStartKmkCode = beEditList[0].CalcStartKmkCode;
                    targetEdit.CalcEndKmkCode = beEditList[0].CalcEndKmkCode;
                    targetEdit.DrCrMode = beEditList[0].DrCrMode;
                }
                targetEdit.ItemName = beEditList[0].ItemName;

                modifiedEdit = DAFactory.Instance.CreateDATrialBalancePattern().UpdateEdit(targetEdit, out affectedCount);
                modifiedEditItemList.Add(ConvertEditIntoEditItem(modifiedEdit));
                updateTime = modifiedEdit.UpdateTime;
            }

            return modifiedEditItemList;
        }

        /// <summary>
        /// 編集情報を削除します。
        /// </summary>
        private List<BETrialBalanceEditItem> EraseEditItem(List<BETrialBalanceEdit> beEditList, int headerId, List<BETrialBalanceEdit> masterEditList, ref DateTime updateTime, DatabaseCollationType collationType)
        {
            List<BETrialBalanceEditItem> modifiedEditItemList = new List<BETrialBalanceEditItem>();
            BETrialBalanceEdit modifiedEdit = null;
            int affectedCount = 0;

            switch (beEditList[0].DisplayItemType)
            {
                case DisplayItemType.Calc:
                case DisplayItemType.SumLine:
                case DisplayItemType.Line:
                case DisplayItemType.Blank:
                    // Siblings are matched by the same rules as on insert. The row with the
                    // requested Id is deleted. Each other sibling whose order is at or after the
                    // requested order moves up one. Example: with siblings 1, 2, 3 and 4, deleting
                    // 2 turns 3 into 2 and 4 into 3.
                    masterEditList.ForEach((edit) =>
                    {
                        if (edit.TrialBalanceLayoutId != beEditList[0].TrialBalanceLayoutId)
                        {
                            return;
                        }
                        if (edit.ParentId != beEditList[0].ParentId)
                        {
                            return;
                        }
                        if (!string.IsNullOrEmpty(edit.InsertPositionKmkCode) && !StringTool.Equals(edit.InsertPositionKmkCode, beEditList[0].InsertPositionKmkCode, collationType))
                        {
                            return;
                        }
                        if (edit.Id == beEditList[0].Id)
                        {
                            DAFactory.Instance.CreateDATrialBalancePattern().DeleteEditFromEditId(beEditList[0].Id);
                            return;
                        }
                        if (edit.OrderNumber < beEditList[0].OrderNumber)
                        {
                            return;
                        }

                        //削除位置以降の順序を繰り上げる
                        edit.OrderNumber--;
                        modifiedEdit = DAFactory.Instance.CreateDATrialBalancePattern().UpdateEdit(edit, out affectedCount);
                        modifiedEditItemList.Add(ConvertEditIntoEditItem(modifiedEdit));
                    });
                    // When no sibling had to be renumbered, the current time marks the write so
                    // that the header is still rewritten.
                    updateTime = modifiedEdit == null ? DateTime.Now : modifiedEdit.UpdateTime;
                    break;
                case DisplayItemType.Combine:
                    // The first stored row with the same target account identifies the combine
                    // group. Every combine row for that account in this header is then deleted
                    // together.
                    BETrialBalanceEdit combineEdit = masterEditList.Find((item) => item.CombineForKmkId == beEditList[0].CombineForKmkId);
                    DAFactory.Instance.CreateDATrialBalancePattern().DeleteEditForCombine(combineEdit.CombineForKmkId, headerId);
                    updateTime = DateTime.Now;
                    break;
                case DisplayItemType.Hidden:
                case DisplayItemType.Title:
                case DisplayItemType.Expand:
                    // Deleted by Id alone, with no reordering.
                    DAFactory.Instance.CreateDATrialBalancePattern().DeleteEditFromEditId(beEditList[0].Id);
                    updateTime = DateTime.Now;
                    break;
            }

            return modifiedEditItemList;
        }

        /// <summary>
        /// 試算表編集データを編集情報に変換します。
        /// </summary>
        private BETrialBalanceEditItem ConvertEditIntoEditItem(BETrialBalanceEdit beEdit)
        {
            // The collection initializer calls Add on the list the new item already holds, so the
            // item ends up with exactly one source account id.
            return new BETrialBalanceEditItem()
            {
                Id = beEdit.Id,
                TrialBalanceLayoutId = beEdit.TrialBalanceLayoutId,
                DisplayItemType = beEdit.DisplayItemType,
                OrderNumber = beEdit.OrderNumber,
                PaperType = beEdit.PaperType,
                InsertPositionKmkCode = beEdit.InsertPositionKmkCode,
                CalcStartKmkCode = beEdit.CalcStartKmkCode,
                CalcEndKmkCode = beEdit.CalcEndKmkCode,
                CombineForKmkId = beEdit.CombineForKmkId,
                CombineFromKmkIdList = { beEdit.CombineFromKmkId },
                DrCrMode = beEdit.DrCrMode,
                ItemName = beEdit.ItemName,
                RatioClass = beEdit.RatioClass,
                ParentId = beEdit.ParentId,
                ExpandKmkId = beEdit.ExpandKmkId
            };
        }

        #endregion

        #region 定数定義

        /// <summary>試算表パターン登録関連で使用するデータベース制約情報。</summary>
        internal static class DbConstraints
        {
            /// <summary>名称のユニーク制約。</summary>
            public const string UK_TrialBalancePattern_Name = "UK_TrialBalanceHeader_Name";

            /// <summary>試算表タイトルセット外部キー制約。</summary>
            public const string FK_TrialBalanceHeader_TitleSetId = "FK_TrialBalanceHeader_TitleSetId";
        }
        #endregion // 定数定義
    }
}
