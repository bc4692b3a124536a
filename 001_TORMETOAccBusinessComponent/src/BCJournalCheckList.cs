/*
 * Returns journal check list headers, looked up by a filter condition, by a list of header IDs, by
 * a history ID, or from the previous-year data area. The Find methods share one flow: build a
 * method context around the result, register constraints, run CheckConstraints and return early on
 * Error, load master locks, run the data-access query, then flag each header hit by a period lock.
 * GetHistoryList skips constraints, locks and logging. The order matters: the lock flags read
 * MasterLockList, which only the earlier lock retrieval fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using TORMETO.Acc.BusinessComponent.Constraints;
using TORMETO.Acc.DataAccess;


namespace TORMETO.Acc.BusinessComponent
{
    /// <summary>
    /// 仕訳チェックリスト
    /// </summary>
    [ExceptionContext(Name, Code, ServerLayerType.BusinessComponent)]
    [LoggingContext()]
    [SessionContext(SessionMode.Required)]
    public class BCJournalCheckList : ContextBoundObject, IBCJournalCheckList
    {
        /// <summary>
        /// Name and Code feed the ExceptionContext attribute on the class.
        /// </summary>
        internal const string Name = "仕訳チェックリスト";
        internal const string Code = "BCJCL";
        /// <summary>
        /// Appended to each method code to form that method's ErrCode; for example, "BCJCL302" +
        /// "900" gives "BCJCL302900" for FindList.
        /// </summary>
        internal const string ExpErrCode = "900";

        // メソッドコード
        private const string MethodCode_FindList = "BCJCL302";
        private const string MethodCode_GetHistoryList = "BCJCL303";
        private const string MethodCode_FindReverseList = "BCJCL319";
        private const string MethodCode_FindPreviousList = "BCJCL320";

        #region IBCJournalCheckList メンバー

        /// <summary>
        /// チェックリスト取得
        /// </summary>
        /// <param name="type">チェックリスト区分(通常・消込)</param>
        /// <param name="beCondition">抽出条件</param>
        /// <returns>検索結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEJournalCheckListHeader>> FindList(CheckListType type, BEAccCondition beCondition)
        {
            AccLog.Start(Name, "BCJournalCheckList", "FindList", "開始");
            BusinessEntityResult<List<BEJournalCheckListHeader>> result = new BusinessEntityResult<List<BEJournalCheckListHeader>>();

            // ビジネスコンポーネントの基本情報の設定
            // メソッドコンテキストの設定
            BCJournalCheckListMethodContext methodContext = new BCJournalCheckListMethodContext(result);

            // 抽出条件の設定
            methodContext.Condition = beCondition;

            // メソッドコードの設定
            methodContext.MethodCode = MethodCode_FindList;

            // 制約条件の設定
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            // The validation is wrapped in a lambda, so it runs when CheckConstraints evaluates
            // the constraint list, not when it is registered.
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => { return beCondition.Validate_JournalCheckList(false); }));

            // CheckConstraints returns a result object that replaces the one built above; Target
            // is later set on that returned object.
            AccLog.Lap("制約チェック");
            // 制約チェック後、エラーになった場合は終了処理を行わせるため
            // 戻り値は保持しておく。
            result = (BusinessEntityResult<List<BEJournalCheckListHeader>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 勘定科目日付型
            beCondition.AdjastFromTo();

            // AdjastFromTo, above, runs only after validation succeeds, so a rejected condition
            // goes back to the caller unchanged.
            AccLog.Lap("マスターロック");
            //マスタロック処理(amount:金額/period:期間)
            if (!methodContext.RetrieveMasterLockList(MasterLockItemType.All))
            {
                // On lock failure the result is returned without this method assigning Target.
                return result;
            }

            // The query gets the journal number mode from the company data held in the method
            // context.
            AccLog.Lap("DA開始");
            // DA実行
            result.Target = DAFactory.Instance.CreateDAJournalCheckList().SelectCheckList(type, beCondition, methodContext.Comp.JournalNumberMode);
            AccLog.Lap("DA終了");

            //マスタロックを絞り込み
            List<BEMasterLock> masterLockList = methodContext.MasterLockList.FindAll(target => target.LockType == MasterLockType.Period);
            AccLog.Lap("1");
            //借方補助ロック、貸方補助ロックを格納
            result.Target.ForEach(header =>
            {
                // && binds tighter than ||, so a period lock matches when either its account is 0
                // and its BuId equals the header's AllocationBuId, or its BuId is 0 and its KmkId
                // equals AllocationKmkId. For example, a lock with KmkId 0 and BuId 5 flags every
                // header with AllocationBuId 5, whatever its account. With no period locks, every
                // header gets false.
                header.AllocationLock = masterLockList.Exists(target => target.LockKmkId == 0 && target.LockBuId == header.AllocationBuId
                                                  || target.LockBuId == 0 && target.LockKmkId == header.AllocationKmkId);
            });
            AccLog.Lap("2");

            // End is logged only on this success path; the early returns above skip it.
            AccLog.End("BCJournalCheckList", "FindList", "終了");
            return result;
        }

        /// <summary>
        /// チェックリスト取得
        /// </summary>
        /// <param name="id">見出ID</param>
        /// <returns>検索結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_GetHistoryList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEJournalCheckListHeader>> GetHistoryList(int id)
        {
            // History lookup has no constraints, lock retrieval or logging: the id goes straight
            // to the data access layer, and the status stays at whatever the new result holds by
            // default.
            return new BusinessEntityResult<List<BEJournalCheckListHeader>>()
            {
                Target = TORMETO.Acc.DataAccess.DAFactory.Instance.CreateDAJournalCheckList().SelectHistoryList(id)
            };
        }

        /// <summary>
        /// チェックリスト(反転)取得
        /// </summary>
        /// <param name="headerIdList">見出ID配列</param>
        /// <returns>検索結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindReverseList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEJournalCheckListHeader>> FindReverseList(List<int> headerIdList)
        {
            // Same flow as FindList, but keyed by header IDs. No Condition is set, so there is no
            // condition validation or date adjustment.
            AccLog.Start(Name, "BCJournalCheckList", "FindReverseList", "開始");
            BusinessEntityResult<List<BEJournalCheckListHeader>> result = new BusinessEntityResult<List<BEJournalCheckListHeader>>();

            // ビジネスコンポーネントの基本情報の設定
            // メソッドコンテキストの設定
            BCJournalCheckListMethodContext methodContext = new BCJournalCheckListMethodContext(result);

            // メソッドコードの設定
            methodContext.MethodCode = MethodCode_FindReverseList;

            // 制約条件の設定
            methodContext.Constraints.Add(new ExceptionConstraintHeaderIdListNotNull());

            // （メソッドコンテキスト）見出ID配列の設定
            methodContext.HeaderIdList = headerIdList;

            // HeaderIdList must be set before this point, because
            // ExceptionConstraintHeaderIdListNotNull reads it from the context during
            // CheckConstraints.
            AccLog.Lap("制約チェック");
            // 制約チェック後、エラーになった場合は終了処理を行わせるため
            // 戻り値は保持しておく。
            result = (BusinessEntityResult<List<BEJournalCheckListHeader>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            AccLog.Lap("マスターロック");
            //マスタロック処理(amount:金額/period:期間)
            if (!methodContext.RetrieveMasterLockList(MasterLockItemType.All))
            {
                return result;
            }

            // The reverse query takes only the header IDs, with no journal number mode.
            AccLog.Lap("DA開始");
            // DA実行
            result.Target = DAFactory.Instance.CreateDAJournalCheckList().SelectReverseCheckList(headerIdList);
            AccLog.Lap("DA終了");

            //マスタロックを絞り込み
            List<BEMasterLock> masterLockList = methodContext.MasterLockList.FindAll(target => target.LockType == MasterLockType.Period);
            AccLog.Lap("1");
            //借方補助ロック、貸方補助ロックを格納
            result.Target.ForEach(header =>
            {
                // Same lock-flag rule as in FindList: a lock with account 0 matches on the
                // allocation BuId, and a lock with BuId 0 matches on the allocation account.
                header.AllocationLock = masterLockList.Exists(target => target.LockKmkId == 0 && target.LockBuId == header.AllocationBuId
                                                  || target.LockBuId == 0 && target.LockKmkId == header.AllocationKmkId);
            });
            AccLog.Lap("2");

            AccLog.End("BCJournalCheckList", "FindReverseList", "終了");
            return result;
        }

        /// <summary>
        /// 前年度チェックリスト取得
        /// </summary>
        /// <param name="beCondition">抽出条件</param>
        /// <returns>検索結果</returns>
        [MethodException(ExceptionVerbType.Find, ErrCode = MethodCode_FindPreviousList + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessEntityResult<List<BEJournalCheckListHeader>> FindPreviousList(BEAccCondition beCondition)
        {
            // These assignments overwrite fields of the caller's condition object with its
            // previous-year user and module values, so the caller sees the change after the call.
            beCondition.ApproveUser = beCondition.PreviousApproveUser;
            beCondition.InputUser = beCondition.PreviousInputUser;
            beCondition.InputModule = beCondition.PreviousInputModule;
            beCondition.OtherCondition.IsDelLine = false;   //欠番除外なし

            // ビジネスコンポーネントの基本情報の設定
            // リソース関連の設定
            // （コンテキスト）メソッドコードの設定
            BusinessEntityResult<List<BEJournalCheckListHeader>> result = new BusinessEntityResult<List<BEJournalCheckListHeader>>();
            // The context carries both the result and the condition, because the previous-area
            // constraints and SelectPreviousCheckList work from the context, not from parameters.
            BCJournalCheckListMethodContext methodContext = new BCJournalCheckListMethodContext(result);
            methodContext.MethodCode = MethodCode_FindPreviousList;
            methodContext.Condition = beCondition;

            // 制約条件の設定
            methodContext.Constraints.Add(new ExceptionConstraintConditionNotNull());
            methodContext.Constraints.Add(new ExceptionConstraintCondition(() => { return beCondition.Validate_JournalCheckList(false); }));
            // Beyond the two condition checks shared with FindList, the constraints added from
            // here on check the previous data area's existence, status, version, chain ID, company
            // term and user.
            methodContext.Constraints.Add(new ConstraintExistPreviousDataArea(ConstraintExistPreviousDataArea.CheckType.None));
            methodContext.Constraints.Add(new ConstraintPastDataAreaStatus());
            ConstraintPastDataAreaVersion constPastAreaVer = new ConstraintPastDataAreaVersion();
            methodContext.Constraints.Add(constPastAreaVer);
            methodContext.Constraints.Add(new ConstraintDifferenceChainId());
            methodContext.Constraints.Add(new ConstraintChainPreviousCompTerm());
            methodContext.Constraints.Add(new ConstraintPreviousAreaUser());

            // 制約チェック後、エラーになった場合は終了処理を行わせるため
            // 戻り値は保持しておく。
            result = (BusinessEntityResult<List<BEJournalCheckListHeader>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // 勘定科目日付型
            beCondition.AdjastFromTo();

            //ロック取得
            if (!methodContext.GetPreviousAreaMasterLock(MasterLockItemType.All))
            {
                // Locks come from the previous data area through GetPreviousAreaMasterLock, not
                // RetrieveMasterLockList; on failure the result returns without this method
                // assigning Target.
                return result;
            }

            // DA実行
            result.Target = methodContext.SelectPreviousCheckList();

            //マスタロックを絞り込み
            List<BEMasterLock> masterLockList = methodContext.MasterLockList.FindAll(target => target.LockType == MasterLockType.Period);
            // Unlike the other Find methods, AllocationLock is left as the query returned it when
            // there are no period locks, instead of being set to false.
            if (masterLockList.Count > 0)
            {
                //借方補助ロック、貸方補助ロックを格納
                result.Target.ForEach(header =>
                {
                    header.AllocationLock = masterLockList.Exists(target => target.LockKmkId == 0 && target.LockBuId == header.AllocationBuId
                                                      || target.LockBuId == 0 && target.LockKmkId == header.AllocationKmkId);
                });
            }

            // This method writes no AccLog entries on any path.
            return result;
        }

        #endregion
        //-----------------------------------------------------------------------
        #region 制約

        private sealed class ExceptionConstraintHeaderIdListNotNull : IBusinessConstraint
        {
            /// <summary>
            /// Message thrown when the header ID list in the context is null.
            /// </summary>
            private const string ErrorMessage = "指定した条件指示に 'null' が指定されています。";

            #region IBusinessConstraint メンバー
            /// <summary>
            /// Registered only by FindReverseList, whose context is a
            /// BCJournalCheckListMethodContext. A null list throws TormetoBCException with Warning
            /// severity, while an empty list passes.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                BCJournalCheckListMethodContext mc = methodContext as BCJournalCheckListMethodContext;
                if (mc.HeaderIdList == null)
                {
                    throw new TormetoBCException(ErrorMessage, System.Diagnostics.EventLogEntryType.Warning);
                }
            }
            #endregion
        }

        #endregion
    }
}
