using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Text;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Master.Kmk;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	#region インターフェース
#if false // IBCKmk.cs が IBCKmkInternal を持つため、この重複定義はビルドしない。

	/// <summary>
	/// 勘定科目内部処理用インターフェースクラス
	/// </summary>
	internal interface IBCKmkInternal
	{
		/// <summary>
		/// 消費税無しを有効とする金額科目の消費税区分を想定している消費税に更新する内部処理
		/// </summary>
		/// <returns>更新結果</returns>
		AccBusinessResult Update5PercentTaxClass_Internal();

		/// <summary>
		/// 消費税無しを有効とする金額科目の消費税区分を想定している消費税に更新する内部処理
		/// </summary>
		/// <returns>更新結果</returns>
		AccBusinessResult Update8PercentTaxClass_Internal();

		/// <summary>
		/// 消費税区分の一括修正を行う内部処理
		/// </summary>
		/// <param name="condition">一括入力条件</param>
		/// <returns>更新結果</returns>
		BusinessResult BatchModifyTaxClass_Internal(BEKmkBatchModifyTaxClassCondition condition);

		/// <summary>
		/// データ初期化処理を行う（会計のみ）。
		/// </summary>
		/// <param name="dataPattern">1:税務申告 2:決算本番 </param>
		/// <returns>処理結果</returns>
		BusinessResult InitializeData_Internal(int dataPattern);
	}

