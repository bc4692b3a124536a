/*
 * Computes the cash-flow statement for one accounting condition. CalculateOutput syncs four local
 * master caches, then runs a set of constraint checks through a method context. It loads the
 * company record, the account master and the sub-account master, and returns the result early if
 * any of these steps fails. It then gathers the cash-flow layout, edit rules and items for the
 * chosen header, the journal rows and two passes of balance calculation, whose filtered rows are
 * merged into one list. All of this goes into a calculation condition that
 * CashFlowCalculator.ExecuteCfStatement applies to the result object.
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
    /// キャッシュ・フロー計算書
    /// </summary>
    [LoggingContext()]
    [ExceptionContext("キャッシュ・フロー計算書", "BCCFS", ServerLayerType.BusinessComponent)]
    [SessionContext]
    public class BCCashFlowStatement : ContextBoundObject, IBCCashFlowStatement
    {
        // キャッシュ・フロー計算書
        #region 定数

        internal const string Name = "キャッシュ・フロー計算書";
        /// <summary>
        /// Same code as the second argument of the ExceptionContext attribute.
        /// </summary>
        internal const string Code = "BCCFS";

        /// <summary>
        /// Joined to the method code in the MethodException attribute: "BCCFS080" plus "900" gives
        /// "BCCFS080900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary> メソッドコード：帳票の計算 </summary>
        internal const string MethodCode_CalculateOutput = "BCCFS080";

        #endregion

        /// <summary>
        /// 帳票出力の計算を実行します。
        /// </summary>
        /// <param name="accCondition">会計帳票条件</param>
        /// <returns>計算書</returns>
        [MethodException(ErrCode = MethodCode_CalculateOutput + ExpErrCode, ExceptionVerb = ExceptionVerbType.Calculate)]
        public BICashFlowStatementResult CalculateOutput(BEAccCondition accCondition)
        {
            #region インスタンスの生成

            // Exists before the master sync so that even the first failure has a result to return;
            // it is also the object the method context is built around.
            var result = new BICashFlowStatementResult();

            #region ローカルマスタの更新

            // The account and sub-account finds later read with ByCache set, so syncing these
            // masters has to come before them.
            var localMasterSyncCacher = new BCReportLocalMastersSyncCacher();

            // 更新対象のマスタのキャッシャーを登録する。
            localMasterSyncCacher.SyncCachers.Add(new KmkSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new HojoSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new BuSyncCacher());
            localMasterSyncCacher.SyncCachers.Add(new BuGroupSyncCacher());

            // ローカルマスタを更新する。
            if (!localMasterSyncCacher.SyncCacheLocalMasters())
            {
                // The first eight characters of the sync error code are dropped before it is
                // stored; the whole sync result stays reachable through InnerResult.
                result.SetErrorInfo(localMasterSyncCacher.Result.ErrorCode.Substring(8), localMasterSyncCacher.Result.ErrorMessage);
                result.InnerResult = localMasterSyncCacher.Result;

                return result;
            }

            #endregion

            // メソッドコンテキストの生成
            var methodContext = new BCCashFlowStatementsMethodContext(result)
            {
                Condition = accCondition,
                MethodCode = MethodCode_CalculateOutput,
            };

            #endregion

            #region 精査

            // Checks are registered here and run together by CheckConstraints. The not-null check
            // is added ahead of the validation lambda, which dereferences accCondition only when
            // it is evaluated.
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => accCondition.Validate_CashFlowStatements(false)));
            methodContext.Constraints.Add(new ConstraintCalcPatternExist(ConstraintCalcPatternExist.CheckType.CashFlow));
            methodContext.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.Kmk, ConstraintRefMasterLock.MessageType.Calc));
            methodContext.Constraints.Add(new ConstraintRefMasterLock(ConstraintRefMasterLock.CheckEntityType.PLBu, ConstraintRefMasterLock.MessageType.Calc));
            methodContext.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.BuAndBuGroup, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.BuAndBuGroup, ConstraintRefMasterLockRefMaster.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintRefMasterLockBuBuManageMode(ConstraintRefMasterLockBuBuManageMode.CheckBuManageType.AllKmk));
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.PLKmk, ConstraintBuConsistency.EntityType.Condition));
            methodContext.Constraints.Add(new ConstraintBuGroupEntryNotExists());

            // Replaces result with the object from CheckConstraints, cast to the statement result
            // type; the error check below reads this object.
            result = (BICashFlowStatementResult)methodContext.CheckConstraints();

            if (result.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(result.ErrorCode, result.ErrorMessage);

                return result;
            }

            #endregion

            // Loads the company record that supplies the default attribute pattern and is passed
            // to each balance calculation; on false the result goes back with no error info set in
            // this method.
            if(!methodContext.RetrieveComp())
            {
                return result;
            }

            #region マスタ取得用条件

            // 勘定科目
            var kmkCondition = new BEKmkCondition
            {
                Pattern = methodContext.Comp.DefaultKmkAttributePattern,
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

            // The account master must load, because both the journal rows and the balance rows are
            // joined to its Target.
            if (kmkResult.Status == BusinessStatus.Error)
            {
                result.SetErrorInfo(kmkResult.ErrorCode, kmkResult.ErrorMessage);

                return result;
            }

            // 補助科目
            var hojoResult = BCFactory.Instance.CreateBCHojo().Find(hojoCondition);

            // Likewise for the sub-account master, the other side of each join.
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
            var journalList = DAFactory.Instance.CreateDAFunds().SelectCashFlowStatement(accCondition);
            // 勘定科目と補助科目とを結合
            journalList.Join(kmkResult.Target, hojoResult.Target);

            // 残高計算取得
            var baseZanCalc = new List<BEZanCalc>();

            // This condition object is used for both balance passes and is changed in place
            // between them.
            var zanCalcCondition = FundsZanCalcConditionFactory.CashFlowStatement(accCondition);
            // First pass: any account whose CfPriorityMode is Hojo is dropped after the join,
            // so this pass supplies the other accounts' balances.
            var zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, methodContext.Comp);
            // The join comes before the filter, whose predicate reads each row's Kmk.
            zanCalcResult.Target.Join(kmkResult.Target, hojoResult.Target);
            // 優先付加区分絞込み
            zanCalcResult.Target.RemoveAll(target =>
                target.Kmk.CfPriorityMode == CfPriorityMode.Hojo);
            // 結果をマージ
            baseZanCalc.AddRange(zanCalcResult.Target);

            // CalcWay is the only setting that differs between the two passes.
            zanCalcCondition.CalcWay = CalcWayForZanCalc.Copy;
            // Second, Copy pass: accounts whose mode is Kmk are dropped, so for Kmk and
            // Hojo accounts each account's balance comes from one pass only.
            zanCalcResult = BCFactory.Instance.CreateBCZanCalcInternal().Calculate_Internal(zanCalcCondition, methodContext.Comp);
            // Joined before filtering for the same reason. baseZanCalc already holds the first
            // pass's rows, so reassigning zanCalcResult keeps them.
            zanCalcResult.Target.Join(kmkResult.Target, hojoResult.Target);
            // 優先付加区分絞込み
            zanCalcResult.Target.RemoveAll(target =>
                target.Kmk.CfPriorityMode == CfPriorityMode.Kmk);
            // 結果をマージ
            baseZanCalc.AddRange(zanCalcResult.Target);

            // 汎用C/F計算条件
            BECashFlowCalcCondition calcCondition = new BECashFlowCalcCondition()
            {
                AccCondition = accCondition,
                Header = methodContext.CashFlowHeader,
                LayoutList = cfLayoutResult.Target,
                EditList = cfEditResult.Target,
                ItemList = cfItemResult.Target,
                JounalList = journalList,
                ZanCalc = baseZanCalc,
                KoyomiMode = accCondition.KoyomiModeSetting,
                MargeWithEdit = true,
            };

            #endregion

            // 計算開始
            CashFlowCalculator.ExecuteCfStatement(result, calcCondition);

            // The object passed to ExecuteCfStatement is the one returned, and no return value
            // from that call is used. The calendar mode it received came from
            // accCondition.KoyomiModeSetting, not from the company record.
            return result;
        }
    }
}
