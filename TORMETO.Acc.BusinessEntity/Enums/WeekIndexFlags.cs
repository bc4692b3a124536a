/*
 * A [Flags] enum where each week is its own bit: First 1, Second 2, Third 4, Fourth 8, Last 16.
 * Weeks combine with |, so First | Last is 17, and None (0) selects no week.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>WeekIndexFlags の区分です。</summary>
    [Flags]
    public enum WeekIndexFlags
    {
        None = 0,
        /// <summary>第1週</summary>
        First = 1 << 0,
        /// <summary>第2週</summary>
        Second = 1 << 1,
        /// <summary>第3週</summary>
        Third = 1 << 2,
        /// <summary>第4週</summary>
        Fourth = 1 << 3,
        /// <summary>最終週</summary>
        Last = 1 << 4,
    }
}
