/*
 * Serves the account-attribute-group master through two entry points. Find validates the search
 * condition through a BCKmkAttributeGroupMethodContext and returns the error result as soon as a
 * constraint fails. Otherwise it fills Target from a data-access Select with that same condition.
 * SyncCache delegates the cache refresh to the data-access layer and wraps the integer it returns
 * in a BusinessIntResult. Error codes attached to each method join its method code with
 * ExpErrCode, for example "BCKAG050" + "900".
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	//
	// マスタ：勘定科目属性グループ
	// 

	[TORMETO.BaseFramework.SessionContext(SessionMode.Required)]
	[TORMETO.BaseFramework.ExceptionContext("勘定科目属性グループ", "BCKAG", ServerLayerType.BusinessComponent)]
	[TORMETO.BaseFramework.LoggingContext()]
	[TORMETO.BaseFramework.OperationLogContext()]
	public class BCKmkAttributeGroup : System.ContextBoundObject, IBCKmkAttributeGroup
	{
		internal const string Info = "勘定科目属性グループ";
		internal const string ErrCode = "BCKAG";
		internal const string ExpErrCode = "900";

		#region 内部処理で使用する定数

		/// <summary>
		/// メソッドコード定義
		/// </summary>
		private const string MethodCode_Find = "BCKAG050";
		private const string MethodCode_SyncCache = "BCKAG120";

		/// <summary>
		/// Holds the name of a database unique key. It lets error handling recognise violations of
		/// the group-type/pattern uniqueness rule by name.
		/// </summary>
		internal static class DbConstraints
		{
			public const string UK_KmkAttributeGroup_GroupType_Pattern = "UK_KmkAttributeGroup_GroupType_Pattern";
		}

		#endregion

		#region Publicメソッド

		#region 取得処理

		/// <summary>
		/// 指定された検索条件に基づきマスタ情報を取得します。
		/// </summary>
		/// <param name="beCondition">検索条件</param>
		/// <returns>取得結果</returns>
		[TORMETO.BaseFramework.TransactionSupport(BaseFramework.TransactionMode.Supported)]
		[MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Find + ExpErrCode)]
		public BusinessEntityResult<List<BEKmkAttributeGroup>> Find(BEKmkAttributeGroupCondition beCondition)
		{
			BusinessEntityResult<List<BEKmkAttributeGroup>> result = new BusinessEntityResult<List<BEKmkAttributeGroup>>();

			// ※開始処理
			result = (BusinessEntityResult<List<BEKmkAttributeGroup>>)new BCKmkAttributeGroupMethodContext(result)
			{
				// The condition must be set on the context, because
				// ExceptionConstraintConditionSpec checks the context's Condition rather than the
				// method argument.
				Condition = beCondition,
				MethodCode = MethodCode_Find,
				Constraints = { new ExceptionConstraintConditionSpec() },
			}.CheckConstraints();

			// 処理結果チェック
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			// 業務処理
			DAKmkAttributeGroup daKmkAttributeGroup = DAFactory.Instance.CreateDAKmkAttributeGroup();
			// The result object comes from CheckConstraints, so it already carries the context's
			// status when Target is assigned.
			result.Target = daKmkAttributeGroup.Select(beCondition);

			// 終了処理
			return result;
		}

		#endregion

		#region キャッシュの同期化

		/// <summary>
		/// キャッシュに格納されている全ての勘定科目属性グループ情報を、最新のものに更新します。
		/// </summary>
		/// <returns>処理結果</returns>
		[TORMETO.BaseFramework.TransactionSupport(BaseFramework.TransactionMode.NotSupported)]
		[MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_SyncCache + ExpErrCode)]
		public BusinessIntResult SyncCache()
		{
			// No constraint check or method context is involved. The data-access return value is
			// passed through as BusinessValue unchanged.
			return new BusinessIntResult()
			{
				BusinessValue = DAFactory.Instance.CreateDAKmkAttributeGroup().SyncCache()
			};
		}

		#endregion

		#endregion

	}
}
