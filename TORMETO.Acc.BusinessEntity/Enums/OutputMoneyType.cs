/*
 * Gives the output money type; FC is the only member and also the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>OutputMoneyType の区分です。</summary>
    public enum OutputMoneyType
    {
        FC = 0,
    }
}
