/*
 * Exposes the fee group operations: Modify replaces the whole fee group list, Find searches it,
 * and SyncCache_Internal, reachable only through IBCBankFeeGroupInternal, synchronizes the cache.
 * Each method creates a result and wraps it in a new BCBankFeeGroupMethodContext with its own
 * method code. Modify and Find register constraints and stop, returning the result, when
 * CheckConstraints reports Error. SyncCache runs directly.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 手数料グループの業務オブジェクトのクラスです。
    /// </summary>
    [ExceptionContext(BCBankFeeGroup.Info, BCBankFeeGroup.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCBankFeeGroup : ContextBoundObject , IBCBankFeeGroupInternal, IBCBankFeeGroup
    {
        #region テーブル制約名定義
        /// <summary>手数料グループテーブル制約</summary>
        internal static class DbConstraints
        {
            /// <summary>主キー</summary>
            public const string PK_BankFeeGroup = "PK_BankFeeGroup";
        }
        #endregion

        #region 業務での定数領域
        /// <summary>業務名称</summary>
        internal const string Info = "手数料グループ";
        /// <summary>エラーコード</summary>
        internal const string ErrCode = "BCBFG";
        /// <summary>予期せぬ例外用エラーコード</summary>
        internal const string ExpErrCode = "900";

        /// <summary>メソッド毎のエラーコード</summary>
        /// <remarks>
        /// 1.Modify
        /// </remarks>
        private const string MethodCode_Modify = ErrCode + "020";

        /// <summary>メソッド毎のエラーコード</summary>
        /// <remarks>
        /// 2.Find
        /// </remarks>
        private const string MethodCode_Find = ErrCode + "050";

        /// <summary>メソッド毎のエラーコード</summary>
        /// <remarks>
        /// 3.SyncCache
        /// </remarks>
        private const string MethodCode_SyncCache = "BCBAN" + "120";
        #endregion

        #region メソッド領域

        /// <summary>
        /// 更新
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEBankFeeGroup>> Modify(List<BEBankFeeGroup> beBankFeeGroupList)
        {
            BusinessEntityResult<List<BEBankFeeGroup>> result = new BusinessEntityResult<List<BEBankFeeGroup>>();
            // The context is built around this result, and that same result is returned if the
            // constraint check fails.
            BCBankFeeGroupMethodContext methodContext = new BCBankFeeGroupMethodContext(result);

            methodContext.Targets = beBankFeeGroupList;
            // The method code is BCBFG020, and the attribute error code appends ExpErrCode to it,
            // giving BCBFG020900.
            methodContext.MethodCode = MethodCode_Modify;
            // The constraints run in this order: the list is not null, each item meets its spec,
            // the caller holds the BankFeeGroup lock, and there are at most 100 items.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEBankFeeGroup>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEBankFeeGroup>());
            methodContext.Constraints.Add(new ExceptionConstraintBankFeeGroupLocked());
            methodContext.Constraints.Add(new ExceptionConstraintFeeGroupCount());

            // On Error the result is returned without touching the table and without calling
            // Unlock.
            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // Deletes every fee group and then inserts the de-duplicated list, as done in the
            // context's Modify.
            result.Target = methodContext.Modify();

            // Unlock is reached only after Modify returns normally. An exception from Modify skips
            // it.
            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// 検索
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEBankFeeGroup>> Find(BEBankFeeGroupCondition beBankFeeGroupCondition)
        {
            BusinessEntityResult<List<BEBankFeeGroup>> result = new BusinessEntityResult<List<BEBankFeeGroup>>();
            BCBankFeeGroupMethodContext methodContext = new BCBankFeeGroupMethodContext(result);

            methodContext.Condition = beBankFeeGroupCondition;
            // The method code is BCBFG050, so the attribute error code is BCBFG050900.
            methodContext.MethodCode = MethodCode_Find;

            // Only the condition spec is checked. Find registers no lock constraint.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            if (methodContext.CheckConstraints().Status == BusinessStatus.Error)
            {
                return result;
            }

            // Target receives the rows that match the condition.
            result.Target = methodContext.Find();

            return result;
        }

        #region IBCBankFeeGroupInternal メンバ

        /// <summary>
        /// 同期
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = MethodCode_SyncCache + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        BusinessResult IBCBankFeeGroupInternal.SyncCache_Internal()
        {
            BusinessResult result = new BusinessResult();
            // MethodCode is set through the initializer to BCBAN120. No constraints are
            // registered, so SyncCache runs immediately.
            BCBankFeeGroupMethodContext methodContext = new BCBankFeeGroupMethodContext(result) { MethodCode = MethodCode_SyncCache };
            methodContext.SyncCache();
            // The integer that SyncCache returns is not copied into the result.
            return result;
        }
        #endregion

        #endregion
    }
}
