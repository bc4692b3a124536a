/*
 * Reads and changes financing patterns, which are a header with its layouts and edit entries. Each
 * public method builds a BCFinancingPatternMethodContext, adds constraint objects, runs
 * CheckConstraints and returns early on an error status before touching data access. The
 * constraints share state through that context: the header spec sets TargetId, the existence
 * checks load Source, and the edit and layout checks load FinancingEditList and
 * FinancingLayoutList. Later constraints and ModifyCore read these, so the order in which
 * constraints are added matters. Modify writes edit rows, renumbers sibling rows, and then
 * rewrites the header.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;
using System.Diagnostics;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// The class-level attributes receive Info and ErrCode, so failures from any method here are
	/// tagged with this component's name and code prefix.
	/// </summary>
	[
		ExceptionContextAttribute(BCFinancingPattern.Info, BCFinancingPattern.ErrCode, ServerLayerType.BusinessComponent),
		LoggingContextAttribute,
		SessionContextAttribute(SessionMode.Required),
		OperationLogContextAttribute
	]
	public class BCFinancingPattern : ContextBoundObject
		, IBCFinancingPatternInternal, IBCFinancingPattern
	{
		
		#region 定数定義

		internal const string Info = "資金繰実績パターン";
		internal const string ErrCode = "BCFNP";
		/// <summary>
		/// Each method error code is its method code followed by this suffix; for example,
		/// MethodCode_Modify + ExpErrCode gives "BCFNP020900".
		/// </summary>
		internal const string ExpErrCode = "900";
		/// <summary>
		/// Key passed to the sync process Lock in Modify before the constraints run.
		/// </summary>
		private const string LockKey = "Financing";
		const string MethodCode_Modify = "BCFNP020";
		const string MethodCode_Find = "BCFNP050";
		const string MethodCode_Get = "BCFNP060";
		const string MethodCode_GetHeader = "BCFNP062";
		const string MethodCode_GetCount = "BCFNP070";
		const string MethodCode_FindLayout = "BCFNP904";
		const string MethodCode_FindEdit_Internal = "BCFNP905";

		#region サービス仕様書制約

		internal static class DbConstraints
		{
			public const string UK_FinancingPattern_Name = "UK_FinancingHeader_Name";
		}

		#endregion

		#endregion

		#region public Methods
		/// <summary>
		/// Modify only accepts Insert, Modify or Delete. It validates the header and edit, checks
		/// that the caller holds the pattern lock, and checks that the header exists and is
		/// unchanged. ModifyCore then applies the change and stores the header and changed edits in
		/// result.Target.
		/// </summary>
		[
			MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode),
			TransactionSupportAttribute(TransactionMode.Supported),
			OperationLogEntryAttribute(OperationLogType.Modify, "[@Name]の編集情報を修正")
		]
		public BusinessEntityResult<BEFinancingPattern> Modify(OperationType operationType, BEFinancingHeader beCfHeader, BEFinancingEdit beCfEdit)
		{
			switch (operationType)
			{
				case OperationType.Insert:
				case OperationType.Modify:
				case OperationType.Delete:
					break;
				default:
					throw new TormetoArgumentException("operationType に不正な値が渡されました。");
			}

			// Target starts as an empty pattern so that ModifyCore can fill Header and Edit on it.
			BusinessEntityResult<BEFinancingPattern> result = new BusinessEntityResult<BEFinancingPattern>() { Target = new BEFinancingPattern() };

			#region パラメータチェック

			BCFinancingPatternMethodContext methodContext = new BCFinancingPatternMethodContext(result);
			methodContext.Target = beCfEdit;
			methodContext.MethodCode = MethodCode_Modify;

			// Checks the edit passed as Target. The header is checked by its own constraints.
			methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage("資金繰実績編集情報")));
			methodContext.Constraints.Add(new ExceptionConstraintFinancingHeaderNotNull(beCfHeader));
			methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(beCfEdit, "資金繰実績編集情報"));
			// Must come after the header not-null check: it reads the header's Id into TargetId
			// and would fail on a null header. Every later constraint that uses TargetId depends
			// on it.
			methodContext.Constraints.Add(new ExceptionConstraintFinancingHeaderSpec(beCfHeader));
			// Checks the lock on the TargetId just set by the header spec constraint.
			methodContext.Constraints.Add(new ExceptionConstraintFinancingPatternLocked());
			methodContext.Constraints.Add(new ConstraintExistForFinancing(beCfHeader));
			// Compares the caller's header update time with the stored Source loaded by the
			// existence check just before it.
			methodContext.Constraints.Add(new ConstraintUpdateForFinancing(beCfHeader));
			// Only Modify and Delete refer to an existing edit by Id. This check also loads
			// FinancingEditList, which ModifyCore uses to find the entry to delete.
			if (operationType == OperationType.Modify || operationType == OperationType.Delete)
			{
				methodContext.Constraints.Add(new ExceptionConstraintFinancingEditExist());
			}
			// Loads FinancingLayoutList. ModifyCore looks up the parent layout there and needs
			// this check to have passed.
			methodContext.Constraints.Add(new ExceptionConstraintFinancingLayoutIDExist());
			if (operationType == OperationType.Insert)
			{
				// Inserting is the only case where a second Name entry on the same layout is
				// rejected.
				methodContext.Constraints.Add(new ExceptionConstraintDuplicativeEditItemForFinancing());
			}
			if (operationType == OperationType.Modify)
			{
				// Applies only to Modify, because that is the only case where a stored edit is
				// compared with the incoming one.
				methodContext.Constraints.Add(new ExceptionConstraintNotChangeEditItemTypeForFinancing());
			}
			methodContext.Constraints.Add(new ExceptionConstraintNotChangeEditItemTypeNameForFinancing());
			methodContext.Constraints.Add(new ExceptionConstraintUndesignatedNameForFinancing());

			// データベースのロック
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock(BCFinancingPattern.LockKey);

			// The Lock above is taken before this call, so all the checks and the writes after
			// them run while the lock is held.
			result = (BusinessEntityResult<BEFinancingPattern>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			// The database collation is read so that ModifyCore compares insert position codes the
			// same way the database does.
			DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

			#endregion

			BEFinancingHeader beFinancingHeader = this.ModifyCore(operationType, beCfHeader, beCfEdit, result, methodContext, collationType);

			// Fills the @Name placeholder in the operation log text using the header returned by
			// ModifyCore, which is the rewritten header when anything changed.
			CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", beFinancingHeader.Name);

			return result;
		}

		/// <summary>
		/// Applies one insert, update or delete to the edit rows. Layout-type entries keep a
		/// running OrderNumber within the same layout and insert position, so inserts and deletes
		/// renumber their siblings. isUpdated records whether any row was written, so the header is
		/// rewritten only in that case.
		/// </summary>
		private BEFinancingHeader ModifyCore(OperationType operationType, BEFinancingHeader beCfHeader, BEFinancingEdit beCfEdit,
			BusinessEntityResult<BEFinancingPattern> result, BCFinancingPatternMethodContext methodContext, DatabaseCollationType collationType)
		{

			bool isUpdated = false;
			int affectedCount = 0;
			List<BEFinancingEdit> modifiedEditItemList = new List<BEFinancingEdit>();
			BEFinancingEdit modifiedEdit = null;
			int maxOrderNumber = 0;

			List<BEFinancingEdit> financingEditList = methodContext.FinancingEditList;

			// Falls back to querying every edit of the header, ordered by layout and order number,
			// when the list from the constraints is missing or has no row for this layout.
			if (financingEditList == null || !financingEditList.Exists(edit => edit.FinancingLayoutId == beCfEdit.FinancingLayoutId))
			{
				BEFinancingLayoutAndEditCondition beCondition = new BEFinancingLayoutAndEditCondition();
				beCondition.FinancingHeaderId = beCfHeader.Id;
				beCondition.FinancingHeaderIdOperator = WhereQueryOperator.Equal;
				beCondition.OrderBy = BEFinancingLayoutAndEditCondition.OrderByType.LayoutIdAndOrder;

				financingEditList = BCFactory.Instance.CreateBCFinancingPatternInternal().FindEdit_Internal(beCondition).Target;
			}
			// The siblings are the entries with the same layout and an equal insert position code
			// under the database collation. They are the only rows that get renumbered.
			List<BEFinancingEdit> editItems = financingEditList.FindAll(edit => edit.FinancingLayoutId == beCfEdit.FinancingLayoutId &&
				StringTool.Compare(edit.InsertPositionCode, beCfEdit.InsertPositionCode, collationType) == 0);

			BEFinancingLayout beParentLayout = methodContext.FinancingLayoutList.Find(layout => layout.Id == beCfEdit.FinancingLayoutId);
			// The entity written to the database is rebuilt from the parent layout, so its layout
			// and header Ids come from the stored layout, not from the caller.
			BEFinancingEdit beFnEdit = this.ConvertFnEditItemToFnEdit(beCfEdit, beParentLayout);


			if (operationType == OperationType.Insert)
			{
				if (beFnEdit.EditItemType == CfEditItemType.Name)                                          // 区分が「名称変更」の場合
				{
					// A zero Id makes the data access layer insert a new row instead of reusing
					// the caller's Id.
					beFnEdit.Id = 0;                                                                          // マスターの Id をクリア
					modifiedEdit = DAFactory.Instance.CreateDAFinancingPattern().InsertEdit(beFnEdit); // １件登録
					modifiedEditItemList.Add(modifiedEdit);
					isUpdated = true;
				}
				else if (beFnEdit.EditItemType == CfEditItemType.Layout)                                   // 区分が「レイアウト挿入」の場合
				{
					// For an order number above zero, siblings at or after that number move up by
					// one. Example: siblings 1, 2, 3 and a request for 2 give 1, 3, 4, and the new
					// entry takes 2.
					if (beCfEdit.OrderNumber > 0)
					{
						// 順番指定ありの場合のみ、後の順番番号をインクリメント
						editItems.ForEach(updateTarget =>
						{
							if (updateTarget.OrderNumber < beCfEdit.OrderNumber)
							{
								return;
							}
							updateTarget.OrderNumber++;
							modifiedEdit = DAFactory.Instance.CreateDAFinancingPattern().UpdateEdit(updateTarget, ref affectedCount);
							modifiedEditItemList.Add(modifiedEdit);
						});

						beFnEdit.OrderNumber = beCfEdit.OrderNumber;
					}
					else
					{
						// With no requested order, the entry goes after the highest sibling:
						// siblings 1, 2, 5 give 6. With no siblings it keeps the 1 set during
						// conversion.
						if (editItems.Count != 0)
						{
							editItems.ForEach(edit => maxOrderNumber = maxOrderNumber > edit.OrderNumber ? maxOrderNumber : edit.OrderNumber);
							beFnEdit.OrderNumber = maxOrderNumber + 1;
						}
					}

					modifiedEdit = DAFactory.Instance.CreateDAFinancingPattern().InsertEdit(beFnEdit);   // １件登録
					// The inserted entry is placed first in the returned list, ahead of the
					// renumbered siblings.
					modifiedEditItemList.Insert(0, modifiedEdit);
					isUpdated = true;
				}
			}

			if (operationType == OperationType.Modify)
			{
				// Writes the converted entity. The conversion resets OrderNumber, and keeps
				// ItemName and InsertPositionCode only as its switch allows.
				modifiedEdit = DAFactory.Instance.CreateDAFinancingPattern().UpdateEdit(beFnEdit, ref affectedCount);    // 更新
				modifiedEditItemList.Add(modifiedEdit);
				isUpdated = true;
			}

			if (operationType == OperationType.Delete)
			{
				// The stored row is taken from the edit list that the edit existence constraint
				// loaded for Delete. That constraint ensures an entry with this Id was found.
				BEFinancingEdit deleteEdit = methodContext.FinancingEditList.Find(target => target.Id == beCfEdit.Id);
				if (deleteEdit.EditItemType == CfEditItemType.Name)
				{
					affectedCount = DAFactory.Instance.CreateDAFinancingPattern().DeleteEdit(deleteEdit);
					isUpdated = true;
				}
				else if (deleteEdit.EditItemType == CfEditItemType.Layout)
				{
					// Closes the gap left by the deleted row. Example: siblings 1, 2, 3 and
					// deleting 2 removes it and turns 3 into 2. Siblings before the deleted order
					// number are not touched.
					editItems.ForEach(updateTarget =>
					{
						if (updateTarget.OrderNumber < deleteEdit.OrderNumber)
						{
							return;
						}
						if (updateTarget.Id == deleteEdit.Id)
						{
							affectedCount = DAFactory.Instance.CreateDAFinancingPattern().DeleteEdit(updateTarget);
							isUpdated = true;
						}
						else
						{
							updateTarget.OrderNumber--;
							modifiedEdit = DAFactory.Instance.CreateDAFinancingPattern().UpdateEdit(updateTarget, ref affectedCount);
							modifiedEditItemList.Add(modifiedEdit);
							isUpdated = true;
						}
					});
				}
			}

			// Source is the stored header loaded by the existence and update-time constraints. It
			// is returned unchanged when nothing was written.
			BEFinancingHeader beCfHeaderTmp = (BEFinancingHeader)methodContext.Source;
			if (isUpdated)
			{
				beCfHeaderTmp = UpdateHeader(beCfHeader, beCfHeaderTmp);

			}

			result.Target.Header = beCfHeaderTmp;
			result.Target.Edit = modifiedEditItemList;
			// Base is left empty. Only the header and the changed edits are returned.
			result.Target.Base = null;

			return beCfHeaderTmp;
		}

		/// <summary>
		/// Writes the caller's header and returns the header from the data access layer. The
		/// incoming second argument is replaced, and the affected count is discarded.
		/// </summary>
		private static BEFinancingHeader UpdateHeader(BEFinancingHeader beCfHeader, BEFinancingHeader beHeader)
		{
			int affectedCount;
			beHeader = DAFactory.Instance.CreateDAFinancingPattern().UpdateHeader(beCfHeader, out affectedCount);
			return beHeader;
		}

		private BEFinancingEdit ConvertFnEditItemToFnEdit(BEFinancingEdit editItem, BEFinancingLayout parentLayout)
		{
			// The insert position is kept only for layouts whose display type is InsertItem. For
			// any other layout it stays empty.
			bool isInsertItem = parentLayout.DisplayItemType == FundsDisplayItemType.InsertItem;

			// 新規登録用パラメータを作成
			BEFinancingEdit convertEdit = new BEFinancingEdit
			{
				FinancingLayoutId = parentLayout.Id,
				FinancingHeaderId = parentLayout.FinancingHeaderId,
				Id = editItem.Id,
				EditItemType = editItem.EditItemType,
				ItemName = string.Empty,
				OrderNumber = 0,
				InsertPositionCode = string.Empty
			};
			// Layout entries get OrderNumber 1 and their name, and Name entries get only their
			// name. Any other edit type leaves ItemName empty and OrderNumber 0.
			switch (editItem.EditItemType)
			{
				case CfEditItemType.Layout:        // レイアウト挿入
					convertEdit.OrderNumber = 1;
					convertEdit.ItemName = editItem.ItemName;
					if (isInsertItem)
					{
						convertEdit.InsertPositionCode = editItem.InsertPositionCode;
					}
					break;
				case CfEditItemType.Name:          // 名称変更
					convertEdit.ItemName = editItem.ItemName;
					break;
			}
			return convertEdit;
		}

		

		/// <summary>
		/// Checks the condition's spec, then returns the headers selected by the data access layer.
		/// </summary>
		[
			MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode),
			TransactionSupportAttribute(TransactionMode.Required)
		]
		public BusinessEntityResult<List<BEFinancingHeader>> Find(BEFinancingPatternCondition beCondition)
		{
			#region パラメータチェック

			BusinessEntityResult<List<BEFinancingHeader>> result = new BusinessEntityResult<List<BEFinancingHeader>>();

			BCMethodContext methodContext = new BCFinancingPatternMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_Find;

			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			result = (BusinessEntityResult<List<BEFinancingHeader>>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			result.Target = DAFactory.Instance.CreateDAFinancingPattern().SelectHeader(beCondition);

			return result;
		}

		/// <summary>
		/// Loads one header, optionally under an exclusive lock. It then gathers the header's
		/// layouts and edits and all financing items, and lets FinancingCalculator build the
		/// pattern into result.
		/// </summary>
		[
			MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode),
			TransactionSupportAttribute(TransactionMode.Supported)
		]
		public BusinessEntityWithLockResult<BEFinancingPattern> Get(int headerId, bool forUpdate)
		{
			#region パラメータチェック

			BusinessEntityWithLockResult<BEFinancingPattern> result = new BusinessEntityWithLockResult<BEFinancingPattern>();

			BCFinancingPatternMethodContext methodContext = new BCFinancingPatternMethodContext(result);
			methodContext.TargetId = headerId;
			methodContext.MethodCode = MethodCode_Get;

			if (forUpdate)
			{
				// Only an update read starts the lock. Its exclusive record is copied into the
				// result at the end.
				methodContext.Constraints.Add(new ConstraintBeginLock());
			}
			methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(methodContext.MasterName)));

			result = (BusinessEntityWithLockResult<BEFinancingPattern>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			BEFinancingHeader headerTmp = (BEFinancingHeader)methodContext.Source;

			BEFinancingLayoutAndEditCondition beCondition = new BEFinancingLayoutAndEditCondition();
			beCondition.FinancingHeaderId = headerTmp.Id;

			BCFinancingPattern bcFinancingPattern = new BCFinancingPattern();
			// FindLayout runs its own condition spec check before selecting layouts.
			BusinessEntityResult<List<BEFinancingLayout>> layoutResult = bcFinancingPattern.FindLayout(beCondition);
			BusinessEntityResult<List<BEFinancingEdit>> editResult = BCFactory.Instance.CreateBCFinancingPatternInternal().FindEdit_Internal(beCondition);
			// A null condition is passed so that every financing item is available to the
			// calculator.
			BusinessEntityResult<List<BEFinancingItem>> itemResult = BCFactory.Instance.CreateBCFinancingItem().Find(null);

			BEFinancingCalcCondition beCalcCondition = new BEFinancingCalcCondition()
			{
				Header = headerTmp,
				LayoutList = layoutResult.Target,
				EditList = editResult.Target,
				ItemList = itemResult.Target
			};
			// MargeWithEdit is set to false for this read before the pattern is calculated.
			beCalcCondition.MargeWithEdit = false;

			FinancingCalculator.ExecuteFnPattern(result, beCalcCondition);

			result.ExclusiveRecord = methodContext.ExclusiveRecord;

			return result;
		}

		[
			MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = MethodCode_GetHeader + ExpErrCode),
			TransactionSupportAttribute(TransactionMode.Supported)
		]
		public BusinessEntityWithLockResult<BEFinancingHeader> GetHeader(int headerId, bool forUpdate)
		{
			#region パラメータチェック

			BusinessEntityWithLockResult<BEFinancingHeader> result = new BusinessEntityWithLockResult<BEFinancingHeader>();

			BCFinancingPatternMethodContext methodContext = new BCFinancingPatternMethodContext(result);
			methodContext.TargetId = headerId;
			methodContext.MethodCode = MethodCode_GetHeader;

			if (forUpdate)
			{
				methodContext.Constraints.Add(new ConstraintBeginLock());
			}
			// The message arguments, including the cast of Source, are evaluated when this
			// constraint is created, which is before CheckConstraints runs.
			methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage2(methodContext.MasterName, (IMasterName)(BEFinancingHeader)methodContext.Source)));

			result = (BusinessEntityWithLockResult<BEFinancingHeader>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			result.Target = (BEFinancingHeader)methodContext.Source;

			result.ExclusiveRecord = methodContext.ExclusiveRecord;

			return result;
		}

		[
			MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_GetCount + ExpErrCode),
			TransactionSupportAttribute(TransactionMode.Required)
		]
		public BusinessIntResult GetCount(BEFinancingPatternCondition beCondition)
		{
			#region パラメータチェック

			BusinessIntResult result = new BusinessIntResult();

			BCMethodContext methodContext = new BCFinancingPatternMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_GetCount;

			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			result = (BusinessIntResult)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			result.BusinessValue = DAFactory.Instance.CreateDAFinancingPattern().SelectCount(beCondition);

			return result;
		}


		[
			MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindLayout + ExpErrCode),
			TransactionSupportAttribute(TransactionMode.Required)
		]
		public BusinessEntityResult<List<BEFinancingLayout>> FindLayout(BEFinancingLayoutAndEditCondition beCondition)
		{
			#region パラメータチェック

			BusinessEntityResult<List<BEFinancingLayout>> result = new BusinessEntityResult<List<BEFinancingLayout>>();

			BCMethodContext methodContext = new BCFinancingPatternMethodContext(result);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_FindLayout;

			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			result = (BusinessEntityResult<List<BEFinancingLayout>>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			result.Target = DAFactory.Instance.CreateDAFinancingPattern().SelectLayout(beCondition);

			return result;
		}

		#endregion

		#region IBCFinancingPatternInternal 実装

		[
			MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindEdit_Internal + ExpErrCode),
			TransactionSupportAttribute(TransactionMode.Required)
		]
		BusinessEntityResult<List<BEFinancingEdit>> IBCFinancingPatternInternal.FindEdit_Internal(BEFinancingLayoutAndEditCondition beCondition)
		{
			return new BusinessEntityResult<List<BEFinancingEdit>>()
			{
				Target = DAFactory.Instance.CreateDAFinancingPattern().SelectEdit(beCondition)
			};
		}
		#endregion


		#region 制約チェッククラス
		/// <summary>
		/// 資金繰実績ヘッダーのNullチェック制約チェック
		/// </summary>
		private sealed class ExceptionConstraintFinancingHeaderNotNull : IBusinessConstraint
		{
			/// <summary>
			/// Held from construction so that the check can test the header argument, which is not
			/// the context's Target.
			/// </summary>
			BEFinancingHeader m_BEFinancingHeader;
			string m_ErrorMessage = ErrorMessageException.GetNotNullMessage("資金繰実績ヘッダー");

			public ExceptionConstraintFinancingHeaderNotNull(BEFinancingHeader beFinancingHeader)
			{
				m_BEFinancingHeader = beFinancingHeader;
			}

			public void Check(BCMethodContext methodContext)
			{
				if (m_BEFinancingHeader == null)
				{
					// Throws rather than recording a constraint error, so a missing header ends
					// the call as an exception.
					throw new TormetoBCException(m_ErrorMessage);
				}
			}
		}

		/// <summary>
		/// 資金繰実績ヘッダー仕様制約
		/// </summary>
		/// <remarks>
		/// メソッドコンテキストの TargetId に ターゲットを代入する
		/// </remarks>
		private sealed class ExceptionConstraintFinancingHeaderSpec : IBusinessConstraint
		{
			BEFinancingHeader m_BEFinancingHeader;
			string m_ErrorMessage = ErrorMessageException.GetSpecMessage("資金繰実績ヘッダー");

			public ExceptionConstraintFinancingHeaderSpec(BEFinancingHeader beFinancingHeader)
			{
				m_BEFinancingHeader = beFinancingHeader;
			}

			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				BCFinancingPatternMethodContext context = methodContext as BCFinancingPatternMethodContext;

				if (m_BEFinancingHeader != null && !m_BEFinancingHeader.Validate())
				{
					// The header's own invalid-field messages are appended after a blank line.
					throw new TormetoBCException(m_ErrorMessage + Environment.NewLine + Environment.NewLine + m_BEFinancingHeader.GetInvalidMessage());
				}

				context.TargetId = m_BEFinancingHeader.Id;
			}
		}

		/// <summary>
		/// 資金繰実績ロック制約
		/// </summary>
		private sealed class ExceptionConstraintFinancingPatternLocked : IBusinessConstraint
		{
			string m_ErrorMessage = ErrorMessageException.GetNotLocked;

			public void Check(BCMethodContext methodContext)
			{
				// The context's TargetId must already be set, which the header spec constraint
				// does first in Modify.
				if (this.CheckCore("FinancingPattern", methodContext.TargetId) == false)
				{
					throw new TormetoBCException(m_ErrorMessage);
				}
			}
			private bool CheckCore(string lockName, int id)
			{
				BEExclusiveRecord beExclusiveRecord = new BEExclusiveRecord();
				beExclusiveRecord.Name = lockName;
				beExclusiveRecord.TargetId = id;

				BusinessBoolResult result;
				// The check passes only when this caller already holds the lock record for the
				// given name and id.
				result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(beExclusiveRecord, true);

				bool returnValue = false;
				// A call that does not complete counts as not locked, so the constraint throws.
				if (result.Status == BusinessStatus.Completed)
				{
					returnValue = result.BusinessValue;
				}

				return returnValue;
			}


		}

		/// <summary>
		/// 資金繰実績ヘッダー存在制約
		/// </summary>
		/// <remarks>
		/// メソッドコンテキストの TargetId に ターゲットを代入する
		/// </remarks>
		private sealed class ConstraintExistForFinancing : IBusinessConstraint
		{
			private BEFinancingHeader m_BEFcHeader;

			public ConstraintExistForFinancing(BEFinancingHeader befcHeader)
			{
				m_BEFcHeader = befcHeader;
			}

			public void Check(BCMethodContext methodContext)
			{
				BCFinancingPatternMethodContext context = methodContext as BCFinancingPatternMethodContext;

				// Retrieve is given the TargetId set by the header spec constraint.
				if (context.Retrieve(context.TargetId, false))
				{
					return;
				}

				// Records error code 003 on the context instead of throwing, and names the
				// caller's header in the message.
				context.SetConstraintError("003", ErrorMessageConstraint.GetNotExistMessage2(BCFinancingPattern.Info, m_BEFcHeader.Name));
			}
		}

		/// <summary>
		/// 資金繰実績更新日付時間制約
		/// </summary>
		/// <remarks>
		/// メソッドコンテキストの Source に 比較元エンティティ、TargetId に ターゲットと比較先の Id を代入する
		/// </remarks>
		private sealed class ConstraintUpdateForFinancing : IBusinessConstraint
		{
			private BEFinancingHeader m_BETbHeader;

			internal ConstraintUpdateForFinancing(BEFinancingHeader beTbHeader)
			{
				m_BETbHeader = beTbHeader;
			}

			public void Check(BCMethodContext methodContext)
			{
				BCFinancingPatternMethodContext context = methodContext as BCFinancingPatternMethodContext;

				// When Source is still empty and cannot be loaded, this returns without error and
				// leaves the missing record to the existence constraint.
				if (context.Source == null && !context.Retrieve(context.TargetId, true))
				{
					return;
				}

				IEntityUpdateTime targetEntity = m_BETbHeader;
				IEntityUpdateTime sourceEntity = context.Source as IEntityUpdateTime;
				if (targetEntity == null || sourceEntity == null)
				{
					throw new TormetoBCException("DateTime型の更新日付時間を持たない業務エンティティに対して呼び出されました。", EventLogEntryType.Error);
				}

				TimeSpan i = targetEntity.UpdateTime - sourceEntity.UpdateTime;
				// Update times that differ by up to 50 ms count as the same. For example, a 40 ms
				// difference passes and a 60 ms difference records error 004.
				if (50 < Math.Abs(i.TotalMilliseconds))
				{
					context.SetConstraintError("004", ErrorMessageConstraint.GetUpdateMessage2(BCFinancingPattern.Info, m_BETbHeader.Name));
				}
			}
		}

		/// <summary>
		/// 資金繰実績編集情報存在制約
		/// </summary>
		private sealed class ExceptionConstraintFinancingEditExist : IBusinessConstraint
		{
			private string m_ErrorMessage = "指定した資金繰実績編集情報は存在しません。";

			void IBusinessConstraint.Check(BCMethodContext methodContext)
			{
				BCFinancingPatternMethodContext context = methodContext as BCFinancingPatternMethodContext;
				if (context == null)
				{
					return;
				}

				BEFinancingEdit beCfEdit = context.Target as BEFinancingEdit;
				// Loads FinancingEditList into the context. ModifyCore later uses that list to
				// find the row to delete.
				context.RetrieveEditList();

				if (!context.FinancingEditList.Exists(edit => edit.Id == beCfEdit.Id))
				{
					throw new TormetoBCException(m_ErrorMessage);
				}
			}
		}

		/// <summary>
		/// 資金繰実績レイアウトID存在制約
		/// </summary>
		private sealed class ExceptionConstraintFinancingLayoutIDExist : IBusinessConstraint
		{
			private string m_ErrorMessage = "指定した資金繰実績レイアウトIDに誤りがあります。";

			public void Check(BCMethodContext methodContext)
			{
				BCFinancingPatternMethodContext context = methodContext as BCFinancingPatternMethodContext;
				if (context == null)
				{
					return;
				}

				BEFinancingEdit beCfEdit = context.Target as BEFinancingEdit;
				context.RetrieveLayoutList();

				// The layout must exist and belong to the header in TargetId, so a layout Id from
				// another pattern is rejected.
				if (!context.FinancingLayoutList.Exists(layout => layout.FinancingHeaderId == context.TargetId && layout.Id == beCfEdit.FinancingLayoutId))
				{
					throw new TormetoBCException(m_ErrorMessage);
				}
			}
		}

		/// <summary>
		/// 既に登録されている編集情報重複制約
		/// </summary>
		private sealed class ExceptionConstraintDuplicativeEditItemForFinancing : IBusinessConstraint
		{
			private string m_ErrorMessage = "指定した資金繰実績編集情報は既に登録されています。";

			public void Check(BCMethodContext methodContext)
			{
				var context = methodContext as BCFinancingPatternMethodContext;
				if (context == null)
				{
					return;
				}

				var beCfEdit = context.Target as BEFinancingEdit;
				// The edit list is loaded before the type test, so it is available to later steps
				// even for Layout entries.
				context.RetrieveEditList();
				if (beCfEdit.EditItemType != CfEditItemType.Name)
				{
					return;
				}
				// A layout may hold at most one Name entry. Example: if layout 7 already has a
				// Name entry, inserting another for layout 7 throws.
				if (!context.FinancingEditList.Exists(item => item.FinancingLayoutId == beCfEdit.FinancingLayoutId && item.EditItemType == beCfEdit.EditItemType))
				{
					return;
				}

				throw new TormetoBCException(m_ErrorMessage);
			}
		}

		/// <summary>
		/// 編集情報の編集区分変更不可能制約
		/// </summary>
		private sealed class ExceptionConstraintNotChangeEditItemTypeForFinancing : IBusinessConstraint
		{
			private string m_ErrorMessage = "資金繰実績編集情報の編集区分は変更できません。";

			public void Check(BCMethodContext methodContext)
			{
				var context = methodContext as BCFinancingPatternMethodContext;
				if (context == null)
				{
					return;
				}

				var beCfEdit = context.Target as BEFinancingEdit;
				context.RetrieveEditList();
				// The edit existence constraint runs earlier for Modify, so the stored entry with
				// this Id is expected to be found.
				var beCfEditTmp = context.FinancingEditList.Find(edit => edit.Id == beCfEdit.Id);
				if (beCfEdit.EditItemType != beCfEditTmp.EditItemType)
				{
					throw new TormetoBCException(m_ErrorMessage);
				}
			}
		}

		/// <summary>
		/// 資金繰実績編集情報編集区分名称変更不可能制約
		/// </summary>
		private sealed class ExceptionConstraintNotChangeEditItemTypeNameForFinancing : IBusinessConstraint
		{
			private string m_ErrorMessage =
				"指定した資金繰実績レイアウトの出力区分に [{0}] が設定されています。" + System.Environment.NewLine +
				"資金繰実績編集情報の編集区分に [名称変更] を指定できません。";

			public void Check(BCMethodContext methodContext)
			{
				var context = methodContext as BCFinancingPatternMethodContext;
				if (context == null)
				{
					return;
				}

				var beCfEdit = context.Target as BEFinancingEdit;
				context.RetrieveLayoutList();
				if (beCfEdit.EditItemType != CfEditItemType.Name)
				{
					return;
				}
				var beLayout = context.FinancingLayoutList.
					Find(layout =>
						{
							return layout.Id == beCfEdit.FinancingLayoutId;
						}
					);
				// Name entries are allowed only on layouts whose display type is Cash, Total or
				// Itemize. Any other type is put into the message.
				if (beLayout.DisplayItemType == FundsDisplayItemType.Cash || beLayout.DisplayItemType == FundsDisplayItemType.Total || beLayout.DisplayItemType == FundsDisplayItemType.Itemize)
				{
					return;
				}
				throw new TormetoBCException(string.Format(m_ErrorMessage, beLayout.DisplayItemType));
			}
		}

		/// <summary>
		/// 資金繰実績編集情報編集区分名称変更項目名未指定制約
		/// </summary>
		private sealed class ExceptionConstraintUndesignatedNameForFinancing : IBusinessConstraint
		{
			private string m_ErrorMessage =
				"資金繰実績編集情報の編集区分に [名称変更] が設定されています。" + System.Environment.NewLine +
				"項目名を指定してください。";

			public void Check(BCMethodContext methodContext)
			{
				var context = methodContext as BCFinancingPatternMethodContext;
				if (context == null)
				{
					return;
				}

				var beCfEdit = context.Target as BEFinancingEdit;
				if (beCfEdit.EditItemType != CfEditItemType.Name)
				{
					return;
				}
				// A Name entry passes only with a non-empty ItemName. Null and empty both throw.
				if (!string.IsNullOrEmpty(beCfEdit.ItemName))
				{
					return;
				}

				throw new TormetoBCException(m_ErrorMessage);
			}
		}

		#endregion
	}
}
