/*
 * Splits bill maturity report rows into four lists: notes receivable, notes payable, notes
 * discounted and notes endorsed. Each list starts empty, so a kind with no rows yields Count zero.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BIBillMaturityReportResult です。</summary>
    [Serializable]
    public class BIBillMaturityReportResult : AccBusinessResult
    {
        #region コンストラクタ

        public BIBillMaturityReportResult()
        {
        }

        #endregion

        #region プロパティ

        public List<BEBillMaturityReport> NotesDiscounted { get; set; } = new List<BEBillMaturityReport>();
        public List<BEBillMaturityReport> NotesEndorsed { get; set; } = new List<BEBillMaturityReport>();
        public List<BEBillMaturityReport> NotesPayable { get; set; } = new List<BEBillMaturityReport>();
        public List<BEBillMaturityReport> NotesReceivable { get; set; } = new List<BEBillMaturityReport>();

        #endregion
    }
}
