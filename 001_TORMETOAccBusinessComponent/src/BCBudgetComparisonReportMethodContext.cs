/*
 * Builds the data for a budget-versus-actual comparison report. It loads and caches the masters
 * the report needs and fetches per-Kmk budget rows, either in one data-access call or block by
 * block for a BU group. It then computes this-year and previous-year monthly Zan and lays the rows
 * out along the trial-balance axis. The steps share state through ReportCreatorInfo, which each
 * step reads or fills, and through NotManageBuId and m_Collation. Each step uses IDs or lists
 * stored by earlier ones, so the master loading runs first, then CalcBudgetReportList and the Zan
 * calculations, with CreateBudgetReportList last. The bool-returning steps record a constraint
 * error and return false on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Acc;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 予実比較表の作成コンテキストクラスです。
	/// </summary>
	partial class BCBudgetComparisonReportMethodContext : BCReportMethodContext
	{
		#region 定数
		/// <summary>
		/// 集計する開始の列番号
		/// </summary>
		private const int StartCalcColumnNumber = 1;
		/// <summary>
		/// BU/グループ指定を計算する際のブロックの上限数。
		/// </summary>
		const int BuGroupBlockMaxCount = 1000;
		#endregion

		#region プライベート変数
		/// <summary>
		/// データベースのデフォルト照合順序
		/// </summary>
		private DatabaseCollationType? m_Collation;
		#endregion
		#region プロパティ
		/// <summary>
		/// レポート整形情報を取得・設定する
		/// </summary>
		private BudgetReportCreatorInfo ReportCreatorInfo { get; set; }
		/// <summary>
		/// 前会社計算期間を取得・設定する
		/// </summary>
		private BEPastCompTerm PastCompTerm { get; set; }
		/// <summary>
		/// 共通BU[未管理分」が作成済みだった場合のBUID
		/// </summary>
		private int NotManageBuId { get; set; }
		/// <summary>
		/// エンティティ名を取得する
		/// </summary>
		public override string EntityName
		{
			get { return "予算実績比較表"; }
		}
		/// <summary>
		/// 補助科目の管理の有無
		/// </summary>
		private bool IsManagementHojo
		{
			// Reads TargetBudgetClass directly, so it can only be used after RetrieveBudgetClass
			// has set it; SyncCacheMasters_GetBudgetList loads the budget class before its first
			// check of this flag.
			get { return (ReportCreatorInfo.TargetBudgetClass.BudgetManagement == BudgetManagement.Manage); }
		}
		/// <summary>
		/// 計算されたレポート印刷情報を取得する
		/// </summary>
		public List<BEBudgetReport> CalculatedReportList
		{
			// Holds the merged budget rows after CalcBudgetReportList, and the axis-ordered rows
			// once CreateBudgetReportList has replaced the list.
			get { return this.ReportCreatorInfo.ReportList; }
		}
		#endregion
		#region コンストラクタ
		/// <summary>
		/// デフォルトコンストラクタを初期化する
		/// </summary>
		public BCBudgetComparisonReportMethodContext()
			: base()
		{
			// This constructor and the result-only one leave Condition and XComp unassigned,
			// unlike the four-argument constructor.
			this.ReportCreatorInfo = new BudgetReportCreatorInfo();
		}
		/// <summary>
		///  デフォルトコンストラクタを初期化する
		/// </summary>
		/// <param name="result">レスポンス解析情報</param>
		public BCBudgetComparisonReportMethodContext(BusinessResult result)
			: base(result)
		{
			this.ReportCreatorInfo = new BudgetReportCreatorInfo();
		}
		/// <summary>
		/// コンストラクタを初期化する
		/// </summary>
		/// <param name="result">レスポンス解析情報</param>
		/// <param name="condition">予算実績比較表の抽出条件</param>
		/// <param name="beXComp">共通会社情報一覧</param>
		/// <param name="previousCompTerm">会計期間</param>
		public BCBudgetComparisonReportMethodContext(BusinessResult result, BEBudgetReportCondition condition, BEXComp beXComp, BEPastCompTerm previousCompTerm)
			: base(result)
		{
			// When no previous term is given, PrevYearMonthRangeList is null; this year's ranges
			// always come from the company's MonthRanges.
			this.ReportCreatorInfo = new BudgetReportCreatorInfo { Condition = condition, ThisYearMonthRnageList = beXComp.MonthRanges, PrevYearMonthRangeList = (previousCompTerm != null) ? previousCompTerm.PastMonthRangeList : null };
			base.XComp = beXComp;
		}
		#endregion
		#region メソッド
		/// <summary>
		/// BUグループリストをキャッシュする
		/// </summary>
		public void CacheBuGroupList()
		{
			// Stores the base context's current BuGroupList in the cache for this BP context, so a
			// later SetBuGroupList can read it without reloading.
			BPContext bpContext = CallContextAccessor.GetBPContext();
			CacheToolFactory.CreateBuGroupsCacheTool().Set(this.BuGroupList, bpContext, false);
		}
		/// <summary>
		/// BUグループ情報をレポートパラメータクラスにセットする
		/// </summary>
		/// <returns>成否</returns>
		public bool SetBuGroupList()
		{
			BPContext bpContext = CallContextAccessor.GetBPContext();
			// Tries the cache first and uses a hit as is; on a miss the list is loaded through
			// RetrieveBuGroupList and taken from the base BuGroupList, and false means that load
			// failed.
			List<BEBuGroup> beBuGroupList = CacheToolFactory.CreateBuGroupsCacheTool().Get(bpContext);
			if (beBuGroupList != null)
			{
				this.ReportCreatorInfo.BuGroupList = beBuGroupList;
				return true;
			}
			if (this.RetrieveBuGroupList())
			{
				this.ReportCreatorInfo.BuGroupList = this.BuGroupList;
				return true;
			}
			return false;
		}
		/// <summary>
		/// 前期比較表作成対象会計年月を取得する
		/// </summary>
		/// <returns>成否</returns>
		public bool RetrievePreviousPastCompTerm()
		{
			// Asks for terms one year back, valid ones only; if none is returned, PastCompTerm
			// keeps its current value and the call still succeeds.
			var condition = new BEPastCompTermCondition { YearBefore = YearBefore.Before1Year, ValidTermOnly = true };
			BusinessEntityResult<List<BEPastCompTerm>> resultPastCompTerm = BCFactory.Instance.CreateBCPastCompTerm().Find(condition);
			if (resultPastCompTerm.Status == BusinessStatus.Error)
			{
				// The error code is shortened before it is recorded, in the same way as in
				// RetrieveCommonBu.
				this.SetConstraintError(resultPastCompTerm.ErrorCode.Substring(8), resultPastCompTerm.ErrorMessage);
				return false;
			}
			if (resultPastCompTerm.Target.Count > 0)
			{
				this.PastCompTerm = resultPastCompTerm.Target[0];
			}

			return true;
		}
		/// <summary>
		/// 印刷条件に基づいてマスタ情報を取得する
		/// </summary>
		/// <returns>成否</returns>
		public bool RetrieveMasters_GetBudgetList()
		{
			// Order matters: the sync step loads the budget class that IsManagementHojo needs,
			// RetrieveAxis loads the header whose Pattern drives the Kmk lookups, and the
			// collation loaded last is used when summaries are merged in
			// GetBudgetDataBuGroupSpecify.
			if (!this.SyncCacheMasters_GetBudgetList()) return false;
			if (!this.RetrieveBuList()) return false;
			if (!this.RetrieveAxis()) return false;
			if (!RetrieveCommonBu()) return false;
			if (!RetrieveHojoList()) return false;
			if (!RetrieveCollation()) return false;
			return true;
		}
		/// <summary>
		/// 補助科目キャッシュを作成する
		/// </summary>
		/// <returns></returns>
		private bool SyncCacheMasters_GetBudgetList()
		{
			// The budget class is loaded first because the Hojo cacher is only registered when
			// IsManagementHojo holds, and that check needs TargetBudgetClass.
			if (!this.RetrieveBudgetClass()) return false;

			//キャッシュ作成
			var cacher = new BCReportLocalMastersSyncCacher();
			cacher.SyncCachers.Add(new KmkSyncCacher());
			cacher.SyncCachers.Add(new KmkAttributeGroupCacher());
			if (this.IsManagementHojo)
			{
				cacher.SyncCachers.Add(new HojoSyncCacher());
			}
			cacher.SyncCachers.Add(new BuSyncCacher());
			// All registered cachers are synchronised together; on failure, the cacher's own error
			// code and message become the constraint error.
			if (!cacher.SyncCacheLocalMasters())
			{
				base.SetConstraintError(cacher.Result.ErrorCode, cacher.Result.ErrorMessage);
				return false;
			}
			return true;
		}
		/// <summary>
		/// 予算期間を取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveBudgetClass()
		{
			// Skips the lookup when a budget class is already loaded, so repeated calls reuse it.
			if (this.ReportCreatorInfo.TargetBudgetClass != null)
			{
				return true;
			}

			var condition = new BEBudgetClassCondition { BudgetType = this.ReportCreatorInfo.Condition.BudgetType, BudgetTypeOperator = WhereQueryOperator.And };
			BusinessEntityResult<List<BEBudgetClass>> resultBudgetclass = BCFactory.Instance.CreateBCBudgetClass().Find(condition);
			if (resultBudgetclass.Status == BusinessStatus.Error)
			{
				base.SetConstraintError(resultBudgetclass.ErrorCode, resultBudgetclass.ErrorMessage);
				return false;
			}
			// Uses only the first match, and also caches it for the current BP context.
			this.ReportCreatorInfo.TargetBudgetClass = resultBudgetclass.Target[0];
			//キャッシュ
			CacheToolFactory.CreateBudgetClassCacheTool().Set(resultBudgetclass.Target[0], CallContextAccessor.GetBPContext(), false);

			return true;
		}
		/// <summary>
		/// 予実比較表作成に必要な部門マスタキャッシュを取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveBuList()
		{
			// With no BU management and a condition that is not by BU, nothing is loaded and
			// ReportCreatorInfo.BuList keeps its previous value.
			if (base.XComp.Comp.BuManageMode == BuManageMode.NotManage && !(this.ReportCreatorInfo.Condition.IsBu)) return true;	//BU区分なし
			if (!base.RetrieveBuList()) return false;
			this.ReportCreatorInfo.BuList = this.BuList;
			return true;
		}
		/// <summary>
		/// 共通BUを取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveCommonBu()
		{
			// The common BU is looked up only when BU management is off. Its ID then comes from
			// this object, the cache or the service, in that order, and a service result is
			// cached. Otherwise NotManageBuId stays 0, which the previous-year calculation treats
			// as no BU override.
			if (base.XComp.Comp.BuManageMode != BuManageMode.NotManage) return true;	//BU区分を使用していない
			if (this.NotManageBuId > 0) return true;	//共通BUキャッシュ済み

			//共通BUがキャッシュされているかを確認
			BEBu beBu = CacheToolFactory.CreateBuCacheTool().Get(CallContextAccessor.GetBPContext());
			if (beBu != null)
			{
				this.NotManageBuId = beBu.Id;
				return true;
			}

			//共通BUを取得
			var resultBu = BCFactory.Instance.CreateBCBu().GetCommonBu();
			if (resultBu.Status == BusinessStatus.Error)
			{
				base.SetConstraintError(resultBu.ErrorCode.Substring(8), resultBu.ErrorMessage);
				return false;
			}
			this.NotManageBuId = resultBu.Target.Id;
			//キャッシュ
			CacheToolFactory.CreateBuCacheTool().Set(resultBu.Target, CallContextAccessor.GetBPContext(), false);

			return true;
		}
		/// <summary>
		/// 補助科目の一覧を取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveHojoList()
		{
			// There is nothing to load when Hojo is not managed, or when a non-empty list is
			// already present.
			if (!IsManagementHojo) return true;
			if (this.ReportCreatorInfo.HojoList.Count > 0) return true;

			var condition = new BEHojoCondition { ByCache = true };	//補助科目キャッシュ利用
			var result = BCFactory.Instance.CreateBCHojo().FindSimple(condition);
			if (result.Status == BusinessStatus.Error)
			{
				base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}
			this.ReportCreatorInfo.HojoList = result.Target;
			//キャッシュ
			CacheToolFactory.CreateHojoSimplesCacheTool().Set(result.Target, CallContextAccessor.GetBPContext(), false);

			return true;
		}
		/// <summary>
		/// データベースの「照合順序」情報を取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveCollation()
		{
			// m_Collation doubles as the loaded flag, so the database is asked only once per
			// instance; the same value later drives the summary comparer used for block merging.
			if (this.m_Collation != null) return true;

			if (!base.RetrieveDatabaseCollation()) return false;
			this.m_Collation = CollationType;
			this.ReportCreatorInfo.Collation = this.m_Collation.Value;

			return true;
		}
		/// <summary>
		/// 体系情報取得
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveAxis()
		{
			// The masters are loaded first because the axis request below is built from the
			// header, layout, edit list, Kmk list and attribute groups that they fill.
			if (!this.RetrieveAxisRelationMasters()) return false;
			if (!this.RetrieveAxisCore()) return false;
			return true;
		}
		/// <summary>
		/// 印刷対象体系情報の取得に必要なマスタを取得する
		/// </summary>
		/// <returns></returns>
		private bool RetrieveAxisRelationMasters()
		{
			if (!this.RetrieveTrialBalanceHeader()) return false;
			if (!this.RetrieveKmkList()) return false;
			// The header must already be set, because both the Kmk list and the attribute groups
			// are chosen by its Pattern.
			if (!this.RetrieveKmkAttributeGroupList(this.TrialBalanceHeader.Pattern)) return false;
			if (!this.RetrieveTrialBalanceLayoutListAndEditList()) return false;
			if (!RetrieveValuationOut(BookType.Main)) return false;
			return true;
		}
		/// <summary>
		/// 印刷対象体系情報を取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveTrialBalanceHeader()
		{
			if (this.TrialBalanceHeader != null) return true;

			var condition = new BETrialBalancePatternCondition();
			// A header ID of 0 means the company's DefaultKmkAttributePattern selects the header
			// instead of an ID; in either case the first result is taken, and only once per
			// instance.
			if (this.ReportCreatorInfo.Condition.TrialBalanceHeaderId == 0)
			{
				//デフォルトの科目属性パターンから取得
				condition.DataPattern = base.XComp.Comp.DefaultKmkAttributePattern;
			}
			else
			{
				//体系Idで体系情報を取得
				condition.Id = this.ReportCreatorInfo.Condition.TrialBalanceHeaderId;
			}
			var result = BCFactory.Instance.CreateBCTrialBalancePattern().Find(condition);
			if (result.Status == BusinessStatus.Error)
			{
				base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}
			this.TrialBalanceHeader = result.Target[0];
			return true;
		}
		/// <summary>
		/// 科目リストを取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveKmkList()
		{
			// The loaded Kmk list is cached for the BP context and copied to ReportCreatorInfo,
			// where RetrieveAxisCore reads it.
			if (!base.RetrieveKmkList(this.TrialBalanceHeader.Pattern, true))
			{
				return false;
			}
			CacheToolFactory.CreateKmksCacheTool().Set(this.KmkList, CallContextAccessor.GetBPContext(), false);

			this.ReportCreatorInfo.KmkList = this.KmkList;

			return true;
		}
		/// <summary>
		/// 体系情報リスト、明細編集情報リストを取得する
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveTrialBalanceLayoutListAndEditList()
		{
			var condition = new BETrialBalanceLayoutAndEditCondition();
			condition.TrialBalanceHeaderId = this.TrialBalanceHeader.Id;
			condition.PaperTypeCollection.Add(PaperType.BSType01);
			condition.PaperTypeCollection.Add(PaperType.PLType01);
			// Layouts and edits of either BS or PL type are requested, because the two paper types
			// are combined with Or.
			condition.PaperTypeOperator = WhereQueryOperator.Or;
			if (!base.RetrieveTrialBalanceLayoutList(condition)) return false;
			if (!base.RetrieveTrialBalanceEditList(condition)) return false;

			//追加行なしの場合は追加行を除外する
			if (this.ReportCreatorInfo.Condition.IsAddition)
			{
				// Remarks rows are removed in both branches; DiffAmount rows are kept only when
				// IsAddition is set.
				this.TrialBalanceEditList.RemoveAll(target => target.DisplayItemType == DisplayItemType.RemarksRow);
			}
			else
			{
				this.TrialBalanceEditList.RemoveAll(target => target.DisplayItemType == DisplayItemType.DiffAmountRow
															|| target.DisplayItemType == DisplayItemType.RemarksRow);
			}
			return true;
		}
		/// <summary>
		/// 体系情報リストを取得する（集計を除く）
		/// </summary>
		/// <returns>成否</returns>
		private bool RetrieveAxisCore()
		{
			var condition = new BETrialBalanceAxisCondition
			{
				Header = this.TrialBalanceHeader,
				LayoutList = this.TrialBalanceLayoutList,
				EditList = this.TrialBalanceEditList,
				KmkList = this.ReportCreatorInfo.KmkList,
				KmkAttributeGroupList = base.KmkAttributeGroupList,
				Option = AxisOptionFlags.AxisClone | AxisOptionFlags.Output | AxisOptionFlags.MainKmk,
				Comp = base.XComp.Comp,
				ValuationOut = base.ValuationOut
			};
			// IgnoreEdit adds the Layout flag to the fixed clone, output and main-Kmk options.
			if (this.ReportCreatorInfo.Condition.IgnoreEdit)
			{
				condition.Option |= AxisOptionFlags.Layout;
			}
			var result = BCFactory.Instance.CreateBCTrialBalanceInternal().GetAxis_Internal(condition);
			if (result.Status == BusinessStatus.Error)
			{
				base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}
			// CreateBudgetReportList walks this axis row by row to build the final list.
			this.ReportCreatorInfo.TrialBalanceAxis = result.Target;
			return true;
		}
		/// <summary>
		/// 対象会社対象科目の月別試算表項目を取得、残高を計算し、印刷基本情報クラスを作成する
		/// </summary>
		public void CalcBudgetReportList()
		{
			//ご指定会社の[全BU]、若しく確定したBUかグループのデータを取得していく形になる（共通BUはグループであっても対象BU指定扱いとなる。取得されたデータは入力がない部門でも共通BUとＩＤ設定される）
			if (this.ReportCreatorInfo.Condition.BuCondition.BuId > 0 && this.ReportCreatorInfo.Condition.BuCondition.IsGroup)
			{
				//BUのグループ指定
				this.ReportCreatorInfo.ReportList = this.GetBudgetDataBuGroupSpecify();
			}
			else
			{
				//全BUまたは「共通」・確定したBUの指定（共通BUはグループであっても対象BU指定扱いとなる。取得されたデータは入力がない部門でも共通BUとＩＤ設定される）
				this.ReportCreatorInfo.ReportList = DAFactory.Instance.CreateDABudgetComparisonReport().GetBudgetList(this.ReportCreatorInfo.Condition, this.XComp, this.NotManageBuId, !IsManagementHojo);
			}

			//科目と科目属性グループの補完処理
			this.ReportCreatorInfo.JoinMasterToReportList();
		}
		/// <summary>
		/// BU/グループ指定で計算を行う
		/// </summary>
		/// <returns></returns>
		private List<BEBudgetReport> GetBudgetDataBuGroupSpecify()
		{
			//各ブロックごとのデータ集計を保持させるadapter
			DABudgetComparisonReport adapter = DAFactory.Instance.CreateDABudgetComparisonReport();

			//データ取得条件
			BEBudgetReportCondition subCondition = this.ReportCreatorInfo.Condition.Clone();

			//結合用
			//科目IDで結合用
			Dictionary<int, BEBudgetReport> reportDict = new Dictionary<int, BEBudgetReport>();
			//科目Id、摘要で結合用
			Dictionary<int, Dictionary<string, BEBudgetRemMonthlyItem>> remListDict = new Dictionary<int, Dictionary<string, BEBudgetRemMonthlyItem>>();
			//科目Id、補助科目Idで結合用
			Dictionary<int, Dictionary<int, BEBudgetHojoMonthlyItem>> hojoListDict = new Dictionary<int, Dictionary<int, BEBudgetHojoMonthlyItem>>();

			//ブロックごとに計算した結果を加算する
			this.CreateIdBlockList().ForEach(idBlock =>
				{
					//条件の展開の差し替え
					subCondition.BuCondition.BuGroup.ExpandIdList.Clear();
					// CreateIdBlockList builds every block from the original condition before the
					// first iteration, and GetRange returns separate lists. Swapping the clone's
					// ExpandIdList here therefore issues one data-access query per block of at
					// most 2000 IDs.
					subCondition.BuCondition.BuGroup.ExpandIdList.AddRange(idBlock);

					//計算を呼び出す
					adapter.GetBudgetList(subCondition, this.XComp, this.NotManageBuId, !IsManagementHojo).ForEach(
						report =>
						{
							// The first report seen for a Kmk ID becomes the accumulator, and
							// reports for the same Kmk ID from later blocks are added into it
							// rather than appended. Within a single report, Summary values must be
							// distinct under the collation comparer, and HojoId values must be
							// distinct, because ToDictionary throws on duplicate keys.
							BEBudgetReport retReport;
							//科目IDが存在すれば、物理加算
							if (reportDict.TryGetValue(report.KmkId, out retReport))
							{
								//月別金額の加計算
								BEBudgetReport.AddMonthlyItemValues(retReport.MonthlyItem, report.MonthlyItem, DrCrMode.Dr, DrCrMode.Dr);

								//摘要加算
								Dictionary<string, BEBudgetRemMonthlyItem> remDic = remListDict[report.KmkId];
								// Summaries are matched through the collation-based comparer the
								// dictionary was built with, so summaries that the database
								// collation treats as equal merge into one entry, adding both
								// MonthlyItem and ThisYearResult.
								report.Rem.ForEach(remItem =>
									{
										BEBudgetRemMonthlyItem existRem;
										if (remDic.TryGetValue(remItem.Summary, out existRem))
										{
											//月別金額の加計算
											BEBudgetReport.AddMonthlyItemValues(existRem.MonthlyItem, remItem.MonthlyItem, DrCrMode.Dr, DrCrMode.Dr);
											//年間予算入力額の加計算
											BEBudgetReport.AddMonthlyItemValues(existRem.ThisYearResult, remItem.ThisYearResult, DrCrMode.Dr, DrCrMode.Dr);
										}
										else
										{
											// A summary first seen in a later block is stored by
											// reference and accumulates the blocks that follow.
											remDic.Add(remItem.Summary, remItem);
										}
									}
								);

								//補助科目加算
								Dictionary<int, BEBudgetHojoMonthlyItem> hojoDict = hojoListDict[report.KmkId];
								// Hojo items are matched by HojoId with default integer equality,
								// and only their monthly values are added.
								report.Hojo.ForEach(hojoItem =>
									{
										BEBudgetHojoMonthlyItem existHojo;
										if (hojoDict.TryGetValue(hojoItem.HojoId, out existHojo))
										{
											//月別金額の加計算
											BEBudgetReport.AddMonthlyItemValues(existHojo.MonthlyItem, hojoItem.MonthlyItem, DrCrMode.Dr, DrCrMode.Dr);
										}
										else
										{
											hojoDict.Add(hojoItem.HojoId, hojoItem);
										}
									}
								);
							}
							else
							{
								//科目IDが存在しなければそのまま登録
								reportDict.Add(report.KmkId, report);
								//摘要が存在しなければそのまま登録
								remListDict.Add(report.KmkId, report.Rem.ToDictionary(target => target.Summary, StringTool.CreateEqualityComparer(this.ReportCreatorInfo.Collation)));
								//補助科目が存在しなければそのまま登録
								hojoListDict.Add(report.KmkId, report.Hojo.ToDictionary(target => target.HojoId));
							}
						}
					);
				}
			);

			// Each merged report's Rem and Hojo lists are rebuilt from the dictionaries, because
			// later blocks were folded into those. Rem is sorted ascending by SummaryOrder and
			// Hojo is not re-sorted. With no ID blocks, the result is an empty list.
			List<BEBudgetReport> retList = reportDict.Values.ToList();
			retList.ForEach(report =>
				{
					//摘要をList化する
					report.Rem = remListDict[report.KmkId].Values.ToList();
					//摘要の順番でリストを並び替える
					report.Rem.Sort((rem1, rem2) => rem1.SummaryOrder - rem2.SummaryOrder);

					//補助科目をList化する
					report.Hojo = hojoListDict[report.KmkId].Values.ToList();
				}
			);

			return retList;

		}
		/// <summary>
		/// BU/グループ指定条件に合致するId情報をIDリストを上限数でまとめたListリストにして返す
		/// </summary>
		private List<List<int>> CreateIdBlockList()
		{
			// 結果返却用
			List<List<int>> retList = new List<List<int>>();

			// The step is twice BuGroupBlockMaxCount, i.e. 2000 IDs per block. Example: 4500 IDs
			// give GetRange(0,2000), then GetRange(2000,2000), and, since 4000+2000 >= 4500,
			// GetRange(4000,500). Exactly 2000 IDs give a single block, and an empty list gives
			// none.
			for (int i = 0, max = this.ReportCreatorInfo.Condition.BuCondition.BuGroup.ExpandIdList.Count; i < max;i += BuGroupBlockMaxCount * 2)
			{
				List<int> idList = null;
				// Because of the >= test, a final block that is exactly 2000 long takes the
				// remaining-count branch, which yields the same size.
				if (i + (BuGroupBlockMaxCount * 2) >= max)
				{
					// 最後
					idList = this.ReportCreatorInfo.Condition.BuCondition.BuGroup.ExpandIdList.GetRange(i, max - i);
				}
				else
				{
					// 通常
					idList = this.ReportCreatorInfo.Condition.BuCondition.BuGroup.ExpandIdList.GetRange(i, BuGroupBlockMaxCount * 2);
				}
				retList.Add(idList);

			}
			return retList;

		}
		/// <summary>
		/// 当年合計残が使用する会社、部門の月毎の残高取得
		/// </summary>
		/// <returns></returns>
		public bool CalcThisYearZan()
		{
			// The second argument is false for Kmk and true for the Hojo request, and the third is
			// true for this year. Unlike CalcPrevYearZan, no past terms are passed and the common
			// BU ID is not substituted.
			BEZanCalcCondition calcCondition = this.CreateZanCalcCondition( this.ReportCreatorInfo.Condition, false, true);

			//計算を呼び出す（科目）
			var result = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(calcCondition, this.XComp, new List<BEPastCompTerm>());

			if (result.Status == BusinessStatus.Error)
			{
				base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}

			//補助科目が管理であれば、補助科目の月ごとの実績残高を求める
			if (IsManagementHojo)
			{
				//残高計算条件作成
				BEZanCalcCondition calcHojoCondition = this.CreateZanCalcCondition(this.ReportCreatorInfo.Condition, true, true);

				//計算を呼び出す（補助）
				var resultHojo = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(calcHojoCondition, this.XComp, new List<BEPastCompTerm>());
				if (resultHojo.Status == BusinessStatus.Error)
				{
					base.SetConstraintError(resultHojo.ErrorCode, resultHojo.ErrorMessage);
					return false;
				}
				this.ReportCreatorInfo.ThisYearHojoZanDict = resultHojo.Target;
			}

			// This is set only after the optional Hojo calculation succeeds, so a Hojo failure
			// leaves neither this-year dictionary updated.
			this.ReportCreatorInfo.ThisYearZanDict = result.Target;

			return true;
		}
		/// <summary>
		/// 前年合計残が使用する会社、部門の月毎の残高取得
		/// </summary>
		/// <returns></returns>
		public bool CalcPrevYearZan(BEPastCompTerm previousCompTerm)
		{
			// Without previous intervals no calculation runs and empty dictionaries are assigned.
			// The Hojo dictionary is created only under the same condition that would compute it;
			// otherwise it keeps its earlier value.
			if (this.ReportCreatorInfo.Condition.PreviousIntervalList == null || this.ReportCreatorInfo.Condition.PreviousIntervalList.Count == 0)
			{
				this.ReportCreatorInfo.PrevYearZanDict = new Dictionary<IntDate, List<BEZanCalc>>();
				if (!this.ReportCreatorInfo.Condition.IsOnlyKmkPastZan && IsManagementHojo)
				{
					this.ReportCreatorInfo.PrevYearHojoZanDict = new Dictionary<IntDate, List<BEZanCalc>>();
				}
				return true;
			}
			//残高計算条件作成
			BEZanCalcCondition calcCondition = this.CreateZanCalcCondition( this.ReportCreatorInfo.Condition, false, false);
			// When BU management is off, the common BU ID replaces the condition's BU ID for the
			// previous-year figures; an ID of 0 means no replacement.
			if (this.NotManageBuId > 0) calcCondition.BuCondition.BuId = this.NotManageBuId;

			//計算を呼び出す（科目）
			var result = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(calcCondition, this.XComp, new List<BEPastCompTerm> { previousCompTerm });

			if (result.Status == BusinessStatus.Error)
			{
				base.SetConstraintError(result.ErrorCode, result.ErrorMessage);
				return false;
			}

			//補助科目が管理であれば、補助科目の月ごとの実績残高を求める
			if (!this.ReportCreatorInfo.Condition.IsOnlyKmkPastZan && IsManagementHojo)
			{
				//残高計算条件作成
				BEZanCalcCondition calcHojoCondition = this.CreateZanCalcCondition(this.ReportCreatorInfo.Condition, true, false);
				if (this.NotManageBuId > 0) calcHojoCondition.BuCondition.BuId = this.NotManageBuId;

				//計算を呼び出す（補助）
				var resultHojo = BCFactory.Instance.CreateBCZanCalcInternal().CalcMonthly_Internal(calcHojoCondition, this.XComp, new List<BEPastCompTerm> { previousCompTerm });
				if (resultHojo.Status == BusinessStatus.Error)
				{
					base.SetConstraintError(resultHojo.ErrorCode, resultHojo.ErrorMessage);
					return false;
				}
				this.ReportCreatorInfo.PrevYearHojoZanDict = resultHojo.Target;
			}

			this.ReportCreatorInfo.PrevYearZanDict = result.Target;

			return true;
		}
		/// <summary>
		/// 印刷対象体系情報リストと印刷基本情報リストを結合させて最終的な印刷情報クラスをリストにする
		/// </summary>
		public void CreateBudgetReportList()
		{
			var retList = new List<BEBudgetReport>();

			// ToDictionary requires one report per Kmk ID; the BU-group path ensures this by
			// merging blocks on Kmk ID.
			var budgetReportDict = this.ReportCreatorInfo.ReportList.ToDictionary(target => target.KmkId);
			var hojosLookupByKmk = this.ReportCreatorInfo.HojosLookupByKmk;
			//対象会社対象科目の月別試算表項目と印刷対象体系情報から、金額集計、摘要整形を行い、印刷基本情報BEBudgetReportを使う印刷情報BEBudgetReportリストを作成する
			this.ReportCreatorInfo.TrialBalanceAxis.ForEach(beAxis =>
			{
				BEBudgetReport retReport = null;
				// Each axis entry yields exactly one output row, in axis order. Kmk rows take the
				// matching budget data and Hojo lookup, calculation rows come from
				// CreateCalculationRow, and any other type becomes an empty report.
				if (beAxis.DisplayItemType == DisplayItemType.Kmk)
				{
					//科目行
					retReport = this.CreateKmkRow(budgetReportDict, beAxis, hojosLookupByKmk);
				}
				else if (beAxis.DisplayItemType == DisplayItemType.Calc)
				{
					//計算行
					retReport = this.CreateCalculationRow(beAxis);
				}
				else
				{
					//後は、科目、計算以外の合計行、見出し行、空行、追加行が空の状態で渡されるため、データを入れずに次へ
					retReport = new BEBudgetReport();
				}

				// The axis attributes are copied onto every row, whichever branch built it, so
				// layout, paper type and output flags always follow the axis.
				retReport.CalcWay = beAxis.CalcWay;
				retReport.PaperType = beAxis.PaperType;
				retReport.LayoutId = beAxis.LayoutId;
				retReport.DisplayItemType = beAxis.DisplayItemType;
				retReport.Kmk = beAxis.Kmk;
				retReport.IsOutput = beAxis.IsOutput;
				retReport.Deletable = beAxis.Deletable;
				retReport.GroupIndex = beAxis.GroupIndex;
				retReport.AxisType = beAxis.AxisType;

				retList.Add(retReport);
			});
			// This replaces the merged data list, so from here on CalculatedReportList returns the
			// final axis-ordered rows.
			this.ReportCreatorInfo.ReportList = retList;
		}
		#endregion
	}
}
