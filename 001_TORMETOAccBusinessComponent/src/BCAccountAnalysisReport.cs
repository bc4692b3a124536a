/*
 * Builds the data for the account analysis report (勘定分析表) from balance calculations, and lists
 * which account and department pairs have balances to output. Each public method first syncs local
 * master caches, then runs a list of input constraints through a method context, and stops early
 * on any failure. When a sub-component fails, it copies the tail of that component's error code,
 * its message and its result into its own result. CalculateOutput loads the account master and
 * runs the balance calculator twice, with conditions from CreateZanCalcCondition. CalcOutput then
 * turns the two balance lists into per-account rows followed by brought-forward, carried-forward
 * and total rows. FindOutputCandidate loads the company and asks the balance calculator, once per
 * department condition, which account IDs have balances.
 */
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定分析表ビジネスコンポーネント
    /// </summary>
    [LoggingContext]
    [ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    [SessionContext(SessionMode.Required)]
    public class BCAccountAnalysisReport : ContextBoundObject, IBCAccountAnalysisReport
    {
        /// <summary>コンポーネント日本語名</summary>
        internal const string Name = "勘定分析表";

        /// <summary>コンポーネントコード(6文字以内でユニークな値)</summary>
        internal const string Code = "BCAAR";

        /// <summary>自動エラーコード</summary>
        internal const string ExpErrCode = "900";

        /// <summary>メソッドコード(6文字以内でユニークな値)</summary>
        internal const string MethodCode_CalculateOutput = "BCAAR080";

        /// <summary>メソッドコード(6文字以内でユニークな値)</summary>
        internal const string MethodCode_FindOutputCandidate = "BCAAR450";

        #region IBCAccountAnalysisReport メンバ

        /// <summary>勘定分析表出力データ算出処理</summary>
        /// <param name="beCondition">条件</param>
        /// <returns>勘定分析表情報Beクラスのリスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Other, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEAccountAnalysisReport>> CalculateOutput(BEAccCondition beCondition)
        {
            var result = new BusinessEntityResult<List<BEAccountAnalysisReport>>();

            // The account, department and department group caches are synced before any check
            // runs; on a false return the method stops before building the context.
            var cacher = new BCReportLocalMastersSyncCacher();
            cacher.SyncCachers.Add(new KmkSyncCacher());
            cacher.SyncCachers.Add(new BuSyncCacher());
            cacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (cacher.SyncCacheLocalMasters() == false)
            {
                // Substring(8) drops the first eight characters of the inner error code. For a
                // code built like this class's ErrCode values, e.g. BCAAR080 + 900 = BCAAR080900,
                // only 900 is kept. The full inner result is attached so the complete code remains
                // reachable.
                result.SetErrorInfo(cacher.Result.ErrorCode.Substring(8),
                                    cacher.Result.ErrorMessage);
                result.InnerResult = cacher.Result;
                return result;
            }

            // Constraints added to this context do nothing until CheckConstraints runs them.
            var context = new BCAccountAnalysisReportMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_CalculateOutput;

            #region 入力情報チェック

            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The validation is wrapped in a lambda so it runs inside CheckConstraints, not here;
            // beCondition may still be null at this point.
            context.Constraints.Add(new ExceptionConstraintCondition(() =>
                beCondition.Validate_AccountAnalysisReport(false, true)));

            context.Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.Kmk,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));
            context.Constraints.Add(new ConstraintExsistRefMasterCondition(
                ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup,
                ConstraintExsistRefMasterCondition.ConditionType.Condition));

            // After the existence checks, these add lock checks on the same account and department
            // masters named in the condition.
            context.Constraints.Add(new ConstraintRefMasterLockRefMaster(
                ConstraintRefMasterLockRefMaster.CheckType.Kmk,
                ConstraintRefMasterLockRefMaster.EntityType.Condition));
            context.Constraints.Add(new ConstraintRefMasterLockRefMaster(
                ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup,
                ConstraintRefMasterLockRefMaster.EntityType.Condition));
            context.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(
                ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            context.Constraints.Add(new ConstraintRefMasterLockBuPLSpecifiedKmk());

            context.Constraints.Add(new ConstraintBuConsistency(
                ConstraintBuConsistency.CheckBuManageType.None,
                ConstraintBuConsistency.EntityType.Condition));
            context.Constraints.Add(new ConstraintBuKmkConsistencyPL(
                ConstraintBuKmkConsistencyPL.EntityType.Condition));

            context.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // The checker returns the result to use from here on, replacing the local instance.
            // Only Error stops processing.
            result = context.CheckConstraints() as BusinessEntityResult<List<BEAccountAnalysisReport>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            #endregion

            // 科目情報取得処理
            var authorityKmkMasterResult = BCFactory.Instance.CreateBCKmk().Find(
                                            new BEKmkCondition()
                                            {
                                                Pattern = context.Comp.DefaultKmkAttributePattern,
                                                UseMode = true,
                                                ByCache = true,
                                            });
            // The account list found here sets the row order and lock flag in CreateNormalRow and
            // the debit or credit side in CreateBroughtForwardRow. It reads context.Comp, which
            // this method never loads through RetrieveComp, unlike FindOutputCandidate.
            if (authorityKmkMasterResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(authorityKmkMasterResult.ErrorCode.Substring(8),
                                    authorityKmkMasterResult.ErrorMessage);
                result.InnerResult = authorityKmkMasterResult;
                return result;
            }

            // With isNormal and isCalc both true, CalcWay is BroughtForwardAsIs and CalcTypes is
            // Zan, limited to the condition's account and department; these entries become the
            // per-account rows.
            var zanCondition = this.CreateZanCalcCondition(beCondition, null, true, true);
            var zanResultForNormal = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(
                                            zanCondition,
                                            context.Comp);
            if (zanResultForNormal.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(zanResultForNormal.ErrorCode.Substring(8),
                                    zanResultForNormal.ErrorMessage);
                result.InnerResult = zanResultForNormal;
                return result;
            }

            // With isNormal false, CalcWay is Normal and CalcTypes is Nessai for the same account
            // and department; only KmkId and ZenZanMoney of these entries are read, when the
            // brought-forward row is built.
            zanCondition = this.CreateZanCalcCondition(beCondition, null, false, true);
            var zanResultForCarried = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(
                                            zanCondition,
                                            context.Comp);
            if (zanResultForCarried.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(zanResultForCarried.ErrorCode.Substring(8),
                                    zanResultForCarried.ErrorMessage);
                result.InnerResult = zanResultForCarried;
                return result;
            }

            // CalcOutput returns a new result, so the value returned here carries its Target and
            // its own status, not the status left by CheckConstraints.
            result = this.CalcOutput(zanResultForNormal.Target, zanResultForCarried.Target, authorityKmkMasterResult.Target);
            return result;
        }

        /// <summary>勘定分析表出力対象候補取得処理</summary>
        /// <param name="beCondition">条件</param>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="kmkOutputCondition">科目出力条件</param>
        /// <returns>勘定分析表科目出力対象候補Beクラスのリスト</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition,
                                                                                 BuOutputCondition buOutputCondition,
                                                                                 KmkOutputCondition kmkOutputCondition)
        {
            var result = new BusinessEntityResult<List<BEOutputCandidate>>();

            var cacher = new BCReportLocalMastersSyncCacher();
            // Only the department group cache is synced on this path, unlike the three in
            // CalculateOutput.
            cacher.SyncCachers.Add(new BuGroupSyncCacher());
            if (cacher.SyncCacheLocalMasters() == false)
            {
                result.SetErrorInfo(cacher.Result.ErrorCode.Substring(8),
                                    cacher.Result.ErrorMessage);
                result.InnerResult = cacher.Result;
                return result;
            }

            var context = new BCAccountAnalysisReportMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindOutputCandidate;

            #region 入力情報チェック

            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // Both output conditions are checked for null here and by
            // ExceptionConstraintEntitySpec below; CreateOutputCandidateList reads them with no
            // further checks.
            context.Constraints.Add(new ExceptionConstraintEntityNotNull(
                                        ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            context.Constraints.Add(new ExceptionConstraintEntityNotNull(
                                        ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));
            // The second argument is false here, where CalculateOutput passes true.
            context.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_AccountAnalysisReport(false, false)));
            context.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            context.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            result = context.CheckConstraints() as BusinessEntityResult<List<BEOutputCandidate>>;
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            #endregion

            // The company is loaded explicitly after the checks. Its error comes from
            // context.BusinessResult, not from the result being returned.
            if (context.RetrieveComp() == false)
            {
                result.SetErrorInfo(context.BusinessResult.ErrorCode.Substring(8),
                                    context.BusinessResult.ErrorMessage);
                result.InnerResult = context.BusinessResult;
                return result;
            }

            // Only KmkIdList is taken from kmkOutputCondition. buOutputCondition is passed whole
            // and can be changed by CreateOutputCandidateList.
            result.Target = this.CreateOutputCandidateList(buOutputCondition, beCondition, 
                                                        kmkOutputCondition.KmkIdList, context.Comp);
            return result;
        }

        #endregion

        /// <summary>
        /// 条件作成
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <param name="kmkIdList">科目リスト</param>
        /// <param name="isNormal">true;通常残算出(false;繰越残算出)</param>
        /// <param name="isCalc">true;条件の科目・部門で計算(false;科目リストで算出)</param>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, List<int> kmkIdList, bool isNormal, bool isCalc)
        {
            // 相違部分のみ作成
            var cond = new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.All,
                CalcWay = isNormal == true ? CalcWayForZanCalc.BroughtForwardAsIs : CalcWayForZanCalc.Normal,
                CalcTypes = isNormal == true ? CalcTypeForZanCalcFlags.Zan : CalcTypeForZanCalcFlags.Nessai,
                KmkAttributeType = KmkAttributeType.None,
                IsOccurInOrder = !isCalc,

                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax,
            };
            // In the initializer above, isNormal true selects BroughtForwardAsIs with Zan and
            // false selects Normal with Nessai. Dates, journal classes, manage class types and the
            // tax flag come from beCondition in both cases. The list is cleared so it holds only
            // the accounts added below, whatever the new condition started with.
            cond.KmkIdList.Clear();
            // With isCalc true, the single account and department of beCondition are used and
            // IsOccurInOrder is false. With isCalc false, the passed list is used and the
            // department is left for the caller to set.
            if (isCalc == true)
            {
                cond.KmkIdList.Add(beCondition.Kmk);

                cond.BuCondition.BuId = beCondition.BuCondition.BuId;
                cond.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
                cond.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;
            }
            else
            {
                // List.AddRange throws ArgumentNullException on null, so isCalc false needs a
                // non-null kmkIdList.
                cond.KmkIdList.AddRange(kmkIdList);
            }
            return cond;
        }

        /// <summary>
        /// 出力データ構築処理
        /// </summary>
        /// <param name="zanListForNormal">残高科目情報(通常残)のリスト</param>
        /// <param name="zanListForCarried">残高科目情報(繰越残)のリスト</param>
        /// <param name="kmkList">科目情報のリスト</param>
        /// <returns>勘定分析表情報Beクラスのリスト</returns>
        private BusinessEntityResult<List<BEAccountAnalysisReport>> CalcOutput(List<BEZanCalc> zanListForNormal,
                                                    List<BEZanCalc> zanListForCarried,
                                                    List<BEKmk> kmkList)
        {
            // Rows are added in a fixed order: per-account rows, then brought-forward,
            // carried-forward and total. With no per-account rows the list stays empty and none of
            // the three summary rows is built.
            var result = new BusinessEntityResult<List<BEAccountAnalysisReport>>();
            var ReportRowList = new List<BEAccountAnalysisReport>();

            var normalRows = this.CreateNormalRow(zanListForNormal, kmkList);
            if (normalRows.Count > 0)
            {
                ReportRowList.AddRange(normalRows);
            }
            if (normalRows.Count > 0)
            {
                var broughtRow = this.CreateBroughtForwardRow(zanListForCarried, kmkList);
                ReportRowList.Add(broughtRow);

                // normalRowTotal is a working sum that is never added to the list. Its Lock is
                // true if any per-account row is locked; locked rows add zeros because SetMoney
                // cleared their amounts.
                var normalRowTotal = new BEAccountAnalysisReport();
                normalRows.ForEach(row =>
                {
                    if (row.Lock)
                    {
                        normalRowTotal.Lock = true;
                    }
                    normalRowTotal.DrMoney += row.DrMoney;
                    normalRowTotal.CrMoney += row.CrMoney;
                    normalRowTotal.DrBalance += row.DrBalance;
                    normalRowTotal.CrBalance += row.CrBalance;
                });
                // The carried-forward row needs both the sum and the brought-forward row, and the
                // total row needs all three, so this order must be kept.
                var carriedRow = this.CreateCarriedForwardRow(normalRowTotal, broughtRow);
                ReportRowList.Add(carriedRow);

                var totalRow = this.CreateTotalRow(normalRowTotal, broughtRow, carriedRow);
                ReportRowList.Add(totalRow);
            }
            result.Target = ReportRowList;
            return result;
        }

        /// <summary>
        /// Rows follow kmkList order, not zanList order. Each account takes the first entry whose
        /// MatchKmkId equals its Id.
        /// </summary>
        private List<BEAccountAnalysisReport> CreateNormalRow(List<BEZanCalc> zanList, List<BEKmk> kmkList)
        {
            var rowList = new List<BEAccountAnalysisReport>();
            if (zanList.Count <= 0)
            {
                return rowList;
            }

            kmkList.ForEach(kmk =>
            {
                var zan = new BEZanCalc();
                // Find returns null when no entry matches that account; such accounts get no row.
                zan = zanList.Find(zan1 => kmk.Id == zan1.MatchKmkId);
                if (zan == null)
                {
                    return;
                }
                // An account with no debit or credit movement in the period is left out, even if
                // its entries hold other amounts.
                if (zan.DrMoney == 0 && zan.CrMoney == 0)
                {
                    return;
                }
                // Lock comes from the account master, so a locked account still gets a row, with
                // every amount zeroed by SetMoney.
                var row = new BEAccountAnalysisReport()
                {
                    Type = DataType.NormalData,
                    KmkId = kmk.Id,
                    Lock = kmk.KmkLockType == MasterLockType.Locked,
                };
                this.SetMoney(row, zan);
                rowList.Add(row);
            });
            return rowList;
        }
        /// <summary>
        /// Sums the previous balance (ZenZanMoney) of every entry in the carried list into one row
        /// with KmkId 0; only the balance columns are filled, and DrMoney and CrMoney stay 0.
        /// Accounts are matched on zan.KmkId here, while CreateNormalRow matches on MatchKmkId.
        /// </summary>
        private BEAccountAnalysisReport CreateBroughtForwardRow(List<BEZanCalc> zanList, List<BEKmk> kmkList)
        {
            var row = new BEAccountAnalysisReport()
            {
                Type = DataType.Brougt,
                KmkId = 0,
                Lock = false,
                DrMoney = 0,
                CrMoney = 0,
            };
            zanList.ForEach(zan =>
            {
                var kmk = kmkList.Find(kmk1 => zan.KmkId == kmk1.Id);
                if (zan.ZenZanMoney == 0)
                {
                    row.DrBalance += 0;
                    row.CrBalance += 0;
                }
                else if (zan.ZenZanMoney < 0)
                {
                    // The side depends on the account's DrCrMode. For KashiKariWasu, a negative
                    // amount goes to credit and a positive one to debit; for any other mode it is
                    // the reverse. Example: ZenZanMoney -500 on a KashiKariWasu account adds 500
                    // to CrBalance.
                    if (kmk.DrCrMode == DrCrMode.KashiKariWasu)
                    {
                        row.DrBalance += 0;
                        row.CrBalance -= zan.ZenZanMoney;
                    }
                    else
                    {
                        row.DrBalance -= zan.ZenZanMoney;
                        row.CrBalance += 0;
                    }
                }
                else if (zan.ZenZanMoney > 0)
                {
                    if (kmk.DrCrMode == DrCrMode.KashiKariWasu)
                    {
                        row.DrBalance += zan.ZenZanMoney;
                        row.CrBalance += 0;
                    }
                    else
                    {
                        row.DrBalance += 0;
                        row.CrBalance += zan.ZenZanMoney;
                    }
                }
            });

            return row;
        }
        /// <summary>
        /// Builds the balance that levels the period: brought-forward balances plus the summed
        /// debit and credit money of the per-account rows, with the difference placed on the
        /// smaller side.
        /// </summary>
        private BEAccountAnalysisReport CreateCarriedForwardRow(BEAccountAnalysisReport normalRowTotal, 
                                                                BEAccountAnalysisReport broughtForwardRow)
        {
            var row = new BEAccountAnalysisReport()
            {
                Type = DataType.Carried,
                KmkId = 0,
                Lock = normalRowTotal.Lock,
                DrMoney = 0,
                CrMoney = 0,
            };

            var totalDr = broughtForwardRow.DrBalance + normalRowTotal.DrMoney;
            var totalCr = broughtForwardRow.CrBalance + normalRowTotal.CrMoney;
            // A lock on any per-account row, or equal sides, gives zero in both columns; the three
            // branches cover every comparison, so both columns are set in each case.
            if (row.Lock || totalDr == totalCr)
            {
                row.DrBalance = 0;
                row.CrBalance = 0;
            }
            else if (totalDr < totalCr)
            {
                // Example: brought DrBalance 300 + DrMoney 1000 = 1300, brought CrBalance 0 +
                // CrMoney 1500 = 1500, so DrBalance becomes 200 and CrBalance 0.
                row.DrBalance = totalCr - totalDr;
                row.CrBalance = 0;
            }
            else if (totalDr > totalCr)
            {
                row.DrBalance = 0;
                row.CrBalance = totalDr - totalCr;
            }
            return row;
        }
        /// <summary>
        /// Sums the three inputs column by column. The brought-forward and carried-forward rows
        /// have DrMoney and CrMoney 0, so the money columns equal the per-account sum. If any
        /// per-account row is locked, the whole total row is zero.
        /// </summary>
        private BEAccountAnalysisReport CreateTotalRow(BEAccountAnalysisReport normal,
                                                       BEAccountAnalysisReport broughtForward,
                                                       BEAccountAnalysisReport CarriedForward)
        {
            var row = new BEAccountAnalysisReport()
            {
                Type = DataType.Total,
                KmkId = 0,
                Lock = normal.Lock,
            };
            if (row.Lock)
            {
                row.DrMoney = 0;
                row.CrMoney = 0;
                row.DrBalance = 0;
                row.CrBalance = 0;
            }
            else
            {
                row.DrMoney = normal.DrMoney + broughtForward.DrMoney + CarriedForward.DrMoney;
                row.CrMoney = normal.CrMoney + broughtForward.CrMoney + CarriedForward.CrMoney;
                row.DrBalance = normal.DrBalance + broughtForward.DrBalance + CarriedForward.DrBalance;
                row.CrBalance = normal.CrBalance + broughtForward.CrBalance + CarriedForward.CrBalance;
            }
            return row;
        }
        /// <summary>
        /// For an unlocked row, copies the period debit and credit and puts their difference in the
        /// balance column of the larger side. Example: DrMoney 1200 and CrMoney 800 give DrBalance
        /// 400 and CrBalance 0; equal amounts give 0 in both.
        /// </summary>
        private void SetMoney(BEAccountAnalysisReport row, BEZanCalc zan)
        {
            if (row.Lock)
            {
                row.DrMoney = 0;
                row.CrMoney = 0;
                row.DrBalance = 0;
                row.CrBalance = 0;
            }
            else
            {
                row.DrMoney = zan.DrMoney;
                row.CrMoney = zan.CrMoney;
                // Only the sign of CompareTo is used; the three branches below cover negative,
                // zero and positive.
                int cal = zan.DrMoney.CompareTo(zan.CrMoney);
                if (cal == 0)
                {
                    row.DrBalance = 0;
                    row.CrBalance = 0;
                }
                else if (cal < 0)
                {
                    row.DrBalance = 0;
                    row.CrBalance = zan.CrMoney - zan.DrMoney;
                }
                else if (cal > 0)
                {
                    row.DrBalance = zan.DrMoney - zan.CrMoney;
                    row.CrBalance = 0;
                }
            }
        }

        /// <summary>
        /// 出力候補情報リスト作成処理
        /// </summary>
        /// <param name="buOutputCondition">部門出力条件</param>
        /// <param name="beCondition">条件</param>
        /// <param name="kmkIdList">科目IDリスト</param>
        /// <param name="beComp">会社情報</param>
        /// <returns>科目出力候補情報Beクラスのリスト</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(
            BuOutputCondition buOutputCondition,
            BEAccCondition beCondition,
            List<int> kmkIdList,
            BEComp beComp)
        {
            var outputCandidateList = new List<BEOutputCandidate>();

            // 作成に必要な条件を作成
            var zanCondition = this.CreateZanCalcCondition(beCondition, kmkIdList, true, false);
            // With AllBu, the caller's BuIdList is replaced by one condition with BuId 0, and this
            // change stays on the passed buOutputCondition after return.
            if (buOutputCondition.SelectType == SelectType.AllBu)
            {
                // 全部門の場合は部門条件の変更して処理する
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.AddRange(new List<BuCondition>()
                {
                    new BuCondition()
                    {
                        // 全部門の時は部門条件IDを0にすれば、出力可能な科目ID集まる
                        BuId = 0,
                        BuGroup = null,
                        IsGroup = false,
                    }
                });
            }
            // 部門グループの中に含まれる部門コードの取得
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // 全選択部門 or 部門指定 or 部門範囲指定
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                // One zanCondition is reused for every department; only its BuCondition is
                // replaced on each pass.
                zanCondition.BuCondition = buCondition;
                // 指定部門が部門グループの場合は、IDを集めた情報を指定する
                if (buCondition.IsGroup == true)
                {
                    // A group with no loaded entry, or with an empty expanded ID list, yields no
                    // candidates instead of an error.
                    if (beBuGroups.ContainsKey(buCondition.BuId) == false)
                    {
                        return;
                    }
                    var beBuGroup = beBuGroups[buCondition.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        return;
                    }
                    zanCondition.BuCondition.BuGroup = beBuGroup;
                }

                // 残高計算し、存在している科目IDのリストを取得する
                var result = BCFactory.Instance.CreateBCZanCalcInternal().ExistsKmkZan_Internal(zanCondition, beComp);
                // A failed balance query for one department is skipped silently, so the method can
                // still report success with candidates from the other departments.
                if (result.Status == BusinessStatus.Error)
                {
                    return;
                }
                // Each returned account ID becomes one candidate paired with this department
                // condition, so an account appears once for every department where it has a
                // balance, in department order.
                var tempOutputCandidateList = new List<BEOutputCandidate>();
                result.Target.ForEach(kmkId =>
                {
                    tempOutputCandidateList.Add(new BEOutputCandidate() { Bu = buCondition, Kmk = kmkId });
                });
                if (tempOutputCandidateList.Count > 0)
                {
                    outputCandidateList.AddRange(tempOutputCandidateList);
                }
            });
            // The list is empty when no department yields any account.
            return outputCandidateList;
        }
    }
}
