/*
 * Defines a [Flags] int enum giving each weekday its own bit, Sunday 1 up to Saturday 64, so any
 * set of days fits in seven bits.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>DayOfWeekFlags の区分です。</summary>
    [Flags]
    public enum DayOfWeekFlags
    {
        /// <summary>
        /// Sunday is bit 0, as it is value 0 in System.DayOfWeek, so 1 &lt;&lt; (int)day converts a
        /// DayOfWeek to its flag; Wednesday (3) gives 8, and all seven days together are 127.
        /// </summary>
        None = 0,
        /// <summary>日曜日</summary>
        Sunday = 1 << 0,
        /// <summary>月曜日</summary>
        Monday = 1 << 1,
        /// <summary>火曜日</summary>
        Tuesday = 1 << 2,
        /// <summary>水曜日</summary>
        Wednesday = 1 << 3,
        /// <summary>木曜日</summary>
        Thursday = 1 << 4,
        /// <summary>金曜日</summary>
        Friday = 1 << 5,
        /// <summary>土曜日</summary>
        Saturday = 1 << 6,
    }
}
