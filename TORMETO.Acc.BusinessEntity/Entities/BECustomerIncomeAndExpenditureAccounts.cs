/*
 * One per-Kmk row of money totals: debit and credit amounts, a current Zan and a ZenZan, with a
 * DataType and a Lock flag. It has the same shape as BEDailyAccount but is a separate type.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BECustomerIncomeAndExpenditureAccounts です。</summary>
    [Serializable]
    public class BECustomerIncomeAndExpenditureAccounts : BusinessEntityBase
    {
        #region コンストラクタ

        public BECustomerIncomeAndExpenditureAccounts()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// The amounts are decimal, so sums keep exact base-10 values without binary rounding.
        /// </summary>
        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        public int KmkId { get; set; }
        public bool Lock { get; set; }
        public DataType Type { get; set; }
        public decimal Zan { get; set; }
        public decimal ZenZan { get; set; }

        #endregion
    }
}
