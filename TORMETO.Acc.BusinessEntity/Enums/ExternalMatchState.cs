/*
 * Defines an int enum of four members numbered 0 to 3 alphabetically, so NoLongerInExternalData is
 * the default.
 */
using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>ExternalMatchState の区分です。</summary>
    public enum ExternalMatchState
    {
        NoLongerInExternalData = 0,
        NotRegisted = 1,
        Regist = 2,
        UnRegist = 3,
    }
}
