/*
 * Describes an allocation pattern master record: basis and calculated item links, allocation mode,
 * code, name, kana, Kmk, paper and group type, lock types, and the sources to allocate from. Each
 * source owns its destination list, and SetDestinationLineNumber walks that two-level tree to
 * renumber the destination lines in list order.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationPattern です。</summary>
    [Serializable]
    public class BEAllocationPattern : BusinessEntityBase, IEntityId, IMasterIntId, IMasterCode, IMasterCodeAndName, IKmkMasterLock, IBuMasterLock
    {
        #region コンストラクタ

        public BEAllocationPattern()
        {
        }

        #endregion

        #region プロパティ

        public AllocationBasis AllocationBasis { get; set; }
        public int AllocationBasisId { get; set; }
        public int AllocationCalculatedItemId { get; set; }
        public AllocationMode AllocationMode { get; set; }
        public List<BEAllocationSource> AllocationSourceList { get; set; } = new List<BEAllocationSource>();
        public MasterLockType BuLockType { get; set; }
        public string Code { get; set; }
        public long GroupType { get; set; }
        public int Id { get; set; }
        public string Kana { get; set; }
        public int KmkId { get; set; }
        public MasterLockType KmkLockType { get; set; }
        public string Name { get; set; }
        public PaperType PaperType { get; set; }

        #endregion

        #region メソッド

        /// <summary>配賦元ごとに配賦先の行番号を 1 から振り直します。</summary>
        public void SetDestinationLineNumber()
        {
            // A null AllocationSourceList would throw here; the initializer gives an empty list,
            // and an empty list leaves nothing to renumber.
            foreach (BEAllocationSource source in AllocationSourceList)
            {
                for (int i = 0; i < source.AllocationDestinationList.Count; i++)
                {
                    // Overwrites any existing numbers by position: a source with three
                    // destinations gets 1, 2 and 3, and the next source starts again at 1.
                    source.AllocationDestinationList[i].LineNumber = i + 1;
                }
            }
        }

        #endregion
    }
}
