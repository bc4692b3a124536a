using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>EDocLinkType の区分です。</summary>
    public enum EDocLinkType
    {
        Hojo = 0,
        JournalSlip = 1,
        None = 2,
    }
}
