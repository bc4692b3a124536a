/*
 * Chooses the business-analysis layout type; an unset field holds Index.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>McaBusinessAnalysisLayoutType の区分です。</summary>
    public enum McaBusinessAnalysisLayoutType
    {
        Index = 0,
        Item = 1,
    }
}
