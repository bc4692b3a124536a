/*
 * Handles saving and reading the HnReceiveMatching settings. Modify stores the create and modify
 * lists on a BCHnReceiveMatchingMethodContext and runs the nested constraint classes against it.
 * It then batch-inserts and batch-updates through the data-access object. Named unique-key and
 * foreign-key violations become constraint errors with codes; other violations are rethrown. Get
 * can begin locks, reads the rows and attaches master-lock state, while the internal members clear
 * references to account or sub-account ids, delegate the tax-class update, or report whether an id
 * is still referenced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Master.HnReceiveMatching;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// ほのぼのNEXT受入設定ビジネスロジック
	/// </summary>
	[ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public class BCHnReceiveMatching : ContextBoundObject, IBCHnReceiveMatchingInternal, IBCHnReceiveMatching
	{
		#region フィールド

		/// <summary>
		/// Used both as the ExceptionContext info and as the subject of every user-facing error
		/// message built in this class.
		/// </summary>
		internal const string Info = "ほのぼのNEXT受入設定";
		internal const string ErrCode = "BCHRM";
		/// <summary>
		/// Each MethodException code is ErrCode + method code + ExpErrCode concatenated, e.g.
		/// Modify gets "BCHRM" + "BCHRM020" + "900" = "BCHRMBCHRM020900".
		/// </summary>
		internal const string ExpErrCode = "900";
		//メソッドコード
		private const string MethodCode_Modify = "BCHRM020";
		private const string MethodCode_Get = "BCHRM060";
		private const string MethodCode_ModifyEntry = "BCHRM510";
		private const string MethodCode_ContainsMaster = "BCHRM914";
		private const string MethodCode_Update8PercentTaxClass = "BCHRM676";

		/// <summary>
		/// ほのぼのNEXT受入設定 制約エラーベースコード
		/// </summary>
		internal static class DbConstraints
		{
			// 主キー
			public const string PK_HnReceiveMatching = "PK_HnReceiveMatching";

			// 一意性
			public const string UK_HnReceiveMatching_HnId_HnNumber = "UK_HnReceiveMatching_HnId_HnNumber";

			// 参照先
			public const string FK_HnReceiveMatching_DrKmkId = "FK_HnReceiveMatching_DrKmkId";
			/// <summary>
			/// These strings are compared with the Constraint property of the database exceptions
			/// caught in Modify, so they must equal the constraint names in the schema exactly.
			/// </summary>
			public const string FK_HnReceiveMatching_DrHojoId = "FK_HnReceiveMatching_DrHojoId";
			public const string FK_HnReceiveMatching_DrTaxClassId = "FK_HnReceiveMatching_DrTaxClassId";
			public const string FK_HnReceiveMatching_CrKmkId = "FK_HnReceiveMatching_CrKmkId";
			public const string FK_HnReceiveMatching_CrHojoId = "FK_HnReceiveMatching_CrHojoId";
			public const string FK_HnReceiveMatching_CrTaxClassId = "FK_HnReceiveMatching_CrTaxClassId";
		}

		#endregion


		#region Modifyメソッド

		/// <summary>
		/// ほのぼのNEXT受入設定の作成を修正
		/// </summary>
		/// <param name="beHnReceiveMatchingCreateList">登録するほのぼのNEXT受入設定</param>
		/// <param name="beBEHnReceiveMatchingModifyList">ほのぼのNEXT受入設定</param>
		/// <returns>ほのぼのNEXT受入設定</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Create, "ほのぼのNEXT受入設定を修正")]
		public BusinessEntityResult<List<BEHnReceiveMatching>> Modify(
			List<BEHnReceiveMatching> beHnReceiveMatchingCreateList
			, List<BEHnReceiveMatching> beBEHnReceiveMatchingModifyList)
		{

			#region 制約条件

			// The result is created first because the method context wraps it; CheckConstraints
			// then hands back the result to continue with.
			var result = new BusinessEntityResult<List<BEHnReceiveMatching>>();

			var methodContext = new BCHnReceiveMatchingMethodContext(result);
			// Both lists live on the context because every nested constraint reads them from there
			// rather than from parameters.
			methodContext.CreateHrmList = beHnReceiveMatchingCreateList;
			methodContext.ModifyHrmList = beBEHnReceiveMatchingModifyList;
			methodContext.MethodCode = MethodCode_Modify;

			// 項目チェック
			methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull());
			// The constraints added after this one call ForEach, Count and Exists on both lists
			// without null checks, so they rely on ExceptionConstraintCollectionNotNull rejecting
			// null lists and null elements.
			methodContext.Constraints.Add(new ExceptionConstraintCollectionSpecs());
			// The caller must already hold the lock on the whole setting table, e.g. taken through
			// Get(true); otherwise this constraint throws.
			methodContext.Constraints.Add(new ExceptionConstraintHnReceiveMatchingLocked());
			methodContext.Constraints.Add(new ExceptionConstraintNotNullItemId());
			// 入力ロック
			methodContext.Constraints.Add(new ConstraintInputLockEntity());
			// 補助連結チェック
			methodContext.Constraints.Add(new ConstraintExistHojoCombination());
			// 制約チェック
			result = (BusinessEntityResult<List<BEHnReceiveMatching>>)methodContext.CheckConstraints();
			// An error status here means nothing has been written to the database yet.
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			// Inserts run before updates inside one Required transaction. An exception from either
			// batch means neither list is committed.
			try
			{
				// Collects the rows returned by both batch calls so that created and modified rows
				// come back together.
				var beDBHrmList = new List<BEHnReceiveMatching>();
				// ret receives the out count from each batch call; the second call overwrites the
				// first.
				int ret = 0;
				// ほのぼのNEXT受入設定の新規作成
				beDBHrmList.AddRange(DAFactory.Instance.CreateDAHnReceiveMatching().
					BatchInsert(beHnReceiveMatchingCreateList, out ret));
				// ほのぼのNEXT受入設定の変更
				beDBHrmList.AddRange(DAFactory.Instance.CreateDAHnReceiveMatching().
					BatchUpdate(beBEHnReceiveMatchingModifyList, out ret)); 
					
				// Sorting merges inserted and updated rows into one order, e.g. an updated (HnId
				// 1, HnNumber 2) and an inserted (1, 1) come back as (1, 1) then (1, 2).
				result.Target = beDBHrmList.
					OrderBy(hrm => hrm.HnId).
					ThenBy(hrm => hrm.HnNumber).
					ToList();
			}
			catch (DuplicateKeyConstraintException ex)
			{
				#region 一意性の制約

				ConstraintUnique ConstraintError = null;

				// Only the HnId plus HnNumber unique key is translated; any other duplicate key,
				// including the primary key, is rethrown with its original stack trace.
				switch (ex.Constraint)
				{
					// 一意制約の場合
					case DbConstraints.UK_HnReceiveMatching_HnId_HnNumber:
						ConstraintError = new ConstraintUnique(
							"010"
							, ErrorMessageConstraint.GetUniqueIdMessage2(Info));
						break;
					default:
						throw;
				}
				#endregion
				// Returning here skips the methodContext.Unlock call further down, which runs only
				// after both batches succeed.
				return (BusinessEntityResult<List<BEHnReceiveMatching>>)methodContext.SetConstraintError(ConstraintError);
			}
			catch (ReferenceConstraintException ex)
			{

				#region 参照先の制約

				ConstraintReferenceTo constraintError = null;

				switch (ex.Constraint)
				{
					// 外部キー制約の場合
					case DbConstraints.FK_HnReceiveMatching_DrKmkId:
					case DbConstraints.FK_HnReceiveMatching_CrKmkId:
						constraintError = new ConstraintReferenceTo(
							"007"
							, ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "勘定科目"));
						break;
					case DbConstraints.FK_HnReceiveMatching_DrHojoId:
					case DbConstraints.FK_HnReceiveMatching_CrHojoId:
						constraintError = new ConstraintReferenceTo(
							"007"
							, ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "補助科目"));
						break;
					case DbConstraints.FK_HnReceiveMatching_DrTaxClassId:
					case DbConstraints.FK_HnReceiveMatching_CrTaxClassId:
						constraintError = new ConstraintReferenceTo(
							"007"
							, ErrorMessageConstraint.GetNotExistRefMasterMessage1(Info, "税区分"));
						break;

					default:
						// A foreign key not listed above propagates as the original exception.
						throw;
				}
				#endregion
				return (BusinessEntityResult<List<BEHnReceiveMatching>>)methodContext.SetConstraintError(constraintError);
			}

			// Reached only when neither batch threw.
			methodContext.Unlock();

			return result;
		}

		#endregion

		/// <summary>
		/// ほのぼのNEXT受入設定更新時に対象ロックを取得 
		/// </summary> 
		/// <param name="forUpdate">ロック取得フラグ(true：更新用にロック取得、false:参照用にロック取得)</param>
		/// <returns>ほのぼのNEXT受入設定</returns>
		[MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityWithLockResult<List<BEHnReceiveMatching>> Get(bool forUpdate)
		{

			#region 制約条件

			// Get follows the same pattern as Modify: constraints first, then retrieval.
			var result = new BusinessEntityWithLockResult<List<BEHnReceiveMatching>>();

			var methodContext = new BCHnReceiveMatchingMethodContext(result);
			methodContext.MethodCode = MethodCode_Get;

			// With forUpdate the locks are begun inside the constraint check, so a failure to lock
			// returns before any data is read.
			if (forUpdate)
			{
				// ロック開始
				methodContext.Constraints.Add(new ConstraintBeginAllLocks());
			}
			// 制約チェック
			result = (BusinessEntityWithLockResult<List<BEHnReceiveMatching>>)methodContext.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			#endregion

			// データ抽出を実施
			if (!methodContext.Retrieve(forUpdate))
			{
				// An unsuccessful retrieval yields an empty list rather than null, so
				// CheckMasterLock and callers can always iterate Targets.
				methodContext.Targets = new List<BEHnReceiveMatching>();
			}

			// マスタロック抽出を実施
			if (!methodContext.RetrieveMasterLocks())
			{
				// Returns without Target, ExclusiveRecord or IsRepeatedLock set on the result.
				return result;
			}

			// ロック情報の取得
			List<BEHnReceiveMatching> beList = methodContext.Targets;
			// Marks each entity's master-lock state; ConstraintInputLockEntity makes the same call
			// before reading KmkLockType.
			methodContext.CheckMasterLock(beList);
			result.Target = beList;
			// These come from the context, so they carry the lock state after
			// ConstraintBeginAllLocks when forUpdate was true.
			result.ExclusiveRecord = methodContext.ExclusiveRecord;
			result.IsRepeatedLock = methodContext.IsRepeatedLock;

			return result;
		}

		#region IBCHnReceiveMatchingInternal メンバ

		#region ModifyEntryメソッド

		/// <summary>
		/// ほのぼのNEXT受入設定の項目IDリストを更新
		/// </summary>
		/// <param name="entryItemType">属性タイプ</param>
		/// <param name="idList">項目IDのリスト</param>
		/// <returns>処理結果</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_ModifyEntry + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		AccBusinessResult IBCHnReceiveMatchingInternal.ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList)
		{

			// Only account and sub-account ids are accepted; any other type throws before the id
			// list is even examined.
			if (entryItemType != EntryItemType.Kmk && entryItemType != EntryItemType.Hojo)
			{
				throw new TormetoArgumentException("entryItemType に想定外の値が指定されています。");
			}

			#region 制約条件は無し

			var result = new AccBusinessResult();
			// A null or empty id list is a no-op that returns a fresh result without touching the
			// database.
			if (idList == null || idList.Count == 0)
			{
				return result;
			}

			#endregion

			// ほのぼの受入設定　DA準備
			var daHnReceiveMatching = DAFactory.Instance.CreateDAHnReceiveMatching();
			switch(entryItemType)
			{
				case EntryItemType.Kmk:
					// Accounts get a second step that deletes settings whose account id no longer
					// exists, whereas sub-accounts are only cleared.
					daHnReceiveMatching.ClearRefKmkId(idList);
					daHnReceiveMatching.DeleteNotExistKmkIdEntity();
					break;
				case EntryItemType.Hojo:
					daHnReceiveMatching.ClearRefHojoId(idList);
					break;
				default:
					// 想定外の場合は何もしない
					break;
			}

			return result;

		}
		#endregion

		#region Update8PercentTaxClass_Internalメソッド

		/// <summary>
		/// ほのぼの受入設定の勘定科目と内部連携の会計期間基本日で設定した期間で有効な勘定科目が
		/// 軽減税率対象(税区分が10%なら軽減税率区分に対象商品名が含まれているなら、
		/// 軽減税率区分が2の場合は単一税率売上、軽減税区分が１なら通常売上仕入)の整合性をとる
		/// </summary>
		/// <returns>処理結果</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Update8PercentTaxClass + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		AccBusinessResult IBCHnReceiveMatchingInternal.Update8PercentTaxClass_Internal()
		{
			// フィールドに抑止コメントを付ける関係上、
			// 8%→10%変更に伴うコンポーネントと重複して2箇所作成することなるので
			// MethodContextで一元管理する
			var methodContext = new Master.HnReceiveMatching.Update8PercentTaxClassInternalMethodContext(MethodCode_Update8PercentTaxClass);

			// The context does all the work and builds the result, so this method adds only its
			// method code.
			return methodContext.Execute();
		}

		#endregion

		#endregion

		#region ContainsMasterメソッド

		/// <summary>
		/// 渡された会計管理項目IDを使用しているほのぼのNEXT受入設定が存在するかチェック
		/// </summary>
		/// <param name="entryItemType">属性タイプ</param>
		/// <param name="masterId">会計項目ID</param>
		/// <returns>TRUE：ほのぼのNEXT受入設定で指定した会計管理項目IDを参照している</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_ContainsMaster + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId)
		{
			// Same guard as ModifyEntry_Internal: any type other than account or sub-account
			// throws.
			if (entryItemType != EntryItemType.Kmk && entryItemType != EntryItemType.Hojo)
			{
				throw new TormetoArgumentException("entryItemType に想定外の値が指定されています。");
			}

			// Runs with TransactionMode.NotSupported; BusinessValue is the data-access answer to
			// whether any setting references masterId for the given type.
			return new BusinessBoolResult()
			{
				BusinessValue = DAFactory.Instance.CreateDAHnReceiveMatching().
					SelectContainMaster(entryItemType, masterId)
			};
		}

		#endregion

		#region 制約の実装クラス

		/// <summary>
		/// ほのぼのNEXT受入設定の項目たちがきちんと設定されていなかったら例外を発生させる制約条件
		/// </summary>
		private class ExceptionConstraintCollectionNotNull : IBusinessConstraint
		{ 
			/// <summary>
			/// {0} is the thing found to be null and {1} the context's exception error code.
			/// </summary>
			private const string ErrorMessageFormat = "指定した{0}に 'null' が指定されています。({1})";

			/// <summary>
			/// ほのぼのNEXT受入設定の項目たちがきちんと設定されていなかったら
			/// ビジネスロジック例外を返します。
			/// </summary>
			/// <param name="methodContext">制約条件検証対象のBCMethodContext</param>
			public void Check(BCMethodContext methodContext)
			{
				// A context of another type passes this constraint without any check.
				var hrmMethodContext = methodContext as BCHnReceiveMatchingMethodContext;
				if (null == hrmMethodContext)
				{
					return;
				}

				// The create list is checked first and the first failure throws, so a null modify
				// list is reported only when the create list is valid.
				CheckCore(hrmMethodContext.CreateHrmList, hrmMethodContext);
				CheckCore(hrmMethodContext.ModifyHrmList, hrmMethodContext);
			}

			/// <summary>
			/// ほのぼのNEXT受入設定の項目たちがきちんと設定されていなかったら
			/// ビジネスロジック例外を返します。
			/// </summary>
			/// <param name="hrmList">ほのぼのNEXT受入設定のリスト</param>
			/// <param name="hrmMethodContext">ほのぼのNEXT受入設定のビジネスロジック</param>
			private void CheckCore(List<BEHnReceiveMatching> hrmList, BCHnReceiveMatchingMethodContext hrmMethodContext)
			{
				// hrmList が null だった時は、ビジネスロジック例外発生。
				if (null == hrmList)
				{
					throw new TormetoBCException(
						string.Format(ErrorMessageFormat, "ほのぼのNEXT受入設定リスト", hrmMethodContext.ExceptionErrorCode));
				}

				// hrmList に null が含まれていた場合は、ビジネスロジック例外発生。
				if (hrmList.Any(hrm => null == hrm))
				{
					throw new TormetoBCException(
						string.Format(ErrorMessageFormat, "ほのぼのNEXT受入設定リストの要素", hrmMethodContext.ExceptionErrorCode));
				}
			}
		}

		/// <summary>
		/// ほのぼのNEXT受入設定の入力項目が正しい値になっていなかったら例外を発生させる制約条件
		/// </summary>
		private class ExceptionConstraintCollectionSpecs : IBusinessConstraint
		{
			/// <summary>
			/// The EnumFieldText of each value supplies the verb inserted into the error message.
			/// </summary>
			private enum VerbType
			{
				[EnumFieldText("作成")]
				Create
				,[EnumFieldText("修正")]
				Update
			}

			/// <summary>
			/// {0} is Info, {1} the verb, {2} the zero-based index of the bad element and {3} the
			/// exception error code.
			/// </summary>
			private const string ErrorMessageFormat = "指定した {0}{1}リスト のインデックス '{2}' の内容に誤りがあります。({3})";

			/// <summary>
			///ほのぼのNEXT受入設定の入力項目が正しい値になっていなかったら
			/// ビジネスロジック例外を返します。
			/// </summary>
			/// <param name="methodContext">制約条件検証対象のBCMethodContext</param>
			public void Check(BCMethodContext methodContext)
			{
				var hrmMethodContext = methodContext as BCHnReceiveMatchingMethodContext;
				if (null == hrmMethodContext)
				{
					return;
				}

				List<BEHnReceiveMatching> hrmList = hrmMethodContext.CreateHrmList;
				List<BEHnReceiveMatching> hrmModifyList = hrmMethodContext.ModifyHrmList;

				// 作成中のデータ
				CheckCore(hrmList, hrmMethodContext, VerbType.Create);
				// 更新中のデータ
				CheckCore(hrmModifyList, hrmMethodContext, VerbType.Update);
			}

			/// <summary>
			/// ほのぼのNEXT受入設定の入力項目が正しい値になっていなかったらビジネスロジック例外を返します。
			/// </summary>
			/// <param name="hrmList">ほのぼのNEXT受入設定のリスト</param>
			/// <param name="hrmMethodContext">入力項目が正しい値になっていなかった場合の
			/// 警告用メッセージを作るのに使う、ビジネスロジックのメソッドコンテキスト</param>
			/// <param name="verbType">入力項目が正しい値になっていなかった場合の警告用メッセージを作るのに使う、
			/// Verb(入力データが作成中・修正中のいずれかであるかを表します)</param>
			private void CheckCore(
				List<BEHnReceiveMatching> hrmList,
				BCHnReceiveMatchingMethodContext hrmMethodContext,
				VerbType verbType)
			{
				// メッセージ用のインデックス(リストの先頭を0とする)
				int loop = 0;
				// 項目の状態をチェックするラムダ式
				hrmList.ForEach(hrm =>
				{
					// The first element that fails its own Validate throws, so later elements in
					// the list are not examined.
					if (!hrm.Validate())
					{
						string verb = Tool.GetEnumFieldText(typeof(VerbType), verbType);
						var errorMessage = new StringBuilder();
						errorMessage.AppendFormat(ErrorMessageFormat, Info, verb, loop, hrmMethodContext.ExceptionErrorCode);
						errorMessage.AppendLine();
						// The entity's own invalid message is appended on a new line after the
						// index line.
						errorMessage.Append(hrm.GetInvalidMessage());
						throw new TormetoBCException(errorMessage.ToString());
					}
					// Incremented after the check, so the index in the message is the element's
					// zero-based position, e.g. the third element reports '2'.
					++loop;
				});
			}
		}

		/// <summary>
		/// ほのぼのNEXT受入設定のロックを呼出し元が取得しているかをチェックする制約条件
		/// </summary>
		private class ExceptionConstraintHnReceiveMatchingLocked : IBusinessConstraint
		{
			/// <summary>
			/// ほのぼのNEXT受入設定のロックを呼出し元が取得しているかを検証し、
			/// 取得していない場合はビジネスロジック例外を返します。
			/// </summary>
			/// <param name="methodContext">制約条件検証対象のBCMethodContext</param>
			public void Check(BCMethodContext methodContext)
			{
				// 明細ロックの不整合チェック
				var repositoryLock = new BEExclusiveRecord("HnReceiveMatching", 0);
				// Asks whether the caller holds the exclusive record keyed "HnReceiveMatching"
				// with id 0.
				BusinessBoolResult result = BCCommonFactory.Instance.CreateBCExclusiveRecord().
					IsCallerLocking(repositoryLock, true);
				// An error status is treated the same as a plain false: both throw as not locked.
				if (result.Status == BusinessStatus.Error || result.BusinessValue == false)
				{
					throw new TormetoBCException(ErrorMessageException.GetNotLocked);
				}
			}
		}

		/// <summary>
		/// ほのぼの処理IDの項目（勘定科目ID、補助科目ID、税区分ID）が設定されているかを
		/// チェックする制約条件
		/// </summary>
		private class ExceptionConstraintNotNullItemId : IBusinessConstraint
		{
			/// <summary>
			/// {0} is HnId, {1} HnNumber, {2} HnName and {3} the item that must be filled in.
			/// </summary>
			private const string ErrorMessageFormat = "ほのぼの処理ID '{0}' 項目 '{1} {2}' に [{3}]を指定してください。";

			/// <summary>
			/// ほのぼの処理IDの項目（勘定科目ID、補助科目ID、税区分ID）が設定されているかを
			/// チェックし、設定されていなければビジネスロジック例外を返します
			/// </summary>
			/// <param name="methodContext">制約条件検証対象のBCMethodContext</param>
			public void Check(BCMethodContext methodContext)
			{
				var hrmMethodContext = methodContext as BCHnReceiveMatchingMethodContext;
				if (null == hrmMethodContext)
				{
					return;
				}

				//勘定科目のデータがロードできなければチェックに進まない
				if (!hrmMethodContext.RetrieveKmk())
				{
					// If the account master cannot be loaded this whole constraint passes without
					// checking any element.
					return;
				}

				List<BEHnReceiveMatching> hrmList = hrmMethodContext.CreateHrmList;
				List<BEHnReceiveMatching> hrmModifyList = hrmMethodContext.ModifyHrmList;

				// 作成中のデータ
				CheckCore(hrmList, hrmMethodContext);
				// 更新中のデータ
				CheckCore(hrmModifyList, hrmMethodContext);
			}

			/// <summary>
			/// ほのぼの処理IDの項目（勘定科目ID、補助科目ID、税区分ID）が設定されているかを
			/// チェックし、設定されていなければビジネスロジック例外を返します
			/// </summary>
			/// <param name="hrmList">ほのぼのNEXT受入設定のリスト</param>
			/// <param name="hrmMethodContext">勘定科目リストを保持する、ビジネスロジックのメソッドコンテキスト</param>
			private void CheckCore(List<BEHnReceiveMatching> hrmList, BCHnReceiveMatchingMethodContext hrmMethodContext)
			{
				// 項目の状態をチェックするラムダ式
				hrmList.ForEach(hrm =>
				{
					// Checks run in the order account, tax class, sub-account, and only the first
					// missing item of the first bad element is reported.
					if (!IsSetKmkId(hrm))
					{
						throw new TormetoBCException(
							string.Format(ErrorMessageFormat, hrm.HnId, hrm.HnNumber, hrm.HnName,
							"勘定科目"));
					}

					if (!IsSetTaxClassId(hrm))
					{
						throw new TormetoBCException(
							string.Format(ErrorMessageFormat, hrm.HnId, hrm.HnNumber, hrm.HnName,
							"税区分"));
					}

					if (!IsSetHojoId(hrm, hrmMethodContext.KmkDict))
					{
						throw new TormetoBCException(
							string.Format(ErrorMessageFormat, hrm.HnId, hrm.HnNumber, hrm.HnName,
							"補助科目"));
					}
				});
			}

			/// <summary>
			/// 勘定科目が指定されていなければfalse
			/// </summary>
			/// <param name="hrm"></param>
			/// <returns></returns>
			private bool IsSetKmkId(BEHnReceiveMatching hrm)
			{
				// An id of 0 means not set, and both the debit and the credit side must be set.
				return ((hrm.DrKmkId != 0) && (hrm.CrKmkId != 0));
			}

			/// <summary>
			/// 税区分が指定されていなければfalse
			/// </summary>
			/// <param name="hrm"></param>
			/// <returns></returns>
			private bool IsSetTaxClassId(BEHnReceiveMatching hrm)
			{
				return ((hrm.DrTaxClassId != 0) && (hrm.CrTaxClassId != 0));
			}

			/// <summary>
			/// 補助科目が指定されていない場合はfalse
			/// </summary>
			/// <param name="hrm">補助科目を参照しているオブジェクト</param>
			/// <param name="kmkDict">勘定科目リスト</param>
			/// <returns></returns>
			private bool IsSetHojoId(BEHnReceiveMatching hrm, Dictionary<int, BEKmk> kmkDict)
			{
				// A missing sub-account is allowed only when the account has no sub-accounts, e.g.
				// DrKmkId 5 with HojoCount 3 and DrHojoId 0 returns false; an account absent from
				// KmkDict is accepted.
				if (hrm.DrHojoId == 0)
				{
					BEKmk oBEKmk = null;
					if (kmkDict.TryGetValue(hrm.DrKmkId, out oBEKmk))
					{
						if (oBEKmk.HojoCount != 0)
						{
							return false;
						}
					}
				}
				if (hrm.CrHojoId == 0)
				{
					BEKmk oBEKmk = null;
					if (kmkDict.TryGetValue(hrm.CrKmkId, out oBEKmk))
					{
						if (oBEKmk.HojoCount != 0)
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		/// <summary>
		/// 入力ロックのかかっているエンティティを参照していないかをチェックする制約条件
		/// </summary>
		private class ConstraintInputLockEntity : IBusinessConstraint
		{
			/// <summary>
			/// Error code used for a reference to a locked account.
			/// </summary>
			private const string ErrorCode = "011";

			/// <summary>
			/// ほのぼの受入設定で参照されている勘定科目の
			/// ロックの状態をチェックし、ロックされているときは、
			/// 制約エラーをセットする。
			/// </summary>
			/// <param name="methodContext">入力ロック制約チェック対象のBCMethodContext</param>
			public void Check(BCMethodContext methodContext)
			{
				var hrmMethodContext = methodContext as BCHnReceiveMatchingMethodContext;
				if (null == hrmMethodContext)
				{
					return;
				}

				List<BEHnReceiveMatching> hrmList = hrmMethodContext.CreateHrmList;
				List<BEHnReceiveMatching> hrmModifyList = hrmMethodContext.ModifyHrmList;

				// The create list is checked first; if it references a locked account the error is
				// set and the modify list is not checked.
				if (!IsRefLockedKmk(hrmList, hrmMethodContext))
				{
					// 参照エラーメッセージのセット。
					string message = ErrorMessageConstraint.GetMasterLockMessage2(
						Info,
						"勘定科目",
						"登録");
					// This sets a constraint error instead of throwing, so CheckConstraints
					// reports it through the result status.
					methodContext.SetConstraintError(
						ErrorCode,
						message);
					return;
				}

				if (!IsRefLockedKmk(hrmModifyList, hrmMethodContext))
				{
					// 参照エラーメッセージのセット。
					string message = ErrorMessageConstraint.GetMasterLockMessage2(
						Info,
						"勘定科目",
						"登録");
					methodContext.SetConstraintError(
						ErrorCode,
						message);
				}
			}

			/// <summary>
			/// 参照している勘定科目にロックがかかっていないかをチェックします。
			/// </summary>
			/// <param name="hrmList">ロックをチェックするほのぼのNEXT受入設定のリスト</param>
			/// <param name="hrmMethodContext">マスタロックの判定に使うBCMethodContext</param>
			private bool IsRefLockedKmk(List<BEHnReceiveMatching> hrmList, BCHnReceiveMatchingMethodContext hrmMethodContext)
			{
				// CheckMasterLock fills in each entity's lock state, so KmkLockType is read only
				// after this call; any nonzero value counts as locked.
				hrmMethodContext.CheckMasterLock(hrmList);

				if (hrmList.Exists(hrm => hrm.KmkLockType != 0))
				{
					return false;
				}
				return true;
			}

		}

		/// <summary>
		/// 設定されている補助科目の連結が存在するかをチェックする制約条件
		/// </summary>
		private class ConstraintExistHojoCombination : IBusinessConstraint
		{
			/// <summary>
			/// Error code used when a sub-account is not linked to its account.
			/// </summary>
			private const string ErrorCode = "007";

			/// <summary>
			/// 設定されている補助科目の連結が存在するかを
			/// チェックし、存在しない場合は制約条件エラーをセットする。
			/// </summary>
			/// <param name="methodContext">補助科目存在制約チェック対象のBCMethodContext</param>
			public void Check(BCMethodContext methodContext)
			{
				var hrmMethodContext = methodContext as BCHnReceiveMatchingMethodContext;
				if (null == hrmMethodContext)
				{
					return;
				}

				List<BEHnReceiveMatching> hrmList = hrmMethodContext.CreateHrmList;
				List<BEHnReceiveMatching> hrmModifyList = hrmMethodContext.ModifyHrmList;

				// チェックデータが存在しない場合はチェックを抜ける
				if (hrmList.Count == 0 && hrmModifyList.Count == 0)
				{
					return;
				}

				// 補助科目の取得
				if (!hrmMethodContext.RetrieveHojo())
				{
					// If the sub-account data cannot be loaded, the constraint passes without
					// setting an error.
					return;
				}

				// チェック実行
				if (!CheckCore(hrmList, hrmMethodContext)
					|| !CheckCore(hrmModifyList, hrmMethodContext))
				{
					// 制約エラーの作成
					hrmMethodContext.SetConstraintError(ErrorCode, ErrorMessageConstraint.GetNotExistRefMasterMessage1(
									Info,
									"補助科目"));
				}
			}

			/// <summary>
			/// データが存在しない場合はFalseを返却します。
			/// </summary>
			/// <param name="hrmList">ほのぼのNEXT受入設定のリスト</param>
			/// <param name="hrmMethodContext">補助科目の連結を保持するBCMethodContext</param>
			/// <returns>チェック結果</returns>
			private bool CheckCore(
				List<BEHnReceiveMatching> hrmList,
				BCHnReceiveMatchingMethodContext hrmMethodContext)
			{
				foreach (var hrm in hrmList)
				{
					//補助科目IDがセットされているなら勘定科目IDとの連結が存在しなければならない
					if (hrm.DrHojoId != 0)
					{
						// A nonzero sub-account passes only when the pair (sub-account id, account
						// id) is in HojoDict, e.g. DrHojoId 12 with DrKmkId 5 needs the pair (12,
						// 5); a sub-account linked to another account fails.
						if (!hrmMethodContext.HojoDict.Contains(
							new KeyValuePair<int, int>(hrm.DrHojoId, hrm.DrKmkId)))
						{
							return false;
						}
					}

					if (hrm.CrHojoId != 0)
					{
						if (!hrmMethodContext.HojoDict.Contains(
							new KeyValuePair<int, int>(hrm.CrHojoId, hrm.CrKmkId)))
						{
							return false;
						}
					}
				}

				return true;
			}
		}

		#endregion
	}
}
