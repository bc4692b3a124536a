/*
 * Implements the business component for allocation bases: creating, modifying, erasing, changing
 * the code of, finding, getting and counting them, plus internal batch, annual-update and
 * reference-maintenance operations. Each public operation follows the same sequence: build a
 * BCAllocationBasisMethodContext around a fresh result, run its Validate*Constraints method and
 * return early on error, call the data-access object from DAFactory, then turn known database
 * constraint violations into business errors on the context. Unrecognised constraint names are
 * rethrown unchanged. Successful writes fill the @-placeholders of the operation-log templates
 * from the call context. UpdateAnnual_Internal chains UpdateOrgID_Internal and
 * BatchCreate_Internal through BCFactory, merging their outputs into one list.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// The attribute values repeat the Info and ErrCode constants below; transactions, sessions,
	/// logging and operation logging are declared per method through attributes rather than coded
	/// in the method bodies.
	/// </summary>
	[ExceptionContext("配賦基準", "BCALB", ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public class BCAllocationBasis : ContextBoundObject, IBCAllocationBasisInternal, IBCAllocationBasis
	{
		#region constants
		/// <summary>
		/// Subject label passed into the constraint error message builders as the name of the
		/// entity that failed.
		/// </summary>
		internal const string Info = "配賦基準";
		internal const string ErrCode = "BCALB";
		/// <summary>
		/// Each method's error code is ErrCode + its method code + this suffix, so Create reports
		/// "BCALB" + "BCALB010" + "900" = "BCALBBCALB010900".
		/// </summary>
		internal const string ExpErrCode = "900";
		#region MethodCode
		private const string MethodCode_Create = "BCALB010";
		private const string MethodCode_Modify = "BCALB020";
		private const string MethodCode_Erase = "BCALB030";
		private const string MethodCode_ChangeCode = "BCALB040";
		private const string MethodCode_Find = "BCALB050";
		private const string MethodCode_Get = "BCALB060";
		private const string MethodCode_GetCount = "BCALB070";
		private const string MethodCode_ModifyEntry = "BCALB510";
		private const string MethodCode_ModifyAllocationBasisToManual = "BCALB522";
		private const string MethodCode_BatchCreate = "BCALB601";
		#endregion
		#region Method
		/// <summary>
		/// Method codes for the lookup and internal operations, combined into error codes in the
		/// same way as the ones above.
		/// </summary>
		private const string Method_ContainsMaster = "BCALB914";
		private const string MethodCode_ContainsCRKmk = "BCALB915";
		private const string MethodCode_UpdateAnnual = "BCALB951";
		private const string MethodCode_UpdateOrgID = "BCALB920";
		#endregion
		#region DB Constraints
		/// <summary>
		/// Database constraint names compared against the Constraint property of caught key and
		/// reference exceptions to decide which business error to report.
		/// </summary>
		internal static class DbConstraints
		{
			public const string PK_AllocationBasis = "PK_AllocationBasis";
			public const string UK_AllocationBasis_Code = "UK_AllocationBasis_Code";
			public const string UK_AllocationBasisEntry_AllocationBasisId_LineNumber = "UK_AllocationBasisEntry_AllocationBasisId_LineNumber";
			public const string FK_AllocationBasis_KmkId = "FK_AllocationBasis_KmkId";
			public const string FK_AllocationBasis_AllocationCalculatedItemId = "FK_AllocationBasis_AllocationCalculatedItemId";
			public const string FK_AllocationBasisEntry_AllocationBasisId = "FK_AllocationBasisEntry_AllocationBasisId";
			public const string FK_AllocationBasisEntry_BuId = "FK_AllocationBasisEntry_BuId";
		}
		#endregion
		#endregion

		#region Create
		/// <summary>配賦基準を作成する。</summary>
		/// <returns>作成結果</returns>
		[MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Create, "部門配賦基準[@Code @Name]を作成")]
		public BusinessEntityResult<BEAllocationBasis> Create(BEAllocationBasis beAllocationBasis)
		{
			var result = new BusinessEntityResult<BEAllocationBasis>();
			// The context carries the entity and method code so that validation and
			// SetConstraintError can build their error output from them.
			var methodContext = new BCAllocationBasisMethodContext(result) { Target = beAllocationBasis, MethodCode = MethodCode_Create };
			// Validation replaces the local result, so the early return hands back the context's
			// result carrying its error.
			result = methodContext.ValidateCreateConstraints();
			if (result.Status == BusinessStatus.Error) return result;

			#region 配賦基準
			try
			{
				// The returned entity becomes the result target; any constraint exception thrown
				// here leaves Target unset.
				result.Target = DAFactory.Instance.CreateDAAllocationBasis().InsertWrapper(beAllocationBasis);
			}
			catch (DuplicateKeyConstraintException exp)
			{
				ConstraintUnique constraintUnique = null;
				// A duplicate code maps to a code-uniqueness error; a duplicate line number among
				// the entries maps to an id-uniqueness error for the entry table.
				switch (exp.Constraint)
				{
					case DbConstraints.UK_AllocationBasis_Code:
						constraintUnique = new ConstraintUnique(ConstraintUnique.Codes.UniqueCode, ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAllocationBasis));
						break;
					case DbConstraints.UK_AllocationBasisEntry_AllocationBasisId_LineNumber:
						constraintUnique = new ConstraintUnique(ConstraintUnique.Codes.UniqueId, ErrorMessageConstraint.GetUniqueIdMessage2("配賦基準内容"));
						break;
					// The bare throw rethrows any constraint not listed here with its original
					// stack trace, leaving it to the method's exception attribute.
					default: throw;
				}
				// SetConstraintError returns the context's result, cast back to the entity result
				// type this method declares.
				return (BusinessEntityResult<BEAllocationBasis>)methodContext.SetConstraintError(constraintUnique);
			}
			catch (ReferenceConstraintException exp)
			{
				ConstraintReferenceTo constraintReferenceTo = null;
				// Each foreign key names the master that was missing from the request (account,
				// calculated item or department), so the message can say which reference failed.
				switch (exp.Constraint)
				{
					case DbConstraints.FK_AllocationBasis_KmkId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationBasis, "勘定科目"));
						break;
					case DbConstraints.FK_AllocationBasis_AllocationCalculatedItemId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationBasis, "実績計算項目"));
						break;
					case DbConstraints.FK_AllocationBasisEntry_BuId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationBasis, "部門"));
						break;
					default: throw;
				}
				return (BusinessEntityResult<BEAllocationBasis>)methodContext.SetConstraintError(constraintReferenceTo);
			}
			#endregion

			// The operation-log summary is filled only after a successful insert, supplying the
			// @Code and @Name placeholders in the attribute's message template.
			var bp = CallContextAccessor.GetBPContext();
			bp.SetOpLogSummary("@Code", beAllocationBasis.Code);
			bp.SetOpLogSummary("@Name", beAllocationBasis.Name);
			return result;
		}
		#endregion

		#region Modify
		/// <summary>配賦基準を修正する。</summary>
		/// <returns>修正結果</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Modify, "部門配賦基準[@Code @Name]を修正")]
		public BusinessEntityResult<BEAllocationBasis> Modify(BEAllocationBasis beAllocationBasis)
		{
			var result = new BusinessEntityResult<BEAllocationBasis>();
			var methodContext = new BCAllocationBasisMethodContext(result) { Target = beAllocationBasis, MethodCode = MethodCode_Modify };
			// Same early-return pattern as Create; the context also keeps a Source entity that is
			// used after the update.
			result = methodContext.ValidateModifyConstraints();
			if (result.Status == BusinessStatus.Error) return result;

			#region 配賦基準
			BEAllocationBasis sourceBEAllocationBasis;
			try
			{
				int index = 0;
				// UpdateWrapper also returns an index through an out parameter, which is not read
				// here.
				result.Target = DAFactory.Instance.CreateDAAllocationBasis().UpdateWrapper(beAllocationBasis, out index);
			}
			catch (DuplicateKeyConstraintException exp)
			{
				ConstraintUnique constraintUnique = null;
				switch (exp.Constraint)
				{
					// Only the entry line-number key is mapped; the code-uniqueness constraint has
					// no case and would be rethrown by the default branch.
					case DbConstraints.UK_AllocationBasisEntry_AllocationBasisId_LineNumber:
						constraintUnique = new ConstraintUnique(ConstraintUnique.Codes.UniqueId, ErrorMessageConstraint.GetUniqueIdMessage2("配賦基準内容"));
						break;
					default: throw;
				}
				return (BusinessEntityResult<BEAllocationBasis>)methodContext.SetConstraintError(constraintUnique);
			}
			catch (ReferenceConstraintException exp)
			{
				ConstraintReferenceTo constraintReferenceTo = null;
				switch (exp.Constraint)
				{
					case DbConstraints.FK_AllocationBasis_KmkId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationBasis, "勘定科目"));
						break;
					case DbConstraints.FK_AllocationBasis_AllocationCalculatedItemId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationBasis, "実績計算項目"));
						break;
					case DbConstraints.FK_AllocationBasisEntry_BuId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage3(Info, beAllocationBasis, "部門"));
						break;
					default: throw;
				}
				return (BusinessEntityResult<BEAllocationBasis>)methodContext.SetConstraintError(constraintReferenceTo);
			}

			// Unlock runs only after the update succeeds; every constraint-error path above
			// returns before reaching it.
			methodContext.Unlock();
			#endregion

			var bp = CallContextAccessor.GetBPContext();
			bp.SetOpLogSummary("@Code", beAllocationBasis.Code);
			bp.SetOpLogSummary("@Name", beAllocationBasis.Name);
			// Source is cast to the entity type so the detail log can pair its Name with the
			// submitted Name as the before and after values.
			sourceBEAllocationBasis = methodContext.Source as BEAllocationBasis;
			bp.CurrentOpLog.AddDetailValue("部門配賦基準名", sourceBEAllocationBasis.Name, beAllocationBasis.Name);
			return result;
		}
		#endregion

		#region Erase
		/// <summary>配賦基準を削除する。</summary>
		/// <returns>削除結果</returns>
		[MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Erase, "部門配賦基準[@Code @Name]を削除")]
		public BusinessResult Erase(BEAllocationBasis beAllocationBasis)
		{
			var result = new BusinessResult();
			var methodContext = new BCAllocationBasisMethodContext(result) { Target = beAllocationBasis, MethodCode = MethodCode_Erase };
			// Erase returns a plain BusinessResult, so validation and constraint errors need no
			// cast.
			result = methodContext.ValidateEraseConstraints();
			if (result.Status == BusinessStatus.Error) return result;

			#region 関連マスタのロック
			// Referenced masters are locked as a batch before anything else; if that fails, the
			// method returns the result as it stands without deleting.
			if (!methodContext.BatchAllLocksRefMaster())
			{
				return result;
			}
			#endregion
			#region 転記データによる存在チェックロック/削除区分チェック
			// The relation check on posted data runs after the locks are taken and before the
			// delete, and a false return also stops the erase.
			if (!methodContext.ModifyRelationMaster(beAllocationBasis.Id))
			{
				return result;
			}
			#endregion

			// The delete uses the context's Source entity rather than the argument, and Source
			// also supplies the values for the error message.
			var sourceBEAllocationBasis = methodContext.Source as BEAllocationBasis;
			#region 配賦基準
			try
			{
				DAFactory.Instance.CreateDAAllocationBasis().DeleteWrapper(sourceBEAllocationBasis);
			}
			catch (ReferenceConstraintException exp)
			{
				ConstraintReferenceBy constraintReferenceBy = null;
				switch (exp.Constraint)
				{
					// A reference from an allocation pattern blocks the delete and is reported as
					// a referenced-by error with the pattern label and the delete verb.
					case "FK_AllocationPattern_AllocationBasisId":
						constraintReferenceBy = new ConstraintReferenceBy(ConstraintReferenceBy.Codes.RefBy, ErrorMessageConstraint.GetRefByMessage2(Info, sourceBEAllocationBasis, "配賦パターン", "削除"));
						break;
					default: throw;
				}
				return methodContext.SetConstraintError(constraintReferenceBy);
			}
			// The batch locks taken above are released only after the delete succeeds; a failure
			// to release returns before the context's own Unlock.
			if (!methodContext.BatchUnlock())
			{
				return result;
			}
			methodContext.Unlock();
			#endregion

			// The summary uses the argument's Code and Name, not Source's.
			var bp = CallContextAccessor.GetBPContext();
			bp.SetOpLogSummary("@Code", beAllocationBasis.Code);
			bp.SetOpLogSummary("@Name", beAllocationBasis.Name);

			return result;
		}
		#endregion

		#region ChangeCode
		/// <summary>配賦基準のコードを変更する。</summary>
		/// <returns>コード変更結果</returns>
		[TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.ChangeCode, ErrCode = Acc.BusinessComponent.BCAllocationBasis.ErrCode + Acc.BusinessComponent.BCAllocationBasis.MethodCode_ChangeCode + Acc.BusinessComponent.BCAllocationBasis.ExpErrCode)]
		[TORMETO.BaseFramework.OperationLogEntry(TORMETO.BaseFramework.OperationLogType.ChangeCode, "部門配賦基準[@OldCode @OldName]を[@Code]にコード変更")]
		[TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
		public TORMETO.BaseFramework.BusinessEntityResult<BEAllocationBasis> ChangeCode(BEAllocationBasis beAllocationBasis)
		{
			BusinessEntityResult<BEAllocationBasis> result = new BusinessEntityResult<BEAllocationBasis>();
			BCAllocationBasisMethodContext context = new BCAllocationBasisMethodContext(result);
			context.Target = beAllocationBasis;
			context.MethodCode = MethodCode_ChangeCode;
			// The same validate-and-return pattern, written here with explicit assignments instead
			// of an object initializer.
			result = context.ValidateChangeCodeConstraints();
			if (result.Status == TORMETO.BaseFramework.BusinessStatus.Error) { return result; }

			#region 配賦基準
			try
			{
				int index = 0;
				// Only the code-uniqueness constraint is handled here; any other key or reference
				// violation is rethrown.
				result.Target = DAFactory.Instance.CreateDAAllocationBasis().ChangeCode(beAllocationBasis, out index);
			}
			catch (DuplicateKeyConstraintException exp)
			{
				ConstraintUnique constraintUnique = null;
				switch (exp.Constraint)
				{
					case DbConstraints.UK_AllocationBasis_Code:
						constraintUnique = new ConstraintUnique(ConstraintUnique.Codes.UniqueCode, ErrorMessageConstraint.GetUniqueCodeMessage1(Info, beAllocationBasis));
						break;
					default: throw;
				}
				return (BusinessEntityResult<BEAllocationBasis>)context.SetConstraintError(constraintUnique);
			}
			context.Unlock();
			#endregion

			var bp = CallContextAccessor.GetBPContext();
			// The old code and name come from Source and the new code from the argument, matching
			// the @OldCode, @OldName and @Code placeholders in the log template.
			bp.SetOpLogSummary("@OldCode", ((BEAllocationBasis)context.Source).Code);
			bp.SetOpLogSummary("@OldName", ((BEAllocationBasis)context.Source).Name);
			bp.SetOpLogSummary("@Code", beAllocationBasis.Code);
			return result;
		}
		#endregion

		#region Find
		/// <summary>配賦基準を検索する。</summary>
		/// <returns>検索結果</returns>
		[TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = Acc.BusinessComponent.BCAllocationBasis.ErrCode + Acc.BusinessComponent.BCAllocationBasis.MethodCode_Find + Acc.BusinessComponent.BCAllocationBasis.ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
		public TORMETO.BaseFramework.BusinessEntityResult<List<BEAllocationBasis>> Find(BEAllocationBasisCondition beCondition)
		{
			BusinessEntityResult<List<BEAllocationBasis>> result = new BusinessEntityResult<List<BEAllocationBasis>>();
			BCAllocationBasisMethodContext context = new BCAllocationBasisMethodContext(result);
			context.Condition = beCondition;
			context.MethodCode = MethodCode_Find;
			result = context.ValidateFindConstraints();
			if (result.Status == TORMETO.BaseFramework.BusinessStatus.Error) { return result; }

			// The condition is validated first and then passed unchanged to the data-access
			// select.
			var beFindResult = DAFactory.Instance.CreateDAAllocationBasis().SelectWrapper(beCondition);

			// Only positive calculated-item ids are collected, so rows with ids 5, 0 and 7 give
			// [5, 7] for the dictionary lookup below.
			var allocationCalculatedItemIdList = beFindResult
				.Where(entity => entity.AllocationCalculatedItemId > 0)
				.Select(entity => entity.AllocationCalculatedItemId)
				.ToList();

			// Because && binds tighter than ||, each lookup runs only when its cache on the
			// context is still null, and a failed first lookup skips the second.
			if (context.MasterLocks == null && !context.RetrieveMasterLocks()
				|| context.AllocationCalculatedItemDictionary == null && !context.RetrieveAllocationCalculatedItem(allocationCalculatedItemIdList))
			{
				return result;
			}
			// Lock information is applied to the found entities before they become the result
			// target.
			context.CheckMasterLock(beFindResult);

			result.Target = beFindResult;

			return result;
		}
		#endregion

		#region Get
		/// <summary>配賦基準を取得する。</summary>
		/// <returns>取得結果</returns>
		[TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Get, ErrCode = Acc.BusinessComponent.BCAllocationBasis.ErrCode + Acc.BusinessComponent.BCAllocationBasis.MethodCode_Get + Acc.BusinessComponent.BCAllocationBasis.ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.Required)]
		public TORMETO.BaseFramework.BusinessEntityWithLockResult<BEAllocationBasis> Get(int id, bool forUpdate)
		{
			var result = new BusinessEntityWithLockResult<BEAllocationBasis>();
			BCAllocationBasisMethodContext methodContext = new BCAllocationBasisMethodContext(result);
			methodContext.TargetId = id;
			methodContext.MethodCode = MethodCode_Get;
			// forUpdate is passed into validation, which also supplies the Source, ExclusiveRecord
			// and IsRepeatedLock values read below.
			result = methodContext.ValidateGetConstraints(forUpdate);
			if (result.Status == BusinessStatus.Error) return result;

			// The returned entity is the context's Source rather than a separate query made here.
			var beDbAllocationBasis = (BEAllocationBasis)methodContext.Source;

			// Master-lock checking is applied to the single entity, as Find does for its list.
			methodContext.CheckMasterLockHelper(beDbAllocationBasis);
			result.Target = beDbAllocationBasis;
			// The lock details are copied from the context so the caller receives them along with
			// the entity.
			result.ExclusiveRecord = methodContext.ExclusiveRecord;
			result.IsRepeatedLock = methodContext.IsRepeatedLock;
			return result;
		}
		#endregion

		#region GetCount
		/// <summary>配賦基準の件数を取得する。</summary>
		/// <returns>件数を含んだ検索結果</returns>
		[TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = Acc.BusinessComponent.BCAllocationBasis.ErrCode + Acc.BusinessComponent.BCAllocationBasis.MethodCode_GetCount + Acc.BusinessComponent.BCAllocationBasis.ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
		public BusinessIntResult GetCount(BEAllocationBasisCondition beCondition)
		{
			BusinessIntResult result = new BusinessIntResult();
			BCAllocationBasisMethodContext context = new BCAllocationBasisMethodContext(result);
			context.Condition = beCondition;
			context.MethodCode = MethodCode_GetCount;
			result = context.ValidateGetCountConstraints();
			if (result.Status == TORMETO.BaseFramework.BusinessStatus.Error) { return result; }

			// The count comes straight from the data-access layer once the condition passes
			// validation.
			result.BusinessValue = DAFactory.Instance.CreateDAAllocationBasis().SelectCount(beCondition);
			return result;
		}
		#endregion

		#region ModifyEntry_Internal
		/// <summary>配賦基準内容の部門参照を修正する。</summary>
		/// <param name="idList">IDリスト</param>
		/// <param name="denial">表示可否</param>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ModifyEntry + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessResult IBCAllocationBasisInternal.ModifyEntry_Internal(List<int> idList, bool denial)
		{
			var result = new BusinessResult();
			// A null or empty list returns an empty successful result without touching the
			// database.
			if (idList == null || idList.Count == 0) { return result; }

			var daAllocationBasis = DAFactory.Instance.CreateDAAllocationBasis();
			// Both data-access calls take only the first id in the list together with the denial
			// flag, header update first and calculated-item delete second.
			daAllocationBasis.UpdateRefBuAllocationBasisHeader(idList[0], denial);
			daAllocationBasis.DeleteRefBuAllocationCalculatedItem(idList[0], denial);

			return result;
		}
		#endregion

		#region ModifyAllocationBasisToManual_Internal
		/// <summary>使用中の配賦基準項目ID、配賦計算項目IDを手入力へ変更する。</summary>
		/// <param name="entryItemType">内容項目区分</param>
		/// <param name="idList">配賦基準ID</param>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ModifyAllocationBasisToManual + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessResult IBCAllocationBasisInternal.ModifyAllocationBasisToManual_Internal(EntryItemType entryItemType, List<int> idList)
		{
			var result = new BusinessResult();
			// As in ModifyEntry_Internal, null or empty input is a no-op success.
			if (idList == null || idList.Count == 0) { return result; }

			var daAllocationBasis = DAFactory.Instance.CreateDAAllocationBasis();
			// Account and allocation-basis entry types go to one manual-conversion update,
			// department and calculated-item types to the other, each with the whole id list.
			switch (entryItemType)
			{
				case EntryItemType.Kmk:
				case EntryItemType.AllocationBasis:
					daAllocationBasis.UpdateRefAllocationBasisToManual(idList);
					break;
				case EntryItemType.Bu:
				case EntryItemType.AllocationCalculatedItem:
					daAllocationBasis.UpdateRefAllocationCalculatedItemToManual(idList);
					break;
				// Any other entry type throws instead of returning an error result.
				default:
					throw new TormetoException();
			}

			return result;
		}
		#endregion

		#region BatchCreate_Internal
		/// <summary>
		/// 配賦基準一括作成
		/// </summary>
		/// <param name="beAllocationBasisList">配賦基準リスト</param>
		/// <returns>配賦基準リスト</returns>
		[MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEAllocationBasis>> IBCAllocationBasisInternal.BatchCreate_Internal(List<BEAllocationBasis> beAllocationBasisList)
		{
			var result = new BusinessEntityResult<List<BEAllocationBasis>>();
			var context = new BCAllocationBasisMethodContext(result);
			context.MethodCode = MethodCode_BatchCreate;
			context.Targets = beAllocationBasisList;
			// Validation results are kept separate from result, so on error the validation result
			// itself is returned.
			var validateResult = context.ValidateBatchCreateConstraints();
			if (validateResult.Status == BusinessStatus.Error) { return validateResult; }

			try
			{
				// The insert uses context.Targets rather than the parameter, so any change
				// validation makes to Targets is what gets inserted.
				result.Target = DAFactory.Instance.CreateDAAllocationBasis().BatchInsert(context.Targets);
			}
			catch (DuplicateKeyConstraintException exp)
			{
				ConstraintUnique constraintUnique = null;
				switch (exp.Constraint)
				{
					case DbConstraints.UK_AllocationBasis_Code:
						// Batch messages use overloads that take no single entity, since the
						// exception does not say which row in the batch violated the constraint.
						constraintUnique = new ConstraintUnique(ConstraintUnique.Codes.UniqueCode, ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
						break;
					case DbConstraints.UK_AllocationBasisEntry_AllocationBasisId_LineNumber:
						constraintUnique = new ConstraintUnique(ConstraintUnique.Codes.UniqueId, ErrorMessageConstraint.GetUniqueIdMessage2("配賦基準内容"));
						break;
					default: throw;
				}
				return (BusinessEntityResult<List<BEAllocationBasis>>)context.SetConstraintError(constraintUnique);
			}
			catch (ReferenceConstraintException exp)
			{
				ConstraintReferenceTo constraintReferenceTo = null;
				switch (exp.Constraint)
				{
					case DbConstraints.FK_AllocationBasis_KmkId:
						// Reference failures likewise report only the missing master type, not the
						// offending row.
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;
					case DbConstraints.FK_AllocationBasis_AllocationCalculatedItemId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "実績計算項目"));
						break;
					case DbConstraints.FK_AllocationBasisEntry_BuId:
						constraintReferenceTo = new ConstraintReferenceTo(ConstraintReferenceTo.Codes.NotExistRefMaster, ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "部門"));
						break;
					default: throw;
				}
				return (BusinessEntityResult<List<BEAllocationBasis>>)context.SetConstraintError(constraintReferenceTo);
			}

			return result;
		}
		#endregion

		#region ContainsMaster
		/// <summary>指定したマスタを使用しているかを確認する。</summary>
		/// <param name="entryItemType">内容項目区分</param>
		/// <param name="masterId">確認するマスタID</param>
		/// <returns>確認結果</returns>
		[TORMETO.BaseFramework.MethodException(TORMETO.BaseFramework.ExceptionVerbType.Find, ErrCode = Acc.BusinessComponent.BCAllocationBasis.ErrCode + Acc.BusinessComponent.BCAllocationBasis.Method_ContainsMaster + Acc.BusinessComponent.BCAllocationBasis.ExpErrCode)]
		[TORMETO.BaseFramework.TransactionSupport(TORMETO.BaseFramework.TransactionMode.NotSupported)]
		public TORMETO.BaseFramework.BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId)
		{
			var result = new BusinessBoolResult();
			// No validation or context is used; the data-access answer for the entry type and
			// master id is returned directly.
			result.BusinessValue = DAFactory.Instance.CreateDAAllocationBasis().SelectContainsMaster(entryItemType, masterId);
			return result;
		}
		#endregion

		#region ContainsCRKmk_Internal
		/// <summary>
		/// 貸借両建て勘定科目IDが配賦基準Ｍに登録されているかを確認する。
		/// </summary>
		/// <returns>確認結果</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_ContainsCRKmk + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		BusinessBoolResult IBCAllocationBasisInternal.ContainsCRKmk_Internal()
		{
			var result = new BusinessBoolResult();
			// Just like ContainsMaster, a direct data-access query wrapped in a bool result.
			result.BusinessValue = DAFactory.Instance.CreateDAAllocationBasis().SelectContainsCRKmk();
			return result;
		}
		#endregion

		#region UpdateAnnual_Internal
		/// <summary>
		/// 配賦基準を作成・更新する。
		/// </summary>
		/// <param name="beAllocationBasisList">更新対象の配賦基準リスト</param>
		/// <param name="reUpdate">再作成（flse:配賦基準キー重複チェックする。(Modify);true:重複チェックがない。(Modify成功のみ)）</param>
		/// <param name="beKmkList">更新時作成科目リスト</param>
		/// <param name="beAllocationCalculatedItemList">更新時作成配賦計算項目リスト</param>
		/// <param name="beBuList">更新時作成部門リスト</param>
		/// <returns>作成・更新された配賦基準のリスト</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateAnnual + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEAllocationBasis>> IBCAllocationBasisInternal.UpdateAnnual_Internal(List<BEAllocationBasis> beAllocationBasisList, bool reUpdate, List<BEKmk> beKmkList, List<BEAllocationCalculatedItem> beAllocationCalculatedItemList, List<BEBu> beBuList)
		{
			var result = new BusinessEntityResult<List<BEAllocationBasis>>();
			// A dedicated context type holds the targets together with the accounts, calculated
			// items and departments created in the same annual update.
			var methodContext = new BCAllocationBasisUpdateAnnualMethodContext(result);
			methodContext.Targets = beAllocationBasisList;
			methodContext.MethodCode = MethodCode_UpdateAnnual;
			methodContext.CreatedKmkList = beKmkList;
			methodContext.CreatedAllocationCalculatedItemList = beAllocationCalculatedItemList;
			methodContext.CreatedBuList = beBuList;
			#region パラメータ整合性チェック
			// A null collection fails this check, and the method returns the result that
			// CheckConstraint has marked.
			if (methodContext.CheckConstraint(new ExceptionConstraintCollectionNotNull<BEAllocationBasis>()).Status == BusinessStatus.Error)
			{
				return result;
			}
			#endregion

			List<BEAllocationBasis> insertTargets;
			List<BEAllocationBasis> convertedAllocationBasisList = new List<BEAllocationBasis>();

			#region 既存レコード処理
			// When reUpdate is true, existing rows are reloaded, their organisation ids rewritten
			// and only the missing targets inserted; otherwise every target is prepared for
			// insertion.
			if (reUpdate)
			{
				// 照合順序種別の取得
				if (methodContext.RetrieveDatabaseCollationType().Status == BusinessStatus.Error)
				{
					// The collation type must be retrieved before existing rows are compared; a
					// failure stops the update.
					return result;
				}

				// Select is called with a null argument, and the returned list of existing rows
				// feeds both the organisation-id update and the insert-target calculation.
				var existedAllocationBasisList = DAFactory.Instance.CreateDAAllocationBasis().Select(null);

				// 連結組織IDの置き換え
				var bcAllocationBasisInternal = BCFactory.Instance.CreateBCAllocationBasisInternal();
				// The organisation-id update goes through BCFactory rather than a direct call,
				// with the targets the context derives from the existing rows.
				BusinessEntityResult<List<BEAllocationBasis>> updateOrgIdResult = bcAllocationBasisInternal.UpdateOrgID_Internal(methodContext.CreateUpdateOrgIdTargetList(existedAllocationBasisList));
				if (updateOrgIdResult.Status == BusinessStatus.Error)
				{
					// On failure, the inner error code from its ninth character onward and the
					// inner message are copied onto this method's error, and the inner result is
					// kept as InnerResult.
					methodContext.SetConstraintError(updateOrgIdResult.ErrorCode.Substring(8), updateOrgIdResult.ErrorMessage);
					result.InnerResult = updateOrgIdResult;
					return result;
				}

				// 戻す
				convertedAllocationBasisList.AddRange(MargeUpdatedOrgIdResult(existedAllocationBasisList, updateOrgIdResult.Target));

				// 生データテーブルに存在しない分をインサート対象に
				insertTargets = methodContext.CreateReUppdateAnnualTargets(convertedAllocationBasisList);
			}
			else
			{
				// 再作成でない場合、全てをインサート対象にする
				insertTargets = methodContext.CreateUpdateAnnualTargets();
			}
			#endregion

			// The batch insert is likewise called through BCFactory, after the existing-row
			// handling.
			var bcAllocationBasisInsert = BCFactory.Instance.CreateBCAllocationBasisInternal();
			BusinessEntityResult<List<BEAllocationBasis>> insertResult = bcAllocationBasisInsert.BatchCreate_Internal(insertTargets);
			if (insertResult.Status == BusinessStatus.Error)
			{
				// insert失敗
				// 現在更新処理しているテーブルのタイトルとエラーメッセージをセットする。
				methodContext.SetConstraintError(insertResult.ErrorCode.Substring(8), insertResult.ErrorMessage);
				// Insert failures are reported like organisation-id failures, keeping the inner
				// result for the caller.
				result.InnerResult = insertResult;
				return result;
			}

			// 生データテーブルからselectした分とinsertした分をマージ
			convertedAllocationBasisList.AddRange(insertResult.Target);

			// The final list holds the existing rows after organisation-id merging followed by the
			// newly inserted rows; when reUpdate is false, only the inserted rows.
			result.Target = convertedAllocationBasisList;

			return result;
		}
		/// <summary>
		/// Replaces entries of createdList with their updated versions matched by Id; unmatched
		/// originals come first and all updated entries follow.
		/// </summary>
		private List<BEAllocationBasis> MargeUpdatedOrgIdResult(List<BEAllocationBasis> createdList, List<BEAllocationBasis> updatedList)
		{
			// A hash set gives constant-time id lookups; an empty updatedList keeps every original
			// entry.
			var updatedIdHashSet = new HashSet<int>(updatedList.Select(target => target.Id));

			// With createdList ids 1, 2, 3 and updatedList id 2, FindAll keeps 1 and 3, and
			// AddRange appends 2, giving 1, 3, 2.
			var margedList = createdList.FindAll(target => !updatedIdHashSet.Contains(target.Id));
			margedList.AddRange(updatedList);

			return margedList;
		}
		#endregion

		#region UpdateOrgID_Internal
		/// <summary>配賦基準の連結組織IDを更新する。</summary>
		/// <param name="beAllocationBasisList">配賦基準リスト</param>
		/// <returns>配賦基準リスト</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_UpdateOrgID + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEAllocationBasis>> IBCAllocationBasisInternal.UpdateOrgID_Internal(List<BEAllocationBasis> beAllocationBasisList)
		{
			// Target starts as an empty list, so a null or empty input still returns a non-null
			// list that MargeUpdatedOrgIdResult can iterate.
			var result = new BusinessEntityResult<List<BEAllocationBasis>>() { Target = new List<BEAllocationBasis>() };
			if (beAllocationBasisList == null || beAllocationBasisList.Count == 0)
			{
				return result;
			}

			// All rows are updated in one batch call, and the rows it returns replace the empty
			// target.
			result.Target = DAFactory.Instance.CreateDAAllocationBasis().BatchUpdateOrgId(beAllocationBasisList);

			return result;
		}
		#endregion

	}
}
