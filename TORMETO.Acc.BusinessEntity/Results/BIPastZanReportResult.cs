/*
 * Returns two BEPastZanReport objects: the main report in Target and a second one for tax items.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIPastZanReportResult です。</summary>
    [Serializable]
    public class BIPastZanReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIPastZanReportResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Both properties have no initializer and stay null until assigned.
        /// </summary>
        public BEPastZanReport Target { get; set; }
        public BEPastZanReport TaxKmkPastZanReport { get; set; }

        #endregion
    }
}
