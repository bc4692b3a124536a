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

        public void SetDestinationLineNumber()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
