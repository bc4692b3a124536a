/*
 * Collects the filters for finding journal book IDs in one serializable object. These include
 * From/To pairs for dates, journal classes and numbers, the input user and module, journal states,
 * Kmk and tax class IDs, label settings, and sort and stamp values. Clone produces a second
 * instance from the base class's serializer-based helper.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalBookIdCondition です。</summary>
    [Serializable]
    public class BEJournalBookIdCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalBookIdCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// BuIdList, JournalStateList and LabelSetting are created at construction, so none of them
        /// is null on a fresh instance.
        /// </summary>
        public List<int> BuIdList { get; set; } = new List<int>();
        public BuManageMode BuManageMode { get; set; }
        public IntDate CalcDateFrom { get; set; }
        public IntDate CalcDateTo { get; set; }
        public JournalBookFindIdType FindIdType { get; set; }
        public IntDate InputDateFrom { get; set; }
        public IntDate InputDateTo { get; set; }
        public string InputModule { get; set; }
        public int InputUser { get; set; }
        public JournalClass JournalClassFrom { get; set; }
        public JournalClass JournalClassTo { get; set; }
        public int JournalNumberFrom { get; set; }
        public int JournalNumberTo { get; set; }
        public List<JournalState> JournalStateList { get; set; } = new List<JournalState>();
        public int KmkId { get; set; }
        public BELabelSetting LabelSetting { get; set; } = new BELabelSetting();
        public ManageClassTypeFlags ManageClassType { get; set; }
        public int SortOrderType { get; set; }
        public int Stamp { get; set; }
        public int TaxClassId { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// Returns the result of the base class's CloneBySerializer cast back to this type.
        /// </summary>
        public BEJournalBookIdCondition Clone()
        {
            // This is a direct cast, so a result of any other type would throw
            // InvalidCastException rather than return null.
            return (BEJournalBookIdCondition)CloneBySerializer();
        }

        #endregion
    }
}
