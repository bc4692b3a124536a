/*
 * Marks months as bit flags: month n holds bit n-1, so January is 1 and December is 2048.
 * Combining months with | builds a set; for example, January | March is 1 + 4 = 5. All twelve
 * together are 4095, and None (0) selects no month.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>MonthFlags の区分です。</summary>
    [Flags]
    public enum MonthFlags
    {
        None = 0,
        /// <summary>1月</summary>
        January = 1 << 0,
        /// <summary>2月</summary>
        February = 1 << 1,
        /// <summary>3月</summary>
        March = 1 << 2,
        /// <summary>4月</summary>
        April = 1 << 3,
        /// <summary>5月</summary>
        May = 1 << 4,
        /// <summary>6月</summary>
        June = 1 << 5,
        /// <summary>7月</summary>
        July = 1 << 6,
        /// <summary>8月</summary>
        August = 1 << 7,
        /// <summary>9月</summary>
        September = 1 << 8,
        /// <summary>10月</summary>
        October = 1 << 9,
        /// <summary>11月</summary>
        November = 1 << 10,
        /// <summary>12月</summary>
        December = 1 << 11,
    }
}
