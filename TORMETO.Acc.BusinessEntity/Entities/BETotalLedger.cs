/*
 * One dated line of a total ledger, keeping debit and credit amounts apart from their tax amounts.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BETotalLedger です。</summary>
    [Serializable]
    public class BETotalLedger : BusinessEntityBase
    {
        #region コンストラクタ

        public BETotalLedger()
        {
        }

        #endregion

        #region プロパティ

        public decimal CrMoney { get; set; }
        public decimal CrTaxMoney { get; set; }
        public IntDate Date { get; set; }
        public decimal DrMoney { get; set; }
        public decimal DrTaxMoney { get; set; }

        #endregion
    }
}
