/*
 * Holds a per-column list of monthly entries and a separate Total entry for one HojoId and
 * DataType. ItemList starts empty.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEHojoZanMonthly です。</summary>
    [Serializable]
    public class BEHojoZanMonthly : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHojoZanMonthly()
        {
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public List<BEHojoZanMonthlyItem> ItemList { get; set; } = new List<BEHojoZanMonthlyItem>();
        /// <summary>
        /// Total starts null and is not computed from ItemList here, so a caller must set it before
        /// reading it.
        /// </summary>
        public BEHojoZanMonthlyItem Total { get; set; }
        public DataType Type { get; set; }

        #endregion
    }
}
