/*
 * Groups the foreign currency entries for one KmkId with a Lock flag. ItemList starts empty, so a
 * caller can add entries without a null check.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignCurrencyReportList です。</summary>
    [Serializable]
    public class BEForeignCurrencyReportList : BusinessEntityBase
    {
        #region コンストラクタ

        public BEForeignCurrencyReportList()
        {
        }

        #endregion

        #region プロパティ

        public List<BEForeignCurrencyItem> ItemList { get; set; } = new List<BEForeignCurrencyItem>();
        public int KmkId { get; set; }
        public bool Lock { get; set; }

        #endregion
    }
}
