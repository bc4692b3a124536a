/*
 * Holds one general ledger line. It carries the row's Kmk, Hojo, Bu and tax class ids, a second
 * Match set of those ids, the amount and tax amount, the tax calculation mode, a label, summary,
 * stamp and lock flag, and the journal header and data ids.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEGeneralLedgerData です。</summary>
    [Serializable]
    public class BEGeneralLedgerData : BusinessEntityBase
    {
        #region コンストラクタ

        public BEGeneralLedgerData()
        {
        }

        #endregion

        #region プロパティ

        public int BuId { get; set; }
        public DrCrMode DrCrMode { get; set; }
        /// <summary>
        /// Header is an object reference that starts null. JournalHeaderId is stored separately and
        /// is not read from Header by this class.
        /// </summary>
        public BEGeneralLedgerHeader Header { get; set; }
        public int HojoId { get; set; }
        /// <summary>
        /// IsBreakdownSundry and ParentSundryJounalId are independent values. The id defaults to 0
        /// and is not cleared or set by the flag.
        /// </summary>
        public bool IsBreakdownSundry { get; set; }
        public int JournalDataId { get; set; }
        public int JournalHeaderId { get; set; }
        public int KmkId { get; set; }
        public int LabelId { get; set; }
        public string LabelString { get; set; }
        public bool Lock { get; set; }
        public int MatchBuId { get; set; }
        public int MatchHojoId { get; set; }
        public int MatchKmkId { get; set; }
        public int MatchTaxClassId { get; set; }
        public decimal Money { get; set; }
        public int ParentSundryJounalId { get; set; }
        public int Stamp { get; set; }
        public string Summary { get; set; }
        public TaxCalcMode TaxCalcMode { get; set; }
        public int TaxClassId { get; set; }
        public int TaxKmkId { get; set; }
        public decimal TaxMoney { get; set; }

        #endregion
    }
}
