/*
 * Holds one line of an allocation basis: the owning basis id, a business unit id, a line number
 * and that unit's decimal ratio.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationBasisEntry です。</summary>
    [Serializable]
    public class BEAllocationBasisEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAllocationBasisEntry()
        {
        }

        #endregion

        #region プロパティ

        public int AllocationBasisId { get; set; }
        public int BuId { get; set; }
        public int LineNumber { get; set; }
        public decimal Ratio { get; set; }

        #endregion
    }
}
