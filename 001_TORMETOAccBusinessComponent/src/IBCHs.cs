/*
 * Declares the BEHs master contract. It has public create, modify, erase, find, get, code change,
 * output-time count and batch create, plus UpdateAnnual_Internal on the assembly-only
 * IBCHsInternal.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;
    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCHs
    {
        BusinessEntityResult<BEHs> Create(BEHs beHs);

        BusinessEntityResult<BEHs> Modify(BEHs beHs);

        BusinessResult Erase(BEHs beHs);

        BusinessEntityResult<List<BEHs>> Find(BEHsCondition beCondition);

        /// <summary>
        /// Unlike IBCHojo.Get, this takes only an id alongside forUpdate.
        /// </summary>
        BusinessEntityWithLockResult<BEHs> Get(int id, bool forUpdate);

        BusinessIntResult GetCount(BEHsCondition beCondition);

        BusinessEntityResult<BEHs> ChangeCode(BEHs beHs);

        /// <summary>
        /// Returns a DateTime wrapped in BusinessResult, while GetMaxHsDataCreationCount returns an
        /// int result.
        /// </summary>
        BusinessResult<System.DateTime> GetHsDataCreationTime();

        BusinessIntResult GetMaxHsDataCreationCount();

        BusinessEntityResult<BEHs> ModifyOutputTimeCount(BEHs beHs);

        BusinessEntityResult<BEHs> PrepareHsIntroduction(BEHs beHs);

        BusinessEntityResult<List<BEHs>> BatchCreate(List<BEHs> beHsList);
    }

    internal interface IBCHsInternal : IBCHs
    {
        BusinessEntityResult<List<BEHs>> UpdateAnnual_Internal(List<BEHs> beHsList);
    }
}
