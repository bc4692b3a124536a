/*
 * Bundles the filters for a funds journal book ID list query into one serializable object. Dates,
 * journal classes and journal numbers each come as From/To pairs, alongside item IDs, a tax flag,
 * a manage-class flag set and label settings. The class has no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundsJournalBookIdListCondition です。</summary>
    [Serializable]
    public class BEFundsJournalBookIdListCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundsJournalBookIdListCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// BuIdList starts as an empty list rather than null, so callers can add to it directly
        /// after construction.
        /// </summary>
        public List<int> BuIdList { get; set; } = new List<int>();
        public IntDate CalcDateFrom { get; set; }
        public IntDate CalcDateTo { get; set; }
        public CFCalcType CalcType { get; set; }
        public int CashFlowItemId { get; set; }
        public int FinancingItemId { get; set; }
        public IntDate InputDateFrom { get; set; }
        public IntDate InputDateTo { get; set; }
        public bool IsInTax { get; set; }
        public JournalClass JournalClassFrom { get; set; }
        public JournalClass JournalClassTo { get; set; }
        public int JournalNumberFrom { get; set; }
        public int JournalNumberTo { get; set; }
        /// <summary>
        /// Starts as a fresh BELabelSetting, whose IsEmpty is true until a caller fills in IDs, the
        /// no-label flag or text.
        /// </summary>
        public BELabelSetting LabelSetting { get; set; } = new BELabelSetting();
        public ManageClassTypeFlags ManageClassType { get; set; }

        #endregion
    }
}
