/*
 * Serializable bundle of inputs for a deliverables report: the axis result, collation, company,
 * header, Kmk list, Kmk attribute groups, and three BEZanCalc lists.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ResultMaterial です。</summary>
    [Serializable]
    public class ResultMaterial : BusinessEntityBase
    {
        #region プロパティ

        public BIMcaFinancialDeliverablesAxis AxisResult { get; set; }
        public DatabaseCollationType Collation { get; set; }
        public BEComp Comp { get; set; }
        public BEMcaFinancialDeliverablesHeader Header { get; set; }
        public List<BEKmkAttributeGroup> KmkAttributeGroupList { get; set; } = new List<BEKmkAttributeGroup>();
        /// <summary>
        /// The three BEZanCalc lists start empty, while the single-object properties above start as
        /// null.
        /// </summary>
        public List<BEZanCalc> KmkBuZanCalcList { get; set; } = new List<BEZanCalc>();
        public List<BEKmk> KmkList { get; set; } = new List<BEKmk>();
        public List<BEZanCalc> KmkRemZanCalcList { get; set; } = new List<BEZanCalc>();
        public List<BEZanCalc> KmkZanCalcList { get; set; } = new List<BEZanCalc>();

        #endregion
    }
}
