using System;
using System.Collections.Generic;
using System.Linq;
using System.EnterpriseServices;
using TORMETO.BaseFramework;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;


// プロセス概要
// 名称：入出金仕訳設定
// 機能：BC層処理

namespace TORMETO.Acc.BusinessComponent
{
  /// <summary>入出金仕訳設定ビジネスロジッククラス</summary>
  [
#if !(BC組込み)
  ExceptionContext(BCEBJournalSetting.Info, BCEBJournalSetting.ErrCode, ServerLayerType.BusinessComponent),
#endif
  LoggingContext,
#if !BCEnterpriseServicesTest
  JustInTimeActivation(true),
  ObjectPooling(MinPoolSize = 0, MaxPoolSize = 20, CreationTimeout = 10000),
  Transaction(TransactionOption.Required),
#endif
  SessionContext(SessionMode.None),
  OperationLogContext
  ]
  public class BCEBJournalSetting : ContextBoundObject, IBCEBJournalSettingInternal, IBCEBJournalSetting
  {
    #region 定数

    /// <summary>情報</summary>
    internal const String Info = "入出金仕訳設定";
    /// <summary>ビジネスエラーコード</summary>
    internal const String ErrCode = "BCEBJ";
    /// <summary>技術エラーコード</summary>
    internal const String ExpErrCode = "900";

    /// <summary>メソッドコードの接頭辞（作成）</summary>
    private const String MethodCode_Create = ErrCode + "010";
    /// <summary>メソッドコードの接頭辞（修正）</summary>
    private const String MethodCode_Modify = ErrCode + "020";
    /// <summary>メソッドコードの接頭辞（削除）</summary>
    private const String MethodCode_Erase = ErrCode + "030";
    /// <summary>メソッドコードの接頭辞（一覧取得）</summary>
    private const String MethodCode_Find = ErrCode + "050";
    /// <summary>メソッドコードの接頭辞（単一取得）</summary>
    private const String MethodCode_Get = ErrCode + "060";
    /// <summary>メソッドコードの接頭辞（件数取得）</summary>
    private const String MethodCode_GetCount = ErrCode + "070";
    /// <summary>メソッドコードの接頭辞（連携解除）</summary>
    private const String MethodCode_ModifyConnectionItem = ErrCode + "521";
    /// <summary>メソッドコードの接頭辞（一括削除）</summary>
    private const String MethodCode_BatchErase = ErrCode + "701";

    /// <summary>DBコンストレイントキー群</summary>
    internal static class DbConstraints
    {
      /// <summary>主キー制約</summary>
      public const String PK_EBJournalSetting = "PK_EBJournalSetting";
      /// <summary>ユニークキー制約（振込依頼人名、EDI情報、摘要）</summary>
      public const String UK_EBJournalSetting_SenderName_EDIInformation_Summary = "UK_EBJournalSetting_SenderName_EDIInformation_Summary";
      /// <summary>外部参照キー制約（勘定科目コード）</summary>
      public const String FK_EBJournalSetting_KmkId = "FK_EBJournalSetting_KmkId";
      /// <summary>外部参照キー制約（補助科目コード）</summary>
      public const String FK_EBJournalSetting_HojoId = "FK_EBJournalSetting_HojoId";
      /// <summary>外部参照キー制約（部門コード）</summary>
      public const String FK_EBJournalSetting_BuId = "FK_EBJournalSetting_BuId";
      /// <summary>外部参照キー制約（手数料区分コード）</summary>
      public const String FK_EBJournalSetting_FeeClassId = "FK_EBJournalSetting_FeeClassId";
    }

    #endregion

    #region 入出金仕訳設定の追加・修正・参照

    #region 追加

