/*
 * Defines an int enum of two members numbered 0 and 1, with Direct as the default value.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>CfAttributeType の区分です。</summary>
    public enum CfAttributeType
    {
        Direct = 0,
        Indirect = 1,
    }
}
