using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>SourceDetailType の区分です。</summary>
    public enum SourceDetailType
    {
        /// <summary>
        /// Canceled is 0, so an unset detail type reads as Canceled.
        /// </summary>
        Canceled = 0,
        Detail = 1,
    }
}
