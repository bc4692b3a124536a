/*
 * Serializable condition with the same shape as BECashFlowCalcCondition but using financing
 * header, item, layout and edit types. Its journal and balance lists use the same
 * BEFundsCalcJournal and BEZanCalc types.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancingCalcCondition です。</summary>
    [Serializable]
    public class BEFinancingCalcCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancingCalcCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Created eagerly, like the five lists; Header has no initializer and starts null.
        /// </summary>
        public BEAccCondition AccCondition { get; set; } = new BEAccCondition();
        public List<BEFinancingEdit> EditList { get; set; } = new List<BEFinancingEdit>();
        public BEFinancingHeader Header { get; set; }
        /// <summary>
        /// Defaults to 0, and nothing here bounds it.
        /// </summary>
        public int IntervalCount { get; set; }
        public List<BEFinancingItem> ItemList { get; set; } = new List<BEFinancingItem>();
        public List<BEFundsCalcJournal> JounalList { get; set; } = new List<BEFundsCalcJournal>();
        public KoyomiMode KoyomiMode { get; set; }
        public List<BEFinancingLayout> LayoutList { get; set; } = new List<BEFinancingLayout>();
        public bool MargeWithEdit { get; set; }
        public List<BEZanCalc> ZanCalc { get; set; } = new List<BEZanCalc>();

        #endregion
    }
}
