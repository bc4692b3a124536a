/*
 * Exposes create, modify, erase, find, get, count and batch operations for external master
 * relational settings through an internal interface. Each method builds the matching method
 * context from its method code and argument, then calls ValidateConstraints. It returns that
 * result unchanged when the status is Error, and otherwise returns the result of Execute. The
 * class attributes attach exception, logging and session contexts to this ContextBoundObject. Each
 * method attribute sets the verb, a required transaction, and an error code made of ErrCode, the
 * method code and ExpErrCode.
 */
using System;
using System.Collections.Generic;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 外部マスター関連設定クラスです。
	/// </summary>
	[ExceptionContext(BCExternalMasterRelationalSetting.Info,
					 BCExternalMasterRelationalSetting.ErrCode,
					 ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.None)]
	public class BCExternalMasterRelationalSetting : ContextBoundObject, IBCExternalMasterRelationalSettingInternal
	{
		#region ■クラス定数(static)

		//例外処理とログ出力用のメッセージ情報
		internal const string Info = "外部マスター関連設定";
		/// <summary>
		/// Each method's error code is the concatenation ErrCode + method code + ExpErrCode. For
		/// Create this gives "BCEMR" + "BCEMR010" + "900" = "BCEMRBCEMR010900".
		/// </summary>
		internal const string ErrCode = "BCEMR";
		internal const string ExpErrCode = "900";
		//処理メソッド毎のエラーコード
		private const string MethodCode_Create = "BCEMR010"; // 登録
		private const string MethodCode_Modify = "BCEMR020"; // 更新
		private const string MethodCode_Erase = "BCEMR030"; // 削除
		private const string MethodCode_Find = "BCEMR050"; // 検索
		private const string MethodCode_Get = "BCEMR060"; // 取得
		private const string MethodCode_GetCount = "BCEMR070"; // 件数取得
		/// <summary>
		/// The batch codes fall in the 600 and 700 ranges, and each code is passed both to its
		/// method context and into the method's error code.
		/// </summary>
		private const string MethodCode_BatchCreate = "BCEMR601"; // 一括登録
		private const string MethodCode_BatchModify = "BCEMR603"; // 一括更新
		private const string MethodCode_BatchErase = "BCEMR701"; // 一括削除

		#endregion


		#region ■メソッド(IBCExternalMasterRelationalSettingInternal インターフェース実装)

		/// <summary>
		/// 指定した外部マスター関連設定情報を、外部マスター関連設定マスターに登録します。
		/// </summary>
		/// <param name="beExternalMasterRelationalSetting">外部マスター関連設定エンティティ</param>
		/// <returns>外部マスター関連設定処理結果(外部マスター関連設定エンティティ 登録)</returns>
		[MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_Create + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<BEExternalMasterRelationalSetting> IBCExternalMasterRelationalSettingInternal.
			Create_Internal(BEExternalMasterRelationalSetting beExternalMasterRelationalSetting)
		{
			// The context receives the method code and the entity, so its constraints and Execute
			// work on the same object.
			BCExternalMasterRelationalSettingCreateMethodContext methodContext = new BCExternalMasterRelationalSettingCreateMethodContext(
			MethodCode_Create,
			beExternalMasterRelationalSetting);

			// Constraints are validated first, so Execute runs only when validation did not report
			// Error.
			BusinessEntityResult<BEExternalMasterRelationalSetting> result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した外部マスター関連設定情報で、外部マスター関連設定マスターを更新します。
		/// </summary>
		/// <param name="beExternalMasterRelationalSetting">外部マスター関連設定エンティティ</param>
		/// <returns>外部マスター関連設定処理結果(外部マスター関連設定エンティティ 更新)</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<BEExternalMasterRelationalSetting> IBCExternalMasterRelationalSettingInternal.
			Modify_Internal(BEExternalMasterRelationalSetting beExternalMasterRelationalSetting)
		{
			// Follows the same validate-then-execute order as Create, with the modify context and
			// its own method code.
			BCExternalMasterRelationalSettingModifyMethodContext methodContext = new BCExternalMasterRelationalSettingModifyMethodContext(
			MethodCode_Modify,
			beExternalMasterRelationalSetting);

			BusinessEntityResult<BEExternalMasterRelationalSetting> result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した外部マスター関連設定情報に従い、外部マスター関連設定マスターから情報を削除します。
		/// </summary>
		/// <param name="beExternalMasterRelationalSetting">外部マスター関連設定エンティティ</param>
		/// <returns>外部マスター関連設定処理結果</returns>
		[MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_Erase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessResult IBCExternalMasterRelationalSettingInternal.
			Erase_Internal(BEExternalMasterRelationalSetting beExternalMasterRelationalSetting)
		{
			// Erase returns a plain BusinessResult, so no entity comes back, whether validation
			// fails or execution runs.
			BCExternalMasterRelationalSettingEraseMethodContext methodContext = new BCExternalMasterRelationalSettingEraseMethodContext(
			MethodCode_Erase,
			beExternalMasterRelationalSetting);

			BusinessResult result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した条件に一致する外部マスター関連設定情報を、外部マスター関連設定マスターから検索し、返却します。
		/// </summary>
		/// <param name="beCondition">外部マスター関連設定問合せ</param>
		/// <returns>外部マスター関連設定処理結果(外部マスター関連設定エンティティリスト 検索)</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEExternalMasterRelationalSetting>> IBCExternalMasterRelationalSettingInternal.
			Find_Internal(BEExternalMasterRelationalSettingCondition beCondition)
		{
			// Find runs its search under a required transaction as well, and a validation error is
			// returned before any search is made.
			BCExternalMasterRelationalSettingFindMethodContext methodContext = new BCExternalMasterRelationalSettingFindMethodContext(
			MethodCode_Find,
			beCondition);

			BusinessEntityResult<List<BEExternalMasterRelationalSetting>> result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した管理情報を持つ外部マスター関連設定情報を外部マスター関連設定マスターから取得し、返却します。
		/// </summary>
		/// <param name="id">整理番号</param>
		/// <returns>外部マスター関連設定処理結果(外部マスター関連設定エンティティ 取得)</returns>
		[MethodException(ExceptionVerbType.Get, ErrCode = ErrCode + MethodCode_Get + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityWithLockResult<BEExternalMasterRelationalSetting> IBCExternalMasterRelationalSettingInternal.
			Get_Internal(int id)
		{
			// Get takes only the id and returns a result type that includes lock information.
			BCExternalMasterRelationalSettingGetMethodContext methodContext = new BCExternalMasterRelationalSettingGetMethodContext(
			MethodCode_Get,
			id);

			BusinessEntityWithLockResult<BEExternalMasterRelationalSetting> result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した条件に一致する外部マスター関連設定情報を、外部マスター関連設定マスターから検索し、件数を返却します。
		/// </summary>
		/// <param name="beCondition">外部マスター関連設定問合せ</param>
		/// <returns>外部マスター関連設定処理結果(件数取得)</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + MethodCode_GetCount + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessIntResult IBCExternalMasterRelationalSettingInternal.
			GetCount_Internal(BEExternalMasterRelationalSettingCondition beCondition)
		{
			// The count uses the Find verb for exception handling but has its own method code,
			// BCEMR070, in its error code.
			BCExternalMasterRelationalSettingGetCountMethodContext methodContext = new BCExternalMasterRelationalSettingGetCountMethodContext(
			MethodCode_GetCount,
			beCondition);

			BusinessIntResult result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した外部マスター関連設定リストを、外部マスター関連設定マスターに一括登録します。
		/// </summary>
		/// <param name="beExternalMasterRelationalSettingList">外部マスター関連設定エンティティリスト</param>
		/// <returns>外部マスター関連設定処理結果(外部マスター関連設定エンティティリスト 一括登録)</returns>
		[MethodException(ExceptionVerbType.Create, ErrCode = ErrCode + MethodCode_BatchCreate + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEExternalMasterRelationalSetting>> IBCExternalMasterRelationalSettingInternal.
			BatchCreate_Internal(List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList)
		{
			// The whole list goes to one context, and one validation result covers all of its
			// entries before any of them is created.
			BCExternalMasterRelationalSettingBatchCreateMethodContext methodContext = new BCExternalMasterRelationalSettingBatchCreateMethodContext(
			MethodCode_BatchCreate,
			beExternalMasterRelationalSettingList);

			BusinessEntityResult<List<BEExternalMasterRelationalSetting>> result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した外部マスター関連設定リストで、外部マスター関連設定マスターを一括更新します。
		/// </summary>
		/// <param name="beExternalMasterRelationalSettingList">外部マスター関連設定エンティティリスト</param>
		/// <returns>外部マスター関連設定処理結果(外部マスター関連設定エンティティリスト 一括更新)</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + MethodCode_BatchModify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEExternalMasterRelationalSetting>> IBCExternalMasterRelationalSettingInternal.
			BatchModify_Internal(List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList)
		{
			// As with BatchCreate, one context validates and then updates the whole list in a
			// single call.
			BCExternalMasterRelationalSettingBatchModifyMethodContext methodContext = new BCExternalMasterRelationalSettingBatchModifyMethodContext(
			MethodCode_BatchModify,
			beExternalMasterRelationalSettingList);

			BusinessEntityResult<List<BEExternalMasterRelationalSetting>> result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		/// <summary>
		/// 指定した外部マスター関連設定リストに従い、外部マスター関連設定マスターから情報を一括削除します。
		/// </summary>
		/// <param name="beExternalMasterRelationalSettingList">外部マスター関連設定エンティティリスト</param>
		/// <returns>外部マスター関連設定処理結果(外部マスター関連設定エンティティリスト 一括削除)</returns>
		[MethodException(ExceptionVerbType.Erase, ErrCode = ErrCode + MethodCode_BatchErase + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessResult IBCExternalMasterRelationalSettingInternal.
			BatchErase_Internal(List<BEExternalMasterRelationalSetting> beExternalMasterRelationalSettingList)
		{
			// Batch erase returns a plain BusinessResult, as the single erase does.
			BCExternalMasterRelationalSettingBatchEraseMethodContext methodContext = new BCExternalMasterRelationalSettingBatchEraseMethodContext(
			MethodCode_BatchErase,
			beExternalMasterRelationalSettingList);

			BusinessResult result = methodContext.ValidateConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			return methodContext.Execute();
		}

		#endregion
	}
}
