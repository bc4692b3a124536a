/*
 * Base for method contexts that find output candidates for monthly reports. Derived classes supply
 * the master container and build the candidate list from it. This base offers two checks they can
 * use: whether zero amounts force output, and whether any monthly balance exists for a set of
 * intervals. The existence check builds its balance condition with the inherited
 * CreateZanCalcCondition and passes it, with the container's own-company data and past comparison
 * terms, to the balance calculation component.
 */
using TORMETO.BaseFramework;
using TORMETO.Acc.BusinessEntity;
using System.Collections.Generic;
using System.Linq;

namespace TORMETO.Acc.BusinessComponent
{
    internal abstract class BCMonthlyReportFindOutputCandidateMethodContextBase : BCMonthlyReportMethodContextBase
    {
        public BCMonthlyReportFindOutputCandidateMethodContextBase(BusinessEntityResult<List<BEOutputCandidate>> result)
            : base(result)
        {
            // Starts as an empty list, so the term list is not null before a derived class
            // replaces it.
            this.PastCompTermList = new List<BEPastCompTerm>();
        }

        public abstract MonthlyReportRelationMasterContainerBase GetMasterContainer();

        public abstract List<BEOutputCandidate> GetOutputCandidateList(MonthlyReportRelationMasterContainerBase masterContainer);

        protected bool RequiresAlwaysOutput()
        {
            var self = base.CastToAccCondition();

            // Only the Is0Yen flag decides this; when it is set, candidates are output even
            // without balances.
            if (self.OtherCondition.Is0Yen) { return true; }

            return false;
        }

        /// <summary>
        /// 月並帳別の月次残高が存在するか否か
        /// </summary>
        /// <returns>月並帳別の月次残高が存在する則、trueを返す</returns>
        protected bool ExistsMonthlyZan(CalcWayForZanCalc calcWayForZanCalc, List<PeriodDate> intervalList, MonthlyReportRelationMasterContainerBase masterContainer, BEAccCondition condition = null)
        {
            if (condition == null)
            {
                condition = base.CastToAccCondition();
            }

            BEAccCondition tempCond = condition.Clone();
            // The clone keeps the caller's condition unchanged, and CompaToDateVolume becomes
            // Occur because GetIsDateClass accepts only Balance or Occur and throws on any other
            // value.
            if (tempCond.CalcType == CalcType.CompaToDateVolume)
            {
                tempCond.CalcType = CalcType.Occur;
            }

            BEZanCalcCondition beZanCalcCondition = this.CreateZanCalcCondition(calcWayForZanCalc, KmkAttributeType.NotAffected, intervalList, tempCond);

            var result = BCFactory.Instance.CreateBCZanCalcInternal().IsExistMonthly_Internal(beZanCalcCondition, masterContainer.XComp, masterContainer.PastCompTermCollection.ToList());
            // Any status other than Completed is reported as no balance, so a failed lookup and an
            // empty one both return false.
            if (result.Status == BusinessStatus.Completed && result.BusinessValue)
            {
                return true;
            }

            return false;
        }
    }
}
