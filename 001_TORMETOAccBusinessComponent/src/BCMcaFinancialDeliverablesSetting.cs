/*
 * Maintains the financial deliverables settings. Modify checks the incoming settings object and
 * flattens it into a list. It then runs lock, existence and staleness checks that share the
 * context's cached SourceDict, copies each target's BooleanValue onto the stored row and writes
 * the changed rows in one batch update. Get checks that the requested flag combination is allowed,
 * optionally adds a lock constraint, and reads the settings for those flags.
 * UpdateAnnual_Internal, reachable only through the internal interface, validates a flat list and
 * replaces every stored setting with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    [ExceptionContext("決算届設定", "BCMFS", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    [OperationLogContext]
    public class BCMcaFinancialDeliverablesSetting : ContextBoundObject, IBCMcaFinancialDeliverablesSettingInternal, IBCMcaFinancialDeliverablesSetting
    {
        internal const string Info = "決算届設定";
        internal const string ErrCode = "BCMFS";
        internal const string ExpErrCode = "900";

        internal static class DbConstraints
        {
            public const string PK_McaFinancialDeliverablesSetting = "PK_McaFinancialDeliverablesSetting";
            public const string UK_McaFinancialDeliverablesSetting_Type = "UK_McaFinancialDeliverablesSetting_Type";
        }

        #region "Modify"

        //ログ用メソッドコード
        private const string MethodCode_Modify = "BCMFS020";

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="biSetting"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BIMcaFinancialDeliverablesSetting> Modify(BIMcaFinancialDeliverablesSetting biSetting)
        {
            BusinessEntityResult<BIMcaFinancialDeliverablesSetting> result = new BusinessEntityResult<BIMcaFinancialDeliverablesSetting>();
            var methodContext = new BCMcaFinancialDeliverablesSettingMethodContext(result);
            //METHODLOGパラメータ設定
            methodContext.MethodCode = MethodCode_Modify;
            methodContext.Target = biSetting;

            // スカラー検証
            methodContext.Constraints.Add(new ExceptionConstraintNotNull(ErrorMessageException.GetNotNullMessage(Info)));
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            methodContext.CheckConstraints();

            // 各Targetリストの入力検証
            methodContext.Constraints.Clear();
            // The scalar constraints were cleared just above, so the second CheckConstraints runs
            // only the collection checks; those read this flattened list rather than Target, which
            // is why the scalar checks on biSetting come first.
            methodContext.Targets = biSetting.GetAllList();

            // コレクション検証
            methodContext.Constraints.Add(new ExceptionConstraint未ロック書き込み());   //未ロック書き込み
            // The existence check loads SourceDict through Retrieve(true); the staleness check and
            // the Retrieve call after validation then reuse that cache instead of querying again.
            methodContext.Constraints.Add(new ExceptionConstraint存在しないID());   //存在しないID
            methodContext.Constraints.Add(new Constraint未変更1());    //未変更
            // Only this second result is examined; the exception constraints report by throwing,
            // while Constraint未変更1 records its error on the context instead.
            result = (BusinessEntityResult<BIMcaFinancialDeliverablesSetting>)methodContext.CheckConstraints();    //ビジネスルール検証
            if (result.Status == BusinessStatus.Error) return result;

            // 更新対象データ取得
            // ロックを取得しているのでForUpdate=True
            methodContext.Retrieve(true);

            //Insert対象、Update対象でリストを分ける
            var beUpdateList = new List<BEMcaFinancialDeliverablesSetting>();
            // Each target whose Id is found has only BooleanValue copied onto the loaded row, and
            // that loaded row, not the target, is queued for update; targets without a stored row
            // are skipped.
            methodContext.Targets.ForEach(target =>
            {
                BEMcaFinancialDeliverablesSetting source;
                if (!methodContext.SourceDict.TryGetValue(target.Id, out source))
                    return;   //INSERT対象なので何もしない

                //更新対象はUPDATE
                source.BooleanValue = target.BooleanValue;
                beUpdateList.Add(source);
            });

            //UPDATEコレクションの実行
            int count = 0;
            // All changed rows go under InventoryOfAssetsSettings of a new settings object,
            // whichever list they came from in the input, and BatchUpdate's return value becomes
            // the result.
            var beStandardOrder = new BIMcaFinancialDeliverablesSetting()
            {
                InventoryOfAssetsSettings = beUpdateList
            };
            result.Target = DAFactory.Instance.CreateDAMcaFinancialDeliverablesSetting().BatchUpdate(beStandardOrder, ref count);
            return result;
        }

        #region IBusinessConstraint 実装
        /// <summary>
        /// Throws unless the caller currently holds the lock record
        /// "McaFinancialDeliverablesSetting" with id 0, the same name the method context reports as
        /// LockName; a lock query that does not complete also counts as not locked.
        /// </summary>
        private class ExceptionConstraint未ロック書き込み : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var result = BCCommonFactory.Instance.CreateBCExclusiveRecord().IsCallerLocking(
                    new BEExclusiveRecord("McaFinancialDeliverablesSetting", 0), true);

                if (result.Status == BusinessStatus.Completed && result.BusinessValue)
                    return;
                throw new TormetoBCException(ErrorMessageException.GetNotLocked);   //ロック競合してます
            }
        }
        private class ExceptionConstraint存在しないID : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMcaFinancialDeliverablesSettingMethodContext;

                // Nothing is checked without a matching context or list, or when any element is
                // null; if the table has no rows, Retrieve returns false and the check is skipped
                // as well.
                if (context == null || context.Targets == null)
                    return;

                //nullの要素がある場合
                if (context.Targets.Any(item => item == null))
                    return;

                if (context.Retrieve(true) == false)
                    return;

                // The first target whose Id has no stored row aborts the whole call with an
                // exception naming that Id.
                context.Targets.ForEach(target =>
                {
                    if (!context.SourceDict.ContainsKey(target.Id))
                        throw new TormetoBCException(ErrorMessageException.GetExistMasterIdMessage(Info, target.Id.ToString()));
                });
            }
        }
        /// <summary>
        /// Detects rows changed by someone else since the caller read them by running
        /// ConstraintUpdate on a scratch context that holds each target and its stored row.
        /// </summary>
        private class Constraint未変更1 : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMcaFinancialDeliverablesSettingMethodContext;

                if (context == null || context.Targets == null)
                    return;

                //nullの要素がある場合
                if (context.Targets.Any(item => item == null))
                    return;

                if (context.Retrieve(true) == false)
                    return;

                var check = new BCMethodContext();
                foreach (var target in context.Targets)
                {
                    BEMcaFinancialDeliverablesSetting source;
                    // Targets with no stored row are left to the existence check.
                    if (!context.SourceDict.TryGetValue(target.Id, out source))
                        continue;

                    check.Target = target;
                    check.Source = source;

                    if (check.CheckConstraint(new ConstraintUpdate()).Status == BusinessStatus.Error)
                    {
                        // Records error code 004 on the real context and stops at the first stale
                        // row, so at most one such error is reported.
                        context.SetConstraintError(
                            "004", ErrorMessageConstraint.GetUpdateMessage1(Info)   //既に他のユーザーによって更新されているため、データを保存できません。
                            );
                        break;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region "Get"

        //ログ用メソッドコード
        private const string MethodCode_Get = "BCMFS060";

        /// <summary>
        /// 取得
        /// </summary>
        /// <param name="settingFlags"></param>
        /// <param name="forUpdate"></param>
        /// <returns></returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = ErrCode + "060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BIMcaFinancialDeliverablesSetting> Get(McaFinancialDeliverablesSettingFlags settingFlags, bool forUpdate)
        {
            var result = new BusinessEntityWithLockResult<BIMcaFinancialDeliverablesSetting>();
            var methodContext = new BCMcaFinancialDeliverablesSettingMethodContext(result);

            //METHODLOGパラメータ設定
            methodContext.MethodCode = MethodCode_Get;

            // スカラー検証
            methodContext.Constraints.Add(new ExceptionConstraint取得対象の不正な組み合わせ(settingFlags));
            // Locking is added only when forUpdate is set; the read below always passes false, so
            // any lock for this method comes from this constraint rather than from the query.
            if (forUpdate)
                methodContext.Constraints.Add(new ConstraintBeginAllLocks());   //ロック取得
            result = (BusinessEntityWithLockResult<BIMcaFinancialDeliverablesSetting>)methodContext.CheckConstraints();    //ビジネスルール検証
            if (result.Status == BusinessStatus.Error) return result;

            // 存在検証は必要なし

            // 取得処理
            result.Target = DAFactory.Instance.CreateDAMcaFinancialDeliverablesSetting().Select(settingFlags, false);
            // Lock details recorded on the context during the checks are handed back with the
            // data.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            result.IsRepeatedLock = methodContext.IsRepeatedLock;
            return result;
        }

        /// <summary>
        /// Rejects a flag set that AccEntityValidator does not accept for
        /// McaFinancialDeliverablesSettingFlags.
        /// </summary>
        private class ExceptionConstraint取得対象の不正な組み合わせ : IBusinessConstraint
        {
            private readonly McaFinancialDeliverablesSettingFlags m_SettingFlags;

            public ExceptionConstraint取得対象の不正な組み合わせ(McaFinancialDeliverablesSettingFlags flags)
            {
                m_SettingFlags = flags;
            }

            public void Check(BCMethodContext methodcontext)
            {
                try
                {
                    // Any TormetoBEException from the flag check is replaced by one fixed message
                    // about the requested combination.
                    AccEntityValidator.CheckFlags(m_SettingFlags, true, typeof(McaFinancialDeliverablesSettingFlags), null,
                        m_SettingFlags);
                }
                catch (TormetoBEException)
                {
                    throw new TormetoBCException("取得対象は設定可能な組み合わせではありません。");
                }
            }
        }
        #endregion

        #region IBCMcaFinancialDeliverablesSettingInternal 実装
        //ログ用メソッドコード
        private const string MethodCode_UpdateAnnual = "BCMFS951";

        /// <summary>
        /// The error code for this method works out to "BCMFS951900".
        /// </summary>
        [MethodException(ExceptionVerbType.Modify, ErrCode = ErrCode + "951" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        BusinessEntityResult<List<BEMcaFinancialDeliverablesSetting>> IBCMcaFinancialDeliverablesSettingInternal.UpdateAnnual_Internal(List<BEMcaFinancialDeliverablesSetting> beMcaFinancialDeliverablesSettingList)
        {
            var result = new BusinessEntityResult<List<BEMcaFinancialDeliverablesSetting>>();

            // Only null elements and per-entity specs are checked on this path; no lock, existence
            // or staleness check applies.
            result = (BusinessEntityResult<List<BEMcaFinancialDeliverablesSetting>>)new BCMcaFinancialDeliverablesSettingMethodContext(result)
            {
                MethodCode = MethodCode_UpdateAnnual,
                Targets = beMcaFinancialDeliverablesSettingList,
                Constraints = 
                {
                    new ExceptionConstraintCollectionNotNull<BEMcaFinancialDeliverablesSetting>(),   //nullペアレント不可
                    new ExceptionConstraintCollectionSpec<BEMcaFinancialDeliverablesSetting>(),         //スカラー検証
                },
            }.CheckConstraints();
            if (result.Status == BusinessStatus.Error) return result;

            // Deleting every row before the batch insert makes the list a complete replacement of
            // the stored settings; in the reverse order DeleteAll would also remove the rows just
            // inserted.
            DAFactory.Instance.CreateDAMcaFinancialDeliverablesSetting().DeleteAll();
            result.Target = DAFactory.Instance.CreateDAMcaFinancialDeliverablesSetting().BatchInsert(beMcaFinancialDeliverablesSettingList);
            return result;
        }
        #endregion
    }
}
