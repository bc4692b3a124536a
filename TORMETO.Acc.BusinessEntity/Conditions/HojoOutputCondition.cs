/*
 * Pairs a SelectType with a list of Hojo ids for output selection; the list starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>HojoOutputCondition です。</summary>
    [Serializable]
    public class HojoOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public List<int> HojoIdList { get; set; } = new List<int>();
        public SelectType SelectType { get; set; }

        #endregion
    }
}
