using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxCategory の区分です。</summary>
    public enum TaxCategory
    {
        /// <summary>
        /// BackwardCompatibility is 0, the value of any unset tax category field.
        /// </summary>
        BackwardCompatibility = 0,
        DomesticExemption = 1,
        DomesticTaxable = 2,
        ForeignExemption = 3,
        ForeignTaxable = 4,
        Other = 5,
        Taxable = 6,
    }
}
