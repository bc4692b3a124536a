/*
 * Declares setting flags. All is -1, so every bit is set, including Type (bit 0).
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>McaFinancialDeliverablesSettingFlags の区分です。</summary>
    [Flags]
    public enum McaFinancialDeliverablesSettingFlags
    {
        None = 0,
        Type = 1 << 0,
        All = -1,
    }
}
