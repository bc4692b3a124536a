/*
 * Defines an int enum of five members numbered 0 to 4 alphabetically, so No is 0 and Yes is 4.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>JournalApprovalMode の区分です。</summary>
    public enum JournalApprovalMode
    {
        No = 0,
        Rank = 1,
        ReflectOnApproval = 2,
        Step = 3,
        Yes = 4,
    }
}
