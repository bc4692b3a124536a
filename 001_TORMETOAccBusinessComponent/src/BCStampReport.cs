/*
 * Produces a stamp summary report of account balances and, separately, lists which department
 * selections have data to output. CalculateOutput syncs the local kmk, bu and bu-group master
 * caches, runs its constraints through a BCStampReportMethodContext, loads the kmk list from
 * cache, and computes balances through the internal zan-calc component. CalcOutput then turns
 * those balances into one normal row per kmk plus a total row. FindOutputCandidate follows the
 * same order but calls RetrieveComp itself and asks IsExist_Internal about each department
 * condition. Whenever an inner step fails, its error code minus the first 8 characters and its
 * message are copied into the outer result, the inner result is attached, and the method returns
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// <br>Program Name: スタンプ集計表コンポーネント</br>
    /// </summary>
    [ExceptionContextAttribute("スタンプ集計表", "BCSRE", ServerLayerType.BusinessComponent)]
    [LoggingContextAttribute()]
    [SessionContextAttribute(SessionMode.None)]
    public class BCStampReport : ContextBoundObject, IBCStampReport
    {
        internal const string Name = "スタンプ集計表";
        internal const string Code = "BCSRE";
        internal const string ExpErrCode = "900";
        /// <summary>
        /// Assigned as the context's MethodCode in CalculateOutput; the attribute ErrCode
        /// "BCSRE080900" is Code "BCSRE" plus the "080" suffix plus ExpErrCode "900".
        /// </summary>
        internal const string MethodCode_CalculateOutput = "BCSRE080";
        internal const string MethodCode_FindOutputCandidate = "BCSRE450";

        #region データ操作メソッド

        /// <summary>
        /// データを集計します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <returns>集計結果リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = "BCSRE080900")]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEStampReport>> CalculateOutput(BEAccCondition beCondition)
        {
            BusinessEntityResult<List<BEStampReport>> result = new BusinessEntityResult<List<BEStampReport>>();

            // The caches must be synced before any constraint or kmk lookup runs, because the kmk
            // Find below reads with ByCache set and the constraints check bu and bu-group masters.
            BCReportLocalMastersSyncCacher localMasterSynccacher = new BCReportLocalMastersSyncCacher();
            localMasterSynccacher.SyncCachers.Add(new KmkSyncCacher());
            localMasterSynccacher.SyncCachers.Add(new BuSyncCacher());
            localMasterSynccacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!localMasterSynccacher.SyncCacheLocalMasters())
            {
                // Substring(8) drops the first 8 characters of the inner code, so an 11-character
                // code such as "BCSRE080900" would become "900"; a code shorter than 8 characters
                // would throw here.
                result.SetErrorInfo(localMasterSynccacher.Result.ErrorCode.Substring(8), localMasterSynccacher.Result.ErrorMessage);
                result.InnerResult = localMasterSynccacher.Result;
                return result;
            }

            BCStampReportMethodContext methodContext = new BCStampReportMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The lambda is stored, not run now, so Validate_StampReport is only called when
            // CheckConstraints evaluates it, after the not-null constraint added just before.
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_StampReport(false)));
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The order of this list sets the row order of the report, because CreateNormalRow
            // walks kmkList rather than the balance list.
            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition() 
            {
                Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true,
            });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            // Passing false makes the condition filter by beCondition.Stamp and leaves
            // IsOccurInOrder off.
            BEZanCalcCondition zanCalcCondition = CreateZanCalcCondition(beCondition, methodContext.Comp.BuManageMode, false);
            BusinessEntityResult<List<BEZanCalc>> zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, methodContext.Comp);
            if (zanCalcResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(zanCalcResult.ErrorCode.Substring(8), zanCalcResult.ErrorMessage);
                result.InnerResult = zanCalcResult;
                return result;
            }
            // CalcOutput builds a new result object, so on success the caller receives that one
            // and not the one returned by CheckConstraints.
            result = CalcOutput(zanCalcResult.Target, kmkResult.Target);

            return result;
        }

        /// <summary>
        /// 出力候補を集計します。
        /// </summary>
        /// <param name="beCondition">集計条件</param>
        /// <param name="buOutputCondition">条件指示条件</param>
        /// <returns>出力候補リスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = "BCSRE450900")]
        [TransactionSupportAttribute(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();

            // Unlike CalculateOutput, only the kmk and bu-group caches are synced here; no
            // BuSyncCacher is added.
            BCReportLocalMastersSyncCacher localMasterSynccacher = new BCReportLocalMastersSyncCacher();
            localMasterSynccacher.SyncCachers.Add(new KmkSyncCacher());
            localMasterSynccacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (!localMasterSynccacher.SyncCacheLocalMasters())
            {
                result.SetErrorInfo(localMasterSynccacher.Result.ErrorCode.Substring(8), localMasterSynccacher.Result.ErrorMessage);
                result.InnerResult = localMasterSynccacher.Result;
                return result;
            }

            BCStampReportMethodContext methodContext = new BCStampReportMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_StampReport(false)));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            result = methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }
            if (!methodContext.RetrieveComp())
            {
                result.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(8), methodContext.BusinessResult.ErrorMessage);
                result.InnerResult = methodContext.BusinessResult;
                return result;
            }

            BusinessEntityResult<List<BEKmk>> kmkResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
            {
                Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true,
            });
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode.Substring(8), kmkResult.ErrorMessage);
                result.InnerResult = kmkResult;
                return result;
            }

            // Only Target is set, so the status and any other data from CheckConstraints carry
            // through to the caller.
            result.Target = CreateOutputCandidateList(buOutputCondition, beCondition, methodContext.Comp);

            return result;
        }

        #endregion 

        #region メソッド

        /// <summary>
        /// 残高集計条件作成メソッド
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <param name="buManage">部門管理方式</param>
        /// <param name="isCandidate">出力候補抽出の場合はTrue</param>
        /// <returns>残高集計条件</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, BuManageMode buManage, bool isCandidate)
        {
            // KmkAttributeType is Bu only when BuManageMode is All and a department is chosen; for
            // example, BuManageMode All with BuId 0 yields Stamp.
            BEZanCalcCondition con = new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.DetailData,
                CalcWay = CalcWayForZanCalc.All,
                // 残高と残高累計を計算
                CalcTypes = CalcTypeForZanCalcFlags.ZanTotal_Internal | CalcTypeForZanCalcFlags.Zan_Internal,
                KmkAttributeType = (buManage == BuManageMode.All && beCondition.BuCondition.BuId != 0) ? KmkAttributeType.Bu : KmkAttributeType.Stamp,
                IsOccurInOrder = isCandidate,

                // 部門は後で指定
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax
            };
            // The three department fields are copied one by one into con.BuCondition, which is not
            // replaced.
            con.BuCondition.BuId = beCondition.BuCondition.BuId;
            con.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
            con.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
            // Only the report path filters by stamp; candidate searches use every stamp so that
            // any data counts as existing.
            if (!isCandidate)
            {
                con.IsStamp = true;
                con.Stamp = beCondition.Stamp;
            }
            return con;
        }

        /// <summary>
        /// 出力データを作成します
        /// </summary>
        /// <param name="kmkZanList">科目残高計算クラスリスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <returns>データ作成結果</returns>
        private BusinessEntityResult<List<BEStampReport>> CalcOutput(List<BEZanCalc> kmkZanList, List<BEKmk> kmkList)
        {
            BusinessEntityResult<List<BEStampReport>> result = new BusinessEntityResult<List<BEStampReport>>();
            List<BEStampReport> outputList = new List<BEStampReport>();

            // 通常行を生成
            List<BEStampReport> normalRowList = CreateNormalRow(kmkZanList, kmkList);
            outputList.AddRange(normalRowList);

            // 合計行を生成
            if (normalRowList.Count > 0)
            {
                BEStampReport totalRow = CreateTotalRow(normalRowList);
                outputList.Add(totalRow);
            }

            result.Target = outputList;
            return result;
        }

        /// <summary>
        /// 通常行を生成します
        /// </summary>
        /// <param name="zanList">科目残高計算クラスリスト</param>
        /// <param name="kmkList">科目リスト</param>
        private List<BEStampReport> CreateNormalRow(List<BEZanCalc> zanList, List<BEKmk> kmkList)
        {
            var rowList = new List<BEStampReport>();
            // ToDictionary throws if two balance entries share a KmkId, so the zan-calc output
            // must hold at most one entry per kmk.
            Dictionary<int, BEZanCalc> zanCalcDic = zanList.ToDictionary(target => target.KmkId);
            kmkList.ForEach(kmk =>
            {
                // With no balances at all, every kmk is skipped and an empty list is returned,
                // which in turn makes CalcOutput add no total row.
                if (zanCalcDic.Count == 0)
                {
                    return;
                }
                BEZanCalc zan;
                // A kmk with no balance entry is skipped, and a balance entry whose KmkId matches
                // no kmk in the list never produces a row.
                zanCalcDic.TryGetValue(kmk.Id, out zan);
                if (zan == null)
                {
                    return;
                }
                // 以下の場合は、科目データを作らない
                // 1.計算金額と取引金額がすべて 0 の場合
                if (zan.ZenZanMoney == 0 && zan.DrMoney == 0 && zan.CrMoney == 0)
                {
                    return;
                }

                BEStampReport row = new BEStampReport();
                row.Type = DataType.Normal;
                row.KmkId = kmk.Id;
                // The lock is decided by the kmk's own lock type; SetMoney and CreateTotalRow both
                // read this flag.
                row.Lock = (kmk.KmkLockType == MasterLockType.StampReport);
                SetMoney(row, zan, kmk);

                rowList.Add(row);
            }
                );
            return rowList;
        }

        /// <summary>
        /// 金額をセットします
        /// </summary>
        /// <param name="row">スタンプ集計データ</param>
        /// <param name="zan">科目残高計算データ</param>
        /// <param name="kmk">科目データ</param>
        private void SetMoney(BEStampReport row, BEZanCalc zan, BEKmk kmk)
        {
            // A locked row keeps its place in the report but shows zero for every amount.
            if ((row.Lock == false) &&
                (zan != null))
            {
                row.ZenZan = zan.ZenZanMoney;
                row.DrMoney = zan.DrMoney;
                row.CrMoney = zan.CrMoney;

                // If DrCrMode is neither Dr nor Cr, the other three amounts are copied but Zan is
                // not assigned.
                if (kmk.DrCrMode == DrCrMode.Dr)
                {
                    // For a debit-type kmk with ZenZan 100, Dr 30 and Cr 10, Zan is 100 + 30 - 10
                    // = 120; for a credit-type kmk the same figures give 100 - 30 + 10 = 80.
                    row.Zan = zan.ZenZanMoney + zan.DrMoney - zan.CrMoney;
                }
                else if (kmk.DrCrMode == DrCrMode.Cr)
                {
                    row.Zan = zan.ZenZanMoney - zan.DrMoney + zan.CrMoney;
                }
            }
            else
            {
                row.ZenZan = Decimal.Zero;
                row.DrMoney = Decimal.Zero;
                row.CrMoney = Decimal.Zero;
                row.Zan = Decimal.Zero;
            }
        }

        /// <summary>
        /// 合計行を生成します
        /// </summary>
        /// <param name="normalRowList">通常行のリスト</param>
        private BEStampReport CreateTotalRow(List<BEStampReport> normalRowList)
        {
            BEStampReport row = new BEStampReport();
            row.Type = DataType.Total;
            // KmkId 0 marks the total row, which has no kmk; only DrMoney and CrMoney are summed,
            // while ZenZan and Zan are never set on it.
            row.KmkId = 0;

            // Once any normal row is locked, the total's Lock stays true and both sums stay at
            // zero for the rest of the loop; for rows with Dr 10, 20 (locked) and 5, the running
            // total goes 10, then 0, then stays 0.
            normalRowList.ForEach(normalRow =>
            {
                if (normalRow.Lock == true)
                {
                    row.Lock = true;
                }

                if (row.Lock == true)
                {
                    row.DrMoney = decimal.Zero;
                    row.CrMoney = decimal.Zero;
                }
                else
                {
                    row.DrMoney += normalRow.DrMoney;
                    row.CrMoney += normalRow.CrMoney;
                }
            }
            );
            return row;
        }


        /// <summary>
        /// 出力候補リスト作成メソッド
        /// </summary>
        /// <param name="buOutputCondition">条件指示条件</param>
        /// <param name="beCondition">集計条件</param>
        /// <param name="beComp">会社会計設定</param>
        /// <returns>出力候補リスト</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEAccCondition beCondition, BEComp beComp)
        {
            var outputCandidateList = new List<BEOutputCandidate>();
            // Passing true turns on IsOccurInOrder and leaves the stamp filter off, so any data in
            // the period counts as existing.
            var zanCondition = CreateZanCalcCondition(beCondition, beComp.BuManageMode, true);
            // 出力候補は合計以下の出力は出さないので、当期出力単位選択時
            // の設定データは削除する。
            if (buOutputCondition.SelectType == SelectType.BuTotal)
            {
                // The caller's BuIdList is changed in place and replaced with one entry for BuId
                // 0, so the caller sees this list after the call.
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(
                new BuCondition()
                {
                    BuId = 0,
                    BuGroup = null,
                    IsGroup = false,
                });
            }
            // The groups are loaded once before the loop and looked up by BuId for each group
            // condition.
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // 存在する組み合わせを抽出する。
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                zanCondition.BuCondition = buCondition;
                if (buCondition.IsGroup)
                {
                    // 同じ部門グループが重複します。
                    if (!beBuGroups.ContainsKey(buCondition.BuId))
                    {
                        return;
                    }
                    // The dictionary is keyed by BuId, so several group conditions with the same
                    // BuId all resolve to the same loaded BEBuGroup.
                    BEBuGroup buGroup = beBuGroups[buCondition.BuId];
                    // 自身の部門グループが存在しなく、部門グループの部門が存在しない場合は
                    // とばす。
                    if (buGroup.ExpandIdList.Count == 0)
                    {
                        // A group whose ExpandIdList is empty has nothing to sum, so no existence
                        // query is made for it.
                        return;
                    }
                    // 委譲
                    zanCondition.BuCondition.BuGroup = buGroup;
                }
                var zanCalc = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCondition, beComp);
                // A failed existence check is treated the same as no data: the condition is
                // quietly left out and no error reaches the caller.
                if ((zanCalc.Status == BusinessStatus.Error) ||
                    !zanCalc.BusinessValue)
                {
                    return;
                }
                // 出力候補が存在する場合はリストに追加します。
                var outputCandidate = new BEOutputCandidate()
                {
                    Bu = buCondition
                };
                // Candidates keep the order of BuIdList and hold a reference to the caller's
                // BuCondition object, not a copy.
                outputCandidateList.Add(outputCandidate);
            }
                );
            return outputCandidateList;
        }

        #endregion
    }
}
