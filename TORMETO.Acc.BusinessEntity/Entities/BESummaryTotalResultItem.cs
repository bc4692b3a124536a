/*
 * One result item of a summary total: a Kmk ID, a summary text and its amount. The class only
 * carries values and adds no totals itself.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BESummaryTotalResultItem です。</summary>
    [Serializable]
    public class BESummaryTotalResultItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BESummaryTotalResultItem()
        {
        }

        #endregion

        #region プロパティ

        public int KmkId { get; set; }
        public decimal Money { get; set; }
        public string Summary { get; set; }

        #endregion
    }
}
