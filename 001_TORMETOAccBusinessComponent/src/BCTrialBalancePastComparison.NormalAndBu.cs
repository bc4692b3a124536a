/*
 * Produces a comparison of balances between the current year and past years. CalculateOutput
 * checks the output-sheet flags, syncs the cached masters, builds a
 * BCTrialBalancePastComparisonMethodContext, applies constraint checks, loads and sorts masters,
 * then hands the context to a CalculateManager that the factory picks from CalculateType.
 * CalculateManager.Calculate reads that context in a fixed order: axis rows, balances per year
 * column, money dictionaries keyed by Kmk, Bu and column, the rows built per axis entry, row
 * removal, ratios, locked rows, and the final result. BCTrialBalancePastComparisonBu reuses the
 * same flow, but checks constraints in two stages, adds a Bu or BuGroup loader, and sorts that
 * list by code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 比較財務諸表を処理するクラス
    /// </summary>
    public partial class BCTrialBalancePastComparison
        : ContextBoundObject
    {
        /// <summary>通（全社）クラス</summary>
        private partial class BCTrialBalancePastComparisonNormal
        {
            /// <summary>
            /// 比較財務諸表を算出します。
            /// </summary>
            /// <param name="beCondition">検索条件</param>
            /// <param name="sheetTypeFlags">作成する資料</param>
            /// <returns></returns>
            public BITrialBalancePastComparisonResult CalculateOutput(BEAccCondition beCondition, OutputSheetTypeFlags sheetTypeFlags)
            {
                // The flags are checked before anything else, so a bad combination throws before
                // the cache sync or any master load.
                if (!this.ValidatesOutputSheetTypeFlags(sheetTypeFlags))
                {
                    throw new TormetoArgumentException("sheetTypeFlags に不正な値の組み合わせが渡されました。");
                }


                // The result is created first so that the cache-sync, company and master-load
                // failures below can all be returned through this same object.
                BITrialBalancePastComparisonResult result = new BITrialBalancePastComparisonResult();

                // 同期キャッシュ
                BusinessResult businessResult = this.SyncCache();
                // Only an Error status stops processing here. Any other status from the sync falls
                // through to the calculation.
                if (businessResult.Status == BusinessStatus.Error)
                {
                    // The error code goes onto the result without its first eight characters, and
                    // the full sync result is kept in InnerResult.
                    result.SetErrorInfo(businessResult.ErrorCode.Substring(8), businessResult.ErrorMessage);
                    result.InnerResult = businessResult;
                    return result;
                }

                // The context holds this same result object, so the early returns below give back
                // whatever the failed step recorded on it.
                BCTrialBalancePastComparisonMethodContext methodContext =
                    new BCTrialBalancePastComparisonMethodContext(result, sheetTypeFlags);
                methodContext.Condition = beCondition;
                methodContext.MethodCode = MethodCode_CalculateOutput;

                // 会社限定
                if (!methodContext.RetrieveXComp())
                {
                    // When the company restriction fails, no constraints are checked and no
                    // masters are loaded.
                    return result;
                }

                // The check needs Condition and MethodCode, so those two are set on the context
                // just above.
                BusinessResult conformToConstraintResult = this.CheckConformToConstraint(methodContext);
                if (conformToConstraintResult.Status == BusinessStatus.Error)
                {
                    // On error the constraint result itself is returned in place of the result
                    // object created above.
                    return (BITrialBalancePastComparisonResult)conformToConstraintResult;
                }

                // This has to run before LoadMasters, because
                // CreateTrialBalanceLayoutAndEditCondition reads NecessaryPaperTypeList when the
                // loader list is built. The Bu subclass passes true here.
                methodContext.SetNecessaryPaperTypeList(this.ConsidersBuManageMode);

                // A false return means one of the loaders in CreateLoadFuncList failed; the
                // loaders after it are not run.
                if (!this.LoadMasters(methodContext))
                {
                    return result;
                }

                // Sorting comes after loading because the Bu override sorts BuList or BuGroupList
                // using CollationType, and RetrieveDatabaseCollation sets that during loading.
                this.SortMasters(methodContext);

                // YearColumnTypeList has to be filled before Calculate, because GetZanCalc and the
                // money check on rows both walk it.
                methodContext.SetYearColumnTypeList();

                // A fresh manager is made on each call, chosen by CalculateType: the Bu subclass
                // gives Bu, which yields CalculateManagerBu.
                return CalculateManagerFactory.Create(this.CalculateType)
                    .Calculate(methodContext);
            }

            /// <summary>
            /// 作成する資料の整合性をチェックします。
            /// </summary>
            /// <param name="sheetTypeFlags">作成する資料</param>
            /// <returns>true: 整合性がある, false: 整合性がない</returns>
            private bool ValidatesOutputSheetTypeFlags(OutputSheetTypeFlags sheetTypeFlags)
            {
                try
                {
                    // CheckFlags reports an invalid combination by throwing TormetoBEException,
                    // which is turned into false here.
                    AccEntityValidator.CheckFlags(
                        sheetTypeFlags,
                        true,
                        typeof(OutputSheetTypeFlags),
                        string.Empty,
                        sheetTypeFlags);
                }
                catch (TormetoBEException)
                {
                    // Only TormetoBEException is turned into false; any other exception from
                    // CheckFlags reaches the caller of CalculateOutput.
                    return false;
                }
                return true;
            }

            /// <summary>
            /// キャッシュを同期します。
            /// </summary>
            /// <returns> 同期処理処理結果 </returns>
            private BusinessResult SyncCache()
            {
                // The four cachers are set as a list before the sync runs, so all of them are
                // synced by the single call below.
                BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
                syncCacher.SyncCachers = new List<LocalMasterSyncCacher>()
                {
                    new KmkSyncCacher(),
                    new KmkAttributeGroupCacher(),
                    new BuSyncCacher(),
                    new BuGroupSyncCacher()
                };

                // Errors from the sync are not thrown; they are read back from Result.
                syncCacher.SyncCacheLocalMasters();

                // CalculateOutput stops only when this status is Error.
                return syncCacher.Result;
            }

            /// <summary>
            /// データ取得前チェックを行います
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>チェック結果</returns>
            protected virtual BusinessResult CheckConformToConstraint(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // 例外制約の追加
                methodContext.Constraints.AddRange(
                    this.CreateExceptionConstraintList(
                    () => methodContext.Condition.Validate_TrialBalancePastComparison(false)));

                // 制約クラスの追加
                methodContext.Constraints.AddRange(
                    this.CreateConstraintList(methodContext));

                // In the base class both lists are appended to Constraints first and then checked
                // in one pass. The Bu override checks the exception constraints on their own
                // first.
                return methodContext.CheckConstraints();
            }

            /// <summary>
            /// 例外制約のリストを作成します。
            /// </summary>
            /// <param name="validate">検索条件チェック処理</param>
            /// <returns>例外制約リスト</returns>
            protected virtual List<IBusinessConstraint> CreateExceptionConstraintList(
                Func<bool> validate)
            {
                // The validate delegate is wrapped rather than invoked, so the condition is
                // validated only when this constraint is evaluated. It comes after the not-null
                // constraint in the list.
                return new List<IBusinessConstraint>
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintCondition(() => validate.Invoke())
                };
            }

            /// <summary>
            /// 制約のリストを作成します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>制約リスト</returns>
            protected virtual List<IBusinessConstraint> CreateConstraintList(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // Seven constraints are returned in a fixed order. Only the PL consistency
                // constraint depends on the context, and it takes the OutputSheetTypeFlags that
                // were validated in CalculateOutput.
                return new List<IBusinessConstraint>
                {
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition(
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup ,
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintExsistRefMasterCondition.ConditionType.Condition),
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster(
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockRefMaster.EntityType.Condition),
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode(
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL),
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency(
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.CheckBuManageType.None,
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuConsistency.EntityType.Condition),
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuReportConsistencyPL(
                        methodContext.OutputSheetTypeFlags,
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuReportConsistencyPL.EntityType.Condition),
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuGroupEntryNotExists(),
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintCalcPatternExist(
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintCalcPatternExist.CheckType.TrialBalance)
                };
            }

            /// <summary>
            /// 必要となるマスタを読み込みます。
            /// </summary>
            /// <param name="methodContext">BCTrialBalancePastComparisonMethodContextインスタンス</param>
            /// <returns>true: マスタ存在, false: マスタなし</returns>
            private bool LoadMasters(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // All stops at the first loader that returns false, so later loaders are never
                // invoked once one fails, and list order decides which masters exist. An empty
                // list would give true.
                return this.CreateLoadFuncList(methodContext)
                    .All(loadFunc => loadFunc.Invoke());
            }

            /// <summary>
            /// マスタ読み込み処理のリストを作成します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>マスタ読み込み処理リスト</returns>
            protected virtual List<Func<bool>> CreateLoadFuncList(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                List<Func<bool>> funcList = new List<Func<bool>>();
                // This condition is built right away, not when the loaders run, so
                // TrialBalanceHeader and NecessaryPaperTypeList must already be set when this
                // method is called. The layout loader and the edit loader share the same condition
                // object.
                BETrialBalanceLayoutAndEditCondition beTrialBalancePatternCondition =
                    this.CreateTrialBalanceLayoutAndEditCondition(methodContext);

                // 残高試算表印刷パターンレイアウトリスト取得
                funcList.Add(() => methodContext.RetrieveTrialBalanceLayoutList(beTrialBalancePatternCondition));

                // 残高試算表印刷パターンリストを取得
                funcList.Add(() => methodContext.RetrieveTrialBalanceEditList(beTrialBalancePatternCondition));

                // 会社締レベル評価情報取得
                funcList.Add(() => methodContext.RetrieveValuationOut(BookType.NomalBook));

                // 科目リストを取得
                funcList.Add(() => methodContext.RetrieveKmkList(
                    methodContext.TrialBalanceHeader.Pattern, true));

                // 科目属性グループリストを取得
                funcList.Add(() => methodContext.RetrieveKmkAttributeGroupList(
                    methodContext.TrialBalanceHeader.Pattern));

                // 過年度比較期間マスタ取得
                funcList.Add(() => methodContext.RetrievePastCompTerm(
                    this.CreatePastCompTermCondition(methodContext)));

                // 比較を区別リスト取得
                funcList.Add(() => methodContext.RetrieveDatabaseCollation());

                // The past-comparison-term condition inside the sixth lambda is built only when
                // that loader runs, which happens only after the first five succeed. Subclasses
                // append their loaders after these seven.
                return funcList;
            }

            /// <summary>
            /// 科目パターンと明細パターンの抽出条件を作成します。
            /// </summary>
            /// <param name="methodContext">BCTrialBalancePastComparisonMethodContextインスタンス</param>
            /// <returns>科目パターンと明細パターンの抽出条件</returns>
            private BETrialBalanceLayoutAndEditCondition CreateTrialBalanceLayoutAndEditCondition(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // With the Or operator, any one of the listed paper types can match.
                return new BETrialBalanceLayoutAndEditCondition
                {
                    TrialBalanceHeaderId = methodContext.TrialBalanceHeader.Id,
                    PaperTypeCollection = methodContext.NecessaryPaperTypeList,
                    PaperTypeOperator = WhereQueryOperator.Or
                };
            }

            /// <summary>
            /// 過年度比較期間の抽出条件を作成します。
            /// </summary>
            /// <param name="methodContext">BCTrialBalancePastComparisonMethodContextインスタンス</param>
            /// <returns>過年度比較期間の抽出条件</returns>
            private BEPastCompTermCondition CreatePastCompTermCondition(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // Before1Year and Before2Year are always requested. For example, with Is5Periods
                // set the list becomes Before1Year, Before2Year, Before3Year, Before4Year, so four
                // terms are asked for; otherwise it holds two.
                List<YearBefore> yearBeforeList = new List<YearBefore>();
                yearBeforeList.Add(YearBefore.Before1Year);
                yearBeforeList.Add(YearBefore.Before2Year);

                // Condition.OtherCondition is read here without a null check, so it is expected to
                // be present by the time loading runs.
                if (methodContext.Condition.OtherCondition.Is5Periods)
                {
                    yearBeforeList.Add(YearBefore.Before3Year);
                    yearBeforeList.Add(YearBefore.Before4Year);
                }

                // The years are combined with Or, so any listed year matches, and ValidTermOnly
                // restricts the result to valid terms.
                return new BEPastCompTermCondition
                {
                    YearBeforeCollection = yearBeforeList,
                    YearBeforeOperator = WhereQueryOperator.Or,
                    ValidTermOnly = true
                };
            }

            /// <summary>
            /// 各マスタの並べ替えを行います。
            /// </summary>
            /// <param name="methodContext">BCTrialBalancePastComparisonMethodContextインスタンス</param>
            protected virtual void SortMasters(BCTrialBalancePastComparisonMethodContext methodContext)
            {
            }
        }

        /// <summary>部門別クラス</summary>
        private class BCTrialBalancePastComparisonBu
            : BCTrialBalancePastComparisonNormal
        {
            /// <summary>部門管理モードを考慮するかどうか</summary>
            protected override bool ConsidersBuManageMode
            {
                get
                {
                    // A true value here goes to SetNecessaryPaperTypeList in CalculateOutput.
                    return true;
                }
            }

            /// <summary>集計方法</summary>
            protected override TrialBalancePastComparisonCalculateType CalculateType
            {
                get
                {
                    // This value makes CalculateManagerFactory return CalculateManagerBu.
                    return TrialBalancePastComparisonCalculateType.Bu;
                }
            }

            #region オーバーライド
            /// <summary>
            /// データ取得前チェックを行います
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>チェック結果</returns>
            protected override BusinessResult CheckConformToConstraint(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // 例外制約の追加
                methodContext.Constraints.AddRange(
                    this.CreateExceptionConstraintList(
                    () => methodContext.Condition.Validate_TrialBalancePastComparison(false, false)));

                // Unlike the base class, the exception constraints are checked alone first. A null
                // or invalid condition therefore stops processing before the Bu constraints below,
                // some of which read Condition.BuCalcType.
                BusinessResult result = methodContext.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    return result;
                }

                // Clearing the list keeps the exception constraints from being checked again in
                // the second pass.
                methodContext.Constraints.Clear();

                // 制約クラスの追加
                methodContext.Constraints.AddRange(
                    this.CreateConstraintList(methodContext));

                // The Bu constraint list from this class's override replaces the base class's
                // seven constraints entirely.
                return methodContext.CheckConstraints();
            }

            /// <summary>
            /// 例外制約のリストを作成します。
            /// </summary>
            /// <param name="validate">検索条件チェック処理</param>
            /// <returns>例外制約リスト</returns>
            protected override List<IBusinessConstraint> CreateExceptionConstraintList(
                Func<bool> validate)
            {
                // This builds the same two exception constraints as the base class. The delegate
                // passed in from this class calls the two-argument
                // Validate_TrialBalancePastComparison.
                return new List<IBusinessConstraint>
                {
                    new ExceptionConstraintConditionNotNull(),
                    new ExceptionConstraintCondition(() => validate.Invoke())
                };
            }

            /// <summary>
            /// 制約のリストを作成します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>制約リスト</returns>
            protected override List<IBusinessConstraint> CreateConstraintList(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // Three constraints are always added. BuGroup calculation adds two more, so the
                // list holds either 3 or 5 constraints.
                List<IBusinessConstraint> constraintList = new List<IBusinessConstraint>();

                constraintList.Add(
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintBuPatternConsistency());

                constraintList.Add(
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLock(
                        TORMETO.Acc.BusinessComponent.Constraints.ConstraintRefMasterLock.CheckEntityType.Bu,
                        ConstraintRefMasterLock.MessageType.Calc));

                constraintList.Add(
                    new TORMETO.Acc.BusinessComponent.Constraints.ConstraintCalcPatternExist(
                        ConstraintCalcPatternExist.CheckType.TrialBalance));

                // Only BuGroup adds the group checks; any other BuCalcType value keeps the list at
                // three.
                if (methodContext.Condition.BuCalcType == BuCalcType.BuGroup)
                {
                    constraintList.Add(
                        new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExistBuGroup());

                    constraintList.Add(
                        new TORMETO.Acc.BusinessComponent.Constraints.ConstraintExistEntryInAllBuGroup());
                }

                return constraintList;
            }

            /// <summary>
            /// 各マスタ読み込み処理のリストを作成します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>マスタ読み込み処理リスト</returns>
            protected override List<Func<bool>> CreateLoadFuncList(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // The base loaders come first, so the collation and Kmk lists are loaded before
                // the Bu or BuGroup list, and a base failure skips the Bu loader.
                List<Func<bool>> funcList = base.CreateLoadFuncList(methodContext);

                // The switch runs while the list is being built, so an unknown BuCalcType throws
                // before any loader runs.
                switch (methodContext.Condition.BuCalcType)
                {
                    case BuCalcType.Bu:
                        // 科目リストを取得時に部門リストも取得する
                        funcList.Add(() => methodContext.RetrieveBuList());
                        break;
                    case BuCalcType.BuGroup:
                        // 部門グループリストを取得時に、部門が存在しないグループを除去する
                        funcList.Add(() => this.RetrieveBuGroupListHasBu(methodContext));
                        break;
                    default:
                        // The same invalid value is also rejected in SortMasters, but this throw
                        // happens earlier.
                        throw new TormetoBCException("部門集計方法が不正です。");
                }

                return funcList;
            }

            /// <summary>
            /// 部門を持っている部門グループのリストを取得します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>true: 取得成功, false: 取得失敗</returns>
            private bool RetrieveBuGroupListHasBu(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // When RetrieveBuGroupList fails, nothing is filtered and false is returned, which
                // stops LoadMasters.
                if (!methodContext.RetrieveBuGroupList())
                {
                    return false;
                }

                // Groups whose ExpandIdList is empty are removed in place. For example, three
                // groups with two, zero and five entries leave two groups.
                methodContext.BuGroupList.RemoveAll(
                    buGroup => buGroup.ExpandIdList.Count == 0);

                // When every group was removed, false is returned, so CalculateOutput returns
                // without calculating.
                return methodContext.BuGroupList.Count != 0;
            }

            /// <summary>
            /// 各マスタの並べ替えを行います。
            /// </summary>
            /// <param name="methodContext">BCTrialBalancePastComparisonMethodContextインスタンス</param>
            protected override void SortMasters(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // The list that gets sorted follows the same BuCalcType switch that decided which
                // list was loaded, so only the loaded list is touched.
                switch (methodContext.Condition.BuCalcType)
                {
                    case BuCalcType.Bu:
                        // Codes are compared with StringTool.Compare using the CollationType that
                        // RetrieveDatabaseCollation set, so the order follows that collation
                        // setting and not plain ordinal order.
                        methodContext.BuList.Sort((beBu1, beBu2) =>
                            StringTool.Compare(beBu1.Code, beBu2.Code, methodContext.CollationType));
                        break;
                    case BuCalcType.BuGroup:
                        methodContext.BuGroupList.Sort((beBuGroup1, beBuGroup2) =>
                            StringTool.Compare(beBuGroup1.Code, beBuGroup2.Code, methodContext.CollationType));
                        break;
                    default:
                        // An invalid BuCalcType would already have thrown in CreateLoadFuncList
                        // before this point.
                        throw new TormetoBCException("部門集計方法が不正です。");
                }
            }
            #endregion  オーバーライド
        }

        /// <summary>集計処理担当クラスを生成するファクトリクラス</summary>
        private static class CalculateManagerFactory
        {
            /// <summary>
            /// 集計処理を行うクラスを生成します。
            /// </summary>
            /// <param name="calculateType">集計方法</param>
            /// <returns>集計処理を行うクラスのインスタンス</returns>
            public static CalculateManager Create(TrialBalancePastComparisonCalculateType calculateType)
            {
                // Each call creates a new manager instance. Only Normal and Bu are mapped.
                switch (calculateType)
                {
                    case TrialBalancePastComparisonCalculateType.Normal:
                        return new CalculateManagerNormal();
                    case TrialBalancePastComparisonCalculateType.Bu:
                        return new CalculateManagerBu();
                    default:
                        // Any other calculation type throws here instead of returning null.
                        throw new TormetoBCException("集計の種類が不正です。");
                }
            }
        }

        /// <summary>財務諸表の集計処理を担当する抽象クラス</summary>
        private abstract partial class CalculateManager
        {
            /// <summary>集計方法に合わせた部門条件を作成します。</summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>集計方法に合わせた部門条件</returns>
            protected abstract BuCondition CreateBuCondition(BCTrialBalancePastComparisonMethodContext methodContext);

            /// <summary>
            /// 課集計かどうか調べます。
            /// </summary>
            /// <returns></returns>
            protected abstract bool IsBuGroup(BEAccCondition beCondition);

            /// <summary>
            /// 率の計算を行います。
            /// </summary>
            /// <param name="axisList">残高試算表 窓口軸残高情報リスト</param>
            /// <param name="pastComparisonList">比較財務諸表</param>
            protected abstract void SetRatio(
                BCTrialBalancePastComparisonMethodContext methodContext,
                List<BETrialBalanceAxis> axisList,
                List<BETrialBalancePastComparison> pastComparisonList);

            /// <summary>
            /// 比較財務諸表を算出します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <returns>比較財務諸表</returns>
            public BITrialBalancePastComparisonResult Calculate(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // 窓口軸取得
                List<BETrialBalanceAxis> axisList = this.GetAxis(methodContext);

                // 残高計算->methodContext.KmkZanCalcDictionary
                this.SetZanCalc(methodContext);

                // 各科目項目の年度、月度をキーとした金額情報を作る
                var kmkZanDictionary = this.CalcKmkMoneyByAccountPeriod(methodContext);

                // In the base class this returns null, so a null Bu dictionary is passed on unless
                // the derived manager overrides it.
                var kmkBuZanDictionary = this.CalcKmkBuMoneyByAccountPeriod(methodContext);

                // 比較財務諸表を作成
                var pastComparisonBase = this.CreatePastComparisonBase(
                    methodContext, axisList, kmkZanDictionary, kmkBuZanDictionary);

                // 不要な行を除去
                this.RemovePastComparison(methodContext, axisList, pastComparisonBase);

                // 率を設定
                this.SetRatio(methodContext, axisList, pastComparisonBase);

                // 固定行設定
                this.SetLockRow(pastComparisonBase);

                // The steps above run in a fixed order. SetZanCalc fills KmkZanCalcDictionary,
                // which the money dictionary reads. Rows are removed before ratios are set, and
                // locked rows are set on the reduced list.
                return this.CreateTrialBalancePastComparison(methodContext, axisList, pastComparisonBase);
            }

            /// <summary>
            /// 残高試算表 窓口軸取得を行い窓口軸残高情報リストを作成します
            /// </summary>
            /// <returns>窓口軸リスト</returns>
            private List<BETrialBalanceAxis> GetAxis(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // 窓口軸取得パラメタ作成
                BETrialBalanceAxisCondition beCondition = new BETrialBalanceAxisCondition();
                // Every value set here was loaded into the context by LoadMasters, so Calculate
                // can run only after the masters are loaded.
                beCondition.Header = methodContext.TrialBalanceHeader;
                beCondition.LayoutList = methodContext.TrialBalanceLayoutList;
                beCondition.EditList = methodContext.TrialBalanceEditList;
                beCondition.ValuationOut = methodContext.ValuationOut;
                beCondition.KmkList = methodContext.KmkList;
                beCondition.KmkAttributeGroupList = methodContext.KmkAttributeGroupList;
                // XComp was set by RetrieveXComp in CalculateOutput; Comp is also passed to the
                // balance calculation in GetZanCalc.
                beCondition.Comp = methodContext.XComp.Comp;

                // 科目連結無し、明細無し
                beCondition.Option = AxisOptionFlags.NotKmkLink | AxisOptionFlags.NotMeisai;

                // 窓口軸取得
                return BCFactory.Instance.CreateBCTrialBalanceInternal()
                                  .GetAxis_Internal(beCondition).Target;
            }

            /// <summary>
            /// 残高計算を行います
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            protected virtual void SetZanCalc(BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // The base manager stores balances calculated with CalcWayForZanCalc.Accounting;
                // derived managers can replace this method to use another way.
                methodContext.KmkZanCalcDictionary = this.GetZanCalc(
                    methodContext, CalcWayForZanCalc.Accounting);
            }

            /// <summary>
            /// 残高を取得します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <param name="calcWayForZanCalc">残高算出方法</param>
            /// <returns></returns>
            protected Dictionary<YearColumnType, List<BEZanCalc>> GetZanCalc(
                BCTrialBalancePastComparisonMethodContext methodContext,
                CalcWayForZanCalc calcWayForZanCalc)
            {
                // Each YearColumnType gets at most one entry. A duplicate type in
                // YearColumnTypeList would make Dictionary.Add throw.
                Dictionary<YearColumnType, List<BEZanCalc>> zanDictionary =
                    new Dictionary<YearColumnType, List<BEZanCalc>>();

                // Returning from the lambda only skips that year column; the loop goes on to the
                // next.
                methodContext.YearColumnTypeList.ForEach(
                    yearColumnType =>
                    {
                        // Difference and ClosingDataIsNotExisted columns have no balances of their
                        // own, so they get no dictionary entry.
                        if (this.IsDifference(yearColumnType))
                        {
                            return;
                        }

                        // 計算の対象となる年度・月度の範囲を計算
                        PeriodDate calcDate = yearColumnType == YearColumnType.Current ?
                            methodContext.CreateCurrentCalcDate() :
                            methodContext.CreatePastCalcDate(yearColumnType);

                        // A period with either bound equal to 0 is skipped, so that column has no
                        // key in the dictionary and later lookups for it find nothing.
                        if (calcDate.DateFrom == 0 || calcDate.DateTo == 0)
                        {
                            return;
                        }

                        // 精算残高取得
                        BEZanCalcCondition zanCalcCondition = this.CreateZanCalcCondition(
                            methodContext, calcDate, yearColumnType, calcWayForZanCalc);

                        // 部門条件
                        zanCalcCondition.BuCondition = this.CreateBuCondition(methodContext);

                        // 残高取得
                        BusinessEntityResult<List<BEZanCalc>> result = BCFactory.Instance
                            .CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, methodContext.XComp.Comp);

                        // CalcOccurMoney later reads each entry's Kmk, and the entries are matched
                        // against KmkList here before they are stored.
                        result.Target.Join(methodContext.KmkList);

                        // The key is the year column itself, so CalcKmkMoneyByAccountPeriod can
                        // later copy the column onto each ZanCalcKey.
                        zanDictionary.Add(yearColumnType, result.Target);
                    });

                // The dictionary returned can be empty when every column was a difference column
                // or had a zero date.
                return zanDictionary;
            }

            /// <summary>
            /// 差異かどうか調べます。
            /// </summary>
            /// <param name="yearColumnType">年度列種別</param>
            /// <returns>差異かどうか</returns>
            protected bool IsDifference(YearColumnType yearColumnType)
            {
                // Both values count as difference columns: GetZanCalc does not calculate them and
                // CalcKmkMoneyByAccountPeriod skips them.
                return yearColumnType == YearColumnType.Difference ||
                    yearColumnType == YearColumnType.ClosingDataIsNotExisted;
            }

            /// <summary>
            /// 残高計算を担当するクラスを生成します。
            /// </summary>
            /// <param name="methodContext">メソッドコンテキスト</param>
            /// <param name="calcDate">日付を設定した PeriodDate型</param>
            /// <param name="columnType">比較年種別</param>
            /// <param name="calcWayForZanCalc">督励残高式</param>
            /// <returns>残高計算の各種パラメタ</returns>
            private BEZanCalcCondition CreateZanCalcCondition(
                BCTrialBalancePastComparisonMethodContext methodContext,
                PeriodDate calcDate,
                YearColumnType columnType,
                CalcWayForZanCalc calcWayForZanCalc)
            {
                BEZanCalcCondition beCondition = new BEZanCalcCondition();

                // Only the four past-year columns are mapped. Current has no case and no default,
                // so it keeps YearBefore's initial value.
                switch (columnType)
                {
                    case YearColumnType.Pastyear1:
                        beCondition.YearBefore = YearBefore.Before1Year;
                        break;
                    case YearColumnType.PastYear2:
                        beCondition.YearBefore = YearBefore.Before2Year;
                        break;
                    case YearColumnType.PastYear3:
                        beCondition.YearBefore = YearBefore.Before3Year;
                        break;
                    case YearColumnType.PastYear4:
                        beCondition.YearBefore = YearBefore.Before4Year;
                        break;
                }

                // 当年度残高の算出の基準
                if (methodContext.Condition.CalcType == CalcType.AccountPeriod)
                {
                    // 決算
                    beCondition.CalcTypes = CalcTypeForZanCalcFlags.PF;
                }
                else
                {
                    // 決算＋２回目以降の仕訳も含める
                    beCondition.CalcTypes = CalcTypeForZanCalcFlags.PFIIM;
                }
                // The CalcTypes choice above depends on Condition.CalcType: AccountPeriod selects
                // PF, and every other value selects PFIIM.
                beCondition.IsOccurInOrder = false;                                 // 発生額は発生順に
                beCondition.CalcWay = calcWayForZanCalc;                            // 残高計算方法
                beCondition.DataType = DataTypeForZanCalc.Daily;                    // 元帳の種類
                beCondition.KmkAttributeType = KmkAttributeType.Nrm;                // 科目属性
                // Both dates come from a PeriodDate that GetZanCalc has already checked for zero.
                beCondition.CalcDateFrom = calcDate.DateFrom;                       // 計算開始日
                beCondition.CalcDateTo = calcDate.DateTo;                           // 計算終了日
                // The journal class range, manage class and tax setting come straight from the
                // search condition; the flags below are fixed for this report.
                beCondition.JournalClassFrom = methodContext.Condition.JournalClassFrom;  // 出力条件：仕訳区分(自)
                beCondition.JournalClassTo = methodContext.Condition.JournalClassTo;      // 出力条件：仕訳区分(至)
                beCondition.ManageClassTypes = methodContext.Condition.ManageClassType;            // 出力条件：管理区分
                beCondition.IsInTax = methodContext.Condition.OtherCondition.IsInTax;               // 出力条件：消費税金額を内税で処理
                beCondition.IsCommonHojo = false;                                   // 出力条件：期中補助科目は月次管理して集計する
                beCondition.IsStamp = false;                                        // 出力条件：割印仕訳分含める
                beCondition.IsDateClass = true;                                     // 出力条件：日付区分全て含める

                return beCondition;
            }


            /// <summary>
            /// 科目ごとの残高情報リストに対して、年度・月度をキーにした
            /// 経理連絡書用の金額情報にconvertしたものを作る
            /// </summary>
            /// <returns></returns>
            private Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> CalcKmkMoneyByAccountPeriod(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // Keys are compared with KmkZanCalcKeyComparer, not the key type's default
                // equality. Two balance entries that the comparer treats as equal would make Add
                // throw.
                var kmkZanDictionary = new Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo>(
                    new KmkZanCalcKeyComparer());

                // KmkZanCalcDictionary must already be set by SetZanCalc; Calculate calls that
                // immediately before this method.
                foreach (KeyValuePair<YearColumnType, List<BEZanCalc>> pair in methodContext.KmkZanCalcDictionary)
                {
                    // 差異、過年度締未処理
                    if (this.IsDifference(pair.Key))
                    {
                        // GetZanCalc never stores these column types, so this only matters if
                        // another SetZanCalc fills them.
                        continue;
                    }

                    foreach (BEZanCalc beZanCalc in pair.Value)
                    {
                        // BuId, column and KmkId form the key, so one Kmk gets a separate entry
                        // per Bu and per year column.
                        ZanCalcKey key = new ZanCalcKey();
                        key.BuId = beZanCalc.BuId;
                        key.ColumnType = pair.Key;
                        key.KmkId = beZanCalc.KmkId;

                        // The occurrence and total amounts are derived with the sign rule of each
                        // entry's Kmk, and CalcType is passed along with them.
                        kmkZanDictionary.Add(key, new BETrialBalanceAxisBaseReportMoneyInfo(
                                methodContext.Condition.CalcType,
                                this.CalcOccurMoney(beZanCalc),
                                this.CalcTotalMoney(beZanCalc)));
                    }
                }
                return kmkZanDictionary;
            }

            /// <summary>
            /// 発生額を計算します。（正負逆転あり）
            /// </summary>
            /// <param name="zanCalc">残高情報</param>
            /// <returns>発生金額</returns>
            protected decimal CalcOccurMoney(BEZanCalc zanCalc)
            {
                // The occurrence amount is debit minus credit. For example, Dr 1000 and Cr 300
                // give 700 for a Dr-mode Kmk and -700 for a Cr-mode Kmk.
                decimal occurMoney = zanCalc.DrMoney - zanCalc.CrMoney;

                // The sign is flipped for credit-side items, so their normal balance also comes
                // out positive.
                if (this.RequiresNegateOccurMoney(zanCalc.Kmk))
                {
                    return decimal.Negate(occurMoney);
                }

                return occurMoney;
            }

            /// <summary>
            /// 借貸区分によって発生額を正負逆転する必要があるかどうか調べます。
            /// </summary>
            /// <param name="kmk">科目</param>
            /// <returns>発生額を正負逆転する必要があるかどうか</returns>
            private bool RequiresNegateOccurMoney(BEKmk kmk)
            {
                // Only Dr and Cr are accepted: Dr keeps the sign and Cr flips it.
                switch (kmk.DrCrMode)
                {
                    case DrCrMode.Dr:
                        return false;
                    case DrCrMode.Cr:
                        return true;
                    default:
                        // Any other DrCrMode throws, which stops the whole calculation instead of
                        // giving an amount with an unclear sign.
                        throw AccExceptionFactory.CreateInvalidEnumException("貸借区分");
                }
            }

            /// <summary>
            /// 累計額を計算します。（正負逆転あり）
            /// </summary>
            /// <param name="zanCalc">残高情報</param>
            /// <returns>累計金額</returns>
            protected decimal CalcTotalMoney(BEZanCalc zanCalc)
            {
                // The total is the prior balance plus the signed occurrence. For example, a
                // Cr-mode Kmk with ZenZanMoney 5000, Dr 300 and Cr 1000 has an occurrence of 700
                // and a total of 5700.
                return zanCalc.ZenZanMoney + this.CalcOccurMoney(zanCalc);
            }


            /// <summary>
            /// 科目ごとの残高情報リストに対して、年度・月度をキーにした
            /// 経理連絡書用の金額情報にconvertしたものを作る
            /// </summary>
            /// <returns></returns>
            protected virtual Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> CalcKmkBuMoneyByAccountPeriod(
                BCTrialBalancePastComparisonMethodContext methodContext)
            {
                // The base manager has no per-Bu money data and returns null;
                // CreatePastComparisonBase receives that null as kmkBuZanDictionary.
                return null;
            }

            /// <summary>
            /// 比較財務諸表を作成します。
            /// </summary>
            /// <param name="methodContext">BCTrialBalancePastComparisonMethodContextインスタンス</param>
            /// <param name="axisList">窓口軸リスト</param>
            /// <param name="kmkZanDictionary">科目残高辞書</param>
            /// <param name="kmkBuZanDictionary">科目部門辞書</param>
            /// <returns>比較財務諸表</returns>
            private List<BETrialBalancePastComparison> CreatePastComparisonBase(
                BCTrialBalancePastComparisonMethodContext methodContext,
                List<BETrialBalanceAxis> axisList,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkZanDictionary,
                Dictionary<ZanCalcKey, BETrialBalanceAxisBaseReportMoneyInfo> kmkBuZanDictionary)
            {
                // Rows are added in axisList order, and skipped axis entries leave no placeholder
                // row.
                List<BETrialBalancePastComparison> pastComparisonBase = new List<BETrialBalancePastComparison>();

                // Returning from the lambda only skips the current axis entry; the loop moves on
                // to the next one.
                axisList.ForEach(
                    beAxis =>
                    {
                        DisplayItemType displayItemType = beAxis.DisplayItemType;
                        switch (displayItemType)
                        {
                            case DisplayItemType.Kmk:
                                {
                                    // 科目の場合
                                    BETrialBalancePastComparison row = this.CreateKmkRow(
                                        methodContext, beAxis, kmkZanDictionary, kmkBuZanDictionary);

                                    // A Kmk row with no money in any year column is dropped unless
                                    // the condition asks for zero-yen rows; with Is0Yen set every
                                    // Kmk row is kept.
                                    if (!methodContext.Condition.OtherCondition.Is0Yen &&
                                        !this.ExistsMoney(methodContext.YearColumnTypeList, row))
                                    {
                                        return;
                                    }

                                    pastComparisonBase.Add(row);
                                    break;
                                }
                            case DisplayItemType.Formura:
                                {
                                    // 計算項目の場合
                                    BETrialBalancePastComparison row = this.CreateCalcRow(
                                        methodContext, beAxis, kmkZanDictionary, kmkBuZanDictionary, pastComparisonBase, axisList);

                                    // A formula row whose ItemDictionary stays null is left out.
                                    // CreateCalcRow is given the list built so far, which holds
                                    // only rows from earlier axis entries.
                                    if (row.ItemDictionary == null)
                                    {
                                        return;
                                    }

                                    pastComparisonBase.Add(row);
                                    break;
                                }
                            // Every display type other than Kmk and Formura gets an initial row
                            // from the axis entry alone, without any money lookup.
                            default:
                                // その他
                                pastComparisonBase.Add(this.CreateInitialPastComparison(beAxis));
                                break;
                        }
                    });

                // The returned list is changed in place afterwards by RemovePastComparison,
                // SetRatio and SetLockRow in Calculate.
                return pastComparisonBase;
            }
        }
    }
}
