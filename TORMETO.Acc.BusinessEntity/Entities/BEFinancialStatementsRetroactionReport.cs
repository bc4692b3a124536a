/*
 * Holds one report line: a KmkId with its BEKmk object, a beginning balance, DrMoney and CrMoney
 * amounts, and a DataType. All amounts start at 0.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEFinancialStatementsRetroactionReport です。</summary>
    [Serializable]
    public class BEFinancialStatementsRetroactionReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialStatementsRetroactionReport()
        {
        }

        #endregion

        #region プロパティ

        public decimal BeginningBalance { get; set; }
        public decimal CrMoney { get; set; }
        public decimal DrMoney { get; set; }
        /// <summary>
        /// Kmk and KmkId are set independently of each other; this class does not derive one from
        /// the other.
        /// </summary>
        public BEKmk Kmk { get; set; }
        public int KmkId { get; set; }
        public DataType Type { get; set; }

        #endregion
    }
}
