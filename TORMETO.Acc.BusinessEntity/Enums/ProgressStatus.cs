/*
 * Gives progress states as plain values. Cancel, Canceled and Cancelling are separate values, and
 * an unset field holds Cancel.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ProgressStatus の区分です。</summary>
    public enum ProgressStatus
    {
        Cancel = 0,
        Canceled = 1,
        Cancelling = 2,
        Exec = 3,
        Executing = 4,
        InProcess = 5,
        Running = 6,
        中断要求 = 7,
    }
}
