using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IMonthlyReportEntity です。</summary>
    public interface IMonthlyReportEntity
    {

    }
}
