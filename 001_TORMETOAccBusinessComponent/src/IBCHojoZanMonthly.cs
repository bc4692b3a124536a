/*
 * Declares the monthly HojoZan contract. CalculateOutput builds a BIHojoZanMonthlyResult from a
 * BEAccCondition, and FindOutputCandidate lists candidates under Bu and Kmk output conditions.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCHojoZanMonthly
    {
        BIHojoZanMonthlyResult CalculateOutput(BEAccCondition beCondition);

        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);
    }
}
