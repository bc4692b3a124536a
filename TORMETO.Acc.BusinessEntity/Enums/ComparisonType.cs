/*
 * Defines an int enum of two members; Past_1_2 is 1 and the only nonzero value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ComparisonType の区分です。</summary>
    public enum ComparisonType
    {
        /// <summary>比較しない（指標式の標準値と比べる）。条件の既定値</summary>
        None = 0,
        Past_1_2 = 1,
    }
}
