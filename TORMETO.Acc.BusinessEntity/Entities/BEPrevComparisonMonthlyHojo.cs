using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPrevComparisonMonthlyHojo です。</summary>
    [Serializable]
    public class BEPrevComparisonMonthlyHojo : BusinessEntityBase, IMonthlyReportEntity
    {
        #region コンストラクタ

        public BEPrevComparisonMonthlyHojo()
        {
        }

        #endregion

        #region プロパティ

        public int HojoId { get; set; }
        public List<BEPrevComparisonMonthlyItem> ItemList { get; set; } = new List<BEPrevComparisonMonthlyItem>();
        public DataType Type { get; set; }

        #endregion

        #region メソッド

        public void SetTotal(BEAccCondition accCondition)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
