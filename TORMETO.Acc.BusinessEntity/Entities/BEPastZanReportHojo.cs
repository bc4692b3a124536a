/*
 * Holds one Hojo row of the PastZan report: the Hojo ID and its monthly items. MonthlyItem starts
 * as an empty list, so items can be added without creating it first.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZanReportHojo です。</summary>
    [Serializable]
    public class BEPastZanReportHojo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEPastZanReportHojo()
        {
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public List<BEPastZanMonthlyItem> MonthlyItem { get; set; } = new List<BEPastZanMonthlyItem>();

        #endregion
    }
}
