/*
 * Bundles the inputs for a trial balance axis step: company, header, valuation output, option
 * flags, and lists of edits, Kmk attribute groups, Kmk entries and layouts. Each list starts
 * empty, while Comp, Header and ValuationOut stay null until assigned.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETrialBalanceAxisCondition です。</summary>
    [Serializable]
    public class BETrialBalanceAxisCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BETrialBalanceAxisCondition()
        {
        }

        #endregion

        #region プロパティ

        public BEComp Comp { get; set; }
        public List<BETrialBalanceEdit> EditList { get; set; } = new List<BETrialBalanceEdit>();
        public BETrialBalanceHeader Header { get; set; }
        public List<BEKmkAttributeGroup> KmkAttributeGroupList { get; set; } = new List<BEKmkAttributeGroup>();
        public List<BEKmk> KmkList { get; set; } = new List<BEKmk>();
        public List<BETrialBalanceLayout> LayoutList { get; set; } = new List<BETrialBalanceLayout>();
        public AxisOptionFlags Option { get; set; }
        public BEValuationOut ValuationOut { get; set; }

        #endregion
    }
}
