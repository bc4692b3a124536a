/*
 * Holds one analysis row by Id, with per-column values in ItemList and a Caption flag. It shares
 * BEBusinessAnalysisMonthlyItem with BEBusinessAnalysisCalculationMonthly, so both key their
 * values by ColumnNumber.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisMonthly です。</summary>
    [Serializable]
    public class BEBusinessAnalysisMonthly : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEBusinessAnalysisMonthly()
        {
        }

        #endregion

        #region プロパティ

        public bool Caption { get; set; }
        public int Id { get; set; }
        public List<BEBusinessAnalysisMonthlyItem> ItemList { get; set; } = new List<BEBusinessAnalysisMonthlyItem>();

        #endregion
    }
}
