/*
 * Ranks the Hojo records under one Kmk by their period balance, and separately lists which Kmk
 * have balances for each Bu or Bu group. CalculateOutput refreshes four cached masters, runs its
 * constraints through a BCABCAnalysisMethodContext, loads the Hojo list and its balances, turns
 * each balance into a row in CalcOutput and orders the rows in SortABCAnalysisList. Rank, class,
 * ratio and cumulative fields stay at zero here. FindOutputCandidate follows the same
 * cache-then-constraints order, loads company data and queries balance existence once per Bu
 * entry. Both build their balance query through CreateZanCalcCondition.
 */
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.BaseFramework.BusinessComponent.Constraints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 補助科目別ABC(売上)分析クラス
    /// </summary>
    [SessionContext(SessionMode.None),
    LoggingContext,
    ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    public class BCABCAnalysis : ContextBoundObject, IBCABCAnalysis
    {
        #region 定数

        /// <summary>
        /// 機能名称
        /// </summary>
        internal const string Name = "補助科目別ABC分析";

        /// <summary>
        /// 機能コード
        /// </summary>
        internal const string Code = "BCABC";

        /// <summary>
        /// 本部例外エラーコード
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 集計結果計算メソッドのメソッドコード
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCABC080";

        /// <summary>
        /// 出力対象取得検索メソッドのメソッドコード
        /// </summary>
        internal const string MethodCode_FindOutputCandidate = "BCABC450";

        #endregion 定数


        /// <summary>
        /// 集計結果計算メソッド
        /// </summary>
        /// <param name="beCondition">ABC分析用の入力パラメータ(検索条件のみ使用)</param>
        /// <returns>ABC分析用の出力パラメータ</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode),
        TransactionSupport(TransactionMode.Supported)]
        public BIABCAnalysisResult CalculateOutput(BEAccCondition beCondition)
        {
            var result = new BIABCAnalysisResult();

            // 同期マスタのキャッシュ処理を行うか実態を確認(内部で制御)
            BCReportLocalMastersSyncCacher localMastersSyncCacher = new BCReportLocalMastersSyncCacher();
            // The Kmk, Hojo, Bu and Bu group caches are registered because the later steps read
            // those masters; the Hojo lookup below explicitly asks for cached data (ByCache =
            // true).
            localMastersSyncCacher.SyncCachers.Add(new KmkSyncCacher());
            localMastersSyncCacher.SyncCachers.Add(new HojoSyncCacher());
            localMastersSyncCacher.SyncCachers.Add(new BuSyncCacher());
            localMastersSyncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!localMastersSyncCacher.SyncCacheLocalMasters())
            {
                // On failure the method stops before any constraint runs. The error code is copied
                // from its ninth character on, and the inner result is kept so the caller can see
                // the underlying failure.
                result.SetErrorInfo(localMastersSyncCacher.Result.ErrorCode.Substring(8), localMastersSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMastersSyncCacher.Result;

                return result;
            }

            var ctx = new BCABCAnalysisMethodContext(result);
            ctx.Condition = beCondition;
            ctx.MethodCode = MethodCode_CalculateOutput;

            ctx.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // The validation lambda captures beCondition and is registered as one more constraint.
            // It is not called here, so it runs with whatever the context does in
            // CheckConstraints. FindOutputCandidate passes false as the second argument instead of
            // true.
            ctx.Constraints.Add(new ExceptionConstraintCondition(() =>
            {
                return beCondition.Validate_ABCAnalysis(false, true);
            }));
            ctx.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk
                                                                                    , ConstraintExsistRefMasterCondition.ConditionType.Condition));
            ctx.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup
                                                                                    , ConstraintExsistRefMasterCondition.ConditionType.Condition));
            ctx.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk
                                                                                    , ConstraintRefMasterLockRefMaster.EntityType.Condition));
            ctx.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup
                                                                                    , ConstraintRefMasterLockRefMaster.EntityType.Condition));
            ctx.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            ctx.Constraints.Add(new ConstraintRefMasterLockBuPLSpecifiedKmk());
            ctx.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None
                                                                                    , ConstraintBuConsistency.EntityType.Condition));
            ctx.Constraints.Add(new ConstraintBuKmkConsistencyPL(ConstraintBuKmkConsistencyPL.EntityType.Condition));
            ctx.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // CheckConstraints hands back a result object that is cast back to BIABCAnalysisResult
            // and replaces the local one. Any error status set by a constraint ends the method
            // here.
            result = (BIABCAnalysisResult)ctx.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // ctx.Kmk and ctx.Comp are read from the context only after the constraints pass, and
            // this method never calls RetrieveComp itself.
            var resultHojo = BCFactory.Instance.CreateBCHojo().FindSimple(new BEHojoCondition() { KmkId = ctx.Kmk.Id, ByCache = true });
            if (resultHojo.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(resultHojo.ErrorCode.Substring(8), resultHojo.ErrorMessage);
                result.InnerResult = resultHojo;

                return result;
            }

            // Keyed by Hojo Id for the tie-break sort. ToDictionary throws ArgumentException if
            // two Hojo records share an Id.
            var hojoDictionary = resultHojo.Target.ToDictionary(hojo => hojo.Id);

            // In this calculation path the Kmk list argument is null, because
            // CreateZanCalcCondition takes the single Kmk from beCondition when isCalc is true.
            BEZanCalcCondition zanCalcCondition = CreateZanCalcCondition(beCondition, null, true);
            var resultZan = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, ctx.Comp);
            if (resultZan.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(resultZan.ErrorCode.Substring(8), resultZan.ErrorMessage);
                result.InnerResult = resultZan;

                return result;
            }
            // Keyed by HojoId so CalcOutput can match balances to Hojo records. Here too, a
            // duplicate HojoId in the balance results would throw.
            var zanCalcDictionary = resultZan.Target.ToDictionary(zan => zan.HojoId);

            // The Kmk's DrCrMode decides the sign convention used for every row's balance.
            var abcAnalysisList = CalcOutput(zanCalcDictionary, resultHojo.Target, ctx.Kmk.DrCrMode);

            // The database collation is fetched so that the code tie-break in the sort follows the
            // same ordering rules as the database.
            DatabaseCollationType collationType = BCCommonFactory.Instance.CreateBCDatabaseManager().GetDatabaseCollation(String.Empty).BusinessValue;

            SortABCAnalysisList(abcAnalysisList, hojoDictionary, collationType);

            // Rows are appended to Target in their sorted order, so position in Target is the
            // ranking.
            result.Target.AddRange(abcAnalysisList);

            return result;
        }

        /// <summary>
        /// 出力対象取得検索メソッド
        /// </summary>
        /// <param name="beCondition">ABC分析用の入力パラメータ(検索条件のみ使用)</param>
        /// <param name="buOutputCondition">ABC分析用の出力指示</param>
        /// <param name="kmkOutputCondition">ABC分析用の出力指示</param>
        /// <returns>出力対象情報リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode),
        TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
        {
            var result = new BusinessEntityResult<List<BEOutputCandidate>>();

            BCReportLocalMastersSyncCacher localMastersSyncCacher = new BCReportLocalMastersSyncCacher();
            localMastersSyncCacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!localMastersSyncCacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(localMastersSyncCacher.Result.ErrorCode.Substring(8), localMastersSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMastersSyncCacher.Result;

                return result;
            }

            var ctx = new BCABCAnalysisMethodContext(result);
            ctx.Condition = beCondition;
            ctx.MethodCode = MethodCode_FindOutputCandidate;

            ctx.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // Both output instructions get their own null check, in addition to the condition
            // check above.
            ctx.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            ctx.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));

            ctx.Constraints.Add(new ExceptionConstraintCondition(() =>
            {
                return beCondition.Validate_ABCAnalysis(false, false);
            }));
            // The spec checks run on the same two instructions, and both carry the same display
            // label.
            ctx.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            ctx.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            result = (BusinessEntityResult<List<BEOutputCandidate>>)ctx.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 会社情報の取得
            if (!ctx.RetrieveComp())
            {
                // Unlike CalculateOutput, this path loads company data explicitly, because
                // CreateOutputCandidateList needs ctx.Comp.
                result.SetErrorInfo(ctx.BusinessResult.ErrorCode.Substring(8), ctx.BusinessResult.ErrorMessage);
                result.InnerResult = ctx.BusinessResult;

                return result;
            }

            // 出力対象取得
            result.Target = CreateOutputCandidateList(buOutputCondition, beCondition, kmkOutputCondition.KmkIdList, ctx.Comp);

            return result;
        }

        /// <summary>
        /// 残高計算用のパラメータを作成します。
        /// </summary>
        /// <param name="beCondition">条件情報</param>
        /// <param name="kmkIdList">科目IDリスト</param>
        /// <param name="isCalc">集計結果計算用かどうか</param>
        /// <returns>残高計算用のパラメータ</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, List<int> kmkIdList, bool isCalc)
        {
            // Fixed settings: slip data, current-period calculation, every Kmk category, no
            // attribute filter. Date range, journal class range, manage class and tax handling are
            // copied from the caller's condition.
            var zanClaCondition = new BEZanCalcCondition();

            zanClaCondition.DataType = DataTypeForZanCalc.Slip;                 // 仕訳区分
            zanClaCondition.CalcWay = CalcWayForZanCalc.CalcCurrent;            // 計算種別
            zanClaCondition.CalcTypes = CalcTypeForZanCalcFlags.All;            // 算出対象の科目区分
            zanClaCondition.KmkAttributeType = KmkAttributeType.None;           // 科目属性区分
            zanClaCondition.IsOccurInOrder = false;                             // 科目の発生順が"1"か"2"か指示

            zanClaCondition.CalcDateFrom = beCondition.CalcDateFrom;            // 開始日
            zanClaCondition.CalcDateTo = beCondition.CalcDateTo;                // 終了日
            zanClaCondition.JournalClassFrom = beCondition.JournalClassFrom;    // 開始仕訳区分
            zanClaCondition.JournalClassTo = beCondition.JournalClassTo;        // 終了仕訳区分
            zanClaCondition.ManageClassTypes = beCondition.ManageClassType;     // 管理区分
            zanClaCondition.IsInTax = beCondition.OtherCondition.IsInTax;       // 税抜き処理がされているかどうか

            // The list is cleared first so that only the Kmk chosen below end up in the query.
            zanClaCondition.KmkIdList.Clear();
            // The calculation path queries only the one Kmk in beCondition and copies its Bu
            // filter field by field. The candidate path uses the given Kmk list and leaves
            // BuCondition for the caller to set per Bu.
            if (isCalc)
            {
                zanClaCondition.KmkIdList.Add(beCondition.Kmk);

                zanClaCondition.BuCondition.BuId = beCondition.BuCondition.BuId;
                zanClaCondition.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
                zanClaCondition.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
            }
            else
            {
                zanClaCondition.KmkIdList.AddRange(kmkIdList);
            }

            return zanClaCondition;
        }

        /// <summary>
        /// ABC分析結果リストの計算を行う
        /// 補助科目ごとに
        /// 借方と貸方をそれぞれ合計し
        /// 借方科目の場合は  前期残 + 今回の借方 - 今回の貸方
        /// 貸方科目の場合は  前期残 - 今回の借方 + 今回の貸方
        /// </summary>
        /// <param name="zanCalcDictionary">科目残DICT</param>
        /// <param name="hojoList">補助科目IDLIST</param>
        /// <param name="drCrMode">借方科目か貸方科目か</param>
        /// <returns>ABC分析リスト(ここでは累積までの計算は行わない)</returns>
        private List<BEABCAnalysis> CalcOutput(Dictionary<int, BEZanCalc> zanCalcDictionary, List<BEHojoSimple> hojoList, DrCrMode drCrMode)
        {
            List<BEABCAnalysis> abcAnalysisList = new List<BEABCAnalysis>();
            // Rows are built in Hojo list order. The order does not matter, because
            // SortABCAnalysisList reorders the list afterwards.
            hojoList.ForEach(hojo =>
            {
                BEZanCalc zanCalc = null;
                // A Hojo with no balance entry produces no row at all, so the result can hold
                // fewer rows than there are Hojo records.
                if (!zanCalcDictionary.TryGetValue(hojo.Id, out zanCalc))
                {
                    return;
                }
                
                BEABCAnalysis abcAnalysis = new BEABCAnalysis();
                abcAnalysis.OrderNumber = 0;                    // 順位
                abcAnalysis.ABCClass = ABCClass.None;           // 区分
                abcAnalysis.Ratio = Decimal.Zero;               // 比率
                abcAnalysis.CumulativeMoney = Decimal.Zero;     // 累計金額
                abcAnalysis.CumulativeRatio = Decimal.Zero;     // 累計構成比

                abcAnalysis.UseMode = true;

                abcAnalysis.HojoId = hojo.Id;
                abcAnalysis.DrMoney = zanCalc.DrMoney;                  // 借方残
                abcAnalysis.CrMoney = zanCalc.CrMoney;                  // 貸方残

                // Example with prior balance 100, debit 30 and credit 10: Dr gives 100 + 30 - 10 =
                // 120, Cr gives 100 - 30 + 10 = 80. Any other mode leaves Zan at its default.
                switch (drCrMode)
                {
                    case DrCrMode.Dr:
                        abcAnalysis.Zan = zanCalc.ZenZanMoney + zanCalc.DrMoney - zanCalc.CrMoney;
                        break;
                    case DrCrMode.Cr:
                        abcAnalysis.Zan = zanCalc.ZenZanMoney - zanCalc.DrMoney + zanCalc.CrMoney;
                        break;
                }

                abcAnalysisList.Add(abcAnalysis);
            });

            return abcAnalysisList;
        }

        /// <summary>
        /// ABC分析結果リストを金額で降順にソート
        /// 金額が同じ場合コードの昇順でソート
        /// </summary>
        /// <param name="abcAnalysisList">ABC分析結果リスト</param>
        /// <param name="hojoDictionary">補助科目DICT</param>
        /// <param name="collationType">照合順区分</param>
        private void SortABCAnalysisList(List<BEABCAnalysis> abcAnalysisList, Dictionary<int, BEHojoSimple> hojoDictionary, DatabaseCollationType collationType)
        {
            List<Comparison<BEABCAnalysis>> comparisonList = new List<Comparison<BEABCAnalysis>>();

            // The arguments are swapped so that larger balances come first. For example, a row
            // with 500 sorts ahead of a row with 300.
            comparisonList.Add((row1, row2) => { return row2.Zan.CompareTo(row1.Zan); });
            comparisonList.Add((row1, row2) =>
            {
                // These lookups cannot miss, because every row's HojoId came from the same Hojo
                // list that built hojoDictionary.
                var hojoRow1 = hojoDictionary[row1.HojoId];
                var hojoRow2 = hojoDictionary[row2.HojoId];

                // Only reached when the balances are equal. For example, two rows at 200 are put
                // in ascending Hojo code order under the database collation.
                return StringTool.Compare(hojoRow1.Code, hojoRow2.Code, collationType);
            });

            // List.Sort is not stable, so rows that tie on both balance and code have no
            // guaranteed relative order.
            abcAnalysisList.Sort(CustomCompare(comparisonList));
        }

        /// <summary>
        /// comparisonListの条件順に従ってどちらのdatumが小さいのかの判定を行う
        /// 1つの条件で判定がつけば残りの条件の確認は行わない
        /// </summary>
        /// <param name="comparisonList">比較の条件</param>
        /// <returns>comparison</returns>
        private Comparison<BEABCAnalysis> CustomCompare(List<Comparison<BEABCAnalysis>> comparisonList)
        {
            return (item1, item2) =>
            {
                // If every comparison returns 0, or the list is empty, the items are treated as
                // equal.
                int result = 0;

                for (int i = 0; i < comparisonList.Count; i++)
                {
                    // Comparisons run in list order, and the first non-zero result decides. With
                    // the list built above, code is compared only when the balances tie.
                    result = comparisonList[i](item1, item2);
                    if (result != 0)
                    {
                        break;
                    }
                }

                return result;
            };
        }

        /// <summary>
        /// 出力対象情報リストの作成を行う
        /// 部門(部門グループ)ごとに残高が存在する科目を出力対象とする
        /// </summary>
        /// <param name="buOutputCondition">条件指示</param>
        /// <param name="beCondition">条件情報</param>
        /// <param name="kmkIdList">科目ID</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>出力対象情報リスト</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEAccCondition beCondition, List<int> kmkIdList, BEComp beComp)
        {
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            // One query object is built and reused for every Bu entry. Only its BuCondition is
            // overwritten on each pass.
            BEZanCalcCondition zanCondition = CreateZanCalcCondition(beCondition, kmkIdList, false);

            // When no Bu selection is used, the caller's BuIdList is replaced in place with a
            // single entry with BuId 0 and no group. This change stays visible on the passed-in
            // instruction after the call returns.
            if (buOutputCondition.SelectType == SelectType.NotUsed)
            {
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(new BuCondition { BuId = 0, BuGroup = null, IsGroup = false });
            }

            // 事前に指定補助グループの詳細を取得しておく
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // Each Bu entry costs one balance-existence query. Skipped entries add nothing and
            // raise no error.
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                zanCondition.BuCondition = buCondition;

                if (buCondition.IsGroup)
                {
                    // Group entries whose group was not loaded, or whose group expands to no
                    // members, are skipped without querying.
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }

                    var beBuGroup = beBuGroups[buCondition.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        return;
                    }

                    // The loaded group details are attached so the balance query can use the
                    // group's member list.
                    zanCondition.BuCondition.BuGroup = beBuGroup;
                }

                var resultZan = BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZan_Internal(zanCondition, beComp);
                // An error from the existence check is ignored and treated like "no Kmk with
                // balances", so that Bu simply adds no candidates.
                if (resultZan.Status == BusinessStatus.Error || resultZan.Target.Count <= 0)
                {
                    return;
                }

                // 取得した科目でループ
                resultZan.Target.ForEach(kmkId =>
                {
                    // One candidate is added for each Bu entry and returned Kmk Id pair. For
                    // example, two Bu entries with three Kmk each give six candidates.
                    outputCandidateList.Add(new BEOutputCandidate
                    {
                        Bu = buCondition,
                        Kmk = kmkId
                    });
                });
            });

            return outputCandidateList;
        }
    }
}
