/*
 * Checks and performs updates, searches and Id lookups for the 管理仕訳名称 master. Each public method
 * creates a BCManageClassNameMethodContext that wraps a fresh result and gets either a target, a
 * search condition or an Id. It then registers constraints and calls CheckConstraints, returning
 * at once when the status is Error. After a successful check it calls the DAManageClassName data
 * access, or in Get it reads the entity and exclusive record that the context holds. The class
 * attributes tie Info and ErrCode to exception handling, and the method attributes build each
 * method's error code from ErrCode, a three-digit method code and ExpErrCode.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.DataAccess;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// （会計BC）管理仕訳名称
    /// </summary>
    [
    ExceptionContext(BCManageClassName.Info, BCManageClassName.ErrCode, ServerLayerType.BusinessComponent),
    LoggingContext,
    SessionContext(SessionMode.Required),
    OperationLogContext
    ]
    public class BCManageClassName : ContextBoundObject, IBCManageClassName
    {
        #region 定数

        /// <summary>
        /// Used as the entity name inside constraint messages, and returned as MasterName by
        /// BCManageClassNameMethodContext, so both show the same wording.
        /// </summary>
        internal const string Info = "管理仕訳名称";

        /// <summary>
        /// Prefix of every method code in this class; for example, MethodCode_Modify evaluates to
        /// "BCMCN020".
        /// </summary>
        internal const string ErrCode = "BCMCN";

        /// <summary>
        /// Appended to a method code in the MethodException attributes, so Modify's exception code
        /// is "BCMCN020900".
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Also stored on the context as MethodCode, so the constraint checks can tell which
        /// operation is running.
        /// </summary>
        private const string MethodCode_Modify = ErrCode + "020";
        private const string MethodCode_Find = ErrCode + "050";
        private const string MethodCode_Get = ErrCode + "060";

        #endregion

        #region public メソッド

        /// <summary>
        /// 管理仕訳名称の更新処理を行います。
        /// </summary>
        /// <param name="beManageClassName">更新対象の管理区分名エンティティ</param>
        /// <returns>更新後の情報</returns>
        [
        MethodException(ExceptionVerbType.Modify, ErrCode = MethodCode_Modify + ExpErrCode),
        TransactionSupport(TransactionMode.Required),
        OperationLogEntry(OperationLogType.Modify, "管理仕訳名称を修正")
        ]
        public BusinessEntityResult<BEManageClassName> Modify(BEManageClassName beManageClassName)
        {
            // Passed into the context, which works on it and returns it from CheckConstraints.
            BusinessEntityResult<BEManageClassName> result = new BusinessEntityResult<BEManageClassName>();
            BCManageClassNameMethodContext methodContext = new BCManageClassNameMethodContext(result);
            methodContext.Target = beManageClassName;
            methodContext.MethodCode = MethodCode_Modify;
            // Null and spec checks come before the lock and existence checks in the list.
            methodContext.Constraints.Add(new ExceptionConstraintNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintSpec());
            // Modify always adds the lock constraint, while Get adds it only when forUpdate is
            // true.
            methodContext.Constraints.Add(new ConstraintBeginLock());
            // Modify passes true as the first argument here, where Get passes false; "003" is the
            // constraint code for a missing record.
            methodContext.Constraints.Add(new ConstraintExist(true, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));
            methodContext.Constraints.Add(new ConstraintUpdate("004", ErrorMessageConstraint.GetUpdateMessage1(Info)));

            // The cast expects CheckConstraints to return a result of the same generic type that
            // was given to the context.
            result = (BusinessEntityResult<BEManageClassName>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            int resultCount = 0;
            // The entity that Update returns becomes the result's Target.
            result.Target = DAFactory.Instance.CreateDAManageClassName().Update(beManageClassName, out resultCount);

            // Runs only on the success path, after Update has returned.
            methodContext.Unlock();
            return result;
        }

        /// <summary>
        /// 管理仕訳名称の検索処理を行います。
        /// </summary>
        /// <param name="beCondition">検索条件</param>
        /// <returns>検索結果</returns>
        [
        MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_Find + ExpErrCode),
        TransactionSupport(TransactionMode.NotSupported)
        ]
        public BusinessEntityResult<List<BEManageClassName>> Find(BEManageClassNameCondition beCondition)
        {
            BusinessEntityResult<List<BEManageClassName>> result = new BusinessEntityResult<List<BEManageClassName>>();
            BCManageClassNameMethodContext methodContext = new BCManageClassNameMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;
            // Only the condition's spec is checked, with no lock or existence constraint, because
            // nothing is written.
            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEManageClassName>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // The second argument is the flag that the context's Retrieve passes as forUpdate, so
            // this search reads without it.
            result.Target = DAFactory.Instance.CreateDAManageClassName().Select(beCondition, false);
            return result;
        }

        /// <summary>
        /// Id指定の取得処理を行います。
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="forUpdate">更新オプションフラグ</param>
        /// <returns>取得結果</returns>
        [
        MethodException(ExceptionVerbType.Get, ErrCode = MethodCode_Get + ExpErrCode),
        TransactionSupport(TransactionMode.Required)
        ]
        public BusinessEntityWithLockResult<BEManageClassName> Get(int id, bool forUpdate)
        {
            BusinessEntityWithLockResult<BEManageClassName> result = new BusinessEntityWithLockResult<BEManageClassName>();
            BCManageClassNameMethodContext methodContext = new BCManageClassNameMethodContext(result);
            methodContext.TargetId = id;
            methodContext.MethodCode = MethodCode_Get;
            if (forUpdate)
            {
                // With forUpdate false, no lock constraint is added and Get becomes a plain read.
                methodContext.Constraints.Add(new ConstraintBeginLock());
            }
            methodContext.Constraints.Add(new ConstraintExist(false, "003", ErrorMessageConstraint.GetNotExistMessage1(Info)));

            result = (BusinessEntityWithLockResult<BEManageClassName>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Source is the entity that the context's Retrieve stored; the Error return above
            // covers the case where no record was found.
            result.Target = (BEManageClassName)methodContext.Source;
            // The exclusive record goes back with the entity, so the caller receives the lock
            // information that came from the check.
            result.ExclusiveRecord = methodContext.ExclusiveRecord;
            return result;
        }

        #endregion
    }
}
