/*
 * Validates a full set of twelve month ranges and rewrites them, and also searches them and
 * refreshes their cache. Modify_Internal builds a BCMonthRangeMethodContext and attaches the
 * nested IBusinessConstraint classes in order. It runs them through CheckConstraints and stops
 * with the error result if any fail. Otherwise it deletes every stored row, renumbers and
 * normalizes each entity, and batch inserts the list. Most constraints cast the context back to
 * BCMonthRangeMethodContext, read Targets, and walk the entries by OrderNumber 1..n rather than by
 * list position. Find and SyncCache pass through to the same data access object created by
 * DAFactory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TORMETO.Acc.DataAccess;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;

namespace TORMETO.Acc.BusinessComponent
{
    [ExceptionContext(Info, ErrCode, ServerLayerType.BusinessComponent)]
    [LoggingContext]
    [SessionContext(SessionMode.None)]
    [OperationLogContext]
    public class BCMonthRange : ContextBoundObject, IBCMonthRangeInternal, IBCMonthRange
    {
        /// <summary>
        /// Info and ErrCode feed the class-level ExceptionContext attribute. ErrCode is also joined
        /// with a method number and ExpErrCode to build each method's error code, e.g. "BCMRA" +
        /// "020" + "900" gives "BCMRA020900".
        /// </summary>
        internal const string Info = "月度範囲";
        internal const string ErrCode = "BCMRA";
        internal const string ExpErrCode = "900";

        /// <summary>
        /// Each method code shares its three-digit number with the matching MethodException error
        /// code; Modify_Internal and Find store theirs in the context's MethodCode.
        /// </summary>
        private const string MethodCode_Modify = "BCMRA020";
        private const string MethodCode_Find = "BCMRA050";
        private const string MethodCode_SyncCache = "BCMRA120";

        #region BC内のコンテキストチェック管理

        /// <summary>
        /// This is an explicit interface implementation, so it is reachable only through
        /// IBCMonthRangeInternal. startDate and endDate are the period bounds that the first active
        /// FromDate and the last active ToDate must match exactly.
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "020" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        BusinessEntityResult<List<BEMonthRange>> IBCMonthRangeInternal.Modify_Internal(List<BEMonthRange> beMonthRanges, IntDate startDate, IntDate endDate)
        {
            var result = new BusinessEntityResult<List<BEMonthRange>>();

            var methodContext = new BCMonthRangeMethodContext(result)
            {
                Targets = beMonthRanges,
                MethodCode = MethodCode_Modify
            };

            // These are added ahead of the order-based checks because those checks dereference the
            // entry found for each OrderNumber without testing it for null.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionNotNull<BEMonthRange>());
            methodContext.Constraints.Add(new ExceptionConstraintCollectionSpec<BEMonthRange>());

            // The count check (exactly 12) and the unique OrderNumber check come before the walks
            // that look up OrderNumber 1..12. Those walks expect each lookup to find an entry.
            methodContext.Constraints.Add(new ExceptionConstraintCollectionCount());
            methodContext.Constraints.Add(new ExceptionConstraintOrderNumber());
            methodContext.Constraints.Add(new ExceptionConstraintDateChain());
            methodContext.Constraints.Add(new ExceptionConstraintMonth());
            methodContext.Constraints.Add(new ExceptionConstraintQuarterMode());
            methodContext.Constraints.Add(new ExceptionConstraintMonthRange());
            methodContext.Constraints.Add(new ExceptionConstraintMonthRangeThreeMonths());
            methodContext.Constraints.Add(new ExceptionConstraintMonthRangeDate(startDate, endDate));

            // The cast is needed because CheckConstraints returns the base result type. A failed
            // constraint is reported through Status Error rather than as a thrown exception.
            result = (BusinessEntityResult<List<BEMonthRange>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            // Delete takes no condition, so every stored month range is removed and the list below
            // becomes the whole stored set.
            var da = DAFactory.Instance.CreateDAMonthRange();
            da.Delete();

            var autoInput = new List<BEMonthRange>();

            // Id is reassigned from list position (i + 1), not from OrderNumber, so any Id the
            // caller supplied is discarded.
            for (int i = 0; i < beMonthRanges.Count; i++)
            {
                var entity = beMonthRanges[i];
                entity.Id = i + 1;
                // Inactive entries are stored with empty dates and no quarter or half, whatever
                // the caller sent.
                if (entity.State == false)
                {
                    entity.FromDate = IntDate.Empty;
                    entity.ToDate = IntDate.Empty;
                    entity.QuarterMode = QuarterMode.None;
                    entity.HalfMode = HalfMode.None;
                }
                else
                {
                    // HalfMode is derived, not taken from input: quarters First and Second map to
                    // FirstHalf, Third and Fourth map to SecondHalf. An active entry with
                    // QuarterMode None would keep its HalfMode, but ExceptionConstraintQuarterMode
                    // rejects that case.
                    if (entity.QuarterMode == QuarterMode.First || entity.QuarterMode == QuarterMode.Second)
                    {
                        entity.HalfMode = HalfMode.FirstHalf;
                    }
                    else if (entity.QuarterMode == QuarterMode.Third || entity.QuarterMode == QuarterMode.Fourth)
                    {
                        entity.HalfMode = HalfMode.SecondHalf;
                    }
                }

                // This rejects a second entry with the same Month, e.g. two entries for month 4,
                // by throwing while the loop is running.
                if (autoInput.Exists(target => target.Month == entity.Month))
                {
                    throw new TormetoBCException(string.Format("月度範囲 '{0}'月度 は既に登録されています。", entity.Month), EventLogEntryType.Warning);
                }
                autoInput.Add(entity);
            }

            // DA用コレクションに格納して返す
            result.Target = da.BatchInsert(autoInput);

            methodContext.Unlock();

            return result;
        }

        #region 登録チェック

        /// <summary>
        /// 月度範囲の登録時は月度を 12 件指定してください。
        /// </summary>
        private class ExceptionConstraintCollectionCount : IBusinessConstraint
        {
            /// <summary>
            /// The check is skipped silently when the context is not a BCMonthRangeMethodContext.
            /// Otherwise any count other than exactly 12 throws.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                if (context == null)
                {
                    return;
                }

                if (context.Targets.Count != 12)
                {
                    var message = "登録時は月度範囲を12件指定してください。";
                    throw new TormetoBCException(message, EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 月度範囲の並び順は重複することはできません。
        /// </summary>
        private class ExceptionConstraintOrderNumber : IBusinessConstraint
        {
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                if (context == null)
                {
                    return;
                }

                // 並び順が重複していないか

                var list = context.Targets;
                // Every pair is compared once. For example, order numbers 1, 2, 2 throw with '2'
                // in the message.
                for (int i = 0; i < list.Count; i++)
                {
                    int sortNumber = list[i].OrderNumber;
                    for (int j = i + 1; j < list.Count; j++)
                    {
                        if (sortNumber == list[j].OrderNumber)
                        {
                            throw new TormetoBCException(string.Format("月度範囲の並び順 '{0}' は重複しています。", sortNumber), EventLogEntryType.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 月度範囲の連続性をチェックする。
        /// </summary>
        private class ExceptionConstraintDateChain : IBusinessConstraint
        {

            /// <summary>
            /// Requires the active entries, taken in OrderNumber order, to form one unbroken block.
            /// Inactive entries before the block are skipped, and the first inactive entry after it
            /// marks the end. An active entry after that end throws. Inside the block, each
            /// FromDate must be the day after the previous ToDate, and no entry may end before it
            /// starts. For example, 4/1–4/30 followed by 5/1–5/31 passes, but a next FromDate of
            /// 5/2 throws.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                if (context == null)
                {
                    return;
                }

                var list = context.Targets;
                bool existsStart = false;
                bool existsEnd = false;
                IntDate lastEndDate = IntDate.Empty;
                for (int i = 0; i < list.Count; i++)
                {
                    int sortNumber = i + 1;
                    // The loop index only supplies the OrderNumber (i + 1) to look for, so list
                    // order itself does not matter.
                    var entity = list.Find(target => (target.OrderNumber == sortNumber));

                    if (entity.State == true && existsStart == false)
                    {
                        existsStart = true;
                    }
                    else if (entity.State == false && existsStart == true && existsEnd == false)
                    {
                        existsEnd = true;
                        continue;
                    }
                    else if (entity.State == true && existsEnd == true)
                    {
                        throw new TormetoBCException("月度範囲の終了日と次の月度範囲の開始日が連続していません。", EventLogEntryType.Warning);
                    }
                    else if (entity.State == false && existsStart == false)
                    {
                        continue;
                    }
                    else if (entity.State == true && existsEnd == false)
                    {
                        // 開始日として処理を継続
                    }
                    else
                    {
                        // This branch is reached only for an inactive entry after the block has
                        // already ended, so it is skipped.
                        continue;
                    }

                    // An empty lastEndDate means this is the first active entry, so its FromDate
                    // is accepted without a predecessor. Only FromDate <= ToDate is checked for
                    // it.
                    if (lastEndDate == IntDate.Empty || lastEndDate.AddDays(1) == entity.FromDate)
                    {
                        if (entity.FromDate <= entity.ToDate)
                        {
                            lastEndDate = entity.ToDate;
                            continue;
                        }
                    }

                    throw new TormetoBCException("月度範囲の終了日と次の月度範囲の開始日が連続していません。", EventLogEntryType.Warning);

                }
            }
        }

        /// <summary>
        /// 月度組合せのチェック
        /// </summary>
        private class ExceptionConstraintMonth : IBusinessConstraint
        {
            /// <summary>
            /// 渡された月度の次の月度を返す。
            /// </summary>
            /// <param name="month">基準となる月度</param>
            /// <returns>次の月度</returns>
            private static int GetNextMonth(int month)
            {
                // Months outside 1..12 throw ArgumentException. December wraps to 1, so 12 → 1 and
                // 3 → 4.
                if (month < 1 || 12 < month)
                {
                    throw new ArgumentException("渡された月度が範囲外です。");
                }

                if (month == 12)
                {
                    return 1;
                }

                return month + 1;
            }

            /// <summary>
            /// Every entry, active or not, must have a Month that follows the previous one in
            /// OrderNumber order. The first entry may be any month, so 4, 5, …, 12, 1, 2, 3 passes.
            /// The i == 0 test short-circuits first, so GetNextMonth is never called with the
            /// initial lastMonth of 0, which would throw.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                if(context == null)
                {
                    return;
                }

                var list = context.Targets;

                int lastMonth = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    int sortNumber = i + 1;

                    var entity = list.Find(target=>(target.OrderNumber == sortNumber));

                    if (i == 0 || entity.Month == GetNextMonth(lastMonth))
                    {
                        lastMonth = entity.Month;
                        continue;
                    }

                    throw new TormetoBCException("月度範囲の月度が連続していません。", EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// 四半期設定のチェック
        /// </summary>
        private class ExceptionConstraintQuarterMode : IBusinessConstraint
        {
            private const string ErrorMessage = "月度範囲の四半期が連続していません。";
            /// <summary>
            /// 渡された四半期の次の四半期を返す。
            /// </summary>
            /// <param name="mode">基準となる四半期</param>
            /// <returns>次の四半期</returns>
            private static QuarterMode GetNextMode(QuarterMode mode)
            {
                // Fourth and None both map to None, so neither has a successor here.
                switch (mode)
                {
                    case QuarterMode.First:
                        return QuarterMode.Second;
                    case QuarterMode.Second:
                        return QuarterMode.Third;
                    case QuarterMode.Third:
                        return QuarterMode.Fourth;
                    default:
                        break;
                }
                return QuarterMode.None;
            }

            /// <summary>
            /// Consecutive active entries may stay in the same quarter or move up by one. For
            /// example, First, First, First, Second passes, but First → Third fails. After Fourth,
            /// only Fourth is allowed, because GetNextMode(Fourth) is None.
            /// </summary>
            private static bool CheckNextMode(QuarterMode last, QuarterMode next)
            {
                if (last == QuarterMode.Fourth)
                {
                    return last == next;
                }

                if (last == next || GetNextMode(last) == next)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Only active entries are compared, and any active entry with QuarterMode None throws.
            /// The first active entry may start in any quarter. Inactive entries are skipped
            /// without resetting lastMode.
            /// </summary>
            public void Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                if (context == null)
                {
                    return;
                }

                var list = context.Targets;

                bool existsLastMode = false;
                QuarterMode lastMode = QuarterMode.None;
                for (int i = 0; i < list.Count; i++)
                {
                    int sortNumber = i + 1;

                    var entity = list.Find(target => (target.OrderNumber == sortNumber));

                    if (entity.State)
                    {
                        if (entity.QuarterMode == QuarterMode.None)
                        {
                            throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                        }

                        if (existsLastMode == false)
                        {
                            existsLastMode = true;
                            lastMode = entity.QuarterMode;
                        }
                        else if (CheckNextMode(lastMode, entity.QuarterMode))
                        {
                            lastMode = entity.QuarterMode;
                        }
                        else
                        {
                            throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 月度範囲内に入力されている有効な月度範囲が月度範囲の日付と一致するかチェックを行います。
        /// </summary>
        private sealed class ExceptionConstraintMonthRangeDate : IBusinessConstraint
        {
            /// <summary>エラーメッセージ</summary>
            private static readonly string ErrorMessage =
                BaseFramework.Menu.Organization.ReplaceCompanyText("月度範囲の最初の開始日・最後の終了日が会社基本情報の期首日・期末日と一致していません。");

            /// <summary>
            /// The bounds come from Modify_Internal's startDate and endDate arguments.
            /// </summary>
            public ExceptionConstraintMonthRangeDate(IntDate startDate, IntDate endDate)
            {
                this.StartDate = startDate;
                this.EndDate = endDate;
            }

            private IntDate StartDate { get; set; }
            private IntDate EndDate { get; set; }

            /// <summary>
            /// The earliest FromDate among active entries must equal StartDate, and the latest
            /// ToDate must equal EndDate. With no active entries, startBE stays null and the check
            /// returns without error.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                var stateList = context.Targets.FindAll(target => target.State);

                BEMonthRange startBE = null;
                foreach (var entity in stateList)
                {
                    if (startBE == null || entity.FromDate < startBE.FromDate)
                    {
                        startBE = entity;
                    }
                }
                if (startBE == null) return;

                if (startBE.FromDate != this.StartDate)
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }

                BEMonthRange endBE = null;
                foreach (var entity in stateList)
                {
                    if (endBE == null || entity.ToDate > endBE.ToDate)
                    {
                        endBE = entity;
                    }
                }
                if (endBE == null) return;

                if (endBE.ToDate != this.EndDate)
                {
                    throw new TormetoBCException(ErrorMessage, EventLogEntryType.Warning);
                }

            }
        }

        /// <summary>
        /// 月度範囲内に入力されている有効な月度範囲の日付が月度と一致するかチェックを行います。
        /// </summary>
        private sealed class ExceptionConstraintMonthRange : IBusinessConstraint
        {
            private const string ErrorMessageFirstLine = "{0}月度の内容に誤りがあります。";
            private const string ErrorMessageSecondLine = "開始日の月または終了日の月を月度に指定してください。";

            /// <summary>
            /// An active entry's Month must equal the month of its FromDate or its ToDate. For
            /// example, Month 4 covering 3/21–4/20 passes, but Month 5 over the same dates throws.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                var stateList = context.Targets.FindAll(target => target.State);

                foreach (var entity in stateList)
                {
                    if (entity.Month != entity.FromDate.Month
                        && entity.Month != entity.ToDate.Month)
                    {
                        throw new TormetoBCException(string.Format(ErrorMessageFirstLine + Environment.NewLine + ErrorMessageSecondLine, entity.Month), EventLogEntryType.Warning);
                    }
                }
            }
        }

        /// <summary>
        /// 月度範囲内に入力されている有効な月度範囲の開始日と終了日の月が3月以上またがっていないかのチェックを行います。
        /// </summary>
        private sealed class ExceptionConstraintMonthRangeThreeMonths : IBusinessConstraint
        {
            private const string ErrorMessageFirstLine = "{0}月度の内容に誤りがあります。";
            private const string ErrorMessageSecondLine = "開始日の月と終了日の月が3か月以上にまたがることはできません。";

            /// <summary>
            /// The FromDate is moved two months forward and then to day 1, and ToDate must fall
            /// before that day. For example, FromDate 3/21 becomes 5/21 and then 5/1, so ToDate
            /// 4/30 passes but 5/1 throws. A range can therefore touch at most two calendar months.
            /// </summary>
            void IBusinessConstraint.Check(BCMethodContext methodContext)
            {
                var context = methodContext as BCMonthRangeMethodContext;
                var stateList = context.Targets.FindAll(target => target.State);

                foreach (var entity in stateList)
                {
                    var date = entity.FromDate.AddMonths(2);
                    date = new IntDate(new DateTime(date.Year, date.Month, 1));
                    if (entity.ToDate >= date)
                    {
                        throw new TormetoBCException(string.Format(ErrorMessageFirstLine + Environment.NewLine + ErrorMessageSecondLine, entity.Month), EventLogEntryType.Warning);
                    }
                }
            }
        }

        #endregion
        #region 検索系チェック

        /// <summary>
        /// 月度範囲を検索する
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "050" + ExpErrCode)]
        [TransactionSupport(TransactionMode.Supported)]
        public BusinessEntityResult<List<BEMonthRange>> Find(BEMonthRangeCondition beCondition)
        {
            // Find validates only the condition. It sets Condition rather than Targets on the
            // context, then returns whatever Select yields for that condition.
            var result = new BusinessEntityResult<List<BEMonthRange>>();

            var methodContext = new BCMonthRangeMethodContext(result);
            methodContext.Condition = beCondition;
            methodContext.MethodCode = MethodCode_Find;

            methodContext.Constraints.Add(new ExceptionConstraintConditionSpec());

            result = (BusinessEntityResult<List<BEMonthRange>>)methodContext.CheckConstraints();
            if (result.Status == BusinessStatus.Error)
            {
                return result;
            }

            var da = DAFactory.Instance.CreateDAMonthRange();
            result.Target = da.Select(beCondition);

            return result;
        }

        #endregion
        #endregion

        #region キャッシュ

        /// <summary>
        /// キャッシュを更新する
        /// </summary>
        [MethodException(ExceptionVerbType.Other, ErrCode = ErrCode + "120" + ExpErrCode)]
        [TransactionSupport(TransactionMode.NotSupported)]
        public BusinessIntResult SyncCache()
        {
            // The Lap calls bracket the data access call. The int returned by the data access
            // SyncCache becomes BusinessValue unchanged.
            AccLog.Lap("BCMonthRange.SyncCache 1");

            var result = new BusinessIntResult();
            result.BusinessValue = DAFactory.Instance.CreateDAMonthRange().SyncCache();

            AccLog.Lap("BCMonthRange.SyncCache 2");
            return result;
        }

        #endregion

        /// <summary>
        /// 月度範囲 テーブルで使用される、制約を格納する定数クラス
        /// </summary>
        internal static class DbConstraints
        {
            /// <summary>
            /// These are the constraint names of the month range table: its primary key and a
            /// unique key named after Month.
            /// </summary>
            public const string PK_MonthRange = "PK_MonthRange";
            public const string UK_MonthRange_Month = "UK_MonthRange_Month";
        }
    }

    /// <summary>
    /// 月度範囲のメソッドコンテキスト
    /// </summary>
    internal class BCMonthRangeMethodContext : BCMasterMethodContext, ICollectionMethodContext<BEMonthRange>
    {
        /// <summary>
        /// 月度範囲のメソッドコンテキスト
        /// </summary>
        public BCMonthRangeMethodContext()
        {
        }

        /// <summary>
        /// 月度範囲のメソッドコンテキスト
        /// </summary>
        /// <param name="result">実行結果クラス</param>
        public BCMonthRangeMethodContext(BusinessResult result) 
            : base(result) 
        { 
        }

        /// <summary>
        /// MasterName and LockName return fixed strings that the BCMasterMethodContext base class
        /// reads through these overrides.
        /// </summary>
        public override string MasterName
        {
            get { return "月度範囲"; }
        }

        public override string LockName
        {
            get { return "MonthRange"; }
        }

        /// <summary>
        /// Selects by Id, passing forUpdate through to the data access. If a row is found, the
        /// first row becomes Source and the method returns true; otherwise it returns false and
        /// leaves Source unchanged.
        /// </summary>
        public override bool Retrieve(int id, bool forUpdate)
        {
            var da = DAFactory.Instance.CreateDAMonthRange();
            var searchCondition = new BEMonthRangeCondition();
            searchCondition.Id = id;
            var beList = da.Select(searchCondition, forUpdate);

            if (0 < beList.Count)
            {
                this.Source = beList[0];
                return true;
            }

            return false;
        }

        /// <summary>
        /// 登録を行う月度範囲のリスト
        /// </summary>
        public List<BEMonthRange> Targets { get; set; }
    }
}
