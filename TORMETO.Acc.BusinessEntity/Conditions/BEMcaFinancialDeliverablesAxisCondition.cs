/*
 * Bundles the inputs for a financial deliverables axis as one serializable object. These are a
 * header, Kmk, attribute group, layout and notes lists, a valuation output, a collation type, and
 * option and output sheet flags. It has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEMcaFinancialDeliverablesAxisCondition です。</summary>
    [Serializable]
    public class BEMcaFinancialDeliverablesAxisCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEMcaFinancialDeliverablesAxisCondition()
        {
        }

        #endregion

        #region プロパティ

        public DatabaseCollationType Collation { get; set; }
        public BEMcaFinancialDeliverablesHeader Header { get; set; }
        /// <summary>
        /// The four lists start empty, while Header and ValuationOut have no initializer and are
        /// null until set.
        /// </summary>
        public List<BEKmkAttributeGroup> KmkAttributeGroupList { get; set; } = new List<BEKmkAttributeGroup>();
        public List<BEKmk> KmkList { get; set; } = new List<BEKmk>();
        public List<BEMcaFinancialDeliverablesLayout> LayoutList { get; set; } = new List<BEMcaFinancialDeliverablesLayout>();
        public List<BEMcaFinancialDeliverablesNotes> NotesList { get; set; } = new List<BEMcaFinancialDeliverablesNotes>();
        public FinancialDeliverablesAxisOptionFlags Option { get; set; }
        public OutputSheetTypeFlags OutputSheet { get; set; }
        public BEValuationOut ValuationOut { get; set; }

        #endregion
    }
}
