/*
 * Holds one row of a bill maturity report: bill number, maturity and entry dates, amount, payer,
 * payee, bank and issue reason, along with the journal header and data IDs, line number, input
 * program and journal class of the source entry and a Lock flag. It only carries data.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEBillMaturityReport です。</summary>
    [Serializable]
    public class BEBillMaturityReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEBillMaturityReport()
        {
        }

        #endregion

        #region プロパティ

        public string BankName { get; set; }
        public IntDate BillMaturity { get; set; }
        public string BillNumber { get; set; }
        public IntDate Date { get; set; }
        public InputProgramClass InputProgramClass { get; set; }
        public string IssueReason { get; set; }
        public JournalClass JournalClass { get; set; }
        public int JournalDataId { get; set; }
        public int JournalHeaderId { get; set; }
        public int LineNumber { get; set; }
        public bool Lock { get; set; }
        public decimal Money { get; set; }
        public string Payee { get; set; }
        public string Payer { get; set; }
        public string Summary { get; set; }

        #endregion
    }
}
