/*
 * Pairs a SelectType with a list of Kmk ids for output selection; the list starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkOutputCondition です。</summary>
    [Serializable]
    public class KmkOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public List<int> KmkIdList { get; set; } = new List<int>();
        public SelectType SelectType { get; set; }

        #endregion
    }
}
