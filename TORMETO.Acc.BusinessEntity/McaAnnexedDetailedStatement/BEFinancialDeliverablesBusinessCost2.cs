/*
 * Wraps the BEZanCalc balances that one statement form is built from. The parameterless
 * constructor leaves an empty list, and the other constructor replaces it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEFinancialDeliverablesBusinessCost2 です。</summary>
    [Serializable]
    public class BEFinancialDeliverablesBusinessCost2 : BusinessEntityBase
    {
        #region コンストラクタ

        public BEFinancialDeliverablesBusinessCost2()
        {
        }

        public BEFinancialDeliverablesBusinessCost2(List<BEZanCalc> zanCalcList)
        {
            // The caller's list is kept by reference. A null argument leaves ZanCalcList null
            // rather than empty.
            this.ZanCalcList = zanCalcList;
        }

        #endregion

        #region プロパティ

        /// <summary>様式の元になる残高</summary>
        public List<BEZanCalc> ZanCalcList { get; set; } = new List<BEZanCalc>();

        #endregion
    }
}
