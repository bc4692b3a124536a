/*
 * Defines an int enum of four members numbered 0 to 3, with JournalBook as the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalBookFindIdType の区分です。</summary>
    public enum JournalBookFindIdType
    {
        JournalBook = 0,
        Report = 1,
        StampAccount = 2,
        TaxAccount = 3,
    }
}
