/*
 * Holds one row of an account analysis report for a Kmk: debit and credit money and balances, a
 * Lock flag and the DataType of the row.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAccountAnalysisReport です。</summary>
    [Serializable]
    public class BEAccountAnalysisReport : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAccountAnalysisReport()
        {
        }

        #endregion

        #region プロパティ

        public decimal CrBalance { get; set; }
        public decimal CrMoney { get; set; }
        public decimal DrBalance { get; set; }
        public decimal DrMoney { get; set; }
        public int KmkId { get; set; }
        public bool Lock { get; set; }
        public DataType Type { get; set; }

        #endregion
    }
}
