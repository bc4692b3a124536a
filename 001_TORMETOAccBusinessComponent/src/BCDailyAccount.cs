/*
 * Produces the rows of a one-day daily account report and the list of departments that have
 * something to report for that day. CalculateOutput syncs the local masters it needs, validates
 * the condition through method-context constraints, and loads the account list and balances. It
 * then hands them to CalcOutput, which builds normal rows, an optional interdivisional transfer
 * row and a total row. FindOutputCandidate follows the same sync-and-validate steps and then
 * checks each requested department with a balance existence query. The instance field m_Total is
 * shared state: CalcOutput resets it, SetMoney adds each normal row's amounts into it, and
 * CreateInterdivisionalTransferRow reads it, so the normal rows must be built before the transfer
 * row.
 */
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>日計表BC</summary>
    [ExceptionContext(BCDailyAccount.Name, BCDailyAccount.Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    public class BCDailyAccount : ContextBoundObject, IBCDailyAccount
    {
        /// <summary>業務名称</summary>
        internal const string Name = "日計表";
        /// <summary>業務略称</summary>
        internal const string Code = "BCDAC";
        /// <summary>例外のエラーコード付加値</summary>
        internal const string ExpErrCode = "900";
        /// <summary>メソッドコード_CalculateOutput</summary>
        internal const string MethodCode_CalculateOutput = BCDailyAccount.Code + "080";
        /// <summary>メソッドコード_FindOutputCandidate</summary>
        internal const string MethodCode_FindOutputCandidate = BCDailyAccount.Code + "450";

        /// <summary>計用比較変数</summary>
        private BEDailyAccount m_Total;

        /// <summary>
        /// 日計表作成
        /// </summary>
        /// <param name="beCondition">DEフィールドあり（集計開始年月日・終了年月日）</param>
        /// <returns>DEフィールドあり（日計表DE─リスト）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Execute, ErrCode = BCDailyAccount.MethodCode_CalculateOutput + BCDailyAccount.ExpErrCode)]
        [TransactionSupport]
        public BIDailyAccountResult CalculateOutput(BEAccCondition beCondition)
        {
            //返却用
            BIDailyAccountResult biResult = new BIDailyAccountResult();
            //日時指定版
            if (beCondition != null)
            {
                // Setting the end date to the start date makes the balance range and the later
                // validation cover exactly one day; the null guard leaves a null condition for the
                // not-null constraint to report.
                beCondition.CalcDateTo = beCondition.CalcDateFrom;
            }

            //単本マスタ同期化処理(日計表で使用するもののみ)
            BCReportLocalMastersSyncCacher sync = new BCReportLocalMastersSyncCacher();
            // Only the masters this report reads are synced: accounts, departments and department
            // groups.
            sync.SyncCachers.Add(new KmkSyncCacher());
            sync.SyncCachers.Add(new BuSyncCacher());
            sync.SyncCachers.Add(new BuGroupSyncCacher());

            // If the sync fails, the method returns at once with the sync error, before any
            // constraint runs.
            if (sync.SyncCacheLocalMasters() == false)
            {
                // The error code is passed on without its first eight characters, and the full
                // sync result is kept as the inner result for the caller.
                biResult.SetErrorInfo(sync.Result.ErrorCode.Substring(8), sync.Result.ErrorMessage);
                biResult.InnerResult = sync.Result;
                return biResult;
            }

            //BCDailyAccountMethodContext生成
            BCDailyAccountMethodContext mc = new BCDailyAccountMethodContext(biResult);
            mc.Condition = beCondition;
            mc.MethodCode = MethodCode_CalculateOutput;

            //制約登録
            mc.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // Wrapping the validation in a lambda defers the call on beCondition until
            // CheckConstraints evaluates it, instead of making the call at registration while the
            // condition may still be null.
            mc.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_DailyAccount(false)));
            mc.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            mc.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            mc.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.ALLorPL));
            mc.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            mc.Constraints.Add(new ConstraintBuGroupEntryNotExists());
            //制約チェック
            biResult = (BIDailyAccountResult)mc.CheckConstraints();
            // CheckConstraints returns the result object that replaces biResult; on error nothing
            // is fetched or calculated.
            if (biResult.Status == BusinessStatus.Error)
            {
                return biResult;
            }

            //科目取得
            var kmkList = TORMETO.Acc.BusinessComponent.BCFactory.Instance.CreateBCKmk().Find(new BEKmkCondition()
            {
                Pattern = mc.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true,
            });
            // Account lookup failures are copied into the report result the same way as sync
            // failures.
            if (kmkList.Status == BusinessStatus.Error)
            {
                biResult.SetErrorInfo(kmkList.ErrorCode.Substring(8), kmkList.ErrorMessage);
                biResult.InnerResult = kmkList;
                return biResult;
            }

            //残高取得
            BEZanCalcCondition zanCondition = CreateZanCalcCondition(beCondition, mc.Comp.BuManageMode, false);
            // Balances come from the internal calculation, using the one-day range and the
            // non-candidate flags set by CreateZanCalcCondition.
            var zanList = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCondition, mc.Comp);
            if (zanList.Status == BusinessStatus.Error)
            {
                biResult.SetErrorInfo(zanList.ErrorCode.Substring(8), zanList.ErrorMessage);
                biResult.InnerResult = zanList;
                return biResult;
            }

            //出力対象算出
            biResult.Target.AddRange(CalcOutput(beCondition, kmkList.Target, zanList.Target, mc.Comp));

            //ジャーナル件数取得
            biResult.JournalCount = DAFactory.Instance.CreateDAReport().GetJournalCount(beCondition, mc.Comp);

            // On success the result holds the report rows and the journal count for the condition.
            return biResult;
        }

        /// <summary>
        /// 日計表出力候補取得
        /// </summary>
        /// <param name="beCondition">DEフィールドあり（集計開始年月日）</param>
        /// <param name="buOutputCondition">DEフィールドあり（すべての部門・指定部門の選択状態）</param>
        /// <returns>DEフィールドあり（出力候補算出結果）</returns>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = BCDailyAccount.MethodCode_FindOutputCandidate + BCDailyAccount.ExpErrCode)]
        [TransactionSupport]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            //返却用
            BusinessEntityResult<List<BEOutputCandidate>> result = new BusinessEntityResult<List<BEOutputCandidate>>();
            //日時指定版
            if (beCondition != null)
            {
                beCondition.CalcDateTo = beCondition.CalcDateFrom;
            }

            //単本マスタ同期化処理(日計表で使用するもののみ)
            BCReportLocalMastersSyncCacher sync = new BCReportLocalMastersSyncCacher();
            // The candidate search only needs department groups, so only that master is synced
            // here.
            sync.SyncCachers.Add(new BuGroupSyncCacher());

            if (sync.SyncCacheLocalMasters() == false)
            {
                result.SetErrorInfo(sync.Result.ErrorCode.Substring(8), sync.Result.ErrorMessage);
                result.InnerResult = sync.Result;
                return result;
            }

            //BCDailyAccountMethodContext生成
            BCDailyAccountMethodContext mc = new BCDailyAccountMethodContext(result);
            mc.Condition = beCondition;
            mc.MethodCode = MethodCode_FindOutputCandidate;

            //制約登録
            mc.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // These constraints reject a null date condition or a null department selection.
            mc.Constraints.Add(new ExceptionConstraintEntityNotNull(ExceptionConstraintEntityNotNull.CheckEntityType.Condition, buOutputCondition));
            mc.Constraints.Add(new ExceptionConstraintCondition(() => beCondition.Validate_DailyAccount(false)));
            mc.Constraints.Add(new ExceptionConstraintEntitySpec(buOutputCondition, "条件指示"));
            //制約チェック
            result = (BusinessEntityResult<List<BEOutputCandidate>>)mc.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            //共通情報取得
            if (mc.RetrieveComp() == false)
            {
                // Common information is loaded explicitly here, and its failure is reported the
                // same way as the other steps.
                result.SetErrorInfo(mc.BusinessResult.ErrorCode.Substring(8), mc.BusinessResult.ErrorMessage);
                result.InnerResult = mc.BusinessResult;
                return result;
            }

            //出力候補算出
            result.Target = CreateOutputCandidateList(buOutputCondition, beCondition, mc.Comp);


            // The target list may be empty when no requested department passes the checks.
            return result;
        }

        /// <summary>
        /// 残高算出条件作成
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <param name="buManage">部門管理モード</param>
        /// <param name="isCandidate">出力候補判定用フラグ</param>
        /// <returns>残高算出条件BE</returns>
        private BEZanCalcCondition CreateZanCalcCondition(BEAccCondition beCondition, BuManageMode buManage, bool isCandidate)
        {
            // The isCandidate flag switches both the calculation type and IsOccurInOrder, so one
            // builder serves both the report and the candidate check. In PL management mode with a
            // specific department selected (BuId is not NotBuDiv), only carry-forward attributes
            // are requested; otherwise all attributes are requested. The nested BuCondition
            // initializer sets members on the object the condition already holds rather than
            // creating a new one.
            BEZanCalcCondition condition = new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.All,
                CalcWay = CalcWayForZanCalc.CalccRange,
                CalcTypes = isCandidate ? CalcTypeForZanCalcFlags.DailyAccountCandidate : CalcTypeForZanCalcFlags.DailyAccount,
                KmkAttributeType = buManage == BuManageMode.PL && beCondition.BuCondition.BuId != (int)EdpartmentvalueStatus.NotBuDiv ? KmkAttributeType.CarryForward : KmkAttributeType.All,
                IsOccurInOrder = isCandidate,
                CalcDateFrom = beCondition.CalcDateFrom,
                CalcDateTo = beCondition.CalcDateTo,
                JournalClassFrom = beCondition.JournalClassFrom,
                JournalClassTo = beCondition.JournalClassTo,
                ManageClassTypes = beCondition.ManageClassType,
                IsInTax = beCondition.OtherCondition.IsInTax,
                BuCondition =
                {
                    BuId = beCondition.BuCondition.BuId,
                    IsGroup = beCondition.BuCondition.IsGroup,
                    BuGroup = beCondition.BuCondition.BuGroup,
                },
            };
            return condition;
        }


        /// <summary>
        /// 出力対象算出
        /// </summary>
        /// <param name="beCondition">日計表条件</param>
        /// <param name="kmkList">科目リスト</param>
        /// <param name="zanList">残高リスト</param>
        /// <param name="comp">共通情報</param>
        /// <returns>日計表出力用リスト</returns>
        private List<BEDailyAccount> CalcOutput(BEAccCondition beCondition, List<BEKmk> kmkList, List<BEZanCalc> zanList, BEComp comp)
        {
            //戻り値
            List<BEDailyAccount> dailyBeAccountList = new List<BEDailyAccount>();

            //ロックフラグ
            bool isLockFlag = false;

            //計行
            var total = new BEDailyAccount();

            //金額0円非表示対応
            List<BEZanCalc> zanTarget = new List<BEZanCalc>();
            // m_Total must be reset before CreateNormalRow, because SetMoney keeps adding into it
            // and the transfer row is derived from it. Without the reset, a second call on the
            // same instance would carry over the earlier sums.
            m_Total = new BEDailyAccount();
            // With Is0Yen set, every balance is kept. Otherwise a balance with zero debit and zero
            // credit is dropped regardless of its previous balance: Dr 0/Cr 500 stays, while Dr
            // 0/Cr 0 is removed.
            if (beCondition.OtherCondition.Is0Yen)
            {
                zanTarget = zanList;
            }
            else
            {
                zanList.ForEach(zan =>
                {
                    if (zan.DrMoney == 0 && zan.CrMoney == 0)
                    {
                        return;
                    }
                    zanTarget.Add(zan);
                });
            }

            var rowList = CreateNormalRow(beCondition, zanTarget, kmkList, comp);
            // With no normal rows the result stays empty: no transfer row and no total row are
            // added.
            if (rowList.Count > 0)
            {
                //行リストのトータル作成＆ロックフラグの設定
                rowList.ForEach(row =>
                {
                    // Amounts are summed before SetLockRowMoney runs, so locked rows still count
                    // here and are zeroed only afterwards.
                    AddTotal(row, total);
                    if (row.Lock)
                    {
                        isLockFlag = true;
                    }
                });
                dailyBeAccountList.AddRange(rowList);

                //部門間振替行作成
                var toransferRow = CreateInterdivisionalTransferRow();
                // The transfer row is included in the total so the total's debit and credit come
                // out equal. For example, Dr 1000 and Cr 700 give a transfer Cr of 300 and a total
                // of 1000 on both sides.
                if (toransferRow != null)
                {
                    //計行の作成(部門間振替行が存在している場合は計に含める)
                    AddTotal(toransferRow, total);
                    dailyBeAccountList.Add(toransferRow);
                }

                //計行の設定
                total.Type = DataType.Total;
                // The total is locked if any normal row is locked, and its debit and credit are
                // then cleared; the previous balance and balance on the total row are always zero.
                total.Lock = isLockFlag;
                total.KmkId = 0;
                total.ZenZan = decimal.Zero;
                total.Zan = decimal.Zero;
                if (isLockFlag)
                {
                    total.DrMoney = decimal.Zero;
                    total.CrMoney = decimal.Zero;
                }

                //計行の追加
                dailyBeAccountList.Add(total);
            }

            //ロック行の金額0設定
            SetLockRowMoney(dailyBeAccountList);

            // The returned list holds the normal rows in account-list order, then the transfer row
            // if there is one, then the total row.
            return dailyBeAccountList;
        }

        /// <summary>
        /// 通常行作成
        /// </summary>
        /// <param name="beCondition">条件</param>
        /// <param name="zanList">残高リスト</param>
        /// <param name="kmkList">科目リスト</param>
        /// <param name="comp">共通情報</param>
        /// <returns>通常行リスト</returns>
        private List<BEDailyAccount> CreateNormalRow(BEAccCondition beCondition, List<BEZanCalc> zanList, List<BEKmk> kmkList, BEComp comp)
        {
            //通常行
            BEDailyAccount row = null;
            //通常行リスト
            List<BEDailyAccount> rowList = new List<BEDailyAccount>();

            //科目リスト分ループ
            kmkList.ForEach(kmk =>
            {
                //通常行用残高DE取得
                BEZanCalc zan = null;
                // In PL management mode with a specific department, accounts outside the transfer
                // entry group are skipped entirely, so they neither produce a row nor add to
                // m_Total.
                if (comp.BuManageMode == BuManageMode.PL
                    && beCondition.BuCondition.BuId != (int)EdpartmentvalueStatus.NotBuDiv
                    && kmk.IsGroupType(KmkAttributeGroupType.TransferEntry) == false)
                {
                    return;
                }

                if (zanList.Count > 0)
                {
                    // Find returns the first balance with the same account id, or null if there is
                    // none.
                    zan = zanList.Find(zanTar => kmk.Id == zanTar.KmkId);
                }

                // With Is0Yen set, an account without a balance still gets an all-zero row, unless
                // production cost account mode is off and the account's UseMode is false. Without
                // Is0Yen, only accounts that have a balance get a row.
                if (beCondition.OtherCondition.Is0Yen)
                {
                    if (zan == null && !comp.ProductionCostKmkMode && kmk.UseMode == false)
                    {
                        return;
                    }
                }
                else
                {
                    if (zan == null)
                    {
                        return;
                    }
                }
                row = new BEDailyAccount();
                row.Type = DataType.Normal;
                row.KmkId = kmk.Id;
                // Lock follows the account master's lock setting; the money is cleared later by
                // SetLockRowMoney, not here.
                row.Lock = kmk.KmkLockType == MasterLockType.On;
                // Besides filling the row, SetMoney adds this row's debit and credit into m_Total.
                SetMoney(row, zan, kmk.DrCrMode);
                //通常行リストに追加
                rowList.Add(row);
            });
            return rowList;
        }

        /// <summary>
        /// 部門間振替行作成
        /// </summary>
        /// <returns>部門間振替行</returns>
        private BEDailyAccount CreateInterdivisionalTransferRow()
        {
            //戻り値
            BEDailyAccount row = null;

            //借方計と貸方計が同じであれば作成しない
            if (m_Total.DrMoney == m_Total.CrMoney)
            {
                // Returns null when the two sums are equal, including when both are zero, and
                // CalcOutput then adds no transfer row.
                return row;
            }

            //部門間振替行作成
            row = new BEDailyAccount();
            row.Type = DataType.Interdivisional;
            row.Lock = false;
            row.KmkId = 0;
            row.ZenZan = decimal.Zero;
            row.Zan = decimal.Zero;
            // The difference goes on the smaller side: Dr 700 and Cr 1000 give DrMoney 300 and
            // CrMoney 0.
            row.DrMoney = m_Total.DrMoney < m_Total.CrMoney ? m_Total.CrMoney - m_Total.DrMoney : decimal.Zero;
            row.CrMoney = m_Total.DrMoney > m_Total.CrMoney ? m_Total.DrMoney - m_Total.CrMoney : decimal.Zero;
            return row;
        }

        /// <summary>
        /// 行総計への加算
        /// </summary>
        /// <param name="row">加算元行</param>
        /// <param name="total">加算先合計</param>
        private void AddTotal(BEDailyAccount row, BEDailyAccount total)
        {
            // Only debit and credit are summed; the caller sets the previous balance and balance
            // of the total row.
            total.DrMoney += row.DrMoney;
            total.CrMoney += row.CrMoney;
        }

        /// <summary>
        /// 残高情報（残高算出結果と科目貸借区分）より、行情報に対する金額情報をセットする
        /// </summary>
        /// <param name="total">行情報</param>
        /// <param name="zan">残高算出結果</param>
        /// <param name="drCrMode">科目の貸借区分</param>
        private void SetMoney(BEDailyAccount total, BEZanCalc zan, DrCrMode drCrMode)
        {
            // A null balance can only reach here in the Is0Yen case, and it yields an all-zero
            // row.
            if (zan == null)
            {
                total.ZenZan = decimal.Zero;
                total.DrMoney = decimal.Zero;
                total.CrMoney = decimal.Zero;
                total.Zan = decimal.Zero;
            }
            else
            {
                total.ZenZan = zan.ZenZanMoney;
                total.DrMoney = zan.DrMoney;
                total.CrMoney = zan.CrMoney;
                // For a debit-side account, ZenZan 1000, Dr 300 and Cr 100 give a balance of 1200;
                // a credit-side account with the same figures gives 800 below.
                if (drCrMode == DrCrMode.Dr)
                {
                    //借方科目は借方を加算、貸方を減算する
                    total.Zan = zan.ZenZanMoney + zan.DrMoney - zan.CrMoney;
                }
                else if (drCrMode == DrCrMode.Cr)
                {
                    //貸方科目は貸方を加算、借方を減算する
                    total.Zan = zan.ZenZanMoney - zan.DrMoney + zan.CrMoney;
                }
                else
                {
                    //上記以外は前残＝残高
                    total.Zan = zan.ZenZanMoney;
                }
            }
            //部門間振替行作成用加算
            m_Total.DrMoney += total.DrMoney;
            // These running sums are the figures CreateInterdivisionalTransferRow compares.
            m_Total.CrMoney += total.CrMoney;
        }

        /// <summary>
        ///出力候補算出結果BEリスト作成
        /// </summary>
        /// <param name="buOutputCondition">条件指示</param>
        /// <param name="beCondition">条件</param>
        /// <param name="beComp">共通情報</param>
        /// <returns>出力候補算出結果BEリスト</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEAccCondition beCondition, BEComp beComp)
        {
            //戻り値
            var outputCandidateList = new List<BEOutputCandidate>();
            //残高算出条件作成
            var zanCondition = CreateZanCalcCondition(beCondition, beComp.BuManageMode, true);

            //出力部門選択情報チェック用
            if (buOutputCondition.SelectType == SelectType.All_Bu)
            {
                // Selecting all departments replaces the caller's list in place with a single
                // NotBuDiv entry, so this call changes the caller's BuOutputCondition.
                buOutputCondition.BuIdList.Clear();
                buOutputCondition.BuIdList.Add(new BuCondition { BuId = (int)EdpartmentvalueStatus.NotBuDiv, BuGroup = null, IsGroup = false });
            }

            //部門グループのグループ化対象部門ID配列取得
            var beBuGroups = BCReportTool.LoadBuGroup(int.Parse(BCDailyAccount.ExpErrCode), buOutputCondition);

            //対象部門をループ
            buOutputCondition.BuIdList.ForEach(buCondition =>
            {
                //部門単位
                zanCondition.BuCondition = buCondition;
                //条件部門指定（部門グループの場合、部門グループ内の部門がない場合は対象としない）
                if (buCondition.IsGroup)
                {
                    // The same zanCondition instance is reused for every department, with its
                    // BuCondition reassigned at the start of each iteration. A group is skipped
                    // when LoadBuGroup returned no entry for it or its expanded id list is empty.
                    if (beBuGroups.ContainsKey(buCondition.BuId) == false)
                    {
                        return;
                    }
                    else
                    {
                        var groupIdList = beBuGroups[buCondition.BuId].ExpandIdList;
                        if (!groupIdList.Any())
                        {
                            return;
                        }
                    }
                    if (buCondition.IsGroup)
                    {
                        // The loaded group is attached to the condition passed to the existence
                        // check.
                        zanCondition.BuCondition.BuGroup = beBuGroups[buCondition.BuId];
                    }
                }


                //日計表を出力【0円対応パターン】の場合は候補を判別しない
                if (!beCondition.OtherCondition.Is0Yen)
                {
                    //出力候補か判別
                    var exist = BCFactory.Instance.CreateBCZanCalcInternal().IsExist_Internal(zanCondition, beComp);
                    // A failed existence check is treated like no data, so the department is left
                    // out without reporting an error.
                    if (exist.Status == BusinessStatus.Error || exist.BusinessValue == false)
                    {
                        return;
                    }
                }
                // With Is0Yen set, every department that passed the group checks becomes a
                // candidate without any balance query.
                outputCandidateList.Add(new BEOutputCandidate
                {
                    Bu = buCondition,
                });
            });

            return outputCandidateList;
        }

        /// <summary>
        /// ロック行の金額0設定
        /// </summary>
        /// <param name="rowList">行リスト</param>
        private void SetLockRowMoney(List<BEDailyAccount> rowList)
        {
            // Each locked row, including a locked total row, has all four amounts cleared; the
            // transfer row is never locked.
            rowList.ForEach(row =>
            {
                if (row.Lock)
                {
                    row.ZenZan = decimal.Zero;
                    row.DrMoney = decimal.Zero;
                    row.CrMoney = decimal.Zero;
                    row.Zan = decimal.Zero;
                }
            });
        }
    }
}
