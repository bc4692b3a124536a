using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// AllocationCalculatedItem のデータアクセスです。
    /// </summary>
    public class DAAllocationCalculatedItem : DAAccBase
    {
        /// <summary>BatchInsert</summary>
        public List<BEAllocationCalculatedItem> BatchInsert(List<BEAllocationCalculatedItem> allocationCalculatedItemList) => throw NotFilled(nameof(BatchInsert));

        /// <summary>BatchUpdateOrgId</summary>
        public List<BEAllocationCalculatedItem> BatchUpdateOrgId(List<BEAllocationCalculatedItem> allocationCalculatedItemList) => throw NotFilled(nameof(BatchUpdateOrgId));

        /// <summary>ChangeCode</summary>
        public BEAllocationCalculatedItem ChangeCode(BEAllocationCalculatedItem allocationCalculatedItem, out int affectedCount) => throw NotFilled(nameof(ChangeCode));

        /// <summary>DeleteRefKmkAllocationCalculatedItem</summary>
        public void DeleteRefKmkAllocationCalculatedItem(List<int> intList) => throw NotFilled(nameof(DeleteRefKmkAllocationCalculatedItem));

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEAllocationCalculatedItem allocationCalculatedItem) => throw NotFilled(nameof(DeleteWrapper));

        /// <summary>InsertWrapper</summary>
        public BEAllocationCalculatedItem InsertWrapper(BEAllocationCalculatedItem allocationCalculatedItem) => throw NotFilled(nameof(InsertWrapper));

        /// <summary>Select</summary>
        public List<BEAllocationCalculatedItem> Select(BEAllocationCalculatedItemCondition arg) => throw NotFilled(nameof(Select));

        /// <summary>SelectContainMasterCount</summary>
        public int SelectContainMasterCount(int kmkId) => throw NotFilled(nameof(SelectContainMasterCount));

        /// <summary>SelectContainsCRKmk</summary>
        public bool SelectContainsCRKmk() => throw NotFilled(nameof(SelectContainsCRKmk));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEAllocationCalculatedItemCondition allocationCalculatedItemCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectWrapper</summary>
        public List<BEAllocationCalculatedItem> SelectWrapper(BEAllocationCalculatedItemCondition allocationCalculatedItemCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectWrapper));

        /// <summary>UpdateRefKmkAllocationCalculatedItemHeader</summary>
        public void UpdateRefKmkAllocationCalculatedItemHeader(List<int> intList) => throw NotFilled(nameof(UpdateRefKmkAllocationCalculatedItemHeader));

        /// <summary>UpdateWrapper</summary>
        public BEAllocationCalculatedItem UpdateWrapper(BEAllocationCalculatedItem allocationCalculatedItem, out int affectedCount) => throw NotFilled(nameof(UpdateWrapper));
    }
}
