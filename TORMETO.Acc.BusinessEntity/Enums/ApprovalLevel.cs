/*
 * Declares ApprovalLevel; note that Level9 is stored as 1, not 9, and NoApproval as 2.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ApprovalLevel の区分です。</summary>
    public enum ApprovalLevel
    {
        Level0 = 0,
        Level9 = 1,
        NoApproval = 2,
    }
}
