/*
 * Describes an allocation calculated item master record with code, name, kana, org and Kmk lock
 * type, plus its list of entries, which starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationCalculatedItem です。</summary>
    [Serializable]
    public class BEAllocationCalculatedItem : BusinessEntityBase, IEntityId, IMasterIntId, IMasterWithOrgId, IMasterCodeAndName, IKmkMasterLock
    {
        #region コンストラクタ

        public BEAllocationCalculatedItem()
        {
        }

        #endregion

        #region プロパティ

        public List<BEAllocationCalculatedItemEntry> AllocationCalculatedItemEntryList { get; set; } = new List<BEAllocationCalculatedItemEntry>();
        public string Code { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }
        public int OrgId { get; set; }

        #endregion
    }
}
