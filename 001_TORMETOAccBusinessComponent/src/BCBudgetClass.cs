/*
 * Serves the budget-class master: it reads one record or a filtered list, modifies a record,
 * clears a stored ID across the records, and copies one budget class's budgets into another. Each
 * public method builds a BCBudgetClassMethodContext, registers constraint objects and runs them
 * with CheckConstraints. If a constraint fails, the method returns the error result before any
 * data access. Copy depends on Modify: Modify aligns the destination's management and tax-account
 * settings and resets that class's budgets when the management setting changed, and then the
 * budget component copies the budgets.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.DataAccess;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.BusinessComponent;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 予算区分
    /// </summary>
    [
        ExceptionContext("予算区分", ErrCode, ServerLayerType.BusinessComponent),
        LoggingContext,
        SessionContext(SessionMode.Required),
        OperationLogContext
    ]
    public class BCBudgetClass : System.ContextBoundObject, IBCBudgetClassInternal, IBCBudgetClass
    {
        #region 定数
        internal const string Info = "予算区分";    // 会計システム初期化設定とドキュメントで共有
        internal const string ErrCode = "BCBUC";
        /// <summary>
        /// Appended to each method code to form its MethodException error code, so
        /// MethodCode_Modify gives "BCBUC020900".
        /// </summary>
        internal const string ExpErrCode = "900";

        private const string MethodCode_Modify = "BCBUC020";
        private const string MethodCode_Find = "BCBUC050";
        private const string MethodCode_Get = "BCBUC060";
        private const string MethodCode_ClearHsID = "BCBUC922";
        private const string MethodCode_Copy = "BCBUC661";
        #endregion

        #region IBCBudgetClass メンバ

        #region 予算区分マスタ

        /// <summary>
        /// 修正
        /// </summary>
        /// <param name="beBudgetClass">予算区分</param>
        /// <returns>修正結果</returns>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Modify, "予算区分[@Name]を修正")]
        public BusinessEntityResult<BEBudgetClass> Modify(BEBudgetClass beBudgetClass)
        {
            var result = new BusinessEntityResult<BEBudgetClass>();

            
            BCBudgetClassMethodContext context = new BCBudgetClassMethodContext(result);
            context.Target = beBudgetClass;
            context.MethodCode = MethodCode_Modify;

            context.Constraints.Add(new ExceptionConstraintNotNull());
            context.Constraints.Add(new ExceptionConstraintSpec());
            context.Constraints.Add(new ConstraintBeginLock());
            context.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage(Info, beBudgetClass)));
            context.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(Info, beBudgetClass)));

            // A failed constraint leaves Status as Error, and the method returns before the
            // update, so nothing is written.
            result = (BusinessEntityResult<BEBudgetClass>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Source holds the stored record as the context loaded it; Retrieve sets it from the
            // first matching row. It supplies the old values for the fixed budget type, the
            // management-change test and the operation log below.
            BEBudgetClass source = context.Source as BEBudgetClass;
            // Overwriting the incoming value also makes the budget type passed to
            // Initialize_Internal below the stored one.
            beBudgetClass.BudgetType = source.BudgetType;   // 予算区分は変えられない

            int count = 0;
            // Update fills count by reference, but count is not read afterwards; Target receives
            // the entity that Update returns.
            result.Target = DAFactory.Instance.CreateDABudgetClass().Update(beBudgetClass, ref count);

            // 予算管理方法が変更された場合は初期化する。
            if (source.BudgetManagement != beBudgetClass.BudgetManagement)
            {
                // The reset runs after Update and inside the same Required transaction. If the
                // reset fails, the method returns before Unlock, and the lock and the error stay
                // with the caller.
                AccBusinessResult initResult = BCFactory.Instance.CreateBCBudgetInternal().Initialize_Internal(0, true, new List<BudgetType>{ beBudgetClass.BudgetType });
                if (initResult.Status == BusinessStatus.Error)
                {
                    result.SetErrorInfo(initResult.ErrorCode, initResult.ErrorMessage);
                    return result;
                }
            }

            // Reached only when the update, and any reset, succeeded; this releases the lock taken
            // during the constraint checks.
            context.Unlock();

            BPContext bpCtx = CallContextAccessor.GetBPContext();
            bpCtx.SetOpLogSummary("@Name", beBudgetClass.Name);
            // Each detail entry pairs the old value from source with the new value from the
            // entity, so an unchanged field still logs equal values.
            bpCtx.CurrentOpLog.AddDetailValue("予算区分名称", source.Name, beBudgetClass.Name);
            bpCtx.CurrentOpLog.AddDetailValue("予算管理方法", source.BudgetManagement, beBudgetClass.BudgetManagement);
            bpCtx.CurrentOpLog.AddDetailValue("予算経理方法", source.BudgetTaxAccountMode.ToStringEx(), beBudgetClass.BudgetTaxAccountMode.ToStringEx());

            return result;
        }



        #endregion

        #region Find & Get Methods

        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEBudgetClass>> Find(BEBudgetClassCondition beCondition)
        {
            var result = new BusinessEntityResult<List<BEBudgetClass>>();

            BCMethodContext context = new BCBudgetClassMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Find;

            // A search takes no lock and only checks the condition, and it may run without a
            // transaction.
            context.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEBudgetClass>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.Target = DAFactory.Instance.CreateDABudgetClass().Select(beCondition);

            return result;
        }
        /// <summary>
        /// キーによる取得
        /// </summary>
        /// <param name="id">キー</param>
        /// <param name="forUpdate">更新目的で取得するかどうか</param>
        /// <returns>該当するBusiness</returns>
        [MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityWithLockResult<BEBudgetClass> Get(int id, bool forUpdate)
        {
            var result = new BusinessEntityWithLockResult<BEBudgetClass>();

            BCBudgetClassMethodContext context = new BCBudgetClassMethodContext(result);
            context.TargetId = id;
            context.MethodCode = MethodCode_Get;

            // Only an update-purpose read takes a lock; a plain read checks only that the ID
            // exists.
            if (forUpdate)
            {
                context.Constraints.Add(new ConstraintBeginLock());
            }
            // The ID is formatted into the not-found message, so a missing ID 7 reports "7".
            context.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage(Info, id.ToString())));

            result = (BusinessEntityWithLockResult<BEBudgetClass>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            result.Target = (BEBudgetClass)context.Source;
            // The lock state from the context is passed on, so a caller that read with forUpdate
            // can see the record it now holds.
            result.ExclusiveRecord = context.ExclusiveRecord;
            result.IsRepeatedLock = context.IsRepeatedLock;

            return result;
        }
        #endregion

        #region IBCBudgetClassInternal メンバ

        /// <summary>
        /// HsID クリア
        /// </summary>
        /// <param name="hsID">初期化する巡回IDを保持する値でです。</param>
        [MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_ClearHsID + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCBudgetClassInternal.ClearHsID_Internal(int hsID)
        {
            var result = new AccBusinessResult();

            BCBudgetClassMethodContext context = new BCBudgetClassMethodContext(result);
            context.MethodCode = MethodCode_ClearHsID;

            // Locks are taken for the whole set rather than for one record, since this batch call
            // has no single target ID.
            context.Constraints.Add(new ConstraintBeginAllLocks());

            result = (AccBusinessResult)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                // On a lock failure, the lock holder reported by the context is copied into the
                // result, so the caller can see who blocks the clear.
                result.ExclusiveLockUser = context.ExclusiveLockUser;
                return result;
            }

            // The clear runs only after every lock is held, and Unlock follows only if the batch
            // call returns.
            DAFactory.Instance.CreateDABudgetClass().BatchClearHsID(hsID);
            context.Unlock();

            return result;
        }

        #endregion

        /// <summary>
        /// 複写
        /// </summary>
        /// <param name="beCondition">複写条件</param>
        [MethodException(ExceptionVerbType.Execute, ErrCode = MethodCode_Copy + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        [OperationLogEntry(OperationLogType.Create, "予算区分[@SourceName]から予算区分[@DestinationName]に複写")]
        public BusinessResult Copy(BEBudgetClassCopyCondition beCondition)
        {
            var result = new BusinessResult(); 

            BCBudgetClassMethodContext context = new BCBudgetClassMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Copy;

            // Replaces any registered constraints with the copy checks: the condition must be
            // present and valid, the caller must hold the locks, and the two budget types must
            // differ.
            result = context.ValidateConstraints_Copy();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            BEBudgetClass source = beCondition.CopySource;
            BEBudgetClass destination = beCondition.CopyDestination;
            
            // Example: if the source uses management mode A and the destination uses B, the
            // destination takes A and gets HsId 0, and Modify then resets the destination's
            // budgets because management changed. If only the tax-account mode differs, Modify
            // still writes the settings, but no reset happens.
            if (source.BudgetManagement != destination.BudgetManagement || source.BudgetTaxAccountMode != destination.BudgetTaxAccountMode)
            {
                destination.BudgetManagement = source.BudgetManagement;
                destination.BudgetTaxAccountMode = source.BudgetTaxAccountMode;
                destination.HsId = 0;

                var modifyResult = this.Modify(destination);
                if (modifyResult.Status == BusinessStatus.Error)
                {
                    // Keeps three characters after ErrCode's five plus three more; for a code like
                    // "BCBUC020900", Substring(8, 3) gives "900". The inner result is attached for
                    // detail.
                    context.SetConstraintError(modifyResult.ErrorCode.Substring(ErrCode.Length + 3, 3), modifyResult.ErrorMessage);
                    result.InnerResult = modifyResult;
                    return result;
                }
            }
            
            // Runs only after the destination's settings match the source, so the copied budgets
            // are written under the same management and tax-account modes.
            BusinessResult copyResult = BCFactory.Instance.CreateBCBudgetInternal().Copy_Internal(source.BudgetType, destination.BudgetType);
            if (copyResult.Status == BusinessStatus.Error)
            {
                // Copy_Internal's error code is cut the same way, at offset 8 for three
                // characters.
                context.SetConstraintError(copyResult.ErrorCode.Substring(ErrCode.Length + 3, 3), copyResult.ErrorMessage);
                result.InnerResult = copyResult;
                return result;
            }

            // Fills the @SourceName and @DestinationName placeholders of the Copy operation-log
            // text.
            BPContext bpCtx = CallContextAccessor.GetBPContext();
            bpCtx.SetOpLogSummary("@SourceName", source.Name);
            bpCtx.SetOpLogSummary("@DestinationName", destination.Name);

            return result;
        }
        #endregion

        #region DbConstraints
        /// <summary>
        /// Names of the table's primary key and of the unique key on budget type.
        /// </summary>
        internal static class DbConstraints
        {
            public const string PK_BudgetClass = "PK_BudgetClass";
            public const string UK_BudgetClass_BudgetType = "UK_BudgetClass_BudgetType";
        }
        #endregion
    }

    /// <summary>
    /// 予算区分
    /// </summary>
    internal class BCBudgetClassMethodContext : BCMasterMethodContext
    {
        #region Constructors
        public BCBudgetClassMethodContext()
        {
        }

        public BCBudgetClassMethodContext(BusinessResult result)
            : base(result)
        {
        }
        #endregion

        #region Abstract members overrides
        public override string MasterName
        {
            get { return "予算区分"; }
        }
        public override string LockName
        {
            // ロック名
            get { return "BudgetClass"; }
        }
        /// <summary>
        /// Looks the record up by ID and keeps the first row returned. It returns false on no match
        /// and then leaves Source unchanged. forUpdate is passed through to the select.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            var condition = new BEBudgetClassCondition();
            condition.Id = id;
            var list = DAFactory.Instance.CreateDABudgetClass().Select(condition, forUpdate);
            if (0 < list.Count)
            {
                this.Source = list[0];
                return true;
            }
            return false;
        }
        #endregion Abstract members overrides

        /// <summary>
        /// Clears the list first, so constraints added earlier to this context are not run again
        /// with the copy checks.
        /// </summary>
        public BusinessResult ValidateConstraints_Copy()
        {
            // 制約リストの初期化
            Constraints.Clear();

            Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The lambda defers Condition.Validate until the check runs, which comes after the
            // null check registered before it.
            Constraints.Add(new ExceptionConstraintCondition(() => Condition.Validate(), MasterName));
            Constraints.Add(new ExceptionConstraintLocked());
            Constraints.Add(new ExceptionConstraintDuplicativeBudgetType());
            return CheckConstraints();
        }

        #region 例外制約
        /// <summary>
        /// 呼出元のロック保持を調べる制約
        /// </summary>
        private class ExceptionConstraintLocked : IBusinessConstraint
        {
            // Check メソッド

            public void Check(BCMethodContext methodContext)
            {
                IBCExclusiveRecord bcExclusive = BCCommonFactory.Instance.CreateBCExclusiveRecord();
                // Both the BudgetClass and the Budget locks must already be held by the caller,
                // since Copy itself takes no lock. An error status from IsCallerLocking is treated
                // like a lock that is not held.
                BEExclusiveRecord beExclusive = new BEExclusiveRecord("BudgetClass", 0);
                BusinessBoolResult boolResult = bcExclusive.IsCallerLocking(beExclusive, true);
                if (boolResult.Status == BusinessStatus.Error || false == boolResult.BusinessValue)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotLocked);
                }

                // The Budget lock is checked second, so a caller holding neither lock gets the
                // error from the BudgetClass check.
                beExclusive = new BEExclusiveRecord("Budget", 0);
                boolResult = bcExclusive.IsCallerLocking(beExclusive, true);
                if (boolResult.Status == BusinessStatus.Error || false == boolResult.BusinessValue)
                {
                    throw new TormetoBCException(ErrorMessageException.GetNotLocked);
                }
            }
        }

        /// <summary>
        /// 重複する予算区分をチェックする
        /// </summary>
        private class ExceptionConstraintDuplicativeBudgetType : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                // Any other condition type, including null, is rejected as an argument error
                // rather than treated as a duplicate.
                var beCondition = methodContext.Condition as BEBudgetClassCopyCondition;
                if (beCondition == null)
                {
                    throw AccExceptionFactory.CreateArgumentException("methodContext");
                }
                // Copying a budget class onto itself is refused; only the budget types are
                // compared, not the IDs.
                if (beCondition.CopySource.BudgetType == beCondition.CopyDestination.BudgetType)
                {
                    throw new TormetoBCException("複写元予算区分と複写先予算区分が重複しています。");
                }
            }
        }
        #endregion
    }
}
