/*
 * Declares the HojoZan report contract. CalculateOutput returns BEHojoZanReport rows for a
 * BEAccCondition, and FindOutputCandidate lists candidates using that condition together with Bu
 * and Kmk output conditions.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCHojoZanReport
    {
        BusinessEntityResult<List<BEHojoZanReport>> CalculateOutput(BEAccCondition beCondition);

        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition);
    }
}
