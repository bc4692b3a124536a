/*
 * Defines a [Flags] int enum of three single-bit options, 1, 2 and 4, combined with |, where None
 * (0) means no option is set.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FinancialDeliverablesAxisOptionFlags の区分です。</summary>
    [Flags]
    public enum FinancialDeliverablesAxisOptionFlags
    {
        None = 0,
        IsEvaluation = 1 << 0,
        OutputsAlternateFund = 1 << 1,
        OutputsMedicalCorporationBonds = 1 << 2,
    }
}
