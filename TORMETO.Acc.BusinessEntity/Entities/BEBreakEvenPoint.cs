/*
 * Forms a tree of break-even items: each node has a name, a type, an optional pair of amounts, the
 * Kmk rows behind it and child nodes of the same type. Both lists start empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBreakEvenPoint です。</summary>
    [Serializable]
    public class BEBreakEvenPoint : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBreakEvenPoint()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBreakEvenPoint> ChildItem { get; set; } = new List<BEBreakEvenPoint>();
        public BEBreakEvenPointItem Item { get; set; }
        public string ItemName { get; set; }
        public List<BEBreakEvenPointKmk> KmkList { get; set; } = new List<BEBreakEvenPointKmk>();
        public ChangePLItemType Type { get; set; }

        #endregion
    }
}
