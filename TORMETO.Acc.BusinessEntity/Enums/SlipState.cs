using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>SlipState の区分です。</summary>
    public enum SlipState
    {
        AccessLock = 0,
        Approval = 1,
        DisableByProcessingClass = 2,
        Erase = 3,
        Erased = 4,
        JournalLock = 5,
        Lock = 6,
        /// <summary>
        /// None is 7, and a state left unset reads as AccessLock, which is 0.
        /// </summary>
        None = 7,
        OtherUserEdit = 8,
        Revert = 9,
        UserProhibited = 10,
    }
}
