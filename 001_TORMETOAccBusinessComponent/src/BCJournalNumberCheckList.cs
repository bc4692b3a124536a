/*
 * Produces the data for a journal number check list report and reports which departments have any
 * data to print. CalculateOutput first syncs the cached department master. It then runs the
 * condition and department checks on a method context and, if they pass, reads the rows through
 * the data access layer using the company's journal number mode. FindOutputCandidate runs a
 * lighter set of checks and loads the company through the context. CreateOutputCandidateList then
 * keeps only the requested departments for which data exists. Each public method reports failure
 * through the returned result's status and error information rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;

using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 伝票番号チェックリストビジネスコンポーネントクラス
    /// </summary>
    [SessionContext(SessionMode.Required)]
    [ExceptionContext(BCJournalNumberCheckList.Name, BCJournalNumberCheckList.Code, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    public class BCJournalNumberCheckList : ContextBoundObject, IBCJournalNumberCheckList
    {
        /// <summary>
        /// Name, Code and ExpErrCode are joined with a method code to form each method's ErrCode,
        /// for example "BCJNC" + "BCJNC080" + "900" for CalculateOutput.
        /// </summary>
        internal const string Name = "伝票番号チェックリスト";
        internal const string Code = "BCJNC";
        internal const string ExpErrCode = "900";

        private const string MethodCode_CalculateOutput = "BCJNC080";
        private const string MethodCode_FindOutputCandidate = "BCJNC450";

        /// <summary>
        /// 伝票番号チェックリスト出力処理
        /// </summary>
        /// <remarks>
        /// 出力に必要な伝票番号チェックリストを計算し返します。
        /// </remarks>
		/// <param name="beCondition">誯E情報</param>
        /// <returns>(成功時)出力情報リスト、(失敗時)処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodExceptionAttribute(ExceptionVerbType.Calculate, ErrCode = Code + MethodCode_CalculateOutput + ExpErrCode)]
        public BusinessEntityResult<List<BEJournalNumberCheckList>> CalculateOutput(BEAccCondition beCondition)
        {
            // ビジネスエンティティ結果作成
            BusinessEntityResult<List<BEJournalNumberCheckList>> beResult = new BusinessEntityResult<List<BEJournalNumberCheckList>>();

            // メソッドコンテキスト
            BCJournalNumberCheckListMethodContext context =
                new BCJournalNumberCheckListMethodContext(beResult);

            //**************************
            // * 同期ローカルマスタキャッシュ
            //**************************
            BCReportLocalMastersSyncCacher locals = new BCReportLocalMastersSyncCacher();
            // Only the department master cache is synced here, since the department is the only
            // reference master this report checks.
            locals.SyncCachers.Add(new BuSyncCacher());
            // On a sync failure the method returns before any constraint runs, with Target left
            // unset.
            if (false == locals.SyncCacheLocalMasters())
            {
                // Substring(8) drops the first eight characters of the inner error code, and it
                // throws if that code is shorter than eight characters.
                beResult.SetErrorInfo(locals.Result.ErrorCode.Substring(8), locals.Result.ErrorMessage);
                beResult.InnerResult = locals.Result;

                return beResult;
            }

            // コンテキストプロパティ設定
            context.Condition = beCondition;
            // MethodCode tells the context which method is running when it reports constraint
            // errors.
            context.MethodCode = MethodCode_CalculateOutput;

            //***********************
            // * 業務制約チェック
            //***********************
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());                 // 条件指定非nullチェック
            // The delegate reads beCondition only when CheckConstraints invokes it, not when it is
            // added to the list.
            context.Constraints.Add(new ExceptionConstraintCondition(delegate()                 // 検索条件チェック
                    {
                        return beCondition.Validate_JournalNumberCheckList(false);
                    }));

            // 存在チェック
            context.Constraints.Add(new ConstraintExsistRefMasterCondition(ConstraintExsistRefMasterCondition.CheckType.Bu, ConstraintExsistRefMasterCondition.ConditionType.Condition));
            // The department is checked twice: once that it exists as the condition names it, and
            // once against the reference master lock.
            context.Constraints.Add(new ConstraintRefMasterLockRefMaster(ConstraintRefMasterLockRefMaster.CheckType.Bu, ConstraintRefMasterLockRefMaster.EntityType.Condition));

            // 部門管理区分の一貫性チェック
            context.Constraints.Add(new ConstraintBuConsistency(ConstraintBuConsistency.CheckBuManageType.None, ConstraintBuConsistency.EntityType.Condition));

            // 制約チェック
            beResult = (BusinessEntityResult<List<BEJournalNumberCheckList>>)(context.CheckConstraints());

            // エラーが有る場合はここで終了
            if (beResult.Status == BusinessStatus.Error)
            {
                // An error result from the constraint checks is returned as is, so its error
                // details come from the context.
                return beResult;
            }

            // データ操作
            beResult.Target = DAFactory.Instance.CreateDAJournalNumberCheckList().Select(beCondition, context.Comp.JournalNumberMode);

            // Target now holds the rows from Select, filtered by the condition and shaped by the
            // journal number mode of the company that the context holds after the checks.
            return beResult;
        }

        /// <summary>
        /// 伝票番号チェックリスト出力対象存在チェック処理
        /// </summary>
        /// <param name="beCondition">誯E情報</param>
        /// <param name="buOutputCondition">部門出力情報</param>
        /// <returns>(成功時)出力候補情報、(失敗時)処理結果情報</returns>
        [TransactionSupport(TransactionMode.Required)]
        [MethodExceptionAttribute(ExceptionVerbType.Find, ErrCode = Code + MethodCode_FindOutputCandidate + ExpErrCode)]
        public BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition)
        {
            BusinessEntityResult<List<BEOutputCandidate>> beResult = new BusinessEntityResult<List<BEOutputCandidate>>();
            BCJournalNumberCheckListMethodContext context = new BCJournalNumberCheckListMethodContext(beResult);

            context.Condition = beCondition;
            context.MethodCode = MethodCode_FindOutputCandidate;

            // 業務制約チェック
            context.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // This method takes a separate department selection, so it needs its own not-null
            // check alongside the one on the condition.
            context.Constraints.Add(new ExceptionConstraintBuOutputConditionNotNull(buOutputCondition));
            context.Constraints.Add(new ExceptionConstraintCondition(delegate()
            {
                return beCondition.Validate_JournalNumberCheckList(false);
            }));
            beResult = (BusinessEntityResult<List<BEOutputCandidate>>)(context.CheckConstraints());

            // エラーが有る場合はここで終了
            if (beResult.Status == BusinessStatus.Error)
            {
                return beResult;
            }

            // The company is loaded explicitly here because its journal number mode is needed to
            // test whether data exists.
            if (false == context.RetrieveComp())
            {
                return beResult;
            }

            // 出力候補作成
            beResult.Target = this.CreateOutputCandidateList(buOutputCondition, beCondition, context.Comp.JournalNumberMode);

            return beResult;
        }

        /// <summary>
        /// 出力候補リスト作成
        /// </summary>
        /// <param name="buOutputCondition">部出力指定</param>
        /// <param name="beCondition">条件内容</param>
        /// <param name="journalNumberMode">誯E番号モード区分</param>
        /// <returns>部門指定リスト</returns>
        private List<BEOutputCandidate> CreateOutputCandidateList(BuOutputCondition buOutputCondition, BEAccCondition beCondition, JournalNumberMode journalNumberMode)
        {
            List<BEOutputCandidate> outputCandidateList = new List<BEOutputCandidate>();

            // The clone gets a new department ID on each pass, so beCondition itself is never
            // changed by the loop.
            var clonedCondition = beCondition.Clone();

            // 部門が指定なしの時
            if (buOutputCondition.BuIdList.Count == 0)
            {
                // An empty selection becomes a single entry with BuId 0, so one existence check
                // still runs. This entry is added to the caller's own list.
                buOutputCondition.BuIdList.Add(new BuCondition { BuId = 0 });
            }

            foreach (BuCondition buCondition in buOutputCondition.BuIdList)
            {
                clonedCondition.BuCondition.BuId = buCondition.BuId;
                // A department with no rows for the condition is left out of the result, not
                // reported as an error.
                if (!DAFactory.Instance.CreateDAJournalNumberCheckList().IsExist(clonedCondition, journalNumberMode))
                {
                    continue;
                }

                BEOutputCandidate outputCandidate = new BEOutputCandidate();
                outputCandidate.Bu = buCondition;

                // The candidate keeps the caller's BuCondition object, so the result lists
                // departments in request order.
                outputCandidateList.Add(outputCandidate);
            }

            return outputCandidateList;
        }
    }
}
