/*
 * Holds a pair of decimal amounts, DrMoney and CrMoney, for one KmkId. Both amounts start at 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsRetroaction です。</summary>
    [Serializable]
    public class BEFinancialStatementsRetroaction : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatementsRetroaction()
        {
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Empty is one instance built at type initialization with KmkId 0 and both amounts 0.
        /// Every reference to Empty returns that same object.
        /// </summary>
        public static readonly BEFinancialStatementsRetroaction Empty = new BEFinancialStatementsRetroaction();
        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        public int KmkId { get; set; }

        #endregion
    }
}
