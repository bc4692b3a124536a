/*
 * Describes one allocation source, a business unit, Kmk and Hojo under a pattern, together with
 * its destinations, whose list starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationSource です。</summary>
    [Serializable]
    public class BEAllocationSource : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEAllocationSource()
        {
        }

        #endregion

        #region プロパティ

        public List<BEAllocationDestination> AllocationDestinationList { get; set; } = new List<BEAllocationDestination>();
        public int AllocationPatternId { get; set; }
        public int BuId { get; set; }
        public int HojoId { get; set; }
        public int Id { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
