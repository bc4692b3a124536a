/*
 * Holds one line of an allocation calculated item: the owning item id, a Kmk id, a line number and
 * a MarkType.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAllocationCalculatedItemEntry です。</summary>
    [Serializable]
    public class BEAllocationCalculatedItemEntry : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAllocationCalculatedItemEntry()
        {
        }

        #endregion

        #region プロパティ

        public int AllocationCalculatedItemId { get; set; }
        public int KmkId { get; set; }
        public int LineNumber { get; set; }
        public MarkType MarkType { get; set; }

        #endregion
    }
}
