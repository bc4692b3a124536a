using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IKmkMasterLock です。</summary>
    public interface IKmkMasterLock
    {
        /// <summary>
        /// BEReceivedJournalLog implements this alongside IBuMasterLock, and both lock types are
        /// settable.
        /// </summary>
        MasterLockType KmkLockType { get; set; }
    }
}
