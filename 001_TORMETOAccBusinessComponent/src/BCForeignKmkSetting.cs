/*
 * Provides the business operations for linked-account settings: updating stored rows, searching
 * them, and an internal year-carryover that bulk-inserts settings for a new year. Each operation
 * builds a BCForeignKmkSettingMethodContext around its result object. It loads that context with
 * targets or a condition plus a method code, and checks its constraints before any data-access
 * call. Modify first refreshes the per-fiscal-year memory cache, then updates and calls Unlock.
 * The carryover reuses Find to read existing rows, filters and remaps incoming settings through
 * CreateTargetCollection, and turns a duplicate-code index violation into a constraint error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 連携科目の設定を取り扱うビジネスコンポーネント
	/// </summary>
	[ExceptionContext("連携科目の設定", "BCFKS", ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.None)]
	[OperationLogContext]
	public class BCForeignKmkSetting : ContextBoundObject, IBCForeignKmkSettingInternal, IBCForeignKmkSetting
	{
		#region 定数
		/// <summary>
		/// [概　要] 連携科目の設定
		/// </summary>
		internal const string Info = "連携科目の設定";
		/// <summary>
		/// [概　要] エラーコード
		/// </summary>
		internal const string ErrCode = "BCFKS";
		/// <summary>
		/// [概　要] 例外エラーコード
		/// </summary>
		internal const string ExpErrCode = "900";
		/// <summary>[概　要] 更新メソッドコード最大値 </summary>
		private const string MethodCode_Modify = "BCFKS020";
		/// <summary>[概　要] 検索メソッドコード最大値 </summary>
		private const string MethodCode_Find = "BCFKS050";
		/// <summary>[概　要] 年度引継メソッドコード最大値 </summary>
		private const string MethodCode_UpdateAnnual = "BCFKS951";

		/// <summary>
		/// [概　要] 登録時のユニーク制約となるDBオブジェクト名を管理します
		/// </summary>
		internal static class DbConstraints
		{
			/// <summary>
			/// 連携科目の設定テーブルのPKインデックス名
			/// </summary>
			public const string PK_ForeignKmkSetting = "PK_ForeignKmkSetting";
			/// <summary>
			/// 連携科目の設定テーブルの科目コードのユニークインデックス名
			/// </summary>
			public const string UK_ForeignKmkSetting_ForeignKmkCode = "UK_ForeignKmkSetting_ForeignKmkCode";
		}
		#endregion

		/// <summary>
		/// [機　能] 連携科目の設定を修正
		/// </summary>
		/// <param name="beForeignKmkSettingList">ビジネスエンティティ</param>
		/// <returns>ビジネスエンティティと、ビジネスロジック上のエラー情報が格納されているビジネスロジック</returns>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		[OperationLogEntry(OperationLogType.Modify, "連携科目の設定を修正")]
		public BusinessEntityResult<List<BEForeignKmkSetting>> Modify(List<BEForeignKmkSetting> beForeignKmkSettingList)
		{
			// ret is handed to the method context below, and every early return after that point
			// gives back this same object.
			BusinessEntityResult<List<BEForeignKmkSetting>> ret = new BusinessEntityResult<List<BEForeignKmkSetting>>();

			// 会計年度ごとのメモリキャッシュを最新化する
			BusinessResult cacheSyncResult = new AreaUserSyncCacher().SyncCache();
			// A failed cache sync stops the update before any constraint is added or checked.
			if (cacheSyncResult.Status == BusinessStatus.Error)
			{
				// Substring(8) keeps only what follows the first eight characters of the sync
				// error code, so that code must be at least eight characters long; the full sync
				// result stays reachable through InnerResult.
				ret.SetErrorInfo(cacheSyncResult.ErrorCode.Substring(8), cacheSyncResult.ErrorMessage);
				ret.InnerResult = cacheSyncResult;
				return ret;
			}

			BCForeignKmkSettingMethodContext context = new BCForeignKmkSettingMethodContext(ret);
			context.Targets = beForeignKmkSettingList;
			context.MethodCode = MethodCode_Modify;
			// Constraints are added in this order: a null check and a spec check of the list, then
			// the business lock, then a per-entity input-lock check.
			context.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEForeignKmkSetting>());
			context.Constraints.Add(new ExceptionConstraintCollectionSpec<BEForeignKmkSetting>());
			context.Constraints.Add(new ConstraintBeginLock());
			context.Constraints.Add(new ConstraintCollectionInputLockEntity());

			BusinessResult result = context.CheckConstraints();
			if (result.Status == BusinessStatus.Error)
			{
				// Returns ret, not result; ret is the object the context was built with.
				return ret;
			}

			int resultCnt = 0;
			// UpdateAll receives the caller's list directly; its returned list becomes the result
			// target, and the count written to resultCnt is not used.
			ret.Target = DAFactory.Instance.CreateDAForeignKmkSetting().UpdateAll(beForeignKmkSettingList, ref resultCnt);

			// Unlock is reached only when UpdateAll returns normally.
			context.Unlock();
			return ret;
		}

		/// <summary>
		/// [機　能] 連携科目の設定を検索
		/// </summary>
		/// <param name="beCondition">ビジネスエンティティ(condition)</param>
		/// <returns>ビジネスエンティティと、ビジネスロジック上のエラー情報が格納されているビジネスロジック</returns>
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessEntityResult<List<BEForeignKmkSetting>> Find(BEForeignKmkSettingCondition beCondition)
		{
			BusinessEntityResult<List<BEForeignKmkSetting>> ret = new BusinessEntityResult<List<BEForeignKmkSetting>>();

			BCForeignKmkSettingMethodContext context = new BCForeignKmkSettingMethodContext(ret);
			context.Condition = beCondition;
			context.MethodCode = MethodCode_Find;
			context.Constraints.Add(new ExceptionConstraintConditionSpec());

			// Unlike Modify, the constraint result is cast and assigned to ret, so the cast needs
			// CheckConstraints to return a BusinessEntityResult of this type.
			ret = (BusinessEntityResult<List<BEForeignKmkSetting>>)context.CheckConstraints();
			if (ret.Status == BusinessStatus.Error)
			{
				return ret;
			}

			// The year-carryover method also calls Find with a null condition, so the condition
			// check and Select receive null on that path.
			ret.Target = DAFactory.Instance.CreateDAForeignKmkSetting().Select(beCondition);

			return ret;
		}

		#region 内部ロジック
		/// <summary>
		/// The exception error code joins the method code and the suffix, giving "BCFKS951900". As
		/// an explicit interface implementation, this method can only be called through
		/// IBCForeignKmkSettingInternal.
		/// </summary>
		[MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_UpdateAnnual + ExpErrCode)]
		[TransactionSupport(TransactionMode.Required)]
		BusinessEntityResult<List<BEForeignKmkSetting>> IBCForeignKmkSettingInternal.UpdateAnnual_Internal(List<BEForeignKmkSetting> beForeignKmkSettingList, bool reUpdate, List<BEKmk> beKmkList)
		{
			BusinessEntityResult<List<BEForeignKmkSetting>> ret = new BusinessEntityResult<List<BEForeignKmkSetting>>();

			BCForeignKmkSettingMethodContext context = new BCForeignKmkSettingMethodContext(ret);
			context.Targets = beForeignKmkSettingList;
			context.MethodCode = MethodCode_UpdateAnnual;
			context.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEForeignKmkSetting>());
			context.Constraints.Add(new ExceptionConstraintCollectionSpec<BEForeignKmkSetting>());

			// Only the list is validated here; unlike Modify, no business-lock or input-lock
			// constraint is added.
			if (context.CheckConstraints().Status == BusinessStatus.Error)
			{
				return ret;
			}

			// The save list collects everything returned as the result: existing rows when
			// reUpdate is set, then the newly inserted ones. The target list holds only the rows
			// to insert.
			List<BEForeignKmkSetting> saveAnnualForeignKmkSettingList = new List<BEForeignKmkSetting>();
			List<BEForeignKmkSetting> targetAnnualForeignKmkSettingList = new List<BEForeignKmkSetting>();
			if (reUpdate)
			{
				// With reUpdate, all current settings are read via Find(null) and kept in the
				// result. Incoming settings whose code is already stored are dropped from the
				// insert list.
				BusinessEntityResult<List<BEForeignKmkSetting>> findResult = Find(null);
				saveAnnualForeignKmkSettingList.AddRange(findResult.Target);
				targetAnnualForeignKmkSettingList.AddRange(CreateTargetCollection(beKmkList, beForeignKmkSettingList, findResult.Target));
			}
			else
			{
				// Without reUpdate, every incoming setting is inserted after
				// CreateTargetCollection resets its Id and remaps its KmkId.
				targetAnnualForeignKmkSettingList.AddRange(CreateTargetCollection(beKmkList, beForeignKmkSettingList));
			}

			try
			{
				int resultCnt;
				// BatchInsert returns the inserted entities, which are appended after any existing
				// rows; resultCnt is not used.
				List<BEForeignKmkSetting> newForeignKmkSettingList = DAFactory.Instance.CreateDAForeignKmkSetting().BatchInsert(targetAnnualForeignKmkSettingList, out resultCnt);
				saveAnnualForeignKmkSettingList.AddRange(newForeignKmkSettingList);
			}
			catch (DuplicateKeyConstraintException ex)
			{
				ConstraintUnique constraint = null;

				// インデックス名で判定する
				switch (ex.Constraint)
				{
					// Only a violation of the unique index on the linked-account code becomes
					// business error 001, with a message for bulk creation. Any other
					// duplicate-key violation, including one on the primary key, is rethrown.
					case DbConstraints.UK_ForeignKmkSetting_ForeignKmkCode:
						constraint = new ConstraintUnique("001", ErrorMessageConstraint.GetUniqueCodeMessage2(Info, "一括作成"));
						break;

					// 分類外のエラーは表示しない
					default:
						throw;
				}

				// ret.Target is never set on this path; the result of SetConstraintError is
				// returned instead.
				return (BusinessEntityResult<List<BEForeignKmkSetting>>)context.SetConstraintError(constraint);
			}

			ret.Target = saveAnnualForeignKmkSettingList;
			return ret;
		}

		/// <summary>
		/// 設定対象の連携科目の設定リストを作成
		/// </summary>
		/// <param name="beKmkList">BE:科目</param>
		/// <param name="foreignKmkSettingList">連携科目の設定リスト</param>
		/// <param name="updateAreaForeignKmkSettingList">更新区分移行を行う連携科目の設定リスト</param>
		/// <returns>設定対象の連携科目の設定リスト</returns>
		private List<BEForeignKmkSetting> CreateTargetCollection(List<BEKmk> beKmkList, List<BEForeignKmkSetting> foreignKmkSettingList, List<BEForeignKmkSetting> updateAreaForeignKmkSettingList = null)
		{
			// The new list holds the same entity objects as foreignKmkSettingList, so the Id and
			// KmkId changes below also alter the caller's entities.
			List<BEForeignKmkSetting> targetForeignKmkSettingList = new List<BEForeignKmkSetting>();
			targetForeignKmkSettingList.AddRange(foreignKmkSettingList);

			// 更新区分移行を行う連携科目の設定にあった場合は排除する
			if (updateAreaForeignKmkSettingList != null)
			{
				// Codes are compared with a comparer built from the current database's collation
				// type, not plain string equality.
				BPContext context = CallContextAccessor.GetBPContext();
				DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(context.DatabaseName).BusinessValue;
				HashSet<string> updateAreaForeignKmkCodeHashSet = new HashSet<string>(
					updateAreaForeignKmkSettingList.Select((entity) => { return entity.ForeignKmkCode; }), StringTool.CreateEqualityComparer(collationType));
				targetForeignKmkSettingList.RemoveAll((target) => { return updateAreaForeignKmkCodeHashSet.Contains(target.ForeignKmkCode); });
			}

			// 会計年度別科目IdのものをPKIdで置き換える
			Dictionary<int, BEKmk> orgIdKeyKmkDict = new Dictionary<int, BEKmk>();
			// Builds a map from OrgId to kmk, skipping entries whose OrgId is 0 and keeping the
			// first kmk seen for each OrgId.
			beKmkList.ForEach((beKmk) =>
			{
				if (beKmk.OrgId != 0 && !orgIdKeyKmkDict.ContainsKey(beKmk.OrgId))
				{
					orgIdKeyKmkDict.Add(beKmk.OrgId, beKmk);
				}
			});
			// Each target gets Id 0, and its KmkId is looked up as an OrgId and replaced by that
			// kmk's Id. For example, a kmk with OrgId 15 and Id 42 turns KmkId 15 into 42, while a
			// KmkId of 7 with no matching OrgId becomes 0.
			targetForeignKmkSettingList.ForEach((beForeignKmkSetting) =>
			{
				// Idは必ず0にする
				beForeignKmkSetting.Id = 0;

				BEKmk tmpBeKmk;
				if (orgIdKeyKmkDict.TryGetValue(beForeignKmkSetting.KmkId, out tmpBeKmk))
				{
					beForeignKmkSetting.KmkId = tmpBeKmk.Id;
				}
				else
				{
					// KmkIdも実装必要ないものは必ず0とする
					beForeignKmkSetting.KmkId = 0;
				}
			});

			return targetForeignKmkSettingList;
		}
		#endregion

		#region 内部クラス
		/// <summary>
		/// [概　要] 登録済みのエンティティであるか調べる制約クラス
		/// </summary>
		private class ConstraintCollectionInputLockEntity : IBusinessConstraint
		{
			/// <summary>
			/// [機　能] メソッドコンテキストを継承したオブジェクトにビジネスコンポーネントを実行させます。
			/// [備　考] 必要な入力値やメソッド固有の情報はメソッドコンテキストからプロパティを経由して取得してください。
			/// </summary>
			/// <param name="methodContext">メソッドコンテキスト</param>
			public void Check(BCMethodContext methodContext)
			{
				// 実際にはBCForeignKmkSettingMethodContext
				BCForeignKmkSettingMethodContext context = methodContext as BCForeignKmkSettingMethodContext;
				// When the context is of another type, the check returns without examining any
				// entity.
				if (context == null)
				{
					return;
				}
				
				// One constraint instance, set up for registration with the area-combination
				// message, is reused for every entity in Targets, and context.Target is set to
				// each entity before its check.
				ConstraintInputLockEntity tmpConstraint = new ConstraintInputLockEntity(ConstraintCheckType.Register, ConstraintInputLockEntity.MessageType.CombinationArea);
				foreach (BEForeignKmkSetting entity in context.Targets)
				{
					context.Target = entity;
					if (methodContext.CheckConstraint(tmpConstraint).Status == BusinessStatus.Error)
					{
						// Stops at the first entity that fails, so later entities are not checked.
						break;
					}
				}
				// 元に戻しておく
				methodContext.Target = null;
			}
		}
		#endregion
	}
}
