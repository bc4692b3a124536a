/*
 * Method contexts for the trial balance: one prepares the departments to offer for output, the
 * other carries masters and constraints for CalculateOutput_Internal.
 * BCTrialBalanceFindOutputCandidateMethodContext is used in a fixed order, SyncCacheMasters,
 * ValidateConstraints, LoadMasters, then CreateOutputCandidateList, each returning false on
 * failure. The department output condition given to its constructor is shared by the constraints,
 * the Bu group load and candidate creation. BCTrialBalanceMethodContext loads cached masters with
 * GetMasterCache and builds the constraint list for a trial balance type.
 */
using System;
using System.Collections.Generic;

using TORMETO.Acc.Common;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess.Calculation;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;


namespace TORMETO.Acc.BusinessComponent
{
	#region 合計残高試算表

	#region 抽出候補一覧を準備するためのコンテキスト
	/// <summary>
	/// 合計残高試算表の抽出候補一覧を準備するためのコンテキスト （方向：計算画面→BC層）
	/// </summary>
	internal class BCTrialBalanceFindOutputCandidateMethodContext : BCReportMethodContext
	{
		#region フィールド
		private BuOutputCondition m_BuOutputCondition;
		#endregion

		#region プロパティ
		/// <summary>
		/// Loaded once by LoadBuGroup; null until LoadMasters succeeds.
		/// </summary>
		public Dictionary<int, BEBuGroup> BuGroupIdDict { get; private set; }

		public BEAccCondition Condition
		{
			// Typed view of the base Condition; the cast throws if a non-BEAccCondition was
			// stored.
			get { return (BEAccCondition)base.Condition; }
			set { base.Condition = value; }
		}
		#endregion

		#region コンストラクタ
		public BCTrialBalanceFindOutputCandidateMethodContext()
		{
		}

		public BCTrialBalanceFindOutputCandidateMethodContext(BusinessResult result, BuOutputCondition buOutputCondition)
			: base(result)
		{
			m_BuOutputCondition = buOutputCondition;
		}
		#endregion

		#region 派生メンバー
		/// <summary>
		/// 集計名称を返します。
		/// </summary>
		public override string EntityName
		{
			get { return "合計残高試算表"; }
		}

