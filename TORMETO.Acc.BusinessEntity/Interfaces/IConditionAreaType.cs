using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity.Interfaces
{
    /// <summary>IConditionAreaType です。</summary>
    public interface IConditionAreaType
    {
        /// <summary>
        /// This interface is in the Interfaces namespace, unlike the other interfaces here.
        /// </summary>
        AreaType AreaType { get; set; }
    }
}
