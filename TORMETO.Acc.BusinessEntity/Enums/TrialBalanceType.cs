using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TrialBalanceType の区分です。</summary>
    public enum TrialBalanceType
    {
        /// <summary>
        /// Bu is 0, not Normal, so an unset type reads as Bu.
        /// </summary>
        Bu = 0,
        ForeignCurrency = 1,
        MultiPeriod = 2,
        Normal = 3,
    }
}