		/// <summary>
		/// ローカルマスタを同期化し、テーブル情報を参照できる状態にする。
		/// </summary>
		/// <returns>マスタを同期化できた場合にはtrue。マスタを同期化できなかった場合にはfalse。</returns>
		public bool SyncCacheMasters()
		{
			var syncCacher = new BCReportLocalMastersSyncCacher();
			// Only the Bu group cache is synced for this path; failure is reported through
			// SetAccConstraintError.
			syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
			if (!syncCacher.SyncCacheLocalMasters())
			{
				this.SetAccConstraintError(syncCacher.Result);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 制約確認
		/// </summary>
		/// <exception cref="BEException">制約を確認しデータが制約に違反していた場合</exception>
		/// <exception cref="Exception">制約を確認する際に例外が起きた場合</exception>
		public bool ValidateConstraints()
		{
			List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();
			constraints.Add(new ExceptionConstraintConditionNotNull());
			// The department output condition must be non-null and satisfy its spec, and the
			// report condition must pass Validate_TrialBalance for the Bu type.
			constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, m_BuOutputCondition));
			constraints.Add(new ExceptionConstraintCondition(() => { return this.Condition.Validate_TrialBalance(false, TrialBalanceType.Bu); }));
			constraints.Add(new ExceptionConstraintEntitySpec(m_BuOutputCondition, "条件指示"));
			if (this.CheckConstraints(constraints).Status == BusinessStatus.Error)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// テーブル情報をロードします
		/// </summary>
		/// <returns>テーブル情報の読み込みに成功した場合はtrue、失敗した場合はfalse</returns>
		public bool LoadMasters()
		{
			// 会社
			if (this.RetrieveComp() == false)
			{
				// Company info must load first; the Bu group dictionary is loaded afterwards and
				// reused if already present.
				return false;
			}

			this.LoadBuGroup();

			return true;
		}

		/// <summary>
		/// 部門グループ情報一覧をロードします 
		/// </summary>
		private void LoadBuGroup()
		{
			if (BuGroupIdDict != null)
			{
				return;
			}

			// Keyed by Bu group id; CreateOutputCandidateList reads it to expand group conditions.
			BuGroupIdDict = BCReportTool.LoadBuGroup(900, m_BuOutputCondition);
		}
		#endregion

		/// <summary>
		/// 存在するBuを含むBuConditionのListを作成します。
		/// </summary>
		/// <param name="kmkAttributeType">科目属性</param>
		/// <param name="beComp">会社</param>
		/// <param name="buGroupIdDict">部門グループ + 配下部門マスタ</param>
		/// <returns>出力候補</returns>
		public List<BEOutputCandidate> CreateOutputCandidateList(KmkAttributeType kmkAttributeType, BEComp beComp, Dictionary<int, BEBuGroup> buGroupIdDict)
		{
			// Works on Clone() of the output condition held by the context.
			BuOutputCondition bCnd = m_BuOutputCondition.Clone();

			// 全社
			if (bCnd.SelectType == SelectType.AllCompany)
			{
				bCnd.BuIdList.Clear();
				// All-company selection replaces the list with one condition, BuId 0 and no group,
				// so it is still checked and can be returned.
				bCnd.BuIdList.Add(new BuCondition { BuId = 0, IsGroup = false, BuGroup = null });   // ※全社も周辺要素は必要
			}
			// 科目属性種類の計算方法が0円拒否ならそもそも存在チェック不要
			if (this.Condition.OtherCondition.Is0Yen)
			{
				// With zero rows requested, every listed condition becomes a candidate without a
				// balance check.
				return bCnd.BuIdList.ConvertAll(buCondition => { return new BEOutputCandidate { Bu = buCondition }; });
			}

			// One balance condition is reused for every department, with only BuCondition swapped
			// before each existence check.
			BEZanCalcCondition calcCnd = this.CreateZanCalcCondition(kmkAttributeType);

			List<BEOutputCandidate> candidates = new List<BEOutputCandidate>();
			bCnd.BuIdList.ForEach(buCondition =>
			{
				// 部門グループに含まれる部門が0件なら集計対象外
				if (buCondition.IsGroup)
				{
					BEBuGroup buGroup;
					// A group condition is dropped when its id is not in the dictionary or its
					// expanded member list is empty; otherwise the group object is attached to the
					// condition.
					if (!buGroupIdDict.TryGetValue(buCondition.BuId, out buGroup) || (buGroup.ExpandIdList.Count == 0))
					{
						return;
					}

					buCondition.BuGroup = buGroup;
				}

				calcCnd.BuCondition = buCondition;

				// A department is offered only if a balance exists; an error from the check also
				// excludes it.
				if (!this.ExistZan(calcCnd, beComp))
				{
					return;
				}

				candidates.Add(new BEOutputCandidate { Bu = buCondition });
			});

			return candidates;
		}

		/// <summary>
		/// 残高計算条件を作成します。
		/// </summary>
		/// <param name="kmkAttributeType">科目属性</param>
		/// <returns>残高計算条件</returns>
		private BEZanCalcCondition CreateZanCalcCondition(KmkAttributeType kmkAttributeType)
		{
			// Compressed data and first-to-end calculation over term and cumulative types; dates,
			// journal classes, management classes and tax inclusion come from the report
			// condition.
			return new BEZanCalcCondition
			{
				DataType = DataTypeForZanCalc.Compressed,
				CalcWay = CalcWayForZanCalc.FirstToEnd,
				CalcTypes = CalcTypeForZanCalcFlags.Term | CalcTypeForZanCalcFlags.Cumulative,
				KmkAttributeType = kmkAttributeType,
				IsOccurInOrder = false,
				CalcDateFrom = this.Condition.CalcDateFrom,
				CalcDateTo = this.Condition.CalcDateTo,
				JournalClassFrom = this.Condition.JournalClassFrom,
				JournalClassTo = this.Condition.JournalClassTo,
				ManageClassTypes = this.Condition.ManageClassType,
				IsInTax = this.Condition.OtherCondition.IsInTax
			};
		}

		private bool ExistZan(BEZanCalcCondition beZanCalcCondition, BEComp beComp)
		{
			BusinessBoolResult result = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(beZanCalcCondition, beComp);
			if ((result.Status == BusinessStatus.Error) || (result.BusinessValue == false))
			{
				return false;
			}

			return true;
		}
	}
	#endregion

