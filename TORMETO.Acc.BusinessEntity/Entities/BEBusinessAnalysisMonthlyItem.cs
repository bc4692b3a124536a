/*
 * Pairs a ColumnNumber with a nullable decimal Value. A null Value stays distinct from zero, and
 * lifted arithmetic on it yields null rather than a number.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBusinessAnalysisMonthlyItem です。</summary>
    [Serializable]
    public class BEBusinessAnalysisMonthlyItem : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBusinessAnalysisMonthlyItem()
        {
        }

        #endregion

        #region プロパティ

        public int ColumnNumber { get; set; }
        public decimal? Value { get; set; }

        #endregion
    }
}
