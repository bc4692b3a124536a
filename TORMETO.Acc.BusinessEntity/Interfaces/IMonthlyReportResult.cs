using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>IMonthlyReportResult です。</summary>
    public interface IMonthlyReportResult
    {

    }
}
