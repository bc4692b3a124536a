/*
 * Declares the BEHnReceiveMatching contract in two parts: public modify, get and master checks,
 * and an internal extension usable only inside this assembly.
 */
namespace TORMETO.Acc.BusinessComponent
{
    using System.Collections.Generic;

    using TORMETO.Acc.BusinessEntity;
    using TORMETO.BaseFramework;

    public interface IBCHnReceiveMatching
    {
        /// <summary>
        /// Takes separate create and modify lists, so the caller has to split its entries into the
        /// two lists before calling.
        /// </summary>
        BusinessEntityResult<List<BEHnReceiveMatching>> Modify(List<BEHnReceiveMatching> beHnReceiveMatchingCreateList, List<BEHnReceiveMatching> beBEHnReceiveMatchingModifyList);

        BusinessEntityWithLockResult<List<BEHnReceiveMatching>> Get(bool forUpdate);

        BusinessBoolResult ContainsMaster(EntryItemType entryItemType, int masterId);
    }

    internal interface IBCHnReceiveMatchingInternal : IBCHnReceiveMatching
    {
        AccBusinessResult ModifyEntry_Internal(EntryItemType entryItemType, List<int> idList);

        AccBusinessResult Update8PercentTaxClass_Internal();
    }
}
