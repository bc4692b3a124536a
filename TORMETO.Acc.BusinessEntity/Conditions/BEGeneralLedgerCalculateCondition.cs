/*
 * Serializable bundle of options for a general ledger calculation on one KmkId. It holds tax and
 * sundry display flags, two remark strings with a RemType, and label settings, and has no logic.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGeneralLedgerCalculateCondition です。</summary>
    [Serializable]
    public class BEGeneralLedgerCalculateCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGeneralLedgerCalculateCondition()
        {
        }

        #endregion

        #region プロパティ

        public bool IsInTax { get; set; }
        public bool IsSeparatedSundry { get; set; }
        public bool IsShownBreakdownOfSundry { get; set; }
        public int KmkId { get; set; }
        /// <summary>
        /// Created at construction, so it is never null on a new instance and starts out with
        /// IsEmpty true.
        /// </summary>
        public BELabelSetting LabelSetting { get; set; } = new BELabelSetting();
        public string RemString1 { get; set; }
        public string RemString2 { get; set; }
        public RemType RemType { get; set; }

        #endregion
    }
}
