/*
 * Defines the general ledger component contract. It covers id lookup by GeneralLedgerFindIdType
 * and BEAccCondition, output reading from a BEGeneralLedgerId list, output-candidate search, and a
 * neighbor lookup that returns an int.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCGeneralLedger
    {
        BIGeneralLedgerIdListResult FindIdList(GeneralLedgerFindIdType type, BEAccCondition beCondition);

        BIGeneralLedgerResult ReadOutput(List<BEGeneralLedgerId> idList, BEGeneralLedgerCalculateCondition condition, bool isFDReg);

        /// <summary>
        /// Takes separate Bu, Kmk, Hojo and foreign-currency output conditions, together with the
        /// same GeneralLedgerFindIdType and BEAccCondition that FindIdList takes.
        /// </summary>
        BusinessEntityResult<List<BEOutputCandidate>> FindOutputCandidate(GeneralLedgerFindIdType type, BEAccCondition beCondition, BuOutputCondition buOutputCondition, KmkOutputCondition kmkOutputCondition, HojoOutputCondition hojoOutputCondition, ForeignCurrencyOutputCondition fcOutputCondition);

        BusinessIntResult FindNeighbor(GeneralLedgerFindIdType type, BEAccCondition condition, bool next, List<int> reserveKmkHojoIdList);
    }
}
