/*
 * Collects the filters for a general ledger ID list query in one serializable object. Calculation
 * dates and journal classes come as From/To pairs, alongside single Kmk, Hojo and foreign currency
 * IDs, flags, remark strings with a RemType, manage-class flags and label settings.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGeneralLedgerIdListCondition です。</summary>
    [Serializable]
    public class BEGeneralLedgerIdListCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGeneralLedgerIdListCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// BuIdList and LabelSetting are both created at construction, so neither is null on a
        /// fresh instance. The From/To pairs are stored as given and are not ordered or checked in
        /// this class.
        /// </summary>
        public List<int> BuIdList { get; set; } = new List<int>();
        public IntDate CalcDateFrom { get; set; }
        public IntDate CalcDateTo { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int HojoId { get; set; }
        public bool IsDelLine { get; set; }
        public bool IsInTax { get; set; }
        public bool IsSeparatedSundry { get; set; }
        public JournalClass JournalClassFrom { get; set; }
        public JournalClass JournalClassTo { get; set; }
        public int KmkId { get; set; }
        public BELabelSetting LabelSetting { get; set; } = new BELabelSetting();
        public ManageClassTypeFlags ManageClassType { get; set; }
        public string Rem1 { get; set; }
        public string Rem2 { get; set; }
        public RemType RemType { get; set; }

        #endregion
    }
}
