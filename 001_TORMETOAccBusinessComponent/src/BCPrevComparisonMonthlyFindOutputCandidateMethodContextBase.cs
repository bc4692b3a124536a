/*
 * Base for output-candidate contexts of monthly reports that are compared with the previous year.
 * It loads the valid comparison term one year back at most once per context and keeps it as the
 * only entry of the past term list. It then derives previous-period intervals matching the current
 * ones, for monthly or quarterly layouts, and caches them. Current intervals are taken straight
 * from the condition.
 */
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    internal abstract class BCPrevComparisonMonthlyFindOutputCandidateMethodContextBase : BCMonthlyReportFindOutputCandidateMethodContextBase
    {
        /// <summary>
        /// Filled by the first GetPrevIntervalList call and returned from then on, whatever
        /// arguments later calls pass.
        /// </summary>
        private List<PeriodDate> m_PrevIntervalList;

        protected BEPastCompTerm PrevPastCompTerm { get; set; }

        public BCPrevComparisonMonthlyFindOutputCandidateMethodContextBase(BusinessEntityResult<List<BEOutputCandidate>> result)
            : base(result)
        { }

        protected bool RetrievePastCompTerm()
        {
            // Once a term is loaded, no further lookup is made.
            if (this.PrevPastCompTerm != null) { return true; }

            var bcBEPastCompTerm = BCFactory.Instance.CreateBCPastCompTerm();

            var condition = new BEPastCompTermCondition();
            {
                condition.YearBefore = YearBefore.Before1Year;
                condition.ValidTermOnly = true;
            }

            var pastCompTermListResult = bcBEPastCompTerm.Find(condition);
            // Only an Error status stops here: the constraint error is set, the lookup result is
            // attached as InnerResult, and false is returned.
            if (pastCompTermListResult.Status == BusinessStatus.Error)
            {
                this.SetConstraintError(pastCompTermListResult.ErrorCode, pastCompTermListResult.ErrorMessage);
                base.BusinessResult.InnerResult = pastCompTermListResult;
                return false;
            }

            // A null or empty target is not an error, so true is returned with PrevPastCompTerm
            // still null, and a later call looks the term up again.
            if (pastCompTermListResult.Target != null && 0 < pastCompTermListResult.Target.Count)
            {
                // Only the first term found is used, and the past term list is narrowed to that
                // single entry.
                this.PrevPastCompTerm = pastCompTermListResult.Target[0];
                this.PastCompTermList = new List<BEPastCompTerm> { this.PrevPastCompTerm };
            }

            return true;
        }

        protected override List<PeriodDate> GetIntervalList()
        {
            return base.CastToAccCondition().IntervalList;
        }

        /// <summary>
        /// 前比較対象期間を取得する
        /// </summary>
        protected List<PeriodDate> GetPrevIntervalList(BEPastCompTerm pastCompTerm, List<BEMonthRange> monthRangeList)
        {
            if (m_PrevIntervalList != null) { return m_PrevIntervalList; }

            m_PrevIntervalList = new List<PeriodDate>();

            // A null term caches an empty list, so later calls return it empty even if they pass a
            // term.
            if (pastCompTerm == null) { return m_PrevIntervalList; }

            var condition = base.CastToAccCondition();

            // Only Monthly and Quarter are handled, and any other interval type throws.
            switch (condition.IntervalType)
            {
                case IntervalType.Monthly:
                    m_PrevIntervalList = PrevIntervalListCreator.ExecuteMonthly(GetIntervalList(), monthRangeList, pastCompTerm.PastMonthRangeList, false);
                    break;
                case IntervalType.Quarter:
                    m_PrevIntervalList = PrevIntervalListCreator.ExexuteQuarter(GetIntervalList(), monthRangeList, pastCompTerm.PastMonthRangeList, false);
                    break;
                default:
                    throw AccExceptionFactory.CreateInvalidEnumException(nameof(IntervalType));
            }

            return m_PrevIntervalList;
        }
    }
}
