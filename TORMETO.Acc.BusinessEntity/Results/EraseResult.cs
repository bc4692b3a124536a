using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>EraseResult です。</summary>
    [Serializable]
    public class EraseResult : BusinessEntityResult<BEInputSlipForIntegrationErase>
    {

    }
}
