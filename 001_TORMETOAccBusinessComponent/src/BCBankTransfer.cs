using System.Collections.Generic;
using System.Linq;
using System;
using Diagnostics = System.Diagnostics;
using TORMETO.Services;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.BusinessComponent.Util;
using TORMETO.BusinessComponent.Master;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
#if DEBUG
  [LoggingContext]
#endif
  [ExceptionContext("振込先", "BCBAT", ServerLayerType.BusinessComponent)]
  [BaseFramework.SessionContext(TORMETO.BaseFramework.SessionMode.Required)]
  [OperationLogContext]
  public class BCBankTransfer : ContextBoundObject, IBCBankTransferInternal, IBCBankTransfer
  {
    internal const string Info = "振込先";
    internal const string ErrCode = "BCBAT";
    internal const string ExpErrCode = "900";

    private const string MethodCode_Create = "BCBAT010";
    private const string MethodCode_Modify = "BCBAT020";
    private const string MethodCode_Erase = "BCBAT030";
    private const string MethodCode_Find = "BCBAT050";
    private const string MethodCode_Get = "BCBAT060";
    private const string MethodCode_GetCount = "BCBAT070";
    private const string MethodCode_SyncCache = "BCBAT120";
    private const string MethodCode_ClearHsID = "BCBAT922";
    private const string MethodCode_UnSafeBatchCreate = "BCBAT601";

    [MethodException(ExceptionVerbType.Create, ErrCode = "BCBAT010900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    [OperationLogEntry(OperationLogType.Create, "振込先[@Code @Name]を作成")]
    public BusinessEntityResult<BEBankTransfer> Create(BEBankTransfer beBankTransfer)
    {
      //結果値を作成する。
      BusinessEntityResult<BEBankTransfer> result = new BusinessEntityResult<BEBankTransfer>();

      //操作ログで使用する共通部を取得する
      BPContext opLogContext = CallContextAccessor.GetBPContext();
      
      //メソッドコンテキストを作成する
      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      //処理制約パラメータを設定する。
      methodContext.Target = beBankTransfer;

      if (beBankTransfer != null)
      {
        methodContext.TargetId = beBankTransfer.HojoUnionId;
      }

      methodContext.MethodCode = MethodCode_Create;

      methodContext.Constraints.Add(new ExceptionConstraintNotNull());
      methodContext.Constraints.Add(new ExceptionConstraintSpec());
      methodContext.Constraints.Add(new ExceptionConstraintBankTransferNameSpec());
      methodContext.Constraints.Add(new ExceptionConstraintBankTransferKanaSpec());
      methodContext.Constraints.Add(new ConstraintHojoUnionId(isSave: true));

      if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
      {
        return result;
      }

      try
      {
        result.Target = methodContext.Create();
      }
      catch (DuplicateKeyConstraintException ex)
      {
        ConstraintUnique constraint = null;
        switch (ex.Constraint)
        {
          case BCBankTransfer.DbConstraints.UK_BankTransfer_HojoUnionId:
            constraint
              = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage1("振込先の補助結合", beBankTransfer.Id.ToString()));
            break;
          default:
            throw;
        }
        // 一意インデックス制約違反
        methodContext.SetConstraintError(constraint);
        return result;
      }
      catch (ReferenceConstraintException ex)
      {
        ConstraintReferenceTo constraint = null;
        switch (ex.Constraint)
        {
          case BCBankTransfer.DbConstraints.FK_BankTransfer_HojoUnionId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2(methodContext.MasterName, beBankTransfer.Name, BEHojo.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_BankBranchId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2(methodContext.MasterName, beBankTransfer.Name, BEBankBranch.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_BankAccount:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2(methodContext.MasterName, beBankTransfer.Name, BEBankAccount.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_HsId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2( methodContext.MasterName, beBankTransfer.Name, BEHeadOffice.MasterName ) );
            break;
          default:
            throw;
        }
        // 外部キー制約
        methodContext.SetConstraintError(constraint);
        return result;
      }

      opLogContext.SetOpLogSummary("@Code", result.Target.HojoCode);
      opLogContext.SetOpLogSummary("@Name", result.Target.Name);  
      return result;
    }

    [MethodException(ExceptionVerbType.Modify, ErrCode = "BCBAT020900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    [OperationLogEntry(OperationLogType.Modify, "振込先[@Code @Name]を修正")]
    public BusinessEntityResult<BEBankTransfer> Modify(BEBankTransfer beBankTransfer)
    {
      BusinessEntityResult<BEBankTransfer> result = new BusinessEntityResult<BEBankTransfer>();

      //操作ログで使用する共通部を取得する
      BPContext opLogContext = CallContextAccessor.GetBPContext();

      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      methodContext.Target = beBankTransfer;

      if (beBankTransfer != null)
      {
        methodContext.TargetId = beBankTransfer.HojoUnionId;
      }

      methodContext.MethodCode = MethodCode_Modify;
      methodContext.Constraints.Add(new ExceptionConstraintNotNull());
      methodContext.Constraints.Add(new ExceptionConstraintSpec());
      methodContext.Constraints.Add(new ExceptionConstraintBankTransferNameSpec());
      methodContext.Constraints.Add(new ExceptionConstraintBankTransferKanaSpec());
      methodContext.Constraints.Add(new ConstraintBeginLock());
      methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beBankTransfer)));
      methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(methodContext.MasterName, beBankTransfer)));
      methodContext.Constraints.Add(new ExceptionConstraintHojoUnionId());
      methodContext.Constraints.Add(new ConstraintHojoUnionId(isSave : true));

      if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
      {
        return result;
      }

      try
      {
        result.Target = methodContext.Modify();
      }
      catch (ReferenceConstraintException ex)
      {
        ConstraintReferenceTo constraint = null;
        switch (ex.Constraint)
        {
          case BCBankTransfer.DbConstraints.FK_BankTransfer_BankBranchId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2(methodContext.MasterName, beBankTransfer.Name, BEBankBranch.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_BankAccount:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2(methodContext.MasterName, beBankTransfer.Name, BEBankAccount.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_HsId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage2( methodContext.MasterName, beBankTransfer.Name, BEHeadOffice.MasterName ) );
            break;
          default:
            throw;
        }
        // 外部キー制約
        methodContext.SetConstraintError(constraint);
        return result;
      }

      methodContext.Unlock();

      BEBankTransfer sourceBeBankTransfer = methodContext.Source;

      //操作ログ
      opLogContext.SetOpLogSummary("@Code", methodContext.Source.HojoCode);
      opLogContext.SetOpLogSummary("@Name", beBankTransfer.Name);

      opLogContext.CurrentOpLog.AddDetailValue("振込先名", sourceBeBankTransfer.Name, beBankTransfer.Name);

      return result;
    }

    [MethodException(ExceptionVerbType.Erase, ErrCode = "BCBAT030900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    [OperationLogEntry(OperationLogType.Erase, "振込先[@Code @Name]を削除")]
    public BusinessResult Erase(BEBankTransfer beBankTransfer)
    {
      BusinessResult result = new BusinessResult();

      //操作ログで使用する共通部を取得する
      BPContext opLogContext = CallContextAccessor.GetBPContext();

      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      methodContext.Target = beBankTransfer;

      if (beBankTransfer != null)
      {
        methodContext.TargetId = beBankTransfer.HojoUnionId;
      }

      methodContext.MethodCode = MethodCode_Erase;
      methodContext.Constraints.Add(new ExceptionConstraintNotNull());
      methodContext.Constraints.Add(new ExceptionConstraintSpec());
      methodContext.Constraints.Add(new ConstraintBeginLock());
      methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, beBankTransfer)));
      methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(methodContext.MasterName, beBankTransfer)));

      methodContext.Constraints.Add(new ConstraintHojoUnionId(false));

      if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
      {
        return result;
      }

      methodContext.Erase();

      methodContext.Unlock();

      //操作ログ
      opLogContext.SetOpLogSummary("@Code", methodContext.Source.HojoCode);
      opLogContext.SetOpLogSummary("@Name", methodContext.Source.Name);

      return result;
    }

    [MethodException(ExceptionVerbType.Find, ErrCode = "BCBAT050900")]
    [TransactionSupport(TransactionMode.Required)]
    public BusinessEntityResult<List<BEBankTransfer>> Find(BEBankTransferCondition beCondition)
    {
      BusinessEntityResult<List<BEBankTransfer>> result = new BusinessEntityResult<List<BEBankTransfer>>();

      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      methodContext.Condition = beCondition;

      methodContext.MethodCode = MethodCode_Find;
      methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

      //ロック種リストがRetrieveされていなければ
      if (methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks())
      {
        // 事前条件が成立しません。
        return result;
      }

      if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
      {
        return result;
      }

      //取得結果
      result.Target = methodContext.Find();

      return result;
    }

    [MethodException(ExceptionVerbType.Get, ErrCode = "BCBAT060900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    public BusinessEntityWithLockResult<BEBankTransfer> Get(int hojoUnionId, bool forUpdate)
    {
      BusinessEntityWithLockResult<BEBankTransfer> result = new BusinessEntityWithLockResult<BEBankTransfer>();
      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      methodContext.TargetId = hojoUnionId;
      methodContext.MethodCode = MethodCode_Get;
      if (forUpdate)
      {
        methodContext.Constraints.Add(new ConstraintBeginLock());
      }
      methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(methodContext.MasterName)));

      if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
      {
        return result;
      }

      //値を取得する
      result.Target = methodContext.Source;
      result.ExclusiveRecord = methodContext.ExclusiveRecord;

      //ロック種リストがRetrieveされていなければ
      if (methodContext.MasterLocks == null && !methodContext.RetrieveMasterLocks())
      {
        // 事前条件が成立しません。
        return result;
      }

      //ロック種区分チェック
      methodContext.CheckMasterLock(result.Target);

      return result;
    }


    [MethodException(ExceptionVerbType.Find, ErrCode = "BCBAT070900")]
    [TransactionSupport(TransactionMode.Required)]
    public BusinessIntResult GetCount(BEBankTransferCondition beCondition)
    {
      BusinessIntResult result = new BusinessIntResult();

      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      methodContext.Condition = beCondition;

      methodContext.MethodCode = MethodCode_GetCount;
      methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

      if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
      {
        return result;
      }

      result.BusinessValue = methodContext.GetCount();

      return result;
    }
    #region SyncCache

    [MethodException(ExceptionVerbType.Execute, ErrCode = "BCBAT120900")]
    [TransactionSupport(TransactionMode.NotSupported)]
    public BusinessIntResult SyncCache()
    {
      BusinessIntResult result = new BusinessIntResult();
      result.BusinessValue = DAFactory.Instance.CreateDABankTransfer().SyncCache();
      return result;
    }

    #endregion

    [MethodException(ExceptionVerbType.Modify, ErrCode = "BCBAT020900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    BusinessEntityResult<BEBankTransfer> IBCBankTransferInternal.Modify_Internal(int hojoUnionId, string formalName, string formalKana)
    {
      BusinessEntityResult<BEBankTransfer> result = new BusinessEntityResult<BEBankTransfer>();

      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      methodContext.MethodCode = MethodCode_Modify;

      result.Target = methodContext.Modify_Internal(hojoUnionId, formalName, formalKana);

      methodContext.Unlock();
      return result;
    }

    [MethodException(ExceptionVerbType.Erase, ErrCode = "BCBAT030900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    BusinessResult IBCBankTransferInternal.Erase_Internal(int hojoUnionId)
    {
      //結果値を作成する。
      BusinessEntityResult<BEBankTransfer> result = new BusinessEntityResult<BEBankTransfer>();

      //処理制約パラメータを設定する。
      BCBankTransferMethodContext methodContext = new BCBankTransferMethodContext(result);
      methodContext.MethodCode = MethodCode_Erase;

      methodContext.Erase_Internal(hojoUnionId);

      methodContext.Unlock();

      return result;
    }

    [MethodException(ExceptionVerbType.Modify, ErrCode = "BCBAT922900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    AccBusinessResult IBCBankTransferInternal.ClearHsID_Internal(int hsID)
    {
      //結果値を作成する。
      AccBusinessResult result = new AccBusinessResult();

      //処理制約パラメータを設定する。
      var methodContext = new BCBankTransferMethodContext(result)
        {
          MethodCode = MethodCode_ClearHsID
        };

      methodContext.Constraints.Add(new ConstraintBeginAllLocks());

      //ロックを掛ける
      BCCommonFactory.Instance
        .CreateBCSyncProcess()
        .Lock("HojoUnion");

      result = (AccBusinessResult)methodContext.CheckConstraints();

      //処理継続不可能な場合
      if (result.Status == BusinessStatus.Error)
      {
        result.ExclusiveLockUser = methodContext.ExclusiveLockUser;
        return result;
      }

      //DB処理
      DAFactory.Instance.CreateDABankTransfer().BatchClearHsID(hsID);

      //ロック解除
      methodContext.Unlock();

      return result;
    }

    [MethodException(ExceptionVerbType.Create, ErrCode = "BCBAT601900")]
    [TransactionSupport(TransactionMode.RequiresNew)]
    public BusinessEntityResult<List<BEBankTransfer>> UnSafeBatchCreate(List<BEBankTransfer> beBankTransferList)
    {
      //結果値を作成する。
      var result = new BusinessEntityResult<List<BEBankTransfer>>();

      List<BEBankTransfer> resultList = null;

      Dictionary<int, List<BEHojo>> hojoDic = new Dictionary<int, List<BEHojo>>();

      //処理制約パラメータを設定する。
      var methodContext = new BCBankTransferMethodContext(result);

      methodContext.MethodCode = MethodCode_UnSafeBatchCreate;

      methodContext.RetrieveHojo(0);

      if (methodContext.HojoList != null)
      {
        methodContext.HojoList.ForEach(hojo =>
          {
            List<BEHojo> hojoList = null;

            if (hojoDic.TryGetValue(hojo.HojoUnionId, out hojoList))
            {
              hojoList.Add(hojo);
            }
            else
            {
              List<BEHojo> newhojoList = new List<BEHojo>
              { 
                hojo 
              };

              hojoDic.Add(hojo.HojoUnionId, newhojoList);
            }
          });
      }

      methodContext.Constraints.Add(new ConstraintHojoUnionIdBatchCreate(hojoDic));

      if (beBankTransferList.Exists(target =>
      {
        methodContext.Target = target;

        if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
        {
          return true;
        }

        return false;
      }))
      {
        return result;
      }

      try
      {
        // DB処理
        int defaultId;
        resultList =
          DAFactory.Instance.CreateDABankTransfer().BatchInsert(beBankTransferList, out defaultId);
      }
      catch (DuplicateKeyConstraintException ex)
      {
        ConstraintUnique constraint = null;
        switch (ex.Constraint)
        {
          case BCBankTransfer.DbConstraints.UK_BankTransfer_HojoUnionId:
            constraint
              = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2("振込先の補助結合"));
            break;
        }
        // 一意インデックス制約違反
        return (BusinessEntityResult<List<BEBankTransfer>>)methodContext.SetConstraintError(constraint);
      }
      catch (ReferenceConstraintException ex)
      {
        ConstraintReferenceTo constraint = null;

        switch (ex.Constraint)
        {
          case BCBankTransfer.DbConstraints.FK_BankTransfer_HojoUnionId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, BEHojo.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_BankBranchId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, BEBankBranch.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_BankAccount:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, BEBankAccount.MasterName));
            break;
          case BCBankTransfer.DbConstraints.FK_BankTransfer_HsId:
            constraint
              = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(methodContext.MasterName, BEHeadOffice.MasterName));
            break;
          default:
            throw;
        }
        // 外部キー制約
        return (BusinessEntityResult<List<BEBankTransfer>>)methodContext.SetConstraintError(constraint);
      }

      result.Target = resultList;

      return result;
    }

    #region **制約**

    /// <summary>
    /// 制約：例外一致、該当補助科目が一致するかどうかチェックする
    /// </summary>
    private sealed class ExceptionConstraintHojoUnionId : IBusinessConstraint
    {
      private string m_ErrorMessage
        = "更新時は補助結合IDを変更できません。";

      void IBusinessConstraint.Check(BCMethodContext methodContext)
      {
        BCBankTransferMethodContext context = methodContext as BCBankTransferMethodContext;

        // 処理対象メソッドの型が予期する型でなければ例外
        if (context == null)
        {
          throw new System.ArgumentException(@"BCBankTransferMethodContext型のオブジェクト参照が渡されませんでした。");
        }
        if (context.Source == null && !context.RetrieveHelperMethod(mustExistTarget: true))
        {
          return;
        }

        if (context.Target.HojoUnionId != context.Source.HojoUnionId)
        {
          throw new TormetoBCException(m_ErrorMessage);
        }
      }
    }

    /// <summary>
    ///  例外約：振込先名＿書き換えモードでなければ入力チェック
    /// </summary>
    private sealed class ExceptionConstraintBankTransferNameSpec : IBusinessConstraint
    {
      void IBusinessConstraint.Check(BCMethodContext methodContext)
      {
        BCBankTransferMethodContext context = methodContext as BCBankTransferMethodContext;

        // 処理対象メソッドの型が予期する型でなければ例外
        if (context == null)
        {
          throw new System.ArgumentException(@"BCBankTransferMethodContext型のオブジェクト参照が渡されませんでした。");
        }
        if (context.Target== null && !context.RetrieveHelperMethod(mustExistTarget: true))
        {
          return;
        }

        if (context.Target.OverWriteMode == OverWriteMode.None
          && !context.Target.ValidateName())
        {
          throw new TormetoBCException(m_ErrorMessage);
        }
      }

      private string m_ErrorMessage
        = "指定した振込先名の内容に誤りがあります。";
    }

    /// <summary>
    /// 例外約：振込先名ﾌﾘｶﾞﾅ_書き換えモードでなければ入力チェック
    /// </summary>
    private sealed class ExceptionConstraintBankTransferKanaSpec : IBusinessConstraint
    {
      void IBusinessConstraint.Check(BCMethodContext methodContext)
      {
        BCBankTransferMethodContext context = methodContext as BCBankTransferMethodContext;

        // 処理対象メソッドの型が予期する型でなければ例外
        if (context == null)
        {
          throw new System.ArgumentException(@"BCBankTransferMethodContext型のオブジェクト参照が渡されませんでした。");
        }
        if (context.Target == null && !context.RetrieveHelperMethod(mustExistTarget : true))
        {
          return;
        }

        if (context.Target.OverWriteMode == OverWriteMode.None
          && !context.Target.ValidateKana())
        {
          throw new TormetoBCException(m_ErrorMessage);
        }
      }

      private string m_ErrorMessage
        = "指定した振込先名ﾌﾘｶﾞﾅの内容に誤りがあります。";
    }

    /// <summary>
    /// 制約：該当補助科目が一致するか、新規登録または削除が可能かをチェック
    /// </summary>
    private sealed class ConstraintHojoUnionId : IBusinessConstraint
    {
      /// <summary>
      /// 登録の場合はtrue、削除の場合はfalseを設定する
      /// </summary>
      private bool m_IsSave;

      public ConstraintHojoUnionId(bool isSave)
      {
        m_IsSave = isSave;
      }

      private string m_ErrorMessage
        = "指定された [補助科目] に対して振込先を{0}できません。" + Environment.NewLine
        + "[補助科目] の振込先が [振込先に使用しない]、または入力権限がない可能性があります。";

      public void Check(BCMethodContext methodContext)
      {
        BCBankTransferMethodContext context = methodContext as BCBankTransferMethodContext;

        // 処理対象メソッドの型が予期する型でなければ例外
        if (context == null)
        {
          throw new System.ArgumentException(@"BCBankTransferMethodContext型のオブジェクト参照が渡されませんでした。");
        }
        if (context.Target == null && !context.RetrieveHelperMethod(mustExistTarget: true))
        {
          return;
        }

        if (!context.RetrieveHojo(context.Target.HojoUnionId))
        {

          // 一括入力後の存在チェックで補助結合が取得できない場合は補助科目名称を補完する
          var displayHojoList = context.GetHojoList();
          if (displayHojoList != null)
          {
            var targetDisplayHojo = displayHojoList.FirstOrDefault((h) =>
            {
              return h.HojoUnionId == context.Target.HojoUnionId;
            });

            if (targetDisplayHojo != null)
            {
              context.Target.Name = targetDisplayHojo.FormalName;
            }
          }

          if (m_IsSave)
          {
            context.SetConstraintError("517",
                string.Format(m_ErrorMessage, "登録"));
          }
          else
          {
            context.SetConstraintError("517",
                string.Format(m_ErrorMessage, "削除"));
          }
        }
        else if (context.HojoList != null)
        {
          // 取得に成功すれば、仕訳ロック種区分に制限がないかチェックする
          var targetHojoList = context.HojoList.Find(h => h.KmkLockType != MasterLockType.None);
          if (targetHojoList != null)
          {
            if (m_IsSave)
            {
              context.SetConstraintError("517",
                string.Format(m_ErrorMessage, "登録"));
            }
            else
            {
              context.SetConstraintError("517",
                string.Format(m_ErrorMessage, "削除"));
            }
          }
        }
      }
    }

    /// <summary>
    /// 制約：存在チェック
    /// </summary>
    private sealed class ConstraintHojoUnionIdBatchCreate : IBusinessConstraint
    {
      Dictionary<int, List<BEHojo>> m_HojoDic;

      public ConstraintHojoUnionIdBatchCreate(Dictionary<int, List<BEHojo>> hojoDic)
      {
        m_HojoDic = hojoDic;
      }

      private string m_ErrorMessage
        = "指定された [補助科目] に対して振込先を登録できません。" + Environment.NewLine
        + "[補助科目] の振込先が [振込先に使用しない]、または入力権限がない可能性があります。";

      public void Check(BCMethodContext methodContext)
      {
        BCBankTransferMethodContext context = methodContext as BCBankTransferMethodContext;

        // 処理対象メソッドの型が予期する型でなければ例外
        if (context == null)
        {
          throw new System.ArgumentException(@"BCBankTransferMethodContext型のオブジェクト参照が渡されませんでした。");
        }
        if (context.Target == null && !context.RetrieveHelperMethod(mustExistTarget: true))
        {
          return;
        }

        List<BEHojo> hojoList = null;

        if (m_HojoDic.TryGetValue(context.Target.HojoUnionId, out hojoList))
        {
          // 取得に成功すれば、仕訳ロック種区分に制限がないかチェックする
            var targetHojoList = hojoList.Find(h => h.KmkLockType != MasterLockType.None);

            if (targetHojoList == null)
            {
              return;
            }
        }

        context.SetConstraintError("517",
                m_ErrorMessage);
      }
    }
    #endregion

    internal static class DbConstraints
    {
      public const string PK_BankTransfer = "PK_BankTransfer";
      public const string UK_BankTransfer_HojoUnionId = "UK_BankTransfer_HojoUnionId";
      public const string FK_BankTransfer_HojoUnionId = "FK_BankTransfer_HojoUnionId";
      public const string FK_BankTransfer_BankBranchId = "FK_BankTransfer_BankBranchId";
      public const string FK_BankTransfer_BankAccount = "FK_BankTransfer_BankAccount";
      public const string FK_BankTransfer_HsId = "FK_BankTransfer_HsId";
    }
  }
}
