/*
 * Chooses which remark applies; an unset field holds Both.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>RemType の区分です。</summary>
    public enum RemType
    {
        Both = 0,
        Either = 1,
        Rem1 = 2,
    }
}
