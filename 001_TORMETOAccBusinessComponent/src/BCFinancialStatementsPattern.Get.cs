/*
 * Loads, counts and changes financial-statement patterns, meaning a header with its layout, edit
 * and note rows, and re-initializes or re-versions their layout data. Each public method follows
 * the same path. It builds a BCFinancialStatementsPatternMethodContext around a fresh result,
 * registers constraints, calls CheckConstraints, and returns at once if the status is Error.
 * Otherwise it works on the header the context holds in Source, through the DAFactory data-access
 * objects. Methods that take a lock either copy the lock details onto the result or call
 * context.Unlock once the work is done. Get assembles its item list from the axis rows produced by
 * the financial-statements component, then keeps only the edit rows whose layout matches one of
 * those items.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
  /// <summary>
  /// 決算書パターンのビジネスコンポーネントです。
  /// </summary>
  public partial class BCFinancialStatementsPattern : ContextBoundObject, IBCFinancialStatementsPatternInternal, IBCFinancialStatementsPattern
  {
    #region -- IBCFinancialStatementsPattern --

    /// <summary>
    /// 決算書パターンを取得します。
    /// </summary>
    /// <param name="headerId">決算書ヘッダID</param>
    /// <param name="forUpdate">更新用読込フラグ</param> 
    /// <param name="outputSheetType">帳票種別</param>
    /// <param name="bookType">レイアウトデータ帳簿区分</param>
    /// <returns>処理結果を保持した[決算書パターン]を返却します。</returns>
    /// <remarks><paramref name="forUpdate"/> = true の場合、レコードロックします。</remarks>
    [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + "060900")]
    [TransactionSupport(TransactionMode.Required)]
    public BusinessEntityWithLockResult<BEFinancialStatementsPattern> Get(int headerId, bool forUpdate, OutputSheetTypeFlags outputSheetType, BookType bookType)
    {
      // CheckConstraints hands back the result object typed as the base class, so this instance is
      // replaced by the cast return value further down.
      BusinessEntityWithLockResult<BEFinancialStatementsPattern> result = new BusinessEntityWithLockResult<BEFinancialStatementsPattern>();
      List<BEFinancialStatementsItem> baseList = new List<BEFinancialStatementsItem>();
      List<BEFinancialStatementsEditItem> editItemList = new List<BEFinancialStatementsEditItem>();
      // The output-sheet flags are expanded into a list of paper types, which later becomes an IN
      // filter for the layout and edit queries.
      List<PaperType> paperTypeList = AxisTool.GetPaperTypeList(outputSheetType);

      // TargetId is the header id the existence and lock constraints resolve; after the check the
      // loaded header is available as context.Source.
      BCFinancialStatementsPatternMethodContext context = new BCFinancialStatementsPatternMethodContext(result);
      context.TargetId = headerId;
      context.MethodCode = MethodCode_Get;

      if (forUpdate)
      {
        // A record lock is taken only for update reads; the lock details reach the caller through
        // ExclusiveRecord at the end.
        context.Constraints.Add(new ConstraintBeginLock());
      }

      // If no header exists for headerId, the check fails with code "003" and the not-exist
      // message.
      context.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

      // On Error the method returns before any of the lookups below, so Target stays unset.
      result = (BusinessEntityWithLockResult<BEFinancialStatementsPattern>)context.CheckConstraints();
      if (result.Status == BusinessStatus.Error) return result;

      BEFinancialStatementsHeader header = (BEFinancialStatementsHeader)context.Source;

      // One condition drives both the layout query and the edit query, so both lists are limited
      // to the same header, book type and paper types.
      var condition = new BEFinancialStatementsLayoutAndEditCondition
      {
        FinancialStatementsHeaderId = header.Id,
        FinancialStatementsHeaderIdOperator = WhereQueryOperator.Equal,
        ReportType = bookType,
        ReportTypeOperator = WhereQueryOperator.Equal,
        PaperTypeCollection = paperTypeList,
        PaperTypeOperator = WhereQueryOperator.In,
      };

      // FindLayout runs on a new instance and performs its own condition check, while
      // FindEdit_Internal goes through the factory and runs no constraints.
      var layoutResult = new BCFinancialStatementsPattern().FindLayout(condition);
      var editResult = BCFactory.Instance.CreateBCFinancialStatementsPatternInternal().FindEdit_Internal(condition);
      // Only the first valuation-out entry for this book type is passed to the axis condition.
      var valuationOutResult = BCFactory.Instance.CreateBCValuationOut().Find(new BEValuationOutCondition { BookType = bookType, BookTypeOperator = WhereQueryOperator.Equal });
      var kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = header.Pattern });

      // The account attribute groups are read with ByCache set, for the same pattern as the
      // account list above.
      var kmkAttributeGroupResult = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition { Pattern = header.Pattern, ByCache = true });
      // Everything the axis computation needs is bundled here; the options request the initial
      // display mode and NotKmkDefaultDrCr.
      var axisCond = new BEFinancialStatementsAxisCondition
      {
        Header = header,
        LayoutList = layoutResult.Target,
        EditList = editResult.Target,
        ValuationOut = valuationOutResult.Target[0],
        KmkList = kmkResult.Target,
        KmkAttributeGroupList = kmkAttributeGroupResult.Target,
        OutputSheet = outputSheetType,
        Option = AxisOptionFlags.InitDisplayMode | AxisOptionFlags.NotKmkDefaultDrCr
      };

      // Each axis row becomes one base item in the order the axis list returns. ParentId is stored
      // as ReflectId. KmkId is read from axis.Kmk only for account rows and is 0 for every other
      // display item type.
      BCFactory.Instance.CreateBCFinancialStatementsInternal().GetAxis_Internal(axisCond).Target.ForEach(
        delegate(BEFinancialStatementsAxis axis)
        {
          BEFinancialStatementsItem item = new BEFinancialStatementsItem()
          {
            EditId = axis.EditId,
            DisplayMode = axis.DisplayMode,
            DrCrMode = axis.DrCrMode,
            FsDisplayItemType = axis.DisplayItemType,
            ItemName = axis.ItemName,
            ItemName2 = axis.ItemName2,
            MoneyDisplayMode = axis.MoneyDisplayMode,
            OrderNumber = axis.OrderNumber,
            PaperType = axis.PaperType,
            ReflectId = axis.ParentId,
            Indent = axis.Indent,
            FinancialStatementsLayoutId = axis.LayoutId,
            KmkId = axis.DisplayItemType == FsDisplayItemType.Kmk ? axis.Kmk.Id : 0,
            GroupCategory = axis.GroupCategory,
            GroupType = axis.GroupType
          };

          baseList.Add(item);
        });

      // An edit row is kept only if some base item has the same layout id. For example, with base
      // layout ids {10, 11}, an edit for layout 12 is dropped. The lookup is a linear scan of
      // baseList for each edit.
      editResult.Target.ForEach(delegate(BEFinancialStatementsEdit edit)
      {
        if (baseList.Find(delegate(BEFinancialStatementsItem item)
        {
          return item.FinancialStatementsLayoutId == edit.FinancialStatementsLayoutId;
        }) == null)
        {
          return;
        }

        // Matching edits are converted into edit items in the order editResult returns them.
        editItemList.Add(ConvertEditToEditItem(edit));
      });

      // The pattern combines the loaded header with the filtered base and edit lists.
      result.Target = new BEFinancialStatementsPattern
      {
        Header = header,
        Base = baseList,
        Edit = editItemList
      };

      // ExclusiveRecord carries whatever lock record the context holds, which lets an update read
      // pass its lock on to the caller.
      result.ExclusiveRecord = context.ExclusiveRecord;


      return result;
    }

    /// <summary>
    /// 決算書ヘッダーを取得します。
    /// </summary>
    /// <param name="headerId">決算書ヘッダID</param>
    /// <param name="forUpdate">更新用読込フラグ</param> 
    /// <returns>処理結果を保持した[決算書ヘッダー]を返却します。</returns>
    /// <remarks><paramref name="forUpdate"/> = true の場合、レコードロックします。</remarks>
    [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + "062900")]
    [TransactionSupport(TransactionMode.Required)]
    public BusinessEntityWithLockResult<BEFinancialStatementsHeader> GetHeader(int headerId, bool forUpdate)
    {
      // Uses the same constraint flow as Get, but returns the loaded header alone without building
      // any layout or edit data.
      BusinessEntityWithLockResult<BEFinancialStatementsHeader> result = new BusinessEntityWithLockResult<BEFinancialStatementsHeader>();

      BCFinancialStatementsPatternMethodContext context = new BCFinancialStatementsPatternMethodContext(result);
      context.TargetId = headerId;
      context.MethodCode = MethodCode_GetHeader;

      if (forUpdate)
      {
        context.Constraints.Add(new ConstraintBeginLock());
      }

      // A missing header produces code "003"; when forUpdate is false, no lock is requested.
      context.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

      result = (BusinessEntityWithLockResult<BEFinancialStatementsHeader>)context.CheckConstraints();
      if (result.Status == BusinessStatus.Error) return result;

      // The header comes straight from context.Source, as loaded during the constraint check.
      result.Target = (BEFinancialStatementsHeader)context.Source;

      result.ExclusiveRecord = context.ExclusiveRecord;

      return result;
    }

    /// <summary>
    /// 決算書パターンヘッダーの登録件数を取得します。
    /// </summary>
    /// <param name="beCondition">[決算書条件]を指定します。</param>
    /// <returns>処理結果を保持した[決算書ヘッダー件数]を返却します。</returns>
    [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + "070900")]
    [TransactionSupport(TransactionMode.Supported)]
    public BusinessIntResult GetCount(BEFinancialStatementsHeaderCondition beCondition)
    {

      // The count is returned in BusinessValue; on a failed check it is never set.
      BusinessIntResult result = new BusinessIntResult();

      BCMethodContext context = new BCFinancialStatementsPatternMethodContext(result);
      context.Condition = beCondition;
      context.MethodCode = MethodCode_GetCount;

      // The condition entity is validated first; only a passing condition reaches SelectCount.
      context.Constraints.Add(new ExceptionConstraintConditionSpec(true));

      result = (BusinessIntResult)context.CheckConstraints();
      if (result.Status == BusinessStatus.Error) return result;

      result.BusinessValue = DAFactory.Instance.CreateDAFinancialStatementsPattern().SelectCount(beCondition);

      return result;
    }

    /// <summary>
    /// 決算書パターンを変更します。
    /// </summary>
    /// <param name="beFinancialStatementsHeader">[決算書ヘッダー]を指定します。</param>
    /// <param name="beFSNotesList">[決算書注記]を指定します。</param>
    /// <returns>処理結果を保持した[決算書ヘッダー]を返却します。</returns>
    /// <remarks>DuplicateKeyConstraintException, TORMETOUpdateConcurrencyException 例外が発生する可能性があります。</remarks>
    [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + "021900")]
    [TransactionSupport(TransactionMode.Required)]
    public BusinessEntityResult<BEFinancialStatementsHeader> ModifyNotes(BEFinancialStatementsHeader beFinancialStatementsHeader, List<BEFinancialStatementsNotes> beFSNotesList)
    {
      // Adds note rows for an existing header and then updates the header itself.
      BusinessEntityResult<BEFinancialStatementsHeader> result = new BusinessEntityResult<BEFinancialStatementsHeader>();

      BCFinancialStatementsPatternMethodContext context = new BCFinancialStatementsPatternMethodContext(result);
      context.Target = beFinancialStatementsHeader;
      context.TargetNotesList = beFSNotesList;
      context.MethodCode = MethodCode_ModifyNotes;

      // The constraints run in this order: null checks on the header and note list, entity specs,
      // existence of the header and notes, update checks with code "004", then the lock check.
      context.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("決算書ヘッダー")));
      context.Constraints.Add(new ExceptionConstraintNotesListNotNull());
      context.Constraints.Add(new ExceptionConstraintEntitySpec(beFinancialStatementsHeader));
      context.Constraints.Add(new ExceptionConstraintNotesListSpec());
      context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(Info, beFinancialStatementsHeader)));
      context.Constraints.Add(new ConstraintExistNotesList());
      context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(Info, beFinancialStatementsHeader)));
      context.Constraints.Add(new ConstraintUpdateNotesList());
      context.Constraints.Add(new ExceptionConstraintLocked());

      result = (BusinessEntityResult<BEFinancialStatementsHeader>)context.CheckConstraints();
      if (result.Status == BusinessStatus.Error) return result;

      // The stored header loaded by the checks is the one written back, not the argument passed
      // in.
      BEFinancialStatementsHeader header = (BEFinancialStatementsHeader)context.Source;

      // affectedCount collects the insert counts, but the out argument of UpdateHeader later
      // replaces that sum.
      int affectedCount = 0;

      //上書きは行わない。注記が存在する場合、エラーを返す。
      beFSNotesList.ForEach(delegate(BEFinancialStatementsNotes notes)
      {
        // Each note is checked by header id and paper type before it is inserted. The first note
        // that already exists throws code "007", so later notes in the list are never inserted.
        if (DAFactory.Instance.CreateDAFinancialStatementsPattern().FindNotesExist(header.Id, notes.PaperType))
        {
          throw new ExceptionConstraintError(new ConstraintUnique("007", "指定の帳票種別の注記がすでに存在しています。"));
        }
        affectedCount += DAFactory.Instance.CreateDAFinancialStatementsPattern().InsertNotes(notes);
      });

      // The header update runs after all inserts, and the context lock is released only after it
      // returns.
      result.Target = DAFactory.Instance.CreateDAFinancialStatementsPattern().UpdateHeader(header, out affectedCount);
      context.Unlock();

      return result;
    }

    /// <summary>
    /// レイアウトデータのバージョンを更新します。
    /// </summary>
    /// <param name="newVersion">更新先のバージョン</param>
    /// <returns>処理結果を保持した[TORMETO.Acc.BusinessEntity.AccBusinessResult]を返却します。</returns>
    [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + "662900")]
    [TransactionSupport(TransactionMode.Required)]
    AccBusinessResult IBCFinancialStatementsPatternInternal.UpdateLayoutVersion_Internal(string newVersion)
    {
      // Rewrites the layout data to newVersion while holding every pattern lock.
      AccBusinessResult result = new AccBusinessResult();

      var context = new BCFinancialStatementsPatternMethodContext(result);

      context.MethodCode = MethodCode_UpdateLayoutVersion;
      // All locks are requested up front; if any is held elsewhere, the check reports Error.
      context.Constraints.Add(new ConstraintBeginAllLocks());

      result = (AccBusinessResult)context.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
        // On a lock failure the blocking user is copied onto the result so the caller can report
        // who holds the lock.
        result.ExclusiveLockUser = context.ExclusiveLockUser;
        return result;
      }

      // The finally block releases the locks even if creating or running the updater throws.
      try
      {
        //レイアウトのバージョンを更新する
        var factory = LayoutUpdateFactory.Create(newVersion);

        // The updater chosen for newVersion by LayoutUpdateFactory performs the whole layout
        // conversion.
        factory.UpdateLayoutVersion();
      }
      finally
      {
        context.Unlock();
      }

      return result;
    }

    /// <summary>
    /// 決算書パターンキーマスタ項目を検索します。
    /// </summary>
    /// <param name="beCondition">[決算書レイアウト条件]を指定します。</param>
    [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + "904900")]
    [TransactionSupport(TransactionMode.Supported)]
    public BusinessEntityResult<List<BEFinancialStatementsLayout>> FindLayout(BEFinancialStatementsLayoutAndEditCondition beCondition)
    {
      // Checks the condition, then returns every layout row that matches it; Get uses this for the
      // layout list it passes to the axis computation.
      BusinessEntityResult<List<BEFinancialStatementsLayout>> result = new BusinessEntityResult<List<BEFinancialStatementsLayout>>();

      // The context here is a BCTrialBalancePatternMethodContext, which is used only for the
      // condition check.
      BCMethodContext context = new BCTrialBalancePatternMethodContext(result);
      context.Condition = beCondition;
      context.MethodCode = MethodCode_FindLayout;

      context.Constraints.Add(new ExceptionConstraintConditionSpec());

      result = (BusinessEntityResult<List<BEFinancialStatementsLayout>>)context.CheckConstraints();
      if (result.Status == BusinessStatus.Error) return result;

      // The rows come straight from SelectLayout with no further filtering.
      result.Target = DAFactory.Instance.CreateDAFinancialStatementsPattern().SelectLayout(beCondition);

      return result;
    }

    /// <summary>
    /// 決算書パターンキーマスタ項目を検索します。
    /// </summary>
    /// <param name="beCondition">[決算書レイアウト条件]を指定します。</param>
    [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + "905900")]
    [TransactionSupport(TransactionMode.Supported)]
    BusinessEntityResult<List<BEFinancialStatementsEdit>> IBCFinancialStatementsPatternInternal.FindEdit_Internal(BEFinancialStatementsLayoutAndEditCondition beCondition)
    {
      // No constraints are checked; the result keeps its default status and holds whatever
      // SelectEdit returns for the condition.
      BusinessEntityResult<List<BEFinancialStatementsEdit>> result = new BusinessEntityResult<List<BEFinancialStatementsEdit>>();

      result.Target = DAFactory.Instance.CreateDAFinancialStatementsPattern().SelectEdit(beCondition);

      return result;
    }

    /// <summary>
    /// 決算書パターンキーマスタ項目を検索します。
    /// </summary>
    /// <param name="beCondition">[決算書レイアウト条件]を指定します。</param>
    [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = ErrCode + "906900")]
    [TransactionSupport(TransactionMode.Supported)]
    BusinessEntityResult<List<BEFinancialStatementsNotes>> IBCFinancialStatementsPatternInternal.FindNote_Internal(BEFinancialStatementsLayoutAndEditCondition beCondition)
    {
      // Like FindEdit_Internal, this reads note rows for the condition without any constraint
      // check.
      BusinessEntityResult<List<BEFinancialStatementsNotes>> result = new BusinessEntityResult<List<BEFinancialStatementsNotes>>();

      result.Target = DAFactory.Instance.CreateDAFinancialStatementsPattern().SelectNotes(beCondition);

      return result;
    }


    #endregion

    #region -- IBCFinancialStatementsPagternInternal --
    /// <summary>
    /// 決算書パターンを初期化します。
    /// </summary>
    /// <param name="beFinancialStatementsHeader">[決算書ヘッダー]を指定します。</param>
    /// <returns>処理結果を保持した[決算書ヘッダー]を返却します。</returns>
    /// <remarks>Acc.BusinessComponent.Exceptions.VersionMismatchException 例外が発生する可能性があります。</remarks>
    [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = ErrCode + "703900")]
    [TransactionSupport(TransactionMode.Required)]
    AccBusinessEntityResult<BEFinancialStatementsHeader> IBCFinancialStatementsPatternInternal.Initialize_Internal(BEFinancialStatementsHeader beFinancialStatementsHeader)
    {
      //実行結果
      var result = new AccBusinessEntityResult<BEFinancialStatementsHeader>();

      //実行コンテクスト
      var context = new BCFinancialStatementsPatternMethodContext(result);

      // Resets a header's pattern by deleting its edit, note and layout rows, re-running the
      // initialization script, and reloading initial data.
      context.Target = beFinancialStatementsHeader;
      context.MethodCode = MethodCode_Initialize_Internal;

      //タグ・制約の追加
      context.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("決算書ヘッダー")));
      // Besides the lock, existence ("003") and update ("004") checks, the checks reject a wrong
      // data pattern and a missing initialization data file of type CF.
      context.Constraints.Add(new ExceptionConstraintEntitySpec(beFinancialStatementsHeader));
      context.Constraints.Add(new ConstraintBeginLock());
      context.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(context.MasterName, beFinancialStatementsHeader)));
      context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(context.MasterName, beFinancialStatementsHeader)));
      context.Constraints.Add(new ExceptionConstraintWrongDataPattern());
      context.Constraints.Add(new ExceptionConstraintInitDataFileNotExist(DuplicationType.CF));

      //データアクセスレイヤ プロセスを排他
      BCCommonFactory.Instance.CreateBCSyncProcess().Lock(context.LockName);

      // The process-wide sync lock is taken before the checks run. On Error, the user holding the
      // record lock is copied onto the result.
      result = (AccBusinessEntityResult<BEFinancialStatementsHeader>)context.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
        result.ExclusiveLockUser = context.ExclusiveLockUser;
        return result;
      }

      // Edit, note and layout rows for the header are deleted before the script runs, so the
      // script starts with none of them present.
      try
      {
        //決算書編集情報
        DAFactory.Instance.CreateDAFinancialStatementsPattern().DeleteEditByHeaderId(beFinancialStatementsHeader.Id);

        //決算書注記
        DAFactory.Instance.CreateDAFinancialStatementsPattern().DeleteNotes(beFinancialStatementsHeader.Id);

        //決算書レイアウト情報
        DAFactory.Instance.CreateDAFinancialStatementsPattern().DeleteLayoutByHeaderId(beFinancialStatementsHeader.Id);

        //決算書パターン初期化SQLを実行する
        var subResult = ExecuteReInitScript(context, beFinancialStatementsHeader.Id);
        // When the script fails, its result is nested in InnerResult. The constraint error that
        // ExecuteReInitScript set has already released the context lock.
        if (subResult.Status == BusinessStatus.Error)
        {
          result.InnerResult = subResult;
          return result;
        }

        // The header loaded during the checks is reused so that its stored fields survive. Only
        // Pattern and Version are taken from the argument.
        BEFinancialStatementsHeader header = context.Source as BEFinancialStatementsHeader;

        header.Pattern = beFinancialStatementsHeader.Pattern;
        header.Version = beFinancialStatementsHeader.Version;


        //決算書ヘッダー
        int affectedCount = 0;
        // ChangePattern reports the rows written through affectedCount. Notes are rebuilt from the
        // layout key master's head items only when at least one row changed.
        result.Target = DAFactory.Instance.CreateDAFinancialStatementsPattern().ChangePattern(header, ref affectedCount);

        //決算書注記
        if (affectedCount > 0)
        {
          //レイアウトパターンキーマスタの注記情報を取得し注記情報を初期化する。
          InitializeNotes(DAFactory.Instance.CreateDAFinancialStatementsPattern().FindLayoutHeadItems(beFinancialStatementsHeader.Pattern, beFinancialStatementsHeader.Version), beFinancialStatementsHeader.Id);
        }

        //初期化データ取込
        var initializeContext = new BCFinancialStatementsPatternInitializeDataContext(result, MethodCode_Initialize_Internal);
        // The import runs for the new pattern, and its outcome is kept in InnerResult whether or
        // not it succeeds.
        result.InnerResult = initializeContext.InitializeData(beFinancialStatementsHeader.Pattern);
        // A warning or error from the data import ends the call early, leaving the header changes
        // in place after releasing the context lock.
        if (initializeContext.isWarnError(result.InnerResult))
        {
          context.Unlock();
          return result;
        }
      }
      catch (DuplicateKeyConstraintException ex)
      {
        // Only a clash on the header name constraint becomes a business error, code "009"; any
        // other duplicate key is rethrown unchanged.
        ConstraintUnique error = null;

        switch (ex.Constraint)
        {
          case "UK_FinancialStatementHeader_Name":       // Name
            error = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(context.MasterName, beFinancialStatementsHeader));
            break;

          default:
            throw;
        }

        // The unique-name failure is returned as the constraint error result instead of continuing
        // to the unlock below.
        return (AccBusinessEntityResult<BEFinancialStatementsHeader>)context.SetConstraintError(error);
      }

      // The lock is released here only on the fully successful path.
      context.Unlock();

      return result;
    }

    /// <summary>
    /// 決算書パターンの初期化データを取り込みます。
    /// </summary>
    /// <param name="dataPattern">データパターン</param>
    /// <returns>処理結果を返却します。</returns>
    [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = ErrCode + "703900")]
    [TransactionSupport(TransactionMode.Required)]
    BusinessResult IBCFinancialStatementsPatternInternal.InitializeData_Internal(int dataPattern)
    {
      // Runs the same data import that Initialize_Internal uses, for the given pattern, with a
      // fresh result and no constraints or locks.
      var initializeContext = new BCFinancialStatementsPatternInitializeDataContext(new BusinessResult(), MethodCode_Initialize_Internal);
      return initializeContext.InitializeData(dataPattern);
    }
    #endregion
  }

}
