/*
 * Business component for label records. Each public operation builds a BCLabelMethodContext, adds
 * constraint objects in order, and lets CheckConstraints run them. If any check fails, the method
 * returns the error result at once. Only after the checks pass does it use the DALabel object from
 * DAFactory to update, select or insert. Modify and Get can take a lock through
 * ConstraintBeginLock, and Modify calls Unlock after its update. Find may switch the connection to
 * the previous-period database and switches back in a finally block. BatchCreate_Internal runs
 * CreateCore for each item and stops at the first failure.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System;
    using System.Collections.Generic;
    using TORMETO.BaseFramework;
    using TORMETO.BaseFramework.BusinessComponent;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.Acc.BusinessComponent.Constraints;
    using TORMETO.Acc.DataAccess;

    /// <summary>
    /// The attribute arguments feed error reporting: Info names the entity and ErrCode is the
    /// component prefix. Each method's ErrCode joins its eight-character method code with
    /// ExpErrCode, e.g. BCLBL020 + 900 gives BCLBL020900.
    /// </summary>
    [ExceptionContext(BCLabel.Info, BCLabel.ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext]
    public class BCLabel : System.ContextBoundObject, IBCLabel
    {
        internal const string Info = "フセン";
        internal const string ErrCode = "BCLBL";
        internal const string ExpErrCode = "900";

        private const string MethodCode_Modify = "BCLBL020";
        private const string MethodCode_Find = "BCLBL050";
        private const string MethodCode_Get = "BCLBL060";
        
        private const string MethodCode_BatchCreate = "BCLBL601";
        private const string MethodCode_Create = "BCLBL010";

        #region データベース制約違反メッセージコード
        /// <summary>
        /// Grouped under the database constraint violation codes; the value is the name of the
        /// primary key constraint.
        /// </summary>
        internal static class DbConstraints
        {

            public const string PK_Label = "PK_Label";
        }
        #endregion


        /// <summary>
        /// Runs in a new transaction. Constraints run in the order added: null and spec input
        /// checks, the lock, the id existence check, then the update check built with mode "004".
        /// Any error returns before the database is touched.
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Modify, ErrCode = BCLabel.MethodCode_Modify + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.RequiresNew)]
        public BusinessEntityResult<BELabel> Modify(BELabel beLabel)
        {
            // 業務実行制約チェッククラス（コンストラクタで Mode と 存在しない場合のエラーメッセージを設定出来ます）
            ConstraintUpdate constraintUpdate = new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage2(BCLabel.Info, beLabel));

            // 返却情報
            BusinessEntityResult<BELabel> result = new BusinessEntityResult<BELabel>();

            // メソッドコンテキスト
            BCLabelMethodContext methodContext = new BCLabelMethodContext(result);
            methodContext.Target = beLabel;
            methodContext.MethodCode = MethodCode_Modify;

            // メソッド実行時のユーザー入力チェック
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());

            // メソッド実行前のデータチェック
            methodContext.Constraints.Add(new ConstraintBeginLock());
            methodContext.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage(BCLabel.Info, beLabel)));

            #region 以下、FWが実装
            methodContext.Constraints.Add(constraintUpdate);
            result = (BusinessEntityResult<BELabel>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;
            #endregion

            // モディファイ
            int intAffectedRows = 0;
            // Update reports the affected row count through the ref argument, and the entity it
            // returns becomes the result target.
            result.Target = DAFactory.Instance.CreateDALabel().Update(beLabel, ref intAffectedRows);

            // 楽観ロック解除
            methodContext.Unlock();

            return result;
        }

        /// <summary>
        /// Uses Required, so it joins an existing transaction instead of opening a new one like the
        /// other methods here.
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = BCLabel.MethodCode_Find + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.Required)]
        public BusinessEntityResult<List<BELabel>> Find(BELabelCondition beCondition)
        {
            BusinessEntityResult<List<BELabel>> result = new BusinessEntityResult<List<BELabel>>();

            // メソッドコンテキスト
            var methodContext = new BCLabelMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            // メソッド実行時のユーザー入力チェック
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            // 前期データが表示出来るかチェック
            methodContext.Constraints.Add(new ExceptionConstraintPreviousArea());
            // Checks that previous-period data exists for the condition, after the area check and
            // before any database switch.
            methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.Condition));

            #region 以下、FWが実装
            result = (BusinessEntityResult<List<BELabel>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;
            #endregion

            // 表示条件が前期の場合は前期の領域へ接続を切り替える
            BPContext context = CallContextAccessor.GetBPContext();
            // Switches only when a condition is given and asks for the previous area. A null
            // condition, or any other area type, queries the current database.
            bool bChange = (beCondition != null) && (beCondition.AreaType == AreaType.Previous);
            if (bChange)
                context.ChangeDatabase(methodContext.Comp.PreviousAreaName);
            // The finally block restores the original database even when Select throws, so later
            // work on the same context does not run against the previous-period area.
            try
            {
                // 全件取得
                result.Target = DAFactory.Instance.CreateDALabel().Select(beCondition);
            }
            finally
            {
                if (bChange)
                    context.ChangeBackDatabase();
            }


            return result;
        }



        /// <summary>
        /// With forUpdate the lock constraint is added and the lock record comes back in
        /// ExclusiveRecord. Without it, only the existence check runs.
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Get, ErrCode = BCLabel.MethodCode_Get + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.RequiresNew)]
        public BusinessEntityWithLockResult<BELabel> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BELabel> result = new BusinessEntityWithLockResult<BELabel>();

            // メソッドコンテキスト
            BCLabelMethodContext methodContext = new BCLabelMethodContext(result);
            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;

            // メソッド実行前のデータチェック
            if (forUpdate)
            {
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ExceptionConstraintId(ErrorMessageException.GetExistMasterIdMessage(BCLabel.Info, id.ToString())));

            #region 以下、FWが実装
            result = (BusinessEntityWithLockResult<BELabel>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;
            #endregion

            // Source is the row that BCLabelMethodContext.Retrieve stored when the id was found.
            result.Target = (BELabel)methodContext.Source;
            result.ExclusiveRecord = methodContext.ExclusiveRecord;

            return result;
        }

        /// <summary>
        /// Checks only that the list itself is non-null. Each item is then validated and inserted
        /// by CreateCore.
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_BatchCreate + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.RequiresNew)]
        private BusinessEntityResult<List<BELabel>> BatchCreate_Internal(List<BELabel> beLabelList)
        {
            // 返却情報
            BusinessEntityResult<List<BELabel>> result = new BusinessEntityResult<List<BELabel>>();

            // メソッドコンテキスト
            BCLabelMethodContext methodContext = new BCLabelMethodContext(result);

            methodContext.Targets = beLabelList;
            methodContext.MethodCode = MethodCode_BatchCreate;

            // メソッド実行前のデータチェック
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BELabel>());

            BusinessResult check = methodContext.CheckConstraints();
            if (check.Status == BusinessStatus.Error)
                return result;
            
            List<BELabel> lstCreated = new List<BELabel>();

            // List.Exists stops at the first item whose lambda returns true. Items after a failed
            // one are never attempted, and the result is returned without a target.
            if (beLabelList.Exists(
                (target) =>
                {
                    var res = this.CreateCore(target);
                    if (res.Status == BusinessStatus.Error)
                    {
                        // Keeps the child's error code from index 8 onward, e.g. BCLBL010900 gives
                        // 900, and records it with the message on the batch context.
                        methodContext.SetConstraintError(res.ErrorCode.Substring(8), res.ErrorMessage);
                        return true;
                    }
                    else
                    {
                        lstCreated.Add(res.Target);
                    }
                    return false;
                }))
            {
                return result;
            }

            // Reached only when every item was created; lstCreated then holds the inserted
            // entities in input order.
            result.Target = lstCreated;

            return result;
        }

        /// <summary>
        /// Validates non-null and spec, then inserts. Unlike Modify, it takes no lock and does no
        /// id existence check.
        /// </summary>
        [MethodExceptionAttribute(ExceptionVerbType.Create, ErrCode = MethodCode_Create + ExpErrCode)]
        [TransactionSupportAttribute(TransactionMode.RequiresNew)]
        private BusinessEntityResult<BELabel> CreateCore(BELabel beLabel)
        {
            // 返却情報
            BusinessEntityResult<BELabel> result = new BusinessEntityResult<BELabel>();

            // メソッドコンテキスト
            BCMethodContext methodContext = new BCLabelMethodContext(result);
            methodContext.Target = beLabel;
            methodContext.MethodCode = MethodCode_Create;

            // メソッド実行時のユーザー入力チェック
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());

            #region 以下、FWが実装
            result = (BusinessEntityResult<BELabel>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
                return result;
            #endregion

            // 登録
            result.Target = DAFactory.Instance.CreateDALabel().Insert(beLabel);

            return result;
        }
    }
}
