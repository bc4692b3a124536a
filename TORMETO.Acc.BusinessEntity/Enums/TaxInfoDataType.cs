using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TaxInfoDataType の区分です。</summary>
    public enum TaxInfoDataType
    {
        /// <summary>
        /// Integer is 0, so an unset data type reads as Integer.
        /// </summary>
        Integer = 0,
        Money = 1,
        String = 2,
    }
}
