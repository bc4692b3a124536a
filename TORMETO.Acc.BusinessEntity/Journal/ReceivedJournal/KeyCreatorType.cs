using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Journal.ReceivedJournal
{
    /// <summary>KeyCreatorType の区分です。</summary>
    public enum KeyCreatorType
    {
        /// <summary>
        /// BusinessProcess is 0, so it is the value an unset field of this type holds.
        /// </summary>
        BusinessProcess = 0,
        EStarNXPattern = 1,
    }
}
