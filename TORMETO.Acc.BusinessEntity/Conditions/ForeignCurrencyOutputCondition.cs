/*
 * Pairs a SelectType with a list of foreign currency ids for output selection; the list starts
 * empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ForeignCurrencyOutputCondition です。</summary>
    [Serializable]
    public class ForeignCurrencyOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public List<int> ForeignCurrencyIdList { get; set; } = new List<int>();
        public SelectType SelectType { get; set; }

        #endregion
    }
}
