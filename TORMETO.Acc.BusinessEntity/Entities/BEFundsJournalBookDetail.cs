/*
 * Wraps one BEFundsJournalBookData line with a DrCrMode, two flags with their transaction values,
 * and a Total.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFundsJournalBookDetail です。</summary>
    [Serializable]
    public class BEFundsJournalBookDetail : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFundsJournalBookDetail()
        {
        }

        #endregion

        #region プロパティ

        public DrCrMode DrCrMode { get; set; }
        public bool FundTradeMode { get; set; }
        public decimal FundTransactionValue { get; set; }
        public bool PLTradeMode { get; set; }
        public decimal PLTransactionValue { get; set; }
        /// <summary>
        /// SlipData starts null. Code that reads the line's ids or amounts through it must set it
        /// first.
        /// </summary>
        public BEFundsJournalBookData SlipData { get; set; }
        public decimal Total { get; set; }

        #endregion
    }
}
