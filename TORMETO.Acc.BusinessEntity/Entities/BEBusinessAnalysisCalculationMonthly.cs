/*
 * Groups per-column values under one Id. Each BEBusinessAnalysisMonthlyItem in ItemList pairs a
 * ColumnNumber with a nullable Value, so a column can hold no value, which is distinct from zero.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisCalculationMonthly です。</summary>
    [Serializable]
    public class BEBusinessAnalysisCalculationMonthly : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEBusinessAnalysisCalculationMonthly()
        {
        }

        #endregion

        #region プロパティ

        public int Id { get; set; }
        public List<BEBusinessAnalysisMonthlyItem> ItemList { get; set; } = new List<BEBusinessAnalysisMonthlyItem>();

        #endregion
    }
}
