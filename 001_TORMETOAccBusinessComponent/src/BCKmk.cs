/*
 * Creates and modifies Kmk master records (BEKmk) through a constraint-checking pipeline, writing
 * a master log entry and an operation log summary along the way. Each public method wraps a fresh
 * result in a BCKmkMethodContext, registers constraints, runs CheckConstraints, and returns early
 * when the status is Error. It then takes the shared "Kmk" sync lock, loads company settings with
 * RetrieveComp, and writes through the data layer. Errors from inner components are re-raised on
 * the context with their code stripped of the leading eight-character method code.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;


namespace TORMETO.Acc.BusinessComponent
{
	// BCKmk.UpdateAnnual.cs が同じ属性を持つため、ここではつけない。
	//[OperationLogContext,ExceptionContext("勘定科目", "BCKMK", ServerLayerType.BusinessComponent), SessionContext(SessionMode.Required), LoggingContext()]
	public partial class BCKmk : ContextBoundObject, IBCKmkInternal, IBCKmk
	{
		/// <summary>
		/// Display name passed to the error message builders and used in the operation log
		/// templates.
		/// </summary>
		internal const string Info = "勘定科目";

		internal const string ErrCode = "BCKMK";

		/// <summary>
		/// Suffix of the unexpected-exception codes: MethodCode_Create "BCKMK010" plus "900" gives
		/// the "BCKMK010900" on Create's MethodException.
		/// </summary>
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Method codes are eight characters long, which is why inner error codes are cut with
		/// Substring(8) to keep only the constraint suffix.
		/// </summary>
		private const string MethodCode_Create = "BCKMK010";

		private const string MethodCode_Modify = "BCKMK020";

		private const string MethodCode_Erase = "BCKMK030";

		private const string MethodCode_Find = "BCKMK050";

		private const string MethodCode_Get = "BCKMK060";

		private const string MethodCode_GetCount = "BCKMK070";

		private const string MethodCode_ChangeCode = "BCKMK040";

		private const string MethodCode_ChangeExtendedCode = "BCKMK041";

		private const string MethodCode_UpdateUseMode = "BCKMK901";

		private const string MethodCode_ModifyTaxCategory = "BCKMK511";

		private const string MethodCode_InitializeCode = "BCKMK611";

		private const string MethodCode_AdjustCodeLength = "BCKMK612";

		private const string MethodCode_UpdateCf = "BCKMK918";

		private const string MethodCode_UpdateFinancing = "BCKMK919";

		private const string MethodCode_BatchCreate = "BCKMK601";

		private const string MethodCode_UpdateOrgID = "BCKMK920";

		private const string MethodCode_UpdateAnnual = "BCKMK951";

		private const string MethodCode_ClearHsID = "BCKMK922";

		private const string MethodCode_SyncCache = "BCKMK120";

		private const string MethodCode_Update5PercentTaxClass = "BCKMK659";

		private const string MethodCode_Update8PercentTaxClass = "BCKMK676";

		private const string MethodCode_BatchLock = "BCKMK924";

		private const string MethodCode_BatchModifyTaxClass = "BCKMK667";

		private const string MethodCode_Initialize = "BCKMK703";

		[TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Create, ErrCode = "BCKMK010900"), OperationLogEntry(OperationLogType.Create, "勘定科目[@Code @Name]を作成")]
		public BusinessEntityResult<BEKmk> Create(BEKmk beKmk)
		{
			BusinessEntityResult<BEKmk> result = new BusinessEntityResult<BEKmk>();
			BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
			methodContext.Target = beKmk;
			methodContext.MethodCode = "BCKMK010";
			methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage(Info)));
			// result and result2 refer to the same object returned by CheckConstraints, so
			// returning either one yields whatever the context recorded.
			BusinessEntityResult<BEKmk> result2 = result = (BusinessEntityResult<BEKmk>) methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}
			// Caller-supplied Id and OrgId are discarded; the new row's Id is read back later from
			// createResult.Target.Id.
			beKmk.Id = 0;
			beKmk.OrgId = 0;
			// The lock is taken only after the not-null check passes, so a null entity returns
			// without touching the lock.
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");
			if (!methodContext.RetrieveComp())
			{
				return result2;
			}
			BusinessEntityResult<BEKmk> createResult = CreateCore(beKmk, methodContext.Comp, null, true, false);
			if (createResult.Status == BusinessStatus.Error)
			{
				return createResult;
			}
			// Creation has no previous values, so every Old field and both parent codes are empty
			// strings.
			BEMasterLog item = new BEMasterLog
			{
				Kind = MasterLogKind.Normal,
				Type = MasterLogType.Create,
				NewCode = beKmk.Code,
				NewName = beKmk.Name,
				NewFormalName = beKmk.FormalName,
				NewParentCode = string.Empty,
				OldCode = string.Empty,
				OldName = string.Empty,
				OldFormalName = string.Empty,
				OldParentCode = string.Empty
			};
			BusinessResult logResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>
			{
				item
			}, true);
			if (logResult.Status == BusinessStatus.Error)
			{
				// Inner codes keep their own method prefix, so dropping eight characters turns a
				// code shaped like "BCKMK010900" into "900" before it is re-raised under this
				// method's code.
				createResult = (BusinessEntityResult<BEKmk>) methodContext.SetConstraintError(logResult.ErrorCode.Substring(8), logResult.ErrorMessage);
				createResult.InnerResult = logResult;
				return createResult;
			}
			// Re-reads the new row by Id with the company's default attribute pattern, so the
			// caller receives the stored form rather than the input entity.
			BusinessEntityResult<List<BEKmk>> businessEntityResult = Find(new BEKmkCondition
			{
				Id = createResult.Target.Id,
				Pattern = methodContext.Comp.DefaultKmkAttributePattern
			});
			createResult.Target = businessEntityResult.Target[0];
			BPContext bPContext = CallContextAccessor.GetBPContext();
			bPContext.SetOpLogSummary("@Code", beKmk.Code);
			bPContext.SetOpLogSummary("@Name", beKmk.Name);
			return createResult;
		}

		/// <summary>
		/// Constraints run in the order they are added, beginning with the null, spec, lock,
		/// existence and update checks and ending with the input-lock and connection checks.
		/// </summary>
		[TransactionSupport(TransactionMode.Required), MethodException(ExceptionVerbType.Modify, ErrCode = "BCKMK020900"), OperationLogEntry(OperationLogType.Modify, "勘定科目[@Code @Name]を修正")]
		public BusinessEntityResult<BEKmk> Modify(BEKmk beKmk)
		{
			BusinessEntityResult<BEKmk> result = new BusinessEntityResult<BEKmk>();
			BCKmkMethodContext methodContext = new BCKmkMethodContext(result);
			methodContext.Target = beKmk;
			methodContext.MethodCode = "BCKMK020";
			methodContext.Constraints.Add(new ExceptionConstraintNotNull());
			methodContext.Constraints.Add(new ExceptionConstraintSpec());
			methodContext.Constraints.Add(new ConstraintBeginLock());
			methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage3(Info, beKmk)));
			methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage3(Info, beKmk)));
			methodContext.Constraints.Add(new ExceptionConstraintCode());
			methodContext.Constraints.Add(new ExceptionConstraintExtendedCode());
			methodContext.Constraints.Add(new ExceptionConstraintKmkAttributeExist());
			methodContext.Constraints.Add(new ExceptionConstraintKmkAttribute(ExceptionConstraintKmkAttribute.VerbType.Modify));
			methodContext.Constraints.Add(new ExceptionConstraintDrCrModeKmkAttribute());
			methodContext.Constraints.Add(new ExceptionConstraintChangeDeleteFlag());
			methodContext.Constraints.Add(new ExceptionConstraintConnectionKmk());
			methodContext.Constraints.Add(new ExceptionConstraintConstantVariableCostMode());
			methodContext.Constraints.Add(new ExceptionConstraintCFSetting());
			methodContext.Constraints.Add(new ExceptionConstraintFinancingSetting());
			methodContext.Constraints.Add(new ExceptionConstraintGenYokinTaxClass());
			methodContext.Constraints.Add(new ConstraintChangeDrCrMode());
			methodContext.Constraints.Add(new ConstraIntChangeKmkAttribute());
			methodContext.Constraints.Add(new ConstraintInputLockEntity(ConstraintCheckType.Erase, ConstraintInputLockEntity.MessageType.Simple));
			methodContext.Constraints.Add(new ConstraintInputLockConnectionKmk());
			methodContext.Constraints.Add(new ConstraintConnectionKmkSetting());
			// Unlike Create, the lock is taken before CheckConstraints, so the existence and
			// update checks run while it is held.
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("Kmk");
			BusinessEntityResult<BEKmk> result2 = result = (BusinessEntityResult<BEKmk>) methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				// For the 011 constraint error, the message text has 削除 replaced by 登録 before it
				// is returned.
				if (result.ErrorCode == "BCKMK020011")
				{
					result.ErrorMessage = result.ErrorMessage.Replace("削除", "登録");
				}
				return result;
			}
			// Source holds the stored record loaded during the constraint checks; OrgId and
			// HojoCount are copied from it, so the caller cannot change them through Modify.
			var sourceChild = methodContext.Source as BEKmk;
			beKmk.OrgId = sourceChild.OrgId;
			beKmk.HojoCount = sourceChild.HojoCount;
			if (!methodContext.RetrieveComp())
			{
				return result;
			}
			// UseMode is false only when the company's ProductionCostKmkMode is off and the target
			// attribute belongs to the UseMode group; for example, with ProductionCostKmkMode on,
			// it is true whatever the attribute is.
			if (!methodContext.Comp.ProductionCostKmkMode && methodContext.TargetAttribute.IsGroupType(KmkAttributeGroupType.UseMode))
			{
				beKmk.UseMode = false;
			}
			else
			{
				beKmk.UseMode = true;
			}
			// Looks up the stored record's attribute link numbers with an In match against the
			// default pattern, served from cache; a null target is reported as a missing reference
			// master under code 007.
			BEKmkAttributeCondition beKmkAttributeCondition = new BEKmkAttributeCondition();
			beKmkAttributeCondition.LinkNumber = sourceChild.KmkAttributeLinkNumber;
			beKmkAttributeCondition.LinkNumberOperator = WhereQueryOperator.In;
			beKmkAttributeCondition.Pattern = methodContext.Comp.DefaultKmkAttributePattern;
			beKmkAttributeCondition.ByCache = true;
			BusinessEntityResult<List<BEKmkAttribute>> attResult = BCFactory.Instance.CreateBCKmkAttribute().Find(beKmkAttributeCondition);
			if (attResult.Status == BusinessStatus.Error)
			{
				methodContext.SetConstraintError(attResult.ErrorCode.Substring(8), attResult.ErrorMessage);
				result.InnerResult = attResult;
				return result;
			}
			if (attResult.Target == null)
			{
				methodContext.SetConstraintError("007", ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目属性"));
				return result;
			}
			int affectedCount;
			try
			{
				// affectedCount is passed by ref to UpdateWrapper, which may set it; the value is not used
				// after the call.
				affectedCount = 0;
				result.Target = DAFactory.Instance.CreateDAKmk().UpdateWrapper(beKmk, methodContext.Comp.DefaultKmkAttributePattern, ref affectedCount);
			}
			catch (ReferenceConstraintException constraint)
			{
				ConstraintReferenceTo referenceTo;
				switch (constraint.Constraint)
				{
				case "FK_Kmk_DrTaxClassId":
				case "FK_Kmk_CrTaxClassId":
					referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "税区分"));
					break;
				case "FK_Kmk_HsId":
					referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "本社支社情報"));
					break;
				case "FK_Kmk_ConnectionKmkId":
					referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "関連科目"));
					break;
				case "FK_Kmk_DrCfDirectId":
				case "FK_Kmk_CrCfDirectId":
				case "FK_Kmk_DrCfIndirectId":
				case "FK_Kmk_CrCfIndirectId":
				case "FK_Kmk_PlCfIndirectId":
					referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "キャッシュ・フロー集計情報"));
					break;
				case "FK_Kmk_DrFinancingId":
				case "FK_Kmk_CrFinancingId":
					referenceTo = new ConstraintReferenceTo("007", ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beKmk, "資金繰実績集計情報"));
					break;
				default:
					throw;
				}
				return (BusinessEntityResult<BEKmk>) methodContext.SetConstraintError(referenceTo);
			}
			// A master log entry is written only when Name or FormalName differs under binary
			// comparison; a change to the code alone writes no entry here.
			if (!StringTool.Equals(sourceChild.Name, beKmk.Name, DatabaseCollationType.Binary) || !StringTool.Equals(sourceChild.FormalName, beKmk.FormalName, DatabaseCollationType.Binary))
			{
				BEMasterLog item = new BEMasterLog
				{
					Kind = MasterLogKind.Normal,
					Type = MasterLogType.Update,
					NewCode = beKmk.Code,
					NewName = beKmk.Name,
					NewFormalName = beKmk.FormalName,
					NewParentCode = string.Empty,
					OldCode = sourceChild.Code,
					OldName = sourceChild.Name,
					OldFormalName = sourceChild.FormalName,
					OldParentCode = string.Empty
				};
				BusinessResult businessResult = BCFactory.Instance.CreateBCMasterLogInternal().Create_Internal(new List<BEMasterLog>
				{
					item
				}, true);
				if (businessResult.Status == BusinessStatus.Error)
				{
					methodContext.SetConstraintError(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
					result.InnerResult = businessResult;
					// Target is cleared so a caller does not receive the updated entity when
					// logging fails.
					result.Target = null;
					return result;
				}
			}
			// Releases the context's lock only after both the update and the master log have
			// succeeded.
			methodContext.Unlock();
			// The ProgramId is parsed from the session's CallerId; for A460, A680 and A810 no
			// summary or detail is set on the operation log.
			string text = CallerIdSettings.Parse(CallContextAccessor.GetBPContext().Session.CallerId)["ProgramId"];
			if (text != "A460" && text != "A680" && text != "A810")
			{
				BPContext bPContext = CallContextAccessor.GetBPContext();
				bPContext.SetOpLogSummary("@Code", beKmk.Code);
				bPContext.SetOpLogSummary("@Name", beKmk.Name);
				// Records field-level differences between the stored record and the submitted
				// entity on the current operation log.
				bPContext.CurrentOpLog.SetDetailsByEntity(sourceChild, beKmk);
			}
			return result;
		}
	}
}
