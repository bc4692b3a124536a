/*
 * Holds one destination line of an allocation: the pattern and source it belongs to, target
 * business unit, Kmk and Hojo ids, a line number and a ratio.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationDestination です。</summary>
    [Serializable]
    public class BEAllocationDestination : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAllocationDestination()
        {
        }

        #endregion

        #region プロパティ

        public int AllocationPatternId { get; set; }
        public int AllocationSourceId { get; set; }
        public int BuId { get; set; }
        public int HojoId { get; set; }
        public int KmkId { get; set; }
        public int LineNumber { get; set; }
        public decimal Ratio { get; set; }

        #endregion
    }
}
