/*
 * Serializable condition pairing a currency id with a decimal rate. Id is 0 and Rate is 0m until
 * set, and nothing here rejects a zero or negative rate.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEForeignCurrencyRateCondition です。</summary>
    [Serializable]
    public class BEForeignCurrencyRateCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEForeignCurrencyRateCondition()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>外貨 ID</summary>
        public int Id { get; set; }
        /// <summary>換算レート</summary>
        public decimal Rate { get; set; }

        #endregion
    }
}
