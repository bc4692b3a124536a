using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IDataCondition です。</summary>
    public interface IDataCondition
    {

    }
}
