/*
 * Serves the total ledger report: CalculateOutput builds per-day or per-month debit and credit
 * totals plus a balance figure for one account and department, FindOutputCandidate lists the
 * department and account pairs that have something to print, and FindNeighbor returns the ID of
 * the adjacent account that has data. Each public method follows the same pattern. It refreshes
 * local master caches, sets up a BCTotalLedgerMethodContext with the condition and method code,
 * loads company info, runs the registered constraint checks, and only then queries balances and
 * journal data. Every balance query starts from CreateZanCalcCondition, which builds either a
 * company-period opening-balance condition or a requested-date occurrence condition that callers
 * then adjust. Failures from inner components are copied onto the returned result, with
 * InnerResult attached, rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessComponent.Extensions;
using TORMETO.BusinessEntity;
using TORMETO.BusinessComponent;
using TORMETO.BaseFramework.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    #region クラス定義

    /// <summary>
    /// 合計元帳ビジネスコンポーネントクラスです。
    /// </summary>
    ///
    [ExceptionContext(BCTotalLedger.Name, BCTotalLedger.Code, ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext(SessionMode.UserId | SessionMode.Connection)]
    public class BCTotalLedger : ContextBoundObject, IBCTotalLedger
    {
        #region フィールド

        /// <summary>
        /// テーブル名
        /// </summary>
        internal const string Name = "合計元帳";

        /// <summary>
        /// テーブルコード
        /// </summary>
        internal const string Code = "BCTLE";

        /// <summary>
        /// 例外エラーのエラーコード
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        ///  ビジネスロジックメソッドを一意に特定化するコード
        /// </summary>
        private const string MethodCode_CalculateOutput = Code + "080";

        /// <summary>
        /// ビジネスロジックメソッドを一意に特定化するコード
        /// </summary>
        private const string MethodCode_FindOutputCandidate = Code + "450";

        /// <summary>
        /// ビジネスロジックメソッドを一意に特定化するコード
        /// </summary>
        private const string MethodCode_FindNeighbor = Code + "053";

        #endregion

        #region メソッド

        /// <summary>
        /// 合計残金を算出します
        /// </summary>
        /// <param name="beCondition">合計元帳出力条件エンティティ</param>
        /// <returns>合計元帳出力結果エンティティリスト</returns>
        ///
        [MethodException(ExceptionVerbType.Calculate, ErrCode = MethodCode_CalculateOutput + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BITotalLedgerResult CalculateOutput(BEAccCondition beCondition)
        {
            // ビジネスロジック結果エンティティを生成。
            var businessResult = new BITotalLedgerResult();

            // ローカルマスタ「科目」、「部門」、「部門グループ」を同期する。
            var syncResult = new BCReportLocalMastersSyncCacher();
            // The three caches cover accounts, departments and department groups, the same masters
            // that the reference and lock constraints below check against the condition.
            syncResult.SyncCachers.Add(new KmkSyncCacher());
            syncResult.SyncCachers.Add(new BuSyncCacher());
            syncResult.SyncCachers.Add(new BuGroupSyncCacher());

            // If any cache sync fails, the sync error code minus its first
            // B_COMPONENT_ERROR_CODE_LENGTH characters and the message go onto the result. The
            // sync result is kept as InnerResult and nothing else runs.
            if (!syncResult.SyncCacheLocalMasters())
            {
                businessResult.SetErrorInfo(syncResult.Result.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH), syncResult.Result.ErrorMessage);
                businessResult.InnerResult = syncResult.Result;
                return businessResult;
            }

            // ビジネスロジックメソッドのコンテキスト情報を設定する
            var methodContext = new BCTotalLedgerMethodContext(businessResult);
            // The context carries the condition and this method's code into the company lookup and
            // into the constraint checks registered next.
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_CalculateOutput;

            // 会社情報を取得して、クレンジングを行います。
            if (!methodContext.RetrieveXComp())
            {
                // A company-info failure is reported on the context's BusinessResult. Its code and
                // message are copied to the outer result the same way as a sync failure.
                businessResult.SetErrorInfo(methodContext.BusinessResult.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH), methodContext.BusinessResult.ErrorMessage);
                businessResult.InnerResult = methodContext.BusinessResult;
                return businessResult;
            }

            // ビジネスチェック用のコンテキスト情報を登録する
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // 精査1「条件指示の検査」
            methodContext.Constraints.Add(
                new ExceptionConstraintCondition(delegate()
                {
                    // The delegate runs only when CheckConstraints evaluates it, so it validates
                    // beCondition as it is then. The flags are (true, false) here and in
                    // FindNeighbor, but (false, false) in FindOutputCandidate.
                    return beCondition.Validate_TotalLedger(true, false);
                })
            );

            // ビジネスチェック「部門参照チェック」
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            // Existence checks are registered both for the account and for the department or
            // department group named in the condition.
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));

            // ビジネスチェック「ロック参照履歴別チェック」
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            // Lock checks are registered for the account first and then for the department or
            // group.
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // ビジネスチェック「部科目紐付け解除チェック」
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuPLSpecifiedKmk());

            // ビジネスチェック「無部門データのチェック」
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            // These consistency checks between department and account use the condition, not a
            // saved entity.
            methodContext.Constraints.Add(new ConstraintBuKmkConsistencyPL(ConstraintBuKmkConsistencyPL.EntityType.Condition));

            // ビジネスチェックを行う。
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // ビジネスチェックを行う。
            businessResult = (BITotalLedgerResult)methodContext.CheckConstraints();
            // CheckConstraints returns a new result object that replaces businessResult, and every
            // later step writes to that object. When any constraint fails, the method returns it
            // unchanged.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            #region 残ありの場合のみ実施する処理

            // With IsZan set, the report proceeds only when there is an opening balance. That
            // balance is computed first over the company period, from StartDate to EndDate, for
            // this account and department.
            if (beCondition.OtherCondition.IsZan)
            {
                // ==================
                // 前残取得
                // ==================
                var zanConditionZen = CreateZanCalcCondition(beCondition, methodContext.Comp, true);
                var beResultZanZen = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanConditionZen, methodContext.Comp);
                // Error codes from the balance component are cut to C_ERRORCODE_LENGTH characters,
                // starting after the first B_COMPONENT_ERROR_CODE_LENGTH, and recorded through
                // SetConstraintError. The inner result is attached for detail.
                if (beResultZanZen.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(beResultZanZen.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH, BusinessConstants.C_ERRORCODE_LENGTH), beResultZanZen.ErrorMessage);
                    businessResult.InnerResult = beResultZanZen;
                    return businessResult;
                }

                // 前残が取得できなければ0を返して終了。
                // 0以外の場合は伝票を見る。
                if (beResultZanZen.Target.Count == 0 || beResultZanZen.Target[0].ZenZanMoney == decimal.Zero)
                {
                    // Only the first returned entry is inspected. When the list is empty or that
                    // entry's ZenZanMoney is exactly zero, the result is returned with neither
                    // TotalLedgerList nor ZenZan filled.
                    return businessResult;
                }
            }

            #endregion

            // 伝票データ対象者が存在しない場合は、詳細データは作成できないので、ここで終了。
            if (beCondition.OtherCondition.IsJournal)
            {
                // With IsJournal set, the data-access existence query gates everything below.
                // Without journal data, the method returns no totals.
                if (!DAFactory.Instance.CreateDATotalLedger().ExistsJournalData(beCondition))
                {
                    return businessResult;
                }
            }

            // ==================
            // 残取得
            // ==================
            //伝票と急ぎ残は、残マスタの情報で集計
            var zanCondition = CreateZanCalcCondition(beCondition, methodContext.Comp, false);
            // This overrides the IsInTax that CreateZanCalcCondition copied from the condition.
            // The tax choice is applied later by the list builders, which receive
            // beCondition.OtherCondition.IsInTax and keep net and tax amounts separate.
            zanCondition.IsInTax = false; //合計元帳は画面からtax区分を取れないので、false決めうち
            // This query uses DayOccur over the condition's own dates and journal-class range.
            // Target therefore holds per-day debit and credit occurrences for the single account
            // in the condition.
            var beResultZan = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, methodContext.Comp);
            if (beResultZan.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(beResultZan.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH, BusinessConstants.C_ERRORCODE_LENGTH), beResultZan.ErrorMessage);
                businessResult.InnerResult = beResultZan;
                return businessResult;
            }

            // Only Day and Month are handled. Any other CalcUnitType leaves TotalLedgerList as the
            // result object created it.
            switch (beCondition.CalcUnitType)
            {
                case CalcUnitType.Day:
                    businessResult.TotalLedgerList = CreateDateTotalLedgerList(beResultZan.Target, beCondition.OtherCondition.IsInTax);
                    break;

                case CalcUnitType.Month:
                    // Month buckets come from the company's MonthRanges, not from the requested
                    // dates. Daily entries that fall inside no range are not counted.
                    businessResult.TotalLedgerList = CreateMonthTotalLedgerList(beResultZan.Target, methodContext.XComp.MonthRanges, beCondition.OtherCondition.IsInTax);
                    break;
            }

            // ==================
            // 残額取得
            // ==================
            var zanConditionZan = CreateZanCalcCondition(beCondition, methodContext.Comp, false);
            // Same base as the occurrence query, switched to DayZan with the all-balance debit and
            // credit way. Unlike that query, IsInTax keeps the condition's value here.
            zanConditionZan.CalcTypes = CalcTypeForZanCalcFlags.DayZan;
            zanConditionZan.CalcWay = CalcWayForZanCalc.AllZanKari_AllZanKashi;

            var result = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanConditionZan, methodContext.Comp);
            if (result.Status == BusinessStatus.Error)
            {
                methodContext.SetConstraintError(result.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH, BusinessConstants.C_ERRORCODE_LENGTH), result.ErrorMessage);
                businessResult.InnerResult = result;
                return businessResult;
            }
            // Only the first entry's ZenZanMoney is stored. With no entries, ZenZan keeps the
            // value the result object started with.
            if (result.Target.Count > 0)
            {
                businessResult.ZenZan = result.Target[0].ZenZanMoney;
            }

            return businessResult;

        }

        /// <summary>
        /// 出力対象候補を取得します。
        /// </summary>
        /// <param name="beCondition">合計元帳出力条件エンティティ</param>
        /// <param name="buOutputCondition">部門グループ出力条件エンティティ</param>
        /// <param name="kmkOutputCondition">科目グループ出力条件エンティティ</param>
        /// <returns>合計元帳出力結果エンティティリスト</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindOutputCandidate + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition)
        {
            // ビジネスロジック結果エンティティを生成。
            var businessResult = new BusinessEntityResult<List<BEOutputCandidate>>();

            // ローカルマスタ「部門グループ」を同期する。
            var syncResult = new BCReportLocalMastersSyncCacher();
            // Only the department-group cache is refreshed here. That cache backs the group lookup
            // that CreateOutputCandidateList performs.
            syncResult.SyncCachers.Add(new BuGroupSyncCacher());

            if (!syncResult.SyncCacheLocalMasters())
            {
                businessResult.SetErrorInfo(syncResult.Result.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH), syncResult.Result.ErrorMessage);
                businessResult.InnerResult = syncResult.Result;
                return businessResult;
            }

            // ビジネスロジックメソッドのコンテキスト情報を設定する
            var methodContext = new BCTotalLedgerMethodContext(businessResult);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_FindOutputCandidate;

            // ビジネスチェック用のコンテキスト情報を登録する
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // The two selection conditions are null-checked through the constraint list, so a
            // missing one is reported as a constraint error rather than failing later when it is
            // dereferenced.
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            methodContext.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, kmkOutputCondition));

            // 精査1「条件指示の検査」
            methodContext.Constraints.Add(
                new ExceptionConstraintCondition(delegate()
                {
                    // The first Validate_TotalLedger flag is false here, unlike in CalculateOutput
                    // and FindNeighbor.
                    return beCondition.Validate_TotalLedger(false, false);
                })
            );

            // Each selection condition is also checked against its own entity spec, with the same
            // caption passed for both.
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            methodContext.Constraints.Add(new ExceptionConstraintEntitySpec(kmkOutputCondition, "条件指示"));

            // ビジネスチェックを行う。
            businessResult = (BusinessEntityResult<List<BEOutputCandidate>>)methodContext.CheckConstraints();
            // A constraint failure returns the replaced result object before any company info or
            // data is loaded.
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            // 会社情報を取得して、クレンジングを行います。
            if (!methodContext.RetrieveXComp())
            {
                // Here company info is loaded only after the checks pass. On failure,
                // businessResult is returned without the error-code copying that CalculateOutput
                // does.
                return businessResult;
            }

            // The builder takes the account condition before the department condition, the reverse
            // of this method's parameter order.
            businessResult.Target = CreateOutputCandidateList(beCondition, kmkOutputCondition, buOutputCondition, methodContext.XComp);

            return businessResult;
        }

        /// <summary>
        /// 残ありの場合の残額取得条件を作成します。
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <param name="beComp">会社情報</param>
        /// <param name="isZan">前残の場合はtrue</param>
        /// <returns></returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, BEComp beComp, bool isZan)
        {
            // Each call builds a new BEZanCalcCondition, so callers can adjust the fields of one
            // without touching another built by a separate call.
            var result = new BEZanCalcCondition();
            result.ManageClassTypes = beCondition.ManageClassType;
            // The condition's single account is the only entry in KmkIdList. Callers that need
            // every account clear this list afterwards.
            result.KmkIdList.Add(beCondition.Kmk);
            // The department ID, group flag and group are copied field by field from the
            // condition's BuCondition.
            result.BuCondition.BuId = beCondition.BuCondition.BuId;
            result.BuCondition.IsGroup = beCondition.BuCondition.IsGroup;
            result.BuCondition.BuGroup = beCondition.BuCondition.BuGroup;

            // isZan true gives a month-balance query over the whole company period, from StartDate
            // to EndDate, with occurrences in order and journal classes from Normal through Nu.
            // The requested dates play no part.
            if (isZan)
            {
                result.CalcTypes = CalcTypeForZanCalcFlags.MonthZan;
                result.IsOccurInOrder = true;
                result.CalcDateFrom = beComp.StartDate;
                result.CalcDateTo = beComp.EndDate;
                result.JournalClassFrom = JournalClass.Normal;
                result.JournalClassTo = JournalClass.Nu;
            }
            else
            {
                // isZan false gives daily occurrences over the requested dates and journal-class
                // range. CalcWay is set only in this branch, so the other branch leaves it at its
                // default.
                result.CalcTypes = CalcTypeForZanCalcFlags.DayOccur;
                result.CalcWay = CalcWayForZanCalc.OccurKari_OccurKashi;
                result.CalcDateFrom = beCondition.CalcDateFrom;
                result.CalcDateTo = beCondition.CalcDateTo;
                result.JournalClassFrom = beCondition.JournalClassFrom;
                result.JournalClassTo = beCondition.JournalClassTo;
            }

            // IsInTax is copied for both branches. CalculateOutput overrides it for its occurrence
            // query.
            result.IsInTax = beCondition.OtherCondition.IsInTax;
            return result;
        }

        #region 集計部

        /// <summary>
        /// 日別の集計結果を作成します。
        /// </summary>
        /// <param name="zanCalcList"></param>
        /// <param name="isInTax"></param>
        /// <returns></returns>
        private List<BETotalLedger> CreateDateTotalLedgerList(List<BEZanCalc> zanCalcList, bool isInTax)
        {
            var result = new List<BETotalLedger>();
            // Output follows the order of zanCalcList, one entry at most per input row.
            zanCalcList.ForEach(delegate(BEZanCalc target)
            {
                decimal debitMoney = default(decimal);
                decimal creditMoney = default(decimal);
                // The tax setting only decides whether a row is kept. Example: DrMoney 0,
                // DrTaxMoney 100 and both credit amounts 0 is kept when isInTax is true (debit
                // 100) and dropped when it is false (debit 0).
                if (isInTax)
                {
                    debitMoney = target.DrMoney + target.DrTaxMoney;
                    creditMoney = target.CrMoney + target.CrTaxMoney;
                }
                else
                {
                    debitMoney = target.DrMoney;
                    creditMoney = target.CrMoney;
                }

                // A row is skipped only when the debit and credit figures are both exactly zero.
                if (debitMoney == decimal.Zero && creditMoney == decimal.Zero)
                {
                    return;
                }

                // All four amounts are stored unchanged whatever isInTax is, so the net and tax
                // split stays available to the consumer.
                var beTotalLedger = new BETotalLedger
                {
                    Date = target.Date,
                    DrMoney = target.DrMoney,
                    DrTaxMoney = target.DrTaxMoney,
                    CrMoney = target.CrMoney,
                    CrTaxMoney = target.CrTaxMoney,
                };
                result.Add(beTotalLedger);
            });

            return result;
        }

        /// <summary>
        /// 月別の集計結果を作成します。
        /// </summary>
        /// <param name="zanCalcList"></param>
        /// <param name="monthRangeList"></param>
        /// <param name="isInTax"></param>
        /// <returns></returns>
        private List<BETotalLedger> CreateMonthTotalLedgerList(List<BEZanCalc> zanCalcList, List<BEMonthRange> monthRangeList, bool isInTax)
        {
            var result = new List<BETotalLedger>();
            // The builder produces at most one entry per month range, in the order of
            // monthRangeList.
            monthRangeList.ForEach(delegate (BEMonthRange monthRange)
            {
                var zanCalcList2 = zanCalcList.FindAll(delegate (BEZanCalc target)
                {
                    // Both bounds are inclusive. A range from the 1st to the 31st takes entries
                    // dated on the 1st and on the 31st.
                    return target.Date >= monthRange.FromDate && target.Date <= monthRange.ToDate;
                });

                if (zanCalcList2.Count == 0)
                {
                    // A month with no daily entries produces no row.
                    return;
                }

                // Each month row is dated by its range's FromDate, and its amounts start at zero
                // before summing.
                var beTotalLedger = new BETotalLedger
                {
                    Date = monthRange.FromDate,
                };
                // The four amounts are summed separately. Example: two days with DrMoney 1000 and
                // 500 give a month DrMoney of 1500.
                zanCalcList2.ForEach(delegate (BEZanCalc target)
                {
                    beTotalLedger.DrMoney += target.DrMoney;
                    beTotalLedger.DrTaxMoney += target.DrTaxMoney;
                    beTotalLedger.CrMoney += target.CrMoney;
                    beTotalLedger.CrTaxMoney += target.CrTaxMoney;
                });

                decimal debitMoney = default(decimal);
                decimal creditMoney = default(decimal);
                // The same zero filter as the daily list is applied to the month totals. A month
                // whose figures add up to zero on both sides is dropped even if single days were
                // not zero.
                if (isInTax)
                {
                    debitMoney = beTotalLedger.DrMoney + beTotalLedger.DrTaxMoney;
                    creditMoney = beTotalLedger.CrMoney + beTotalLedger.CrTaxMoney;
                }
                else
                {
                    debitMoney = beTotalLedger.DrMoney;
                    creditMoney = beTotalLedger.CrMoney;
                }

                if (debitMoney == decimal.Zero && creditMoney == decimal.Zero)
                {
                    return;
                }

                result.Add(beTotalLedger);
            });

            return result;
        }

        #endregion

        /// <summary>
        /// 出力対象候補を作成する。
        /// </summary>
        /// <param name="beCondition"></param>
        /// <param name="kmkOutputCondition"></param>
        /// <param name="buOutputCondition"></param>
        /// <param name="beXComp"></param>
        /// <returns></returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BEAccCondition beCondition, KmkOutputCondition kmkOutputCondition, BuOutputCondition buOutputCondition, BEXComp beXComp)
        {
            var outputCandidateList = new List<BEOutputCandidate>();

            // An empty kmkIdList means no account filter. Otherwise it holds the selected IDs in
            // their given order, which also decides the account sort order at the end.
            var kmkIdList = new List<int>();
            if (kmkOutputCondition.SelectType != SelectType.All)
            {
                kmkIdList.AddRange(kmkOutputCondition.KmkIdList);
            }

            var buCondition = new List<BuCondition>();

            // An 'All' department selection is represented by a single non-group BuCondition with
            // BuId 0. Otherwise the selected entries are used in order, and that order is the
            // primary sort key at the end.
            if (buOutputCondition.SelectType == SelectType.All)
            {
                buCondition.Add(new BuCondition { IsGroup = false, BuId = 0 });
            }
            else
            {
                buCondition.AddRange(buOutputCondition.BuIdList);
            }


            // The returned dictionary, keyed by group ID, resolves group entries that arrive
            // without a BuGroup object loaded.
            var beBuGroups = BCReportTool.LoadBuGroup(900, buOutputCondition);

            // zanCondition gets the company-period month-balance setup. zenZanCondition gets the
            // requested-date setup switched below to DayZan, IsOccurInOrder false and the
            // all-balance way. Both objects are reused for every department.
            var zanCondition = CreateZanCalcCondition(beCondition, beXComp.Comp, true);
            var zenZanCondition = CreateZanCalcCondition(beCondition, beXComp.Comp, false);

            zenZanCondition.CalcTypes = CalcTypeForZanCalcFlags.DayZan;
            zenZanCondition.IsOccurInOrder = false;
            zenZanCondition.CalcWay = CalcWayForZanCalc.AllZanKari_AllZanKashi;

            // One data-access instance serves all departments in the loop.
            var daTotalLedger = DAFactory.Instance.CreateDATotalLedger();

            buCondition.ForEach(delegate(BuCondition buCondition1)
            {
                // Both reusable conditions are pointed at the current department entry before
                // group resolution.
                zanCondition.BuCondition = buCondition1;
                zenZanCondition.BuCondition = buCondition1;
                
                // A group entry with an ID but no BuGroup is resolved from beBuGroups. The entry
                // is skipped, contributing no candidates, when the group is unknown or its
                // ExpandIdList is empty.
                if (buCondition1.BuId > 0 && buCondition1.BuGroup == null && buCondition1.IsGroup)
                {
                    // 部門グループの場合は部門に読み替えて処理を行う。
                    // インポートでシステムに存在しない部門グループが登録される場合が合るので
                    // (例:エラー時の直前に処理していた部門グループが残っている)
                    // システムに部門グループが存在しない時はSkipする。
                    if (!beBuGroups.ContainsKey(buCondition1.BuId))
                    {
                        return;
                    }

                    var beBuGroup = beBuGroups[buCondition1.BuId];
                    if (beBuGroup.ExpandIdList.Count == 0)
                    {
                        return;
                    }

                    buCondition1.BuGroup = beBuGroup;
                }

                // Clearing the account lists makes both balance queries cover every account.
                // Filtering by the selected IDs happens in memory below.
                zanCondition.KmkIdList.Clear();
                zenZanCondition.KmkIdList.Clear();

                var buCandidateList = new List<BEOutputCandidate>();

                // ==================
                // 残取得
                // ==================
                if (beCondition.OtherCondition.IsZan)
                {
                    // With IsZan set, a department contributes nothing when the balance query
                    // errors or returns no rows. This error is not passed to the caller.
                    var beResultZan = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, beXComp.Comp);
                    if (beResultZan.Status == BusinessStatus.Error || beResultZan.Target.Count == 0)
                    {
                        return;
                    }

                    beResultZan.Target.ForEach(delegate(BEZanCalc beZanCalc)
                    {
                        // Only accounts with a non-zero opening balance that pass the selection
                        // filter become candidates. Hojo is not set on these.
                        if (beZanCalc.ZenZanMoney == decimal.Zero)
                        {
                            return;
                        }

                        if (kmkIdList.Count > 0 && !kmkIdList.Contains(beZanCalc.KmkId))
                        {
                            return;
                        }

                        var beCandidate1 = new BEOutputCandidate { Bu = buCondition1, Kmk = beZanCalc.KmkId };
                        buCandidateList.Add(beCandidate1);
                    });

                    // A department with no balance candidates is skipped entirely, including its
                    // journal lookup.
                    if (buCandidateList.Count == 0)
                    {
                        return;
                    }

                    // With IsZan set but not IsJournal, the balance candidates are final for this
                    // department.
                    if (!beCondition.OtherCondition.IsJournal)
                    {
                        outputCandidateList.AddRange(buCandidateList);
                        return;
                    }
                }

                // ==================
                // 仕訳データ取得
                // ==================
                beCondition.BuCondition = buCondition1;

                // Just before this call, the caller's beCondition was pointed at the current
                // department, so the query is per department. After the loop, that object still
                // holds the last department processed.
                var usedKmkIdList = daTotalLedger.SelectUsedKmkId(beCondition);

                // Reaching here with IsZan set implies IsJournal is also set, since the other case
                // returned above. Balance candidates with no journal use are removed, leaving only
                // the accounts that both queries found.
                if (beCondition.OtherCondition.IsZan)
                {
                    buCandidateList.RemoveAll(delegate(BEOutputCandidate beCandidate)
                    {
                        return !usedKmkIdList.Exists(delegate(int target)
                        {
                            return target == beCandidate.Kmk;
                        });
                    });
                }
                else
                {
                    // Without IsZan, each journal-used account that passes the selection filter
                    // becomes a candidate.
                    usedKmkIdList.ForEach(delegate(int kmkId)
                    {
                        if (kmkIdList.Count > 0)
                        {
                            if (!kmkIdList.Exists(delegate (int target) { return target == kmkId; }))
                            {
                                return;
                            }
                        }

                        var beCandidate1 = new BEOutputCandidate { Bu = buCondition1, Kmk = kmkId };
                        buCandidateList.Add(beCandidate1);
                    });
                }

                // With IsJournal set, the candidates are final. Everything below runs only when
                // IsZan and IsJournal are both false.
                if (beCondition.OtherCondition.IsJournal)
                {
                    outputCandidateList.AddRange(buCandidateList);
                    return;
                }

                // ==================
                // 急ぎ残
                // ==================
                var beResultZen = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zenZanCondition, beXComp.Comp);
                // A failure of this balance query is not reported. The candidates gathered so far
                // are kept and the loop moves on to the next department.
                if (beResultZen.Status == BusinessStatus.Error)
                {
                    outputCandidateList.AddRange(buCandidateList);
                    return;
                }

                // Accounts with a non-zero balance in the requested-date DayZan query are added
                // with their HojoId, when they pass the selection filter.
                beResultZen.Target.ForEach(delegate(BEZanCalc beZanCalc)
                {
                    if (beZanCalc.ZenZanMoney == decimal.Zero)
                    {
                        return;
                    }

                    if (kmkIdList.Count > 0)
                    {
                        if (!kmkIdList.Exists(delegate(int target) { return target == beZanCalc.KmkId; }))
                        {
                            return;
                        }
                    }

                    // The duplicate test compares both account and Hojo. Candidates added from
                    // journal use carry Hojo at its default value.
                    if (buCandidateList.Exists(target => target.Kmk == beZanCalc.KmkId && target.Hojo == beZanCalc.HojoId))
                    {
                        return;
                    }


                    var beCandidate1 = new BEOutputCandidate { Bu = buCondition1, Kmk = beZanCalc.KmkId, Hojo = beZanCalc.HojoId };
                    buCandidateList.Add(beCandidate1);

                });

                // Accounts that SelectExistsCalcDataKmkId returns for the company's month ranges
                // are added last, unless that account is already a candidate under any Hojo.
                daTotalLedger.SelectExistsCalcDataKmkId(beCondition, beXComp.MonthRanges).ForEach(delegate(int kmkId)
                {
                    if (kmkIdList.Count > 0)
                    {
                        if (!kmkIdList.Contains(kmkId))
                        {
                            return;
                        }
                    }

                    if (buCandidateList.Exists(target => target.Kmk == kmkId))
                    {
                        return;
                    }

                    var beCandidate1 = new BEOutputCandidate { Bu = buCondition1, Kmk = kmkId };
                    buCandidateList.Add(beCandidate1);
                });

                outputCandidateList.AddRange(buCandidateList);
            });

            // The sort keys are the department's position in buCondition and, when accounts were
            // selected, the account's position in kmkIdList. Dictionary.Add throws if either list
            // holds a duplicate key.
            var buDic = new Dictionary<BuCondition, int>();
            var kmkDic = new Dictionary<int, int>();
            var index = default(int);
            buCondition.ForEach(target => buDic.Add(target, index++));
            index = default(int);
            kmkIdList.ForEach(target => kmkDic.Add(target, index++));

            outputCandidateList.Sort(delegate(BEOutputCandidate beCandidate1, BEOutputCandidate beCandidate2)
            {
                // Each candidate's Bu comes from an entry in buCondition. With an account
                // selection, each Kmk has passed the kmkIdList filter, so both lookups find a key.
                int comp = buDic[beCandidate1.Bu] - buDic[beCandidate2.Bu];

                if (comp != 0)
                {
                    return comp;
                }

                // Without an account selection, candidates within one department compare as equal.
                if (kmkIdList.Count > 0)
                {
                    comp = kmkDic[beCandidate1.Kmk] - kmkDic[beCandidate2.Kmk];
                    return comp;
                }
                else
                {
                    return comp;
                }
            });

            return outputCandidateList;
        }

        #region BCBaseを使用した最終出力対象候補の取得

        /// <summary>
        /// 次候補の検索を行います。【内部用】
        /// </summary>
        /// <param name="condition">検索条件</param>
        /// <param name="next">true:次、false:前</param>
        /// <param name="reserveKmkHojoIdList">
        /// 検索条件(条件指示を使用できる科目を絞りこむ、reserveKmkHojoIdListに含まれている予約科目補助IDに含まれているものが残されます)
        /// null:存在しない科目補助のみがはずされる
        /// null以外:予約科目補助IDリストに含まれない科目がはずされる。
        /// </param>
        /// <returns>次候補の科目ID</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindNeighbor + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessIntResult FindNeighbor(BEAccCondition condition, bool next, List<int> reserveKmkHojoIdList)
        {
            // ビジネスロジック結果エンティティを生成。
            var businessResult = new BusinessIntResult();

            // ローカルマスタ「科目」、「部門」、「部門グループ」を同期する。
            var syncResult = new BCReportLocalMastersSyncCacher();
            syncResult.SyncCachers.Add(new KmkSyncCacher());    // 科目属性グループ取得のため必ず必要。
            syncResult.SyncCachers.Add(new BuSyncCacher());     // 「科目属性グループ区分」に「部門」の判定を行う場合は必要。
                                                                // ここは「部門データなしは部門区分を無視する」条件が後述されているため同期が必要。
            syncResult.SyncCachers.Add(new BuGroupSyncCacher());

            // Sync failures are handled exactly as in CalculateOutput.
            if (!syncResult.SyncCacheLocalMasters())
            {
                businessResult.SetErrorInfo(syncResult.Result.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH), syncResult.Result.ErrorMessage);
                businessResult.InnerResult = syncResult.Result;
                return businessResult;
            }


            // ビジネスロジックメソッドのコンテキスト情報を設定する
            var methodContext = new BCTotalLedgerMethodContext(businessResult);
            methodContext.Condition = condition;
            methodContext.MethodCode = MethodCode_FindNeighbor;

            // 会社情報を取得する
            if (!methodContext.RetrieveXComp())
            {
                // Company info is loaded before the checks are registered, since the account list
                // below needs the company's default attribute pattern. On failure, the result is
                // returned without copying an error code.
                return businessResult;
            }

            // ビジネスチェック用のコンテキスト情報を登録する
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());

            // 条件指示検査
            methodContext.Constraints.Add(
                new ExceptionConstraintCondition(
                    delegate()
                    {
                        return condition.Validate_TotalLedger(true, false);
                    }
                )
            );

            // ビジネスチェック「部門参照チェック」
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Kmk, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));

            // ビジネスチェック「ロック参照履歴別チェック」
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Kmk, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // ビジネスチェック「部科目紐付け解除チェック」
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuPLSpecifiedKmk());

            // ビジネスチェック「無部門データのチェック」
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuKmkConsistencyPL(ConstraintBuKmkConsistencyPL.EntityType.Condition));

            // ビジネスチェック「部門グループ登録チェック」
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // CheckConstraints replaces businessResult. BusinessValue is later set on this new
            // object.
            businessResult = (BusinessIntResult)methodContext.CheckConstraints();

            // ビジネスチェックで1件以上エラーが出た場合は処理を終了する
            if (businessResult.Status == BusinessStatus.Error)
            {
                return businessResult;
            }

            // 部門一覧の取得
            List<BEBu> buList = null;
            List<BEKmk> kmkList = null;
            bool existLockBu = false;
            {
                // All departments are read from the cache. existLockBu records whether any
                // department is locked, which the account filter at the end uses when no
                // department is specified.
                var beResult = BCFactory.Instance.CreateBCBu().Find(new BEBuCondition() { ByCache = true });
                if (beResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(beResult.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH, BusinessConstants.C_ERRORCODE_LENGTH), beResult.ErrorMessage);
                    businessResult.InnerResult = beResult;
                    return businessResult;
                }
                buList = beResult.Target;
                existLockBu = buList.Exists(target => target.BuLockType == MasterLockType.Locked);
            }


            // 科目一覧の取得
            {
                //　科目Idでチェックするため、必要な項目を取得する。
                var beResult = BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
                {
                    Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                    OrderBy = BEKmkCondition.OrderByType.KmkCode,
                    OrderByDirection = next,
                    UseMode = true,
                    ByCache = true,
                });
                if (beResult.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(beResult.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH, BusinessConstants.C_ERRORCODE_LENGTH), beResult.ErrorMessage);
                    businessResult.InnerResult = beResult;
                    return businessResult;
                }
                // kmkList is ordered by KmkCode in the direction given by next. The removal and
                // Find below depend on this order to reach the nearest account in the requested
                // direction.
                kmkList = beResult.Target;
            }

            // 予約済みのリストを作成
            HashSet<int> reserveIdSet = null;
            // A null or empty reserve list leaves reserveIdSet null, so no reservation filter
            // applies.
            if (reserveKmkHojoIdList != null && reserveKmkHojoIdList.Count > 0)
            {
                reserveIdSet = new HashSet<int>(reserveKmkHojoIdList);
            }

            // This flag is shared with the RemoveAll predicate, which List.RemoveAll evaluates
            // front to back, so the flag flips at the current account's position.
            bool foundBaseKmk = false;   //自科目を見つけたらtrueに切り替わる。

            //isSkipKmk(科目)で科目リストを絞りこむ、)
            kmkList.RemoveAll(delegate (BEKmk beKmk)
            {
                bool isSkipKmk = false;

                // 自科目を見つけているかどうか
                if (!foundBaseKmk)
                {
                    // Every account up to and including the current one (methodContext.Kmk) is
                    // removed. Example: with order A, B, C, D and current account B, A and B go
                    // and C, D remain. If the current account is absent, every account is removed
                    // and the result is 0.
                    foundBaseKmk = (beKmk.Id == methodContext.Kmk.Id);

                    // 自科目までは飛ばす。
                    isSkipKmk = true;
                }

                bool validReservedKmk = false;
                if (reserveIdSet != null)
                {
                    // With a reserve set, accounts outside it are removed too, wherever they sit
                    // in the list.
                    validReservedKmk = reserveIdSet.Contains(beKmk.Id);

                    // 予約リストに存在しない科目の場合は飛ばす
                    if (!validReservedKmk)
                    {
                        isSkipKmk = true;
                    }
                }

                return isSkipKmk;
            });


            var existsZanKmk = false;
            var zanList = new List<BEZanCalc>();
            // With IsZan set, an account in usedKmkIdList survives the narrowing below only when
            // it has a non-zero company-period balance for some Hojo.
            if (condition.OtherCondition.IsZan)
            {
                existsZanKmk = true;
                var zanConditionZan = CreateZanCalcCondition(condition, methodContext.Comp, true);

                // 科目と補助は指定しない状態で取得を行う
                zanConditionZan.KmkIdList.Clear();
                // Both ID lists are cleared, so every account and Hojo is queried in one call.
                zanConditionZan.HojoIdList.Clear();

                // 残
                var beResultZan = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanConditionZan, methodContext.Comp);
                if (beResultZan.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(beResultZan.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH, BusinessConstants.C_ERRORCODE_LENGTH), beResultZan.ErrorMessage);
                    businessResult.InnerResult = beResultZan;
                    return businessResult;
                }

                //余りを削除して、科目補助の残が存在する科目補助の参照だけ残す
                beResultZan.Target.RemoveAll(delegate (BEZanCalc target) { return target.ZenZanMoney == decimal.Zero; });
                // Zero-balance rows were removed just above, so zanList holds only rows with a
                // non-zero ZenZanMoney.
                zanList.AddRange(beResultZan.Target);
            }

            // These are the accounts that have data for the condition within the company's month
            // ranges. The list is then narrowed by balance and possibly extended.
            var usedKmkIdList = DAFactory.Instance.CreateDATotalLedger().SelectKmkIdList(condition, methodContext.XComp.MonthRanges);

            // 残額での絞り込みを行っていた場合は、残額で使われた科目のみが候補となる
            if (existsZanKmk)
            {
                // Keeps only the IDs that appear in zanList. Example: used IDs 10, 20, 30 with
                // balances for 10 and 30 leave 10 and 30.
                usedKmkIdList.RemoveAll(delegate (int target)
                {
                    return !zanList.Exists(
                        delegate (BEZanCalc targetZan)
                        {
                            return targetZan.KmkId == target;
                        }
                    );
                });
            }

            // 伝票指示をしない時は、翌月繰越で科目が存在するか見る。
            if (!condition.OtherCondition.IsJournal)
            {
                // Without IsJournal, accounts with a non-zero DayZan balance over the requested
                // dates are added after the narrowing, without duplicate IDs, so they qualify even
                // without a company-period balance.
                var beZanCalcCondition = CreateZanCalcCondition(condition, methodContext.Comp, false);

                beZanCalcCondition.CalcTypes = CalcTypeForZanCalcFlags.DayZan;
                beZanCalcCondition.CalcWay = CalcWayForZanCalc.AllZanKari_AllZanKashi;

                // 科目と補助は指定しない状態で取得を行う
                beZanCalcCondition.KmkIdList.Clear();
                beZanCalcCondition.HojoIdList.Clear();

                var beResultZenZan = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(beZanCalcCondition, methodContext.Comp);
                if (beResultZenZan.Status == BusinessStatus.Error)
                {
                    methodContext.SetConstraintError(beResultZenZan.ErrorCode.Substring(BusinessConstants.B_COMPONENT_ERROR_CODE_LENGTH, BusinessConstants.C_ERRORCODE_LENGTH), beResultZenZan.ErrorMessage);
                    businessResult.InnerResult = beResultZenZan;
                    return businessResult;
                }

                beResultZenZan.Target.ForEach(
                    delegate (BEZanCalc beZanCalc)
                    {
                        if (beZanCalc.ZenZanMoney != decimal.Zero)
                        {
                            if (!usedKmkIdList.Contains(beZanCalc.KmkId))
                            {
                                usedKmkIdList.Add(beZanCalc.KmkId);
                            }
                        }
                    }
                );
            }

            var result = 0;

            // The department-type rules apply only when the company's BuManageMode is PL.
            var checkGroupType = (methodContext.Comp.BuManageMode == BuManageMode.PL);
            // Find returns the first remaining account in the requested direction that is not
            // locked, passes the department rules and appears in usedKmkIdList.
            var beKmkSelected = kmkList.Find(delegate (BEKmk beKmk)
            {
                // 締め切り科目は飛ばす。
                if (beKmk.KmkLockType == MasterLockType.Locked)
                {
                    return false;
                }
                if (checkGroupType)
                {
                    // In PL mode, a specified department skips accounts not of the department
                    // group type. With no department specified and some department locked,
                    // accounts of the department type are skipped.
                    if ((condition.BuCondition.BuId != 0 && !beKmk.IsGroupType(KmkAttributeGroupType.Bu)) ||

                      ( (existLockBu && condition.BuCondition.BuId == 0 && beKmk.IsGroupType(KmkAttributeGroupType.Bu))))
                    {
                        return false;
                    }
                        
                }
                // 科目で絞り込み
                return usedKmkIdList.Contains(beKmk.Id);
            });
            // No match leaves result at 0, which is what BusinessValue carries when no
            // neighbouring account exists.
            if (beKmkSelected != null)
            {
                result = beKmkSelected.Id;
            }
            businessResult.BusinessValue = result;
            return businessResult;
        }

        #endregion

        #endregion
    }

    #endregion
}
