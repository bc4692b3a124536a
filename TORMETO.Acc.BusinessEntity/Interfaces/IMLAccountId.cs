using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IMLAccountId です。</summary>
    public interface IMLAccountId
    {

    }
}
