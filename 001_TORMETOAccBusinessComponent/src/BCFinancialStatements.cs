/*
 * Builds the financial statement output (balance sheet, P&L, capital-change and related sheets)
 * for a set of accounting and statement conditions. CalculateOutput caches masters, loads the
 * method context, and runs condition checks that differ by application type. It then builds the
 * layout axis, gathers current- and previous-year balances, and hands them with the axis to
 * CalculateOutputFs, twice when the balance sheet's prior period must end at the start date. The
 * balance helpers move rows with certain account attribute numbers into destination accounts,
 * keeping clones of the moved rows as separate lists. The result object is shared and filled step
 * by step, and any failure returns it early with its error info set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
	/// <summary>
	/// 決算書
	/// </summary>
	[ExceptionContextAttribute("決算書", "BCFST", ServerLayerType.BusinessComponent)]
	[LoggingContextAttribute]
	[SessionContextAttribute(SessionMode.Required)]
	public partial class BCFinancialStatements : ContextBoundObject, IBCFinancialStatementsInternal, IBCFinancialStatements
	{
		#region 業務共通
		internal const string Name = "決算書";
		internal const string Code = "BCFST";
		/// <summary>
		/// Matches the "900" suffix used with the method code in the error code of CalculateOutput.
		/// </summary>
		internal const string ExpErrCode = "900";
		internal const string SummaryNone = "その他";
		#region メソッドコード

		/// <summary>
		/// Prefix of every error code raised for CalculateOutput; its length (8) is cut from inner
		/// error codes so that a code starting with "BCFST080" keeps only what follows.
		/// </summary>
		internal const string MethodCode_CalculateOutput = "BCFST080";
		private const string MethodCode_GetAxis = "BCFST060";

		#endregion

		#endregion

		#region 計算出力

		/// <summary>
		/// The resulting error code is "BCFST080900", the method code followed by the generic
		/// suffix.
		/// </summary>
		[MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + "900")]
		public BIFinancialStatementsResult CalculateOutput(BEAccCondition accCondition, BEFinancialStatementsCondition fsCondition)
		{
			#region 初期化
			// Every list starts empty so that callers get empty lists rather than null when a
			// sheet is not produced; NTList is replaced later by the context's notes list.
			BIFinancialStatementsResult result = new BIFinancialStatementsResult
			{
				BSList = new List<BEFinancialStatements>(),
				CRList = new List<BEFinancialStatements>(),
				NTList = new List<BEFinancialStatementsNotes>(),
				PLList = new List<BEFinancialStatements>(),
				SEList = new List<BEFinancialStatements>(),
				SGList = new List<BEFinancialStatements>(),
				NTListReference = new List<BEFinancialStatements>()
			};
			#endregion

			#region マスタキャッシュ作成

			// Kmk and attribute-group caches are always synced; the Bu and Bu-group caches only
			// for the Acc application type, since only that type uses Bu conditions later.
			var cacher = new BCReportLocalMastersSyncCacher();
			cacher.SyncCachers.Add(new KmkSyncCacher());
			cacher.SyncCachers.Add(new KmkAttributeGroupCacher());
			if (ApplicationInfo.Type == ApplicationType.Acc)
			{
				cacher.SyncCachers.Add(new BuSyncCacher());
				cacher.SyncCachers.Add(new BuGroupSyncCacher());
			}

			// On a sync failure the inner result is attached and the method stops before any
			// context or check runs.
			if (!cacher.SyncCacheLocalMasters())
			{
				result.SetErrorInfo(cacher.Result.ErrorCode.Substring(MethodCode_CalculateOutput.Length), cacher.Result.ErrorMessage);
				result.InnerResult = cacher.Result;
				return result;
			}
			#endregion

			#region 準備
			// コンテキスト生成
			var context = new BCFinancialStatementsMethodContext(result);
			// The context must hold the conditions and method code before RetrieveXComp runs,
			// because the retrieval and later checks read them from the context.
			context.Condition = accCondition;
			context.FinancialStatementsCondition = fsCondition;
			context.MethodCode = MethodCode_CalculateOutput;

			// Retrieve
			if (!context.RetrieveXComp())
			{
				result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(MethodCode_CalculateOutput.Length), context.BusinessResult.ErrorMessage);
				result.InnerResult = context.BusinessResult;
				return result;
			}

			#endregion

			#region チェック
			// Non-Acc types queue all checks and run them together; the Acc type adds Bu,
			// Bu-group, management-mode and consistency checks that need the Bu masters cached
			// above.
			if (ApplicationInfo.Type != ApplicationType.Acc)
			{
				context.Constraints.Add(new ExceptionConstraintConditionNotNull());

				context.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, fsCondition));

				context.Constraints.Add(new ExceptionConstraintCondition(new Func<bool>(() =>
				{
					// The lambda is evaluated only when CheckConstraints runs, so accCondition is
					// read at check time, not when the constraint is added.
					return accCondition.Validate_FinancialStatements(false);
				})));

				context.Constraints.Add(new ExceptionConstraintEntitySpec(fsCondition, "条件指示"));

				context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
				context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Bu, ConstraintRefMasterLock.MessageType.Calc));

				//計算パターン
				context.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.FinancialStatements));

				// The context was built around result, and the returned object replaces the local
				// variable; later steps write into this returned instance.
				result = (BIFinancialStatementsResult)context.CheckConstraints();
			}
			else
			{
				// In the Acc branch these two checks are run at once through CheckConstraint
				// instead of being queued with the others.
				context.CheckConstraint(new ExceptionConstraintConditionNotNull());

				context.CheckConstraint(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, fsCondition));

				context.Constraints.Add(new ExceptionConstraintCondition(new Func<bool>(() =>
				{
					return accCondition.Validate_FinancialStatements(false);
				})));
				context.Constraints.Add(new ExceptionConstraintEntitySpec(fsCondition, "条件指示"));

				context.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
				context.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
				context.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
				context.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
				context.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
				context.Constraints.Add(new ConstraintBuReportConsistencyPL(fsCondition.SheetTypeFlags, ConstraintBuReportConsistencyPL.EntityType.Condition));
				context.Constraints.Add(new ConstraintBuGroupEntryNotExists());

				//計算パターン
				context.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.FinancialStatements));

				result = (BIFinancialStatementsResult)context.CheckConstraints();
			}
			if (result.Status == BusinessStatus.Error)
			{
				result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);
				return result;
			}

			#endregion

			#region 初期処理
			// Retrieve -- XComp
			var xcomp = context.XComp;
			// The collation type is passed down to the output, SE and text-insertion steps, which
			// depend on it.
			var dataBaseCollationType = TORMETO.BaseFramework.BusinessComponent.BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

			// Retrieve -- 科目(計算対象)
			var pattern = context.FinancialStatementsHeader.Pattern;
			// Read from the cache synced above, using the pattern of the statement header loaded
			// by RetrieveXComp.
			var kmk = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition { Pattern = pattern, ByCache = true });
			// Passing the negation of IsAnnotation means note comparison targets are skipped when
			// annotations are not requested.
			var axisCondition = CreateAxisCondition(
				context, fsCondition.BookType, fsCondition.SheetTypeFlags, kmk.Target, fsCondition.IsIgnoreEdit, !accCondition.OtherCondition.IsAnnotation);


			// Retrieve -- 座標
			var axisResult = BCFactory.Instance.CreateBCFinancialStatementsInternal().GetAxis_Internal(axisCondition);

			//残高リスト
			var zanMoneyLists = new ZanMoneyLists();
			// The current-year list is adjusted in place by AdjustListZan: moved rows are zeroed
			// and new destination rows appended, while the returned clones of the moved rows
			// become the tegata list.
			zanMoneyLists.thisYearList = this.GetZanCalc(accCondition, xcomp, kmk.Target);
			zanMoneyLists.thisYearTegataList = AdjustListZan(zanMoneyLists.thisYearList, kmk.Target);
			// Previous-year balances are only gathered for the Normal book type; for other types
			// PreviousList and PreviousTegataList stay unset.
			if (fsCondition.BookType == TORMETO.Acc.BusinessEntity.BookType.Normal)
			{
				zanMoneyLists.PreviousList = new List<BEZanCalc>();
				zanMoneyLists.PreviousList.AddRange(this.GetZanCalcPreviousYear(accCondition, xcomp, kmk.Target, false));
				zanMoneyLists.PreviousTegataList = AdjustListZan(zanMoneyLists.PreviousList, kmk.Target);
			}
			// Called after all lists are set, and again whenever they change, so that what it
			// derives matches the lists in use.
			zanMoneyLists.ToDictionary();

			// The XBRL book type is resolved only after balances are gathered. The BookType.Normal
			// checks above therefore see the requested book type, not the resolved one.
			if (fsCondition.BookType == TORMETO.Acc.BusinessEntity.BookType.XBRL)
			{
				// 帳簿種別の取得
				fsCondition.BookType = context.GetXBRLBookType();
			}
			//「％」科目のリストを作っておく。
			Dictionary<int, BEFinancialStatementsAxis> targetAxisDicitionary = new Dictionary<int, BEFinancialStatementsAxis>();
			// Maps each account Id to the first percentage-of-account axis that is shown as a
			// statement or additional account and lists that account as a child, or to null if
			// none does; Dictionary.Add throws if two accounts share an Id.
			kmk.Target.ForEach(kmkItem =>
			{
				var friAxize = axisResult.Target.Find(axis =>
				{
					if (axis.DisplayItemType == FsDisplayItemType.FinancialStatementsKmkShow || axis.DisplayItemType == FsDisplayItemType.AdditionalKmkShow)
					{
						if (axis.CalcWay == CalcWay.PercentageOfKmk)
						{
							return axis.ChildKmkList.Exists(kmkChild =>
							{
								return kmkChild.Id == kmkItem.Id;
							});
						}
					}
					return false;
				});
				targetAxisDicitionary.Add(kmkItem.Id, friAxize);
			});

			#endregion

			#region 計算出力の実行

			// With IsCalcBSPrePeriodAtEndDate the output runs twice: first with previous-year
			// balances ending at the mapped end month, then with balances ending the day before
			// the company start date, with the last argument telling CalculateOutputFs which pass
			// it is.
			if (fsCondition.BookType == TORMETO.Acc.BusinessEntity.BookType.Normal && accCondition.OtherCondition.IsCalcBSPrePeriodAtEndDate)
			{
				this.CalculateOutputFs(accCondition, fsCondition, result, axisResult, kmk.Target, zanMoneyLists, pattern, dataBaseCollationType, targetAxisDicitionary, false);

				// The same list object is refilled rather than replaced, and the tegata list and
				// dictionary are rebuilt so the second pass sees only the new previous-year data.
				zanMoneyLists.PreviousList.Clear();
				zanMoneyLists.PreviousList.AddRange(this.GetZanCalcPreviousYear(accCondition, xcomp, kmk.Target, true));
				zanMoneyLists.PreviousTegataList = AdjustListZan(zanMoneyLists.PreviousList, kmk.Target);
				zanMoneyLists.ToDictionary();

				// The inter-hospital check runs once, on the balances used for the final pass.
				if (ApplicationInfo.Type == ApplicationType.Acc)
				{
					this.CheckInterHospital(result, zanMoneyLists, accCondition.BuCondition);
				}
				this.CalculateOutputFs(accCondition, fsCondition, result, axisResult, kmk.Target, zanMoneyLists, pattern, dataBaseCollationType, targetAxisDicitionary, true);
			}
			else
			{
				if (ApplicationInfo.Type == ApplicationType.Acc)
				{
					this.CheckInterHospital(result, zanMoneyLists, accCondition.BuCondition);
				}
				this.CalculateOutputFs(accCondition, fsCondition, result, axisResult, kmk.Target, zanMoneyLists, pattern, dataBaseCollationType, targetAxisDicitionary);
			}
			#endregion

			#region 株主資本等変動計算書の出力

			// 株主資本等変動計算書
			if (((fsCondition.SheetTypeFlags & OutputSheetTypeFlags.CapitalTransaction) > 0)
				&& (fsCondition.BookType != TORMETO.Acc.BusinessEntity.BookType.Normal))
			{
				#region 前期-過去のレコード取得
				List<BEFinancialStatementsRetroaction> retroactionList = null;

				// Retroaction records are only read when the company term starts on or after
				// SEViewTool.BorderDate; otherwise null is passed to CalculateOutputSE.
				if (xcomp.Comp.StartDate >= SEViewTool.BorderDate)
				{
					BusinessEntityResult<List<BEFinancialStatementsRetroaction>> retroactionResult = BCFactory.Instance
						.CreateBCFinancialStatementsRetroactionInternal()
						.Find_Internal(null);
					// A failed lookup attaches the inner result and returns before any SE rows are
					// written.
					if (retroactionResult.Status == BusinessStatus.Error)
					{
						result.SetErrorInfo(retroactionResult.ErrorCode, retroactionResult.ErrorMessage);
						result.InnerResult = retroactionResult;
						return result;
					}

					retroactionList = retroactionResult.Target;
				}
				#endregion

				result.SEList = CalculateOutputSE(
					xcomp.Comp,
					accCondition,
					fsCondition,
					axisResult.Target,
					kmk.Target,
					zanMoneyLists.GetZanList(true),
					dataBaseCollationType,
					retroactionList);
			}

			#endregion

			#region テキストと改ページの挿入
			// Runs after every sheet list is filled, since text rows and page feeds are inserted
			// into those lists.
			InsertTextAndPageFeed(result, axisCondition.EditList, axisResult.Target, kmk.Target, fsCondition.IsEdit, dataBaseCollationType);

			// Replaces the empty notes list created at the start with the notes loaded into the
			// context.
			result.NTList = context.FinancialStatementsNotesList;



			result.IsBalance = IsBalance(fsCondition.BookType, fsCondition.SheetTypeFlags, axisResult.Target, pattern);


			// Runs last, after all sheets and the balance flag are set, so it checks against the
			// final balance lists.
			CheckZan(result, zanMoneyLists);
			#endregion

			return result;
		}

		#region 局所メソッド

		/// <summary>
		/// 座標計算の条件オブジェクトを作成
		/// </summary>
		/// <param name="context">メソッドコンテキスト</param>
		/// <param name="bookType">帳簿種別</param>
		/// <param name="sheetTypeFlags">出力帳票種別</param>
		/// <param name="kmkList">科目一覧</param>
		/// <returns>条件オブジェクト</returns>
		private BEFinancialStatementsAxisCondition CreateAxisCondition(
			BCFinancialStatementsMethodContext context,
			BookType bookType,
			OutputSheetTypeFlags sheetTypeFlags,
			List<BEKmk> kmkList,
			bool isIgnoreEdit,
			bool isIgnoreCaution)
		{
			// The header, layout list and edit list come from the context loaded by RetrieveXComp,
			// so this must run after that call.
			BEFinancialStatementsHeader fsHeader = context.FinancialStatementsHeader;

			// 評価出
			var valuationResult = BCFactory.Instance.CreateBCValuationOut().Find(
				new BEValuationOutCondition { BookType = bookType }
			);
			//科目属性
			var kmkGGroup = BCFactory.Instance.CreateBCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition() { Pattern = fsHeader.Pattern, ByCache = true });

			// 条件オブジェクトを作る
			BEFinancialStatementsAxisCondition axisCondition = new BEFinancialStatementsAxisCondition
			{
				Header = fsHeader,
				LayoutList = context.FinancialStatementsLayoutList,
				EditList = context.FinancialStatementsEditList,
				ValuationOut = valuationResult.Target[0],
				KmkList = kmkList,
				KmkAttributeGroupList = kmkGGroup.Target,
				OutputSheet = sheetTypeFlags
			};
			// Both options are OR'ed into the flags, so either, both or neither can be set.
			if (isIgnoreEdit)
			{
				// 行集約情報を取得しない指定
				axisCondition.Option |= AxisOptionFlags.NoneGetEdit;
			}
			if (isIgnoreCaution)
			{
				// 注記比較を取得しない指定
				axisCondition.Option |= AxisOptionFlags.NoneGetAdditionalInformationDifferenceTarget;
			}
			return axisCondition;
		}
		/// <summary>
		/// 残高リストの作成
		/// (今年度貸借対照表に表示されている科目以外も含める)
		/// </summary>
		private List<BEZanCalc> GetZanCalc(BEAccCondition accCondition, BEXComp acccomp, List<BEKmk> kmkList)
		{
			// Balances before carry-forward, from journal and monthly data, restricted to
			// balance-type accounts over the requested date range.
			var zanCondition = new BEZanCalcCondition();

			zanCondition.DataType = DataTypeForZanCalc.JournalBeforeCarriedForward;
			zanCondition.CalcWay = CalcWayForZanCalc.AccountingSystem;
			zanCondition.IsOccurInOrder = false;
			zanCondition.CalcTypes = CalcTypeForZanCalcFlags.JournalType | CalcTypeForZanCalcFlags.MonthlyType;

			zanCondition.JournalClassFrom = accCondition.JournalClassFrom;
			zanCondition.JournalClassTo = accCondition.JournalClassTo;
			zanCondition.IsInTax = accCondition.OtherCondition.IsInTax;
			// The Bu condition is only applied for the Acc application type; other types compute
			// without it.
			if (ApplicationInfo.Type == ApplicationType.Acc)
			{
				zanCondition.BuCondition = accCondition.BuCondition;
			}

			zanCondition.CalcDateFrom = accCondition.CalcDateFrom;
			zanCondition.CalcDateTo = accCondition.CalcDateTo;
			zanCondition.ManageClassTypes = ManageClassTypeFlags.Balance;

			List<BEZanCalc> zanCalcList = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, acccomp.Comp).Target;
			// Joins each balance row to the account list; AdjustListZan later reads the account
			// from each row, so this join must run first.
			zanCalcList.Join(kmkList);

			return zanCalcList;
		}
		/// <summary>
		/// 残高リストの作成
		/// (前年度貸借対照表に表示されている科目以外も含める)
		/// </summary>
		private List<BEZanCalc> GetZanCalcPreviousYear(BEAccCondition accCondition, BEXComp acccomp, List<BEKmk> kmkList, bool isBS)
		{
			// The condition matches GetZanCalc except for the date range, which is mapped onto the
			// previous term.
			var zanCondition = new BEZanCalcCondition();
			zanCondition.DataType = DataTypeForZanCalc.JournalBeforeCarriedForward;
			zanCondition.CalcWay = CalcWayForZanCalc.AccountingSystem;
			zanCondition.IsOccurInOrder = false;
			zanCondition.CalcTypes = CalcTypeForZanCalcFlags.JournalType | CalcTypeForZanCalcFlags.MonthlyType;

			zanCondition.JournalClassFrom = accCondition.JournalClassFrom;
			zanCondition.JournalClassTo = accCondition.JournalClassTo;
			zanCondition.IsInTax = accCondition.OtherCondition.IsInTax;
			if (ApplicationInfo.Type == ApplicationType.Acc)
			{
				zanCondition.BuCondition = accCondition.BuCondition;
			}
			var result = BCFactory.Instance.CreateBCPastCompTerm().Find(new BEPastCompTermCondition { YearBefore = YearBefore.Before1Year });

			// With no previous term, or a failed lookup, an empty list is returned and the
			// previous-year figures stay empty.
			if (result.Status == BusinessStatus.Error || result.Target.Count <= 0)
			{
				return new List<BEZanCalc>();
			}
			//期首月
			int fromMonth = MonthRangeTool.GetContainMonth(acccomp.MonthRanges, accCondition.CalcDateFrom);
			//期末月
			int toMonth = MonthRangeTool.GetContainMonth(acccomp.MonthRanges, accCondition.CalcDateTo);

			// The months containing the current from and to dates are matched by month number in
			// the previous term's month ranges to find that term's year and month.
			zanCondition.YearBefore = YearBefore.Before1Year;
			{
				var tenMapper = result.Target[0].PastMonthRangeList.Find(item =>
				{
					return item.Month == fromMonth;
				});
				// Encodes year and month as year*10000 + month*100 with the day digits zero; for
				// example year Y and month 7 give Y*10000 + 700.
				zanCondition.CalcDateFrom = tenMapper.Year * 10000 + tenMapper.Month * 100;
			}
			// Non-short-circuit & on two bools; the start-date ending is used only for the second,
			// balance-sheet pass with the flag set.
			if (accCondition.OtherCondition.IsCalcBSPrePeriodAtEndDate & isBS)
			{

				// 期首日を取得
				zanCondition.CalcDateTo = (IntDate)Tool.CalcDate((int)acccomp.Comp.StartDate, -1);

			}
			else
			{
				var tenMapper = result.Target[0].PastMonthRangeList.Find(item =>
				{
					return item.Month == toMonth;
				});
				zanCondition.CalcDateTo = tenMapper.Year * 10000 + tenMapper.Month * 100;
			}

			zanCondition.ManageClassTypes = ManageClassTypeFlags.Balance;

			List<BEZanCalc> zanCalcList = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, acccomp.Comp).Target;
			zanCalcList.Join(kmkList);

			return zanCalcList;
		}

		/// <summary>
		/// Returns clones of the moved rows taken before they are zeroed; the input list is changed
		/// in place.
		/// </summary>
		private List<BEZanCalc> AdjustListZan(List<BEZanCalc> beZanCalcList, List<BEKmk> beKmkList)
		{
			var addList = new List<BEZanCalc>();
			var retList = new List<BEZanCalc>();

			// New destination rows go to addList and are appended only after the loop, because
			// List.ForEach throws if the list is changed while it runs.
			beZanCalcList.ForEach(zan =>
			{
				// The || short-circuits, so the second helper runs only when the first one did not
				// move the row.
				if (AdjustsListZanUrite(zan, beKmkList, beZanCalcList, addList) || AdjustsListZanDensai(zan, beKmkList, beZanCalcList, addList))
				{
					// The clone keeps the original amounts; the source row is then zeroed so its
					// balance is counted only in the destination.
					retList.Add(zan.Clone());
					zan.ZenZanMoney = decimal.Zero;
					zan.DrMoney = decimal.Zero;
					zan.CrMoney = decimal.Zero;
				}
			});
			if (addList.Count > 0)
			{
				beZanCalcList.AddRange(addList);
			}
			return retList;
		}

		/// <summary>
		/// 残高を組込先科目へ組み込む
		/// </summary>
		/// <param name="beZanCalc">残高</param>
		/// <param name="beKmkList">科目リスト</param>
		/// <param name="beZanCalcList">残高リスト</param>
		/// <param name="additionList">追加リスト</param>
		/// <returns>組み込んだ場合 true</returns>
		private bool AdjustsListZanUrite(BEZanCalc beZanCalc, List<BEKmk> beKmkList, List<BEZanCalc> beZanCalcList, List<BEZanCalc> additionList)
		{
			// Rows with any other attribute number are left unchanged.
			if (!(beZanCalc.Kmk.KmkAttributeLinkNumber == 12120510 || beZanCalc.Kmk.KmkAttributeLinkNumber == 12120520))
			{
				return false;

			}
			// The destination is the connected account, or, with no connection, the first account
			// by code with attribute number 11120010.
			BEKmk assemblyDestinationKmk = FindAssemblyDestinationKmk(beKmkList, beZanCalc.Kmk.ConnectionKmkId, kmkAttributeLinkNumber: 11120010);
			// Without a destination account the row stays where it is and is not cloned.
			if (assemblyDestinationKmk == null)
			{
				return false;
			}

			BEZanCalc assemblyDestinationZan = GetAssemblyDestinationZanCalc(beZanCalcList, assemblyDestinationKmk, additionList);

			AssembleZanCalc(assemblyDestinationZan, assemblyDestinationKmk, beZanCalc);

			return true;
		}

		/// <summary>
		/// 残高を組込先科目へ組み込む
		/// </summary>
		/// <param name="beZanCalc">残高</param>
		/// <param name="beKmkList">科目リスト</param>
		/// <param name="beZanCalcList">残高リスト</param>
		/// <param name="additionList">追加リスト</param>
		/// <returns>組み込んだ場合 true</returns>
		private bool AdjustsListZanDensai(BEZanCalc beZanCalc, List<BEKmk> beKmkList, List<BEZanCalc> beZanCalcList, List<BEZanCalc> additionList)
		{
			// Same flow as AdjustsListZanUrite, with its own attribute numbers and destination
			// attribute 11120040.
			if (!(beZanCalc.Kmk.KmkAttributeLinkNumber == 12120530 || beZanCalc.Kmk.KmkAttributeLinkNumber == 12120540))
			{
				return false;
			}

			BEKmk assemblyDestinationKmk = FindAssemblyDestinationKmk(beKmkList, beZanCalc.Kmk.ConnectionKmkId, kmkAttributeLinkNumber: 11120040);
			if (assemblyDestinationKmk == null)
			{
				return false;
			}

			BEZanCalc assemblyDestinationZan = GetAssemblyDestinationZanCalc(beZanCalcList, assemblyDestinationKmk, additionList);

			AssembleZanCalc(assemblyDestinationZan, assemblyDestinationKmk, beZanCalc);

			return true;
		}

		private BEKmk FindAssemblyDestinationKmk(List<BEKmk> beKmkList, int connectionKmkId, int kmkAttributeLinkNumber)
		{
			// A connection Id of 0 means none is set, so the first account in code order with the
			// wanted attribute number is taken; otherwise the account is found by Id and its
			// attribute number is not checked.
			if (connectionKmkId == 0)
			{
				// Code order uses the comparer built for DatabaseCollationType.Sapporo, not the
				// collation read from the database.
				return beKmkList.OrderBy(targetKmk => targetKmk.Code, (StringComparer)StringTool.CreateEqualityComparer(DatabaseCollationType.Sapporo))
				.FirstOrDefault(kmk => kmk.KmkAttributeLinkNumber == kmkAttributeLinkNumber);
			}

			return beKmkList.Find(kmk => kmk.Id == connectionKmkId);
		}

		/// <summary>
		/// Searches the existing list, then the pending additions, and only then creates an empty
		/// row, so several sources moved into one new destination share a single row.
		/// </summary>
		private BEZanCalc GetAssemblyDestinationZanCalc(List<BEZanCalc> beZanCalcList, BEKmk assemblyDestinationKmk, List<BEZanCalc> addList)
		{
			var assemblyDestinationZan = beZanCalcList.Find(targetZan => targetZan.KmkId == assemblyDestinationKmk.Id);
			if (assemblyDestinationZan != null)
			{
				return assemblyDestinationZan;
			}

			assemblyDestinationZan = addList.Find(targetZan => targetZan.KmkId == assemblyDestinationKmk.Id);
			if (assemblyDestinationZan != null)
			{
				return assemblyDestinationZan;
			}

			assemblyDestinationZan = new BEZanCalc();
			assemblyDestinationZan.KmkId = assemblyDestinationKmk.Id;
			assemblyDestinationZan.Kmk = assemblyDestinationKmk;
			addList.Add(assemblyDestinationZan);

			return assemblyDestinationZan;
		}

		private void AssembleZanCalc(BEZanCalc assemblyDestinationZan, BEKmk assemblyDestinationKmk, BEZanCalc beZanCalc)
		{
			// Only the carried-forward balance is negated when IsInversionZenZanAssembleRow says
			// so; for example 100 becomes -100 in the destination, while debit and credit amounts
			// are added unchanged.
			var zenZanAdd = this.IsInversionZenZanAssembleRow(assemblyDestinationKmk, beZanCalc.Kmk.DrCrMode) ? beZanCalc.ZenZanMoney * -1 : beZanCalc.ZenZanMoney;

			assemblyDestinationZan.ZenZanMoney += zenZanAdd;
			assemblyDestinationZan.DrMoney += beZanCalc.DrMoney;
			assemblyDestinationZan.CrMoney += beZanCalc.CrMoney;
		}

		#endregion
		#endregion
	}
}
