/*
 * Wraps the BEZanCalc balances that one statement form is built from. The parameterless
 * constructor leaves an empty list, and the other constructor replaces it.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.McaAnnexedDetailedStatement
{
    /// <summary>BEHospitalAccountingLoanPayable です。</summary>
    [Serializable]
    public class BEHospitalAccountingLoanPayable : BusinessEntityBase
    {
        #region コンストラクタ

        public BEHospitalAccountingLoanPayable()
        {
        }

        public BEHospitalAccountingLoanPayable(List<BEZanCalc> zanCalcList)
        {
            // The caller's list is kept by reference, not copied. A null argument leaves
            // ZanCalcList null.
            this.ZanCalcList = zanCalcList;
        }

        #endregion

        #region プロパティ

        /// <summary>様式の元になる残高</summary>
        public List<BEZanCalc> ZanCalcList { get; set; } = new List<BEZanCalc>();

        #endregion
    }
}