#endif
	#endregion

	/// <summary>
	/// 勘定科目ビジネスコンポーネント
	/// </summary>
	public partial class BCKmk : System.ContextBoundObject, IBCKmkInternal, IBCKmk
	{
		#region 制約

		private sealed class ExceptionConstraintKmkAttributeExist : IBusinessConstraint
		{
			private const string ErrorMessage = "勘定科目 '{0} {1}' の勘定科目属性は存在しません。";

			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				BEKmk target = methodContext.Target as BEKmk;
				BCKmkMethodContext kmkContext = methodContext as BCKmkMethodContext;
				// An attribute that is already loaded counts as existing, and no lookup is done.
				if (kmkContext.TargetAttribute != null)
				{
					return;
				}
				if (!kmkContext.RetrieveKmkAttribute())
				{
					StringBuilder msg = new StringBuilder();
					msg.AppendFormat(ErrorMessage, target.Code, target.Name);
					throw new TormetoBCException(msg.ToString(), EventLogEntryType.Warning);
				}
			}
		}

		/// <summary>
		/// 勘定科目属性制約
		/// </summary>
		private sealed class ExceptionConstraintKmkAttribute : IBusinessConstraint
		{
			/// <summary>操作種別列挙型</summary>
			public enum VerbType { Create, Modify };

			/// <summary>操作種別</summary>
			private VerbType m_Verb;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="type">種別</param>
			public ExceptionConstraintKmkAttribute(VerbType type)
			{
				m_Verb = type;
			}

			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				BEKmk target = methodContext.Target as BEKmk;
				BEKmk source = methodContext.Source as BEKmk;
				BCKmkMethodContext kmkContext = methodContext as BCKmkMethodContext;
				if (m_Verb == VerbType.Create)
				{
					if (KmkAttributeTool.CanDelete(target.KmkAttributeLinkNumber) == false)
					{
						BEKmkAttribute attribute = kmkContext.TargetAttribute;
						throw new TormetoBCException(string.Format("勘定科目 '{0} {1}' の勘定科目属性に [{2}] を指定できません。", target.Code, target.Name, attribute.Name), EventLogEntryType.Warning);
					}
				}
				else if (m_Verb == VerbType.Modify)
				{
					if (target.KmkAttributeLinkNumber != source.KmkAttributeLinkNumber)
					{
						// When the attribute changes, both the old and the new attribute must be
						// deletable. This way a fixed attribute can neither be assigned nor
						// removed.
						bool canDeleteBoth = (KmkAttributeTool.CanDelete(target.KmkAttributeLinkNumber) && KmkAttributeTool.CanDelete(source.KmkAttributeLinkNumber));

						if (canDeleteBoth == false)
						{
							BEKmkAttribute attribute = kmkContext.TargetAttribute;
							throw new TormetoBCException(string.Format("勘定科目 '{0} {1}' の勘定科目属性に [{2}] を指定できません。", target.Code, target.Name, attribute.Name), EventLogEntryType.Warning);
						}
					}
				}
				else
				{
					throw new TormetoArgumentException("コンストラクタで指定されたVerbTypeが不正です");
				}
			}
		}

		/// <summary>
		/// 貸借区分の勘定科目属性制約
		/// </summary>
		private sealed class ExceptionConstraintDrCrModeKmkAttribute : IBusinessConstraint
		{
			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				BEKmk target = methodContext.Target as BEKmk;
				BEKmk source = methodContext.Source as BEKmk;
				BCKmkMethodContext kmkContext = methodContext as BCKmkMethodContext;
				// If the attribute cannot be loaded, this check passes without error. A missing
				// attribute is reported by ExceptionConstraintKmkAttributeExist instead.
				if (!kmkContext.RetrieveKmkAttribute())
				{
					return;
				}
				bool canChange = KmkAttributeTool.CanChangeDrCrMode(target.KmkAttributeLinkNumber);
				if (target.DrCrMode != source.DrCrMode)
				{
					if (canChange == false)
					{
						throw new TormetoBCException(string.Format(
							"勘定科目 '{0} {1}' の勘定科目属性に [{2}] が設定されています。" + Environment.NewLine + "貸借区分は変更できません。",
							target.Code, target.Name, kmkContext.TargetAttribute.FormalName),
							EventLogEntryType.Warning);
					}
				}
			}
		}

		/// <summary>
		/// 関連科目制約
		/// </summary>
		private sealed class ExceptionConstraintConnectionKmk : IBusinessConstraint
		{
			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				BEKmk beKmk = methodContext.Target as BEKmk;

				// Also matches when both ids are equal because neither has been assigned yet.
				if (beKmk.Id == beKmk.ConnectionKmkId)
				{
					throw new TormetoBCException(
						string.Format(
							"勘定科目 '{0} {1}' の関連科目に自分自身を指定できません。",
							beKmk.Code, beKmk.Name),
						EventLogEntryType.Warning);
				};
			}
		}

		/// <summary>
		/// 別仕訳のある科目を入力ロックする制約(更新系のみ）
		/// </summary>
		private class ConstraintInputLockConnectionKmk : IBusinessConstraint
		{
			private const string ErrorCode = "011";

			public void Check(BCMethodContext methodContext)
			{
				BCKmkMethodContext kmkContext = methodContext as BCKmkMethodContext;
				BEKmk beKmk = methodContext.Target as BEKmk;

				// If the master locks cannot be loaded, the check is skipped, not treated as a
				// failure.
				if (!kmkContext.RetrieveMasterLocks())
				{
					return;
				}

				BEMasterLock beKmkLock = kmkContext.MasterLocks.Find(
					delegate(BEMasterLock targetLock)
					{
						return targetLock.LockKmkId == beKmk.ConnectionKmkId;
					});

				// A lock entry whose type is None does not block the change. Only a real lock on
				// the connection account causes a constraint error.
				if ((beKmkLock != null) && (beKmkLock.LockType != MasterLockType.None))
				{
					string errorMessage = ErrorMessageConstraint.GetMasterLockMessage2(Info, "関連科目", "登録");
					methodContext.SetConstraintError(ErrorCode, errorMessage);
				}
			}
		}

		#endregion

		#region 作成系メソッド

		/// <summary>
		/// 作成処理
		/// </summary>
		/// <param name="beKmk">Insert対象のビジネスエンティティ</param>
		/// <param name="beComp">自社情報のビジネスエンティティ</param>
		/// <param name="unrelatedConsumptionTax">消費税処理を行わないような消費税区分 00は指定不可</param>
		/// <param name="allCheck">制約を全チェックするかどうか</param>
		/// <param name="isWrapper">ラッパーメソッドからの呼出か</param>
		/// <returns>BusinessResult</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + "900")]
		[TransactionSupport(TransactionMode.Required)]
		private BusinessEntityResult<BEKmk> CreateCore(
			BEKmk beKmk, 
			BEComp beComp, 
			BETaxClass unrelatedConsumptionTax, 
			bool allCheck, 
			bool isWrapper)
		{
			BusinessEntityResult<BEKmk> result = new BusinessEntityResult<BEKmk>();
			BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
			methodContext.Target = beKmk;
			methodContext.MethodCode = MethodCode_Create;
			methodContext.Comp = beComp;
			methodContext.UnrelatedConsumptionTax = unrelatedConsumptionTax;

			// ラッパーから呼び出される場合）
			if (isWrapper == true)
			{
				// 勘定科目属性Dic取得
				if (!methodContext.RetrieveKmkAttributeDic())
				{
					result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
					return result;
				}
				if (!methodContext.RetrieveKmkAttribute())
				{
					result.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
					return result;
				}
			}

			// 制約条件
			if (isWrapper == false)
			{
				methodContext.Constraints.Add(new ExceptionConstraintNotNull());
				methodContext.Constraints.Add(new ExceptionConstraintSpec());
				methodContext.Constraints.Add(new ExceptionConstraintKmkCodeLength());
				methodContext.Constraints.Add(new ExceptionConstraintKmkCodeNumberCodeLength());
				if (allCheck == true)
				{
					methodContext.Constraints.Add(new ExceptionConstraintKmkAttributeExist());
					methodContext.Constraints.Add(new ExceptionConstraintKmkAttribute(ExceptionConstraintKmkAttribute.VerbType.Create));
					methodContext.Constraints.Add(new ExceptionConstraintCreateDeleteFlagEntity());
				}
				methodContext.Constraints.Add(new ExceptionConstraintConstantVariableCostMode());

				methodContext.Constraints.Add(new ExceptionConstraintCFSetting());
				methodContext.Constraints.Add(new ExceptionConstraintFinancingSetting());
				methodContext.Constraints.Add(new ExceptionConstraintGenYokinTaxClass());
                
                if (allCheck == true)
                {
                    methodContext.Constraints.Add(new ConstraintInputLockConnectionKmk());
                }
			}

			methodContext.Constraints.Add(new ConstraintConnectionKmkSetting());

			result = methodContext.CheckConstraints() as BusinessEntityResult<BEKmk>;
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			// An empty extended code falls back to the account code, so a create without one is
			// checked against the extended-code unique key using the code itself.
			if (String.IsNullOrEmpty(beKmk.ExtendedCode))
			{
				beKmk.ExtendedCode = beKmk.Code;
			}

			if (!methodContext.RetrieveComp())
			{
				return result;
			}

			//[C0019]:「原価補助科目管理区分」が「使用しない」場合は「使用区分」:＝「使用不可」を設定する
			//[C0020]:「原価補助科目管理区分」が「使用する」場合は、常に、「使用区分」:＝「使用可」を設定する
			if (!methodContext.Comp.ProductionCostKmkMode && methodContext.TargetAttribute.IsGroupType(KmkAttributeGroupType.ProductionCost))
			{
				beKmk.UseMode = false;
			}
			else
			{
				beKmk.UseMode = true;
			}
			// Insert
			try
			{
				// Uniqueness and references are checked by the database rather than by
				// constraints. Known key names are turned into constraint errors, and any other
				// key error is rethrown.
				result.Target = DAFactory.Instance.CreateDAKmk().Insert(beKmk);
			}
			catch (DuplicateKeyConstraintException e)
			{
				ConstraintUnique constraint = null;
				// Duplicates on code and on extended code are each checked together with the
				// income type, as the key names show. They get different error codes, 001 and 008.
				switch (e.Constraint)
				{
					case "UK_Kmk_Code_IncomeType":
						constraint = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beKmk));
						break;
					case "UK_Kmk_ExtendedCode_IncomeType":
						constraint = new ConstraintUnique("008", ErrorMessageConstraint.GetUniqueExtendedCodeMessage1(Info, beKmk.ExtendedCode));
						break;
					default:
						throw;
				}
				return methodContext.SetConstraintError(constraint) as BusinessEntityResult<BEKmk>;
			}
			catch (ReferenceConstraintException e)
			{
				ConstraintReferenceTo constraint = null;
				// All missing-reference cases share error code 007. Only the message changes,
				// naming the master that was not found.
				switch (e.Constraint)
				{
					case "FK_Kmk_DrTaxClassId":
					case "FK_Kmk_CrTaxClassId":
						constraint = new ConstraintReferenceTo(
							"007",
							ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "税区分"));
						break;
					case "FK_Kmk_HsId":
						constraint = new ConstraintReferenceTo(
							"007",
							ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "本社支社情報"));
						break;
					case "FK_Kmk_ConnectionKmkId":
						constraint = new ConstraintReferenceTo(
							"007",
							ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "関連科目"));
						break;
					case "FK_Kmk_DrCfDirectId":
					case "FK_Kmk_CrCfDirectId":
					case "FK_Kmk_DrCfIndirectId":
					case "FK_Kmk_CrCfIndirectId":
					case "FK_Kmk_PlCfIndirectId":
						constraint = new ConstraintReferenceTo(
							"007",
							ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "キャッシュ・フロー集計情報"));
						break;
					case "FK_Kmk_DrFinancingId":
					case "FK_Kmk_CrFinancingId":
						constraint = new ConstraintReferenceTo(
							"007",
							ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "資金繰実績集計情報"));
						break;
					default:
						throw;
				}
				return methodContext.SetConstraintError(constraint) as BusinessEntityResult<BEKmk>;
			}
			return result;
		}

		/// <summary>
		/// 関連科目でのソート（使用例：Sort(CompareKmkConnection)）
		/// 
		/// 関連科目同士がリスト上隣り合わせになる
		/// </summary>
		/// <param name="beKmk1"></param>
		/// <param name="beKmk2"></param>
		/// <returns></returns>
		private static int CompareKmkConnection(BEKmk beKmk1, BEKmk beKmk2)
		{
			// Sorts accounts with no connection account (id 0) ahead of those that have one, so a
			// connection target can be inserted before the account that points at it.
			if ((beKmk1.ConnectionKmkId == 0) && (beKmk2.ConnectionKmkId == 0))
			{
				return 0;
			}
			if (beKmk1.ConnectionKmkId == 0)
			{
				return -1;
			}
			if (beKmk2.ConnectionKmkId == 0)
			{
				return 1;
			}

			// When one account is the other's connection account, that one sorts first. All other
			// pairs compare as equal, so this comparer only orders direct pairs and is not a full
			// ordering.
			if (beKmk1.Id == beKmk2.ConnectionKmkId)
			{
				return -1;
			}
			if (beKmk1.ConnectionKmkId == beKmk2.Id)
			{
				return 1;
			}
			return 0;
		}

		#endregion

		#region その他メソッド
		/// <summary>
		/// 同期キャッシュを初期化する
		/// </summary>
		/// <returns>結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = "BCKMK120900")]
		[TransactionSupport(TransactionMode.Supported)]
		public BusinessIntResult SyncCache()
		{
			BusinessIntResult retVal = new BusinessIntResult();
			// InitializeCache
			retVal.BusinessValue = DAFactory.Instance.CreateDAKmk().SyncCache();

			return retVal;
		}

		#endregion

		#region 一括作成

		/// <summary>
        /// 科目を複数追加する
		/// </summary>
        /// <param name="beKmkList">科目リスト</param>
        /// <param name="continueInError">エラーが生じても処理を継続するのかを示す値。true:処理を継続する、false:処理を継続しない</param>
        /// <returns>エンティティリスト</returns>
        [TransactionSupport(TransactionMode.Supported)]
		[MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + "900")]
        public BEKmkResultList BatchCreate(List<BEKmk> beKmkList, bool continueInError)
        {
            // CreateCoreWrapper is called through a new instance instead of this one. This lets
            // its own transaction and exception attributes apply to each account separately.
            BCKmk kmk = new BCKmk();
            BusinessEntityResult<BEKmk> result = null;
            BEKmkResultList resultList = new BEKmkResultList();

            BEOperationLog beOpLog = null;
            List<BEOperationLog> beOpLogList = new List<BEOperationLog>();
            string opLogFormat = "勘定科目[{0} {1}]を作成";

            BCKmkMethodContext methodContext = new BCKmkMethodContext(resultList);
            methodContext.MethodCode = MethodCode_BatchCreate;

            // Company info and the attribute dictionary are loaded once for the whole batch, and
            // the same company is passed to every account's create call.
            if (!methodContext.RetrieveComp() || !methodContext.RetrieveKmkAttributeDic())
            {
                resultList.SetErrorInfo(methodContext.BusinessResult.ErrorCode, methodContext.BusinessResult.ErrorMessage);
                return resultList;
            }

            try
            {
                // Exists is used as a loop that can stop early. Returning true ends the iteration,
                // and returning false moves on to the next account.
                beKmkList.Exists(delegate(BEKmk beKmk)
                {
                    // Id and OrgId are cleared so that every entry is inserted as a new row
                    // whatever ids the caller sent.
                    beKmk.Id = 0;
                    beKmk.OrgId = 0;

                    result = kmk.CreateCoreWrapper(beKmk, methodContext.Comp);
                    if (result.Status == BusinessStatus.Error)
                    {
                        result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
                        result.InnerResult = result;
                        result.Target = beKmk;
                        resultList.Target.Add(result);

                        //エラー時に処理を継続する場合は次の科目へ進む
                        if (continueInError)
                        {
                            // With continueInError set, the failed result is recorded and the loop
                            // goes on. Otherwise the first failure stops the batch, and later
                            // accounts get no result entry at all.
                            return false;
                        }
                        return true;
                    }

                    resultList.Target.Add(result);

                    beOpLog = new BEOperationLog();
                    beOpLog.TargetEntityName = Info;
                    beOpLog.Type = OperationLogType.Create;
                    beOpLog.Summary = string.Format(opLogFormat, beKmk.Code, beKmk.Name);
                    beOpLogList.Add(beOpLog);

                    return false;
                });
            }
            finally
            {
                // Runs in finally so that accounts already created still get their operation log
                // entries when a later one throws. Only successful creations ever add an entry to
                // the list.
                BCCommonFactory.Instance.CreateBCOperationLog().BatchEntry(beOpLogList);
            }

            return resultList;
        }

        /// <summary>
        /// 作成処理(IBCkmkInternalのために存在するCoreの呼び出し用のメソッド)
        /// </summary>
        /// <param name="beKmk">引数Kmk</param>
        /// <param name="beComp">引数Comp</param>
        /// <returns>戻り値BusinessResult配列</returns>
		[TransactionSupport(TransactionMode.Required)]
		[MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + "900")]
        private BusinessEntityResult<BEKmk> CreateCoreWrapper(BEKmk beKmk, BEComp beComp)
		{
			//都度ロック
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");

			// Called with allCheck false and isWrapper true, so only
			// ConstraintConnectionKmkSetting is checked here. The attribute is loaded inside
			// CreateCore from the dictionary.
			BusinessEntityResult<BEKmk> result = CreateCore(beKmk, beComp, null, false, true);
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			BEMasterLog masterLog = new BEMasterLog();
			masterLog.Kind = MasterLogKind.Master;
			masterLog.Type = MasterLogType.Create;
			masterLog.NewCode = beKmk.Code;
			masterLog.NewName = beKmk.Name;
			masterLog.NewFormalName = beKmk.FormalName;
			masterLog.NewParentCode = string.Empty;
			masterLog.OldCode = string.Empty;
			masterLog.OldName = string.Empty;
			masterLog.OldFormalName = string.Empty;
			masterLog.OldParentCode = string.Empty;
		
			// The master log is written only after a successful insert. A failure here is reported
			// on the result, but the inserted account is not rolled back in this method.
			BusinessResult bResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>() { masterLog }, true);

			if (bResult.Status == BusinessStatus.Error)
			{
				// The first 8 characters of the master-log error code are dropped before it is
				// stored on this result. This assumes the code is longer than 8 characters,
				// otherwise Substring throws.
				result.SetErrorInfo(bResult.ErrorCode.Substring(8), bResult.ErrorMessage);
				result.InnerResult = bResult;
			}

			return result;
		}
		#endregion

		#region IBCKmkInternal
		/// <summary>
		/// 消費税無しを有効とする金額科目の消費税区分を想定している消費税に更新する内部処理
		/// </summary>
		/// <returns>更新結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Update5PercentTaxClass + "900")]
		[TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCKmkInternal.Update5PercentTaxClass_Internal()
		{
			AccBusinessResult retVal = new AccBusinessResult();
			BCKmkMethodContext methodContext = new BCKmkMethodContext(retVal);
			methodContext.MethodCode = MethodCode_Update5PercentTaxClass;

			// 制約条件追加
			methodContext.Constraints.Add(new ConstraintBeginAllLocks());

			retVal = methodContext.CheckConstraints() as AccBusinessResult;
			if (retVal.Status == BusinessStatus.Error)
			{
				//排他ロックのチェックに失敗したのでロックユーザ名を返す
				retVal.ExclusiveLockUser = methodContext.ExclusiveLockUser;

				return retVal;
			}

			// The synchronization log records that all rows were updated, so cached copies reload
			// the whole table.
			try
			{
				DAFactory.Instance.CreateDAKmk().Update5PercentTaxClass();
			}
			catch
			{
				methodContext.Unlock();
				throw;
			}

			//同期ログに書き込む
			DAFactory.Instance.CreateDAKmk().WriteSynclog_AllRecordUpdate();
			// A failed update has released the locks before rethrowing.
			methodContext.Unlock();

			return retVal;
		}

		/// <summary>
		/// 消費税無しを有効とする金額科目の消費税区分を想定している消費税に更新する内部処理
		/// </summary>
		/// <returns>更新結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Update8PercentTaxClass + "900")]
		[TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCKmkInternal.Update8PercentTaxClass_Internal()
		{
			return new Update8PercentTaxClassInternalMethodContext(MethodCode_Update8PercentTaxClass).Execute();
		}

		/// <summary>
		/// 消費税区分の一括修正を行う内部処理
		/// </summary>
		/// <param name="condition">一括入力条件</param>
		/// <returns>更新結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_BatchModifyTaxClass + "900")]
		[TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCKmkInternal.BatchModifyTaxClass_Internal(BEKmkBatchModifyTaxClassCondition condition)
		{
			BusinessResult result = new BusinessResult();
			BCKmkBatchModifyTaxClassContext methodContext = new BCKmkBatchModifyTaxClassContext(result);
			methodContext.MethodCode = MethodCode_BatchModifyTaxClass;
			methodContext.Condition = condition;

			// 基本検証
			result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			// 更新
			result = methodContext.Execute(condition);

			return result;
		}

		/// <summary>
		/// データ初期化処理を行う（会計のみ）。
		/// </summary>
		/// <param name="dataPattern">1:税務申告 2:決算本番 </param>
		/// <returns>処理結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Initialize + "900")]
		[TransactionSupport(TransactionMode.Required)]
        BusinessResult IBCKmkInternal.InitializeData_Internal(int dataPattern)
		{
			BusinessResult result = new BusinessResult();
			BCKmkInitializeDataContext methodContext = new BCKmkInitializeDataContext(result, MethodCode_Initialize);

			return methodContext.InitializeData(dataPattern);
		}
		#endregion

		#region 一括ロック

		/// <summary>
		/// 指定した科目を一括でロックする
		/// </summary>
		/// <param name="beKmkList">科目リスト</param>
		/// <param name="isExistCheck">科目のコード検索を行うかどうかは示す値</param>
		/// <returns>エンティティリスト</returns>
        [TransactionSupport(TransactionMode.Required)]
		[MethodExceptionAttribute(ExceptionVerbType.Lock, ErrCode = MethodCode_BatchLock + "900")]
        public BILockKmkResult BatchLockIntegration(List<BEKmk> beKmkList, bool isExistCheck)
        {
            // A null or empty list throws instead of returning an error result.
            if (beKmkList == null || beKmkList.Count <= 0)
            {
                throw new TormetoBCException("指定したロック対象キーのリストの要素が空です。");
            }

            BILockKmkResult result = new BILockKmkResult();
            BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
            methodContext.Targets = beKmkList;
            methodContext.MethodCode = MethodCode_BatchLock;

            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEKmk>());
            methodContext.Constraints.Add(new ConstraintUnspecifiedId());
            methodContext.Constraints.Add(new ConstraintSetReferenceMasterLock());

            if (isExistCheck)
            {
                methodContext.Constraints.Add(new ConstraintKmkListExistForIntegration());
            }

            // The batch lock is added last so that validation and existence checks finish before
            // any records are locked.
            methodContext.Constraints.Add(new ConstraintBeginBatchLock());

            result = methodContext.CheckConstraints() as BILockKmkResult;
            if (result.Status == BusinessStatus.Error)
            {
                //排他出来ないでロックを実施できなかったレコード情報を返す
                return result;
            }

            //ロック項目を返す
            result.BELockList.AddRange(methodContext.ExclusiveRecordList.ConvertAll<BELock>((BEExclusiveRecord lockedRecord) => { return new BELock(lockedRecord); }));

            //ロック成功 && 存在チェック有りの場合はキー項目を返す
            if (isExistCheck)
            {
                // SourceList holds the accounts found by the existence check, and is filled only
                // when that check ran.
                result.BEKmkList.AddRange(methodContext.SourceList);
            }

            return result;
        }
		#endregion
	}
}
