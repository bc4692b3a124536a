using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IAxisTool です。</summary>
    public interface IAxisTool
    {

    }
}
