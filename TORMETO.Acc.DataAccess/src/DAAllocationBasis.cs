using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// AllocationBasis のデータアクセスです。
    /// </summary>
    public class DAAllocationBasis : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEAllocationBasis> BatchInsert(List<BEAllocationBasis> allocationBasisList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEAllocationBasis> BatchUpdateOrgId(List<BEAllocationBasis> allocationBasisList) => throw NotFilled(nameof(BatchUpdateOrgId));

        /// <summary>ChangeCode</summary>
        public BEAllocationBasis ChangeCode(BEAllocationBasis allocationBasis, out int affectedCount) => throw NotFilled(nameof(ChangeCode));

        /// <summary>DeleteRefBuAllocationCalculatedItem</summary>
        public void DeleteRefBuAllocationCalculatedItem(int value, bool forUpdate) => throw NotFilled(nameof(DeleteRefBuAllocationCalculatedItem));

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEAllocationBasis allocationBasis) => throw NotFilled(nameof(DeleteWrapper));

        /// <summary>InsertWrapper</summary>
        public BEAllocationBasis InsertWrapper(BEAllocationBasis allocationBasis) => throw NotFilled(nameof(InsertWrapper));

        /// <summary>Select</summary>
        public List<BEAllocationBasis> Select(BEAllocationBasisCondition arg) => throw NotFilled(nameof(Select));

        /// <summary>SelectContainsCRKmk</summary>
        public bool SelectContainsCRKmk() => throw NotFilled(nameof(SelectContainsCRKmk));

        /// <summary>SelectContainsMaster</summary>
        public bool SelectContainsMaster(EntryItemType entryItemType, int masterId) => throw NotFilled(nameof(SelectContainsMaster));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEAllocationBasisCondition allocationBasisCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectWrapper</summary>
        public List<BEAllocationBasis> SelectWrapper(BEAllocationBasisCondition allocationBasisCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectWrapper));

        /// <summary>UpdateRefAllocationBasisToManual</summary>
        public void UpdateRefAllocationBasisToManual(List<int> intList) => throw NotFilled(nameof(UpdateRefAllocationBasisToManual));

        /// <summary>UpdateRefAllocationCalculatedItemToManual</summary>
        public void UpdateRefAllocationCalculatedItemToManual(List<int> intList) => throw NotFilled(nameof(UpdateRefAllocationCalculatedItemToManual));

        /// <summary>UpdateRefBuAllocationBasisHeader</summary>
        public void UpdateRefBuAllocationBasisHeader(int value, bool forUpdate) => throw NotFilled(nameof(UpdateRefBuAllocationBasisHeader));

        /// <summary>UpdateWrapper</summary>
        public BEAllocationBasis UpdateWrapper(BEAllocationBasis allocationBasis, out int affectedCount) => throw NotFilled(nameof(UpdateWrapper));
    }
}
