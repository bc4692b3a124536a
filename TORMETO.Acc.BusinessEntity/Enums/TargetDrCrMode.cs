using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>TargetDrCrMode の区分です。</summary>
    public enum TargetDrCrMode
    {
        /// <summary>
        /// Cr is 0 and Undefined is 2, so an unset mode reads as Cr.
        /// </summary>
        Cr = 0,
        Dr = 1,
        Undefined = 2,
    }
}
