/*
 * Defines an int enum of two members, with NonCheck as 0 and the default, and Unique as 1.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalNumberMode の区分です。</summary>
    public enum JournalNumberMode
    {
        NonCheck = 0,
        Unique = 1,
    }
}
