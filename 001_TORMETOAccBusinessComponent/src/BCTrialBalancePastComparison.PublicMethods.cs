/*
 * Builds a comparison trial balance of the current year against past years, and finds candidate
 * business units for output. CalculateOutput first validates the sheet flags and refreshes the
 * local master caches. It then loads company data, checks the constraints and fetches layouts,
 * edits, the valuation setting, accounts, attribute groups and past terms, and feeds them through
 * the private helpers to fill the result. Every failing step copies the inner error code, minus
 * its 8-character prefix, into the result and returns early. FindOutputCandidate follows a shorter
 * sequence, running its constraint check before loading company data and reading past terms from
 * the context.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;


namespace TORMETO.Acc.BusinessComponent
{
	public partial class BCTrialBalancePastComparison
	{
		/// <summary>
		/// 試算表比較オブジェクトを得る
		/// </summary>
		/// <remarks>
		/// <para>
		/// <br />
		/// <b>method 機能概要　：</b><br />
		/// 　試算表比較オブジェクトを得る。<br />
		/// <br />
		/// <br />
		/// </para>
		/// </remarks>  
		/// <param name="beCondition">探し条件指示</param>
		/// <returns>試算表比較オブジェクト</returns>
		/// <seealso cref="BITrialBalancePastComparisonResult" />
		/// <seealso cref="BEAccCondition" />
		/// <seealso cref="BETrialBalancePastComparisonResult" />
		[MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BITrialBalancePastComparisonResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
		{
			// The result is created first so that every early-return path below has an object to
			// carry the error information.
			BITrialBalancePastComparisonResult result = new BITrialBalancePastComparisonResult();

			// The flag combination is checked before any cache or database work, so a bad flag
			// value costs nothing.
			try
			{
				AccEntityValidator.CheckFlags(sheetTypeFlags, true, typeof(OutputSheetTypeFlags), string.Empty, sheetTypeFlags);
			}
			catch (TormetoBEException)
			{
				// The entity-level exception is turned into an argument exception, so callers see
				// a bad sheetTypeFlags as a caller error rather than a business error.
				throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
			}

			// Account, account attribute group, business unit and business unit group caches are
			// synced here because the later account and attribute group lookups read with ByCache
			// = true.
			BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
			syncCacher.SyncCachers.Add(new KmkSyncCacher());
			syncCacher.SyncCachers.Add(new KmkAttributeGroupCacher());
			syncCacher.SyncCachers.Add(new BuSyncCacher());
			syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
			if (!syncCacher.SyncCacheLocalMasters())
			{
				// The inner code starts with its own BC code plus method number, which is 8
				// characters long (for example "BCTBC" + "080"). Substring(ErrCodePrefixLength)
				// drops that prefix so only the inner error number is stored, and InnerResult
				// keeps the full inner result.
				result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(ErrCodePrefixLength), syncCacher.Result.ErrorMessage);
				result.InnerResult = syncCacher.Result;
				return result;
			}

			// The context wraps the result object, and CheckConstraints later hands that object
			// back, which is why its return value is cast to the result type.
			BCTrialBalancePastComparisonMethodContext context = new BCTrialBalancePastComparisonMethodContext(result);
			context.Condition = beCondition;
			context.MethodCode = MethodCode_CalculateOutput;

			// CHECK:ZanCommData取得
			if (!context.RetrieveXComp())
			{ // CHECK:とれない場合は強制終了
				// This uses the same prefix stripping as the cache failure above, but takes the
				// error from the context's BusinessResult.
				result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(ErrCodePrefixLength), context.BusinessResult.ErrorMessage);
				result.InnerResult = context.BusinessResult;
				return result;
			}

			// CHECK: 制約準備
			context.Constraints.Add(new ExceptionConstraintConditionNotNull());
			// The lambda delays the condition validation until CheckConstraints runs, after the
			// not-null constraint has been registered ahead of it.
			context.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_TrialBalancePastComparison(false)));
			context.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
			// This checks the business units and business unit groups in the condition against the
			// prohibited-use and no-access-right rules.
			context.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition)); // 使用禁止、利用権なしのチェック
			context.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
			context.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
			// sheetTypeFlags is passed in so the profit-and-loss consistency check depends on
			// which sheets were requested.
			context.Constraints.Add(new ConstraintBuReportConsistencyPL(sheetTypeFlags, ConstraintBuReportConsistencyPL.EntityType.Condition));
			context.Constraints.Add(new ConstraintBuGroupEntryNotExists());
			context.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.TrialBalance));

			// CHECK:制約チェック
			result = context.CheckConstraints() as BITrialBalancePastComparisonResult;
			// Constraint failures are already written into result by CheckConstraints, so it is
			// returned unchanged.
			if (result.Status == BusinessStatus.Error)
			{
				return result;
			}

			// The same paper list drives both the layout and edit queries (through the In
			// operator) and the final SetPaper step, so they stay in step.
			List<PaperType> paperTypeList = CreatePaperTypeList(sheetTypeFlags);

			// TB:試算表明細取得 
			BETrialBalanceLayoutAndEditCondition beTrialBalancelayoutAndEditCondition = new BETrialBalanceLayoutAndEditCondition()
			{
				TrialBalanceHeaderId = context.TrialBalanceHeader.Id,
				PaperTypeCollection = paperTypeList,
				PaperTypeOperator = WhereQueryOperator.In
			};

			// Layouts and edits are fetched with one shared condition object, so both are filtered
			// by the same header and paper types.
			BusinessEntityResult<List<BETrialBalanceLayout>> findLayoutResult = new BCTrialBalancePattern().FindLayout(beTrialBalancelayoutAndEditCondition);

			// CHECK:とれない場合は強制終了
			if (findLayoutResult.Status == BusinessStatus.Error)
			{
				result.SetErrorInfo(findLayoutResult.ErrorCode.Substring(ErrCodePrefixLength), findLayoutResult.ErrorMessage);
				result.InnerResult = findLayoutResult;
				return result;
			}

			// CHECK:試算表明細編集テーブル一括取得
			BusinessEntityResult<List<BETrialBalanceEdit>> findEditResult = BCFactory.Instance.CreateBCTrialBalancePatternInternal().FindEdit_Internal(beTrialBalancelayoutAndEditCondition);
			// CHECK:とれない場合は強制終了
			if (findEditResult.Status == BusinessStatus.Error)
			{
				result.SetErrorInfo(findEditResult.ErrorCode.Substring(ErrCodePrefixLength), findEditResult.ErrorMessage);
				result.InnerResult = findEditResult;
				return result;
			}

			// Only the Fix book type is requested, and only Target[0] is passed to GetAxis below.
			BusinessEntityResult<List<BEValuationOut>> findValuationOutResult = new BCValuationOut().Find(new BEValuationOutCondition() { BookType = BookType.Fix });

			// CHECK:とれない場合は強制終了
			if (findValuationOutResult.Status == BusinessStatus.Error)
			{
				result.SetErrorInfo(findValuationOutResult.ErrorCode.Substring(ErrCodePrefixLength), findValuationOutResult.ErrorMessage);
				result.InnerResult = findValuationOutResult;
				return result;
			}

			// CHECK:科目情報取得
			BusinessEntityResult<List<BEKmk>> findKmkResult = new BCKmk().Find(new BEKmkCondition()
			{
				Pattern = context.TrialBalanceHeader.Pattern,
				UseMode = true,
				ByCache = true
			});

			// CHECK:とれない場合は強制終了
			if (findKmkResult.Status == BusinessStatus.Error)
			{
				result.SetErrorInfo(findKmkResult.ErrorCode.Substring(ErrCodePrefixLength), findKmkResult.ErrorMessage);
				result.InnerResult = findKmkResult;
				return result;
			}

			// CHECK:科目属性グループ情報取得
			BusinessEntityResult<List<BEKmkAttributeGroup>> beKmkAttributeGroup = new BCKmkAttributeGroup().Find(new BEKmkAttributeGroupCondition()
			{
				Pattern = context.TrialBalanceHeader.Pattern,
				ByCache = true
			});

			// CHECK:とれない場合は強制終了
			if (beKmkAttributeGroup.Status == BusinessStatus.Error)
			{
				result.SetErrorInfo(beKmkAttributeGroup.ErrorCode.Substring(ErrCodePrefixLength), beKmkAttributeGroup.ErrorMessage);
				result.InnerResult = beKmkAttributeGroup;
				return result;
			}

			//CHECK:決算期の直前決算期情報（標準のみ）をマスタから得る
			BusinessEntityResult<List<BEPastCompTerm>> findPastCompResult = FindPastCompTerm(beCondition.OtherCondition.Is5Periods);
			// CHECK:とれない場合は強制終了
			if (findPastCompResult.Status == BusinessStatus.Error)
			{
				result.SetErrorInfo(findPastCompResult.ErrorCode.Substring(ErrCodePrefixLength), findPastCompResult.ErrorMessage);
				result.InnerResult = findPastCompResult;
				return result;
			}

			// The axis combines the header, layouts, edits, first valuation entry, accounts,
			// attribute groups and company into the row structure. CreatePastComparisonBase,
			// RemovePastComparison, SetRatio and SetPaper all read that structure.
			BusinessEntityResult<List<BETrialBalanceAxis>> findAxisResult = GetAxis(context.TrialBalanceHeader, findLayoutResult.Target, findEditResult.Target, findValuationOutResult.Target[0], findKmkResult.Target, beKmkAttributeGroup.Target, context.Comp);

			//會社構成.データベース照合順序取得
			DatabaseCollationType collation = new BCDatabaseManager().GetDatabaseCollation(string.Empty).BusinessValue;

			// BE のビュー内部用情報変数
			List<YearColumnType> yearColumnTypeList = CreateYearColumnTypeList(beCondition.OtherCondition.Is5Periods);

			// 各年度の残高計算結果
			Dictionary<YearColumnType, List<BEZanCalc>> zanBeDictionary = CalcZan(beCondition, context.XComp, findPastCompResult.Target, yearColumnTypeList, findKmkResult.Target);

			// 比較額
			List<BETrialBalancePastComparison> pastComparisonMoneyAndRatioList = CalcPastComparisonMoney(zanBeDictionary, yearColumnTypeList, findKmkResult.Target, beCondition.CalcType);

			// 残高がゼロでも結果には載せる. ここでは0の場合の省略判定は含まない
			List<BETrialBalancePastComparison> pastComparisonList = CreatePastComparisonBase(findAxisResult.Target, pastComparisonMoneyAndRatioList, yearColumnTypeList, findKmkResult.Target, beCondition.OtherCondition.Is0Yen, collation);

			// The return value is not assigned, so SetRatio and the steps after it see
			// pastComparisonList as this call leaves it. The zero-yen flag, collation and edits
			// decide which rows the call acts on.
			RemovePastComparison(findAxisResult.Target, pastComparisonList, beCondition.OtherCondition.Is0Yen, collation, findEditResult.Target);

			// 伸率の計算
			SetRatio(pastComparisonList, yearColumnTypeList, findAxisResult.Target, beCondition.OtherCondition.Is5Periods);

			// Lock rows are formatted after the ratios are set, so the formatting applies to the
			// final ratio values.
			FormatLockRow(pastComparisonList);

			// SetPaper writes the rows into result for the requested papers, using the company's
			// production cost account mode.
			SetPaper(result, findAxisResult.Target, pastComparisonList, context.Comp.ProductionCostKmkMode, paperTypeList, sheetTypeFlags);

			// When this line is reached, result is the object CheckConstraints returned, now
			// filled in by SetPaper.
			return result;
		}

		/// <summary>
		/// 試算表比較オブジェクトを得る 部門別
		/// </summary>
		/// <remarks>
		/// <para>
		/// <br />
		/// <b>method 機能概要　：</b><br />
		/// 　試算表比較オブジェクトを得る。<br />
		/// <br />
		/// <br />
		/// </para>
		/// </remarks>  
		/// <param name="beCondition">探し条件指示</param>
		/// <returns>試算表比較オブジェクト</returns>
		/// <seealso cref="BITrialBalancePastComparisonResult" />
		/// <seealso cref="BEAccCondition" />
		/// <seealso cref="BETrialBalancePastComparisonResult" />
		[MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BITrialBalancePastComparisonResult CalculateOutput_Bu(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
		{
			// The per-business-unit variant hands both arguments straight to a separate component.
			// This method adds no cache sync or constraint check of its own.
			BCTrialBalancePastComparisonBu bu = new BCTrialBalancePastComparisonBu();
			return bu.CalculateOutput(beCondition, sheetTypeFlags);
		}

		/* ===========================================
		NOTE:
		The following section is necessary for Diagram Support.
		Please do not modify or delete.

		<method name="FindOutputCandidate">
		  <optionalInputs>
			<Argument order="0" name="beCondition" type="TORMETO.Acc.BusinessEntity.BEAccCondition">
			  <defaultValue>
			  </defaultValue>
			</Argument>
			<Argument order="1" name="buOutputCondition" type="TORMETO.Acc.BusinessEntity.BuOutputCondition">
			  <defaultValue>
			  </defaultValue>
			</Argument>
			<Argument order="2" name="isBuTrialBalancePastComparison" type="System.Boolean">
			  <defaultValue>
			  </defaultValue>
			</Argument>
		  </optionalInputs>
		</method>
		===========================================*/
		/// <summary>
		/// 出力対象BU候補を得る
		/// </summary>
		/// <remarks>
		/// <para>
		/// <br />
		/// <b>method 機能概要　：</b><br />
		/// 　出力対象BU候補を得る。<br />
		/// <br />
		/// <br />
		///  1.	条件検証<br />
		///  2.	会社情報取得と検証<br />
		///  3.	直前決算情報取得と検証<br />
		///  4.	決算期情報作成<br />
		///  5.	出力対象BU候補作成<br />
		/// <br />
		/// <br />
		/// </para>
		/// </remarks>
		/// <param name="beCondition">探し条件指示</param>
		/// <param name="buOutputCondition">出力対象BU指示</param>
		/// <param name="isBuTrialBalancePastComparison">部門別試算表比較かどうか</param>
		/// <returns>BU出力候補一覧</returns>
		/// <seealso cref="BEOutputCandidate" />
		/// <seealso cref="BuOutputCondition" />
		/// <seealso cref="BEAccCondition" />
		[MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
		[TransactionSupport(TransactionMode.NotSupported)]
		public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, bool isBuTrialBalancePastComparison)
		{
			// This method builds its own error result, in the same way as CalculateOutput.
			BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

			// Only the business unit group cache is synced here, unlike the four caches in
			// CalculateOutput.
			BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
			syncCacher.SyncCachers.Add(new BuGroupSyncCacher());
			if (!syncCacher.SyncCacheLocalMasters())
			{
				result.SetErrorInfo(syncCacher.Result.ErrorCode.Substring(ErrCodePrefixLength), syncCacher.Result.ErrorMessage);
				result.InnerResult = syncCacher.Result;
				return result;
			}

			// The context wraps result, so CheckConstraints returns that object and it is cast
			// back below.
			BCTrialBalancePastComparisonMethodContext context = new BCTrialBalancePastComparisonMethodContext(result);
			context.Condition = beCondition;
			context.MethodCode = MethodCode_FindOutputCandidate;

			context.Constraints.Add(new ExceptionConstraintConditionNotNull());
			// The second argument must also be non-null, in addition to the condition itself.
			context.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
			context.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_TrialBalancePastComparison(false)));
			// The label passed here is the display name used in spec-check messages.
			context.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));

			// result is replaced by the object the context returns.
			result = context.CheckConstraints() as BusinessEntityResult<List<BEOutputCandidate>>;

			//Exceptionが返却されるので、
			//エラーが存在している場合は
			//処理を抜ける
			if (result.Status == BusinessStatus.Error)
			{
				// Errors from the constraint checks are already recorded, so the result is
				// returned as is.
				return result;
			}

			// 会社構成の取得とチェック
			if (!context.RetrieveXComp())
			{ // CHECK:とれない場合は強制終了
				// Unlike CalculateOutput, company data is loaded only after the constraints pass.
				result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(ErrCodePrefixLength), context.BusinessResult.ErrorMessage);
				result.InnerResult = context.BusinessResult;
				return result;
			}

			// 直前期情報の取得とチェック
			if (!context.RetrievePastCompTerm())
			{ // CHECK:とれない場合は強制終了
				// Past terms are loaded through the context here, rather than through
				// FindPastCompTerm as in CalculateOutput.
				result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(ErrCodePrefixLength), context.BusinessResult.ErrorMessage);
				result.InnerResult = context.BusinessResult;
				return result;
			}

			// This uses the same year column list as CalculateOutput, so the candidates line up
			// with the comparison columns.
			List<YearColumnType> yearColumnTypeList = CreateYearColumnTypeList(beCondition.OtherCondition.Is5Periods);

			// Candidates are built from the business unit condition, company data, past terms and
			// year columns. The flag selects the per-business-unit comparison behaviour.
			result.Target = CreateOutputCandidateList(buOutputCondition, beCondition, context.XComp, context.PastCompTermList, yearColumnTypeList, isBuTrialBalancePastComparison);

			return result;
		}
	}
}
