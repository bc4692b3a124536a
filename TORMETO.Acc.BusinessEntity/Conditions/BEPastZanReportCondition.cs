/*
 * Holds the filter settings for a past Zan report request: a business unit id, two omission
 * switches, journal and manage classes and a YearBefore value. Clone produces a copy through the
 * base class serializer.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEPastZanReportCondition です。</summary>
    [Serializable]
    public class BEPastZanReportCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEPastZanReportCondition()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public bool IsOmit0Yen { get; set; }
        public bool IsOmitHojo { get; set; }
        public JournalClass JournalClass { get; set; }
        public ManageClass ManageClass { get; set; }
        public YearBefore YearBefore { get; set; }

        #endregion

        #region メソッド

        public BEPastZanReportCondition Clone()
        {
            // The cast throws InvalidCastException if CloneBySerializer returns an object of
            // another type.
            return (BEPastZanReportCondition)CloneBySerializer();
        }

        #endregion
    }
}
