/*
 * Bundles one header with its base items and edit items. Both lists start as empty lists through
 * property initializers, so a new pattern can be added to without null checks. Header starts as
 * null until it is set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsPattern です。</summary>
    [Serializable]
    public class BEFinancialStatementsPattern : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatementsPattern()
        {
        }

        #endregion

        #region プロパティ

        public List<BEFinancialStatementsItem> Base { get; set; } = new List<BEFinancialStatementsItem>();
        public List<BEFinancialStatementsEditItem> Edit { get; set; } = new List<BEFinancialStatementsEditItem>();
        public BEFinancialStatementsHeader Header { get; set; }

        #endregion
    }
}
