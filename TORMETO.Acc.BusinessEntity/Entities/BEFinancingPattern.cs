/*
 * Bundles a financing header with its base items and its edits. Both lists start empty, and Header
 * starts null. Unlike BEFinancialStatementsPattern, the Edit list holds full edit entities that
 * carry a header id.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingPattern です。</summary>
    [Serializable]
    public class BEFinancingPattern : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancingPattern()
        {
        }

        #endregion

        #region プロパティ

        public List<BEFinancingItem> Base { get; set; } = new List<BEFinancingItem>();
        public List<BEFinancingEdit> Edit { get; set; } = new List<BEFinancingEdit>();
        public BEFinancingHeader Header { get; set; }

        #endregion
    }
}
