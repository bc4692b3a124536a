/*
 * Holds one result row by Id with a Value, a ComparisonValue and a Ratio. All three are nullable,
 * so a missing figure is kept as null rather than zero.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisReport です。</summary>
    [Serializable]
    public class BEBusinessAnalysisReport : BusinessEntityBase, IEntityId, IMasterIntId
    {
        #region コンストラクタ

        public BEBusinessAnalysisReport()
        {
        }

        #endregion

        #region プロパティ

        public decimal? ComparisonValue { get; set; }
        public int Id { get; set; }
        public decimal? Ratio { get; set; }
        public decimal? Value { get; set; }

        #endregion
    }
}
