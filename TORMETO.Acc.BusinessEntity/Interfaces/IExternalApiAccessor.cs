using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IExternalApiAccessor です。</summary>
    public interface IExternalApiAccessor
    {

    }
}
