using System;
using System.Collections.Generic;
using TORMETO.Acc.BusinessEntity;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.DataAccess
{
    /// <summary>
    /// AllocationPattern のデータアクセスです。
    /// </summary>
    public class DAAllocationPattern : DAAccBase
    {
        /// <summary>BatchInsertWrapper</summary>
        public List<BEAllocationPattern> BatchInsertWrapper(List<BEAllocationPattern> allocationPatternList) => throw NotFilled(nameof(BatchInsertWrapper));

        /// <summary>ChangeCode</summary>
        public BEAllocationPattern ChangeCode(BEAllocationPattern allocationPattern, out int affectedCount) => throw NotFilled(nameof(ChangeCode));

        /// <summary>DeleteNotExistsEntryPattern</summary>
        public void DeleteNotExistsEntryPattern() => throw NotFilled(nameof(DeleteNotExistsEntryPattern));

        /// <summary>DeleteWrapper</summary>
        public void DeleteWrapper(BEAllocationPattern allocationPattern) => throw NotFilled(nameof(DeleteWrapper));

        /// <summary>Select</summary>
        public List<BEAllocationPattern> Select(BEAllocationPatternCondition allocationPatternCondition) => throw NotFilled(nameof(Select));

        /// <summary>SelectContainsCRKmk</summary>
        public bool SelectContainsCRKmk() => throw NotFilled(nameof(SelectContainsCRKmk));

        /// <summary>SelectContainsMaster</summary>
        public bool SelectContainsMaster(EntryItemType entryItemType, int masterId, bool forUpdate) => throw NotFilled(nameof(SelectContainsMaster));

        /// <summary>SelectCount</summary>
        public int SelectCount(BEAllocationPatternCondition allocationPatternCondition) => throw NotFilled(nameof(SelectCount));

        /// <summary>SelectEntrySimpleWrapper</summary>
        public void SelectEntrySimpleWrapper(List<BEAllocationPattern> allocationPatternList) => throw NotFilled(nameof(SelectEntrySimpleWrapper));

        /// <summary>SelectWrapper</summary>
        public List<BEAllocationPattern> SelectWrapper(BEAllocationPatternCondition allocationPatternCondition, bool forUpdate = false) => throw NotFilled(nameof(SelectWrapper));

        /// <summary>UpdateRefAllocationBasisAllocation</summary>
        public void UpdateRefAllocationBasisAllocation(List<int> intList) => throw NotFilled(nameof(UpdateRefAllocationBasisAllocation));

        /// <summary>UpdateRefAllocationCalculatedItemAllocation</summary>
        public void UpdateRefAllocationCalculatedItemAllocation(List<int> intList) => throw NotFilled(nameof(UpdateRefAllocationCalculatedItemAllocation));

        /// <summary>UpdateRefBuAllocation</summary>
        public void UpdateRefBuAllocation(int id, bool forUpdate) => throw NotFilled(nameof(UpdateRefBuAllocation));

        /// <summary>UpdateRefHojoAllocation</summary>
        public void UpdateRefHojoAllocation(List<int> intList) => throw NotFilled(nameof(UpdateRefHojoAllocation));

        /// <summary>UpdateRefKmkAllocation</summary>
        public void UpdateRefKmkAllocation(List<int> intList) => throw NotFilled(nameof(UpdateRefKmkAllocation));

        /// <summary>UpdateWrapper</summary>
        public BEAllocationPattern UpdateWrapper(BEAllocationPattern allocationPattern, out int affectedCount) => throw NotFilled(nameof(UpdateWrapper));
    }
}
