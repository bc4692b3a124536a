/*
 * Declares layout customization flags, of which only None (0) is defined, so no bit carries
 * meaning yet.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>McaFinancialDeliverablesLayoutCustomFlags の区分です。</summary>
    [Flags]
    public enum McaFinancialDeliverablesLayoutCustomFlags
    {
        None = 0,
    }
}
