using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>UpdateTaxClass の区分です。</summary>
    public enum UpdateTaxClass
    {
        Applied10Percent = 0,
        Applied5Percent = 1,
        /// <summary>
        /// None is 2, not 0, so an unset value reads as Applied10Percent.
        /// </summary>
        None = 2,
        Other = 3,
        Tax10Percent = 4,
        Tax8Percent = 5,
        Tax8Percentage = 6,
        TaxRateFrom5To8 = 7,
        TaxRateFrom8To10 = 8,
        To10Percent = 9,
        To8Percent = 10,
        tax10Percentage = 11,
    }
}