    /// <summary>追加</summary>
    /// <param name="beEBJournalSetting">入出金仕訳設定ビジネスエンティティ</param>
    /// <returns>追加結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Required),
#else
	AutoComplete,
#endif
    MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + "010" + ExpErrCode),
    OperationLogEntry(OperationLogType.Create, "入出金仕訳設定[@SenderName @EDIInformation @Summary]を作成")
    ]
    public BusinessEntityResult<BEEBJournalSetting> Create(BEEBJournalSetting beEBJournalSetting)
    {
      /// １．前処理
      /// 処理結果を返すVO
      BusinessEntityResult<BEEBJournalSetting> result = new BusinessEntityResult<BEEBJournalSetting>();

      /// 製造メソッド毎のコードと、メソッド毎のConstraintList
      BCEBJournalSettingMethodContext methodContext = new BCEBJournalSettingMethodContext(result);
      methodContext.Target = beEBJournalSetting;   // チェック対象のビジネスエンティティを設定
      methodContext.MethodCode = MethodCode_Create;

      methodContext.Constraints.Add(new ExceptionConstraintNotNull());                        // 制約チェッククラスのListに、ひな形を追加
      methodContext.Constraints.Add(new ExceptionConstraintSpec());                           // 制約チェッククラスのListに、ひな形を追加
      methodContext.Constraints.Add(new ExceptionConstraintEBDataInformation());              // 制約チェッククラスのListに、ひな形を追加

      methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register, ConstraintInputLockEntity.MessageType.Detailed));  // 作成理由リスト入力排他チェック
      methodContext.Constraints.Add(new ConstraintExistHojoCombination());                      // 個別の制約チェック「補助科目の組み合わせが正しいか」
      methodContext.Constraints.Add(new ConstraintUniqueJournalSetting(ConstraintUniqueJournalSetting.MethodType.Create));    // 個別の制約チェック「振込依頼人名、EDI情報、摘要」

      BCCommonFactory.Instance.CreateBCSyncProcess().Lock("EBJournalSetting");  // 採番テーブルに書き込んでデッドロック防止のロックをかける

      /// ２．事前チェック
      /// 外部参照先チェック
      result = (BusinessEntityResult<BEEBJournalSetting>)methodContext.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
        return result;
      }

      /// ３．更新
      try
      {
        result.Target = DAFactory.Instance.CreateDAEBJournalSetting().Insert(beEBJournalSetting);
      }
      catch (DuplicateKeyConstraintException e)     // 追加や修正で、UK制約に関する例外が発生した場合
      {
        ConstraintUnique considerConstraint = null;
        switch (e.Constraint)
        {
          case DbConstraints.UK_EBJournalSetting_SenderName_EDIInformation_Summary:
            considerConstraint = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
            break;
          default:
            throw;
        }
        return (BusinessEntityResult<BEEBJournalSetting>)methodContext.SetConstraintError(considerConstraint);
      }
      catch (ReferenceConstraintException e)    // 追加や修正で、FK制約に関する例外が発生した場合
      {
        ConstraintReferenceTo considerConstraint = null;
        switch (e.Constraint)
        {
          case DbConstraints.FK_EBJournalSetting_KmkId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
            break;
          case DbConstraints.FK_EBJournalSetting_HojoId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
            break;
          case DbConstraints.FK_EBJournalSetting_BuId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
            break;
          case DbConstraints.FK_EBJournalSetting_FeeClassId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "手数料区分"));
            break;
          default:
            throw;
        }
        return (BusinessEntityResult<BEEBJournalSetting>)methodContext.SetConstraintError(considerConstraint);
      }

      /// ５．操作ログ出力コード追加
      BPContext bpContext = CallContextAccessor.GetBPContext(); // BPContext
      bpContext.SetOpLogSummary("@SenderName", beEBJournalSetting.SenderName); // 摘要をBPContextにセットする。
      bpContext.SetOpLogSummary("@EDIInformation", beEBJournalSetting.EDIInformation); // 摘要をBPContextにセットする。
      bpContext.SetOpLogSummary("@Summary", beEBJournalSetting.Summary); // 摘要をBPContextにセットする。
      return result;
    }

    /// <summary>振込依頼人名、EDI情報、摘要つながりの制約チェック</summary>
    /// <remarks>振込依頼人名、EDI情報、摘要をすべて未設定にすることは不備の為、１つは入力する様に制御する</remarks>
    private sealed class ExceptionConstraintEBDataInformation : IBusinessConstraint
    {
      ///<summary>制約</summary>
      public void Check(BCMethodContext methodContext)
      {
        BEEBJournalSetting ebJournalSetting = methodContext.Target as BEEBJournalSetting;
        if (ebJournalSetting == null)
        {
          return;
        }

        if (String.IsNullOrEmpty(ebJournalSetting.SenderName) &&
            String.IsNullOrEmpty(ebJournalSetting.EDIInformation) &&
            String.IsNullOrEmpty(ebJournalSetting.Summary))
        {
          throw new TormetoBCException("振込依頼人名、EDI情報、摘要をすべて未設定にすることはできません。");
        }
      }
    }

    /// <summary>補助科目の組み合わせが正しいか</summary>
    private sealed class ConstraintExistHojoCombination : IBusinessConstraint
    {
      public void Check(BCMethodContext methodContext)
      {
        BEEBJournalSetting ebJournalSetting = methodContext.Target as BEEBJournalSetting;
        BCEBJournalSettingMethodContext exMethodContext = methodContext as BCEBJournalSettingMethodContext;
        if (ebJournalSetting == null || exMethodContext == null)
        {
          return;
        }

        if (!exMethodContext.RetrieveHojoSimple(ebJournalSetting))
        {
          return;
        }

        if (exMethodContext.HojoSimple != null && ebJournalSetting.KmkId != exMethodContext.HojoSimple.KmkId)
        {
          methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
        }
      }
    }

    /// <summary>入出金仕訳設定一意制約</summary>
    private sealed class ConstraintUniqueJournalSetting : IBusinessConstraint
    {
      /// <summary>処理タイプ</summary>
      public enum MethodType
      {
        /// <summary>作成処理</summary>
        Create,
        /// <summary>修正処理</summary>
        Modify,
      }

      #region フィールド

      /// <summary>処理タイプ</summary>
      private MethodType m_MethodType;

      #endregion

      #region コンストラクタ

      /// <summary>コンストラクタ</summary>
      /// <param name="type">処理タイプ</param>
      public ConstraintUniqueJournalSetting(MethodType type)
      {
        m_MethodType = type;
      }

      #endregion

      #region 制約

      /// <summary>制約</summary>
      /// <param name="methodContext">チェック対象の共通メソッドコンテキスト</param>
      public void Check(BCMethodContext methodContext)
      {
        // 引数チェック
        BEEBJournalSetting ebJournalSetting = methodContext.Target as BEEBJournalSetting;
        BCEBJournalSettingMethodContext exMethodContext = methodContext as BCEBJournalSettingMethodContext;
        if (ebJournalSetting == null ||
          exMethodContext == null)
        {
          return;
        }

        //  入出金仕訳設定の取得
        BEEBJournalSetting nowEBJournalSetting = exMethodContext.GetSameEBInformationSetting(ebJournalSetting);

        // 入出金仕訳設定が存在する場合
        if (nowEBJournalSetting != null)
        {
          // 振込依頼人名、EDI情報、摘要を組み合わせたデータがマスタに存在した場合、エラー
          if (m_MethodType == MethodType.Create ||
            (m_MethodType == MethodType.Modify && nowEBJournalSetting.Id != ebJournalSetting.Id))
          {
            methodContext.SetConstraintError("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
          }
        }
      }
      #endregion
    }

    #endregion

    #region 修正

    /// <summary>修正</summary>
    /// <param name="beEBJournalSetting">入出金仕訳設定ビジネスエンティティ</param>
    /// <returns>修正結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Required),
#else
	AutoComplete,
#endif
    MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode),
    OperationLogEntry(OperationLogType.Modify, "入出金仕訳設定[@SenderName @EDIInformation @Summary]を修正")
    ]
    public BusinessEntityResult<BEEBJournalSetting> Modify(BEEBJournalSetting beEBJournalSetting)
    {
      /// １．前処理
      /// 処理結果を返すVO
      BusinessEntityResult<BEEBJournalSetting> result = new BusinessEntityResult<BEEBJournalSetting>();

      /// 製造メソッド毎のコードと、メソッド毎のConstraintList
      BCEBJournalSettingMethodContext methodContext = new BCEBJournalSettingMethodContext(result);
      methodContext.Target = beEBJournalSetting;    // チェック対象のビジネスエンティティを設定
      methodContext.MethodCode = MethodCode_Modify;

      methodContext.Constraints.Add(new ExceptionConstraintNotNull());                 // 制約チェッククラスのListに、ひな形を追加
      methodContext.Constraints.Add(new ExceptionConstraintSpec());                    // 制約チェッククラスのListに、ひな形を追加
      methodContext.Constraints.Add(new ExceptionConstraintEBDataInformation());       // 制約チェッククラスのListに、ひな形を追加

      methodContext.Constraints.Add(new ConstraintBeginLock());                                                 // 楽観的排他チェック開始
      methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));                                // 入出金仕訳設定存在制約チェック
      methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));                                // 入出金仕訳設定更新チェック
      methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Register, ConstraintInputLockEntity.MessageType.Detailed));    // 作成理由リスト入力排他チェック
      methodContext.Constraints.Add(new ConstraintExistHojoCombination());                      // 個別の制約チェック「補助科目の組み合わせが正しいか」
      methodContext.Constraints.Add(new ConstraintUniqueJournalSetting(ConstraintUniqueJournalSetting.MethodType.Modify));    // 個別の制約チェック「振込依頼人名、EDI情報、摘要」

      BCCommonFactory.Instance.CreateBCSyncProcess().Lock("EBJournalSetting");  // 採番テーブルに書き込んでデッドロック防止のロックをかける

      /// ２．事前チェック
      /// 外部参照先チェック
      result = (BusinessEntityResult<BEEBJournalSetting>)methodContext.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
        return result;
      }

      /// ３．更新
      try
      {
        /// 楽観的排他を行う
        int count = 0;
        result.Target = DAFactory.Instance.CreateDAEBJournalSetting().Update(beEBJournalSetting, out count);
      }
      catch (DuplicateKeyConstraintException e)     // 追加や修正で、UK制約に関する例外が発生した場合
      {
        ConstraintUnique considerConstraint = null;
        switch (e.Constraint)
        {
          case DbConstraints.UK_EBJournalSetting_SenderName_EDIInformation_Summary:
            considerConstraint = new ConstraintUnique("010", ErrorMessageConstraint.GetUniqueIdMessage2(Info));
            break;
          default:
            throw;
        }
        return (BusinessEntityResult<BEEBJournalSetting>)methodContext.SetConstraintError(considerConstraint);
      }
      catch (ReferenceConstraintException e)    // 追加や修正で、FK制約に関する例外が発生した場合
      {
        ConstraintReferenceTo considerConstraint = null;
        switch (e.Constraint)
        {
          case DbConstraints.FK_EBJournalSetting_KmkId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
            break;
          case DbConstraints.FK_EBJournalSetting_HojoId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
            break;
          case DbConstraints.FK_EBJournalSetting_BuId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
            break;
          case DbConstraints.FK_EBJournalSetting_FeeClassId:
            considerConstraint = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "手数料区分"));
            break;
          default:
            throw;
        }
        return (BusinessEntityResult<BEEBJournalSetting>)methodContext.SetConstraintError(considerConstraint);
      }

      methodContext.Unlock();

      /// ５．操作ログ出力コード追加
      BPContext bpContext = CallContextAccessor.GetBPContext(); // BPContext
      bpContext.SetOpLogSummary("@SenderName", beEBJournalSetting.SenderName); // 摘要をBPContextにセットする。
      bpContext.SetOpLogSummary("@EDIInformation", beEBJournalSetting.EDIInformation); // 摘要をBPContextにセットする。
      bpContext.SetOpLogSummary("@Summary", beEBJournalSetting.Summary); // 摘要をBPContextにセットする。
      return result;
    }


    #endregion

    #region 削除

    /// <summary>削除</summary>
    /// <param name="beEBJournalSetting">入出金仕訳設定ビジネスエンティティ</param>
    /// <returns>削除結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Required),
