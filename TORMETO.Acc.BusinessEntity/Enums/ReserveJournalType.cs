/*
 * Gives how often a reserved journal repeats; an unset field holds Daily.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ReserveJournalType の区分です。</summary>
    public enum ReserveJournalType
    {
        Daily = 0,
        Monthly = 1,
        MovingDate = 2,
        Weekly = 3,
    }
}
