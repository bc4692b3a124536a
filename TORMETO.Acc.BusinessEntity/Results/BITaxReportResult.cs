/*
 * Returns tax report rows sorted into seven lists: six numbered types and one for rows with no
 * specification. Every list uses the BETaxReport element type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BITaxReportResult です。</summary>
    [Serializable]
    public class BITaxReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BITaxReportResult()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Which list a row sits in is the only record of its type here. A row placed in the wrong
        /// list cannot be caught by this class.
        /// </summary>
        public List<BETaxReport> NoSpecification { get; set; } = new List<BETaxReport>();
        public List<BETaxReport> Type1 { get; set; } = new List<BETaxReport>();
        public List<BETaxReport> Type2 { get; set; } = new List<BETaxReport>();
        public List<BETaxReport> Type3 { get; set; } = new List<BETaxReport>();
        public List<BETaxReport> Type4 { get; set; } = new List<BETaxReport>();
        public List<BETaxReport> Type5 { get; set; } = new List<BETaxReport>();
        public List<BETaxReport> Type6 { get; set; } = new List<BETaxReport>();

        #endregion
    }
}