	#region 集計用のコンテキスト
	/// <summary>
	/// 合計残高試算表を集計するためのコンテキスト
	/// </summary>
	internal class BCTrialBalanceMethodContext : BCReportMethodContext
	{
		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BCTrialBalanceMethodContext()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="result">結果情報</param>
		public BCTrialBalanceMethodContext(BusinessResult result)
			: base(result)
		{
		}
		#endregion

		#region 派生メンバー

		/// <summary>
		/// 集計名称を返します。
		/// </summary>
		public override string EntityName
		{
			get { return "合計残高試算表"; }
		}
		#endregion

		#region CacheMasterメソッド

		/// <summary>
		/// マスタ情報をキャッシュから取得する
		/// </summary>
		public void GetMasterCache()
		{
			BPContext bpContext = CallContextAccessor.GetBPContext();
			this.Bu = CacheToolFactory.CreateBuCacheTool().Get(bpContext);
			this.BuGroup = CacheToolFactory.CreateBuGroupCacheTool().Get(bpContext);
			// KmkList set here lets CalculateOutput_Internal skip its own account lookup when the
			// cache returns a list.
			this.KmkList = CacheToolFactory.CreateKmksCacheTool().Get(bpContext);
			this.TrialBalanceHeader = CacheToolFactory.CreateTrialBalanceHeaderCacheTool().Get(bpContext);
		}
		#endregion

		#region 制約確認

		/// <summary>
		/// 制約確認
		/// </summary>
		/// <exception cref="BEException">制約を確認しデータが制約に違反していた場合</exception>
		/// <exception cref="Exception">制約を確認する際に例外が起きた場合</exception>
		public BITrialBalanceResult ValidateConstraints_CalculateOutput(TrialBalanceType type, OutputSheetTypeFlags sheetTypeFlags)
		{
			List<IBusinessConstraint> constraints = new List<IBusinessConstraint>();

			// The as-cast gives null for a non-BEAccCondition; the lambda reading it only runs
			// when the constraints are checked.
			BEAccCondition beCondition = this.Condition as BEAccCondition;

			constraints.Add(new ExceptionConstraintConditionNotNull());
			constraints.Add(new ExceptionConstraintCondition(() => { return beCondition.Validate_TrialBalance(false, type); }));
			constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
			// ForeignCurrency adds a currency existence check; Normal and ForeignCurrency also add
			// the PL report consistency check for the chosen sheets.
			if (type == TrialBalanceType.ForeignCurrency) // 外貨建残高試算表計算のとき
			{
				constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.ForeignCurrency, ConstraintExsistRefMasterCondition.ConditionType.Condition));
			}
			constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
			constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
			constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
			if ((type == TrialBalanceType.Normal) || (type == TrialBalanceType.ForeignCurrency)) // 通常計算及び外貨建残高試算表計算のとき
			{
				constraints.Add(new ConstraintBuReportConsistencyPL(sheetTypeFlags, ConstraintBuReportConsistencyPL.EntityType.Condition));
			}

			constraints.Add(new ConstraintBuGroupEntryNotExists());
			constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));

			// Returns the typed result from CheckConstraints, which CalculateOutput_Internal then
			// uses as its result.
			return this.CheckConstraints<BITrialBalanceResult>(constraints);
		}
		#endregion
	}
	#endregion

	#endregion
}
