using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IBuMasterLock です。</summary>
    public interface IBuMasterLock
    {
        /// <summary>
        /// BEReceivedJournalLog implements this together with IKmkMasterLock.
        /// </summary>
        MasterLockType BuLockType { get; set; }
    }
}
