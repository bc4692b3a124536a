using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IDataPattern です。</summary>
    public interface IDataPattern
    {
        /// <summary>
        /// Pattern is a plain int, and this contract enforces no range.
        /// </summary>
        int Pattern { get; set; }
    }
}
