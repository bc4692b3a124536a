/*
 * Holds the foreign-currency amount and tax amount for one journal line, keyed by its line number,
 * debit or credit side and currency ID. It has no logic, so all values are set by the caller.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEJournalDataFCInfo です。</summary>
    [Serializable]
    public class BEJournalDataFCInfo : BusinessEntityBase
    {
        #region コンストラクタ

        public BEJournalDataFCInfo()
        {
        }

        #endregion

        #region プロパティ

        public DrCrMode DrCrMode { get; set; }
        public int ForeignCurrencyId { get; set; }
        public int LineNumber { get; set; }
        public decimal Money { get; set; }
        public decimal TaxMoney { get; set; }

        #endregion
    }
}
