/*
 * Describes an allocation basis master record: code, name, kana, org, Kmk, paper type and group
 * type, lock types for Kmk and business unit, and entries that give business units a ratio. It
 * implements the id, code-and-name, org and lock interfaces listed on its declaration.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationBasis です。</summary>
    [Serializable]
    public class BEAllocationBasis : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEAllocationBasis()
        {
        }

        #endregion

        #region プロパティ

        public AllocationBasis AllocationBasis { get; set; }
        /// <summary>
        /// Starts empty; each entry carries its own AllocationBasisId, which this class does not
        /// fill in.
        /// </summary>
        public List<BEAllocationBasisEntry> AllocationBasisEntryList { get; set; } = new List<BEAllocationBasisEntry>();
        public int AllocationCalculatedItemId { get; set; }
        public MasterLockType BuLockType { get; set; }
        public string Code { get; set; }
        public long GroupType { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }
        public PaperType PaperType { get; set; }

        #endregion
    }
}
