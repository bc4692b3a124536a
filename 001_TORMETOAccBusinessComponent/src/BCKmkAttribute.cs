/*
 * Business component for account item attributes (勘定科目属性). It offers search, lookup by link
 * number, a pattern list, cache rebuilding and internal updates of the 5% and 8% tax class
 * patterns. Each method builds a result and, where constraints or company data are needed, a
 * BCKmkAttributeMethodContext tagged with its method code, then calls DAKmkAttribute from
 * DAFactory. When no pattern is given, search and lookup fall back to the company default pattern.
 * The 5% update runs its constraints first, which can take locks, then updates and writes a sync
 * log, releasing locks on each path it takes.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Master.KmkAttribute;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 勘定科目属性ビジネスクラスの定義
    /// </summary>
    [ExceptionContext("勘定科目属性", "BCKAT", ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.Required)]
    [OperationLogContext]
    public class BCKmkAttribute : System.ContextBoundObject, IBCKmkAttributeInternal, IBCKmkAttribute
    {
        /// <summary>
        /// 勘定科目属性の情報
        /// </summary>
        internal const string Info = "勘定科目属性";

        /// <summary>
        /// Same prefix as the one given to the ExceptionContext attribute on this class.
        /// </summary>
        internal const string ErrCode = "BCKAT";

        /// <summary>
        /// 例外の共通終端コード
        /// </summary>
        internal const string ExpErrCode = "900";

        /// <summary>
        /// 検索処理のメソッドコード
        /// </summary>
        private const string MethodCode_Find = "BCKAT050";

        /// <summary>
        /// 取得処理のメソッドコード
        /// </summary>
        private const string MethodCode_Get = "BCKAT060";

        /// <summary>
        /// 勘定科目属性パターン一覧取得処理のメソッドコード
        /// </summary>
        private const string MethodCode_GetPatternList = "BCKAT306";

        /// <summary>
        /// データを再構築するメソッドコード
        /// </summary>
        private const string MethodCode_SyncCache = "BCKAT120";

        /// <summary>
        /// 金額税抜き5%税区分の勘定科目属性のパターンを更新するメソッドコード
        /// </summary>
        private const string MethodCode_Update5PercentTaxClass = "BCKAT659";

        /// <summary>
        /// 金額税抜き8%税区分の勘定科目属性のパターンを更新するメソッドコード
        /// </summary>
        private const string MethodCode_Update8PercentTaxClass = "BCKAT676";

        #region 勘定科目属性の検索
        /// <summary>
        /// 勘定科目属性を検索します。
        /// </summary>
        /// <param name="beCondition">勘定科目属性の検索条件</param>
        /// <returns>勘定科目属性エンティティｓ</returns>
        /// <exception cref="TormetoBCException">
        ///     <para>検索条件で指定した内容が誤っている場合、スローされます。</para>
        /// </exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCKAT050" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<BEKmkAttribute>> Find(BEKmkAttributeCondition beCondition)
        {
            BusinessEntityResult<List<BEKmkAttribute>> result = new BusinessEntityResult<List<BEKmkAttribute>>();

            BCKmkAttributeMethodContext context = new BCKmkAttributeMethodContext(result);
            context.Condition = beCondition;
            context.MethodCode = MethodCode_Find;

            // The condition-spec constraint runs before any query. If it reports an error, the
            // method returns without touching the database.
            context.Constraints.Add(new ExceptionConstraintConditionSpec());

            // CheckConstraints returns the context's result, which replaces the local variable, so
            // later writes go to that object.
            result = (BusinessEntityResult<List<BEKmkAttribute>>)context.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // A null condition is replaced with an empty one. A non-null caller condition is used
            // as is, so the default pattern set below is written into the caller's object.
            var beCondTmp = beCondition ?? new BEKmkAttributeCondition();
            // 勘定科目属性パターンが未指定の場合
            if (beCondTmp.Pattern == default(int))
            {
                // 会社基本情報取得
                if (!context.RetrieveComp())
                {
                    // RetrieveComp has already recorded the error on this result, and Target stays
                    // unset.
                    return result;
                }
                beCondTmp.Pattern = context.Comp.DefaultKmkAttributePattern;
            }

            result.Target = DAFactory.Instance.CreateDAKmkAttribute().Select(beCondTmp);

            return result;
        }
        #endregion

        #region 勘定科目属性の取得
        /// <summary>
        /// 指定された勘定科目属性リンク番号の勘定科目属性エンティティを返します。
        /// </summary>
        /// <param name="linkNumber">勘定科目属性リンク番号</param>
        /// <param name="pattern">勘定科目属性パターン<br></br>
        /// 未設定の場合は、会社基本情報の [科目属性パターン] を使用します。</param>
        /// <returns>勘定科目属性のBEオブジェクト</returns>
        /// <exception cref="TormetoBCException">
        ///     <para>検索条件で指定した内容が誤っている場合、スローされます。</para>
        /// </exception>
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCKAT060" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<BEKmkAttribute> Get(int linkNumber, int pattern)
        {
            BusinessEntityResult<BEKmkAttribute> result = new BusinessEntityResult<BEKmkAttribute>();

            BCKmkAttributeMethodContext context = new BCKmkAttributeMethodContext(result);
            context.MethodCode = MethodCode_Get;

            BEKmkAttributeCondition cond = new BEKmkAttributeCondition();
            cond.LinkNumber = linkNumber;

            // A pattern of 0 uses the company default from BCComp.GetCache, and any other value is
            // used unchanged.
            if (pattern == default(int))
            {
                // 会社基本情報取得
                BusinessEntityResult<BEComp> comp = BCFactory.Instance.CreateBCComp().GetCache();
                if (comp.Status == BusinessStatus.Error)
                {
                    // The error code from index 8 onward and the company message are recorded, and
                    // the company result is attached as InnerResult.
                    context.SetConstraintError(comp.ErrorCode.Substring(8), comp.ErrorMessage);
                    result.InnerResult = comp;
                    return result;
                }
                cond.Pattern = comp.Target.DefaultKmkAttributePattern;
            }
            else
            {
                cond.Pattern = pattern;
            }

            List<BEKmkAttribute> atts = DAFactory.Instance.CreateDAKmkAttribute().Select(cond);
            // Only the first matching row is returned. When nothing matches, Target is left unset
            // while the status stays as it was.
            if (atts.Count > 0)
            {
                result.Target = atts[0];
            }

            return result;
        }
        #endregion

        #region パターンリストの取得
        /// <summary>
        /// 設定されているすべての勘定科目属性のパターンを返します。
        /// </summary>
        /// <returns>勘定科目属性パターンのリスト。（昇順）</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = "BCKAT306" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        public BusinessEntityResult<List<int>> GetPatternList()
        {
            return new BusinessEntityResult<List<int>>()
            {
                Target = DAFactory.Instance.CreateDAKmkAttribute().SelectPatternList()
            };
        }
        #endregion

        #region キャッシュのデータを再構築
        /// <summary>
        /// キャッシュテーブルのデータを再構築します。
        /// </summary>
        /// <returns>削除したレコード数</returns>
        /// <exception cref="TormetoBCException">
        /// キャッシュテーブルが更新できない場合、スローされます。
        /// </exception>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCKAT120" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            // TransactionMode.NotSupported on this method means the rebuild runs outside a
            // transaction. The value returned is the DA layer's count.
            return new BusinessIntResult()
            {
                BusinessValue = DAFactory.Instance.CreateDAKmkAttribute().SyncCache()
            };
        }
        #endregion

        #region 金額税抜き5%税区分の勘定科目属性を更新

        /// <summary>
        /// 金額税抜き5%税区分の勘定科目属性のパターンを更新します
        /// </summary>
        /// <returns>正常完了した場合はnull<br />
        /// 更新先領域がロックされている場合は<see cref="AccBusinessResult.ExclusiveLockUser"/>に<br />
        /// 最後にロックを行ったUserIDが設定されたAccBusinessResultが返ります。</returns>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCKAT659" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCKmkAttributeInternal.Update5PercentTaxClass_Internal()
        {
            AccBusinessResult result = new AccBusinessResult();
            var context = new BCKmkAttributeMethodContext(result);
            context.MethodCode = MethodCode_Update5PercentTaxClass;
            // 他ユーザーがログオンしていないか
            if (new TORMETO.BaseFramework.DB.LocalDatabase().CacheBehavior == TORMETO.BaseFramework.LocalCacheBehavior.Create)
            {
                context.Constraints.Add(new BCTaxClass.ConstraintOtherUserLogOn());
            }

            context.Constraints.Add(new TORMETO.BaseFramework.BusinessComponent.ConstraintBeginAllLocks());

            try
            {
                // On a constraint error, the lock holder found during the checks is copied into
                // the result so the caller can tell who holds the area.
                result = (AccBusinessResult)context.CheckConstraints();
                if (result.Status == BusinessStatus.Error)
                {
                    result.ExclusiveLockUser = context.ExclusiveLockUser;
                    return result;
                }

                // If the update throws, the context locks are released before the exception is
                // passed on.
                try
                {
                    DAFactory.Instance.CreateDAKmkAttribute().Update5PercentTaxClass();
                }
                catch
                {
                    context.Unlock();
                    throw;
                }
            }
            finally
            {
                // The finally block runs on every exit, including the error return and a thrown
                // update. It releases the data area by CurrentDataArea's name whenever the flag is
                // set.
                if (context.IsCurrentDataAreaLocked)
                {
                    BCCommonFactory.Instance.CreateBCCommonDataArea().Unlock(context.CurrentDataArea.Name);
                }
            }

            // The sync log runs only when the update did not throw; a failed update releases the
            // context locks before rethrowing. The constraint-error return above skips both.
            DAFactory.Instance.CreateDAKmkAttribute().WriteSynclog_AllRecordUpdate();
            // Context locks are released only after the sync log is written.
            context.Unlock();

            return result;
        }
        #endregion

        /// <summary>
        /// The 8% update is delegated to its own method context, built with this method's code.
        /// Execute produces the result returned.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = "BCKAT676" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Required)]
        AccBusinessResult IBCKmkAttributeInternal.Update8PercentTaxClass_Internal() =>
            new Update8PercentTaxClassInternalMethodContext(MethodCode_Update8PercentTaxClass).Execute();

        #region 内部クラス DbConstraints

        /// <summary>
        /// String constants naming the KmkAttribute table's primary-key and foreign-key
        /// constraints.
        /// </summary>
        internal static class DbConstraints
        {
            public const String PK_KmkAttribute = "PK_KmkAttribute";
            public const String FK_KmkAttribute_DrTaxClassId = "FK_KmkAttribute_DrTaxClassId";
            public const String FK_KmkAttribute_CrTaxClassId = "FK_KmkAttribute_CrTaxClassId";
            public const String FK_KmkAttribute_GroupType_Pattern = "FK_KmkAttribute_GroupType_Pattern";
            public const String FK_KmkAttribute_DrCfDirectId = "FK_KmkAttribute_DrCfDirectId";
            public const String FK_KmkAttribute_CrCfDirectId = "FK_KmkAttribute_CrCfDirectId";
            public const String FK_KmkAttribute_DrCfIndirectId = "FK_KmkAttribute_DrCfIndirectId";
            public const String FK_KmkAttribute_CrCfIndirectId = "FK_KmkAttribute_CrCfIndirectId";
            public const String FK_KmkAttribute_PlCfIndirectId = "FK_KmkAttribute_PlCfIndirectId";
            public const String FK_KmkAttribute_DrFinancingId = "FK_KmkAttribute_DrFinancingId";
            public const String FK_KmkAttribute_CrFinancingId = "FK_KmkAttribute_CrFinancingId";
        }
        #endregion
    }
}
