/*
 * Shared base for monthly report method contexts. Derived classes provide the master sync cachers,
 * the constraints and the interval list. This base runs the master sync, the constraint check and
 * the own-company retrieval, and each of these returns the shared BusinessResult. It also builds
 * the balance calculation condition for monthly work records, deriving the date class, the amount
 * flags and the overall date span from the report condition and the intervals.
 */
using TORMETO.BaseFramework;
using TORMETO.BaseFramework.BusinessComponent;
using TORMETO.Acc.BusinessEntity;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    internal abstract class BCMonthlyReportMethodContextBase : BCReportMethodContext
    {
        public BCMonthlyReportMethodContextBase(BusinessResult result)
            : base(result)
        {
        }

        protected abstract List<LocalMasterSyncCacher> GetMasterSyncCacherList();

        protected abstract List<IBusinessConstraint> GetConstraints(BEAccCondition condition);

        protected abstract List<PeriodDate> GetIntervalList();

        public virtual BusinessResult SyncCacheMaster()
        {
            BCReportLocalMastersSyncCacher syncCacher = new BCReportLocalMastersSyncCacher();
            // A null list from a derived class is treated as an invalid operation and throws,
            // while an empty list is allowed.
            var syncCacherList = GetMasterSyncCacherList();

            if (syncCacherList == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            syncCacher.SyncCachers.AddRange(syncCacherList);

            // A failed sync only sets a constraint error and still returns BusinessResult, so
            // callers must check its status before going on.
            if (!syncCacher.SyncCacheLocalMasters())
            {
                base.SetConstraintError(syncCacher.Result.ErrorCode, syncCacher.Result.ErrorMessage);
            }

            return BusinessResult;
        }

        public virtual BusinessResult ValidateConstraints()
        {
            // The "as" cast gives null when Condition is not a BEAccCondition, and that null is
            // what GetConstraints receives.
            BEAccCondition condition = this.Condition as BEAccCondition;
            List<IBusinessConstraint> constraints = GetConstraints(condition);
            // A null constraint list throws, the same way as the sync cacher list.
            if (constraints == null)
            {
                throw AccExceptionFactory.CreateInvalidOperationException(string.Empty);
            }

            return base.CheckConstraints(constraints);
        }

        /// <summary>
        /// 自社情報を取得し、BusinessResultを返す
        /// </summary>
        public BusinessResult RetrieveXCompReturnResult()
        {
            // Returning the shared result lets callers chain this step like the sync and
            // constraint steps.
            RetrieveXComp();
            return base.BusinessResult;
        }

        /// <summary>
        /// 月次ワークレコード生成処理に渡す残高計算条件を、生成する
        /// </summary>
        protected BEZanCalcCondition CreateZanCalcCondition(CalcWayForZanCalc calcWayForZanCalc, KmkAttributeType kmkAttributeType, List<PeriodDate> intervalList, BEAccCondition condition = null)
        {
            if (condition == null)
            {
                // When no condition is passed, the report's own condition is used.
                condition = base.CastToAccCondition();
            }

            // Journal class range, manage class types, tax flag and department condition are
            // copied from the report condition, and IntervalList is copied into a new list so that
            // later changes to the caller's list do not reach it.
            BEZanCalcCondition beZanCalcCondition = new BEZanCalcCondition()
            {
                DataType = DataTypeForZanCalc.MonthlyZan,
                IsOccurInOrder = false,
                CalcWay = calcWayForZanCalc,
                KmkAttributeType = kmkAttributeType,
                JournalClassFrom = condition.JournalClassFrom,
                JournalClassTo = condition.JournalClassTo,
                ManageClassTypes = condition.ManageClassType,
                IsInTax = condition.OtherCondition.IsInTax,
                BuCondition = condition.BuCondition,

                IsDateClass = GetIsDateClass(condition),
                CalcTypes = GetCalcTypes(condition),
                CalcDateFrom = GetCalcDateFrom(intervalList),
                CalcDateTo = GetCalcDateTo(intervalList),
                IntervalList = new List<PeriodDate>(intervalList),
            };

            // A Kmk of 0 leaves KmkIdList as it is, with no single-account filter, while any other
            // value limits the calculation to that one account.
            if (condition.Kmk != 0)
            {
                beZanCalcCondition.KmkIdList = new List<int>() { condition.Kmk };
            }

            return beZanCalcCondition;
        }

        /// <summary>
        /// 日付クラスとするかを、取得する
        /// </summary>
        private bool GetIsDateClass(BEAccCondition condition)
        {
            // Balance gives false and Occur gives true, and any other value throws, so callers
            // must first map other calc types, as ExistsMonthlyZan does.
            switch (condition.CalcType)
            {
                case CalcType.Balance:
                    return false;
                case CalcType.Occur:
                    return true;
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException("集計金額");
            }
        }

        /// <summary>
        /// 残高集計金額リストを取得する
        /// </summary>
        private CalcTypeForZanCalcFlags GetCalcTypes(BEAccCondition condition)
        {
            // 試算表は検索条件集計金額の指定が可能なので、検索条件を参照して月末残高まで行うかどうかを判定します。
            if (
                condition.CalcType == CalcType.Balance &&
                condition.OtherCondition.IsMonthlyInventory == false
                )
            {
                return CalcTypeForZanCalcFlags.TotalBalance;
            }
            else
            {
                return CalcTypeForZanCalcFlags.All;
            }
        }

        /// <summary>
        /// 残高取得begin日
        /// </summary>
        private IntDate GetCalcDateFrom(List<PeriodDate> intervalList)
        {
            // The span runs from the earliest start to the latest end, so intervals of April and
            // June give April 1 to June 30, which also covers May.
            return intervalList.Min(periodDate => periodDate.DateFrom);
        }

        /// <summary>
        /// 残高取得end日
        /// </summary>
        private IntDate GetCalcDateTo(List<PeriodDate> intervalList)
        {
            return intervalList.Max(periodDate => periodDate.DateTo);
        }
    }
}
