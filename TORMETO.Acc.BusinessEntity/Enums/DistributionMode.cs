/*
 * Defines an int enum in which Equal is 0 and the default, and PreviousRatio is 1.
 */
using System;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>予算の月別配分方法です（均等、前年実績比）。</summary>
    public enum DistributionMode
    {
        Equal = 0,
        PreviousRatio = 1,
    }
}
