/*
 * Describes one month of a period by year, month, from and to dates, and order number. It also
 * carries half and quarter modes, YearBefore and a boolean State. BEPastMonthRange reuses it
 * unchanged.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMonthRange です。</summary>
    [Serializable]
    public class BEMonthRange : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEMonthRange()
        {
        }

        #endregion

        #region プロパティ

        public IntDate FromDate { get; set; }
        public HalfMode HalfMode { get; set; }
        public int Id { get; set; }
        public int Month { get; set; }
        public int OrderNumber { get; set; }
        public QuarterMode QuarterMode { get; set; }
        public bool State { get; set; }
        public IntDate ToDate { get; set; }
        public int Year { get; set; }
        public YearBefore YearBefore { get; set; }

        #endregion
    }
}