#else
	AutoComplete,
#endif
    MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + "030" + ExpErrCode),
    OperationLogEntry(OperationLogType.Erase, "入出金仕訳設定[@SenderName @EDIInformation @Summary]を削除")
    ]
    public BusinessResult Erase(BEEBJournalSetting beEBJournalSetting)
    {
      #region 前処理

      /// 処理結果を返すVO
      BusinessResult result = new BusinessResult();

      /// 製造メソッド毎のコードと、メソッド毎のConstraintList
      BCEBJournalSettingMethodContext methodContext = new BCEBJournalSettingMethodContext(result);
      methodContext.Target = beEBJournalSetting;    // チェック対象のビジネスエンティティを設定
      methodContext.MethodCode = MethodCode_Erase;

      methodContext.Constraints.Add(new ExceptionConstraintNotNull());                // 制約チェッククラスのListに、ひな形を追加
      methodContext.Constraints.Add(new ExceptionConstraintSpec());                   // 制約チェッククラスのListに、ひな形を追加

      methodContext.Constraints.Add(new ConstraintBeginLock());                                                     // 楽観的排他チェック開始
      methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));                    // 入出金仕訳設定存在制約チェック
      methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));                    // 入出金仕訳設定更新チェック
      methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase, ConstraintInputLockEntity.MessageType.Detailed)); // 作成理由リスト入力排他チェック

      BCCommonFactory.Instance.CreateBCSyncProcess().Lock("EBJournalSetting");  // 採番テーブルに書き込んでデッドロック防止のロックをかける

      /// 事前チェック
      result = methodContext.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
        return result;
      }

      #endregion 前処理


      #region メイン処理

      DAFactory.Instance.CreateDAEBJournalSetting().Delete(beEBJournalSetting);

      methodContext.Unlock();

      /// ４．操作ログ出力コード追加
      BEEBJournalSetting ebJournalSetting = methodContext.Source as BEEBJournalSetting;
      BPContext bpContext = CallContextAccessor.GetBPContext(); // BPContext
      bpContext.SetOpLogSummary("@SenderName", ebJournalSetting.SenderName); // 摘要をBPContextにセットする。
      bpContext.SetOpLogSummary("@EDIInformation", ebJournalSetting.EDIInformation); // 摘要をBPContextにセットする。
      bpContext.SetOpLogSummary("@Summary", ebJournalSetting.Summary); // 摘要をBPContextにセットする。

      #endregion メイン処理

      return result;
    }
    #endregion

    #region 一覧取得

    /// <summary>一覧取得</summary>
    /// <param name="beCondition">入出金仕訳設定条件ビジネスエンティティ</param>
    /// <returns>一覧取得結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Supported),
