/*
 * Serializable condition carrying an account condition, a cash flow header, item, layout and edit
 * lists, journal and balance lists, an interval count, a KoyomiMode and a merge flag.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECashFlowCalcCondition です。</summary>
    [Serializable]
    public class BECashFlowCalcCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BECashFlowCalcCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Created eagerly, as are all five lists; only Header starts null.
        /// </summary>
        public BEAccCondition AccCondition { get; set; } = new BEAccCondition();
        public List<BECashFlowEdit> EditList { get; set; } = new List<BECashFlowEdit>();
        public BECashFlowHeader Header { get; set; }
        /// <summary>
        /// Defaults to 0, and nothing here bounds it.
        /// </summary>
        public int IntervalCount { get; set; }
        public List<BECashFlowItem> ItemList { get; set; } = new List<BECashFlowItem>();
        public List<BEFundsCalcJournal> JounalList { get; set; } = new List<BEFundsCalcJournal>();
        public KoyomiMode KoyomiMode { get; set; }
        public List<BECashFlowLayout> LayoutList { get; set; } = new List<BECashFlowLayout>();
        public bool MargeWithEdit { get; set; }
        public List<BEZanCalc> ZanCalc { get; set; } = new List<BEZanCalc>();

        #endregion
    }
}
