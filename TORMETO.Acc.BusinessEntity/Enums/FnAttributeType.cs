/*
 * Defines an int enum of two members numbered 0 and 1, with StockFinancing as the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>FnAttributeType の区分です。</summary>
    public enum FnAttributeType
    {
        StockFinancing = 0,
        StockIncrease = 1,
    }
}
