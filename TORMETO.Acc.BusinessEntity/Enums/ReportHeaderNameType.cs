using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ReportHeaderNameType の区分です。</summary>
    public enum ReportHeaderNameType
    {

    }
}
