/*
 * Builds a combined data area from an origin data area, then loads combined balances into it.
 * Three lists of ITransferDetail objects (master, calc-item and DateZan) have OutputTempFile run
 * while the origin area is selected and Update run after ChangeDatabaseToUpdateArea.
 * CheckDataArea, OutputTempFiles, InitializeUpdateDataArea and TransferData share one BEProgress
 * record and one operation counter, and return false on an error or when the stored progress shows
 * a cancel. Calculate and CalculateFD turn period definitions into BECombinationData rows, and the
 * CustomCompare methods give their sort order. RegisterBu, RegisterDateZan and
 * RegisterDateZanFCInfo write such rows back as DateZan and DateZanFCInfo records, adding each
 * Bu-level amount onto a matching Kmk-level row, while Lock and Unlocks hold exclusive record
 * locks by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity.Manager;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 合算領域作成用個別メソッドコンテキスト
	/// </summary>
	class BCCombinationAreaMethodContext : BCTransferMethodContextBase, ICollectionMethodContext<BECombinationDataOutputDate>
	{
		#region メンバー変数定義
		/// <summary>
		/// エンティティ名
		/// </summary>
		private string m_EntityName = "合算";
		/// <summary>
		/// プログラムID
		/// </summary>
		private string m_ProgramId = string.Empty;
		/// <summary>
		/// ロック対象マスター名
		/// </summary>
		private string m_LockMasterName = string.Empty;
		/// <summary>
		/// 操作回数
		/// </summary>
		private int m_OperationCount;
		/// <summary>
		/// 日付残高データ、排他情報
		/// </summary>
		BIExclusiveRecordResult m_DateZanLockResult;
		/// <summary>
		/// 科目、排他情報
		/// </summary>
		BIExclusiveRecordResult m_KmkLockResult;
		/// <summary>
		/// 部門、排他情報
		/// </summary>
		BIExclusiveRecordResult m_BuLockResult;
		/// <summary>
		/// 日付残高外貨情報、排他情報
		/// </summary>
		BIExclusiveRecordResult m_DateZanFCInfoLockResult;
		/// <summary>
		/// 外貨通貨、排他情報
		/// </summary>
		BIExclusiveRecordResult m_ForeignCurrencyLockResult;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// BCCombinationAreaMethodContextのデフォルトコンストラクタです。
		/// </summary>
		public BCCombinationAreaMethodContext()
		{
			// Both constructors run InitializeMember, so every list exists before any Set...List,
			// Retrieve or progress method adds to it or reads its Count.
			InitializeMember();
		}
		/// <summary>
		/// 指定された BusinessResult によって
		/// BCCombinationAreaMethodContext のインスタンスを初期化します。
		/// </summary>
		/// <param name="result">メソッドコンテキストの結果オブジェクト</param>
		public BCCombinationAreaMethodContext(BusinessResult result)
			: base(result)
		{
			// On a cancel, UpdateProgress casts BusinessResult to
			// BusinessEntityWithCancelStateResult<BECommonDataArea>, so a context that can be
			// cancelled needs a result of that type at run time.
			InitializeMember();
		}

		/// <summary>
		/// メンバ変数を初期化します
		/// </summary>
		private void InitializeMember()
		{
			NewDataArea = true;
			// The three transfer lists start empty; InitializeTransferDetailList appends to them,
			// and OperationCount sizes the progress total from their counts.
			MasterTransferDetailList = new List<ITransferDetail>();
			CalcItemTransferDetailList = new List<ITransferDetail>();
			ZanTransferDetailList = new List<ITransferDetail>();

			UpdateAreaBuGroupList = new List<BEBuGroup>();
			UpdateAreaBuList = new List<BEBu>();
			UpdateAreaCashFlowItemList = new List<BECashFlowItem>();
			UpdateAreaFinancingItemList = new List<BEFinancingItem>();
			UpdateAreaHojoList = new List<BEHojo>();
			UpdateAreaKmkList = new List<BEKmk>();
			UpdateAreaTitleSetList = new List<BETitleSet>();
			// MasterLockList starts as an empty list, not null, and RetrieveMasterLockList treats
			// an empty list as not loaded yet and queries again.
			MasterLockList = new List<BEMasterLock>();
		}

		/// <summary>
		/// 移送対象テーブルのリストアップを行います。
		/// </summary>
		public void InitializeTransferDetailList()
		{
			// The lists are appended to and never cleared, so a second call on the same instance
			// would add every detail again. If OperationCount has not been read yet, that would
			// also double the progress total.
			SetMasterTransferDetailList();
			SetCalcItemTransferDetailList();
			SetZanTransferDetailList();

			MasterTransferDetailList.ForEach(
				delegate(ITransferDetail target)
				{
					// Initialize runs on each detail only after all three lists are filled.
					// OutputTempFiles and TransferData later visit the details in the order they
					// were added.
					target.Initialize();
				});
			CalcItemTransferDetailList.ForEach(
				delegate(ITransferDetail target)
				{
					target.Initialize();
				});
			ZanTransferDetailList.ForEach(
				delegate(ITransferDetail target)
				{
					target.Initialize();
				});
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// テンポラリフォルダ名取得プロパティです。
		/// </summary>
		/// <value></value>
		protected override string WorkFolderName
		{
			get { return "合算"; }
		}

		/// <summary>
		/// データベースエラー時の動詞
		/// </summary>
		protected override string DataBaseErrorVerb
		{
			get
			{
				return "合算領域の作成";
			}
		}

		/// <summary>
		/// 領域を作成したかどうかのフラグ
		/// </summary>
		/// <value></value>
		public bool IsCreatedArea { get; set; }

		/// <summary>
		/// エンティティ名
		/// </summary>
		/// <value></value>
		public override string EntityName
		{
			get { return m_EntityName; }
		}
		/// <summary>
		/// エンティティ名をセットします
		/// </summary>
		/// <param name="entityName"></param>
		public void SetCustomEntityName(string entityName)
		{
			// Replaces the default returned by EntityName for the rest of this instance's life.
			m_EntityName = entityName;
		}
		/// <summary>
		/// プログラムID
		/// </summary>
		/// <value></value>
		public string ProgramId
		{
			get
			{
				// The value is parsed from the session's caller id and cached. If the parsed value
				// is null or empty, the parse runs again on the next read.
				if (string.IsNullOrEmpty(m_ProgramId))
				{
					CallerIdSettings settings =
						CallerIdSettings.Parse(CallContextAccessor.GetBPContext().Session.CallerId);
					m_ProgramId = settings["ProgramId"];
				}

				return m_ProgramId;
			}
		}

		/// <summary>
		/// 進捗情報
		/// </summary>
		public BEProgress Progress { get; set; }

		/// <summary>
		/// マスターデータ移送対象テーブルリスト
		/// </summary>
		private List<ITransferDetail> MasterTransferDetailList { get; set; }
		/// <summary>
		/// 集計データ移送対象テーブルリスト
		/// </summary>
		private List<ITransferDetail> CalcItemTransferDetailList { get; set; }
		/// <summary>
		/// 残高データ移送対象テーブルリスト
		/// </summary>
		private List<ITransferDetail> ZanTransferDetailList { get; set; }
		/// <summary>
		/// ロック対象リスト
		/// </summary>
		public List<BEMasterLock> MasterLockList { get; private set; }

		/// <summary>
		/// ロック対象マスター名
		/// </summary>
		public string LockMasterName
		{
			get { return m_LockMasterName; }
			set { m_LockMasterName = value; }
		}

		/// <summary>
		/// ロック名
		/// </summary>
		public override string LockName
		{
			// LockName and LockMasterName read the same field, so setting LockMasterName is what
			// chooses the branch taken in Lock.
			get { return m_LockMasterName; }
		}

		#endregion

		/// <summary>
		/// 移送対象テーブルのリストをセットします
		/// </summary>
		private void SetMasterTransferDetailList()
		{
			#region xComp名と会社IDの取得
			// RetrieveXComp runs first because the Kmk detail added below is built with
			// Comp.DefaultKmkAttributePattern.
			RetrieveXComp();
			#endregion
			
			#region マスター系の設定
			// Twenty-five master details are added here. Together with the calc-item and DateZan
			// lists, they fix the progress total at three operations per detail.
			MasterTransferDetailList.Add(new TransferDetailJournalExtensionItemSetting());
			MasterTransferDetailList.Add(new TransferDetailLabel());
			MasterTransferDetailList.Add(new TransferDetailManageClassName());
			MasterTransferDetailList.Add(new TransferDetailApprovalCaption());
			MasterTransferDetailList.Add(new TransferDetailCommonAppProgramLevel());
			MasterTransferDetailList.Add(new TransferDetailCommonAppProgramLevelPerm());
			MasterTransferDetailList.Add(new TransferDetailTaxClass());
			MasterTransferDetailList.Add(new TransferDetailCashFlowItemBackupRecovery());
			MasterTransferDetailList.Add(new TransferDetailFinancingItemBackupRecovery());
			MasterTransferDetailList.Add(new TransferDetailKmkAttributeGroup());
			MasterTransferDetailList.Add(new TransferDetailKmkAttribute());
			MasterTransferDetailList.Add(new TransferDetailHs());
			MasterTransferDetailList.Add(new TransferDetailKmkCombinationArea(Comp.DefaultKmkAttributePattern));
			MasterTransferDetailList.Add(new TransferDetailBuCombinationArea());
			MasterTransferDetailList.Add(new TransferDetailAreaUserCombinationArea());
			MasterTransferDetailList.Add(new TransferDetailRem());
			MasterTransferDetailList.Add(new TransferDetailFileReceivePattern());
			MasterTransferDetailList.Add(new TransferDetailBudgetClassScript());
			MasterTransferDetailList.Add(new TransferDetailBank());
			MasterTransferDetailList.Add(new TransferDetailBankFeeGroup());
			MasterTransferDetailList.Add(new TransferDetailForeignCurrencyCombinationArea());
			MasterTransferDetailList.Add(new TransferDetailEDocUploadDataArea());
			MasterTransferDetailList.Add(new TransferDetailMasterLog());
			MasterTransferDetailList.Add(new TransferDetailUpdateHs());
			MasterTransferDetailList.Add(new TransferDetailSyncLock());
			#endregion
		}

		/// <summary>
		/// 移送対象テーブルのリストをセットします
		/// </summary>
		private void SetCalcItemTransferDetailList()
		{
			#region 集計項目系の設定
			// Nine calc-item details are added, or ten when ApplicationInfo.Type is MCA, because
			// one extra pattern detail goes in before the cash-flow one.
			CalcItemTransferDetailList.Add(new TransferDetailListConditionCombinationArea());
			CalcItemTransferDetailList.Add(new TransferDetailTaxInfoBackupRecovery());
			CalcItemTransferDetailList.Add(new TransferDetailTitleSetBackupRecovery());
			CalcItemTransferDetailList.Add(new TransferDetailValuationOutBackupRecovery());
			CalcItemTransferDetailList.Add(new TransferDetailTrialBalancePattern());
			CalcItemTransferDetailList.Add(new TransferDetailFinancingPattern());
			// The analysis detail class is chosen by ApplicationInfo.Type. Any type other than
			// GestionBase or MCA throws, which ends the whole list setup.
			CalcItemTransferDetailList.Add(CreateTransferDetailBusinessAnalysis());
			CalcItemTransferDetailList.Add(new TransferDetailFinancialStatementsPatternBackupRecovery());
			if (ApplicationInfo.Type == ApplicationType.MCA)
			{
				CalcItemTransferDetailList.Add(
					new TransferDetailMcaFinancialDeliverablesPatternBackupRecovery());
			}
			CalcItemTransferDetailList.Add(new TransferDetailCashFlowPatternBackupRecovery());
			#endregion
		}

		/// <summary>
		/// 移送対象テーブルのリストをセットします
		/// </summary>
		private void SetZanTransferDetailList()
		{
			#region 残高データ系の設定
			// The two DateZan details run last in both the temp-file phase and the transfer phase.
			ZanTransferDetailList.Add(new TransferDetailDateZan());
			ZanTransferDetailList.Add(new TransferDetailDateZanFCInfo());
			#endregion
		}

		/// <summary>
		/// 分析情報取得用インスタンスの作成
		/// </summary>
		/// <returns></returns>
		private ITransferDetail CreateTransferDetailBusinessAnalysis()
		{
			switch (ApplicationInfo.Type)
			{
				case ApplicationType.GestionBase:

					return new TransferDetailBusinessAnalysis();

				case ApplicationType.MCA:
					return new TransferDetailMcaBusinessAnalysis();

				default:
					// Any other application type raises the exception built by
					// AccExceptionFactory, so InitializeTransferDetailList does not return
					// normally.
					throw AccExceptionFactory.CreateInvalidEnumException("製品の種類");
			}
		}

		/// <summary>
		/// 合算用のデータ領域を作成します。
		/// </summary>
		private bool CreateCombinationDataArea()
		{
			#region 更新元領域の会社情報を取得
			// The origin area must be fetched first, because the new area copies its version,
			// code, kana, term fields, type and description.
			RetrieveOriginDataArea();
			#endregion

			#region 更新領域作成
			BECommonDataAreaSetup beCommonDataAreaSetup = new BECommonDataAreaSetup();
			beCommonDataAreaSetup.DataArea.DataVersion = OriginDataArea.DataVersion;
			beCommonDataAreaSetup.DataArea.CompanyCode = OriginDataArea.CompanyCode;
			// The name gets a leading asterisk, and then only the first piece returned by
			// StringTool.SplitByLength for 40 is kept, so a long origin name is cut rather than
			// rejected.
			string name = "*" + OriginDataArea.CompanyName;
			name = StringTool.SplitByLength(name, 40)[0];
			beCommonDataAreaSetup.DataArea.CompanyName = name;
			beCommonDataAreaSetup.DataArea.CompanyKana = OriginDataArea.CompanyKana;
			beCommonDataAreaSetup.DataArea.CompanyTerm = OriginDataArea.CompanyTerm;
			beCommonDataAreaSetup.DataArea.CompanyTermStart = OriginDataArea.CompanyTermStart;
			beCommonDataAreaSetup.DataArea.CompanyTermEnd = OriginDataArea.CompanyTermEnd;
			beCommonDataAreaSetup.DataArea.CompanyType = OriginDataArea.CompanyType;
			beCommonDataAreaSetup.DataArea.CompanyDescription = OriginDataArea.CompanyDescription;
			//合算領域なのでリンク設定タイプは関係あんまりない。　BUM03022013-000110
			beCommonDataAreaSetup.DataArea.CompanyType = 1;

			beCommonDataAreaSetup.SetDefaultCatalogFileNames(ApplicationInfo.AppId);
			// InitialDataCatalogFile is reset to empty after SetDefaultCatalogFileNames has filled
			// in the defaults.
			beCommonDataAreaSetup.InitialDataCatalogFile = string.Empty;

			// Create runs inside a system session, and the finally block closes it whether Create
			// succeeds, returns an error or throws.
			BPContext.OpenSystemSession();

			try
			{
				BusinessEntityResult<BECommonDataArea> createResult
					= BCCommonFactory.Instance.CreateBCCommonDataArea().Create(beCommonDataAreaSetup);
				if (createResult.Status == BusinessStatus.Error)
				{
					// Only characters 8 to 10 of the error code go to SetConstraintError, so the
					// code must be at least 11 characters long. The full result is kept as
					// InnerResult.
					SetConstraintError(
						createResult.ErrorCode.Substring(8, 3),
						createResult.ErrorMessage);

					BusinessResult.InnerResult = createResult;
					return false;
				}
				// UpdateDataArea is set only on success, and IsCreatedArea becomes true only after
				// the session is closed, so on an error both keep their earlier values.
				UpdateDataArea = createResult.Target;
			}
			finally
			{
				BPContext.CloseSession();
			}
			#endregion
			IsCreatedArea = true;
			return true;
		}

		/// <summary>
		/// データ領域のチェックを行います。
		/// </summary>
		public bool CheckDataArea()
		{
			#region プログレスの初期設定
			// Progress starts at 0%. UpdateProgress also creates the BEProgress record if none
			// exists yet, and returns false when the stored record shows a cancel.
			if (UpdateProgress("ログオン状況を確認中...", 0) == false)
			{
				return false;
			}
			#endregion

			#region 使用中のチェック
			RetrieveOriginDataArea();
			BusinessResult lockResult =
				BCCommonFactory.Instance.CreateBCCommonDataArea().Lock(OriginDataArea.Name);
			if (lockResult.Status == BusinessStatus.Error)
			{
				SetConstraintError("307",
					string.Format("更新元領域 '{0}' は、他のユーザーがログオン中です。{1}" +
					"しばらく待ってから、もう一度操作してください。", OriginDataArea.Name, Environment.NewLine));
				return false;
			}
			// Status is set on the in-memory OriginDataArea after a successful lock.
			OriginDataArea.Status = DataAreaStatus.Normal;
			#endregion

			#region マスター編集モードのチェック
            BusinessEntityResult<List<BEMasterLock>> listResult =
                BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(MasterLockItemType.KmkBu);

			if (listResult.Status == BusinessStatus.Error)
			{
				//ここではエラーIDを変えずにConstraintErrorにセットする
				SetConstraintError(
					listResult.ErrorCode.Substring(8, 3),
					listResult.ErrorMessage);

				BusinessResult.InnerResult = listResult;
				return false;
			}

			// Any KmkBu master lock stops the check with code 011. The first entry picks the
			// wording: a nonzero LockBuId selects the Bu master name, otherwise the Kmk master
			// name.
			if (listResult.Target.Count > 0)
			{
				string refereMasterName = string.Empty;
				if (listResult.Target[0].LockBuId != 0)
				{
					refereMasterName = "部門";
				}
				else
				{
					refereMasterName = "勘定科目";
				}
				SetConstraintError("011",
					ErrorMessageConstraint.GetRefMasterLockMessage1(
					refereMasterName, "期末更新"));
				return false;
			}
			#endregion

			#region 進捗状況の更新
			// This one step, plus the four two-step increments in InitializeUpdateDataArea, makes
			// up the fixed 9 that OperationCount adds to the per-detail total.
			AddFinishedOperationCount(1);
			if (UpdateProgress("ログオン状況を確認中...", ProgressPercentage) == false)
			{
				return false;
			}
			#endregion

			return true;
		}

		#region 操作回数及び経過割合の管理情報
		/// <summary>
		/// 操作回数を取得します。
		/// </summary>
		private int OperationCount
		{
			get
			{
				// The total is computed on the first read and cached, using the list sizes at that
				// moment. Reading ProgressPercentage before InitializeTransferDetailList would fix
				// it at 9. Each detail counts 3: one for its temp file and two for its transfer.
				// Example: 25 master, 9 calc-item and 2 DateZan details give 36 * 3 + 9 = 117, or
				// 120 with the MCA extra detail.
				if (m_OperationCount == 0)
				{
					m_OperationCount =
						(MasterTransferDetailList.Count + CalcItemTransferDetailList.Count + ZanTransferDetailList.Count) *
						3;
					m_OperationCount += 9;
				}

				return m_OperationCount;
			}
		}
		/// <summary>
		/// 操作済回数
		/// </summary>
		private int FinishedOperationCount
		{
			get;
			set;
		}
		/// <summary>
		/// 操作済回数を加算していきます
		/// </summary>
		/// <param name="addCount"></param>
		private void AddFinishedOperationCount(int addCount)
		{
			FinishedOperationCount += addCount;
		}
		/// <summary>
		/// 経過割合を取得します。
		/// </summary>
		private int ProgressPercentage
		{
			get
			{
				// Integer division truncates. With a total of 117, CheckDataArea's single step
				// gives 1 * 100 / 117 = 0, and after 36 temp files 37 * 100 / 117 = 31.
				// OperationCount is at least 9, so this never divides by zero.
				return FinishedOperationCount * 100 / OperationCount;
			}
		}
		#endregion

		#region 取消チェック
		/// <summary>
		/// キャンセルされたかどうかの確認
		/// </summary>
		/// <value></value>
		public bool IsCancelled
		{
			get
			{
				// With no progress record yet, no cancel can have been recorded.
				if (Progress == null)
				{
					return false;
				}

				// Only the Cancelling status counts. Progress is replaced by the record returned
				// from each update, so a cancel stored elsewhere is seen at the next
				// UpdateProgress call.
				return Progress.Status == ProgressStatus.Cancelling;
			}
		}
		#endregion

		#region 進捗状況の更新
		/// <summary>
		/// 進捗状況を更新します。
		/// </summary>
		/// <param name="details">進捗状況の説明</param>
		/// <param name="percentage">経過割合</param>
		/// <returns>処理成功の場合は true を、取消の場合は false を返します。</returns>
		public bool UpdateProgress(string details, int percentage)
		{
			// The first call creates a Running record of type CreateCombinationArea, and later
			// calls reuse it.
			if (Progress == null)
			{
				Progress = new BEProgress();
				Progress.Status = ProgressStatus.Running;
				Progress.Type = ProgressType.CreateCombinationArea;
			}

			Progress.Details = details;

			// Percentages above 100 are stored as 100. Values below zero are passed through
			// unchanged.
			if (percentage <= 100)
			{
				Progress.Percentage = percentage;
			}
			else
			{
				Progress.Percentage = 100;
			}

			// The record is written on every call, and the returned copy replaces Progress. That
			// is how IsCancelled sees the status held in storage rather than the local copy.
			BusinessEntityResult<BEProgress> updateresult =
				BCFactory.Instance.CreateBCProgressInternal().Modify_Internal(Progress);
			Progress = updateresult.Target;

			if (IsCancelled)
			{
				((BusinessEntityWithCancelStateResult<BECommonDataArea>)BusinessResult).Cancellation = true;
				return false;
			}
			return true;
		}
		#endregion
		#region テンポラリファイルの出力
		/// <summary>
		/// テンポラリファイル出力を行います。
		/// </summary>
		private bool OutputTempFilesCore(List<ITransferDetail> transferDetailList, string progressDetails)
		{
			// An empty list returns true without a progress update and without touching the
			// counter.
			if (transferDetailList.Count == 0)
			{
				return true;
			}

			#region 進捗状況の更新（5 - 65 % の区間）
			if (UpdateProgress(progressDetails, ProgressPercentage) == false)
			{
				return false;
			}
			#endregion

			// Exists stops at the first detail for which the delegate returns true, so either a
			// failed OutputTempFile or a cancel seen right after it ends the loop. isCancel
			// therefore covers both cases, and the counter advances even for a detail that failed.
			bool isCancel = transferDetailList.Exists
			(delegate(ITransferDetail transferDetail)
				{
					bool result = transferDetail.OutputTempFile(this);
					AddFinishedOperationCount(1);

					if (UpdateProgress(progressDetails, ProgressPercentage) == false)
					{
						return true;
					}

					return (result == false);
				});
			if (isCancel)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// テンポラリファイル出力を行います。
		/// </summary>
		public bool OutputTempFiles()
		{
			#region 1. マスターデータファイル（5 - 65 %）
			// The three groups run in a fixed order, and any false stops the rest, so a later
			// group never writes temp files after an earlier failure or cancel.
			bool result = false;

			result = OutputTempFilesCore(
				MasterTransferDetailList, "更新元領域のマスターデータファイルを作成中...");
			if (result == false)
			{
				return result;
			}
			#endregion

			#region 2. 集計項目データファイル（5 - 65 %）
			result = OutputTempFilesCore(
				CalcItemTransferDetailList, "更新元領域の集計項目ファイルを作成中...");
			if (result == false)
			{
				return result;
			}
			#endregion

			#region 3. 残高データファイル（5 - 65 %）
			result = OutputTempFilesCore(
				ZanTransferDetailList, "更新元領域の残高データファイルを作成中...");
			if (result == false)
			{
				return result;
			}
			#endregion

			return true;
		}
		#endregion

		#region 更新先領域作成
		/// <summary>
		/// データ領域情報登録
		/// </summary>
		public bool InitializeUpdateDataArea()
		{
			#region 進捗状況の更新
			// The UpdateProgress calls in this method only report. Their return values are not
			// checked, so a cancel does not stop this method.
			UpdateProgress("データ領域情報を登録中...", ProgressPercentage);
			#endregion

			#region データ領域の作成
			// CreateCombinationDataArea sets UpdateDataArea, which CreateComp reads later for the
			// company name and IntegrationId.
			if (CreateCombinationDataArea() == false)
			{
				return false;
			}
			#endregion

			#region 進捗状況の更新
			// This is the first of four two-step increments in this method; together with
			// CheckDataArea's one step they use up the fixed 9 in OperationCount.
			AddFinishedOperationCount(2);
			UpdateProgress("データ領域情報を登録中...", ProgressPercentage);
			#endregion

			#region xComp名と会社IDの取得
			// XComp and Comp are fetched again before the max-id detail runs OutputTempFile, which
			// still happens while the origin area is selected.
			if (RetrieveXComp() == false)
			{
				return false;
			}
			#endregion

			#region 最大IDのコントロールデータの作成
			TransferDetailMaxIdCombinationArea transMaxIdCombinationArea =
					new TransferDetailMaxIdCombinationArea();
			if (transMaxIdCombinationArea.OutputTempFile(this) == false)
			{
				return false;
			}
			#endregion

			#region 進捗状況の更新
			AddFinishedOperationCount(2);
			UpdateProgress("データ領域情報を登録中...", ProgressPercentage);
			#endregion

			#region 更新先領域に変更
			// From here the update area is selected. The finally block switches back even when
			// Update or CreateComp returns false or throws.
			ChangeDatabaseToUpdateArea();
			#endregion
			try
			{
				#region 最大IDのコントロールデータの更新
				if (transMaxIdCombinationArea.Update(this) == false)
				{
					return false;
				}
				#endregion

				#region 進捗状況の更新
				AddFinishedOperationCount(2);
				UpdateProgress("データ領域情報を登録中...", ProgressPercentage);
				#endregion

				#region 会社情報の作成
				//※ここでは自領域が更新先領域になっている。
				UpdateProgress(
					TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社情報を登録中..."),
					ProgressPercentage);

				// CreateComp runs while the update area is selected.
				if (CreateComp() == false)
				{
					return false;
				}
				#endregion

				#region 進捗状況の更新
				AddFinishedOperationCount(2);
				UpdateProgress(
					TORMETO.BaseFramework.Menu.Organization.ReplaceCompanyText("会社情報を登録中..."),
					ProgressPercentage);
				#endregion
			}
			finally
			{
				#region 自領域に変更
				ChangeDatabaseToOriginArea();
				#endregion
			}

			return true;
		}

		/// <summary>
		/// 会社情報を更新します。
		/// </summary>
		private bool CreateComp()
		{
			// Works on a clone, so the Comp held by this context keeps the origin values. The
			// CustomState flag is added with |= so the clone's other flags are kept.
			BEComp activeComp = this.Comp.Clone();

			#region 会社情報を再設定
			// 会社名は更新先データ領域と同じにする
			activeComp.Name = UpdateDataArea.CompanyName;

			#region エディション毎の会社情報データの編集
			// 部門管理でのデータの違い
			activeComp.BuManageMode = BuManageMode.All;

			// 集約モ-ドでのデータの違い
			activeComp.CarryingOverMode = CarryingOverMode.Decline;

			// 一括管理モ-ドでのデータの違い
			activeComp.CombinationMode = CombinationMode.Yes;
			#endregion

			// GUID
			activeComp.Guid = UpdateDataArea.IntegrationId;

			// 前のデータ領域情報
			activeComp.PreviousAreaName = string.Empty;

			// 合算領域セットアップが行われた
			activeComp.CustomState |= CustomStateFlags.CombinationSetuped;
			#endregion

			#region 会社情報の作成

			// The company returned by Create_Internal replaces the clone, and its StartDate and
			// EndDate drive the month-range update below.
			BusinessEntityResult<BEComp> comResult = BCFactory.Instance.CreateBCCompInternal().Create_Internal(activeComp);
			
			if (comResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(
					comResult.ErrorCode.Substring(8, 3),
					comResult.ErrorMessage);
				BusinessResult.InnerResult = comResult;
				return false;
			}

			activeComp = comResult.Target;
			#endregion
			#region 会計期間年月マスターの更新

			// The month ranges come from XComp and are modified using the new company's start and
			// end dates.
			List<BEMonthRange> monthRanges = XComp.MonthRanges;
			BusinessEntityResult<List<BEMonthRange>> monthResult =
				BCFactory.Instance.CreateBCMonthRangeInternal()
					.Modify_Internal(monthRanges, activeComp.StartDate, activeComp.EndDate);

			if (monthResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(
					monthResult.ErrorCode.Substring(8, 3),
					monthResult.ErrorMessage);
				BusinessResult.InnerResult = monthResult;
				return false;
			}
			#endregion

			// UpdateDataAreaComp is set only when both the company and the month ranges were
			// written without error.
			UpdateDataAreaComp = activeComp;

			return true;
		}
		#endregion

		#region データの移送
		/// <summary>
		/// データ移送を行います。
		/// </summary>
		private bool TransferDataCore(List<ITransferDetail> transferDetailList)
		{
			// An empty list returns true, with no progress update and no database switch.
			if (transferDetailList.Count == 0)
			{
				return true;
			}

			#region データの更新（70 - 95 % の区間）
			bool isCancel = transferDetailList.Exists(
				delegate(ITransferDetail transferDetail)
				{
					// Progress is reported before each detail using the detail's own
					// ProgressDetails text, so a cancel stops the loop before that detail's Update
					// runs.
					if (UpdateProgress(transferDetail.ProgressDetails, ProgressPercentage) == false)
					{
						return true;
					}

					bool result = false;
					// Each Update runs with the update area selected, and the finally block
					// restores the origin area per detail, so the next UpdateProgress call and the
					// next detail start from the origin.
					ChangeDatabaseToUpdateArea();
					try
					{
						result = transferDetail.Update(this);
					}
					finally
					{
						ChangeDatabaseToOriginArea();
					}

					// Two steps are counted per detail even if Update returned false. A false
					// result ends the Exists loop.
					AddFinishedOperationCount(2);

					return (result == false);
				}
			);
			if (isCancel)
			{
				return false;
			}

			// Progress is not null here, because the loop called UpdateProgress at least once.
			// This call reports the count after the last detail.
			if (UpdateProgress(Progress.Details, ProgressPercentage) == false)
			{
				return false;
			}
			#endregion

			return true;
		}

		/// <summary>
		/// データ移送を行います。
		/// </summary>
		public bool TransferData()
		{
			bool result = false;

			#region 1. マスターデータ（70 - 95 %）
			// Same fixed order as OutputTempFiles, and the first false stops the remaining groups.
			// When every phase runs, the finished count equals the total, for example 1 + 36 + 8 +
			// 72 = 117, which reports 100%.
			result = TransferDataCore(MasterTransferDetailList);
			if (result == false)
			{
				return result;
			}
			#endregion

			#region 2. 集計項目データ（70 - 95 %）
			result = TransferDataCore(CalcItemTransferDetailList);
			if (result == false)
			{
				return result;
			}
			#endregion

			#region 3. 残高データ（70 - 95 %）
			result = TransferDataCore(ZanTransferDetailList);
			if (result == false)
			{
				return result;
			}
			#endregion

			return true;
		}
		#endregion

		#region 照合順序の取得
		/// <summary>
		/// データベースの照合順序を取得します。
		/// </summary>
		public DatabaseCollationType DatabaseCollationType
		{
			get;
			private set;
		}
		/// <summary>
		/// 現在使用中の照合順序を取得します。
		/// </summary>
		/// <returns>処理の成否</returns>
		public bool RetrieveDatabaseCollationType()
		{
			BusinessResult<DatabaseCollationType> databaseCollationTypeResult =
				BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty);

			if (databaseCollationTypeResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(
					databaseCollationTypeResult.ErrorCode.Substring(8, 3),
					databaseCollationTypeResult.ErrorMessage);

				BusinessResult.InnerResult = databaseCollationTypeResult;
				return false;
			}

			// The collation is kept for the Kmk and currency code comparisons in the CustomCompare
			// methods and for the Bu name comparison in RegisterBu.
			DatabaseCollationType = databaseCollationTypeResult.BusinessValue;

			return true;
		}
		#endregion

		#region マスター編集モード版一覧の取得
		/// <summary>
		/// マスター編集モード版一覧を取得します。
		/// </summary>
		/// <returns>処理の成否</returns>
        public bool RetrieveMasterLockList(MasterLockItemType type)
		{
			// RetrieveXComp runs only when Comp is null, and if it then fails the method returns
			// false.
			if (Comp == null && RetrieveXComp() == false)
			{
				return false;
			}

			// A non-empty list is reused. An empty one, including the one set at construction,
			// leads to a new query.
			if (MasterLockList != null && MasterLockList.Count > 0)
			{
				return true;
			}

            MasterLockItemType newType = type;
			// When Bu is not managed, a KmkBu request is narrowed to Kmk, and a Bu request returns
			// an empty list without a query. Because empty lists are not treated as loaded, that
			// empty list is replaced by a query result on a later call with another type.
			if (Comp.BuManageMode == BuManageMode.NotManage)
			{
				#region 科目部門のチェック
                if (newType == MasterLockItemType.KmkBu)
				{
                    newType = MasterLockItemType.Kmk;
				}
                else if (newType == MasterLockItemType.Bu)
                {
                    MasterLockList = new List<BEMasterLock>();
                    return true;
                }
				#endregion
			}

            BusinessEntityResult<List<BEMasterLock>> listResult = null;
            listResult = BCFactory.Instance.CreateBCAreaUserInternal().GetMasterLock_Internal(newType);

			if (listResult.Status == BusinessStatus.Error)
			{
				// Unlike most errors in this class, the whole error code is passed here and
				// InnerResult is not set.
				SetConstraintError(
					listResult.ErrorCode,
					listResult.ErrorMessage);
				return false;
			}

			MasterLockList = listResult.Target;
			return true;
		}
		#endregion

		#region 科目リストの取得
		/// <summary>
		/// 科目リストを取得します。
		/// </summary>
		public List<BEKmk> KmkList
		{
			get;
			private set;
		}
		/// <summary>
		/// 科目リストを取得します。
		/// </summary>
		/// <returns>処理の成否</returns>
		public bool RetrieveKmkList()
		{

			// RetrieveXComp runs on every call, before the cache check, because the query below
			// needs Comp.DefaultKmkAttributePattern.
			if (RetrieveXComp() == false)
			{
				return false;
			}

			// Once loaded, KmkList is kept for this instance's life. GetDrCrMode, Calculate,
			// CalculateFD and the comparers all read it, so it must be loaded before any of them
			// runs.
			if (KmkList != null)
			{
				return true;
			}

			BEKmkCondition condition = new BEKmkCondition();
			condition.Pattern = Comp.DefaultKmkAttributePattern;
			condition.UseMode = true;

            BusinessEntityResult<List<BEKmk>> networkResults = BCFactory.Instance.CreateBCKmk().Find(condition);

			if (networkResults.Status == BusinessStatus.Error)
			{
				SetConstraintError(
					networkResults.ErrorCode,
					networkResults.ErrorMessage);

				BusinessResult.InnerResult = networkResults;
				return false;
			}

			KmkList = networkResults.Target;

			return true;
		}
		#endregion

		#region 部門リストの取得
		/// <summary>
		/// 部門リストを取得します
		/// </summary>
		public List<BEBu> BuList
		{
			get;
			private set;
		}
		/// <summary>
		/// 部門リストを取得します。
		/// </summary>
		public bool RetrieveBuList()
		{

			// BuList is loaded once with a null condition. RegisterBu looks up existing Bu records
			// in it, so it must be loaded before RegisterBu is given a nonzero BuId.
			if (BuList != null)
			{
				return true;
			}

			BusinessEntityResult<List<BEBu>> networkResult = BCFactory.Instance.CreateBCBu().Find(null);

			if (networkResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(
					networkResult.ErrorCode,
					networkResult.ErrorMessage);

				BusinessResult.InnerResult = networkResult;
				return false;
			}

			BuList = networkResult.Target;

			return true;
		}
		#endregion

		#region 外貨リストの取得
		/// <summary>
		/// 外貨リストを取得します。
		/// </summary>
		public List<BEForeignCurrency> ForeignCurrencyList
		{
			get;
			private set;
		}
		/// <summary>
		/// 外貨リストを取得します。
		/// </summary>
		/// <returns>処理の成否</returns>
		public bool RetrieveForeignCurrencyList()
		{
			// Loaded once. Only CustomCompareFD reads it, for the currency-code key.
			if (ForeignCurrencyList != null)
			{
				return true;
			}

			BusinessEntityResult<List<BEForeignCurrency>> networkResult =
				BCFactory.Instance.CreateBCForeignCurrency().Find(null);

			if (networkResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(
					networkResult.ErrorCode.Substring(8, 3),
					networkResult.ErrorMessage);

				BusinessResult.InnerResult = networkResult;
				return false;
			}

			ForeignCurrencyList = networkResult.Target;

			return true;
		}
		#endregion

		#region 残高計算条件の作成
		/// <summary>
		/// 残高計算条件の取得を行います
		/// </summary>
		/// <returns></returns>
		public BEZanCalcCondition CreateZanCalcCondition()
		{
			// Dates and CalcTypes are left unset here; Calculate and CalculateFD fill them for
			// each period. CalcWay is the sum of two CalcWayForZanCalc values, and
			// ManageClassTypes combines ten flags with |.
			return new BEZanCalcCondition
			{
				CalcWay = CalcWayForZanCalc.DR_CR + CalcWayForZanCalc.MONEY,
				ManageClassTypes = ManageClassTypeFlags.TaxExcluded |
					ManageClassTypeFlags.EstimationTax |
						ManageClassTypeFlags.ConsumptionTax |
							ManageClassTypeFlags.AdjustTax |
								ManageClassTypeFlags.UnAdjustTax |
										ManageClassTypeFlags.TaxRate_5 |
											ManageClassTypeFlags.TaxRate_0 |
												ManageClassTypeFlags.TaxRate_Other |
													ManageClassTypeFlags.FixedAssets |
														ManageClassTypeFlags.Subsidy,
				BuCondition =
				{
					BuId = 0,
					IsGroup = false,
					BuGroup = null
				},
				IsOccurInOrder = false,
				IsInTax = false,
				IsDateClass = true,
				JournalClassFrom = JournalClass.Normal,
				JournalClassTo = JournalClass.UncorrectSettlement,
				DataType = DataTypeForZanCalc.Data,
				YearBefore = YearBefore.None,
				KmkAttributeType = KmkAttributeType.All,
				IsCommonHojo = false,
                IsStamp = false
			};
		}
		/// <summary>
		/// 残高計算を行います
		/// </summary>
		/// <param name="beCombinationDataOutputDateList">集計データ</param>
		/// <param name="beZanCondition">残高計算条件</param>
		/// <returns></returns>
		public List<BECombinationData> Calculate(List<BECombinationDataOutputDate> beCombinationDataOutputDateList, BEZanCalcCondition beZanCondition)
		{
			// The caller's condition object is changed for each period, so after the call it holds
			// the last period's dates and type. KmkList must already be loaded, since Join and the
			// DrCrMode switch depend on it.
			List<BECombinationData> CombinationDataList = new List<BECombinationData>();
			beCombinationDataOutputDateList.ForEach(
				delegate(BECombinationDataOutputDate beCombinationDataOutputDate)
				{
					#region 残高計算条件の更新
					// Period number 0 uses both dates at Comp.StartDate with UpToYesterday and
					// becomes opening rows below. Every other number uses its own FromDate and
					// ToDate with Term. Example: periods 0 and 1 run two calculations, and all
					// rows of period 0 come before those of period 1 in the result.
					beZanCondition.CalcDateFrom = beCombinationDataOutputDate.CombinationNumber == 0
						? Comp.StartDate : beCombinationDataOutputDate.FromDate;
					beZanCondition.CalcDateTo = beCombinationDataOutputDate.CombinationNumber == 0
						? Comp.StartDate : beCombinationDataOutputDate.ToDate;
					beZanCondition.CalcTypes = beCombinationDataOutputDate.CombinationNumber == 0
						? CalcTypeForZanCalcFlags.UpToYesterday : CalcTypeForZanCalcFlags.Term;
					#endregion

					#region 残高計算を行う
					BusinessEntityResult < List<BEZanCalc>> resultsAndNumber =
						BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(beZanCondition, Comp);
					#endregion

					// A period with no results adds no rows.
					if (resultsAndNumber.Target.Count > 0)
					{
						// Join is called with KmkList before zanCalc.Kmk is read in the DrCrMode
						// switch below.
						BEZanCalcExtension.Join(resultsAndNumber.Target, KmkList);

						resultsAndNumber.Target.ForEach(
							delegate(BEZanCalc zanCalc)
							{
								#region 集計データにデータを設定
								BECombinationData combinationData = new BECombinationData();
								combinationData.CombinationNumber = beCombinationDataOutputDate.CombinationNumber;
								combinationData.JournalClass = zanCalc.JournalClass;
								combinationData.ManageClass = zanCalc.ManageClass;
								combinationData.KmkId = zanCalc.KmkId;
								// The opening balance (ZenZan) is put on the account's normal
								// side, and the other side is set to zero. For DrCrMode.None no
								// amounts are assigned, and the row is still added with its
								// default amounts.
								if (beCombinationDataOutputDate.CombinationNumber == 0)
								{
									switch (zanCalc.Kmk.DrCrMode)
									{
										case DrCrMode.Dr:
											combinationData.DrMoney = zanCalc.ZenZanMoney;
											combinationData.DrTaxMoney = zanCalc.ZenZanTaxMoney;
											combinationData.CrMoney = decimal.Zero;
											combinationData.CrTaxMoney = decimal.Zero;
											break;

										case DrCrMode.Cr:
											combinationData.DrMoney = decimal.Zero;
											combinationData.DrTaxMoney = decimal.Zero;
											combinationData.CrMoney = zanCalc.ZenZanMoney;
											combinationData.CrTaxMoney = zanCalc.ZenZanTaxMoney;
											break;
										default:
											break;
									}
								}
								else
								{
									// Periods other than 0 copy debit and credit movement as
									// returned, without netting one side against the other.
									combinationData.DrMoney = zanCalc.DrMoney;
									combinationData.DrTaxMoney = zanCalc.DrTaxMoney;
									combinationData.CrMoney = zanCalc.CrMoney;
									combinationData.CrTaxMoney = zanCalc.CrTaxMoney;

								}
								CombinationDataList.Add(combinationData);
								#endregion
							}
							);
					}
				});

			return CombinationDataList;
		}
		#endregion

		#region 合算領域に発生する日付残高データの年月、科目順に並び替える
		/// <summary>
		/// 合算領域に発生する日付残高データの年月、科目順に並び替える
		/// </summary>
		/// <returns></returns>
		public Comparison<BECombinationData> CustomCompare()
		{
			List<Comparison<BECombinationData>> comparisonList =
				new List<Comparison<BECombinationData>>(); 			
			// The two retrievals' return values are not checked. Both cache their results, so
			// repeated calls to this method query only once.
			RetrieveDatabaseCollationType();
			RetrieveKmkList();
			// Keys in order: period number, journal class, manage class, then Kmk code. The first
			// three subtract integer values. Example: two rows in period 1 with journal classes 2
			// and 5 tie on the first key and give -3 on the second, so the class-2 row sorts
			// first.
			comparisonList.Add((row1, row2) => row1.CombinationNumber - row2.CombinationNumber);
			comparisonList.Add((row1, row2) => (int)row1.JournalClass - (int)row2.JournalClass);
			comparisonList.Add((row1, row2) => (int)row1.ManageClass - (int)row2.ManageClass);
			comparisonList.Add((row1, row2) =>
			{
				// Each comparison scans KmkList twice. A Kmk id that is not in the list compares
				// as an empty code under the stored collation.
				BEKmk kmk1 = KmkList.Find(delegate(BEKmk kmk)
				{
					return (kmk.Id == row1.KmkId);
				});

				BEKmk kmk2 = KmkList.Find(delegate(BEKmk kmk)
				{
					return (kmk.Id == row2.KmkId);
				});
				string strKmk1 = kmk1 == null ? string.Empty : kmk1.Code;
				string strKmk2 = kmk2 == null ? string.Empty : kmk2.Code;
				return TORMETO.BaseFramework.StringTool.Compare(strKmk1, strKmk2, DatabaseCollationType);
			});

			return (item1, item2) =>
			{
				int result = 0;
				// Returns the first nonzero key result, or 0 when all keys tie.
				for (int i = 0; i < comparisonList.Count; i++)
				{
					result = comparisonList[i](item1, item2);
					if (result != 0)
					{
						break;
					}
				}
				return result;
			};
		}
		#endregion

		#region 残高計算(FC出力あり)
		/// <summary>
		/// 外貨情報付の残高計算を行います。
		/// </summary>
		/// <param name="beCombinationDataOutputDateList"></param>
		/// <param name="beZanCondition"></param>
		/// <returns></returns>
		public List<BECombinationData> CalculateFD(List<BECombinationDataOutputDate> beCombinationDataOutputDateList, BEZanCalcCondition beZanCondition)
		{
			List<BECombinationData> combinationDataList = new List<BECombinationData>();
			beCombinationDataOutputDateList.ForEach(
				delegate(BECombinationDataOutputDate beCombinationDataOutputDate)
				{
					#region 残高計算条件の更新
					// Same period rules as Calculate, written as an if/else instead of three
					// conditional expressions.
					if(beCombinationDataOutputDate.CombinationNumber == 0)
					{
						beZanCondition.CalcDateFrom = Comp.StartDate;
						beZanCondition.CalcDateTo = Comp.StartDate;
						beZanCondition.CalcTypes = CalcTypeForZanCalcFlags.UpToYesterday;
					}
					else
					{
						beZanCondition.CalcDateFrom = beCombinationDataOutputDate.FromDate;
						beZanCondition.CalcDateTo = beCombinationDataOutputDate.ToDate;
						beZanCondition.CalcTypes = CalcTypeForZanCalcFlags.Term;
					}
					#endregion

					#region 残高計算を行う
					BusinessEntityResult<List<BEZanCalc>> resultsAndNumber =
						BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(beZanCondition, Comp);
					#endregion

					if (resultsAndNumber.Target.Count > 0)
					{
						BEZanCalcExtension.Join(resultsAndNumber.Target, KmkList);

						resultsAndNumber.Target.ForEach(
							delegate(BEZanCalc zanCalc)
							{
								#region 集計データにデータを設定
								BECombinationData combinationData = new BECombinationData();
								combinationData.CombinationNumber = beCombinationDataOutputDate.CombinationNumber;
								combinationData.JournalClass = zanCalc.JournalClass;
								combinationData.ManageClass = zanCalc.ManageClass;
								combinationData.KmkId = zanCalc.KmkId;
								// Rows also carry ForeignCurrencyId, and the FC amounts follow the
								// same side rules as the home-currency amounts.
								combinationData.ForeignCurrencyId = zanCalc.ForeignCurrencyId;

								if (beCombinationDataOutputDate.CombinationNumber == 0)
								{
									switch (zanCalc.Kmk.DrCrMode)
									{
										case DrCrMode.Dr:
											combinationData.DrMoney = zanCalc.ZenZanMoney;
											combinationData.DrTaxMoney = zanCalc.ZenZanTaxMoney;
											combinationData.CrMoney = decimal.Zero;
											combinationData.CrTaxMoney = decimal.Zero;
											// Example for a Dr-side Kmk in period 0: ZenZanMoney
											// 1000 and ZenZanFCMoney 10 give DrMoney 1000 and
											// DrFcMoney 10, with every credit field set to zero.
											combinationData.DrFcMoney = zanCalc.ZenZanFCMoney;
											combinationData.DrFcTaxMoney = zanCalc.ZenZanFCTaxMoney;
											combinationData.CrFcMoney = decimal.Zero;
											combinationData.CrFcTaxMoney = decimal.Zero;
											break;

										case DrCrMode.Cr:
											combinationData.DrMoney = decimal.Zero;
											combinationData.DrTaxMoney = decimal.Zero;
											combinationData.CrMoney = zanCalc.ZenZanMoney;
											combinationData.CrTaxMoney = zanCalc.ZenZanTaxMoney;
											combinationData.DrFcMoney = decimal.Zero;
											combinationData.DrFcTaxMoney = decimal.Zero;
											combinationData.CrFcMoney = zanCalc.ZenZanFCMoney;
											combinationData.CrFcTaxMoney = zanCalc.ZenZanFCTaxMoney;
											break;
										// For DrCrMode.None no amounts are set here, but the row
										// is still added below.
										default:
											break;
									}
								}
								else
								{
									combinationData.DrMoney = zanCalc.DrMoney;
									combinationData.DrTaxMoney = zanCalc.DrTaxMoney;
									combinationData.CrMoney = zanCalc.CrMoney;
									combinationData.CrTaxMoney = zanCalc.CrTaxMoney;
									combinationData.DrFcMoney = zanCalc.DrFCMoney;
									combinationData.DrFcTaxMoney = zanCalc.DrFCTaxMoney;
									combinationData.CrFcMoney = zanCalc.CrFCMoney;
									combinationData.CrFcTaxMoney = zanCalc.CrFCTaxMoney;
								}
								combinationDataList.Add(combinationData);
								#endregion
							}
							);
					}
				});

			return combinationDataList;
		}
		#endregion

		#region 合算領域に発生する日付残高データの年月、科目、外貨順に並び替える(FC出力あり)
		/// <summary>
		/// 合算領域における年月、科目、外貨順に並び替える
		/// </summary>
		/// <returns></returns>
		public Comparison<BECombinationData> CustomCompareFD()
		{
			// Also loads the currency list, which the fifth key needs.
			RetrieveDatabaseCollationType();
			RetrieveKmkList();
			RetrieveForeignCurrencyList();

			List<Comparison<BECombinationData>> comparisonList =
				new List<Comparison<BECombinationData>>();
			comparisonList.Add((row1, row2) => row1.CombinationNumber - row2.CombinationNumber);
			comparisonList.Add((row1, row2) => (int)row1.JournalClass - (int)row2.JournalClass);
			comparisonList.Add((row1, row2) => (int)row1.ManageClass - (int)row2.ManageClass);
			comparisonList.Add((row1, row2) =>
			{
				BEKmk kmk1 = KmkList.Find(delegate(BEKmk kmk)
				{
					return (kmk.Id == row1.KmkId);
				});

				BEKmk kmk2 = KmkList.Find(delegate(BEKmk kmk)
				{
					return (kmk.Id == row2.KmkId);
				});
				string strKmk1 = kmk1 == null ? string.Empty : kmk1.Code;
				string strKmk2 = kmk2 == null ? string.Empty : kmk2.Code;
				return StringTool.Compare(strKmk1, strKmk2,DatabaseCollationType);
			}
			);

			// The fifth key compares currency codes under the same collation. A currency id that
			// is not found compares as an empty code.
			comparisonList.Add((row1, row2) =>
			{
				BEForeignCurrency fc1 = ForeignCurrencyList.Find(delegate(BEForeignCurrency fc)
				{
					return (fc.Id == row1.ForeignCurrencyId);
				});

				BEForeignCurrency fc2 = ForeignCurrencyList.Find(delegate(BEForeignCurrency fc)
				{
					return (fc.Id == row2.ForeignCurrencyId);
				});
				string strKmk1 = fc1 == null ? string.Empty : fc1.Code;
				string strKmk2 = fc2 == null ? string.Empty : fc2.Code;
				return StringTool.Compare(strKmk1, strKmk2,DatabaseCollationType);
			}
			);

			return (item1, item2) =>
			{
				int result = 0;
				foreach (Comparison<BECombinationData> comparison in comparisonList)
				{
					result = comparison(item1, item2);
					if (result != 0)
					{
						break;
					}
				}
				return result;
			};
		}
		#endregion

		#region ロック処理
		/// <summary>
		/// ロック処理
		/// </summary>
		/// <param name="targetMultipleKey"></param>
		/// <returns></returns>
		public override bool Lock(MultipleKey targetMultipleKey)
		{

			// The record carries LockName and the caller's key. LockName must be one of the five
			// names handled below.
			BEExclusiveRecord record = new BEExclusiveRecord();
			record.Name = LockName;
			record.TargetMultipleKey = targetMultipleKey;
			
			BIExclusiveRecordResult results = null;
			
			// Each name keeps its latest result in its own field so that Unlocks can release it.
			// Locking the same name again overwrites the earlier result.
			switch (LockName)
			{
				case "DateZan":
					m_DateZanLockResult =
						BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record);
					results = m_DateZanLockResult;
					break;
				case "Kmk":
					m_KmkLockResult =
						BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record);
					results = m_KmkLockResult;
					break;
				case "Bu":
					m_BuLockResult =
						BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record);
					results = m_BuLockResult;
					break;
				case "DateZanFCInfo":
					m_DateZanFCInfoLockResult =
						BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record);
					results = m_DateZanFCInfoLockResult;
					break;
				case "ForeignCurrency":
					m_ForeignCurrencyLockResult =
						BCCommonFactory.Instance.CreateBCExclusiveRecord().Lock(record);
					results = m_ForeignCurrencyLockResult;
					break;
				default:
					// An unknown name returns false without calling the lock service and leaves
					// LockResult as it was.
					return false;
			}

			// LockResult is set whether or not the lock was actually taken.
			LockResult = results;
			// Succeeds only when the call returned Completed and the record is actually locked.
			if (results.Status == BusinessStatus.Completed && results.IsLocked == true)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// ロック解除
		/// </summary>
		public void Unlocks()
		{
			// Visits all five lock fields. PiecemealUnlock skips fields that were never set,
			// failed, or were not locked.
			PiecemealUnlock(m_DateZanLockResult);
			PiecemealUnlock(m_KmkLockResult);
			PiecemealUnlock(m_BuLockResult);
			PiecemealUnlock(m_DateZanFCInfoLockResult);
			PiecemealUnlock(m_ForeignCurrencyLockResult);
		}
		/// <summary>
		/// ロック解除
		/// </summary>
		/// <param name="lockResult"></param>
		private void PiecemealUnlock(BIExclusiveRecordResult lockResult)
		{
			// There is nothing to release for a missing or failed lock result, or for one whose
			// record was not locked.
			if (lockResult == null || lockResult.Status == BusinessStatus.Error)
            {
                return;
            }

			if (lockResult.IsLocked == false)
			{
				return;
			}

            BEExclusiveRecord record = new BEExclusiveRecord();
			// Only the locked record's Id is sent, and the Unlock result is not checked.
			record.Id = lockResult.LockedRecord.Id;

            BCCommonFactory.Instance.CreateBCExclusiveRecord().Unlock(record);
		}
        #endregion

		#region 登録処理
		/// <summary>
		/// 部門登録を行います
		/// </summary>
		/// <param name="beCombinationDataInputData"></param>
		/// <returns></returns>
		public BusinessEntityResult<BEBu> RegisterBu(BECombinationDataInputData beCombinationDataInputData)
		{
			BusinessEntityResult<BEBu> beBuResult = new BusinessEntityResult<BEBu>();
			// BuId 0 means a new Bu, created from the input code and a name cut to 30 by
			// AdjustStringLength.
			if (beCombinationDataInputData.BuId == 0)
			{
				beBuResult = CreateBu(beCombinationDataInputData.BuCode, beCombinationDataInputData.BuName);
			}
			else
			{
				// An existing Bu is looked up in BuList. If it is not there, an empty result is
				// returned and nothing is written.
				BEBu beBu = BuList.Find(delegate(BEBu Bu)
				{
					return Bu.Id == beCombinationDataInputData.BuId;
				});
				if (beBu == null)
				{
					return beBuResult;
				}
				
				// The cut name is compared with the stored one under the database collation, and
				// when they are equal no modify call is made.
				string newName = AdjustStringLength(beCombinationDataInputData.BuName, 30);
				if (TORMETO.BaseFramework.StringTool.Equals(beBu.Name, newName, DatabaseCollationType))
				{
					beBuResult.Target = beBu;
				}
				else
				{
					// The BuList entry itself is renamed before Modify, so the cached list shows
					// the new name even if Modify fails.
					beBu.Name = newName;
					beBuResult = ModifyBu(beBu);
				}
			}

			return beBuResult;
		}

		/// <summary>
		/// 残高登録を行います
		/// </summary>
		/// <param name="beCombinationDataInputData"></param>
		/// <param name="beBu"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		public void RegisterDateZan(BECombinationDataInputData beCombinationDataInputData, BEBu beBu, BusinessResult result)
		{						
			// For an existing Bu with ZanUpdate, its DateZan rows are erased and the Kmk rows
			// rebuilt first. The order matters: RegisterCore searches afterwards, so it adds onto
			// the rebuilt Kmk amounts.
			bool isNewBu = beCombinationDataInputData.BuId == 0;
			if (isNewBu == false && beCombinationDataInputData.ZanUpdate)
			{
				if (EraseExistingDateZan(beBu.Id, result) == false)
				{
					return;
				}
				if (RecalculationDateZan(result) == false)
				{
					return;
				}
			}
			// ForEach does not stop on a failed core, because RegisterCore's return value is
			// ignored. Later cores still run, and errors are recorded through result and
			// SetConstraintError.
			beCombinationDataInputData.InputDataCoreList.ForEach(
				delegate(BECombinationDataInputDataCore core)
			{
				RegisterCore(core, beBu, isNewBu, beCombinationDataInputData.ZanUpdate, result);
			}
			);
		}

		#region 部門
		/// <summary>
		/// 部門の登録
		/// </summary>
		/// <param name="buCode"></param>
		/// <param name="buName"></param>
		/// <returns></returns>
		private BusinessEntityResult<BEBu> CreateBu(string buCode, string buName)
		{
			BEBu beBu = new BEBu
			{
				Id = 0,
				Code = buCode,
				Name = AdjustStringLength(buName, 30),
			};
			return BCFactory.Instance.CreateBCBu().Create(beBu);
		}

		/// <summary>
		/// 部門の更新
		/// </summary>
		/// <param name="beBu"></param>
		/// <returns></returns>
		private BusinessEntityResult<BEBu> ModifyBu(BEBu beBu)
		{
			return BCFactory.Instance.CreateBCBu().Modify(beBu);
		}

		/// <summary>
		/// 部門名調整処理
		/// </summary>
		/// <param name="targetString">調整対象名</param>
		/// <param name="length">文字数</param>
		/// <returns></returns>
		private string AdjustStringLength(string targetString, int length)
        {
            // Returns the input unchanged when it already fits. Otherwise it drops characters from
            // the end one at a time until StringTool.GetStringLength fits the limit. Example: with
            // limit 30 and a string that measures 33 where each character measures 1, the loop
            // tries 32, then 31, and stops at 30.
            if (StringTool.GetStringLength(targetString) <= length)
            {
                return targetString;
            }

            string returnValue = string.Empty;

            for (int i = 0; i < targetString.Length; i++)
            {
                returnValue = targetString.Remove(targetString.Length - 1 - i);
                if (StringTool.GetStringLength(returnValue) <= length)
                {
                    break;
                }
            }

            return returnValue;
        }
		#endregion

		#region 日付残高
		/// <summary>
		/// 既存データ削除処理
		/// </summary>
		/// <param name="buId"></param>
		/// <param name="result"></param>
		/// <returns></returns>
		private bool EraseExistingDateZan(int buId, BusinessResult result)
		{

			// The first erase removes this Bu's rows with Date 0 and CombinationMode No, the kind
			// CreateBEDateZan builds for BeginningBalanceBu. The second erase removes every row
			// for this Bu with CombinationMode Yes, whatever its date.
			BEDateZanCondition beKmkCondition = new BEDateZanCondition
			{
				BuId = buId,
				BuIdOperator = WhereQueryOperator.Equal,
				CombinationModeOperator = WhereQueryOperator.Equal,
				CombinationMode = CombinationMode.No,
				Date = 0,
				DateOperator = WhereQueryOperator.Equal
			};

			if (EraseDateZan(beKmkCondition, result) == false)
			{
				return false;
			}

			BEDateZanCondition beBuCondition = new BEDateZanCondition
			{
				BuId = buId,
				BuIdOperator = WhereQueryOperator.Equal,
				CombinationModeOperator = WhereQueryOperator.Equal,
				CombinationMode = CombinationMode.Yes,
			};
			return EraseDateZan(beBuCondition, result);
		}

		/// <summary>
		/// 開始額登録の再計算
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		private bool RecalculationDateZan(BusinessResult result)
		{
			// All Date 0 rows are read once and split by BuId: BuId 0 rows are Kmk-level, and the
			// rest are Bu-level.
			BusinessEntityResult<List<BEDateZan>> beDateZanSearchResult =
				FindDateZan(new BEDateZanCondition { Date = 0 }, result);
			if (beDateZanSearchResult.Status == BusinessStatus.Error)
			{
				return false;
			}

			List<BEDateZan> kmkDateZanList = beDateZanSearchResult.Target.FindAll(delegate(BEDateZan dateZan)
															 {
																 return dateZan.BuId == 0;
															 }
				);

			List<BEDateZan> buDateZanList = beDateZanSearchResult.Target.FindAll(delegate(BEDateZan dateZan)
															{
																return dateZan.BuId != 0;
															}
				);


			#region 科目の日付残高をすべて、0円に更新する
			// Kmk-level rows are zeroed and then rebuilt only from the Bu-level rows left after
			// EraseExistingDateZan.
			kmkDateZanList.ForEach(
				delegate(BEDateZan target)
				{
					target.DrMoney = decimal.Zero;
					target.CrMoney = decimal.Zero;
					target.DrTaxMoney = decimal.Zero;
					target.CrTaxMoney = decimal.Zero;
				});

			#endregion

			#region 科目の日付残高-部門の日付残高 を再計算する
			List<BEDateZan> createDateZanList = new List<BEDateZan>();
			buDateZanList.ForEach(
				delegate(BEDateZan buDateZan)
				{
					// Each Bu-level row is netted onto its Kmk row's DrCrMode side. Example for a
					// Dr-side Kmk: Bu rows of Dr 300 and of Dr 200 with Cr 50 turn the zeroed Kmk
					// row into 300 + 150 = 450.
					BEDateZan kmkDateZan = kmkDateZanList.Find(
						delegate(BEDateZan dateZan)
						{
							return dateZan.KmkId == buDateZan.KmkId;
						}
						);

					DrCrMode drCrMode = GetDrCrMode(buDateZan.KmkId);
					if (kmkDateZan == null)
					{
						// When no Kmk row exists, the first Bu row for that Kmk is itself
						// relabelled and queued for creation, and later Bu rows for the same Kmk
						// are added onto it.
						BEDateZan createDateZan = createDateZanList.Find(delegate(BEDateZan dateZan) { return dateZan.KmkId == buDateZan.KmkId; });
						if (createDateZan == null)
						{
						buDateZan.BuId = 0;	// 科目のデータであるからBuId：０を設定する
					        createDateZanList.Add(buDateZan);					   
                    				}
						else
						{
							AddMoney(drCrMode, createDateZan, buDateZan);
						}
					}
					else
					{
						AddMoney(drCrMode, kmkDateZan, buDateZan);
					}
				});
			#endregion

			#region 科目の日付残高を更新する
			// Every Kmk-level row is modified, including those that stay at zero, and the first
			// failure stops the method.
			foreach(BEDateZan dateZan in kmkDateZanList)
			{
				if (ModifyDateZan(dateZan, result, null) == false)
				{
					return false;
				}
			}
			#endregion

			#region 科目の日付残高を登録する。
			if (createDateZanList.Count > 0)
			{
				// New Kmk-level rows are created in one batch.
				return CreateDateZan(createDateZanList, result);
			}

			return true;
			#endregion
		}

		/// <summary>
		/// 日付残高検索
		/// </summary>
		/// <param name="condition">条件</param>
		/// <param name="result">検索結果を設定します。</param>
		/// <returns></returns>
        private BusinessEntityResult<List<BEDateZan>> FindDateZan(BEDateZanCondition condition, BusinessResult result)
		{
			BusinessEntityResult<List<BEDateZan>> searchResult =
				BCFactory.Instance.CreateBCDateZan().Find(condition);
			if ( searchResult.Status == BusinessStatus.Error)
			{
				// Here the error code is taken from index 8 to its end, and InnerResult is set on
				// the result passed in rather than on BusinessResult.
				SetConstraintError(searchResult.ErrorCode.Substring(8),
					searchResult.ErrorMessage);
				result.InnerResult = searchResult;
			}
			return searchResult;
		}

		/// <summary>
		/// 科目の貸借区分を取得します
		/// </summary>
		/// <returns></returns>
		private DrCrMode GetDrCrMode(int kmkId)
		{
		    // Linear search in KmkList. An unknown id gives DrCrMode.None, for which SetMoney and
		    // AddMoney change nothing.
		    BEKmk beKmk = KmkList.Find(delegate(BEKmk kmk) { return kmk.Id == kmkId; });
		    if (beKmk == null)
		    {
		        return DrCrMode.None;
			}
		    return beKmk.DrCrMode;
		}
		/// <summary>
		/// 残高登録処理
		/// </summary>
		/// <param name="dateZanList">日付残高情報</param>
		/// <param name="result">エラーメッセージ設定</param>
		/// <returns></returns>
		private bool CreateDateZan(List<BEDateZan> dateZanList, BusinessResult result)
		{
			BusinessEntityResult<List<BEDateZan>> createResult = BCFactory.Instance.
					CreateBCDateZanInternal().Create_Internal(dateZanList);
			if (createResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(createResult.ErrorCode.Substring(8), 
					createResult.ErrorMessage);
				result.InnerResult = createResult;
				return false;
			}
			return true;
		}

			/// <summary>
			/// 残高を削除する
			/// </summary>
			/// <param name="beCondition"></param>
			/// <param name="result"></param>
			/// <returns></returns>
        private bool EraseDateZan(BEDateZanCondition beCondition, BusinessResult result)
        {
			BusinessResult eraseResult =
				BCFactory.Instance.CreateBCDateZanInternal().BatchErase_Internal(beCondition, false);
            if (eraseResult.Status == BusinessStatus.Error)
            {
				SetConstraintError(eraseResult.ErrorCode.Substring(8),
					eraseResult.ErrorMessage);
				result.InnerResult = eraseResult;
                return false;
            }
			return true;
        }

			/// <summary>
			/// 残高更新処理
			/// </summary>
			/// <param name="dateZan"></param>
			/// <param name="result"></param>
			/// <param name="dateZanList"></param>
			/// <returns></returns>
		private bool ModifyDateZan(BEDateZan dateZan, BusinessResult result, List<BEDateZan> dateZanList)
		{

				BusinessEntityResult<BEDateZan> modifyResult =
					BCFactory.Instance.CreateBCDateZanInternal().Modify_Internal(dateZan);

				if (modifyResult.Status == BusinessStatus.Completed)
				{
					// When a list is given, the entry with the same Id is replaced by the row
					// returned from Modify_Internal. A later search of that list for the same Kmk
					// then builds on the stored amounts and UpdateTime.
					if (dateZanList != null)
					{
						//暫定ロジック.リストの中身はリファレンスなので、置き換える必要はないのですが..
						int index = dateZanList.FindIndex(
							delegate(BEDateZan item) { return (item.Id == modifyResult.Target.Id); }
							);
						dateZanList[index] = modifyResult.Target;
					}
					return true;
				}
				SetConstraintError(modifyResult.ErrorCode.Substring(8),
					modifyResult.ErrorMessage);
				result.InnerResult = modifyResult;
				return false;

		}


		/// <summary>
		/// 残高データ登録処理
		/// </summary>
		/// <param name="core"></param>
		/// <param name="beBu"></param>
		/// <param name="isNewBu"></param>
		/// <param name="zanUpdate"></param>
		/// <param name="result"></param>
		/// <returns></returns>
			private bool RegisterCore(BECombinationDataInputDataCore core, BEBu beBu, bool isNewBu, bool zanUpdate, BusinessResult result)
		{
			// Bu-level rows collect in createDateZanList and Kmk-level rows in
			// createDateZanKmkList. Each list merges repeats by key before one Create call.
			List<BEDateZan> createDateZanList = new List<BEDateZan>();	// CreateAPI向け登録レコード
			List<BEDateZan> createDateZanKmkList = new List<BEDateZan>();// CreateAPI向け登録レコード

			BEDateZan registerDateZan = null;
			// Three cases: period 0 with an empty input date writes opening rows at Bu and Kmk
			// level, period 0 with a date writes BeginningZan rows, and any other period writes
			// plain DateZan rows.
			if (core.InputDate.CombinationNumber == 0)	// 開始額
			{
				if (core.InputDate.InputDate == IntDate.Empty)	// 日付入力情報に年月日が入ってない場合
				{
					// One search with a null condition serves both passes below. A failed search
					// stops before anything is written.
					BusinessEntityResult<List<BEDateZan>> beDateZanSearchResult = FindDateZan(null, result);
					if (beDateZanSearchResult.Status == BusinessStatus.Error)
					{
						return false;
					}
					foreach (BECombinationData data in core.DataList)
					{
						DrCrMode drCrMode = GetDrCrMode(data.KmkId);
						#region 部門
						// For a new Bu, or when ZanUpdate already erased this Bu's rows, the
						// opening row is created. Repeats for the same Kmk in DataList are merged
						// onto the first one with AddMoney.
						if (isNewBu || (isNewBu == false && zanUpdate))
						{
							registerDateZan = CreateBEDateZan(DateZanType.BeginningBalanceBu, true, core.InputDate.InputDate, beBu.Id, data, null);
							BEDateZan createDateZan = createDateZanList.Find(delegate(BEDateZan registerBuDateZan)
							{
								return registerBuDateZan.KmkId == registerDateZan.KmkId && registerBuDateZan.BuId == registerDateZan.BuId;
							}
							);
							if (createDateZan == null)
							{
								createDateZanList.Add(registerDateZan);
							}
							else
							{
								AddMoney(drCrMode, createDateZan, registerDateZan);
							}
						}
						else if (isNewBu == false && zanUpdate == false)
						{
							// Without ZanUpdate, the stored opening row for this Bu and Kmk, if
							// one exists, receives the new amounts; otherwise a row is created as
							// above.
							BEDateZan beforeDateZan = beDateZanSearchResult.Target.Find(
								delegate(BEDateZan dateZan)
								{
									return dateZan.Date == 0 &&
										dateZan.JournalClass == JournalClass.NotSet &&
										dateZan.KmkId == data.KmkId &&
										dateZan.BuId == beBu.Id;
								}
							);
							if (beforeDateZan == null)
							{
								registerDateZan = CreateBEDateZan(DateZanType.BeginningBalanceBu, true, core.InputDate.InputDate, beBu.Id, data, null);

								BEDateZan createDateZan = createDateZanList.Find(delegate(BEDateZan registerBuDateZan)
								{
									return registerBuDateZan.KmkId == registerDateZan.KmkId && registerBuDateZan.BuId == registerDateZan.BuId;
								}
								);
								if (createDateZan == null)
								{
									createDateZanList.Add(registerDateZan);
								}
								else
								{
									AddMoney(drCrMode, createDateZan, registerDateZan);
								}
							}
							else
							{
								registerDateZan = CreateBEDateZan(DateZanType.BeginningBalanceBu, false, core.InputDate.InputDate, beBu.Id, data, beforeDateZan);
								// If the summed amounts net to zero on both sides, the stored row
								// is erased by Id instead of modified. Tax amounts are not tested,
								// since these opening rows carry none.
								if (registerDateZan.DrMoney == decimal.Zero && registerDateZan.CrMoney == decimal.Zero)
								{
									BEDateZanCondition beDateZanCondition = new BEDateZanCondition
									{
										Id = registerDateZan.Id
									};

									if (EraseDateZan(beDateZanCondition, result) == false)
									{
										return false;
									}
								}
								else
								{
									if (ModifyDateZan(registerDateZan, result, beDateZanSearchResult.Target) == false)
									{
										return false;
									}
								}
							}
						}
						#endregion
					}
					if (createDateZanList.Count > 0)
					{
						if (CreateDateZan(createDateZanList, result) == false)
						{
							return false;
						}
					}

					foreach (BECombinationData data in core.DataList)
					{
						DrCrMode drCrMode = GetDrCrMode(data.KmkId);
						#region 科目

						// Kmk-level opening rows are added to for new and existing Bu alike, so
						// each Bu's amounts build up on the Kmk row. Example for a Cr-side Kmk:
						// stored Cr 1000 plus data Dr 200 and Cr 50 stores Cr 850.
						BEDateZan beforeKmkDateZan = beDateZanSearchResult.Target.Find(
							delegate(BEDateZan dateZan)
							{
								return dateZan.Date == 0 &&
									dateZan.JournalClass == JournalClass.NotSet &&
									dateZan.KmkId == data.KmkId &&
									dateZan.BuId == 0;
							}
						);

						if (beforeKmkDateZan == null)
						{
							// CreateBEDateZan sets BuId 0 for this type, so the beBu.Id passed
							// here is not used.
							registerDateZan = CreateBEDateZan(DateZanType.BeginningBalanceKmk, true, core.InputDate.InputDate, beBu.Id, data, null);

							BEDateZan createKmkDateZan = createDateZanKmkList.Find(delegate(BEDateZan registerKmkDateZan)
							{
								return registerKmkDateZan.KmkId == registerDateZan.KmkId;
							}
							);
							if (createKmkDateZan == null)
							{
								createDateZanKmkList.Add(registerDateZan);
							}
							else
							{
								AddMoney(drCrMode, createKmkDateZan, registerDateZan);
							}
						}
						else
						{
							registerDateZan = CreateBEDateZan(DateZanType.BeginningBalanceKmk, false, core.InputDate.InputDate, beBu.Id, data, beforeKmkDateZan);
							if (registerDateZan.DrMoney == decimal.Zero && registerDateZan.CrMoney == decimal.Zero)
							{
								BEDateZanCondition beDateZanCondition = new BEDateZanCondition
								{
									Id = registerDateZan.Id
								};

								if (EraseDateZan(beDateZanCondition, result) == false)
								{
									return false;
								}
							}
							else
							{
								if (ModifyDateZan(registerDateZan, result, beDateZanSearchResult.Target) == false)
								{
									return false;
								}
							}
						}
						#endregion
					}
					if (createDateZanKmkList.Count > 0)
					{
						if (CreateDateZan(createDateZanKmkList, result) == false)
						{
							return false;
						}
					}
				}
				else // 開始額の入力日付がある場合
				{
					foreach (BECombinationData data in core.DataList)
					{
						// With an input date, each data row becomes its own BeginningZan row, with
						// no lookup and no merge.
						registerDateZan = CreateBEDateZan(DateZanType.BeginningBalanceDateZan, true, core.InputDate.InputDate, beBu.Id, data, null);
						createDateZanList.Add(registerDateZan);
					}

					if (createDateZanList.Count > 0)
					{
						if (CreateDateZan(createDateZanList, result) == false)
						{
							return false;
						}
					}
				}
			}
			else
			{
				foreach (BECombinationData data in core.DataList)
				{
					// Other periods create one DateZan row per data row, keeping that row's
					// journal and manage classes.
					registerDateZan = CreateBEDateZan(DateZanType.DateZan, true, core.InputDate.InputDate, beBu.Id, data, null);
					createDateZanList.Add(registerDateZan);
				}

				if (createDateZanList.Count > 0)
				{
					if (CreateDateZan(createDateZanList, result) == false)
					{
						return false;
					}
				}
			}

			return true;

		}

		/// <summary>
		/// 日付残高情報設定用のBEDateZanを取得する
		/// </summary>
		/// <param name="type">登録方法</param>
		/// <param name="isCreate">生成フラグ</param>
		/// <param name="date">入力年月日</param>
		/// <param name="buId">部門内部Id</param>
		/// <param name="combinationData">日付残高情報</param>
		/// <param name="beforeDateZan">登録前情報</param>
		/// <returns></returns>
		private BEDateZan CreateBEDateZan(DateZanType type, bool isCreate, IntDate date, int buId, BECombinationData combinationData, BEDateZan beforeDateZan)
		{
			BEDateZan beDateZan = new BEDateZan();

			if (type == DateZanType.BeginningBalanceBu)
			{
				// For a modify, the stored Id and UpdateTime are carried over. For a create, Id is
				// 0 and UpdateTime is the default DateTime value.
				beDateZan.Id = isCreate ? 0 : beforeDateZan.Id;
				beDateZan.Date = 0;
				beDateZan.JournalClass = JournalClass.NotSet;
				beDateZan.ManageClass = ManageClass.NotManage;
				beDateZan.BuId = buId;
				#region 残高額設定
				beDateZan.DrTaxMoney = decimal.Zero;	//部門情報ではセットしない
				beDateZan.CrTaxMoney = decimal.Zero;	//部門情報ではセットしない
				beDateZan.CombinationMode = CombinationMode.No;	//科目レベルのいつも

				DrCrMode drCrMode = GetDrCrMode(combinationData.KmkId);
				// Stored and new amounts are summed per side, and then SetMoney nets them onto the
				// Kmk's DrCrMode side.
				decimal drMoney = isCreate == true ? combinationData.DrMoney : beforeDateZan.DrMoney + combinationData.DrMoney;
				decimal crMoney = isCreate == true ? combinationData.CrMoney : beforeDateZan.CrMoney + combinationData.CrMoney;
				SetMoney(drCrMode, drMoney, crMoney, beDateZan);
				#endregion
				beDateZan.UpdateTime = isCreate == true ? new DateTime() : beforeDateZan.UpdateTime;

			}
			else if (type == DateZanType.BeginningBalanceKmk)
			{
				beDateZan.Id = isCreate ? 0 : beforeDateZan.Id;
				beDateZan.Date = 0;
				beDateZan.JournalClass = JournalClass.NotSet;
				beDateZan.ManageClass = ManageClass.NotManage;
				beDateZan.BuId = 0;
				#region 残高額設定
				beDateZan.DrTaxMoney = decimal.Zero;	//科目情報ではセットしない
				beDateZan.CrTaxMoney = decimal.Zero;	//科目情報ではセットしない
				beDateZan.CombinationMode = CombinationMode.No;	//科目レベルのいつも

				DrCrMode drCrMode = GetDrCrMode(combinationData.KmkId);
				decimal drMoney = isCreate == true ? combinationData.DrMoney : beforeDateZan.DrMoney + combinationData.DrMoney;
				decimal crMoney = isCreate == true ? combinationData.CrMoney : beforeDateZan.CrMoney + combinationData.CrMoney;
				SetMoney(drCrMode, drMoney, crMoney, beDateZan);
				#endregion

				beDateZan.UpdateTime = isCreate == true ? new DateTime() : beforeDateZan.UpdateTime;
			}
			else if (type == DateZanType.BeginningBalanceDateZan)
			{
				beDateZan.Id = 0;
				// Dated opening rows keep the input date and copy all four amounts, tax included,
				// without netting.
				beDateZan.Date = date;
				beDateZan.JournalClass = JournalClass.BeginningZan;
				beDateZan.ManageClass = ManageClass.NotManage;
				beDateZan.BuId = buId;
				//外税モードで登録され、内税処理はなし	ACT対応
				beDateZan.DrMoney = combinationData.DrMoney;
				beDateZan.CrMoney = combinationData.CrMoney;
				beDateZan.DrTaxMoney = combinationData.DrTaxMoney;
				beDateZan.CrTaxMoney = combinationData.CrTaxMoney;
				beDateZan.CombinationMode = CombinationMode.Yes;
			}
			else if (type == DateZanType.DateZan)
			{
				beDateZan.Id = 0;
				beDateZan.Date = date;
				beDateZan.JournalClass = combinationData.JournalClass;
				beDateZan.ManageClass = combinationData.ManageClass;
				beDateZan.BuId = buId;
				//外税モードで登録され、内税処理はなし	
				beDateZan.DrMoney = combinationData.DrMoney;
				beDateZan.CrMoney = combinationData.CrMoney;
				beDateZan.DrTaxMoney = combinationData.DrTaxMoney;
				beDateZan.CrTaxMoney = combinationData.CrTaxMoney;
				beDateZan.CombinationMode = CombinationMode.Yes;
			}
			// DateClass is derived after the branch from the final Date and JournalClass. The
			// Hojo, TaxClass and Hs ids are set to 0 for every type.
			beDateZan.DateClass = BEJournalTool.GetDateClass(beDateZan.Date, beDateZan.JournalClass);	//伝票区分：入力日付：0
			beDateZan.KmkId = combinationData.KmkId;
			beDateZan.HojoId = 0;
			beDateZan.TaxClassId = 0;
			beDateZan.HsId = 0;
			return beDateZan;

		}
		/// <summary>
		/// 日付残高の借貸金額の更新
		/// </summary>
		/// <param name="drCrMode"></param>
		/// <param name="drMoney"></param>
		/// <param name="crMoney"></param>
		/// <param name="dateZan"></param>
		private void SetMoney(DrCrMode drCrMode, decimal drMoney, decimal crMoney, BEDateZan dateZan)
		{
			switch (drCrMode)
			{
				case DrCrMode.Dr:
					// Only the normal side is assigned; the other side keeps its constructed
					// value. Example: with drMoney 900 and crMoney 100, a Dr-side Kmk gets DrMoney
					// 800, and a Cr-side Kmk gets CrMoney -800. For None, neither side is set.
					dateZan.DrMoney = drMoney + decimal.MinusOne * crMoney;
					break;

				case DrCrMode.Cr:
					dateZan.CrMoney = crMoney + decimal.MinusOne * drMoney;
					break;
			}
		}

		/// <summary>
		/// 日付残高の借貸金額の更新
		/// </summary>
		/// <param name="drCrMode"></param>
		/// <param name="dateZanAdded"></param>
		/// <param name="dateZanToAdd"></param>
		private static void AddMoney(DrCrMode drCrMode, BEDateZan dateZanAdded, BEDateZan dateZanToAdd)
		{
			switch (drCrMode)
			{
				case DrCrMode.Dr:
					// Nets the addend onto the account's normal side. Example: a debit-side
					// account with DrMoney 500, plus an addend with Dr 100 and Cr 30, becomes 570.
					// The credit fields of the target are not touched. For DrCrMode.None nothing
					// is added.
					dateZanAdded.DrMoney += (dateZanToAdd.DrMoney + decimal.MinusOne * dateZanToAdd.CrMoney);
					dateZanAdded.DrTaxMoney += (dateZanToAdd.DrTaxMoney + decimal.MinusOne * dateZanToAdd.CrTaxMoney);
					break;

				case DrCrMode.Cr:
					// Credit-side mirror: the addend's debit is subtracted from its credit before
					// it is added to the target.
					dateZanAdded.CrMoney += (dateZanToAdd.CrMoney + decimal.MinusOne * dateZanToAdd.DrMoney);
					dateZanAdded.CrTaxMoney += (dateZanToAdd.CrTaxMoney + decimal.MinusOne * dateZanToAdd.DrTaxMoney);
					break;
			}
		}
		#endregion

		#region 日付残高外貨情報
		/// <summary>
		/// 外貨登録処理
		/// </summary>
		/// <param name="beCombinationDataInputData"></param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		public void RegisterDateZanFCInfo(BECombinationDataInputData beCombinationDataInputData, int buId, int foreignCurrencyId)
		{
			// Same flow as RegisterDateZan, but with buId and foreignCurrencyId passed in
			// directly. Failures here are recorded on BusinessResult.
			bool isNewBu = beCombinationDataInputData.BuId == 0;
			if (isNewBu == false && beCombinationDataInputData.ZanUpdate) 
			{
				if (EraseExistingDateZanFCInfo(buId) == false)
				{
					return;
				}
				if (RecalculationDateZanFCInfo() == false)
				{
					return;
				}
			}
			// Exists stops at the first core whose registration fails, unlike RegisterDateZan,
			// which runs every core.
			beCombinationDataInputData.InputDataCoreList.Exists(
				delegate(BECombinationDataInputDataCore core)
			{
				return (RegisterDateZanFCInfoCore(core, buId, foreignCurrencyId, isNewBu, beCombinationDataInputData.ZanUpdate) == false);
			}
			);
		}

		/// <summary>
		/// 既存データを削除する
		/// </summary>
		/// <param name="buId"></param>
		/// <returns></returns>
		private bool EraseExistingDateZanFCInfo(int buId)
		{
			// Same two erases as EraseExistingDateZan, with Date given as IntDate.Empty.
			BEDateZanFCInfoCondition beKmkCondition = new BEDateZanFCInfoCondition
			{
				BuId = buId,
				BuIdOperator = WhereQueryOperator.Equal,
				CombinationMode = CombinationMode.No,
				CombinationModeOperator = WhereQueryOperator.Equal,
				Date = IntDate.Empty,
				DateOperator = WhereQueryOperator.Equal,
			};

			if (EraseDateZanFCInfo(beKmkCondition) == false)
			{
				return false;
			}

			BEDateZanFCInfoCondition beBuCondition = new BEDateZanFCInfoCondition
			{
				BuId = buId,
				BuIdOperator = WhereQueryOperator.Equal,
				CombinationMode = CombinationMode.Yes,
				CombinationModeOperator = WhereQueryOperator.Equal,
			};

			return EraseDateZanFCInfo(beBuCondition);
		}

		/// <summary>
		/// 開始額再計算
		/// </summary>
		/// <returns></returns>
		private bool RecalculationDateZanFCInfo()
		{
			// The FC rebuild matches Bu rows to Kmk rows by both KmkId and ForeignCurrencyId, and
			// zeroes and nets all eight amounts.
			BusinessEntityResult<List<BEDateZanFCInfo>> beDateZanSearchResult =
				FindDateZanFCInfo(new BEDateZanFCInfoCondition { Date = IntDate.Empty });
			if (beDateZanSearchResult.Status == BusinessStatus.Error)
			{
				return false;
			}
			//日付残高から科目別のデータを取得したリスト
			List<BEDateZanFCInfo> kmkDateZanList = beDateZanSearchResult.Target.FindAll(delegate(BEDateZanFCInfo dateZan)
							{
								return dateZan.BuId == 0;
							}
				);
			List<BEDateZanFCInfo> buDateZanList = beDateZanSearchResult.Target.FindAll(delegate(BEDateZanFCInfo dateZan)
							{
								return dateZan.BuId != 0;
							}
				);

			#region 科目の日付残高をすべて、0円に更新する
			kmkDateZanList.ForEach(
				delegate(BEDateZanFCInfo target)
				{
					target.DrMoney = decimal.Zero;
					target.CrMoney = decimal.Zero;
					target.DrTaxMoney = decimal.Zero;
					target.CrTaxMoney = decimal.Zero;
					target.DrFCMoney = decimal.Zero;
					target.CrFCMoney = decimal.Zero;
					target.DrFCTaxMoney = decimal.Zero;
					target.CrFCTaxMoney = decimal.Zero;
				});
			#endregion

			#region 科目の日付残高-部門の日付残高 を再計算する
			List<BEDateZanFCInfo> createDateZanList = new List<BEDateZanFCInfo>();
			buDateZanList.ForEach(
				delegate(BEDateZanFCInfo buDateZan)
				{
					BEDateZanFCInfo kmkDateZan = kmkDateZanList.Find(
						delegate(BEDateZanFCInfo dateZan)
						{
							return dateZan.KmkId == buDateZan.KmkId && dateZan.ForeignCurrencyId == buDateZan.ForeignCurrencyId;
						}
						);

					DrCrMode drCrMode = GetDrCrMode(buDateZan.KmkId);	//科目
					if (kmkDateZan == null)
					{
						BEDateZanFCInfo createDateZan = createDateZanList.Find(
						delegate(BEDateZanFCInfo dateZan)
						{
							return dateZan.KmkId == buDateZan.KmkId && dateZan.ForeignCurrencyId == buDateZan.ForeignCurrencyId;
						}
						);
						if (createDateZan == null)
						{
							buDateZan.BuId = 0;	// 科目のデータであるからBuId：０を設定する
							createDateZanList.Add(buDateZan);
						}
						else
						{
							AddMoneyFCInfo(drCrMode, createDateZan, buDateZan);
						}
					}
					else
					{
						AddMoneyFCInfo(drCrMode, kmkDateZan, buDateZan);
					}
				});
			#endregion

			#region 科目の日付残高を更新する
			foreach (BEDateZanFCInfo dateZan in kmkDateZanList)
			{
				if (ModifyDateZanFCInfo(dateZan, null) == false)
				{
					return false;
				}
			}
			#endregion

			#region 科目の日付残高を登録する。
			if (createDateZanList.Count > 0)
			{
				return CreateDateZanFCInfo(createDateZanList);
			}

			return true;
			#endregion
		}

		/// <summary>
		/// 日付残高検索
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		private BusinessEntityResult<List<BEDateZanFCInfo>> FindDateZanFCInfo(BEDateZanFCInfoCondition condition)
		{
			BusinessEntityResult<List<BEDateZanFCInfo>> result =
				BCFactory.Instance.CreateBCDateZanFCInfo().Find(condition);

			if (result.Status == BusinessStatus.Error)
			{
				// The FC helpers set InnerResult on BusinessResult and pass characters 8 to 10 of
				// the error code.
				SetConstraintError(result.ErrorCode.Substring(8, 3),
					result.ErrorMessage);
				BusinessResult.InnerResult = result;
			}
			return result;
		}

		/// <summary>
		/// 残高登録処理
		/// </summary>
		/// <param name="dateZanList"></param>
		/// <returns></returns>
		private bool CreateDateZanFCInfo(List<BEDateZanFCInfo> dateZanList)
		{
			BusinessEntityResult<List<BEDateZanFCInfo>> createResult =
				BCFactory.Instance.CreateBCDateZanFCInfoInternal().Create_Internal(dateZanList);

			if (createResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(createResult.ErrorCode.Substring(8, 3),
				createResult.ErrorMessage);
				BusinessResult.InnerResult = createResult;
				return false;
			}
			return true;
		}

		/// <summary>
		/// 残高削除
		/// </summary>
		/// <param name="beCondition"></param>
		/// <returns></returns>
		private bool EraseDateZanFCInfo(BEDateZanFCInfoCondition beCondition)
		{
			BusinessResult eraseResult =
				BCFactory.Instance.CreateBCDateZanFCInfoInternal().BatchErase_Internal(beCondition, false);

			if (eraseResult.Status == BusinessStatus.Error)
			{
				SetConstraintError(eraseResult.ErrorCode.Substring(8, 3),
						eraseResult.ErrorMessage);
				BusinessResult.InnerResult = eraseResult;
				return false;
			}
			return true;
		}

		/// <summary>
		/// 残高更新
		/// </summary>
		/// <param name="dateZan"></param>
		/// <param name="dateZanList"></param>
		/// <returns></returns>
		private bool ModifyDateZanFCInfo(BEDateZanFCInfo dateZan, List<BEDateZanFCInfo> dateZanList)
		{
			BusinessEntityResult<BEDateZanFCInfo> modifyResult =
				BCFactory.Instance.CreateBCDateZanFCInfoInternal().Modify_Internal(dateZan);

			if (modifyResult.Status == BusinessStatus.Completed)
			{
				if (dateZanList != null)
				{
					// As in ModifyDateZan, the list entry with the same Id is replaced by the
					// returned row, so repeated Kmk rows in DataList build on the stored values.
					int index = dateZanList.FindIndex(
						delegate(BEDateZanFCInfo item) { return (item.Id == modifyResult.Target.Id); }
						);
					dateZanList[index] = modifyResult.Target;
				}
				return true;
			}

			SetConstraintError(modifyResult.ErrorCode.Substring(8, 3),
				modifyResult.ErrorMessage);
			BusinessResult.InnerResult = modifyResult;
			return false;
		}

		/// <summary>
		/// 登録処理共通部
		/// </summary>
		/// <param name="core"></param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		/// <param name="isNewBu"></param>
		/// <param name="zanUpdate"></param>
		/// <returns></returns>
		private bool RegisterDateZanFCInfoCore(BECombinationDataInputDataCore core, int buId, int foreignCurrencyId, bool isNewBu, bool zanUpdate)
		{
			// Period 0 goes to the opening-balance path. Other periods create one DateZanFCInfo
			// row per data row in one batch.
			if (core.InputDate.CombinationNumber == 0)
			{
				return RegisterBeginningBalanceData(core, buId, foreignCurrencyId, isNewBu, zanUpdate);
			}
			List<BEDateZanFCInfo> createDateZanFCInfoList = core.DataList.ConvertAll<BEDateZanFCInfo>(
				delegate(BECombinationData data)
				{
					return CreateBEDateZanFCInfoForCreate(DateZanType.DateZan, core.InputDate.InputDate, buId, foreignCurrencyId, data);
				}
				);
			if (createDateZanFCInfoList.Count > 0)
			{
				return CreateDateZanFCInfo(createDateZanFCInfoList);
			}
			return true;
		}

		/// <summary>
		/// 開始額登録
		/// 各科目、開始額になるところのみ
		/// </summary>
		/// <param name="core"></param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		/// <param name="isNewBu"></param>
		/// <param name="zanUpdate"></param>
		/// <returns></returns>
		private bool RegisterBeginningBalanceData(BECombinationDataInputDataCore core, int buId, int foreignCurrencyId, bool isNewBu, bool zanUpdate)
		{
			// An empty input date leads to the Bu and Kmk opening rows, and a given date creates
			// dated BeginningZan rows.
			if (core.InputDate.InputDate == IntDate.Empty)
			{
				return RegisterBeginningBalanceDataForBeginningBalance(core, buId, foreignCurrencyId, isNewBu, zanUpdate);
			}
			List<BEDateZanFCInfo> createDateZanFCInfoList = core.DataList.ConvertAll<BEDateZanFCInfo>(
				delegate(BECombinationData data)
				{
					return CreateBEDateZanFCInfoForCreate(DateZanType.BeginningBalanceDateZan, core.InputDate.InputDate, buId, foreignCurrencyId, data);
				}
				);
			if (createDateZanFCInfoList.Count > 0)
			{
				return CreateDateZanFCInfo(createDateZanFCInfoList);
			}
			return true;
		}

		/// <summary>
		/// 開始額登録時　伝票区分：０１しかない開始額
		/// </summary>
		/// <param name="core"></param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		/// <param name="isNewBu"></param>
		/// <param name="zanUpdate"></param>
		/// <returns></returns>
		private bool RegisterBeginningBalanceDataForBeginningBalance(BECombinationDataInputDataCore core, int buId, int foreignCurrencyId, bool isNewBu, bool zanUpdate)
		{
			// One search with a null condition feeds both the Bu pass and the Kmk pass, and the
			// Kmk pass runs only if the Bu pass succeeded.
			BusinessEntityResult<List<BEDateZanFCInfo>> beDateZanSearchResult = FindDateZanFCInfo(null);
			if (beDateZanSearchResult.Status == BusinessStatus.Error)
			{
				return false;
			}
			if (RegisterBeginningBalanceBuAndForeignCurrency(core, buId, foreignCurrencyId, isNewBu, zanUpdate, beDateZanSearchResult.Target) == false)
			{
				return false;
			}
			return RegisterBeginningBalanceForeignCurrency(core, buId, foreignCurrencyId, beDateZanSearchResult.Target);
		}

		/// <summary>
		/// 科目残高と部門残高の外貨情報
		/// </summary>
		/// <param name="core"></param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		/// <param name="isNewBu"></param>
		/// <param name="zanUpdate"></param>
		/// <param name="dateZanFCInfoList"></param>
		/// <returns></returns>
		private bool RegisterBeginningBalanceBuAndForeignCurrency(BECombinationDataInputDataCore core, int buId, int foreignCurrencyId, bool isNewBu, bool zanUpdate, List<BEDateZanFCInfo> dateZanFCInfoList)
		{
			List<BEDateZanFCInfo> createDateZanFCInfoList = new List<BEDateZanFCInfo>();	// CreateAPI向け登録レコード
			BEDateZanFCInfo registerDateZan = null;
			foreach (BECombinationData data in core.DataList)
			{

				DrCrMode drCrMode = GetDrCrMode(data.KmkId);
				// Only an existing Bu without ZanUpdate updates a stored row: a match is modified
				// or erased, and continue moves on. Every other case, including no stored match,
				// falls through to the create path.
				if (isNewBu == false && zanUpdate == false)
				{
					BEDateZanFCInfo beforeDateZanFCInfo = dateZanFCInfoList.Find(
					delegate(BEDateZanFCInfo dateZan)
					{
						return dateZan.Date == IntDate.Empty &&
							dateZan.JournalClass == JournalClass.NotSet &&
							dateZan.KmkId == data.KmkId &&
							dateZan.BuId == buId &&
							dateZan.ForeignCurrencyId == foreignCurrencyId;
					}
					);
					if (beforeDateZanFCInfo != null)
					{
						registerDateZan = CreateBEDateZanFCInfoForModify(
							DateZanType.BeginningBalanceBu,
							core.InputDate.InputDate,
							buId,
							foreignCurrencyId,
							data,
							beforeDateZanFCInfo);

						// The stored row is erased when home and FC money both net to zero on both
						// sides. Tax amounts are not tested.
						if (registerDateZan.DrMoney == decimal.Zero &&
							registerDateZan.CrMoney == decimal.Zero &&
							registerDateZan.DrFCMoney == decimal.Zero &&
							registerDateZan.CrFCMoney == decimal.Zero)
						{
							BEDateZanFCInfoCondition beDateZanCondition = new BEDateZanFCInfoCondition
							{
								Id = registerDateZan.Id
							};

							if (EraseDateZanFCInfo(beDateZanCondition) == false)
							{
								return false;
							}
						}
						else
						{
							if (ModifyDateZanFCInfo(registerDateZan, dateZanFCInfoList) == false)
							{
								return false;
							}
						}
						continue;
					}
				}
				#region 部門残高の取得とCreateAPI向けレコード作成
				registerDateZan = CreateBEDateZanFCInfoForCreate(
					DateZanType.BeginningBalanceBu,
					core.InputDate.InputDate,
					buId,
					foreignCurrencyId,
					data);

				// Rows with the same Kmk, Bu and currency are merged. Since buId and
				// foreignCurrencyId are fixed for a call, this merges by Kmk.
				BEDateZanFCInfo createDateZan = createDateZanFCInfoList.Find(
				delegate(BEDateZanFCInfo registerBuDateZan)
				{
					return registerBuDateZan.KmkId == registerDateZan.KmkId &&
						registerBuDateZan.BuId == registerDateZan.BuId &&
						registerBuDateZan.ForeignCurrencyId == registerDateZan.ForeignCurrencyId;
				}
				);
				if (createDateZan == null)
				{
					createDateZanFCInfoList.Add(registerDateZan);
				}
				else
				{
					AddMoneyFCInfo(drCrMode, createDateZan, registerDateZan);
				}
				#endregion
			}
			if (createDateZanFCInfoList.Count > 0)
			{
				if (CreateDateZanFCInfo(createDateZanFCInfoList) == false)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// 外貨残高情報
		/// </summary>
		/// <param name="core"></param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		/// <param name="dateZanFCInfoList"></param>
		/// <returns></returns>
		private bool RegisterBeginningBalanceForeignCurrency(BECombinationDataInputDataCore core, int buId, int foreignCurrencyId, List<BEDateZanFCInfo> dateZanFCInfoList)
		{
			List<BEDateZanFCInfo> createDateZanFCInfoList = new List<BEDateZanFCInfo>();	// CreateAPI向け登録レコード
			BEDateZanFCInfo registerDateZan = null;
			foreach (BECombinationData data in core.DataList)
			{

				DrCrMode drCrMode = GetDrCrMode(data.KmkId);
				// Kmk-level FC rows (BuId 0) for this currency are added to whether the Bu is new
				// or not.
				BEDateZanFCInfo beforeKmkDateZanFCInfo = dateZanFCInfoList.Find(
					delegate(BEDateZanFCInfo dateZan)
					{
						return dateZan.Date == IntDate.Empty &&
							dateZan.JournalClass == JournalClass.NotSet &&
							dateZan.KmkId == data.KmkId &&
							dateZan.BuId == 0 &&
							dateZan.ForeignCurrencyId == foreignCurrencyId;
					}
					);
				if (beforeKmkDateZanFCInfo == null)
				{
					#region 科目残高の取得とCreateAPI向けレコード作成
					registerDateZan = CreateBEDateZanFCInfoForCreate(
						DateZanType.BeginningBalanceKmk,
						core.InputDate.InputDate,
						buId,
						foreignCurrencyId,
						data);

					BEDateZanFCInfo createDateZan = createDateZanFCInfoList.Find(
					delegate(BEDateZanFCInfo registerKmkDateZan)
					{
						return registerKmkDateZan.KmkId == registerDateZan.KmkId &&
							registerKmkDateZan.ForeignCurrencyId == registerDateZan.ForeignCurrencyId;
					}
					);
					if (createDateZan == null)
					{
						createDateZanFCInfoList.Add(registerDateZan);
					}
					else
					{
						AddMoneyFCInfo(drCrMode, createDateZan, registerDateZan);
					}
					#endregion
				}
				else
				{
					registerDateZan = CreateBEDateZanFCInfoForModify(
						DateZanType.BeginningBalanceKmk,
						core.InputDate.InputDate,
						buId,
						foreignCurrencyId,
						data,
						beforeKmkDateZanFCInfo);

					if (registerDateZan.DrMoney == decimal.Zero &&
						registerDateZan.CrMoney == decimal.Zero &&
						registerDateZan.DrFCMoney == decimal.Zero &&
						registerDateZan.CrFCMoney == decimal.Zero)
					{
						BEDateZanFCInfoCondition beDateZanCondition = new BEDateZanFCInfoCondition
						{
							Id = registerDateZan.Id
						};

						if (EraseDateZanFCInfo(beDateZanCondition) == false)
						{
							return false;
						}
					}
					else
					{
						if (ModifyDateZanFCInfo(registerDateZan, dateZanFCInfoList) == false)
						{
							return false;
						}
					}
				}
			}
			if (createDateZanFCInfoList.Count > 0)
			{
				if (CreateDateZanFCInfo(createDateZanFCInfoList) == false)
				{
					return false;
				}
			}
			return true;

		}

		/// <summary>
		/// 日付残高情報設定用のBEDateZanFCInfoを取得する
		/// </summary>
		/// <param name="type"></param>
		/// <param name="date"></param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		/// <param name="combinationData"></param>
		/// <returns></returns>
		private BEDateZanFCInfo CreateBEDateZanFCInfoForCreate(DateZanType type, IntDate date, int buId, int foreignCurrencyId, BECombinationData combinationData)
		{
			BEDateZanFCInfo beDateZan = CreateBEDateZanFCInfoCore(type, date, buId, foreignCurrencyId, combinationData);
			if (type == DateZanType.BeginningBalanceBu || type == DateZanType.BeginningBalanceKmk)
			{
				// Only the opening types are netted here. For dated types, the values built by the
				// Core method are returned unchanged.
				beDateZan.Id = 0;
				#region 残高額設定
				DrCrMode drCrMode = GetDrCrMode(combinationData.KmkId);
				decimal drMoney = combinationData.DrMoney;
				decimal crMoney = combinationData.CrMoney;
				decimal drFcMoney = combinationData.DrFcMoney;
				decimal crFcMoney = combinationData.CrFcMoney;
				SetMoneyFCInfo(drCrMode, drMoney, crMoney, drFcMoney, crFcMoney, beDateZan);

				#endregion

				beDateZan.UpdateTime = new DateTime();
			}
			return beDateZan;
		}

		/// <summary>
		/// 日付残高情報modify用のBEDateZanを取得する
		/// </summary>
		/// <param name="type">登録方法</param>
		/// <param name="date">入力年月日</param>
		/// <param name="buId">部門内部Id</param>
		/// <param name="foreignCurrencyId">外貨Id</param>
		/// <param name="combinationData">日付残高情報</param>
		/// <param name="beforeDateZan"></param>
		/// <returns></returns>
		private BEDateZanFCInfo CreateBEDateZanFCInfoForModify(DateZanType type, IntDate date, int buId, int foreignCurrencyId, BECombinationData combinationData, BEDateZanFCInfo beforeDateZan)
		{
			BEDateZanFCInfo beDateZan = CreateBEDateZanFCInfoCore(type, date, buId, foreignCurrencyId, combinationData);
			if (type == DateZanType.BeginningBalanceBu || type == DateZanType.BeginningBalanceKmk)
			{
				beDateZan.Id = beforeDateZan.Id;
				#region 残高額設定
				DrCrMode drCrMode = GetDrCrMode(combinationData.KmkId);
				// Stored and new amounts are summed per side for both home and FC money before
				// netting. The FC tax fields stay at zero as set by the Core method.
				decimal drMoney = beforeDateZan.DrMoney + combinationData.DrMoney;
				decimal crMoney = beforeDateZan.CrMoney + combinationData.CrMoney;
				decimal drFcMoney = beforeDateZan.DrFCMoney + combinationData.DrFcMoney;
				decimal crFcMoney = beforeDateZan.CrFCMoney + combinationData.CrFcMoney;
				SetMoneyFCInfo(drCrMode, drMoney, crMoney, drFcMoney, crFcMoney, beDateZan);

				#endregion

				beDateZan.UpdateTime = beforeDateZan.UpdateTime;
			}
			return beDateZan;
		}

		/// <summary>
		/// 日付残高情報のBEDateZanFCInfo作成
		/// </summary>
		/// <param name="type"></param>
		/// <param name="date">入力年月日</param>
		/// <param name="buId"></param>
		/// <param name="foreignCurrencyId"></param>
		/// <returns></returns>
		private BEDateZanFCInfo CreateBEDateZanFCInfoCore(DateZanType type, IntDate date, int buId, int foreignCurrencyId, BECombinationData combinationData)
		{
			BEDateZanFCInfo beDateZan = new BEDateZanFCInfo();

			if (type == DateZanType.BeginningBalanceBu)
			{
				beDateZan.Id = 0;
				beDateZan.Date = 0;
				beDateZan.JournalClass = JournalClass.NotSet;
				beDateZan.ManageClass = ManageClass.NotManage;
				beDateZan.BuId = buId;
				beDateZan.DrTaxMoney = decimal.Zero;	//部門情報ではセットしない
				beDateZan.CrTaxMoney = decimal.Zero;	//部門情報ではセットしない
				beDateZan.CombinationMode = CombinationMode.No;	//科目レベルのいつも
				beDateZan.DrFCTaxMoney = decimal.Zero;
				beDateZan.CrFCTaxMoney = decimal.Zero;
			}
			else if (type == DateZanType.BeginningBalanceKmk)
			{
				beDateZan.Id = 0;
				beDateZan.Date = 0;
				beDateZan.JournalClass = JournalClass.NotSet;
				beDateZan.ManageClass = ManageClass.NotManage;
				beDateZan.BuId = 0;
				beDateZan.DrTaxMoney = decimal.Zero;	//科目情報ではセットしない
				beDateZan.CrTaxMoney = decimal.Zero;	//科目情報ではセットしない
				beDateZan.CombinationMode = CombinationMode.No;	//科目レベルのいつも
				beDateZan.DrFCTaxMoney = decimal.Zero;
				beDateZan.CrFCTaxMoney = decimal.Zero;
			}
			else if (type == DateZanType.BeginningBalanceDateZan)
			{
				beDateZan.Id = 0;
				beDateZan.Date = date;
				beDateZan.JournalClass = JournalClass.BeginningZan;
				beDateZan.ManageClass = ManageClass.NotManage;
				beDateZan.BuId = buId;
				//外税モードで登録され、内税処理はなし	ACT対応
				beDateZan.DrMoney = combinationData.DrMoney;
				beDateZan.CrMoney = combinationData.CrMoney;
				beDateZan.DrTaxMoney = combinationData.DrTaxMoney;
				beDateZan.CrTaxMoney = combinationData.CrTaxMoney;
				beDateZan.CombinationMode = CombinationMode.Yes;
				beDateZan.DrFCMoney = combinationData.DrFcMoney;
				beDateZan.DrFCTaxMoney = combinationData.DrFcTaxMoney;
				beDateZan.CrFCMoney = combinationData.CrFcMoney;
				beDateZan.CrFCTaxMoney = combinationData.CrFcTaxMoney;
			}
			else if (type == DateZanType.DateZan)
			{
				beDateZan.Id = 0;
				beDateZan.Date = date;
				beDateZan.JournalClass = combinationData.JournalClass;
				beDateZan.ManageClass = combinationData.ManageClass;
				beDateZan.BuId = buId;
				//外税モードで登録され、内税処理はなし	
				beDateZan.DrMoney = combinationData.DrMoney;
				beDateZan.CrMoney = combinationData.CrMoney;
				beDateZan.DrTaxMoney = combinationData.DrTaxMoney;
				beDateZan.CrTaxMoney = combinationData.CrTaxMoney;
				beDateZan.CombinationMode = CombinationMode.Yes;
				beDateZan.DrFCMoney = combinationData.DrFcMoney;
				beDateZan.DrFCTaxMoney = combinationData.DrFcTaxMoney;
				beDateZan.CrFCMoney = combinationData.CrFcMoney;
				beDateZan.CrFCTaxMoney = combinationData.CrFcTaxMoney;
			}
			else
			{
				// Unlike CreateBEDateZan, an unknown DateZanType throws here instead of returning
				// a partly filled row.
				throw new TormetoArgumentException("想定外のDateZanTypeが指定されました。");
			}
			beDateZan.DateClass = BEJournalTool.GetDateClass(beDateZan.Date, beDateZan.JournalClass);	//伝票区分：入力日付：0
			beDateZan.KmkId = combinationData.KmkId;
			beDateZan.HojoId = 0;
			beDateZan.TaxClassId = 0;
			beDateZan.HsId = 0;
			// ForeignCurrencyId comes from the parameter, not from combinationData.
			beDateZan.ForeignCurrencyId = foreignCurrencyId;
			return beDateZan;

		}
		/// <summary>
		/// 日付残高の借貸金額の更新
		/// </summary>
		/// <param name="drCrMode"></param>
		/// <param name="drMoney"></param>
		/// <param name="crMoney"></param>
		/// <param name="drFcMoney"></param>
		/// <param name="crFcMoney"></param>
		/// <param name="dateZan"></param>
		private void SetMoneyFCInfo(DrCrMode drCrMode, decimal drMoney, decimal crMoney, decimal drFcMoney, decimal crFcMoney, BEDateZanFCInfo dateZan)
		{
			switch (drCrMode)
			{
				case DrCrMode.Dr:
					// Example: a Dr-side Kmk with home 900 and 100 and FC 9 and 1 gets DrMoney 800
					// and DrFCMoney 8. Only the normal side is set.
					dateZan.DrMoney = drMoney + decimal.MinusOne * crMoney;
					dateZan.DrFCMoney = drFcMoney + decimal.MinusOne * crFcMoney;
					break;

				case DrCrMode.Cr:
					dateZan.CrMoney = crMoney + decimal.MinusOne * drMoney;
					dateZan.CrFCMoney = crFcMoney + decimal.MinusOne * drFcMoney;
					break;
			}
		}

		/// <summary>
		/// 日付残高の借貸金額の更新
		/// </summary>
		/// <param name="drCrMode"></param>
		/// <param name="dateZanAugend"></param>
		/// <param name="dateZanAddend"></param>
		private static void AddMoneyFCInfo(DrCrMode drCrMode, BEDateZanFCInfo dateZanAugend, BEDateZanFCInfo dateZanAddend)
		{
			switch (drCrMode)
			{
				case DrCrMode.Dr:
					// Dr side: each debit field of the target grows by the addend's debit minus
					// its credit, and the target's credit fields are untouched. For None, nothing
					// is added.
					dateZanAugend.DrMoney += (dateZanAddend.DrMoney + decimal.MinusOne * dateZanAddend.CrMoney);
					dateZanAugend.DrTaxMoney += (dateZanAddend.DrTaxMoney + decimal.MinusOne * dateZanAddend.CrTaxMoney);
					dateZanAugend.DrFCMoney += (dateZanAddend.DrFCMoney + decimal.MinusOne * dateZanAddend.CrFCMoney);
					dateZanAugend.DrFCTaxMoney += (dateZanAddend.DrFCTaxMoney + decimal.MinusOne * dateZanAddend.CrFCTaxMoney);
					break;

				case DrCrMode.Cr:
					// Example: a Cr-side target with CrFCMoney 5, given an addend with CrFCMoney 3
					// and DrFCMoney 1, becomes 7.
					dateZanAugend.CrMoney += (dateZanAddend.CrMoney + decimal.MinusOne * dateZanAddend.DrMoney);
					dateZanAugend.CrTaxMoney += (dateZanAddend.CrTaxMoney + decimal.MinusOne * dateZanAddend.DrTaxMoney);
					dateZanAugend.CrFCMoney += (dateZanAddend.CrFCMoney + decimal.MinusOne * dateZanAddend.DrFCMoney);
					dateZanAugend.CrFCTaxMoney += (dateZanAddend.CrFCTaxMoney + decimal.MinusOne * dateZanAddend.DrFCTaxMoney);
					break;
			}
        }
		#endregion
		#endregion

		#region 集計条件用
		/// <summary>
		/// 集計条件用　
		/// </summary>
		public List<BECombinationDataOutputDate> Targets { get; set; }
		#endregion

		/// <summary>
		/// Selects which fields CreateBEDateZan and the FC builders fill. The Bu-level and
		/// Kmk-level opening kinds use Date 0 and CombinationMode No, while the other two take the
		/// input date and CombinationMode Yes.
		/// </summary>
		private enum DateZanType
		{
			BeginningBalanceBu,		//部門の開始額
			BeginningBalanceKmk,	//科目の開始額
			BeginningBalanceDateZan,	//開始額（開始額が入力可能なバージョンの場合）
			DateZan,					//開始額以外
		}
	}
}
