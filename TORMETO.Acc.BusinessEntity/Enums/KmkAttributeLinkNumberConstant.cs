using System;
using System.Collections.Generic;
using TORMETO.BaseFramework;

namespace TORMETO.Acc.BusinessEntity
{
    /// <summary>KmkAttributeLinkNumberConstant の区分です。</summary>
    public enum KmkAttributeLinkNumberConstant
    {
        KaribaraiZei = 0,
        KariukeZei = 1,
    }
}
