/*
 * Builds a Hojo balance report for one Kmk, and lists which (department, Kmk) pairs can be
 * printed. CalculateOutput refreshes local master caches and queues constraints on a
 * BCHojoZanReportMethodContext; CheckConstraints then runs them. After that it reads the context's
 * Kmk and Comp, fetches that Kmk's Hojo list and computes balances twice, once per Hojo and once
 * at Kmk level, and hands everything to CalcOutput. CalcOutput emits normal rows, then a total row
 * and a difference row. FindOutputCandidate follows the same check pattern, loads the company
 * itself, and builds candidates per department condition. Both paths build their balance query
 * through CreateZanCalcCondition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BusinessComponent;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 補助科目残高一覧表の処理を行うビジネスコンポーネントクラス
	/// </summary>
	[ExceptionContext(BCHojoZanReport.Name, BCHojoZanReport.Code, ServerLayerType.BusinessComponent)]
	[LoggingContext]
	[SessionContext(SessionMode.None)]
	public class BCHojoZanReport : ContextBoundObject, IBCHojoZanReport
	{
		/// <summary>
		/// Name and Code feed the ExceptionContext attribute on the class, and ExpErrCode is
		/// appended to each method code to form its ErrCode; for example "BCHZR080" + "900" gives
		/// "BCHZR080900".
		/// </summary>
		internal const string Name = "補助科目残高一覧表";
		internal const string Code = "BCHZR";
		internal const string ExpErrCode = "900";

		/// <summary>
		/// Each method code is used twice: in its MethodException attribute, and as MethodCode on
		/// the method context.
		/// </summary>
		internal const string MethodCode_CalculateOutput = "BCHZR080";
		internal const string MethodCode_FindOutputCandidate = "BCHZR450";

		/// <summary>
		/// 出力対象のデータを抽出・加工して返します。
		/// </summary>
		/// <param name="beCondition">条件</param>
		/// <returns>出力対象のデータを抽出・加工した結果を返します</returns>
		/// <remarks>
		/// <para>出力対象のデータを抽出・加工して返します。</para>
		/// </remarks>
		[MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessEntityResult<List<BEHojoZanReport>> CalculateOutput(BEAccCondition beCondition)
		{
			// This instance is replaced at step 4 by the object CheckConstraints returns, so
			// anything set on it before then is only seen on the cache-sync failure path.
			var targetResult = new BusinessEntityResult<List<BEHojoZanReport>>();

			// -- 1 同期化マスタ取得
			var localMasterSyncCacher = new BCReportLocalMastersSyncCacher();
			// The Kmk, Hojo, department and department-group caches are synced before any check
			// runs, and a sync failure ends the call.
			localMasterSyncCacher.SyncCachers.Add(new KmkSyncCacher());				// 科目
			localMasterSyncCacher.SyncCachers.Add(new HojoSyncCacher());			// 補助
			localMasterSyncCacher.SyncCachers.Add(new BuSyncCacher());				// 部門
			localMasterSyncCacher.SyncCachers.Add(new BuGroupSyncCacher());			// 部門グループ
			if (!localMasterSyncCacher.SyncCacheLocalMasters())
			{
				// Substring(8) keeps the inner error code from its ninth character on, so the
				// inner code must have at least eight characters or Substring throws; the full
				// inner result stays reachable through InnerResult.
				targetResult.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(8), localMasterSyncCacher.Result.ErrorMessage);
				targetResult.InnerResult = localMasterSyncCacher.Result;
				return targetResult;
			}

			// -- 2 MethodContextを生成
			var methodContext = new BCHojoZanReportMethodContext(targetResult);
			// Constraints below are only queued on the context; none of them run until
			// CheckConstraints is called at step 4.
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_CalculateOutput;

			// -- 3 エラーチェック

			// -- 3-1
			// 条件のnullエラーチェック
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			// -- 3-2
			// 条件クラスの独自項目チェック
			methodContext.Constraints.Add(new ExceptionConstraintCondition(() => {	return beCondition.Validate_HojoZanReport(false, true); }));

			// -- 3-3
			// 汎用マスタ存在チェック（科目、部門、部門グループ）
			methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk, ConstraintExsistRefMasterCondition.ConditionType.Condition));
			methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
			// -- 3-4
			// 汎用マスタのロックチェック（科目、部門、部門グループ）
			methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk, ConstraintRefMasterLockRefMaster.EntityType.Condition)); // 科目のロック
			methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition)); // 部門・部門グループのロック

			// -- 3-5
			// 部門管理に関するロックチェック
			methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));

			// -- 3-6
			// 部門指定時の科目のロックチェック
			methodContext.Constraints.Add(new ConstraintRefMasterLockBuPLSpecifiedKmk());

			// -- 3-7
			// 関連チェック
			methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
			methodContext.Constraints.Add(new ConstraintBuKmkConsistencyPL(ConstraintBuKmkConsistencyPL.EntityType.Condition));	// 部門と科目のチェック
			methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

			// -- 4 チェック呼び出し
			targetResult = (BusinessEntityResult<List<BEHojoZanReport>>)methodContext.CheckConstraints();
			if (targetResult.Status == BusinessStatus.Error)
			{
				return targetResult;
			}

			// 補助科目
			var bcHojo = BCFactory.Instance.CreateBCHojo();

			// 科目ごとに補助マスタより補助一覧を取得
			var beHojoSimples = bcHojo.FindSimple(new BEHojoCondition { KmkId = methodContext.Kmk.Id, ByCache = true });
			if (beHojoSimples.Status == BusinessStatus.Error)
			{
				targetResult.SetErrorInfo(beHojoSimples.ErrorCode.Substring(8), beHojoSimples.ErrorMessage);
				targetResult.InnerResult = beHojoSimples;
				return targetResult;
			}

			// 補助別の残高
			var zanCalcResult = GetZanCalc(beCondition, methodContext.Comp, true);
			if (zanCalcResult.Status == BusinessStatus.Error)
			{
				targetResult.SetErrorInfo(zanCalcResult.ErrorCode.Substring(8), zanCalcResult.ErrorMessage);
				targetResult.InnerResult = zanCalcResult;
				return targetResult;
			}
			// 科目残高（差異行の算出に用いる）
			var kmkZanCalcResult = GetZanCalc(beCondition, methodContext.Comp, false);
			if (kmkZanCalcResult.Status == BusinessStatus.Error)
			{
				targetResult.SetErrorInfo(kmkZanCalcResult.ErrorCode.Substring(8), kmkZanCalcResult.ErrorMessage);
				targetResult.InnerResult = kmkZanCalcResult;
				return targetResult;
			}

			// The status set by CheckConstraints is dropped here, because CalcOutput returns a
			// fresh result object.
			targetResult = CalcOutput(beCondition, beHojoSimples.Target, zanCalcResult.Target, methodContext.Kmk, kmkZanCalcResult.Target);
			return targetResult;
		}

		/// <summary>
		/// 印刷可能対象検索処理
		/// </summary>
		/// <param name="beCondition"></param>
		/// <param name="buOutputCondition"></param>
		/// <param name="kmkOutputCondition"></param>
		/// <returns></returns>
		[MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
		{
			var targetResult = new BusinessEntityResult<List<BEOutputCandidate>>();

			// -- 1 同期化マスタ取得
			var localMasterSyncCacher = new BCReportLocalMastersSyncCacher();
			// Only the department-group cache is synced here, because the candidate search loads
			// department groups but no Kmk or Hojo master data.
			localMasterSyncCacher.SyncCachers.Add(new BuGroupSyncCacher()); // 部門グループ
			if (!localMasterSyncCacher.SyncCacheLocalMasters())
			{
				targetResult.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(8), localMasterSyncCacher.Result.ErrorMessage);
				targetResult.InnerResult = localMasterSyncCacher.Result;
				return targetResult;
			}

			// -- 2 MethodContextを生成
			var methodContext = new BCHojoZanReportMethodContext(targetResult);
			methodContext.Condition = beCondition;
			methodContext.MethodCode = MethodCode_FindOutputCandidate;

			// -- 3 エラーチェック
			// -- 3-1
			// 条件のnullエラーチェック
			methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
			// 部門出力条件のnullエラーチェック
			methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
			// 科目出力条件のnullエラーチェック
			methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
			// -- 3-2
			// 条件クラスの独自項目チェック
			methodContext.Constraints.Add(new ExceptionConstraintCondition(() => { return beCondition.Validate_HojoZanReport(false, false); }));
			// -- 3-3
			// 仕様チェック
			// 印刷対象部門
			methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
			// 印刷対象科目
			methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

			// -- 4 チェック呼び出し
			targetResult = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
			// Null and spec errors on both output conditions are caught here, so
			// CreateOutputCandidateList can dereference them without further checks.
			if (targetResult.Status == BusinessStatus.Error)
			{
				return targetResult;
			}

			// -- 5 印刷対象候補の取得
			// 会社情報を取得
			if (!methodContext.RetrieveComp()) { targetResult.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage); targetResult.InnerResult = methodContext.BusinessResult; return targetResult; }

			// The result keeps the status from CheckConstraints; only its Target is filled.
			targetResult.Target = CreateOutputCandidateList(buOutputCondition, beCondition, kmkOutputCondition.KmkIdList, methodContext.Comp);
			return targetResult;
		}


		/// <summary>
		/// 残高集計
		/// </summary>
		/// <param name="beCondition"></param>
		/// <param name="beComp"></param>
		/// <param name="isKmkHojo">true：補助別残高
		///						 false：科目残高</param>
		/// <returns></returns>
		private BusinessEntityResult<List<BEZanCalc>> GetZanCalc(BEAccCondition beCondition, BEComp beComp, bool isKmkHojo)
		{
			// isCalc true means the query is restricted to the condition's Kmk and department
			// settings, and the null Kmk list is never read.
			var zanCalcCondition = CreateZanCalcCondition(beCondition, null, true);
			if (isKmkHojo)
			{
				// For per-Hojo figures only the order flag is turned off; for Kmk-level figures
				// the calc way is forced to ForceDirect and the attribute type is set explicitly.
				zanCalcCondition.IsOccurInOrder = false;
			}
			else
			{
				zanCalcCondition.CalcWay = CalcWayForZanCalc.ForceDirect;
				zanCalcCondition.KmkAttributeType = KmkAttributeType.Hojo;
			}

			var bcZanCalc = BCFactory.Instance.CreateBCZanCalcInternal();
			var result = bcZanCalc.Calculate_Internal(zanCalcCondition, beComp);
			return result;
		}

		/// <summary>
		/// 残高集計条件を作成します。
		/// </summary>
		/// <param name="beCondition"></param>
		/// <param name="kmkIdList"></param>
		/// <param name="isCalc"></param>
		/// <returns></returns>
		private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, List<int> kmkIdList, bool isCalc)
		{
			// Defaults are monthly data, calc-or-direct, and NormalBlue plus Provisional calc
			// types. Dates, journal and manage classes and the tax flag are copied from the
			// caller's condition.
			var zanCalcCondition = new BEZanCalcCondition
			{
				DataType = DataTypeForZanCalc.OnlyMonth
				, CalcWay = CalcWayForZanCalc.CalcOrDirect
				, CalcTypes = CalcTypeForZanCalcFlags.NormalBlue | CalcTypeForZanCalcFlags.Provisional
				, KmkAttributeType = KmkAttributeType.Hojo
				, IsOccurInOrder = true
				, CalcDateFrom = beCondition.CalcDateFrom
				, CalcDateTo = beCondition.CalcDateTo
				, JournalClassFrom = beCondition.JournalClassFrom
				, JournalClassTo = beCondition.JournalClassTo
				, ManageClassTypes = beCondition.ManageClassType
				, IsInTax = beCondition.OtherCondition.IsInTax
			};

			// ClearしてIDを設定する
			zanCalcCondition.KmkIdList.Clear();
			if (isCalc) // 条件の科目・部門で集計する
			{
				zanCalcCondition.KmkIdList.Add(beCondition.Kmk);
				zanCalcCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
				zanCalcCondition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
				zanCalcCondition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
			}
			else// 指定された科目で集計する
			{
				// List.AddRange throws on a null list, so the caller must pass a real Kmk id list
				// when isCalc is false.
				zanCalcCondition.KmkIdList.AddRange(kmkIdList);
			}

			return zanCalcCondition;
		}


		private BusinessEntityResult<List<BEHojoZanReport>> CalcOutput(BEAccCondition beCondition, List<BEHojoSimple> hojoList, List<BEZanCalc> hojoZanList, BEKmk kmk, List<BEZanCalc> kmkZanList)
		{
			var targetResult = new BusinessEntityResult<List<BEHojoZanReport>>();
			var rows = new List<BEHojoZanReport>();
			// Find returns null when no Kmk-level record matches, and CreateDifferenceRow then
			// treats the Kmk balance as zero.
			var kmkZan = kmkZanList.Find(zan => zan.KmkId == kmk.Id);

			// 通常行
			var normalRowList = CreateNormalRow(beCondition, hojoZanList, hojoList, kmk);
			// Row order is normal rows, then one total row, then one difference row. With no
			// normal rows the list stays empty, so neither summary row appears.
			rows.AddRange(normalRowList);
			// 0件でなければ合計行
			if (normalRowList.Count > 0)
			{
				var totalRow = CreateTotalRow(normalRowList);
				rows.Add(totalRow);
				// 差異行
				var diffRow = CreateDifferenceRow(totalRow, kmkZan);
				rows.Add(diffRow);
			}

			targetResult.Target = rows;
			return targetResult;
		}

		private List<BEHojoZanReport> CreateNormalRow(BEAccCondition beCondition, List<BEZanCalc> zanList, List<BEHojoSimple> hojoList, BEKmk kmk)
		{
			var rowList = new List<BEHojoZanReport>();
			// ToDictionary throws if two balance records share a HojoId; a Hojo with no record is
			// looked up as null below.
			var zanDictionary = zanList.ToDictionary(key => key.HojoId);	// 補助IDで探すためDictionaryにする
			hojoList.ForEach(hojo =>
			{
				BEZanCalc hojoZan = null;
				zanDictionary.TryGetValue(hojo.Id, out hojoZan); // 見つからない場合はnullのまま
				// Every Hojo from the master list is visited in master order, whether or not it
				// has a balance record.
				if (!beCondition.OtherCondition.Is0Yen)
				{
					//「0円を出力しない」とした場合、金額がすべて0円の補助は出力しない
					if (hojoZan == null || (hojoZan.ZenZanMoney == decimal.Zero && hojoZan.DrMoney == decimal.Zero && hojoZan.CrMoney == decimal.Zero))
					{
						return; // ForEach内のためcontinueではなくreturnする。
					}
				}
				// 通常行を生成して挿入
				var normalRow = new BEHojoZanReport { Type = DataType.Head, HojoId = hojo.Id };
				SetMoney(normalRow, hojoZan, kmk); // 金額の部分をセットする
				// 残高0円を出力しない場合の処理
				if (!beCondition.OtherCondition.Is0Yen && beCondition.OtherCondition.IsZan && normalRow.Zan == decimal.Zero)
				{
					return; // ForEach内のためcontinueではなくreturnする。
				}
				rowList.Add(normalRow);
			});
			return rowList;
		}

		private BEHojoZanReport CreateTotalRow(List<BEHojoZanReport> normalRowList)
		{
			// The total row is marked with HojoId 0 and type Total. AddTotal sums the four amounts
			// of every normal row into it.
			var row = new BEHojoZanReport();
			row.Type = DataType.Total;
			row.HojoId = 0;
			if (normalRowList.Count > 0) // 0件は回避
			{ // 合計を出す──繰越残、借方、貸方、残は単純集計
				normalRowList.ForEach(normalRow => { AddTotal(normalRow, row); });
			}
			return row;
		}

		private BEHojoZanReport CreateDifferenceRow(BEHojoZanReport total, BEZanCalc kmkZan)
		{
			var row = new BEHojoZanReport();
			// The difference compares the Kmk-level ZenZanMoney with the summed Hojo balance; for
			// example 1000 − 900 gives 100, and with no Kmk record 0 − 900 gives −900.
			var zan = kmkZan == null ? decimal.Zero : kmkZan.ZenZanMoney;
			row.Type = DataType.Diff;
			row.HojoId = 0;
			row.ZenZan = decimal.Zero;
			row.DrMoney = decimal.Zero;
			row.CrMoney = decimal.Zero;
			row.Zan = zan - total.Zan; // 科目残から合計残を減ずる
			return row;
		}

		/// <summary>
		/// The totals are accumulated in place into the total row passed in, so that row must start
		/// at zero.
		/// </summary>
		private void AddTotal(BEHojoZanReport row, BEHojoZanReport total)
		{
			total.ZenZan += row.ZenZan;
			total.DrMoney += row.DrMoney;
			total.CrMoney += row.CrMoney;
			total.Zan += row.Zan;
		}

		/// <summary>
		/// For a Dr Kmk the balance is ZenZan + Dr − Cr, e.g. 100 + 30 − 20 = 110. For a Cr Kmk it
		/// is ZenZan − Dr + Cr, e.g. 100 − 30 + 20 = 90. Any other DrCrMode leaves Zan as it was
		/// when the row was created.
		/// </summary>
		private void SetMoney(BEHojoZanReport row, BEZanCalc zan, BEKmk kmk)
		{
			// 繰越残高、借方、貸方の金額をセットし、残高は科目の貸借区分に従って求める
			if (zan == null)
			{ // 見つからない場合は0をセットする
				row.ZenZan = decimal.Zero;
				row.DrMoney = decimal.Zero;
				row.CrMoney = decimal.Zero;
				row.Zan = decimal.Zero;
			}
			else
			{ // 見つかった
				row.ZenZan = zan.ZenZanMoney;
				row.DrMoney = zan.DrMoney;
				row.CrMoney = zan.CrMoney;
				// 科目の貸借区分により残高を求める
				if (kmk.DrCrMode == DrCrMode.Dr) // 借方科目
				{
					row.Zan = zan.ZenZanMoney + zan.DrMoney - zan.CrMoney;
				}
				else if (kmk.DrCrMode == DrCrMode.Cr) // 貸方科目
				{
					row.Zan = zan.ZenZanMoney - zan.DrMoney + zan.CrMoney;
				}
			}
		}

		private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEAccCondition beCondition, List<int> kmkIdList, BEComp beComp)
		{
			var outputCandidateList = new List<BEOutputCandidate>();
			// One condition object is built once and its BuCondition is reassigned for each
			// department in the loop below.
			var zanCondition = CreateZanCalcCondition(beCondition, kmkIdList, false);

			// For UnManagedBu the caller's BuIdList is overwritten with a single entry with BuId
			// 0, so the caller's object is changed as well.
			if (buOutputCondition.SelectType == SelectType.UnManagedBu)
			{ // 部門管理しない場合は部門なしの候補を1件だけ入れる
				buOutputCondition.BuIdList.Clear();
				buOutputCondition.BuIdList.Add(new BuCondition { BuId = 0, BuGroup = null, IsGroup = false });
			}
			var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

			// 部門ごとに印刷候補を求める
			buOutputCondition.BuIdList.ForEach(buCondition =>
			{
				zanCondition.BuCondition = buCondition;

				// 部門グループの場合
				if (buCondition.IsGroup)
				{
					// A group id missing from the loaded groups, or a group with an empty
					// ExpandIdList, yields no candidates for that entry.
					if (!beBuGroups.ContainsKey(buCondition.BuId)) { return; }
					var beBuGroup = beBuGroups[buCondition.BuId];
					// グループに属する部門がある場合のみ続行する。
					if (beBuGroup.ExpandIdList.Count == 0) { return; }
					zanCondition.BuCondition.BuGroup = beBuGroup;
				}

				List<int> targetKmkList = null;
				// When zero amounts may be printed, every requested Kmk id becomes a candidate
				// without any balance query.
				if (beCondition.OtherCondition.Is0Yen)
				{   // 0円を出力する場合は指定された科目をすべて出力対象にする
					targetKmkList = kmkIdList;
				}
				else
				{   // 0円を出力しない場合は、残高のある科目を調べる
					var bcZanCalc = BCFactory.Instance.CreateBCZanCalcInternal();
					var zanExistsResult = bcZanCalc.ExistsKmkZan_Internal(zanCondition, beComp);
					// A failed existence query is not reported; that department simply contributes
					// no candidates, and the same happens when no Kmk has a balance.
					if (zanExistsResult.Status == BusinessStatus.Error) { return; }
					if (zanExistsResult.Target.Count <= 0) { return; } // 残高のある科目が無ければ印刷できない
					targetKmkList = zanExistsResult.Target; // 残高のある科目のリスト
				}

				// 印刷候補を作る
				targetKmkList.ForEach(kmkId =>
				{
					// Each candidate pairs the current department condition with one Kmk id, so
					// the result has one entry per surviving department and Kmk combination.
					outputCandidateList.Add(new BEOutputCandidate { Bu = buCondition, Kmk = kmkId });
				});

			});

			return outputCandidateList;
		}
	}
}