#else
	AutoComplete(false),
#endif
    MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "050" + ExpErrCode)
    ]
    public BusinessEntityResult<List<BEEBJournalSetting>> Find(BEEBJournalSettingCondition beCondition)
    {
      #region 前処理
      /// 処理結果を返すVO

      BusinessEntityResult<List<BEEBJournalSetting>> gresult = new BusinessEntityResult<List<BEEBJournalSetting>>();

      /// 製造メソッド毎のコードと、メソッド毎のConstraintList
      BCEBJournalSettingMethodContext methodContext = new BCEBJournalSettingMethodContext(gresult);
      methodContext.Condition = beCondition;   // チェック対象のビジネスエンティティを設定
      methodContext.MethodCode = MethodCode_Find;

      methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());             // 制約チェッククラスのListに、ひな形を追加

      /// 事前チェック
      gresult = (BusinessEntityResult<List<BEEBJournalSetting>>)methodContext.CheckConstraints();
      if (gresult.Status == BusinessStatus.Error)
      {
        return gresult;
      }
      #endregion 前処理

      /// ２．メイン処理
      /// 入出金仕訳設定一覧の取得
      List<BEEBJournalSetting> data = DAFactory.Instance.CreateDAEBJournalSetting().Select(beCondition);

      /// ○楽観的排他制約で使用する。
      ///   取得した情報が楽観的排他制約に引っかかるかチェック
      ///   プロパティで取得していない場合は取得する
      if (methodContext.MasterLocks == null)
      {
        if (!methodContext.RetrieveMasterLocks())
        {
          return gresult;
        }
      }
      /// 楽観的排他チェック
      methodContext.CheckMasterLock<BEEBJournalSetting>(data);

      gresult.Target = data;
      return gresult;
    }
    #endregion

    #region 単一取得

    /// <summary>単一取得</summary>
    /// <param name="id">入出金仕訳設定ID</param>
    /// <param name="forUpdate">更新者フラグ。更新時は trueにして楽観的排他の為のRowIdを取得</param>
    /// <returns>単一取得結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Required),
