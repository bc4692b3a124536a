/*
 * Chooses how business-analysis figures are digit-formatted; an unset field holds Ratio.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>McaBusinessAnalysisDigit の区分です。</summary>
    public enum McaBusinessAnalysisDigit
    {
        Ratio = 0,
        Universal = 1,
    }
}
