/*
 * Builds the monthly cash-flow trend report for one accounting condition. CalculateOutput syncs
 * four local master caches and runs a list of constraint checks through a method context. It then
 * loads the company record, the account master and the sub-account master, and returns the result
 * early if any of these steps fails. Next it collects the cash-flow layout, edit rules and items
 * for the chosen header, the journal rows and two passes of balance calculation. Those inputs go
 * into one calculation condition, with one interval per entry of the condition's IntervalList, and
 * CashFlowCalculator.ExecuteCfMonthly works on the shared result object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// キャッシュ・フロー月次推移表
    /// </summary>
    [LoggingContext()]
    [ExceptionContext("キャッシュ・フロー月次推移表", "BCCFM", ServerLayerType.BusinessComponent)]
    [SessionContext]
    public class BCCashFlowMonthly : ContextBoundObject, IBCCashFlowMonthly
    {
        #region 定数

        internal const string Name = "キャッシュ・フロー月次推移表";
        /// <summary>
        /// Matches the code given to the ExceptionContext attribute on the class.
        /// </summary>
        internal const string Code = "BCCFM";

        /// <summary>
        /// Appended to a method code to build the attribute's error code: "BCCFM080" plus "900"
        /// gives "BCCFM080900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary> メソッドコード：帳票の計算 </summary>
        internal const string MethodCode_CalculateOutput = "BCCFM080";

        #endregion

        /// <summary>
        /// 帳票出力の計算を実行します。
        /// </summary>
        /// <param name="accCondition">会計帳票条件</param>
        /// <returns>月次推移表</returns>
        [MethodException(ErrCode = MethodCode_CalculateOutput + ExpErrCode, ExceptionVerb = ExceptionVerbType.Calculate)]
        public BICashFlowMonthlyResult CalculateOutput(BEAccCondition accCondition)
        {
            #region インスタンスの生成

            // Created first so that every early return, even a failed master sync, has an object
            // to carry the error; the same object is later handed to the method context.
            var result = new BICashFlowMonthlyResult();

            #region ローカルマスタの更新

            // The account and sub-account lookups further down read with ByCache set, so the local
            // masters are synced before them.
            var localMasterSyncCacher = new BCReportLocalMastersSyncCacher();

            // 更新対象のマスタのキャッシャーを登録する。
            localMasterSyncCacher.SyncCachers.Add(new KmkSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new HojoSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new BuSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            // ローカルマスタを更新する。
            if (!localMasterSyncCacher.SyncCacheLocalMasters())
            {
                // Only the part of the sync error code from its ninth character on is copied,
                // while the full sync result is kept as InnerResult.
                result.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(8), localMasterSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMasterSyncCacher.Result;

                return result;
            }

            #endregion

            // メソッドコンテキストの生成
            var methodContext = new BCCashFlowMonthlysMethodContext(result)
            {
                Condition = accCondition,
                MethodCode = MethodCode_CalculateOutput,
            };

            #endregion

            #region 精査

            // Constraints are only collected here; none runs until CheckConstraints. The lambda on
            // the next line likewise reads accCondition only when it is evaluated, not when it is
            // added.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => accCondition.Validate_CashFlowMonthly(false)));
            methodContext.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.CashFlow));
            methodContext.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
            methodContext.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.PLBu, ConstraintRefMasterLock.MessageType.Calc));
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.PLKmk, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // The result built above is replaced by the object CheckConstraints returns, cast back
            // to the monthly result type, and all later error info is set on this object.
            result = (BICashFlowMonthlyResult)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                // The code and message already on the result are passed back into SetErrorInfo
                // before returning.
                result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);

                return result;
            }

            #endregion

            // Comp is read by the steps below for the attribute pattern, start date, balance
            // condition and calendar mode, so it must be loaded first; on failure the result is
            // returned with no further error info set in this method.
            if(!methodContext.RetrieveComp())
            {
                return result;
            }

            #region マスタ取得用条件

            // 勘定科目
            var kmkCondition = new BEKmkCondition
            {
                Pattern = methodContext.Comp.DefaultKmkAttributePattern,
                UseMode = true,
                ByCache = true,
            };

            // 補助科目
            var hojoCondition = new BEHojoCondition
            {
                ByCache = true,
            };

            #endregion

            #region 各種マスタ呼出

            // 勘定科目
            var kmkResult = BCFactory.Instance.CreateBCKmk().Find(kmkCondition);

            // A failed account lookup ends the run, since its Target is joined to the journal and
            // balance rows later.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);

                return result;
            }

            // 補助科目
            var hojoResult = BCFactory.Instance.CreateBCHojo().Find(hojoCondition);

            // Same rule for the sub-account master, the other side of each join.
            if (hojoResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(hojoResult.ErrorCode, hojoResult.ErrorMessage);

                return result;
            }

            #endregion

            #region キャッシュ・フロー用インスタンス生成

            // 編集条件
            BECashFlowLayoutAndEditCondition condition = new BECashFlowLayoutAndEditCondition
            {
                CashFlowHeaderId = methodContext.CashFlowHeader.Id, // 0は標準のC/F
            };

            // C/F帳票レイアウト
            var cfLayoutResult = BCFactory.Instance.CreateBCCashFlowPattern().FindLayout(condition);
            // C/F帳票編集
            var cfEditResult = BCFactory.Instance.CreateBCCashFlowPatternInternal().FindEdit_Internal(condition);
            // C/F項目
            var cfItemResult = BCFactory.Instance.CreateBCCashFlowItem().Find(null);

            // 基本となるデータを用意
            var journalList = DAFactory.Instance.CreateDAFunds().SelectCashFlowMonthly(accCondition, methodContext.Comp.StartDate);
            // 勘定科目と補助科目とを結合
            journalList.Join(kmkResult.Target, hojoResult.Target);

            // 残高計算取得
            var monthlyZanCalc = new List<BEZanCalc>();

            // 残高計算抽出条件作成
            var zanCalcCondition = FundsZanCalcConditionFactory.CashFlowMonthly(accCondition, methodContext.Comp);
            // The first balance pass keeps only accounts whose CfPriorityMode is not Hojo, and
            // the Copy pass below keeps only those that are not Kmk. An account that is neither
            // is kept by both passes.
            var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, methodContext.Comp);
            // 勘定科目と補助科目とを結合
            zanCalcResult.Target.Join(kmkResult.Target, hojoResult.Target);
            // 優先付加区分絞込み
            zanCalcResult.Target.RemoveAll(target => 
                target.Kmk.CfPriorityMode == CfPriorityMode.Hojo);
            // 結果をマージ
            monthlyZanCalc.AddRange(zanCalcResult.Target);

            // 残高計算抽出条件作成
            zanCalcCondition.CalcWay = CalcWayForZanCalc.Copy;
            // The second pass reuses the same condition object with only CalcWay changed to Copy.
            // Reassigning zanCalcResult loses nothing, because AddRange already copied the first
            // pass's rows into monthlyZanCalc.
            zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, methodContext.Comp);
            // 勘定科目と補助科目とを結合
            zanCalcResult.Target.Join(kmkResult.Target, hojoResult.Target);
            // 優先付加区分絞込み
            zanCalcResult.Target.RemoveAll(target =>
                target.Kmk.CfPriorityMode == CfPriorityMode.Kmk);
            // 結果をマージ
            monthlyZanCalc.AddRange(zanCalcResult.Target);

            // 汎用C/F計算条件
            var calcCondition = new BECashFlowCalcCondition()
            {
                AccCondition = accCondition,
                Header = methodContext.CashFlowHeader,
                LayoutList = cfLayoutResult.Target,
                EditList = cfEditResult.Target,
                ItemList = cfItemResult.Target,
                JounalList = journalList,
                IntervalCount = accCondition.IntervalList.Count,
                ZanCalc = monthlyZanCalc,
                KoyomiMode = methodContext.Comp.KoyomiMode,
                MargeWithEdit = true,
            };

            #endregion

            // 計算開始
            CashFlowCalculator.ExecuteCfMonthly(result, calcCondition);

            // The object passed to ExecuteCfMonthly is the one returned, and no return value from
            // that call is used. The calendar mode it received came from the company record.
            return result;
        }
    }
}
