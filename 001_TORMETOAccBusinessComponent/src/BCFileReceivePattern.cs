/*
 * Creates, modifies, erases, finds, gets and counts file receive patterns. Each public method
 * builds a BCFileReceivePatternMethodContext around its result and registers constraints. It runs
 * CheckConstraints and returns early on an error status, and only then calls the
 * DAFileReceivePattern object from DAFactory. Create and Modify first take the named sync lock
 * "FileReceivePattern". Create zeroes the Id and hands off to CreateCore, which repeats the entity
 * checks before inserting. Modify and Erase load the stored record under a lock and call
 * context.Unlock after the database call succeeds. Duplicate-key errors on the type/name unique
 * key become constraint error "009"; any other duplicate-key error is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>ファイル受入パターン</summary>
	[ExceptionContext("ファイル受入パターン", "BCFRP", ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.Required)]
	[OperationLogContext]
	public partial class BCFileReceivePattern : ContextBoundObject, IBCFileReceivePattern, IBCAppPatternSettingsCopyPlugin
	{
		/// <summary>
		/// Text used both in the OperationLogEntry info strings and in the error messages built by
		/// ErrorMessageConstraint.
		/// </summary>
		internal const string Info = "ファイル受入パターン";
		/// <summary>
		/// Prefix for the method codes below, and also the first part of each MethodException error
		/// code.
		/// </summary>
		internal const string ErrCode = "BCFRP";
		/// <summary>
		/// Suffix of each MethodException code. For Create the code is ErrCode + MethodCode_Create
		/// + ExpErrCode = "BCFRP" + "BCFRP010" + "900", so the prefix appears twice.
		/// </summary>
		internal const string ExpErrCode = "900";

		#region メソッドコード
		/// <summary>
		/// Each method code is ErrCode plus a three-digit number, e.g. "BCFRP010". It is assigned
		/// to the context and used in the exception attribute.
		/// </summary>
		private const string MethodCode_Create = ErrCode + "010";
		private const string MethodCode_Modify = ErrCode + "020";
		private const string MethodCode_Erase = ErrCode + "030";
		private const string MethodCode_Find = ErrCode + "050";
		private const string MethodCode_Get = ErrCode + "060";
		private const string MethodCode_GetCount = ErrCode + "070";
		#endregion

		#region データベース制約
		/// <summary>データベース固有の制約
		/// </summary>
		internal static class DbConstraints
		{
			/// <summary>
			/// Constraint names compared with DuplicateKeyConstraintException.Constraint. The catch
			/// blocks in this class match only the type/name unique key.
			/// </summary>
			public const string PK_FileReceivePattern = "PK_FileReceivePattern";
			public const string UK_FileReceivePattern_Type_Name = "UK_FileReceivePattern_Type_Name";
			public const string UK_FileReceivePatternEntry_FileReceivePatternId_ItemIndex_ItemName = "UK_FileReceivePatternEntry_FileReceivePatternId_ItemIndex_ItemName";
			public const string FK_FileReceivePatternEntry_FileReceivePatternId = "FK_FileReceivePatternEntry_FileReceivePatternId";
		}
		#endregion

		#region ファイル受入パターン作成
		/// <summary><para>ファイル受入パターンを作成します。</para>
		/// <para>Createメソッドのオーバーロードメソッド１。</para>
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Create, info: Info + "[@Name]を作成")]
		public BusinessEntityResult<BEFileReceivePattern> Create(BEFileReceivePattern beFileReceivePattern)
		{
			BusinessEntityResult<BEFileReceivePattern> businessResult = new BusinessEntityResult<BEFileReceivePattern>();
			// The context carries the entity, the method code and the constraint list for this
			// call. CheckConstraints evaluates them against the entity.
			BCMethodContext context = new BCFileReceivePatternMethodContext(businessResult) { Target = beFileReceivePattern, MethodCode = MethodCode_Create };

			#region 制約条件
			//必須入力チェック
			context.Constraints.Add(new ExceptionConstraintNotNull());

			#endregion

			// 同期実行制御
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("FileReceivePattern");

			// CheckConstraints returns the result object to continue with, so businessResult is
			// replaced by it and cast back to the entity result type.
			businessResult = (BusinessEntityResult<BEFileReceivePattern>)context.CheckConstraints();
			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;

			// The key is reset before inserting, so any Id the caller set is discarded. The
			// caller's object is changed in place.
			beFileReceivePattern.Id = 0;	// 主キーは0で作成する。

			// CreateCore runs the spec and column-number checks that Create itself does not
			// register, then inserts.
			businessResult = CreateCore(beFileReceivePattern);

			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;

			// 操作ログ用サマリ文字列作成
			CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", beFileReceivePattern.Name);
			// Fills the @Name placeholder in the OperationLogEntry info with the saved name.
			return businessResult;
		}
		#endregion


		#region ファイル受入パターン修正
		/// <summary>
		///		<para>ファイル受入パターンを修正します。
		///		</para>
		///		<para>Modifyメソッドのオーバーロードメソッド１。
		///		</para>
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Modify, info : Info + "[@Name]を修正")]
		public BusinessEntityResult<BEFileReceivePattern> Modify(BEFileReceivePattern beFileReceivePattern)
		{
			BusinessEntityResult<BEFileReceivePattern> businessResult = new BusinessEntityResult<BEFileReceivePattern>();
			BCMethodContext context = new BCFileReceivePatternMethodContext(businessResult) { Target = beFileReceivePattern, MethodCode = MethodCode_Modify };

			#region 制約条件
			// ExceptionConstraintNotNull is registered first in every mutating method. Lock,
			// existence and update checks follow, so they work on a present entity.
			context.Constraints.Add( new ExceptionConstraintNotNull() );
			context.Constraints.Add( new ExceptionConstraintSpec() );
			context.Constraints.Add( new ConstraintBeginLock() );
			// isChecking:true here, unlike Get, which passes false. The message is built from the
			// incoming entity.
			context.Constraints.Add( new ConstraintExist( isChecking:true, errMsg : ErrorMessageConstraint.GetNotExistMessage2(Info, beFileReceivePattern) ) );
			context.Constraints.Add( new ConstraintUpdate( errMsg : ErrorMessageConstraint.GetUpdateMessage2(Info, beFileReceivePattern) ) );
			// Throws TormetoBCException instead of returning an error status when two entries
			// share a column number.
			context.Constraints.Add( new ExceptionConstraintUniqueColumnNumber() );
			#endregion

			// 同期実行制御
			BCCommonFactory.Instance.CreateBCSyncProcess().Lock("FileReceivePattern");

			businessResult = (BusinessEntityResult<BEFileReceivePattern>)context.CheckConstraints();
			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;
			
			try
			{
				int iCnt;
				// The value returned by UpdateWrapper becomes the result's Target.
				businessResult.Target = DAFactory.Instance.CreateDAFileReceivePattern().UpdateWrapper(beFileReceivePattern, out iCnt);
			}
			catch (DuplicateKeyConstraintException e)
			{
				ConstraintUnique constraintError = null;
				switch (e.Constraint)
				{
					// A type/name collision on update is reported as a normal constraint error
					// "009" rather than an exception.
					case DbConstraints.UK_FileReceivePattern_Type_Name:
						constraintError = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(Info, beFileReceivePattern));
						break;
					default:
						// A bare throw rethrows the original exception, keeping its stack, for any
						// other constraint.
						throw;
				}
				// SetConstraintError produces the error result returned to the caller.
				return (BusinessEntityResult<BEFileReceivePattern>)context.SetConstraintError(constraintError);
			}

			// ロック情報クリア
			context.Unlock();

			// 操作ログ用サマリ文字列作成
			CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", beFileReceivePattern.Name);
			return businessResult;
		}
		#endregion


		#region ファイル受入パターン削除
		/// <summary><para>ファイル受入パターンを削除します。</para>
		/// <para>Eraseメソッドのオーバーロードメソッド１。</para>
		/// </summary>
		[MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Erase, info: "" + Info + "[@Name]を削除")]
		public BusinessResult Erase(BEFileReceivePattern beFileReceivePattern)
		{
			BusinessResult businessResult = new BusinessResult();
			BCMethodContext context = new BCFileReceivePatternMethodContext(businessResult){Target = beFileReceivePattern, MethodCode = MethodCode_Erase};

			#region 制約条件
			context.Constraints.Add( new ExceptionConstraintNotNull() );
			context.Constraints.Add( new ExceptionConstraintSpec() );
			context.Constraints.Add( new ConstraintBeginLock() );
			context.Constraints.Add( new ConstraintExist( isChecking:true, errMsg : ErrorMessageConstraint.GetNotExistMessage2(Info, beFileReceivePattern) ) );
			context.Constraints.Add( new ConstraintUpdate( errMsg : ErrorMessageConstraint.GetUpdateMessage2(Info, beFileReceivePattern) ) );
			#endregion

			businessResult = context.CheckConstraints();
			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;

			// Deletes the entity held by the context after the checks, not the caller's object.
			// The operation-log name therefore comes from that entity too.
			BEFileReceivePattern be = context.Source as BEFileReceivePattern;

			DAFactory.Instance.CreateDAFileReceivePattern().DeleteWrapper(be);

			// ロック情報クリア
			context.Unlock();

			// 操作ログ用サマリ文字列作成
			CallContextAccessor.GetBPContext().SetOpLogSummary("@Name", be.Name);

			return businessResult;
		}
		#endregion


		#region ファイル受入パターン検索
		/// <summary>
		/// <para>条件に合致するファイル受入パターンを検索しファイル受入パターン情報リストを返します。
		/// </para>
		/// <para>Findメソッドのオーバーロードメソッド１。
		/// </para>
		/// </summary>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityResult<List<BEFileReceivePattern>> Find(BEFileReceivePatternCondition beCondition)
		{
			BusinessEntityResult<List<BEFileReceivePattern>> businessResult = new BusinessEntityResult<List<BEFileReceivePattern>>();
			// Find takes a condition instead of a target. Its only registered check is the
			// condition spec.
			BCMethodContext context = new BCFileReceivePatternMethodContext(businessResult) { Condition = beCondition, MethodCode = MethodCode_Find };

			#region 制約条件
			context.Constraints.Add( new ExceptionConstraintConditionSpec() );
			#endregion

			businessResult = (BusinessEntityResult<List<BEFileReceivePattern>>)context.CheckConstraints();
			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;

			// The copy managers call Find(null) to obtain the pattern list, so this path is also
			// reached with a null condition.
			businessResult.Target = DAFactory.Instance.CreateDAFileReceivePattern().SelectWrapper(beCondition);

			return businessResult;
		}
		#endregion


		#region ファイル受入パターン取得
		/// <summary>
		/// <para>ファイル受入パターンを取得します。
		/// </para>
		/// <para>Getメソッドのオーバーロードメソッド１。
		/// </para>
		/// </summary>
		[MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessEntityWithLockResult<BEFileReceivePattern> Get(int id, Boolean forUpdate)
		{
			BusinessEntityWithLockResult<BEFileReceivePattern> businessResult = new BusinessEntityWithLockResult<BEFileReceivePattern>();
			BCMethodContext context = new BCFileReceivePatternMethodContext(businessResult) { TargetId = id, MethodCode = MethodCode_Get };

			// A lock is taken only when the caller intends to update. The exclusive record
			// returned below is what a later Modify or Erase works with.
			if (forUpdate)
				context.Constraints.Add(new ConstraintBeginLock());
			// An Id that matches no record yields the generic not-exist message, since there is no
			// entity to name.
			context.Constraints.Add(new ConstraintExist(isChecking: false, errMsg: ErrorMessageConstraint.GetNotExistMessage1(Info)));

			businessResult = (BusinessEntityWithLockResult<BEFileReceivePattern>)context.CheckConstraints();
			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;

			// The loaded entity comes from the context, which holds what the existence check read.
			businessResult.Target = (BEFileReceivePattern)context.Source;
			businessResult.ExclusiveRecord = context.ExclusiveRecord;
			return businessResult;
		}
		#endregion


		#region ファイル受入パターン件数取得
		/// <summary>
		///		<para>条件に合致するファイル受入パターンの件数を返します。
		///		</para>
		///		<para>GetCountメソッドのオーバーロードメソッド１。
		///		</para>
		/// </summary>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		public BusinessIntResult GetCount(BEFileReceivePatternCondition beCondition)
		{
			BusinessIntResult businessResult = new BusinessIntResult();
			BCMethodContext context = new BCFileReceivePatternMethodContext(businessResult) { Condition = beCondition, MethodCode = MethodCode_GetCount };

			#region 制約条件
			context.Constraints.Add( new ExceptionConstraintConditionSpec() );
			#endregion

			businessResult = (BusinessIntResult)context.CheckConstraints();
			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;

			// The count from SelectCount is returned in BusinessValue rather than Target.
			businessResult.BusinessValue = DAFactory.Instance.CreateDAFileReceivePattern().SelectCount(beCondition);

			return businessResult;
		}
		#endregion

		#region インナメソッド
		/// <summary><para>ファイル受入パターンを作成します。</para>
		/// <para>Createメソッドのオーバーロードメソッド１。</para>
		/// </summary>
		[MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		private BusinessEntityResult<BEFileReceivePattern> CreateCore(BEFileReceivePattern beFileReceivePattern)
		{
			// A separate context is built so this insert path has its own constraint set,
			// independent of Create's.
			BusinessEntityResult<BEFileReceivePattern> businessResult = new BusinessEntityResult<BEFileReceivePattern>();
			BCMethodContext context = new BCFileReceivePatternMethodContext( businessResult ) { Target = beFileReceivePattern, MethodCode = MethodCode_Create };

			#region 制約条件
			context.Constraints.Add( new ExceptionConstraintNotNull() );
			context.Constraints.Add(new ExceptionConstraintSpec());
			// Runs before the insert, so a duplicate column number never reaches the database.
			context.Constraints.Add(new ExceptionConstraintUniqueColumnNumber());
			#endregion

			businessResult = (BusinessEntityResult<BEFileReceivePattern>)context.CheckConstraints();
			if (businessResult.Status == BusinessStatus.Error)
				return businessResult;
			
			try
			{
				// InsertWrapper's returned entity becomes the result's Target.
				businessResult.Target = DAFactory.Instance.CreateDAFileReceivePattern().InsertWrapper(beFileReceivePattern);
			}
			catch (DuplicateKeyConstraintException e)
			{
				ConstraintUnique constraintError = null;
				switch (e.Constraint)
				{
					case DbConstraints.UK_FileReceivePattern_Type_Name:
						// Same mapping as in Modify: a type/name clash yields error "009" with the
						// unique-name message.
						constraintError = new ConstraintUnique("009", ErrorMessageConstraint.GetUniqueNameMessage(Info, beFileReceivePattern));
						break;
					default:
						throw;
				}
				return (BusinessEntityResult<BEFileReceivePattern>)context.SetConstraintError(constraintError);
			}

			return businessResult;
		}
		#endregion

		#region ファイル受入パターン内容列番号重複チェック制約
		/// <summary>
		/// Constraint that rejects a pattern whose entry list repeats a column number.
		/// </summary>
		internal class ExceptionConstraintUniqueColumnNumber : IBusinessConstraint
		{
			public void Check(BCMethodContext methodContext)
			{
				BEFileReceivePattern befrp = methodContext.Target as BEFileReceivePattern;
				// Targets that are null or not a BEFileReceivePattern pass without a check.
				if(befrp == null)
					return;
				// Exists stops at the first entry whose column number is already in the list. For
				// column numbers 1, 2, 1, the third entry finds 1 in indexList and the exception
				// is thrown.
				List<int> indexList = new List<int>();
				if(befrp.FileReceivePatternEntryList.Exists(
					delegate(BEFileReceivePatternEntry targetEntry)
					{
						if(indexList.Contains(targetEntry.ColumnNumber))
							return true;

						indexList.Add(targetEntry.ColumnNumber);
						return false;
					}))
				{
					throw new TormetoBCException("ファイル受入パターン内容の列番号が重複しています。");
				}
			}
		}
		#endregion
	}
}
