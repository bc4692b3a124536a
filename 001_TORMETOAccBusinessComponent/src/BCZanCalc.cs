/*
 * Computes balance totals for a condition entity, with the public entry points first syncing local
 * master caches and then running a list of constraints through a BCZanCalcMethodContext before any
 * data access. Calculate and CalculateMonthly follow the same path: sync masters, register
 * constraints, call CheckConstraints, query through DAFactory, and then post-process the rows.
 * Post-processing zeroes the amounts for Kmk ids under a Calc master lock and, on request, drops
 * rows for locked Bu ids. The IBCZanCalcInternal members mostly clone the condition, resolve its
 * DataType through GetDataType and pass it to the DA layer, and CalculateBlock_Internal splits
 * long id lists into batches over Calculate_Internal. The nested constraint checks a group type
 * against the trial balance layout and writes that group's DrCrMode back onto the condition it
 * checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using System.Runtime.Remoting.Messaging;

using TORMETO.BaseFramework;
using TORMETO.Services;
using TORMETO.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints; 
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// ビジネスコンポーネント：残高集計ビジネスルール実装クラス
	/// &lt;残高集計&gt;機能に含まれるビジネスルールを実装するクラスです。
	/// </summary>
	[ExceptionContextAttribute("残高集計", "BCZAN", ServerLayerType.BusinessComponent)]
	[LoggingContextAttribute(),
	SessionContextAttribute(SessionMode.None)]
	public class BCZanCalc : ContextBoundObject, IBCZanCalc, IBCZanCalcInternal
	{
		#region メッセージ定義 *******************************************************

		internal const string 
			Name 	= "残高集計",
			Code 	= "BCZAN";

		/// <summary>
		/// ExpErrCode is appended to a method code to form the ErrCode of each
		/// MethodExceptionAttribute, so MethodCode_Calculate + ExpErrCode gives "BCZAN080900".
		/// </summary>
		internal const string 
			ExpErrCode	= "900";
		
		// メソッドコードは全て異なる必要がある
		private const string
			MethodCode_Calculate			= "BCZAN080",
			MethodCode_ZanCalc				= "BCZAN907",
			MethodCode_IsExist				= "BCZAN908",
			MethodCode_CalcMonthly			= "BCZAN909",
			MethodCode_IsExistMonthly		= "BCZAN910",
			MethodCode_CalcSE				= "BCZAN911",
			MethodCode_CalculateMonthly		= "BCZAN926";

		#endregion

		/// <summary>
		/// 残高集計を行います。
		/// </summary>
		[MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_Calculate + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		public BusinessEntityResult<List<BEZanCalc>> Calculate(BEZanCalcCondition beZanCalcCondition)
		{
			// beResult is handed to the method context so that constraint failures are recorded on
			// it, and the variable is later replaced by the object CheckConstraints returns.
			BusinessEntityResult<List<BEZanCalc>> beResult = new BusinessEntityResult<List<BEZanCalc>>();

			// メソッドコンテキストの生成
			BCZanCalcMethodContext methodContext = new BCZanCalcMethodContext(beResult);

			// 必要なローカルマスタを同期化
			// (科目)
			// (部門)
			// (部門グループ)
			// (科目属性グループ)
			BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
			// The cacher list is built before one SyncCacheLocalMasters call, and
			// KmkAttributeGroupCacher joins it only under the same condition that registers
			// ExceptionConstraintNotExistGroupType further down.
			syncCacher.SyncCachers.Add(new KmkSyncCacher());
			syncCacher.SyncCachers.Add(new BuSyncCacher());
			syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
			if (beZanCalcCondition != null && beZanCalcCondition.CalcWay == CalcWayForZanCalc.ByKmkAttributeGroup && beZanCalcCondition.GroupType != 0)
			{
				// 指定グループ指定の場合のみキャッシュを必要とする
				syncCacher.SyncCachers.Add(new KmkAttributeGroupCacher());
			}
			// A failed sync returns before any constraint is registered; the inner ErrorCode is
			// kept from its ninth character on, so it must be at least eight characters long, and
			// the cacher's full result is chained as InnerResult.
			if (!syncCacher.SyncCacheLocalMasters())
			{
				beResult.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
				beResult.InnerResult = syncCacher.Result;
				return beResult;
			}

			// チェック対象、メソッドコードの設定
			methodContext.Condition		= beZanCalcCondition;
			methodContext.MethodCode	= MethodCode_Calculate;

			// 物理チェック
			// このメソッドで実行可能か検査
			// 1:検索条件エンティティがnullでないこと。
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			
			// 3:検索条件エンティティの内容が問題ないこと。
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			// 4:指定したグループ集計かつ指定グループが入力されている場合、それが存在すること。
			if (beZanCalcCondition != null && beZanCalcCondition.CalcWay == CalcWayForZanCalc.ByKmkAttributeGroup && beZanCalcCondition.GroupType != 0)
			{
				// Besides checking that the group exists, this constraint sets GroupDrCrMode on
				// this same beZanCalcCondition object (it is methodContext.Condition), so the
				// clone taken after the check carries the group's direction.
				methodContext.Constraints.Add(new ExceptionConstraintNotExistGroupType());
			}

			// 5:部門が指定されている場合、その部門が所属部門外でないこと。
			if (beZanCalcCondition != null && beZanCalcCondition.BuCondition != null 
				&& beZanCalcCondition.BuCondition.BuId > 0)
			{
				// Added only when BuId is positive; a null BuCondition or a BuId of 0 skips the
				// check entirely.
				methodContext.Constraints.Add(new ConstraintExsistRefMasterOtherCondition(ConstraintExsistRefMasterOtherCondition.CheckType.Bu));
			}

			// 7:部門（本体部門）がロック対象ではないこと。
			if (beZanCalcCondition != null && RequiredLockBuConstraintCheck(beZanCalcCondition))
			{
				// For ByKmkAttributeGroup and BuOmit, IsExcludeLockBuZan chooses between two
				// treatments: when false, a locked Bu fails this constraint; when true, the
				// constraint is skipped and rows for locked Bu ids are removed after the
				// calculation instead.
				methodContext.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));
			}

			// *** 集計可能の制約 *********************
			// 9:参照マスタ（科目）の中で集計可能でないものがないこと。
			methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.ZanCalcKmk, ConstraintRefMasterLockRefMaster.EntityType.Condition));

			// 10:参照マスタ（部門）の中で集計可能でないものがないこと。
			methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.ZanCalcBu, ConstraintRefMasterLockRefMaster.EntityType.Condition));

			// 14:科目がロック対象ではないこと。
			methodContext.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.ZanCalcKmk, ConstraintRefMasterLock.MessageType.Calc));

			// 制約チェック
			beResult = (BusinessEntityResult<List<BEZanCalc>>)methodContext.CheckConstraints();
			// On a constraint error the caller receives the constraint result, and no balance
			// query runs.
			if (beResult.Status == BusinessStatus.Error) return beResult;

			BusinessEntityResult<List<BEZanCalc>> beZanCalcResult = null;

			//残高集計に条件を登録する
			BEZanCalcCondition zanCalcCondition = beZanCalcCondition;
			if (beZanCalcCondition.CalcWay == CalcWayForZanCalc.ByKmkAttributeGroup && beZanCalcCondition.GroupType != 0)
			{
				// The condition is cloned before its KmkIdList is overwritten, and the ids come
				// from methodContext.CalculationKmkList as it stands after CheckConstraints. If
				// that list holds entries with Id 11 and 12, the query runs with KmkIdList [11,
				// 12] whatever ids the caller sent.
				zanCalcCondition = beZanCalcCondition.Clone();
				zanCalcCondition.KmkIdList.Clear();
				zanCalcCondition.KmkIdList.AddRange(methodContext.CalculationKmkList.ConvertAll<int>(item => { return item.Id; }));
			}

			// 残高集計　実施
			beZanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, methodContext.Comp);

			// Filtering decisions use the caller's condition, not the clone. If
			// RetrieveMasterLockList returns false, the method returns beResult, the
			// constraint-check result, rather than the computed totals.
			if (RequiredExcludeLockBuZan(beZanCalcCondition))
			{
				// 本体部門抜き残高の場合、ロックされた本体部門の残高を返却しない
				if (!methodContext.RetrieveMasterLockList(MasterLockItemType.Bu)) return beResult;
				// Target may become a new, shorter list; see GetExcludedLockBuZanCalcList.
				beZanCalcResult.Target = GetExcludedLockBuZanCalcList(beZanCalcResult.Target, methodContext.MasterLockListBu);
			}

			// 科目ロック対象残高を除外する
			if (beZanCalcCondition.CalcWay != CalcWayForZanCalc.ByKmkAttributeGroup)
			{
				// For every calc way except ByKmkAttributeGroup, a row whose KmkId has a Calc-type
				// lock keeps its place in the list but has all six amounts set to zero, so the
				// caller still sees that Kmk.
				methodContext.RetrieveMasterLockList(MasterLockItemType.Kmk);
				beZanCalcResult.Target.ForEach(zanCalc => {
					if (methodContext.MasterLockListKmk.Exists(masterLock => {
						return masterLock.LockType == MasterLockType.Calc && masterLock.LockKmkId == zanCalc.KmkId; }))
					{
						zanCalc.ZenZanMoney = 0;
						zanCalc.ZenZanTaxMoney = 0;
						zanCalc.DrMoney = 0;
						zanCalc.DrTaxMoney = 0;
						zanCalc.CrMoney = 0;
						zanCalc.CrTaxMoney = 0;
					}
				});
			}
			
			// 残高集計を実行し、リストを返す
			return beZanCalcResult;
		}

		/// <summary>
		/// 本体集計ロック部門の制約追加要否をチェックする。
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <returns>本体集計ロック部門の集計対象外フラグの追加要否</returns>
		private bool RequiredLockBuConstraintCheck(BEZanCalcCondition beZanCalcCondition)
		{
			// Returns true only for ByKmkAttributeGroup or BuOmit with IsExcludeLockBuZan false.
			// For example, BuOmit with false gives true, BuOmit with true gives false, and any
			// other CalcWay gives false.
			if ((beZanCalcCondition.CalcWay != CalcWayForZanCalc.ByKmkAttributeGroup)
				&& (beZanCalcCondition.CalcWay != CalcWayForZanCalc.BuOmit)) return false;

			return !beZanCalcCondition.IsExcludeLockBuZan;
		}

		/// <summary>
		/// 本体集計ロック部門抜きの残高を集計するか確認する
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <returns>確認結果（True:集計する/False:集計しない）</returns>
		private bool RequiredExcludeLockBuZan(BEZanCalcCondition beZanCalcCondition)
		{
			// This is the mirror of RequiredLockBuConstraintCheck: for the same two calc ways
			// exactly one of the two helpers is true, and for every other calc way both are false.
			if ((beZanCalcCondition.CalcWay != CalcWayForZanCalc.ByKmkAttributeGroup)
				&& (beZanCalcCondition.CalcWay != CalcWayForZanCalc.BuOmit)) return false;

			return beZanCalcCondition.IsExcludeLockBuZan;
		}

		/// <summary>
		/// 部門ロック（本体集計）対象外の集計リストを取得する
		/// </summary>
		/// <param name="zanClacList">集計リスト</param>
		/// <param name="buMasterLockList">部門ロックリスト</param>
		/// <returns>部門ロック（本体集計）対象外の集計リスト</returns>
		private List<BEZanCalc> GetExcludedLockBuZanCalcList(List<BEZanCalc> zanClacList
			, List<BEMasterLock> buMasterLockList)
		{
			// Only locks of type Calc count. The HashSet folds duplicate Bu ids together and makes
			// each row's lookup constant time.
			HashSet<int> lockedBuIds = new HashSet<int>(buMasterLockList
				.Where(masterLock => masterLock.LockType == MasterLockType.Calc)
				.Select(masterLock => masterLock.LockBuId));
			// With no Calc locks the same list instance is returned unchanged; otherwise FindAll
			// builds a new list. For example, Calc locks on Bu 3 with rows for Bu 1, 3, 3 and 5
			// leave the rows for 1 and 5.
			if (lockedBuIds.Count == 0) return zanClacList;

			// ロック対象の本体部門の残高を除外した残高集計結果
			return zanClacList.FindAll(zanClac => !lockedBuIds.Contains(zanClac.BuId));
		}

		/// <summary>
		/// 残高集計をブロックごとに行います。
		/// </summary>
		/// <remarks>
		/// 科目は500件、補助は1000件ずつに分割して集計する。
		/// </remarks>
		[MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_ZanCalc + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessEntityResult<List<BEZanCalc>> IBCZanCalcInternal.CalculateBlock_Internal(BEZanCalcCondition beZanCalcCondition, List<int> kmkIdList, List<int> hojoIdList, BEComp comp)
		{
			// 処理時間計測
			Stopwatch sw = new Stopwatch();
			sw.Start();

			// These caps bound how many ids go into a single Calculate_Internal call.
			int maxKmkCount = 500;  // 1回当たりの最大科目個数
			int maxHojoCount = 1000; // 1回当たりの最大補助個数
			// One clone is reused for every batch, with its HojoIdList and KmkIdList cleared and
			// refilled before each call.
			BEZanCalcCondition tmpBeZanCalcCondition = beZanCalcCondition.Clone();
			BusinessEntityResult<List<BEZanCalc>> zanCalcPartResult = new BusinessEntityResult<List<BEZanCalc>>() { Target = new List<BEZanCalc>() };
			int resultHojoCount = 0;
			int resultKmkCount = 0;
			int searchHojoCursor = 0;
			int searchKmkCursor = 0;
			// 最大個数まで(またはなくなるまで)補助を選択するループ
			if (hojoIdList == null) hojoIdList = new List<int>();
			// Each outer pass takes up to 1000 Hojo ids from searchHojoCursor, and the loop ends
			// on the first pass that takes none. With 2500 Hojo and 600 Kmk ids, the Hojo batches
			// are 1000, 1000 and 500, each paired with Kmk batches of 500 and 100, for six calls.
			// The fourth pass takes 0 Hojo ids, skips the inner loop and ends.
			do
			{
				tmpBeZanCalcCondition.HojoIdList.Clear();
				for (int i = 0; i < maxHojoCount; i++)
				{
					// 補助がなければ終了
					if (hojoIdList.Count <= i + searchHojoCursor) break;

					// 補助条件を追加
					tmpBeZanCalcCondition.HojoIdList.Add(hojoIdList[i + searchHojoCursor]);
				}
				// 取得件数(追加された条件数)
				resultHojoCount = tmpBeZanCalcCondition.HojoIdList.Count;

				// 補助が０件または検索できる補助がある場合ループ開始
				if (hojoIdList.Count == 0 || 0 < tmpBeZanCalcCondition.HojoIdList.Count)
				{
					// An empty Hojo list still gets one pass with no Hojo filter. With 1200 Kmk
					// ids that pass makes calls for 500, 500 and 200 ids, and the outer loop then
					// stops because resultHojoCount is 0.
					do
					{
						tmpBeZanCalcCondition.KmkIdList.Clear();
						for (int i = 0; i < maxKmkCount; i++)
						{
							// 科目がなければ終了
							if (kmkIdList.Count <= i + searchKmkCursor) break;
							// 科目条件を追加
							tmpBeZanCalcCondition.KmkIdList.Add(kmkIdList[i + searchKmkCursor]);
						}
						// 取得件数(追加された条件数)
						resultKmkCount = tmpBeZanCalcCondition.KmkIdList.Count;

						// 検索条件があれば残高集計を実行
						if (0 < resultKmkCount)
						{
							// Each batch's Target rows are appended in the order the batches run;
							// an empty kmkIdList makes no call at all.
							zanCalcPartResult.Target.AddRange(
								BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(tmpBeZanCalcCondition, comp).Target);
						}

						// カーソル移動
						searchKmkCursor += resultKmkCount;
					} while (resultKmkCount != 0); // 科目テーブル分ループ
				}
				// カーソル初期化
				searchKmkCursor = 0;
				// カーソル移動
				searchHojoCursor += resultHojoCount;

			} while (resultHojoCount != 0);      // 補助テーブル分ループ

			// 処理時間計測
			sw.Stop();

			// The merged list is returned with the status of a freshly built result.
			return zanCalcPartResult;
		}

		/// <summary>
		/// 科目残高データの存在を確認する。
		/// </summary>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_IsExist + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessEntityResult<List<int>> IBCZanCalcInternal.ExistsKmkZan_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp)
		{
			BusinessEntityResult<List<int>> beResult = new BusinessEntityResult<List<int>>();

			// 科目残高データの存在を確認する。
			List<int> kmkZanIdList = null;
			// Resolving DataType on a clone leaves the caller's condition as it was.
			BEZanCalcCondition beZanCalcConditionTemp = beZanCalcCondition.Clone();
			beZanCalcConditionTemp.DataType = GetDataType(comp, beZanCalcConditionTemp);
			kmkZanIdList = DAFactory.Instance.CreateDAZanCalc().ExistsKmkZan(beZanCalcConditionTemp, comp);

			// 科目IDリストを作成
			List<int> kmkIdList = new List<int>();
			// The result keeps the caller's KmkIdList order and drops ids with no balance data.
			// For example, condition ids [5, 3, 9] and DA ids [9, 5] give [5, 9]; a duplicated
			// condition id appears twice.
			if (kmkZanIdList != null && 0 < kmkZanIdList.Count)
			{
				// 検索条件の科目ID順から検索結果で絞り込み
				beZanCalcCondition.KmkIdList.ForEach(conditionId => {
					if (kmkZanIdList.Exists(zanKmkId => { return zanKmkId == conditionId; }))
					{
						kmkIdList.Add(conditionId);
					}
				});
			}
			// When the DA returns null or nothing, Target is an empty list, not null.
			beResult.Target = kmkIdList;
			return beResult;
		}

		/// <summary>
		/// 補助レベルの検索で、補助レベルを取得する。
		/// </summary>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_IsExist + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessEntityResult<List<int>> IBCZanCalcInternal.ExistsHojoZan_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp)
		{
			BusinessEntityResult<List<int>> result = new BusinessEntityResult<List<int>>();

			// 文字列条件が存在している場合は使用するテーブルを変更
			BEZanCalcCondition condition = beZanCalcCondition.Clone();
			// Unlike the Kmk variant, the DA's Hojo id list is returned as is, with no reordering
			// against the condition.
			condition.DataType = GetDataType(comp, condition);

			// 補助残高データの存在を確認する。
			result.Target = DAFactory.Instance.CreateDAZanCalc().ExistsHojoZan(condition, comp);

			return result;
		}

		/// <summary>
		/// 指定グループから条件の調整を行う
		/// </summary>
		/// <param name="beCondition">集計条件</param>
		/// <param name="beComp">会社のエンティティ</param>
		private void AdjustGroupType(BEZanCalcCondition beCondition, TORMETO.Acc.BusinessEntity.BEComp beComp)
		{
			// Does nothing unless the condition groups by Kmk attribute group with a non-zero
			// GroupType.
			if (beCondition.CalcWay != CalcWayForZanCalc.ByKmkAttributeGroup 
				|| beCondition.GroupType == 0) return;

			// 試算表パターンを取得
			BusinessEntityResult<List<BETrialBalanceHeader>> headeResult
				= BCFactory.Instance.CreateBCTrialBalancePattern().Find(new BETrialBalancePatternCondition()
					{
						DataPattern = beComp.DefaultKmkAttributePattern,
					});

			// レイアウトを取得
			BusinessEntityResult<List<BETrialBalanceLayout>> layoutResult
				= BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(new BETrialBalanceLayoutAndEditCondition()
				{
					TrialBalanceHeaderId = headeResult.Target[0].Id,
				});

			// 集計グループを取得
			BusinessEntityResult<List<BEKmkAttributeGroup>> groupResult
				= BCFactory.Instance.CreateBCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition()
					{
						Pattern = beComp.DefaultKmkAttributePattern,
						ByCache = true,
					});

			// 科目マスタを取得
			BusinessEntityResult<List<BEKmk>> kmkResult
				= BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
					{
						Pattern = beComp.DefaultKmkAttributePattern,
						ByCache = true,
					});

			// 整理
			BETrialBalanceAxisCondition conditionAxis = new BETrialBalanceAxisCondition()
			{
				Header = headeResult.Target[0],
				LayoutList = layoutResult.Target.FindAll(layout => {return layout.DisplayItemType == DisplayItemType.KmkAttri; }),
				KmkAttributeGroupList = groupResult.Target,
				KmkList = kmkResult.Target,
				Option = AxisOptionFlags.FromComp,
				Comp = beComp,
			};
			// The axis is built from the first trial balance header only, from its KmkAttri layout
			// rows, and from the cached group and Kmk lists for the company's default pattern.
			// Target[0] requires at least one header.
			BusinessEntityResult<List<BETrialBalanceAxis>> axysResult = BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(conditionAxis);

			// 集計軸から該当の項目を探す
			BETrialBalanceAxis searchAxis = axysResult.Target.Find(item => { return item.GroupType == beCondition.GroupType; });
			// If no axis matches GroupType, KmkIdList is left as it was; otherwise it is replaced
			// in place on beCondition.
			if (searchAxis != null)
			{
				// 科目リストを空にする
				beCondition.KmkIdList.Clear();

				// リストから科目がグループに属しているものを検索
				kmkResult.Target.ForEach(kmk => {
					// A Kmk is added when it belongs to any group type in the axis's
					// GroupTypeList, and the ids follow the order of kmkResult.Target.
					foreach (long groupType in searchAxis.GroupTypeList)
					{
						if (kmk.IsGroupType(groupType))
						{
							// 追加　
							beCondition.KmkIdList.Add(kmk.Id);
							// The break stops a Kmk that matches several group types from being
							// added more than once.
							break;
						}
					}
				});
			}
		}

		/// <summary>
		/// 月次残高集計を行います。
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <param name="xcomp">期別会社エンティティ</param>
		/// <param name="pastCompTermList">過年度期会社時間軸リスト</param>
		/// <returns>月次残高集計結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalcMonthly + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> IBCZanCalcInternal.CalcMonthly_Internal(BEZanCalcCondition beZanCalcCondition, BEXComp xcomp, List<BEPastCompTerm> pastCompTermList)
		{
			// The condition is cloned before the DA call, but DataType is not resolved here, and
			// the DA's dictionary is returned as is.
			BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>> result = new BusinessEntityResult<Dictionary<IntDate, List<BEZanCalc>>>();

			// 条件のコピー
			BEZanCalcCondition zanCalcCondition = beZanCalcCondition.Clone();

			// 科目でのDAOを実行
			result.Target = DAFactory.Instance.CreateDAZanCalc().ZanCalcMonthly(zanCalcCondition, xcomp, pastCompTermList);

			// DAOで戻ってきたDictionaryを返す
			return result;
		}

        /// <summary>
		/// 科目残高データの存在を確認する。
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <param name="xcomp">期別会社エンティティ</param>
		/// <param name="pastCompTermList">過年度期会社時間軸リスト</param>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_IsExistMonthly + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessBoolResult IBCZanCalcInternal.IsExistMonthly_Internal(BEZanCalcCondition beZanCalcCondition, BEXComp xcomp, List<BEPastCompTerm> pastCompTermList)
		{
			// 結果エンティティの生成
			BusinessBoolResult result = new BusinessBoolResult();

			// DAOを実行
			result.BusinessValue = DAFactory.Instance.CreateDAZanCalc().IsExistMonthly(
				beZanCalcCondition, xcomp, pastCompTermList);

			// The caller's condition goes to the DA uncloned, and the DA's boolean becomes
			// BusinessValue.
			return result;
		}

		/// <summary>
		/// 科目残高データの存在を確認する。
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <param name="xcomp">期別会社エンティティ</param>
		/// <param name="pastCompTermList">過年度期会社時間軸リスト</param>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_IsExistMonthly + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessEntityResult<List<int>> IBCZanCalcInternal.ExistsKmkZanMonthly_Internal(BEZanCalcCondition beZanCalcCondition, BEXComp xcomp, List<BEPastCompTerm> pastCompTermList)
		{
			BusinessEntityResult<List<int>> beResult = new BusinessEntityResult<List<int>>();

			// 科目残高データの存在を確認する。
			List<int> kmkZanIdList = null;
			// This applies the same order-preserving filter as ExistsKmkZan_Internal, but it
			// passes the caller's condition without cloning it or resolving DataType.
			kmkZanIdList = DAFactory.Instance.CreateDAZanCalc().ExistsKmkZanMonthly(beZanCalcCondition, xcomp, pastCompTermList);

			// 科目IDリストを作成
			List<int> kmkIdList = new List<int>();
			if (kmkZanIdList != null && 0 < kmkZanIdList.Count)
			{
				// 検索条件の科目ID順から検索結果で絞り込み
				beZanCalcCondition.KmkIdList.ForEach(conditionId => {
					if (kmkZanIdList.Exists(zanKmkId => { return zanKmkId == conditionId; }))
					{
						kmkIdList.Add(conditionId);
					}
				});
			}
			beResult.Target = kmkIdList;
			return beResult;
		}
		
		/// <summary>
		/// 損益仕訳が残っている場合の処理を行う残高集計を実行し、その結果を取得する。
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <param name="kmkList">科目リスト</param>
		/// <returns>損益仕訳を含んだ金額計算</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalcSE + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessEntityResult<List<BEZanCalc>> IBCZanCalcInternal.CalcSE_Internal(BEZanCalcCondition beZanCalcCondition, List<BEKmk> kmkList) 
		{
			BusinessEntityResult<List<BEZanCalc>> beResult
				= new BusinessEntityResult<List<BEZanCalc>>();

			// 条件組み立て
			BEZanCalcCondition condition = beZanCalcCondition.Clone();
			// 損益科目IDを追加
			kmkList.ForEach(kmk => {
				// 損益の場合は抽出対象
				if (kmk.IsGroupType(KmkAttributeGroupType.TinSonEki))
				{
					// Kmk ids in the TinSonEki group are appended after any ids the clone already
					// holds.
					condition.KmkIdList.Add(kmk.Id);
				}
			});
			// 対象データ区分
			condition.DataType = DataTypeForZanCalc.Kari;
			// 管理対象区分
			condition.ManageClassTypes = ManageClassTypeFlags.Normal;
			// 基準区分
			condition.IsInTax = false;
			// DataType, ManageClassTypes, IsInTax and CalcTypes are forced to fixed values
			// whatever the caller set, and only the Kmk id list varies.
			condition.CalcTypes = CalcTypeForZanCalcFlags.Auto;

			beResult.Target = DAFactory.Instance.CreateDAZanCalc().ZanCalcSE(condition);

			return beResult;
		}

		#region プライベートメソッド

		/// <summary>
		/// 保持する残高情報テーブル種別を取得する
		/// </summary>
		/// <param name="comp">会社エンティティ</param>
		/// <param name="condition">条件エンティティ</param>
		/// <returns>残高情報テーブル種別</returns>
		private DataTypeForZanCalc GetDataType(BEComp comp, BEZanCalcCondition condition)
		{
			// The checks run in precedence order: null gives Unknown, and a DataType already set
			// is kept.
			if (condition == null) return DataTypeForZanCalc.Unknown;
			if (condition.DataType != DataTypeForZanCalc.Unknown) return condition.DataType;

			// Basic is the fallback when neither rule below applies.
			DataTypeForZanCalc dataType = DataTypeForZanCalc.Basic;

			if (!string.IsNullOrEmpty(condition.RemString1) || !string.IsNullOrEmpty(condition.RemString2)
				|| condition.IsStamp || condition.CalcWay == CalcWayForZanCalc.Tab)
			{
				// Remark strings, IsStamp or the Tab calc way force Kari even for past years.
				return DataTypeForZanCalc.Kari;
			}

			if (condition.YearBefore != YearBefore.Current || condition.CalcDateFrom < comp.StartDate)
			{
				// A past year, or a start date before comp.StartDate, gives Kako. For example, the
				// current year with CalcDateFrom one day before StartDate gives Kako, and the same
				// condition starting on StartDate gives Basic.
				dataType = DataTypeForZanCalc.Kako;
			}
			
			return dataType;
		}

		#endregion

		/// <summary>
		/// 月次残高集計を実行する
		/// </summary>
		/// <param name="beZanCalcSimpleCondition">残高集計(簡易)条件エンティティ</param>
		/// <returns>月次残高集計用エンティティリスト</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateMonthly + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		public BusinessEntityResult<List<BEZanCalcMonthlyOccur>> CalculateMonthly(BEZanCalcSimpleCondition beZanCalcSimpleCondition)
		{
			BusinessEntityResult<List<BEZanCalcMonthlyOccur>> beResult = new BusinessEntityResult<List<BEZanCalcMonthlyOccur>>();

			// メソッドコンテキストの生成
			BCZanCalcMethodContext methodContext = new BCZanCalcMethodContext(beResult);

			// 必要なローカルマスタを同期化
			// (科目)
			// (部門)
			// (部門グループ)
			BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
			syncCacher.SyncCachers.Add(new KmkSyncCacher());
			syncCacher.SyncCachers.Add(new BuSyncCacher());
			syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
			// Same early return as in Calculate, with the ErrorCode trimmed before its ninth
			// character.
			if (!syncCacher.SyncCacheLocalMasters())
			{
				beResult.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(8), syncCacher.Result.ErrorMessage);
				beResult.InnerResult = syncCacher.Result;
				return beResult;
			}

			// 期別会社エンティティ取得
			methodContext.RetrieveXComp();

			// チェック対象、メソッドコードの初期設定
			methodContext.Condition = beZanCalcSimpleCondition;
			methodContext.MethodCode = MethodCode_Calculate;

			// 物理チェック
			// このメソッドで実行可能か検査
			// 1:検索条件エンティティがnullでないこと。
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			
			// 3:検索条件エンティティの内容が問題ないこと。
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			// 制約チェック
			beResult = (BusinessEntityResult<List<BEZanCalcMonthlyOccur>>)methodContext.CheckConstraints();
			// This first round checks the simple condition, so ConvertCondition below only runs on
			// a condition that passed it.
			if (beResult.Status == BusinessStatus.Error) return beResult;

			// 検索条件エンティティの取得
			BEZanCalcCondition beZanCalcCondition = ConvertCondition(beZanCalcSimpleCondition, methodContext.XComp);

			// チェック対象の設定
			methodContext.Condition		= beZanCalcCondition;
			
			// 物理チェック
			// このメソッドで実行可能か検査
			// 1:検索条件エンティティがnullでないこと。
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			
			// 3:検索条件エンティティの内容が問題ないこと。
			methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

			// *** 共通チェック ***
			// 5:部門が指定されている場合、その部門が所属部門外でないこと。
			if (beZanCalcCondition != null && beZanCalcCondition.BuCondition != null 
				&& beZanCalcCondition.BuCondition.BuId > 0)
			{
				// The second round checks the converted condition. Its Bu-lock constraint applies
				// to ByKmkAttributeGroup only, with no IsExcludeLockBuZan branch as in Calculate.
				methodContext.Constraints.Add(
					new ConstraintExsistRefMasterOtherCondition(ConstraintExsistRefMasterOtherCondition.CheckType.Bu));
			}

			// 科目属性グループ集計の場合は下記制約を追加する。
			if (beZanCalcCondition != null && beZanCalcCondition.CalcWay == CalcWayForZanCalc.ByKmkAttributeGroup)
			{
				// 7:部門（本体部門）がロック対象ではないこと。
				methodContext.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));
			}
			
			// 9:参照マスタ（科目）の中で集計可能でないものがないこと。
			methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.ZanCalcKmk, ConstraintRefMasterLockRefMaster.EntityType.Condition));

			// 10:参照マスタ（部門）の中で集計可能でないものがないこと。
			methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.ZanCalcBu, ConstraintRefMasterLockRefMaster.EntityType.Condition));

			// 制約チェック
			beResult = (BusinessEntityResult<List<BEZanCalcMonthlyOccur>>)methodContext.CheckConstraints();
			if (beResult.Status == BusinessStatus.Error) return beResult;

			// The DA receives a clone of the condition and an empty past-term list.
			Dictionary<IntDate, List<BEZanCalc>> zanCalcDictionary 
				= DAFactory.Instance.CreateDAZanCalc().ZanCalcMonthly(beZanCalcCondition.Clone(), methodContext.XComp, new List<BEPastCompTerm>());

			// This cached Kmk list for the company's default pattern, not the condition's
			// KmkIdList, decides which Kmk rows the output contains.
			BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(
				new BEKmkCondition()
				{
					ByCache = true,
					Pattern = methodContext.Comp.DefaultKmkAttributePattern,
				});
			// 失敗したら返却する。
			if (kmkResult.Status == BusinessStatus.Error)
			{
				// 内部の状態を設定する(外部のビジネスコンポーネント呼び出しの場合は連鎖させる必要がある)
				beResult.SetErrorInfo(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
				beResult.InnerResult = kmkResult;
				return beResult;
			}

			// The output has one row per Kmk in kmkResult.Target, built from the DA dictionary.
			beResult.Target = CreateZanCalcMonthlyOccurList(zanCalcDictionary, kmkResult.Target, beZanCalcCondition);

			// 科目ロック対象残高を除外する
			methodContext.RetrieveMasterLockList(MasterLockItemType.Kmk);
			// Rows for Calc-locked Kmk ids are kept but zeroed.
			beResult.Target.ForEach(zanCalc => {
				if (methodContext.MasterLockListKmk.Exists(masterLock => {
					return masterLock.LockType == MasterLockType.Calc && masterLock.LockKmkId == zanCalc.KmkId; }))
				{
					zanCalc.BeginningBalanceMoney = 0;
					zanCalc.BeginningBalanceTaxMoney = 0;
					// SetMoney0Yen mutates these money objects in place, so the zeroing shows up
					// directly in beResult.Target.
					SetMoney0Yen(zanCalc.EndingBalanceMoney);
					zanCalc.OccurMoney.ForEach(entity => { SetMoney0Yen(entity); });
				}
			});

			return beResult;
		}

		/// <summary>
		/// 月次残高集計簡易条件エンティティから、月次残高集計条件エンティティへ変換する
		/// </summary>
		/// <param name="simpleCondition">月次残高集計簡易条件エンティティ</param>
		/// <param name="xcomp">期別会社エンティティ</param>
		/// <returns>月次残高集計条件エンティティ</returns>
		private BEZanCalcCondition ConvertCondition(BEZanCalcSimpleCondition simpleCondition, BEXComp xcomp)
		{
			// Only CalcWay, KmkIdList, BuCondition, IsInTax and IntervalList come from the simple
			// condition. The period spans the XComp's company StartDate to EndDate, and every
			// other field is fixed.
			return new BEZanCalcCondition()
			{
				CalcWay = simpleCondition.CalcWay, // 集計方法指定

				// 以下、固定値
				CalcTypes = CalcTypeForZanCalcFlags.PasteAndAuto,
				CalcDateFrom = xcomp.Comp.StartDate,	// 集計対象期間(開始日付)
				CalcDateTo = xcomp.Comp.EndDate,		// 集計対象期間(終了日付)
				// 伝票区分開始　※旧製品の固定値
				JournalClassFrom = JournalClass.TryakeKarikataNyuukin,
				// 伝票区分終了　※旧製品の固定値
				JournalClassTo = JournalClass.KariukeHuridukeSeisann,
				// 管理対象区分(通常/締過ぎ)
				ManageClassTypes = ManageClassTypeFlags.Normal,
				// 前Ｘ年度
				YearBefore = YearBefore.Current,
				// 科目属性区分
				KmkAttributeType = KmkAttributeType.Zero,
				// 対象科目
				KmkIdList = simpleCondition.KmkIdList,
				// 部門条件要素
				BuCondition = simpleCondition.BuCondition,
				// 仕訳を連続的に読み込まない
				IsOccurInOrder = false,
				// 基準区分
				IsInTax = simpleCondition.IsInTax,
				// 共通補助は考慮しない
				IsCommonHojo = false,
				// 検索条件文字列無し
				IsStamp = false,
				// 対象データ区分(指定なし)
				DataType = DataTypeForZanCalc.Unknown,
				// 日付区分
				IsDateClass = false,
				// 集計期間リスト
				IntervalList = simpleCondition.IntervalList,
				// グループ集計の方向
				GroupDrCrMode = DrCrMode.None,
			};
		}

		/// <summary>
		/// 月次残高集計用のエンティティリストを生成する
		/// </summary>
		/// <param name="zanCalcDictionary">残高集計結果</param>
		/// <param name="kmkList">科目リスト</param>
		/// <param name="condition">条件エンティティ</param>
		/// <returns>月次残高集計用エンティティリスト</returns>
		private List<BEZanCalcMonthlyOccur> CreateZanCalcMonthlyOccurList(Dictionary<IntDate, List<BEZanCalc>> zanCalcDictionary, List<BEKmk> kmkList, BEZanCalcCondition condition)
		{
			// Rows are built interval by interval, so each Kmk row gains one OccurMoney entry per
			// interval, in IntervalList order.
			List<BEZanCalcMonthlyOccur> result = new List<BEZanCalcMonthlyOccur>();

			// 集計対象日付(Key)でループ
			condition.IntervalList.ForEach(intervalDate => {
				List<BEZanCalc> zanCalcList = null;
				// The dictionary is keyed by each interval's DateFrom; a missing key leaves
				// zanCalcList null, and every Kmk then gets a dates-only entry for that interval.
				zanCalcDictionary.TryGetValue(intervalDate.DateFrom, out zanCalcList);

				// 科目別にループ
				kmkList.ForEach(kmk => {

					// 今回取得データ
					BEZanCalcMonthlyOccur zanCalcMonthly = result.Find(item => { return item.KmkId == kmk.Id; });

					// 検索結果エンティティが存在する場合
					BEZanCalc zanCalc = null;
					if(zanCalcList != null && zanCalcList.Count > 0)
					{
						// 科目検索
						zanCalc = zanCalcList.Find(item => { return item.KmkId == kmk.Id; });
					}

					// 科目のエンティティが未作成の場合は生成
					if (zanCalcMonthly == null)
					{
						zanCalcMonthly = new BEZanCalcMonthlyOccur();
						zanCalcMonthly.KmkId = kmk.Id;
						// BuId is copied from condition.BuCondition, which must be non-null here.
						zanCalcMonthly.BuId = condition.BuCondition.BuId;
						zanCalcMonthly.EndingBalanceMoney = new BEZanCalcMoney();
						result.Add(zanCalcMonthly);
					}

					// 対象科目が取得できていない場合
					if (zanCalc == null)
					{
						// 月次残高集計値セット
						zanCalcMonthly.OccurMoney.Add(
							new BEZanCalcMoney(
								intervalDate.DateFrom,intervalDate.DateTo));

						// A Kmk with no row for this interval still gets an OccurMoney entry, so
						// entry counts stay aligned across Kmk rows, but nothing is added to its
						// ending balance.
						return;
					}

					// 月次残高集計値セット
					zanCalcMonthly.OccurMoney.Add(
						new BEZanCalcMoney(
							intervalDate.DateFrom,intervalDate.DateTo,
							zanCalc.DrMoney, zanCalc.DrTaxMoney, 
							zanCalc.CrMoney, zanCalc.CrTaxMoney));

					// The ending balance sums the four amounts over all intervals. For example, Dr
					// 100 in one interval and Dr 50 in the next give EndingBalanceMoney.DrMoney
					// 150.
					zanCalcMonthly.EndingBalanceMoney.CrMoney += zanCalc.CrMoney;
					zanCalcMonthly.EndingBalanceMoney.CrTaxMoney += zanCalc.CrTaxMoney;
					zanCalcMonthly.EndingBalanceMoney.DrMoney += zanCalc.DrMoney;
					zanCalcMonthly.EndingBalanceMoney.DrTaxMoney += zanCalc.DrTaxMoney;
				});
			});

			// The result holds one BEZanCalcMonthlyOccur per Kmk, even when no interval had data
			// for it.
			return result;
		}

		/// <summary>
		/// 月次残高集計エンティティの値を0円にします
		/// </summary>
		/// <param name="zanCalcMoney">残高集計金額エンティティ</param>
		private void SetMoney0Yen(BEZanCalcMoney zanCalcMoney)
		{
			// Only the four Dr/Cr amounts are reset; the entry's dates stay as they are.
			zanCalcMoney.CrMoney = 0;
			zanCalcMoney.CrTaxMoney = 0;
			zanCalcMoney.DrMoney = 0;
			zanCalcMoney.DrTaxMoney = 0;
		}

		/// <summary>
		/// 残高集計を行います。
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <param name="comp">会社エンティティ</param>
		/// <returns>残高集計結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_ZanCalc + ExpErrCode)]
		BusinessEntityResult<List<BEZanCalc>> IBCZanCalcInternal.Calculate_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp)
		{
			// AccLog.Lap marks the stages of the call. The method does no lock filtering, which
			// Calculate applies afterwards to the rows.
			AccLog.Lap("BCZanCalc.Calculate_Internal() 開始");
			BusinessEntityResult<List<BEZanCalc>> beResult = new BusinessEntityResult<List<BEZanCalc>>();

			// 条件のコピー
			BEZanCalcCondition condition = beZanCalcCondition.Clone();
			AccLog.Lap("BCZanCalc.Calculate_Internal() クローン終了");
			condition.DataType = GetDataType(comp, condition);

			// DAOを実行
			AccLog.Lap("DA呼び出し");
			beResult.Target = DAFactory.Instance.CreateDAZanCalc().ZanCalc(condition);
			AccLog.Lap("BCZanCalc.Calculate_Internal() 終了");

			return beResult;
		}

		/// <summary>
		/// 残高データの存在を確認する。
		/// </summary>
		/// <param name="beZanCalcCondition">残高集計条件エンティティ</param>
		/// <param name="comp">会社エンティティ</param>
		/// <returns>存在確認結果</returns>
		[MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_IsExist + ExpErrCode),
		TransactionSupportAttribute(TransactionMode.NotSupported)]
		BusinessBoolResult IBCZanCalcInternal.IsExist_Internal(BEZanCalcCondition beZanCalcCondition, BEComp comp)
		{
			BusinessBoolResult result = new BusinessBoolResult();

			// 条件のコピー
			BEZanCalcCondition condition = beZanCalcCondition.Clone();
			// DataType is resolved on a clone, as in the other wrappers, before the existence
			// query.
			condition.DataType = GetDataType(comp, condition);

			// DAOを実行
			result.BusinessValue = DAFactory.Instance.CreateDAZanCalc().IsExist(condition, comp);

			return result;
		}

		/// <summary>
		/// 指定した集計グループが存在することを検査する制約
		/// </summary>
		private sealed class ExceptionConstraintNotExistGroupType : IBusinessConstraint
		{
			/// <summary>
			/// The message is raised when no KmkAttri layout row matches the condition's GroupType.
			/// </summary>
			private const string ErrorMessage = "指定した集計グループは存在しません。";

			/// <summary>
			/// 制約を検査します。
			/// </summary>
			/// <param name="methodContext">メソッドコンテキスト</param>
			public void Check(BCMethodContext methodContext)
			{
				BCZanCalcMethodContext zanCalcContext = methodContext as BCZanCalcMethodContext;
				// A context of another type, a condition of another type or a failed RetrieveComp
				// ends the check silently, without raising an error.
				if (zanCalcContext == null) return;

				BEZanCalcCondition condition = methodContext.Condition as BEZanCalcCondition;
				if (condition == null) return;

				if (!zanCalcContext.RetrieveComp()) return;

				// 試算表パターンを取得
				BusinessEntityResult<List<BETrialBalanceHeader>> headerResult
					= BCFactory.Instance.CreateBCTrialBalancePattern().Find(new BETrialBalancePatternCondition()
						{
							DataPattern = zanCalcContext.Comp.DefaultKmkAttributePattern,
						});

				// レイアウトから指定グループを検索
				BETrialBalanceLayout layout
					= BCFactory.Instance.CreateBCTrialBalancePattern().FindLayout(new BETrialBalanceLayoutAndEditCondition()
						{
							TrialBalanceHeaderId = headerResult.Target[0].Id,
						}).Target.Find(item => {
							// A match needs both the KmkAttri display type and an equal GroupType,
							// searched only in the first header's layout.
							return item.DisplayItemType == DisplayItemType.KmkAttri && item.GroupType == condition.GroupType; });

				// A missing group throws. Otherwise the layout's DrCrMode is written onto the
				// checked condition, which is why this constraint has a side effect on the
				// caller's object.
				if (layout == null) throw new TormetoBCException(ErrorMessage);

				// グループ集計の方向を設定
				condition.GroupDrCrMode = layout.DrCrMode;
			}
		}
	}
}