#else
	AutoComplete,
#endif
    MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "060" + ExpErrCode)
    ]
    public BusinessEntityWithLockResult<BEEBJournalSetting> Get(int id, Boolean forUpdate)
    {
      /// ■前処理
      /// ・処理結果を返すVO
      BusinessEntityWithLockResult<BEEBJournalSetting> result = new BusinessEntityWithLockResult<BEEBJournalSetting>();

      //  製造メソッド毎のコードと、メソッド毎のConstraintList
      BCEBJournalSettingMethodContext methodContext = new BCEBJournalSettingMethodContext(result);
      methodContext.TargetId = id;                                  // チェック対象となる入出金仕訳設定のID
      methodContext.MethodCode = MethodCode_Get;

      /// 楽観的排他のためのRowID取得(更新の場合のみ)
      if (forUpdate)
      {
        methodContext.Constraints.Add(new ConstraintBeginLock());                                              // 楽観的排他チェック開始
      }

      methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));      // 入出金仕訳設定取得制約チェック

      /// 事前チェック
      result = (BusinessEntityWithLockResult<BEEBJournalSetting>)methodContext.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
        return result;
      }

      /// ■メイン処理
      /// 念のため一時変数を用意しているが、直接取得内容をセットしても問題ない
      BEEBJournalSetting data = (BEEBJournalSetting)methodContext.Source;

      /// ○楽観的排他制約で使用する。
      ///   取得した情報が楽観的排他制約に引っかかるかチェック
      ///   プロパティで取得していない場合は取得する
      if (methodContext.MasterLocks == null)
      {
        if (!methodContext.RetrieveMasterLocks())
        {
          return result;
        }
      }
      /// 楽観的排他チェック
      methodContext.CheckMasterLock<BEEBJournalSetting>(new List<BEEBJournalSetting> { data });

      result.Target = data;
      result.ExclusiveRecord = methodContext.ExclusiveRecord;
      return result;
    }
    #endregion

    #region 件数取得

    /// <summary>件数取得</summary>
    /// <param name="beCondition">入出金仕訳設定条件ビジネスエンティティ</param>
    /// <returns>一覧取得結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Supported),
