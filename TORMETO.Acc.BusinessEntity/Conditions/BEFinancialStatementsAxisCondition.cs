/*
 * Serializable condition bundling a statements header, layout and edit lists, kmk and kmk
 * attribute group lists, option and output sheet flags, and a valuation object.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsAxisCondition です。</summary>
    [Serializable]
    public class BEFinancialStatementsAxisCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatementsAxisCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The four lists are created empty; Header and ValuationOut have no initializer and stay
        /// null until set.
        /// </summary>
        public List<BEFinancialStatementsEdit> EditList { get; set; } = new List<BEFinancialStatementsEdit>();
        public BEFinancialStatementsHeader Header { get; set; }
        public List<BEKmkAttributeGroup> KmkAttributeGroupList { get; set; } = new List<BEKmkAttributeGroup>();
        public List<BEKmk> KmkList { get; set; } = new List<BEKmk>();
        public List<BEFinancialStatementsLayout> LayoutList { get; set; } = new List<BEFinancialStatementsLayout>();
        /// <summary>
        /// Option and OutputSheet hold 0 until assigned.
        /// </summary>
        public AxisOptionFlags Option { get; set; }
        public OutputSheetTypeFlags OutputSheet { get; set; }
        public BEValuationOut ValuationOut { get; set; }

        #endregion
    }
}
