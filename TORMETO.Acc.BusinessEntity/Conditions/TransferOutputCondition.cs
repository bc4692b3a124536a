/*
 * Pairs a SelectType with a list of transfer ids for output selection; the list starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TransferOutputCondition です。</summary>
    [Serializable]
    public class TransferOutputCondition : BusinessEntityBase
    {
        #region プロパティ

        public SelectType SelectType { get; set; }
        public List<int> TransferIdList { get; set; } = new List<int>();

        #endregion
    }
}