#else
	AutoComplete(false),
#endif
    MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "070" + ExpErrCode)
    ]
    public BusinessIntResult GetCount(BEEBJournalSettingCondition beCondition)
    {
      #region 前処理

      /// 処理結果を返すVO
      BusinessIntResult result = new BusinessIntResult();

      //  製造メソッド毎のコードと、メソッド毎のConstraintList
      BCMethodContext methodContext = new BCEBJournalSettingMethodContext(result);
      methodContext.Condition = beCondition;   // チェック対象のビジネスエンティティを設定
      methodContext.MethodCode = MethodCode_GetCount;

      methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());             // 制約チェッククラスのListに、ひな形を追加

      /// 事前チェック
      result = (BusinessIntResult)methodContext.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
          return result;
      }
      #endregion 前処理

      /// ２．メイン処理
      result.BusinessValue = DAFactory.Instance.CreateDAEBJournalSetting().SelectCount(beCondition);
      return result;
    }
    #endregion

    #endregion

    #region 連携解除

    /// <summary>入出金仕訳設定の連携解除を行う</summary>
    /// <param name="entryItemType">仕訳科目タイプ</param>
    /// <param name="idList">連携解除したいIDのリスト</param>
    /// <param name="denial">否認かどうか</param>
    /// <returns>処理結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Required),
