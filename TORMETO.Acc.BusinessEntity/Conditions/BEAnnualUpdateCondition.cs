/*
 * Holds a DataAreaName string that starts null, a TaxAccountMode value and the
 * UpdateFinancialStatements flag, with no logic; the class is marked Serializable.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>BEAnnualUpdateCondition です。</summary>
    [Serializable]
    public class BEAnnualUpdateCondition : BusinessEntityBase
    {
        #region コンストラクタ

        public BEAnnualUpdateCondition()
        {
        }

        #endregion

        #region プロパティ

        public string DataAreaName { get; set; }
        public TaxAccountMode TaxAccountMode { get; set; }
        public bool UpdateFinancialStatements { get; set; }

        #endregion
    }
}