#else
    AutoComplete,
#endif
    MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "521" + ExpErrCode)
    ]
    BusinessResult IBCEBJournalSettingInternal.ModifyConnectionItem_Internal(EntryItemType entryItemType, List<Int32> idList, Boolean denial)
    {
      /// １．前処理
      /// 処理結果を返すVO
      BusinessResult result = new BusinessResult();

      // 対象が無ければ終了
      if (idList == null || idList.Count == 0)
      {
        return result;
      }

      // デッドロック防止　明示的にミューテックスをかける
      BCCommonFactory.Instance.CreateBCSyncProcess().Lock("EBJournalSetting");

      /// ２．更新
      /// 参照先
      DAEBJournalSetting daEBJournalSetting = DAFactory.Instance.CreateDAEBJournalSetting();
      switch (entryItemType)
      {
        case EntryItemType.Kmk:
          daEBJournalSetting.UpdateRefKmk(idList);
          break;
        case EntryItemType.Hojo:
          daEBJournalSetting.UpdateRefHojo(idList);
          break;
        case EntryItemType.Bu:
          daEBJournalSetting.UpdateRefBu(idList, denial);
          break;
        case EntryItemType.FeeClass:
          daEBJournalSetting.UpdateRefFeeClass(idList);
          break;
      }
      return result;
    }

    #endregion

    #region 一括削除

    /// <summary>一括削除</summary>
    /// <returns>削除結果</returns>
    [
#if BCEnterpriseServicesTest
    TransactionSupport(TransactionMode.Required),
#else
	AutoComplete,
#endif
    MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + "701" + ExpErrCode),
    OperationLogEntry(OperationLogType.Erase, "[入出金仕訳設定の一括削除]を実行")
    ]
    public BusinessResult BatchErase()
    {
      #region 前処理

      /// 処理結果を返すVO
      BusinessIntResult result = new BusinessIntResult();

      /// 製造メソッド毎のコードと、メソッド毎のConstraintList
      BCEBJournalSettingMethodContext methodContext = new BCEBJournalSettingMethodContext(result);
      methodContext.MethodCode = MethodCode_BatchErase;
      methodContext.Constraints.Add(new ConstraintBeginAllLocks());                                                     // 更新制約チェック

      BCCommonFactory.Instance.CreateBCSyncProcess().Lock("EBJournalSetting");  // 採番テーブルに書き込んでデッドロック防止のロックをかける

      /// 事前チェック
      result = (BusinessIntResult)methodContext.CheckConstraints();
      if (result.Status == BusinessStatus.Error)
      {
        return result;
      }

      #endregion 前処理

      #region メイン処理

      DAFactory.Instance.CreateDAEBJournalSetting().Delete();

      methodContext.Unlock();

      #endregion メイン処理

      return result;
    }

    #endregion
  }
}
